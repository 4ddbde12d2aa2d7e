/*
 * Event data for a routed event about deleting a row. The row is fixed at construction, and each
 * of the three constructors resets Cancel to false, differing only in the base constructor called.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class BeforeDeleteEventArgs: RoutedEventArgs
    {
        private object mRow;

        public object Row
        {
            get { return mRow; }
        }

        public bool Cancel
        {
            get; set;
        }

        public BeforeDeleteEventArgs(object row):base()
        {
            mRow = row;
            Cancel = false;
        }

        public BeforeDeleteEventArgs(RoutedEvent ev, object row) : base(ev)
        {
            mRow = row;
            Cancel = false;
        }

        public BeforeDeleteEventArgs(RoutedEvent ev,object source, object row):base(ev, source)
        {
            mRow = row;
            Cancel = false;
        }
    }
}
