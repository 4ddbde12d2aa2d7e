/*
 * Extends the customer order print engine with document date and presumed delivery date criteria
 * in the header. Read stores the entity built by the base in mEntity so the typed Entity view sees
 * it, and GetHeaderSelection then adds a from-to line or one-sided lines for each of the two date
 * ranges, formatted for the current user.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System.Collections.Generic;
using System.Resources;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiDateEngine : StampeOrdiniClientiEngine
    {

        /// <summary>
        /// costruttore dell'EntityEngine
        /// </summary>
        /// <param name="itemName">chiave in elaborationitem</param>
        protected StampeOrdiniClientiDateEngine(string itemName)
            : base(itemName)
        {
        }

        protected StampeOrdiniClientiDateEntity Entity
        {
            // Returns null when mEntity is not a StampeOrdiniClientiDateEntity, so Read's return
            // is null in that case too.
            get { return mEntity as StampeOrdiniClientiDateEntity; }
        }

        #region overridable
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The base result is written back to mEntity before the cast, so later overrides that
            // read Entity work on this same object.
            mEntity = base.Read(param);
            return Entity;
        }


        /// <summary>
        /// Estensione dell'header per i criteri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> header = base.GetHeaderSelection();
            FormatInfo fmt = CurrentUserContext.Data(UserContext.Current);

            // Both dates set give one from-to line; a single set date gives its own one-sided
            // line; two null dates add nothing. The delivery range below follows the same rule.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa) && !DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                header.Add(new TextItem("Data Documento Dal {0} Al {1}", -1, new string[] {Entity.DataDocumentoDa.ToString(fmt), Entity.DataDocumentoA.ToString(fmt)}));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
                {
                    header.Add(new TextItem("Data Documento Dal {0} ", -1, new string[] {Entity.DataDocumentoDa.ToString(fmt)}));
                }

                if (!DBHelper.IsNullDate(Entity.DataDocumentoA))
                {
                    header.Add(new TextItem("Data Documento Al {0} ", -1, new string[] {Entity.DataDocumentoA.ToString(fmt)}));
                }
            }

            if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa) && !DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
            {
                header.Add(new TextItem("Data Presunta Consegna Dal {0} Al {1}", -1, new string[] {Entity.DataPresuntaConsegnaDa.ToString(fmt), Entity.DataPresuntaConsegnaA.ToString(fmt)}));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaDa))
                {
                    header.Add(new TextItem("Data Presunta Consegna Dal {0} ", -1, new string[] {Entity.DataPresuntaConsegnaDa.ToString(fmt)}));
                }

                if (!DBHelper.IsNullDate(Entity.DataPresuntaConsegnaA))
                {
                    header.Add(new TextItem("Data Presunta Consegna Al {0} ", -1, new string[] {Entity.DataPresuntaConsegnaA.ToString(fmt)}));
                }
            }
            return header;
        }
        #endregion
    }

}
