/*
 * Queues analytics events and, once FireBaseModule reports IsInit, sends one per Tick as a
 * Firebase event. The event's typed parameters are converted into Firebase Parameter objects. The
 * queue lives in the base Sender, and Zenject drives Tick because the installer binds this class
 * as ITickable.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using SharedModule.Analytics;
using UnityEngine;

namespace CoreModule.Analytics.FireBasePlugin
{
	public class FireBaseSender : Sender
	{
		private readonly FireBaseModule module;

        public FireBaseSender(FireBaseModule module)
        {
            this.module = module;
        }

		public override void SendEvent(AnalyticEvent analyticEvent)
		{
			// Only enqueues; nothing is sent until Tick finds the module initialized.
			Queue.Enqueue(analyticEvent);
		}

		private void Send(AnalyticEvent analyticEvent)
		{
			// GetParams is read once and reused both for the debug text and for the conversion.
			var localParams = analyticEvent.GetParams();

			DebugEvent(analyticEvent, localParams);

			// The array length matches the parameter count; a parameter of an unsupported type
			// leaves a null entry at its index.
			var parameters = new Parameter[localParams.Count];
			for (var index = 0; index < localParams.Count; index++)
			{
				var analyticEventParam = localParams[index];
				parameters[index] = getParameter(analyticEventParam);
            }

			module.SendEvent(analyticEvent.EventName, parameters);
		}

		/// <summary>
		/// Builds a Parameter from the name and value of an int, float or string parameter; any
		/// other subclass returns null.
		/// </summary>
		private Parameter getParameter(AnalyticEventParam param)
		{
            Parameter parameter = null;
            var intParam = param as AnalyticEventIntParam;
			var floatParam = param as AnalyticEventFloatParam;
			var stringParam = param as AnalyticEventStringParam;

            if (intParam != null)
            {
                parameter = new Parameter(intParam.NameParameter, intParam.Value);
            }
            else if (floatParam != null)
            {
                parameter = new Parameter(floatParam.NameParameter, floatParam.Value);
            }
            else if (stringParam != null)
            {
                parameter = new Parameter(stringParam.NameParameter, stringParam.Value);
            }
			
			return parameter;
		}

		public override void Tick()
		{
			// Dequeues at most one event per frame, so a backlog of 5 events drains over 5 frames
			// once setup has succeeded.
			if (module != null && module.IsInit && Queue.Count > 0)
			{
				Send(Queue.Dequeue());
			}
		}

		/// <summary>
		/// Formats each int, float or string parameter as a line such as "Int Parameter : level =
		/// 3" and combines the lines with the event name.
		/// </summary>
		private void DebugEvent(AnalyticEvent analyticEvent, List<AnalyticEventParam> localParams)
		{
			var strTextBuilder = new System.Text.StringBuilder("");
			for (var index = 0; index < localParams.Count; index++)
			{
                var analyticEventParam = localParams[index];
                var intP = analyticEventParam as AnalyticEventIntParam;
                var floatP = analyticEventParam as AnalyticEventFloatParam;
                var stringP = analyticEventParam as AnalyticEventStringParam;

                if (intP != null)
                {
                    strTextBuilder.AppendFormat("Int Parameter : {0} = {1}\n", intP.NameParameter, intP.Value);
                }
                else if (floatP != null)
                {
                    strTextBuilder.AppendFormat("Float Parameter : {0} = {1}\n", floatP.NameParameter, floatP.Value);
                }
                else if (stringP != null)
                {
                    strTextBuilder.AppendFormat("String Parameter : {0} = {1}\n", stringP.NameParameter, stringP.Value);
                }
			}

			string.Format("Event : {0} \n {1}", analyticEvent.EventName, strTextBuilder.ToString());
		}
	}
}
