/*
 * Opponent's hand: fills the bag with two copies of each opponent loadout stone and shows one
 * power view per held stone. A draw raises the opponent-draw event, aligns the newest view with
 * the given slot and refreshes which views are visible. A discard refreshes them as well.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OpponentHand : Hand {

    [SerializeField]
    OpponentPowerView[] powerViews;

    StoneLibrary stoneLibrary;
    Events events;
    
    protected override void Awake() {
        base.Awake();

        StoneType[] loadout = GameInfo.matchInfoProvider.GetOpponentLoadout();
        foreach (StoneType stone in loadout) {
            StonesInBag.Add(stone);
            StonesInBag.Add(stone);
        }

        stoneLibrary = StoneLibrary.GetInstance();
    }

    private void Start () {
        events = Events.Instance;

        if (GameInfo.isPlayerWhite) {
            // When the local player is white the opponent plays black, so it gets the bonus draw
            // after a quarter second.
            Invoke("DrawBlackBonus", 0.25f);
        }
    }

    public override StoneType? Draw(StoneType? stone = null, int x = -1, int y = -1) {
        if (GameInfo.IsMultiplayerGame) {
            // In multiplayer the opponent only draws stones it is told about; a call without a
            // stone returns null and changes nothing.
            if (!stone.HasValue) { return null; }
        }

        stone = base.Draw(stone, x, y);
        if (stone.HasValue) {
            events.DoOpponentStoneDraw(stone.Value);
            // The newest stone is last in the hand, so its view is at Count-1; with three stones
            // held that is view 2.
            OpponentPowerView powerView = powerViews[StonesInHand.Count - 1];
            
			// The coordinates default to -1, so only draws tied to a slot move the view.
			if (x != -1 && y != -1) {
                powerView.AlignWithSlot(slots.GetSlot(x, y).transform.position);
			}
            
        }
        UpdateCounters();
        return stone;
    }

    public override void Discard(StoneType stoneType) {
        base.Discard(stoneType);
        UpdateCounters();
    }

    private void UpdateCounters() {
        for (int i = 0; i < powerViews.Length; i++) {
            // Views at indexes below the hand count are shown and the rest are hidden, e.g. two
            // stones held shows views 0 and 1.
            powerViews[i].gameObject.SetActive(i < StonesInHand.Count);
        }
    }

    private void ShowIcons() {
        for (int i = 0; i < StonesInHand.Count; i++) {
            if (StonesInHand[i].HasValue) {
                Image image = powerViews[i].GetIcon();
                // Each held stone's image is applied to the view at its index, with
                // isOpponentWhite passed to select the side's look.
                stoneLibrary.ApplyStoneToImage(image, StonesInHand[i].Value, GameInfo.isOpponentWhite);
            }
        }
    }

}
