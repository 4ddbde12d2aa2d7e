using System;
using System.ComponentModel;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// This class tells Visual Studio that the inherited control must be designed by user controls designer
    /// </summary>
    public class EstroAFDesignerSupportAttribute : Attribute
    {
        public EstroAFDesignerSupportAttribute()
        {
            // The design-mode check needs a DependencyObject, so a throwaway one is created.
            // Outside the designer the constructor does nothing.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                var designerSupport = DesignerSupport.Current;
            }
        }
    }
}
