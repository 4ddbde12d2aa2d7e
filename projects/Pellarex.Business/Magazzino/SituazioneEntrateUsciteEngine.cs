/*
 * Builds the stock in-and-out report for a date range on the category-filtered report engine. Read
 * sets the default deposit and gives the entity the fiscal years containing the start and end
 * dates, and ReadFromTemplate recomputes only those years. GetRecordSelections can restrict
 * movements to the range. GetLocations adds the article range and registers a deferred fill of
 * _RPTTMPDispArt2 through MAGRPTSituazioneEntrateUscite, and GetHeaderSelection prints the
 * non-blank filters, including both dates and the causale.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;


namespace Pellarex.Magazzino
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly.
    /// </summary>
    class SituazioneEntrateUsciteEngine : CategorieArticoliRptEngine
    {
        protected SituazioneEntrateUsciteEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }

        #region Proprietà
        /// <summary>
        /// Entità principale del report 
        /// </summary>
        protected SituazioneEntrateUsciteEntity Entity
        {
            // The cast yields null for any other entity type, and the members below do not guard
            // against that.
            get { return mEntity as SituazioneEntrateUsciteEntity; }
        }
        #endregion

        #region Metodi Ereditati


        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Only the deposit default is applied after the base read. Validity-date and grouping
            // settings are left as the base call set them.
            base.Read(param);

            ParametriAziendaMagazzino magazzinoParameters = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Deposito = magazzinoParameters.DepositoDefault;
            // Two lookups are made because the range can span fiscal years. The start date picks
            // the source year and the end date picks the target year, and both are passed
            // together.
            Esercizio sourceEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazioneDa);
            Esercizio targetEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazioneA);
            Entity.SetEsercizio(sourceEsercizio, targetEsercizio);

            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Template fields are kept, and only the two fiscal years are recomputed from the
            // template's start and end dates.
            base.ReadFromTemplate(templateName);

            Esercizio sourceEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazioneDa);
            Esercizio targetEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazioneA);
            Entity.SetEsercizio(sourceEsercizio, targetEsercizio);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {

            DataParameters recordsSelection = base.GetRecordSelections();

            // The period filter is added only when both dates are set and VisualizzaSoloPeriodo is
            // true. If either date is null, no date restriction is added here, even with the flag
            // on.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA) && Entity.VisualizzaSoloPeriodo)
            {
                // Element order matters for Between: the start date is the lower bound and the end
                // date the upper bound on MAGMovTeste.DataReg.
                var timeframe = new DateTime[2] { Entity.DataRegistrazioneDa, Entity.DataRegistrazioneA};
                recordsSelection.Add(new DataParameter("DataReg", "DataReg", "MAGMovTeste", DataType.Date, Operator.Between, timeframe));
            }

            return recordsSelection;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);
            DataDBFactory.DBCreate();
            var dataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The user's article range becomes a pair of codes sized by the length declared on
            // ArticoloDa. Elements 0 and 1 feed @ArticoloDa and @ArticoloA.
            var codBetween = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codBetween[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codBetween[1]));
            // The fill is deferred: the lambda keeps a reference to parameters, and the procedure
            // runs with its contents at the moment FillReportTable is called.
            locations.Add(new Location { ReportTable = "_RPTTMPDispArt2", FillReportTable = (() => { DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTSituazioneEntrateUscite", parameters); }) });

            return locations;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> recordsSelection = new List<TextItem>();
            // The user's date format is fetched once and reused for both date lines.
            FormatInfo df = CurrentUserContext.Data(UserContext.Current);

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                recordsSelection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                recordsSelection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));


            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                recordsSelection.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            // Each date prints its own line, so a range with only one end set shows just that
            // bound.
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                recordsSelection.Add(new TextItem("Dalla Data:{0}", -1, Entity.DataRegistrazioneDa.ToString(df)));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                recordsSelection.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazioneA.ToString(df)));

            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                recordsSelection.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));

            // Causale is a header filter specific to this report and is not among the filters of
            // the other availability reports.
            if (!string.IsNullOrWhiteSpace(Entity.Causale))
                recordsSelection.Add(new TextItem("Causale:{0}", -1, Entity.Causale));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                recordsSelection.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                recordsSelection.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                recordsSelection.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                recordsSelection.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                recordsSelection.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                recordsSelection.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                recordsSelection.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                recordsSelection.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            // Reparto is shown under the label Cat. Val.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                recordsSelection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return recordsSelection;
        }
        #endregion
    }
}
