/*
 * Plays the wood tap audio source each time the shared Events instance raises a stone drop bounce,
 * subscribing in Start.
 */
using UnityEngine;

/// <summary>
/// Handler for in-game sound effects.
/// </summary>
public class AudioSystem : MonoBehaviour
{
    public AudioSource woodTapAudio;
    private Events events;

	private void Start()
	{
        events = Events.Instance;
        events.OnStoneDropBounce += OnStoneDropBounce;
    }

    private void OnStoneDropBounce()
    {
        woodTapAudio.Play();
    }
    
}
