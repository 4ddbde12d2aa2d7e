/*
 * Builds the annual summary by IVA rate and sezionale over the calendar year of the application
 * date. Read sets the date range, the separate-activities flag from the company parameters, and an
 * empty activity code. GetRecordSelections turns the entity into filters on COGNumerazioniIva,
 * GetFormulas passes the period, and the header restates the choices. When printing by IVA
 * competence date, GetLocations adds a stored procedure that fills a temporary table, and
 * GetSubReportInfos may replace the subreports with a split-payment one.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class RiepilogoAnnualeAliquoteSezionaliEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        protected RiepilogoAnnualeAliquoteSezionaliEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Oggetto della classe.
        /// </summary>
        protected RiepilogoAnnualeAliquoteSezionaliEntity Entity
        {
            get { return mEntity as RiepilogoAnnualeAliquoteSezionaliEntity; }
        }

        /// <summary>
        /// Legge dai parametri.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // The range is the whole year of the application date, from its first day to its last.
            this.Entity.DataDa = DateHelper.FirstDayOfYear(UserContext.Current.DataApplicazione);
            this.Entity.DataA = DateHelper.LastDayOfTheYear(UserContext.Current.DataApplicazione);
            this.Entity.GestioneAttivitaSeparate = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AttivitaSeparate;
            // An empty code means no activity filter; with separate activities it prints as all
            // activities.
            this.Entity.CodAttivita = string.Empty;

            return Entity;
        }

        /// <summary>
        /// Restituisce i parametri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selection = base.GetHeaderSelection();

            // The user context configuration formats the two dates in the header line.
            var cfg = CurrentUserContext.Data(UserContext.Current);

            selection.Add(new TextItem("Dal {0} al {1}", -1, this.Entity.DataDa.ToString(cfg), this.Entity.DataA.ToString(cfg)));

            // A register type with no case here adds no line.
            switch (this.Entity.TipoRegIva)
            {
                case RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Tutti:
                    selection.Add(new TextItem("Tutti i Registri", -1));
                    break;
                case RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Acquisti:
                    selection.Add(new TextItem("Registro Acquisti", -1));
                    break;
                case RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Vendite:
                    selection.Add(new TextItem("Registro Vendite", -1));
                    break;
                case RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Corrispettivi:
                    selection.Add(new TextItem("Registro Corrispettivi", -1));
                    break;
            }
 
            // Activity lines appear only with separate-activity management. Without it, the code
            // is not shown even if it is set.
            if (this.Entity.GestioneAttivitaSeparate)
            {
                if (!string.IsNullOrEmpty(this.Entity.CodAttivita))
                {
                    selection.Add(new TextItem("Attività {0}", -1, this.Entity.CodAttivita));
                }
                else
                {
                    selection.Add(new TextItem("Tutte le Attività", -1));
                }
            }

            if (this.Entity.StampaPerCompetenza)
            {
                selection.Add(new TextItem("Stampa per Data Competenza IVA", -1));
            }

            return selection;
        }

        /// <summary>
        /// Restituisce le formule.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters dp = base.GetFormulas();
            dp.Add("PeriodoDa", DataType.Date, this.Entity.DataDa);
            dp.Add("PeriodoA", DataType.Date, this.Entity.DataA);
            // IsSplitPayment is passed only in competence-date mode, matching the temporary-table
            // path.
            if (Entity.StampaPerCompetenza)
            {
                dp.Add("IsSplitPayment", DataType.Boolean, this.Entity.DettaglioSplitPayment);
            }
            return dp;
        }

        /// <summary>
        /// Restituisce la selezione dei campi.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters dp = base.GetRecordSelections();
            // The year filter comes from DataA alone, so a range spanning two years is filtered by
            // DataA's year only.
            dp.Add("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.NoOperator, this.Entity.DataA.Year);

            // The activity filter needs both separate-activity management and a non-empty code,
            // the same rule the header uses.
            if (this.Entity.GestioneAttivitaSeparate && !string.IsNullOrEmpty(this.Entity.CodAttivita))
            {
                dp.Add("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.NoOperator, this.Entity.CodAttivita);
            }

            // Tutti adds no register filter; any other value filters TipoRegIva by the enum value.
            if (this.Entity.TipoRegIva != RiepilogoAnnualeAliquoteSezionaliEntity.TipoRegistroIva.Tutti)
            {
                dp.Add("TipoRegIva", "TipoRegIva", "COGNumerazioniIva", DataType.Int, Operator.NoOperator, this.Entity.TipoRegIva);
            }

            if (!string.IsNullOrEmpty(this.Entity.Sezionale))
            {
                dp.Add("SezionaleIva", "SezionaleIva", "COGNumerazioniIva", DataType.String, Operator.NoOperator, this.Entity.Sezionale);
            }

            return dp;
        }

        /// <summary>
        /// Prepara le temp tables necessarie.
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);


            if (Entity.StampaPerCompetenza)
            {
                // These values are added to the shared parameters before the location is
                // registered, so the stored procedure sees them when the fill action runs.
                parameters.Add("PeriodoDa", DataType.Date, this.Entity.DataDa);
                parameters.Add("PeriodoA", DataType.Date, this.Entity.DataA);
                parameters.Add("CodAttivita", DataType.String, this.Entity.CodAttivita);
                parameters.Add("DettaglioSplitPayment", DataType.Boolean, this.Entity.DettaglioSplitPayment);
                locations.Add(new Location()
                {
                    ReportTable = "_RPTTMPRigheRiepilogoPeriodico",
                    FillReportTable = () =>
                    {
                        DataDBFactory.DBCreate().ExecuteStoredProc("COGRiepilogoPeriodicoPerAliqSez", parameters);
                    }
                });
            }

            return locations;
        }

        /// <summary>
        /// Restituisce tutte le informazioni per i sottoreport da stampare.
        /// </summary>
        protected override List<SubReportInfo> GetSubReportInfos()
        {
            var info = base.GetSubReportInfos();
            // With competence-date printing and split-payment detail, the base subreports are
            // discarded and replaced by a single SplitPayment subreport. This engine attaches no
            // fill action to that subreport's table.
            if (Entity.StampaPerCompetenza && Entity.DettaglioSplitPayment)
            {
                List<Location> subReportLocations = new List<Location>();
                subReportLocations.Add(new Location()
                {
                    ReportTable = "_RPTTMPRigheRiepilogoPeriodicoSplitPayment"
                });
                info = new List<SubReportInfo>();
                info.Add(new SubReportInfo() { Name = "SplitPayment", Locations = subReportLocations });
            }
            return info;
        }

    }
}
