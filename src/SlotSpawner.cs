/*
 * Spawns one column of slots at start, registers them with the Slots board under its spawner
 * index, and then destroys itself.
 */
using UnityEngine;

public class SlotSpawner : MonoBehaviour {

    public GameObject slotPrefab;
    const float verticalSpacing = 75;
    Slots slots;

    public int spawnerIndex;

    // Use this for initialization
    void Start () {
        slots = GameObject.FindGameObjectWithTag("Slots").GetComponent<Slots>();

        float spawnY = 0f;
        // Each slot is placed 75 units below the previous one, starting at the spawner, and
        // reparented to the spawner's parent so it remains after the spawner is destroyed.
        for(int i = 0; i < Slots.Rows; i++) {
            var spawnedSlot = Instantiate(slotPrefab, transform.position, Quaternion.identity);
            RectTransform spawnedSlotTransform = spawnedSlot.GetComponent<RectTransform>();
            spawnedSlotTransform.SetParent(transform.parent);
            Vector3 pos = spawnedSlotTransform.position;
            pos.y -= spawnY;
            spawnedSlotTransform.position = pos;
            spawnY += verticalSpacing;
            // Row 0 is the topmost slot, matching gravity in Slots, which settles stones toward
            // row Rows-1.
            slots.AddSlot(spawnedSlot.GetComponent<Slot>(),spawnerIndex,i);
        }
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update() {

    }
}
