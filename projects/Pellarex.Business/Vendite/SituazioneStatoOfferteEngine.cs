/*
 * Prepares the filters and the criteria header for an offer status report over the inherited
 * operational engine. GetRecordSelections adds an equality filter on offer status when one is
 * chosen, then passes the whole set through the base table-name mapping. GetHeaderSelection adds
 * the presumed delivery dates, formatted for the current user, and the name of the counterpart,
 * read from leads or from customers.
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
	public class SituazioneStatoOfferteEngine : SituazioneStatoOfferteOperativiEngine
    {

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected SituazioneStatoOfferteEngine(string itemName)
            : base(itemName)
        {
        }

        protected SituazioneStatoOfferteEntity Entity
        {
            get { return mEntity as SituazioneStatoOfferteEntity; }
        }

        /// <summary>
        /// Viene definita la selezione generica in base a quella specifica se pure applicabile in questo contesto.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters Selection = base.GetRecordSelections();

            // Status 0 means no status filter; any other value must match IdStatoOfferta on the
            // offer table exactly.
            if (Entity.StatoOfferta != 0)
            {
                Selection.Add(new DataParameter("IdStatoOfferta", "IdStatoOfferta", "ATTDocOfferte", DataType.Int, Operator.Equal, Entity.StatoOfferta) );
            }

            // The mapping runs after the status filter is added, so that filter's table name goes
            // through it as well.
            return base.ImpostaNomiTabelle(Selection);
        }

        /// <summary>
        /// Estensione dell'header per i criteri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();
            FormatInfo fmt = CurrentUserContext.Data(UserContext.Current);

            // Both dates set give one from-to line; otherwise each set date gets its own one-sided
            // line, and none is written when both are null dates.
            if (!DBHelper.IsNullDate(Entity.DaDataPresuntaConsegna) && !DBHelper.IsNullDate(Entity.ADataPresuntaConsegna))
            {
                header.Add(new TextItem("Presunta Consegna Richiesta dal: {0} al: {1}", -1, new String[] {Entity.DaDataPresuntaConsegna.ToString(fmt), Entity.ADataPresuntaConsegna.ToString(fmt)}));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DaDataPresuntaConsegna))
                {
                    header.Add(new TextItem("Presunta Consegna Richiesta dal: {0}", -1, new String[] {Entity.DaDataPresuntaConsegna.ToString(fmt)}));
                }

                if (!DBHelper.IsNullDate(Entity.ADataPresuntaConsegna))
                {
                    header.Add(new TextItem("Presunta Consegna Richiesta al: {0}", -1, new String[] {Entity.ADataPresuntaConsegna.ToString(fmt)}));
                }
            }

            // IdAnagrafica is read as a leads id or a customer id depending on the Leads flag; one
            // of the two lookups runs on every call, whatever the id's value.
            if (Entity.Leads == true)
            {
                AnagraficaLeads genLeads = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, Entity.IdAnagrafica);
                header.Add(new TextItem("Leads: {0}", -1, new String[] { genLeads.RagioneSociale }));
            }
            else
            {
                Anagrafica cliente = AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
                header.Add(new TextItem("Cliente: {0}", -1, new String[] { cliente.RagioneSociale }));
            }

            return header;
        }
	}

}
