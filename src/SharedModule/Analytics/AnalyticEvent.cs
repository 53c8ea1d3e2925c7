/*
 * Defines analytics events as assets with typed parameter assets. An event passes itself to a
 * registered listener when sent. If no listener is registered yet, it keeps one deferred send,
 * which Registry runs on registration. SendEventImmediately sends a cloned snapshot of the event
 * and its parameters instead of the shared asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace SharedModule.Analytics
{
    [CreateAssetMenu(fileName = "AnalyticEvent", menuName = "SO/Analytics/Create AnalyticEvent", order = 1)]
    public class AnalyticEvent : ScriptableObject
    {
        [SerializeField]
        private string eventName;
        
        [SerializeField]
        private List<AnalyticEventParam> parameters;
        
        /// <summary>
        /// Holds at most one pending send. Each send made without a listener replaces the previous
        /// one, so only the latest is delivered once a listener registers.
        /// </summary>
        private Action delayedSend;
        private AnalyticsEventListener listener;

        public void SetupParameters(params AnalyticEventParam[] parameters)
        {
            this.parameters = parameters.ToList();
        }

        public void Registry(AnalyticsEventListener listener)
        {
            this.listener = listener;

            if (delayedSend != null)
            {
                // This runs before the field is cleared, and the deferred lambda checks the
                // listener again, so an earlier send goes to the listener just registered.
                delayedSend();
                delayedSend = null;
            }
        }
        
        public void UnRegistry(AnalyticsEventListener listener)
        {
            this.listener = null;
        }

        public List<AnalyticEventParam> GetParams() => parameters;

        public string EventName => eventName;

        public void SendEvent()
        {
            if (listener != null)
            {
                listener.SendEvent(this);
            }
            else
            {
                // The deferred action captures this asset, so its parameters are read at delivery
                // time, not when SendEvent was called.
                delayedSend = () =>
                {
                    if (listener != null)
                    {
                        listener.SendEvent(this);
                    }
                };
            }
        }

        public void SendEventImmediately()
        {
            // Instantiate clones the asset and then each parameter asset. Later edits to the
            // shared assets therefore do not change what is delivered, even when delivery is
            // deferred.
            AnalyticEvent copyAnalyticEvent = Object.Instantiate(this);
            
            List<AnalyticEventParam> list = new List<AnalyticEventParam>();

            foreach (var parameter in copyAnalyticEvent.parameters)
            {
                AnalyticEventParam instance = Object.Instantiate(parameter);
                
                list.Add(instance);
            }

            copyAnalyticEvent.parameters = list;
            
            if (listener != null)
            {
                listener.SendEvent(copyAnalyticEvent);
            }
            else
            {
                delayedSend = () =>
                {
                    if (listener != null)
                    {
                        listener.SendEvent(copyAnalyticEvent);
                    }
                };
            }
        }

    }

    [CreateAssetMenu(fileName = "AnalyticEventFloatParam", menuName = "SO/Analytics/Create AnalyticEventFloatParam", order = 12)]
    public class AnalyticEventFloatParam : GenericEventParam<float>
    {
        public float Value;

        public override float GetValue()
        {
            return Value;
        }
    }

    [CreateAssetMenu(fileName = "AnalyticEventIntParam", menuName = "SO/Analytics/Create AnalyticEventIntParam", order = 13)]
    public class AnalyticEventIntParam : GenericEventParam<int>
    {
        public int Value;

        public override int GetValue()
        {
            return Value;
        }
    }

    public class AnalyticEventParam : ScriptableObject
    {
        /// <summary>
        /// The name reported alongside the value, which AnalyticsEventListener prints for the int,
        /// float and string subclasses.
        /// </summary>
        public string NameParameter;
    }
    
    /// <summary>
    /// Subclasses pair a name with a value of one type. Only the int, float and string ones are
    /// recognised by the listener's logging.
    /// </summary>
    public abstract class GenericEventParam<T> : AnalyticEventParam
    {
        public abstract T GetValue();
    }

    [CreateAssetMenu(fileName = "AnalyticEventStringParam", menuName = "SO/Analytics/Create AnalyticEventStringParam", order = 14)]
    public class AnalyticEventStringParam : GenericEventParam<string>
    {
        public string Value;

        public override string GetValue()
        {
            return Value;
        }
    }
}
