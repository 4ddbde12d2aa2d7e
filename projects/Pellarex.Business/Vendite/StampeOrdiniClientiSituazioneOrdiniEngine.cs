/*
 * Extends the dated customer-order report with a preset for the document range and with caption
 * lines for row state and document state. When a template is loaded with
 * StampaInizioEsercizioPrecedente set, the document range is replaced by the start of the previous
 * fiscal year through the last day of the current application month. Formulas come unchanged from
 * the base. The header gains one line for the order-row state and one for the document state.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Magazzino;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiSituazioneOrdiniEngine : StampeOrdiniClientiDateEngine
    {
        protected StampeOrdiniClientiSituazioneOrdiniEngine(string itemName) : base(itemName)
        {
        }
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {

            // The template result is stored in mEntity first so that the typed Entity property
            // reads it. The date fields are then set through a StampeOrdiniClientiDateEntity cast,
            // so the entity must derive from that type.
            mEntity = base.ReadFromTemplate(templateName);
            // If DataApplicazione falls on the 15th of a month, DataDocumentoA becomes the last
            // day of that same month. Any range stored in the template is overwritten.
            if (Entity.StampaInizioEsercizioPrecedente)
            {
                ((StampeOrdiniClientiDateEntity)Entity).DataDocumentoDa = AlbeTorCommon.GetEsercizio(AlbeTor).EsercizioPrecedente.DataInizio;
                ((StampeOrdiniClientiDateEntity)Entity).DataDocumentoA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            }
            return mEntity;
        }

        /// <summary>
        /// Yields null when mEntity is not a StampeOrdiniClientiSituazioneOrdiniEntity.
        /// </summary>
        protected StampeOrdiniClientiSituazioneOrdiniEntity Entity => mEntity as StampeOrdiniClientiSituazioneOrdiniEntity;
        protected override DataParameters GetFormulas()
        {
            return base.GetFormulas();
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var ret = base.GetHeaderSelection();
            // StatoRigaOrdine and StatoDocumento are ints compared against casts of the enum
            // values. A value that matches no case adds no line.
            switch (Entity.StatoRigaOrdine)
            {
                case ((int)eStatoEvasione.Tutti):
                    ret.Add(new TextItem("Stato RigaOrdine: Tutti", -1));
                    break;
                case ((int)eStatoEvasione.DaEvadere):
                    ret.Add(new TextItem("Stato RigaOrdine: solo le righe completamente da evadere", -1));
                    break;
                case ((int)eStatoEvasione.Parziali):
                    ret.Add(new TextItem("Stato RigaOrdine: solo le righe parzialmente evase", -1));
                    break;
                case ((int)eStatoEvasione.Evase):
                    ret.Add(new TextItem("Stato RigaOrdine: solo le righe da evadere", -1));
                    break;
            }

            switch (Entity.StatoDocumento)
            {
                case ((int)eStatoDocumento.Aperti):
                    ret.Add(new TextItem("Stato Documento: Aperti", -1));
                    break;
                case ((int)eStatoDocumento.Chiusi):
                    ret.Add(new TextItem("Stato Documento: Chiusi", -1));
                    break;
                case ((int)eStatoDocumento.Tutti):
                    ret.Add(new TextItem("Stato Documento: Tutti", -1));
                    break;
            }
            return ret;
        }
    }
}
