// Stand-in for NaughtyAttributes' inspector attributes, a small replacement written for this project.
// There is no inspector here, so the attributes only record their condition.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }
}
