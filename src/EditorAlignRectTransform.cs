/*
 * An empty component marked to run in edit mode as well; it has no members.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorAlignRectTransform : MonoBehaviour {


}
