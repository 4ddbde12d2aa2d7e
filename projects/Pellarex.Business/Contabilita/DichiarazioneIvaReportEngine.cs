/*
 * Base engine for IVA declaration reports, extended by the annual declaration and settlements
 * engines. Read sets the year from the application date and copies the separate-activities flag
 * from the company accounting parameters. GetFormulas then adds that flag and the minimum
 * settlement threshold only for the print types that use them. The header shows the year.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class DichiarazioneIvaReportEngine : InvioMailBaseReportEngine
    {
        protected DichiarazioneIvaReportEngine(string itemName) : base(itemName)
        {
        }

        protected DichiarazioneIvaReportEntity Entity
        {
            get { return mEntity as DichiarazioneIvaReportEntity; }
        }

        /// <summary>
        /// Restituisce i parametri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            // A new list is built, so base header lines are not included.
            List<TextItem> selection = new List<TextItem>();

            selection.Add(new TextItem("Anno: {0}", -1, Entity.Anno.ToString()));

            return selection;
        }

        /// <summary>
        /// Legge dai parametri.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The returned entity is stored in mEntity before the Entity property casts it.
            mEntity = base.Read(param);

            this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            InizializzaValori();

            return Entity;
        }

        /// <summary>
        /// Restituisce le formule.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();

            // The flag formula is sent only for Multi printing with separate activities. In all
            // other cases the report receives no value for it.
            if (Entity.GestioneAttivitaSeparate && Entity.TipoStampaIvaAnnuale == TipoStampaIva.Multi)
            {
                parameters.Add("GestioneAttivitaSeparate", DataType.Boolean, this.Entity.GestioneAttivitaSeparate);
            }

            // The threshold is read only for the Ufficio and Intermediario print types.
            if (Entity.TipoStampaIvaAnnuale == TipoStampaIva.Ufficio || Entity.TipoStampaIvaAnnuale == TipoStampaIva.Intermediario)
            {
                parameters.Add("SogliaLiqMin", DataType.Decimal, GetSogliaLiqMin());
            }

            return parameters;
        }

        /// <summary>
        /// Inizializza tutti i valori parametrici.
        /// </summary>
        private void InizializzaValori()
        {
            ParametriAziendaContabili parAzi = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.GestioneAttivitaSeparate = parAzi.AttivitaSeparate;
        }

        /// <summary>
        /// Restituisce la soglia minima per la liquidazione.
        /// </summary>
        private decimal GetSogliaLiqMin()
        {
            // Reads the company accounting parameters again on each call instead of using a stored
            // value.
            return AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor).ImportoLiquidazioneMinimaIVA;
        }
    }
}
