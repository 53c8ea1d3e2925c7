/*
 * A ScriptableObject asset, made from the Game/GameSettings menu, that holds the Inspector-edited
 * Settings for the action handlers controller, the field controller and the border line, all
 * exposed read-only.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "Game", menuName = "Game/GameSettings")]
public class GameSettings : ScriptableObject
{
    [SerializeField]
    private ActionHandlersController.Settings actionHandlersControllerSettings;
    public ActionHandlersController.Settings ActionHandlersControllerSettings => actionHandlersControllerSettings;
    [SerializeField]
    private GameFieldController.Settings gameFieldControllerSettings;
    public GameFieldController.Settings GameFieldControllerSettings => gameFieldControllerSettings;
    [SerializeField]
    private GameFieldBorderLine.Settings gameFieldBorderLineSettings;
    public GameFieldBorderLine.Settings GameFieldBorderLineSettings => gameFieldBorderLineSettings;
}
