/*
 * Prepares a report filtered by customer, by a document date range, by a payment date range and by
 * an instalment ("Rate") state. Read loads the entity through the base and then sets the
 * instalment state. GetHeaderSelection turns the filters that are set into caption lines.
 * GetRecordSelections filters records only on the document date. GetFormulas passes the payment
 * dates and the instalment state to the report as formula values rather than record filters. Each
 * hook starts from the base result and appends to it, and all of them read the entity through the
 * typed Entity property.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;


namespace Pellarex.Vendite
{
    public class AnalisiRitenutaAccontoAttivaEngine : InvioMailBaseReportEngine
    {
        protected AnalisiRitenutaAccontoAttivaEngine(string itemName) : base(itemName)
        {
        }
        /// <summary>
        /// Typed view of the entity held by the base. It yields null when mEntity is not an
        /// AnalisiRitenutaAccontoAttivaEntity, so the hooks below assume mEntity holds that type.
        /// </summary>
        protected AnalisiRitenutaAccontoAttivaEntity Entity => mEntity as AnalisiRitenutaAccontoAttivaEntity;
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // This runs after base.Read, so it replaces whatever the base loaded. After every Read
            // the instalment state is Tutte, which makes GetFormulas send StatoRate "T" unless the
            // value is changed later.
            Entity.TipoStampaRate = TipoStampaRate.Tutte;
            return Entity;
        }
        protected override List<TextItem> GetHeaderSelection()
        {
            var ret = base.GetHeaderSelection();
            // A single format serves every date caption added below.
            FormatInfo format = CurrentUserContext.Data(UserContext.Current);
            // An IdAnagrafica of 0 means no customer was chosen, so no customer line is added.
            if (Entity.IdAnagrafica != 0)
            {
                ret.Add(new TextItem("Cliente: {0}", -1, Entity.RagioneSociale));
            }
            // The three document-date cases exclude each other. With both bounds the caption is
            // "Documenti Dal X Al Y", with only the start it is "Documenti Dal X", and with only
            // the end it is "Fino Al Y". With neither bound set nothing is added.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa) && !DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                ret.Add(new TextItem("Documenti Dal {0} Al {1}", -1, Entity.DataDocumentoDa.ToString(format), Entity.DataDocumentoA.ToString(format)));
            }
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa) && DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                ret.Add(new TextItem("Documenti Dal {0}", -1, Entity.DataDocumentoDa.ToString(format)));

            }
            if (DBHelper.IsNullDate(Entity.DataDocumentoDa) && !DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                ret.Add(new TextItem("Fino Al {0}", -1, Entity.DataDocumentoA.ToString(format)));

            }
            // Payment dates follow the same three cases without the "Documenti" prefix, so an
            // end-only payment date gets the same "Fino Al" text as an end-only document date.
            if (!DBHelper.IsNullDate(Entity.DataPagamentoDa) && !DBHelper.IsNullDate(Entity.DataPagamentoA))
            {
                ret.Add(new TextItem("Dal {0} Al {1}", -1, Entity.DataPagamentoDa.ToString(format), Entity.DataPagamentoA.ToString(format)));
            }
            if (!DBHelper.IsNullDate(Entity.DataPagamentoDa) && DBHelper.IsNullDate(Entity.DataPagamentoA))
            {
                ret.Add(new TextItem("Dal {0}", -1, Entity.DataPagamentoDa.ToString(format)));

            }
            if (DBHelper.IsNullDate(Entity.DataPagamentoDa) && !DBHelper.IsNullDate(Entity.DataPagamentoA))
            {
                ret.Add(new TextItem("Fino Al {0}", -1, Entity.DataPagamentoA.ToString(format)));

            }
            // A TipoStampaRate outside the three handled values adds no caption.
            switch (Entity.TipoStampaRate)
            {
                case TipoStampaRate.Tutte:
                    ret.Add(new TextItem("Tutte le Rate", -1));
                    break;
                case TipoStampaRate.Aperte:
                    ret.Add(new TextItem("Solo Rate Aperte", -1));
                    break;
                case TipoStampaRate.Chiuse:
                    ret.Add(new TextItem("Solo Rate Chiuse", -1));
                    break;
            }

            return ret;
        }
        protected override DataParameters GetRecordSelections()
        {
            DataParameters ret = base.GetRecordSelections();
            // With both bounds, the document date becomes one Between filter on
            // ATTDocTeste.DataDocumento, built from the two-item list [Da, A]. Otherwise each
            // bound that is set gets its own GreatEqual or LessEqual filter, named after the
            // entity property. For example, with Da set and A null the only filter is
            // DataDocumento >= Da, and with neither set no date filter is added.
            if (!DBHelper.IsNullDate(Entity.DataDocumentoDa) && !DBHelper.IsNullDate(Entity.DataDocumentoA))
            {
                List<DateTime> dateTimes = new List<DateTime>();
                dateTimes.Clear();
                dateTimes.Add(Entity.DataDocumentoDa);
                dateTimes.Add(Entity.DataDocumentoA);
                ret.Add(new DataParameter("DataDocumento", "DataDocumento", "ATTDocTeste", DataType.Date, Operator.Between, dateTimes));
            }
            else
            {
                if (!DBHelper.IsNullDate(Entity.DataDocumentoDa))
                {
                    ret.Add(new DataParameter(nameof(AnalisiRitenutaAccontoAttivaEntity.DataDocumentoDa), "DataDocumento", "ATTDocTeste", DataType.Date, Operator.GreatEqual, Entity.DataDocumentoDa));
                }
                if (!DBHelper.IsNullDate(Entity.DataDocumentoA))
                {
                    ret.Add(new DataParameter(nameof(AnalisiRitenutaAccontoAttivaEntity.DataDocumentoA), "DataDocumento", "ATTDocTeste", DataType.Date, Operator.LessEqual, Entity.DataDocumentoA));
                }
            }
            return ret;

        }
            
        /// <summary>
        /// Payment dates are not record filters here: each bound that is set is passed as a named
        /// Date formula. The instalment state is mapped to the StatoRate string formula as Tutte to
        /// "T", Aperte to "A" and Chiuse to "C".
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters ret = base.GetFormulas();
            if (!DBHelper.IsNullDate(Entity.DataPagamentoDa))
            {
                ret.Add(new DataParameter(nameof(AnalisiRitenutaAccontoAttivaEntity.DataPagamentoDa), DataType.Date, Entity.DataPagamentoDa));
            }
            if (!DBHelper.IsNullDate(Entity.DataPagamentoA))
            {
                ret.Add(new DataParameter(nameof(AnalisiRitenutaAccontoAttivaEntity.DataPagamentoA), DataType.Date, Entity.DataPagamentoA));
            }
            switch (Entity.TipoStampaRate)
            {
                case TipoStampaRate.Tutte:
                    ret.Add(new DataParameter("StatoRate", DataType.String, "T"));
                    break;
                case TipoStampaRate.Aperte:
                    ret.Add(new DataParameter("StatoRate", DataType.String, "A"));
                    break;
                case TipoStampaRate.Chiuse:
                    ret.Add(new DataParameter("StatoRate", DataType.String, "C"));
                    break;
            }
            return ret;

        }
    }
}
