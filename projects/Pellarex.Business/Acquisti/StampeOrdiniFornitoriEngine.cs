/*
 * Base engine for the supplier order prints, built on the article category report engine. Read
 * takes the base result and then sets the Articoli, Servizi, Omaggi and DescrizioneDocumento flags
 * to true. GetRecordSelections adds three things: a row-type exclusion, an open/closed document
 * filter for two item names, and an article code range on MAGAnagraficaArticoli.
 * GetHeaderSelection lists the chosen filters as text lines after the base ones. Subclasses call
 * both methods through base and append their own conditions and lines.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Tabelle;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriEngine : CategorieArticoliRptEngine
    {
        protected StampeOrdiniFornitoriEngine(string itemName) : base(itemName)
        {
        }

        protected StampeOrdiniFornitoriEntity Entity
        {
            get { return mEntity as StampeOrdiniFornitoriEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // mEntity must be set before Entity can cast it. The four flags are assigned after
            // reading, so any values coming from the parameters are replaced.
            mEntity = base.Read(param);
            Entity.Articoli = true;
            Entity.Servizi = true;
            Entity.Omaggi = true;
            Entity.DescrizioneDocumento = true;
            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            var selezioni = base.GetRecordSelections();
            // Rows whose TipoRiga equals the entity's TipoRiga are left out.
            selezioni.Add(new DataParameter("TipoRiga", "TipoRiga", "PASDocRighe", DataType.Int, Operator.NotEqual, Entity.TipoRiga));
            // Only these two item names get a document-state filter. Any other mItemName skips the
            // block.
            switch (mItemName)
            {
                case "RptOrdiniFornitore":
                case "RptAnaDataConsConfPerFor":
                    // The cast depends on the item name. "RptOrdiniFornitore" needs a
                    // StampeOrdiniFornitoriSituazioneOrdiniEntity, and "RptAnaDataConsConfPerFor"
                    // needs a StampeOrdiniFornitoriAnalisiDataConsegnaEntity. Any other entity
                    // type throws InvalidCastException.
                    int stato = (mItemName == "RptOrdiniFornitore" ? ((StampeOrdiniFornitoriSituazioneOrdiniEntity)Entity).StatoDocumento : ((StampeOrdiniFornitoriAnalisiDataConsegnaEntity)Entity).StatoDocumento);
                    // 0 keeps open documents (StatoChiusura below Chiuso) and 1 keeps only those
                    // equal to Chiuso. Any other value, such as 2 for all, adds no condition.
                    switch (stato)
                    {
                        case 0:
                            selezioni.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.Less, (int)StatoChiusuraDocumento.Chiuso));
                            break;
                        case 1:
                            selezioni.Add(new DataParameter("StatoChiusura", "StatoChiusura", "PASDocTeste", DataType.Int, Operator.Equal, (int)StatoChiusuraDocumento.Chiuso));
                            break;
                    }
                    break;
            }
            
            // CodBetween gets the two article bounds, the length from ArticoloDa's attribute,
            // false, and the table and column. An empty result leaves out the CodArt condition.
            List<string> codici = CreateDataLayer<UtilityGestionaleDataLayer>(nameof(UtilityGestionaleDataLayer)).CodBetween(Entity.ArticoloDa, Entity.ArticoloA, Entity.GetStringLenFromAttribute(nameof(Entity.ArticoloDa)), false, "MAGAnagraficaArticoli", "CodArt");
            if (codici.Count > 0)
            {
                selezioni.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaArticoli", DataType.String, Operator.In, codici));
            }

            return selezioni;

        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            
            if (!string.IsNullOrWhiteSpace(Entity.ClasseOrdine))
            {
                selezione.Add(new TextItem("Classe Ordine {0}", -1, Entity.ClasseOrdine));
            }
            // A non-zero StatoOrdine is looked up through AlbeTorTabelle, and its description is
            // printed only when the record is valid.
            if (Entity.StatoOrdine != 0)
            {
                StatoOrdine statoOrdine = AlbeTorTabelle.GetStatoOrdine(AlbeTor, (int)Entity.StatoOrdine);
                if (statoOrdine.IsValid)
                {
                    selezione.Add(new TextItem("Stato Ordine {0}", -1, statoOrdine.Descrizione));
                }
            }
            // When both article bounds are set, one range line is printed. Otherwise each
            // non-blank bound prints on its own.
            if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa) && !string.IsNullOrWhiteSpace(Entity.ArticoloA))
            {
                selezione.Add(new TextItem("Dall'articolo {0} all'articolo {1}", -1, Entity.ArticoloDa, Entity.ArticoloA));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
                {
                    selezione.Add(new TextItem("Dall'articolo {0} ", -1, Entity.ArticoloDa));
                }
                if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
                {
                    selezione.Add(new TextItem("All'articolo {0} ", -1, Entity.ArticoloA));
                }
            }
            // Read sets these three flags to true, so their lines print unless the values change
            // between reading and building the header.
            if (Entity.Articoli)
            {
                selezione.Add(new TextItem("Articoli ", -1));
            }
            if (Entity.Servizi)
            {
                selezione.Add(new TextItem("Servizi", -1));
            }
            if (Entity.Omaggi)
            {
                selezione.Add(new TextItem("Omaggi ", -1));
            }
            // A non-zero id is resolved to the supplier's RagioneSociale. A zero id prints no
            // supplier line.
            if (Entity.IdAnagrafica != 0)
            {
                Anagrafica anagrafica = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                selezione.Add(new TextItem("Fornitore {0} ", -1, anagrafica.RagioneSociale));
            }
            // Each remaining category filter prints only when non-blank, in this fixed order.
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
            {
                selezione.Add(new TextItem("Cat. Merceologica:{0}", -1, Entity.CategoriaMerceologica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
            {
                selezione.Add(new TextItem("Cat. Statistica:{0}", -1, Entity.CategoriaStatistica));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
            {
                selezione.Add(new TextItem("Famiglia:{0}", -1, Entity.Famiglia));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                selezione.Add(new TextItem("Classe:{0}", -1, Entity.Classe));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Natura))
            {
                selezione.Add(new TextItem("Natura:{0}", -1, Entity.Natura));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Marca))
            {
                selezione.Add(new TextItem("Marca:{0}", -1, Entity.Marca));
            }
            if (!string.IsNullOrWhiteSpace(Entity.Modello))
            {
                selezione.Add(new TextItem("Modello:{0}", -1, Entity.Modello));
            }

            return selezione;
        }
    }
}
