/*
 * Builds a report for a VAT register over one period. Read must run first: it loads mEntity
 * through the base engine, sets the date range from the application date and the VAT parameters,
 * and copies a company accounting flag. The header, record filter and formula overrides then read
 * that entity to add the register name, the date range, an optional activity code filter, and the
 * period and split-payment values.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class RiepilogoImmediateEngine : InvioMailBaseReportEngine
    {
        protected RiepilogoImmediateEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Null when mEntity is not a RiepilogoImmediateEntity, so every override relies on Read
        /// having stored one.
        /// </summary>
        protected RiepilogoImmediateEntity Entity
        {
            get
            {
                return mEntity as RiepilogoImmediateEntity;
            }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            // The year comes from the application date, not the system clock, so both the VAT
            // parameters and the range follow that date.
            var nAnno = (short)(UserContext.Current.DataApplicazione.Year);
            ParametriIva pi = AlbeTorCommon.GetParametriIva(AlbeTor, nAnno);
            // When the VAT parameters are not valid, DataDa and DataA keep whatever base.Read left
            // in them.
            if (pi.IsValid)
            {
                int nPeriodoDa;
                int nPeriodoA;
                if (pi.IvaTrimestrale)
                {
                    nPeriodoDa = DateUtility.PrimoMeseTrimestre(DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month));
                    // A quarter spans three months, so a quarter starting in month 4 gives a range
                    // of month 4 to month 6.
                    nPeriodoA = nPeriodoDa + 2;
                }
                else
                {
                    nPeriodoDa = UserContext.Current.DataApplicazione.Month;
                    nPeriodoA = nPeriodoDa;
                }
                // Runs from the first day of the first month to the last day of the last month in
                // the same year.
                Entity.DataDa = DateUtility.PrimoGiornoMese(nPeriodoDa, nAnno);
                Entity.DataA = DateUtility.UltimoGiornoMese(nPeriodoA, nAnno);
            }
            InizializzaValori();

            return mEntity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selections = base.GetHeaderSelection();
            FormatInfo fi = UserContext.Current.Data();
            switch (Entity.TipoRegistroIva)
            {
                case TipoRegistro.Acquisti:
                    selections.Add(new TextItem("Registro Acquisti", -1));
                    break;
                case TipoRegistro.Vendite:
                    selections.Add(new TextItem("Registro Vendite", -1));
                    break;
                case TipoRegistro.Corrispettivi:
                    selections.Add(new TextItem("Registro Corrispettivi", -1));
                    break;
                default:
                    // Any other register type discards the base selections too, returning null
                    // instead of a list.
                    return null;
            }

            selections.Add(new TextItem("Documenti Dal {0} Al {1}", -1, Entity.DataDa.ToString(fi), Entity.DataA.ToString(fi)));
            if (!string.IsNullOrEmpty(Entity.CodAttivita))
            {
                selections.Add(new TextItem("Codice Attività: {0}", -1, Entity.CodAttivita));
            }
            return selections;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters pars = base.GetRecordSelections();
            if (!string.IsNullOrEmpty(Entity.CodAttivita))
            {
                // Filters on the COGNumerazioniIva field only when an activity code is set;
                // otherwise no activity filter is added.
                pars.Add(new DataParameter("CodAttivita","CodAttivita","COGNumerazioniIva", DataType.String, Operator.Equal,Entity.CodAttivita));
            }
            return pars;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters pars = base.GetFormulas();
            pars.Add(new DataParameter("PeriodoDa", DataType.Date, Entity.DataDa));
            pars.Add(new DataParameter("PeriodoA", DataType.Date, Entity.DataA));
            pars.Add(new DataParameter("SoloSplitPayment", DataType.Boolean, Entity.SoloSplitPayment));
            return pars;
        }

        private void InizializzaValori()
        {
            ParametriAziendaContabili pa = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
            Entity.GestioneAttivitaSeparate = pa.AttivitaSeparate;
        }
    }
}
