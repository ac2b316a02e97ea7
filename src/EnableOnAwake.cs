/*
 * Activates every GameObject in the serialized targets array on Awake; an empty array does
 * nothing.
 */
using UnityEngine;

public class EnableOnAwake : MonoBehaviour
{
    [SerializeField] private GameObject[] targets;

    void Awake()
    {
        if (targets.Length > 0)
        {
            foreach (GameObject target in targets)
            {
                target.SetActive(true);
            }
        }
    }
}
