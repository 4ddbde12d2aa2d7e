/*
 * Static extension methods on EDIAbstractFactoryBase that copy fields from warehouse document
 * entities and rows into parameter objects. Each method then hands those parameters, with a string
 * key, either to GetEntityDataInfo for one result or to GetEntityDataInfoArray, whose output is
 * turned into a List. Data moves one way: document and row values go into a fresh parameter entity
 * or DataParameters set, and the factory result comes back untouched, except that the code lookups
 * return only its Matricola or Lotto field. No method keeps state between calls. Overloads sharing
 * a key, such as "RigaMovimentoMagazzino", "RigaScontrino", "PrezziScontiProdottoRigaDocumento" or
 * "CodiceMatricola", differ only in which parameter fields they fill. Many methods cast the
 * document argument to a concrete entity type, so callers must pass the matching type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using Pellarex.Enum;
using Pellarex.EstroAF.Factories;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [KnownType(typeof(RigaDocumento))]
    public static partial class AlbeTorCommon
    {
        #region Entity Data Info

        /// <summary>
        /// Builds the stock-movement row lookup for one document row in three steps. The document's
        /// own generator produces the starting parameters. A distintaPersonalizzata document then
        /// overrides the commessa fields. When preservaPrezziEScondi is true, the row's current
        /// values override the rest, so the lookup receives those values instead of the generated
        /// ones.
        /// </summary>
        public static RigaMovimentoResult GetRigaMovimentoResult(this EDIAbstractFactoryBase instance,
                                                                 RigaDocumentoBase riga,
                                                                 DocumentoCommonEntity documentoEntity,
                                                                 bool preservaPrezziEScondi)
        {
            // documentoEntity must really be a MovimentiMagazzinoEntity, whatever its declared
            // type; otherwise this cast throws InvalidCastException.
            var parametriRigaMovimentoResult = ((MovimentiMagazzinoEntity)documentoEntity).GeneraParametriRigaMovimentoResultList(riga);

            // Only for the distintaPersonalizzata document type are the analytic causale, commessa
            // and sottocommessa taken from the document header.
            if (documentoEntity.TipoDocumento == TipologiaDocumento.distintaPersonalizzata)
            {
                parametriRigaMovimentoResult.CausaleAnalitica = ((MovimentiMagazzinoEntity)documentoEntity).CausaleAnaliticaCommessa;
                parametriRigaMovimentoResult.Commessa = ((MovimentiMagazzinoEntity)documentoEntity).Commessa;
                parametriRigaMovimentoResult.Sottocommessa = ((MovimentiMagazzinoEntity)documentoEntity).SottoCommessa;
            }

            // Each assignment below replaces the generated value. With false, the generator's
            // descrizione, prices, discounts, causali and depositi reach the lookup unchanged.
            if (preservaPrezziEScondi)
            {
                parametriRigaMovimentoResult.Descrizione = riga.Descrizione;
                parametriRigaMovimentoResult.UnitaMisura = riga.UnitaMisura;
                parametriRigaMovimentoResult.Quantita = riga.Quantita;
                parametriRigaMovimentoResult.ValoreUnitario = riga.ValoreUnitario;
                parametriRigaMovimentoResult.Sconto1 = riga.Sconto1;
                parametriRigaMovimentoResult.Sconto2 = riga.Sconto2;
                parametriRigaMovimentoResult.Sconto3 = riga.Sconto3;
                parametriRigaMovimentoResult.Sconto4 = riga.Sconto4;
                parametriRigaMovimentoResult.ScontoAValore = riga.ScontoAValore;
                parametriRigaMovimentoResult.ImportoSconto = riga.ImportoSconto;
                parametriRigaMovimentoResult.Causale1 = riga.Causale1;
                parametriRigaMovimentoResult.Causale2 = riga.Causale2;
                parametriRigaMovimentoResult.Deposito1 = riga.Deposito1;
                parametriRigaMovimentoResult.Deposito2 = riga.Deposito2;
            }

            // Returns a single result for key "RigaMovimentoMagazzino", the same key used by the
            // parameter-only overload and by GetRigaMovimentoResultArray.
            return instance.GetEntityDataInfo<RigaMovimentoResult>("RigaMovimentoMagazzino", parametriRigaMovimentoResult);
        }

        /// <summary>
        /// Same flow as GetRigaMovimentoResult, but for key "RigaScontrino" with parameters
        /// generated by a ScontrinoEntity. For distintaPersonalizzata only the analytic causale is
        /// copied, not commessa or sottocommessa.
        /// </summary>
        public static RigaScontrinoResult GetRigaScontrinoResult(this EDIAbstractFactoryBase instance,
                                                                 RigaDocumentoBase riga,
                                                                 DocumentoCommonEntity documentoEntity,
                                                                 bool preservaPrezziEScondi)
        {
            RigaScontrinoParamEntity parametriRigaScontrinoResult = null;
            // The starting parameters come from the ScontrinoEntity generator; the cast throws if
            // documentoEntity is another type.
            parametriRigaScontrinoResult = ((ScontrinoEntity)documentoEntity).GeneraParametriRigaScontrinoResultList(riga);

            if (documentoEntity.TipoDocumento == TipologiaDocumento.distintaPersonalizzata)
                parametriRigaScontrinoResult.CausaleAnalitica = ((MovimentiMagazzinoEntity)documentoEntity).CausaleAnaliticaCommessa;

            if (preservaPrezziEScondi)
            {
                parametriRigaScontrinoResult.Descrizione = riga.Descrizione;
                parametriRigaScontrinoResult.UnitaMisura = riga.UnitaMisura;
                parametriRigaScontrinoResult.Quantita = riga.Quantita;
                parametriRigaScontrinoResult.ValoreUnitario = riga.ValoreUnitario;
                parametriRigaScontrinoResult.Sconto1 = riga.Sconto1;
                parametriRigaScontrinoResult.Sconto2 = riga.Sconto2;
                parametriRigaScontrinoResult.Sconto3 = riga.Sconto3;
                parametriRigaScontrinoResult.Sconto4 = riga.Sconto4;
                parametriRigaScontrinoResult.ScontoAValore = riga.ScontoAValore;
                parametriRigaScontrinoResult.ImportoSconto = riga.ImportoSconto;
                parametriRigaScontrinoResult.Causale1 = riga.Causale1;
                parametriRigaScontrinoResult.Causale2 = riga.Causale2;
                parametriRigaScontrinoResult.Deposito1 = riga.Deposito1;
                parametriRigaScontrinoResult.Deposito2 = riga.Deposito2;
            }

            return instance.GetEntityDataInfo<RigaScontrinoResult>("RigaScontrino", parametriRigaScontrinoResult);
        }

        /// <summary>
        /// Point-of-sale variant of GetRigaScontrinoResult. The row's quantity is always kept,
        /// while causali and depositi are not copied from the row even when preservaPrezziEScondi
        /// is true.
        /// </summary>
        public static RigaScontrinoResult GetRigaScontrinoPuntoVenditaResult(this EDIAbstractFactoryBase instance,
                                                                 RigaDocumentoBase riga,
                                                                 DocumentoCommonEntity documentoEntity,
                                                                 bool preservaPrezziEScondi)
        {
            RigaScontrinoParamEntity parametriRigaScontrinoResult = null;
            parametriRigaScontrinoResult = ((ScontrinoEntity)documentoEntity).GeneraParametriRigaScontrinoResultList(riga);

            if (documentoEntity.TipoDocumento == TipologiaDocumento.distintaPersonalizzata)
                parametriRigaScontrinoResult.CausaleAnalitica = ((MovimentiMagazzinoEntity)documentoEntity).CausaleAnaliticaCommessa;
            // Sits outside the preservaPrezziEScondi block, so the row's Quantita overrides the
            // generated one in both cases. For example, a row with Quantita 3 sends 3 even when
            // the flag is false.
            parametriRigaScontrinoResult.Quantita = riga.Quantita;
            if (preservaPrezziEScondi)
            {
                parametriRigaScontrinoResult.Descrizione = riga.Descrizione;
                parametriRigaScontrinoResult.UnitaMisura = riga.UnitaMisura;

                parametriRigaScontrinoResult.ValoreUnitario = riga.ValoreUnitario;
                parametriRigaScontrinoResult.Sconto1 = riga.Sconto1;
                parametriRigaScontrinoResult.Sconto2 = riga.Sconto2;
                parametriRigaScontrinoResult.Sconto3 = riga.Sconto3;
                parametriRigaScontrinoResult.Sconto4 = riga.Sconto4;
                parametriRigaScontrinoResult.ScontoAValore = riga.ScontoAValore;
                parametriRigaScontrinoResult.ImportoSconto = riga.ImportoSconto;
            }

            return instance.GetEntityDataInfo<RigaScontrinoResult>("RigaScontrino", parametriRigaScontrinoResult);
        }

        /// <summary>
        /// Runs the lookup with parameters already built by the caller, bypassing the generator and
        /// the overrides of the row-based overload.
        /// </summary>
        public static RigaMovimentoResult GetRigaMovimentoResult(this EDIAbstractFactoryBase instance, RigaMovimentoParamEntity parametriRigaMovimentoResult)
        {
            return instance.GetEntityDataInfo<RigaMovimentoResult>("RigaMovimentoMagazzino", parametriRigaMovimentoResult);
        }

        /// <summary>
        /// Same key as GetRigaMovimentoResult, but through GetEntityDataInfoArray, so every
        /// matching row comes back in a List.
        /// </summary>
        public static List<RigaMovimentoResult> GetRigaMovimentoResultArray(this EDIAbstractFactoryBase instance, RigaMovimentoParamEntity parametriRigaMovimentoResult)
        {
            return instance.GetEntityDataInfoArray<RigaMovimentoResult>("RigaMovimentoMagazzino", parametriRigaMovimentoResult).ToList();
        }

        /// <summary>
        /// List form of key "RigaScontrino", with parameters built by the caller.
        /// </summary>
        public static List<RigaScontrinoResult> GetRigaScontrinoResultArray(this EDIAbstractFactoryBase instance, RigaScontrinoParamEntity parametriRigaScontrinoResult)
        {
            return instance.GetEntityDataInfoArray<RigaScontrinoResult>("RigaScontrino", parametriRigaScontrinoResult).ToList();
        }

#endregion

        #region Edi Result

        /// <summary>
        /// Same as the overload below, with the import type fixed to TipoImportazione.ImportazioneDaFile.
        /// </summary>
        public static List<RigaMovimentoResult> GetRigaMovimentoResultArray(this EDIAbstractFactoryBase instance, MovimentiMagazzinoEntity documentoEntity, int idRiga, string schemaImportazione, string file)
        {
            return GetRigaMovimentoResultArray(instance, documentoEntity, idRiga, schemaImportazione, file, TipoImportazione.ImportazioneDaFile);
        }

        /// <summary>
        /// Builds parameters for reading movement rows from an import source described by file,
        /// schemaImportazione and tipoImportazione. Causali, depositi, counterparty, dates,
        /// anagrafica id and discount count come from the document header.
        /// </summary>
        public static List<RigaMovimentoResult> GetRigaMovimentoResultArray(this EDIAbstractFactoryBase instance, MovimentiMagazzinoEntity documentoEntity, int idRiga, string schemaImportazione, string file, TipoImportazione tipoImportazione)
        {
            // A new parameter entity is created for each call, so fields not assigned below keep
            // the entity's initial values.
            var parametriRigaMovimentoResult = new RigaMovimentoParamEntity();

            parametriRigaMovimentoResult.File = file;
            parametriRigaMovimentoResult.TipoImportazione = tipoImportazione;
            parametriRigaMovimentoResult.Causale1 = documentoEntity.CausaleMagazzino;
            parametriRigaMovimentoResult.IdRiga = idRiga;

            // The primary causale's flags come from CausaleMagazzinoEDI, which is read here
            // without a null check, so it must be loaded before the call.
            parametriRigaMovimentoResult.Causale1_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
            parametriRigaMovimentoResult.Causale1_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.FlagQtaDisponibile;
            parametriRigaMovimentoResult.Causale1_MovimentoAValore = documentoEntity.CausaleMagazzinoEDI.MovimentoAValore;
            // A blank Deposito2 on the document falls back to the causale's Deposito2. For
            // example, "  " on the document yields the causale's value, while "D02" is used as is.
            if (string.IsNullOrWhiteSpace(documentoEntity.Deposito2))
                parametriRigaMovimentoResult.Deposito2 = documentoEntity.CausaleMagazzinoEDI.Deposito2;
            else
                parametriRigaMovimentoResult.Deposito2 = documentoEntity.Deposito2;

            // A second reason set on the document takes priority over the one configured on the
            // primary reason. If its record is not loaded, the flags fall back to no
            // deposit-to-deposit transfer and Segno.Nessuno.
            if (!string.IsNullOrWhiteSpace(documentoEntity.CausaleMagazzino2))
            {
                parametriRigaMovimentoResult.Causale2 = documentoEntity.CausaleMagazzino2;
                if (documentoEntity.CausaleMagazzino2EDI == null)
                {
                    parametriRigaMovimentoResult.Causale2_MovimentoDaDepositoADeposito = false;
                    parametriRigaMovimentoResult.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                }
                else
                {
                    parametriRigaMovimentoResult.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzino2EDI.MovimentoDaDepositoADeposito;
                    parametriRigaMovimentoResult.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzino2EDI.FlagQtaDisponibile;
                }
            }
            else
            {
                // With no second causale on the document, the one configured on the primary
                // causale is used. Its flags come from the nested CausaleMagazzino2 record and
                // default the same way when that record is null.
                parametriRigaMovimentoResult.Causale2 = documentoEntity.CausaleMagazzinoEDI.Causale2;
                if (documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 == null)
                {
                    parametriRigaMovimentoResult.Causale2_MovimentoDaDepositoADeposito = false;
                    parametriRigaMovimentoResult.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                }
                else
                {
                    parametriRigaMovimentoResult.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                    parametriRigaMovimentoResult.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                }
            }

            // Deposito1 always comes from the document header, never from the causale
            // configuration.
            parametriRigaMovimentoResult.Deposito1 = documentoEntity.Deposito;
            parametriRigaMovimentoResult.TipoControparte = documentoEntity.TipologiaControparte;
            parametriRigaMovimentoResult.DataRegistrazione = documentoEntity.DataRegistrazione;
            parametriRigaMovimentoResult.DataDocumento = documentoEntity.DataDocumento;
            parametriRigaMovimentoResult.IdAnagrafica = documentoEntity.IdAnagrafica;
            // NumeroSconti is read through Impostazioni, which must therefore be non-null.
            parametriRigaMovimentoResult.NumeroSconti = documentoEntity.Impostazioni.NumeroSconti;
            parametriRigaMovimentoResult.SchemaImportazione = schemaImportazione;
            // ValoreUnitarioIvato is always false for movement imports, while the scontrino import
            // below takes it from the document.
            parametriRigaMovimentoResult.ValoreUnitarioIvato = false;

            // Uses the same key as the single-row lookups, but returns every row the import source
            // yields.
            return instance.GetEntityDataInfoArray<RigaMovimentoResult>("RigaMovimentoMagazzino", parametriRigaMovimentoResult).ToList();
        }

        /// <summary>
        /// Scontrino counterpart of the import overload. The second causale and Deposito2 come only
        /// from the primary causale's configuration, and the document's own Deposito2 and
        /// CausaleMagazzino2 are not read. TipoImportazione is not set, and results are read as
        /// RigaMovimentoResult from key "RigaScontrino".
        /// </summary>
        public static List<RigaMovimentoResult> GetRigaScontrinoResultArray(this EDIAbstractFactoryBase instance, DocumentoCommonEntity documentoEntity, int idRiga, string schemaImportazione, string file)
        {
            var parametriRigaScontrinoResult = new RigaScontrinoParamEntity();
            // The "as" cast yields null for any entity that is not a ScontrinoEntity, and the
            // lines from ValoreUnitarioIvato on dereference it, so callers must pass a
            // ScontrinoEntity.
            var documentoEntityScontrino = documentoEntity as ScontrinoEntity;

            //informazioni di base inserite nel documento
            parametriRigaScontrinoResult.File = file;
            parametriRigaScontrinoResult.Causale1 = documentoEntity.CausaleMagazzino;
            parametriRigaScontrinoResult.IdRiga = idRiga;

            parametriRigaScontrinoResult.Causale1_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
            parametriRigaScontrinoResult.Causale1_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.FlagQtaDisponibile;
            parametriRigaScontrinoResult.Causale1_MovimentoAValore = documentoEntity.CausaleMagazzinoEDI.MovimentoAValore;
            // When the nested CausaleMagazzino2 record is null, Causale2, Deposito2 and both
            // Causale2 flags keep whatever a new RigaScontrinoParamEntity holds.
            if (documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 != null)
            {
                parametriRigaScontrinoResult.Causale2 = documentoEntity.CausaleMagazzinoEDI.Causale2;
                parametriRigaScontrinoResult.Deposito2 = documentoEntity.CausaleMagazzinoEDI.Deposito2;
                parametriRigaScontrinoResult.Causale2_MovimentoDaDepositoADeposito = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 != null && documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                parametriRigaScontrinoResult.Causale2_FlagQtaDisponibile = documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2 != null ? documentoEntity.CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile : Segno.Nessuno;
            }
            // Deposito1 comes from the header, as in the movement import.
            parametriRigaScontrinoResult.Deposito1 = documentoEntity.Deposito;
            parametriRigaScontrinoResult.TipoControparte = documentoEntity.TipologiaControparte;
            parametriRigaScontrinoResult.DataRegistrazione = documentoEntity.DataRegistrazione;
            parametriRigaScontrinoResult.DataDocumento = documentoEntity.DataDocumento;
            parametriRigaScontrinoResult.IdAnagrafica = documentoEntity.IdAnagrafica;
            parametriRigaScontrinoResult.NumeroSconti = documentoEntity.Impostazioni.NumeroSconti;
            parametriRigaScontrinoResult.SchemaImportazione = schemaImportazione;
            parametriRigaScontrinoResult.ValoreUnitarioIvato = documentoEntityScontrino.ValoreUnitarioIvato;

            //informazioni relative al documento
            parametriRigaScontrinoResult.IvaDefault = documentoEntityScontrino.Impostazioni.CodIvaDefault;
            // The default VAT code, price list, document type and categoria all come from the
            // scontrino's Impostazioni or header.
            parametriRigaScontrinoResult.IdListino = documentoEntityScontrino.Impostazioni.ListinoDefault;
            parametriRigaScontrinoResult.TipoDocumento = documentoEntityScontrino.TipoDocumento;
            // This runs after TipoControparte was set from the document, so an IdAnagrafica of 0
            // forces Cliente whatever the document held; any other id keeps the document's value.
            if (documentoEntityScontrino.IdAnagrafica == 0) parametriRigaScontrinoResult.TipoControparte = TipoAnagraficaOperativa.Cliente;
            parametriRigaScontrinoResult.Categoria = documentoEntityScontrino.Impostazioni.Categoria;

            return instance.GetEntityDataInfoArray<RigaMovimentoResult>("RigaScontrino", parametriRigaScontrinoResult).ToList();
        }

        #endregion

        #region edi magazzino

        /// <summary>
        /// Looks up warehouse counterparty data by type and id. For Fornitore no lookup runs, and a
        /// newly constructed, empty ControparteMagazzinoResult is returned.
        /// </summary>
        public static ControparteMagazzinoResult GetControparteMagazzinoResult(this EDIAbstractFactoryBase instance,
                                                                               TipoAnagraficaOperativa tipoControparte,
                                                                               int idAnagrafica)
        {
            // Both the enum and the int id are passed with DataType.Decimal.
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("tipoControparte", DataType.Decimal, tipoControparte));
            parameters.Add(new DataParameter("idAnagrafica", DataType.Decimal, idAnagrafica));

            // The parameters are built in every case but used only for non-Fornitore types.
            if (tipoControparte != TipoAnagraficaOperativa.Fornitore)
                return instance.GetEntityDataInfo<ControparteMagazzinoResult>("ControparteMagazzinoResult", parameters);

            return new ControparteMagazzinoResult();
        }

        /// <summary>
        /// Reads causale settings for key "CausaleMagazzinoResult" at the given registration date;
        /// defaultTestaMovimento is passed as a Boolean and defaults to false.
        /// </summary>
        public static CausaleMagazzinoResult GetCausaleMagazzinoResult(this EDIAbstractFactoryBase instance,
                                                                       string causale,
                                                                       DateTime dataRegistrazione,
                                                                       bool defaultTestaMovimento = false)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("causaleMagazzino", DataType.String, causale));
            parameters.Add(new DataParameter("dataRegistrazione", DataType.Date, dataRegistrazione));
            parameters.Add(new DataParameter("defaultTestaMovimento", DataType.Boolean, defaultTestaMovimento));

            return instance.GetEntityDataInfo<CausaleMagazzinoResult>("CausaleMagazzinoResult", parameters);
        }

        /// <summary>
        /// Same key as the overload above, with an extra prodotto parameter; here
        /// defaultTestaMovimento has no default and must be given.
        /// </summary>
        public static CausaleMagazzinoResult GetCausaleMagazzinoResult(this EDIAbstractFactoryBase instance,
                                                                       string causale,
                                                                       string prodotto,
                                                                       DateTime dataRegistrazione,
                                                                       bool defaultTestaMovimento)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("causaleMagazzino", DataType.String, causale));
            parameters.Add(new DataParameter("prodotto", DataType.String, prodotto));
            parameters.Add(new DataParameter("dataRegistrazione", DataType.Date, dataRegistrazione));
            parameters.Add(new DataParameter("defaultTestaMovimento", DataType.Boolean, defaultTestaMovimento));

            return instance.GetEntityDataInfo<CausaleMagazzinoResult>("CausaleMagazzinoResult", parameters);
        }

        #endregion

        #region edi articoli disponibile

        /// <summary>
        /// Single-result availability detail for the article described by the row parameters.
        /// </summary>
        public static RigaDisponibileDettaglio GetDisponibileDettaglioArticolo(this EDIAbstractFactoryBase instance,
                                                                              RigaDettaglioParamEntity rigaDettaglioDocumento)
        {
            return instance.GetEntityDataInfo<RigaDisponibileDettaglio>("RigaDisponibileDettaglio", rigaDettaglioDocumento);
        }

        /// <summary>
        /// Same key and parameters as GetDisponibileDettaglioArticolo, returning every matching
        /// detail row as a List.
        /// </summary>
        public static List<RigaDisponibileDettaglio> GetDisponibileDettagliArticolo(this EDIAbstractFactoryBase instance,
                                                                              RigaDettaglioParamEntity rigaDettaglioDocumento)
        {
            return instance.GetEntityDataInfoArray<RigaDisponibileDettaglio>("RigaDisponibileDettaglio", rigaDettaglioDocumento).ToList();
        }

        /// <summary>
        /// Combines one articolo with the inventory entity's deposito, calculation date, valuation
        /// type and RigheArticoli, and returns one RigaInventarioResult.
        /// </summary>
        public static RigaInventarioResult GetRigheInventario(this EDIAbstractFactoryBase instance, string articolo, InventarioMagazzinoEntity entity)
        {
            // entity is read without a null check, so it must not be null.
            var param = new RigaInventarioParamEntity();

            param.Articolo = articolo;
            param.Deposito = entity.Deposito;
            param.DataCalcolo = entity.DataCalcolo;
            param.TipoValorizzazione = entity.TipoValorizzazione;
            param.RigheArticoli = entity.RigheArticoli;

            return instance.GetEntityDataInfo<RigaInventarioResult>("RigaInventarioResult", param);
        }

        /// <summary>
        /// Reads a code for key "CodiceMatricola" and returns its Matricola, with aggiorna passed
        /// as a Boolean. The four overloads differ only in whether articolo and annoMatricola are
        /// added; a parameter not added is simply absent from the set.
        /// </summary>
        public static String GetCodiceMatricola(this EDIAbstractFactoryBase instance, bool aggiorna, string articolo, int annoMatricola)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("aggiorna", DataType.Boolean, aggiorna));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("annoMatricola", DataType.Decimal, annoMatricola));
            var matricola = instance.GetEntityDataInfo<AnagraficaMatricola>("CodiceMatricola", parameters);
            // The result is dereferenced without a check, so a null from the lookup throws
            // NullReferenceException here.
            return matricola.Matricola;
        }

        /// <summary>
        /// Overload that sends articolo but no annoMatricola.
        /// </summary>
        public static String GetCodiceMatricola(this EDIAbstractFactoryBase instance, bool aggiorna, string articolo)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("aggiorna", DataType.Boolean, aggiorna));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            var matricola = instance.GetEntityDataInfo<AnagraficaMatricola>("CodiceMatricola", parameters);
            return matricola.Matricola;
        }

        /// <summary>
        /// Overload that sends annoMatricola, as a Decimal, but no articolo.
        /// </summary>
        public static String GetCodiceMatricola(this EDIAbstractFactoryBase instance, bool aggiorna, int annoMatricola)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("aggiorna", DataType.Boolean, aggiorna));
            parameters.Add(new DataParameter("annoMatricola", DataType.Decimal, annoMatricola));
            var matricola = instance.GetEntityDataInfo<AnagraficaMatricola>("CodiceMatricola", parameters);
            return matricola.Matricola;
        }

        /// <summary>
        /// Overload that sends only aggiorna.
        /// </summary>
        public static String GetCodiceMatricola(this EDIAbstractFactoryBase instance, bool aggiorna)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("aggiorna", DataType.Boolean, aggiorna));
            var matricola = instance.GetEntityDataInfo<AnagraficaMatricola>("CodiceMatricola", parameters);
            return matricola.Matricola;
        }

        /// <summary>
        /// Same pattern as GetCodiceMatricola, for key "CodiceLotto" with articolo and dataCarico.
        /// It returns the Lotto field and throws if the lookup returns null.
        /// </summary>
        public static String GetCodiceLotto(this EDIAbstractFactoryBase instance, bool aggiorna, string articolo, DateTime dataCarico)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("aggiorna", DataType.Boolean, aggiorna));
            parameters.Add(new DataParameter("articolo", DataType.String, articolo));
            parameters.Add(new DataParameter("dataCarico", DataType.Date, dataCarico));
            var lotto = instance.GetEntityDataInfo<AnagraficaLotto>("CodiceLotto", parameters);
            return lotto.Lotto;
        }

        /// <summary>
        /// Reads the saved state of an inventory document by id and number from key
        /// "SaveStateInventarioMagazzino".
        /// </summary>
        public static SaveStateInvEntity GetSaveStateInv(this EDIAbstractFactoryBase instance,
                                                                       int idDocumento, string numeroDocumento)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("idDocumento", DataType.Decimal, idDocumento));
            parameters.Add(new DataParameter("numeroDocumento", DataType.String, numeroDocumento));

            return instance.GetEntityDataInfo<SaveStateInvEntity>("SaveStateInventarioMagazzino", parameters);
        }

        #endregion edi articoli disponibile

        #region utility per razionalizzare le chiamate

        /// <summary>
        /// Builds the price and discount lookup for a MovimentiMagazzinoEntity row. The header
        /// supplies exchange rate, categoria, causale, counterparty and family; the row supplies
        /// product, price list, list type, quantity, unit and conversion factor. Aliquota is zero
        /// and ValoreUnitarioIvato is false.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumento(this EDIAbstractFactoryBase instance,
                                                               MovimentiMagazzinoEntity entity,
                                                               RigaDocumento riga)
        {
            // Proprieta is always empty and Dettaglio always false in each of the four price
            // builders.
            var param = new PrezziScontiProdottoRigaDocumentoParamEntity();

            param.Aliquota = decimal.Zero;
            param.CambioDocumento = entity.CambioDocumentoEDI;
            param.Categoria = entity.Categoria;
            param.CausaleMagazzino = entity.CausaleMagazzino;
            // DataListino is DataDocumento unless that equals DBHelper.NullDateValue, in which
            // case DataRegistrazione is used. Each of the four price builders applies this rule.
            param.DataListino = entity.DataDocumento != DBHelper.NullDateValue ? entity.DataDocumento : entity.DataRegistrazione;
            // With NoFiltroDepositoInCostoMedioUltimo set, an empty deposito is sent instead of
            // the row's Deposito1.
            if (entity.NoFiltroDepositoInCostoMedioUltimo)
                param.Deposito = string.Empty;
            else
                param.Deposito = riga.Deposito1;
            param.Dettaglio = false;
            // The currency is the base currency read from UserContext.Current, not a document
            // field.
            param.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            // A document whose TipologiaAnagrafica is Nessuno sends id 0 whatever IdAnagrafica
            // holds. For example, id 57 with Nessuno becomes 0.
            param.IdAnagrafica = entity.TipologiaAnagrafica == TipoAnagrafica.Nessuno ? 0 : entity.IdAnagrafica;
            param.IdListino = riga.IdListino;
            param.Prodotto = riga.Articolo;
            param.Proprieta = string.Empty;
            param.Quantita = riga.Quantita;
            param.TipoAnagrafica = entity.TipologiaAnagrafica;
            param.TipoFamiglia = entity.TipoFamiglia;
            param.FattoreConversione = riga.FattoreConversione;
            param.TipoListino = riga.TipoListino;
            param.UnitaMisura = riga.UnitaMisura;
            param.ValoreUnitarioIvato = false;
            param.NumeroSconti = entity.Impostazioni.NumeroSconti;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", param);
        }

        /// <summary>
        /// Overload for import rows. Header fields come from a RigaMovimentoParamEntity, the
        /// exchange rate from cambioMovimento, IdListino from the parameters instead of the row,
        /// and TipoFamiglia is always Scontrini. No TipoListino is set.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumento(this EDIAbstractFactoryBase instance,
                                                               RigaMovimentoParamEntity entity,
                                                               RigaMovimentoResult riga, Cambio cambioMovimento)
        {
            var param = new PrezziScontiProdottoRigaDocumentoParamEntity();

            param.Aliquota = decimal.Zero;
            param.CambioDocumento = cambioMovimento;
            param.Categoria = entity.Categoria;
            param.CausaleMagazzino = entity.Causale1;
            param.DataListino = entity.DataDocumento != DBHelper.NullDateValue ? entity.DataDocumento : entity.DataRegistrazione;
            param.Deposito = riga.Deposito1;
            param.Dettaglio = false;
            param.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            param.IdAnagrafica = entity.IdAnagrafica;
            param.IdListino = entity.IdListino;
            param.Prodotto = riga.Articolo;
            param.Proprieta = string.Empty;
            param.Quantita = riga.Quantita;
            // A C# enum-to-enum cast keeps the numeric value, so TipoControparte maps to the
            // TipoAnagrafica member with the same number.
            param.TipoAnagrafica = (TipoAnagrafica)entity.TipoControparte;
            param.TipoFamiglia = TipoFamigliaDocumento.Scontrini;
            param.FattoreConversione = riga.FattoreConversione;
            param.UnitaMisura = riga.UnitaMisura;
            param.ValoreUnitarioIvato = false;
            param.NumeroSconti = entity.NumeroSconti;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", param);
        }

        /// <summary>
        /// Scontrino row price lookup. Unlike the movement builder, it takes Aliquota from the
        /// document's VAT summary, sets TipoDocumento, makes ValoreUnitarioIvato follow the
        /// document, and leaves Categoria unset.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumentoScontrino(this EDIAbstractFactoryBase instance,
                                                               ScontrinoEntity entity,
                                                               RigaDocumentoScontrino riga)
        {
            var param = new PrezziScontiProdottoRigaDocumentoParamEntity();

            // The rate is read from CastellettoIvaEDI for the row's Iva code, so that summary must
            // be loaded on the entity.
            param.Aliquota = entity.CastellettoIvaEDI.LeggiAliquota(riga.Iva);
            param.CambioDocumento = entity.CambioDocumentoEDI;
            param.CausaleMagazzino = entity.CausaleMagazzino;
            param.DataListino = entity.DataDocumento != DBHelper.NullDateValue ? entity.DataDocumento : entity.DataRegistrazione;
            param.Deposito = riga.Deposito1;
            param.Dettaglio = false;
            param.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            // Same rule as the movement builder: TipologiaAnagrafica Nessuno sends id 0.
            param.IdAnagrafica = entity.TipologiaAnagrafica == TipoAnagrafica.Nessuno ? 0 : entity.IdAnagrafica;
            param.IdListino = riga.IdListino;
            param.Prodotto = riga.Articolo;
            param.Proprieta = string.Empty;
            param.Quantita = riga.Quantita;
            param.TipoAnagrafica = entity.TipologiaAnagrafica;
            param.TipoFamiglia = entity.TipoFamiglia;
            param.TipoDocumento = entity.TipoDocumento;
            param.TipoListino = riga.TipoListino;
            param.UnitaMisura = riga.UnitaMisura;
            param.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            param.NumeroSconti = entity.Impostazioni.NumeroSconti;
            param.FattoreConversione = riga.FattoreConversione;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", param);
        }

        /// <summary>
        /// Import-row scontrino variant. The caller supplies aliquota and the exchange rate,
        /// TipoFamiglia and TipoDocumento are both always Scontrini, and ValoreUnitarioIvato comes
        /// from the parameters.
        /// </summary>
        public static PrezziScontiProdottoRigaDocumento GetPrezziScontiProdottoRigaDocumentoScontrino(this EDIAbstractFactoryBase instance,
                                                             RigaMovimentoParamEntity entity,
                                                             RigaMovimentoResult riga, Cambio cambioMovimento, decimal aliquota)
        {
            var param = new PrezziScontiProdottoRigaDocumentoParamEntity();

            param.Aliquota = aliquota;
            param.CambioDocumento = cambioMovimento;
            param.Categoria = entity.Categoria;
            param.CausaleMagazzino = entity.Causale1;
            param.DataListino = entity.DataDocumento != DBHelper.NullDateValue ? entity.DataDocumento : entity.DataRegistrazione;
            param.Deposito = riga.Deposito1;
            param.Dettaglio = false;
            param.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            param.IdAnagrafica = entity.IdAnagrafica;
            param.IdListino = entity.IdListino;
            param.Prodotto = riga.Articolo;
            param.Proprieta = string.Empty;
            param.Quantita = riga.Quantita;
            param.TipoAnagrafica = (TipoAnagrafica)entity.TipoControparte;
            param.TipoFamiglia = TipoFamigliaDocumento.Scontrini;
            param.FattoreConversione = riga.FattoreConversione;
            // This overload is the only price builder that sets TipoDocumento to a constant
            // instead of reading it from the entity.
            param.TipoDocumento = TipologiaDocumento.Scontrini;
            param.UnitaMisura = riga.UnitaMisura;
            param.ValoreUnitarioIvato = entity.ValoreUnitarioIvato;
            param.NumeroSconti = entity.NumeroSconti;

            return instance.GetEntityDataInfo<PrezziScontiProdottoRigaDocumento>("PrezziScontiProdottoRigaDocumento", param);
        }

        #endregion

        /// <summary>
        /// Starts a run of single-code lookups. Each wraps one string code in a DataParameter under
        /// its own name and key, and returns the factory's entity unchanged.
        /// </summary>
        public static UnitaMisura GetUnitaMisura(this EDIAbstractFactoryBase instance, String codiceUnitaMisura)
        {
            return instance.GetEntityDataInfo<UnitaMisura>("UnitaMisura", new DataParameter("CodUnMis", DataType.String, codiceUnitaMisura));
        }

        public static CategoriaMerceologica GetCategoriaMerceologica(this EDIAbstractFactoryBase instance, String categoriaMerceologica)
        {
            return instance.GetEntityDataInfo<CategoriaMerceologica>("CategoriaMerceologica", new DataParameter("CodCatMerc", DataType.String, categoriaMerceologica));
        }

        /// <summary>
        /// Builds bill-of-materials explosion parameters for one row, requesting
        /// TipoDistintaBase.Richiesta with the given valuation type. From
        /// parametriEsplosioneDistintaBase only ParametriResultProdottoFinito is read, and a new
        /// ParametriEsplosioneDistintaBase is created on every call.
        /// </summary>
        public static EsplosioneDistintaBaseEntityDataInfoMagazzino GetEsplosioneDistintaBase(this EDIAbstractFactoryBase instance,
                          MovimentiMagazzinoEntity entity, RigaDocumentoBase riga,
                          RigaDocumentoEsplosioneDistintaBaseParamEntity parametriEsplosioneDistintaBase,
                          TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazioneProdottoFinito)
        {
            // riga is cast to RigaDocumento for commessa and sottocommessa, so it must be that
            // type. A blank value on the row falls back to the document's; for example, row
            // commessa "" with document "C1" sends "C1". RigaNuova is true when the row has no
            // articolo, and Proprieta receives the document's CausaleMagazzino.
            var parametri = new Pellarex.DistintaBase.EsplosioneDistintaBaseParamEntity
            {
                ParametriEsplosioneDistintaBase = new ParametriEsplosioneDistintaBase(),
                TipoFamigliaDocumento = entity.TipoFamiglia,
                TipoDocumento = entity.TipoDocumento,
                ProdottoFinito = riga.Articolo,
                TipoDistintaBase = TipoDistintaBase.Richiesta,
                Quantita = riga.Quantita,
                UnitaMisura = riga.UnitaMisura,
                RigaNuova = string.IsNullOrWhiteSpace(riga.Articolo),
                TipoValorizzazione = TipoValorizzazioneProdottoFinito,
                IdRiga = riga.IdRiga,
                Proprieta = entity.CausaleMagazzino,
                Commessa = !String.IsNullOrWhiteSpace(((RigaDocumento)riga).Commessa) ? ((RigaDocumento)riga).Commessa : entity.Commessa,
                SottoCommessa = !String.IsNullOrWhiteSpace(((RigaDocumento)riga).SottoCommessa) ? ((RigaDocumento)riga).SottoCommessa : entity.SottoCommessa,
                ParametriResultProdottoFinito = parametriEsplosioneDistintaBase.ParametriResultProdottoFinito,

            };

            // The explosion result comes back as a single entity from key
            // "EsplosioneDistintaBase".
            return instance.GetEntityDataInfo<EsplosioneDistintaBaseEntityDataInfoMagazzino>("EsplosioneDistintaBase", parametri);
        }

        public static TipoEtichettaBarCode GetTipoEtichetteBarCode(this EDIAbstractFactoryBase instance, String codiceTipoEtichetta)
        {
            return instance.GetEntityDataInfo<TipoEtichettaBarCode>("TipoEtichettaBarCode", new DataParameter("CodTipoEtichetta", DataType.String, codiceTipoEtichetta));
        }

        public static TipologiaProdotto GetTipologieProdotto(this EDIAbstractFactoryBase instance, String tipologia)
        {
            return instance.GetEntityDataInfo<TipologiaProdotto>("TipologiaProdotto", new DataParameter("CodTipologiaProdotto", DataType.String, tipologia));
        }

        public static Famiglia GetFamiglieProdotto(this EDIAbstractFactoryBase instance, String famiglia)
        {
            return instance.GetEntityDataInfo<Famiglia>("Famiglia", new DataParameter("CodFamiglia", DataType.String, famiglia));
        }

        public static ClasseArticolo GetClasseArticolo(this EDIAbstractFactoryBase instance, String classe)
        {
            return instance.GetEntityDataInfo<ClasseArticolo>("ClasseArticolo", new DataParameter("CodClasse", DataType.String, classe));
        }

        public static NaturaArticolo GetNaturaArticolo(this EDIAbstractFactoryBase instance, String natura)
        {
            return instance.GetEntityDataInfo<NaturaArticolo>("NaturaArticolo", new DataParameter("CodNatura", DataType.String, natura));
        }

        public static MarcaArticolo GetMArcaArticolo(this EDIAbstractFactoryBase instance, String marca)
        {
            return instance.GetEntityDataInfo<MarcaArticolo>("MarcaArticolo", new DataParameter("CodMarca", DataType.String, marca));
        }

        public static ModelloArticolo GetModelloArticolo(this EDIAbstractFactoryBase instance, String modello)
        {
            return instance.GetEntityDataInfo<ModelloArticolo>("ModelloArticolo", new DataParameter("CodModello", DataType.String, modello));
        }

        public static RepartoArticolo GetRepartoArticolo(this EDIAbstractFactoryBase instance, String reparto)
        {
            return instance.GetEntityDataInfo<RepartoArticolo>("RepartoArticolo", new DataParameter("CodReparto", DataType.String, reparto));
        }

        /// <summary>
        /// Unlike its neighbours, this lookup's parameter is an article code, sent as "Articolo",
        /// not a code of the packaging type itself.
        /// </summary>
        public static TipologiaConfezioneArticolo GetTipologiaConfezioneArticolo(this EDIAbstractFactoryBase instance, String articolo)
        {
            return instance.GetEntityDataInfo<TipologiaConfezioneArticolo>("TipologiaConfezioneArticolo", new DataParameter("Articolo", DataType.String, articolo));
        }

        /// <summary>
        /// Resolves a barcode string to its article result through key "BarCodeArticoloResult".
        /// </summary>
        public static BarCodeArticoloResult GetBarCodeArticoloResult(this EDIAbstractFactoryBase instance, String barCode)
        {
            return instance.GetEntityDataInfo<BarCodeArticoloResult>("BarCodeArticoloResult", new DataParameter("BarCode", DataType.String, barCode));
        }
    };
}
