/*
 * Local player's hand: fills the bag with two copies of each player loadout stone and shows one
 * apply-power button per held stone. The stone-select event sets StoneSelection from the chosen
 * button, or to Draw for index -1. A draw raises the player-draw event and refreshes the buttons.
 * Pointer-up is passed on to the board drag handler.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerHand : Hand, IPointerDownHandler, IPointerUpHandler {

    [SerializeField]
    ApplyPowerButton[] applyPowerButtons;
    [SerializeField]
    PaperController paperController;
    [SerializeField]
    BoardDragHandler boardDragHandler;
    Events events;

    protected override void Awake() {
        base.Awake();

        StoneType[] loadout = GameInfo.matchInfoProvider.GetPlayerLoadout();
        foreach (StoneType stone in loadout) {
            StonesInBag.Add(stone);
            StonesInBag.Add(stone);
        }

        for (int i = 0; i < applyPowerButtons.Length; i++) {
            // Button i corresponds to StonesInHand[i] once UpdateButtons runs, and select events
            // refer to buttons by this index.
            applyPowerButtons[i].ButtonIndex = i;
        }
    }

    void Start () {
        events = Events.Instance;
        
        // The black side gets the bonus draw, which here is the player when not white.
        if(!GameInfo.isPlayerWhite) {
            Invoke("DrawBlackBonus", 0.25f);
        }

        events.OnPlayerStoneSelect += (int index) => {
            // Index -1 clears the selection back to StoneType.Draw; Slots.AddPiece raises it after
            // each player move.
            if (index > -1) {
                StoneType stone = applyPowerButtons[index].Stone;
                StoneSelection = stone;
            } else {
                StoneSelection = StoneType.Draw;
            }
        };

        paperController.SetStoneType(StoneType.Draw);
    }

    public override StoneType? Draw(StoneType? stone = null, int x = -1, int y = -1) {
        stone = base.Draw(stone, x, y);
        if (stone.HasValue) {
            events.DoPlayerStoneDraw(stone.Value, x, y);
            // The newest stone is last in the hand, so its button is at Count-1.
            ApplyPowerButton powerButton = applyPowerButtons[StonesInHand.Count - 1];
            
            if (x != -1 && y != -1) {
                powerButton.AlignWithSlot(slots.GetSlot(x, y).transform.position);
            }
            
        }
        UpdateButtons();
        return stone;
    }

    public override void Discard(StoneType stoneType) {
        base.Discard(stoneType);
        UpdateButtons();
    }

    private void UpdateButtons() {
        for (int i = 0; i < applyPowerButtons.Length; i++) {
            ApplyPowerButton button = applyPowerButtons[i];
            // Buttons below the hand count show the stone held at their index; the rest are
            // hidden.
            if (i < StonesInHand.Count) {
                button.gameObject.SetActive(true);
                button.SetStoneType(StonesInHand[i].Value);
            } else {
                button.gameObject.SetActive(false);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        boardDragHandler.OnPointerUp(eventData);
    }

    public void OnPointerDown(PointerEventData eventData) {

    }
}
