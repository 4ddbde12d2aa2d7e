// Stand-in for DevExpress WPF Charts (assembly DevExpress.Xpf.Charts, namespace
// DevExpress.Xpf.Charts), which no package registry serves. Only the members that ESChart
// calls are here, written from those calls; the chart draws nothing.

using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reflection;
using System.Windows;

namespace DevExpress.Xpf.Charts
{
    /// <summary>
    /// Base of every series. Setting DataSource builds one point per item, reading the argument
    /// and value from the properties named by ArgumentDataMember and ValueDataMember; the item
    /// itself goes into the point's Tag.
    /// </summary>
    public abstract class Series : DependencyObject
    {
        private object mDataSource;

        protected Series()
        {
            Points = new ObservableCollection<SeriesPoint>();
        }

        public ObservableCollection<SeriesPoint> Points { get; private set; }

        public string ArgumentDataMember { get; set; }

        public string ValueDataMember { get; set; }

        public string DisplayName { get; set; }

        public bool LabelsVisibility { get; set; }

        public SeriesLabel Label { get; set; }

        public string ToolTipPointPattern { get; set; }

        public string LegendTextPattern { get; set; }

        public object DataSource
        {
            get { return mDataSource; }
            set
            {
                mDataSource = value;
                UpdatePoints();
            }
        }

        internal void UpdatePoints()
        {
            Points.Clear();
            IEnumerable items = mDataSource as IEnumerable;
            if (items == null)
            {
                return;
            }
            foreach (object item in items)
            {
                if (item == null)
                {
                    continue;
                }
                object value = GetMember(item, ValueDataMember);
                Points.Add(new SeriesPoint
                {
                    Argument = GetMember(item, ArgumentDataMember),
                    Value = value == null || value == DBNull.Value ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture),
                    Tag = item
                });
            }
        }

        private static object GetMember(object item, string member)
        {
            if (string.IsNullOrEmpty(member))
            {
                return null;
            }
            PropertyInfo property = item.GetType().GetProperty(member);
            return property == null ? null : property.GetValue(item, null);
        }
    }
}
