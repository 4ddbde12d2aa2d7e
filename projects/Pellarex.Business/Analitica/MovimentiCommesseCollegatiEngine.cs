/*
 * Job movements linked to a document add a balance check after the inherited job-row checks. The
 * check covers received and issued invoices, and stock movements when MovMagScollegato is set; for
 * those, any non-zero Scostamento adds an error. Reading, numbering and row checks come from
 * MovimentiCommesseEngine and its base.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System.Data.Common;

namespace Pellarex.Analitica
{
    public class MovimentiCommesseCollegatiEngine : MovimentiCommesseEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCommesseCollegatiEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti commesse collegati
        /// </summary>
        protected MovimentoCommessaCollegatoEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentoCommessaCollegatoEntity); }
        }
        #endregion

        #region Metodi

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Runs after the inherited checks, so the balance message follows any row errors.
            CheckUpdate_Quadratura(messageList);
        }
        private void CheckUpdate_Quadratura(MessageList messageList)
        {
            // Controllo quadratura in funzione dei tipi documenti
            if (Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumentoCollegato == TipologiaDocumento.FatturaEmessa ||
                (Entity.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino && Entity.MovMagScollegato))
            {
                // Example: a stock movement with MovMagScollegato false is never checked, while
                // with MovMagScollegato true a Scostamento of -5 adds the error.
                if (Entity.Scostamento != decimal.Zero)
                {
					messageList.Add(new MessageItem("Il movimento analitico non quadra con l'importo del documento collegato", -1, Entity.ParametriAnaliticaEDI.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Error));
                }
            }
        }

        #endregion
    }

}
