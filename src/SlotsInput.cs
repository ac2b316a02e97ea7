/*
 * Each frame activates only the column highlight whose index equals colIndex, so -1 or an
 * out-of-range index shows none.
 */
using UnityEngine;

public class SlotsInput : MonoBehaviour
{
    public GameObject[] colHighlights;
    private GameObject previousHighlight;
    private int colIndex = -1;

    private void Update()
    {
        for (int i = 0; i < colHighlights.Length; ++i)
        {
            colHighlights[i].SetActive(i == colIndex);
        }
    }

    public void SetColumnIndex(int index)
    {
        colIndex = index;
    }
}
