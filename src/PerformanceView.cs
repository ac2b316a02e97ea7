/*
 * Displays frames per second averaged over the last 60 unscaled frame times.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PerformanceView : MonoBehaviour
{
	private Text text = null;
	private float deltaSum = 0.0f;
	private const int deltaSampleMin = 60;
	private Queue<float> deltaQueue = new Queue<float>();
	
	private void Awake()
	{
		text = GetComponent<Text>();
	}

	private void Update ()
	{
		deltaSum += Time.unscaledDeltaTime;
		deltaQueue.Enqueue(Time.unscaledDeltaTime);

		if(deltaQueue.Count > deltaSampleMin)
		{
			deltaSum -= deltaQueue.Dequeue();
			// With 60 frames of 1/30 s each, the sum is 2.0, giving 60 / 2.0 = 30. Nothing is
			// shown until the 61st frame.
			int fps = (int)(deltaSampleMin / deltaSum);
			text.text = fps.ToString();
        }
    }
}
