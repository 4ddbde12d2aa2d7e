/*
 * Builds the report of articles linked to customers or suppliers on top of the article-category
 * report engine. Read loads the parameters and resets the sort order. GetRecordSelections turns
 * the article code range and an optional counterparty into filters. GetFormulas may add a
 * decimal-precision value, and GetHeaderSelection prints the active filters as header lines. Every
 * member reads the parameters through Entity, a cast of the shared mEntity, which is null when
 * mEntity holds another entity type.
 */
namespace Pellarex.Magazzino
{
    using System;
    using System.Collections.Generic;
    using Pellarex.Common;
    using Pellarex.Enum;

    using EstroAF;
    using EstroAF.Engines;

    public class ArticoliClientiFornitoriEngine : CategorieArticoliRptEngine
    {
        protected ArticoliClientiFornitoriEntity Entity => (mEntity as ArticoliClientiFornitoriEntity);

        protected ArticoliClientiFornitoriEngine(string itemName)
            : base(itemName) => mItemName = itemName;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // This overwrites whatever order the base read loaded, so a fresh read always starts
            // sorted by article. The header's counterparty ordering text appears only if
            // TipoOrdinamento is changed later.
            Entity.TipoOrdinamento = TipoOrdinamentoStampaArticoliCliFor.Articolo;
            return mEntity;
        }

        protected override DataParameters GetFormulas()
        {
            var p = base.GetFormulas();

            var parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            // The formula is added only when warehouse precision is strictly greater. For example,
            // 4 warehouse decimals against 2 general decimals sends QuantitaDecimaliVenMag = 4,
            // while 2 against 2 sends nothing.
            if (parametriAziendaMagazzino.PrecisioneQuantitaMagazzino > parametriAziendaMagazzino.PrecisioneQuantita)
                p.Add(new DataParameter("QuantitaDecimaliVenMag", DataType.Int, parametriAziendaMagazzino.PrecisioneQuantitaMagazzino));
            return p;
        }

        protected override DataParameters GetRecordSelections()
        {
            var dataParameters = base.GetRecordSelections();
            var dataLayer = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // The length passed in comes from the attribute on ArticoloDa. An empty code list adds
            // no CodArt IN filter, leaving only the base selections to limit articles.
            var codici = dataLayer.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");

            if (codici.Count > 0)
                dataParameters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));

            // An IdAnagrafica of zero or less means there is no counterparty filter.
            // TipoControparte picks the table: Cliente filters MAGArticoliClienti, and any other
            // value filters MAGArticoliFornitori.
            if (Entity.IdAnagrafica > 0)
            {
                string tabelle;
                if (Entity.TipoControparte == TipoControparte.Cliente)
                {
                    tabelle = "MAGArticoliClienti";
                }
                else
                {
                    tabelle = "MAGArticoliFornitori";
                }

                dataParameters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", tabelle, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            }

            return dataParameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            var selections = new List<TextItem>();
            // This is fetched even when IdAnagrafica is not positive, but RagioneSociale is read
            // only under the IdAnagrafica > 0 check below.
            var anag = Pellarex.Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
            string testo;
            // The label depends on the item name, not on the TipoControparte that picks the filter
            // table in GetRecordSelections. Any item name other than RptArticoliClienti is
            // labelled Fornitore.
            if (mItemName == "RptArticoliClienti")
            {
                testo = "Cliente";
            }
            else
            {
                testo = "Fornitore";
            }

            // Each text filter adds a header line only when it holds non-whitespace text, and the
            // lines appear in the order of these checks.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                selections.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                selections.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
                selections.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));

            if (Entity.IdAnagrafica > 0)
                selections.Add(new TextItem("{0}: {1}", -1, testo, anag.RagioneSociale));


            // Any ordering other than Articolo is printed with the Cliente or Fornitore label
            // chosen above.
            if (Entity.TipoOrdinamento == TipoOrdinamentoStampaArticoliCliFor.Articolo)
            {
                selections.Add(new TextItem("Ordinamento per: Articolo", -1));
            }
            else
            {
                selections.Add(new TextItem("Ordinamento per: {0}", -1, testo));
            }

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
            // Reparto is printed under the Cat. Val. label.
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
                selections.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));

            return selections;
        }
    }
}
