/*
 * Report entity for customer orders on the view OrdCli in schema EDI, with flags for supplier
 * confirmation and optional area manager and second agent filters. GetQueryParameters combines the
 * common validated document filters, using the supplier order type as copy type, with article,
 * grouping, reference and price-hiding parameters. It then picks an application path entity and
 * appends that entity's parameters. Region data, area manager, second agent and property code
 * follow, in that order.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class OrdineCliente : DocumentoOperativoReportEntity
    {
        public override string SchemaName => "EDI";

        public override string DbView => "OrdCli";

        [DataMember]
        public bool InAttesaConfermaFornitore { get; set; }

        [DataMember]
        public bool ConfermatoFornitore { get; set; }
        
        /// <summary>
        /// Nullable, so a missing area manager is null rather than 0; the second agent below works
        /// the same way.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "PasDocTeste", Name = DocumentEntityBase.FIDAreaManager, IgnoreIfDefault = true)]
        public int? AreaManager { get; set; }
        
        [DataMember]
        [DataParameter(Group = "PasDocTeste", Name = DocumentEntityBase.FIDAgente2, IgnoreIfDefault = true)]
        public int? Agente2 { get; set; }
        
        public OrdineCliente()
        {
            RowResults = new List<OrdineClienteResult>();
            
        }

        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            GetCommonDocumentParam(null,null);
            // The copy type handed to the common filters is OrdineAFornitore.
            list.AddRange(GetCommonDocumentValidateFilterParameters(List.Of(DataParameter.CreateIntegerQueryParameter("TipoDocumentoCopia", (int)TipologiaDocumento.OrdineAFornitore))));
            list.Add(DataParameter.CreateBooleanQueryParameter("ReportRiepilogo", base.ReportRiepilogo));
            list.Add(DataParameter.CreateStringQueryParameter("Articolo", Articolo, false));
            // Both supplier confirmation flags are sent as 1 or 0.
            list.Add(DataParameter.CreateIntegerQueryParameter("InAttesaConfermaFornitore", InAttesaConfermaFornitore ? 1 : 0));
            list.Add(DataParameter.CreateIntegerQueryParameter("ConfermatoFornitore", ConfermatoFornitore ? 1 : 0));
            list.Add(DbFields.Esercizio.CreateIntegerQueryParameter(Esercizio));
            list.Add(CommonDataParameter.CreateDataOrigineQueryParameter(base.DataOrigine, false));
            // Row ordering follows RigaOrderField.
            list.Add(CommonDataParameter.CreateOrdinamentoRigheQueryParameter(RigaOrderField));
            list.Add(CommonDataParameter.CreateGruppoArticoloQueryParameter(GruppoArticoloDa, GruppoArticoloA));
            list.Add(CommonDataParameter.CreateSottoGruppoArticoloQueryParameter(SottogruppoArticoloDa, SottogruppoArticoloA));
            list.Add(CommonDataParameter.CreateRiferimentiCommessaQueryParameter(CommessaDa, CommessaA));
            list.Add(CommonDataParameter.CreateFamigliaArticoloQueryParameter(FamigliaArticoloDa, FamigliaArticoloA));
            list.Add(DbFields.Marca.CreateStringQueryParameter(MarcaArticoloDa));
            list.Add(DbFields.Marca1.CreateStringQueryParameter(MarcaArticoloA));
            list.Add(DbFields.Anno.CreateIntegerQueryParameter(FiltroAnno));
            // Gross price and both discount fields are always passed as value-less parameters; no
            // net price parameter is sent.
            list.Add(DbFields.PrezzoLordo.CreateNoValueQueryParameter());
            list.Add(DbFields.ScontiPartenza.CreateNoValueQueryParameter());
            list.Add(DbFields.ScontiSuccessivi.CreateNoValueQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloValSerieQuantitaQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloValSerieValoreQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloLottoQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloSchedaTecnicaQueryParameter());
            list.Add(CommonDataParameter.CreateRiferimentiSerialeQueryParameter(new string[] { DbFields.NumeroSeriale.FieldName, DbFields.SerialeFornitore.FieldName }));
            list.Add(CommonDataParameter.CreateRiferimentiLottoQueryParameter());
            list.Add(CommonDataParameter.CreateRiferimentiAltroQueryParameter(CommonOwnerPath + EntityName));
            list.Add(CommonDataParameter.CreateRiferimentiProgettoQueryParameter());
            // Starts with a new path entity. It is replaced by the cached info for the Base
            // protocol only for a report entity that has at least one cached path for this owner
            // flagged IsBaseOwner.
            var percorso = new PercorsoApplicativoParamEntity();
            if (IsReportEntity)
            {
                // The owner key is CommonOwnerPath plus EntityName, looked up together with
                // PercorsoApplicativoName.
                var percorsi = PercorsoApplicativoCache.GetPercorsiByOwner(CommonOwnerPath + EntityName,
                    PercorsoApplicativoName);
                if (percorsi.Any(p => p.IsBaseOwner))
                    percorso = PercorsoApplicativoCache.GetInfo(CommonOwnerPath + EntityName, (int)PercorsoProtocollo.Base);
            }
            // Parameters generated by the chosen path entity for this instance are appended before
            // region data.
            list.AddRange(percorso.CreateParametriEntityDataInfo(this));
            ExtendParameterWithRegionData(list);
            // AreaManager and Agente2 come after region data, and the property code is the last
            // parameter.
            list.Add(DbFields.AreaManager.CreateIntegerQueryParameter(AreaManager));
            list.Add(DbFields.Agente2.CreateStringQueryParameter(Agente2));
            list.Add(CommonDataParameter.CreateCodiceProprietaQueryParameter());
            return list.ToArray();
        }
    }
}
