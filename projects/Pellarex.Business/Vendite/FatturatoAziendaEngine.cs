using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Turnover-by-company report engine. It points unassigned filters at the header table and adds
	/// the period line to the header.
	/// </summary>
	public class FatturatoAziendaEngine : FatturatoAcquistatoAziendaEngine
    {

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected FatturatoAziendaEngine(string itemName)
            : base(itemName)
        {
        }

        protected FatturatoAziendaEntity Entity
        {
            get { return mEntity as FatturatoAziendaEntity; }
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
                // Filters with an empty table name are joined to ATTDocTeste. Null names are left
                // unchanged.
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

            // Single month, months within one year, or a span across years each get their own
            // wording.
            if (Entity.MeseDa == Entity.MeseA && Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Mese di {0} del {1}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString()}));
            }
            else if (Entity.AnnoDa == Entity.AnnoA)
            {
                header.Add(new TextItem("Dal mese di {0} al mese di {1} del {2}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()}));
            }
            else
            {
                header.Add(new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, new String[] {DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString()}));
            }


            return header;
        }
	}

}
