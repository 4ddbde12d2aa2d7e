/*
 * Base for user controls attached to a window card: the internal setter stores the card, the
 * property exposes it read-only, and the empty virtual Inizialize is a hook for subclasses.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    [DesignerVisibility(DesignerVisibility.Never)]
    public class ExtenderControlBase : UserControl
    {
        protected WindowCardBase mCardObject;
        public WindowCardBase CardObject
        {
            get
            {
                return mCardObject;
            }
        }

        internal void SetCardObject(WindowCardBase cardObject)
        {
            this.mCardObject = cardObject;
        }

        public virtual void Inizialize()
        {
        }
    }
}
