/*
 * A window tagged in the Inspector with a popup type, which is read-only at runtime.
 */
using UnityEngine;


public class BaseGUIPopup : BaseGUIControl
{
    [SerializeField]
    private PopupTypes popupType;
    public PopupTypes PopupType => popupType;
}
