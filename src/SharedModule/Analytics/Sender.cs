/*
 * Sender is a Zenject-ticked class holding a first-in, first-out queue of analytics events.
 */
using System.Collections.Generic;
using Zenject;

namespace SharedModule.Analytics
{
    public partial class Sender : ITickable
    {
        protected readonly Queue<AnalyticEvent> Queue = new Queue<AnalyticEvent>();
    }
}
