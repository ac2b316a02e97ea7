/*
 * Base hand shared by the player and opponent hands: a bag of stones to draw from and up to four
 * stones held, found in the scene through tags. Draw takes the stone it is given, the next queued
 * stone during replay, or a random stone from the bag, and moves it from bag to hand. The
 * subclasses fill the bag in Awake and override Draw and Discard to refresh their views.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Hand : MonoBehaviour {

    public StoneType StoneSelection { get; set; }
    public List<StoneType?> StonesInHand { get; set; }
    public List<StoneType?> StonesInBag { get; set; }
    /// <summary>
    /// Stones to hand out in order during a replay, filled from a recorded draw history.
    /// </summary>
    public Queue<StoneType> replayDrawHistory = new Queue<StoneType>();
    protected Slots slots;

    protected virtual void Awake() {
        StonesInHand = new List<StoneType?>();
        StonesInBag = new List<StoneType?>();
        slots = GameObject.FindGameObjectWithTag("Slots").GetComponent<Slots>();
    }

    public void SetReplayDrawHistory(string history) {
        // Expects the comma-joined form written by GameRecord.SetDrawHistory, so "3,5" enqueues 3
        // then 5; every piece must parse as an integer.
        string[] stoneNumbers = history.Split(GameRecord.Separator);
        foreach (string stoneNumber in stoneNumbers) {
            replayDrawHistory.Enqueue((StoneType) int.Parse(stoneNumber));
        }
    }

    protected void DrawBlackBonus() {
        // Draws with slot (2,2) so the new stone's view lines up with that slot; the subclasses
        // schedule this for whichever side plays black.
        Draw(x: 2, y: 2);
    }

    public StoneType? Draw(int x, int y) {
        return Draw(null, x, y);
    }

    public virtual StoneType? Draw(StoneType? stone = null, int x = -1, int y = -1) {
        if (CanDraw()) {
            // In a replay the recorded stone replaces any requested one; if the queue is empty the
            // error is logged and the given stone, or a random one, is used instead.
            if (GameInfo.GetGameType().Equals(GameType.replay)) {
                if (replayDrawHistory.Count == 0) {
                    Log.GD("Trying to draw during replay, but no more draw history.", LogType.Error);
                } else {
                    stone = replayDrawHistory.Dequeue();
                }
            }
            if (!stone.HasValue) {
                // With no stone given, a random bag index is picked; the integer Range excludes
                // its upper bound, and CanDraw has ensured the bag is not empty.
                int bagIndex = UnityEngine.Random.Range(0, StonesInBag.Count);
                stone = StonesInBag[bagIndex];
                StonesInBag.RemoveAt(bagIndex);
            } else {
                // A requested stone is removed by value, first match only; if it is not in the bag
                // nothing is removed, but it is still added to the hand.
                StonesInBag.Remove(stone);
            }
            StonesInHand.Add(stone);
        }
        // When CanDraw fails, the incoming stone is returned unchanged (null for a default call)
        // and neither list changes.
        return stone;
    }

    public virtual void Discard(StoneType stoneType) {
        StonesInHand.Remove(stoneType);
    }


    public static Hand GetPlayerHand() {
        return GameObject.FindGameObjectWithTag("PlayerHand").GetComponent<Hand>();
    }

    public static Hand GetOpponentHand() {
        return GameObject.FindGameObjectWithTag("OpponentHand").GetComponent<Hand>();
    }

    public static Hand GetCurrentHand() {
        return GameInfo.IsPlayerTurn() ? GetPlayerHand() : GetOpponentHand();
    }

    public bool CanDraw() {
        // The hand holds at most four stones, and the bag must still contain at least one.
        return StonesInHand.Count < 4 && StonesInBag.Count > 0;
    }

    public static List<StoneType?> CreateAllStones() {
        // Holds one entry per player loadout stone, whereas the shown subclasses' Awake adds each
        // loadout stone twice to the bag.
        List<StoneType?> allStones = new List<StoneType?>();

        foreach (StoneType type in GameInfo.matchInfoProvider.GetPlayerLoadout()) {
            allStones.Add(type);
        }

        return allStones;
    }

    public List<StoneType> GetHandValues() {
        List<StoneType> handValue = new List<StoneType>();
        foreach (StoneType? stone in StonesInHand) {
            // Null entries are skipped, so the result can be shorter than the hand.
            if (stone.HasValue) {
                handValue.Add(stone.Value);
            }
        }
        return handValue;
    }

    public List<StoneType> GetBagValues() {
        List<StoneType> bagValue = new List<StoneType>();
        foreach (StoneType? stone in StonesInBag) {
            if (stone.HasValue) {
                bagValue.Add(stone.Value);
            }
        }
        return bagValue;
    }
}
