using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the manager method that fills a control descriptor; InitOnGetEntity when it runs
    /// again each time the entity is read.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class InitializerAttribute : Attribute
    {
        public InitializerAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; set; }

        public bool InitOnGetEntity { get; set; }
    }
}
