/*
 * Edits the player's stone loadouts by drag and drop. Start spawns one stone per slot and
 * subscribes to its drag events. Reset fills the first four slots from the selected loadout and
 * the next four with stones that loadout lacks. While a stone is dragged the others are nudged
 * away from it. On release, a stone whose rest spot is within SwapThreshold swaps with it, and the
 * loadout array is updated for slots below four and written back with the dirty flag set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CollectionMenu : BaseMenu
{
    /// <summary>
    /// NudgeThreshold is the distance within which a neighbour is pushed aside; SwapThreshold is
    /// how close a dropped stone must be to another stone's rest spot to swap with it.
    /// </summary>
    public const float NudgeThreshold = 10f;
    public const float SwapThreshold = 8f;
    
    [SerializeField]
    SwipeView loadoutSwipeView;
    [SerializeField]
    List<RectTransform> slots;
    [SerializeField]
    Transform stonesParent;
    [SerializeField]
    Transform draggedStoneParent;
    [SerializeField]
    GameObject stonePrefab;
    [SerializeField]
    SimpleButton editNameButton;
    [SerializeField]
    List<Text> loadoutNames = new List<Text>();

    public SimpleButton backButton;

    /// <summary>
    /// Copy of the selected loadout, refreshed in Reset and edited in place by swaps.
    /// </summary>
    StoneType[] stoneLoadout;
    int loadoutIndex = 0;

    List<CollectionMenuStone> stones = new List<CollectionMenuStone>();
    
    void Awake()
    {
        // Marks the loadouts dirty so the back button saves them, then gives the current loadout a
        // name of "NameTest" plus a number from 0 to 99.
        editNameButton.OnButtonRelease += () =>
        {
            GameInfo.playerUser.IsLoadoutDirty = true;
            GameInfo.playerUser.loadouts[loadoutIndex].name = "NameTest" + Random.Range(0, 100);
            loadoutNames[loadoutIndex].text = GameInfo.playerUser.loadouts[loadoutIndex].name;
        };
    }
    
    void Start()
    {
        loadoutSwipeView.OnSwipeSelect += LoadoutSwipeView_OnSwipeSelect;

        // Creates one stone per slot, so stones[i] pairs with slots[i]; the eight SetStone calls
        // in Reset need at least eight slots.
        for (int i = 0; i < slots.Count; i++)
        {
            GameObject stone = Instantiate(stonePrefab, slots[i].transform.position, Quaternion.identity, stonesParent);
            CollectionMenuStone stoneScript = stone.GetComponent<CollectionMenuStone>();
            stoneScript.OnStoneStartDrag += Stone_OnStoneStartDrag;
            stoneScript.OnStoneDrag += Stone_OnStoneDrag;
            stoneScript.OnStoneEndDrag += Stone_OnStoneEndDrag;
            stones.Add(stoneScript);
        }

        Reset();
    }

    void LoadoutSwipeView_OnSwipeSelect(int index)
    {
        // Selecting the same loadout again skips Reset, so the stones are not snapped back.
        if (loadoutIndex == index)
        {
            return;
        }

        loadoutIndex = index;
        Reset();
    }

    void Reset()
    {
        // Each stone jumps to its slot, takes the slot's index and records that position as its
        // rest spot through Init.
        for (int i = 0; i < slots.Count; i++)
        {
            CollectionMenuStone scp = stones[i];
            scp.transform.position = slots[i].position;
            scp.SlotIndex = i;
            scp.Init();
        }

        stoneLoadout = GameInfo.playerUser.GetLoadoutArray(loadoutIndex);
        // There are eight types in all, so removing the four loaded ones leaves four extras. For
        // example, a loadout of Bomb, Drill, Shield, Weight leaves AxeLeft, AxeRight, PushLeft,
        // PushRight in that order. A duplicate in the loadout removes only one entry, and the
        // first four of the remaining extras are shown.
        List<StoneType> extraStones = new List<StoneType>()
        {
            StoneType.AxeLeft, StoneType.AxeRight, StoneType.Bomb, StoneType.Weight, StoneType.PushLeft, StoneType.PushRight, StoneType.Drill, StoneType.Shield
        };

        foreach (StoneType stone in stoneLoadout)
        {
            extraStones.Remove(stone);
        }

        // Slots 0 to 3 show the loadout and slots 4 to 7 the extras; stoneLoadout must hold at
        // least four entries.
        stones[0].SetStone(stoneLoadout[0]);
        stones[1].SetStone(stoneLoadout[1]);
        stones[2].SetStone(stoneLoadout[2]);
        stones[3].SetStone(stoneLoadout[3]);
        stones[4].SetStone(extraStones[0]);
        stones[5].SetStone(extraStones[1]);
        stones[6].SetStone(extraStones[2]);
        stones[7].SetStone(extraStones[3]);
    }

    void Stone_OnStoneStartDrag(CollectionMenuStone draggedStone)
    {
        // Put the stone in the top level canvas
        draggedStone.transform.SetParent(draggedStoneParent);
    }

    CollectionMenuStone FindCloseTarget(CollectionMenuStone draggedStone, float distance)
    {
        CollectionMenuStone targetStone = null;

        foreach (CollectionMenuStone stone in stones)
        {
            if (draggedStone == stone) continue;

            if (Vector3.Distance(draggedStone.transform.position, stone.transform.position) <= SwapThreshold)
            {
                targetStone = stone;
                break;
            }
        }

        return targetStone;
    }
    
    /// <summary>
    /// This is raised every frame from the dragged stone's Update, so each other stone recomputes
    /// its push against the dragged stone's current position.
    /// </summary>
    void Stone_OnStoneDrag(CollectionMenuStone draggedStone)
    {
        foreach (CollectionMenuStone stone in stones)
        {
            if (draggedStone == stone) continue;

            stone.Nudge(draggedStone);
        }
    }

    void Stone_OnStoneEndDrag(CollectionMenuStone draggedStone)
    {
        // Put the stone back in the collection panel
        draggedStone.transform.SetParent(stonesParent);

        // Look for a nearby target
        CollectionMenuStone targetStone = null;

        // The drop point is compared with each stone's rest spot rather than its nudged position,
        // and the first stone within range wins.
        foreach (CollectionMenuStone stone in stones)
        {
            if (stone == draggedStone) continue;

            stone.ClearOffset();

            if (Vector3.Distance(stone.GetInitialPos(), draggedStone.transform.position) <= SwapThreshold)
            {
                targetStone = stone;
                break;
            }
        }

        // Do a swap
        if (targetStone)
        {
            GameInfo.playerUser.IsLoadoutDirty = true;
            // Swap exchanges only the rest spots, and both stones then glide there in Update. The
            // slot indices are traded to match: dragging slot 5 onto slot 1 leaves the dragged
            // stone at index 1 and the target at 5.
            targetStone.Swap(draggedStone);
            int newIndex = targetStone.SlotIndex;
            targetStone.SlotIndex = draggedStone.SlotIndex;
            draggedStone.SlotIndex = newIndex;
            // Only slots 0 to 3 belong to the loadout. A stone that lands in one of them writes
            // its type there, so swapping two extras leaves the array unchanged.
            if (targetStone.SlotIndex < 4)
            {
                stoneLoadout[targetStone.SlotIndex] = targetStone.Stone;
            }
            if (draggedStone.SlotIndex < 4)
            {
                stoneLoadout[draggedStone.SlotIndex] = draggedStone.Stone;
            }
            GameInfo.playerUser.SetLoadout(stoneLoadout, loadoutIndex);
        }
    }
}
