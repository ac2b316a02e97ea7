/*
 * Moves this object to the end of its parent's children when the set button is released, so the UI
 * draws it on top.
 */
using UnityEngine;

public class PopUpHelper : MonoBehaviour
{
    [SerializeField]
    private SimpleButton buttonSetAsLastSibling;

    private void Awake()
    {
        if (buttonSetAsLastSibling != null)
        {
            buttonSetAsLastSibling.OnButtonRelease += () => transform.SetAsLastSibling();
        }
    }
}
