/*
 * Defines the row container used when the owning DataQueryDynamicFilters is in Excel mode. Unlike
 * the plain item, it wires no buttons or modal. It carries only its Owner and an Excel filter
 * type, both set when the container is prepared, and on disposal it strips its handlers and
 * bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ExcelDataQueryDynamicFilterItem : ContentControl, IDisposable
    {
        /// <summary>
        /// Defaults to Text until the owner copies the entity's ExcelDataQueryFilterType into it.
        /// </summary>
        public static readonly DependencyProperty FilterTypeProperty =
            DependencyProperty.Register(nameof(FilterType), typeof(ExcelDataQueryFilterType), typeof(ExcelDataQueryDynamicFilterItem),
                new PropertyMetadata(ExcelDataQueryFilterType.Text));
        #region Init logic
        internal DataQueryDynamicFilters Owner { get; set; }

        public ExcelDataQueryDynamicFilterItem()
        {
            DefaultStyleKey = typeof(ExcelDataQueryDynamicFilterItem);
        }
        public ExcelDataQueryFilterType FilterType
        {
            get { return (ExcelDataQueryFilterType)GetValue(FilterTypeProperty); }
            set { SetValue(FilterTypeProperty, value); }
        }
        #endregion Init logic
        #region Cleaning

        private bool disposedValue;
        /// <summary>
        /// Guarded by disposedValue so repeated calls do nothing; the owner calls it through
        /// IDisposable when it clears the container.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    System.Windows.Data.BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }
        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
        }
        #endregion Cleaning
    }
}
