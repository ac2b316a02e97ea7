/*
 * Maps stone types to their sprites, 3D prefabs, colours, animations and animator triggers.
 * Per-type data comes from the serialized StoneInfo array, indexed into typeToInfo on Awake. The
 * per-type lookups therefore work only after Awake and only for types listed there. Stone creation
 * and animation choice go through the Stone3D component on the instantiated prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class StoneInfo
{
    public StoneType stoneType;
    public Sprite stoneSpriteWhite;
    public Sprite stoneSpriteBlack;
    public GameObject white3dPrefab;
    public GameObject black3dPrefab;

    /// <summary>
    /// Marks the type's 2D sprite to be drawn mirrored horizontally.
    /// </summary>
    public bool isStoneFlipped;
}

public class StoneLibrary : MonoBehaviour
{
    public GameObject baseStonePrefab;
    public GameObject stone3DPrefab;
    public GameObject white3dprefab;
    public GameObject black3dprefab;
    public Sprite whiteStoneSprite;
    public Sprite blackStoneSprite;
    public Material whiteStone3DMat;
    public Material blackStone3DMat;

    public Color whiteColor;
    public Color blackColor;

    public StoneInfo[] stoneInfos;

    public Dictionary<StoneType, StoneInfo> typeToInfo = new Dictionary<StoneType, StoneInfo>();

    public static StoneLibrary GetInstance()
    {
        // Searches the scene by tag on every call rather than caching the result.
        return GameObject.FindGameObjectWithTag("StoneLibrary").GetComponent<StoneLibrary>();
    }

    // Use this for initialization
    void Awake()
    {
        foreach (var stoneInfo in stoneInfos)
        {
            // Dictionary.Add throws on a duplicate stoneType, so each type may appear only once in
            // stoneInfos.
            typeToInfo.Add(stoneInfo.stoneType, stoneInfo);
        }
    }

    public static Stone3DAnimation GetStone3DAnimation(Stone stone)
    {
        Stone3D stone3D = stone.Get3D();

        switch (stone.stoneType)
        {
            // Left variants pass true to the shared axe and push animations; other types fall back
            // to the base Stone3DAnimation.
            case StoneType.AxeLeft:
                return new Axe3DAnimation(stone3D, true);
            case StoneType.AxeRight:
                return new Axe3DAnimation(stone3D, false);
            case StoneType.PushLeft:
                return new Push3DAnimation(stone3D, true);
            case StoneType.PushRight:
                return new Push3DAnimation(stone3D, false);
            case StoneType.Drill:
                return new Drill3DAnimation(stone3D);
        }

        // default
        return new Stone3DAnimation(stone3D);
    }

    public Sprite StoneToSprite(StoneType stoneType, bool isWhite = true)
    {
        // Throws KeyNotFoundException for a type not listed in stoneInfos.
        return isWhite ? typeToInfo[stoneType].stoneSpriteWhite : typeToInfo[stoneType].stoneSpriteBlack;
    }

    public bool IsSpriteFlipped(StoneType stoneType)
    {
        return typeToInfo[stoneType].isStoneFlipped;
    }

    public GameObject GetStone3dPrefab(bool isWhite)
    {
        return isWhite ? white3dprefab : black3dprefab;
    }

    public GameObject GetPower3dPrefab(StoneType stoneType, bool isWhite)
    {
        return isWhite ? typeToInfo[stoneType].white3dPrefab : typeToInfo[stoneType].black3dPrefab;
    }

    public void ApplyStoneToImage(Image image, StoneType stoneType, bool isWhite = true)
    {
        image.sprite = StoneToSprite(stoneType, isWhite);

        Vector3 scale = image.rectTransform.localScale;
        // Resetting the x-scale to positive first keeps repeated calls from toggling the flip.
        scale.x = Mathf.Abs(scale.x);

        if (IsSpriteFlipped(stoneType))
        {
            scale.x *= -1;
        }

        image.rectTransform.localScale = scale;
    }

    // Expensive, so keep to a minimum
    public Stone CreateStone(StoneType stoneType, Transform parent2D, Transform parent3D)
    {
        // Only the 3D object is instantiated, under parent3D, and the stone is linked to its
        // Stone3D component.
        Stone stone = new Stone
        {
            stoneType = stoneType
        };

        GameObject stone3DGO = GameObject.Instantiate(stone3DPrefab, parent3D);
        stone.Set3D(stone3DGO.GetComponent<Stone3D>());

        return stone;
    }

    public Color GetCurrentColor()
    {
        // The current colour follows whose turn it is; the two below follow which side the local
        // player is on.
        return GameInfo.isWhiteTurn ? whiteColor : blackColor;
    }

    public Color GetPlayerColor()
    {
        return GameInfo.isPlayerWhite ? whiteColor : blackColor;
    }

    public Color GetOpponentColor()
    {
        return GameInfo.isPlayerWhite ? blackColor : whiteColor;
    }

    public static string StoneToAnimatorTrigger(StoneType stoneType)
    {
        // Any type not listed, Drill among them, gets an empty string.
        switch (stoneType)
        {
            case StoneType.Draw:
                return "Draw";
            case StoneType.AxeLeft:
            case StoneType.AxeRight:
                return "Swing";
            case StoneType.Bomb:
                return "Pulse";
            case StoneType.PushLeft:
            case StoneType.PushRight:
                return "Push";
            case StoneType.Shield:
                return "Protect";
            case StoneType.Weight:
                return "Slam";
            default:
                return string.Empty;
        }
    }
}
