/*
 * Holds one dashboard data point: a label, a value, an object-typed series and the DataRows behind
 * it.
 */
using System.Collections.Generic;
using System.Data;

namespace Pellarex.EstroAF.WPF.Dashboard
{
    public class DashboardValue
    {
        public string Label { get; set; }
        public object Value { get; set; }
        public object Serie { get; set; }
        public List<DataRow> Data { get; set; }
    }
}
