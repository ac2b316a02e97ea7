/*
 * Parses the avatar string as an integer index into the materials array; a non-numeric string
 * throws FormatException.
 */
using UnityEngine;

public class CharacterLibrary : MonoBehaviour
{
  public static CharacterLibrary GetInstance() {
    return GameObject.FindGameObjectWithTag("CharacterLibrary").GetComponent<CharacterLibrary>();
  }
  
  public Material[] materials;

  public Material GetAvatarMaterial(string avatar) {
    return materials[int.Parse(avatar)];
  }
}
