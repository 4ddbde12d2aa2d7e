/*
 * Extension methods on EDIAbstractFactoryBase that build parameter entities for purchase documents
 * and pass them to GetEntityDataInfo or GetEntityDataInfoArray under a string key, returning what
 * the factory produces. The single-row overloads start from the parameters the document generates
 * for a row with GeneraParametriRigaAcquistoResultList. Depending on their flags, they then
 * overwrite some of those fields with the row's own values. The array overloads chain down to one
 * method that fills a new RigaDocumentoAcquistiParamEntity from the document header, its warehouse
 * causals and its EDI properties. Separate methods prepare the bill-of-materials explosion, the
 * OLT balance closure and the electronic invoice document lookup.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public static class AlbeTorAcquisti
    {
        /// <summary>
        /// With preservaPrezziEScondi false, the result comes from the generated parameters alone.
        /// With it true, these are all taken from riga, even when blank: description, unit,
        /// quantity, price, the four discounts, the value and amount discounts, both causals, both
        /// deposits, the account and both closed-row flags.
        /// </summary>
        public static RigaDocumentoAcquistoResult GetRigaDocumentoAcquistoResult(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga, DocumentoAcquistoEntity documentoEntity, bool preservaPrezziEScondi)
        {
            var resultQueryParam = documentoEntity.GeneraParametriRigaAcquistoResultList(riga); 

            if (preservaPrezziEScondi)
            {
                resultQueryParam.Descrizione = riga.Descrizione;
                resultQueryParam.UnitaMisura = riga.UnitaMisura;
                resultQueryParam.Quantita = riga.Quantita;
                resultQueryParam.ValoreUnitario = riga.ValoreUnitario;
                resultQueryParam.Sconto1 = riga.Sconto1;
                resultQueryParam.Sconto2 = riga.Sconto2;
                resultQueryParam.Sconto3 = riga.Sconto3;
                resultQueryParam.Sconto4 = riga.Sconto4;
                resultQueryParam.ScontoAValore = riga.ScontoAValore;
                resultQueryParam.ImportoSconto = riga.ImportoSconto;
                resultQueryParam.Causale1 = riga.Causale1;
                resultQueryParam.Causale2 = riga.Causale2;
                resultQueryParam.Deposito1 = riga.Deposito1;
                resultQueryParam.Deposito2 = riga.Deposito2;
                resultQueryParam.ContoContabile = riga.ContoContabile;
                resultQueryParam.RigaChiusa = riga.RigaChiusa;
                resultQueryParam.RigaChiusaManuale = riga.RigaChiusaManuale;
            }

            // Every single-row lookup here uses the key produced by
            // nameof(RigaDocumentoAcquistoResult).
            return instance.GetEntityDataInfo<RigaDocumentoAcquistoResult>(nameof(RigaDocumentoAcquistoResult), resultQueryParam);
        }

        /// <summary>
        /// Keeps the generated prices and discounts but always replaces unit of measure and
        /// quantity with the row's values.
        /// </summary>
        public static RigaDocumentoAcquistoResult GetRigaDocumentoAcquistoResultPrepare(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga, DocumentoAcquistoEntity documentoEntity)
        {
            var resultQueryParam = documentoEntity.GeneraParametriRigaAcquistoResultList(riga);

            resultQueryParam.UnitaMisura = riga.UnitaMisura;
            resultQueryParam.Quantita = riga.Quantita;

            return instance.GetEntityDataInfo<RigaDocumentoAcquistoResult>(nameof(RigaDocumentoAcquistoResult), resultQueryParam);
        }
        /// <summary>
        /// Overrides only when both preservaPrezziEScondi and isRiordino are true. In that case
        /// ScontoAValore, RigaChiusa and RigaChiusaManuale are not copied, and causals and deposits
        /// keep the generated value when the row's value is blank.
        /// </summary>
        public static RigaDocumentoAcquistoResult GetRigaDocumentoAcquistoResult(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga, DocumentoAcquistoEntity documentoEntity, bool preservaPrezziEScondi, bool isRiordino)
        {
            var resultQueryParam = documentoEntity.GeneraParametriRigaAcquistoResultList(riga); 

            if (preservaPrezziEScondi && isRiordino)
            {
               
                resultQueryParam.Descrizione = riga.Descrizione;
                resultQueryParam.UnitaMisura = riga.UnitaMisura;
                resultQueryParam.Quantita = riga.Quantita;
                resultQueryParam.ValoreUnitario = riga.ValoreUnitario;
                resultQueryParam.Sconto1 = riga.Sconto1;
                resultQueryParam.Sconto2 = riga.Sconto2;
                resultQueryParam.Sconto3 = riga.Sconto3;
                resultQueryParam.Sconto4 = riga.Sconto4;
                resultQueryParam.ImportoSconto = riga.ImportoSconto;
                // For example, a blank riga.Causale1 keeps the generated Causale1, while a
                // non-blank one replaces it. ContoContabile further down is copied even when
                // blank.
                resultQueryParam.Causale1 = !string.IsNullOrWhiteSpace(riga.Causale1) ? riga.Causale1 : resultQueryParam.Causale1;
                resultQueryParam.Causale2 = !string.IsNullOrWhiteSpace(riga.Causale2) ? riga.Causale2 : resultQueryParam.Causale2;
                resultQueryParam.Deposito1 = !string.IsNullOrWhiteSpace(riga.Deposito1) ? riga.Deposito1 : resultQueryParam.Deposito1;
                resultQueryParam.Deposito2 = !string.IsNullOrWhiteSpace(riga.Deposito2) ? riga.Deposito2 : resultQueryParam.Deposito2;
                resultQueryParam.ContoContabile = riga.ContoContabile;
            }

            return instance.GetEntityDataInfo<RigaDocumentoAcquistoResult>(nameof(RigaDocumentoAcquistoResult), resultQueryParam);
        }
        /// <summary>
        /// Passes the caller's parameter entity unchanged, so the caller must have filled it
        /// completely.
        /// </summary>
        public static RigaDocumentoAcquistoResult GetRigaDocumentoAcquistoResult(this EDIAbstractFactoryBase instance, RigaDocumentoAcquistiParamEntity parametriRigaDocumentoAcquisto)
        {
            return instance.GetEntityDataInfo<RigaDocumentoAcquistoResult>(nameof(RigaDocumentoAcquistoResult), parametriRigaDocumentoAcquisto);
        }

        /// <summary>
        /// Uses the same key as the single-row lookup, but turns the factory's array into a list of
        /// RigaDocumentoOperativoResult.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoAcquistoResultArray(this EDIAbstractFactoryBase instance, RigaDocumentoAcquistiParamEntity parametriRigaDocumentoAcquisto)
        {
            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>(nameof(RigaDocumentoAcquistoResult), parametriRigaDocumentoAcquisto).ToList();
        }

        /// <summary>
        /// Defaults ricalcoloDefaultDocumento to false.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoAcquistoResultArray(this EDIAbstractFactoryBase instance, DocumentoAcquistoEntity documentoEntity, int idRiga, string schemaImportazione, string file)
        {
            return instance.GetRigaDocumentoAcquistoResultArray(documentoEntity, idRiga, schemaImportazione, file, false);
        }

        /// <summary>
        /// Defaults tipoImportazione to TipoImportazione.Nessuna. Every array overload built from a
        /// document ends in the next method.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoAcquistoResultArray(this EDIAbstractFactoryBase instance, DocumentoAcquistoEntity documentoEntity, int idRiga, string schemaImportazione, string file, bool ricalcoloDefaultDocumento)
        {
            return instance.GetRigaDocumentoAcquistoResultArray(documentoEntity, idRiga, schemaImportazione, file, ricalcoloDefaultDocumento, TipoImportazione.Nessuna);
        }

        /// <summary>
        /// Fills the row parameters from documentEntity. ProprietaEDI and Impostazioni are
        /// dereferenced without checks, so they must not be null or a NullReferenceException
        /// follows.
        /// </summary>
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoAcquistoResultArray(this EDIAbstractFactoryBase instance, DocumentoAcquistoEntity documentoEntity, int idRiga, string schemaImportazione, string file, bool ricalcoloDefaultDocumento, TipoImportazione tipoImportazione)
        {
            var resultQueryParam = new RigaDocumentoAcquistiParamEntity();

            resultQueryParam.File = file;
            resultQueryParam.TipoImportazione = tipoImportazione;
            resultQueryParam.IdRiga = idRiga;
            resultQueryParam.TipoDocumento = documentoEntity.TipoDocumento;
            resultQueryParam.Causale1 = documentoEntity.CausaleMagazzino;

            // With no EDI causal, the Causale1 flags, Deposito2 and every Causale2 field are not
            // set here and keep whatever the new parameter entity starts with.
            if (documentoEntity.CausaleMagazzinoEDI != null)
            {
                resultQueryParam.Causale1_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.FlagQtaDisponibile;
                resultQueryParam.Causale1_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                resultQueryParam.Causale1_MovimentoAValore = documentoEntity.CausaleMagazzinoEDI.MovimentoAValore;

                // A non-blank Deposito2 on the document wins over the causal's Deposito2.
                if (!string.IsNullOrWhiteSpace(documentoEntity.Deposito2))
                    resultQueryParam.Deposito2 = documentoEntity.Deposito2;
                else
                    resultQueryParam.Deposito2 = documentoEntity.CausaleMagazzinoEDI.Deposito2;

                // A second causal on the document wins. Its flags come from CausaleMagazzino2EDI;
                // when that is null they fall back to no deposit-to-deposit movement and
                // Segno.Positivo.
                if (!string.IsNullOrWhiteSpace(documentoEntity.CausaleMagazzino2))
                {
                    resultQueryParam.Causale2 = documentoEntity.CausaleMagazzino2;
                    if (documentoEntity.CausaleMagazzino2EDI == null)
                    {
                        resultQueryParam.Causale2_MovimentoDaDepositoADeposito = false;
                        resultQueryParam.Causale2_FlagQtaDisponibile = Segno.Positivo;
                    }
                    else
                    {
                        resultQueryParam.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito;
                        resultQueryParam.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzino2EDI.FlagQtaDisponibile;
                    }
                }
                else
                {
                    // Otherwise the second causal comes from the first causal's EDI data, with the
                    // same false/Positivo fallback when it has no CausaleMagazzino2.
                    resultQueryParam.Causale2 = documentoEntity.CausaleMagazzinoEDI.Causale2;
                    if (documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 == null)
                    {
                        resultQueryParam.Causale2_MovimentoDaDepositoADeposito = false;
                        resultQueryParam.Causale2_FlagQtaDisponibile = Segno.Positivo;
                    }
                    else
                    {
                        resultQueryParam.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                        resultQueryParam.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                    }
                }

            }

            // Deposito1 and the remaining header fields are copied whether or not an EDI causal
            // exists.
            resultQueryParam.Deposito1 = documentoEntity.Deposito;
            resultQueryParam.TipoAnagrafica = documentoEntity.TipologiaAnagrafica;
            resultQueryParam.TipoFamiglia = documentoEntity.TipoFamiglia;
            resultQueryParam.DataRegistrazione = documentoEntity.DataRegistrazione;
            resultQueryParam.DataDocumento = documentoEntity.DataDocumento;
            resultQueryParam.DataCompetenza = documentoEntity.DataCompetenza;

            resultQueryParam.IdAnagrafica = documentoEntity.IdAnagrafica;
            resultQueryParam.Proprieta = documentoEntity.CodiceProprieta;
            resultQueryParam.Divisa = documentoEntity.Divisa;
            resultQueryParam.SchemaImportazione = schemaImportazione;

            resultQueryParam.EsplosioneAutomaticaRAEE = documentoEntity.ProprietaEDI.EsplosioneAutomaticaRAEE;
            resultQueryParam.NumeroSconti = documentoEntity.Impostazioni.NumeroSconti;
            resultQueryParam.Commessa = documentoEntity.Commessa;
            resultQueryParam.Sottocommessa = documentoEntity.Sottocommessa;
            resultQueryParam.DettagliCdc = documentoEntity.DettagliCdc;
            resultQueryParam.CentroDiCosto = documentoEntity.CentroDiCosto;
            resultQueryParam.Sottocentro = documentoEntity.SottocentroDiCosto;
            resultQueryParam.Categoria = documentoEntity.Impostazioni.Categoria;
            resultQueryParam.CausaleAnalitica = documentoEntity.CodCausaleCommessa;
            resultQueryParam.ValoreUnitarioIvato = documentoEntity.ValoreUnitarioIvato;

            // The price list date falls back in order through the confirmed delivery date, the
            // requested delivery date and the document date, skipping each one DBHelper.IsNullDate
            // reports as empty. Without DataListinoDaDataConsegna, it is the registration date for
            // ChiusuraFiscaleAcquisto and the document date for every other type.
            if (documentoEntity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                var dataListino = documentoEntity.DataPresConsConfermata;
                if (DBHelper.IsNullDate(dataListino))
                    dataListino = documentoEntity.DataPresConsRichiesta;
                if (DBHelper.IsNullDate(dataListino))
                    dataListino = documentoEntity.DataDocumento;

                resultQueryParam.DataListino = dataListino;
            }
            else // Data registrazione se documento fiscale, altrimenti data documento
                resultQueryParam.DataListino = documentoEntity.TipoDocumento == TipologiaDocumento.ChiusuraFiscaleAcquisto ? documentoEntity.DataRegistrazione : documentoEntity.DataDocumento;

            resultQueryParam.GestisciDescrizioniAggiuntive = documentoEntity.ProprietaEDI.GestisciDescrizioniAggiuntive;
            resultQueryParam.TipoGestioneDescrizioni = documentoEntity.ProprietaEDI.TipoGestioneDescrizioni;

            resultQueryParam.SoggettoDichiarazioneIntento = documentoEntity.SoggettoDichiarazioneIntento;
            resultQueryParam.IdDichiarazione = documentoEntity.IdDichiarazione;
            resultQueryParam.IdDichiarazione2 = documentoEntity.IdDichiarazione2;
            resultQueryParam.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;

            // Passed through as given; the shorter overloads send false.
            resultQueryParam.RicalcoloDefaultDocumento = ricalcoloDefaultDocumento;

            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>(nameof(RigaDocumentoAcquistoResult), resultQueryParam).ToList();
        }

        /// <summary>
        /// Builds the explosion parameters from the document and the row. riga must be a
        /// RigaDocumentoOperativo and entity a DocumentoOperativoEntity, or the casts throw
        /// InvalidCastException.
        /// </summary>
        public static EsplosioneDistintaBaseEntityDataInfoAcquisto GetEsplosioneDistintaBase(this EDIAbstractFactoryBase instance, DocumentoEntityBase entity, RigaDocumentoBase riga, RigaDocumentoEsplosioneDistintaBaseParamEntity parametriEsplosioneDistintaBase, TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito, string codiceProprieta)
        {
            EsplosioneDistintaBaseParamEntity esplosioneParam = new EsplosioneDistintaBaseParamEntity();

            // A fresh ParametriEsplosioneDistintaBase is used here. From the passed
            // parametriEsplosioneDistintaBase, only ParametriResultProdottoFinito is taken.
            esplosioneParam.ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase();
            esplosioneParam.TipoFamigliaDocumento = entity.TipoFamiglia;
            esplosioneParam.TipoDocumento = entity.TipoDocumento;
            esplosioneParam.ProdottoFinito = riga.Articolo;
            esplosioneParam.TipoDistintaBase = riga.TipoDistinta;
            esplosioneParam.Quantita = riga.Quantita;
            esplosioneParam.UnitaMisura = riga.UnitaMisura;
            // RigaNuova is true when the row has no article code, for example when Articolo is
            // null or only spaces.
            esplosioneParam.RigaNuova = string.IsNullOrWhiteSpace(esplosioneParam.ProdottoFinito);
            esplosioneParam.TipoValorizzazione = TipoValorizzazioneProdottoFinito;
            esplosioneParam.IdRiga = riga.IdRiga;
            esplosioneParam.Proprieta = codiceProprieta;
            // Order, sub-order and analytic causal come from the row when non-blank, otherwise
            // from the document header.
            esplosioneParam.Commessa = !string.IsNullOrWhiteSpace(((RigaDocumentoOperativo)riga).Commessa) ? ((RigaDocumentoOperativo)riga).Commessa : ((DocumentoOperativoEntity)entity).Commessa;
            esplosioneParam.SottoCommessa = !string.IsNullOrWhiteSpace(((RigaDocumentoOperativo)riga).Sottocommessa) ? ((RigaDocumentoOperativo)riga).Sottocommessa : ((DocumentoOperativoEntity)entity).Sottocommessa;
            esplosioneParam.IdRevisione = ((RigaDocumentoOperativo)riga).IdRevisioneSemilavorato;
            esplosioneParam.CausaleAnalitica = !string.IsNullOrWhiteSpace(((RigaDocumentoOperativo)riga).CausaleAnalitica) ? ((RigaDocumentoOperativo)riga).CausaleAnalitica : ((DocumentoOperativoEntity)entity).CodCausaleCommessa;
            // Currency and finished-product value are set only for external processing rows, and
            // this path also requires entity to be a DocumentoAcquistoEntity.
            if (riga.TipoDistinta == TipoDistintaBase.LavorazioneEsterna)
            {
                esplosioneParam.Divisa = ((DocumentoAcquistoEntity)entity).Divisa;
                esplosioneParam.ValoreProdottoFinito = riga.ValoreUnitario;
            }
            esplosioneParam.ParametriResultProdottoFinito = parametriEsplosioneDistintaBase.ParametriResultProdottoFinito;
            // The key is the literal "EsplosioneDistintaBase", not a type name.
            var distintaBaseResult = instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoAcquisto>("EsplosioneDistintaBase", esplosioneParam);

            return distintaBaseResult;
            
        }

        /// <summary>
        /// Forwards the prepared parameters under the key "ChiusuraSaldoOLT".
        /// </summary>
        public static ChiusuraSaldoOLTResult GetChiusuraSaldoOLTResult(this EDIAbstractFactoryBase instance, ChiusuraSaldoOLTParamEntity paramEntity)
        {
            return instance.GetEntityDataInfo<ChiusuraSaldoOLTResult>("ChiusuraSaldoOLT", paramEntity);
        }

        /// <summary>
        /// Wraps the supplier id, file id and property code in a parameter entity and looks it up
        /// under the result type's name.
        /// </summary>
        public static DocumentoFatturazioneElettronica GetDocumentoFatturazioneElettronica(this EDIAbstractFactoryBase instance, int idAnagrafica, int idFile, string codProprieta)
        {
            var documentoFatturaAcquisto = new DocumentoFatturazioneElettronicaParamEntity()
            {
                IdAnagrafica = idAnagrafica,
                IdFile = idFile,
                CodProprieta = codProprieta
            };

            return instance.GetEntityDataInfo<DocumentoFatturazioneElettronica>(nameof(DocumentoFatturazioneElettronica), documentoFatturaAcquisto);
        }
    }
}
