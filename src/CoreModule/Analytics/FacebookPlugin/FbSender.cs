/*
 * Buffers analytics events in the base Sender's queue and forwards them to FacebookModule one per
 * Tick, but only once the module reports IsInit. Each event's typed parameters are flattened into
 * a name-to-value dictionary for the SDK.
 */
using System.Collections.Generic;
using Facebook.Unity;
using SharedModule.Analytics;
using Zenject;

namespace CoreModule.Analytics.FacebookPlugin
{
    public class FbSender : Sender
	{
		private readonly FacebookModule module;

		public FbSender([Inject]FacebookModule module)
		{
			this.module = module;
		}

        public override void SendEvent(AnalyticEvent analyticEvent)
		{
			Queue.Enqueue(analyticEvent);
		}

		public override void Tick()
		{
			// Sends at most one event per frame; events wait in the queue until initialization
			// succeeds.
			if (module != null && module.IsInit && Queue.Count > 0)
			{
				Send(Queue.Dequeue());
			}
		}

		private void Send(AnalyticEvent analyticEvent)
		{
			var localParams = analyticEvent.GetParams();

			var parameters = new Dictionary<string,object>();
			for (var index = 0; index < localParams.Count; index++)
			{
				// The indexer assignment means a repeated parameter name keeps its last value
				// instead of throwing.
				parameters[localParams[index].NameParameter] = getParameter(localParams[index]);
			}

			module.SendEvent(analyticEvent.EventName, parameters);
		}

		/// <summary>
		/// Returns the value of an int, float or string parameter as an object; any other parameter
		/// subclass yields null.
		/// </summary>
		private object getParameter(AnalyticEventParam param)
		{
            object objectParam = null;
            var intParam = param as AnalyticEventIntParam;
			var floatParam = param as AnalyticEventFloatParam;
			var stringParam = param as AnalyticEventStringParam;

            if (intParam != null)
            {
                objectParam = intParam.Value;
            }
            else if (floatParam != null)
            {
                objectParam = floatParam.Value;
            }
            else if (stringParam != null)
            {
                objectParam = stringParam.Value;
            }
			
			return objectParam;
		}
	}
}
