/*
 * Reads and checks master records of customers, suppliers, leads, agents, carriers and loaders on
 * behalf of the business layer. Block checks turn block and reminder codes into MessageItem
 * warnings or errors, and "movimentata" checks run a per-type _AllowAction stored procedure and
 * treat any returned row as a hit. Duplicate checks look for a field value on a record other than
 * the one being edited, and the counter methods read, advance and raise the SysCounters rows that
 * hand out new ids. Most methods create their own DataDB through DataDBFactory.DBCreate, while the
 * counter, next-id and delete methods run on a DataDB the caller passes in, so one object can
 * serve several steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Enum;
using Pellarex.Common;


namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Data layer for master records; it adds queries and stored procedure calls to DataLayerBase
    /// and holds no state of its own beyond what the base constructor receives.
    /// </summary>
    public class AnagraficheDataLayer : DataLayerBase
    {
        #region Constructor


        /// <summary>
        /// Costruttore 
        /// </summary>
        /// <param name="itemName">possibilità di metter in relazione il dataLayer con il chiamante</param>
        protected AnagraficheDataLayer(string itemName)
            : base(itemName)
        {
        }


        #endregion

        #region CheckClienteBloccato
        /// <summary>
        /// Controlla se il cliente è bloccato per qualche motivo
        /// </summary>
        /// <param name="idAnagrafica">Chiave id anagrafica se 0 non controlla</param>
        /// <param name="ragioneSociale">dai qua</param>
        /// <param name="numeroBlocco">primo parametro da controllare opzionale</param>
        /// <param name="ultimoSollecito">secondo parametro da controllare opzionale</param>
        public MessageItem CheckClienteBloccato(int idAnagrafica, string ragioneSociale, Int16 numeroBlocco, Int16 ultimoSollecito, bool bloccante)
        {
            // Stays null when nothing blocks the customer, so null is the "no block" result for
            // callers.
            MessageItem message = null;

            // An id of 0 skips both checks and returns null.
            if (idAnagrafica != 0)
            {

                // A block number of 0 means no generic block; the reminder check below still runs.
                if (numeroBlocco != 0)
                {
                    // The block type is looked up among the customer block types, so the same
                    // number can mean something else for suppliers.
                    TipoBlocco tipoBlocco = AlbeTorCommon.GetTipoBlocco(AlbeTor, TipoAnagrafica.Cliente, numeroBlocco);

                    if (tipoBlocco.IsValid)
                    {
                        // Error only when the block type itself is blocking and the caller asked
                        // for blocking behaviour; otherwise Warning. Example: a blocking type with
                        // bloccante false yields a Warning.
                        MessageType type = tipoBlocco.Bloccante && bloccante ? MessageType.Error : MessageType.Warning;
                        // The first argument fills {0} with the company name and the block
                        // description fills {1}.
                        message = new MessageItem("Il Cliente {0} è bloccato per {1} (blocco generico)", -1, type, ragioneSociale, tipoBlocco.Descrizione);
                    }

                }

                // Because && binds tighter than ||, this reads as "no message yet, or the message
                // is not an Error". An Error from the generic block is final, while a Warning may
                // be replaced by the reminder result.
                if (message == null || message != null && message.Type != MessageType.Error)
                {
                    //Serve anche solo l'ultimo sollecito per intercettare blocchi da sollecito
                    if (ultimoSollecito != 0)
                    {
                        // Gets the reminder type of the last reminder sent; its TipoBlocco says
                        // whether that reminder blocks the customer.
                        TipologiaSollecito tipologiaSollecito = AlbeTorCommon.GetTipoBloccoSollecito(AlbeTor, ultimoSollecito);

                        // Both the reminder type and its linked block type must be valid; a
                        // reminder with no block attached leaves any earlier message in place.
                        if (tipologiaSollecito.IsValid && tipologiaSollecito.TipoBlocco.IsValid)
                        {
                            // Same rule as the generic block. Example: generic block 3
                            // non-blocking gives a Warning, then reminder 2 with a blocking type
                            // and bloccante true replaces it with an Error.
                            MessageType type = tipologiaSollecito.TipoBlocco.Bloccante && bloccante ? MessageType.Error : MessageType.Warning;
                            message = new MessageItem("Il Cliente {0} è bloccato per {1} (blocco da sollecito)", -1, type, ragioneSociale, tipologiaSollecito.TipoBlocco.Descrizione);
                        }
                    }
                }
            }

            // Returns at most one message: the generic block, the reminder block that replaced it,
            // or null.
            return message;

        }

        #endregion CheckClienteBloccato

        #region CheckFornitoreBloccato
        /// <summary>
        /// Controlla se il fornitore è bloccato per qualche motivo
        /// </summary>
        /// <param name="idAnagrafica">Chiave id anagrafica se 0 non controlla</param>
        /// <param name="ragioneSociale">dai qua</param>
        /// <param name="numeroBlocco">primo parametro da controllare opzionale</param>
        public MessageItem CheckFornitoreBloccato(int idAnagrafica, string ragioneSociale, Int16 numeroBlocco, bool bloccante)
        {
            // Null means no block applies; suppliers have no reminder check.
            MessageItem message = null;

            // An id of 0 skips the check and returns null.
            if (idAnagrafica != 0)
            {

                if (numeroBlocco != 0)
                {
                    // The lookup uses supplier block types, so the number is read in the supplier
                    // table of blocks.
                    TipoBlocco tipoBlocco = AlbeTorCommon.GetTipoBlocco(AlbeTor, TipoAnagrafica.Fornitore, numeroBlocco);

                    if (tipoBlocco.IsValid)
                    {
                        // Error only when the type is blocking and bloccante is true, otherwise
                        // Warning.
                        MessageType type = tipoBlocco.Bloccante && bloccante ? MessageType.Error : MessageType.Warning;
                        message = new MessageItem("Il Fornitore {0} è bloccato per {1} (blocco generico)", -1, type, ragioneSociale, tipoBlocco.Descrizione);
                    }

                }
            }

            // Returns the single message or null.
            return message;

        }

        #endregion CheckFornitoreBloccato

        #region Metodi ReadItem, SaveItem, ReadDocument, DeleteItem, ExecuteCommand specifici di Anagrafiche


        #region AnagraficaMovimentata
        /// <summary>
        /// Tells whether a record of the given kind has movements that stop an action: the kind
        /// picks a stored procedure and any row it returns counts as true.
        /// </summary>
        public bool AnagraficaMovimentata(TipoAnagrafica tipoAnagrafica, int pkValue)
        {
            string spName = string.Empty;

            // Each kind has its own procedure; leads use the CRM one.
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    spName = "STDAnagraficheCliente_AllowAction";
                    break;

                case TipoAnagrafica.Fornitore:
                    spName = "STDAnagraficheFornitore_AllowAction";
                    break;

                case TipoAnagrafica.Lead:
                    spName = "CRMAnagraficheCliente_AllowAction";
                    break;

                case TipoAnagrafica.Agente:
                    spName = "STDAnagraficheAgenti_AllowAction";
                    break;

                case TipoAnagrafica.Vettore:
                    spName = "STDAnagraficheVettori_AllowAction";
                    break;

                // Nessuno leaves the name empty, the same as the default branch.
                case TipoAnagrafica.Nessuno:
                    break;

                default:
                    spName = string.Empty;
                    break;
            }

            // With no procedure for the kind, the record is reported as having movements, so
            // callers that block on true also block unknown kinds.
            if (string.IsNullOrWhiteSpace(spName))
            {
                return true;
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            // Action None and MessageType NotDefined ask the procedure only whether rows exist,
            // not for a specific action's message.
            parameters.Add(new DataParameter("@Action", DataType.Int, (int)CardEntityState.None));
            parameters.Add(new DataParameter("@MessageType", DataType.Int, (int)MessageType.NotDefined));
            parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0));
            // The procedure gets the application date from the current user context rather than
            // the system clock.
            parameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@Pk", DataType.Int, pkValue));

            // Results land in dtResult; only their count is used.
            dataDB.ExecuteStoredProc(dtResult, spName, parameters);

            // True when the procedure returns at least one row.
            return dtResult.Rows.Count > 0;
        }

        #endregion AnagraficaMovimentata

        #region CassaCorrispettiviMovimentata
        /// <summary>
        /// Same check as AnagraficaMovimentata for a cash register record, with a fixed procedure
        /// name and the same parameter set.
        /// </summary>
        public bool CassaCorrispettiviMovimentata(int pkValue)
        {
            string spName = "STDCasseCorrispettivi_AllowAction";

            if (string.IsNullOrWhiteSpace(spName))
            {
                return true;
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@Action", DataType.Int, (int)CardEntityState.None));
            parameters.Add(new DataParameter("@MessageType", DataType.Int, (int)MessageType.NotDefined));
            parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0));
            parameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@Pk", DataType.Int, pkValue));

            dataDB.ExecuteStoredProc(dtResult, spName, parameters);

            // True when the procedure returns at least one row.
            return dtResult.Rows.Count > 0;
        }
        #endregion
        #region AnagraficaCaricatoreMovimentata
        /// <summary>
        /// Runs the loader check for the action being performed and, on a hit, adds a message to
        /// the caller's list.
        /// </summary>
        public bool AnagraficaCaricatoreMovimentata(CardEntityState entityState, int pkValue, MessageList messageList)
        {
            string spName = "STDAnagraficaCaricatori_AllowAction";

            if (string.IsNullOrWhiteSpace(spName))
            {
                return true;
            }

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            MessageType messageType;

            // A modification is only warned about, while any other state (delete or add) is
            // reported as an error.
            if (entityState == CardEntityState.Modified)
            {
                messageType = MessageType.Warning;
            }
            else
            {
                messageType = MessageType.Error;
            }

            // Unlike the other checks, the real entity state and message type are passed so the
            // procedure can judge this action.
            parameters.Add(new DataParameter("@Action", DataType.Int, (int)entityState));
            parameters.Add(new DataParameter("@MessageType", DataType.Int, (int)messageType));
            parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0));
            parameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@Pk", DataType.Int, pkValue));

            dataDB.ExecuteStoredProc(dtResult, spName, parameters);

            if (dtResult.Rows.Count > 0)
            {
                // The message text is empty and the message id is read back from @IdMessage in the
                // parameter collection after the call.
                messageList.Add(new MessageItem("", Convert.ToInt32(parameters["@IdMessage"].Value), messageType));
            }

            // The result reflects the whole list, so messages already in it before the call also
            // make this return true.
            return !messageList.IsEmpty;

        }
        #endregion
        #region ContoCancellabile
        /// <summary>
        /// Returns the customer rows that use the given account code, other than the customer with
        /// idAnagrafica; an empty table means no other customer holds the account.
        /// </summary>
        public DataTable ContoCancellabile(string codConto, int idAnagrafica)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@codConto", DataType.String, codConto));

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT * ");
            sb.Append("FROM STDAnagraficaClienti ");
            sb.Append("WHERE CodConto = @codConto ");
            // Excluding the current id keeps a customer from matching its own account.
            sb.Append("AND IdAnagrafica <> @idAnagrafica ");

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            return dtResult;
        }
        #endregion
        #region ContoMovimentato
        /// <summary>
        /// Runs the chart-of-accounts check for deletion of the given id; the returned rows are not
        /// passed back to the caller.
        /// </summary>
        public void ContoMovimentato(int idAnagrafica)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            // Deleted plus Warning asks the procedure about a delete attempt.
            parameters.Add(new DataParameter("@Action", DataType.Int, (int)CardEntityState.Deleted));
            parameters.Add(new DataParameter("@MessageType", DataType.Int, (int)MessageType.Warning));
            parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0));
            parameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@Pk", DataType.String, idAnagrafica));

            dataDB.ExecuteStoredProc(dtResult, "STDPianoDeiConti_AllowAction", parameters);
        }
        #endregion
        #region ContoMovimentato
        /// <summary>
        /// Tells whether an account code has movements that stop its deletion: true when the
        /// chart-of-accounts procedure returns rows.
        /// </summary>
        public bool ContoMovimentato(string codConto)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            // Same delete and Warning parameters as the id overload, but the key is the account
            // code.
            parameters.Add(new DataParameter("@Action", DataType.Int, (int)CardEntityState.Deleted));
            parameters.Add(new DataParameter("@MessageType", DataType.Int, (int)MessageType.Warning));
            parameters.Add(new DataParameter("@IdMessage", DataType.Int, 0));
            parameters.Add(new DataParameter("@DataApp", DataType.Date, UserContext.Current.DataApplicazione));
            parameters.Add(new DataParameter("@Pk", DataType.String, codConto));

            dataDB.ExecuteStoredProc(dtResult, "STDPianoDeiConti_AllowAction", parameters);

            // Any returned row means the account is in use.
            return dtResult.Rows.Count != 0;
        }
        #endregion ContoMovimentato
        #region VecchioCodice
        /// <summary>
        /// Tells whether another record of the given kind already uses vecchioCodice.
        /// </summary>
        public bool TrovaVecchioCodice(TipoAnagrafica tipoAnagrafica, int idAnagrafica, string vecchioCodice)
        {
            string tabellaClienteFornitore = string.Empty;

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@vecchioCodice", DataType.String, vecchioCodice));

            // Leads are searched in the CRM customer table, customers and suppliers in their own
            // tables; other kinds leave the table name empty.
            switch (tipoAnagrafica)
            {
                case TipoAnagrafica.Lead:
                    {
                        tabellaClienteFornitore = "CRMAnagraficaClienti";
                        break;
                    }
                case TipoAnagrafica.Cliente:
                    {
                        tabellaClienteFornitore = "STDAnagraficaClienti";
                        break;
                    }
                case TipoAnagrafica.Fornitore:
                    {
                        tabellaClienteFornitore = "STDAnagraficaFornitori";
                        break;
                    }
            }
            StringBuilder query = new StringBuilder();

            query.Append("SELECT VecchioCodice ");
            query.Append("FROM " + tabellaClienteFornitore + " ");
            // Excluding the current id lets a record keep its own old code when saved again.
            query.Append("WHERE IdAnagrafica <> @idAnagrafica ");
            query.Append("AND VecchioCodice = @vecchioCodice ");

            dataDB.ExecuteRead(dtResult, query.ToString(), parameters);

            // No row means the old code is free.
            if (dtResult.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }
        #endregion
        #region IsAnagraficaCliForVuota
        /// <summary>
        /// True only when neither the customer nor the supplier table holds any row.
        /// </summary>
        public bool IsAnagraficaCliForVuota()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();

            StringBuilder query = new StringBuilder();
            // TOP 1 on each side keeps the read to at most one row per table; the UNION then
            // yields zero rows only when both are empty.
            query.Append("SELECT TOP 1 IdAnagrafica ");
            query.Append("FROM STDAnagraficaClienti ");
            query.Append("UNION ");
            query.Append("SELECT TOP 1 IdAnagrafica ");
            query.Append("FROM STDAnagraficaFornitori ");

            dataDB.ExecuteRead(dtResult, query.ToString());

            return dtResult.Rows.Count == 0;
        }
        #endregion
        #region LeggiUltimoIdAnagrafica
        /// <summary>
        /// Reads the current value of the master-record counter, or 0 when the counter row does not
        /// exist.
        /// </summary>
        public int LeggiUltimoIdAnagrafica()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            string query = "SELECT IDCounter FROM SysCounters WHERE TableName = 'STDAnagrafiche'";

            dataDB.ExecuteRead(dtResult, query);

            if (dtResult.Rows.Count > 0)
            {
                // Only the first row is read; the table name is expected to have one counter row.
                return DataTableHelper.GetField<Int32>(dtResult.Rows[0], "IDCounter");
            }

            return 0;
        }

        #endregion

        #region LeggiUltimoIdAnagraficaLeads
        /// <summary>
        /// Same as LeggiUltimoIdAnagrafica for the CRM lead counter.
        /// </summary>
        public int LeggiUltimoIdAnagraficaLeads()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            string query = "SELECT IDCounter FROM SysCounters WHERE TableName = 'CRMAnagrafiche'";

            dataDB.ExecuteRead(dtResult, query);

            if (dtResult.Rows.Count > 0)
            {
                return DataTableHelper.GetField<Int32>(dtResult.Rows[0], "IDCounter");
            }

            return 0;
        }

        #endregion

        #region AggiornaSysCounter
        /// <summary>
        /// Raises the master-record counter to idAnagrafica when that id is higher, so ids inserted
        /// by hand are not handed out again; it never lowers the counter.
        /// </summary>
        public void AggiornaSysCounter(DataDB db, Int32 idAnagrafica)
        {
            DataTable dtResult = new DataTable();
            string query = "SELECT IDCounter FROM SysCounters WHERE TableName = 'STDAnagrafiche'";

            // Reads on the caller's DataDB so the read and the update share one connection object.
            db.ExecuteRead(dtResult, query);

            // A missing counter row leaves this at 0; the update below then matches no row in
            // SysCounters.
            Int32 idCounterDb = 0;

            if (dtResult.Rows.Count > 0)
            {
                idCounterDb = DataTableHelper.GetField<Int32>(dtResult.Rows[0], "IDCounter");
            }

            // Example: counter 120 and id 118 change nothing; id 125 sets the counter to 125.
            if (idAnagrafica > idCounterDb)
            {
                DataParameters parameters = new DataParameters();

                // The parameter name has no @ prefix, unlike most in this class, while the query
                // refers to @IdCounter.
                parameters.Add(new DataParameter("IdCounter", DataType.Int, idAnagrafica));

                query = "UPDATE SysCounters SET IDCounter = @IdCounter WHERE  TableName = 'STDAnagrafiche'";

                db.ExecuteCommand(query, parameters);
            }
        }
        #endregion
        #region AggiornaSysCounterLeads
        /// <summary>
        /// Lead version of AggiornaSysCounter, working on the CRM counter row with the same "only
        /// raise" rule.
        /// </summary>
        public void AggiornaSysCounterLeads(DataDB db, Int32 idAnagrafica)
        {
            DataTable dtResult = new DataTable();
            string query = "SELECT IDCounter FROM SysCounters WHERE TableName = 'CRMAnagrafiche'";

            db.ExecuteRead(dtResult, query);

            Int32 idCounterDb = 0;

            if (dtResult.Rows.Count > 0)
            {
                idCounterDb = DataTableHelper.GetField<Int32>(dtResult.Rows[0], "IDCounter");
            }

            // Only a higher id moves the counter; equal or lower ids leave it as it is.
            if (idAnagrafica > idCounterDb)
            {
                DataParameters parameters = new DataParameters();

                parameters.Add(new DataParameter("IdCounter", DataType.Int, idAnagrafica));

                query = "UPDATE SysCounters SET IDCounter = @IdCounter WHERE  TableName = 'CRMAnagrafiche'";

                db.ExecuteCommand(query, parameters);
            }
        }
        #endregion

        #region ProssimoIdAnagrafica
        /// <summary>
        /// Gets the next master-record id from SYSGetNextCounter through an output parameter, on
        /// the caller's DataDB.
        /// </summary>
        public Int32 ProssimoIdAnagrafica(DataDB db)
        {
            DataTable dtResult = new DataTable();

            Int32 newId = 0;

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("TableName", DataType.String, "STDAnagrafiche"));
            // newId only seeds the output parameter; the procedure supplies the real value.
            parameters.Add(new DataParameter("RetValue", DataType.Int, newId, StoredProcedureDirection.Output));

            db.ExecuteStoredProc(dtResult, "SYSGetNextCounter", parameters);

            // The value is read back from the parameter collection after the call; the cast
            // assumes the procedure set an integer.
            return (Int32)parameters["RetValue"].Value;
        }
        #endregion
        #region ProssimoIdAnagraficaCaricaotore
        /// <summary>
        /// Builds the next loader id from the IdLibera value returned by the procedure, plus one.
        /// </summary>
        public Int32 ProssimoIdAnagraficaCaricatore(DataDB db)
        {
            DataTable dtResult = new DataTable();

            db.ExecuteStoredProc(dtResult, "STDAnagraficaCaricatori_NextId");

            if (dtResult.Rows.Count > 0)
            {
                // Example: IdLibera 41 gives 42.
                return DataTableHelper.GetField<Int32>(dtResult.Rows[0], "IdLibera") + 1;

            }
            // With no row returned, numbering starts at 1.
            return 1;
        }
        #endregion
        #region ProssimoIdAnagraficaLeads
        /// <summary>
        /// Lead version of ProssimoIdAnagrafica, asking SYSGetNextCounter for the CRM counter.
        /// </summary>
        public Int32 ProssimoIdAnagraficaLeads(DataDB db)
        {
            DataTable dtResult = new DataTable();

            Int32 newId = 0;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("TableName", DataType.String, "CRMAnagrafiche"));
            parameters.Add(new DataParameter("RetValue", DataType.Int, newId, StoredProcedureDirection.Output));
            db.ExecuteStoredProc(dtResult, "SYSGetNextCounter", parameters);
            return (Int32)parameters["RetValue"].Value;
        }
        #endregion

        #region ProssimoNumeroBloccoClienti
        /// <summary>
        /// Next customer block number: IdLibera from the procedure plus one, or 1 when no row comes
        /// back.
        /// </summary>
        public Int16 ProssimoNumeroBloccoClienti(DataDB db)
        {
            DataTable dtResult = new DataTable();

            db.ExecuteStoredProc(dtResult, "STDTipologieBloccoClienti_NextId");

            if (dtResult.Rows.Count > 0)
            {
                // Int16 plus an int literal gives an int, so the sum is cast back to Int16.
                // Example: IdLibera 7 gives 8.
                return (Int16)(DataTableHelper.GetField<Int16>(dtResult.Rows[0], "IdLibera") + 1);
            }

            return 1;
        }
        #endregion

        #region ProssimoNumeroBloccoFornitori
        /// <summary>
        /// Supplier version of ProssimoNumeroBloccoClienti with the same plus-one and start-at-1
        /// rules.
        /// </summary>
        public Int16 ProssimoNumeroBloccoFornitori(DataDB db)
        {
            DataTable dtResult = new DataTable();

            db.ExecuteStoredProc(dtResult, "STDTipologieBloccoFornitori_NextId");

            if (dtResult.Rows.Count > 0)
            {
                // The same narrowing cast back to Int16 as for customers.
                return (Int16)(DataTableHelper.GetField<Int16>(dtResult.Rows[0], "IdLibera") + 1);
            }

            return 1;
        }
        #endregion

        #region DeleteAnagrafica
        /// <summary>
        /// Deletes a master record through STDAnagrafiche_Delete on the caller's DataDB; the kind
        /// is passed as an Int parameter and the key as given.
        /// </summary>
        public void DeleteAnagrafica(DataDB db, TipoAnagrafica tipoAnagrafica, object pkValue)
        {
            DataParameters dtParameters = new DataParameters();

            dtParameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, tipoAnagrafica));
            dtParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, pkValue));

            // This overload takes no result table because nothing is read back.
            db.ExecuteStoredProc("STDAnagrafiche_Delete", dtParameters);
        }
        #endregion

        #region EsisteAnagrafica
        /// <summary>
        /// Tells whether the value of the given column is already used in the standard or the CRM
        /// master table, ignoring the record's own row in the table it belongs to.
        /// </summary>
        public bool EsisteAnagrafica(string campoRicerca, Int32 idAnagrafica, string valoreCampoRicerca, TipoAnagrafica tipoAnagrafica)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@valoreCampoRicerca", DataType.String, valoreCampoRicerca));

            StringBuilder sb = new StringBuilder();

            // campoRicerca is inserted as a column name, so it must name a column present in both
            // STDAnagrafiche and CRMAnagrafiche.
            sb.Append("SELECT IdAnagrafica, " + campoRicerca + " ");
            sb.Append("FROM STDAnagrafiche ");
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            // A non-lead record lives in STDAnagrafiche, so its own id is excluded there. Example:
            // customer 50 does not match itself, but a lead with id 50 in CRM would still match.
            if (tipoAnagrafica != TipoAnagrafica.Lead)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica");
            }

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            // The same builder and parameter set are reused for the CRM query.
            sb.Clear();

            sb.Append("SELECT IdAnagrafica, " + campoRicerca + " ");
            sb.Append("FROM CRMAnagrafiche ");
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            // A lead lives in CRMAnagrafiche, so its own id is excluded only here.
            if (tipoAnagrafica == TipoAnagrafica.Lead)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica");
            }

            // Both reads go into the same dtResult, and the verdict is taken from that table after
            // the second read.
            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);
            if (dtResult.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like the overload above, but on Added the record has no row yet, so no id is excluded in
        /// either table.
        /// </summary>
        public bool EsisteAnagrafica(string campoRicerca, Int32 idAnagrafica, string valoreCampoRicerca, TipoAnagrafica tipoAnagrafica, CardEntityState entityState)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@valoreCampoRicerca", DataType.String, valoreCampoRicerca));

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT IdAnagrafica, " + campoRicerca + " ");
            sb.Append("FROM STDAnagrafiche ");
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            // The own-id exclusion for STDAnagrafiche applies only to a non-lead that is not being
            // added.
            if (entityState != CardEntityState.Added && tipoAnagrafica != TipoAnagrafica.Lead)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica");
            }

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            sb.Clear();

            sb.Append("SELECT IdAnagrafica, " + campoRicerca + " ");
            sb.Append("FROM CRMAnagrafiche ");
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            // The own-id exclusion for CRMAnagrafiche applies only to a lead that is not being
            // added.
            if (entityState != CardEntityState.Added && tipoAnagrafica == TipoAnagrafica.Lead)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica");
            }

            // The result is judged on dtResult after both reads, as in the first overload.
            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);
            if (dtResult.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks up a master record by a column value and returns its id and kind; with date
        /// validity enabled, a record matches only if at least one of its roles is still valid on
        /// dataControllo.
        /// </summary>
        public bool EsisteAnagrafica(string campoRicerca, string valoreCampoRicerca, out Int32 idAnagrafica, out TipoAnagrafica tipoAnagrafica, bool abilitaGestioneDateValidita, DateTime dataControllo)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@valoreCampoRicerca", DataType.String, valoreCampoRicerca));

            // The out values are set before any query, so on false the caller gets 0 and Nessuno.
            idAnagrafica = 0;
            tipoAnagrafica = TipoAnagrafica.Nessuno;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT STDAnagrafiche.IdAnagrafica, Cliente, Fornitore, Agente, Vettore, " + campoRicerca + " ");
            sb.Append("FROM STDAnagrafiche ");
            // The role tables are joined only when needed for their FineValidita dates.
            if (abilitaGestioneDateValidita)
            {
                sb.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
                sb.Append("LEFT JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica ");
                sb.Append("LEFT JOIN STDAnagraficaVettori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaVettori.IdAnagrafica ");
                sb.Append("LEFT JOIN STDAnagraficaAgenti ON STDAnagrafiche.IdAnagrafica = STDAnagraficaAgenti.IdAnagrafica ");
            }
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            if (abilitaGestioneDateValidita)
            {
                parameters.Add(new DataParameter("@DataValidita", DataType.Date, dataControllo));
                // A role counts when its flag is 1 and its end date is empty or not before
                // @DataValidita. Example: a supplier ending the day before dataControllo matches
                // only if another role is still valid.
                sb.Append("AND ((Cliente = 1 AND(STDAnagraficaClienti.FineValidita IS NULL OR STDAnagraficaClienti.FineValidita >= @DataValidita)) OR ");
                sb.Append("(Fornitore = 1 AND(STDAnagraficaFornitori.FineValidita IS NULL OR STDAnagraficaFornitori.FineValidita >= @DataValidita)) OR ");
                sb.Append("(Vettore = 1 AND(STDAnagraficaVettori.FineValidita IS NULL OR STDAnagraficaVettori.FineValidita >= @DataValidita)) OR ");
                sb.Append("(Agente = 1 AND(STDAnagraficaAgenti.FineValidita IS NULL OR STDAnagraficaAgenti.FineValidita >= @DataValidita))) ");
            }

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            if (dtResult.Rows.Count > 0)
            {
                // Only the first returned row is used when several records share the value.
                idAnagrafica = DataTableHelper.GetField<int>(dtResult.Rows[0], "IdAnagrafica");

                // Cliente wins at once; for the other flags later checks overwrite earlier ones,
                // so a row with Fornitore and Vettore set reports Vettore.
                if (DataTableHelper.GetField<Int16>(dtResult.Rows[0], "Cliente") == 1) { tipoAnagrafica = TipoAnagrafica.Cliente; return true; }
                if (DataTableHelper.GetField<Int16>(dtResult.Rows[0], "Fornitore") == 1) { tipoAnagrafica = TipoAnagrafica.Fornitore; }
                if (DataTableHelper.GetField<Int16>(dtResult.Rows[0], "Agente") == 1) { tipoAnagrafica = TipoAnagrafica.Agente; }
                if (DataTableHelper.GetField<Int16>(dtResult.Rows[0], "Vettore") == 1) { tipoAnagrafica = TipoAnagrafica.Vettore; }

                // A found row returns true even when no flag is 1, leaving the kind Nessuno.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the value already used by another loader for the given column, or an empty
        /// string when the value is free.
        /// </summary>
        public string EsisteAnagraficaCaricatore(string campoRicerca, Int32 idAnagrafica, string valoreCampoRicerca)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            parameters.Add(new DataParameter("@valoreCampoRicerca", DataType.String, valoreCampoRicerca));

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT " + campoRicerca + " ");
            sb.Append("FROM STDAnagraficaCaricatori ");
            sb.Append("WHERE " + campoRicerca + " = @valoreCampoRicerca ");
            // The loader's own id is always excluded, so saving a record with its own value finds
            // nothing.
            sb.Append("AND IdAnagrafica <> @idAnagrafica");

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            if (dtResult.Rows.Count > 0)
            {
                // Only the first matching row is read.
                return DataTableHelper.GetField<string>(dtResult.Rows[0], campoRicerca);
            }

            return string.Empty;
        }
        #endregion

        #region OkSalvaTerzisti
        /// <summary>
        /// Adds an error to messageList when the third-party warehouse is already assigned to
        /// another supplier.
        /// </summary>
        public void OkSalvaTerzisti(string depositoTerzista, CardEntityState entityState, Int32 idAnagrafica, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT IdAnagrafica ");
            sb.Append("FROM STDAnagraficaFornitori ");
            sb.Append("WHERE CodDepTerzista = @deposito ");

            parameters.Add(new DataParameter("@deposito", DataType.String, depositoTerzista));

            // On modification the supplier's own row is excluded; in any other state every match
            // counts.
            if (entityState == CardEntityState.Modified)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica ");

                parameters.Add(new DataParameter("@idAnagrafica", DataType.String, idAnagrafica));
            }

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            // At most one error is added, however many suppliers share the warehouse.
            if (dtResult.Rows.Count > 0)
                messageList.Add(new MessageItem("Impostare un deposito differente. Quello selezionato è già stato assegnato ad un altro terzista", -1, MessageType.Error));
        }
        #endregion

        #region OkSalvaClienteContoLavoro
        /// <summary>
        /// Customer version of OkSalvaTerzisti: checks that the consignment warehouse is not
        /// assigned to another customer.
        /// </summary>
        public void OkSalvaClienteContoLavoro(string depositoContoTerzi, CardEntityState entityState, Int32 idAnagrafica, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();

            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT IdAnagrafica ");
            sb.Append("FROM STDAnagraficaClienti ");
            sb.Append("WHERE CodDepContoTerzi = @deposito ");

            parameters.Add(new DataParameter("@deposito", DataType.String, depositoContoTerzi));

            // Own row excluded only on modification.
            if (entityState == CardEntityState.Modified)
            {
                sb.Append("AND IdAnagrafica <> @idAnagrafica ");

                parameters.Add(new DataParameter("@idAnagrafica", DataType.String, idAnagrafica));
            }

            dataDB.ExecuteRead(dtResult, sb.ToString(), parameters);

            // One error for any number of matches.
            if (dtResult.Rows.Count > 0)
                messageList.Add(new MessageItem("Impostare un deposito differente. Quello selezionato è già stato assegnato ad un altro Cliente", -1, MessageType.Error));
        }
        #endregion

        #region EsistonoStoricizzazioni
        /// <summary>
        /// True when the history table holds at least one row; TOP 1 keeps the read to a single
        /// row.
        /// </summary>
        public bool EsistonoStoricizzazioni()
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtResult = new DataTable();
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT TOP 1 IdAnagrafica FROM STDAnagraficheStorico ");

            dataDB.ExecuteRead(dtResult, sb.ToString());

            if (dtResult.Rows.Count != 0)
            {
                return true;
            }

            return false;
        }
        #endregion

        #region ArticoliDuplicatiInListini
        /// <summary>
        /// Returns one warning per article shared by two of the given price lists with overlapping
        /// validity dates, as reported by the stored procedure.
        /// </summary>
        public MessageList ArticoliDuplicatiInListini(Int32 idAnagrafica, List<Int32> idListini)
        {
            MessageList ret = new MessageList();
            DataTable dtResult = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            StringBuilder idListiniSB = new StringBuilder();
            // The ids are joined into one comma-separated string. Example: 3, 7 and 12 give "3, 7,
            // 12"; an empty list gives an empty string.
            if (idListini.Count > 0)
            {
                for (int idxNrListini = 0; idxNrListini < idListini.Count; idxNrListini++)
                {
                    // The separator goes before every id except the first, so the string has no
                    // leading or trailing comma.
                    if (idxNrListini != 0)
                    {
                        idListiniSB.Append(", " + idListini[idxNrListini].ToString());
                    }
                    else
                        idListiniSB.Append(idListini[idxNrListini].ToString());
                }
            }
            // The ids travel as one string parameter, not as separate values.
            parameters.Add(new DataParameter("@IdListini", DataType.String, idListiniSB.ToString()));
            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.ExecuteStoredProc(dtResult, "STDAnagraficheListiniArticoli", parameters);
            if (dtResult.Rows.Count > 0)
            {
                // Each result row becomes its own warning, so the same pair of lists can appear
                // more than once for different articles.
                for (int idxResult = 0; idxResult < dtResult.Rows.Count; idxResult++)
                {
                    List<string> dettMessaggio = new List<string>();
                    // The three values are added in the order of the {0}, {1} and {2} placeholders
                    // in the text below.
                    dettMessaggio.Add(DataTableHelper.GetField<string>(dtResult.Rows[idxResult], "DescrizioneListinoPrimo"));
                    dettMessaggio.Add(DataTableHelper.GetField<string>(dtResult.Rows[idxResult], "DescrizioneListinoSecondo"));
                    dettMessaggio.Add(DataTableHelper.GetField<string>(dtResult.Rows[idxResult], "CodArtUnico"));
                    TextItem testoItem = new TextItem("Il listino {0} ed il listino {1}, hanno in comune l'articolo {2} con date di validità sovrapposte", -1, dettMessaggio.ToArray());
                    // Only the formatted text goes into the message, with id -1.
                    ret.Add(new MessageItem(testoItem.Text, -1, MessageType.Warning));
                }
            }
            // An empty list means no overlap was found.
            return ret;
        }
        #endregion
        #endregion Metodi ReadItem, SaveItem, ReadDocument, DeleteItem, ExecuteCommand specifici di Anagrafiche

        #region IsLeads
        /// <summary>
        /// Tells whether the id belongs to a lead, opening a fresh DataDB for the check.
        /// </summary>
        public bool IsLeads(int idAnagrafica)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            return IsLeads(dataDB, idAnagrafica);
        }
        /// <summary>
        /// Same check on the caller's DataDB: true when the id exists in CRMAnagrafiche.
        /// </summary>
        public bool IsLeads(DataDB db, int idAnagrafica)
        {
            string query = "SELECT IdAnagrafica FROM CRMAnagrafiche WHERE IdAnagrafica = @idAnagrafica";

            DataTable dtResult = new DataTable();
            db.ExecuteRead(dtResult, query, new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
            // Any matching row means the id is a lead.
            if (dtResult.Rows.Count > 0)
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
