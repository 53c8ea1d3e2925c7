/*
 * A component with no members; its attributes require a BaseGUIControl on the same object, forbid
 * a second copy and let it run in edit mode.
 */
using NaughtyAttributes;
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(BaseGUIControl))]
[DisallowMultipleComponent]
public class GUICanvasesResolver : MonoBehaviour
{

}
