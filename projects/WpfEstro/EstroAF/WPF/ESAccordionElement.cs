/*
 * Defines the inherited attached flag RunBindingActionRoutineOnFirstShow, which the accordion and
 * its items check and then clear so an item's binding action routine runs only on first show.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class ESAccordionElement
    {
        public static bool GetRunBindingActionRoutineOnFirstShow(DependencyObject obj)
        {
            return (bool)obj.GetValue(RunBindingActionRoutineOnFirstShowProperty);
        }

        public static void SetRunBindingActionRoutineOnFirstShow(DependencyObject obj, bool value)
        {
            obj.SetValue(RunBindingActionRoutineOnFirstShowProperty, value);
        }

        /// <summary>
        /// Registered with ESAccordion as owner; Inherits lets a value set on the accordion reach
        /// its items.
        /// </summary>
        public static readonly DependencyProperty RunBindingActionRoutineOnFirstShowProperty =
            DependencyProperty.RegisterAttached("RunBindingActionRoutineOnFirstShow", typeof(bool), typeof(ESAccordion),
                        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));
    }
}
