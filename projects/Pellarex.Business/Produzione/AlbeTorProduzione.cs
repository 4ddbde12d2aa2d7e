/*
 * Extension methods on EDIAbstractFactoryBase that turn production-planning arguments into a
 * parameter object and pass it, with a string key, to the factory's GetEntityDataInfo<T> to get a
 * typed result. Simple lookups build a DataParameters list of named, typed values. Richer ones
 * fill a dedicated param entity, often copying warehouse, WIP and causal codes from an
 * OrdineProduzioneEntity header. Most methods build a new parameter object on each call. The
 * overload that takes a RigaOrdineProduzioneParamEntity forwards it as given, and one
 * bill-of-materials overload writes into a ParametriEsplosioneDistintaBase supplied by the caller.
 * Several methods share a key and differ only in a flag or a fixed row id, so the key alone does
 * not tell the requests apart.
 */
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Lists RigaOrdineProduzioneParamEntity as a known type for data-contract serialization; it is
    /// the param entity built by the first GetRigaDocumentoOrdineProduzioneResult overload and
    /// accepted directly by the second.
    /// </summary>
    [KnownType(typeof(RigaOrdineProduzioneParamEntity))]
    public static class AlbeTorProduzione
    {
        #region MPS

        /// <summary>
        /// Looks up MPS row data for one article: the only parameter is the article code, a string
        /// named CodArt, and the request key is RigaDocumentoMPSResult.
        /// </summary>
        public static RigaDocumentoMPSResult GetRigaDocumentoMPSResult(this EDIAbstractFactoryBase instance, string articolo)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("CodArt", DataType.String, articolo));
            return instance.GetEntityDataInfo<RigaDocumentoMPSResult>("RigaDocumentoMPSResult", parameters);
        }
        #endregion

        #region Ordini di Produzione
        /// <summary>
        /// Builds the request from two sources, so both must be populated before the call: the
        /// child type, article and semi-finished revision come from the bill-of-materials link row,
        /// while the WIP withdrawal flag, causal codes, deposits and dates come from the order
        /// header.
        /// </summary>
        public static RigaDocumentoOrdineProduzioneLegamiResult GetRigaDocumentoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            OrdineProduzioneEntity entity,
            RigaLegamiDocumentoOrdineProduzione riga
            )
        {
            // The causal names change on the way in: the header's CausaleScaricoVersamento becomes
            // CausaleScaricoMateriePrime, CausaleCaricoMPWIP becomes CausaleCaricoMPPrelievoWIP
            // and CausaleScaricoPrelievoWIP becomes CausaleScaricoMPPrelievoWIP; keep these
            // pairings when adding fields.
            RigaOrdineProduzioneParamEntity parameters = new RigaOrdineProduzioneParamEntity()
            {
                TipoFiglio = riga.TipoFiglio,
                Articolo = riga.Articolo,
                IdRevisioneSemilavorato = riga.IdRevisioneSemilavorato,
                PrelievoWIP = entity.PrelievoWIP,
                CausaleScaricoMateriePrime = entity.CausaleScaricoVersamento,
                CausaleCaricoMPPrelievoWIP = entity.CausaleCaricoMPWIP,
                CausaleScaricoMPPrelievoWIP = entity.CausaleScaricoPrelievoWIP,
                Deposito = entity.Deposito,
                DepositoWIP = entity.DepositoWIP,
                DataPresuntoInizioProduzione = entity.DataPresuntoInizioProduzione,
                DataRegistrazione = entity.DataRegistrazione
            };
            // The key is RigaDocumentoOrdineProduzioneResult even though the result type is the
            // Legami variant; the overload below uses the same key and the same type.
            return instance.GetEntityDataInfo<RigaDocumentoOrdineProduzioneLegamiResult>("RigaDocumentoOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// For callers that already hold a filled RigaOrdineProduzioneParamEntity. It is forwarded
        /// unchanged, so any field left unset reaches the factory at its default value.
        /// </summary>
        public static RigaDocumentoOrdineProduzioneLegamiResult GetRigaDocumentoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            RigaOrdineProduzioneParamEntity paramentriRigaOrdineProduzione
            )
        {
            return instance.GetEntityDataInfo<RigaDocumentoOrdineProduzioneLegamiResult>("RigaDocumentoOrdineProduzioneResult", paramentriRigaOrdineProduzione);
        }

        /// <summary>
        /// Reads a routing phase from the bill of materials by phase type and phase code. It shares
        /// its name with the overload further down that takes product, document and row ids, but it
        /// returns a RigaFaseDistintaBaseResult, not a RigaFaseOrdineProduzioneResult.
        /// </summary>
        public static RigaFaseDistintaBaseResult GetRigaFaseOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            TipoFaseProduzione tipoFase,
            string codiceFase)
        {
            DataParameters parameters = new DataParameters();
            // The enum is sent as an integer parameter, so the data layer receives its underlying
            // numeric value; renumbering TipoFaseProduzione changes what is requested.
            parameters.Add(new DataParameter("TipoFase", DataType.Int, tipoFase));
            parameters.Add(new DataParameter("Fase", DataType.String, codiceFase));
            return instance.GetEntityDataInfo<RigaFaseDistintaBaseResult>("RigaFaseDistintaBaseResult", parameters);
        }

        public static StatoOrdineProduzioneResult GetStatoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            int iddoc)
        {
            DataParameters parameters = new DataParameters();
            // The parameter name carries a leading @ here, unlike the other DataParameters lookups
            // in this class, and it is passed exactly as written.
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, iddoc));
            return instance.GetEntityDataInfo<StatoOrdineProduzioneResult>("StatoOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// Asks for the value of a material in a given deposit. It fills the same
        /// ValoreUnitarioMaterialeParamEntity as GetValoreUnitarioMateriale but sends it under the
        /// key ValorizzazioneMaterialeDepositoResult. It also takes the deposit as its first
        /// argument rather than its fifth, so check the argument order when switching between the
        /// two.
        /// </summary>
        public static ValorizzazioneMaterialeDepositoResult GetValorizzazioneMaterialeDeposito(
            this EDIAbstractFactoryBase instance,
            string deposito,
            TipoRigaLegameDistintaBase tipoFiglio,
            string articolo,
            int idRevisioneSemilavorato,
            TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione,
            DateTime dataRegistrazione)
        {
            ValoreUnitarioMaterialeParamEntity parameters = new ValoreUnitarioMaterialeParamEntity()
            {
                Deposito = deposito,
                TipoFiglio = tipoFiglio,
                Articolo = articolo,
                IdRevisione = idRevisioneSemilavorato,
                TipoValorizzazioneMateriale = tipoValorizzazione,
                DataRegistrazione = dataRegistrazione
            };

            return instance.GetEntityDataInfo<ValorizzazioneMaterialeDepositoResult>("ValorizzazioneMaterialeDepositoResult", parameters);
        }

        /// <summary>
        /// Explodes the bill of materials for one order row using a new, empty
        /// ParametriEsplosioneDistintaBase and no configuration id; the next overload is identical
        /// except that it also sets IdConfigurazione.
        /// </summary>
        public static EsplosioneDistintaBaseEntityDataInfoProduzione GetEsplosioneDistintaBase(
            this EDIAbstractFactoryBase instance,
            OrdineProduzioneEntity entity,
            RigaDocumentoBase riga,
            TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito)
        {
            EsplosioneDistintaBaseParamEntity parameters = new EsplosioneDistintaBaseParamEntity();
            // A new explosion-parameters object is created on every call, so no options carry over
            // from earlier explosions.
            parameters.ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase();
            parameters.TipoFamigliaDocumento = entity.TipoFamiglia;
            parameters.TipoDocumento = entity.TipoDocumento;
            parameters.ProdottoFinito = riga.Articolo;
            // The revision comes from the header's IdRevisioneProdottoFinito, not from the row,
            // while quantity and unit of measure come from the row.
            parameters.IdRevisione = entity.IdRevisioneProdottoFinito;
            parameters.TipoDistintaBase = TipoDistintaBase.Documento;
            parameters.Quantita = riga.Quantita;
            parameters.UnitaMisura = riga.UnitaMisura;
            // RigaNuova is derived from the article just copied from the row: a null, empty or
            // whitespace-only Articolo such as "  " gives true, while "ABC" gives false.
            parameters.RigaNuova = string.IsNullOrWhiteSpace(parameters.ProdottoFinito);
            parameters.TipoValorizzazione = TipoValorizzazioneProdottoFinito;
            parameters.IdRiga = riga.IdRiga;
            // Every explosion built here is tagged with the fixed property code ORDP and the
            // Documento bill-of-materials type.
            parameters.Proprieta = "ORDP";
            parameters.PrelievoWIP = entity.PrelievoWIP;
            parameters.CausaleScaricoMateriePrime = entity.CausaleScaricoVersamento;
            parameters.CausaleCaricoMPPrelievoWIP = entity.CausaleCaricoMPWIP;
            parameters.CausaleScaricoMPPrelievoWIP = entity.CausaleScaricoPrelievoWIP;
            parameters.DepositoWIP = entity.DepositoWIP;
            parameters.DataPresuntoInizioProduzione = entity.DataPresuntoInizioProduzione;
            // The processing date is the header's registration date.
            parameters.DataElaborazione = entity.DataRegistrazione;
            // GeneraParametriEsplosioneDistintaRigaDocumento is invoked on the header on every
            // call, and only its ParametriResultProdottoFinito part is kept.
            parameters.ParametriResultProdottoFinito = entity.GeneraParametriEsplosioneDistintaRigaDocumento().ParametriResultProdottoFinito;
            // All three overloads send their parameters under the same EsplosioneDistintaBase key
            // and expect an EsplosioneDistintaBaseEntityDataInfoProduzione.
            return instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoProduzione>("EsplosioneDistintaBase", parameters);
        }

        /// <summary>
        /// Same mapping as the previous overload plus the caller's configuration id; when a field
        /// is added to one of the two, add it to the other as well.
        /// </summary>
        public static EsplosioneDistintaBaseEntityDataInfoProduzione GetEsplosioneDistintaBase(
            this EDIAbstractFactoryBase instance,
            OrdineProduzioneEntity entity,
            RigaDocumentoBase riga,
            int idConfigurazione,
            TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito)
        {
            EsplosioneDistintaBaseParamEntity parameters = new EsplosioneDistintaBaseParamEntity();
            parameters.ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase();
            parameters.TipoFamigliaDocumento = entity.TipoFamiglia;
            parameters.TipoDocumento = entity.TipoDocumento;
            parameters.ProdottoFinito = riga.Articolo;
            parameters.IdRevisione = entity.IdRevisioneProdottoFinito;
            parameters.TipoDistintaBase = TipoDistintaBase.Documento;
            parameters.Quantita = riga.Quantita;
            parameters.UnitaMisura = riga.UnitaMisura;
            parameters.RigaNuova = string.IsNullOrWhiteSpace(parameters.ProdottoFinito);
            parameters.TipoValorizzazione = TipoValorizzazioneProdottoFinito;
            parameters.IdRiga = riga.IdRiga;
            parameters.Proprieta = "ORDP";
            parameters.PrelievoWIP = entity.PrelievoWIP;
            parameters.CausaleScaricoMateriePrime = entity.CausaleScaricoVersamento;
            parameters.CausaleCaricoMPPrelievoWIP = entity.CausaleCaricoMPWIP;
            parameters.CausaleScaricoMPPrelievoWIP = entity.CausaleScaricoPrelievoWIP;
            parameters.DepositoWIP = entity.DepositoWIP;
            parameters.DataPresuntoInizioProduzione = entity.DataPresuntoInizioProduzione;
            parameters.DataElaborazione = entity.DataRegistrazione;
            // This assignment is the only line that sets this overload apart from the one above.
            parameters.IdConfigurazione = idConfigurazione;
            parameters.ParametriResultProdottoFinito = entity.GeneraParametriEsplosioneDistintaRigaDocumento().ParametriResultProdottoFinito;
            return instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoProduzione>("EsplosioneDistintaBase", parameters);
        }

        /// <summary>
        /// Explosion driven by a GeneraOrdineProdizione row. It reuses the caller's
        /// ParametriEsplosioneDistintaBase instead of creating one and overwrites that object's
        /// sections and option flags from rigaProdottoFinito. It also takes the configuration id,
        /// the NonStampa flag and the processing date from that row.
        /// </summary>
        public static EsplosioneDistintaBaseEntityDataInfoProduzione GetEsplosioneDistintaBase(
            this EDIAbstractFactoryBase instance,
            OrdineProduzioneEntity entity,
            RigaDocumentoBase riga,
            GeneraOrdineProdizione rigaProdottoFinito,
            ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase,
            TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito)
        {
            // Unlike the other overloads, this one does not create ParametriEsplosioneDistintaBase
            // here; it is assigned further down from the argument.
            EsplosioneDistintaBaseParamEntity parameters = new EsplosioneDistintaBaseParamEntity();
            parameters.TipoFamigliaDocumento = entity.TipoFamiglia;
            parameters.TipoDocumento = entity.TipoDocumento;
            parameters.ProdottoFinito = riga.Articolo;
            parameters.IdRevisione = entity.IdRevisioneProdottoFinito;
            parameters.TipoDistintaBase = TipoDistintaBase.Documento;
            parameters.Quantita = riga.Quantita;
            parameters.UnitaMisura = riga.UnitaMisura;
            parameters.RigaNuova = string.IsNullOrWhiteSpace(parameters.ProdottoFinito);
            parameters.TipoValorizzazione = TipoValorizzazioneProdottoFinito;
            parameters.IdRiga = riga.IdRiga;
            parameters.Proprieta = "ORDP";
            parameters.PrelievoWIP = entity.PrelievoWIP;
            parameters.CausaleScaricoMateriePrime = entity.CausaleScaricoVersamento;
            parameters.CausaleCaricoMPPrelievoWIP = entity.CausaleCaricoMPWIP;
            parameters.CausaleScaricoMPPrelievoWIP = entity.CausaleScaricoPrelievoWIP;
            parameters.DepositoWIP = entity.DepositoWIP;
            parameters.DataPresuntoInizioProduzione = entity.DataPresuntoInizioProduzione;
            parameters.DataElaborazione = entity.DataRegistrazione;
            parameters.IdConfigurazione = rigaProdottoFinito.IdConfigurazione;
            parameters.NonStampa = rigaProdottoFinito.NonStampa;
            // This replaces the header registration date set just above, so the date actually sent
            // is rigaProdottoFinito.DataElaborazione.
            parameters.DataElaborazione = rigaProdottoFinito.DataElaborazione;


            // MantieniParametriEsplosioneDistintaBase is turned on only by this overload, together
            // with the caller-supplied parameters object.
            parameters.MantieniParametriEsplosioneDistintaBase = true;
            parameters.ParametriEsplosioneDistintaBase = parametriEsplosioneDistintaBase;
            // These writes go into the object the caller passed in. After the call, the caller's
            // ParametriEsplosioneDistintaBase holds the Semilavorati, MateriePrime, Costi, Note,
            // Fasi and the three option flags of rigaProdottoFinito.
            parameters.ParametriEsplosioneDistintaBase.Semilavorati = rigaProdottoFinito.Semilavorati;
            parameters.ParametriEsplosioneDistintaBase.MateriePrime = rigaProdottoFinito.MateriePrime;
            parameters.ParametriEsplosioneDistintaBase.Costi = rigaProdottoFinito.Costi;
            parameters.ParametriEsplosioneDistintaBase.Note = rigaProdottoFinito.Note;
            parameters.ParametriEsplosioneDistintaBase.Fasi = rigaProdottoFinito.Fasi;
            parameters.ParametriEsplosioneDistintaBase.ValorizzaProdottoFinito = rigaProdottoFinito.ValorizzaProdottoFinito;
            parameters.ParametriEsplosioneDistintaBase.ConsideraPercentualiDiScarto = rigaProdottoFinito.ConsideraPercentualiDiScarto;
            parameters.ParametriEsplosioneDistintaBase.ConsideraDateValidita = rigaProdottoFinito.ConsideraDateValidita;
            parameters.ParametriResultProdottoFinito = entity.GeneraParametriEsplosioneDistintaRigaDocumento().ParametriResultProdottoFinito;
            return instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoProduzione>("EsplosioneDistintaBase", parameters);
        }

        /// <summary>
        /// Requests the materials of one progress row of an order. The two table-name arguments are
        /// copied as-is into the param entity, together with the order's WIP settings and the row's
        /// child type, article and revision.
        /// </summary>
        public static RigaAvanzamentoOrdineProduzioneResult GetRigaAvanzamentoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            string materialiTableName,
            string dettagliMaterialiTableName,
            int idDocumento,
            bool prelievoWIP,
            string depositoWIP,
            string causaleScaricoPrelievoWIP,
            string causaleCaricoMPWIP,
            string causaleScaricoMaterialiVersamento,
            int idRiga,
            TipoRigaLegameDistintaBase tipoFiglio,
            string articolo,
            int idRevisioneSemilavorato,
            DateTime dataRegistrazione)
        {
            // The causal arguments are renamed on the way in: causaleCaricoMPWIP fills
            // CausaleCaricoMPPrelievoWIP, causaleScaricoPrelievoWIP fills
            // CausaleScaricoMPPrelievoWIP and causaleScaricoMaterialiVersamento fills
            // CausaleScaricoMateriePrime. All are strings, so swapped arguments still compile.
            RigaAvanzamentoOrdineProduzioneParamEntity parameters = new RigaAvanzamentoOrdineProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                PrelievoWIP = prelievoWIP,
                CausaleCaricoMPPrelievoWIP = causaleCaricoMPWIP,
                DepositoWIP = depositoWIP,
                CausaleScaricoMPPrelievoWIP = causaleScaricoPrelievoWIP,
                CausaleScaricoMateriePrime = causaleScaricoMaterialiVersamento,
                IdRiga = idRiga,
                TipoFiglio = tipoFiglio,
                Articolo = articolo,
                IdRevisioneSemilavorato = idRevisioneSemilavorato,
                DataRegistrazione = dataRegistrazione,
                MaterialiTableName = materialiTableName,
                DettagliMaterialiTableName = dettagliMaterialiTableName
            };

            return instance.GetEntityDataInfo<RigaAvanzamentoOrdineProduzioneResult>("RigaAvanzamentoOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// Loads a progress causal by its code, sent as the string parameter Causale.
        /// </summary>
        public static CausaleAvanzamento GetCausaleAvanzamento(
            this EDIAbstractFactoryBase instance,
            string codCausale)
        {

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("Causale", DataType.String, codCausale));
            return instance.GetEntityDataInfo<CausaleAvanzamento>("CausaleAvanzamento", parameters);
        }

        /// <summary>
        /// Reads the phases of one production order row, identified by finished product, document
        /// id and row id; the product travels under the lower-case name prodottoFinito.
        /// </summary>
        public static RigaFaseOrdineProduzioneResult GetRigaFaseOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            string prodottoFinito,
            int idDocumento,
            int idRiga)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("prodottoFinito", DataType.String, prodottoFinito));
            parameters.Add(new DataParameter("IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));
            return instance.GetEntityDataInfo<RigaFaseOrdineProduzioneResult>("RigaFaseOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// Uses the same ValoreUnitarioMaterialeParamEntity as GetValorizzazioneMaterialeDeposito,
        /// but sends it under the key ValoreUnitarioMateriale and returns a
        /// ValoreUnitarioMaterialeResult; here the deposit is the fifth argument.
        /// </summary>
        public static ValoreUnitarioMaterialeResult GetValoreUnitarioMateriale(
            this EDIAbstractFactoryBase instance,
            TipoRigaLegameDistintaBase tipoFiglio,
            string articolo,
            int idRevisioneSemilavorato,
            TipoValorizzazioneProdottoFinitoSemilavorati tipoValorizzazione,
            string deposito,
            DateTime dataRegistrazione)
        {
            ValoreUnitarioMaterialeParamEntity parameters = new ValoreUnitarioMaterialeParamEntity()
            {
                TipoFiglio = tipoFiglio,
                Articolo = articolo,
                IdRevisione = idRevisioneSemilavorato,
                TipoValorizzazioneMateriale = tipoValorizzazione,
                Deposito = deposito,
                DataRegistrazione = dataRegistrazione
            };
            return instance.GetEntityDataInfo<ValoreUnitarioMaterialeResult>("ValoreUnitarioMateriale", parameters);
        }

        /// <summary>
        /// Works on the header details of a progress document. The row id is fixed at 1,
        /// TipoAvanzamento stays at its default, and the caller's modified details travel in
        /// DettagliModificati.
        /// </summary>
        public static DettagliRigaAvanzamentoOrdineProduzioneResult GetRigheDettagliTestaAvanzamentoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            int idDocumento,
            DettagliRigaAvanzamentoOrdineProduzioneResult dettagliModificatiTeste)
        {
            DettagliRigaAvanzamentoOrdineProduzioneParamEntity parameters = new DettagliRigaAvanzamentoOrdineProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                IdRiga = 1,
                DettagliModificati = dettagliModificatiTeste
            };
            // The key here says DettagliTesta where the row variants below say DettagliRiga,
            // although the result type is the same.
            return instance.GetEntityDataInfo<DettagliRigaAvanzamentoOrdineProduzioneResult>("DettagliTestaAvanzamentoOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// Row-level counterpart of the header method above, using the caller's row id and progress
        /// type. MovimentoMagazzino stays false; that flag is the only difference from
        /// GetRigheDettagliRigaMovimentoVersamentoResult, which uses the same key.
        /// </summary>
        public static DettagliRigaAvanzamentoOrdineProduzioneResult GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult(
            this EDIAbstractFactoryBase instance,
            int idDocumento,
            int idRiga,
            TipoAvanzamento tipoAvanzamento,
            DettagliRigaAvanzamentoOrdineProduzioneResult dettagliModificatiRighe)

        {
            DettagliRigaAvanzamentoOrdineProduzioneParamEntity parameters = new DettagliRigaAvanzamentoOrdineProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                IdRiga = idRiga,
                DettagliModificati = dettagliModificatiRighe,
                TipoAvanzamento = tipoAvanzamento,
            };
            return instance.GetEntityDataInfo<DettagliRigaAvanzamentoOrdineProduzioneResult>("DettagliRigaAvanzamentoOrdineProduzioneResult", parameters);
        }

        /// <summary>
        /// Sends the finished-product details of one row under the key DettagliVersamentoLavorato;
        /// the materials variant below uses the same key and differs only in
        /// TipoElementoProduzione.
        /// </summary>
        public static DettagliVersamentoLavoratoResult GetRigheDettagliRigaProdottiFinitiVersamentoLavoratoResult(
            this EDIAbstractFactoryBase instance,
            TipologiaDocumento tipoDocumento,
            int idDocumento,
            int idRiga,
            DettagliVersamentoLavoratoResult dettagliModificatiRighe
        )
        {
            // DettagliModificati on the param entity is declared as RigaDocumentoMorphingResult,
            // so the DettagliVersamentoLavoratoResult argument is stored through that type.
            DettagliVersamentoLavoratoParamEntity parameters = new DettagliVersamentoLavoratoParamEntity()
            {
                TipoDocumento = tipoDocumento,
                IdDocumento = idDocumento,
                IdRiga = idRiga,
                TipoElementoProduzione = TipoElementoProduzione.ProdottoFinito,
                DettagliModificati = dettagliModificatiRighe
            };
            return instance.GetEntityDataInfo<DettagliVersamentoLavoratoResult>("DettagliVersamentoLavorato", parameters);
        }

        /// <summary>
        /// Same as the finished-product variant, but with TipoElementoProduzione.Materiale.
        /// </summary>
        public static DettagliVersamentoLavoratoResult GetRigheDettagliRigaMaterialiVersamentoLavoratoResult(
            this EDIAbstractFactoryBase instance,
            TipologiaDocumento tipoDocumento,
            int idDocumento,
            int idRiga,
            DettagliVersamentoLavoratoResult dettagliModificatiRighe
        )
        {
            DettagliVersamentoLavoratoParamEntity parameters = new DettagliVersamentoLavoratoParamEntity()
            {
                TipoDocumento = tipoDocumento,
                IdDocumento = idDocumento,
                IdRiga = idRiga,
                TipoElementoProduzione = TipoElementoProduzione.Materiale,
                DettagliModificati = dettagliModificatiRighe
            };
            return instance.GetEntityDataInfo<DettagliVersamentoLavoratoResult>("DettagliVersamentoLavorato", parameters);
        }


        /// <summary>
        /// Same param entity and key as GetRigheDettagliRigaAvanzamentoOrdineProduzioneResult, but
        /// with MovimentoMagazzino set to true; that flag is the only field that tells the two
        /// requests apart.
        /// </summary>
        public static DettagliRigaAvanzamentoOrdineProduzioneResult GetRigheDettagliRigaMovimentoVersamentoResult(
            this EDIAbstractFactoryBase instance,
            int idDocumento,
            int idRiga,
            TipoAvanzamento tipoAvanzamento,
            DettagliRigaAvanzamentoOrdineProduzioneResult dettagliModificatiRighe)
        {
            DettagliRigaAvanzamentoOrdineProduzioneParamEntity parameters = new DettagliRigaAvanzamentoOrdineProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                IdRiga = idRiga,
                DettagliModificati = dettagliModificatiRighe,
                TipoAvanzamento = tipoAvanzamento,
                MovimentoMagazzino = true
            };
            return instance.GetEntityDataInfo<DettagliRigaAvanzamentoOrdineProduzioneResult>("DettagliRigaAvanzamentoOrdineProduzioneResult", parameters);
        }

        #endregion Ordini di Produzione

        #region Analisi Fabbisogni
        /// <summary>
        /// Loads the details of one MRP proposal; the caller supplies the details table name, which
        /// is passed through unchanged in TabellaProposteDettagli.
        /// </summary>
        public static RigaDocumentoAnalisiFabbisogniResult GetDettagliRigaProposta(this EDIAbstractFactoryBase instance,
            int idProposta,
            string tabellaProposteDettagli)
        {
            DettagliRigaPropostaMRPParamEntity parameters = new DettagliRigaPropostaMRPParamEntity()
            {
                IdProposta = idProposta,
                TabellaProposteDettagli = tabellaProposteDettagli
            };

            return instance.GetEntityDataInfo<RigaDocumentoAnalisiFabbisogniResult>("DettagliRigaProposta", parameters);
        }

        /// <summary>
        /// Reads the progress-control data of one order row for a given progress type.
        /// </summary>
        public static RigaOrdineControlloAvanzamentoProduzioneResult GetRigaOrdineControlloAvanzamentoProduzioneResult(
            this EDIAbstractFactoryBase instance,
            int idDocumento,
            int idRiga,
            TipoAvanzamento tipoAvanzamento)
        {
            RigaOrdineControlloAvanzamentoProduzioneParamEntity parameters = new RigaOrdineControlloAvanzamentoProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                IdRiga = idRiga,
                TipoAvanzamento = tipoAvanzamento,
            };
            return instance.GetEntityDataInfo<RigaOrdineControlloAvanzamentoProduzioneResult>("RigaOrdineControlloAvanzamentoProduzioneResult", parameters);
        }

        /// <summary>
        /// Header variant that reuses the row param entity with IdRiga fixed at 1 and
        /// TipoAvanzamento left at its default. It sends the entity under its own key and expects a
        /// TestaOrdineControlloAvanzamentoProduzioneResult.
        /// </summary>
        public static TestaOrdineControlloAvanzamentoProduzioneResult GetTestaOrdineControlloAvanzamentoProduzioneResult(
            this EDIAbstractFactoryBase instance,
            int idDocumento)
        {
            RigaOrdineControlloAvanzamentoProduzioneParamEntity parameters = new RigaOrdineControlloAvanzamentoProduzioneParamEntity()
            {
                IdDocumento = idDocumento,
                IdRiga = 1
            };

            return instance.GetEntityDataInfo<TestaOrdineControlloAvanzamentoProduzioneResult>("TestaOrdineControlloAvanzamentoProduzioneResult", parameters);
        }
        #endregion Analisi Fabbisogni
    }
}
