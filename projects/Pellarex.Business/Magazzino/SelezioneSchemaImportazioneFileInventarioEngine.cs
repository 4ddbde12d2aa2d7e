/*
 * Imports an inventory count file into two work tables: a master table with one row per article
 * and a slave table with one row per article detail (lot, serial, five variants, four
 * coordinates). Action dispatches two commands: a schema and extension check, and the import
 * itself. The import has the data layer parse the file into a staging table, then runs a fixed
 * sequence of SQL statements against the staging table and both work tables. When the schema
 * allows it, missing lots, serials, variants and coordinates are first registered through their
 * registry engines and their IDs written back to staging. The order matters: placeholder markers
 * are set before serial rows are expanded and lot codes replaced, new articles are flagged with a
 * unit value of -1 before cost valorization, and master totals are recomputed from the slave rows
 * at the end.
 */
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Anagrafiche;
using Pellarex.Contabilita;
using System.Collections.Generic;
using System.Data;
using System;
using System.Linq;



namespace Pellarex.Magazzino
{
    /// <summary>
    /// Modal engine driving the inventory file import. Every SQL statement works on the table names
    /// exposed by Entity.RigheArticoli.Master and Entity.RigheArticoli.Slave and on the staging
    /// table returned by the parse, so these names are shared state across all private and
    /// protected helpers.
    /// </summary>
    public class SelezioneSchemaImportazioneFileInventarioEngine : ModalEngineBase
    {
        #region Properties

        protected SelezioneSchemaImportazioneFileInventarioEntity Entity
        {
            // Uses an "as" cast, so the property yields null when the base entity is of another
            // type; every member below dereferences it without a check.
            get { return mEntity as SelezioneSchemaImportazioneFileInventarioEntity; }
        }
        #endregion

        #region Costruttori

        /// <summary>
        /// Only forwards the item name to ModalEngineBase; the same name is later passed to the
        /// import data layer as mItemName.
        /// </summary>
        protected SelezioneSchemaImportazioneFileInventarioEngine(string itemName)
            : base(itemName)
        { }
        #endregion

        #region Public Methods

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // Adds nothing to the base read; the entity is returned exactly as ModalEngineBase
            // loads it.
            AbstractModalEntity entity = base.Read(param);

            return entity;
        }

        /// <summary>
        /// Unknown action names fall through the switch and return the fresh, empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {

            ResultEntity result = new ResultEntity();
            
