/*
 * Adjusts the VAT return report for the annual summary, switching between two modes with
 * StampaPerCompetenza. In competence-date mode it adds a _RPTTMPRigheIva table filled by
 * COGRiepilogoAnnualePerAliquota, sends the SplitPayment formula and may add a split-payment
 * subreport. Otherwise it filters by activity code, sends EscludiAutofatture and uses only the
 * IvaVentilata subreport. The header lists the active options.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class RiepilogoAnnualeEngine : DichiarazioneIvaReportEngine
    {
        #region Constructor

        protected RiepilogoAnnualeEngine(string itemName) : base(itemName)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// as gives null instead of throwing when mEntity is of another type.
        /// </summary>
        protected RiepilogoAnnualeEntity Entity => this.mEntity as RiepilogoAnnualeEntity;

        #endregion

        #region Overrides

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);

            // The extra table and its fill procedure are added only in competence-date mode.
            // Otherwise only the base locations are used.
            if (this.Entity.StampaPerCompetenza)
            {
                locations.Add(new Location
                {
                    ReportTable = "_RPTTMPRigheIva",
                    FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("COGRiepilogoAnnualePerAliquota", parameters)
                });
            }

            return locations;
        }

        protected override DataParameters GetRecordSelections()
        {
            base.GetRecordSelections();

            // The returned collection comes from this second base call.
            var parameters = base.GetRecordSelections();

            // The activity-code filter on COGNumerazioniIva applies only outside competence-date
            // mode and only when a code is given.
            if (!string.IsNullOrEmpty(Entity.CodAttivita) && !this.Entity.StampaPerCompetenza)
            {
                parameters.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, Entity.CodAttivita));
            }

            return parameters;
        }

        protected override DataParameters GetFormulas()
        {
            var parameters = base.GetFormulas();

            // Exactly one of the two formulas is added, chosen by the mode.
            if (!this.Entity.StampaPerCompetenza)
            {
                parameters.Add(new DataParameter("EscludiAutofatture", DataType.Boolean, this.Entity.EscludiAutofatture));
            }
            else
            {
                parameters.Add(new DataParameter("SplitPayment", DataType.Boolean, this.Entity.DettaglioSplitPayment));
            }

            return parameters;
        }

        protected override List<SubReportInfo> GetSubReportInfos()
        {
            var parameters = new DataParameters();
            // Anno is read through the DichiarazioneIvaReportEntity type and is used only by the
            // IvaVentilata branch.
            parameters.Add(new DataParameter("Anno", DataType.Int, ((DichiarazioneIvaReportEntity)this.Entity).Anno));

            var subReportInfos = base.GetSubReportInfos();

            // Outside competence-date mode the base subreports are replaced by a single
            // IvaVentilata subreport that receives Anno.
            if (!this.Entity.StampaPerCompetenza)
            {
                subReportInfos = new List<SubReportInfo>();
                subReportInfos.Add(new SubReportInfo
                {
                    Name = "IvaVentilata",
                    Formulas = parameters,
                });
            }
            else
            {
                // The SplitPayment subreport location has no FillReportTable, so it reads
                // _RPTTMPRigheIvaSplitPayment as it already stands.
                if (this.Entity.DettaglioSplitPayment)
                {
                    var defLocations = new List<Location>();
                    defLocations.Add(new Location
                    {
                        ReportTable = "_RPTTMPRigheIvaSplitPayment"
                    });

                    subReportInfos = new List<SubReportInfo>();
                    subReportInfos.Add(new SubReportInfo
                    {
                        Name = "SplitPayment",
                        Locations = defLocations
                    });
                }
            }

            // In competence-date mode without split-payment detail, the base list is returned
            // unchanged.
            return subReportInfos;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var list = base.GetHeaderSelection();

            // Each option adds its own line, in this fixed order, and the lines are independent of
            // each other.
            if (this.Entity.EscludiAutofatture)
            {
                list.Add(new TextItem("Escluse Autofatture"));
            }

            if (this.Entity.StampaPerCompetenza)
            {
                list.Add(new TextItem("Stampa per Data Competenza IVA"));
            }

			if (!string.IsNullOrEmpty(Entity.CodAttivita))
			{
				list.Add(new TextItem("Codice Attività {0}", -1, Entity.CodAttivita));
			}

			return list;
        }
        #endregion
    }
}
