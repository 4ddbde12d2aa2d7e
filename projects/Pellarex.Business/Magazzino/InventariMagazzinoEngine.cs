/*
 * Extends the category-based report engine with an item code range, a default deposit and default
 * inventory dates, and a header of every filled criterion. Read calls the base Read first and then
 * overwrites Deposito and both dates on the entity it produced. Entity is an as-cast of the shared
 * mEntity, so it is null when mEntity holds any other entity type. GetRecordSelections adds one
 * item-code filter on top of the base selections, while GetHeaderSelection builds a fresh list of
 * its own.
 */
namespace Pellarex.Magazzino
{
    using Common;
    using EstroAF;
    using System.Collections.Generic;

    /// <summary>
    /// Inventory list engine. It adds an item code range and default deposit and dates to the base
    /// selections.
    /// </summary>
    public class InventariMagazzinoEngine : CategorieArticoliRptEngine
    {
        /// <summary>
        /// The constructor is protected, so instances come only through derived types. The item
        /// name is passed to the base and also written to mItemName.
        /// </summary>
        protected InventariMagazzinoEngine(string itemName)
            : base(itemName)
        {
            this.mItemName = itemName;
        }

        protected InventariMagazzinoEntity Entity => mEntity as InventariMagazzinoEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is not assigned here. Entity reads mEntity, so the defaults below
            // depend on the base Read having stored its entity in mEntity first.
            base.Read(param);
            // The warehouse parameters are read for the company context held in AlbeTor, and only
            // DepositoDefault is used from them.
            ParametriAziendaMagazzino parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(base.AlbeTor);
            // The deposit defaults to the company's warehouse setting. The dates default to the
            // first and last day of the application date's month.
            Entity.Deposito = parametriAziendaMagazzino.DepositoDefault;
            // For an application date on the 15th of a 30-day month, the range runs from the 1st
            // to the 30th of that month.
            Entity.DatainventarioDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date);
            Entity.DatainventarioA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date);
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            // The base selections come first, so any filters they hold stay in force and are
            // combined with the item-code filter added below.
            DataParameters dataParameters = base.GetRecordSelections();
            // Codes are resolved against MAGAnagraficaArticoli, but the filter is applied to
            // MAGArticoliInventari.CodArt. An empty list adds no item filter.
            List<string> args = base.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (args.Count > 0)
            {
                // The filter is an In over the resolved code list, not a between on the two
                // bounds.
                dataParameters.Add(new DataParameter("CodArt", "CodArt", "MAGArticoliInventari", DataType.String, Operator.In, args));
            }
            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // A new list is built, so header lines from the base engine are not included in this
            // report's header.
            List<TextItem> list = new List<TextItem>();
            // Only filled criteria appear. A date is listed only when DBHelper does not treat it
            // as a null date.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                list.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                list.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                list.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            }
            if (!DBHelper.IsNullDate(Entity.DatainventarioDa))
            {
                // The date is turned into text with the setting that CurrentUserContext.Data
                // returns for the current user, and the same applies to the end date below.
                list.Add(new TextItem("Dalla Data:{0}", -1, TypeExtensions.ToString(Entity.DatainventarioDa, CurrentUserContext.Data(UserContext.Current))));
            }
            if (!DBHelper.IsNullDate(Entity.DatainventarioA))
            {
                list.Add(new TextItem("Alla Data:{0}", -1, TypeExtensions.ToString(Entity.DatainventarioA, CurrentUserContext.Data(UserContext.Current))));
            }
            // Deposito is usually filled by the default from Read, so this line normally appears
            // unless the company has no default deposit.
            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
            {
                list.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                list.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                list.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                list.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                list.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                list.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                list.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                list.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                list.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                list.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }
            // An empty list is returned when no criterion is filled.
            return list;
        }
    }
}
