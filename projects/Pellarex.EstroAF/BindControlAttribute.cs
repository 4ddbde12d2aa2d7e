using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Names the control of the form that a control descriptor of a manager stands for, where it
    /// differs from the property name (the descriptor EsitoResult binds the control "Esito").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindControlAttribute : Attribute
    {
        public BindControlAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
