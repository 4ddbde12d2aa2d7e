/*
 * Drives a modal screen that builds a sales offer or a customer order from a ticket. Read copies
 * the ticket, customer, contract, insertion date and product from the parameter entity, then picks
 * the offer property and class and seeds the search code with the contract id. The "Refresh"
 * action fills a temporary article table from a production order, a contract or a one-level bill
 * of materials explosion, and preselects the ticket's product on contracts. The "Ok" action reads
 * the selected rows back from Entity.RigheArticoli, builds the document through a
 * DocumentoVenditaEngine and appends a ticket reference note. It then either saves the document or
 * fills the error grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Engine della maschera di generazione di un documento da ticket
    /// </summary>
    public class GenerazioneDocumentoDaTicketEngine : ModalEngineBase
    {
        #region costruttore
        protected GenerazioneDocumentoDaTicketEngine(string itemName) : base(itemName)
        { }
        #endregion

        /// <summary>
        /// Typed view of mEntity; it is null until Read has assigned mEntity, or when mEntity is of
        /// another type.
        /// </summary>
        protected GenerazioneDocumentoDaTicketEntity Entity
        {
            get { return mEntity as GenerazioneDocumentoDaTicketEntity; }
        }

        /// <summary>
        /// Adds no checks of its own; validation is entirely the base class's.
        /// </summary>
        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Esegue l'azione richiesta
        /// </summary>
        /// <param name="actionName">Nome dell'azione</param>
        /// <returns>Ritorna il risultato dell'azione</returns>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Any action name other than "Refresh" or "Ok" returns an empty ResultEntity with no
            // messages.
            switch (actionName)
            {
                case "Refresh":
                    // The article search runs only when ControlloCodiceRicerca accepts the current
                    // search field; otherwise only a message is returned.
                    if (ControlloCodiceRicerca())
                        EseguiLetturaArticoli(result);
                    else
                        result.MessageList.Add(new MessageItem("Non è stato indicato nessun codice di ricerca.", -1));
                    break;
                case "Ok":
                    // A document is generated only when at least one grid row is selected;
                    // otherwise only a message is returned.
                    if (ControlloSelezioneArticoli())
                        EseguiGenerazioneDocumento(result);
                    else
                        result.MessageList.Add(new MessageItem("Non sono stati selezionati articoli per la generazione.", -1));
                    break;
                default:
                    break;
            }

            return result;
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // base.Read must come first because it creates mEntity, and the Entity property used
            // below is a cast of it.
            mEntity = base.Read(param);

            GenerazioneDocumentoDaTicketParamEntity paramEntity = param as GenerazioneDocumentoDaTicketParamEntity;

            Entity.IdTicket = paramEntity.IdTicket;
            Entity.IdAnagrafica = paramEntity.IdAnagrafica;
            Entity.IdContratto = paramEntity.IdContratto;
            Entity.DataInserimento = paramEntity.DataInserimento;
            Entity.IdProdotto = paramEntity.IdProdotto;
            // The document type always starts as a sales offer; the property and class below are
            // looked up for offers.
            Entity.TipoDocumento = TipologiaDocumento.OffertaDiVendita;


            // The "POFV" property is used only when it is valid and does not require movement
            // details. Its offer class is kept only if a numbering exists for offers on the
            // application date in that class. Otherwise CodiceProprieta and Classe keep their
            // defaults.
            ProprietaDocumentoVendita proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, "POFV");
            if (proprieta.IsValid && !proprieta.DettagliMovimentazioneObbligatori)
            {
                Entity.CodiceProprieta = proprieta.CodiceProprieta;
                string classe = proprieta.ClasseOfferta;
                if (AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.OffertaDiVendita, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, classe).IsValid)
                {
                    Entity.Classe = classe;
                }
            }

            // A known contract becomes the search code, so Refresh can list its articles without
            // further input; zero or negative ids leave the search code untouched.
            if (Entity.IdContratto > 0)
            {
                Entity.CodiceRicerca = Entity.IdContratto;
            }

            ParametriAziendaDistintaBase pa = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            Entity.GestioneRevisioni = pa.GestioneRevisioni;
            // Revisions are considered by default exactly when the company's bill of materials
            // parameters enable revision management.
            Entity.ConsideraRevisioni = Entity.GestioneRevisioni;

            // Starts each read with an empty error list, which PopolaGrigliaMessaggiDiErrore later
            // clears and refills.
            Entity.RigheErrore = new ObservableList<RigaErrore>();

            return mEntity;
        }

        /// <summary>
        /// Controlla se è stato specificato un codice di ricerca
        /// </summary>
        /// <returns></returns>
        protected virtual bool ControlloCodiceRicerca()
        {
            // Production orders, contracts and the undefined type need a non-zero numeric
            // CodiceRicerca. A bill of materials needs a non-blank CodiceRicercaDistintaBase.
            // Every other selection type is rejected.
            switch (Entity.TipoDocumentoSelezione)
            {
                case TipologiaDocumento.IndefinitoODocOriginale:
                case TipologiaDocumento.OrdineProduzione:
                case TipologiaDocumento.Contratto:
                    return Entity.CodiceRicerca != 0 ? true : false;
                case TipologiaDocumento.Distinta:
                    return String.IsNullOrWhiteSpace(Entity.CodiceRicercaDistintaBase) == false ? true : false;
                default:
                    return false;
            };
        }

        /// <summary>
        /// Controlla se sono stati selezionati articoli della griglia
        /// </summary>
        /// <returns></returns>
        protected virtual bool ControlloSelezioneArticoli()
        {
            // With no article table (Refresh never produced one), nothing can be selected.
            if (Entity.RigheArticoli == null)
                return false;

            StringBuilder mSql = new StringBuilder();
            DataDB mDB = DataDBFactory.DBCreate();
            // Counts grouped rows whose IsSelected differs from 0 (Convert.ToInt16(false)). For
            // example, one article selected in two rows still yields one group and returns true.
            mSql.AppendFormat(@"SELECT IsSelected FROM {0} " +
                            " WHERE IsSelected <> " + System.Convert.ToInt16(false).ToString() +
                            " GROUP BY CodArt, IsSelected ", Entity.RigheArticoli.TableName);

            DataTable parameters = new DataTable();
            mDB.ExecuteRead(parameters, mSql.ToString());
            if (parameters.Rows.Count == 0)
                return false;

            return true;
        }

        protected virtual void EseguiLetturaArticoli(ResultEntity result)
        {
            string sql = String.Empty;
            // Each branch builds a SELECT ... INTO on TempTablePlaceHolder, which CreateTempTable
            // below receives together with the query text.
            switch (Entity.TipoDocumentoSelezione)
            {
                case TipologiaDocumento.OrdineProduzione:
                    // Takes the distinct articles of the production order's rows with TipoRiga 2
                    // or 3. It prefers the row description and falls back to the article master's
                    // description when the row has none.
                    sql = String.Format(@"SELECT DISTINCT R.CodArt, ISNULL(R.Descrizione, AA.Descrizione) AS Descrizione INTO {0} 
                                    FROM PRDDocRighe R
                                    LEFT JOIN MAGAnagraficaArticoli AA ON R.CodArt = AA.CodArt
                                    WHERE IdDoc = {1} AND TipoRiga IN (2,3)", TempTablePlaceHolder, Entity.CodiceRicerca);
                    break;
                case TipologiaDocumento.IndefinitoODocOriginale:
                case TipologiaDocumento.Contratto:
                    {
                        // Contracts and the undefined type list the distinct articles of the
                        // products linked to the contract in CRMContrattiProdotti.
                        sql = String.Format(@"SELECT DISTINCT P.CodArt, AA.Descrizione INTO {0} 
                                    FROM CRMContrattiProdotti CP
                                        INNER JOIN CRMProdotti P ON CP.IdProdotto = P.IdProdotto
                                        INNER JOIN MAGAnagraficaArticoli AA ON P.CodArt = AA.CodArt
                                    WHERE CP.IdDoc = {1} ", TempTablePlaceHolder, Entity.CodiceRicerca);
                    }
                    break;
                // Explodes the bill of materials through the PRDDistintaBaseStruttura procedure.
                // It uses quantity 1, a single level, semi-finished goods and raw materials only,
                // and no scrap or validity dates. The first resulting table holds the component
                // links.
                case TipologiaDocumento.Distinta:
                    {
                        //Recupero i componenti della distinta base righe
                        DataParameters parameters = new DataParameters();
                        parameters.Add(new DataParameter("Distinta", DataType.String, Entity.CodiceRicercaDistintaBase));
                        parameters.Add(new DataParameter("IdRevisione", DataType.Int, Entity.IdRevisione));
                        parameters.Add(new DataParameter("IdConfigurazione", DataType.Int, 0)); // considero neutra
                        parameters.Add(new DataParameter("QtaDistinta", DataType.Decimal, 1));
                        parameters.Add(new DataParameter("ConsideraPercentualiDiScarto", DataType.Boolean, false));
                        parameters.Add(new DataParameter("ConsideraDateValidita", DataType.Boolean, false));
                        parameters.Add(new DataParameter("DataElaborazione", DataType.Date, UserContext.Current.DataApplicazione));
                        parameters.Add(new DataParameter("ProdottoFinito", DataType.Boolean, false));
                        parameters.Add(new DataParameter("Semilavorati", DataType.Boolean, true));
                        parameters.Add(new DataParameter("MateriePrime", DataType.Boolean, true));
                        parameters.Add(new DataParameter("Servizi", DataType.Boolean, false));
                        parameters.Add(new DataParameter("Note", DataType.Boolean, false));
                        parameters.Add(new DataParameter("Costi", DataType.Boolean, false));
                        parameters.Add(new DataParameter("Fasi", DataType.Boolean, false));
                        parameters.Add(new DataParameter("StopEsplosione", DataType.Boolean, true));
                        parameters.Add(new DataParameter("ConsideraLivelli", DataType.Boolean, true));
                        parameters.Add(new DataParameter("LivelloDiEsplosione", DataType.Int, 1));
                        parameters.Add(new DataParameter("TrasformaSemilavoratoNota", DataType.Boolean, false));
                        parameters.Add(new DataParameter("TrasformaMateriaPrimaNota", DataType.Boolean, false));
                        parameters.Add(new DataParameter("InternalCall", DataType.Boolean, false));
                        // The procedure's output goes into two temporary tables, "RigheLegami" and
                        // "RigheFasi", ordered by NrDistinta and OrdId; only the first is read
                        // here.
                        var tableComponenti = CreateTempTableSP<EsplosioneDistintaBaseRigheLegami, EsplosioneDistintaBaseRigheFasi>(new string[] { "RigheLegami", "RigheFasi" },
                                                                                "PRDDistintaBaseStruttura", parameters, new string[] { "NrDistinta, OrdId", "NrDistinta, OrdId" })[0];

                        // Each component's child code becomes the grid's CodArt.
                        sql = @"SELECT CodiceFiglio AS CodArt, Descrizione INTO " + TempTablePlaceHolder + @" 
                        FROM " + tableComponenti.TableName + @" DF ";

                    }
                    break;
                default:
                    break;
            }

            DataDB dataDB = DataDBFactory.DBCreate();

            // The grid table "RigheArticoli" is created from the chosen query; its row shape comes
            // from RigaArticoliGenerazioneDocumentiDaTicket.
            TempTable gridData = CreateTempTable<RigaArticoliGenerazioneDocumentiDaTicket>("RigheArticoli", sql);

            // When the ticket names a product on a contract search, rows whose article belongs to
            // that product on this contract are preselected. IsSelected is set to
            // Convert.ToInt32(true), which is 1. Refresh then reloads the grid so the flags are
            // visible.
            if ((Entity.TipoDocumentoSelezione == TipologiaDocumento.IndefinitoODocOriginale || Entity.TipoDocumentoSelezione == TipologiaDocumento.Contratto)
                && Entity.IdProdotto > 0)
            {
                sql = String.Format(@"UPDATE A SET IsSelected = {3}                                   
                        FROM {0} A 
                            INNER JOIN CRMProdotti P ON A.CodArt = P.CodArt
                            INNER JOIN CRMContrattiProdotti CP ON P.IdProdotto = CP.IdProdotto
                                    WHERE CP.IdDoc = {1} AND P.IdProdotto = {2} "
                                    , gridData.TableName
                                    , Entity.CodiceRicerca
                                    , Entity.IdProdotto
                                    , System.Convert.ToInt32(true));
                dataDB.ExecuteCommand(sql);
                Refresh(gridData);
            }

            // The grid table goes back to the caller in the result data.
            result.Data.Add(gridData);
        }

        protected virtual void EseguiGenerazioneDocumento(ResultEntity result)
        {
            // Recupero l'engine corretto (Offerte o Ordini) per la generazione del documento
            string documentoPossibileDaGenerare = string.Empty;
            // Only an offer maps to the "OfferteVendita" engine; every other document type goes to
            // "OrdiniCliente".
            if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                documentoPossibileDaGenerare = "OfferteVendita";
            else
                documentoPossibileDaGenerare = "OrdiniCliente";

            DocumentoVenditaEngine engine = CreateEngine<DocumentoVenditaEngine>(documentoPossibileDaGenerare);
            DocumentoVenditaEntity mEntity;
            // ExecuteRead yields a new entity of the concrete type, which later steps cast back to
            // set the offer or order class.
            if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                mEntity = engine.ExecuteRead<OffertaDiVenditaEntity>();
            else
                mEntity = engine.ExecuteRead<OrdineDaClienteEntity>();

            // Proprietà documento
            mEntity.CodiceProprieta = Entity.CodiceProprieta;
            // The property chosen in Read is applied through the active-cycle document property
            // lookup.
            mEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.CodiceProprieta), true);

            // Controparte
            mEntity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
            mEntity.IdAnagrafica = Entity.IdAnagrafica;
            // The counterparty is always a customer, taken from the ticket's IdAnagrafica and
            // resolved through the sales counterparty lookup.
            mEntity.SetControparte(AlbeTorVendite.GetControparteResult(AlbeTor, mEntity), true);

            if (Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
                (mEntity as OffertaDiVenditaEntity).ClasseOfferta = Entity.Classe;
            else
                (mEntity as OrdineDaClienteEntity).ClasseOrdine = Entity.Classe;

            // Numbering is looked up for the chosen type, the new document's registration date,
            // the sales register and the class set just above.
            mEntity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, Entity.TipoDocumento, mEntity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, Entity.Classe), true, false);

            // Recupero opzioni
            mEntity.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
            // The register option is passed on only for customer orders; offers keep whatever the
            // engine set.
            if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                mEntity.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;

            // Compilo griglia righe documento
            var listaArticoli = LeggiArticoliSelezionati();
            // Adds one article row per selected grid row; each row is added to the document before
            // it is filled.
            foreach (var articolo in listaArticoli)
            {
                RigaDocumentoVendita row = mEntity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow() as RigaDocumentoVendita;
                mEntity.GetRigheDocumento<RigaDocumentoVendita>().Add(row);

                row.TipoRiga = TipoRigaDocumento.Articolo;
                row.Articolo = articolo.Articolo;

                // The row's data is computed from the article and the document header, then
                // applied to the row.
                RigaDocumentoVenditaResult gda = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, row, mEntity, false);
                mEntity.SetRigaDocumento(row, gda);

                // The grid description is applied after SetRigaDocumento, so a non-blank
                // description replaces whatever that call set; a blank one keeps it.
                if (!String.IsNullOrWhiteSpace(articolo.Descrizione))
                    row.Descrizione = articolo.Descrizione;
            }

            // The ticket reference note is always the last row, after every article row.
            InserisciRigaNotaInDocumento(mEntity);

            MessageList messagesCheck;
            mEntity.IdTicket = Entity.IdTicket;
            // WarningOff is set when warnings are not blocking, so the check below then runs with
            // warnings turned off.
            mEntity.WarningOff = !Entity.WarningBloccanti;
            messagesCheck = engine.ExecuteCheckEntity();
            // The outcome depends on IsValidated after the check. On success the document is saved
            // and its type and id are returned under "TipoDocumento" and "IdDocumento". Otherwise
            // the check messages go to the error grid and nothing is saved.
            if (mEntity.IsValidated)
            {
                engine.ExecuteUpdate();
                result.MessageList.Add(new MessageItem("Generazione documento avvenuta con successo", -1, MessageType.Info));
                result.Data.Add("TipoDocumento", (int)mEntity.TipoDocumento);
                result.Data.Add("IdDocumento", mEntity.IdDocumento);
            }
            else
            {
                PopolaGrigliaMessaggiDiErrore(result, messagesCheck);
            }
        }

        protected virtual void InserisciRigaNotaInDocumento(DocumentoVenditaEntity documentoEntity)
        {
            // Appends a note row marked as Added and not linked to any other row (RigaCollegata
            // -1).
            var row = (RigaDocumentoVendita)documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
            documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().Add(row);
            row.State = EntityState.Added;

            RigaDocumentoVendita rdv = row as RigaDocumentoVendita;
            rdv.TipoRiga = TipoRigaDocumento.Nota;
            rdv.RigaCollegata = -1;
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
            // The text reads "Rif. Ticket <id> del <date>", with the insertion date formatted by
            // the current user's format settings. For example, ticket 42 gives "Rif. Ticket 42 del
            // " followed by that date.
            string dataTrasf = Entity.DataInserimento.ToString(formatInfo);
            string text = Entity.IdTicket.ToString() + " del " + dataTrasf;          
            string rifDoc = new TextItem("Rif. Ticket " + text, -1).Text;
            rdv.Descrizione = rifDoc;
        }

        protected virtual List<RigaArticoliGenerazioneDocumentiDaTicket> LeggiArticoliSelezionati()
        {

            StringBuilder mSql = new StringBuilder();
            DataDB mDB = DataDBFactory.DBCreate();
            // Reads the code and description of the rows whose IsSelected equals 1
            // (Convert.ToInt16(true)).
            mSql.AppendFormat(@"SELECT CodArt, Descrizione FROM {0} " +
                            " WHERE IsSelected = " + Convert.ToInt16(true)
                                    , Entity.RigheArticoli.TableName);

            return mDB.ExecuteRead<List<RigaArticoliGenerazioneDocumentiDaTicket>>(mSql.ToString());
        }

        private void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages)
        {
            // Rebuilds the error grid from scratch, with one row per check message carrying its
            // type and text. The message list gets a single generic error, and the grid is
            // returned under "RigheErrore".
            MessageList messageList = new MessageList();
            Entity.RigheErrore.Clear();

            messageList.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));
            foreach (MessageItem message in messages)
            {
                RigaErrore riga = Entity.RigheErrore.CreateRow();
                riga.TipoErrore = message.Type;
                riga.Messaggio = message.Text;
                Entity.RigheErrore.Add(riga);
            }

            result.Data.Add("RigheErrore", Entity.RigheErrore);
            result.MessageList.AddRange(messageList);
        }

        private List<string> GetListCampiDaEscludere()
        {
            return new List<string>()
                {
                    "IdOpportunita",
                    "IdRiga",
                    "NumeroRiga",
                    "State"};
        }
    }
}
