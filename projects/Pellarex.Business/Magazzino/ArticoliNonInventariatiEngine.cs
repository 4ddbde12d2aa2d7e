/*
 * Drives the report of articles not yet inventoried. Its rows come from a stored procedure that
 * fills a temporary report table, not from record selections. Read sets the deposit to the company
 * default and the esercizio matching DataCalcolo, while loading from a template only recomputes
 * the esercizio. GetLocations resolves the article range into two bounds and registers the fill
 * action, and GetHeaderSelection prints the active filters, including dates.
 */
namespace Pellarex.Magazzino
{
    using System;
    using System.Collections.Generic;
    using Pellarex.Common;
    using EstroAF;
    using EstroAF.Engines;

    public class ArticoliNonInventariatiEngine : CategorieArticoliRptEngine
    {
        protected ArticoliNonInventariatiEngine(string itemName)
            : base(itemName) => mItemName = itemName;

        protected ArticoliNonInventariatiEntity Entity => (mEntity as ArticoliNonInventariatiEntity);

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // The company default replaces any deposit the base read loaded, so a fresh read
            // always starts from that setting.
            Entity.Deposito = parametriAziendaMagazzino.DepositoDefault;
            var esercizioCorrente = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizioCorrente);

            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Unlike Read, this does not call the base method and leaves Deposito untouched. Only
            // the esercizio is derived again from DataCalcolo.
            var esercizioCorrente = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCalcolo);
            Entity.SetEsercizio(esercizioCorrente);

            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var cLocations = base.GetLocations(parameters);
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // With the true flag the result is read by index: codici[0] is the lower bound and
            // codici[1] the upper, so this code depends on the list holding at least two entries.
            List<string> codici = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");
            // Both bounds go into the caller's own parameters collection, so they remain there
            // after this method returns.
            parameters.Add(new DataParameter("@ArticoloDa", DataType.String, codici[0]));
            parameters.Add(new DataParameter("@ArticoloA", DataType.String, codici[1]));
            // FillReportTable is a deferred delegate that captures parameters. Only when invoked
            // does it create a new database object and run MAGRPTArticoliNonInventariati with
            // every parameter present at that moment.
            cLocations.Add(new Location() { ReportTable = "_RPTTMPArticoliDaInventariare", FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("MAGRPTArticoliNonInventariati", parameters) });
            return cLocations;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selections = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                selections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                selections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                selections.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            // A date is printed only when it is not a null date, formatted with the string
            // CurrentUserContext.Data returns for the current user.
            if (!Entity.DataInizioPeriodo.IsNullDate())
                selections.Add(new TextItem("Dalla Data:{0}", -1, Entity.DataInizioPeriodo.ToString(CurrentUserContext.Data(UserContext.Current))));
            if (!Entity.DataFinePeriodo.IsNullDate())
                selections.Add(new TextItem("Alla Data:{0}", -1, Entity.DataFinePeriodo.ToString(CurrentUserContext.Data(UserContext.Current))));
            // The deposit line appears after a plain Read as well, because Read always fills
            // Deposito from the default.
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                selections.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                selections.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                selections.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                selections.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                selections.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                selections.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                selections.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                selections.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                selections.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                selections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return selections;
        }
    }
}
