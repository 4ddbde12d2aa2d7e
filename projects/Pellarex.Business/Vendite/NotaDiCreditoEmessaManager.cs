/*
 * Screen logic for issued credit notes: it exposes the base manager's entity as a credit note,
 * names the print report and property view, supplies credit-note rows, and adds one restriction on
 * attaching a PDF.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Magazzino;
using Pellarex.Analitica;

namespace Pellarex.Vendite
{
    public class NotaDiCreditoEmessaManager : NotaDiCreditoEmessaBaseManager
    {
        #region CardView
        /// <summary>
        /// Casts the entity held by the base manager, so a loaded entity of any other type makes
        /// the cast throw.
        /// </summary>
        public NotaDiCreditoEmessaEntity Entity
        {
            get { return (NotaDiCreditoEmessaEntity)mEntity; }
        }

        protected override string GetItemNameStampa
        {
            get { return "RptStampaNoteAccredito"; }
        }

        protected override String GetViewNameProprietaDocumento
        {
            get
            {
                return "ProprietaNoteDiCreditoEmesse";
            }
        }

        #endregion

        /// <summary>
        /// Rows created by the base manager for this card are credit-note rows.
        /// </summary>
        protected override RigaDocumentoVendita CreateRiga()
        {
            return new RigaDocumentoNotaDiCreditoEmessa();
        }

        protected override bool OnAllowAction(String action)
        {
            switch (action)
            {
                // A PDF can be attached only when the card is neither inserting nor editing.
                // Otherwise the base rule decides.
                case "AllegaPDF":
                    if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
                    {
                        return false;
                    }
                    else
                    {
                        return base.OnAllowAction(action);
                    }
                default:
                    // Every other action is decided by the base rule alone.
                    return base.OnAllowAction(action);
            }
        }
    }
}
