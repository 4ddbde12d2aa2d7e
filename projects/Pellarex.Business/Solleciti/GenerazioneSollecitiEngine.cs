/*
 * Loads overdue instalments into a customer/instalment master-detail pair of temp tables, lets the
 * user browse them through filtered views, and writes the selected ones out as a new dunning
 * batch. Refresh fills RigheSolleciti from a stored procedure and derives a view table from it.
 * View switches, level changes and validation first copy edits from the current view back into
 * RigheSolleciti through RiportaModifiche. CheckEntity validates the selection and, in one mode,
 * builds the per-customer table SollecitiDaEffettuare. Save then writes header, rows and details
 * and updates customer records in one transaction. Every step shares state through the temp tables
 * held on the entity and through SQL text built from their table names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// Action/view engine for the dunning generation screen; it keeps no fields of its own and
    /// works only on the entity's temp tables through SQL statements.
    /// </summary>
    public class GenerazioneSollecitiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived classes; itemName is
        /// passed unchanged to the base engine.
        /// </summary>
        protected GenerazioneSollecitiEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Uses an "as" cast on the base entity, so it yields null if the entity is of another
        /// type, and every member below would then fail with a NullReferenceException.
        /// </summary>
        protected GenerazioneSollecitiEntity Entity => mEntity as GenerazioneSollecitiEntity;

        #region Read
        /// <summary>
        /// Runs the base read first and then overrides its defaults, so these values win over
        /// whatever the base read put in the entity.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // Both the cut-off for overdue instalments and the reference date start at the
            // application date, not the system clock.
            Entity.ScadenzeScaduteAl = UserContext.Current.DataApplicazione;
            Entity.DataRiferimento = UserContext.Current.DataApplicazione;
            // Whether provisional closings count comes from the company parameters each time the
            // entity is read.
            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.ChiusureProvvisorie = parametriAzienda.ConsideraProvvisorie;
            // Blocking starts on, so by default CheckEntity rejects any customer and level group
            // whose selected balance is negative instead of silently dropping it.
            Entity.BloccaSeSaldoNegativo = true;
            return Entity;
        }
        #endregion

        #region Action

        /// <summary>
        /// Virtual so a derived engine can make the Refresh action run another stored procedure
        /// with the same parameters and result shape.
        /// </summary>
        protected virtual string GetSPNameRefresh()
        {
            return "COGGenerazioneSolleciti";
        }

        /// <summary>
        /// Dispatches on the action name. Each branch adds its temp tables or values to the
        /// result's Data, and any name not listed here goes to the base engine, whose result
        /// replaces the empty one created below.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            
            ResultEntity res = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    {
                        // The stored procedure parameters come from the entity's own "Refresh"
                        // parameter set, so the filter fields of the screen drive the extraction.
                        DataParameters dbParameters =  (Entity).GetDataParameters("Refresh");

                        // Creates the working master/detail pair named RigheSolleciti from one
                        // stored procedure call, linking customers to their instalments on the
                        // string column Relation. The other actions later reach this data through
                        // Entity.RigheSolleciti.
                        TempTable1N tempTable1N = CreateTempTable1NSP<RigaSollecitiMaster, RigaSollecitiSlave>("RigheSolleciti", GetSPNameRefresh(),
                            dbParameters,
                            new PropertyRelation("Relation", "Relation", DataType.String), "ImportoScadutoVB, RagioneSociale", "DataScadenza, IdScadenza, NrRata");
                        res.Data.Add(tempTable1N);

                        // The unfiltered view is built before the switch so it exists in every
                        // case, but it is added to the result only when Visualizza is Tutti.
                        TempTable1N righeSollecitiVisualizxzazione = LeggiRigheVisualizzazione(tempTable1N, false);
                        // SalvaDistintaSollecito reads Entity.DataScadenzaRefresh as the statement
                        // date of the batch, so it must match the cut-off used for this
                        // extraction.
                        res.Data.Add("DataScadenzaRefresh", Entity.ScadenzeScaduteAl);
                        // Chooses which view goes back to the client. For example,
                        // ClientiSollecitati with Specificato returns solicited customers with
                        // only their instalments not yet solicited. A Visualizza value with no
                        // case here adds no view at all.
                        switch (Entity.Visualizza)
                        {
                            case  TipoOperazioneSolleciti.Tutti:
                                res.Data.Add(righeSollecitiVisualizxzazione);
                                break;
                            case TipoOperazioneSolleciti.ClientiNonSollecitati:
                                res.Data.Add(LeggiRigheClienti(tempTable1N, false));
                                break;
                            case TipoOperazioneSolleciti.ClientiSollecitati:
                                switch (Entity.VisualizzaCliSoll)
                                {
                                    case TipoOperazioneClientiSollecitati.Tutti:
                                        res.Data.Add(LeggiRigheClienti(tempTable1N, true));
                                        break;
                                    case TipoOperazioneClientiSollecitati.Specificato:
                                        res.Data.Add(LeggiScadenze(tempTable1N, false));
                                        break;
                                    case TipoOperazioneClientiSollecitati.SolleciatoDalLivello:
                                        res.Data.Add(LeggiScadenze(tempTable1N, true));
                                        break;
                                }
                                break;
                        }
                        break;
                    }
                case "RateClienti":
                    {
                        // Edits made in the current view are copied into RigheSolleciti first,
                        // because the other view is rebuilt from RigheSolleciti and would
                        // otherwise lose them.
                        RiportaModifiche();
                        // The old inverted view is dropped only if one was created earlier, then
                        // rebuilt by RateClienti.
                        if (Entity.RigheSollecitiVisualizzazioneRateClienti != null)
                        {
                            DropTempTable(Entity.RigheSollecitiVisualizzazioneRateClienti);
                        }
                        res.Data.Add(RateClienti());
                        break;
                    }
                case "ClientiRate":
                    {
                        // Same sequence as RateClienti in the other direction: copy edits back,
                        // drop the previous customer view, rebuild it from RigheSolleciti.
                        RiportaModifiche();
                        if (Entity.RigheSollecitiVisualizzazione != null)
                        {
                            DropTempTable(Entity.RigheSollecitiVisualizzazione);
                        }
                        // Passing false rebuilds the view with rows, filtered by the current
                        // Visualizza settings.
                        res.Data.Add(LeggiRigheVisualizzazione(Entity.RigheSolleciti, false));
                        break;
                    }

                case "PrepareSetAndSave":
                    {
                        // Builds the per-customer, per-level table that the save reads as
                        // SollecitiDaEffettuare and returns it so the client can show and edit the
                        // texts.
                        res.Data.Add(PreparaSollecitiDaInviare());
                        break;
                    }
                case "Save":
                    {
                        // Se dice solo un cliente mi salvo il nome per visualizzare uno dei con fatture escluse nel report di stampa
                        DataDB db = DataDBFactory.DBCreate();
                        // The existing note explains the purpose; the query counts selected
                        // customers in the master of RigheSolleciti, where any non-zero IsSelected
                        // counts as selected.
                        StringBuilder query = new StringBuilder();
                        query.Clear();
                        query.Append("SELECT IdAnagrafica ");
                        query.AppendFormat("FROM {0} ",Entity.RigheSolleciti.Master.TableName);
                        query.AppendFormat("WHERE IsSelected <> {0} ", 0);

                        List<RigaSollecitiMaster> righeMaster = db.ExecuteRead<List<RigaSollecitiMaster>>(query.ToString(),new DataParameters());
                        // The print key is added only for exactly one selected customer; with zero
                        // or several customers no IdAnagraficaStampa is returned. Since the count
                        // is one, the loop adds the key once.
                        if (righeMaster.Count() == 1)
                        {
                            foreach (var riga in righeMaster)
                            {
                                res.Data.Add("IdAnagraficaStampa",riga.IdAnagrafica);
                            }
                        }

                        // The save runs whatever the count above was; its failures are reported in
                        // the result's MessageList rather than thrown to the caller.
                        EseguiSalvataggioSolleciti(res);

                        break;
                    }
                case "Cancel":
                    {
                        // Both view tables are dropped when present, so nothing from the current
                        // browsing survives the cancel.
                        if (Entity.RigheSollecitiVisualizzazione != null)
                        {
                            DropTempTable(Entity.RigheSollecitiVisualizzazione);
                        }
                        if (Entity.RigheSollecitiVisualizzazioneRateClienti != null)
                        {
                            DropTempTable(Entity.RigheSollecitiVisualizzazioneRateClienti);
                        }
                        // Passing true makes both queries end with WHERE 0 = 1, so the client gets
                        // the view's columns with no rows.
                        res.Data.Add(LeggiRigheVisualizzazione(Entity.RigheSolleciti, true));
                        break;
                    }
                case "AumentaLivello":
                    {
                        // The table to change is chosen from TipoVisualizzazione: ClientiRate uses
                        // the customer view, and every other value uses the inverted RateClienti
                        // view.
                        res.Data.Add(ModificaLivelloSollecito((Entity.TipoVisualizzazione.Equals(TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)) ? 
                            Entity.RigheSollecitiVisualizzazione : Entity.RigheSollecitiVisualizzazioneRateClienti, true));
                        break;
                    }
                case "DiminuisciLivello":
                    {
                        // Same choice of table as the increase action; false makes
                        // ModificaLivelloSollecito move selected rows to the next lower level.
                        res.Data.Add(ModificaLivelloSollecito((Entity.TipoVisualizzazione.Equals(TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)) ? 
                            Entity.RigheSollecitiVisualizzazione : Entity.RigheSollecitiVisualizzazioneRateClienti, false));
                        break;
                    }
                default:
                    {
                        // The base result replaces the local one, so nothing added above can leak
                        // into unknown actions.
                        res = base.Action(actionName);
                        break;
                    }
            }
            
            return res;
        }
        #endregion

        #region CheckEntity
        /// <summary>
        /// Only PrepareSetAndSave gets extra checks. The order is fixed: selection present, edits
        /// synced, levels set, then balances. The first failure returns early, so later checks
        /// never run on an empty selection.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            if (action == "PrepareSetAndSave")
            {
                // Looks at the view the user is working in, not at RigheSolleciti, because the
                // edits have not been copied back yet at this point.
                if (!RigheSelezionate(messageList))
                {
                    return;
                }

                // Aggiorno l'entità con le eventuali modifiche effettuate
                RiportaModifiche();
                // The level check reads RigheSolleciti.Slave, which is why RiportaModifiche must
                // run just before it.
                messageList.AddRange(ControlloTipoSollecitoSuRigheSelezionate());
                // Two modes. With blocking on, a group such as invoice 100 plus credit note -150
                // at the same level (sum -50) raises an error. With it off, such groups are
                // deleted from the save table and the check only fails when nothing is left to
                // send.
                if (Entity.BloccaSeSaldoNegativo)
                {
                    ControllaSollecitiNegativi(messageList);
                }
                else // se non blocco i saldi negativi controllo che dopo la riconsiliazione ci sia almeno una riga da inserire
                {
                    // With blocking off, the table is built here and its Records count tells
                    // whether any group survived the removal of negative totals.
                    var temp = PreparaSollecitiDaInviare();
                    if (temp.Records == 0)
                        messageList.Add(new MessageItem("Non ci sono solleciti da processare o sono state selezionate solo scadenze con saldo negativo.", -1));
                }
            }
        }

        #endregion

        #region Metodi di Generazione Solleciti

        /// <summary>
        /// Controllo che i clienti abbiano righe selezionate
        /// </summary>
        /// <param name="messageList"></param>
        /// <returns></returns>
        private bool RigheSelezionate(MessageList messageList)
        {
            // Returns false and adds an error when the current view has no selected master row;
            // the caller stops validating on false.
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtRighe = new DataTable();
            string tipoVisualizzazione = string.Empty;
            // The ClientiRate view is checked for that mode and the inverted view otherwise; if
            // the chosen view property is null, reading Master throws.
            if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)
            {
                tipoVisualizzazione = Entity.RigheSollecitiVisualizzazione.Master.TableName;
            }
            else
            {
                tipoVisualizzazione = Entity.RigheSollecitiVisualizzazioneRateClienti.Master.TableName;
            }
            // The table name is placed into the SQL text directly, and any non-zero IsSelected
            // counts as selected.
            string query = string.Format("SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", tipoVisualizzazione, 0);
            db.ExecuteRead(dtRighe,query);
            // Only the row count matters here; the selected values themselves are not used.
            if (dtRighe.Rows.Count == 0)
            {
                messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.",-1,MessageType.Error));
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Runs the exclusion sync and the batch writes on one connection inside one transaction.
        /// On any exception it rolls back and reports the exception message as an error instead of
        /// rethrowing, so the caller sees a normal result with an error message.
        /// </summary>
        private void EseguiSalvataggioSolleciti(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                // The exclusion sync and all four batch statements share this transaction, so a
                // failure in any of them undoes the earlier ones on this connection.
                db.BeginTransaction();
                // The exclusions are stored before the batch so that their Includi flags are saved
                // even though the detail insert filters on Includi.
                AggiornaEsclusi(db);
                SalvaDistintaSollecito(db, result);
                db.CommitTransaction();
            }
            catch (Exception ex)
            {
                // The message format takes ex.Message as its argument, so the user sees the
                // database or framework error text.
                db.RollbackTransaction();
                result.MessageList.Add(new MessageItem("Operazione non terminata: {0}.", -1, MessageType.Error, ex.Message));
            }
        }

        /// <summary>
        /// Writes one batch in four steps: the header row, one row per customer, level and currency
        /// from SollecitiDaEffettuare, the instalment details, and finally the last-solicitation
        /// fields on each customer record. The new id is returned in the result.
        /// </summary>
        private void SalvaDistintaSollecito(DataDB db, ResultEntity result)
        {
            StringBuilder query = new StringBuilder();
            // The batch id comes from the counter named COGSollecitiTeste and is drawn before any
            // insert, so a later rollback leaves that number unused.
            var idNuovoSollecito = GetNextCounter("COGSollecitiTeste");

            // One parameter object carries the id and is added to every statement that needs it,
            // so all rows share the same IdSollecito.
            DataParameter dpIdSollecito = new DataParameter("@IdNuovoSollecito", DataType.Int, idNuovoSollecito);

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@DataEstratto", DataType.Date, Entity.DataScadenzaRefresh));
            dataParameters.Add(new DataParameter("@DataInvio", DataType.Date, Entity.DataInvioSolleciti));
            dataParameters.Add(new DataParameter("@UltimaModifica", DataType.Date, UserContext.Current.DataApplicazione));
            dataParameters.Add(new DataParameter("@UserName", DataType.String, UserContext.Current.User));
            dataParameters.Add(dpIdSollecito);

            // Style 102 in CONVERT is the ANSI yyyy.mm.dd form; the last-change date is the
            // application date, not the server clock.
            query.AppendFormat("INSERT INTO COGSollecitiTeste (IdSollecito,DataInvio,DataEstrattoConto,Utente,UltimaModifica) ");
            query.AppendFormat("VALUES (@IdNuovoSollecito,convert (datetime, @DataInvio, 102), ");
            query.AppendFormat("convert (datetime, @DataEstratto, 102), ");
            query.AppendFormat("@UserName,convert (datetime, @UltimaModifica, 102))");

            db.ExecuteCommand(query.ToString(), dataParameters);

            // Pulisco la variabile
            dataParameters = new DataParameters();
            // Only the id is bound here, since the row insert reads every other value from the
            // save table.
            dataParameters.Add(dpIdSollecito);

            query.Clear();
            query.AppendFormat("INSERT INTO COGSollecitiRighe (IdSollecito, IdAnagrafica, CodDivisa, TipoSollecito, ImportoScaduto, ImportoScadutoVB, ");
            query.AppendFormat("TestoSollecito, TestoModificato, Inviato,ImportoSollecitato,ImportoSollecitatoVB) ");
            query.AppendFormat("SELECT @IdNuovoSollecito, IdAnagrafica, DivisaApertura,TipoSollecito, ImportoScaduto, ImportoScadutoVB, ");
            // Custom text is stored only when TestoModificato is 1; otherwise the row keeps an
            // empty string, and every row starts with Inviato set to 0.
            query.AppendFormat("CASE WHEN TestoModificato = 1 THEN TestoSollecito ELSE '' END, TestoModificato, 0, ");
            query.AppendFormat("TotaleSollecitato,TotaleSollecitatoVB ");
            query.AppendFormat("FROM {0} ", Entity.SollecitiDaEffettuare.TableName);
            db.ExecuteCommand(query.ToString(), dataParameters);

            dataParameters = new DataParameters();
            dataParameters.Add(dpIdSollecito);
            
            query.Clear();
            // Se una scadenza con dare > 0 ma con una tipo pagamento con effetto = false a me non interessa inserirla perchè il sollecito è x effetti
            // e se un cliente ha anche scadenze con effetto scadute in data di refresh queste scadenza verrebbero inclus di default nel sollecito perchè 
            // non ho fatto il filtro di aver almeno una riga con dare > 0 con il tipo pagamento con il valore effetto = false ho aggiunto 
            // di fare l'inner join con la tipologia pagamento e effetto = false
            string qry = @"INSERT INTO COGSollecitiDettagli (IdSollecito, IdAnagrafica, CodDivisa, IdScadenza, NrRata, 
                                                Dare, Avere, DareVB, AvereVB, RataInsoluta,TipoSollecito) 
                                            SELECT @IdNuovoSollecito, Slave.IdAnagrafica,Slave.DivisaApertura,Slave.IdScadenza, 
                                                Slave.NrRata,Dare,Avere, DareVB,AvereVB,Slave.RataInsoluta, Slave.TipoSollecito 
                                            FROM " + Entity.RigheSolleciti.Slave.TableName + @" Slave 
                                            INNER JOIN " + Entity.SollecitiDaEffettuare.TableName + @" Solleciti 
                                                ON Slave.IdAnagrafica = Solleciti.IdAnagrafica 
                                                    AND Slave.tipoSollecito = Solleciti.TipoSollecito 
                                                    AND Slave.DivisaApertura = Solleciti.DivisaApertura
                                            INNER JOIN STDTipologiePagamento 
                                                ON (Slave.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento)                
                                            WHERE (Slave.IdAnagrafica IN 
                                                    (SELECT IdAnagrafica FROM " + Entity.RigheSolleciti.Master.TableName + @") 
                                                AND Slave.IsSelected = 1 AND STDTipologiePagamento.Effetto = 0 AND Slave.Includi = 0 ) 
                                            GROUP BY Slave.IdAnagrafica, Slave.DivisaApertura, Slave.IdScadenza, Slave.NrRata, 
                                                Slave.TipoSollecito, Slave.Dare, Slave.Avere, Slave.DareVB, Slave.AvereVB, 
                                                Slave.RataInsoluta";
            // Details come only from selected instalments with Includi = 0 whose payment type has
            // Effetto = 0. The join with SollecitiDaEffettuare on customer, level and currency
            // means groups deleted for a negative total get no detail rows. The GROUP BY over
            // every inserted column removes duplicate rows.
            db.ExecuteCommand(qry, dataParameters);

            dataParameters = new DataParameters();

            
            query.Clear();
            // Builds one row per customer holding the highest level among its batch rows; for
            // example, a customer with rows at levels 1 and 3 gets 3, and NULL becomes 0.
            query.AppendFormat("SELECT STDAnagraficaClienti.IdAnagrafica, IsNull(Max({0}.TipoSollecito),0) as TipoSollecito ", Entity.SollecitiDaEffettuare.TableName);
            query.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            query.AppendFormat("FROM {0}  ", Entity.SollecitiDaEffettuare.TableName);
            query.AppendFormat("INNER JOIN STDAnagraficaClienti ON ({0}.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica) ", Entity.SollecitiDaEffettuare.TableName);
            query.AppendFormat("GROUP BY STDAnagraficaClienti.IdAnagrafica");
            // The SELECT ... INTO uses the placeholder, which CreateTempTable replaces with the
            // name of the new temp table.
            TempTable tempTable = CreateTempTable<DistintaSollecitoDaSalvare>("strTempTable", query.ToString());

            query.Clear();
            dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@DataUltimoSollecito", DataType.Date, UserContext.Current.DataApplicazione));
            // Sets the last level and date on each customer in the batch. The inner join with
            // STDTipiSolleciti means a customer whose highest level is not a row of that table is
            // not updated.
            query.AppendFormat("UPDATE STDAnagraficaClienti SET TipoUltimoSollecito = {0}.TipoSollecito, ", tempTable.TableName);
            query.AppendFormat("DataUltimoSollecito = convert (datetime, @DataUltimoSollecito, 102) ");
            query.AppendFormat("FROM (STDAnagraficaClienti INNER JOIN {0} ", tempTable.TableName);
            query.AppendFormat("ON (STDAnagraficaClienti.IdAnagrafica = {0}.IdAnagrafica)) ", tempTable.TableName);
            query.AppendFormat("INNER JOIN STDTipiSolleciti ON ({0}.TipoSollecito = STDTipiSolleciti.TipoSollecito)", tempTable.TableName);
            db.ExecuteCommand(query.ToString(), dataParameters);

            // Added only when every statement above succeeded, because an exception jumps straight
            // to the rollback in the caller.
            result.Data.Add("IdSollecitoGenerato", idNuovoSollecito);
           


        }


        /// <summary>
        /// Brings the stored exclusion table, keyed by IdScadenza and NrRata, in line with the
        /// current Includi flags: it updates existing keys, inserts newly flagged ones, then
        /// deletes every key whose flag is 0 or NULL. For example, instalment 10 rata 2 stored with
        /// 1 and now unflagged is set to 0 and then removed. Keys absent from the current detail
        /// table are not touched.
        /// </summary>
        private void AggiornaEsclusi(DataDB db)
        {
            // Aggiorno le estrazioni delle righe escluse a video
            StringBuilder query = new StringBuilder();
            // A NULL Includi in the detail table becomes 0 here, so the delete step removes that
            // key.
            query.AppendFormat("UPDATE CogSollecitiEscluse SET Includi = ISNULL(TMP.Includi,0) ");
            query.AppendFormat("FROM {0}  TMP ",Entity.RigheSolleciti.Slave.TableName);
            query.AppendFormat("INNER JOIN CogSollecitiEscluse ON CogSollecitiEscluse.Idscadenza = TMP.Idscadenza AND CogSollecitiEscluse.NrRata= TMP.NrRata ");
            db.ExecuteCommand(query.ToString());

            query.Clear();
            // The INSERT has no column list, so the three selected columns map by position and
            // must match the column order of CogSollecitiEscluse.
            query.AppendFormat("INSERT INTO CogSollecitiEscluse ");
            query.AppendFormat("SELECT IdScadenza, NrRata, Includi ");
            query.AppendFormat("FROM {0} TMP ",Entity.RigheSolleciti.Slave.TableName);
            query.AppendFormat("WHERE Includi = 1 AND NOT EXISTS (SELECT TOP 1 * FROM CogSollecitiEscluse C WHERE IdScadenza = TMP.IdScadenza AND NrRata = TMP.NrRata)");
            db.ExecuteCommand(query.ToString());

            query.Clear();
            // The table ends up holding only the instalments currently flagged Includi, plus older
            // keys not present in this extraction.
            query.AppendFormat("DELETE FROM CogSollecitiEscluse WHERE ISNULL(Includi,0) = 0 ");
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Controlla che ogni riga abbai il tipo sollecito impostato
        /// </summary>
        /// <returns></returns>
        private MessageList ControlloTipoSollecitoSuRigheSelezionate()
        {
            // Returns a new list with a single error when any selected instalment still has level
            // 0; the caller adds it to its own list and goes on with the balance check.
            DataTable dtRighe = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            MessageList messageList = new MessageList();
            query.AppendFormat("SELECT TipoSollecito ");
            query.AppendFormat("FROM {0} ",Entity.RigheSolleciti.Slave.TableName);
            // Reads RigheSolleciti.Slave, so it sees only edits already copied back by
            // RiportaModifiche.
            query.AppendFormat("WHERE IsSelected = 1 AND TipoSollecito = 0 ");

            db.ExecuteRead(dtRighe,query.ToString());
            // Only whether any row exists matters; the number of such rows is not reported.
            if (dtRighe.Rows.Count != 0)
            {
                messageList.Add(new MessageItem("E' necessario impostare il Tipo Sollecito su tutte le righe selezionate",-1,MessageType.Error));

            }
            return messageList;
        }

        /// <summary>
        /// Controlla se vi siano righe selezionate dall'utente con il saldo negativo
        /// </summary>
        /// <param name="messageList">La lista dei messaggi di errore</param>
        private void ControllaSollecitiNegativi(MessageList messageList)
        {
            // Adds one error naming the customers whose selected instalments sum to a negative
            // balance at some level.
            DataTable dtRighe = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = ComponiQuerySaldoNegativo(true);

            db.ExecuteRead(dtRighe, query.ToString());
            if (dtRighe.Rows.Count > 0)
            {
                // The names are joined with a bare comma. A customer with negative groups at two
                // levels appears twice, because the query groups by level as well.
                string clientiInvalidi = string.Join(",", GetListaClienti(dtRighe));

                messageList.Add(
                    new MessageItem(
                        "Non è possibile sollecitare saldi negativi, verificare che le note di credito selezionate saldino con gli importi delle fatture a parità di livello di sollecito per i clienti {0}", 
                        -1, 
                        MessageType.Error,
                        clientiInvalidi));
            }
        }

        /// <summary>
        /// Collects RagioneSociale from every row in order, keeping repeats.
        /// </summary>
        private List<string> GetListaClienti(DataTable dt)
        {
            List<string> res = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                res.Add(DataTableHelper.GetField<string>(dr, "RagioneSociale"));
            }

            return res;
        }

        /// <summary>
        /// Sums Saldo per customer and level over selected instalments and keeps the negative sums.
        /// For example, invoice 200 at level 2 and credit note -300 at level 2 give -100 and are
        /// reported, while the same note at level 1 forms a separate, negative group of its own.
        /// </summary>
        private StringBuilder ComponiQuerySaldoNegativo(bool ragioneSociale)
        {
            StringBuilder query = new StringBuilder();

            query.Append("SELECT SLAVE.IdAnagrafica ");
            if (ragioneSociale)
            {
                query.Append(", RagioneSociale ");
            }
            query.AppendFormat("FROM {0} SLAVE ", Entity.RigheSolleciti.Slave.TableName);
            query.Append("LEFT JOIN STDANAGRAFICHE A ON SLAVE.IdAnagrafica = A.IdAnagrafica ");
            query.Append("WHERE SLAVE.IsSelected = 1 ");
            // RagioneSociale is in the GROUP BY even when it is not selected; it comes from a LEFT
            // JOIN, so customers missing from STDANAGRAFICHE still group, with a NULL name.
            query.Append("GROUP BY SLAVE.IdAnagrafica, SLAVE.TipoSollecito, RagioneSociale ");
            query.Append("HAVING SUM(SLAVE.Saldo) < 0");

            return query;
        }

        /// <summary>
        /// Builds SollecitiDaEffettuare by grouping selected instalments per customer, currency and
        /// level and summing Saldo and SaldoVB. For example, customer A in one currency with level
        /// 1 balances 100 and 50 and a level 2 balance of 30 gives two rows, 150 at level 1 and 30
        /// at level 2.
        /// </summary>
        private TempTable PreparaSollecitiDaInviare()
        {
            
            StringBuilder query= new StringBuilder();
            // The master amounts are carried unchanged onto every level row of that customer, and
            // the join also matches on currency so that each currency gives its own rows.
            query.AppendFormat("SELECT Teste.IDAnagrafica, Teste.RagioneSociale, Teste.DivisaApertura, Teste.ImportoScaduto, Teste.ImportoScadutoVB, Righe.TipoSollecito, ");
            query.AppendFormat("SUM(Righe.Saldo) AS TotaleSollecitato, SUM(Righe.SaldoVB) AS TotaleSollecitatoVB, ");
            query.AppendFormat("TestoSollecito = CONVERT(TEXT, ''), TestoModificato = CONVERT(BIT, 0) ");
            // TestoSollecito starts as an empty TEXT value and TestoModificato as a BIT 0, giving
            // the table these columns before UpdateTesteSollecito fills the text.
            query.AppendFormat("INTO {0} ",TempTablePlaceHolder);
            query.AppendFormat("FROM {0} Teste INNER JOIN {1} Righe ",Entity.RigheSolleciti.Master.TableName,Entity.RigheSolleciti.Slave.TableName);
            query.AppendFormat("ON Teste.IdAnagrafica = Righe.IdAnagrafica AND Teste.DivisaApertura = Righe.DivisaApertura ");
            query.AppendFormat("WHERE RIGHE.IsSelected = 1 ");
            query.AppendFormat("GROUP BY Teste.IDAnagrafica, Teste.RagioneSociale, Teste.DivisaApertura, Teste.ImportoScaduto, Teste.ImportoScadutoVB, Righe.TipoSollecito ");

            // The table name SollecitiDaEffettuare matches the property that
            // SalvaDistintaSollecito reads.
            TempTable temp = CreateTempTable<RigaSollecitiImpostazioniSalvataggio>("SollecitiDaEffettuare", query.ToString());

            // With blocking on, negative groups stay here, since CheckEntity has already raised an
            // error for them.
            if (!Entity.BloccaSeSaldoNegativo)
            {
                DeleteTipoSollecitoSaldoNegativo(temp);
            }

            // The texts are filled after the deletion, so only the groups that will be saved get
            // one.
            UpdateTesteSollecito(temp);
            // Ricarico l'entità con il temp
            Refresh(temp);
            return temp;
        }
        /// <summary>
        /// Removes groups whose summed SaldoVB is negative; a total of exactly 0 stays in the
        /// table.
        /// </summary>
        private static void DeleteTipoSollecitoSaldoNegativo(TempTable temp)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            query.AppendFormat("DELETE FROM {0} ",temp.TableName);
            // The test uses the VB total, while the blocking check in ComponiQuerySaldoNegativo
            // sums Saldo.
            query.AppendFormat("WHERE TotaleSollecitatoVB < 0");
            db.ExecuteCommand(query.ToString());
        }

        /// <summary>
        /// Aggiorna il testo dipendentemente dal tipo di sollecito impostato
        /// </summary>
        /// <param name="temp"></param>
        protected virtual void UpdateTesteSollecito(TempTable temp)
        {
            // Copies the default text of each level from STDTipiSolleciti; rows whose level has no
            // match keep the empty text. TestoModificato stays 0, so SalvaDistintaSollecito stores
            // the text only if TestoModificato is later set to 1.
            StringBuilder query = new StringBuilder();
            query.Clear();
            query.AppendFormat("UPDATE Teste SET Teste.TestoSollecito = STDTipiSolleciti.TestoSollecito ");
            query.AppendFormat("FROM {0} Teste  ",temp.TableName);
            query.AppendFormat("INNER JOIN STDTipiSolleciti ON ");
            query.AppendFormat("(STDTipiSolleciti.TipoSollecito = Teste.TipoSollecito) ");

            DataDBFactory.DBCreate().ExecuteCommand(query.ToString());
        }


        #endregion

        #region MetodoTipiVisualizzazione
        /// <summary>
        /// Ogni volta prima di cambiare visualizzazione ho bisogno di riportarmi tutte le modifiche all'entity e querey and save
        /// </summary>
        private void RiportaModifiche()
        {
            // Copies rows edited in the current view back into RigheSolleciti in two passes,
            // customers first and then instalments, reloading the entity after each pass. It
            // depends on ReImpostaTempTableColumnStateAndIsSelected having marked every view row
            // Unchanged when the view was built, so that only later edits carry the Modified
            // state.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            DataParameters parameters = new DataParameters();
            // These two values become the Modified and Selected filters used in both passes.
            parameters.Add(new DataParameter("TempTableColumnState", DataType.Int, (int)TempTableColumnState.Modified));
            parameters.Add(new DataParameter("TempTableColumnIsSelected", DataType.Int, (int)TempTableColumnIsSelected.Selected));

            query.Clear();
            // Update Testa
            if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)
            {
                // In the customer view, modified customer rows pass their selection and state to
                // the working master, matched on Relation alone.
                query.Append("UPDATE T ");
                query.Append("SET T.IsSelected = D.IsSelected, T.TempTableColumnState = D.TempTableColumnState ");
                query.AppendFormat("FROM {0} T ", Entity.RigheSolleciti.Master.TableName);
                query.Append("INNER JOIN (SELECT IsSelected, TempTableColumnState, Relation ");
                query.AppendFormat("FROM {0} ", Entity.RigheSollecitiVisualizzazione.Master.TableName);
                query.Append("WHERE TempTableColumnState = @TempTableColumnState) D ");
                query.Append("ON T.Relation = D.Relation ");
            }
            else if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.RateClienti)
            {
                // In the inverted view the master holds instalments, so its modified and selected
                // rows, including the level, go to the working detail, matched on Relation,
                // IdScadenza and NrRata.
                query.Append("UPDATE T ");
                query.Append("SET T.IsSelected = D.IsSelected, T.TempTableColumnState = D.TempTableColumnState, T.TipoSollecito = D.TipoSollecito ");
                query.AppendFormat("FROM {0} T ", Entity.RigheSolleciti.Slave.TableName);
                query.Append("INNER JOIN (SELECT IsSelected, TempTableColumnState, TipoSollecito, Relation, IdScadenza, NrRata ");
                query.AppendFormat("FROM {0} ", Entity.RigheSollecitiVisualizzazioneRateClienti.Master.TableName);
                query.Append("WHERE TempTableColumnState = @TempTableColumnState AND IsSelected = @TempTableColumnIsSelected) D ");
                query.Append("ON T.Relation = D.Relation AND T.IdScadenza = D.IdScadenza AND T.NrRata = D.NrRata ");
            }

            db.ExecuteCommand(query.ToString(), parameters);
            // Update Righe
            Refresh(Entity.RigheSolleciti);
            query.Clear();
            if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)
            {
                // Modified and selected instalments of the customer view carry the level as well
                // as the flags, matched on the same three keys.
                query.Append("UPDATE T ");
                query.Append("SET T.IsSelected = D.IsSelected, T.TempTableColumnState = D.TempTableColumnState, T.TipoSollecito = D.TipoSollecito ");
                query.AppendFormat("FROM {0} T ", Entity.RigheSolleciti.Slave.TableName);
                query.Append("INNER JOIN (SELECT IsSelected, TempTableColumnState, TipoSollecito, Relation, IdScadenza, NrRata ");
                query.AppendFormat("FROM {0} ", Entity.RigheSollecitiVisualizzazione.Slave.TableName);
                query.Append("WHERE TempTableColumnState = @TempTableColumnState AND IsSelected = @TempTableColumnIsSelected) D ");
                query.Append("ON T.Relation = D.Relation AND T.IdScadenza = D.IdScadenza AND T.NrRata = D.NrRata ");
            }
            else if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.RateClienti)
            {
                // The inverted view's detail holds customers, so these rows update the working
                // master on Relation.
                query.Append("UPDATE T ");
                query.Append("SET T.IsSelected = D.IsSelected, T.TempTableColumnState = D.TempTableColumnState ");
                query.AppendFormat("FROM {0} T ", Entity.RigheSolleciti.Master.TableName);
                query.Append("INNER JOIN (SELECT IsSelected, TempTableColumnState, Relation ");
                query.AppendFormat("FROM {0} ", Entity.RigheSollecitiVisualizzazioneRateClienti.Slave.TableName);
                query.Append("WHERE TempTableColumnState = @TempTableColumnState) D ");
                query.Append("ON T.Relation = D.Relation ");
            }

            // Runs the same Modified and Selected parameters against the second query.
            db.ExecuteCommand(query.ToString(), parameters);

            // Reloads the entity from the working tables so later steps and checks see the copied
            // values.
            Refresh(Entity.RigheSolleciti);
        }
        #endregion

        #region Metodi per il calcolo delle righe

        // Prepara l'entità con le sole testate
        private TempTable1N RateClienti()
        {
            // Builds the inverted view, in which each instalment of RigheSolleciti.Slave becomes a
            // header row and the customers become the detail, linked on Relation.
            StringBuilder headerQuery = new StringBuilder();
            StringBuilder footerQuery = new StringBuilder();
            headerQuery.AppendFormat("SELECT R.Relation, RataInsoluta, IdScadenza, DataScadenza, GiorniScaduto, TipoSollecito, DataSollecito, R.Sollecitato, Includi, Partita, NrRata, R.DivisaApertura, ");
            headerQuery.AppendFormat("Dare, Avere, Saldo, DareVB, AvereVB, SaldoVB, Annotazioni, TipologiaPagamento, BancaCliente, BancaDitta, R.IdAnagrafica, IdTipologiaPagamento, Descrizione, ");
            headerQuery.AppendFormat("DataDoc, NumeroDocumento, R.IsSelected ");
            headerQuery.AppendFormat("INTO {0} ",TempTablePlaceHolder);
            // With Visualizza set to Tutti no join or WHERE is added, so every instalment becomes
            // a header.
            headerQuery.AppendFormat("FROM {0} R ", Entity.RigheSolleciti.Slave.TableName);

            // Both filtering cases join the customers on customer and currency to test their
            // Sollecitato flag.
            switch (Entity.Visualizza)
            {

                case TipoOperazioneSolleciti.ClientiNonSollecitati:
                    {
                        headerQuery.AppendFormat("INNER JOIN {0} C ON R.IdAnagrafica = C.IdAnagrafica AND R.DivisaApertura = C.DivisaApertura ", Entity.RigheSolleciti.Master.TableName);
                        headerQuery.AppendFormat("WHERE C.Sollecitato = 0 ");
                        break;
                    }
                case TipoOperazioneSolleciti.ClientiSollecitati:
                    {
                        headerQuery.AppendFormat("INNER JOIN {0} C ON R.IdAnagrafica = C.IdAnagrafica AND R.DivisaApertura = C.DivisaApertura ", Entity.RigheSolleciti.Master.TableName);
                        headerQuery.AppendFormat("WHERE C.Sollecitato = 1 ");
                        // Specificato keeps instalments without a level. SolleciatoDalLivello
                        // keeps levels above the chosen one; for example, TipoSollecito 2 keeps
                        // levels 3 and above, and 0 keeps every assigned level.
                        switch (Entity.VisualizzaCliSoll)
                        {
                            case TipoOperazioneClientiSollecitati.Specificato:
                                {
                                    headerQuery.AppendFormat("AND R.TipoSollecito = 0 ");
                                    break;
                                }
                            case TipoOperazioneClientiSollecitati.SolleciatoDalLivello:
                                {
                                    if (Entity.TipoSollecito != 0)
                                    {
                                        headerQuery.AppendFormat("AND TipoSollecito > {0} ", Entity.TipoSollecito);
                                    }
                                    else
                                    {
                                        headerQuery.AppendFormat("AND TipoSollecito > 0 ", 0);
                                    }
                                    break;
                                }
                        }
                        break;
                    }
            }

            // The detail side copies every customer row unfiltered.
            footerQuery.AppendFormat("SELECT Relation, IDAnagrafica, RagioneSociale, DivisaApertura, ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato, Sollecitato, IsSelected ");
            footerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            footerQuery.AppendFormat("FROM {0} ", Entity.RigheSolleciti.Master.TableName);

            // The type arguments are in the reverse order of the other views, matching the swapped
            // header and detail queries.
            TempTable1N tempTable1N = CreateTempTable1N<RigaSollecitiSlaveRC, RigaSollecitiMasterRC>("RigheSollecitiVisualizzazioneRateClienti", 
                headerQuery.ToString(), 
                footerQuery.ToString(),  
                RelationTabelle());
            // Resetting every row to Unchanged and Unselected lets RiportaModifiche later copy
            // only what the user changes in this view.
            ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState.Unchanged, TempTableColumnIsSelected.Unselected, tempTable1N);
            return tempTable1N;
        }

        // Prepara il temp table 1N solo con le righe in testata, quando si sceglie di vedere clienti ma non le righe
        private TempTable1N LeggiRigheClienti(TempTable1N righeSolleciti, bool clientiSollecitati)
        {
            // Builds a customer view filtered on Sollecitato; the level parameter is bound but
            // used only in the solicited case.
            DataParameters parameters = new DataParameters();
            DataParameter tipoSollecito = new DataParameter("@TipoSollecito", DataType.Int, Entity.TipoSollecito);
            parameters.Add(tipoSollecito);

            StringBuilder headerQuery = new StringBuilder();
            StringBuilder footerQuery = new StringBuilder();
            headerQuery.AppendFormat("SELECT Relation, IDAnagrafica, RagioneSociale, DivisaApertura, ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato, Sollecitato, IsSelected ");
            headerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            headerQuery.AppendFormat("FROM {0} ", righeSolleciti.Master.TableName);
            // The header keeps customers whose Sollecitato flag matches the requested group.
            if (clientiSollecitati)
            {
                headerQuery.AppendFormat("WHERE Sollecitato = 1 ");
            }
            else
            {                
                headerQuery.AppendFormat("WHERE Sollecitato = 0 ");
            }

            // The detail repeats the same Sollecitato filter through a join with the master on
            // customer and currency.
            footerQuery.AppendFormat("SELECT Slave.Relation, Slave.RataInsoluta, Slave.IdScadenza, Slave.DataScadenza, Slave.GiorniScaduto, Slave.TipoSollecito, Slave.DataSollecito, Slave.Sollecitato, Slave.Includi, Slave.Partita, Slave.NrRata, Slave.DivisaApertura, ");
            footerQuery.AppendFormat("Slave.Dare, Slave.Avere, Slave.Saldo, Slave.DareVB, Slave.AvereVB, Slave.SaldoVB, Slave.Annotazioni, Slave.TipologiaPagamento, Slave.BancaCliente, Slave.BancaDitta, Slave.IdAnagrafica, Slave.IdTipologiaPagamento, Slave.Descrizione, ");
            // Each instalment takes its selection from its customer row, not from its own
            // IsSelected column.
            footerQuery.AppendFormat("Master.IsSelected ");
            footerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            footerQuery.AppendFormat("FROM {0} Slave ", righeSolleciti.Slave.TableName);
            footerQuery.AppendFormat("INNER JOIN {0} Master ", righeSolleciti.Master.TableName);
            footerQuery.AppendFormat("ON Slave.IdAnagrafica = Master.IdAnagrafica AND Slave.DivisaApertura = Master.DivisaApertura ");
            // For solicited customers with a chosen level, only instalments at exactly that level
            // are kept; with level 0 all their instalments are kept.
            if (clientiSollecitati)
            {
                footerQuery.AppendFormat("WHERE Master.Sollecitato = 1 ");
                // Customers are not pruned here, so a customer can appear with no instalments when
                // none match the level.
                if (Entity.TipoSollecito != 0)
                {
                    footerQuery.Append("AND Slave.TipoSollecito = @TipoSollecito ");
                }
            }
            else
            {
                footerQuery.AppendFormat("WHERE Master.Sollecitato = 0 ");
            }

            // The null argument is the parameter set for the header query, which binds no
            // parameters.
            TempTable1N tempTable1N = CreateTempTable1N<RigaSollecitiMaster, RigaSollecitiSlave>("RigheSollecitiVisualizzazione",
                headerQuery.ToString(),
                null,
                footerQuery.ToString(),
                parameters,
                RelationTabelle());

            ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState.Unchanged, TempTableColumnIsSelected.Unselected, tempTable1N);
            // Totals are kept on the master for the four amount columns the grid sums.
            tempTable1N.Master.SetTotal("ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato");
            return tempTable1N;
        }

        // prepara il TempTable1N solo con le scadenze
        private TempTable1N LeggiScadenze(TempTable1N righeSolleciti, bool sollecitate)
        {
            // Builds an instalment-centred view, then removes customers left without instalments.
            DataParameters parameters = new DataParameters();
            DataParameter tipoSollecito = new DataParameter("@TipoSollecito", DataType.Int, Entity.TipoSollecito);
            parameters.Add(tipoSollecito);

            StringBuilder headerQuery = new StringBuilder();
            StringBuilder footerQuery = new StringBuilder();
            headerQuery.Append("SELECT Relation, IDAnagrafica, RagioneSociale, DivisaApertura, ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato, Sollecitato, IsSelected ");
            headerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            headerQuery.AppendFormat("FROM {0} ", righeSolleciti.Master.TableName);
            // The customers are filtered only when Visualizza is ClientiSollecitati; the
            // sollecitate flag does not affect them.
            if (Entity.Visualizza == TipoOperazioneSolleciti.ClientiSollecitati)
            {
                headerQuery.AppendFormat("WHERE Sollecitato = 1 ");
            }

            footerQuery.Append("SELECT Relation, RataInsoluta, IdScadenza, DataScadenza, GiorniScaduto, TipoSollecito, DataSollecito, Sollecitato, Includi, Partita, NrRata, DivisaApertura, ");
            footerQuery.Append("Dare, Avere, Saldo, DareVB, AvereVB, SaldoVB, Annotazioni, TipologiaPagamento, BancaCliente, BancaDitta, IdAnagrafica, IdTipologiaPagamento, Descrizione, IsSelected ");
            footerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            footerQuery.AppendFormat("FROM {0} ", righeSolleciti.Slave.TableName);
            // True keeps solicited instalments, narrowed to one level when TipoSollecito is
            // non-zero; false keeps only instalments never solicited.
            if (sollecitate)
            {
                footerQuery.Append("WHERE Sollecitato <> 0 ");
                if (Entity.TipoSollecito != 0)
                {
                    footerQuery.Append("AND TipoSollecito = @TipoSollecito ");
                }
            }
            else
            {
                footerQuery.Append("WHERE Sollecitato = 0 ");
            }

            // Created under the same name as the other customer views, and the entity reads it as
            // RigheSollecitiVisualizzazione.
            TempTable1N righeVisualizxzazione = CreateTempTable1N<RigaSollecitiMaster, RigaSollecitiSlave>("RigheSollecitiVisualizzazione",
                headerQuery.ToString(),
                null,
                footerQuery.ToString(),
                parameters,
                RelationTabelle());

            // Cancello le teste in cui non ho righe
            headerQuery.Clear();
            // Deletes customers whose Relation does not occur in the detail table; for example, a
            // customer whose instalments were all filtered out disappears from the view.
            headerQuery.AppendFormat("DELETE FROM {0} ",righeVisualizxzazione.Master.TableName);
            headerQuery.AppendFormat("WHERE Relation NOT IN ");
            headerQuery.AppendFormat("(SELECT Relation ");
            headerQuery.AppendFormat("FROM {0} ",righeVisualizxzazione.Slave.TableName);
            headerQuery.AppendFormat("GROUP BY Relation HAVING COUNT(IdColumn) > 0 ");
            headerQuery.AppendFormat(") ");
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(headerQuery.ToString());
            
            // Ricreo tutto il temp tbale
            Refresh(righeVisualizxzazione);

            // The reset comes after the prune and the reload, so the surviving rows start
            // Unchanged and Unselected.
            ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState.Unchanged, TempTableColumnIsSelected.Unselected, righeVisualizxzazione);
            righeVisualizxzazione.Master.SetTotal("ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato");
            return righeVisualizxzazione;
        }

        /// <summary>
        /// Builds a view of solicited customers and instalments at exactly Entity.TipoSollecito.
        /// Unlike the other readers, level 0 is not treated as "any level" here, so 0 keeps only
        /// instalments without a level.
        /// </summary>
        private TempTable1N LeggiRigheDaIdSollecito(TempTable1N righeSolleciti)
        {
            DataParameters parameters = new DataParameters();
            DataParameter tipoSollecito = new DataParameter("@TipoSollecito", DataType.Int, Entity.TipoSollecito);
            parameters.Add(tipoSollecito);

            StringBuilder headerQuery = new StringBuilder();
            StringBuilder footerQuery = new StringBuilder();
            headerQuery.Append("SELECT Relation, IDAnagrafica, RagioneSociale, DivisaApertura, ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato, Sollecitato, IsSelected ");
            headerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            headerQuery.AppendFormat("FROM {0} ", righeSolleciti.Master.TableName);
            headerQuery.Append("WHERE Sollecitato = 1 ");

            footerQuery.Append("SELECT Relation, RataInsoluta, IdScadenza, DataScadenza, GiorniScaduto, TipoSollecito, DataSollecito, Sollecitato, Includi, Partita, NrRata, DivisaApertura, ");
            footerQuery.Append("Dare, Avere, Saldo, DareVB, AvereVB, SaldoVB, Annotazioni, TipologiaPagamento, BancaCliente, BancaDitta, IdAnagrafica, IdTipologiaPagamento, Descrizione, IsSelected ");
            footerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            footerQuery.AppendFormat("FROM {0} ", righeSolleciti.Slave.TableName);
            // The detail filter tests only the level, not the Sollecitato flag.
            footerQuery.Append("WHERE TipoSollecito = @TipoSollecito ");

            // The header gets an empty parameter set, and the detail gets the level parameter.
            TempTable1N righeVisualizxzazione = CreateTempTable1N<RigaSollecitiMaster, RigaSollecitiSlave>("RigheSollecitiVisualizzazione",
                headerQuery.ToString(),
                new DataParameters(),
                footerQuery.ToString(),
                parameters,
                RelationTabelle(),
                false);

            // Cancello le teste in cui non ho righe
            headerQuery.Clear();
            // Prunes customers without instalments, then reloads and resets as LeggiScadenze does.
            headerQuery.AppendFormat("DELETE FROM {0} ",righeVisualizxzazione.Master.TableName);
            headerQuery.AppendFormat("WHERE Relation NOT IN ");
            headerQuery.AppendFormat("(SELECT Relation ");
            headerQuery.AppendFormat("FROM {0} ",righeVisualizxzazione.Slave.TableName);
            headerQuery.AppendFormat("GROUP BY Relation HAVING COUNT(IdColumn) > 0 ");
            headerQuery.AppendFormat(") ");
            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteCommand(headerQuery.ToString());

            // Ricreo tutto il temp tbale
            Refresh(righeVisualizxzazione);

            ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState.Unchanged, TempTableColumnIsSelected.Unselected, righeVisualizxzazione);
            righeVisualizxzazione.Master.SetTotal("ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato");
            return righeVisualizxzazione;
        }
        /// <summary>
        /// Builds the customer view from RigheSolleciti. soloStruttura returns empty tables with
        /// the same columns, which is what the cancel action uses.
        /// </summary>
        private TempTable1N LeggiRigheVisualizzazione(TempTable1N righeSolleciti, bool soloStruttura)
        {
            StringBuilder headerQuery = new StringBuilder();
            StringBuilder footerQuery = new StringBuilder();
            headerQuery.AppendFormat("SELECT Relation, IDAnagrafica, RagioneSociale, DivisaApertura, ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato, Sollecitato, IsSelected ");
            headerQuery.AppendFormat("INTO {0} ",TempTablePlaceHolder);
            headerQuery.AppendFormat("FROM {0} ",righeSolleciti.Master.TableName);
            // WHERE 0 = 1 matches no row, so SELECT ... INTO creates only the structure.
            if (soloStruttura)
            {
                headerQuery.Append("WHERE 0 = 1 ");
            }
            else
            {
                // Tutti and any value without a case add no WHERE, so every customer is kept.
                switch (Entity.Visualizza)
                {

                    case TipoOperazioneSolleciti.ClientiNonSollecitati:
                        {
                            headerQuery.AppendFormat("WHERE Sollecitato = 0 ");
                            break;
                        }

                    case TipoOperazioneSolleciti.ClientiSollecitati:
                        {
                            headerQuery.AppendFormat("WHERE Sollecitato = 1 ");
                            break;
                        }

                }
            }

            footerQuery.AppendFormat("SELECT Relation, RataInsoluta, IdScadenza, DataScadenza, GiorniScaduto, TipoSollecito, DataSollecito, Sollecitato, Includi, Partita, NrRata, DivisaApertura, ");
            footerQuery.AppendFormat("Dare, Avere, Saldo, DareVB, AvereVB, SaldoVB, Annotazioni, TipologiaPagamento, BancaCliente, BancaDitta, IdAnagrafica, IdTipologiaPagamento, Descrizione, ");
            footerQuery.AppendFormat("DataDoc, NumeroDocumento, IsSelected ");
            footerQuery.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            footerQuery.AppendFormat("FROM {0} ", righeSolleciti.Slave.TableName);
            if (soloStruttura)
            {
                footerQuery.Append("WHERE 0 = 1 ");
            }
            else
            {
                // Instalments are filtered only for solicited customers and only by level; the
                // Sollecitato flag of the instalment is not tested, and customers are not pruned.
                if (Entity.Visualizza == TipoOperazioneSolleciti.ClientiSollecitati)
                {
                    switch (Entity.VisualizzaCliSoll)
                    {
                        case TipoOperazioneClientiSollecitati.Specificato:
                            {
                                footerQuery.AppendFormat("WHERE TipoSollecito = 0 ");
                                break;
                            }
                        case TipoOperazioneClientiSollecitati.SolleciatoDalLivello:
                            {
                                if (Entity.TipoSollecito != 0)
                                {
                                    footerQuery.AppendFormat("WHERE TipoSollecito > {0} ", Entity.TipoSollecito);
                                }
                                else
                                {
                                    footerQuery.AppendFormat("WHERE TipoSollecito > 0 ", 0);
                                }
                                break;
                            }
                    }
                }
            }
            
            // Uses the short overload without parameter sets, since no query here binds a
            // parameter.
            TempTable1N tempTable1N = CreateTempTable1N<RigaSollecitiMaster, RigaSollecitiSlave>("RigheSollecitiVisualizzazione", 
                headerQuery.ToString(),
                footerQuery.ToString(),
                RelationTabelle());
            ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState.Unchanged,TempTableColumnIsSelected.Unselected, tempTable1N);
            tempTable1N.Master.SetTotal("ImportoScaduto, ImportoScadutoVB, Escluse, TotaleSollecitato");
            return tempTable1N;
        }
        #endregion

        #region Gestione Livello Sollecito

        /// <summary>
        /// Moves every selected instalment of the given view one step along the configured levels
        /// and writes the rows back. With levels 1, 2 and 3: increasing 2 gives 3, increasing 3
        /// leaves it at 3, decreasing 2 gives 1, decreasing 1 gives 0, and decreasing a row at 0
        /// leaves it at 0.
        /// </summary>
        private TempTable1N ModificaLivelloSollecito(TempTable1N righeSolleciti, bool aumenta)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder query = new StringBuilder();
            DataTable dtTipiSolleciti = new DataTable();
            List<short> tipiSollecitoTrovati = new List<short>();
            // Ascending order for increases and descending for decreases makes the first match of
            // Find the next level in that direction.
            query.Append("SELECT TipoSollecito FROM STDTipiSolleciti ");
            if (aumenta)
            {
                query.Append("ORDER BY TipoSollecito ");
            }
            else
            {
                query.Append("ORDER BY TipoSollecito DESC ");
            }
            db.ExecuteRead(dtTipiSolleciti,query.ToString());
            // The list holds the levels in the order just read, as short values.
            tipiSollecitoTrovati = dtTipiSolleciti.Rows.OfType<DataRow>().Select(a => DataTableHelper.GetField<short>(a,"TipoSollecito")).ToList();

            string tableName;
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TempTableColumnIsSelected", DataType.Int, (int)TempTableColumnIsSelected.Selected));

            // Instalments sit in the detail of the customer view but in the master of the inverted
            // view, so the table is picked by display mode.
            if (Entity.TipoVisualizzazione == TipoVisualizzazioneGenerazioneSolleciti.ClientiRate)
            {
                tableName = righeSolleciti.Slave.TableName;
            }
            else
            {
                tableName = righeSolleciti.Master.TableName;
            }

            // Only selected rows are loaded, and both layouts are read into the same instalment
            // row type.
            List<RigaSollecitiSlave> records = db.ExecuteRead<List<RigaSollecitiSlave>>("SELECT * FROM " + tableName + " WHERE ISSelected = @TempTableColumnIsSelected ", parameters);
            short tipoSollecitoDaImpostare = 0;
            if (records.Count > 0)
            {
                foreach (RigaSollecitiSlave riga in records)
                {
                    // A row without a level can only be increased; decreasing it changes nothing.
                    if (riga.TipoSollecito == 0)
                    {
                        if (aumenta)
                        {
                            // Find returns 0 when no higher level exists, and the check then
                            // leaves the row at its current level.
                            tipoSollecitoDaImpostare = tipiSollecitoTrovati.Find(a => a > riga.TipoSollecito);
                            if (tipoSollecitoDaImpostare != 0)
                            {
                                riga.TipoSollecito = tipoSollecitoDaImpostare;
                            }
                        }
                    }
                    else
                    {
                        if (aumenta)
                        {
                            tipoSollecitoDaImpostare = tipiSollecitoTrovati.Find(a => a > riga.TipoSollecito);
                            if (tipoSollecitoDaImpostare != 0)
                            {
                                riga.TipoSollecito = tipoSollecitoDaImpostare;
                            }

                        }
                        else
                        {
                            // When no lower level exists Find returns 0, which passes the >= 0
                            // test, so the row drops to 0 with no level.
                            tipoSollecitoDaImpostare = tipiSollecitoTrovati.Find(a => a < riga.TipoSollecito);
                            if (tipoSollecitoDaImpostare >= 0)
                            {
                                riga.TipoSollecito = tipoSollecitoDaImpostare;
                            }
                        }
                    }
                }
            }
            // Writes the changed rows back through the adapter built on the full-table SELECT,
            // then reloads the view so the client sees the new levels.
            db.ExecuteUpdate(records, "SELECT * FROM " + tableName);
            Refresh(righeSolleciti);

            return righeSolleciti;
        }

        #endregion

        #region Metodi generici

        /// <summary>
        /// Sets the given state and selection on every row of both tables and reloads the entity.
        /// The views use Unchanged and Unselected here so that later Modified rows are exactly the
        /// user's edits.
        /// </summary>
        private void ReImpostaTempTableColumnStateAndIsSelected(TempTableColumnState state, TempTableColumnIsSelected selected, TempTable1N tempTable)
        {
            StringBuilder query = new StringBuilder();
            StringBuilder querySlave = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("TempTableColumnState", DataType.Int, (int)state));
            dp.Add(new DataParameter("TempTableColumnIsSelected", DataType.Int, (int)selected));

            query.Clear();
            // The update has no WHERE, so every master row is reset.
            query.AppendFormat("UPDATE {0} ",tempTable.Master.TableName);
            query.Append("SET TempTableColumnState = @TempTableColumnState, ");
            query.Append("IsSelected = @TempTableColumnIsSelected ");

            db.ExecuteCommand(query.ToString(), dp);

            querySlave.Clear();
            querySlave.AppendFormat("UPDATE {0} ",tempTable.Slave.TableName);
            querySlave.Append("SET TempTableColumnState = @TempTableColumnState, ");
            querySlave.Append("IsSelected = @TempTableColumnIsSelected ");

            db.ExecuteCommand(querySlave.ToString(), dp);

            // Without this reload the entity would still hold the values from before the update.
            Refresh(tempTable);
        }

        /// <summary>
        /// Returns a new relation linking master and detail on the string column Relation, the same
        /// link used to create RigheSolleciti, so that the view tables join the same way.
        /// </summary>
        private PropertyRelation RelationTabelle()
        {
            return new PropertyRelation("Relation","Relation",DataType.String);
        }
        #endregion
    }
}
