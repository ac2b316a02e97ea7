/*
 * Adds nothing to BaseAI, so every move it makes is random.
 */
using UnityEngine;

public class EasyAI : BaseAI {
}
