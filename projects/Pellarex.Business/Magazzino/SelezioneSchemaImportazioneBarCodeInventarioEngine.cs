/*
 * Turns either one scanned barcode or a whole text file into inventory article rows and detail
 * rows held in the temporary tables whose names the entity carries. Read loads the entity and
 * seeds the quantity precision and a default quantity of 1. Action dispatches on a name:
 * "DecodificaBarCode" either looks up movement rows for one barcode and decodes its lot and serial
 * number, or runs the file import, while "AggiungiArticoliCode" writes the entity's list of
 * inserted articles into a fresh temp table. Both the file import and the list path end in
 * AggiornaArticoliDettagliInventario. That method deletes marked article rows, updates or inserts
 * article and detail rows, caps serial-number rows at 1 and values the rows still flagged with
 * ValoreUnitario -1. State is shared through Entity (table names, dates, deposits, import type)
 * and the DataDB passed between helpers.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Modal engine behind the inventory barcode/file import choice; every helper reads its inputs
    /// from Entity and writes its results to the SQL tables named there.
    /// </summary>
    public class SelezioneSchemaImportazioneBarCodeInventarioEngine : ModalEngineBase
    {

        #region Properties
        /// <summary>
        /// Typed view of mEntity obtained with "as", so it is null until Read has assigned mEntity,
        /// and also null if mEntity holds an object of another type.
        /// </summary>
        protected SelezioneSchemaImportazioneBarCodeInventarioEntity Entity { get { return mEntity as SelezioneSchemaImportazioneBarCodeInventarioEntity; } }

        #endregion

        #region MethodModal
        /// <summary>
        /// Protected constructor that only forwards the item name to ModalEngineBase.
        /// </summary>
        protected SelezioneSchemaImportazioneBarCodeInventarioEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Loads the base entity, then fills defaults from the company warehouse parameters; with
        /// Quantita = 1 a single scan counts one unit unless the user changes it.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // mEntity must be assigned first, because the Entity property used on the next lines
            // reads it.
            this.mEntity = base.Read(param);

            //Recupero i parametri di Azienda
            ParametriAziendaMagazzino parMgz = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);
            // The company parameter is cast to int before it is stored as the quantity precision.
            Entity.PrecisioneQuantitaMagazzino = (int)parMgz.PrecisioneQuantitaMagazzino;
            Entity.Quantita = 1;

            return this.mEntity;
        }

        /// <summary>
        /// Returns the BarCodeRigaResult built by "DecodificaBarCode"; for "AggiungiArticoliCode"
        /// and for any unknown action the returned value is the still-null barCodeResult.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // Stays null unless the barcode branch fills it, and is then copied into the result's
            // RigheDocumento.
            List<RigaDocumentoCommonResult> righeDocumento = null;
            BarCodeRigaResult barCodeResult = null;

            switch (actionName)
            {
                // With barcode import the barcode is resolved into movement rows and lot/serial
                // data; otherwise the whole text is handed to the file import.
                case "DecodificaBarCode":
                    if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
                    {
                        // Created as a RigaMovimentoParamEntity but typed as the common base, so
                        // FillParametriResultRighe can fill it; it is cast back for the lookup
                        // below.
                        RigaDocumentoCommonParamEntity parRigheDocumento = new RigaMovimentoParamEntity();

                        //Compongo il parametro da mandare
                        FillParametriResultRighe(parRigheDocumento);
                        // Lookup through AlbeTorCommon; the array is turned into a list of the
                        // common base type so it can be stored in RigheDocumento.
                        righeDocumento = AlbeTorCommon.GetRigaMovimentoResultArray(this.AlbeTor, parRigheDocumento as RigaMovimentoParamEntity).ToList<RigaDocumentoCommonResult>();

                        barCodeResult = new BarCodeRigaMovimentoResult();
                        // Only the last returned row supplies the article code and the Causale1
                        // sign for decoding; an empty list produces an error message and no
                        // decoding.
                        if (righeDocumento.Count > 0)
                        {
                            // Lot and serial decoding write into the same result object, and both
                            // set Anno, so when both run the serial number's year is the one that
                            // remains.
                            this.DecodificaBarCodeLotto(barCodeResult, righeDocumento.Last().Articolo, righeDocumento.Last().Causale1_FlagQtaDisponibile );
                            this.DecodificaBarCodeMatricola(barCodeResult, righeDocumento.Last().Articolo, righeDocumento.Last().Causale1_FlagQtaDisponibile);
                        }
                        else
                            barCodeResult.MessageList.Add(new MessageItem("Nessun articolo trovato per il BarCode.", -1, MessageType.Error));
                    }
                    else
                        barCodeResult = ImportaArticoliDaFileInventario(); 

                    // In the file branch righeDocumento is still null, so RigheDocumento ends up
                    // null there.
                    barCodeResult.RigheDocumento = righeDocumento;
                    break;

                // Does nothing when the entity's list is empty, and leaves barCodeResult null in
                // every case.
                case "AggiungiArticoliCode":
                    if (Entity.ListaArticoliInseriti.Count > 0)
                    {
                        // A fresh DataDB is used for the temp table write and is then passed to
                        // AggiornaArticoliDettagliInventario, which runs all its statements on it.
                        DataDB db = DataDBFactory.DBCreate();

                        //Crea tabella temporanea per i dettagli
                        StringBuilder sb = new StringBuilder();

                        sb.Clear();
                        sb.Append("SELECT * ");
                        sb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
                        // SELECT INTO with the always-false filter 0 = 1 copies only the column
                        // layout of _TMPImportaArticoliDaFile, so the new temp table starts empty.
                        sb.Append("FROM _TMPImportaArticoliDaFile WHERE 0 = 1");

                        // The temp table is registered under the name "Dettagli" with
                        // RigaArticoloImportatoBase as its row type; its real TableName is read
                        // back below.
                        TempTable dettagliImportatiTable = this.CreateTempTable<RigaArticoloImportatoBase>("Dettagli", sb.ToString());

                        // Every row in the list is marked Added before ExecuteUpdate writes the
                        // list against the temp table's select.
                        Entity.ListaArticoliInseriti.ToList().ForEach(a => a.State = Pellarex.EstroAF.EntityState.Added);

                        sb.Clear();
                        // The select passed to ExecuteUpdate names the temp table that the rows
                        // are written to.
                        sb.AppendFormat("SELECT * FROM {0} ", dettagliImportatiTable.TableName);                //prima passo la query del risultato
                        db.ExecuteUpdate(Entity.ListaArticoliInseriti.ToList(), sb.ToString());

                        // Passes a null article here; AggiornaArticoliDettagliInventario does not
                        // read that argument in the code shown.
                        this.AggiornaArticoliDettagliInventario(dettagliImportatiTable, db, null);
                    }

                    break;
                default:
                    break;
            }

            return barCodeResult;
        }
        #endregion

        #region Helper

        /// <summary>
        /// Crea la entry per il file di Importazione dal BarCode
        /// </summary>
        /// <param name="parametriResultRighe"></param>
        private void FillParametriResultRighe(RigaDocumentoCommonParamEntity parametriResultRighe)
        {
            // Copies document, deposit, causal, date and pricing fields one to one from the entity
            // into the lookup parameter.
            parametriResultRighe.TipoDocumento = Entity.TipoDocumento;
            parametriResultRighe.IdRiga = Entity.IdRiga;
            parametriResultRighe.Quantita = Entity.Quantita;

            parametriResultRighe.Deposito1 = Entity.Deposito1;
            parametriResultRighe.Causale1 = Entity.Causale1;
            parametriResultRighe.Causale1_MovimentoDaDepositoADeposito = Entity.Causale1_MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale1_FlagQtaDisponibile = Entity.Causale1_FlagQtaDisponibile;

            parametriResultRighe.Deposito2 = Entity.Deposito2;
            parametriResultRighe.Causale2 = Entity.Causale2;
            parametriResultRighe.Causale2_MovimentoDaDepositoADeposito = Entity.Causale2_MovimentoDaDepositoADeposito;
            parametriResultRighe.Causale2_FlagQtaDisponibile = Entity.Causale2_FlagQtaDisponibile;

            parametriResultRighe.TipoFamiglia = Entity.TipoFamiglia;
            parametriResultRighe.DataRegistrazione = Entity.DataRegistrazione;
            parametriResultRighe.DataDocumento = Entity.DataDocumento;
            parametriResultRighe.IdAnagrafica = Entity.IdAnagrafica;
            parametriResultRighe.NumeroSconti = Entity.NumeroSconti;
            parametriResultRighe.ValoreUnitarioIvato = Entity.ValoreUnitarioIvato;

            // The import type is fixed to BuonoCarico for every lookup, whatever the document type
            // copied above.
            parametriResultRighe.TipoImportazione = TipoImportazione.BuonoCarico;
            parametriResultRighe.SchemaImportazione = Entity.SchemaImportazioneBarCode;
            // File carries the scanned barcode in barcode mode and the pasted file text otherwise,
            // so the same parameter field serves both inputs.
            if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
                parametriResultRighe.File = Entity.BarCode;
            else
                parametriResultRighe.File = Entity.TestoFile;
        }



        /// <summary>
        /// Decodifica Lotto
        /// </summary>
        /// <param name="result"></param>
        /// <param name="codiceArticolo"></param>
        /// <param name="flagQtaDisponibile"></param>
        private void DecodificaBarCodeLotto(BarCodeRigaResult result, string codiceArticolo, Segno flagQtaDisponibile)
        {
            // Runs only when the entity manages lots and BarCodeLotto is not blank; the last
            // character is dropped to get the lot code, so "LOT125X" gives "LOT125" and a
            // one-character value gives "".
            if (Entity.Lotto && !string.IsNullOrWhiteSpace(Entity.BarCodeLotto))
            {
                //Stacco il Lotto dal BarCode
                string codiceLotto = Entity.BarCodeLotto.Substring(0, Entity.BarCodeLotto.Length - 1);
                // Stays 0 if the article has a numbering class with automatic loading and
                // DataCaricoProposta is neither of the two cases in the switch below.
                int annataLotto = 0;

                //Calcolo l'Annata Richiesta
                ProdottiArticoli articoloEDI = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, codiceArticolo);

                // Articles without a lot numbering class take the document year, or the
                // registration year when the document date is a null date.
                if (!string.IsNullOrWhiteSpace(articoloEDI.ClasseNumerazioneLotti))
                {
                    ClasseNumerazioneLotti infoClasseNumerazione = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(this.AlbeTor, articoloEDI.ClasseNumerazioneLotti);

                    // Only a positive available-quantity sign can use the class's proposed loading
                    // date; every other sign falls back to the document year.
                    if (flagQtaDisponibile == Segno.Positivo)
                    {
                        // With automatic loading the year comes from the lot parameters; without
                        // it the document/registration year rule below applies.
                        if (infoClasseNumerazione.CaricoAutomatico)
                        {
                            ParametriLotti parametriLotti = AlbeTorCommon.GetParametriLottiMatricole<ParametriLotti>(this.AlbeTor, TipoDettaglio.Lotti, articoloEDI.ClasseNumerazioneLotti);

                            // DataApplicazione uses the application date year from UserContext;
                            // DataDocumento uses the document year, or the registration year when
                            // DataDocumento is a null date.
                            switch (parametriLotti.DataCaricoProposta)
                            {
                                case DataCaricoProposta.DataApplicazione:
                                    annataLotto = UserContext.Current.DataApplicazione.Year;
                                    break;

                                case DataCaricoProposta.DataDocumento:
                                    // Example: DataDocumento null and DataRegistrazione in 2023
                                    // gives 2023; a document dated in 2024 gives 2024.
                                    annataLotto = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                                    break;
                            }
                        }
                        else
                        {
                            annataLotto = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                        }
                    }
                    else
                        annataLotto = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                }
                else
                    annataLotto = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;

                // The lot master record is looked up by article, decoded code and the year
                // computed above, so a wrong year can miss an existing lot.
                AnagraficaLotto anagraficaLotto = Pellarex.Common.AlbeTorCommon.GetAnagraficaLotto(this.AlbeTor, codiceArticolo, codiceLotto, annataLotto);

                // For a negative sign the lot must already exist: its stored code, Id and year are
                // copied, and a missing lot adds an error message instead.
                if (flagQtaDisponibile == Segno.Negativo)
                {
                    if (anagraficaLotto.IsValid)
                    {
                        result.Lotto = anagraficaLotto.Lotto;
                        result.IdLotto = anagraficaLotto.IdLotto;
                        result.Anno = anagraficaLotto.Anno;
                    }
                    else
                        result.MessageList.Add(new MessageItem("Il Lotto non è presente a gestionale.", -1, MessageType.Error));
                }
                else
                {
                    // For any other sign the decoded code and year are always returned, and an
                    // existing lot only adds its Id and replaces the year with the stored one.
                    result.Lotto = codiceLotto;
                    result.Anno = annataLotto;
                    if (anagraficaLotto.IsValid)
                    {
                        result.IdLotto = anagraficaLotto.IdLotto;
                        result.Anno = anagraficaLotto.Anno;
                    }
                }
            }
        }

        /// <summary>
        /// Decodifica Matricola
        /// </summary>
        /// <param name="result"></param>
        /// <param name="codiceArticolo"></param>
        /// <param name="flagQtaDisponibile"></param>
        private void DecodificaBarCodeMatricola(BarCodeRigaResult result, string codiceArticolo, Segno flagQtaDisponibile)
        {
            // Same scheme as the lot decoding, driven by Entity.Matricola and BarCodeMatricola,
            // whose last character is dropped in the same way to get the serial code.
            if (Entity.Matricola && !string.IsNullOrWhiteSpace(Entity.BarCodeMatricola))
            {
                //Stacco la Matricola dal BarCode
                string CodiceMatricola = Entity.BarCodeMatricola.Substring(0, Entity.BarCodeMatricola.Length - 1);
                // Stays 0 in the same case as the lot year: automatic loading with a
                // DataCaricoProposta value outside the two switch cases.
                int annataMatricola = 0;


                //Calcolo l'Annata Richiesta
                ProdottiArticoli articoloEDI = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, codiceArticolo);

                // The serial numbering class, not the lot class, decides whether the proposed
                // loading date is used.
                if (!string.IsNullOrWhiteSpace(articoloEDI.ClasseNumerazioneMatricole))
                {
                    ClasseNumerazioneMatricole infoClasseNumerazione = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(this.AlbeTor, articoloEDI.ClasseNumerazioneMatricole);

                    // Only a positive sign with automatic loading reads ParametriMatricole; all
                    // other paths use the document year or the registration year.
                    if (flagQtaDisponibile == Segno.Positivo)
                    {
                        if (infoClasseNumerazione.CaricoAutomatico)
                        {
                            ParametriMatricole parametriMatricole = AlbeTorCommon.GetParametriLottiMatricole<ParametriMatricole>(this.AlbeTor, TipoDettaglio.Matricole, articoloEDI.ClasseNumerazioneMatricole);

                            // Same two date choices as for lots, taken from the serial-number
                            // parameters.
                            switch (parametriMatricole.DataCaricoProposta)
                            {
                                case DataCaricoProposta.DataApplicazione:
                                    annataMatricola = UserContext.Current.DataApplicazione.Year;
                                    break;

                                case DataCaricoProposta.DataDocumento:
                                    annataMatricola = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                                    break;
                            }
                        }
                        else
                        {
                            annataMatricola = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                        }
                    }
                    else
                        annataMatricola = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;
                }
                else
                    annataMatricola = DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataRegistrazione.Year : Entity.DataDocumento.Year;


                // Looks up the serial master record by article, decoded serial code and computed
                // year.
                AnagraficaMatricola anagraficaMatricola = Pellarex.Common.AlbeTorCommon.GetAnagraficaMatricola(this.AlbeTor, codiceArticolo, CodiceMatricola, annataMatricola);

                // For a negative sign the serial number must exist, and its code, Id, external
                // serial and year are copied; otherwise an error message is added.
                if (flagQtaDisponibile == Segno.Negativo)
                {
                    if (anagraficaMatricola.IsValid)
                    {
                        result.Matricola = anagraficaMatricola.Matricola;
                        result.IdMatricola = anagraficaMatricola.IdMatricola;
                        result.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
                        result.Anno = anagraficaMatricola.Anno;
                    }
                    else
                        result.MessageList.Add(new MessageItem("La matricola non è presente a gestionale.", -1, MessageType.Error));
                }
                else
                {
                    // For any other sign the decoded serial code and year are set, then replaced
                    // or completed by the master record when it exists.
                    result.Matricola = CodiceMatricola;
                    result.Anno = annataMatricola;
                    if (anagraficaMatricola.IsValid)
                    {
                        result.IdMatricola = anagraficaMatricola.IdMatricola;
                        result.MatricolaEsterna = anagraficaMatricola.MatricolaEsterna;
                        result.Anno = anagraficaMatricola.Anno;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the text through ImportaFileDataLayer into a temp table of imported rows, merges
        /// it into the entity tables, then in barcode mode adjusts quantities and serial rows
        /// before rolling detail totals up to the article rows.
        /// </summary>
        private BarCodeRigaResult ImportaArticoliDaFileInventario()
        {
            BarCodeRigaResult result = new BarCodeRigaResult();

            // The import schema is read by the code held in SchemaImportazioneBarCode and drives
            // both parsing and the later ValoreUnitario update.
            SchemaImportazioneFile schemaFile = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(this.AlbeTor, Entity.SchemaImportazioneBarCode);

            //Carica File
            ImportaFileDataLayer dl;

            // Both branches build the same data layer and differ only in the text passed to Init:
            // the barcode or the file text.
            if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                dl = this.CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
                dl.Init(mItemName, Entity.BarCode, schemaFile, TipoAnagrafica.Nessuno, 0, TipoImportazione.BuonoCarico, Entity.DataCalcolo);
            }
            else
            {
                dl = this.CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
                dl.Init(mItemName, Entity.TestoFile, schemaFile, TipoAnagrafica.Nessuno, 0, TipoImportazione.BuonoCarico, Entity.DataCalcolo);
            }

            // Parses the text as warehouse inventory rows; the result carries the imported rows,
            // the temp table holding them, the unread rows and the messages.
            FileDaImportareResult importaFileResult = dl.FillFile<RigaArticoloImportatoMagazzino>( TipologiaDocumento.InventarioDiMagazzino);

            // Checks the imported details against Entity.Deposito; its outcome is not read here.
            dl.CheckCongruenzaDettagli(Entity.Deposito);

            // The tables are touched only when parsing produced no messages and at least one row;
            // otherwise only the messages are collected below.
            if (!importaFileResult.HasMessages && importaFileResult.RigheImportate.Count > 0)
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();

                DataTable dt = new DataTable();
                sb.Clear();
                // Only the first imported row's CodArt is used to load the article, so its flags
                // (serial numbers, product code) drive the barcode steps for the whole import.
                sb.AppendFormat("SELECT CodArt FROM {0}", importaFileResult.DettagliImportatiTable.TableName);
                db.ExecuteRead(dt, sb.ToString());

                //Recupero il Prodotto per il tipo
                ProdottiArticoli articoloEDI = null;

                // If the read returns no rows, articoloEDI stays null.
                if (dt.Rows.Count > 0)
                    articoloEDI = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, dt.Rows[0].GetField<string>("CodArt"));

                // Merges the imported rows into the entity's article and detail tables before the
                // schema-specific updates below.
                this.AggiornaArticoliDettagliInventario(importaFileResult.DettagliImportatiTable, db, articoloEDI);

                //Aggiorna il Valore Unitario se previsto dallo schema
                if (!string.IsNullOrWhiteSpace(Entity.SchemaImportazioneBarCode))
                {
                    // Runs only when the schema has a row coded "ValoreUnitario"; it keeps an
                    // imported price only when an article appears on exactly one imported line
                    // with a non-null value, otherwise it sets -1.
                    if (schemaFile.Righe.Where(a => a.Codice == "ValoreUnitario").Count() > 0)
                    {

                        sb.Clear();
                        sb.AppendFormat("UPDATE {0} ", this.Entity.RigheArticoliTableName);
                        // Example: article A on one line priced 12.5 keeps 12.5; article B on two
                        // lines gets NrArt = 2 and so -1, which later triggers the valuation step.
                        sb.Append("SET ValoreUnitario = CASE WHEN AI.NrArt = 1 AND ISNULL(AI.ValoreUnitario, -1) <> -1 Then AI.ValoreUnitario ELSE -1 END ");
                        sb.AppendFormat("FROM {0} RAT ", this.Entity.RigheArticoliTableName);
                        // CROSS APPLY over a grouped subquery yields no row for articles without
                        // imported lines, so those article rows are left unchanged.
                        sb.Append("CROSS APPLY (SELECT Quantita = SUM(AIT.Quantita), ValoreUnitario = SUM(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
                        sb.AppendFormat("FROM {0} AIT ", importaFileResult.DettagliImportatiTable.TableName);
                        sb.Append("WHERE RAT.Articolo = AIT.CodArt GROUP BY AIT.CodArt) AI ");

                        db.ExecuteCommand(sb.ToString());
                    }
                }

                //Recupero Lotto / Matricola se gestito e Barcode
                if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
                {
                    //Caso di Matricola
                    //Aggiungo la riga non in automatico perché fa casino con la Giacenza perché vengono fuori delle righe a quantità ZERO
                    if (articoloEDI.GestitoMatricole)
                    {
                        // For serial-managed articles one detail row per imported line is inserted
                        // with physical stock and adjustment 1 and empty lot, serial and
                        // coordinates, numbered from the current highest NrDettaglioMovimentazione
                        // plus one.
                        sb.Clear();
                        sb.AppendFormat("INSERT INTO {0} ", Entity.RigheDettagliTableName);
                        sb.Append("(IdRiga, NrDettaglioMovimentazione, IsSelected, Articolo, GiacenzaFisica, QuantitaRettifica, IdLotto, Lotto, IdMatricola, Matricola, ");
                        sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ImportatoDaFile) ");
                        sb.Append("SELECT AIT.IdRiga, TMP.NrDettaglioMovimentazione, IsSelected = 0, AIT.CodArt, ");
                        sb.Append("GiacenzaFisica = CAST(1 AS DECIMAL(19,8)), QuantitaRettifica = CAST(1 AS DECIMAL(19,8)), ");
                        sb.Append("IdLotto = CAST(0 AS INT), Lotto = '', IdMatricola = CAST(0 AS INT), Matricola = '', ");
                        sb.Append("IdCoordinataX = CAST(0 AS INT), CoordinataX = '', ");
                        sb.Append("IdCoordinataY = CAST(0 AS INT), CoordinataY = '', ");
                        sb.Append("IdCoordinataZ = CAST(0 AS INT), CoordinataZ = '', ");
                        sb.Append("IdCoordinataW = CAST(0 AS INT), CoordinataW = '', ");
                        sb.Append("ImportatoDaFile = 1 ");
                        sb.AppendFormat("FROM {0} AIT ", importaFileResult.DettagliImportatiTable.TableName);
                        sb.AppendFormat("CROSS APPLY (SELECT NrDettaglioMovimentazione = MAX(NrDettaglioMovimentazione) + 1 FROM {0}) TMP ", Entity.RigheDettagliTableName);

                        db.ExecuteCommand(sb.ToString());
                    }

                    // Extra quantity to add on top of the unit already counted by the detail
                    // merge, which counts a line with null or zero quantity as 1.
                    decimal QtaCarica = new decimal();
                    QtaCarica = 0;
                    if (Entity.Quantita > 0)
                    {
                        // Example: Quantita 5 gives 4 here, so a scanned line counted once ends at
                        // 5 on the plain detail row; the default Quantita 1 adds 0.
                        QtaCarica = Entity.Quantita -1;
                    }
                    DataParameters par = new DataParameters();
                    par.Add(new DataParameter("Quantita", DataType.Decimal, QtaCarica));
                    par.Add(new DataParameter("Articolo", DataType.String, articoloEDI.CodiceProdotto));

                    //Se l'articolo è gestito a matricole la quantità non viene aumentata
                    if (Entity.Quantita > 0 && !articoloEDI.GestitoMatricole)
                    {
                        // Serial-managed articles are skipped here; the update targets only the
                        // plain detail row of the article, with every lot, serial, variant,
                        // coordinate, attribute and job field empty or zero.
                        sb.Clear();
                        sb.Append("UPDATE RDT ");
                        sb.Append("SET GiacenzaFisica = RDT.GiacenzaFisica + @Quantita, ");
                        // The adjustment is recomputed from the new physical stock minus the book
                        // stock Giacenza.
                        sb.Append("QuantitaRettifica = RDT.GiacenzaFisica +  @Quantita - RDT.Giacenza ");
                        sb.AppendFormat("FROM {0} RDT ", Entity.RigheDettagliTableName);
                        sb.Append("WHERE RDT.Articolo = @Articolo AND ");
                        sb.Append("RDT.IdLotto = 0 AND RDT.IdMatricola = 0 AND RDT.IdVariante1 = 0 AND RDT.IdVariante2 = 0 AND RDT.IdVariante3 = 0 AND RDT.IdVariante4 = 0 AND RDT.IdVariante5 = 0 AND RDT.IdCoordinataX = 0 AND ");
                        sb.Append("RDT.IdCoordinataY = 0 AND RDT.IdCoordinataZ = 0 AND RDT.IdCoordinataW = 0 AND ISNULL(RDT.Attributo,'') = '' AND ISNULL(RDT.CodCommessa,'') = '' AND ISNULL(RDT.CodSottoCommessa,'') = '' ");

                        db.ExecuteCommand(sb.ToString(), par);
                    }

                    //Aggiorna Giacenza Fisica e QuantitaRettifica su Artcoli
                    sb.Clear();
                    // Rolls detail rows up into their article row by summing physical stock and
                    // adjustment, with null values counting as 0.
                    sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoliTableName);
                    sb.Append("SET GiacenzaFisica = AI.GiacenzaFisica, QuantitaRettifica = AI.QuantitaRettifica ");
                    sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoliTableName);
                    sb.Append("CROSS APPLY (SELECT GiacenzaFisica = SUM(CASE WHEN ISNULL(RDT.GiacenzaFisica, 0) <> 0 THEN RDT.GiacenzaFisica ELSE 0 END), ");
                    sb.Append("QuantitaRettifica =  SUM(CASE WHEN ISNULL(RDT.QuantitaRettifica, 0) <> 0 THEN RDT.QuantitaRettifica ELSE 0 END) ");
                    sb.AppendFormat("FROM {0} RDT ", Entity.RigheDettagliTableName);
                    sb.Append("WHERE RAT.Articolo = RDT.Articolo) AI ");

                    db.ExecuteCommand(sb.ToString());
                }
                else
                {
                    //Aggiorna Giacenza Fisica e QuantitaRettifica su Artcoli
                    sb.Clear();
                    // The file branch only needs the same roll-up of detail totals into the
                    // article rows, without the barcode quantity and serial adjustments.
                    sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoliTableName);
                    sb.Append("SET GiacenzaFisica = AI.GiacenzaFisica, QuantitaRettifica = AI.QuantitaRettifica ");
                    sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoliTableName);
                    sb.Append("CROSS APPLY (SELECT GiacenzaFisica = SUM(CASE WHEN ISNULL(RDT.GiacenzaFisica, 0) <> 0 THEN RDT.GiacenzaFisica ELSE 0 END), ");
                    sb.Append("QuantitaRettifica =  SUM(CASE WHEN ISNULL(RDT.QuantitaRettifica, 0) <> 0 THEN RDT.QuantitaRettifica ELSE 0 END) ");
                    sb.AppendFormat("FROM {0} RDT ", Entity.RigheDettagliTableName);
                    sb.Append("WHERE RAT.Articolo = RDT.Articolo) AI ");

                    db.ExecuteCommand(sb.ToString());
                }
            }

            //Aggiunge i messaggi di errore
            result.MessageList.AddRange(importaFileResult.MessageList);
            // Messages from rows the parser could not read are added only in barcode mode; the
            // parser's general messages are always added just above.
            if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode && importaFileResult.RigheNonLette.Count > 0)
            {
                foreach (RigaImportataBase item in importaFileResult.RigheNonLette)
                {
                    result.MessageList.AddRange(item.MessageList);
                }
            }

            // The result holds only messages; lot, serial and document rows are not filled by this
            // path.
            return result;
        }

        /// <summary>
        /// Inserisce/Aggiorna i dati importati da file nelle apposite tabelle
        /// </summary>
        private void AggiornaArticoliDettagliInventario(TempTable dettagliImportatiTable, DataDB db, ProdottiArticoli articoloEDI)
        {
            // Merges the imported-rows table into the entity's article and detail tables: delete,
            // update, insert articles, update and insert details, cap serials, then value -1 rows,
            // each step relying on the ones before it.
            StringBuilder sb = new StringBuilder();
            DataParameters par = new DataParameters();
            // Article rows whose TempTableColumnState equals this parameter value are deleted
            // first, before any update or insert.
            par.Add(new DataParameter("@ColumnState", DataType.Int, 3));

            sb.Clear();
            sb.AppendFormat("DELETE {0} WHERE TempTableColumnState = @ColumnState", Entity.RigheArticoliTableName);
            db.ExecuteCommand(sb.ToString(), par);

            //AGGIORNAMENTO
            if (this.Entity.TipoImportazioneBarCode != TipoImportazioneBarCode.BarCode)
            {
                sb.Clear();
                sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoliTableName);
                sb.Append("SET GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita - RAT.Giacenza, ");
                sb.Append("ValoreUnitario = CASE WHEN AI.NrArt = 1 AND AI.ValoreUnitario IS NOT NULL Then AI.ValoreUnitario ELSE -1 END, ");
                sb.Append("ImportatoDaFile = 1 ");
                sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoliTableName);
                sb.Append("CROSS APPLY (SELECT Quantita = SUM(AIT.Quantita), ValoreUnitario = SUM(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
                sb.AppendFormat("FROM {0} AIT ", dettagliImportatiTable.TableName);
                sb.Append("WHERE RAT.Articolo = AIT.CodArt GROUP BY AIT.CodArt) AI ");

                db.ExecuteCommand(sb.ToString());
            }

            //INSERIMENTO Nuovi Articoli
            sb.Clear();
            // Adds article rows only for imported articles missing from the table and whose master
            // record has TipoArticolo 0; each new row starts with ValoreUnitario -1.
            sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoliTableName);
            sb.Append("(IsSelected, Articolo, GiacenzaFisica, ValoreUnitario, ImportatoDaFile) ");
            sb.Append("SELECT 0, AI.CodArt, ");
            if (Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                // The WHERE keeps only unmatched articles, so RAT.GiacenzaFisica is null here and
                // the inserted value equals the imported sum.
                sb.Append("ISNULL(RAT.GiacenzaFisica, 0) + AI.Quantita, ");
            }
            else
            {
                sb.Append("AI.Quantita, ");
            }
            sb.Append("ValoreUnitario = -1, ");        //DATI SU FILE IRRECUPERABILI ASSUNTO SEMPRE RICALCOLO
            sb.Append("ImportatoDaFile = 1 ");
            sb.Append("FROM (SELECT AIT.CodArt, Quantita = SUM(AIT.Quantita), ValoreUnitario = SUM(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
            sb.AppendFormat("FROM {0} AIT ", dettagliImportatiTable.TableName);
            sb.Append("GROUP BY AIT.CodArt) AI ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON  AA.CodArt = AI.CodArt ");
            sb.AppendFormat("LEFT OUTER JOIN {0} RAT ", Entity.RigheArticoliTableName);
            sb.Append("ON AI.CodArt = RAT.Articolo ");
            sb.Append("WHERE RAT.Articolo IS NULL AND AA.TipoArticolo = 0 ");

            db.ExecuteCommand(sb.ToString());

            //Aggiorna Riga dettaglio in caso di articoolo gestito a Matricole o Lotti
            sb.Clear();
            // Updates existing detail rows matched on article, lot, serial and the four
            // coordinates, with null treated as empty text on both sides.
            sb.AppendFormat("UPDATE {0} ", Entity.RigheDettagliTableName);

            if (this.Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                // Barcode mode adds the scanned quantity to the current physical stock; e.g.
                // physical 2 and book stock 5 plus one scan gives physical 3 and adjustment -2.
                sb.Append("SET GiacenzaFisica = (ISNULL(RDT.GiacenzaFisica, 0) + AI.Quantita), ");
                sb.Append("QuantitaRettifica = (ISNULL(RDT.GiacenzaFisica, 0) + AI.Quantita) - ISNULL(RDT.Giacenza,0), ");
            }
            else
            {
                // File mode replaces physical stock with the imported quantity and subtracts book
                // stock, treating null Giacenza as 0.
                sb.Append("SET GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita -ISNULL(RDT.Giacenza,0), ");
            }
            sb.Append("ImportatoDaFile = 1 ");
            sb.AppendFormat("FROM {0} RDT ", Entity.RigheDettagliTableName);
            // Each imported line with null or zero quantity counts as 1, so a bare barcode scan
            // adds one unit.
            sb.Append("CROSS APPLY (SELECT Quantita = SUM(CASE WHEN ISNULL(AIT.Quantita, 0) <> 0 THEN AIT.Quantita ELSE 1 END) ");
            sb.AppendFormat("FROM {0} AIT ", dettagliImportatiTable.TableName);
            sb.Append("WHERE RDT.Articolo = AIT.CodArt AND ISNULL(RDT.Lotto,'') = ISNULL(AIT.Lotto,'') AND ISNULL(RDT.Matricola,'') = ISNULL(AIT.Matricola,'') ");
            sb.Append("AND ISNULL(RDT.CoordinataX,'') = ISNULL(AIT.CoordinataX,'') AND ISNULL(RDT.CoordinataY,'') = ISNULL(AIT.CoordinataY,'') ");
            sb.Append("AND ISNULL(RDT.CoordinataZ,'') = ISNULL(AIT.CoordinataZ,'') AND ISNULL(RDT.CoordinataW,'') = ISNULL(AIT.CoordinataW,'') ");
            sb.Append("GROUP BY AIT.CodArt, AIT.Lotto, AIT.Matricola, AIT.CoordinataX, AIT.CoordinataY, AIT.CoordinataZ, AIT.CoordinataW) AI ");

            db.ExecuteCommand(sb.ToString());

            //INSERIMENTO Nuovi Dettagli
            sb.Clear();
            // Inserts detail rows for imported combinations with no matching detail row; IdRiga
            // comes from the article row, which is why article rows are inserted before this
            // statement.
            sb.AppendFormat("INSERT INTO {0} ", Entity.RigheDettagliTableName);
            sb.Append("(IsSelected, IdRiga, Articolo, GiacenzaFisica, QuantitaRettifica, IdLotto, Lotto, IdMatricola, Matricola, ");
            sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ");
            sb.Append("Variante1, Variante2, Variante3, Variante4, Variante5, Attributo, CodCommessa, CodSottoCommessa, ImportatoDaFile) ");
            sb.Append("SELECT IsSelected = 0, RAT.IdRiga, AI.CodArt, ");
            if (this.Entity.TipoImportazioneBarCode == TipoImportazioneBarCode.BarCode)
            {
                // RDT is null for every row kept by the WHERE, so the values reduce to the
                // imported quantity, with an adjustment equal to that quantity.
                sb.Append("GiacenzaFisica = ISNULL(RDT.GiacenzaFisica, 0) + AI.Quantita,  ");
                sb.Append("QuantitaRettifica = (ISNULL(RDT.GiacenzaFisica, 0) + AI.Quantita) - ISNULL(RDT.Giacenza,0), ");
            }
            else
            {
                sb.Append("GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita - ISNULL(RDT.Giacenza,0), ");
            }
            // Lot and serial Ids are resolved by code from the master tables and default to 0 when
            // not found.
            sb.Append("IdLotto = ISNULL(AL.IdLotto,0), Lotto = AI.Lotto, IdMatricola = ISNULL(AM.IdMatricola,0), Matricola = AI.Matricola, ");
            sb.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), CoordinataX = ISNULL(AI.CoordinataX,''), ");
            sb.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), CoordinataY = ISNULL(AI.CoordinataY,''), ");
            sb.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), CoordinataZ = ISNULL(AI.CoordinataZ,''), ");
            sb.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), CoordinataW = ISNULL(AI.CoordinataW,''), ");
            sb.Append("Variante1 = '', Variante2 = '', Variante3 = '', Variante4 = '', Variante5 = '', ");
            sb.Append("Attributo = '', CodCommessa = '', CodSottoCommessa = '', ImportatoDaFile = 1 ");
            // Same grouping and null-or-zero-counts-as-1 rule as the detail update, so the two
            // statements see identical quantities per combination.
            sb.Append("FROM (SELECT  AIT.CodArt, Quantita = SUM(CASE WHEN ISNULL(AIT.Quantita, 0) <> 0 THEN ISNULL(AIT.Quantita, 0) ELSE 1 END), ");
            sb.Append("AIT.Lotto, AIT.Matricola, AIT.CoordinataX, AIT.CoordinataY, AIT.CoordinataZ, AIT.CoordinataW ");
            sb.AppendFormat("FROM {0} AIT ", dettagliImportatiTable.TableName);
            sb.Append("GROUP BY AIT.CodArt, AIT.Lotto, AIT.Matricola, AIT.CoordinataX, AIT.CoordinataY, AIT.CoordinataZ, AIT.CoordinataW) AI ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sb.Append("ON  AI.CodArt = AA.CodArt ");
            sb.AppendFormat("LEFT OUTER JOIN {0} RDT ", Entity.RigheDettagliTableName);
            sb.Append("ON ISNULL(AI.CodArt,'') = ISNULL(RDT.Articolo,'') AND ");
            sb.Append("ISNULL(AI.Lotto,'') = ISNULL(RDT.Lotto,'') AND ");
            sb.Append("ISNULL(AI.Matricola,'') = ISNULL(RDT.Matricola,'') AND ");
            sb.Append("ISNULL(AI.CoordinataX,'') = ISNULL(RDT.CoordinataX,'') AND ");
            sb.Append("ISNULL(AI.CoordinataY,'') = ISNULL(RDT.CoordinataY,'') AND ");
            sb.Append("ISNULL(AI.CoordinataZ,'') = ISNULL(RDT.CoordinataZ,'') AND ");
            sb.Append("ISNULL(AI.CoordinataW,'') = ISNULL(RDT.CoordinataW,'') ");
            sb.AppendFormat("LEFT OUTER JOIN {0} RAT ", Entity.RigheArticoliTableName);
            sb.Append("ON AI.CodArt = RAT.Articolo ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ");
            sb.Append("ON AI.Lotto = AL.CodLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ");
            sb.Append("ON AI.Matricola = AM.CodMatricola ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ");
            // Each coordinate is matched by description, accepting TipoCoordinata 0 or the value
            // belonging to that axis: 1 for X, 2 for Y, 3 for Z and 4 for W.
            sb.Append("ON AI.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ");
            sb.Append("ON AI.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
            sb.Append("ON AI.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ");
            sb.Append("ON AI.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
            // Only rows without an existing detail and whose article master record has
            // TipoArticolo 0 are inserted.
            sb.Append("WHERE RDT.Articolo IS NULL AND AA.TipoArticolo = 0 ");

            db.ExecuteCommand(sb.ToString());

            //Articoli a matricola quantità sempre a 1
            sb.Clear();
            // Any detail row with a serial number and physical stock above 1 is reset to 1 with
            // adjustment 1 - Giacenza; e.g. a serial scanned twice reaches 2 and is brought back
            // to 1.
            sb.Append("UPDATE RDT ");
            sb.Append("SET RDT.GiacenzaFisica = 1, ");
            sb.Append("QuantitaRettifica = 1 - Giacenza ");
            sb.AppendFormat("FROM {0} RDT ", Entity.RigheDettagliTableName);
            sb.Append("WHERE IsNULL(RDT.Matricola, '') <> '' AND RDT.GiacenzaFisica > 1 ");

            db.ExecuteCommand(sb.ToString());


            // Checks whether any article row still has ValoreUnitario -1; the valuation runs only
            // if at least one does.
            DataTable righeArticoli = new DataTable();
            sb.Clear();
            sb.Append("SELECT TOP 1 * ");
            sb.AppendFormat("FROM {0} RDT ", Entity.RigheArticoliTableName);
            sb.Append("WHERE ValoreUnitario = -1 ");

            db.ExecuteRead(righeArticoli, sb.ToString());

            if (righeArticoli.Rows.Count > 0)
            {

                //Recupero Valore Unitario Articoli se previsto
                par = new DataParameters();
                // Deposit, calculation date, valuation type and stock display type come from the
                // entity and drive the valuation query.
                par.Add(new DataParameter("Deposito", DataType.String, Entity.Deposito));
                par.Add(new DataParameter("DataCalcolo", DataType.Date, Entity.DataCalcolo));
                par.Add(new DataParameter("TipoValorizzazione", DataType.Int, Entity.TipoValorizzazione));
                par.Add(new DataParameter("TipoVisualizzazioneGiacenza", DataType.Int, Entity.TipoVisualizzazioneGiacenza));

                //Inserisco per tutti gli Archi Informatici
                List<string> codici = Common.UtilityGestionale.CodiciDaA("", "", 50, true);
                par.Add(new DataParameter("@ArticoloDa", DataType.String, codici[0]));
                par.Add(new DataParameter("@ArticoloA", DataType.String, codici[1]));

                // Empty filters on description, categories, family, class, nature, brand, model,
                // department and valuation category.
                par.Add(new DataParameter("Descrizione", DataType.String, ""));
                par.Add(new DataParameter("CategoriaMerceologica", DataType.String, ""));
                par.Add(new DataParameter("CategoriaStatistica", DataType.String, ""));
                par.Add(new DataParameter("Famiglia", DataType.String, ""));
                par.Add(new DataParameter("Classe", DataType.String, ""));
                par.Add(new DataParameter("Natura", DataType.String, ""));
                par.Add(new DataParameter("Marca", DataType.String, ""));
                par.Add(new DataParameter("Modello", DataType.String, ""));
                par.Add(new DataParameter("CategoriaProvvigioni", DataType.String, ""));
                par.Add(new DataParameter("Reparto", DataType.String, ""));
                par.Add(new DataParameter("CategoriaValorizzazione", DataType.String, ""));
                par.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));

                par.Add(new DataParameter("TipoInventario", DataType.Int, 0));                //0 Completo

                InventarioMagazzinoDataLayer invMgzDl = this.CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");
                // Receives both table names and the parameters and values the imported article
                // rows.
                invMgzDl.ValorizzaArticoliImportati(Entity.RigheArticoliTableName, Entity.RigheDettagliTableName, par);
            }
        }
        #endregion
    }
}
