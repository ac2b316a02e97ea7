/*
 * Caches the slot's world position in Awake; Slots3D fills in x and y.
 */
using UnityEngine;

public class Slot3D : MonoBehaviour
{
    public Vector3 SlotPosition { get; private set; }

    // column
    public int x;

    // row
    public int y;

    private void Awake()
    {
        SlotPosition = transform.position;
    }
}
