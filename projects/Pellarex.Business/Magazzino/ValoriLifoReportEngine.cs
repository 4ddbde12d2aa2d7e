/*
 * Prepares a LIFO values report over an article range, together with the article category filters
 * of its base engine. Both Read and ReadFromTemplate copy MagazzinoDaAggiornare from the current
 * Esercizio into the entity after the base has loaded it, so any value set earlier is replaced.
 * GetRecordSelections adds the article code range, and GetHeaderSelection lists the non-blank
 * filters for the heading.
 */
using System.Collections.Generic;
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class ValoriLifoReportEngine : CategorieArticoliRptEngine
    {
        protected ValoriLifoReportEntity Entity
        {
            get { return mEntity as ValoriLifoReportEntity; }
        }

        protected ValoriLifoReportEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// The copy runs after base.Read, so the flag from the current Esercizio replaces any value
        /// the base set.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Esercizio esercizioCorrente = Pellarex.Common.AlbeTorCommon.GetEsercizio(base.AlbeTor);
            Entity.MagazzinoDaAggiornare = esercizioCorrente.MagazzinoDaAggiornare;
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            // Repeats the copy made in Read, so both ways of loading the entity end with the flag
            // of the current Esercizio.
            base.ReadFromTemplate(templateName);
            Esercizio esercizioCorrente = Pellarex.Common.AlbeTorCommon.GetEsercizio(base.AlbeTor);
            Entity.MagazzinoDaAggiornare = esercizioCorrente.MagazzinoDaAggiornare;
            return mEntity;
        }

        protected override DataParameters GetRecordSelections()
        {
            var parameters = base.GetRecordSelections();
            var utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");
            // codiciNatura holds the article code range from ArticoloDa to ArticoloA; when it is
            // empty, no CodArt filter is added.
            var codiciNatura = utilityDL.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
            if (codiciNatura.Count > 0)
            {
                parameters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.Between, codiciNatura));
            }
            return parameters;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            // Builds the captions from an empty list rather than from base.GetHeaderSelection, so
            // only these filters appear; blank values are skipped, and Reparto is shown under Cat.
            // Val.
            List<TextItem> sels = new List<TextItem>();
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
            {
                sels.Add(new TextItem("Dall'Articolo:{0}", -1, Entity.ArticoloDa));
            }
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                sels.Add(new TextItem("All'Articolo:{0}", -1, Entity.ArticoloA));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                sels.Add(new TextItem("Descrizione:{0}", -1, Entity.Descrizione));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Magazzino))
            {
                sels.Add(new TextItem("Magazzino:{0}", -1, Entity.Magazzino));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                sels.Add(new TextItem("Cat. Merc.:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                sels.Add(new TextItem("Cat. Stat.:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                sels.Add(new TextItem("Fam.:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                sels.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                sels.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                sels.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                sels.Add(new TextItem("Mod.:{0}", -1, Entity.Modello));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                sels.Add(new TextItem("Cat. Prov.:{0}", -1, Entity.CategoriaProvvigioni));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Reparto))
            {
                sels.Add(new TextItem("Cat. Val.:{0}", -1, Entity.Reparto));
            }
            return sels;
        }
    }
}
