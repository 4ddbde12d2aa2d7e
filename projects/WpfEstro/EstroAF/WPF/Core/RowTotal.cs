/*
 * Presents a list of PagedDataTotal objects as one row of totals. Values are looked up by property
 * name. When a total's Value changes, a change is raised under that total's Property name, so a
 * cell bound to one column can refresh just that column. Dispose detaches the handlers and drops
 * the list.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RowTotal: INotifyPropertyChanged, IDisposable
    {
        private List<PagedDataTotal> mTotals;
        public RowTotal(List<PagedDataTotal> totals)
        {
            this.mTotals = totals;
            foreach(var item in totals)
            {
                item.PropertyChanged += item_PropertyChanged;
            }
        }

        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes are forwarded. The raised name is the total's Property, for
            // example "Importo", not "Value".
            if (e.PropertyName == "Value")
            {
                var totalsEntity = sender as PagedDataTotal;
                if (totalsEntity != null)
                {
                    this.RaiseNotifyPropertyChanged(totalsEntity.Property);
                }
            }
        }

        public decimal? GetValue(string property)
        {
            // The match ignores case, so "importo" finds a total whose Property is "IMPORTO", and
            // the first match wins if names repeat. The property argument must not be null.
            var response = this.mTotals.FirstOrDefault(a => a.Property.ToLower() == property.ToLower());
            if (response != null)
            {
                return response.Value;
            }
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public void Dispose()
        {
            foreach (var item in this.mTotals)
            {
                item.PropertyChanged -= item_PropertyChanged;
            }
            this.mTotals = null;
        }
    }
}
