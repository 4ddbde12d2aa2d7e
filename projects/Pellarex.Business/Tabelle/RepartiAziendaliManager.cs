/*
 * Sets up the card screen for RepartiAziendaliEntity records. OnInit creates the card command and
 * links the Responsabile lookup to the Operai view, whose browser filter leaves out rows flagged
 * Disattivo.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Tabelle
{
    public class RepartiAziendaliManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public RepartiAziendaliManager()
        {
        }

        public CodeControlDescriptor Responsabile { get; protected set; }

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
            this.Responsabile.ViewName = "Operai";
            this.Responsabile.BrowserFilter = new Action<BrowserFilterArg>(this.Responsabile_BrowserFilter);
        }

        public RepartiAziendaliEntity Entity =>
            this.mEntity as RepartiAziendaliEntity;

        private void Responsabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Tests column Disattivo of table PRDOperai for false under the parameter name
            // NotDisattivo, so flagged rows do not appear in the lookup.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }
    }
}
