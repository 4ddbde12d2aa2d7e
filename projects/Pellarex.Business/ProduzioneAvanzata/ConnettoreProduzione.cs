/*
 * Runs one scheduled import of production commands from an external database view and records them
 * as ComandoProduzione documents. ExecuteAction reads the view's header rows. For semifinished
 * advancement or finished-product deposit commands it also reads the detail rows, with column
 * lists taken from the schema of the matching PRD tables. Each header becomes a new
 * ComandoProduzioneEngine entity, is checked and, if valid, is saved in its own transaction. The
 * run time and next run time are then written to the connector configuration row, and all messages
 * are returned as JSON.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace Pellarex.ProduzioneAvanzata
{
    //Questo engine è stato creato per la gestione delle configurazioni del connettore di produzione che si occupa di importare automaticamente i dati di consuntivo della produzione da fonti esterne.
    public class ConnettoreProduzione :
       CommonBusinessBase,
       IWSCustomEngine
    {

        #region Body
        protected ConnettoreProduzione() : base("ConnettoreProduzione") { }


        #region IWSCustomEngine
        /// <summary>
        /// Expects the parameters IdRiga, TipoComando, NomeVista and Frequency. They are read and
        /// cast before the try block, so a wrongly typed value raises an InvalidCastException
        /// outside it instead of ending up in the JSON result.
        /// </summary>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            // This single DataDB serves the view reads, every per-command transaction and the
            // final schedule update.
            DataDB db = DataDBFactory.DBCreate();

            // Three message buckets: successful inserts, check messages from ExecuteCheckEntity,
            // and exceptions. Each one maps to its own list in the result.
            MessageList messageListOK = new MessageList();
            MessageList messageListErrori = new MessageList();
            MessageList messageListErroriBloccanti = new MessageList();
            List<RigaTestaComandoProduzione> comandiTesteList = new List<RigaTestaComandoProduzione>();
            List<RigaDettagliataComandoProduzione> comandiRigheList = new List<RigaDettagliataComandoProduzione>();

            int idRiga = (int)(parameters.FindByName("IdRiga").Value);
            // Unboxing to an enum succeeds when the boxed value is the enum's underlying integer
            // type, so the TipoComando and Frequency values can arrive as plain ints.
            TipoComandoProduzione tipoComandoProduzione = (TipoComandoProduzione)(parameters.FindByName("TipoComando").Value);
            string nomeVistaComandoProduzione = (string)(parameters.FindByName("NomeVista").Value);
            FrequenzaConnettoreProduzione frequency = (FrequenzaConnettoreProduzione)(parameters.FindByName("Frequency").Value);

            DTOConnettoreProduzioneResult result = new DTOConnettoreProduzioneResult();

            try
            {
                //Lettura righe di testa
                comandiTesteList = GetComandiTesteList(db, tipoComandoProduzione, nomeVistaComandoProduzione);

                //Lettura righe di dettaglio
                if (tipoComandoProduzione == TipoComandoProduzione.ComandoAvanzamentoSemilavorato || tipoComandoProduzione == TipoComandoProduzione.ComandoVersamentoProdottoFinito)
                {
                    // Detail rows for all commands are loaded in one query and matched to their
                    // header later by IdComando.
                    comandiRigheList = GetComandiRigheList(db, tipoComandoProduzione, nomeVistaComandoProduzione);
                }

                //Scorro tutte le righe di testa dei comandi
                foreach (RigaTestaComandoProduzione rigaComandoTesta in comandiTesteList)
                {
                    #region Creazione dell'engine ComandoProduzione

                    // A new engine and entity are created for every header row, so each command is
                    // read, checked and saved on its own.
                    ComandoProduzioneEngine comandoProduzioneEngineNew = CreateEngine<ComandoProduzioneEngine>("ComandoProduzione");
                    ComandoProduzioneEntity comandoProduzioneEntityNew = comandoProduzioneEngineNew.ExecuteRead<ComandoProduzioneEntity>();

                    //Assegno testa
                    comandoProduzioneEntityNew.Descrizione = rigaComandoTesta.Descrizione;
                    // Header fields are copied one to one from the view row, overwriting what the
                    // read set, including DataRegistrazione.
                    comandoProduzioneEntityNew.TipoComandoProduzione = rigaComandoTesta.TipoComandoProduzione;
                    comandoProduzioneEntityNew.DataComando = rigaComandoTesta.DataComando;
                    comandoProduzioneEntityNew.DataRegistrazione = rigaComandoTesta.DataRegistrazione;
                    comandoProduzioneEntityNew.StandBy = rigaComandoTesta.StandBy;
                    comandoProduzioneEntityNew.EsitoComandoProduzione = rigaComandoTesta.EsitoComandoProduzione;
                    comandoProduzioneEntityNew.IdDocOrdineProduzione = rigaComandoTesta.IdDocOrdineProduzione;
                    comandoProduzioneEntityNew.NumeroOrdineProduzione = rigaComandoTesta.NumeroOrdineProduzione;
                    comandoProduzioneEntityNew.DataOrdineProduzione = rigaComandoTesta.DataOrdineProduzione;
                    comandoProduzioneEntityNew.IdRigaFase = rigaComandoTesta.IdRigaFase;
                    comandoProduzioneEntityNew.Sequenza = rigaComandoTesta.Sequenza;
                    comandoProduzioneEntityNew.CodiceFase = rigaComandoTesta.CodiceFase;
                    comandoProduzioneEntityNew.JSONDettagli = rigaComandoTesta.JSONDettagli;
                    comandoProduzioneEntityNew.Riferimento = rigaComandoTesta.Riferimento;


                    // The causale is resolved from its code the same way the engine's read
                    // overloads do it, so the entity carries the causale object as well as its
                    // code.
                    comandoProduzioneEntityNew.CodCausaleAvanzamento = rigaComandoTesta.CodCausaleAvanzamento;
                    Produzione.CausaleAvanzamento causale = Produzione.AlbeTorProduzione.GetCausaleAvanzamento(AlbeTor, comandoProduzioneEntityNew.CodCausaleAvanzamento);
                    comandoProduzioneEntityNew.SetCausaleAvanzamento(causale);

                    comandoProduzioneEntityNew.CodFaseRilavorazione = rigaComandoTesta.CodFaseRilavorazione;
                    comandoProduzioneEntityNew.CodCentro = rigaComandoTesta.CodCentro;
                    comandoProduzioneEntityNew.CodMacchina = rigaComandoTesta.CodMacchina;
                    comandoProduzioneEntityNew.CodOperaio = rigaComandoTesta.CodOperaio;
                    comandoProduzioneEntityNew.OraInizio = rigaComandoTesta.OraInizio;
                    comandoProduzioneEntityNew.OraFine = rigaComandoTesta.OraFine;
                    comandoProduzioneEntityNew.TempoLavorazione = rigaComandoTesta.TempoLavorazione;
                    comandoProduzioneEntityNew.QtaLavorata = rigaComandoTesta.QtaLavorata;
                    comandoProduzioneEntityNew.UsaStartAndStop = rigaComandoTesta.UsaStartAndStop;
                    comandoProduzioneEntityNew.TemplateName = rigaComandoTesta.TemplateName;

                    //Se è un ComandoAvanzamentoSemilavorato o un ComandoVersamentoProdottoFinito
                    if (tipoComandoProduzione == TipoComandoProduzione.ComandoAvanzamentoSemilavorato || tipoComandoProduzione == TipoComandoProduzione.ComandoVersamentoProdottoFinito)
                    {
                        //Scorro tutte le righe di dettaglio dei comandi
                        foreach (RigaDettagliataComandoProduzione rigaComandoDettagliata in comandiRigheList.Where(a => a.IdComando == rigaComandoTesta.IdComando))
                        {
                            // Each detail row with the header's IdComando is copied field by field
                            // into a new object and added to RigheDettagliate. The enclosing
                            // branch tests the connector's requested type, not the type copied
                            // into the entity.
                            RigaDettagliataComandoProduzione rigaComandoProduzione = new RigaDettagliataComandoProduzione();

                            #region Assegno dettaglio

                            rigaComandoProduzione.IdRiga = rigaComandoDettagliata.IdRiga;
                            rigaComandoProduzione.NrRiga = rigaComandoDettagliata.NrRiga;
                            rigaComandoProduzione.Sequenza = rigaComandoDettagliata.Sequenza;
                            rigaComandoProduzione.Articolo = rigaComandoDettagliata.Articolo;
                            rigaComandoProduzione.UnitaMisura = rigaComandoDettagliata.UnitaMisura;
                            rigaComandoProduzione.Quantita = rigaComandoDettagliata.Quantita;
                            rigaComandoProduzione.IdLotto = rigaComandoDettagliata.IdLotto;
                            rigaComandoProduzione.Lotto = rigaComandoDettagliata.Lotto;
                            rigaComandoProduzione.IdMatricola = rigaComandoDettagliata.IdMatricola;
                            rigaComandoProduzione.Matricola = rigaComandoDettagliata.Matricola;
                            rigaComandoProduzione.Matricola = rigaComandoDettagliata.Matricola;
                            rigaComandoProduzione.IdCoordinataX = rigaComandoDettagliata.IdCoordinataX;
                            rigaComandoProduzione.CoordinataX = rigaComandoDettagliata.CoordinataX;
                            rigaComandoProduzione.IdCoordinataY = rigaComandoDettagliata.IdCoordinataY;
                            rigaComandoProduzione.CoordinataY = rigaComandoDettagliata.CoordinataY;
                            rigaComandoProduzione.IdCoordinataZ = rigaComandoDettagliata.IdCoordinataZ;
                            rigaComandoProduzione.CoordinataZ = rigaComandoDettagliata.CoordinataZ;
                            rigaComandoProduzione.IdCoordinataW = rigaComandoDettagliata.IdCoordinataW;
                            rigaComandoProduzione.CoordinataW = rigaComandoDettagliata.CoordinataW;
                            rigaComandoProduzione.IdVariante1 = rigaComandoDettagliata.IdVariante1;
                            rigaComandoProduzione.Variante1 = rigaComandoDettagliata.Variante1;
                            rigaComandoProduzione.IdVariante2 = rigaComandoDettagliata.IdVariante2;
                            rigaComandoProduzione.Variante2 = rigaComandoDettagliata.Variante2;
                            rigaComandoProduzione.IdVariante3 = rigaComandoDettagliata.IdVariante3;
                            rigaComandoProduzione.Variante3 = rigaComandoDettagliata.Variante3;
                            rigaComandoProduzione.IdVariante4 = rigaComandoDettagliata.IdVariante4;
                            rigaComandoProduzione.Variante4 = rigaComandoDettagliata.Variante4;
                            rigaComandoProduzione.IdVariante5 = rigaComandoDettagliata.IdVariante5;
                            rigaComandoProduzione.Variante5 = rigaComandoDettagliata.Variante5;
                            rigaComandoProduzione.Attributo = rigaComandoDettagliata.Attributo;
                            rigaComandoProduzione.Anno = rigaComandoDettagliata.Anno;
                            rigaComandoProduzione.Descrizione = rigaComandoDettagliata.Descrizione;
                            rigaComandoProduzione.DataScadenza = rigaComandoDettagliata.DataScadenza;
                            rigaComandoProduzione.DataProduzione = rigaComandoDettagliata.DataProduzione;
                            rigaComandoProduzione.DataCarico = rigaComandoDettagliata.DataCarico;

                            #endregion
                            comandoProduzioneEntityNew.RigheDettagliate.Add(rigaComandoProduzione);
                        }
                    }

                    comandoProduzioneEntityNew.WarningOff = true;
                    #endregion

                    //Eseguo Check Errori
                    foreach (var messageItemCheck in comandoProduzioneEngineNew.ExecuteCheckEntity())
                    {
                        // Every check message, blocking or not, goes to messageListErrori;
                        // IsValidated alone decides whether the command is saved.
                        messageListErrori.Add(messageItemCheck);
                    }

                    //Se il documento non ha riportato errori bloccanti
                    if (comandoProduzioneEntityNew.IsValidated)
                    {
                        // Each command gets its own open, begin and commit. A failure rolls back
                        // only that command, is logged as a blocking error, and the loop continues
                        // with the next header. The finally closes the connection after every
                        // command, so the next iteration opens it again.
                        try
                        {
                            db.Open();
                            db.BeginTransaction();

                            //Eseguo l'update
                            comandoProduzioneEngineNew.ExecuteUpdate(db);

                            db.CommitTransaction();

                            // The success message reports the entity's IdComando as it stands
                            // after the update.
                            messageListOK.Add(new MessageItem("E' stato inserito il Comando di Produzione con identificativo {0}", -1, MessageType.Warning, new string[] { comandoProduzioneEntityNew.IdComando.ToString() }));
                        }
                        catch (Exception ex)
                        {
                            if (db.IsTranctionActive)
                            {
                                db.RollbackTransaction();
                            }

                            messageListErroriBloccanti.Add(new MessageItem("{0}", -1, MessageType.Warning, new string[] { ExceptionHelper.ToString(ex) }));
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                }

                // DateTime.Now is local time, and the next run is derived from it: 10:00 with
                // Minuti15 gives 10:15.
                DateTime lastExecution = DateTime.Now;
                DateTime nextExecution = GetNextExecution(lastExecution, frequency);

                //Aggiorno data e ora ultima esecuzione nella tabella
                AggiornaUltimaEsecuzioneConfigurazione(db, idRiga, lastExecution, nextExecution);
                result.LastExecution = lastExecution;
                result.NextExecution = nextExecution;

                // Only the Text of each message goes into the result.
                foreach (var messageitem in messageListOK)
                {
                    result.MessageListOk.Add(messageitem.Text);
                }

                foreach (var messageitem in messageListErrori)
                {
                    result.MessageListErrori.Add(messageitem.Text);
                }

                foreach (var messageitem in messageListErroriBloccanti)
                {
                    result.MessageListErroriBloccanti.Add(messageitem.Text);
                }

                return new WSResult(JsonHelper.Serialize(result));
            }
            catch (Exception ex)
            {
                // Any exception outside the per-command transaction, such as a failing view query
                // or a failing engine creation, stops the whole run. The schedule is still
                // advanced, but only the blocking list is copied into the result, so OK and check
                // messages gathered before the failure are not returned.
                DateTime lastExecution = DateTime.Now;
                DateTime nextExecution = GetNextExecution(lastExecution, frequency);

                //Aggiorno data e ora ultima esecuzione nella tabella
                AggiornaUltimaEsecuzioneConfigurazione(db, idRiga, lastExecution, nextExecution);
                result.LastExecution = lastExecution;
                result.NextExecution = nextExecution;

                messageListErroriBloccanti.Add(new MessageItem("{0}", -1, MessageType.Warning, new string[] { ExceptionHelper.ToString(ex) }));

                foreach (var messageitem in messageListErroriBloccanti)
                {
                    result.MessageListErroriBloccanti.Add(messageitem.Text);
                }

                return new WSResult(JsonHelper.Serialize(result));
            }
        }

        /// <summary>
        /// Selects DISTINCT over every column of table PRDComandiProduzioneTeste, reading from the
        /// external view. The view therefore has to expose columns with those names for the query
        /// to run.
        /// </summary>
        protected virtual List<RigaTestaComandoProduzione> GetComandiTesteList(DataDB db, TipoComandoProduzione tipoComando, string nomeVista)
        {
            StringBuilder sSQL = new StringBuilder();
            List<RigaTestaComandoProduzione> ret = new List<RigaTestaComandoProduzione>();
            string campiComandi = GetCampiComandi("PRDComandiProduzioneTeste");

            sSQL.AppendFormat("SELECT DISTINCT {0} FROM {1} ", campiComandi, QuotaNomeOggetto(nomeVista));
            // The filter is added only when the joined column list contains the text TipoComando.
            // This is a substring test on the whole list, and the enum is written as its integer
            // value.
            if (campiComandi.Contains("TipoComando"))
            {
                sSQL.AppendFormat("WHERE TipoComando = {0}", (int)tipoComando);
            }
            ret = db.ExecuteRead<List<RigaTestaComandoProduzione>>(sSQL.ToString());


            return ret;
        }

        /// <summary>
        /// Same pattern for detail rows, using the columns of PRDComandiProduzioneRighe and no
        /// WHERE clause. For any other command type it returns an empty list without querying.
        /// </summary>
        protected virtual List<RigaDettagliataComandoProduzione> GetComandiRigheList(DataDB db, TipoComandoProduzione tipoComando, string nomeVista)
        {
            StringBuilder sSQL = new StringBuilder();
            List<RigaDettagliataComandoProduzione> ret = new List<RigaDettagliataComandoProduzione>();

            if (tipoComando == TipoComandoProduzione.ComandoAvanzamentoSemilavorato || tipoComando == TipoComandoProduzione.ComandoVersamentoProdottoFinito)
            {
                string campiComandi = GetCampiComandi("PRDComandiProduzioneRighe");

                sSQL.AppendFormat("SELECT DISTINCT {0} FROM {1} ", campiComandi, QuotaNomeOggetto(nomeVista));
                ret = db.ExecuteRead<List<RigaDettagliataComandoProduzione>>(sSQL.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Quotes each dot-separated part of a name in square brackets. Brackets at the ends of a
        /// part are trimmed first, and a closing bracket inside a part is doubled. Example:
        /// '[dbo].My]View' becomes '[dbo].[My]]View]'. Null, empty or blank names come back
        /// unchanged.
        /// </summary>
        private static string QuotaNomeOggetto(string nomeOggetto)
        {
            if (String.IsNullOrWhiteSpace(nomeOggetto))
            {
                return nomeOggetto;
            }

            return String.Join(".", nomeOggetto.Split('.').Select(p => "[" + p.Trim().Trim('[', ']').Replace("]", "]]") + "]"));
        }

        /// <summary>
        /// Builds the comma-separated column list of a table from SQL Server's sys.columns joined
        /// to sys.tables, using its own DataDB. Example: columns IdComando and Descrizione give
        /// 'IdComando, Descrizione'. A table name that matches nothing yields an empty string.
        /// </summary>
        protected virtual string GetCampiComandi(string tabella)
        {
            StringBuilder sSQL = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtComandi = new DataTable();
            string campiComandi = "";

            sSQL.AppendFormat(@"SELECT c.name AS ColName, c.system_type_id As ColType
                              FROM sys.columns c
                                 JOIN sys.tables t ON c.object_id = t.object_id
                              WHERE t.name = '{0}' ", tabella);

            db.ExecuteRead(dtComandi, sSQL.ToString());

            foreach (DataRow row in dtComandi.Rows)
            {
                // The separator goes before every name except the first, so the list has no
                // leading or trailing comma.
                if (!String.IsNullOrWhiteSpace(campiComandi))
                {
                    campiComandi += ", ";
                }

                campiComandi += row.GetField<String>("ColName");
            }

            return campiComandi;
        }

        /// <summary>
        /// Writes the run time and next run time to the connector configuration row chosen by
        /// IdRiga, restricted to IdConfigurazione 1. All values are passed as parameters.
        /// </summary>
        protected virtual void AggiornaUltimaEsecuzioneConfigurazione(DataDB db, int idRigaConfigurazione, DateTime lastExecution, DateTime nextExecution)
        {
            StringBuilder sSQL = new StringBuilder();
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("LastExecution", DataType.Date, lastExecution));
            parameters.Add(new DataParameter("NextExecution", DataType.Date, nextExecution));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRigaConfigurazione));

            sSQL.Append("UPDATE PRDConfigurazioneConnettoreProduzioneRighe ");
            sSQL.Append("SET LastExecution = @LastExecution, ");
            sSQL.Append("NextExecution = @NextExecution ");
            sSQL.Append("WHERE IdConfigurazione = 1 AND IdRiga = @IdRiga ");

            db.ExecuteCommand(sSQL.ToString(), parameters);
        }

        /// <summary>
        /// Adds the interval named by the frequency to the last run: Minuti90 on 10:00 gives 11:30,
        /// and Ore24 gives the same time the next day. A frequency not listed returns lastExecution
        /// unchanged.
        /// </summary>
        protected virtual DateTime GetNextExecution(DateTime lastExecution, FrequenzaConnettoreProduzione frequency)
        {
            DateTime checkingDateTime = lastExecution;
            switch (frequency)
            {
                case FrequenzaConnettoreProduzione.Minuti1:
                    checkingDateTime = lastExecution.AddMinutes(1);
                    break;
                case FrequenzaConnettoreProduzione.Minuti2:
                    checkingDateTime = lastExecution.AddMinutes(2);
                    break;
                case FrequenzaConnettoreProduzione.Minuti3:
                    checkingDateTime = lastExecution.AddMinutes(3);
                    break;
                case FrequenzaConnettoreProduzione.Minuti4:
                    checkingDateTime = lastExecution.AddMinutes(4);
                    break;
                case FrequenzaConnettoreProduzione.Minuti5:
                    checkingDateTime = lastExecution.AddMinutes(5);
                    break;
                case FrequenzaConnettoreProduzione.Minuti10:
                    checkingDateTime = lastExecution.AddMinutes(10);
                    break;
                case FrequenzaConnettoreProduzione.Minuti15:
                    checkingDateTime = lastExecution.AddMinutes(15);
                    break;
                case FrequenzaConnettoreProduzione.Minuti20:
                    checkingDateTime = lastExecution.AddMinutes(20);
                    break;
                case FrequenzaConnettoreProduzione.Minuti30:
                    checkingDateTime = lastExecution.AddMinutes(30);
                    break;
                case FrequenzaConnettoreProduzione.Minuti45:
                    checkingDateTime = lastExecution.AddMinutes(45);
                    break;
                case FrequenzaConnettoreProduzione.Minuti60:
                    checkingDateTime = lastExecution.AddMinutes(60);
                    break;
                case FrequenzaConnettoreProduzione.Minuti90:
                    checkingDateTime = lastExecution.AddMinutes(90);
                    break;
                case FrequenzaConnettoreProduzione.Ore2:
                    checkingDateTime = lastExecution.AddHours(2);
                    break;
                case FrequenzaConnettoreProduzione.Ore3:
                    checkingDateTime = lastExecution.AddHours(3);
                    break;
                case FrequenzaConnettoreProduzione.Ore4:
                    checkingDateTime = lastExecution.AddHours(4);
                    break;
                case FrequenzaConnettoreProduzione.Ore6:
                    checkingDateTime = lastExecution.AddHours(6);
                    break;
                case FrequenzaConnettoreProduzione.Ore8:
                    checkingDateTime = lastExecution.AddHours(8);
                    break;
                case FrequenzaConnettoreProduzione.Ore12:
                    checkingDateTime = lastExecution.AddHours(12);
                    break;
                case FrequenzaConnettoreProduzione.Ore24:
                    checkingDateTime = lastExecution.AddHours(24);
                    break;
                default:
                    break;
            }

            return checkingDateTime;
        }

        #endregion
        #endregion
    }
}
