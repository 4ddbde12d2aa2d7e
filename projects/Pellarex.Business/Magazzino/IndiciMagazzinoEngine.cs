/*
 * Builds the warehouse index report on the category-filtered report engine. Read applies the
 * company deposit, validity-date and grouping defaults and sets the fiscal year from the
 * registration date, while ReadFromTemplate only recomputes that fiscal year. GetLocations adds
 * the article range to the shared parameters and registers a deferred fill of _RPTTMPMagIndici
 * through MAGRPTIndiciMagazzino. GetFormulas passes the number of days elapsed in the fiscal year,
 * and GetHeaderSelection prints the non-blank filters.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Common;



namespace Pellarex.Magazzino
{
    public class IndiciMagazzinoEngine : CategorieArticoliRptEngine
    {
        protected IndiciMagazzinoEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }

        #region Proprietà
        /// <summary>
        /// Entità principale del report
        /// </summary>
        protected IndiciMagazzinoEntity Entity
        {
            // This returns null when mEntity is not an IndiciMagazzinoEntity, and the overrides
            // below dereference it without a check.
            get { return mEntity as IndiciMagazzinoEntity; }
        }
        #endregion

        #region Metodi Ereditati


        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base read comes first, so the three assignments below overwrite whatever it set
            // for deposit, validity dates and grouping.
            base.Read(param);

            ParametriAziendaMagazzino magazzinoParameters = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.Deposito = magazzinoParameters.DepositoDefault;
            Entity.ConsideraDateValidita = magazzinoParameters.AbilitaGestioneDateValidita;
            Entity.RaggruppaPerDeposito = false;

            // The fiscal year must follow the date as set by the base read, since SetEsercizio
            // receives the year containing DataRegistrazione.
            Esercizio sourceEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(sourceEsercizio);

            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Template values for deposit and options are kept, and only the fiscal year is
            // refreshed to match the template's registration date.
            base.ReadFromTemplate(templateName);

            Esercizio sourceEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(this.AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(sourceEsercizio);

            return mEntity;
        }



        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var locations = base.GetLocations(parameters);
            // TipoArticoloProduzione is passed as 0 on every run.
            parameters.Add(new DataParameter("TipoArticoloProduzione", DataType.Int, 0));
            var dataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The article range becomes a pair of codes whose length comes from the attribute on
            // ArticoloDa. Index 0 is the lower bound and index 1 is the upper bound.
            var codBetween = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codBetween[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codBetween[1]));
            // The procedure call is deferred inside the lambda and uses the same parameters
            // instance, so anything added to it before the fill is invoked also reaches
            // MAGRPTIndiciMagazzino.
            locations.Add(new Location { ReportTable = "_RPTTMPMagIndici", FillReportTable = (() => { DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTIndiciMagazzino", parameters); }) });

            return locations;
        }

        protected override DataParameters GetFormulas()
        {

            DataParameters formulas = base.GetFormulas();
            // The fiscal year is looked up afresh from DataRegistrazione when formulas are built,
            // so it follows the entity's current date rather than the one seen in Read.
            DateTime primoGiornoEsercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione).DataInizio;

            // This counts whole days from the fiscal-year start to the registration date.
            // TimeSpan.Days drops partial days, so 10 days and 6 hours gives 10, and a date before
            // the start gives a negative count.
            int deltaTempo = (Entity.DataRegistrazione - primoGiornoEsercizio).Days;
            formulas.Add(new DataParameter("DeltaTempo", DataType.Int, deltaTempo));

            return formulas;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Header lines follow a fixed order, and any filter that is null, empty or whitespace
            // is left out.
            List<TextItem> recordsSelection = new List<TextItem>();


            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                recordsSelection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                recordsSelection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));


            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                recordsSelection.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazione))
                recordsSelection.Add(new TextItem("Alla Data:{0}", -1, Entity.DataRegistrazione.ToString(CurrentUserContext.Data(UserContext.Current))));

            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                recordsSelection.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));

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
            // Reparto appears under the label Cat. Val.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                recordsSelection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return recordsSelection;
        }
        #endregion
    }
}
