/*
 * Report entity for supplier order rows on the view OrdFor in schema EDI. The constructor starts
 * RowResults as an empty list and removes two selectable fields. GetQueryParameters sends article,
 * year, origin, row ordering, grouping, reference and article-detail parameters, then region data,
 * and finally the exclusion flag.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigheOrdineFornitore : DocumentoOperativoReportEntity
    {
        public override string SchemaName => "EDI";

        public override string DbView => "OrdFor";

        /// <summary>
        /// Defaults to false, which is sent as 2.
        /// </summary>
        [DataMember]
        public bool EscludiDaElaborazioni { get; set; }

        public RigheOrdineFornitore()
        {
            RowResults = new List<RigheOrdineFornitoreResult>();
            
            // Except drops FlacFactor and FacFactor from the inherited SelectableFields and keeps
            // the rest, so these two are not offered for this report.
            SelectableFields = SelectableFields.Except(new[] { SelectableField.FlacFactor, SelectableField.FacFactor }).ToArray();
        }

        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            list.Add(DataParameter.CreateStringQueryParameter("Articolo", Articolo, false));
            list.Add(DbFields.Esercizio.CreateIntegerQueryParameter(Esercizio));
            // Data origin is passed with the extra false argument, and row order follows
            // RigaOrderField.
            list.Add(CommonDataParameter.CreateDataOrigineQueryParameter(base.DataOrigine, false));
            list.Add(CommonDataParameter.CreateOrdinamentoRigheQueryParameter(RigaOrderField));
            list.Add(CommonDataParameter.CreateGruppoArticoloQueryParameter(GruppoArticoloDa, GruppoArticoloA));
            list.Add(CommonDataParameter.CreateSottoGruppoArticoloQueryParameter(SottogruppoArticoloDa, SottogruppoArticoloA));
            list.Add(CommonDataParameter.CreateRiferimentiCommessaQueryParameter(CommessaDa, CommessaA));
            list.Add(CommonDataParameter.CreateFamigliaArticoloQueryParameter(FamigliaArticoloDa, FamigliaArticoloA));
            list.Add(DbFields.Marca.CreateStringQueryParameter(MarcaArticoloDa));
            list.Add(DbFields.Marca1.CreateStringQueryParameter(MarcaArticoloA));
            list.Add(DbFields.Anno.CreateIntegerQueryParameter(FiltroAnno));
            list.Add(CommonDataParameter.CreateArticoloValSerieQuantitaQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloValSerieValoreQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloLottoQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloSchedaTecnicaQueryParameter());
            // Serial references search NumeroSeriale and SerialeFornitore, named through DbFields.
            list.Add(CommonDataParameter.CreateRiferimentiSerialeQueryParameter(new string[] { DbFields.NumeroSeriale.FieldName, DbFields.SerialeFornitore.FieldName }));
            list.Add(CommonDataParameter.CreateRiferimentiLottoQueryParameter());
            list.Add(CommonDataParameter.CreateRiferimentiAltroQueryParameter(CommonOwnerPath + EntityName));
            list.Add(CommonDataParameter.CreateRiferimentiProgettoQueryParameter());
            ExtendParameterWithRegionData(list);
            // EscludiDaElaborazioni maps true to 1 and false to 2, not 0. It is the last
            // parameter, added after region data.
            list.Add(DataParameter.CreateIntegerQueryParameter("EscludiDaElaborazioni", EscludiDaElaborazioni ? 1 : 2));
            return list.ToArray();
        }       
    }
}
