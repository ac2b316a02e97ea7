using System.Collections.Generic;
using UnityEngine;

public class Slots3D : MonoBehaviour
{
    // Each row array needs to have 6 slots
    public Slot3D[] row1;
    /// <summary>
    /// Each row must hold at least Slots.Columns entries, and there must be Slots.Rows rows, or
    /// Awake goes out of range.
    /// </summary>
    public Slot3D[] row2;
    public Slot3D[] row3;
    public Slot3D[] row4;
    public Slot3D[] row5;

    private Slot3D[,] slots;

    private void Awake()
    {
        // Indexed as [column, row], the reverse of the row arrays.
        slots = new Slot3D[Slots.Columns, Slots.Rows];

        List<Slot3D[]> rows = new List<Slot3D[]>() { row1, row2, row3, row4, row5 };

        for (int i=0; i<Slots.Rows; i++)
        {
            for (int j=0; j<Slots.Columns; j++)
            {
                Slot3D slot3d = rows[i][j];
                // Inspector values of x and y are replaced here, so they always match the array
                // position.
                slot3d.x = j;
                slot3d.y = i;
                slots[j, i] = slot3d;
            }
        }
    }

    public Slot3D GetSlot(int x, int y)
    {
        return slots[x, y];
    }
}
