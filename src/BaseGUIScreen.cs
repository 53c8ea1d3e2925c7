/*
 * A window tagged in the Inspector with a screen type, which is read-only at runtime.
 */
using UnityEngine;


public class BaseGUIScreen : BaseGUIControl
{
    [SerializeField]
    private ScreenTypes screenType;
    public ScreenTypes ScreenType => screenType;

}
