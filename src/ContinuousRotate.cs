/*
 * Spins the object locally by rotationRate degrees per second every frame.
 */
using UnityEngine;

public class ContinuousRotate : MonoBehaviour
{
	public Vector3 rotationRate = new Vector3(0f, 10f, 0f);
    
	void Update()
	{
        transform.localEulerAngles += rotationRate * Time.deltaTime;
    }
}
