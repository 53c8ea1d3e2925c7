/*
 * Receives events from AnalyticEvent assets and logs a readable summary in development mode. It
 * then passes each event unchanged to every injected Sender, in list order.
 */
using System.Collections.Generic;
using SharedModule.ApplicationUtils;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace SharedModule.Analytics
{
    public class AnalyticsEventListener
    {
        private readonly List<Sender> senders;

        [Inject]
        public AnalyticsEventListener(
            List<Sender> senders
        )
        {
            this.senders = senders;
        }

        public void SendEvent(AnalyticEvent analyticEvent)
        {
            // Logging comes first, so the summary appears even if a sender later throws.
            DebugEvent(analyticEvent, analyticEvent.GetParams());

            foreach (var sender in senders)
            {
                sender.SendEvent(analyticEvent);
            }
        }

        private void DebugEvent(AnalyticEvent analyticEvent, List<AnalyticEventParam> localParams)
        {
            // The summary string is built in every mode; only the Debug.Log call depends on
            // development mode.
            var paramsString = string.Empty;
            
            for (int i = 0; i < localParams.Count; i++)
            {
                AnalyticEventParam analyticEventParam = localParams[i];

                // At most one cast can succeed, and a parameter of any other subclass adds no
                // line. For example, an int parameter named level with Value 3 adds "Int Parameter
                // : level = 3".
                AnalyticEventIntParam intParam = analyticEventParam as AnalyticEventIntParam;
                AnalyticEventFloatParam floatParam = analyticEventParam as AnalyticEventFloatParam;
                AnalyticEventStringParam strParam = analyticEventParam as AnalyticEventStringParam;

                if (intParam != null)
                {
                    paramsString += $"Int Parameter : {intParam.NameParameter} = {intParam.Value}\n";
                }
                else if (floatParam != null)
                {
                    paramsString += $"Float Parameter : {floatParam.NameParameter} = {floatParam.Value}\n";
                }
                else if (strParam != null)
                {
                    paramsString += $"String Parameter : {strParam.NameParameter} = {strParam.Value}\n";
                }
            }

            string text = $"Event : {analyticEvent.EventName} \n {paramsString}";

            if (AppConstants.DevelopmentMode)
            {
                Debug.Log(ColorString.Paint(Color.green, "Debug parameters: ", text));
            }
        }
    }
}
