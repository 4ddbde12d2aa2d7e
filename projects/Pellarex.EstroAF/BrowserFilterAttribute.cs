using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the browser filter a code descriptor of a manager opens its lookup with; WebEnabled
    /// when the web client applies it too.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BrowserFilterAttribute : Attribute
    {
        public BrowserFilterAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public bool WebEnabled { get; set; }
    }
}
