/*
 * Board cell component that holds at most one Stone, links that stone back to itself, and shows a
 * crack image that fades out after each break.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot : MonoBehaviour
{
    public int x;
    public int y;

    public Image crackImage;
    public Image winImage;
    private const float CrackSpeed = 0.5f;

    private Stone stone = null;

    void Update()
    {
        if (crackImage.color.a > 0)
        {
            Color c = crackImage.color;
            // At 0.5 alpha per second, a fresh crack fades out in two seconds.
            c.a = Mathf.Max(c.a - Util.DeltaTimeCapped * CrackSpeed, 0);
            crackImage.color = c;
        }
    }

    public byte GetValue()
    {
        if (stone != null)
        {
            return stone.Value;
        }

        // An empty slot reads as 0, matching an empty board cell.
        return 0;
    }

    public void SetValue(byte v)
    {
        if (stone != null)
        {
            stone.SetValue(v);
        }
    }

    public void Clear()
    {
        stone = null;
    }

    public void SetStone(Stone stone)
    {
        this.stone = stone;
        stone.Slot = this;
    }

    public Stone GetStone()
    {
        return stone;
    }

    public void TransferStoneTo(Slot slot)
    {
        // The target takes the stone first, then this slot drops its reference; Clear doesn't
        // reset the stone's Slot, which SetStone overwrites.
        slot.SetStone(stone);
        this.Clear();
    }

    public void ShowCrack()
    {
        crackImage.rectTransform.localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        this.crackImage.color = Color.white;
    }
}
