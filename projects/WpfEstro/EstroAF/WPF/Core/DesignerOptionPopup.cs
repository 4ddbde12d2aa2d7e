using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Popup the grid designer opens on a column being edited: it changes the column's type and,
    /// for the columns shown through a format, the format name. A type change replaces Definition
    /// with a new definition that keeps the common settings of the old one; the grid reads it back
    /// when the popup closes.
    /// </summary>
    internal class DesignerOptionPopup : Popup, IDisposable
    {
        /// <summary>
        /// The column types offered: those that need no setting besides the common ones.
        /// </summary>
        private static readonly DesignerColumnType[] sSelectableTypes = new[]
        {
            DesignerColumnType.TextDefinition,
            DesignerColumnType.IntegerDefinition,
            DesignerColumnType.DecimalDefinition,
            DesignerColumnType.DoubleDefinition,
            DesignerColumnType.BooleanDefinition,
            DesignerColumnType.DateDefinition,
            DesignerColumnType.TimeDefinition,
        };

        private readonly ComboBox mTypeCombo;
        private readonly ComboBox mFormatCombo;
        private AbstractDefinition mDefinition;
        private Type mOriginalType;
        private bool mIsFilling;

        public DesignerOptionPopup()
        {
            mTypeCombo = new ComboBox { Margin = new Thickness(0, 2, 0, 6) };
            mTypeCombo.ItemsSource = sSelectableTypes.Select(a => a.ToString()).ToList();
            mTypeCombo.SelectionChanged += TypeCombo_SelectionChanged;

            mFormatCombo = new ComboBox { Margin = new Thickness(0, 2, 0, 6) };
            mFormatCombo.SelectionChanged += FormatCombo_SelectionChanged;

            var panel = new StackPanel { Margin = new Thickness(8) };
            panel.Children.Add(new TextBlock { Text = new TextItem("Tipo colonna", -1).Text });
            panel.Children.Add(mTypeCombo);
            panel.Children.Add(new TextBlock { Text = new TextItem("Formato", -1).Text });
            panel.Children.Add(mFormatCombo);

            Child = new Border
            {
                Child = panel,
                BorderThickness = new Thickness(1),
                BorderBrush = SystemColors.ActiveBorderBrush,
                Background = SystemColors.ControlBrush,
            };
        }

        /// <summary>
        /// The grid the popup belongs to.
        /// </summary>
        public ESGrid Host { get; set; }

        /// <summary>
        /// The definition of the column; setting it shows its type and format.
        /// </summary>
        public AbstractDefinition Definition
        {
            get { return mDefinition; }
            set
            {
                mDefinition = value;
                mOriginalType = value?.GetType();
                FillEditors();
            }
        }

        /// <summary>
        /// True for the definitions whose type is one the popup can offer.
        /// </summary>
        public bool IsSupported(AbstractDefinition definition)
        {
            DesignerColumnType columnType;
            return definition != null
                && Enum.TryParse(definition.GetType().Name, out columnType)
                && sSelectableTypes.Contains(columnType);
        }

        /// <summary>
        /// True when the user picked another type since Definition was set.
        /// </summary>
        public bool DefinitionTypeHasChanged()
        {
            return mDefinition != null && mDefinition.GetType() != mOriginalType;
        }

        private void FillEditors()
        {
            mIsFilling = true;
            try
            {
                mTypeCombo.SelectedItem = mDefinition?.GetType().Name;
                FillFormats();
            }
            finally
            {
                mIsFilling = false;
            }
        }

        private void FillFormats()
        {
            var numericDefinition = mDefinition as AbstractNumericDefinition;
            var names = new List<string>();
            if (numericDefinition != null && UserContext.Current != null && UserContext.Current.FormatInfoList != null)
            {
                foreach (FormatInfo formatInfo in UserContext.Current.FormatInfoList)
                {
                    names.Add(formatInfo.Name);
                }
            }
            mFormatCombo.ItemsSource = names;
            mFormatCombo.IsEnabled = numericDefinition != null;
            mFormatCombo.SelectedItem = numericDefinition?.FormatInfoName;
        }

        /// <summary>
        /// Builds a definition of the chosen type that keeps the common settings of the current one.
        /// </summary>
        private void TypeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var typeName = mTypeCombo.SelectedItem as string;
            if (mIsFilling || mDefinition == null || typeName == null || typeName == mDefinition.GetType().Name)
            {
                return;
            }

            var newType = typeof(DesignerOptionPopup).Assembly.GetType("Pellarex.EstroAF.WPF." + typeName);
            if (newType == null)
            {
                return;
            }

            var newDefinition = (AbstractDefinition)Activator.CreateInstance(newType);
            newDefinition.Property = mDefinition.Property;
            newDefinition.Description = mDefinition.Description;
            newDefinition.CharNumber = mDefinition.CharNumber;
            newDefinition.IsReadOnly = mDefinition.IsReadOnly;
            newDefinition.ControlDescriptorName = mDefinition.ControlDescriptorName;
            newDefinition.FilterbarTablePrefix = mDefinition.FilterbarTablePrefix;
            mDefinition = newDefinition;

            mIsFilling = true;
            try
            {
                FillFormats();
            }
            finally
            {
                mIsFilling = false;
            }
        }

        private void FormatCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var numericDefinition = mDefinition as AbstractNumericDefinition;
            var formatName = mFormatCombo.SelectedItem as string;
            if (!mIsFilling && numericDefinition != null && formatName != null)
            {
                numericDefinition.FormatInfoName = formatName;
            }
        }

        public void Dispose()
        {
            mTypeCombo.SelectionChanged -= TypeCombo_SelectionChanged;
            mFormatCombo.SelectionChanged -= FormatCombo_SelectionChanged;
            IsOpen = false;
            Child = null;
            mDefinition = null;
            Host = null;
        }
    }
}
