/*
 * Static catalogue of ComponentResourceKey values that pair the WpfResources type with a resource
 * name. They cover the grid and list view brushes, cell templates and simple control styles. Each
 * getter builds a new key instance; ComponentResourceKey compares by type and resource id, so
 * fresh instances still resolve to the same resource. A second part reports whether the current
 * Windows theme is a basic one. It reads the current user's Themes registry key once and keeps the
 * answer in a static field.
 */
using Pellarex.EstroAF.WPF.Core;

using Microsoft.Win32;

using System.Linq;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public static class WpfResources
    {
        /// <summary>
        /// Alternating row backgrounds for ESGrid; the even and odd keys differ only in resource
        /// name.
        /// </summary>
        public static ComponentResourceKey ESGridEvenBackgroundBrushKey { get { return new ComponentResourceKey(typeof(WpfResources), "ESGridEvenBackgroundBrush"); } }
        public static ComponentResourceKey ESGridOddBackgroundBrushKey { get { return new ComponentResourceKey(typeof(WpfResources), "ESGridOddBackgroundBrush"); } }

        /// <summary>
        /// Alternating row backgrounds for ESListView, following the same even and odd naming.
        /// </summary>
        public static ComponentResourceKey ESListViewEvenBackgroundBrushKey { get { return new ComponentResourceKey(typeof(WpfResources), "ESListViewEvenBackgroundBrush"); } }
        public static ComponentResourceKey ESListViewOddBackgroundBrushKey { get { return new ComponentResourceKey(typeof(WpfResources), "ESListViewOddBackgroundBrush"); } }

        /// <summary>
        /// Cell templates for list view columns, one per kind of value shown: numeric, text,
        /// boolean, action, combo, graphic combo and time.
        /// </summary>
        public static ComponentResourceKey ListViewNumericCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewNumericCellTemplate"); } }
        public static ComponentResourceKey ListViewTextCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewTextCellTemplate"); } }
        public static ComponentResourceKey ListViewBooleanCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewBooleanCellTemplate"); } }
        public static ComponentResourceKey ListViewActionCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewActionCellTemplate"); } }
        public static ComponentResourceKey ListViewComboCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewComboCellTemplate"); } }
        public static ComponentResourceKey ListViewGraphicComboCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewGraphicComboCellTemplate"); } }
        public static ComponentResourceKey ListViewTimeCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ListViewTimeCellTemplate"); } }

        /// <summary>
        /// Simple styles for the ES controls. Each resource name is the property name itself,
        /// without a Key suffix, unlike the other groups.
        /// </summary>
        public static ComponentResourceKey TextboxBaseSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "TextboxBaseSimpleStyle"); } }
        public static ComponentResourceKey ESDateSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESDateSimpleStyle"); } }
        public static ComponentResourceKey ESCodeSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESCodeSimpleStyle"); } }
        public static ComponentResourceKey ESComboBoxSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESComboBoxSimpleStyle"); } }
        public static ComponentResourceKey ESCheckBoxSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESCheckBoxSimpleStyle"); } }
        public static ComponentResourceKey ESGraphicComboBoxSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESGraphicComboBoxSimpleStyle"); } }
        public static ComponentResourceKey ESModalSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESModalSimpleStyle"); } }
        public static ComponentResourceKey ESActionSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESActionSimpleStyle"); } }
        public static ComponentResourceKey ESAutoCompleteSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESAutoCompleteSimpleStyle"); } }
        public static ComponentResourceKey ESSelectFileSimpleStyle { get { return new ComponentResourceKey(typeof(WpfResources), "ESSelectFileSimpleStyle"); } }

        /// <summary>
        /// Cell templates keyed by editor kind; each resource name is the property name without its
        /// Key suffix.
        /// </summary>
        public static ComponentResourceKey TextCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "TextCellTemplate"); } }
        public static ComponentResourceKey NumericCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "NumericCellTemplate"); } }
        public static ComponentResourceKey BooleanCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "BooleanCellTemplate"); } }
        public static ComponentResourceKey DateCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "DateCellTemplate"); } }
        public static ComponentResourceKey CodeCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "CodeCellTemplate"); } }
        public static ComponentResourceKey ComboCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ComboCellTemplate"); } }
        public static ComponentResourceKey GraphicComboCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "GraphicComboCellTemplate"); } }
        public static ComponentResourceKey ModalCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ModalCellTemplate"); } }
        public static ComponentResourceKey ActionCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ActionCellTemplate"); } }
        public static ComponentResourceKey TimeCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "TimeCellTemplate"); } }
        public static ComponentResourceKey AutoCompleteCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "AutoCompleteCellTemplate"); } }
        public static ComponentResourceKey SelectFileCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "SelectFileCellTemplate"); } }

        /// <summary>
        /// Shared background brush for controls.
        /// </summary>
        public static ComponentResourceKey ControlBackgroundBrushKey { get { return new ComponentResourceKey(typeof(WpfResources), "ControlBackgroundBrush"); } }

        /// <summary>
        /// Template for a totals cell in a view.
        /// </summary>
        public static ComponentResourceKey ViewTotalCellTemplateKey { get { return new ComponentResourceKey(typeof(WpfResources), "ViewTotalCellTemplate"); } }
        /// <summary>
        /// Cached result of IsBasicTheme; it stays null until the first read sets it to true or
        /// false.
        /// </summary>
        static bool? mIsBasicTheme;

        /// <summary>
        /// Computed on first access and reused afterwards, so a theme change later in the process
        /// is not noticed.
        /// </summary>
        public static bool IsBasicTheme
        {
            get
            {
                if (mIsBasicTheme == null)
                {
                    // The key is opened read-only and disposed by the using block. A missing
                    // Themes key counts as a basic theme.
                    using (RegistryKey _key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Themes"))
                    {
                        if (_key != null)
                        {
                            // The value-name check avoids reading CurrentTheme when it is absent;
                            // currentTheme then stays null.
                            var valueNames = _key.GetValueNames();
                            string currentTheme = null;
                            if (valueNames.Contains("CurrentTheme"))
                                currentTheme = _key.GetValue("CurrentTheme", null) as string;

                            // Basic when no CurrentTheme string is found, or when its lower-cased
                            // path ends in "basic.theme". For example, a path ending "Basic.theme"
                            // gives true, and any other .theme file gives false.
                            mIsBasicTheme = currentTheme == null || currentTheme.ToLower().EndsWith("basic.theme");
                        }
                        else
                        {
                            mIsBasicTheme = true;
                        }
                    }
                }
                // Always has a value here, because every branch above assigns it.
                return mIsBasicTheme.Value;
            }
        }

        /// <summary>
        /// Simple style for the list view control, named like the other simple styles.
        /// </summary>
        public static ComponentResourceKey ESListViewSimpleStyleKey { get { return new ComponentResourceKey(typeof(WpfResources), "ESListViewSimpleStyle"); } }
    }
}