            switch (actionName)
            {
                case "ControllaDati":
                    // The check writes its errors into the result's own message list, so the
                    // caller sees them without any data being returned.
                    this.ControllaDati(result.MessageList);
                    break;
                case "ImportaArticoli":
                    // For any schema family other than inventory, the import is skipped and the
                    // empty result created above is returned.
                    if (Entity.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioDiMagazzino)
                    {
                        result = this.ImportaArticoliDaFileInventario();
                    }
                    break;
                    
            }
            return result;
        }

        /// <summary>
        /// Validates the chosen schema against the uploaded file's extension and copies the
        /// schema's file type onto the entity. Among the methods shown, Entity.TipoFile is assigned
        /// only here, and the import reads it to choose between the XLS and text paths, so this
        /// check has to run before the import action.
        /// </summary>
        private void ControllaDati(MessageList messageList)
        {
            SchemaImportazioneFile schemaImportazione = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(base.AlbeTor, Entity.SchemaImportazione);

            if (schemaImportazione.IsValid)
            {
                Entity.TipoFile = schemaImportazione.TipoFile;
                // Comparison is case-insensitive because both sides are upper-cased; for example
                // an extension ".TXT" with a Txt schema gives ".TXT" on both sides and raises no
                // error. A Txt schema accepts .txt or .cls, an Xml schema only .xml, and any other
                // schema type gets no extension check at all. Estensione must be non-null whenever
                // the schema is Txt or Xml, since ToUpper is called on it.
                if ((schemaImportazione.TipoFile == TipoEstensioneFileImportazione.Txt && Entity.Estensione.ToUpper() != ".txt".ToUpper()  && Entity.Estensione.ToUpper() != ".cls".ToUpper()) ||
                    (schemaImportazione.TipoFile == TipoEstensioneFileImportazione.Xml && Entity.Estensione.ToUpper() != ".xml".ToUpper()))
                {
                    messageList.Add(new MessageItem("Lo schema selezionato non è adatto al tipo di file indicato", -1, MessageType.Error));
                }
            }
            else
            {
                // An invalid schema (none selected or not found) produces only this error, and
                // TipoFile is left unchanged.
                messageList.Add(new MessageItem("Selezionare uno schema di importazione", -1, MessageType.Error));
            }

        }
        #region Import Inventari da file

        /// <summary>
        /// Parses the file, then, only if parsing reported no errors, merges it into the work
        /// tables through a series of dependent SQL steps. Whatever the outcome, the master
        /// collection is refreshed and returned together with every message collected in the parse
        /// result.
        /// </summary>
        private ResultEntity ImportaArticoliDaFileInventario()
        {
            ResultEntity result = new ResultEntity();

            // The schema is loaded again here rather than reused from the check, so the import
            // works with the schema as it is stored at this moment.
            SchemaImportazioneFile schemaImportazione = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(base.AlbeTor, Entity.SchemaImportazione);

            ImportaFileDataLayer dal = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
           
            FileDaImportareResult fileDaImportare;
            // Spreadsheets are read from the uploaded bytes; every other type is read from the
            // text content supplied to Init.
            if (Entity.TipoFile == TipoEstensioneFileImportazione.Xls)
            {
                // Wraps the binary upload in a memory stream so the data layer can read it as a
                // stream.
                System.IO.MemoryStream fileStream = new System.IO.MemoryStream(Entity.BinaryResult.Bytes);
                // Both Init overloads are called on this path: the first sets the import context
                // (text, schema, deposit registry type, import mode, calculation date), the second
                // attaches the stream before the XLS fill.
                dal.Init(mItemName, Entity.TestoFile, schemaImportazione, TipoAnagrafica.Deposito, 0, TipoImportazione.ImportazioneDaFile, this.Entity.DataCalcolo);
                dal.Init(mItemName, fileStream, schemaImportazione);
                fileDaImportare = dal.FillFileInventarioXLS();
            }
            else
            {
                dal.Init(mItemName, Entity.TestoFile, schemaImportazione, TipoAnagrafica.Deposito, 0, TipoImportazione.ImportazioneDaFile, this.Entity.DataCalcolo);
                // The text path fills the staging data as RigaArticoloImportatoMagazzino rows,
                // using the same context passed to Init just above.
                fileDaImportare = dal.FillFile<RigaArticoloImportatoMagazzino>(TipologiaDocumento.PrimaNotaDefinitiva);
            }
            // Runs on both paths, against the target deposit, before the error test that decides
            // whether anything is written.
            dal.CheckCongruenzaDettagli(this.Entity.Deposito);
            // With parse errors none of the statements below run, yet the refresh and the returned
            // messages still happen.
            if (!fileDaImportare.MessageList.HasErrors)
            {
                // This method opens no transaction of its own: each statement is sent separately
                // through the DataDB instance, so the order of the steps below is the only thing
                // keeping the tables consistent.
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sb = new StringBuilder();
                DataParameters parameters = new DataParameters();

                //cancello eventuali righe con stato 3
                parameters.Add(new DataParameter("@ColumnState", DataType.Int, (int)TempTableColumnState.Deleted));
                // Master rows flagged as deleted are purged first so that none of the later
                // updates or key matches can revive them.
                sb.Clear();
                sb.AppendFormat("DELETE {0} ", Entity.RigheArticoli.Master.TableName);
                sb.Append(" WHERE TempTableColumnState = @ColumnState");
                db.ExecuteCommand(sb.ToString(), parameters);

                //update record ( lotto / matricola da assegnare) 
                sb.Clear();
                // Serial-managed articles whose file line has no serial receive the placeholder
                // marker "<Da Assegnare>"; from now on their serial is non-empty, and the serial
                // expansion step later deletes slave rows carrying this marker and creates one row
                // per missing unit.
                sb.Append("UPDATE AIT ");
                sb.AppendFormat("SET Matricola = '{0}' ", "<Da Assegnare>");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("INNER JOIN MAGAnagraficaArticoli AA	ON  AIT.CodArt = AA.CodArt ");
                sb.Append("WHERE AA.GestitoMatricole = 1 AND ISNULL(AIT.Matricola,'') = '' ");
                db.ExecuteCommand(sb.ToString(), parameters);

                sb.Clear();
                sb.Append("UPDATE AIT ");
                // Same marker for lot-managed articles with an empty lot; the lot replacement step
                // later looks for exactly this value in the slave table to swap in generated
                // codes.
                sb.AppendFormat("SET Lotto = '{0}' ", "<Da Assegnare>");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("INNER JOIN MAGAnagraficaArticoli AA	ON  AIT.CodArt = AA.CodArt ");
                sb.Append("WHERE AA.GestitoLotti = 1 AND ISNULL(AIT.Lotto,'') = '' ");
                db.ExecuteCommand(sb.ToString(), parameters);

                //aggiunta righe presenti sia su file che sull'archivio nelle RigheArticoli.Master
                sb.Clear();
                // Updates master rows of articles present in the file with the summed file
                // quantity and the highest unit value. CROSS APPLY with WHERE and GROUP BY yields
                // no row for an article missing from the file, so those master rows stay
                // untouched. Example: staging lines for article A with quantities 3 and 2 and unit
                // values 10 and 12, master Giacenza 4, give GiacenzaFisica 5, QuantitaRettifica 1
                // and ValoreUnitario 12.
                sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoli.Master.TableName);
                sb.Append("SET GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita - Giacenza, ");
                sb.Append("ValoreUnitario = AI.ValoreUnitario, ");
                sb.Append("ImportatoDaFile = 1 ");
                sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoli.Master.TableName);
                sb.Append("CROSS APPLY (SELECT Quantita = SUM(AIT.Quantita), ValoreUnitario = MAX(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("WHERE RAT.Articolo = AIT.CodArt GROUP BY AIT.CodArt) AI ");
                db.ExecuteCommand(sb.ToString());
                //aggiungi riga nuovi articoli
                sb.Clear();
                // Adds master rows for articles that appear in the file but not yet in the master
                // table. The inner join on the article registry drops codes unknown to the
                // registry, and only TipoArticolo 0 articles are taken.
                sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoli.Master.TableName);
                sb.Append("(IsSelected, Articolo, Descrizione, UnitaMisura, GiacenzaFisica, ValoreUnitario, ImportatoDaFile) ");
                sb.Append("SELECT 0, AI.CodArt, AA.Descrizione, AA.CodUnMisInv, AI.Quantita, ");
                // The value -1 marks these rows as new; the existence query before valorization
                // searches for exactly this value to decide whether cost valorization must run.
                sb.Append("ValoreUnitario = -1, ");
                sb.Append("ImportatoDaFile = 1 ");
                sb.Append("FROM (SELECT AIT.CodArt, Quantita = SUM(AIT.Quantita), ValoreUnitario = MAX(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("GROUP BY AIT.CodArt) AI ");
                sb.Append("INNER JOIN MAGAnagraficaArticoli AA	ON  AA.CodArt = AI.CodArt ");
                sb.AppendFormat("LEFT OUTER JOIN {0} RAT ", Entity.RigheArticoli.Master.TableName);
                sb.Append("ON AI.CodArt = RAT.Articolo ");
                sb.Append("WHERE RAT.Articolo IS NULL AND AA.TipoArticolo = 0 ");
                db.ExecuteCommand(sb.ToString());


                #region Righe completate dal file

                #region Inventario
                //aggiunta righe presenti sia su file che sull'archivio nelle RigheArticoli.Slave per gli articoli non gestiti
                sb.Clear();
                // Matches each slave row to a staging line on the full detail key, treating NULL
                // and empty as equal on every field. Unlike the master update, quantities are not
                // summed: if several staging lines share one key, SQL Server takes the value from
                // just one of them for the row.
                sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("SET GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita - Giacenza, ImportatoDaFile = 1 ");
                sb.AppendFormat("FROM {0} RDT ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("CROSS APPLY (SELECT AIT.Quantita ");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("WHERE RDT.Articolo = AIT.CodArt AND ISNULL(RDT.Lotto,'') = ISNULL(AIT.Lotto,'') AND ISNULL(RDT.Matricola,'') = ISNULL(AIT.Matricola,'') ");
                sb.Append("AND ISNULL(RDT.Variante1,'') = ISNULL(AIT.Variante1,'') AND ISNULL(RDT.Variante2,'') = ISNULL(AIT.Variante2,'') ");
                sb.Append("AND ISNULL(RDT.Variante3,'') = ISNULL(AIT.Variante3,'') AND ISNULL(RDT.Variante4,'') = ISNULL(AIT.Variante4,'') AND ISNULL(RDT.Variante5,'') = ISNULL(AIT.Variante5,'') ");
                sb.Append("AND ISNULL(RDT.CoordinataX,'') = ISNULL(AIT.CoordinataX,'') AND ISNULL(RDT.CoordinataY,'') = ISNULL(AIT.CoordinataY,'') ");
                sb.Append("AND ISNULL(RDT.CoordinataZ,'') = ISNULL(AIT.CoordinataZ,'') AND ISNULL(RDT.CoordinataW,'') = ISNULL(AIT.CoordinataW,'')) AI ");
                db.ExecuteCommand(sb.ToString());

                // The schema decides whether lots, serials, variants and coordinates missing from
                // the registries are created before detail rows are added.
                bool aggiungiDettagliNuoviFileInventario = schemaImportazione.AggiungiDettagliNuovi;
                //aggiunga nuovi lotti e matricole mancanti
                if (aggiungiDettagliNuoviFileInventario)
                {
                    // Must run before the detail rows are inserted, because that insert resolves
                    // registry IDs through joins and would otherwise store 0 for every new code.
                    AggiungiNuoveAnagraficheDettagli(fileDaImportare);
                }

                //aggiunta righe su RigheArticoli.Slave ( righe su cui il file apporta modifiche per gli articoli non gestiti)
                if (!Entity.ElencoVuoto)
                {
                    this.AggiungiDettagliDaFile(fileDaImportare);
                }


                //BIS matricole con giacenza maggiore di 1
                sb.Clear();
                // Any slave row that carries a real serial cannot hold more than one unit.
                // Example: a serial row with GiacenzaFisica 3 and Giacenza 1 becomes
                // GiacenzaFisica 1 and QuantitaRettifica 0.
                sb.Append("UPDATE RDT ");
                sb.Append("SET RDT.GiacenzaFisica = 1, ");
                sb.Append("QuantitaRettifica = 1 - Giacenza ");
                sb.AppendFormat("FROM {0} RDT ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("WHERE IsNULL(RDT.Matricola, '') <> '' AND RDT.GiacenzaFisica > 1 ");
               
                db.ExecuteCommand(sb.ToString());

                #endregion

                #region Schede di Carico

                //valorizza costi nuove righe inserite
                DataTable dtNuoveRigheArticoli = new DataTable();
                sb.Clear();
                // TOP 1 is enough because only the existence of a master row still carrying the -1
                // marker matters; the parameter set and the data layer are built only in that
                // case.
                sb.Append("SELECT TOP 1 * ");
                sb.AppendFormat("FROM {0} RDT ", Entity.RigheArticoli.Master.TableName);
                sb.Append("WHERE ValoreUnitario = -1 ");
                db.ExecuteRead(dtNuoveRigheArticoli, sb.ToString());
                if (dtNuoveRigheArticoli.Rows.Count > 0)
                {
                    DataParameters prms = new DataParameters();
                    prms.Add(new DataParameter("Deposito", DataType.String, Entity.Deposito));
                    prms.Add(new DataParameter("DataCalcolo", DataType.Date, Entity.DataCalcolo));
                    prms.Add(new DataParameter("TipoValorizzazione", DataType.Int, Entity.TipoValorizzazione));
                    prms.Add(new DataParameter("TipoVisualizzazioneGiacenza", DataType.Int, Entity.TipoVisualizzazioneGiacenza));

                    // The first two entries of the returned list become the ArticoloDa and
                    // ArticoloA range bounds passed below.
                    List<string> articoliDaA = UtilityGestionale.CodiciDaA("", "", 50, true);
                    prms.Add(new DataParameter("@ArticoloDa", DataType.String, articoliDaA[0]));
                    prms.Add(new DataParameter("@ArticoloA", DataType.String, articoliDaA[1]));

                    prms.Add(new DataParameter("Descrizione", DataType.String, ""));
                    prms.Add(new DataParameter("CategoriaMerceologica", DataType.String, ""));
                    prms.Add(new DataParameter("CategoriaStatistica", DataType.String, ""));
                    prms.Add(new DataParameter("Famiglia", DataType.String, ""));
                    prms.Add(new DataParameter("Classe", DataType.String, ""));
                    prms.Add(new DataParameter("Natura", DataType.String, ""));
                    prms.Add(new DataParameter("Marca", DataType.String, ""));
                    prms.Add(new DataParameter("Modello", DataType.String, ""));
                    prms.Add(new DataParameter("CategoriaProvvigioni", DataType.String, ""));
                    prms.Add(new DataParameter("Reparto", DataType.String, ""));
                    prms.Add(new DataParameter("CategoriaValorizzazione", DataType.String, ""));
                    prms.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));
                    prms.Add(new DataParameter("TipoInventario", DataType.Int, 0));

                    InventarioMagazzinoDataLayer inventarioMagazzinoDataLayer = CreateDataLayer<InventarioMagazzinoDataLayer>("InventarioMagazzinoDataLayer");
                    // Receives both work table names, so the valorization works on the same master
                    // and slave tables this method has been filling.
                    inventarioMagazzinoDataLayer.ValorizzaArticoliImportati(Entity.RigheArticoli.Master.TableName, Entity.RigheArticoli.Slave.TableName, prms);
                }
                #endregion

                #region Articoli non gestiti

                //questo serve solo per articoli non gestiti per inserire i vari dettagli specificati sul file
                if (Entity.ElencoVuoto)
                {
                    // The detail insert for the ElencoVuoto case, placed after valorization.
                    AggiungiDettagliDaFile(fileDaImportare);
                }
                #endregion

                #region Righe Matricola
                //forzo per le matricole qt = 1 e rigo aggiunto
                AggiungiRigheMatricola(fileDaImportare.DettagliImportatiTable.TableName);
                #endregion

                #region Lotti
                //sostituisco il codice lotto provvisorio con quello definitivo
                AggiornaRigheLottoDaAssegnare();
                #endregion

                #region aggiornamento righe lotto matricola

                // Second key-match update, run after the serial rows have been expanded and the
                // lot codes replaced. A serial-managed slave row takes the file quantity only when
                // the matching file line has quantity 1 or less, so a line with quantity 4 leaves
                // the one-unit serial rows unchanged. Slave rows whose marker lot was replaced by
                // a generated code no longer match a staging line still holding the marker.
                sb.Clear();
                sb.AppendFormat("UPDATE {0} ",  Entity.RigheArticoli.Slave.TableName);
                sb.Append("SET GiacenzaFisica = AI.Quantita, ");
                sb.Append("QuantitaRettifica = AI.Quantita - Giacenza, ImportatoDaFile = 1 ");
                sb.AppendFormat("FROM {0} RDT ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("CROSS APPLY (SELECT AIT.Quantita ");
                sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                sb.Append("WHERE RDT.Articolo = AIT.CodArt AND ISNULL(RDT.Lotto,'') = ISNULL(AIT.Lotto,'') AND ISNULL(RDT.Matricola,'') = ISNULL(AIT.Matricola,'') AND (RDT.GestitoMatricole = 0 OR (RDT.GestitoMatricole = 1 AND AIT.Quantita <= 1)) ");
                sb.Append("AND ISNULL(RDT.Variante1,'') = ISNULL(AIT.Variante1,'') AND ISNULL(RDT.Variante2,'') = ISNULL(AIT.Variante2,'') ");
                sb.Append("AND ISNULL(RDT.Variante3,'') = ISNULL(AIT.Variante3,'') AND ISNULL(RDT.Variante4,'') = ISNULL(AIT.Variante4,'') AND ISNULL(RDT.Variante5,'') = ISNULL(AIT.Variante5,'') ");
                sb.Append("AND ISNULL(RDT.CoordinataX,'') = ISNULL(AIT.CoordinataX,'') AND ISNULL(RDT.CoordinataY,'') = ISNULL(AIT.CoordinataY,'') ");
                sb.Append("AND ISNULL(RDT.CoordinataZ,'') = ISNULL(AIT.CoordinataZ,'') AND ISNULL(RDT.CoordinataW,'') = ISNULL(AIT.CoordinataW,'')) AI ");
                db.ExecuteCommand(sb.ToString());

                // Loads the schema again and checks whether any of its columns has code
                // ValoreUnitario. Only then is the file's highest unit value per article written
                // back over the master value, which replaces what valorization may have set;
                // without that column the valorized costs are kept.
                if ((from r in Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(base.AlbeTor, Entity.SchemaImportazione).Righe where r.Codice == "ValoreUnitario" select r).Count() > 0)
                {
                    sb.Clear();
                    sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoli.Master.TableName);
                    sb.Append("SET ValoreUnitario = AI.ValoreUnitario ");
                    sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoli.Master.TableName);
                    sb.Append("CROSS APPLY (SELECT Quantita = SUM(AIT.Quantita), ValoreUnitario = MAX(AIT.ValoreUnitario), NrArt = Count(AIT.CodArt) ");
                    sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
                    sb.Append("WHERE RAT.Articolo = AIT.CodArt GROUP BY AIT.CodArt) AI ");
                    db.ExecuteCommand(sb.ToString());
                }
                #endregion

                //imposto giacenza fisica riga principale
                sb.Clear();
                // Recomputes each master row from the sum of its slave rows. Example: slave rows
                // for A with 1, 1 and 3 give GiacenzaFisica 5 and QuantitaRettifica 5 minus the
                // master Giacenza. Articles with no slave rows get no CROSS APPLY row and keep the
                // values set earlier.
                sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoli.Master.TableName);
                sb.Append("SET GiacenzaFisica = SUB.GiacenzaFisicaTotale, ");
                sb.Append("QuantitaRettifica =  SUB.GiacenzaFisicaTotale - RAT.Giacenza ");
                sb.AppendFormat("FROM {0} RAT ", Entity.RigheArticoli.Master.TableName);
                sb.Append("CROSS APPLY (SELECT GiacenzaFisicaTotale = SUM(RS.GiacenzaFisica) ");
                sb.AppendFormat("FROM {0} RS ", Entity.RigheArticoli.Slave.TableName);
                sb.Append("WHERE RAT.Articolo = RS.Articolo GROUP BY RS.Articolo) SUB ");
                db.ExecuteCommand(sb.ToString());
                #endregion
            }
            // The refresh runs on both outcomes so the caller always gets the current content of
            // the master collection.
            Refresh(Entity.RigheArticoli);

            result.Data.Add(Entity.RigheArticoli);
            // Besides parse messages, this list holds anything the registry inserts appended
            // during the import, because those helpers write into the same
            // fileDaImportare.MessageList.
            result.MessageList.AddRange(fileDaImportare.MessageList);

            return result;
        }
        /// <summary>
        /// Creates missing registry entries in four passes: lots, serials, variants, coordinates.
        /// Each pass reads what is missing from staging, saves it through the matching registry
        /// engine and then runs an update against staging. All messages go into the parse result's
        /// list; since the error test on that list has already passed, failures here do not stop
        /// the rest of the import.
        /// </summary>
        private void AggiungiNuoveAnagraficheDettagli(FileDaImportareResult fileDaImportare)
        {
            //nuovi lotti
            List<Pellarex.Common.RigaDettaglioMovimentazioneBase> listaNuoviLotti = new List<Pellarex.Common.RigaDettaglioMovimentazioneBase>();
            // The read, insert and update helpers are virtual, so a derived engine can replace any
            // single step of a pass.
            listaNuoviLotti.AddRange(GetLottiNonGestiti(fileDaImportare));
            fileDaImportare.MessageList.AddRange(InserisciLottiNonGestiti(listaNuoviLotti));
            AggiornaIdNuoviLotti(fileDaImportare);

            //nuove matricole
            List<Pellarex.Common.RigaDettaglioMovimentazioneBase> listaMatricoleNuove = new List<Pellarex.Common.RigaDettaglioMovimentazioneBase>();
            listaMatricoleNuove.AddRange(GetMatricoleNonGestite(fileDaImportare));
            fileDaImportare.MessageList.AddRange(InserisciMatricoleNonGestite(listaMatricoleNuove));
            AggiornaIdNuoveMatricole(fileDaImportare);

            //nuove varianti
            List<RigaVariante> listaNuoveVarianti = new List<RigaVariante>();
            // Positions 1 to 5 are collected into one list so that InserisciVariantiNonGestite can
            // group them by category across positions and save each category once.
            for (int i = 1; i <= 5; i++)
            {
                listaNuoveVarianti.AddRange(GetVariantiNonGestite(fileDaImportare, i));
            }
            fileDaImportare.MessageList.AddRange(InserisciVariantiNonGestite(listaNuoveVarianti));
            AggiornaIdNuoveVarianti(fileDaImportare);

            //nuove coordinate
            for (int i = 1; i <= 4; i++)
            {
                // Coordinates are handled one axis at a time (1 to 4) and saved one description
                // per call, each with its own message list.
                List<RigaCoordinata> listaNuoveCoordinate = new List<RigaCoordinata>();
                listaNuoveCoordinate.AddRange(GetCoordinateNonGestite(fileDaImportare, i));
                foreach (RigaCoordinata nuovaCoordinata in listaNuoveCoordinate)
                {
                    fileDaImportare.MessageList.AddRange(InserisciCoordinateNonGestite(nuovaCoordinata));
                }
            }
            // Runs once, after all four axes have been inserted.
            AggiornaIdNuoveCoordinate(fileDaImportare);

        }

        #region Nuovi LOTTI

        /// <summary>
        /// Lists (article, lot) pairs from staging for lot-managed articles whose non-empty lot has
        /// no entry in MAGAnagraficaLotti, ordered by article and lot. There is no DISTINCT, so a
        /// pair found on several staging lines appears several times in the list.
        /// </summary>
        protected virtual List<RigaDettaglioMovimentazioneBase> GetLottiNonGestiti(FileDaImportareResult fileDaImportare)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable dtLotti = new DataTable();
            sb.Clear();
            sb.Append("SELECT Articolo = AIT.CodArt, Lotto = ISNULL(AIT.Lotto,'') ");
            sb.Append("FROM " + fileDaImportare.DettagliImportatiTable.TableName + " AIT ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON AIT.CodArt = AL.CodArt AND AIT.Lotto = AL.CodLotto ");
            sb.Append("WHERE AA.GestitoLotti = 1 AND ISNULL(AL.IdLotto,0) = 0 AND ISNULL(AIT.Lotto,'') <> '' ");
            sb.Append("ORDER BY AIT.CodArt, ISNULL(AIT.Lotto,'') ");

            return db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sb.ToString());
        }

        /// <summary>
        /// Saves each new lot through the lot registry engine, each in its own transaction, with
        /// the calculation date as load date and year. The messages of all iterations are collected
        /// in one list, and each item is saved only when its own check reports no error.
        /// </summary>
        protected virtual MessageList InserisciLottiNonGestiti(List<RigaDettaglioMovimentazioneBase> nuoviLotti)
        {
            MessageList messageList = new MessageList();

            // OrderBy is a stable sort, so within each article the lots keep the order given by
            // the query's ORDER BY.
            foreach (RigaDettaglioMovimentazioneBase nuovoLotto in nuoviLotti.OrderBy(a => a.Articolo))
            {
                // A new engine is created per lot, so entity state from one lot never carries into
                // the next one.
                AnagraficaLottiEngine engine = this.CreateEngine<AnagraficaLottiEngine>("AnagraficaLotti");
                AnagraficaLottiEntity entity = engine.ExecuteRead<AnagraficaLottiEntity>();

                entity.Articolo = nuovoLotto.Articolo;
                entity.Lotto = nuovoLotto.Lotto;
                entity.Descrizione = nuovoLotto.Lotto;
                entity.Anno = Entity.DataCalcolo.Year;
                entity.DataCarico = Entity.DataCalcolo;

                entity.WarningOff = true;
                
                MessageList messaggiLotto = new MessageList();
                engine.ExecuteCheckEntity(messaggiLotto);
                messageList.AddRange(messaggiLotto);
                // Both conditions are required: the entity must report itself validated and this
                // lot's own check list must be free of errors.
                if (entity.IsValidated && !messaggiLotto.HasErrors)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);

                        db.CommitTransaction();

                        
                    }
                    catch (Exception ex)
                    {
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        // A duplicate key is recognised only from the exception text, in English
                        // or Italian, and both parts must match: the message has to contain
                        // "PRIMARY KEY" and one of the two duplicate phrases. Any other failure is
                        // reported with its raw message.
                        if (ex.Message.ToString().ToUpper().Contains("PRIMARY KEY"))
                        {
                            if (ex.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") || ex.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA"))
                            {
                                messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { "Codice già esistente" }));
                                // Skips the generic error message below; the loop would move on to
                                // the next lot anyway.
                                continue;
                            }
                        }
                        messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));
                    }
                }

            }

            return messageList;
        }

        /// <summary>
        /// Applies the same join and filter as GetLottiNonGestiti, but as an update of the IdLotto
        /// column of the staging lines.
        /// </summary>
        protected virtual void AggiornaIdNuoviLotti(FileDaImportareResult fileDaImportare)
        {
            DataTable dtFileImport = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdLotto = ISNULL(AL.IdLotto,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON AIT.CodArt = AL.CodArt AND AIT.Lotto = AL.CodLotto ");
            sb.Append("WHERE AA.GestitoLotti = 1 AND ISNULL(AL.IdLotto,0) = 0 AND ISNULL(AIT.Lotto,'') <> '' ");
            db.ExecuteCommand(sb.ToString());
        }

        #endregion

        #region Nuove MATRICOLE

        /// <summary>
        /// Serial counterpart of GetLottiNonGestiti: pairs of article and non-empty serial for
        /// serial-managed articles with no entry in MAGAnagraficaMatricole, ordered by article and
        /// serial, without DISTINCT.
        /// </summary>
        protected virtual List<RigaDettaglioMovimentazioneBase> GetMatricoleNonGestite(FileDaImportareResult fileDaImportare)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable dtMatricole = new DataTable();
            sb.Clear();
            sb.Append("SELECT Articolo = AIT.CodArt, Matricola = ISNULL(AIT.Matricola,'') ");
            sb.Append("FROM " + fileDaImportare.DettagliImportatiTable.TableName + " AIT ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON AIT.CodArt = AM.CodArt AND AIT.Matricola = AM.CodMatricola ");
            sb.Append("WHERE AA.GestitoMatricole = 1 AND ISNULL(AM.IdMatricola,0) = 0 AND ISNULL(AIT.Matricola,'') <> '' ");
            sb.Append("ORDER BY AIT.CodArt, ISNULL(AIT.Matricola,'') ");

            return db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sb.ToString());
        }

        /// <summary>
        /// Mirrors InserisciLottiNonGestiti for serials, including the per-item check and the
        /// duplicate-key handling.
        /// </summary>
        protected virtual MessageList InserisciMatricoleNonGestite(List<RigaDettaglioMovimentazioneBase> nuoveMatricole)
        {
            MessageList messageList = new MessageList();

            foreach (RigaDettaglioMovimentazioneBase nuovaMatricola in nuoveMatricole.OrderBy(a => a.Articolo))
            {
                // As for lots, one engine and one entity per serial, read with no key and then
                // filled from the list item.
                AnagraficaMatricoleEngine engine = this.CreateEngine<AnagraficaMatricoleEngine>("AnagraficaMatricole");
                AnagraficaMatricoleEntity entity = engine.ExecuteRead<AnagraficaMatricoleEntity>();

                entity.Articolo = nuovaMatricola.Articolo;
                
                entity.Matricola = nuovaMatricola.Matricola;
                entity.Descrizione = nuovaMatricola.Matricola;
                entity.Anno = Entity.DataCalcolo.Year;
                entity.DataCarico = Entity.DataCalcolo;

                entity.WarningOff = true;

                MessageList messaggiMatricola = new MessageList();
                engine.ExecuteCheckEntity(messaggiMatricola);
                messageList.AddRange(messaggiMatricola);
                // Saving depends only on this serial's own check messages, so a failing serial
                // does not block the next ones.
                if (entity.IsValidated && !messaggiMatricola.HasErrors)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);

                        db.CommitTransaction();

                       
                    }
                    catch (Exception ex)
                    {
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        if (ex.Message.ToString().ToUpper().Contains("PRIMARY KEY"))
                        {
                            if (ex.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") || ex.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA"))
                            {
                                messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { "Codice già esistente" }));
                                continue;
                            }
                        }
                        messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));
                    }
                }

            }

            return messageList;
        }

        /// <summary>
        /// Applies the same join and filter as GetMatricoleNonGestite, as an update of the staging
        /// IdMatricola column.
        /// </summary>
        protected virtual void AggiornaIdNuoveMatricole(FileDaImportareResult fileDaImportare)
        {
            DataTable dtFileImport = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdMatricola = ISNULL(AM.IdMatricola,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON AIT.CodArt = AM.CodArt AND AIT.Matricola = AM.CodMatricola ");
            sb.Append("WHERE AA.GestitoMatricole = 1 AND ISNULL(AM.IdMatricola,0) = 0 AND ISNULL(AIT.Matricola,'') <> '' ");
            db.ExecuteCommand(sb.ToString());
        }

        #endregion

        #region Nuove VARIANTI

        /// <summary>
        /// For variant position i (1 to 5, inserted into the column names), returns category code
        /// and description of staging values that have no row in MAGVariantiRighe for the article's
        /// category at that position. Only articles with variants enabled, categories with
        /// DimensioneCodVariante 0 and non-empty values are included; the result is ordered by
        /// category and value.
        /// </summary>
        protected virtual List<RigaVariante> GetVariantiNonGestite(FileDaImportareResult fileDaImportare, int i)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable dtVarianti = new DataTable();
            sb.Clear();
            sb.Append(string.Format("SELECT VT.CodCategoriaVariante, Descrizione = ISNULL(AIT.Variante{0},'') ", i));
            sb.Append("FROM " + fileDaImportare.DettagliImportatiTable.TableName + " AIT ");
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("INNER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append(string.Format("INNER JOIN MAGVariantiTeste VT ON AV.CodCategoriaVariante{0} = VT.CodCategoriaVariante ", i));
            sb.Append(string.Format("LEFT JOIN MAGVariantiRighe VR ON AV.CodCategoriaVariante{0} = VR.CodCategoriaVariante AND AIT.Variante{1} = VR.Descrizione ", i, i));
            sb.Append(string.Format("WHERE AA.GestitoVarianti = 1 AND VT.DimensioneCodVariante = 0 AND ISNULL(VR.IdVariante,0) = 0 AND ISNULL(AIT.Variante{0},'') <> '' ", i));
            sb.Append(string.Format("ORDER BY VT.CodCategoriaVariante, AIT.Variante{0} ", i));

            return db.ExecuteRead<List<RigaVariante>>(sb.ToString());
        }

        /// <summary>
        /// Saves new variants per category: each distinct category is loaded once, its new
        /// descriptions are appended as rows, and the category is updated in a single transaction.
        /// Example: counter value 40, category C with new descriptions "B" and "A" gives A the ID
        /// 41 and B the ID 42, because rows are added in description order.
        /// </summary>
        protected virtual MessageList InserisciVariantiNonGestite(List<RigaVariante> nuoveVarianti)
        {
            MessageList messageList = new MessageList();
            AnagraficaVariantiEngine engine = null;
            AnagraficaVariantiEntity entity = null;
            string categoria = string.Empty;
            foreach (string categoria1 in nuoveVarianti.Select(a => a.CategoriaVariante).Distinct().ToList())
            {
                // A new engine is created per category, and the entity is loaded by category code
                // so the new rows are appended to that category's existing ones.
                engine = this.CreateEngine<AnagraficaVariantiEngine>("CategorieVarianti");
                entity = engine.ExecuteRead<AnagraficaVariantiEntity>(categoria1);
                List<RigaVariante> varianti = nuoveVarianti.Where(a => a.CategoriaVariante == categoria1).ToList();

                // The starting ID is read once per category and then incremented in memory for
                // each new row.
                int idVariante = this.GetNewIdVariante();
                foreach (RigaVariante variante in varianti.OrderBy(a => a.Descrizione))
                {
                    RigaVariante varianteRiga = new RigaVariante();
                    varianteRiga.CategoriaVariante = entity.CategoriaVariante;
                    varianteRiga.IdVariante = idVariante;
                    varianteRiga.Descrizione = variante.Descrizione;
                    entity.RigheVarianti.Add(varianteRiga);
                    idVariante++;
                }
                entity.WarningOff = true;
                // Unlike lots and serials, the check writes into the shared list, so once any
                // category has produced an error, HasErrors stays true and later categories in the
                // loop are not saved.
                engine.ExecuteCheckEntity(messageList);
                if (entity.IsValidated && !messageList.HasErrors)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    try
                    {
                        db.Open();
                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);

                        db.CommitTransaction();

                        
                    }
                    catch (Exception ex)
                    {
                        if (db.IsTranctionActive)
                        {
                            db.RollbackTransaction();
                        }
                        if (ex.Message.ToString().ToUpper().Contains("PRIMARY KEY"))
                        {
                            if (ex.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") || ex.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA"))
                            {
                                messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { "Codice già esistente" }));
                                // Ends this category's iteration without adding the raw exception
                                // message.
                                continue;
                            }
                        }
                        messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));
                    }
                }
            }

            return messageList;
        }

        /// <summary>
        /// Returns the IDCounter stored for MAGVariantiRighe in SysCounters plus one; this is the
        /// first ID handed out by InserisciVariantiNonGestite.
        /// </summary>
        protected virtual int GetNewIdVariante()
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("SELECT MAXIdRiga = IDCounter FROM SysCounters WHERE TableName = 'MAGVariantiRighe'  ");
            return db.ExecuteScalar<int>(sb.ToString()) + 1;
        }

        /// <summary>
        /// Five updates, one per variant position, each joining the staging value to
        /// MAGVariantiRighe through the category assigned to that position. Each touches only
        /// staging lines whose ID for that position is still 0 or NULL and whose description is not
        /// empty, so IDs already set stay as they are.
        /// </summary>
        protected virtual void AggiornaIdNuoveVarianti(FileDaImportareResult fileDaImportare)
        {
            DataTable dtFileImport = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdVariante1 = ISNULL(V1.IdVariante,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON AV.CodCategoriaVariante1 = V1.CodCategoriaVariante AND AIT.Variante1 = V1.Descrizione ");
            sb.Append("WHERE AA.GestitoVarianti = 1 AND ISNULL(AIT.IdVariante1,0) = 0 AND ISNULL(AIT.Variante1,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdVariante2 = ISNULL(V2.IdVariante,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON AV.CodCategoriaVariante2 = V2.CodCategoriaVariante AND AIT.Variante2 = V2.Descrizione ");
            sb.Append("WHERE AA.GestitoVarianti = 2 AND ISNULL(AIT.IdVariante2,0) = 0 AND ISNULL(AIT.Variante2,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdVariante3 = ISNULL(V3.IdVariante,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON AV.CodCategoriaVariante3 = V3.CodCategoriaVariante AND AIT.Variante3 = V3.Descrizione ");
            sb.Append("WHERE AA.GestitoVarianti = 3 AND ISNULL(AIT.IdVariante3,0) = 0 AND ISNULL(AIT.Variante3,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdVariante4 = ISNULL(V4.IdVariante,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON AV.CodCategoriaVariante4 = V4.CodCategoriaVariante AND AIT.Variante4 = V4.Descrizione ");
            sb.Append("WHERE AA.GestitoVarianti = 4 AND ISNULL(AIT.IdVariante4,0) = 0 AND ISNULL(AIT.Variante4,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdVariante5 = ISNULL(V5.IdVariante,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AA.CodArt = AIT.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON AV.CodCategoriaVariante5 = V5.CodCategoriaVariante AND AIT.Variante5 = V5.Descrizione ");
            sb.Append("WHERE AA.GestitoVarianti = 5 AND ISNULL(AIT.IdVariante5,0) = 0 AND ISNULL(AIT.Variante5,'') <> '' ");
            db.ExecuteCommand(sb.ToString());
        }

        #endregion

        #region Nuove COORDINATE


        /// <summary>
        /// Maps axis number i to a letter (1 X, 2 Y, 3 Z, 4 W) and returns staging descriptions on
        /// that axis with no matching coordinate. A registry coordinate matches if its description
        /// is equal and its type is 0 or i, so type 0 serves every axis. Example: for i = 2, a
        /// description registered only with type 1 counts as missing on Y. Any other i leaves the
        /// letter empty. There is no DISTINCT, so repeated descriptions come back once per staging
        /// line.
        /// </summary>
        protected virtual List<RigaCoordinata> GetCoordinateNonGestite(FileDaImportareResult fileDaImportare, int i)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            DataTable dtLotti = new DataTable();
            string vCoordinata = string.Empty;
            switch (i)
            {
                case 1:
                    vCoordinata = "X";
                    break;
                case 2:
                    vCoordinata = "Y";
                    break;
                case 3:
                    vCoordinata = "Z";
                    break;
                case 4:
                    vCoordinata = "W";
                    break;
            }
            sb.Clear();
            // The returned TipoCoordinata is the axis number itself, which is then stored as the
            // new coordinate's type.
            sb.Append(string.Format("SELECT IdCoordinata{0} = ISNULL(C{1}.IdCoordinata,0), TipoCoordinata = {2}, Descrizione = ISNULL(AIT.Coordinata{3}, '') ", vCoordinata, vCoordinata, i, vCoordinata));
            sb.Append("FROM " + fileDaImportare.DettagliImportatiTable.TableName + " AIT ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate C" + vCoordinata + " ");
            sb.Append(string.Format("ON AIT.Coordinata{0} = C{1}.Descrizione AND (C{2}.TipoCoordinata = 0 OR C{3}.TipoCoordinata = {4}) ", vCoordinata, vCoordinata, vCoordinata, vCoordinata, i));
            sb.Append("WHERE ISNULL(C" + vCoordinata + ".IdCoordinata,0) = 0 " + " AND ISNULL(AIT.Coordinata" + vCoordinata + ",'') <> '' ");

            return db.ExecuteRead<List<RigaCoordinata>>(sb.ToString());
        }

        /// <summary>
        /// Saves a single coordinate with its own message list, so an error for one description
        /// does not prevent the next one from being saved.
        /// </summary>
        protected virtual MessageList InserisciCoordinateNonGestite(RigaCoordinata nuovaCoordinata)
        {
            MessageList messageList = new MessageList();

            CoordinateEngine engine = this.CreateEngine<CoordinateEngine>("Coordinate");
            CoordinateEntity entity = engine.ExecuteRead<CoordinateEntity>();
            entity.Descrizione = nuovaCoordinata.Descrizione;
            entity.TipoCoordinata = nuovaCoordinata.TipoCoordinata;
            entity.WarningOff = true;
            engine.ExecuteCheckEntity(messageList);
            if (entity.IsValidated && !messageList.HasErrors)
            {
                DataDB db = DataDBFactory.DBCreate();
                try
                {
                    db.Open();
                    db.BeginTransaction();

                    engine.ExecuteUpdate(db);

                    db.CommitTransaction();

                  
                }
                catch (Exception ex)
                {
                    if (db.IsTranctionActive)
                    {
                        db.RollbackTransaction();
                    }
                    if (ex.Message.ToString().ToUpper().Contains("PRIMARY KEY"))
                    {
                        if (ex.Message.ToString().ToUpper().Contains("CANNOT INSERT DUPLICATE KEY") || ex.Message.ToString().ToUpper().Contains("POSSIBILE INSERIRE LA CHIAVE DUPLICATA"))
                        {
                            messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { "Codice già esistente" }));
                            // On a duplicate key the method returns at once with the short message
                            // instead of the raw exception text.
                            return messageList;
                        }
                    }
                    messageList.Add(new MessageItem("{0}", -1, MessageType.Error, new string[] { ex.Message.ToString() }));
                }
            }



            return messageList;
        }

        /// <summary>
        /// Four updates, one per axis, using the same description-and-type rule as
        /// GetCoordinateNonGestite (type 0 or the axis number: 1 X, 2 Y, 3 Z, 4 W) and the same
        /// filter on the registry join.
        /// </summary>
        protected virtual void AggiornaIdNuoveCoordinate(FileDaImportareResult fileDaImportare)
        {
            DataTable dtFileImport = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ");
            sb.Append("ON AIT.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
            sb.Append("WHERE ISNULL(CX.IdCoordinata,0) = 0  AND ISNULL(AIT.CoordinataX,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ");
            sb.Append("ON AIT.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
            sb.Append("WHERE ISNULL(CY.IdCoordinata,0) = 0  AND ISNULL(AIT.CoordinataY,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
            sb.Append("ON AIT.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
            sb.Append("WHERE ISNULL(CZ.IdCoordinata,0) = 0  AND ISNULL(AIT.CoordinataZ,'') <> '' ");
            db.ExecuteCommand(sb.ToString());

            sb.Clear();
            sb.Append("UPDATE AIT SET ");
            sb.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0) ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ");
            sb.Append("ON AIT.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
            sb.Append("WHERE ISNULL(CW.IdCoordinata,0) = 0  AND ISNULL(AIT.CoordinataW,'') <> '' ");
            db.ExecuteCommand(sb.ToString());
        }

        #endregion

        /// <summary>
        /// Inserts one slave row per distinct detail key in staging that has no slave row yet,
        /// summing the file quantities. Example: two staging lines for article A, lot L1,
        /// quantities 2 and 3 give one row with GiacenzaFisica 5. Registry IDs come from joins and
        /// default to 0 when missing; lot and serial flags come from the article registry and its
        /// numbering parameters, and location settings from the deposit of the master row. The
        /// inner join on the master table skips articles without a master row, which is why the
        /// master insert has to come first.
        /// </summary>
        private void AggiungiDettagliDaFile(FileDaImportareResult fileDaImportare)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();
            sb.Clear();
            sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoli.Slave.TableName);
            sb.Append("(IsSelected, Articolo, GiacenzaFisica, FattoreConversione, IdLotto, Lotto, IdMatricola, Matricola, ");
            sb.Append("IdVariante1, Variante1, IdVariante2, Variante2, IdVariante3, Variante3, IdVariante4, Variante4, IdVariante5, Variante5, ");
            sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ");
            sb.Append("GestitoLotti, LottiAutomatici, GeneraCodiceLottoPreSalvataggio, CodClasseNumerazioneLotti, LottiCaricoAutomatico, LottiScaricoAutomatico, ");
            sb.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, MatricoleCaricoAutomatico, MatricoleScaricoAutomatico, GestisceMatricolaEsterna, ");
            sb.Append("GestitoVarianti, NrVarianti, Deposito_GestisceUbicazioni, Deposito_NumeroCoordinate, Deposito_UbicazioniFacoltative, ImportatoDaFile, IdRiga) ");
            sb.Append("SELECT IsSelected = 0, AIT.CodArt, ");
            sb.Append("GiacenzaFisica = SUM(AIT.Quantita), ");
            // Conversion factor and IdRiga are copied from the master row, which links each new
            // detail row to its article's master row.
            sb.Append("FattoreConversione = RDM.FattoreConversione, ");
            sb.Append("IdLotto = ISNULL(AL.IdLotto,0), Lotto = ISNULL(AIT.Lotto,''), IdMatricola = ISNULL(AM.IdMatricola,0), Matricola = ISNULL(AIT.Matricola, ''), ");
            sb.Append("IdVariante1 = ISNULL(V1.IdVariante,0), Variante1 = ISNULL(AIT.Variante1,''), ");
            sb.Append("IdVariante2 = ISNULL(V2.IdVariante,0), Variante2 = ISNULL(AIT.Variante2,''), ");
            sb.Append("IdVariante3 = ISNULL(V3.IdVariante,0), Variante3 = ISNULL(AIT.Variante3,''), ");
            sb.Append("IdVariante4 = ISNULL(V4.IdVariante,0), Variante4 = ISNULL(AIT.Variante4,''), ");
            sb.Append("IdVariante5 = ISNULL(V5.IdVariante,0), Variante5 = ISNULL(AIT.Variante5,''), ");
            sb.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), CoordinataX = ISNULL(AIT.CoordinataX,''), ");
            sb.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), CoordinataY = ISNULL(AIT.CoordinataY,''), ");
            sb.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), CoordinataZ = ISNULL(AIT.CoordinataZ,''), ");
            sb.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), CoordinataW = ISNULL(AIT.CoordinataW,''), ");
            sb.Append("AA.GestitoLotti, AA.LottiAutomatici, AA.GeneraCodiceLottoPreSalvataggio, AA.CodClasseNumerazioneLotti, LottiCaricoAutomatico = PL.CaricoAutomatico, LottiScaricoAutomatico = PL.ScaricoAutomatico, ");
            sb.Append("AA.GestitoMatricole, AA.MatricoleAutomatiche, AA.GeneraCodiceMatricolaPreSalvataggio, AA.CodClasseNumerazioneMatricole, MatricoleCaricoAutomatico = PM.CaricoAutomatico, MatricoleScaricoAutomatico = PM.ScaricoAutomatico, GestisceMatricolaEsterna = AA.MatricolaEsterna, ");
            sb.Append("AA.GestitoVarianti, AA.NrVarianti, Deposito_GestisceUbicazioni = D.GestisceUbicazioni, Deposito_NumeroCoordinate = D.NumeroCoordinate, Deposito_UbicazioniFacoltative = D.UbicazioniFacoltative, ");
            sb.Append("ImportatoDaFile = 1, RDM.IdRiga ");
            sb.AppendFormat("FROM {0} AIT ", fileDaImportare.DettagliImportatiTable.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sb.Append("ON  AA.CodArt = AIT.CodArt ");
            sb.AppendFormat("INNER  JOIN {0} RDM ", Entity.RigheArticoli.Master.TableName);
            sb.Append("ON  RDM.Articolo = AIT.CodArt ");
            sb.AppendFormat("LEFT OUTER JOIN {0} RDT ", Entity.RigheArticoli.Slave.TableName);
            sb.Append("ON ISNULL(AIT.CodArt,'') = ISNULL(RDT.Articolo,'') AND ");
            sb.Append("ISNULL(AIT.Lotto,'') = ISNULL(RDT.Lotto,'') AND ");
            sb.Append("ISNULL(AIT.Matricola,'') = ISNULL(RDT.Matricola,'') AND ");
            sb.Append("ISNULL(AIT.Variante1,'') = ISNULL(RDT.Variante1,'') AND ");
            sb.Append("ISNULL(AIT.Variante2,'') = ISNULL(RDT.Variante2,'') AND ");
            sb.Append("ISNULL(AIT.Variante3,'') = ISNULL(RDT.Variante3,'') AND ");
            sb.Append("ISNULL(AIT.Variante4,'') = ISNULL(RDT.Variante4,'') AND ");
            sb.Append("ISNULL(AIT.Variante5,'') = ISNULL(RDT.Variante5,'') AND ");
            sb.Append("ISNULL(AIT.CoordinataX,'') = ISNULL(RDT.CoordinataX,'') AND ");
            sb.Append("ISNULL(AIT.CoordinataY,'') = ISNULL(RDT.CoordinataY,'') AND ");
            sb.Append("ISNULL(AIT.CoordinataZ,'') = ISNULL(RDT.CoordinataZ,'') AND ");
            sb.Append("ISNULL(AIT.CoordinataW,'') = ISNULL(RDT.CoordinataW,'') ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ");
            sb.Append("ON AIT.CodArt = AL.CodArt AND AIT.Lotto = AL.CodLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ");
            sb.Append("ON AIT.CodArt = AM.CodArt AND AIT.Matricola = AM.CodMatricola ");
            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON AV.CodCategoriaVariante1 = V1.CodCategoriaVariante AND AIT.Variante1 = V1.Descrizione ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON AV.CodCategoriaVariante2 = V2.CodCategoriaVariante AND AIT.Variante2 = V2.Descrizione ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON AV.CodCategoriaVariante3 = V3.CodCategoriaVariante AND AIT.Variante3 = V3.Descrizione ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON AV.CodCategoriaVariante4 = V4.CodCategoriaVariante AND AIT.Variante4 = V4.Descrizione ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON AV.CodCategoriaVariante5 = V5.CodCategoriaVariante AND AIT.Variante5 = V5.Descrizione ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ");
            sb.Append("ON AIT.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ");
            sb.Append("ON AIT.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
            sb.Append("ON AIT.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ");
            sb.Append("ON AIT.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
            sb.Append("LEFT OUTER JOIN MAGDepositi D ");
            sb.Append("ON RDM.Deposito = D.CodDep ");
            sb.Append("LEFT OUTER JOIN MAGParametriLotti PL ");
            sb.Append("ON AA.CodClasseNumerazioneLotti = PL.CodClasse ");
            sb.Append("LEFT OUTER JOIN MAGParametriMatricole PM ");
            sb.Append("ON AA.CodClasseNumerazioneMatricole = PM.CodClasse ");
            // RDT.Articolo IS NULL keeps only keys absent from the slave table, so rows already
            // updated by the first key-match update are not duplicated; only TipoArticolo 0
            // articles are inserted.
            sb.Append("WHERE RDT.Articolo IS NULL AND AA.TipoArticolo = 0  ");
            // Every non-aggregated column, including the article flags and deposit settings, has
            // to appear here, so any column added to the SELECT must also be added to the GROUP
            // BY.
            sb.Append("GROUP BY AIT.CodArt, ");
            sb.Append("ISNULL(AL.IdLotto,0), ISNULL(AIT.Lotto,''), ");
            sb.Append("ISNULL(AM.IdMatricola,0), ISNULL(AIT.Matricola, ''), ");
            sb.Append("ISNULL(V1.IdVariante,0), ISNULL(AIT.Variante1,''), ");
            sb.Append("ISNULL(V2.IdVariante,0), ISNULL(AIT.Variante2,''), ");
            sb.Append("ISNULL(V3.IdVariante,0), ISNULL(AIT.Variante3,''), ");
            sb.Append("ISNULL(V4.IdVariante,0), ISNULL(AIT.Variante4,''), ");
            sb.Append("ISNULL(V5.IdVariante,0), ISNULL(AIT.Variante5,''), ");
            sb.Append("ISNULL(CX.IdCoordinata,0), ISNULL(AIT.CoordinataX,''), ");
            sb.Append("ISNULL(CY.IdCoordinata,0), ISNULL(AIT.CoordinataY,''), ");
            sb.Append("ISNULL(CZ.IdCoordinata,0), ISNULL(AIT.CoordinataZ,''), ");
            sb.Append("ISNULL(CW.IdCoordinata,0), ISNULL(AIT.CoordinataW,''), ");
            sb.Append("RDM.IdRiga, RDM.FattoreConversione, ");
            sb.Append("AA.GestitoLotti, AA.LottiAutomatici, AA.GeneraCodiceLottoPreSalvataggio, AA.CodClasseNumerazioneLotti, PL.CaricoAutomatico, PL.ScaricoAutomatico, ");
            sb.Append("AA.GestitoMatricole, AA.MatricoleAutomatiche, AA.GeneraCodiceMatricolaPreSalvataggio, AA.CodClasseNumerazioneMatricole, PM.CaricoAutomatico, PM.ScaricoAutomatico, AA.MatricolaEsterna, ");
            sb.Append("AA.GestitoVarianti, AA.NrVarianti, D.GestisceUbicazioni, D.NumeroCoordinate, D.UbicazioniFacoltative ");
            db.ExecuteCommand(sb.ToString());
        }

        /// <summary>
        /// Replaces the lot placeholder in the slave table with a generated lot code for
        /// lot-managed articles that generate the code before saving. The query returns one row per
        /// slave row carrying the marker, and each update changes all marker rows of that article,
        /// so every marker row of one article ends up with the same code.
        /// </summary>
        private void AggiornaRigheLottoDaAssegnare()
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtArticoliLottiDaAssegnare = new DataTable();
            sb.AppendFormat("SELECT RS.Articolo, AA.GeneraCodiceLottoPreSalvataggio FROM {0} RS ", Entity.RigheArticoli.Slave.TableName);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON RS.Articolo = AA.CodArt ");
            sb.AppendFormat("WHERE Lotto = '{0}' AND AA.GestitoLotti = 1 ", "<Da Assegnare>");
            db.ExecuteRead(dtArticoliLottiDaAssegnare, sb.ToString());
            if (dtArticoliLottiDaAssegnare.Rows.Count > 0)
            {
                foreach (DataRow rowArticolo in dtArticoliLottiDaAssegnare.Rows)
                {
                    NumerazioneLottiMatricoleDataLayer dataLayerNumerazioni = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                    string lotto = "<Da Assegnare>";
                    // Articles without GeneraCodiceLottoPreSalvataggio keep the marker in their
                    // slave rows.
                    if (rowArticolo.GetField<bool>("GeneraCodiceLottoPreSalvataggio"))
                    {
                        // The code is requested with the application date of the current user
                        // context, not with the inventory calculation date.
                        lotto = dataLayerNumerazioni.GetCodice<ParametriLotti>(true, rowArticolo.GetField<string>("Articolo"), UserContext.Current.DataApplicazione.Date);
                        DataParameters parameters = new DataParameters();
                        parameters.Add(new DataParameter("@Lotto", DataType.String, lotto ?? string.Empty));
                        parameters.Add(new DataParameter("@Articolo", DataType.String, rowArticolo.GetField<string>("Articolo") ?? string.Empty));
                        sb.Clear();
                        sb.AppendFormat("UPDATE {0} ", Entity.RigheArticoli.Slave.TableName);
                        sb.Append("SET Lotto = @Lotto ");
                        sb.AppendFormat("WHERE Articolo = @Articolo AND Lotto = '{0}' ", "<Da Assegnare>");
                        db.ExecuteCommand(sb.ToString(), parameters);
                    }
                }
            }
        }

        /// <summary>
        /// Expands serial-managed articles into one slave row per unit. For each staging line
        /// joined to its master row, if the file quantity exceeds Giacenza and Giacenza is
        /// positive, it inserts (quantity minus Giacenza) rows of one unit each. Example: quantity
        /// 5, Giacenza 3 gives 2 rows; with Giacenza 0 nothing is added.
        /// </summary>
        private void AggiungiRigheMatricola(string tabellaRigheDaImportare)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            //cancello tutte righe del dettaglio con matricola da assegnare
            sb.AppendFormat("DELETE {0} WHERE Matricola = '{1}'", Entity.RigheArticoli.Slave.TableName, "<Da Assegnare>");
            // Deleting first leaves the rows inserted below as the only ones in the slave table
            // that can carry the marker serial.
            db.ExecuteCommand(sb.ToString());
            DataTable dtArticoliMatricoleDaCreare = new DataTable();
            sb.Clear();
            // Reads every staging line of serial-managed articles together with the whole master
            // row; Quantita, Giacenza, MatricoleCaricoAutomatico and the detail fields are then
            // read from this combined row.
            sb.AppendFormat("SELECT AIT.*, RDM.*, AA.GeneraCodiceMatricolaPreSalvataggio FROM {0} AIT ", tabellaRigheDaImportare);
            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ON AIT.CodArt = AA.CodArt ");
            sb.AppendFormat("INNER  JOIN {0} RDM ", Entity.RigheArticoli.Master.TableName);
            sb.Append("ON  RDM.Articolo = AIT.CodArt ");
            sb.Append("WHERE AA.GestitoMatricole = 1 ");
            db.ExecuteRead(dtArticoliMatricoleDaCreare, sb.ToString());
            if (dtArticoliMatricoleDaCreare.Rows.Count > 0)
            {
                foreach (DataRow rowArticolo in dtArticoliMatricoleDaCreare.Rows)
                {
                    if (rowArticolo.GetField<decimal>("Quantita") > rowArticolo.GetField<decimal>("Giacenza") &&
                        rowArticolo.GetField<decimal>("Giacenza") > 0)
                    {
                        // Convert.ToInt32 on a decimal rounds to the nearest integer, with ties
                        // going to the even value: a difference of 2.5 gives 2 and 3.5 gives 4.
                        int numMatricoleDaAggiungere = Convert.ToInt32(rowArticolo.GetField<decimal>("Quantita") - rowArticolo.GetField<decimal>("Giacenza"));
                        NumerazioneLottiMatricoleDataLayer dataLayerNumerazioni = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                        string matricola = string.Empty;
                        // The starting serial is empty, or the marker when automatic loading is
                        // set for the article; without generated codes, every row created for this
                        // line gets the same value.
                        if (rowArticolo.GetField<bool>("MatricoleCaricoAutomatico"))
                        {
                            matricola = "<Da Assegnare>";
                        }
                        DataParameters parametriArticolo = new DataParameters();
                        parametriArticolo.Add(new DataParameter("@Articolo", DataType.String, rowArticolo.GetField<string>("CodArt") ?? string.Empty));
                        sb.Clear();
                        // The new rows are numbered after the highest NrDettaglioMovimentazione
                        // already present for this article in the slave table.
                        sb.AppendFormat("SELECT MAX(NrDettaglioMovimentazione) As NrDettaglioMovimentazione FROM {0} WHERE Articolo = @Articolo",
                            Entity.RigheArticoli.Slave.TableName);
                        int NrDettaglioMovimentazione = db.ExecuteScalar<int>(sb.ToString(), parametriArticolo);
                        //creo le matricole
                        for (int i = 1; i <= numMatricoleDaAggiungere; i++)
                        {
                            // With pre-save code generation, a new serial is requested on every
                            // pass, so each unit row gets its own code.
                            if (rowArticolo.GetField<bool>("GeneraCodiceMatricolaPreSalvataggio"))
                            {
                                matricola = dataLayerNumerazioni.GetCodice<ParametriMatricole>(true, rowArticolo.GetField<string>("CodArt"), UserContext.Current.DataApplicazione.Date);
                            }
                            DataParameters parametriMatricola = new DataParameters();
                            parametriMatricola.Add(new DataParameter("@Matricola", DataType.String, matricola ?? string.Empty));
                            parametriMatricola.Add(new DataParameter("@CodArt", DataType.String, rowArticolo.GetField<string>("CodArt") ?? string.Empty));
                            sb.Clear();
                            sb.AppendFormat("INSERT INTO {0} ", Entity.RigheArticoli.Slave.TableName);
                            sb.Append("(IsSelected, NrDettaglioMovimentazione, Articolo, GiacenzaFisica, QuantitaRettifica, IdLotto, Lotto, IdMatricola, Matricola, ");
                            sb.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, ");
                            sb.Append("IdVariante1, Variante1, IdVariante2, Variante2, IdVariante3, Variante3, IdVariante4, Variante4, IdVariante5, Variante5, ");
                            sb.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ImportatoDaFile, IdRiga) ");
                            // The pre-increment means the first new row gets the current maximum
                            // plus one; the number is written into the SQL text as a literal.
                            sb.AppendFormat("SELECT IsSelected = 0, {0},  AIT.CodArt, ", ++NrDettaglioMovimentazione);
                            // Each expanded row holds exactly one unit, and its adjustment is also
                            // 1.
                            sb.Append("GiacenzaFisica = 1, QuantitaRettifica = 1, ");
                            sb.Append("IdLotto = ISNULL(AL.IdLotto,0), Lotto = ISNULL(AIT.Lotto,''), IdMatricola = ISNULL(AM.IdMatricola,0), Matricola = @Matricola,  ");
                            sb.Append("GestitoMatricole = RDM.GestitoMatricole, MatricoleAutomatiche = RDM.MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio = RDM.GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole = RDM.CodClasseNumerazioneMatricole, ");
                            sb.Append("IdVariante1 = ISNULL(V1.IdVariante,0), Variante1 = ISNULL(AIT.Variante1,''), ");
                            sb.Append("IdVariante2 = ISNULL(V2.IdVariante,0), Variante2 = ISNULL(AIT.Variante2,''), ");
                            sb.Append("IdVariante3 = ISNULL(V3.IdVariante,0), Variante3 = ISNULL(AIT.Variante3,''), ");
                            sb.Append("IdVariante4 = ISNULL(V4.IdVariante,0), Variante4 = ISNULL(AIT.Variante4,''), ");
                            sb.Append("IdVariante5 = ISNULL(V5.IdVariante,0), Variante5 = ISNULL(AIT.Variante5,''), ");
                            sb.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), CoordinataX = ISNULL(AIT.CoordinataX,''), ");
                            sb.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), CoordinataY = ISNULL(AIT.CoordinataY,''), ");
                            sb.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), CoordinataZ = ISNULL(AIT.CoordinataZ,''), ");
                            sb.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), CoordinataW = ISNULL(AIT.CoordinataW,''), ");
                            sb.Append("ImportatoDaFile = CAST(1 AS BIT), RDM.IdRiga ");
                            sb.AppendFormat("FROM {0} AIT ", tabellaRigheDaImportare);
                            sb.Append("INNER JOIN MAGAnagraficaArticoli AA ");
                            sb.Append("ON  AA.CodArt = AIT.CodArt ");
                            sb.AppendFormat("INNER  JOIN {0} RDM ", Entity.RigheArticoli.Master.TableName);
                            sb.Append("ON  RDM.Articolo = AIT.CodArt ");
                            sb.AppendFormat("LEFT OUTER JOIN {0} RDT ", Entity.RigheArticoli.Slave.TableName);
                            sb.Append("ON ISNULL(AIT.CodArt,'') = ISNULL(RDT.Articolo,'') AND ");
                            sb.Append("ISNULL(AIT.Lotto,'') = ISNULL(RDT.Lotto,'') AND ");
                            sb.Append("ISNULL(AIT.Matricola,'') = ISNULL(RDT.Matricola,'') AND ");
                            sb.Append("ISNULL(AIT.Variante1,'') = ISNULL(RDT.Variante1,'') AND ");
                            sb.Append("ISNULL(AIT.Variante2,'') = ISNULL(RDT.Variante2,'') AND ");
                            sb.Append("ISNULL(AIT.Variante3,'') = ISNULL(RDT.Variante3,'') AND ");
                            sb.Append("ISNULL(AIT.Variante4,'') = ISNULL(RDT.Variante4,'') AND ");
                            sb.Append("ISNULL(AIT.Variante5,'') = ISNULL(RDT.Variante5,'') AND ");
                            sb.Append("ISNULL(AIT.CoordinataX,'') = ISNULL(RDT.CoordinataX,'') AND ");
                            sb.Append("ISNULL(AIT.CoordinataY,'') = ISNULL(RDT.CoordinataY,'') AND ");
                            sb.Append("ISNULL(AIT.CoordinataZ,'') = ISNULL(RDT.CoordinataZ,'') AND ");
                            sb.Append("ISNULL(AIT.CoordinataW,'') = ISNULL(RDT.CoordinataW,'') ");
                            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ");
                            sb.Append("ON AIT.CodArt = AL.CodArt AND AIT.Lotto = AL.CodLotto ");
                            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ");
                            sb.Append("ON AIT.CodArt = AM.CodArt AND AIT.Matricola = AM.CodMatricola ");
                            sb.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON AV.CodCategoriaVariante1 = V1.CodCategoriaVariante AND AIT.Variante1 = V1.Descrizione ");
                            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON AV.CodCategoriaVariante2 = V2.CodCategoriaVariante AND AIT.Variante2 = V2.Descrizione ");
                            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON AV.CodCategoriaVariante3 = V3.CodCategoriaVariante AND AIT.Variante3 = V3.Descrizione ");
                            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON AV.CodCategoriaVariante4 = V4.CodCategoriaVariante AND AIT.Variante4 = V4.Descrizione ");
                            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON AV.CodCategoriaVariante5 = V5.CodCategoriaVariante AND AIT.Variante5 = V5.Descrizione ");
                            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ");
                            sb.Append("ON AIT.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
                            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ");
                            sb.Append("ON AIT.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
                            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
                            sb.Append("ON AIT.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
                            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ");
                            sb.Append("ON AIT.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
                            sb.Append("WHERE AA.TipoArticolo = 0  AND AA.CodArt = @CodArt ");
                            // Only the file line of this iteration is expanded into serial rows.
                            foreach (string campo in new string[] { "Lotto", "Matricola", "Variante1", "Variante2", "Variante3", "Variante4", "Variante5", "CoordinataX", "CoordinataY", "CoordinataZ", "CoordinataW" })
                            {
                                // Each detail field is bound as a parameter from the current row,
                                // with null passed as an empty string to match the ISNULL on the
                                // staging side.
                                sb.AppendFormat("AND ISNULL(AIT.{0},'') = @File{0} ", campo);
                                parametriMatricola.Add(new DataParameter("@File" + campo, DataType.String, rowArticolo.GetField<string>(campo) ?? string.Empty));
                            }
                            // Grouping collapses identical staging lines, and any duplication from
                            // the joins, into a single inserted row per pass of the loop.
                            sb.Append("GROUP BY AIT.CodArt, ");
                            sb.Append("ISNULL(AL.IdLotto,0), ISNULL(AIT.Lotto,''), ");
                            sb.Append("ISNULL(AM.IdMatricola,0), ISNULL(AIT.Matricola, ''), ");
                            sb.Append("ISNULL(V1.IdVariante,0), ISNULL(AIT.Variante1,''), ");
                            sb.Append("ISNULL(V2.IdVariante,0), ISNULL(AIT.Variante2,''), ");
                            sb.Append("ISNULL(V3.IdVariante,0), ISNULL(AIT.Variante3,''), ");
                            sb.Append("ISNULL(V4.IdVariante,0), ISNULL(AIT.Variante4,''), ");
                            sb.Append("ISNULL(V5.IdVariante,0), ISNULL(AIT.Variante5,''), ");
                            sb.Append("ISNULL(CX.IdCoordinata,0), ISNULL(AIT.CoordinataX,''), ");
                            sb.Append("ISNULL(CY.IdCoordinata,0), ISNULL(AIT.CoordinataY,''), ");
                            sb.Append("ISNULL(CZ.IdCoordinata,0), ISNULL(AIT.CoordinataZ,''), ");
                            sb.Append("ISNULL(CW.IdCoordinata,0), ISNULL(AIT.CoordinataW,''), ");
                            sb.Append("RDM.GestitoMatricole, RDM.MatricoleAutomatiche, RDM.GeneraCodiceMatricolaPreSalvataggio, RDM.CodClasseNumerazioneMatricole, ");
                            sb.Append("RDM.IdRiga ");
                            // One INSERT per unit, so a difference of 2 issues two statements for
                            // this staging line.
                            db.ExecuteCommand(sb.ToString(), parametriMatricola);
                        }
                    }
                }
            }
        }

        #endregion
        #endregion
    }
}
