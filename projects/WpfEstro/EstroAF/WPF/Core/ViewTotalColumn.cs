/*
 * A GridView column for a totals row that stores only a field definition, which can be set within
 * the assembly. Its other IBindingColumn members give fixed answers: Normal UI mode, selection
 * off, always enabled. Their setters ignore the value. Dispose removes event handlers and clears
 * the definition.
 */
using System;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public class ViewTotalColumn : GridViewColumn, IBindingColumn, IDisposable
    {
        AbstractDefinition mDefinition;
        public AbstractDefinition Definition
        {
            get
            {
                return mDefinition;
            }
            internal set
            {
                mDefinition = value;
            }
        }

        public UIMode UIMode
        {
            get
            {
                return UIMode.Normal;
            }
            set
            {

            }
        }
        public bool IsSelectionEnabled
        {
            get { return false; }
            set { noop(); }
        }

        public bool IsEnabled
        {
            get { return true; }
            set { noop(); }
        }

        void noop()
        {
        }

        public void Dispose()
        {
            EventHelper.RemoveAllEventHandlers(this);
            this.mDefinition = null;
        }

    }
}
