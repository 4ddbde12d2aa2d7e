/*
 * Drives a payment-authorisation form for supplier instalments. Read and ReadFromTemplate fill in
 * the logged-in operator and that operator's single-instalment authorisation amount. Action then
 * dispatches on the button name. "Refresh" builds one SQL batch from SqlWith, SqlSelect and
 * SqlWhere and materialises it into the temp table held in Entity.Scadenze. The authorise and
 * de-authorise actions read the rows flagged IsSelected in that same temp table, update
 * StatoAutorizzScad in COGScadenze, and then refresh. A Refresh must therefore have run before any
 * selection check or state update, because both use Entity.Scadenze.TableName.
 */
#region using

using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

#endregion

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine dell'autorizzazione pagamenti
    /// </summary>
    public class AutorizzazionePagamentiEngine : ActionViewEngineBase
    {
        #region Constructors

        /// <summary>
        /// Crea una nuova istanza della classe <see cref="AutorizzazionePagamentiEngine"/>.
        /// </summary>
        /// <param name="itemName">
        /// Nome dell'item della form.
        /// </param>
        protected AutorizzazionePagamentiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the specific entity.
        /// </summary>
        protected AutorizzazionePagamentiEntity Entity 
        { 
            // The `as` cast yields null when mEntity is a different type, and every caller below
            // dereferences Entity without a null check.
            get { return mEntity as AutorizzazionePagamentiEntity; } 
        }

        #endregion

        #region Overrides

        #region EngineBase
        
        /// <summary>
        /// Esegue la query di selezione dei dati.
        /// </summary>
        /// <param name="param">
        /// Parametro di esecuzione.
        /// </param>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The defaults below are assigned after the base call, so they overwrite whatever
            // values the entity already held for these fields.
            base.Read(param);
            
            /* Impostazione valori di default */
            Entity.DaDataScadenza = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            // Together with the line above, this sets the default due-date range to the whole
            // month of the application date; for example, 15 March gives 1 March to 31 March.
            Entity.ADataScadenza = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);

            // If the login has no valid operator, Operatore is left null.
            Entity.Operatore = ImpostaOperatoredaLogin();
            // This limit is set the same way in ReadFromTemplate, so the form starts with the same
            // per-instalment limit whichever path opened it.
            Entity.ImportoAutorizzazioneOperatore = Anagrafiche.AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.Operatore).ImportoAutorizzazioneSingolaRata;

            return Entity;
        }

        /// <summary>
        /// Esegue la query di inizializzazione della form.
        /// </summary>
        /// <param name="templateName">
        /// Nome modello da cercare.
        /// </param>
        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // Unlike Read, this path keeps the due dates that came from the template and only sets
            // the operator fields.
            Entity.Operatore = ImpostaOperatoredaLogin();
            Entity.ImportoAutorizzazioneOperatore = Anagrafiche.AlbeTorAnagrafica.GetPersonale(AlbeTor, Entity.Operatore).ImportoAutorizzazioneSingolaRata;
            
            return Entity;
        }

        /// <summary>
        /// Valida la form prima dell'export/refresh.
        /// </summary>
        /// <param name="messageList">
        /// Messaggi di errore/informazione/warning raccolti durante l'elaborazione.
        /// </param>
        /// <param name="action">
        /// Azione da eseguire
        /// </param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            // This guarantees CheckSelezione has a list to add to.
            if (messageList == null) messageList = new MessageList();

            #region Validazioni specifiche

            // Only the listed actions get the selection check; any other action, such as Refresh,
            // passes with just the base validation.
            switch (action)
            {
                case "Autorizzazione":
                    CheckSelezione(messageList, action);
                    break;
                case "Deautorizzazione":
                    CheckSelezione(messageList, action);
                    break;
            }

            #endregion
        }

        /// <summary>
        /// Esecuzione operazioni
        /// </summary>
        /// <param name="actionName">nome della funzione da eseguire sulla base della funzione del bottone</param>
        /// <returns>dati risultanti dall'esecuzione del metodo</returns>
        protected override ResultEntity Action(string actionName)
        {
            // Each call starts from a fresh result, so data and messages from earlier actions are
            // never carried over.
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Refresh":
                    // Passing false means an empty result set adds the "no instalment found" error
                    // message.
                    Refresh(result, false);
                    break;
                case "Autorizzazione":
                // Both button names share one method, which chooses the target state from the
                // name.
                case "Disautorizzazione":
                    AutorizzaDisautorizzaScadenze(result, actionName);
                    break;
            }

            return result;
        }

        #endregion EngineBase

        #endregion

        #region Private Methods

        /// <summary>
        /// Autorizza o disautorizza i pagamenti selezionati
        /// </summary>
        /// <param name="result">Risultato dell'azione.</param>
        /// <param name="actionName">Tipo di azione (autorizza o disautorizza)</param>
        private void AutorizzaDisautorizzaScadenze(ResultEntity result, string actionName)
        {
            // A new DB object is created per call and is used both for the selection read and for
            // the two updates.
            var db = DataDBFactory.DBCreate();
            // With no selected rows nothing is updated and no refresh runs, so the returned result
            // has no data.
            if (GetScadenzeSelezionate(db).Count > 0) 
            { 
                var sql = new StringBuilder();
                // Any name other than "Autorizzazione" maps to DaAutorizzare, which is how
                // de-authorising resets the state.
                var statoAutorizzazione = actionName == "Autorizzazione" ? (short)StatoAutorizzazioneScadenze.Autorizzata : (short)StatoAutorizzazioneScadenze.DaAutorizzare;

                // The first update targets the opening instalments, matched to the selected
                // temp-table rows on IdScadenza and NrRata.
                sql.AppendFormat("UPDATE Aperture SET StatoAutorizzScad = {0} ", statoAutorizzazione);
                sql.Append("FROM COGScadenze Aperture ");
                sql.AppendFormat("INNER JOIN {0} Temp ON Temp.IdScadenza = Aperture.IdScadenza AND Temp.NrRata = Aperture.NrRata ", Entity.Scadenze.TableName);
                sql.Append("WHERE IsSelected = 1");

                db.ExecuteCommand(sql.ToString());

                sql.Clear();
                // The second update gives the same state to the closing rows that point at a
                // selected instalment. For example, a selected row with IdScadenza 10 and NrRata 2
                // updates every row with LinkApertura 10 and RataApertura 2.
                sql.AppendFormat("UPDATE Chiusure SET StatoAutorizzScad = {0} ", statoAutorizzazione);
                sql.Append("FROM COGScadenze Chiusure ");
                sql.AppendFormat("INNER JOIN {0} Temp ON Temp.IdScadenza = Chiusure.LinkApertura AND Temp.NrRata = Chiusure.RataApertura ", Entity.Scadenze.TableName);
                sql.Append("WHERE IsSelected = 1");

                db.ExecuteCommand(sql.ToString());

                // The refresh rebuilds the temp table from the new states, so rows whose state no
                // longer matches the SqlWhere state filter disappear. Passing true suppresses the
                // empty-result error when every row was processed.
                Refresh(result, true);
            }
        }

        /// <summary>
        /// Verifica che almeno una scadenza sia selezionata
        /// </summary>
        /// <param name="messageList">Messaggi di errore dell'engine</param>
        /// <param name="action">Funzione corrente</param>
        private void CheckSelezione(MessageList messageList, string action)
        {
            var db = DataDBFactory.DBCreate();
            // The verb in the message is chosen from the action: "autorizzare" for Autorizzazione
            // and "disautorizzare" for anything else.
            if (GetScadenzeSelezionate(db).Count == 0) messageList.Add(new MessageItem(string.Format("Selezionare almeno una scadenza da {0}", action == "Autorizzazione" ? "autorizzare" : "disautorizzare"), -1, MessageType.Error));
        }

        /// <summary>
        /// Esegue la query di refresh dati
        /// </summary>
        /// <param name="result">Risultato dell'azione.</param>
        /// <param name="afterAutorizzazione">Specifica se l'azione viene invocata dopo un'operazione di autorizzazione/disautorizzazione</param>
        private ResultEntity Refresh(ResultEntity result, bool afterAutorizzazione)
        {
            // The previous temp table is dropped before the query is rebuilt, so the entity holds
            // at most one result table.
            if (Entity.Scadenze != null) { DropTempTable(Entity.Scadenze); }

            DataParameters param = Entity.GetDataParameters("Refresh");
            StringBuilder sql = new StringBuilder();

            // The order matters: the CTE must precede the SELECT, and the WHERE, GROUP BY, HAVING
            // and ORDER BY text from SqlWhere must follow the FROM and JOIN clauses.
            SqlWith(sql);
            SqlSelect(sql);
            SqlWhere(sql);

            var tempTable = CreateTempTable<RigaScadenzaDaAutorizzare>("Scadenze", sql.ToString(), param);
            tempTable.SetTotal("ImportoAvere, ImportoDare");

            // An empty table is still added to the result, so the grid is cleared even when the
            // error is reported.
            if (tempTable.IsEmpty && !afterAutorizzazione) result.MessageList.Add(new MessageItem("Non è stata trovata nessuna scadenza per i filtri di ricerca impostati", -1, MessageType.Error));

            result.Data.Add(tempTable);

            return result;
        }

        /// <summary>
        /// Ricerca le scadenze selezionate
        /// </summary>
        /// <param name="db">Oggetto di comunicazione DB</param>
        /// <returns>Elenco delle scadenze selezionate</returns>
        private List<RigaScadenzaDaAutorizzare> GetScadenzeSelezionate(DataDB db)
        {
            StringBuilder sql = new StringBuilder();

            // This reads the rows currently flagged in the temp table, which requires that a
            // Refresh has already created Entity.Scadenze.
            sql.AppendFormat("SELECT * FROM {0} ", Entity.Scadenze.TableName);
            sql.Append("WHERE IsSelected = 1 ");

            return db.ExecuteRead<List<RigaScadenzaDaAutorizzare>>(sql.ToString());
        }

        /// <summary>
        /// Imposta l'operatore a partire dall'utente di login
        /// </summary>
        /// <returns>Operatore</returns>
        private string ImpostaOperatoredaLogin()
        {
            string operatore = null;
            var operatoreCalendario = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, false);
            // If the operator is not valid, null is returned and UtenteLogin keeps its previous
            // value.
            if (operatoreCalendario.IsValid)
            {
                operatore = operatoreCalendario.Operatore;
                Entity.UtenteLogin = operatoreCalendario.UtenteLogin;
            }
            
            return operatore;
        }

        #region SQL

        /// <summary>
        /// Sezione sql WITH query REFRESH
        /// </summary>
        /// <param name="sql">Query.</param>
        private void SqlWith(StringBuilder sql)
        {
            // The leading semicolon ends any preceding statement, as T-SQL requires before WITH.
            // The CTE collects one total per opening instalment from its closing rows. For
            // example, closings with dare 100 and 30 and avere 0 give ImportoChiusura 130.
            sql.Append("; WITH CTE_Chiusure AS( ");
            sql.Append("SELECT LinkApertura, RataApertura, ImportoChiusura = ABS(SUM(ImportoDare) - SUM(ImportoAvere)), ImportoChiusuraVB = ABS(SUM(ImportoDareVB) - SUM(ImportoAvereVB)) ");
            sql.Append("FROM COGScadenze AS Chiusure ");
            sql.AppendFormat("WHERE Chiusure.TipoDocumento = {0} ", (short)TipologiaDocumento.PrimaNotaDefinitiva);
            // The OR is attached to the only WHERE condition, so the CTE includes both definitive
            // and provisional entries.
            if (Entity.ConsideraProvvisorie) { sql.AppendFormat("OR Chiusure.TipoDocumento = {0} ", (short)TipologiaDocumento.PrimaNotaProvvisoria); }
            sql.Append("GROUP BY LinkApertura, RataApertura ) ");
        }

        /// <summary>
        /// Sezione sql SELECT query REFRESH
        /// </summary>
        /// <param name="sql">Query.</param>
        private void SqlSelect(StringBuilder sql)
        { 
            sql.Append("SELECT Aperture.IdScadenza, A.RagioneSociale, Aperture.NrRata, Aperture.NumeroDocumento, Aperture.DataDoc, Aperture.DataScadenza, ");
            sql.Append("Aperture.ImportoAvereVB, Aperture.ImportoDareVB, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.Partita, PN.TipoRegIva, PN.IdPrimaNota, ");
            // TotAperture is the opening amount, avere minus dare, multiplied by the causal's
            // SegnoIVA. TotChiusure is the closed amount taken from the CTE, with 0 when there are
            // no closings.
            sql.Append("Sum(Aperture.ImportoAvereVB - Aperture.ImportoDareVB) * CC.SegnoIVA AS TotAperture, Sum(IsNull(Chiusure.ImportoChiusuraVB,0)) AS TotChiusure, ");
            // Saldo reduces the magnitude of the open amount by the closings, whatever its sign.
            // For example, avere 500 and closings 200 give 300, while dare 500 and closings 200
            // give -300; both are then multiplied by SegnoIVA.
            sql.Append("Saldo = CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) ");
            sql.Append("THEN CAST((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB, 0)) * CC.SegnoIVA) AS DECIMAL(19, 8)) ");
            sql.Append("ELSE CAST((Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB, 0)) * CC.SegnoIVA) AS DECIMAL(19, 8)) END, ");
            sql.Append("Aperture.StatoAutorizzScad ");
            // TempTablePlaceHolder lets CreateTempTable decide the name of the table the SELECT
            // INTO fills.
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM COGScadenze Aperture ");
            sql.Append("LEFT JOIN STDAnagrafiche A on Aperture.IdAnagrafica = A.IdAnagrafica ");
            sql.Append("INNER JOIN COGPrimeNoteTeste PN on Aperture.IdDoc = PN.IdPrimaNota ");
            sql.Append("INNER JOIN COGCausaliContabili CC On PN.CodCausale = CC.CodCausale ");
            sql.Append("LEFT JOIN CTE_Chiusure Chiusure ON Aperture.IdScadenza = Chiusure.LinkApertura AND Aperture.NrRata = Chiusure.RataApertura ");
            // This join serves only the @IdDistinta filter and matches at most one row per
            // instalment.
            sql.Append("LEFT JOIN (SELECT DISTINCT LinkApertura, RataApertura, IdDistinta FROM CogScadenze WHERE IdDistinta = @IdDistinta) ChiusureDistinta ON Aperture.IdScadenza = ChiusureDistinta.LinkApertura AND Aperture.NrRata = ChiusureDistinta.RataApertura ");
        }

        /// <summary>
        /// Sezione sql WHERE query REFRESH
        /// </summary>
        /// <param name="sql">Query.</param>
        private void SqlWhere(StringBuilder sql)
        {
            // The grid shows either already authorised instalments or those still to be
            // authorised, never both at once.
            if (Entity.VisualizzaRateAutorizzate)
            {
                sql.AppendFormat("WHERE Aperture.StatoAutorizzScad = {0} ", (short)StatoAutorizzazioneScadenze.Autorizzata);
            }
            else 
            {
                sql.AppendFormat("WHERE Aperture.StatoAutorizzScad = {0} ", (short)StatoAutorizzazioneScadenze.DaAutorizzare);
            }
            // Only supplier instalments are listed.
            sql.AppendFormat("AND Aperture.TipoAnagrafica = {0} ", (short)TipoAnagrafica.Fornitore);
            if (Entity.ConsideraProvvisorie) 
            { 
                sql.AppendFormat("AND (Aperture.TipoDocumento = {0} OR Aperture.TipoDocumento = {1}) ", (short)TipologiaDocumento.PrimaNotaDefinitiva, (short)TipologiaDocumento.PrimaNotaProvvisoria);
            }
            else { sql.AppendFormat("AND Aperture.TipoDocumento = {0} ", (short)TipologiaDocumento.PrimaNotaDefinitiva); }
            
            sql.Append("AND Aperture.TipoRata = 0 ");
            // An optional filter is switched off by passing 0 for numeric parameters, or by
            // passing null or an empty value for dates.
            sql.Append("AND (@IdAnagrafica = 0 OR (@IdAnagrafica <> 0 AND Aperture.IdAnagrafica = @IdAnagrafica)) ");
            sql.Append("AND (@IdDistinta = 0 OR (@IdDistinta <> 0 AND ChiusureDistinta.IdDistinta = @IdDistinta)) ");
            sql.Append("AND (ISNULL(@DaDataScadenza, '') = '' OR (ISNULL(@DaDataScadenza, '') <> '' AND Aperture.DataScadenza >= @DaDataScadenza)) ");
            sql.Append("AND (ISNULL(@ADataScadenza, '') = '' OR (ISNULL(@ADataScadenza, '') <> '' AND Aperture.DataScadenza <= @ADataScadenza)) ");
            sql.Append("AND (ISNULL(@DaDataDocumento, '') = '' OR (ISNULL(@DaDataDocumento, '') <> '' AND Aperture.DataDoc >= @DaDataDocumento)) ");
            sql.Append("AND (ISNULL(@ADataDocumento, '') = '' OR (ISNULL(@ADataDocumento, '') <> '' AND Aperture.DataDoc <= @ADataDocumento)) ");
            // The two amount lines require both the avere and the dare values to be within
            // @ImportoScadenza when that parameter is set.
            sql.Append("AND (@ImportoScadenza = 0 OR (@ImportoScadenza <> 0 AND Aperture.ImportoAvereVB <= @ImportoScadenza)) ");
            sql.Append("AND (@ImportoScadenza = 0 OR (@ImportoScadenza <> 0 AND Aperture.ImportoDareVB <= @ImportoScadenza)) ");
            // Unlike the optional filters, the operator limit is mandatory. A zero limit returns
            // no rows at all, and both avere and dare must be within the limit.
            sql.Append("AND @ImportoAutorizzazioneOperatore <> 0 AND (Aperture.ImportoAvereVB <= @ImportoAutorizzazioneOperatore) ");
            sql.Append("AND @ImportoAutorizzazioneOperatore <> 0 AND (Aperture.ImportoDareVB <= @ImportoAutorizzazioneOperatore) ");
            // Every selected column that is not aggregated is listed here. The Chiusure columns
            // appear only inside SUM, so they need no grouping.
            sql.Append("GROUP BY Aperture.IdScadenza, A.RagioneSociale, Aperture.NrRata, Aperture.NumeroDocumento, Aperture.DataDoc, Aperture.DataScadenza, ");
            sql.Append("Aperture.ImportoAvereVB, Aperture.ImportoDareVB, Aperture.TipoDocumento, Aperture.IdDoc, Aperture.Partita, PN.TipoRegIva, PN.IdPrimaNota, CC.SegnoIva, Aperture.StatoAutorizzScad ");
            // This repeats the Saldo expression without SegnoIVA to drop instalments whose
            // residual is zero. For example, avere 500 fully matched by closings of 500 gives 0,
            // and the instalment is excluded.
            sql.Append("HAVING (CASE WHEN Sum(Aperture.ImportoAvereVB) >= Sum(Aperture.ImportoDareVB) ");
            sql.Append("THEN CAST(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) - IsNull(Chiusure.ImportoChiusuraVB, 0)) AS DECIMAL(19, 8)) ");
            sql.Append("ELSE CAST(Sum((Aperture.ImportoAvereVB - Aperture.ImportoDareVB) + IsNull(Chiusure.ImportoChiusuraVB, 0)) AS DECIMAL(19, 8)) ");
            sql.Append("END) <> 0 ");
            // The rows are ordered by document date, then instalment number, then due date.
            sql.Append("ORDER BY Aperture.DataDoc, Aperture.NrRata, Aperture.DataScadenza ");
        }

        #endregion

        #endregion
    }
}
