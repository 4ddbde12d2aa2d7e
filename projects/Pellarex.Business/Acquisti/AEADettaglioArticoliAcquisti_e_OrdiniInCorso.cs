/*
 * Builds the filter parameters for a master-detail purchase query on the view
 * EvadiAEsercizioAcquisti in schema EDI, sorted by default on the registration date field. The
 * constructor sets Documenti and Articoli to empty typed lists, so neither is null before results
 * arrive. GetQueryParameters reads the filter properties inherited from AbstractMasterDetailEntity
 * and appends one parameter per filter in a fixed order. Along the way it raises two events so
 * subscribers can add legacy field/operator/value conditions, and it appends region data last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AEADettaglioArticoliAcquisti_e_OrdiniInCorso : AbstractMasterDetailEntity
    {
        public override string SchemaName => "EDI";

        public override string DbView => "EvadiAEsercizioAcquisti";

        public override string DefaultOrderField => DbFields.DataRegistrazione.FieldName;

        /// <summary>
        /// Raised at most once per GetQueryParameters call, and only when TipoDocumento is none of
        /// the values cast from 3, 4, 5 and 6.
        /// </summary>
        public event EventHandler<LegacyParamEventArgs> EscludiAgentiDaQueryEvent;

        /// <summary>
        /// Raised twice per GetQueryParameters call, once for each Responsabile literal, so a
        /// handler receives two separate argument objects.
        /// </summary>
        public event EventHandler<LegacyParamEventArgs> EscludiResponsabiliDaQueryEvent;

        public AEADettaglioArticoliAcquisti_e_OrdiniInCorso()
        {
            Documenti = new List<DatiDocumentoResult>();
            Articoli = new List<AEADettaglioArticoliAcquisti_e_OrdiniInCorsoResult>();
           
        }

        /// <summary>
        /// Builds a new list on each call. Article-code and reference filters are left out when
        /// blank; every other filter is always added with whatever its property holds, defaults
        /// included.
        /// </summary>
        protected override IDataParameter[] GetQueryParameters()
        {
            List<IDataParameter> list = new List<IDataParameter>();
            // The like filter on CodArticolo is added only for a non-blank Articolo, while
            // Articolo1 on the next line is always added.
            if (!string.IsNullOrWhiteSpace(base.Articolo))
            {
                list.Add(DataParameter.CreateLikeQueryParameter("CodArticolo", base.Articolo, DbType.StringFixedLength, 0, true, "Base"));
            }
            list.Add(DataParameter.CreateStringQueryParameter("Articolo", base.Articolo1, false, 0, 3, true, "Articolo"));
            // For example, TipoDocumento cast from 4 skips the agent event, while any value
            // outside 3, 4, 5 and 6 raises it. With no subscriber the null-conditional call does
            // nothing.
            if (TipoDocumento != (TipologiaDocumento)4 && TipoDocumento != (TipologiaDocumento)5 && TipoDocumento != (TipologiaDocumento)6 && TipoDocumento != (TipologiaDocumento)3)
            {
                EscludiAgentiDaQueryEvent?.Invoke(this, new LegacyParamEventArgs("Agente", "<>", " 'ZZZ' "));
            }
            // The Responsabile events fire whatever the document type is. Handlers get the field
            // name, the operator and a pre-quoted literal padded with spaces.
            EscludiResponsabiliDaQueryEvent?.Invoke(this, new LegacyParamEventArgs("Responsabile", "<>", " 'ZZZ' "));
            EscludiResponsabiliDaQueryEvent?.Invoke(this, new LegacyParamEventArgs("Responsabile", "<>", " 'ZZZZZ' "));
            list.Add(DataParameter.CreateCodiceProprietaQueryParameter());
            // Both reference filters use a like match of length 30 in the Riferimenti group and
            // are skipped when the property is null, empty or whitespace.
            if (!string.IsNullOrWhiteSpace(base.RiferimentoOrdine))
            {
                list.Add(DataParameter.CreateLikeQueryParameter("RiferimentoOrdine", base.RiferimentoOrdine, DbType.StringFixedLength, 30, true, "Riferimenti"));
            }
            if (!string.IsNullOrWhiteSpace(base.RiferimentoInterno))
            {
                list.Add(DataParameter.CreateLikeQueryParameter("RiferimentoInterno", base.RiferimentoInterno, DbType.StringFixedLength, 30, true, "Riferimenti"));
            }
            // The registration period uses both IdData and IdData1 with the DataRegistrazione
            // interval type, while each other date filter takes a single field.
            list.Add(DbFields.IdData.CreateDataQueryParameter(GetDatePeriodQuery(DbFields.IdData, DbFields.IdData1, DateParameterTipoIntervallo.DataRegistrazione)));
            list.Add(DbFields.DataDocumento.CreateDataQueryParameter(GetDatePeriodQuery(DbFields.DataDocumento)));
            list.Add(DbFields.DataConsegna.CreateDataQueryParameter(GetDatePeriodQuery(DbFields.DataConsegna)));
            // IdAnagrafica is always passed as 0, not taken from a property.
            list.Add(DbFields.IdAnagrafica.CreateIntegerQueryParameter(0));
            list.Add(DbFields.DataScadenza.CreateDataQueryParameter(GetDatePeriodQuery(DbFields.DataScadenza)));
            list.Add(DbFields.DataUltimaConsegna.CreateDataQueryParameter(GetDatePeriodQuery(DbFields.DataUltimaConsegna)));
            // The NumeroDocumento fields carry the document type values TipoDocumento and
            // TipoDocumentoDa, not a document number.
            list.Add(DbFields.NumeroDocumento.CreateIntegerQueryParameter(TipoDocumento));
            list.Add(DbFields.NumeroDocumento1.CreateIntegerQueryParameter(TipoDocumentoDa));
            list.Add(DataParameter.CreateIntegerQueryParameter("ElaboraDaCasaMadre", base.ElaboraDaCasaMadre ? 1 : 0));
            list.Add(DataParameter.CreateStringQueryParameter("CasaMadre", base.CasaMadre, false));
            list.Add(DbFields.Gruppo.CreateIntegerQueryParameter(GruppoArticoloDa));
            list.Add(DbFields.Gruppo1.CreateIntegerQueryParameter(GruppoArticoloA));
            list.Add(DbFields.SottoGruppo.CreateIntegerQueryParameter(SottogruppoArticoloDa));
            list.Add(DbFields.SottoGruppo1.CreateIntegerQueryParameter(SottogruppoArticoloA));
            list.Add(DbFields.Famiglia.CreateIntegerQueryParameter(FamigliaArticoloDa));
            list.Add(DbFields.Famiglia1.CreateIntegerQueryParameter(FamigliaArticoloA));
            list.Add(DbFields.Marca.CreateStringQueryParameter(MarcaArticoloDa));
            list.Add(DbFields.Marca1.CreateStringQueryParameter(MarcaArticoloA));
            list.Add(DbFields.Anno.CreateIntegerQueryParameter(FiltroAnno));
            list.Add(DbFields.StatoOrdine.CreateIntegerQueryParameter(IdStatoOrdine));
            // RigaChiusa is cast through object to Enum<RigaChiusaState> and its Value is sent. A
            // property of any other runtime type throws InvalidCastException here.
            list.Add(DbFields.StatoRiga.CreateIntegerQueryParameter(((Enum<RigaChiusaState>)(object)base.RigaChiusa).Value));
            // FlRiservato and Uguale are fixed at 1 and 0 on every call.
            list.Add(DbFields.FlRiservato.CreateIntegerQueryParameter(1));
            list.Add(DbFields.Uguale.CreateIntegerQueryParameter(0));
            list.Add(DataParameter.CreateIntegerQueryParameter("TipoRiordino", base.TipoRiordino));
            list.Add(DbFields.StatoRiordino.CreateIntegerQueryParameter(base.StatoRiordino));
            // Each Codice flag depends only on the From side. ClassificazioneDa1 = "A" gives 1
            // even with ClassificazioneA1 blank, while a blank ClassificazioneDa1 gives 0 even if
            // ClassificazioneA1 is set.
            list.Add(DataParameter.CreateIntegerQueryParameter("Codice1", !string.IsNullOrWhiteSpace(ClassificazioneDa1) ? 1 : 0));
            list.Add(DataParameter.CreateStringQueryParameter("Codice1Da", ClassificazioneDa1, true));
            list.Add(DataParameter.CreateStringQueryParameter("Codice1A", ClassificazioneA1, true));
            list.Add(DataParameter.CreateIntegerQueryParameter("Codice2", !string.IsNullOrWhiteSpace(ClassificazioneDa2) ? 1 : 0));
            list.Add(DataParameter.CreateStringQueryParameter("Codice2Da", ClassificazioneDa2, true));
            list.Add(DataParameter.CreateStringQueryParameter("Codice2A", ClassificazioneA2, true));
            list.Add(DataParameter.CreateIntegerQueryParameter("Codice3", !string.IsNullOrWhiteSpace(ClassificazioneDa3) ? 1 : 0));
            list.Add(DataParameter.CreateStringQueryParameter("Codice3Da", ClassificazioneDa3, true));
            list.Add(DataParameter.CreateStringQueryParameter("Codice3A", ClassificazioneA3, true));
            list.Add(DataParameter.CreateIntegerQueryParameter("Codice4", !string.IsNullOrWhiteSpace(ClassificazioneDa4) ? 1 : 0));
            list.Add(DataParameter.CreateStringQueryParameter("Codice4Da", ClassificazioneDa4, true));
            list.Add(DataParameter.CreateStringQueryParameter("Codice4A", ClassificazioneA4, true));
            list.Add(CommonDataParameter.CreateDataOrigineQueryParameter(base.DataOrigine));
            list.Add(CommonDataParameter.CreateArticoloValSerieQuantitaQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloValSerieValoreQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloLottoQueryParameter());
            list.Add(CommonDataParameter.CreateArticoloSchedaTecnicaQueryParameter());
            // Serial references search the two fields NumeroSeriale and SerialeFornitore.
            list.Add(CommonDataParameter.CreateRiferimentiSerialeQueryParameter(new string[2]
            {
                "NumeroSeriale",
                "SerialeFornitore"
            }));
            list.Add(CommonDataParameter.CreateRiferimentiLottoQueryParameter());
            list.Add(CommonDataParameter.CreateRiferimentiAltroQueryParameter(AbstractMasterDetailEntity.CommonOwnerPath + EntityName));
            list.Add(CommonDataParameter.CreateRiferimentiProgettoQueryParameter());
            // Region parameters join the same list after all the others, just before it is copied
            // into the returned array.
            ExtendParameterWithRegionData(list);
            return list.ToArray();
        }
    }
}
