/*
 * Report entity for supplier offers on the view OffFornitore_Sel in schema EDI. The constructor
 * starts RowResults as an empty list of OffertaFornitoreResult, turns on EsclusiPrezzi and
 * ListinoMigliore and sets StatoDocumento to 2. GetQueryParameters starts from the common
 * validated document filters, passing them the quotation-request copy type and the open-only flag.
 * It then adds the offer-specific parameters.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public partial class OffertaFornitore : AcquistiBaseReportEntity
    {
        public override string SchemaName => "EDI";

        public override string DbView => "OffFornitore_Sel";

        [DataMember]
        public bool EsclusiPrezzi { get; set; }

        [DataMember]
        public bool ListinoMigliore { get; set; }

        [DataMember]
        public bool SoloDocumentiAperti { get; set; }

        [DataMember]
        public bool CollegaRisposteOffertaAOrdineFornitore { get; set; }

        [DataMember]
        public bool IsContatto { get; set; }

        [DataMember]
        public int StatoDocumento { get; set; }

        public OffertaFornitore()
        {
            RowResults = new List<OffertaFornitoreResult>();
            
            EsclusiPrezzi = true;
            ListinoMigliore = true;
            StatoDocumento = 2;
        }

        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            // SoloDocumentiAperti goes in as 1 or 0 inside the common filter set, not as a
            // separate list entry.
            list.AddRange(GetCommonDocumentValidateFilterParameters(List.Of(
                DataParameter.CreateIntegerQueryParameter("TipoDocumentoCopia",
                    (int)TipologiaDocumento.RichiestaDiOffertaFornitore),
                DataParameter.CreateIntegerQueryParameter("SoloDocumentiAperti", SoloDocumentiAperti ? 1 : 0))));
            list.Add(DataParameter.CreateIntegerQueryParameter("CollegaRisposteOffertaAOrdineFornitore", CollegaRisposteOffertaAOrdineFornitore ? 1 : 0));
            // With EsclusiPrezzi on, four value-less parameters name the net price, gross price,
            // starting discount and following discount fields. With it off, none of them is sent.
            if (EsclusiPrezzi)
            {
                list.Add(DbFields.PrezzoNetto.CreateNoValueQueryParameter());
                list.Add(DbFields.PrezzoLordo.CreateNoValueQueryParameter());
                list.Add(DbFields.ScontiPartenza.CreateNoValueQueryParameter());
                list.Add(DbFields.ScontiSuccessivi.CreateNoValueQueryParameter());
            }
            // Flag 1 is sent only when ListinoMigliore is true; otherwise no Flag parameter is
            // added.
            if (ListinoMigliore)
            {
                list.Add(DbFields.Flag.CreateIntegerQueryParameter(1));
            }
            list.Add(DataParameter.CreateBooleanQueryParameter("IsContatto", IsContatto));
            // RiferimentoOrdine is always sent twice: once as a like filter and once as a string
            // parameter named Riferimento.
            list.Add(DataParameter.CreateLikeQueryParameter("RiferimentoOrdine", RiferimentoOrdine, DbType.StringFixedLength, 30, true, "Riferimenti"));
            list.Add(DataParameter.CreateStringQueryParameter("Riferimento", RiferimentoOrdine, false, 0, 3, true, "Riferimenti"));
            return list.ToArray();
        }
    }
   
}
