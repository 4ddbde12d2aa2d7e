/*
 * Builds warehouse movement rows of type RigaMovimentoResult, either one row from a parameter
 * entity or many rows from an imported file. CreateEDI resolves the product, then
 * FillRigaMovimentoResult fills mEntityInstance with causals, deposits, lot and serial settings,
 * unit, conversion factor, prices and promotions. CreateEDIArray reads the file through
 * ImportaFileDataLayer and either keeps or merges its lines. It writes each resulting line, with
 * freshly built detail lines, into the shared parameter entity and calls CreateEDI once per line.
 * The fields hold per-call state that each CreateEDI overwrites, plus settings and data layers
 * loaded on first use and kept for the provider's lifetime.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Pellarex.Magazzino;
using Pellarex.EstroAF;
using System.Data;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;
using System.Collections;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Provider for RigaMovimentoResult entities. The base class calls the overrides below to learn
    /// the entity and parameter types and to build one entity or an array of them. Members are
    /// protected or virtual, so a derived provider can replace the entity factory, the fill step or
    /// the price step.
    /// </summary>
    public class RigaMovimentoResultDataInfoProvider : EntityDataInfoProviderBase
    {
        /// <summary>
        /// Row being filled. CreateEDI replaces it on every call, so during an import it refers to
        /// the current output line. FillRigaMovimentoResult, ImpostaPrezzi and GeneraRigaPromozione
        /// all write into it. After CreateEDIArrayPrivate returns, it holds the last line built by
        /// CreateEDI, not the error row.
        /// </summary>
        protected RigaMovimentoResult mEntityInstance;
        /// <summary>
        /// Parameter entity read by the fill step. In the import path it is one object rewritten
        /// for every output line. A value not overwritten for a line, such as a first causal left
        /// blank in the file, keeps whatever the previous line or the caller put there.
        /// </summary>
        protected RigaMovimentoParamEntity mParametriRigaMovimento;
        /// <summary>
        /// Company warehouse settings, loaded the first time FillRigaMovimentoResult runs and then
        /// kept. GeneraRigaPromozione reads this field without loading it, and the fill step calls
        /// that method only after loading it.
        /// </summary>
        protected ParametriAziendaMagazzino mParametriAziendaMagazzino;
        /// <summary>
        /// Data layer used for unit-of-measure conversion in the fill step, created on first need
        /// and reused for every later line.
        /// </summary>
        protected ArticoloMagazzinoDataLayer mArticoloMagazzinoDAL;
        /// <summary>
        /// Counterparty registry entry, loaded from TipoControparte and IdAnagrafica on the first
        /// ImpostaPrezzi call and then kept. Later rows whose parameter carries another
        /// IdAnagrafica still see the first entry.
        /// </summary>
        protected AnagraficaOperativa mAnagrafica;
        /// <summary>
        /// Product registry entry for the current line, resolved in CreateEDI at the movement date.
        /// Its validity, product code and NoMagazzino flag decide whether the line becomes valid at
        /// all.
        /// </summary>
        protected ProdottiArticoli mProdottoArticolo;
        /// <summary>
        /// Company switch, read again on every fill. When true, a zero quantity on a non-fiscal
        /// line stays zero instead of becoming one.
        /// </summary>
        private bool mNuovaRigaAZero;

        #region Protected Methods

        /// <summary>
        /// The entity type does not depend on EDIName: every name maps to RigaMovimentoResult,
        /// matching what CreateEntityInstance builds.
        /// </summary>
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(RigaMovimentoResult);
        }

        /// <summary>
        /// Likewise every name maps to RigaMovimentoParamEntity, the type that CreateEDI and
        /// CreateEDIArray cast EDIParam to.
        /// </summary>
        protected override Type GetGenericParameterType(string ediName)
        {
            return typeof(RigaMovimentoParamEntity);
        }

        /// <summary>
        /// Builds one row, and the steps must stay in this order: FillRigaMovimentoResult writes
        /// into mEntityInstance and reads mParametriRigaMovimento and mProdottoArticolo, so all
        /// three are set first. The cast is a direct one, so an EDIParam of another type throws
        /// InvalidCastException here. The import loop calls this method once per output line after
        /// rewriting the parameter, so each call starts from a fresh instance.
        /// </summary>
        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            mEntityInstance = CreateEntityInstance();
            mParametriRigaMovimento = (RigaMovimentoParamEntity)EDIParam;
            // The product lookup is dated. DataDocumento is used when it is later than
            // DateTime.MinValue; otherwise DataRegistrazione is used, so a movement without a
            // document date resolves the product as of its registration date.
            mProdottoArticolo = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, mParametriRigaMovimento.Articolo, mParametriRigaMovimento.DataDocumento > DateTime.MinValue ? mParametriRigaMovimento.DataDocumento : mParametriRigaMovimento.DataRegistrazione);
            FillRigaMovimentoResult();
            return mEntityInstance;
        }

        /// <summary>
        /// Entry point for file import. The document type is fixed to MovimentoDiMagazzino here, so
        /// the reader uses RigaArticoloImportatoMagazzino. The RigaArticoloImportatoScontrino
        /// branches below run only when CreateEDIArrayPrivate is called with MovimentoFiscale.
        /// </summary>
        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            // With as, an EDIParam of another type yields null instead of throwing, and the first
            // property write in CreateEDIArrayPrivate then throws NullReferenceException. The
            // field is set as well as passed, because CreateEDI later reads the field while the
            // import method writes through its argument.
            mParametriRigaMovimento = EDIParam as RigaMovimentoParamEntity;
            return CreateEDIArrayPrivate(entityName, mParametriRigaMovimento, TipologiaDocumento.MovimentoDiMagazzino);
        }

        /// <summary>
        /// Reads the file, turns its lines into output rows and returns them, followed by at most
        /// one error row. The argument named mParametriRigaMovimento hides the field of the same
        /// name. Every write in this method goes to the argument while CreateEDI reads the field,
        /// so the values reach each row only when both are the same object, as CreateEDIArray
        /// arranges. Per line the order is fixed: parameter values, analytic values, details, then
        /// CreateEDI.
        /// </summary>
        protected EntityDataInfoBase[] CreateEDIArrayPrivate(string entityName, RigaMovimentoParamEntity mParametriRigaMovimento, TipologiaDocumento tipologiaDocumento)
        {
            // Availability calculation is switched off on the parameter before any line is built
            // and is not restored afterwards, so the parameter leaves this method with
            // CalcolaDisponibile false.
            mParametriRigaMovimento.CalcolaDisponibile = false;
            // Maps the counterparty for the reader: Cliente and Fornitore map to their
            // TipoAnagrafica values, and any other TipoControparte stays Nessuno.
            TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Nessuno;
            if (mParametriRigaMovimento.TipoControparte == TipoAnagraficaOperativa.Cliente)
                tipoAnagrafica = TipoAnagrafica.Cliente;
            if (mParametriRigaMovimento.TipoControparte == TipoAnagraficaOperativa.Fornitore)
                tipoAnagrafica = TipoAnagrafica.Fornitore;

            // The import schema drives two later choices: TipoFile selects the spreadsheet reader
            // or the other reader, and TipoFamiglia selects whether lines are kept one to one or
            // merged.
            SchemaImportazioneFile schemaImportazioneFile = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, mParametriRigaMovimento.SchemaImportazione);
            ImportaFileDataLayer mImportaFileDataLayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
            // Init receives the item name, file, schema, counterparty type and id, import type and
            // registration date. The reader call that follows uses this same initialised instance.
            mImportaFileDataLayer.Init(mItemName, mParametriRigaMovimento.File, schemaImportazioneFile, tipoAnagrafica, mParametriRigaMovimento.IdAnagrafica, mParametriRigaMovimento.TipoImportazione, mParametriRigaMovimento.DataRegistrazione);
            FileDaImportareResult fileDaImportareResult = null;
            // Only TipoEstensioneFileImportazione.Xls goes through FillFileXLS; every other file
            // type uses FillFile. In both readers the generic row type follows the document type:
            // RigaArticoloImportatoScontrino for MovimentoFiscale, RigaArticoloImportatoMagazzino
            // otherwise.
            if (schemaImportazioneFile.TipoFile == TipoEstensioneFileImportazione.Xls)
            {
                if (tipologiaDocumento == TipologiaDocumento.MovimentoFiscale)
                    fileDaImportareResult = mImportaFileDataLayer.FillFileXLS<RigaArticoloImportatoScontrino>(tipologiaDocumento);
                else
                    fileDaImportareResult = mImportaFileDataLayer.FillFileXLS<RigaArticoloImportatoMagazzino>(tipologiaDocumento);
            }
            else
            {
                if (tipologiaDocumento == TipologiaDocumento.MovimentoFiscale)
                    fileDaImportareResult = mImportaFileDataLayer.FillFile<RigaArticoloImportatoScontrino>(tipologiaDocumento);
                else
                    fileDaImportareResult = mImportaFileDataLayer.FillFile<RigaArticoloImportatoMagazzino>(tipologiaDocumento);
            }

            // Output list. Cast and ToList build a new typed list from what CreateEntityList
            // returns, so an override returning items that are not RigaMovimentoResult would throw
            // InvalidCastException here. With the base factory the list starts empty.
            List<RigaMovimentoResult> listaRigheProcessate = CreateEntityList().Cast<RigaMovimentoResult>().ToList();

            RigaMovimentoResult newRigaMovimento;

            IEnumerable<RigaArticoloImportatoMagazzino> righeAccorpate;
            // In the MovimentoDiMagazzino family each file line becomes its own output line,
            // analytic fields and CampiNCPRiga included. OfType keeps only rows that are
            // RigaArticoloImportatoMagazzino or derive from it, both here and in the detail query
            // below. Lot, serial, variant and coordinate values are not copied into the new
            // objects; the detail loop reads them from the original rows instead.
            if (schemaImportazioneFile.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.MovimentoDiMagazzino)
            {
                righeAccorpate = fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoMagazzino>().Select((RigaArticoloImportatoMagazzino a) => new RigaArticoloImportatoMagazzino
                {
                    Codice = a.Codice,
                    Descrizione = a.Descrizione,
                    UnitaMisura = a.UnitaMisura,
                    Deposito = a.Deposito,
                    Quantita = a.Quantita,
                    ValoreUnitario = a.ValoreUnitario,
                    Sconto1 = a.Sconto1,
                    Sconto2 = a.Sconto2,
                    Sconto3 = a.Sconto3,
                    Sconto4 = a.Sconto4,
                    ImportoSconto = a.ImportoSconto,
                    ScontoAValore = a.ScontoAValore,
                    Causale1 = a.Causale1,
                    Deposito1 = a.Deposito1,
                    Causale2 = a.Causale2,
                    Deposito2 = a.Deposito2,
                    Commessa = a.Commessa,
                    Sottocommessa = a.Sottocommessa,
                    CausaleAnalitica = a.CausaleAnalitica,
                    CodContoAnaliticoCOM = a.CodContoAnaliticoCOM,
                    CampiNCPRiga = a.CampiNCPRiga
                });
            }
            else
            {
                // In every other family lines are merged. The key is code, description, unit,
                // deposit, unit value, the four discounts, discount amount and value discount,
                // compared field by field as anonymous-type keys are. Quantities of a group are
                // summed: two lines for the same code and price with quantities 2 and 3 give one
                // line of 5. Analytic fields, deposits 1 and 2 and CampiNCPRiga are not part of
                // the key and are not set on the merged line. GroupBy keeps groups in order of
                // first appearance.
                righeAccorpate = fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoMagazzino>().GroupBy((RigaArticoloImportatoMagazzino a) => new
                {
                    Codice = a.Codice,
                    Descrizione = a.Descrizione,
                    UnitaMisura = a.UnitaMisura,
                    Deposito = a.Deposito,
                    ValoreUnitario = a.ValoreUnitario,
                    Sconto1 = a.Sconto1,
                    Sconto2 = a.Sconto2,
                    Sconto3 = a.Sconto3,
                    Sconto4 = a.Sconto4,
                    ImportoSconto = a.ImportoSconto,
                    ScontoAValore = a.ScontoAValore
                }).Select(g =>
                {
                    RigaArticoloImportatoMagazzino rigaArticoloImportatoMagazzino = new RigaArticoloImportatoMagazzino();
                    // Every key field is equal within a group, so the first element's values stand
                    // for the whole group; only Quantita needs the Sum.
                    rigaArticoloImportatoMagazzino.Codice = g.First().Codice;
                    rigaArticoloImportatoMagazzino.Descrizione = g.First().Descrizione;
                    rigaArticoloImportatoMagazzino.UnitaMisura = g.First().UnitaMisura;
                    rigaArticoloImportatoMagazzino.Deposito = g.First().Deposito;
                    rigaArticoloImportatoMagazzino.Quantita = g.Sum(c => c.Quantita);
                    rigaArticoloImportatoMagazzino.ValoreUnitario = g.First().ValoreUnitario;
                    rigaArticoloImportatoMagazzino.Sconto1 = g.First().Sconto1;
                    rigaArticoloImportatoMagazzino.Sconto2 = g.First().Sconto2;
                    rigaArticoloImportatoMagazzino.Sconto3 = g.First().Sconto3;
                    rigaArticoloImportatoMagazzino.Sconto4 = g.First().Sconto4;
                    rigaArticoloImportatoMagazzino.ImportoSconto = g.First().ImportoSconto;
                    rigaArticoloImportatoMagazzino.ScontoAValore = g.First().ScontoAValore;
                    return rigaArticoloImportatoMagazzino;
                });
            }
            // One output row per kept or merged line. The detail list is created anew for each
            // line, because it is stored on the parameter and from there on the row.
            foreach (RigaArticoloImportatoMagazzino item in righeAccorpate)
            {
                List<RigaDettaglioMovimentazioneBase> listaDettagliRiga = new List<RigaDettaglioMovimentazioneBase>();
                // The line's values overwrite the parameter before CreateEDI reads it. Discounts
                // and unit value are copied even when zero. In ImpostaPrezzi a zero unit value or
                // first discount triggers the price lookup, whose values then fill every field the
                // file left at zero.
                mParametriRigaMovimento.Articolo = item.Codice;
                mParametriRigaMovimento.Descrizione = item.Descrizione;
                mParametriRigaMovimento.UnitaMisura = item.UnitaMisura;
                // The file's quantity always overwrites, zero included, and FillRigaMovimentoResult
                // turns a zero there into 0 or 1.
                mParametriRigaMovimento.Quantita = item.Quantita;
                mParametriRigaMovimento.ValoreUnitario = item.ValoreUnitario;
                mParametriRigaMovimento.Deposito = item.Deposito;
                mParametriRigaMovimento.Sconto1 = item.Sconto1;
                mParametriRigaMovimento.Sconto2 = item.Sconto2;
                mParametriRigaMovimento.Sconto3 = item.Sconto3;
                mParametriRigaMovimento.Sconto4 = item.Sconto4;
                mParametriRigaMovimento.ImportoSconto = item.ImportoSconto;
                mParametriRigaMovimento.ScontoAValore = item.ScontoAValore;

                // Analytic values come from the file only in the MovimentoDiMagazzino family; for
                // merged lines the parameter keeps the values the caller set.
                if (schemaImportazioneFile.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.MovimentoDiMagazzino)
                {
                    #region Elaborazione dati analitici

                    // A blank causal or deposit in the file keeps the parameter's current value.
                    // Commessa, Sottocommessa, CausaleAnalitica and CodContoAnaliticoCOM below are
                    // overwritten even when blank.
                    if (!string.IsNullOrWhiteSpace(item.Causale1))
                        mParametriRigaMovimento.Causale1 = item.Causale1;
                    if (!string.IsNullOrWhiteSpace(item.Deposito1))
                        mParametriRigaMovimento.Deposito1 = item.Deposito1;
                    if (!string.IsNullOrWhiteSpace(item.Causale2))
                        mParametriRigaMovimento.Causale2 = item.Causale2;
                    if (!string.IsNullOrWhiteSpace(item.Deposito2))
                        mParametriRigaMovimento.Deposito2 = item.Deposito2;
                    mParametriRigaMovimento.Commessa = item.Commessa;
                    mParametriRigaMovimento.Sottocommessa = item.Sottocommessa;
                    mParametriRigaMovimento.CausaleAnalitica = item.CausaleAnalitica;
                    mParametriRigaMovimento.CodContoAnaliticoCOM = item.CodContoAnaliticoCOM;

                    #endregion
                }

                // The details of an output row are rebuilt from the source rows that match it on
                // every key field, analytic fields included when rows are not merged. Rows flagged
                // IsDettaglioFittizio take part in merging above but never produce a detail.
                IEnumerable<RigaArticoloImportatoMagazzino> righeImportate = from a in fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoMagazzino>()
                                                                             where a.Codice == item.Codice && a.Descrizione == item.Descrizione && a.UnitaMisura == item.UnitaMisura && a.Deposito == item.Deposito && a.ValoreUnitario == item.ValoreUnitario && a.Sconto1 == item.Sconto1 && a.Sconto2 == item.Sconto2 && a.Sconto3 == item.Sconto3 && a.Sconto4 == item.Sconto4 && a.ImportoSconto == item.ImportoSconto && a.ScontoAValore == item.ScontoAValore && (schemaImportazioneFile.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.MovimentoDiMagazzino || (a.Causale1 == item.Causale1 && a.Deposito1 == item.Deposito1 && a.Causale2 == item.Causale2 && a.Deposito2 == item.Deposito2 && a.Commessa == item.Commessa && a.Sottocommessa == item.Sottocommessa && a.CausaleAnalitica == item.CausaleAnalitica && a.CodContoAnaliticoCOM == item.CodContoAnaliticoCOM)) && !a.IsDettaglioFittizio
                                                                             select a;
                // Detail numbering restarts at 1 for each output line. It rises by one per source
                // row, or per unit when a row is split into single units, and the paired second
                // detail of a transfer shares its number.
                int nrDettaglioMovimentazione = 1;
                // A new conversion data layer is created for each output line. Its FattConvUnMis
                // gives, for code and unit, the factor that multiplies the detail quantity into
                // QtaDettaglioBase.
                ArticoloMagazzinoDataLayer mArticoloDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                // The product is looked up by code alone, without the movement date used in
                // CreateEDI. Its lot and serial flags and numbering classes drive the detail
                // building.
                ProdottiArticoli articoloAnagrafica = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, item.Codice);
                // Year for the lot and serial registry lookups: the document year when a document
                // date is set, otherwise the registration year.
                int anno = (DBHelper.IsNullDate(mParametriRigaMovimento.DataDocumento)) ? mParametriRigaMovimento.DataRegistrazione.Year : mParametriRigaMovimento.DataDocumento.Year;

                foreach (RigaArticoloImportatoMagazzino riga in righeImportate)
                {
                    // A serial-managed product with more than one unit and no serial given is
                    // split into one detail of quantity 1 per unit. The loop runs while i is below
                    // the decimal quantity, so 3 gives details numbered 1, 2 and 3, and 2.5 gives
                    // three details.
                    if (articoloAnagrafica.GestitoMatricole && riga.Quantita > 1m && string.IsNullOrWhiteSpace(riga.Matricola))
                    {
                        for (int i = 0; i < riga.Quantita; i++)
                        {
                            //NB estraggo info da anagrafica matricole per avere dati aggiornati
                            RigaDettaglioMovimentazioneBase mRigaDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                            mRigaDettaglioMovimentazione.Articolo = riga.Codice;
                            mRigaDettaglioMovimentazione.QtaDettaglio = 1;
                            // Each unit detail has quantity 1, so its base quantity equals the
                            // conversion factor; with a factor of 12 the detail holds 1 and 12.
                            mRigaDettaglioMovimentazione.QtaDettaglioBase = mArticoloDAL.FattConvUnMis(riga.Codice, riga.UnitaMisura) * 1;
                            mRigaDettaglioMovimentazione.FattoreConversione = mArticoloDAL.FattConvUnMis(riga.Codice, riga.UnitaMisura);
                            mRigaDettaglioMovimentazione.NrDettaglio = 1;
                            mRigaDettaglioMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                            // For a transfer whose first causal has a positive sign, the detail
                            // links to its own number. A negative first causal leaves the link
                            // unset.
                            if (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Positivo)
                                mRigaDettaglioMovimentazione.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                            // Lot and variant values are copied from the source row as they are,
                            // without the lot registry lookup done in the single-detail branch.
                            mRigaDettaglioMovimentazione.IdLotto = riga.IdLotto;
                            mRigaDettaglioMovimentazione.Lotto = riga.Lotto;
                            mRigaDettaglioMovimentazione.FlagQtaDisponibile = mParametriRigaMovimento.Causale1_FlagQtaDisponibile;
                            mRigaDettaglioMovimentazione.MovimentoAValore = mParametriRigaMovimento.Causale1_MovimentoAValore;
                            mRigaDettaglioMovimentazione.DataCarico = (DBHelper.IsNullDate(mParametriRigaMovimento.DataDocumento)) ? mParametriRigaMovimento.DataRegistrazione : mParametriRigaMovimento.DataDocumento;
                            mRigaDettaglioMovimentazione.IdVariante1 = riga.IdVariante1;
                            mRigaDettaglioMovimentazione.Variante1 = riga.Variante1;
                            mRigaDettaglioMovimentazione.IdVariante2 = riga.IdVariante2;
                            mRigaDettaglioMovimentazione.Variante2 = riga.Variante2;
                            mRigaDettaglioMovimentazione.IdVariante3 = riga.IdVariante3;
                            mRigaDettaglioMovimentazione.Variante3 = riga.Variante3;
                            mRigaDettaglioMovimentazione.IdVariante4 = riga.IdVariante4;
                            mRigaDettaglioMovimentazione.Variante4 = riga.Variante4;
                            mRigaDettaglioMovimentazione.IdVariante5 = riga.IdVariante5;
                            mRigaDettaglioMovimentazione.Variante5 = riga.Variante5;
                            // Three conditions must hold: a positive first causal, no
                            // deposit-to-deposit transfer, and MatricoleAutomatiche on the
                            // product. The numbering class must then also be valid and allow
                            // automatic loading.
                            if (!mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Positivo && articoloAnagrafica.MatricoleAutomatiche)
                            {
                                // se è un movimento di carico devo verificare se è previsto il carico automatico
                                ClasseNumerazioneMatricole classeNumerazioneMatricola = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articoloAnagrafica.ClasseNumerazioneMatricole);
                                if (classeNumerazioneMatricola.IsValid && classeNumerazioneMatricola.CaricoAutomatico)
                                {
                                    mRigaDettaglioMovimentazione.IdMatricola = riga.IdMatricola;
                                    // With GeneraCodiceMatricolaPreSalvataggio, a serial code is
                                    // drawn now from NumerazioneLottiMatricoleDataLayer for the
                                    // product and registration date, one call per unit. Otherwise
                                    // the detail carries the literal "<Da Assegnare>".
                                    if (articoloAnagrafica.GeneraCodiceMatricolaPreSalvataggio) //PRESALVA
                                    {
                                        NumerazioneLottiMatricoleDataLayer numLottiDAL = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                        mRigaDettaglioMovimentazione.Matricola = numLottiDAL.GetCodice<ParametriMatricole>(true, riga.Codice, mParametriRigaMovimento.DataRegistrazione);
                                    }
                                    else
                                        mRigaDettaglioMovimentazione.Matricola = "<Da Assegnare>";
                                }
                            }

                            // riga.Matricola is blank in this branch, so the registry is queried
                            // with the code, a blank serial and the year. Dates follow a fixed
                            // priority: the file's date if not null, else the registry's date if
                            // the entry is valid, else the detail keeps its default.
                            AnagraficaMatricola matricolaAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, riga.Codice, riga.Matricola, anno);
                            if (!DBHelper.IsNullDate(riga.DataScadenzaMatricola))
                                mRigaDettaglioMovimentazione.DataScadenza = riga.DataScadenzaMatricola;
                            else if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataScadenza = matricolaAnagrafica.DataScadenza;
                            if (!DBHelper.IsNullDate(riga.DataProduzioneMatricola))
                                mRigaDettaglioMovimentazione.DataProduzione = riga.DataProduzioneMatricola;
                            else if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataProduzione = matricolaAnagrafica.DataProduzione;

                            if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.StatoQualita = matricolaAnagrafica.StatoQualita;

                            // Equivalent to: not a transfer, or a transfer whose first causal is
                            // negative. The file's coordinates therefore go to the unloading side,
                            // and the loading side of a transfer gets zero ids and empty codes.
                            if (!mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito || (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Negativo))
                            {
                                mRigaDettaglioMovimentazione.IdCoordinataX = riga.IdCoordinataX;
                                mRigaDettaglioMovimentazione.CoordinataX = riga.CoordinataX;
                                mRigaDettaglioMovimentazione.IdCoordinataY = riga.IdCoordinataY;
                                mRigaDettaglioMovimentazione.CoordinataY = riga.CoordinataY;
                                mRigaDettaglioMovimentazione.IdCoordinataZ = riga.IdCoordinataZ;
                                mRigaDettaglioMovimentazione.CoordinataZ = riga.CoordinataZ;
                                mRigaDettaglioMovimentazione.IdCoordinataW = riga.IdCoordinataW;
                                mRigaDettaglioMovimentazione.CoordinataW = riga.CoordinataW;
                            }
                            else
                            {
                                mRigaDettaglioMovimentazione.IdCoordinataX = 0; mRigaDettaglioMovimentazione.CoordinataX = string.Empty;
                                mRigaDettaglioMovimentazione.IdCoordinataY = 0; mRigaDettaglioMovimentazione.CoordinataY = string.Empty;
                                mRigaDettaglioMovimentazione.IdCoordinataZ = 0; mRigaDettaglioMovimentazione.CoordinataZ = string.Empty;
                                mRigaDettaglioMovimentazione.IdCoordinataW = 0; mRigaDettaglioMovimentazione.CoordinataW = string.Empty;
                            }
                            listaDettagliRiga.Add(mRigaDettaglioMovimentazione);
                            // A transfer whose second causal resolves to a valid registry entry
                            // gets a second detail describing the other side. The causal is looked
                            // up again for every unit.
                            if (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && !string.IsNullOrEmpty(mParametriRigaMovimento.Causale2))
                            {
                                CausaliMagazzino causale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mParametriRigaMovimento.Causale2);
                                if (causale.IsValid)
                                {
                                    // The second detail shares NrDettaglioMovimentazione with the
                                    // first and is numbered 2. It links to that number only when
                                    // the second causal is positive, and takes the file's
                                    // coordinates only when it is negative. It copies quantity,
                                    // factor, lot, serial, variants, loading date, expiry and
                                    // discharge criterion, but not production date, quality state
                                    // or MovimentoAValore.
                                    RigaDettaglioMovimentazioneBase mRigaDettaglioMovimentazione2 = new RigaDettaglioMovimentazioneBase();
                                    mRigaDettaglioMovimentazione2.Articolo = mRigaDettaglioMovimentazione.Articolo;
                                    mRigaDettaglioMovimentazione2.QtaDettaglio = mRigaDettaglioMovimentazione.QtaDettaglio;
                                    mRigaDettaglioMovimentazione2.QtaDettaglioBase = mRigaDettaglioMovimentazione.QtaDettaglioBase;
                                    mRigaDettaglioMovimentazione2.FattoreConversione = mRigaDettaglioMovimentazione.FattoreConversione;
                                    mRigaDettaglioMovimentazione2.NrDettaglio = 2;
                                    mRigaDettaglioMovimentazione2.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                                    if (causale.SegnoCausale == Segno.Positivo)
                                        mRigaDettaglioMovimentazione2.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                    mRigaDettaglioMovimentazione2.NrRigaDettaglioFiltrato = 1;
                                    mRigaDettaglioMovimentazione2.IdLotto = mRigaDettaglioMovimentazione.IdLotto;
                                    mRigaDettaglioMovimentazione2.Lotto = mRigaDettaglioMovimentazione.Lotto;
                                    mRigaDettaglioMovimentazione2.FlagQtaDisponibile = causale.SegnoCausale;
                                    mRigaDettaglioMovimentazione2.DataCarico = mRigaDettaglioMovimentazione.DataCarico;
                                    mRigaDettaglioMovimentazione2.CriterioScarico = mRigaDettaglioMovimentazione.CriterioScarico;
                                    mRigaDettaglioMovimentazione2.DataScadenza = mRigaDettaglioMovimentazione.DataScadenza;
                                    mRigaDettaglioMovimentazione2.IdMatricola = mRigaDettaglioMovimentazione.IdMatricola;
                                    mRigaDettaglioMovimentazione2.Matricola = mRigaDettaglioMovimentazione.Matricola;
                                    mRigaDettaglioMovimentazione2.IdVariante1 = mRigaDettaglioMovimentazione.IdVariante1;
                                    mRigaDettaglioMovimentazione2.Variante1 = mRigaDettaglioMovimentazione.Variante1;
                                    mRigaDettaglioMovimentazione2.IdVariante2 = mRigaDettaglioMovimentazione.IdVariante2;
                                    mRigaDettaglioMovimentazione2.Variante2 = mRigaDettaglioMovimentazione.Variante2;
                                    mRigaDettaglioMovimentazione2.IdVariante3 = mRigaDettaglioMovimentazione.IdVariante3;
                                    mRigaDettaglioMovimentazione2.Variante3 = mRigaDettaglioMovimentazione.Variante3;
                                    mRigaDettaglioMovimentazione2.IdVariante4 = mRigaDettaglioMovimentazione.IdVariante4;
                                    mRigaDettaglioMovimentazione2.Variante4 = mRigaDettaglioMovimentazione.Variante4;
                                    mRigaDettaglioMovimentazione2.IdVariante5 = mRigaDettaglioMovimentazione.IdVariante5;
                                    mRigaDettaglioMovimentazione2.Variante5 = mRigaDettaglioMovimentazione.Variante5;
                                    if (causale.SegnoCausale == Segno.Negativo)
                                    {
                                        mRigaDettaglioMovimentazione2.IdCoordinataX = riga.IdCoordinataX;
                                        mRigaDettaglioMovimentazione2.CoordinataX = riga.CoordinataX;
                                        mRigaDettaglioMovimentazione2.IdCoordinataY = riga.IdCoordinataY;
                                        mRigaDettaglioMovimentazione2.CoordinataY = riga.CoordinataY;
                                        mRigaDettaglioMovimentazione2.IdCoordinataZ = riga.IdCoordinataZ;
                                        mRigaDettaglioMovimentazione2.CoordinataZ = riga.CoordinataZ;
                                        mRigaDettaglioMovimentazione2.IdCoordinataW = riga.IdCoordinataW;
                                        mRigaDettaglioMovimentazione2.CoordinataW = riga.CoordinataW;
                                    }
                                    else
                                    {
                                        mRigaDettaglioMovimentazione2.IdCoordinataX = 0; mRigaDettaglioMovimentazione2.CoordinataX = string.Empty;
                                        mRigaDettaglioMovimentazione2.IdCoordinataY = 0; mRigaDettaglioMovimentazione2.CoordinataY = string.Empty;
                                        mRigaDettaglioMovimentazione2.IdCoordinataZ = 0; mRigaDettaglioMovimentazione2.CoordinataZ = string.Empty;
                                        mRigaDettaglioMovimentazione2.IdCoordinataW = 0; mRigaDettaglioMovimentazione2.CoordinataW = string.Empty;
                                    }
                                    listaDettagliRiga.Add(mRigaDettaglioMovimentazione2);
                                }
                            }
                            // Advances after the pair, so both details of a unit share one number
                            // and the next unit gets the next.
                            nrDettaglioMovimentazione++;
                        }
                    }
                    else
                    {
                        // Single-detail branch, taken for products without serials, for at most
                        // one unit, or when the file gives a serial.
                        RigaDettaglioMovimentazioneBase mRigaDettaglioMovimentazione = new RigaDettaglioMovimentazioneBase();
                        mRigaDettaglioMovimentazione.Articolo = riga.Codice;
                        // Serial-managed products always get quantity 1 here, even when the file
                        // gives a serial with a larger quantity; other products keep the row
                        // quantity. For example, quantity 4 in a unit with factor 12 gives 4 and a
                        // base quantity of 48.
                        mRigaDettaglioMovimentazione.QtaDettaglio = (articoloAnagrafica.GestitoMatricole) ? 1m : riga.Quantita;
                        mRigaDettaglioMovimentazione.QtaDettaglioBase = mArticoloDAL.FattConvUnMis(riga.Codice, riga.UnitaMisura) * ((articoloAnagrafica.GestitoMatricole) ? 1m : riga.Quantita);
                        mRigaDettaglioMovimentazione.FattoreConversione = mArticoloDAL.FattConvUnMis(riga.Codice, riga.UnitaMisura);
                        mRigaDettaglioMovimentazione.NrDettaglio = 1;
                        mRigaDettaglioMovimentazione.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                        if (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            mRigaDettaglioMovimentazione.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                        mRigaDettaglioMovimentazione.FlagQtaDisponibile = mParametriRigaMovimento.Causale1_FlagQtaDisponibile;
                        mRigaDettaglioMovimentazione.MovimentoAValore = mParametriRigaMovimento.Causale1_MovimentoAValore;
                        mRigaDettaglioMovimentazione.DataCarico = (DBHelper.IsNullDate(mParametriRigaMovimento.DataDocumento)) ? mParametriRigaMovimento.DataRegistrazione : mParametriRigaMovimento.DataDocumento;
                        // A lot given in the file is used as it is. The numbering class supplies
                        // the discharge criterion, and dates and quality state follow the same
                        // file-then-registry priority as serials.
                        if (!string.IsNullOrWhiteSpace(riga.Lotto))
                        {
                            mRigaDettaglioMovimentazione.IdLotto = riga.IdLotto;
                            mRigaDettaglioMovimentazione.Lotto = riga.Lotto;
                            ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, articoloAnagrafica.ClasseNumerazioneLotti);
                            if (classeNumerazioneLotti.IsValid)
                                mRigaDettaglioMovimentazione.CriterioScarico = classeNumerazioneLotti.CriterioScarico;
                            AnagraficaLotto lottoAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(AlbeTor, riga.Codice, riga.Lotto, anno);
                            if (!DBHelper.IsNullDate(riga.DataScadenzaLotto))
                                mRigaDettaglioMovimentazione.DataScadenza = riga.DataScadenzaLotto;
                            else if (lottoAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataScadenza = lottoAnagrafica.DataScadenza;
                            if (!DBHelper.IsNullDate(riga.DataProduzioneLotto))
                                mRigaDettaglioMovimentazione.DataProduzione = riga.DataProduzioneLotto;
                            else if (lottoAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataProduzione = lottoAnagrafica.DataProduzione;

                            if (lottoAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.StatoQualita = lottoAnagrafica.StatoQualita;
                        }
                        else
                        {
                            // se non è entrato il lotto controllo la presenza di lotti automatici solo per i movimenti di carico. Il controllo degli stati qualità coinvolge le giacenze per cui è solo per i movimenti di carico
                            if (!mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Positivo && articoloAnagrafica.LottiAutomatici)
                            {
                                ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, articoloAnagrafica.ClasseNumerazioneLotti);
                                if (classeNumerazioneLotti.IsValid && classeNumerazioneLotti.CaricoAutomatico)
                                {
                                    mRigaDettaglioMovimentazione.IdLotto = riga.IdLotto;
                                    if (articoloAnagrafica.GeneraCodiceLottoPreSalvataggio)
                                    {
                                        NumerazioneLottiMatricoleDataLayer numLottiDAL = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                        mRigaDettaglioMovimentazione.Lotto = numLottiDAL.GetCodice<ParametriLotti>(true, riga.Codice, mParametriRigaMovimento.DataRegistrazione);
                                    }
                                    else
                                        mRigaDettaglioMovimentazione.Lotto = "<Da Assegnare>";
                                }
                            }
                        }

                        // The serial block runs after the lot block, so when both are given the
                        // serial numbering class's discharge criterion replaces the lot's. Serial
                        // dates and quality state replace the lot ones only where the file or a
                        // valid registry entry supplies them.
                        if (!string.IsNullOrWhiteSpace(riga.Matricola))
                        {
                            mRigaDettaglioMovimentazione.IdMatricola = riga.IdMatricola;
                            mRigaDettaglioMovimentazione.Matricola = riga.Matricola;
                            ClasseNumerazioneMatricole classeNumerazioneMatricola = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articoloAnagrafica.ClasseNumerazioneMatricole);
                            if (classeNumerazioneMatricola.IsValid)
                                mRigaDettaglioMovimentazione.CriterioScarico = classeNumerazioneMatricola.CriterioScarico;
                            AnagraficaMatricola matricolaAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, riga.Codice, riga.Matricola, anno);
                            if (!DBHelper.IsNullDate(riga.DataScadenzaMatricola))
                                mRigaDettaglioMovimentazione.DataScadenza = riga.DataScadenzaMatricola;
                            else if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataScadenza = matricolaAnagrafica.DataScadenza;
                            if (!DBHelper.IsNullDate(riga.DataProduzioneMatricola))
                                mRigaDettaglioMovimentazione.DataProduzione = riga.DataProduzioneMatricola;
                            else if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.DataProduzione = matricolaAnagrafica.DataProduzione;

                            if (matricolaAnagrafica.IsValid)
                                mRigaDettaglioMovimentazione.StatoQualita = matricolaAnagrafica.StatoQualita;
                        }
                        else
                        {
                            // se non è entrata la matricola controllo la presenza di matricole automatiche solo per i movimenti di carico
                            if (!mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Positivo && articoloAnagrafica.MatricoleAutomatiche)
                            {
                                ClasseNumerazioneMatricole classeNumerazioneMatricola = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articoloAnagrafica.ClasseNumerazioneMatricole);
                                if (classeNumerazioneMatricola.IsValid && classeNumerazioneMatricola.CaricoAutomatico)
                                {
                                    mRigaDettaglioMovimentazione.IdMatricola = riga.IdMatricola;
                                    if (articoloAnagrafica.GeneraCodiceMatricolaPreSalvataggio)
                                    {
                                        NumerazioneLottiMatricoleDataLayer numLottiDAL = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                        mRigaDettaglioMovimentazione.Matricola = numLottiDAL.GetCodice<ParametriMatricole>(true, riga.Codice, mParametriRigaMovimento.DataRegistrazione);
                                    }
                                    else
                                        mRigaDettaglioMovimentazione.Matricola = "<Da Assegnare>";
                                }
                            }
                        }

                        // All five variants are copied together, and only when Variante1 is
                        // filled; a row with only later variants filled keeps none.
                        if (!string.IsNullOrWhiteSpace(riga.Variante1))
                        {
                            mRigaDettaglioMovimentazione.IdVariante1 = riga.IdVariante1;
                            mRigaDettaglioMovimentazione.Variante1 = riga.Variante1;
                            mRigaDettaglioMovimentazione.IdVariante2 = riga.IdVariante2;
                            mRigaDettaglioMovimentazione.Variante2 = riga.Variante2;
                            mRigaDettaglioMovimentazione.IdVariante3 = riga.IdVariante3;
                            mRigaDettaglioMovimentazione.Variante3 = riga.Variante3;
                            mRigaDettaglioMovimentazione.IdVariante4 = riga.IdVariante4;
                            mRigaDettaglioMovimentazione.Variante4 = riga.Variante4;
                            mRigaDettaglioMovimentazione.IdVariante5 = riga.IdVariante5;
                            mRigaDettaglioMovimentazione.Variante5 = riga.Variante5;
                        }
                        // Same coordinate rule as in the per-unit branch: the file's coordinates
                        // go to the unloading side.
                        if (!mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito || (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && mParametriRigaMovimento.Causale1_FlagQtaDisponibile == Segno.Negativo))
                        {
                            mRigaDettaglioMovimentazione.IdCoordinataX = riga.IdCoordinataX;
                            mRigaDettaglioMovimentazione.CoordinataX = riga.CoordinataX;
                            mRigaDettaglioMovimentazione.IdCoordinataY = riga.IdCoordinataY;
                            mRigaDettaglioMovimentazione.CoordinataY = riga.CoordinataY;
                            mRigaDettaglioMovimentazione.IdCoordinataZ = riga.IdCoordinataZ;
                            mRigaDettaglioMovimentazione.CoordinataZ = riga.CoordinataZ;
                            mRigaDettaglioMovimentazione.IdCoordinataW = riga.IdCoordinataW;
                            mRigaDettaglioMovimentazione.CoordinataW = riga.CoordinataW;
                        }
                        else
                        {
                            mRigaDettaglioMovimentazione.IdCoordinataX = 0; mRigaDettaglioMovimentazione.CoordinataX = string.Empty;
                            mRigaDettaglioMovimentazione.IdCoordinataY = 0; mRigaDettaglioMovimentazione.CoordinataY = string.Empty;
                            mRigaDettaglioMovimentazione.IdCoordinataZ = 0; mRigaDettaglioMovimentazione.CoordinataZ = string.Empty;
                            mRigaDettaglioMovimentazione.IdCoordinataW = 0; mRigaDettaglioMovimentazione.CoordinataW = string.Empty;
                        }
                        listaDettagliRiga.Add(mRigaDettaglioMovimentazione);
                        // The paired detail here copies the same fields as in the per-unit branch.
                        // This branch may set CriterioScarico, lot and serial from the registries,
                        // and those values carry over to the second side.
                        if (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && !string.IsNullOrEmpty(mParametriRigaMovimento.Causale2))
                        {
                            CausaliMagazzino causale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mParametriRigaMovimento.Causale2);
                            if (causale.IsValid)
                            {
                                RigaDettaglioMovimentazioneBase mRigaDettaglioMovimentazione2 = new RigaDettaglioMovimentazioneBase();
                                mRigaDettaglioMovimentazione2.Articolo = mRigaDettaglioMovimentazione.Articolo;
                                mRigaDettaglioMovimentazione2.QtaDettaglio = mRigaDettaglioMovimentazione.QtaDettaglio;
                                mRigaDettaglioMovimentazione2.QtaDettaglioBase = mRigaDettaglioMovimentazione.QtaDettaglioBase;
                                mRigaDettaglioMovimentazione2.FattoreConversione = mRigaDettaglioMovimentazione.FattoreConversione;
                                mRigaDettaglioMovimentazione2.NrDettaglio = 2;
                                mRigaDettaglioMovimentazione2.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                                if (causale.SegnoCausale == Segno.Positivo)
                                    mRigaDettaglioMovimentazione2.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                mRigaDettaglioMovimentazione2.NrRigaDettaglioFiltrato = 1;
                                mRigaDettaglioMovimentazione2.FlagQtaDisponibile = causale.SegnoCausale;
                                mRigaDettaglioMovimentazione2.DataCarico = mRigaDettaglioMovimentazione.DataCarico;
                                mRigaDettaglioMovimentazione2.CriterioScarico = mRigaDettaglioMovimentazione.CriterioScarico;
                                mRigaDettaglioMovimentazione2.DataScadenza = mRigaDettaglioMovimentazione.DataScadenza;
                                mRigaDettaglioMovimentazione2.IdLotto = mRigaDettaglioMovimentazione.IdLotto;
                                mRigaDettaglioMovimentazione2.Lotto = mRigaDettaglioMovimentazione.Lotto;
                                mRigaDettaglioMovimentazione2.IdMatricola = mRigaDettaglioMovimentazione.IdMatricola;
                                mRigaDettaglioMovimentazione2.Matricola = mRigaDettaglioMovimentazione.Matricola;
                                mRigaDettaglioMovimentazione2.IdVariante1 = mRigaDettaglioMovimentazione.IdVariante1;
                                mRigaDettaglioMovimentazione2.Variante1 = mRigaDettaglioMovimentazione.Variante1;
                                mRigaDettaglioMovimentazione2.IdVariante2 = mRigaDettaglioMovimentazione.IdVariante2;
                                mRigaDettaglioMovimentazione2.Variante2 = mRigaDettaglioMovimentazione.Variante2;
                                mRigaDettaglioMovimentazione2.IdVariante3 = mRigaDettaglioMovimentazione.IdVariante3;
                                mRigaDettaglioMovimentazione2.Variante3 = mRigaDettaglioMovimentazione.Variante3;
                                mRigaDettaglioMovimentazione2.IdVariante4 = mRigaDettaglioMovimentazione.IdVariante4;
                                mRigaDettaglioMovimentazione2.Variante4 = mRigaDettaglioMovimentazione.Variante4;
                                mRigaDettaglioMovimentazione2.IdVariante5 = mRigaDettaglioMovimentazione.IdVariante5;
                                mRigaDettaglioMovimentazione2.Variante5 = mRigaDettaglioMovimentazione.Variante5;
                                if (causale.SegnoCausale == Segno.Negativo)
                                {
                                    mRigaDettaglioMovimentazione2.IdCoordinataX = riga.IdCoordinataX;
                                    mRigaDettaglioMovimentazione2.CoordinataX = riga.CoordinataX;
                                    mRigaDettaglioMovimentazione2.IdCoordinataY = riga.IdCoordinataY;
                                    mRigaDettaglioMovimentazione2.CoordinataY = riga.CoordinataY;
                                    mRigaDettaglioMovimentazione2.IdCoordinataZ = riga.IdCoordinataZ;
                                    mRigaDettaglioMovimentazione2.CoordinataZ = riga.CoordinataZ;
                                    mRigaDettaglioMovimentazione2.IdCoordinataW = riga.IdCoordinataW;
                                    mRigaDettaglioMovimentazione2.CoordinataW = riga.CoordinataW;
                                }
                                else
                                {
                                    mRigaDettaglioMovimentazione2.IdCoordinataX = 0; mRigaDettaglioMovimentazione2.CoordinataX = string.Empty;
                                    mRigaDettaglioMovimentazione2.IdCoordinataY = 0; mRigaDettaglioMovimentazione2.CoordinataY = string.Empty;
                                    mRigaDettaglioMovimentazione2.IdCoordinataZ = 0; mRigaDettaglioMovimentazione2.CoordinataZ = string.Empty;
                                    mRigaDettaglioMovimentazione2.IdCoordinataW = 0; mRigaDettaglioMovimentazione2.CoordinataW = string.Empty;
                                }
                                listaDettagliRiga.Add(mRigaDettaglioMovimentazione2);
                            }
                        }
                        // One number per source row in this branch.
                        nrDettaglioMovimentazione++;
                    }
                }

                // Details must be on the parameter before CreateEDI, because the fill step copies
                // DettagliMovimentazioneRiga onto the row. When the product is invalid, that copy
                // is skipped and the details are not attached.
                mParametriRigaMovimento.DettagliMovimentazioneRiga = listaDettagliRiga;
                // CreateEDI replaces mEntityInstance and resolves the product again from the
                // parameter's Articolo, now the line's code.
                newRigaMovimento = (CreateEDI(entityName) as RigaMovimentoResult);
                // Extra fields from the file line are appended after the fill. Merged lines do not
                // set CampiNCPRiga, so they carry only what a new line object starts with.
                newRigaMovimento.CampiNCPRiga.AddRange(item.CampiNCPRiga);
                // With MovimentiMagazzino_ForzaDepositi, a non-blank deposit from the file
                // replaces the one the fill step chose, such as the product's own deposit or an
                // inspection acceptance deposit. The deposit's location and quality attributes are
                // reloaded to match. Merged lines never set Deposito1 or Deposito2, so nothing is
                // forced for them.
                if (mParametriRigaMovimento.TipoImportazione == TipoImportazione.MovimentiMagazzino_ForzaDepositi)
                {
                    if (newRigaMovimento.Deposito1 != item.Deposito1 && !string.IsNullOrWhiteSpace(item.Deposito1))
                    {
                        Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, item.Deposito1);
                        newRigaMovimento.Deposito1 = item.Deposito1;
                        newRigaMovimento.Deposito1_GestisceUbicazioni = deposito.GestisceUbicazioni;
                        newRigaMovimento.Deposito1_NumeroCoordinate = deposito.NumeroCoordinate;
                        newRigaMovimento.Deposito1_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                        newRigaMovimento.Deposito1_TipoDepositoQualita = deposito.TipologiaDepositoQualita;
                    }
                    if (newRigaMovimento.Deposito2 != item.Deposito2 && !string.IsNullOrWhiteSpace(item.Deposito2))
                    {
                        Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, item.Deposito2);
                        newRigaMovimento.Deposito2 = item.Deposito2;
                        newRigaMovimento.Deposito2_GestisceUbicazioni = deposito.GestisceUbicazioni;
                        newRigaMovimento.Deposito2_NumeroCoordinate = deposito.NumeroCoordinate;
                        newRigaMovimento.Deposito2_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                        newRigaMovimento.Deposito2_TipoDepositoQualita = deposito.TipologiaDepositoQualita;
                    }
                }
                listaRigheProcessate.Add(newRigaMovimento);
            }

            // Unread lines produce one extra invalid row at the end, carrying the messages of
            // every unread line. File-level messages are attached only when no line was unread,
            // and a file with neither adds no error row.
            if (fileDaImportareResult.RigheNonLette.Count > 0)
            {
                newRigaMovimento = CreateEntityInstance();
                foreach (RigaArticoloImportatoMagazzino r in fileDaImportareResult.RigheNonLette)
                {
                    newRigaMovimento.IsValid = false;
                    newRigaMovimento.MessaggiErroreImportazione.AddRange(r.MessageList);
                }
                listaRigheProcessate.Add(newRigaMovimento);
            }
            else if (fileDaImportareResult.MessageList.Count > 0)
            {
                newRigaMovimento = CreateEntityInstance();
                newRigaMovimento.IsValid = false;
                newRigaMovimento.MessaggiErroreImportazione.AddRange(fileDaImportareResult.MessageList);
                listaRigheProcessate.Add(newRigaMovimento);
            }
            // The result lists output rows in file order, or in first-appearance order for merged
            // lines, followed by the error row if any. Promotion rows are not in this array; they
            // hang off their main row's RighePromozioni.
            return listaRigheProcessate.ToArray();
        }

        /// <summary>
        /// Fills mEntityInstance from mParametriRigaMovimento and mProdottoArticolo, which
        /// CreateEDI sets beforehand. A row is valid only when the product resolves, has a
        /// non-blank CodiceProdotto and is not flagged NoMagazzino; otherwise only IsValid and an
        /// error message are set. Later steps depend on earlier ones: the final Deposito1 before
        /// its attributes, unit and factor before QuantitaBase, prices before promotions.
        /// </summary>
        protected virtual void FillRigaMovimentoResult()
        {
            if (mProdottoArticolo.IsValid && !string.IsNullOrWhiteSpace(mProdottoArticolo.CodiceProdotto) && !mProdottoArticolo.NoMagazzino)
            {
                mEntityInstance.IsValid = true;

                if (mParametriAziendaMagazzino == null)
                {
                    mParametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                }
                mNuovaRigaAZero = mParametriAziendaMagazzino.NuovaRigaQtaZeroMagazzino;

                // The article always comes from the parameter; the description falls back to the
                // product registry when the parameter's is blank.
                mEntityInstance.Articolo = mParametriRigaMovimento.Articolo;
                if (!string.IsNullOrWhiteSpace(mParametriRigaMovimento.Descrizione))
                    mEntityInstance.Descrizione = mParametriRigaMovimento.Descrizione;
                else
                    mEntityInstance.Descrizione = mProdottoArticolo.Descrizione;

                // A non-zero parameter quantity is kept. A zero stays zero only when the
                // parameter's TipoDocumento is not MovimentoFiscale and the company switch is on;
                // otherwise it becomes 1, so zero on a fiscal movement always gives 1.
                // TipoDocumento here is the parameter's own property, not the document type
                // CreateEDIArrayPrivate received.
                if (mParametriRigaMovimento.Quantita != 0m)
                    mEntityInstance.Quantita = mParametriRigaMovimento.Quantita;
                else if (mParametriRigaMovimento.TipoDocumento != TipologiaDocumento.MovimentoFiscale && mNuovaRigaAZero)
                    mEntityInstance.Quantita = 0m;
                else
                    mEntityInstance.Quantita = 1m; //nuova riga a 1 !!

                // Causal attributes come from the registry entry: sign, transfer flag, value-only
                // flag and quality override for the first causal, and sign and transfer flag for
                // the second. A blank causal leaves these attributes at their defaults.
                if (!string.IsNullOrWhiteSpace(mParametriRigaMovimento.Causale1))
                {
                    mEntityInstance.Causale1 = mParametriRigaMovimento.Causale1;
                    CausaliMagazzino causale1 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale1);
                    mEntityInstance.Causale1_FlagQtaDisponibile = causale1.SegnoCausale;
                    mEntityInstance.Causale1_MovimentoDaDepositoADeposito = causale1.MovimentoDaDepositoADeposito;
                    mEntityInstance.Causale1_MovimentoAValore = causale1.MovimentoAValore;
                    mEntityInstance.Causale1_IgnoraQualita = causale1.IgnoraQualita;
                }
                if (!string.IsNullOrWhiteSpace(mParametriRigaMovimento.Causale2))
                {
                    mEntityInstance.Causale2 = mParametriRigaMovimento.Causale2;
                    CausaliMagazzino causale2 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, mEntityInstance.Causale2);
                    mEntityInstance.Causale2_FlagQtaDisponibile = causale2.SegnoCausale;
                    mEntityInstance.Causale2_MovimentoDaDepositoADeposito = causale2.MovimentoDaDepositoADeposito;
                }

                // Deposito1 comes from the product's own deposit when the company uses it and the
                // product has one, otherwise from the parameter.
                if (mParametriAziendaMagazzino.UsaDepositoAnagraficaArticolo)
                {
                    if (string.IsNullOrWhiteSpace(mProdottoArticolo.DepositoProvenienza))
                        mEntityInstance.Deposito1 = mParametriRigaMovimento.Deposito1;
                    else
                        mEntityInstance.Deposito1 = mProdottoArticolo.DepositoProvenienza;
                }
                else
                    mEntityInstance.Deposito1 = mParametriRigaMovimento.Deposito1;

                // This branch needs the inspection module licensed and a valid inspection class on
                // the product. If the first causal is positive, the class has an entry-control
                // cycle row and the causal does not ignore quality, Deposito1 becomes the class's
                // acceptance deposit and the intended deposit is kept in DepositoDefault.
                // IdClasseCollaudo is set whenever the class is valid, whatever the causal.
                if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.RapportoDiCollaudo)) //ControlloLicenze
                {
                    Qualita.ClasseCollaudi classeCollaudo = Qualita.AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, mProdottoArticolo.IdClasseCollaudo);
                    if (classeCollaudo.IsValid)
                    {
                        if (mEntityInstance.Causale1_FlagQtaDisponibile == Segno.Positivo)
                        {
                            if (classeCollaudo.RigheCicliCollaudo.Any(a => a.ControlloIngresso))
                            {
                                if (!mEntityInstance.Causale1_IgnoraQualita)
                                {
                                    mEntityInstance.DepositoDefault = mEntityInstance.Deposito1;
                                    mEntityInstance.Deposito1 = classeCollaudo.DepositoAccettazione;
                                }
                            }
                        }
                        mEntityInstance.IdClasseCollaudo = classeCollaudo.IdClasseCollaudo;
                    }
                }

                // Attributes are loaded after the possible switch to the acceptance deposit, so
                // they describe the final Deposito1.
                Deposito deposito = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, mEntityInstance.Deposito1);
                mEntityInstance.Deposito1_GestisceUbicazioni = deposito.GestisceUbicazioni;
                mEntityInstance.Deposito1_NumeroCoordinate = deposito.NumeroCoordinate;
                mEntityInstance.Deposito1_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
                mEntityInstance.Deposito1_TipoDepositoQualita = deposito.TipologiaDepositoQualita;
                mEntityInstance.IsRigaDiMagazzino = true;

                // Deposito2 is considered only for transfers and only when the row has none yet.
                // The transfer test reads the parameter's flag, not the one just loaded onto the
                // row from the first causal.
                if (mParametriRigaMovimento.Causale1_MovimentoDaDepositoADeposito && string.IsNullOrWhiteSpace(mEntityInstance.Deposito2))
                {
                    Deposito deposito2 = Pellarex.Common.AlbeTorCommon.GetDeposito(AlbeTor, mParametriRigaMovimento.Deposito2);

                    // With the inspection module, the second deposit is accepted as follows. For a
                    // positive second causal it is taken when Deposito1 is operative, or when
                    // neither deposit is operative. For any other second causal it is taken unless
                    // it is a quality deposit. When refused, Deposito2 stays blank; without the
                    // module it is always taken.
                    if (LicenseHelper.IsEnabled(Enum.ModuliGestionali.RapportoDiCollaudo)) // ControlloLicenze
                    {
                        if (mEntityInstance.Causale2_FlagQtaDisponibile == Segno.Positivo)
                        {
                            if (mEntityInstance.Deposito1_TipoDepositoQualita != TipoDepositoQualita.Operativo)
                            {
                                if (deposito2.TipologiaDepositoQualita != TipoDepositoQualita.Operativo)
                                    mEntityInstance.Deposito2 = mParametriRigaMovimento.Deposito2;
                            }
                            else
                                mEntityInstance.Deposito2 = mParametriRigaMovimento.Deposito2;
                        }
                        else
                        {
                            if (deposito2.TipologiaDepositoQualita != TipoDepositoQualita.Qualita)
                                mEntityInstance.Deposito2 = mParametriRigaMovimento.Deposito2;
                        }
                    }
                    else
                        mEntityInstance.Deposito2 = mParametriRigaMovimento.Deposito2;

                    // Deposit attributes are copied only when a second deposit was accepted.
                    if (!string.IsNullOrWhiteSpace(mEntityInstance.Deposito2))
                    {
                        mEntityInstance.Deposito2_GestisceUbicazioni = deposito2.GestisceUbicazioni;
                        mEntityInstance.Deposito2_NumeroCoordinate = deposito2.NumeroCoordinate;
                        mEntityInstance.Deposito2_UbicazioniFacoltative = deposito2.UbicazioniFacoltative;
                        mEntityInstance.Deposito2_TipoDepositoQualita = deposito2.TipologiaDepositoQualita;
                    }
                }

                // Lot settings come from the product; the numbering class is read, and its
                // automatic loading and discharge flags set, only for lot-managed products. The
                // serial block below follows the same pattern and also copies the external-serial
                // flags.
                mEntityInstance.GestitoLotti = mProdottoArticolo.GestitoLotti;
                mEntityInstance.LottiAutomatici = mProdottoArticolo.LottiAutomatici;
                mEntityInstance.GeneraCodiceLottoPreSalvataggio = mProdottoArticolo.GeneraCodiceLottoPreSalvataggio;
                mEntityInstance.ClasseNumerazioneLotti = mProdottoArticolo.ClasseNumerazioneLotti;
                if (mEntityInstance.GestitoLotti)
                {
                    ClasseNumerazioneLotti classeNumerazioneLotti = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, mEntityInstance.ClasseNumerazioneLotti);
                    mEntityInstance.LottiCaricoAutomatico = classeNumerazioneLotti.CaricoAutomatico;
                    mEntityInstance.LottiScaricoAutomatico = classeNumerazioneLotti.ScaricoAutomatico;
                }
                mEntityInstance.GestitoMatricole = mProdottoArticolo.GestitoMatricole;
                mEntityInstance.MatricoleAutomatiche = mProdottoArticolo.MatricoleAutomatiche;
                mEntityInstance.GeneraCodiceMatricolaPreSalvataggio = mProdottoArticolo.GeneraCodiceMatricolaPreSalvataggio;
                mEntityInstance.ClasseNumerazioneMatricole = mProdottoArticolo.ClasseNumerazioneMatricole;
                if (mEntityInstance.GestitoMatricole)
                {
                    ClasseNumerazioneMatricole classeNumerazioneMatricole = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, mEntityInstance.ClasseNumerazioneMatricole);
                    mEntityInstance.MatricoleCaricoAutomatico = classeNumerazioneMatricole.CaricoAutomatico;
                    mEntityInstance.MatricoleScaricoAutomatico = classeNumerazioneMatricole.ScaricoAutomatico;
                    mEntityInstance.MatricolaEsterna = mProdottoArticolo.MatricolaEsterna;
                    mEntityInstance.MatricolaEsternaObbligatoria = mProdottoArticolo.MatricolaEsternaObbligatoria;
                }

                mEntityInstance.GestitoVarianti = mProdottoArticolo.GestitoVarianti;
                mEntityInstance.NumeroVarianti = mProdottoArticolo.NumeroVarianti;
                mEntityInstance.UnitaMisuraBase = mProdottoArticolo.UnitaMisuraBase;
                // A unit given on the parameter wins. Otherwise the counterparty picks it:
                // purchase unit for suppliers, sales unit for customers, base unit for Nessuna or
                // Operativa. Any other value leaves the unit unset.
                if (string.IsNullOrWhiteSpace(mParametriRigaMovimento.UnitaMisura))
                {
                    switch (mParametriRigaMovimento.TipoControparte)
                    {
                        case TipoAnagraficaOperativa.Fornitore:
                            mEntityInstance.UnitaMisura = mProdottoArticolo.UnitaMisuraAcquisto;
                            break;
                        case TipoAnagraficaOperativa.Cliente:
                            mEntityInstance.UnitaMisura = mProdottoArticolo.UnitaMisuraVendita;
                            break;
                        case TipoAnagraficaOperativa.Nessuna:
                        case TipoAnagraficaOperativa.Operativa:
                            mEntityInstance.UnitaMisura = mProdottoArticolo.UnitaMisuraBase;
                            break;
                        default:
                            break;
                    }
                }
                else
                    mEntityInstance.UnitaMisura = mParametriRigaMovimento.UnitaMisura;
                mEntityInstance.FattoreConversioneVariabile = mProdottoArticolo.FattoreConversioneVariabile;

                // The conversion factor starts at 1. A non-zero parameter factor is used only for
                // products with a variable factor. Otherwise the data layer supplies the factor
                // when the unit differs from the base unit, and a base-unit row keeps 1.
                mEntityInstance.FattoreConversione = 1m;
                if (mArticoloMagazzinoDAL == null)
                    mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                if (mParametriRigaMovimento.FattoreConversione != 0m && mEntityInstance.FattoreConversioneVariabile)
                    mEntityInstance.FattoreConversione = mParametriRigaMovimento.FattoreConversione;
                else
                {
                    if (mEntityInstance.UnitaMisura != mProdottoArticolo.UnitaMisuraBase)
                        mEntityInstance.FattoreConversione = mArticoloMagazzinoDAL.FattConvUnMis(mParametriRigaMovimento.Articolo, mEntityInstance.UnitaMisura);
                }

                // The base quantity is the rounded product of quantity and factor, so 5 boxes of
                // 12 give 60. GeneraRigaPromozione recomputes it when it lowers the quantity.
                mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);

                // Bill-of-materials status comes back through the two ref arguments, which start
                // as false and Nessuno.
                DistintaBase.DistintaBaseDataLayer mDistintaBaseDAL = CreateDataLayer<DistintaBase.DistintaBaseDataLayer>("DistintaBaseDataLayer");
                bool isDistintaBase = false;
                Enum.TipoDistintaBase tipoDistinta = TipoDistintaBase.Nessuno;
                mDistintaBaseDAL.IsDistintaBase(mParametriRigaMovimento.Articolo, ref isDistintaBase, ref tipoDistinta);
                mEntityInstance.IsDistinaBase = isDistintaBase;
                mEntityInstance.TipoDistinta = tipoDistinta;

                // Details built by the import loop, or whatever the caller placed on the
                // parameter, move onto the row here.
                mEntityInstance.DettagliMovimentazione = mParametriRigaMovimento.DettagliMovimentazioneRiga;

                // ImpostaPrezzi receives the partly filled row, so it runs after quantity, unit
                // and factor are set. It must also run before the promotion step, which reads
                // PrezziProdotto.
                ImpostaPrezzi();

                mEntityInstance.CategoriaMerceologica = mProdottoArticolo.CategoriaMerceologica;
                // The category entry is loaded only when the product has a category; otherwise it
                // stays null. It is used only as the fallback for the default analytic account.
                CategoriaMerceologica categoriaMerceologica = null;
                if (!string.IsNullOrWhiteSpace(mEntityInstance.CategoriaMerceologica))
                {
                    categoriaMerceologica = AlbeTorCommon.GetCategoriaMerceologica(AlbeTor, mEntityInstance.CategoriaMerceologica);
                }
                if (Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).GestisciLineaProdotto)
                    mEntityInstance.LineaProdotto = mProdottoArticolo.LineaProdotto;

                // The family decides AbilitaGestioneQuantitaNonFatturata; a missing or invalid
                // family leaves it at its default.
                Famiglia famiglia = null;
                if (!string.IsNullOrWhiteSpace(mProdottoArticolo.Famiglia))
                {
                    famiglia = AlbeTorCommon.GetFamiglieProdotto(AlbeTor, mProdottoArticolo.Famiglia);
                }
                if (famiglia != null && famiglia.IsValid)
                {
                    mEntityInstance.AbilitaGestioneQuantitaNonFatturata = famiglia.AbilitaGestioneQuantitaNonFatturata;
                }
                // A cost-type analytic causal selects the product's purchase job account, any
                // other type the sales account. A blank result falls back to the category's
                // matching default when a category was loaded.
                Analitica.CausaleMovimentoAnalitico causaleMovimentoAnalitico = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mParametriRigaMovimento.CausaleAnalitica);
                if (causaleMovimentoAnalitico.IsValid)
                {
                    mEntityInstance.ContoAnaliticoDefault = causaleMovimentoAnalitico.TipoRipartizione == TipoRipartoAnalitico.Costo ? mProdottoArticolo.ContoAnaliticoCommessaAcquisti : mProdottoArticolo.ContoAnaliticoCommessaVendite;
                    if (string.IsNullOrWhiteSpace(mEntityInstance.ContoAnaliticoDefault) && categoriaMerceologica != null)
                    {
                        mEntityInstance.ContoAnaliticoDefault = causaleMovimentoAnalitico.TipoRipartizione == TipoRipartoAnalitico.Costo ? categoriaMerceologica.CodContoANAAcqComDefault : categoriaMerceologica.CodContoANAVenComDefault;
                    }
                }

                // Job fields are copied only when the Commesse module is licensed.
                // GeneraMovimentoCom comes from the analytic causal's registry entry, looked up
                // again here.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
                {
                    mEntityInstance.Commessa = mParametriRigaMovimento.Commessa;
                    mEntityInstance.SottoCommessa = mParametriRigaMovimento.Sottocommessa;
                    mEntityInstance.CausaleAnalitica = mParametriRigaMovimento.CausaleAnalitica;
                    mEntityInstance.ContoAnaliticoCOM = mParametriRigaMovimento.CodContoAnaliticoCOM;
                    mEntityInstance.GeneraMovimentoCom = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, mParametriRigaMovimento.CausaleAnalitica).GeneraMovimentoCommessa;
                }

                // Promotion data is read only when the price block is valid; GeneraRigaPromozione
                // may first lower Quantita and add a gift row.
                if (mEntityInstance.IsValid && mEntityInstance.PrezziProdotto.IsValid)
                {
                    GeneraRigaPromozione();

                    mEntityInstance.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
                    mEntityInstance.QuantitaPagata = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata;
                    mEntityInstance.QuantitaTotale = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
                }
            }
            else
            {
                mEntityInstance.IsValid = false;
                mEntityInstance.MessaggiErroreImportazione.Add(new MessageItem("Impossibile decodificare il prodotto {0}", -1, MessageType.Error, mParametriRigaMovimento.Articolo));
            }
        }

        /// <summary>
        /// Splits a gift promotion into a paid part and a free part. It acts only for
        /// TipoPromozione.Omaggio, when the quantity reaches PromozioneQuantitaTotale and
        /// PromozioniScontoMerce is on. With total 3, paid 2 and quantity 7: remainder 1, promoted
        /// 6, paid 6 × 2 / 3 = 4, free 2. The main row keeps 4 + 1 = 5 and a new row holds 2 at a
        /// 100 percent first discount.
        /// </summary>
        protected void GeneraRigaPromozione()
        {
            if (mEntityInstance.PrezziProdotto.Dettaglio.TipoPromozione == TipoPromozione.Omaggio && mEntityInstance.Quantita >= mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale)
            {
                if (mParametriAziendaMagazzino.PromozioniScontoMerce)
                {
                    // The gift row starts as an EntityMapper copy of the main row, made with a
                    // one-entry field list. Its price block is a new object filled by a second
                    // copy, so the discount changes below leave the main row's prices untouched.
                    RigaMovimentoResult rigaPromozione = CreateEntityInstance();
                    List<string> listaCampi = new List<string>(new string[] { "IdListino" });
                    EntityMapper.Copy(mEntityInstance, rigaPromozione, listaCampi);
                    rigaPromozione.PrezziProdotto = new PrezziScontiProdottoRigaDocumento();
                    EntityMapper.Copy(mEntityInstance.PrezziProdotto, rigaPromozione.PrezziProdotto);
                    decimal quantita = 0m;
                    decimal quantitaOmaggio = 0m;
                    decimal qtaBase = mEntityInstance.Quantita;
                    decimal qtaResto = qtaBase % mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
                    decimal qtaConPromozione = qtaBase - qtaResto;
                    quantita = (qtaConPromozione * mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata) / mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
                    quantitaOmaggio = qtaConPromozione - quantita;
                    mEntityInstance.Quantita = quantita + qtaResto;
                    // The main row's base quantity is recomputed with its own factor; the gift
                    // row's uses the factor it carries after the copy.
                    mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
                    rigaPromozione.Quantita = quantitaOmaggio;
                    rigaPromozione.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPromozione.Quantita * rigaPromozione.FattoreConversione);
                    // The gift row points to the parameter's IdRiga and carries the promotion id.
                    // It is attached to the main row's RighePromozioni, not returned as a separate
                    // result.
                    rigaPromozione.RigaCollegata = mParametriRigaMovimento.IdRiga;
                    rigaPromozione.PrezziProdotto.Sconto1 = 100;
                    rigaPromozione.PrezziProdotto.Sconto2 = 0;
                    rigaPromozione.PrezziProdotto.Sconto3 = 0;
                    rigaPromozione.PrezziProdotto.Sconto4 = 0;
                    rigaPromozione.PrezziProdotto.ScontoAValore = 0;
                    rigaPromozione.PrezziProdotto.ImportoSconto = 0;
                    rigaPromozione.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
                    mEntityInstance.RighePromozioni.Add(rigaPromozione);
                }
            }
        }

        /// <summary>
        /// Sets PrezziProdotto. If the parameter's unit value or first discount is zero, prices
        /// come from GetPrezziScontiProdottoRigaDocumento with the current exchange rate and are
        /// marked valid; each non-zero parameter value then overrides its looked-up counterpart.
        /// Only when both are non-zero is the block built straight from the parameter, zeros
        /// included. So value 10 with first discount 0 looks up discounts but keeps 10, while value
        /// 10 with discount 5 skips the lookup.
        /// </summary>
        protected virtual void ImpostaPrezzi()
        {
            if (mAnagrafica == null)
            {
                mAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, mParametriRigaMovimento.TipoControparte, mParametriRigaMovimento.IdAnagrafica);
            }
            PrezziScontiProdottoRigaDocumento prezziScontiProdotto;
            if (mParametriRigaMovimento.ValoreUnitario == 0m || mParametriRigaMovimento.Sconto1 == 0m)
            {
                Cambio cambio = Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor);
                prezziScontiProdotto = AlbeTorCommon.GetPrezziScontiProdottoRigaDocumento(AlbeTor, mParametriRigaMovimento, mEntityInstance, cambio);
                prezziScontiProdotto.IsValid = true;
                if (mParametriRigaMovimento.ValoreUnitario != 0m)
                {
                    prezziScontiProdotto.ValoreUnitario = mParametriRigaMovimento.ValoreUnitario;
                }
                if (mParametriRigaMovimento.Sconto1 != 0m)
                {
                    prezziScontiProdotto.Sconto1 = mParametriRigaMovimento.Sconto1;
                }
                if (mParametriRigaMovimento.Sconto2 != 0m)
                {
                    prezziScontiProdotto.Sconto2 = mParametriRigaMovimento.Sconto2;
                }
                if (mParametriRigaMovimento.Sconto3 != 0m)
                {
                    prezziScontiProdotto.Sconto3 = mParametriRigaMovimento.Sconto3;
                }
                if (mParametriRigaMovimento.Sconto4 != 0m)
                {
                    prezziScontiProdotto.Sconto4 = mParametriRigaMovimento.Sconto4;
                }
                if (mParametriRigaMovimento.ScontoAValore != 0m)
                {
                    prezziScontiProdotto.ScontoAValore = mParametriRigaMovimento.ScontoAValore;
                }
                if (mParametriRigaMovimento.ImportoSconto != 0m)
                {
                    prezziScontiProdotto.ImportoSconto = mParametriRigaMovimento.ImportoSconto;
                }
            }
            else
            {
                prezziScontiProdotto = new PrezziScontiProdottoRigaDocumento(mParametriRigaMovimento.ValoreUnitario, mParametriRigaMovimento.Sconto1, mParametriRigaMovimento.Sconto2, mParametriRigaMovimento.Sconto3, mParametriRigaMovimento.Sconto4, mParametriRigaMovimento.ScontoAValore, mParametriRigaMovimento.ImportoSconto);
            }
            mEntityInstance.PrezziProdotto = prezziScontiProdotto;
        }

        /// <summary>
        /// Factory for every row this provider builds, including error and gift rows. An override
        /// can supply a derived row type, which CreateEDI, the import loop and the gift step all
        /// use.
        /// </summary>
        protected virtual RigaMovimentoResult CreateEntityInstance()
        {
            return new RigaMovimentoResult();
        }

        /// <summary>
        /// Factory for the import's output list. Its items are cast to RigaMovimentoResult, so an
        /// override's list may hold only that type or types derived from it.
        /// </summary>
        protected virtual IList CreateEntityList()
        {
            return new List<RigaMovimentoResult>();
        }
        #endregion

    }
}
