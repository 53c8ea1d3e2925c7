namespace SharedModule.Analytics
{
    public abstract partial class Sender
    {
        public abstract void SendEvent(AnalyticEvent analyticEvent);

        public abstract void Tick();
    }
}
