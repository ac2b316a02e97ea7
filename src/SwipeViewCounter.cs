/*
 * Tints its own Image with the highlight or normal colour; Awake must run before SetHighlight.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SwipeViewCounter : MonoBehaviour
{
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color highlightColor;

    private Image image;

    private void Awake()
    {
        image = GetComponent<Image>();
    }

    public void SetHighlight(bool isHighlighted)
    {
        image.color = isHighlighted ? highlightColor : normalColor;
    }
}
