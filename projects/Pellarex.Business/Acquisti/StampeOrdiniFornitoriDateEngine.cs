/*
 * Adds document-date and expected-delivery-date ranges to the supplier order header, on top of the
 * general order filters of StampeOrdiniFornitoriEngine. Read defers to the base, which also sets
 * the article, service and gift flags, and returns the entity through the typed property. The
 * delivery analysis and order situation engines build on this header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriDateEngine : StampeOrdiniFornitoriEngine
    {
        protected StampeOrdiniFornitoriDateEngine(string itemName) : base(itemName)
        {
        }

        protected StampeOrdiniFornitoriDateEntity Entity
        {
            get { return mEntity as StampeOrdiniFornitoriDateEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // Entity casts mEntity, so mEntity must be assigned before returning. The result is
            // null if the base did not produce a StampeOrdiniFornitoriDateEntity.
            mEntity = base.Read(param);
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            var formato = CurrentUserContext.Data(UserContext.Current);
            // Each range prints one combined line when both bounds are set, and otherwise one line
            // per bound that is set. DBHelper.IsNullDate decides what counts as unset.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa) && !DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                selezione.Add(new TextItem("Data Documento Dal {0} Al {1}", -1, Entity.DataDocumentoDa.ToString(formato), Entity.DataDocumentoA.ToString(formato)));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
                {
                    selezione.Add(new TextItem("Data Documento Dal {0} ", -1, Entity.DataDocumentoDa.ToString(formato)));
                }
                if (!DBHelper.IsNullDate(Entity.DataDocumentoA))
                {
                    selezione.Add(new TextItem("Data Documento Al {0} ", -1, Entity.DataDocumentoA.ToString(formato)));
                }
            }
            // This check is independent of the document dates, so both periods, one, or neither
            // may appear.
            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
            {
                selezione.Add(new TextItem("Data Presunta Consegna Dal {0} Al {1}", -1, Entity.DataPresuntaConsegnaDa.ToString(formato), Entity.DataPresuntaConsegnaA.ToString(formato)));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa))
                {
                    selezione.Add(new TextItem("Data Presunta Consegna Dal {0} ", -1, Entity.DataPresuntaConsegnaDa.ToString(formato)));
                }
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
                {
                    selezione.Add(new TextItem("Data Presunta Consegna Al {0} ", -1, Entity.DataPresuntaConsegnaA.ToString(formato)));
                }
            }
            return selezione;
        }
    }
}
