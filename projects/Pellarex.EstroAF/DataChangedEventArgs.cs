/*
 * Event data for a changed property: its name and previous value, with a subclass that also
 * carries a DataSlave name and the current item.
 */
using System;

namespace Pellarex.EstroAF
{
    public class DataChangedEventArgs:EventArgs
    {
        public String Property { get; set; }
        public object OldValue { get; set; }
        public DataChangedEventArgs()
        {
        }

    }

    public class DataSlaveChangedEventArgs : DataChangedEventArgs
    {
        public String DataSlave { get; set; }
        public Object CurrentItem { get; set; }
    }
}
