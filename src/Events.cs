/*
 * Acts as a central message hub: one component on the object tagged "GameSystem" holds a C# event
 * for each kind of game message, and a matching Do method raises it. Senders and listeners only
 * need to know this component. Listeners subscribe with Instance.OnX += handler, and publishers
 * call Instance.DoX(...) with the payload. The arguments pass straight through, so their meaning
 * comes from whichever listeners handle them.
 */
using UnityEngine;

public class Events : MonoBehaviour
{
    public static Events Instance
    {
        get
        {
            // Runs a tag search on every access, with no caching, so code that calls it often can
            // keep the returned reference. Unity returns null when no object has the tag, and in
            // that case this line dereferences null.
            return GameObject.FindGameObjectWithTag("GameSystem").GetComponent<Events>();
        }
    }

    /// <summary>
    /// There is one delegate type for each payload shape, and several events share a type; for
    /// example, StoneMoveHandler serves both OnPlayerStoneMove and OnStonePlay.
    /// </summary>
    public delegate void BoolHandler(bool b);
    public delegate void IntHandler(int i);
    public delegate void FloatHandler(float f);
    public delegate void SimpleHandler();
    public delegate void StoneMoveHandler(StoneType stoneType, int x);
    public delegate void StoneDrawHandler(StoneType stoneType, int x, int y);
    public delegate void StoneTypeHandler(StoneType stoneType);
    public delegate void GameOverHandler(GameOverResult result);
    public delegate void ActivityHandler(Activity a);
    public delegate void ApplyPowerButtonHandler(ApplyPowerButton ApplyPowerButton);
    public delegate void StringHandler(string s);
    public delegate void GameSnapshotHandler(GameSnapshot snapshot);

    // Events that anyone can listen for on this instance.
    public event BoolHandler OnTurnStart = delegate { };
    /// <summary>
    /// Every event starts with an empty anonymous delegate. Raising an event with no subscribers is
    /// then a no-op, and the Do methods need no null check.
    /// </summary>
    public event BoolHandler OnTurnPrep = delegate { };
    public event GameOverHandler OnGameOver = delegate { };
    public event BoolHandler OnGameStart = delegate { };
    public event SimpleHandler OnTurnEnd = delegate { };
    public event ActivityHandler OnNewActivity = delegate { };
    public event IntHandler OnPlayerStoneSelect = delegate { };
    public event StoneMoveHandler OnPlayerStoneMove = delegate { };
    public event StoneDrawHandler OnPlayerStoneDraw = delegate { };
    public event StoneTypeHandler OnOpponentStoneDraw = delegate { };
    public event StoneMoveHandler OnStonePlay = delegate { };
    public event SimpleHandler OnStoneDropBounce = delegate { };
    public event BoolHandler OnReplayPausePlay = delegate { };
    public event FloatHandler OnReplaySpeedUpdate = delegate { };
    public event StringHandler OnAIPrediction = delegate { };
    public event GameSnapshotHandler OnAIRun = delegate { };

    // Methods that anyone can call to trigger events.
    public void DoTurnStart(bool isPlayerOneTurn)
    {
        // Handlers of a multicast delegate run synchronously on the caller's thread, in
        // subscription order. If one handler throws, the handlers after it do not run.
        OnTurnStart(isPlayerOneTurn);
    }
    public void DoTurnPrep(bool isPlayerOneTurn)
    {
        OnTurnPrep(isPlayerOneTurn);
    }
    public void DoGameOver(GameOverResult result)
    {
        OnGameOver(result);
    }
    public void DoGameStart(bool isPlayerRed)
    {
        OnGameStart(isPlayerRed);
    }
    public void DoTurnEnd()
    {
        OnTurnEnd();
    }
    public void DoNewActivity(Activity activity)
    {
        OnNewActivity(activity);
    }

    // These are a sequence of message types that can happen within one turn.
    public void DoPlayerStoneSelect(int buttonIndex)
    {
        OnPlayerStoneSelect(buttonIndex);
    }
    public void DoPlayerStoneMove(StoneType stoneType, int x)
    {
        OnPlayerStoneMove(stoneType, x);
    }
    public void DoPlayerStoneDraw(StoneType stoneType, int x, int y)
    {
        OnPlayerStoneDraw(stoneType, x, y);
    }
    public void DoOpponentStoneDraw(StoneType stoneType)
    {
        OnOpponentStoneDraw(stoneType);
    }
    public void DoStonePlay(StoneType stoneType, int x)
    {
        OnStonePlay(stoneType, x);
    }
    public void DoStoneDropBounce()
    {
        OnStoneDropBounce();
    }

    // The Game Record messages correspond to buttons in the UI.
    public void DoReplayPausePlay(bool isPaused)
    {
        OnReplayPausePlay(isPaused);
    }
    public void DoReplaySpeedUpdate(float speed)
    {
        OnReplaySpeedUpdate(speed);
    }
    
    // Telling the ComputerAI to predict a big AI response.
    public void DoAIPrediction(string prediction)
    {
        OnAIPrediction(prediction);
    }

    // Telling the ComputerAI to predict only based on the current state.
    public void DoAIRun(GameSnapshot snapshot)
    {
        OnAIRun(snapshot);
    }
}
