using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the kind of view an engine answers ("Card", "DataView", "Modal").
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EDIActionAttribute : Attribute
    {
        public EDIActionAttribute(string action)
        {
            Action = action;
        }

        public string Action { get; set; }
    }
}
