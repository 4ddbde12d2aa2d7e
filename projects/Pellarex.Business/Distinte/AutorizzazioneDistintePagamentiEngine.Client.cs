/*
 * Drives a screen that lists payment batches and authorizes or de-authorizes them. Read and
 * ReadFromTemplate fill the filter: the date range, the fiscal year taken from its start date, and
 * the operator resolved from the login user. "Refresh" builds a master/detail pair of temp tables:
 * batch headers filtered by ComponiSqlWhere and the operator, and grouped due-item rows, linked on
 * IdDistinta. The two authorization actions first need at least one row flagged IsSelected in the
 * master table of Entity.DistinteDaAutorizzare. Operazione then writes the new state to those
 * batches and, for some operation types, to their due items.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.CRM;


namespace Pellarex.Distinte
{
    /// <summary>
    /// AutorizzazioneDistintePagamentiEngine - Engine per la gestione di AutorizzazioneDistintePagamentiEntity
    ///
    /// Namespace delle Entities ..:   AutorizzazioneDistintePagamentiEntity.cs
    /// Nome della Entity .........:   AutorizzazioneDistintePagamenti
    /// Nome del Progetto .........:   Distinte
    /// Namespace .................:   Pellarex.Distinte
    ///
    /// </summary>
    public class AutorizzazioneDistintePagamentiEngine : ActionViewEngineBase
    {     
        #region Constructors
       
        /// <summary>
        /// Restituisce - AutorizzazioneDistintePagamentiEngine
        /// </summary>
        protected AutorizzazioneDistintePagamentiEngine(string itemName) : base(itemName)
        {
        }
        #endregion

        #region ActionViewEngine Members

        /// <summary>
        /// Restituisce - AutorizzazioneDistintePagamentiEntity
        /// </summary>
        protected AutorizzazioneDistintePagamentiEntity Entity
        {
            // The cast uses "as", so if mEntity is not an AutorizzazioneDistintePagamentiEntity
            // this returns null and any member access through Entity throws.
            get { return mEntity as AutorizzazioneDistintePagamentiEntity; }
        }

        /// <summary>
        /// Overriding di <see cref="ActionViewEngineBase"/>
        /// </summary>
        /// <param name="param"><see cref="ActionViewEngineBase"/></param>
        /// <returns><see cref="AbstractActionViewEntity"/></returns>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read runs first so that the date range, fiscal year and operator set below
            // overwrite whatever it loaded.
            base.Read(param);
            
            // eventuale impostazione del filtro
            Entity.DaDataDistinta = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione);
            Entity.ADataDistinta = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione);
            // The fiscal year is derived from DaDataDistinta, so it must be computed after the
            // start date is assigned.
            Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DaDataDistinta));

            // ImpostaOperatoredaLogin also sets Entity.UtenteLogin as a side effect, and it
            // returns null when no valid operator is found.
            Entity.Operatore = this.ImpostaOperatoredaLogin();

            return Entity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            // Here the date range comes from the template and is kept as it is; only the operator
            // and the fiscal year are recomputed, the year from the template's start date.
            base.ReadFromTemplate(templateName);

            Entity.Operatore = this.ImpostaOperatoredaLogin();
            Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DaDataDistinta));
            return Entity;
        }

        /// <summary>
        /// Overriding di <see cref="ActionViewEngineBase"/>
        /// </summary>
        /// <param name="messageList"><see cref="ActionViewEngineBase"/></param>
        /// <param name="action"><see cref="ActionViewEngineBase"/></param>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);

            if (messageList == null) messageList = new MessageList();

            // Only these two actions need a selection, so "Refresh" and any other action pass
            // without this check.
            if (action == "Autorizzazione" || action == "Disautorizzazione")
            {
                CheckSelezione(messageList, action);
            }
        }

        /// <summary>
        /// Overriding di <see cref="ActionViewEngineBase"/>
        /// </summary>
        /// <param name="actionName"><see cref="ActionViewEngineBase"/></param>
        /// <returns><see cref="ResultEntity"/></returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity r = new ResultEntity();
            // An action name that matches no case returns the empty ResultEntity created above,
            // with no messages and no data.
            switch (actionName)
            {
                case "Refresh":
                    r = LeggiDistinte();
                    break;
                case "Autorizzazione":
                case "Disautorizzazione":
                    r = Operazione(actionName);
                    break;
                default:
                    break;
            }

            return r;
        }

        protected virtual ResultEntity Operazione(string actionName)
        {
            ResultEntity r = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder o = new System.Text.StringBuilder();
            // "Autorizzazione" writes state 2 and "Disautorizzazione" writes state 1. These match
            // the states ComponiSqlWhere lists: state 1 for ENTRAMBE and state 2 otherwise.
            short s = actionName == "Autorizzazione" ? (short)2 : (short)1;

            //aggiorno su COGDistinte
            o.AppendFormat("UPDATE D SET D.StatoAutorizzazione = {0} ", s);
            o.Append("FROM COGDistinte D ");
            // The batches are picked by joining on IdDistinta with the master temp table built by
            // Refresh. The same StringBuilder is reused, which is why it is cleared before each
            // later statement.
            o.AppendFormat("INNER JOIN {0} Temp ON Temp.IdDistinta = D.IdDistinta ", this.Entity.DistinteDaAutorizzare.Master.TableName);
            o.Append("WHERE IsSelected = 1");
            db.ExecuteCommand(o.ToString());

            //verifico se ci sono da autorizzare ENTRAMBE o solo BANCA
            //L'avvenuta distinta ha riferimento sulla PC della riconciliazione
            //Quindi per aggiornare su COGScadenze devo  agganciarmi con join anche sulle prime note
            if (Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.ENTRAMBE || Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.SOLOBANCA)
            {
                //COGScadenze
                o.Clear();
                // This runs only for ENTRAMBE or SOLOBANCA. The due items belonging to the
                // selected batches receive the same state value as the batches.
                o.AppendFormat("UPDATE S SET S.StatoAutorizzScad = {0} ", s);
                o.Append("FROM COGScadenze S ");
                o.AppendFormat("INNER JOIN {0} Temp ON Temp.IdDistinta = S.IdDistinta ", this.Entity.DistinteDaAutorizzare.Master.TableName);
                o.Append("WHERE IsSelected = 1");
                db.ExecuteCommand(o.ToString());

                
                //COGScadenzeChiuse.
                o.Clear();
                // Updates the items whose IDScadenza and NrRata are the LinkApertura and RataApertura
                // of an item in a selected batch, so the linked opening items get the same state as the batch items.
                o.AppendFormat("UPDATE A SET A.StatoAutorizzScad = {0} ", s);
                // A is the updated row and C is the row that carries the batch id. A closing item
                // with no matching LinkApertura/RataApertura row produces no join row, so nothing
                // is updated for it.
                o.Append("FROM COGScadenze A ");
                o.Append("INNER JOIN COGScadenze C ON A.IDScadenza = C.LinkApertura AND A.NrRata = C.RataApertura "); //COGScadenzeChiuse
                o.AppendFormat("INNER JOIN {0} Temp ON Temp.IdDistinta = C.IdDistinta ", this.Entity.DistinteDaAutorizzare.Master.TableName);
                o.Append("WHERE IsSelected = 1");
                db.ExecuteCommand(o.ToString());
            }

            // The info message is added whatever number of rows the updates touched, including
            // none.
            r.MessageList.Add(new MessageItem("Operazione eseguita con successo", -1, MessageType.Info));

            return r;
        }

        /// <summary>
        /// Verifica se selezionate almeno una distinta
        /// </summary>
        /// <param name="messageList"></param>
        /// <param name="action"></param>
        private void CheckSelezione(MessageList messageList, string action)
        {
            DataDB db = DataDBFactory.DBCreate();
            // A count of zero adds a warning whose verb follows the action. The query reads only
            // the rows flagged IsSelected in the master temp table.
            if (this.GetDistinteSelezionate(db).Count == 0)
            {
                messageList.Add(new MessageItem("Selezionare almeno una distinta da " + (action == "Autorizzazione" ? "autorizzare" : "disautorizzare"), -1, MessageType.Warning));
            }
        }

        protected virtual ResultEntity LeggiDistinte()
        {
            ResultEntity r = new ResultEntity();

            //DataParameters
            DataParameters dp = Entity.GetDataParameters("Refresh");

            // The same parameter set goes to both queries. Only the header query uses @UserName,
            // through the testa branch of ComponiSqlWhere.
            dp.Add(new DataParameter("@UserName", DataType.String, Entity.Operatore));

            // caricamento tabella temporanea per la lettura distinta
            TempTable1N t1N = base.CreateTempTable1N<RigaDistintaDaAutorizzare, RigaScadenzaDistinteRaggruppata>("DistinteDaAutorizzare", this.GetSqlReadDistinte(), dp, this.GetSqlReadLetturaRaggruppate(), dp,
           new PropertyRelation("IdDistinta", "IdDistinta", DataType.None));

            // The result carries the master/detail table, with headers and grouped rows related by
            // IdDistinta.
            r.Data.Add(t1N);

            return r;
        }

        protected virtual string GetSqlReadDistinte()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            //COGDistinte
            s.AppendFormat(@"SELECT IdDistinta, NumeroDistinta, DataDistinta, COGDistinte.CodDivisa, ClasseAutorizzazione, Banca = STDBancheDitta.Descrizione, TotaleVB 
                               INTO {0} 
                               FROM COGDistinte 
                               LEFT JOIN STDBancheDitta on COGDistinte.IdBancaDitta = STDBancheDitta.IdBanca 
                               LEFT JOIN STDClassiAutorizzazione ON COGDistinte.ClasseAutorizzazione = STDClassiAutorizzazione.CodClasse ", base.TempTablePlaceHolder);

            // With testa true, the filter also compares
            // STDClassiAutorizzazione.UtenteAutDistintaPagamenti. A batch whose class has no
            // matching row gets a null there under the left join, so it fails the equality and is
            // not listed.
            s.Append(ComponiSqlWhere(true));

            // The newest batches come first, and within one date the highest number comes first.
            s.Append("ORDER BY DataDistinta DESC, NumeroDistinta DESC");

            return s.ToString();
        }

        protected virtual string GetSqlReadLetturaRaggruppate()
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            // The rows are grouped by subject, batch, account, document type, currency and
            // opening-item state. CodConto comes from the prime note of the linked opening item,
            // and only when that item's TipoDocumento is 21 or 22. For example, Dare 100, Avere 0
            // and Arrotondamento 2 on a batch whose TipoDocumento is not 23 give ImportoChiusura
            // 100 and ImportoIncassatoPagato 98.
            s.AppendFormat(@"SELECT distinct dbo.STDAnagrafiche.RagioneSociale, COGPrimeNoteRCont.CodConto, SUM(dbo.COGScadenze.ImportoDare) AS ImportoDare, 
                           SUM(dbo.COGScadenze.ImportoAvere) AS ImportoAvere, SUM(dbo.COGScadenze.Arrotondamento) AS Arrotondamento, SUM(dbo.COGScadenze.ImportoDareVB) AS ImportoDareVB,
                           SUM(dbo.COGScadenze.ImportoAvereVB) AS ImportoAvereVB, SUM(dbo.COGScadenze.ArrotondamentoVB) AS ArrotondamentoVB,
                           ImportoChiusura = CASE WHEN (COGDistinte.TipoDocumento = 23)
							                      THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) 
							                      ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END,
                           ImportoIncassatoPagato = CASE WHEN (COGDistinte.TipoDocumento = 23)
							                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare + COGScadenze.Arrotondamento) 
							                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere  - COGScadenze.Arrotondamento) END,
                           dbo.COGScadenze.IdDistinta, dbo.COGScadenze.IdAnagrafica,  CogScadenze.TipoDocumento as TipoScadenzaContabilizzata, COGScadenze.CodDivisa,
                           CASE CogScadenze.TipoAnagrafica WHEN 2 THEN StdAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as SoggettoInfragruppo,
                           cast(COGScadenze.IdAnagrafica as varchar(10)) + '|' + cast(COGScadenze.IdDistinta  as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto + '|' + cast(COGScadenze.TipoDocumento as varchar(10)) + '|' + COGScadenze.CodDivisa + '|' + cast(Ape.StatoAutorizzScad as varchar(1)) AS Ordinamento, Ape.StatoAutorizzScad
                           INTO {0} 
                           FROM COGScadenze
                           LEFT JOIN COGDistinte ON COGScadenze.IdDistinta = COGDistinte.IdDistinta 
                           INNER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica
                           LEFT JOIN COGScadenze Ape ON COGScadenze.LinkApertura = Ape.IdScadenza AND COGScadenze.RataApertura = Ape.NrRata
                           LEFT JOIN COGPrimeNoteRCont ON Ape.IdDoc = COGPrimeNoteRCont.IdPrimaNota AND Ape.TipoDocumento IN (21, 22) AND Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza
                           LEFT JOIN STDAnagraficaClienti ON CogScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica
                           LEFT JOIN STDAnagraficaFornitori ON CogScadenze.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica
                           LEFT JOIN COGDistinteCalcoloSaldoNetto ON COGScadenze.IdAnagrafica = COGDistinteCalcoloSaldoNetto.IdAnagrafica 
                                AND  COGScadenze.IdDistinta = COGDistinteCalcoloSaldoNetto.IdDistinta AND COGPrimeNoteRCont.CodConto =COGDistinteCalcoloSaldoNetto.CodConto 
                                AND COGPrimeNoteRCont.CodDivisa =COGDistinteCalcoloSaldoNetto.CodDivisa AND COGScadenze.TipoDocumento = COGDistinteCalcoloSaldoNetto.tipoDocumento ", base.TempTablePlaceHolder);

            // With false, the operator condition is left out. The detail rows are limited through
            // the same batch filters and tied to the headers by the IdDistinta relation.
            s.Append(ComponiSqlWhere(false));

            // COGDistinte.TipoDocumento is in the GROUP BY so that the CASE expressions above may
            // reference it next to the aggregates.
            s.AppendFormat(@"GROUP BY dbo.COGScadenze.IdAnagrafica, dbo.STDAnagrafiche.RagioneSociale, dbo.COGScadenze.IdDistinta, COGPrimeNoteRCont.CodConto, CogScadenze.TipoDocumento, COGScadenze.CodDivisa,
                           CogScadenze.TipoAnagrafica, STDAnagraficaFornitori.Infragruppo, STDAnagraficaClienti.Infragruppo, Ape.StatoAutorizzScad, COGDistinte.TipoDocumento
                           ORDER BY RagioneSociale, IdAnagrafica, TipoScadenzaContabilizzata, CodDivisa, CodConto");

            return s.ToString();
        }

        private System.Text.StringBuilder ComponiSqlWhere(bool testa)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            // Every query built here is restricted to batches of TipoDocumento 24. Each further
            // filter is added only when set: a zero id or bank, a null date, or a blank class
            // skips it. For example, IdDistinta 0 lists all matching batches. The @ names are
            // bound from the parameters passed with the query.
            s.Append("WHERE COGDistinte.TipoDocumento = 24 ");

            // tipo operazione
            if (Entity.TipoOperazioneAutorizzazione == TipoOperazioneAutorizzazione.ENTRAMBE)
            {
                // ENTRAMBE lists batches in state 1, and every other operation type lists batches
                // in state 2.
                s.Append("AND COGDistinte.StatoAutorizzazione = 1 ");
            }
            else
            {
                s.Append("AND COGDistinte.StatoAutorizzazione = 2 ");
            }

            // IdDistinta
            if (Entity.IdDistinta != 0)
            {
                s.Append("AND COGDistinte.IdDistinta = @IdDistinta ");
            }

            // Da - A data scadenza distinta 
            if (!DBHelper.IsNullDate(Entity.DaDataDistinta))
            {
                s.Append("AND COGDistinte.DataDistinta >= @DaDataDistinta ");
            }

            if (!DBHelper.IsNullDate(Entity.ADataDistinta))
            {
                s.Append("AND COGDistinte.DataDistinta <= @ADataDistinta ");
            }

            // Classe Autorizzazione
            if (!string.IsNullOrWhiteSpace(Entity.ClasseAutorizzazione))
            {
                s.Append("AND COGDistinte.ClasseAutorizzazione = @ClasseAutorizzazione ");
            }

            // Classe Tipologia distinta
            if (!string.IsNullOrWhiteSpace(Entity.Classe))
            {
                s.Append("AND COGDistinte.CodClasse = @Classe ");
            }

            // Banca ditta
            if (Entity.BancaDitta != 0)
            {
                s.Append("AND COGDistinte.IdBancaDitta = @BancaDitta ");
            }

            //aggiungo la condizione sull'operatore di lavorazione
            if (testa)
            {
                // Only the header query restricts to classes whose authorizing user equals the
                // resolved operator.
                s.Append("AND STDClassiAutorizzazione.UtenteAutDistintaPagamenti = @UserName ");
            }

            return s;
        }

        /// <summary>
        /// Imposta l'operatore trovato per login, questo può essere vuoto 
        /// </summary>  
        private string ImpostaOperatoredaLogin()
        {
            string operatoreCalendario = null;
            // The lookup uses the current user from UserContext.
            OperatoreCalendario operatoreTrovato = AlbeTorCRM.GetOperatore(AlbeTor, UserContext.Current.User, true, false);

            // When the operator is not valid, the method returns null and leaves
            // Entity.UtenteLogin unchanged.
            if (operatoreTrovato.IsValid)
            {
                operatoreCalendario = operatoreTrovato.Operatore;
                Entity.UtenteLogin = operatoreTrovato.UtenteLogin;
            }

            return operatoreCalendario;
        }

        /// <summary>
        /// Restituisce la lista di distinte selezionate per aggiornamento
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private System.Collections.Generic.List<RigaDistintaDaAutorizzare> GetDistinteSelezionate(DataDB db)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();

            // All columns of the flagged rows are mapped into RigaDistintaDaAutorizzare objects.
            // CheckSelezione only uses the resulting count.
            s.AppendFormat("SELECT * FROM {0} ", this.Entity.DistinteDaAutorizzare.Master.TableName);
            s.Append("WHERE IsSelected = 1 ");


            return db.ExecuteRead<System.Collections.Generic.List<RigaDistintaDaAutorizzare>>(s.ToString());
        }



        #endregion
    }
}
