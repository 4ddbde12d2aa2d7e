/*
 * Builds the filter criteria and the printed header for a warehouse movements-by-date report, on
 * top of a category-articles report engine. Read lets the base class fill the shared mEntity, then
 * calls the company warehouse parameter routine on AlbeTor. GetRecordSelections extends the base
 * filters with article codes, registration dates, counterpart type and production type.
 * GetHeaderSelection turns each filled criterion into a header label. Both rely on mEntity already
 * holding a ListaMovimentiPerDataEntity.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class ListaMovimentiPerDataEngine : CategorieArticoliRptEngine
    {
        protected ListaMovimentiPerDataEngine(string itemName)
            : base(itemName)
        {
            mItemName = itemName;
        }

        /// <summary>
        /// Uses an "as" cast, so it yields null when mEntity is another type, and every member
        /// access below would then throw.
        /// </summary>
        protected ListaMovimentiPerDataEntity Entity
        {
            get { return mEntity as ListaMovimentiPerDataEntity; }
        }


        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Runs only after base.Read, so the entity is already filled when AlbeTor is
            // processed. The method returns that same mEntity instance, not a new one.
            Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor); 
            return mEntity;
        }


        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameterNodes = base.GetRecordSelections();

            // Asks the data layer for the CodArt values in MAGAnagraficaArticoli that lie between
            // ArticoloDa and ArticoloA. The code length comes from the attribute on ArticoloDa.
            var listArticoli = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            // When the lookup returns no codes, no article filter is added at all. A range that
            // matches nothing therefore lists movements for every article instead of none.
            if (listArticoli.Count > 0)
            {
                parameterNodes.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, listArticoli));
            }

            // The date filter needs both bounds. With only DataRegistrazioneDa set, no date filter
            // is applied, although the header still prints "Dalla Data".
            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa) && !DBHelper.IsNullDate(Entity.DataRegistrazioneA))
            {
                // Both bounds go in as a two-element array, paired with Operator.In on
                // MAGMovTeste.DataReg.
                System.DateTime[] rangeDate = { Entity.DataRegistrazioneDa, Entity.DataRegistrazioneA };
                parameterNodes.Add(new DataParameter("DataReg", "DataReg", "MAGMovTeste", DataType.Date, Operator.In, rangeDate));
            }

			// Nessuna means no counterpart filter. Any other value is sent as its integer equal to
			// TipoCliFor.
			if(Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
				parameterNodes.Add(new DataParameter("TipoCliFor", "TipoCliFor", "MAGMovTeste", DataType.Int, Operator.Equal, (int)Entity.TipoAnagrafica));

            // NoProduzione skips the filter. Any other production type is matched for equality
            // against the article master table.
            if (Entity.TipoArticoloProduzione != TipoArticoloProduzione.NoProduzione)
                parameterNodes.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, Entity.TipoArticoloProduzione));

            return parameterNodes;
        }

        protected override System.Collections.Generic.List<TextItem> GetHeaderSelection()
        {
            System.Collections.Generic.List<TextItem> headerChapterListSelection = new System.Collections.Generic.List<TextItem>();
            // Takes the current user's format settings, which are used only to render the two
            // dates below.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            // Each label is added only when its criterion is not null, empty or whitespace. The
            // list order follows the order of these checks.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                headerChapterListSelection.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));

            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                headerChapterListSelection.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));

            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                headerChapterListSelection.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneDa))
                headerChapterListSelection.Add(new TextItem("Dalla Data:{0}", -1, TypeExtensions.ToString(Entity.DataRegistrazioneDa, formatInfo)));

            if (!DBHelper.IsNullDate(Entity.DataRegistrazioneA))
                headerChapterListSelection.Add(new TextItem("Alla Data:{0}", -1, TypeExtensions.ToString(Entity.DataRegistrazioneA, formatInfo)));

            if (!string.IsNullOrWhiteSpace(Entity.Deposito))
                headerChapterListSelection.Add(new TextItem("Deposito:{0}", -1, Entity.Deposito));

            if (!string.IsNullOrWhiteSpace(Entity.Causale))
                headerChapterListSelection.Add(new TextItem("Causale:{0}", -1, Entity.Causale));

            if(Entity.TipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                // Any value other than Nessuna and Cliente prints as "Fornitore". For example, a
                // value of Fornitore, or any further enum member, gives "Tipo
                // Controparte:Fornitore".
                string tipoAnagrafica = "Cliente";
                if (Entity.TipoAnagrafica != TipoAnagraficaOperativa.Cliente)
                    tipoAnagrafica = "Fornitore";
                headerChapterListSelection.Add(new TextItem("Tipo Controparte:{0}", -1, tipoAnagrafica));
            }

			if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
                headerChapterListSelection.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
                headerChapterListSelection.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));

            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
                headerChapterListSelection.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));

            if (!string.IsNullOrWhiteSpace(Entity.Classe))
                headerChapterListSelection.Add(new TextItem("Classe:{0}", -1, Entity.Classe));

            if (!string.IsNullOrWhiteSpace(Entity.Natura))
                headerChapterListSelection.Add(new TextItem("Natura:{0}", -1, Entity.Natura));

            if (!string.IsNullOrWhiteSpace(Entity.Marca))
                headerChapterListSelection.Add(new TextItem("Marca:{0}", -1, Entity.Marca));

            if (!string.IsNullOrWhiteSpace(Entity.Modello))
                headerChapterListSelection.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
                headerChapterListSelection.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));

            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                headerChapterListSelection.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            // Returns an empty list when no criterion is set.
            return headerChapterListSelection;
        }
    }
}
