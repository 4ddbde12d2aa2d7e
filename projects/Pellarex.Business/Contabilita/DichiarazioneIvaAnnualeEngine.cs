/*
 * Specialises the IVA declaration report for the annual declaration. After the base Read or
 * ReadFromTemplate has filled the entity, InizializzaValori sets Periodo to 14. It then loads the
 * periodic IVA settlement for that year and period into the entity. GetFormulas uses that
 * settlement for the unused prior-year credit and the split-payment amounts.
 */
using System;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class DichiarazioneIvaAnnualeEngine : DichiarazioneIvaReportEngine
    {
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        protected DichiarazioneIvaAnnualeEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Oggetto della classe.
        /// </summary>
        protected DichiarazioneIvaAnnualeEntity Entity
        {
            get { return mEntity as DichiarazioneIvaAnnualeEntity; }
        }

        /// <summary>
        /// Legge dai parametri.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // base.Read sets Anno from the application date, so the settlement lookup below uses
            // that year.
            base.Read(param);

            InizializzaValori();

            return Entity;
        }

        /// <summary>
        /// Legge da Template.
        /// </summary>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // After a template load the settlement is looked up again, using whatever Anno the
            // template left in the entity.
            base.ReadFromTemplate(templateName);

            InizializzaValori();

            return Entity;
        }

        /// <summary>
        /// Restituisce le formule.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();

            parameters.Add("StampaProRata", DataType.Boolean, this.Entity.DettaglioConguaglioProRata);

            // The settlement amounts are added only when a settlement was loaded and reports
            // itself valid. Each decimal is converted to text and any dot is replaced with a
            // comma: a prior-year credit of 1000 with 400 used gives CreditoAnnoPrecNonUsato
            // "600", and 12.50 becomes "12,50".
            if (Entity.LiquidazioneIvaEDI != null && Entity.LiquidazioneIvaEDI.IsValid)
            {
                decimal creditoNonUtilizzatoAnnoPrecedente = Entity.LiquidazioneIvaEDI.CreditoAnnoPrecedente - Entity.LiquidazioneIvaEDI.TotaleCreditoAnnoPrecUsato;
                parameters.Add("CreditoAnnoPrecNonUsato", DataType.String, creditoNonUtilizzatoAnnoPrecedente.ToString().Replace(".", ","));
                parameters.Add("IVASplitPayment", DataType.String, Entity.LiquidazioneIvaEDI.IVASplitPayment.ToString().Replace(".", ","));
                parameters.Add("IVACreditoSplitPayment", DataType.String, Entity.LiquidazioneIvaEDI.IVACreditoSplitPayment.ToString().Replace(".", ","));
            }
            return parameters;
        }

        private void InizializzaValori()
        {
            // Periodo is set before the lookup, which passes it with
            // TipoLiquidazioneIva.Periodica.
            Entity.Periodo = 14;

            LiquidazioneIva liquidazioneIVA = AlbeTorContabilita.GetLiquidazioneIva(this.AlbeTor, Entity.Anno, TipoLiquidazioneIva.Periodica, Entity.Periodo);
            Entity.SetLiquidazioneIva(liquidazioneIVA);
        }
    }
}
