/*
 * Turn label that, at each turn start, shows whose turn it is according to GameInfo.IsPlayerTurn,
 * in white for the player and grey for the enemy, and clears its text when the game ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurnText : MonoBehaviour
{
    Text textComp;

    void Awake()
    {
        textComp = GetComponent<Text>();
    }
	
    void Start()
    {
        Events.Instance.OnTurnStart += OnTurnChange;
        Events.Instance.OnGameOver += OnGameOver;
    }

    void OnTurnChange(bool isRedTurn)
    {
        bool isPlayerTurn = GameInfo.IsPlayerTurn();
        textComp.text = isPlayerTurn ? "YOUR TURN" : "ENEMY TURN";
        textComp.color = isPlayerTurn ? Color.white : Color.grey;
    }

    void OnGameOver(GameOverResult result)
    {
        textComp.text = string.Empty;
    }

    void Update ()
    {
		
	}
}
