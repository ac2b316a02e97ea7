/*
 * Caches its Text and overwrites it with "N/A" at every turn end; the slots and hand fields are
 * not read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class MinimaxView : MonoBehaviour
{
    public Slots slots;
    public Hand opponent;
    public Hand playerHand;
    private Text text;

	private void Awake ()
    {
        text = GetComponent<Text>();
    }
	
	void Start ()
    {
        Events.Instance.OnTurnEnd += Instance_OnTurnEnd;
    }

    private void Instance_OnTurnEnd()
    {
        text.text = "N/A";
    }
}
