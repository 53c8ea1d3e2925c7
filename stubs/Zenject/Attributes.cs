// A small replacement for Zenject written for this project: the attributes, the lifecycle interfaces
// and the exception thrown when a binding cannot be resolved.
using System;

namespace Zenject
{
    /// <summary>
    /// Marks what the container fills: fields, properties, methods, the constructor to use, or a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Constructor |
                    AttributeTargets.Parameter | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Like [Inject], but a missing binding gives null (or default) instead of an exception.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InjectOptionalAttribute : Attribute
    {
    }

    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }
}
