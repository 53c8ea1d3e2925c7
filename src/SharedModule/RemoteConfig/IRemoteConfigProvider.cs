using System;

namespace SharedModule.RemoteConfig
{
    public interface IRemoteConfigProvider
    {
        event Action Ready;
        event Action StartInitialization;

        string GetStringValues(string key);
        bool GetBoolValues(string key);
    }
}
