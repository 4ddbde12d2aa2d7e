/*
 * Builds the record filter and the header of selection criteria for a product turnover report,
 * extending the inherited product engine. GetRecordSelections keeps the base filters and gives
 * each parameter without a table name the document head table, so unqualified columns join to it.
 * GetHeaderSelection appends, after the base lines, the customer name when one is chosen, the
 * period, the description, the sort order and the two optional categories.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Pellarex.Vendite
{
    public class FatturatoProdottoEngine : FatturatoAcquistatoProdottoEngine
    {
         #region variabili
        private List<TextItem> mSelezione = new List<TextItem>();
        #endregion

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected FatturatoProdottoEngine(string itemName)
            : base(itemName)
        {
        }

        protected FatturatoProdottoEntity Entity
        {
            // The as cast returns null when mEntity is not a FatturatoProdottoEntity, and the
            // header code below would then throw on first access.
            get { return mEntity as FatturatoProdottoEntity; }
        }

        /// <summary>
        /// Viene definita la selezione generica in base a quella specifica se pure applicabile in questo contesto.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters Selection = base.GetRecordSelections();

            // Nel caso in cui la TableName non sia specificata congiunzione con tabella di testa
            foreach (DataParameter par in Selection)
            {
                // Only an empty string counts here; a null table name is not replaced.
                if (par.TableName == "")
                {
                    par.TableName = "ATTDocTeste";
                }
            }
            return Selection;
        }

        /// <summary>
        /// Estensione dell'header per i criteri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();

            if (Entity.Anagrafica != 0)
            {
                // The customer is looked up only for a non-zero id, and only its business name
                // goes into the header.
                Anagrafica ana = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.Anagrafica);

                header.Add(new TextItem("Cliente: {0}", -1, new String[] { ana.RagioneSociale }));
            }
            // Three forms: same month and year gives one month; same year gives a month range with
            // AnnoA; otherwise, including the same month in two different years, both months and
            // both years are printed.
            if (Entity.MeseDa == Entity.MeseA && Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Mese di {0} del {1}", -1, new String[] { DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString() }));
            }
            else if (Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Dal mese di {0} al mese di {1} del {2}", -1, new String[] { DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString() }));
            }
            else
            {
                header.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, new String[] { DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString() }));
            }

            if (!String.IsNullOrWhiteSpace(Entity.Descrizione))
            {
                header.Add(new TextItem("Descrizione: {0}", -1, new String[] { Entity.Descrizione.ToString() }));
            }

            // Exactly one sort line is always added, product order when the flag is set and
            // turnover order otherwise.
            if (Entity.OrdinatoPerProdotto)
            {
                header.Add(new TextItem("Ordinato per prodotto", -1));
            }
            else
            {
                header.Add(new TextItem("Ordinato per fatturato", -1));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
            {
                header.Add(new TextItem("Cat. Provvigioni: {0}", -1, new String[] { Entity.CategoriaProvvigioni }));
            }
            if (!string.IsNullOrWhiteSpace(Entity.CategoriaValorizzazione))
            {
                header.Add(new TextItem("Cat. Valorizzazione: {0}", -1, new String[] { Entity.CategoriaValorizzazione }));

            }

            return header;
        }
    }

}
