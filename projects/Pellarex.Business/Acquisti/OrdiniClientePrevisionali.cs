/*
 * Report entity for forecast customer orders on the view OrdCliPrev_Sel, sorted by default on
 * TipoOrdine. The constructor starts Classificazioni and Documenti as empty typed lists and sets
 * OrdinamentoRiferimenti to 1. GetQueryParameters sends the order type range, article, forecast
 * status and two saturation flags, followed by the report parameters.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OrdiniClientePrevisionali : AbstractMasterDetailEntity
    {
        public override string SchemaName => "EDI";

        public override string DbView => "OrdCliPrev_Sel";

        public override string DefaultOrderField => DbFields.TipoOrdine.FieldName;

        [DataMember]
        public string TipoOrdineDa { get; set; }

        [DataMember]
        public string TipoOrdineA { get; set; }

        [DataMember]
        public bool ConsegnaSaturazione { get; set; }

        [DataMember]
        public bool ListinoSaturazione { get; set; }

        [DataMember]
        public int OrdinamentoRiferimenti { get; set; }

        /// <summary>
        /// Non-generic IList, set in the constructor to a list of
        /// OrdiniClientePrevisionaliClassificazioniResult.
        /// </summary>
        [DataMember]
        public IList Classificazioni { get; set; }

        public OrdiniClientePrevisionali()
        {
            Classificazioni = new List<OrdiniClientePrevisionaliClassificazioniResult>();
           
            Documenti = new List<OrdiniClientePrevisionaliResult>();
            OrdinamentoRiferimenti = 1;
        }

        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            // TipoOrdineDa and TipoOrdineA fill the TipoOrdine and TipoOrdine1 fields as a From/To
            // range.
            list.Add(DbFields.TipoOrdine.CreateStringQueryParameter(TipoOrdineDa));
            list.Add(DbFields.TipoOrdine1.CreateStringQueryParameter(TipoOrdineA));
            list.Add(DbFields.Articolo.CreateStringQueryParameter(Articolo1));
            list.Add(DbFields.IdStatoOrdinePrevisionale.CreateIntegerQueryParameter(IdStatoOrdine));
            list.Add(DataParameter.CreateBooleanQueryParameter("ConsegnaSaturazione", ConsegnaSaturazione));
            list.Add(DataParameter.CreateBooleanQueryParameter("ListinoSaturazione", ListinoSaturazione));
            // Report parameters from GetReportParam come after the entity-specific ones.
            list.AddRange(GetReportParam());
            return list.ToArray();
        }
    }

    /// <summary>
    /// Keeps the parent's filters, constructor and sort; only the view changes, to
    /// OrdCliPrevClass_Sel.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OrdiniClientePrevisionaliClassificazioni : OrdiniClientePrevisionali
    {
        public override string DbView => "OrdCliPrevClass_Sel";

        public override string DefaultOrderField => DbFields.TipoOrdine.FieldName;
    }
}
