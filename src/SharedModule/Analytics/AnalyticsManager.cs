/*
 * Connects every event asset listed in the settings to the shared listener at startup, and
 * detaches them on dispose. Connecting also flushes any send queued before registration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace SharedModule.Analytics
{
    public class AnalyticsManager : IInitializable, IDisposable
    {
        private readonly List<AnalyticEvent> analyticEvents;
        private readonly AnalyticsEventListener listener;

        [Inject]
        public AnalyticsManager(
            AnalyticsEventListener listener,
            Settings settings
        )
        {
            this.listener = listener;
            // The manager keeps the list reference taken here. SetNewEvents assigns a new list to
            // the settings, so calling it after construction does not change what this manager
            // registers.
            analyticEvents = settings.AnalyticEvents;
        }

        public void Initialize()
        {
            foreach (var analyticEvent in analyticEvents)
            {
                analyticEvent.Registry(listener);
            }
        }

        public void Dispose()
        {
            foreach (var analyticEvent in analyticEvents)
            {
                analyticEvent.UnRegistry(listener);
            }
        }

        [Serializable]
        public class Settings
        {
            public List<AnalyticEvent> AnalyticEvents => analyticEvents;

            [SerializeField]
            private List<AnalyticEvent> analyticEvents;
            
            /// <summary>
            /// Takes effect for a manager only if called before that manager is constructed.
            /// </summary>
            public void SetNewEvents(List<AnalyticEvent> analyticEvents)
            {
                this.analyticEvents = analyticEvents;
            }
        }
    }
}
