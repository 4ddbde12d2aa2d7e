/*
 * Builds a reclassified balance-sheet report and can also save it to a history of balances. Read
 * and ReadFromTemplate load the entity and its fiscal year. GetHeaderSelection, GetFormulas and
 * ImpostaTitoli turn the entity's dates and flags into header text and column titles. GetLocations
 * fills one report table, either from a saved historical copy or from temp tables built by two
 * stored procedures. EndPrintAction may then call SalvaElaborazione, which copies the current
 * user's rows of _RPTTMPBilRiclassDescr into the history tables, so it depends on that table
 * having been filled first.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using System.Linq;
using System.Text;
using Pellarex.Servizi;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine che esegue la logica dell'analisi dei bilanci riclassificati.
    /// </summary>
    public class BilancioRiclassificatoEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Temp tables returned by CreateTempTableSP in GetLocations: index 0 holds the master
        /// procedure's output and index 1 the slave's. It is assigned only on the non-historical
        /// path, so it stays unset when printing from a saved balance.
        /// </summary>
        private TempTable[] mTabellaTemporanea;

        #region Custruttori
        /// <summary>
        /// Inizializza una nuova istanza della classe BilancioRiclassificatoEngine.
        ///</summary>
        protected BilancioRiclassificatoEngine(string itemName) : base(itemName) {}
        #endregion

        /// <summary>
        /// Reads the specified param.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // After the base read, the current-period dates are set to the start and end of the
            // fiscal year that contains the application date. The previous-period dates are not
            // touched here.
            mEntity = base.Read(param);
            Esercizio es = AlbeTorCommon.GetEsercizio(AlbeTor, UserContext.Current.DataApplicazione);
            Entity.DataCompetenzaECDal = es.DataInizio;
            Entity.DataCompetenzaECAl = es.DataFine;
            Entity.SetEsercizio(es);
            return mEntity;
        }

        /// <summary>
        /// Reads from template.
        /// </summary>
        /// <param name="templateName">Name of the template.</param>
        /// <returns></returns>
        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            mEntity = base.ReadFromTemplate(templateName);
            // Unlike Read, the dates come from the template. The reclassification is reloaded from
            // the stored IdBilancioRiclassificato, and the fiscal year is looked up from the saved
            // DataCompetenzaECDal.
            Entity.SetBilancio(AlbeTorCommon.GetRiclassificazioneBilancio(AlbeTor, Entity.IdBilancioRiclassificato));
            Esercizio esercizioEnt = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataCompetenzaECDal);
            Entity.SetEsercizio(esercizioEnt);

            return mEntity;
        }

        #region Report

        /// <summary>
        /// Builds the header text lines in order: description, optional infrannual tag, current
        /// period, optional previous period, then the journal-entry labels.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> items = new List<TextItem>();
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);
            items.Add(new TextItem("{0}", -1, Entity.RiclassificazioneBilancioEDI.Descrizione));
            if (Entity.Infrannuale)
            {
                items.Add(new TextItem("INFRANNUALE", -1));
            }
            if (!DBHelper.IsNullDate(Entity.DataCompetenzaECDal) && !DBHelper.IsNullDate(Entity.DataCompetenzaECAl))
            {
                items.Add(new TextItem("Competenza Es. Corr. Dal: {0} Al: {1}", -1, Entity.DataCompetenzaECDal.ToString(fi), Entity.DataCompetenzaECAl.ToString(fi)));
            }
            // The previous-period line needs all four conditions: a comparable reclassification, a
            // defined previous year, and both previous dates non-null.
            if (Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito && !DBHelper.IsNullDate(Entity.DataCompetenzaEPDal) && !DBHelper.IsNullDate(Entity.DataCompetenzaEPAl))
            {
                items.Add(new TextItem("Competenza Es. Prec. Dal: {0} Al: {1}", -1, Entity.DataCompetenzaEPDal.ToString(fi), Entity.DataCompetenzaEPAl.ToString(fi)));
            }
            // The labels are keyed on the opposite flag. With PrimeNoteProvvisorie false and
            // PrimeNoteDefinitive true, only "Prime Note Definitive" is shown. When both flags are
            // true, neither label appears.
            if (!Entity.PrimeNoteProvvisorie)
            {
                items.Add(new TextItem("Prime Note Definitive", -1));
            }
            // "Prime Note Provvisorie" also requires the Contabilita module to be licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita) && !Entity.PrimeNoteDefinitive)
            {
                items.Add(new TextItem("Prime Note Provvisorie", -1));
            }

            return items;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters formulas = base.GetFormulas();

            // The historical version is loaded before ImpostaTitoli runs, because the titles and
            // the comparison test below read RiclassificazioneBilancioEDI.Comparato.
            if (!Entity.RiclassificazioneBilancioEDI.IsValid && Entity.IdBilancioStoricizzato != 0)
            {
                Entity.SetBilancio(AlbeTorCommon.GetRiclassificazioneBilancioStoricizzato(AlbeTor, Entity.IdBilancioStoricizzato));
            }
            
            List<string> titoli=ImpostaTitoli();
            
            // Title formulas are added only in summary mode. In detail-of-accounts mode the base
            // formulas are returned unchanged.
            if (!Entity.DettaglioConti)
            {
                formulas.Add(new DataParameter("StDataOraUtente", DataType.Boolean, false));
                // Titles longer than 12 characters go to the "stretto" formulas. With a dd/MM/yyyy
                // format, "2024" (4 characters) goes to periodo1, while "01/01/2024-30/06/2024"
                // (21 characters) goes to periodo1stretto.
                if (titoli[0].Length>12)
                {
                    formulas.Add(new DataParameter("periodo1stretto", DataType.String, titoli[0]));
                    // titoli[1] exists only under this same condition, because ImpostaTitoli adds
                    // a second title exactly when the reclassification is comparable and the
                    // previous year is defined.
                    if (Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito)
                    {
                        formulas.Add(new DataParameter("periodo2stretto", DataType.String, titoli[1]));
                    }
                }
                else
                {
                    formulas.Add(new DataParameter("periodo1", DataType.String, titoli[0]));
                    if (Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito)
                    {
                        formulas.Add(new DataParameter("periodo2", DataType.String, titoli[1]));
                    }
                }
            }

            return formulas;
        }

        /// <summary>
        /// Gets the record selection.
        /// </summary>
        /// <returns></returns>
        protected override DataParameters GetRecordSelections()
        {
            // The IdBilancio filter is applied to the table the report reads: COGBilanciTeste in
            // detail mode, _RPTTMPBilRiclassDescr in summary mode. No filter is added for
            // DiDestinazione balances or when printing from a historical balance.
            DataParameters recordSelections = base.GetRecordSelections();
            // aggiungo il filtro per la riclassificazione da registrare (se non sto stampando da Storico)
            if (!Entity.DaCardBilancioStoricizzato)
            {
                if (Entity.DettaglioConti)
                {
                    if (Entity.RiclassificazioneBilancioEDI.Tipo != TipoBilancioRiclassificato.DiDestinazione)
                        recordSelections.Add(new DataParameter("IdBilancio", "IdBilancio", "COGBilanciTeste", DataType.Decimal, Operator.Equal, Entity.IdBilancioRiclassificato));
                }
                else
                {
                    if (Entity.RiclassificazioneBilancioEDI.Tipo != TipoBilancioRiclassificato.DiDestinazione)
                        recordSelections.Add(new DataParameter("IdBilancio", "IdBilancio", "_RPTTMPBilRiclassDescr", DataType.Decimal, Operator.Equal, Entity.IdBilancioRiclassificato));
                }
            } // if (!Entity.DaCardBilancioStoricizzato)

            return recordSelections;
        } // protected override DataParameters GetRecordSelections()

        /// <summary>
        /// Gets the locations.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);
            // Passed to the stored procedures as the "Comparato" parameter, so they know whether
            // to compute the second column.
            bool comparato = Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito;

            parameters.Add(new DataParameter("Comparato", DataType.Boolean, comparato)); // la riclassificazione è comparabile e l'esercizio precedente ha le PN definitive

            string procName = "BilancioRiclassificatoMaster";
            // nel caso del dettaglio conti viene inserita una tabella in cui vengono copiati i dati di entrambe le tabelle per faciliare l'ordinamento
            string procNameSlave = "BilancioRiclassificatoSlave";
            // carico il nome dell'utente e del'item per poi toglierli dai parametri
            string userName = parameters.FindByName("UserName").Value.ToString();
            // UserName and ItemName are taken out so they are not passed to the stored procedures.
            // They are added back after CreateTempTableSP so the INSERT can use @UserName and
            // @ItemName.
            string itemName = parameters.FindByName("ItemName").Value.ToString();
            parameters.Remove(parameters["UserName"]);
            parameters.Remove(parameters["ItemName"]);
            string reportTable = string.Empty;
            StringBuilder sql = new StringBuilder();
            
            if (Entity.DaCardBilancioStoricizzato)
            {
                // The historical path copies saved rows straight from COGStoricoBilRiclassRighe.
                // IdRigaPadre, Cella1, Cella2 and Visualizza are not among the copied columns.
                reportTable = "_RPTTMPBilRiclassDescr";
                sql.Append("INSERT INTO _RPTTMPBilRiclassDescr " +
                                    "(IdBilancio,Descrizione,Saldo1,Saldo2,Sezione,Formato,CodiceTree,VisualizzaTotale,IdRiga, UserName,ItemName, TipoOperazione, IdRigaTotale) " +
                                "SELECT IdBilancio, Descrizione, Saldo1, Saldo2, Sezione, Formato, CodiceTree, VisualizzaTotale, IdRiga, @UserName, @ItemName, TipoOperazione, IdRigaTotale " +
                                "FROM COGStoricoBilRiclassRighe " +
                                "WHERE IdBilancio = @IdBilancioStoricizzato");
                parameters.Add(new DataParameter("IdBilancioStoricizzato", DataType.Decimal, Entity.IdBilancioStoricizzato));
            }
            else
            {
                // On the live path, the procedures receive IdBilancio, Comparato and the remaining
                // base parameters.
                parameters.Add(new DataParameter("IdBilancio", DataType.Decimal, Entity.IdBilancioRiclassificato));
                string[] procNames = new String[2];
                procNames[0] = procName;
                procNames[1] = procNameSlave;

                // Runs the master and slave procedures and returns their temp tables in that
                // order. The indexes used below depend on this order.
                mTabellaTemporanea = CreateTempTableSP<BilancioRiclassificatoMaster, BilancioRiclassificatoSlave>(procNames, "COGBilancioRiclassificato", parameters, new string[2] {"IdBilancio", "IdBIlancio"});

                if (Entity.DettaglioConti)
                {
                    // Detail mode copies per-account rows (CodConto, Saldo, Saldo2) from the slave
                    // table into _RPTTMPBilRiclass.
                    reportTable = "_RPTTMPBilRiclass";
                    sql.Append("INSERT INTO _RPTTMPBilRiclass (IdBilancio,CodiceTree,Saldo,Saldo2,CodConto,IdRiga,Descrizione,UserName,ItemName) ");
                    sql.Append("SELECT IdBilancio,CodiceTree,Saldo,Saldo2,CodConto,IdRiga,Descrizione, @UserName, @ItemName ");
                    sql.AppendFormat("FROM {0} ", mTabellaTemporanea[1].TableName);
                }
                else
                {
                    // Summary mode copies the descriptive rows, including tree, format and cell
                    // columns, from the master table into _RPTTMPBilRiclassDescr.
                    reportTable = "_RPTTMPBilRiclassDescr";
                    sql.Append("INSERT INTO _RPTTMPBilRiclassDescr (IdBilancio,Descrizione,Saldo1,Saldo2,Sezione,Formato,CodiceTree,VisualizzaTotale,IdRiga,IdRigaPadre,Cella1,Cella2,Visualizza,UserName,ItemName, " +
                                    "TipoOperazione, IdRigaTotale) " +
                                "SELECT IdBilancio,Descrizione,Saldo1,Saldo2,Sezione,Formato,CodiceTree,VisualizzaTotale,IdRiga,IdRigaPadre,Cella1,Cella2,Visualizza, @UserName, @ItemName, TipoOperazione, IdRigaTotale ");
                    sql.AppendFormat("FROM {0} ", mTabellaTemporanea[0].TableName);
                }
            }

            // Re-added last so that both the historical and live INSERT statements find them.
            parameters.Add(new DataParameter("UserName", DataType.String, userName));
            parameters.Add(new DataParameter("ItemName", DataType.String, itemName));
            Location newLocation = new Location();
            newLocation.ReportTable = reportTable;
            // The SQL and parameters are captured by the lambda and only run when the base fills
            // the report table. Any later change to this parameters object reaches that INSERT.
            newLocation.FillReportTable = () => DataDBFactory.DBCreate().ExecuteCommand(sql.ToString(), parameters);
            locations.Add(newLocation);
            return locations;
        }

        /// <summary>
        /// Metodo esegitivo del report.
        /// </summary>
        /// <returns></returns>
        protected override List<SubReportInfo> GetSubReportInfos()
        {
            // A DiDestinazione balance in summary mode gets two subreports that share one Location
            // on _RPTTMPBilRiclassDescr. That Location has no FillReportTable, so the subreports
            // read rows already written by the main location.
            if (Entity.RiclassificazioneBilancioEDI.Tipo == TipoBilancioRiclassificato.DiDestinazione && !Entity.DettaglioConti)
            {
                List<SubReportInfo> subReports = new List<SubReportInfo>();
                List<Location> Locations1 = new List<Location>();
                Locations1.Add(new Location()
                {
                    ReportTable = "_RPTTMPBilRiclassDescr"
                });                
                subReports.Add(new SubReportInfo() { Name = "SubRpt.rpt", Locations = Locations1 });
                subReports.Add(new SubReportInfo() { Name = "SubRpt.rpt - 01", Locations = Locations1 });
                return subReports;
            }
            
            return base.GetSubReportInfos();
        } // protected override List<SubReportInfo> GetSubReportInfos()

        /// <summary>
        /// Action da eseguiere nel report al termine della sua elaborazione.
        /// </summary>
        protected override void EndPrintAction()
        {
            base.EndPrintAction();
            // Saving runs after the base end-of-print action and only when SalvaBilancio is set.
            if (Entity.SalvaBilancio) SalvaElaborazione();


        }

        /// <summary>
        /// Metodo esecutivo del salvataggio della riclassificazione di bilancio.
        /// </summary>
        private void SalvaElaborazione()
        {
            // prendo il prossimo contatore dalla tabella COGStoricoBilRiclassTeste
            int idElaborazione = GetNextCounter("COGStoricoBilRiclassTeste");

            // Dati di Testata
            DataParameters testaParams = new DataParameters();
            // A single new counter from COGStoricoBilRiclassTeste is used both as the header's
            // IdBilancio and as the IdBilancio of every copied row, which ties the two inserts
            // together.
            testaParams.Add(new DataParameter("@idElaborazione", DataType.Decimal, idElaborazione));
            testaParams.Add(new DataParameter("@descrizioneStorico", DataType.String, Entity.Descrizione));
            testaParams.Add(new DataParameter("@dataStampa", DataType.Date, UserContext.Current.DataApplicazione));
            testaParams.Add(new DataParameter("@infrannuale", DataType.Boolean, Entity.Infrannuale));
            testaParams.Add(new DataParameter("@codSchema", DataType.Decimal, Entity.IdBilancioRiclassificato));
            testaParams.Add(new DataParameter("@dataDalCorrente", DataType.Date, Entity.DataCompetenzaECDal));
            testaParams.Add(new DataParameter("@dataAlCorrente", DataType.Date, Entity.DataCompetenzaECAl));
            testaParams.Add(new DataParameter("@dataDalPrecedente", DataType.Date, Entity.DataCompetenzaEPDal));
            testaParams.Add(new DataParameter("@dataAlPrecedente", DataType.Date, Entity.DataCompetenzaEPAl));
            testaParams.Add(new DataParameter("@definitive", DataType.Boolean, Entity.PrimeNoteDefinitive));
            testaParams.Add(new DataParameter("@provvisorie", DataType.Boolean, Entity.PrimeNoteProvvisorie));
            // Intragroup exclusion is always saved as false.
            testaParams.Add(new DataParameter("@escludiInfragruppo", DataType.Boolean, false));
            testaParams.Add(new DataParameter("@utenteInserimento", DataType.String, UserContext.Current.User));
            // Both the print date and the insertion date use the application date, not the system
            // clock.
            testaParams.Add(new DataParameter("@dataInserimento", DataType.Date, UserContext.Current.DataApplicazione));

            // inserimento dei dati di testata in Storico
            StringBuilder queryTesta = new StringBuilder();
            // Infrannual saves also store the year and month of each period's end date. For
            // example, DataCompetenzaECAl 30/06/2024 gives esCorrente 2024 and periodoCorrente 6.
            // The non-infrannual INSERT leaves those four columns out.
            if (Entity.Infrannuale)
            {
                testaParams.Add(new DataParameter("@esCorrente", DataType.Decimal, Entity.DataCompetenzaECAl.Year));
                testaParams.Add(new DataParameter("@periodoCorrente", DataType.Decimal, Entity.DataCompetenzaECAl.Month));
                testaParams.Add(new DataParameter("@esPrecedente", DataType.Decimal, Entity.DataCompetenzaEPAl.Year));
                testaParams.Add(new DataParameter("@periodoPrecedente", DataType.Decimal, Entity.DataCompetenzaEPAl.Month));
                queryTesta.Append("INSERT INTO COGStoricoBilRiclassTeste (IdBilancio, Descrizione, DataStampa, Infrannuale, CodSchemaBil, DataDaCorr, DataACorr, DataDaPrec,\r\n" +
                                                        "DataAPrec, PNDefinitive, PNProvvisorie, NoInfragruppo, CodEsCorr, PeriodoCorr, CodEsPrec, PeriodoPrec, UtenteInserimento, DataInserimento) \r\n" +
                               "                   VALUES (@idElaborazione, @descrizioneStorico, @dataStampa, @infrannuale, @codSchema, @dataDalCorrente, @dataAlCorrente, @dataDalPrecedente, \r\n" +
                               "                        @dataAlPrecedente, @definitive, @provvisorie, @escludiInfragruppo, @esCorrente, @periodoCorrente, @esPrecedente, @periodoPrecedente, @utenteInserimento, @dataInserimento) ");
            }
            else
            {
                queryTesta.Append("INSERT INTO COGStoricoBilRiclassTeste (IdBilancio, Descrizione, DataStampa, Infrannuale, CodSchemaBil, DataDaCorr, DataACorr, DataDaPrec,\r\n" +
                        "DataAPrec, PNDefinitive, PNProvvisorie, NoInfragruppo, UtenteInserimento, DataInserimento) \r\n" +
               "                   VALUES (@idElaborazione, @descrizioneStorico, @dataStampa, @infrannuale, @codSchema, @dataDalCorrente, @dataAlCorrente, @dataDalPrecedente, \r\n" +
               "                        @dataAlPrecedente, @definitive, @provvisorie, @escludiInfragruppo, @utenteInserimento, @dataInserimento) ");
            }
            

            DataDB db = DataDBFactory.DBCreate();
            // The header row is written first with its own parameter set. The row query is then
            // run on the same DataDB with @idElaborazione and the user and item of this print.
            db.ExecuteCommand(queryTesta.ToString(), testaParams);

            // Dati di Riga
            queryTesta.Clear();
            // The row copy uses the new idElaborazione as IdBilancio. Only the current user's rows
            // for this item are copied, and the INNER JOIN keeps only report rows whose IdRiga and
            // IdBilancio match a row in COGBilanciRighe; all other rows are dropped from the saved copy.
            queryTesta.Append("INSERT INTO COGStoricoBilRiclassRighe (IdBilancio, IdRiga, Descrizione, Saldo1, Saldo2, Sezione, Formato, CodiceTree, VisualizzaTotale, TipoOperazione, IdRigaTotale ) \r\n" +
                            "SELECT @idElaborazione AS IdBilancio, COGBilanciRighe.IdRiga, _RPTTMPBilRiclassDescr.Descrizione, _RPTTMPBilRiclassDescr.Saldo1, _RPTTMPBilRiclassDescr.Saldo2, \r\n" +
                                "_RPTTMPBilRiclassDescr.Sezione, _RPTTMPBilRiclassDescr.Formato, _RPTTMPBilRiclassDescr.CodiceTree, VisualizzaTotale, _RPTTMPBilRiclassDescr.TipoOperazione, \r\n" +
                                "_RPTTMPBilRiclassDescr.IdRigaTotale \r\n" +
                            "FROM _RPTTMPBilRiclassDescr \r\n" +
                            "INNER JOIN COGBilanciRighe ON (_RPTTMPBilRiclassDescr.IdRiga = COGBilanciRighe.IdRiga AND _RPTTMPBilRiclassDescr.IdBilancio = COGBilanciRighe.IdBilancio) \r\n" +
                            "WHERE _RPTTMPBilRiclassDescr.UserName = @UserName AND _RPTTMPBilRiclassDescr.ItemName = @ItemName");

            
            DataParameters righeParams = new DataParameters();
            righeParams.Add(new DataParameter("@idElaborazione", DataType.Decimal, idElaborazione));
            righeParams.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            // Rows are selected by the current user and this engine's mItemName. Only rows written
            // to _RPTTMPBilRiclassDescr under those same values are copied.
            righeParams.Add(new DataParameter("@ItemName", DataType.String, mItemName));
            db.ExecuteCommand(queryTesta.ToString(), righeParams);
        }
        #endregion


        /// <summary>
        /// Upload a report on conservation.
        /// </summary>
        /// <param name="itemName">Name of document.</param>
        /// <param name="file">Array di bytes del report.</param>       
        /// <param name="entity">Entity di cui stampare/inviare il report.</param>
        /// <returns>ResultEntity con dati dell'operazione di upload.</returns>
        protected override ResultEntity UploadConservation(string itemName, byte[] file, AbstractReportEntity entity)
        {
            // The base result is discarded. The returned ResultEntity comes from the conservation
            // data layer.
            base.UploadConservation(itemName, file, entity);
            object[] listaParam = null;
            var entita = (BilancioRiclassificatoEntity)entity;
            // The data layer receives three values in this order: balance id, current-period
            // start, current-period end.
            listaParam = new object[3];
            listaParam[0] = entita.IdBilancioRiclassificato;
            listaParam[1] = entita.DataCompetenzaECDal;
            listaParam[2] = entita.DataCompetenzaECAl;



            return CreateDataLayer<ConservazioneSostitutivaDataLayer>("ConservazioneSostitutivaDataLayer").InviaReportContabileADMS(itemName, file, listaParam);
        }

        /// <summary>
        /// Metodo per impostare i due titoli da usare per le due colonne del report.
        /// A seconda delle date impostate, analizza se riempire in campi del report con stringhe riempite in base a
        /// "day.month.year", a un anno solo, o a un mese/anno oppure mese-mese/anno.
        /// </summary>
        /// <returns>Ritorna una lista di stringhe (per ora di due perchè ho solo due colonne) con i titoli da impostare 
        /// nel report.</returns>
        private List<string> ImpostaTitoli()
        {
            // Returns one title per column: two when comparable with a defined previous year,
            // otherwise one. GetFormulas indexes the list on that basis.
            List<string> titoli = new List<string>();
            FormatInfo fi = CurrentUserContext.Data(UserContext.Current);
            if (Entity.RiclassificazioneBilancioEDI.Comparato && Entity.EsercizioEDI.EsercizioPrecedenteDefinito)
            {
                // If any of the four dates is not a whole-month boundary, both columns get
                // explicit "from-to" date ranges, even if only one period is irregular.
                if (Entity.DataCompetenzaECDal.Day != 1 || Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year) ||
                    Entity.DataCompetenzaEPDal.Day != 1 || Entity.DataCompetenzaEPAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaEPAl.Month, Entity.DataCompetenzaEPAl.Year))
                {
                    titoli.Add(Entity.DataCompetenzaECDal.ToString(fi) + "-" + Entity.DataCompetenzaECAl.ToString(fi));
                    titoli.Add(Entity.DataCompetenzaEPDal.ToString(fi) + "-" + Entity.DataCompetenzaEPAl.ToString(fi));
                }
                else
                {
                    // Only the current period's months decide the year-only format. For
                    // 01/01/2024–31/12/2024 against 01/01/2023–31/12/2023 the titles are "2024"
                    // and "2023", and the previous column uses its own start year.
                    if (Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12)
                    {
                        titoli.Add(Entity.DataCompetenzaECDal.Year.ToString());
                        titoli.Add(Entity.DataCompetenzaEPDal.Year.ToString());
                    }
                    else
                    {
                        // A single whole month gives "MonthName/Year". For example,
                        // 01/03/2024–31/03/2024 gives the long name of March followed by "/2024".
                        if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                        {
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal) + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                        }
                        else
                        {
                            // Several whole months give "StartMonth-EndMonth/Year", using the
                            // start date's year. For example, 01/04/2024–30/06/2024 gives the long
                            // names of April and June, then "/2024".
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaEPDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaEPAl) + "/" + Entity.DataCompetenzaEPDal.Year.ToString());
                        }
                    }
                }
            }
            else
            {
                // Single-column case: the same rules as above, applied only to the current period.
                if (Entity.DataCompetenzaECDal.Day != 1 || Entity.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl.Month, Entity.DataCompetenzaECAl.Year))
                {
                    titoli.Add(Entity.DataCompetenzaECDal.ToString(fi) + "-" + Entity.DataCompetenzaECAl.ToString(fi));
                }
                else
                {
                    if (Entity.DataCompetenzaECDal.Month == 1 && Entity.DataCompetenzaECAl.Month == 12)
                    {
                        titoli.Add(Entity.DataCompetenzaECDal.Year.ToString());
                    }
                    else
                    {
                        if (Entity.DataCompetenzaECDal.Month == Entity.DataCompetenzaECAl.Month)
                        {
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        }
                        else
                        {
                            titoli.Add(DateUtility.NomeMeseLong(Entity.DataCompetenzaECDal) + "-" + DateUtility.NomeMeseLong(Entity.DataCompetenzaECAl) + "/" + Entity.DataCompetenzaECDal.Year.ToString());
                        }
                    }
                }
            }
            return titoli;
        }

        /// <summary>
        /// Property di tipo protetto che restituisce l'entità dell'engine corrente.
        /// </summary>
        protected new BilancioRiclassificatoEntity Entity
        {
            // The "as" cast returns null when mEntity is not a BilancioRiclassificatoEntity. Every
            // method here then fails on its first member access.
            get { return mEntity as BilancioRiclassificatoEntity; }
        }

    } // public class BilancioRiclassificatoEngine
}
