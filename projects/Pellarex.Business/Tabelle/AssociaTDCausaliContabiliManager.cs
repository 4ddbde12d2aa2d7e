/*
 * Configures the card screen for AssociaTDCausaliContabiliEntity records. OnInit creates the card
 * command and points the CodCausale lookup at the CausaliContabili view, with a browser filter on
 * TipoRegIva. OnAllowAction refuses inserting and deleting, and every other action goes to the
 * base class.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using System;

    public class AssociaTDCausaliContabiliManager : UIManagerBase
    {
        protected CardCommand mCommand;

        public AssociaTDCausaliContabiliManager()
        {
        }

        /// <summary>
        /// Null when mEntity is not an AssociaTDCausaliContabiliEntity, since the as cast does not
        /// throw.
        /// </summary>
        public AssociaTDCausaliContabiliEntity Entity => this.mEntity as AssociaTDCausaliContabiliEntity;

        public CodeControlDescriptor CodCausale { get; protected set; }

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();
            this.CodCausale.ViewName = "CausaliContabili";
            this.CodCausale.BrowserFilter = new Action<BrowserFilterArg>(this.CodCausale_BrowserFilter);
        }

        protected override bool OnAllowAction(string action)
        {
            // The match is exact and case-sensitive, so only the names "Insert" and "Delete" are
            // refused here.
            if (action == "Insert" || action == "Delete")
            {
                return false;
            }
            return base.OnAllowAction(action);
        }

        private void CodCausale_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits the causal lookup to rows whose TipoRegIva equals 1.
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", null, DataType.Int, Operator.Equal, 1));
        }
    }
}
