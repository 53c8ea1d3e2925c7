/*
 * Serializable entries that name a GUI prefab by its resource name and tag it with a popup or
 * screen type. The subclasses prefix the folder path, so a screen named X yields "GUI/Screens/X",
 * while the base class returns the bare name.
 */
using System;
using UnityEngine;


[Serializable]
public class ControlPrefabInfo
{
    protected const string GUI_FOLDER_PREFIX = "GUI/";
    [SerializeField]
    protected string resourceName;
    public virtual string ResourceName => resourceName;
}


[Serializable]
public class PopupPrefabInfo : ControlPrefabInfo
{
    private const string POPUP_FOLDER_PREFIX = "Popups/";

    public PopupTypes PopupTypes;
    public override string ResourceName => GUI_FOLDER_PREFIX + POPUP_FOLDER_PREFIX + resourceName;
}


[Serializable]
public class ScreenPrefabInfo : ControlPrefabInfo
{
    private const string SCREEN_FOLDER_PREFIX = "Screens/";

    public ScreenTypes ScreenTypes;
    public override string ResourceName => GUI_FOLDER_PREFIX + SCREEN_FOLDER_PREFIX + resourceName;
}
