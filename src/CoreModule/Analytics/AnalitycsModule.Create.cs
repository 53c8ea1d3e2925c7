namespace CoreModule.Analytics
{
    public abstract partial class AnalitycsModule
    {
        /// <summary>
        /// Starts the module's service; called again each time the privacy policy is accepted.
        /// </summary>
        protected abstract void Create();
    }
}
