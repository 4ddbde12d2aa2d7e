/*
 * Extension methods on EDIAbstractFactoryBase each build a parameter object or a DataParameters
 * collection, from a DocumentoVenditaEntity, a document row or plain arguments, and pass it to the
 * factory's GetEntityDataInfo or GetEntityDataInfoArray under a fixed entity name string such as
 * "RigaDocumentoVenditaResult" or "ClienteResult". Array results are turned into List instances
 * before they are returned. The class keeps no state, so calls are independent of each other and
 * need no particular order. Several overloads chain into one another, each adding a default value.
 * Others repeat the same body with one or two extra settings, so a change to one copy usually has
 * to be made in its siblings as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Holds only static extension methods and no fields. Each method needs nothing beyond a
    /// constructed factory instance and the arguments it is given.
    /// </summary>
    public static class AlbeTorVendite
    {
        /// <summary>
        /// Starts from the parameters that the document itself generates for the row. It then
        /// overlays the prepaid document type, the withholding flag and, when preservaPrezziESconti
        /// is true, the row's own descriptive, price, discount, causale, deposit, account and
        /// closure values. The result is resolved as a single RigaDocumentoVenditaResult. The
        /// overload below repeats this body and adds only the promotions flag, so the two should be
        /// kept in step.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The name of the static method unequivocally refer to the extension type it applies to.")]
        public static RigaDocumentoVenditaResult GetRigaDocumentoVenditaResult(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga, DocumentoVenditaEntity documentoEntity, bool preservaPrezziESconti)
        {
            // GeneraParametriRigaVenditeResultList supplies the base values. Every assignment
            // below overwrites one of its fields, and any field not touched here keeps the value
            // it produced.
            var parametriRiga = documentoEntity.GeneraParametriRigaVenditeResultList(riga);
            parametriRiga.TipoDocumentoPrepagati = documentoEntity.TipoDocumentoPrepagati;
            // Nota rows skip this assignment, so for them SoggettoARitenutaAccontoAttiva stays as
            // GeneraParametriRigaVenditeResultList left it. For every other row type it is read
            // from CodaDocumento, which must then be non-null.
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                parametriRiga.SoggettoARitenutaAccontoAttiva = documentoEntity.CodaDocumento.SoggettoARitenutaAccontoAttiva;
            }

            // With preservaPrezziESconti false, none of these seventeen fields is copied, and the
            // row's current prices and discounts are not sent explicitly. With it true, the row's
            // values replace whatever the generated parameters held, including null or zero values
            // on the row.
            if (preservaPrezziESconti)
            {
                parametriRiga.Descrizione = riga.Descrizione;
                parametriRiga.UnitaMisura = riga.UnitaMisura;
                parametriRiga.Quantita = riga.Quantita;
                parametriRiga.ValoreUnitario = riga.ValoreUnitario;
                parametriRiga.Sconto1 = riga.Sconto1;
                parametriRiga.Sconto2 = riga.Sconto2;
                parametriRiga.Sconto3 = riga.Sconto3;
                parametriRiga.Sconto4 = riga.Sconto4;
                parametriRiga.ScontoAValore = riga.ScontoAValore;
                parametriRiga.ImportoSconto = riga.ImportoSconto;
                parametriRiga.Causale1 = riga.Causale1;
                parametriRiga.Causale2 = riga.Causale2;
                parametriRiga.Deposito1 = riga.Deposito1;
                parametriRiga.Deposito2 = riga.Deposito2;
                parametriRiga.ContoContabile = riga.ContoContabile;
                parametriRiga.RigaChiusa = riga.RigaChiusa;
                parametriRiga.RigaChiusaManuale = riga.RigaChiusaManuale;
            }

            // RestSource is always taken from the document, whichever branch ran above.
            parametriRiga.RestSource = documentoEntity.RestSource;
            return instance.GetEntityDataInfo<RigaDocumentoVenditaResult>("RigaDocumentoVenditaResult", parametriRiga);
        }

        /// <summary>
        /// Same steps as the four-argument overload, with one addition: it forwards
        /// nonGenerareRighePromozioni to the parameter entity before the lookup.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The name of the static method unequivocally refer to the extension type it applies to.")]
        public static RigaDocumentoVenditaResult GetRigaDocumentoVenditaResult(this EDIAbstractFactoryBase instance, RigaDocumentoOperativo riga, DocumentoVenditaEntity documentoEntity, bool preservaPrezziESconti, bool nonGenerareRighePromozioni)
        {
            var parametriRiga = documentoEntity.GeneraParametriRigaVenditeResultList(riga);
            parametriRiga.TipoDocumentoPrepagati = documentoEntity.TipoDocumentoPrepagati;
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                parametriRiga.SoggettoARitenutaAccontoAttiva = documentoEntity.CodaDocumento.SoggettoARitenutaAccontoAttiva;
            }

            if (preservaPrezziESconti)
            {
                parametriRiga.Descrizione = riga.Descrizione;
                parametriRiga.UnitaMisura = riga.UnitaMisura;
                parametriRiga.Quantita = riga.Quantita;
                parametriRiga.ValoreUnitario = riga.ValoreUnitario;
                parametriRiga.Sconto1 = riga.Sconto1;
                parametriRiga.Sconto2 = riga.Sconto2;
                parametriRiga.Sconto3 = riga.Sconto3;
                parametriRiga.Sconto4 = riga.Sconto4;
                parametriRiga.ScontoAValore = riga.ScontoAValore;
                parametriRiga.ImportoSconto = riga.ImportoSconto;
                parametriRiga.Causale1 = riga.Causale1;
                parametriRiga.Causale2 = riga.Causale2;
                parametriRiga.Deposito1 = riga.Deposito1;
                parametriRiga.Deposito2 = riga.Deposito2;
                parametriRiga.ContoContabile = riga.ContoContabile;
                parametriRiga.RigaChiusa = riga.RigaChiusa;
                parametriRiga.RigaChiusaManuale = riga.RigaChiusaManuale;
            }

            // This is the only line that differs from the overload above. It is set after the
            // optional copies, so preservaPrezziESconti has no effect on it.
            parametriRiga.NonGenerareRighePromozioni = nonGenerareRighePromozioni;
            parametriRiga.RestSource = documentoEntity.RestSource;
            return instance.GetEntityDataInfo<RigaDocumentoVenditaResult>("RigaDocumentoVenditaResult", parametriRiga);
        }

        /// <summary>
        /// Passes a caller-built parameter entity through unchanged. Nothing here sets
        /// TipoDocumentoPrepagati, RestSource or any other field, so the caller must fill in
        /// whatever the lookup needs.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The name of the static method unequivocally refer to the extension type it applies to.")]
        public static RigaDocumentoVenditaResult GetRigaDocumentoVenditaResult(this EDIAbstractFactoryBase instance, RigaDocumentoVenditeParamEntity parametriRigaDocumentoVenditaResult)
        {
            return instance.GetEntityDataInfo<RigaDocumentoVenditaResult>("RigaDocumentoVenditaResult", parametriRigaDocumentoVenditaResult);
        }

        /// <summary>
        /// Uses the same "RigaDocumentoVenditaResult" name as the single-result methods, but asks
        /// for an array of RigaDocumentoOperativoResult, materialised as a List. The parameter
        /// entity is passed as given.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoArray<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoVenditaResultArray(this EDIAbstractFactoryBase instance, RigaDocumentoVenditeParamEntity parametriRigaDocumentoVenditaResult)
        {
            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("RigaDocumentoVenditaResult", parametriRigaDocumentoVenditaResult).ToList();
        }

        /// <summary>
        /// Forwards to the seven-argument overload with TipoImportazione.AggiuntiveInUI as the
        /// import type. The four-argument overload further down chains into this one with
        /// ricalcoloDefaultDocumento false.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoArray<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoVenditaResultArray(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, int idRiga, string schemaImportazione, string file, bool ricalcoloDefaultDocumento)
        {
            return GetRigaDocumentoVenditaResultArray(instance, documentoEntity, idRiga, schemaImportazione, file, ricalcoloDefaultDocumento, TipoImportazione.AggiuntiveInUI);
        }

        /// <summary>
        /// Builds a fresh RigaDocumentoVenditeParamEntity from the document header for an import
        /// defined by file, schemaImportazione and tipoImportazione, then requests the resulting
        /// rows as a list. The warehouse causale block is filled only when CausaleMagazzinoEDI is
        /// present. All other header fields are copied in every case. Impostazioni, ProprietaEDI
        /// and ProprietaVenditaEDI are dereferenced without checks, so the document must have them
        /// loaded.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoArray<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoVenditaResultArray(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, int idRiga, string schemaImportazione, string file, bool ricalcoloDefaultDocumento, TipoImportazione tipoImportazione)
        {
            var paramEntity = new RigaDocumentoVenditeParamEntity();
            paramEntity.File = file;
            paramEntity.TipoImportazione = tipoImportazione;
            paramEntity.IdRiga = idRiga;
            paramEntity.TipoDocumento = documentoEntity.TipoDocumento;
            paramEntity.Causale1 = documentoEntity.CausaleMagazzino;
            // When CausaleMagazzinoEDI is null, Causale1 is still set above. Its flags, Deposito2
            // and every Causale2 field are then left at the new instance's defaults, and none of
            // the fallbacks below applies.
            if (documentoEntity.CausaleMagazzinoEDI != null)
            {
                paramEntity.Causale1_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.FlagQtaDisponibile;
                paramEntity.Causale1_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                paramEntity.Causale1_MovimentoAValore = documentoEntity.CausaleMagazzinoEDI.MovimentoAValore;
                // Deposito2 prefers the document's own value. A null, empty or whitespace-only
                // Deposito2 on the document, for example "  ", falls back to the Deposito2
                // configured on the first causale.
                if (!string.IsNullOrWhiteSpace(documentoEntity.Deposito2))
                {
                    paramEntity.Deposito2 = documentoEntity.Deposito2;
                }
                else
                {
                    paramEntity.Deposito2 = documentoEntity.CausaleMagazzinoEDI.Deposito2;
                }

                // The second causale comes from the document when CausaleMagazzino2 is non-blank,
                // with its flags read from CausaleMagazzino2EDI. Otherwise it comes from the first
                // causale's Causale2, with its flags read from that causale's CausaleMagazzino2
                // object.
                if (!string.IsNullOrWhiteSpace(documentoEntity.CausaleMagazzino2))
                {
                    paramEntity.Causale2 = documentoEntity.CausaleMagazzino2;
                    // If the document names a second causale but its EDI details are not loaded,
                    // the flags are forced to Segno.Nessuno and false instead of being read from a
                    // null object.
                    if (documentoEntity.CausaleMagazzino2EDI == null)
                    {
                        paramEntity.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                        paramEntity.Causale2_MovimentoDaDepositoADeposito = false;
                    }
                    else
                    {
                        paramEntity.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito;
                        paramEntity.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzino2EDI.FlagQtaDisponibile;
                    }
                }
                else
                {
                    paramEntity.Causale2 = documentoEntity.CausaleMagazzinoEDI.Causale2;
                    // The same null guard applies on the fallback path. A first causale without a
                    // linked CausaleMagazzino2 yields Segno.Nessuno and false, even though
                    // Causale2 itself was copied from it on the line above.
                    if (documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 == null)
                    {
                        paramEntity.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                        paramEntity.Causale2_MovimentoDaDepositoADeposito = false;
                    }
                    else
                    {
                        paramEntity.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                        paramEntity.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                    }
                }
            }

            // From here on, the values are copied for every document, whether or not a warehouse
            // causale was configured.
            paramEntity.Deposito1 = documentoEntity.Deposito;
            paramEntity.TipoAnagrafica = documentoEntity.TipologiaAnagrafica;
            paramEntity.IdAnagrafica = documentoEntity.IdAnagrafica;
            paramEntity.TipoFamiglia = documentoEntity.TipoFamiglia;
            paramEntity.DataRegistrazione = documentoEntity.DataRegistrazione;
            paramEntity.DataDocumento = documentoEntity.DataDocumento;
            paramEntity.DataCompetenza = documentoEntity.DataCompetenza;
            paramEntity.IdAnagrafica = documentoEntity.IdAnagrafica;
            paramEntity.Categoria = documentoEntity.Impostazioni.Categoria;
            paramEntity.Proprieta = documentoEntity.CodiceProprieta;
            paramEntity.Divisa = documentoEntity.Divisa;
            paramEntity.SchemaImportazione = schemaImportazione;
            paramEntity.EsplosioneAutomaticaRAEE = documentoEntity.ProprietaEDI.EsplosioneAutomaticaRAEE;
            paramEntity.NumeroSconti = documentoEntity.Impostazioni.NumeroSconti;
            paramEntity.ValoreUnitarioIvato = documentoEntity.ValoreUnitarioIvato;
            paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
            paramEntity.IdAgente = documentoEntity.Agente;
            paramEntity.TipoProvvigioneAgente1 = documentoEntity.ProprietaVenditaEDI.TipoProvvigioneAgente1;
            paramEntity.TipoProvvigioneAgente2 = documentoEntity.ProprietaVenditaEDI.TipoProvvigioneAgente2;
            paramEntity.IdAgente2 = documentoEntity.Agente2;
            paramEntity.IdCapoArea1 = documentoEntity.CapoArea1;
            paramEntity.IdCapoArea2 = documentoEntity.CapoArea2;
            paramEntity.GestioneAgentiinTesta = documentoEntity.GestioneAgentiinTesta;
            paramEntity.Commessa = documentoEntity.Commessa;
            paramEntity.Sottocommessa = documentoEntity.Sottocommessa;
            paramEntity.DettagliCdc = documentoEntity.DettagliCdc;
            paramEntity.CentroDiCosto = documentoEntity.CentroDiCosto;
            paramEntity.Sottocentro = documentoEntity.SottocentroDiCosto;
            paramEntity.CausaleAnalitica = documentoEntity.CodCausaleCommessa;
            // When DataListinoDaDataConsegna is set, the price-list date is the first non-null
            // date of three: confirmed delivery, then requested delivery, then document date. For
            // example, a null confirmed date and a requested date of the 10th give DataListino the
            // 10th. If both delivery dates are null, the document date is used.
            if (documentoEntity.ProprietaEDI.DataListinoDaDataConsegna)
            {
                var dataIndicativa = documentoEntity.DataPresConsConfermata;
                // DBHelper.IsNullDate decides what counts as an unset date, so a value it treats
                // as null moves the lookup on to the next candidate.
                if (DBHelper.IsNullDate(dataIndicativa))
                {
                    dataIndicativa = documentoEntity.DataPresConsRichiesta;
                }

                if (DBHelper.IsNullDate(dataIndicativa))
                {
                    dataIndicativa = documentoEntity.DataDocumento;
                }

                paramEntity.DataListino = dataIndicativa;
            }
            else
            {
                // Without the delivery-date option, only TipologiaDocumento.FatturaEmessa uses the
                // registration date for the price list. Every other document type uses
                // DataDocumento.
                paramEntity.DataListino = documentoEntity.TipoDocumento == TipologiaDocumento.FatturaEmessa ? documentoEntity.DataRegistrazione : documentoEntity.DataDocumento;
            }

            paramEntity.GestisciDescrizioniAggiuntive = documentoEntity.ProprietaEDI.GestisciDescrizioniAggiuntive;
            paramEntity.TipoGestioneDescrizioni = documentoEntity.ProprietaEDI.TipoGestioneDescrizioni;
            paramEntity.SoggettoDichiarazioneIntento = documentoEntity.SoggettoDichiarazioneIntento;
            paramEntity.IdDichiarazione = documentoEntity.IdDichiarazione;
            paramEntity.IdDichiarazione2 = documentoEntity.IdDichiarazione2;
            paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
            // The caller decides whether document defaults are recalculated. The four-argument
            // overload always passes false.
            paramEntity.RicalcoloDefaultDocumento = ricalcoloDefaultDocumento;
            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("RigaDocumentoVenditaResult", paramEntity).ToList();
        }

        /// <summary>
        /// Shortest entry point: it passes ricalcoloDefaultDocumento false. Through the overload at
        /// the top of this chain, the import type also ends up as TipoImportazione.AggiuntiveInUI.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoArray<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoOperativoResult> GetRigaDocumentoVenditaResultArray(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, int idRiga, string schemaImportazione, string file)
        {
            return GetRigaDocumentoVenditaResultArray(instance, documentoEntity, idRiga, schemaImportazione, file, false);
        }

        /// <summary>
        /// Chooses the request shape by file type. For Xls files, the path and a data-contract
        /// serialisation of the parameter entity travel as two string DataParameters named
        /// "FileXLS" and "ParamEntity". For any other type, the parameter entity is passed
        /// directly. Both branches use the "RigaDocumentoVenditaResult" name and return
        /// RigaDocumentoVenditaResult items as a List.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoList<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoVenditaResult> GetRigaDocumentoVenditaResultList(this EDIAbstractFactoryBase instance, RigaDocumentoVenditeParamEntity rigaDocumentoVenditeParamEntity, int idRiga, string schemaImportazione, string file, TipoEstensioneFileImportazione tipoFile)
        {
           if(tipoFile ==  TipoEstensioneFileImportazione.Xls)
            {
                // The entity is serialised here, so any change made to
                // rigaDocumentoVenditeParamEntity after this point is not seen by the lookup in
                // this branch.
                var parameters = new DataParameters
                {
                    new DataParameter("FileXLS", DataType.String, file),
                    new DataParameter("ParamEntity", DataType.String, SerializeHelper.DataContractSerialize(rigaDocumentoVenditeParamEntity, false)),
                };
                return instance.GetEntityDataInfoArray<RigaDocumentoVenditaResult>("RigaDocumentoVenditaResult", parameters).ToList();

            }
            return instance.GetEntityDataInfoArray<RigaDocumentoVenditaResult>("RigaDocumentoVenditaResult", rigaDocumentoVenditeParamEntity).ToList();
        }

        /// <summary>
        /// Collects the document rows that need RAEE contributions and asks "ContributiRAEEVendite"
        /// for the rows that result. The header values are copied first. Qualifying rows are then
        /// added both as numbered article parameters and as row parameters on the entity.
        /// Impostazioni, ProprietaEDI and ProprietaVenditaEDI must be non-null on the entity.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfoArray<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static List<RigaDocumentoOperativoResult> GetContributiRAEEVendite(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity entity)
        {
            var paramEntity = new GenerazioneRigheRaeeParamEntity();
            paramEntity.DataCompetenza = entity.DataCompetenza;
            paramEntity.DataDocumento = entity.DataDocumento;
            paramEntity.DataRegistrazione = entity.DataRegistrazione;
            paramEntity.Divisa = entity.Divisa;
            paramEntity.EsplosioneAutomaticaRAEE = entity.ProprietaEDI.EsplosioneAutomaticaRAEE;
            paramEntity.TipoFamiglia = entity.TipoFamiglia;
            paramEntity.IdAnagrafica = entity.IdAnagrafica;
            paramEntity.Proprieta = entity.CodiceProprieta;
            paramEntity.TipoAnagrafica = entity.TipologiaAnagrafica;
            paramEntity.TipoDocumento = entity.TipoDocumento;
            paramEntity.Agente = entity.Agente;
            paramEntity.TipoProvvigioneAgente1 = entity.ProprietaVenditaEDI.TipoProvvigioneAgente1;
            paramEntity.TipoProvvigioneAgente2 = entity.ProprietaVenditaEDI.TipoProvvigioneAgente2;
            paramEntity.NoScontoSuOmaggio = entity.Impostazioni.NoScontoSuOmaggio;
            paramEntity.CambioDocumentoEDI = entity.CambioDocumentoEDI;
            paramEntity.QuadraImpostaInValuta = entity.QuadraImpostaInValuta;
            paramEntity.NumeroSconti = entity.Impostazioni.NumeroSconti;
            DataParameters parameters = new DataParameters();
            // A row qualifies only if its TipoRiga is MerceEsterna or ProdottoFinito and it is
            // flagged SoggettoRAEE. Rows of any other type are ignored, even when flagged.
            var righi = entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>().Where(righeDocumento => (righeDocumento.TipoRiga == TipoRigaDocumento.MerceEsterna || righeDocumento.TipoRiga == TipoRigaDocumento.ProdottoFinito) && righeDocumento.SoggettoRAEE);
            // The counter numbers the article parameters. It grows only for qualifying rows, so
            // the names stay consecutive whatever the rows' positions in the document.
            var i = 0;
            foreach (var r in righi)
            {
                // Parameter names are "Articolo" plus the counter. Three qualifying rows produce
                // Articolo0, Articolo1 and Articolo2, and CodiciArticolo.Count becomes 3.
                parameters.Add(new DataParameter("Articolo" + i.ToString(), DataType.String, r.Articolo));
                // Each qualifying row is also registered with its article, quantity, type, row id,
                // price list and analytic movement flags. The five string slots in between are
                // passed as empty strings.
                paramEntity.AddParametroRiga(r.Articolo, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, r.Quantita, r.TipoRiga, r.IdRiga, r.IdListino, r.GeneraMovimentoAnaliticoCom, r.GeneraMovimentoAnaliticoCDC);
                i++;
            }

            paramEntity.CodiciArticolo = parameters;
            // With no qualifying rows, the method returns null rather than an empty list, and the
            // factory is not called. Callers must test for null before iterating.
            if (paramEntity.CodiciArticolo.Count == 0)
            {
                return null;
            }

            return instance.GetEntityDataInfoArray<RigaDocumentoOperativoResult>("ContributiRAEEVendite", paramEntity).ToList();
        }

        /// <summary>
        /// Builds the transport-sheet parameters and the ClienteParamEntity from the document, then
        /// picks the lookup name. Fornitore counterparties go to "FornitoreResult".
        /// DocTrasportoIntervento documents go to "ClienteInterventoResult" with property and
        /// exchange data. Everything else goes to "ClienteResult". CodaDocumento,
        /// ProprietaVenditaEDI, ProprietaEDI and Impostazioni must all be non-null.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity)
        {
            var schedaDiTrasportoParamEntity = new SchedaDiTrasportoParamEntity(
                documentoEntity.CodaDocumento.AbilitaSchedaDiTrasporto,
                documentoEntity.CodaDocumento.TipoCommittente,
                documentoEntity.CodaDocumento.TipoProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaCommittente,
                documentoEntity.ProprietaVenditaEDI.CopiaLuogoScarico,
                documentoEntity.ProprietaVenditaEDI.CopiaVettore1);
            var paramEntity = new ClienteParamEntity(
                documentoEntity.IdAnagrafica,
                documentoEntity.TipoDocumento,
                documentoEntity.Divisa,
                documentoEntity.SezionaleIva,
                documentoEntity.DataRegistrazione,
                documentoEntity.DataDocumento,
                documentoEntity.TipoFamiglia,
                documentoEntity.TipoRegistro,
                documentoEntity.ProprietaEDI.TipoValoreUnitario,
                documentoEntity.EntityState,
                documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Deposito,
                schedaDiTrasportoParamEntity);
            // This returns before any fido or intervention setting is applied, so a supplier
            // lookup never carries FidoAbilitato, Proprieta or CambioDocumentoEDI.
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", paramEntity);
            }

            // This overload copies the fido flag whatever its value and attaches no ParametriFido.
            // The overloads that take a FidoCliente set the flag only when it is true, and add
            // ParametriFido.
            paramEntity.FidoAbilitato = documentoEntity.Impostazioni.FidoAbilitato;

            if (documentoEntity.TipoDocumento == TipologiaDocumento.DocTrasportoIntervento)
            {
                paramEntity.Proprieta = documentoEntity.CodiceProprieta;
                paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
                return instance.GetEntityDataInfo<ControparteResult>("ClienteInterventoResult", paramEntity);
            }

            return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", paramEntity);
        }

        /// <summary>
        /// Because the attribute's error argument is true, any call to this overload fails to
        /// compile. Its body mirrors the warningOff plus FidoCliente overload below, minus the
        /// warningOff argument.
        /// </summary>
        [Obsolete("Il metodo non viene piu utilizzato, è rimasto solo per retrocompatibilità", true)]
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, FidoCliente fidoCliente)
        {
            var schedaDiTrasportoParamEntity = new SchedaDiTrasportoParamEntity(
                documentoEntity.CodaDocumento.AbilitaSchedaDiTrasporto,
                documentoEntity.CodaDocumento.TipoCommittente,
                documentoEntity.CodaDocumento.TipoProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaCommittente,
                documentoEntity.ProprietaVenditaEDI.CopiaLuogoScarico,
                documentoEntity.ProprietaVenditaEDI.CopiaVettore1);
            var paramEntity = new ClienteParamEntity(
                documentoEntity.IdAnagrafica,
                documentoEntity.TipoDocumento,
                documentoEntity.Divisa,
                documentoEntity.SezionaleIva,
                documentoEntity.DataRegistrazione,
                documentoEntity.DataDocumento,
                documentoEntity.TipoFamiglia,
                documentoEntity.TipoRegistro,
                documentoEntity.ProprietaEDI.TipoValoreUnitario,
                documentoEntity.EntityState,
                documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Deposito,
                schedaDiTrasportoParamEntity);
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", paramEntity);
            }

            // Fido data is attached only when the document's settings enable it. When it is
            // disabled, FidoAbilitato and ParametriFido keep the constructor's defaults.
            if (documentoEntity.Impostazioni.FidoAbilitato)
            {
                paramEntity.FidoAbilitato = documentoEntity.Impostazioni.FidoAbilitato;
                var param = new FidoClienteParamEntity(documentoEntity.TotaleDocumentoVBPrecedente, documentoEntity.TotaleDocumentoVBPrecedente, documentoEntity.Emesso, documentoEntity.GetIDRigheFido(fidoCliente));
                paramEntity.ParametriFido = param;
            }

            if (documentoEntity.TipoDocumento == TipologiaDocumento.DocTrasportoIntervento)
            {
                paramEntity.Proprieta = documentoEntity.CodiceProprieta;
                paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
                return instance.GetEntityDataInfo<ControparteResult>("ClienteInterventoResult", paramEntity);
            }

            return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", paramEntity);
        }

        /// <summary>
        /// Same routing as the two-argument overload, but warningOff goes to the thirteen-argument
        /// ClienteParamEntity constructor. No fido value is set at all here, so FidoAbilitato stays
        /// at the constructor default even for customers.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, bool warningOff)
        {
            var schedaDiTrasportoParamEntity = new SchedaDiTrasportoParamEntity(
                documentoEntity.CodaDocumento.AbilitaSchedaDiTrasporto,
                documentoEntity.CodaDocumento.TipoCommittente,
                documentoEntity.CodaDocumento.TipoProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaCommittente,
                documentoEntity.ProprietaVenditaEDI.CopiaLuogoScarico,
                documentoEntity.ProprietaVenditaEDI.CopiaVettore1);
            var paramEntity = new ClienteParamEntity(
                documentoEntity.IdAnagrafica,
                documentoEntity.TipoDocumento,
                documentoEntity.Divisa,
                documentoEntity.SezionaleIva,
                documentoEntity.DataRegistrazione,
                documentoEntity.DataDocumento,
                documentoEntity.TipoFamiglia,
                documentoEntity.TipoRegistro,
                documentoEntity.ProprietaEDI.TipoValoreUnitario,
                documentoEntity.EntityState,
                warningOff,
                documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Deposito,
                schedaDiTrasportoParamEntity);
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", paramEntity);
            }

            if (documentoEntity.TipoDocumento == TipologiaDocumento.DocTrasportoIntervento)
            {
                paramEntity.Proprieta = documentoEntity.CodiceProprieta;
                paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
                return instance.GetEntityDataInfo<ControparteResult>("ClienteInterventoResult", paramEntity);
            }

            return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", paramEntity);
        }

        /// <summary>
        /// Combines warningOff with fido handling. When Impostazioni.FidoAbilitato is true, the
        /// parameters carry TotaleDocumentoVBPrecedente, Emesso and the row ids that GetIDRigheFido
        /// derives from fidoCliente. The counterparty routing is the same as in the other
        /// overloads.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ControparteResult GetControparteResult(this EDIAbstractFactoryBase instance, DocumentoVenditaEntity documentoEntity, bool warningOff, FidoCliente fidoCliente)
        {
            var schedaDiTrasportoParamEntity = new SchedaDiTrasportoParamEntity(
                documentoEntity.CodaDocumento.AbilitaSchedaDiTrasporto,
                documentoEntity.CodaDocumento.TipoCommittente,
                documentoEntity.CodaDocumento.TipoProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaProprietarioMerce,
                documentoEntity.ProprietaVenditaEDI.CopiaCommittente,
                documentoEntity.ProprietaVenditaEDI.CopiaLuogoScarico,
                documentoEntity.ProprietaVenditaEDI.CopiaVettore1);
            var paramEntity = new ClienteParamEntity(
                documentoEntity.IdAnagrafica,
                documentoEntity.TipoDocumento,
                documentoEntity.Divisa,
                documentoEntity.SezionaleIva,
                documentoEntity.DataRegistrazione,
                documentoEntity.DataDocumento,
                documentoEntity.TipoFamiglia,
                documentoEntity.TipoRegistro,
                documentoEntity.ProprietaEDI.TipoValoreUnitario,
                documentoEntity.EntityState,
                warningOff,
                documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Deposito,
                schedaDiTrasportoParamEntity);
            if (documentoEntity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                return instance.GetEntityDataInfo<ControparteResult>("FornitoreResult", paramEntity);
            }

            // This check comes after the supplier return, so fido parameters are built only for
            // non-supplier counterparties.
            if (documentoEntity.Impostazioni.FidoAbilitato)
            {
                paramEntity.FidoAbilitato = documentoEntity.Impostazioni.FidoAbilitato;
                var param = new FidoClienteParamEntity(documentoEntity.TotaleDocumentoVBPrecedente, documentoEntity.TotaleDocumentoVBPrecedente, documentoEntity.Emesso, documentoEntity.GetIDRigheFido(fidoCliente));
                paramEntity.ParametriFido = param;
            }

            if (documentoEntity.TipoDocumento == TipologiaDocumento.DocTrasportoIntervento)
            {
                paramEntity.Proprieta = documentoEntity.CodiceProprieta;
                paramEntity.CambioDocumentoEDI = documentoEntity.CambioDocumentoEDI;
                return instance.GetEntityDataInfo<ControparteResult>("ClienteInterventoResult", paramEntity);
            }

            return instance.GetEntityDataInfo<ControparteResult>("ClienteResult", paramEntity);
        }

        /// <summary>
        /// Looks up the contribution record for one material code, sent as a single string
        /// parameter named "CodMateriale".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Materiale", Justification = "Materiale refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ContributoConai GetContributiConai(this EDIAbstractFactoryBase instance, string materiale)
        {
            return instance.GetEntityDataInfo<ContributoConai>("ContributiConai", new DataParameter("CodMateriale", DataType.String, materiale));
        }

        /// <summary>
        /// Resolves the ServizioPrepagato for a product in a given currency code, passed as the
        /// "Prodotto" and "Divisa" string parameters.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Prodotto", Justification = "Prodotto refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ServizioPrepagato GetServizioPrepagato(this EDIAbstractFactoryBase instance, string prodotto, string codiceDivisa)
        {
            var parameters = new DataParameters
            {
                new DataParameter("Prodotto", DataType.String, prodotto),
                new DataParameter("Divisa", DataType.String, codiceDivisa)
            };

            return instance.GetEntityDataInfo<ServizioPrepagato>("ServizioPrepagato", parameters);
        }

        /// <summary>
        /// Passes the caller's GeneraRigheDetrattoParamEntity unchanged to the
        /// "RigheDetrattoResult" lookup.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "RigaDocumentoVenditaEntity", Justification = "RigaDocumentoVenditaEntity refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static RigheDetrattoResult GetRigheDetratto(this EDIAbstractFactoryBase instance, GeneraRigheDetrattoParamEntity parametriRighe)
        {
            return instance.GetEntityDataInfo<RigheDetrattoResult>("RigheDetrattoResult", parametriRighe);
        }

        /// <summary>
        /// Builds the bill-of-materials explosion request for one row. The casts require entity to
        /// be a DocumentoVenditaEntity and riga to be a RigaDocumentoOperativo; any other runtime
        /// type throws InvalidCastException before the factory is called. A DocumentoVenditaEntity
        /// must also be usable as a DocumentoOperativoEntity for the commessa fallback.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Riga", Justification = "Riga refer to an actual entity, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static EsplosioneDistintaBaseEntityDataInfoVendita GetEsplosioneDistintaBase(this EDIAbstractFactoryBase instance, DocumentoEntityBase entity, RigaDocumentoBase riga, RigaDocumentoEsplosioneDistintaBaseParamEntity parametriEsplosioneDistintaBase, TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito, string codiceProprieta)
        {
            var paramEntity = new EsplosioneDistintaBaseParamEntity();
            // A new ParametriEsplosioneDistintaBase is created here rather than taken from the
            // argument. The only value read from parametriEsplosioneDistintaBase is
            // ParametriResultProdottoFinito, further down.
            paramEntity.ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase();
            paramEntity.TipoFamigliaDocumento = entity.TipoFamiglia;
            paramEntity.TipoDocumento = entity.TipoDocumento;
            paramEntity.TipoDocumentoPrepagati = ((DocumentoVenditaEntity)entity).TipoDocumentoPrepagati;
            paramEntity.ProdottoFinito = riga.Articolo;
            paramEntity.TipoDistintaBase = riga.TipoDistinta;
            paramEntity.Quantita = riga.Quantita;
            paramEntity.UnitaMisura = riga.UnitaMisura;
            // RigaNuova is derived from the article just copied: a null, empty or whitespace
            // article marks the row as new, and any code marks it as existing.
            paramEntity.RigaNuova = string.IsNullOrWhiteSpace(paramEntity.ProdottoFinito);
            paramEntity.TipoValorizzazione = TipoValorizzazioneProdottoFinito;
            paramEntity.IdRiga = riga.IdRiga;
            paramEntity.Proprieta = codiceProprieta;
            // The row's Commessa and Sottocommessa take priority. Each falls back to the
            // document's value separately when the row's own is blank, so a row with a commessa
            // but no sottocommessa mixes the two sources.
            paramEntity.Commessa = !string.IsNullOrWhiteSpace(((RigaDocumentoOperativo)riga).Commessa) ? ((RigaDocumentoOperativo)riga).Commessa : ((DocumentoOperativoEntity)entity).Commessa;
            paramEntity.SottoCommessa = !string.IsNullOrWhiteSpace(((RigaDocumentoOperativo)riga).Sottocommessa) ? ((RigaDocumentoOperativo)riga).Sottocommessa : ((DocumentoOperativoEntity)entity).Sottocommessa;
            paramEntity.IdRevisione = ((RigaDocumentoOperativo)riga).IdRevisioneSemilavorato;
            // Only ProdottoEVC bills send the document currency and the row's unit value as the
            // finished-product value. For other bill types, these two fields keep their defaults.
            if (riga.TipoDistinta == TipoDistintaBase.ProdottoEVC)
            {
                paramEntity.Divisa = ((DocumentoVenditaEntity)entity).Divisa;
                paramEntity.ValoreProdottoFinito = riga.ValoreUnitario;
            }

            paramEntity.ParametriResultProdottoFinito = parametriEsplosioneDistintaBase.ParametriResultProdottoFinito;
            return instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoVendita>("EsplosioneDistintaBase", paramEntity);
        }

        /// <summary>
        /// Copies the five arguments into a ConfiguratoreProdottoParamEntity unchanged, including
        /// the caller's list of configuration rows, and resolves "ConfiguratoreProdottoArticolo".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Operativi", Justification = "Operativi refer to the module namespace, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ConfiguratoreProdotto GetConfiguratoreProdottoArticolo(this EDIAbstractFactoryBase instance, int idConfigurazione, string articolo, string articoloBaseVariante, CardEntityState documentoEntityState, List<RigaConfigurazioneProdotto> righeConfigurazioniProdotto)
        {
            var paramEntity = new ConfiguratoreProdottoParamEntity();
            paramEntity.IdConfigurazione = idConfigurazione;
            paramEntity.Articolo = articolo;
            paramEntity.ArticoloBaseVariante = articoloBaseVariante;
            paramEntity.DocumentoEntityState = documentoEntityState;
            paramEntity.RigheConfigurazioniProdotto = righeConfigurazioniProdotto;
            return instance.GetEntityDataInfo<ConfiguratoreProdotto>("ConfiguratoreProdottoArticolo", paramEntity);
        }

        /// <summary>
        /// Loads a stored ConfigurazioneProdotto by id, sent as an Int parameter named
        /// "idConfigurazione".
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Operativi", Justification = "Operativi refer to the module namespace, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ConfigurazioneProdotto GetConfigurazioneProdottoArticolo(this EDIAbstractFactoryBase instance, int idConfigurazione)
        {
            return instance.GetEntityDataInfo<ConfigurazioneProdotto>("ConfigurazioneProdotto", new DataParameter("idConfigurazione", DataType.Int, idConfigurazione));
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1716:Identifiers should not match keywords", MessageId = "Istat", Justification = "Istat refer to the EDIEntities.Istat module namespace, which holds a different meaning than the parameter keyword.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static DatiIstat GetDatiIstat(this EDIAbstractFactoryBase instance, int anno)
        {
            var parameters = new DataParameters
            {
                new DataParameter("@Anno", DataType.Int, anno)
            };
            return instance.GetEntityDataInfo<DatiIstat>("DatiIstat", parameters);
        }

        /// <summary>
        /// Sends nine named parameters to "ValoreAcquistoEDI". The two enums, tipoRiga and
        /// tipoFamiglia, are converted to short and typed as DataType.Int. The conversion factor
        /// goes as Decimal and the document date as Date.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1720:Identifier contains type name", Justification = "The GetEntityDataInfo<T> method do not get types of entities, but defined names associated with EDIEntities.")]
        public static ValoreAcquistoEDI GetValoreAcquisto(this EDIAbstractFactoryBase instance, TipoRigaDocumento tipoRiga, string articolo, string deposito, string codCausale, string codUnMis, decimal fattoreConv, TipoFamigliaDocumento tipoFamiglia, string codProprieta, DateTime dataDocumento)
        {
            var parameters = new DataParameters
            {
                new DataParameter("@TipoRiga", DataType.Int, (short)tipoRiga),
                new DataParameter("@Articolo", DataType.String, articolo),
                new DataParameter("@Deposito", DataType.String, deposito),
                new DataParameter("@CodCausale", DataType.String, codCausale),
                new DataParameter("@CodUnMis", DataType.String, codUnMis),
                new DataParameter("@FattoreConv", DataType.Decimal, fattoreConv),
                new DataParameter("@TipoFamiglia", DataType.Int, (short)tipoFamiglia),
                new DataParameter("@CodProprieta", DataType.String, codProprieta),
                new DataParameter("@DataDocumento", DataType.Date, dataDocumento)
            };

            return instance.GetEntityDataInfo<ValoreAcquistoEDI>("ValoreAcquistoEDI", parameters);
        }
    }
}
