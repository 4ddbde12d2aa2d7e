/*
 * Carries the details of a pending cell edit through a routed event: the row, the column name, the
 * old and new values, and a public Cancel flag that a handler can set. The three constructors
 * differ only in which base RoutedEventArgs constructor they call. Old and new values are fixed at
 * construction, while Row and ColumnName can be reassigned only inside this assembly.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public class BeforeDataEditEventArgs: RoutedEventArgs
    {
        /// <summary>
        /// Starts false, since no constructor assigns it.
        /// </summary>
        public bool Cancel;

        private object mOldValue;
        private object mNewValue;


        /// <summary>
        /// Note the argument order: the new value comes before the old one.
        /// </summary>
        public  BeforeDataEditEventArgs(object newValue, object oldValue, object currentRow, string columnName): base()
        {
            mOldValue = oldValue;
            mNewValue = newValue;

            Row = currentRow;
            ColumnName = columnName;
        }
        public BeforeDataEditEventArgs(RoutedEvent ev, object newValue, object oldValue, object currentRow, string columnName): base(ev)
        {
            mOldValue = oldValue;
            mNewValue = newValue;

            Row = currentRow;
            ColumnName = columnName;
        }

        public BeforeDataEditEventArgs(RoutedEvent ev, object source, object newValue, object oldValue, object currentRow, string columnName) : base(ev, source)
        {
            mOldValue = oldValue;
            mNewValue = newValue;

            Row = currentRow;
            ColumnName = columnName;
        }

        public object OldValue
        {
            get { return mOldValue; }
        }

        public object NewValue
        {
            get { return mNewValue; }
        }

        public object Row { get; internal set; }

        public string ColumnName { get; internal set; }
    }
}
