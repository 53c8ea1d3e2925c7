/// <summary>
/// Holds the states that ActionHandlersController moves a handler through.
/// </summary>
public static class HandlerUI
{
    public enum ActionHandlerState
    {
        None,
        Idle,
        TryShoot,
        Shooting,
        EndShoot
    }
}
