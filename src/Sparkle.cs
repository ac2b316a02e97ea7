/*
 * Plays a looping twinkle. Every 0.5 to 2 seconds, chosen at random, the sparkle reappears at full
 * opacity at a random point within 40 of its center and at a random angle. Each frame it fades by
 * 2 alpha per second and spins 5 degrees per second. Spawn reschedules itself through Invoke,
 * which keeps the cycle going.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Sparkle : MonoBehaviour
{
    private const float radius = 40;

    private const float fadeSpeed = 2;

    RectTransform rectTransform;
    Image image;

    const float SpawnPeriodMax = 2.0f;
    const float SpawnPeriodMin = 0.5f;

    const float RotationSpeed =  5;

    private void Awake()
    {
        image = GetComponent<Image>();
        rectTransform = GetComponent<RectTransform>();
        Invoke("Spawn", GetSpawnTime());
    }

    private void Update()
    {
        var color = image.color;
        // Alpha reaches zero after 0.5 seconds, so with the shortest period the sparkle has just
        // faded when it reappears.
        color.a -= fadeSpeed * Util.DeltaTimeCapped;
        image.color = color;

        var eulerAngles = rectTransform.eulerAngles;
        eulerAngles.z += RotationSpeed * Util.DeltaTimeCapped;
        rectTransform.eulerAngles = eulerAngles;
    }

    private void Spawn()
    {
        RandomizePosition();
        image.color = new Color(1,1,1,1);
        rectTransform.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
        Invoke("Spawn", GetSpawnTime());
    }

    private void RandomizePosition()
    {
        Vector2 circPos = radius * UnityEngine.Random.insideUnitCircle;
        rectTransform.localPosition = new Vector3(circPos.x, circPos.y, 0);
    }

    private float GetSpawnTime()
    {
        return UnityEngine.Random.Range(SpawnPeriodMin, SpawnPeriodMax);
    }
}
