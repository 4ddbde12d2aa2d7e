/*
 * Handles the online services web calls through a single entry point. ExecuteAction reads the
 * Action parameter, passes the DataParameters to one private handler, and returns that handler's
 * WSResult; an exception thrown inside the dispatch comes back as a WSResult built from it. The
 * handlers cover article availability by deposit, creating online users and mailing their
 * passwords, password reset mails, order and offer PDF printing (mailed or attached to the
 * document), saving online services settings, notes, mail templates and timeline events. Most
 * handlers read named values, work through DataDB or an engine, and serialize a ResultEntity to
 * JSON. GenerateNewPassword returns the statement text that SetUserPassword later uses to pick its
 * update.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.Security;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Classe di servizio di Estro. 
    /// La classe espone i metodi che possono essere invocati tramite il servzio web.
    /// </summary>
    /// <remarks>Non è possibile istanziare attraverso new la classe dal codice</remarks>
    public partial class ServiziOnline : Pellarex.EstroAF.Engines.CommonBusinessBase, Pellarex.EstroAF.IWSCustomEngine
    {
        /// <summary>
        /// The statements that set the online services password of an agent and of a B2B contact.
        /// GenerateNewPassword runs one and returns its text as SqlUpdate; SetUserPassword runs the
        /// one whose table the SqlUpdate it receives names.
        /// </summary>
        private const string SqlUpdatePasswordAgente = @"
                        UPDATE ag
                        SET ag.[PasswordSOL] = @Pwd 
                        FROM [STDAnagraficaAgenti] ag 
                            INNER JOIN [STDAnagrafiche] an ON ag.[IdAnagrafica] = an.[IdAnagrafica]
                        WHERE ag.[EnabledSOL] = 1 AND an.[E_mail] = @User";

        /// <summary>
        /// Unlike the agent statement, this one matches the B2B contact directly on its own Mail
        /// column, with no join; as with agents, only rows with EnabledSOL = 1 are updated, and an
        /// unmatched mail updates nothing and raises no message.
        /// </summary>
        private const string SqlUpdatePasswordB2B = @"
                        UPDATE ar
                        SET ar.[PasswordSOL] = @Pwd 
                        FROM [STDAnagRiferimenti] ar 
                        WHERE ar.[EnabledSOL] = 1 AND ar.[Mail] = @User";

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="ServiziOnline" />.
        /// </summary>
        protected ServiziOnline()
            : base("ServiziOnline")
        {
        }

        #region Interface

        /// <summary>
        /// Implementa il metodo richiesto dall'implementazione dell'interfaccia <see cref="IWSCustomEngine"/>. Il metodo instrada l'esecuzione del metodo attraverso il valore del parametro Action.
        /// </summary>
        /// <param name="parameters">Parametri passati al metodo</param>
        /// <returns>Il JSON che contiene tutte le informazioni ritornate dal metodo</returns>
        public WSResult ExecuteAction(DataParameters parameters)
        {
            // An Action that matches no case leaves this empty result untouched, and that is what
            // the caller gets back.
            WSResult result = new WSResult("");
            // Action is read and cast before the try, so a failure here is not turned into a
            // WSResult and propagates out of ExecuteAction.
            RDPAction action = (RDPAction)parameters.FindByName("Action").Value;

            // Every handler runs inside this try, so an exception from a database call, an engine
            // or a cast of a missing parameter reaches the catch below.
            try
            {
                switch (action)
                {
                    case RDPAction.CalcolaDisponbile:
                        result = CalcolaDisponbile(parameters);
                        break;
                    case RDPAction.Save:
                        result = Save(parameters);
                        break;
                    case RDPAction.SetUserPassword:
                        result = SetUserPassword(parameters);
                        break;
                    case RDPAction.SendRefreshPasswordLink:
                        result = SendRefreshPasswordLink(parameters);
                        break;
                    case RDPAction.GenerateNewPassword:
                        result = GenerateNewPassword(parameters);
                        break;
                    case RDPAction.InvioMailOrdine:
                        result = InvioMailOrdine(parameters);
                        break;
                    case RDPAction.SaveSOLParametri:
                        result = SaveSOLParametri(parameters);
                        break;
                    case RDPAction.SaveSOLFiltriAvanzati:
                        result = SaveSOLFiltriAvanzati(parameters);
                        break;
                    case RDPAction.SaveSOLProfili:
                        result = SaveSOLProfili(parameters);
                        break;
                    case RDPAction.UpdateNota:
                        result = UpdateNote(parameters);
                        break;
                    case RDPAction.UpdateAnniBI:
                        result = UpdateAnniBI(parameters);
                        break;
                    case RDPAction.AllegaPdfDocumento:
                        result = AllegaPdfDocumento(parameters);
                        break;
                    case RDPAction.LeggiPdfDocumento:
                        result = LeggiPdfDocumento(parameters);
                        break;
                    case RDPAction.LeggiEMailTemplate:
                        result = ReadEMailTemplate(parameters);
                        break;
                    case RDPAction.InvioMail:
                        result = SendEMail(parameters);
                        break;
                    case RDPAction.GeneraTimeLineEvent:
                        result = GeneraTimeLineEvent(parameters);
                        break;
                    default:
                        break;
                }
                if (result != null)
                {
                    return result;
                }
                else
                {
                    return new WSResult(JsonHelper.Serialize(result));
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped in a WSResult instead of being rethrown, so web callers
                // always receive a result object.
                return new WSResult(ex);
            }
        }

        /// <summary>
        /// Returns the available quantity of Articolo under Data["Disponibile"]. For an agent it
        /// sums over the agent's own deposits; otherwise it uses the single Deposito parameter.
        /// With no usable deposit the key is absent from Data.
        /// </summary>
        private WSResult CalcolaDisponbile(DataParameters parameters)
        {
            ResultEntity res = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            bool isAgent = false;
            // IsAgente is optional and checked with Contains; when absent the call takes the
            // non-agent path.
            if (parameters.Contains("IsAgente")) 
            {
                isAgent = (bool)parameters.FindByName("IsAgente").Value;
            }

            if (isAgent)
            {
                // idAnagrafica is cast to int before it is formatted into the SQL text, so only a
                // number reaches the query.
                int idAnagrafica = (int)parameters.FindByName("IdAnagrafica").Value;
                StringBuilder sb = new StringBuilder();
                sb.Clear();
                sb.AppendFormat("SELECT CodDep FROM STDAnagraficaAgentiDepositi WHERE idAnagrafica = {0} ", idAnagrafica);

                db.ExecuteRead(dt, sb.ToString());

                // An agent with at least one linked deposit gets a total over all of them; an
                // agent with none falls back to the Deposito parameter below.
                if (dt.Rows.Count > 0)
                {
                    var deposits = new List<RigaArticoloDeposito>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Each deposit row becomes a request line for the same article, typed as
                        // FatturaImmediata and marked Unchanged, so GetDisponibileDettagli
                        // evaluates every deposit the same way.
                        RigaArticoloDeposito articleDeposit = new RigaArticoloDeposito();
                        articleDeposit.Articolo = (string)parameters.FindByName("Articolo").Value;
                        articleDeposit.Deposito = dr.GetField<string>("CodDep");
                        articleDeposit.TipoDocumento = TipologiaDocumento.FatturaImmediata;
                        articleDeposit.State = EntityState.Unchanged;
                        deposits.Add(articleDeposit);
                    }

                    var engine = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    // Availability is computed at the date part of the application date in
                    // UserContext, not at the current clock time.
                    var disponibili = engine.GetDisponibileDettagli(deposits, UserContext.Current.DataApplicazione.Date);

                    // Starting at 0 keeps the value defined when the details are null or empty;
                    // for example, deposits returning 3 and 5 give a total of 8.
                    decimal dispTotale = 0M;
                    if (disponibili != null && disponibili.Count > 0)
                    {
                        dispTotale = disponibili.Sum(a => a.QtaDisponibile);
                    }
                    res.Data.Add("Disponibile", dispTotale);
                }
                else
                {
                    // Same logic as the non-agent branch: Deposito is optional and may be missing
                    // from the parameters.
                    string deposito = String.Empty;
                    if (parameters.FindByName("Deposito") != null)
                    {
                        deposito = parameters.FindByName("Deposito").Value.ToString();
                    }
                    // A blank or whitespace deposit adds no Disponibile key, so the caller
                    // receives a ResultEntity without that value.
                    if (!String.IsNullOrWhiteSpace(deposito))
                    {
                        string articolo = (string)parameters.FindByName("Articolo").Value;

                        var engine = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                        res.Data.Add("Disponibile", engine.GetDisponibile(articolo, deposito));
                    }
                }

                return new WSResult(JsonHelper.Serialize(res));
            }
            else
            {
                // Non-agent callers always work on one deposit, taken from the Deposito parameter.
                string deposito = String.Empty;
                if (parameters.FindByName("Deposito") != null)
                {
                    deposito = parameters.FindByName("Deposito").Value.ToString();
                }
                if (!String.IsNullOrWhiteSpace(deposito))
                {
                    string articolo = (string)parameters.FindByName("Articolo").Value;

                    var engine = this.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                    res.Data.Add("Disponibile", engine.GetDisponibile(articolo, deposito));
                }

                return new WSResult(JsonHelper.Serialize(res));
            }
            }

        /// <summary>
        /// Inserts the online service users sent as JSON into the table named by TableName. Users
        /// flagged CambioPassword get a generated password and a welcome mail first. Mail messages
        /// and the generated passwords are returned in the ResultEntity.
        /// </summary>
        private WSResult Save(DataParameters parameters)
        {
            string pwd = string.Empty;
            var messageList = new MessageList();
            var res = new ResultEntity();
            var passwordList = new List<KeyValuePair<string, string>>();

            string tableName = parameters.FindByName("TableName").Value.ToString();
            List<RigaUtentiServiziOnline> utenti = JsonHelper.Deserialize<List<RigaUtentiServiziOnline>>(parameters.FindByName("Utenti").Value.ToString());
            // Every row is marked Added, so ExecuteUpdate writes them all as new rows whatever
            // their origin.
            utenti.ForEach(u => u.State = EntityState.Added);

            // Only users flagged CambioPassword get a password and a mail; the others are saved
            // with the Password they arrived with.
            var nuoveUtenzeAbilitate = utenti.Where(u => u.CambioPassword);
            foreach (RigaUtentiServiziOnline utente in nuoveUtenzeAbilitate)
            {
                pwd = GenerazioneSetPassword(passwordList, utente);
                // Mails go out one by one before any row is written; a mail failure is only
                // collected as a message and does not stop the save.
                ResultEntity results = CompilaInviaMail_NuovoAccesso(pwd, utente.Mail);
                if (results.HasMessages)
                {
                    messageList.AddRange(results.MessageList);
                }
            }
            // The table name is wrapped in brackets with each ] doubled, so "a]b" becomes "[a]]b]"
            // and stays one quoted name. This runs after the loop, so the rows carry the encrypted
            // passwords set by GenerazioneSetPassword.
            DataDBFactory.DBCreate().ExecuteUpdate(utenti, "SELECT * FROM [" + tableName.Replace("]", "]]") + "]");
            if (messageList.Count != 0)
            {
                res.MessageList.AddRange(messageList);
            }
            if (passwordList.Count != 0)
            {
                // Each pair is the user's Mail and the encrypted password, serialized as a JSON
                // string nested inside Data.
                res.Data.Add("Passwords", JsonHelper.Serialize(passwordList));
            }
            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Sends the welcome mail. It starts from the default template returned by ExecuteGetMail,
        /// then overrides the recipient, subject and body. The body contains the user and the plain
        /// password. The SendEMail result is returned so callers can merge its messages.
        /// </summary>
        private ResultEntity CompilaInviaMail_NuovoAccesso(string password, string user)
        {
            var EMailData = this.ExecuteGetMail();

            EMailData.To = user;
            EMailData.Subject = "Nuovo accesso Servizi Online";
            EMailData.Html = @"<BODY><P>Gentile " + user + @", </P>
                                    <P>La sua mail è stata abilitata per l'accesso ai Servizi Online PellaRex.</P>
                                    <P>Di seguito troverà la password che dovrà utilizzare durante il suo primo accesso al servizio. 
                                        Una volta effettuato l'accesso la preghiamo di cambiarla per una maggiore sicurezza.</P>
                                    <P>La sua passoword è: " + password + @"</P>
                                    <P>La ringraziamo per l'attenzione e le porgiamo cordiali saluti.</P>
                                    <P>&nbsp;</P></BODY>";

            return this.SendEMail(EMailData);
        }

        /// <summary>
        /// Generates a password for one user. The plain text is returned for the mail; the
        /// encrypted form is stored on the user and added to passwordList.
        /// </summary>
        private static string GenerazioneSetPassword(List<KeyValuePair<string, string>> passwordList, RigaUtentiServiziOnline utente)
        {
            string pwd = String.Empty;

            do
            {
                // GeneratePassword(8, 0) yields 8 characters with no minimum of non-alphanumeric
                // ones; the loop ends only when StrongPasswordHelper accepts the password for this
                // mail.
                pwd = Membership.GeneratePassword(8, 0);
            } while (StrongPasswordHelper.Validate(utente.Mail, pwd) != PasswordStatus.Valid);

            // From here the user row holds only the Base64Helper.Encrypt output, which is what
            // ExecuteUpdate writes and what passwordList reports.
            utente.Password = Base64Helper.Encrypt(pwd);

            passwordList.Add(new KeyValuePair<string, string>(utente.Mail, utente.Password));
            return pwd;
        }

        private string GetNomeUtente(string tableName, RigaUtentiServiziOnline utente)
        {
            switch (tableName)
            {
                case "STDAnagRiferimenti":
                case "STDAnagraficaAgenti":
                    return utente.Mail;
                case "Users":
                    return utente.UserName;
                default:
                    return "Utente";
            }
        }

        /// <summary>
        /// Updates an agent or B2B password. Pwd and User come from the caller, and the statement
        /// to run is chosen from the table named in the SqlUpdate parameter.
        /// </summary>
        private WSResult SetUserPassword(DataParameters parameters)
        {
            ResultEntity res = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parSql = new DataParameters();

            // Pwd is written as received, with no encryption here; the Pwd returned by
            // GenerateNewPassword is already encrypted, so passing it back stores that same value.
            parSql.Add(new DataParameter("Pwd", DataType.String, (string)parameters.FindByName("Pwd").Value));
            parSql.Add(new DataParameter("User", DataType.String, (string)parameters.FindByName("User").Value));

            // SqlUpdate is the statement GenerateNewPassword returned: the table it names picks the
            // statement that runs, and its own text is not run.
            string sqlUpdate = (string)parameters.FindByName("SqlUpdate").Value;
            // Agents are checked first and the match ignores case. An empty SqlUpdate, which
            // GenerateNewPassword returns for an unknown user type, falls to the message branch. A
            // null one makes IndexOf throw, and ExecuteAction returns that as a WSResult.
            if (sqlUpdate.IndexOf("STDAnagraficaAgenti", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                db.ExecuteCommand(SqlUpdatePasswordAgente, parSql);
            }
            else if (sqlUpdate.IndexOf("STDAnagRiferimenti", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                db.ExecuteCommand(SqlUpdatePasswordB2B, parSql);
            }
            else
            {
                // Neither table was named, so nothing is updated and the caller gets this message
                // with code -1.
                res.MessageList.Add(new MessageItem("Utente dei Servizi Online non riconosciuto: password non aggiornata.", -1));
            }

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Mails the reset link received in Link to the User address, using the default template
        /// with its subject and body replaced.
        /// </summary>
        private WSResult SendRefreshPasswordLink(DataParameters parameters)
        {
            var res = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parSql = new DataParameters();

            string user = (string)parameters.FindByName("User").Value;
            string link = (string)parameters.FindByName("Link").Value;

            EMailEntity EMailData = this.ExecuteGetMail();

            EMailData.To = user;
            EMailData.Subject = "Richiesta cambio password Servizi Online";
            EMailData.Html = @"<BODY><P>Gentile " + user + @", </P>
                                    <P>E' stata effettuata una richiesta di cambio della password per l'accesso ai Servizi Online!</P>
                                    <P>Se non ha effettuato questa richiesta, può ignorare questa email.</P>
                                    <P>In caso contrario, faccia click su questo collegamento per modificare la sua password: " + link + @"</P>
                                    <P>La ringraziamo per l'attenzione e le porgiamo cordiali saluti.</P>
                                    <P>&nbsp;</P></BODY>";

            // The send result is discarded, so the response is always an empty ResultEntity, even
            // if the mail fails.
            this.SendEMail(EMailData);
            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Generates a valid password for User, mails it in plain text, then stores its encrypted
        /// form in the agent or B2B table chosen by TipoUtente. Returns the encrypted value as Pwd
        /// and the statement run as SqlUpdate.
        /// </summary>
        private WSResult GenerateNewPassword(DataParameters parameters)
        {
            var res = new ResultEntity();
            DataDB db = DataDBFactory.DBCreate();
            DataParameters parSql = new DataParameters();

            string updateSql = string.Empty;
            string newPassword = string.Empty;
            string user = (string)parameters.FindByName("User").Value;
            // The switch below compares TipoUtente exactly and is case-sensitive: only "AGENTE"
            // and "B2B" lead to an update.
            string tipoUtente = (string)parameters.FindByName("TipoUtente").Value;

            do
            {
                newPassword = Membership.GeneratePassword(8, 0);
            } while (StrongPasswordHelper.Validate(user, newPassword) != PasswordStatus.Valid);

            // res is replaced by the mail result, so any mail messages reach the caller. The mail
            // is sent before the update and regardless of TipoUtente.
            res = this.CompilaInviaMail_NuovoAccesso(newPassword, user);

            // From this point newPassword holds the encrypted value, which is both stored and
            // returned.
            newPassword = Base64Helper.Encrypt(newPassword);
            
            // Any other TipoUtente runs no statement and leaves updateSql empty, which
            // SetUserPassword later reports as an unrecognized user.
            switch (tipoUtente)
            {
                case "AGENTE":
                    parSql.Add(new DataParameter("Pwd", DataType.String, newPassword));
                    parSql.Add(new DataParameter("User", DataType.String, user));
                    updateSql = SqlUpdatePasswordAgente;
                    db.ExecuteCommand(updateSql, parSql);

                    break;

                case "B2B":
                    parSql.Add(new DataParameter("Pwd", DataType.String, newPassword));
                    parSql.Add(new DataParameter("User", DataType.String, user));
                    updateSql = SqlUpdatePasswordB2B;
                    db.ExecuteCommand(updateSql, parSql);

                    break;
            }
            
            // Pwd is the encrypted password and SqlUpdate the statement text (empty when nothing
            // ran); SetUserPassword expects this pair back.
            res.Data.Add("Pwd", newPassword);
            res.Data.Add("SqlUpdate", updateSql);

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Thin wrapper that serializes the outcome of CompilaInviaMail_FincatoOrdine.
        /// </summary>
        private WSResult InvioMailOrdine(DataParameters parameters)
        {
            ResultEntity res = new ResultEntity();

            res = CompilaInviaMail_FincatoOrdine(parameters);

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Serializes the outcome of CompilaAllegaPdfDocumento, which is null when no Fincato was
        /// given.
        /// </summary>
        private WSResult AllegaPdfDocumento(DataParameters parameters)
        {
            Pellarex.EstroAF.ResultEntity res = new Pellarex.EstroAF.ResultEntity();

            res = CompilaAllegaPdfDocumento(parameters);

            return new WSResult(JsonHelper.Serialize(res));
        }

        private WSResult LeggiPdfDocumento(DataParameters parameters)
        {
            Pellarex.EstroAF.ResultEntity res = new Pellarex.EstroAF.ResultEntity();

            res = EseguiLeggiPdfDocumento(parameters);

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Returns the stored PDF of a document as FileContent and FileName, or a message with code
        /// -1 when no matching attachment exists.
        /// </summary>
        private ResultEntity EseguiLeggiPdfDocumento(DataParameters parameters)
        {
            var resultEntity = new ResultEntity();
            int idDoc = (int)parameters.FindByName("IdDoc").Value;
            TipologiaDocumento tipoDocumento = (TipologiaDocumento)parameters.FindByName("TipoDocumento").Value;
            DMSEngine engineDMS = new DMSEngine();
            // Attachments are keyed by the item name of the document type and IdDoc as text, the
            // same key SalvaAllegatoInDocumento writes under.
            List<DMSDocInfo> docInfos = engineDMS.ReadAttachmentList(Pellarex.Common.ItemName.GetItemName(tipoDocumento), idDoc.ToString());
                        
            if (docInfos == null || docInfos.Count == 0)
            {
                resultEntity.MessageList.Add(new MessageItem("Non esiste il fincato da visualizzare.", -1));
                return resultEntity;
            }
            else
            {
                // Same choice as GeneraPdfDocumento: OffertaDiVendita uses the offers print, every
                // other type uses the orders print, and that print's header is the file name
                // looked up.
                var itemName = tipoDocumento ==  TipologiaDocumento.OffertaDiVendita ? "RptStampaOfferteDiVendita" : "RptStampaOrdiniCliente";
                var nomeFile = ExecuteGetHeader(itemName);
                // The name must equal the header exactly; with several matches the first is
                // returned.
                var doc = docInfos.Where(a => a.Name == nomeFile).FirstOrDefault();
                if (doc != null)
                {
                    resultEntity.Data.Add("FileContent", engineDMS.GetAttachment(doc));
                    resultEntity.Data.Add("FileName", doc.Name);
                }
                else
                    resultEntity.MessageList.Add(new MessageItem("Non esiste il fincato da visualizzare.", -1));
                    return resultEntity;
            }
        }

        /// <summary>
        /// Prints the document as a PDF with the layout named in Fincato and stores it as an
        /// attachment of the document. Returns null when Fincato is empty.
        /// </summary>
        private ResultEntity CompilaAllegaPdfDocumento(DataParameters parameters)
        {
            Pellarex.EstroAF.ResultEntity res = null;
            int idDoc = (int)parameters.FindByName("IdDoc").Value;
            string fincato = parameters.FindByName("Fincato").Value.ToString();
            int idAnagrafica = (int)parameters.FindByName("IdAnagrafica").Value;
            // TipologiaAnagrafica and TipoDocumento are optional, defaulting to Cliente and
            // ConfermaOrdineCliente.
            TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Cliente;
            if (parameters.FindByName("TipologiaAnagrafica") != null)
            {
                tipoAnagrafica = (TipoAnagrafica)parameters.FindByName("TipologiaAnagrafica").Value;
            }
            if (!String.IsNullOrEmpty(fincato))
            {
                TipologiaDocumento tipoDocumento = TipologiaDocumento.ConfermaOrdineCliente;
                if (parameters.FindByName("TipoDocumento") != null)
                {
                    tipoDocumento = (TipologiaDocumento)parameters.FindByName("TipoDocumento").Value;
                }
                Pellarex.Common.InvioMailBaseReportEngine enSal = null;
                string fileName = String.Empty;
                var binaryResultEntity = GeneraPdfDocumento(tipoDocumento, fincato, idAnagrafica, tipoAnagrafica, idDoc, out enSal, out fileName);
                // Warnings stop the save as well as errors; the generation result is returned with
                // its messages and nothing is stored.
                if (binaryResultEntity.MessageList.HasErrors || binaryResultEntity.MessageList.HasWarnings)
                {
                    return binaryResultEntity;
                }
                return SalvaAllegatoInDocumento(idDoc, tipoDocumento, fileName, binaryResultEntity.Bytes);
            }
            return res;
        }

        /// <summary>
        /// Stores a PDF on a document. The first attachment is saved as new. An existing attachment
        /// with the same name has its content replaced. Any other name is added next to the others.
        /// </summary>
        private ResultEntity SalvaAllegatoInDocumento(int idDoc, TipologiaDocumento tipoDocumento, string fileName, byte[] binaryPdf)
        {
            DMSEngine engineDMS = new DMSEngine();
            List<DMSDocInfo> docInfos = engineDMS.ReadAttachmentList(Pellarex.Common.ItemName.GetItemName(tipoDocumento), idDoc.ToString());
            if (docInfos == null || docInfos.Count == 0)
            {
                // The document has no attachments yet, so this save passes true for the flag that
                // the later save at 491 passes as false.
                return engineDMS.SaveCardAttachment(Pellarex.Common.ItemName.GetItemName(tipoDocumento), idDoc.ToString(), fileName + ".pdf", binaryPdf, true, FeAttachmentType.NotSet, false);
            }
            else
            {
                var doc = docInfos.Where(a => a.Name == fileName).FirstOrDefault();
                if (doc != null)
                {
                    // Overwriting returns a fresh empty ResultEntity, not a result from the DMS
                    // engine.
                    engineDMS.UpdateAttachment(doc.IDDoc, binaryPdf);
                }
                else
                {
                    return engineDMS.SaveCardAttachment(Pellarex.Common.ItemName.GetItemName(tipoDocumento), idDoc.ToString(), fileName + ".pdf", binaryPdf, false, FeAttachmentType.NotSet, false);
                }
            }

            return new ResultEntity();
        }

        /// <summary>
        /// Sends an order or offer mail to Mail, optionally involving the agent. Without Fincato it
        /// sends a template mail with document tags filled in. With Fincato it first prints the
        /// PDF, attaches it, and can also store it on the document.
        /// </summary>
        private Pellarex.EstroAF.ResultEntity CompilaInviaMail_FincatoOrdine(DataParameters parameters)
        {
            Pellarex.EstroAF.ResultEntity res;
            int idDoc = (int)parameters.FindByName("IdDoc").Value;
            int idTemplate = (int)parameters.FindByName("IdTemplate").Value;
            string fincato = parameters.FindByName("Fincato").Value.ToString();
            string mail = parameters.FindByName("Mail").Value.ToString();
            int idAnagrafica = (int)parameters.FindByName("IdAnagrafica").Value;
            // MailAgente, InvioMailAgente, TipologiaAnagrafica and TipoDocumento are optional; the
            // others are read with FindByName(...).Value directly.
            string mailAgente = string.Empty;
            if (parameters.FindByName("MailAgente") != null)
            {
                mailAgente = parameters.FindByName("MailAgente").Value.ToString();
            }
            bool invioMailAgente = false;
            if (parameters.FindByName("InvioMailAgente") != null)
            {
                invioMailAgente = (bool)parameters.FindByName("InvioMailAgente").Value;
            }
            TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Cliente;
            if (parameters.FindByName("TipologiaAnagrafica") != null)
            {
                tipoAnagrafica = (TipoAnagrafica)parameters.FindByName("TipologiaAnagrafica").Value;
            }
            if (String.IsNullOrEmpty(fincato))
            {
                // IdTemplate 0 selects the default template; any other value loads that template.
                var EMailData = idTemplate == 0 ? this.ExecuteGetMail() : this.ExecuteGetMail(idTemplate);
                EMailData.To = mail;
                if (invioMailAgente) 
                {
                    // With InvioMailAgente set, a blank Mail makes the agent the recipient;
                    // otherwise the agent goes in Cc, replacing any Cc the template set.
                    if (string.IsNullOrWhiteSpace(EMailData.To))
                        EMailData.To = mailAgente;
                    else
                        EMailData.Cc = mailAgente;
                }

                // Fills the subject and body placeholders from the document header before sending.
                SostituisciTagMail(idAnagrafica, idDoc, tipoAnagrafica, EMailData);
                res = this.SendEMail(EMailData);
            }
            else
            {
                TipologiaDocumento tipoDocumento = TipologiaDocumento.ConfermaOrdineCliente;
                if (parameters.FindByName("TipoDocumento") != null)
                {
                    tipoDocumento = (TipologiaDocumento)parameters.FindByName("TipoDocumento").Value;
                }
                Pellarex.Common.InvioMailBaseReportEngine enSal = null;
                string fileName = String.Empty;
                var binaryResultEntity = GeneraPdfDocumento(tipoDocumento, fincato, idAnagrafica, tipoAnagrafica, idDoc, out enSal, out fileName);
                // The template is read through the print engine returned by GeneraPdfDocumento,
                // not through this class.
                EMailEntity EMailData = idTemplate != 0 ? enSal.ExecuteGetMail(idTemplate) : enSal.ExecuteGetMail();

                EMailData.To = mail;
                if (invioMailAgente) {
                    if (string.IsNullOrWhiteSpace(EMailData.To))
                        EMailData.To = mailAgente;
                    else
                        EMailData.Cc = mailAgente;
                }
                // When printing reported errors or warnings, no mail is sent and the print result
                // is returned instead.
                if (binaryResultEntity.MessageList.HasErrors || binaryResultEntity.MessageList.HasWarnings)
                {
                    return binaryResultEntity;
                }
                // The attachment name is the print header plus ".pdf".
                EMailData.AddAttachment(fileName + ".pdf", binaryResultEntity.Bytes);

                res = this.SendEMail(EMailData);
                bool generaAllegatoPdfSalvataggio = false;
                if (parameters.FindByName("GeneraAllegatoPdfSalvataggio") != null)
                {
                    generaAllegatoPdfSalvataggio = (bool)parameters.FindByName("GeneraAllegatoPdfSalvataggio").Value;
                }
                // Storing the PDF is optional. Its messages are added to the send result, which
                // remains the returned value.
                if (generaAllegatoPdfSalvataggio)
                {
                    var resAttach = SalvaAllegatoInDocumento(idDoc, tipoDocumento, fileName, binaryResultEntity.Bytes);
                    if (resAttach != null && resAttach.HasMessages)
                    {
                        res.MessageList.AddRange(resAttach.MessageList);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Prints the document with the chosen layout (fincato) to PDF through the offer or order print, the one
        /// EseguiLeggiPdfDocumento reads back, and names the file with that print's header.
        /// </summary>
        private BinaryResultEntity GeneraPdfDocumento(TipologiaDocumento tipoDocumento, string fincato, int idAnagrafica, TipoAnagrafica tipoAnagrafica, int idDoc, out Pellarex.Common.InvioMailBaseReportEngine engineReport, out string fileName)
        {
            var itemName = tipoDocumento == TipologiaDocumento.OffertaDiVendita ? "RptStampaOfferteDiVendita" : "RptStampaOrdiniCliente";
            // The header is read before the print runs, so the file name is known even when
            // printing fails.
            fileName = ExecuteGetHeader(itemName);
            engineReport = CreateEngine<Pellarex.Vendite.FincatoDocumentoVenditaEngine>(itemName);
            // The print entity starts from the engine's defaults and is then narrowed to one
            // document and one party.
            var entityReport = (Pellarex.Vendite.FincatoDocumentiVenditaEntity)engineReport.ExecuteRead(new GenericParamEntity());
            // The layout is chosen by matching its Description to fincato; with no match
            // FirstOrDefault sets the selection to null.
            entityReport.ReportSources.SelectedItem.Files.SelectedItem = entityReport.ReportSources.SelectedItem.Files.FirstOrDefault(a => a.Description == fincato);
            entityReport.IdDocumento = idDoc;
            entityReport.DaDataDocumento = DBHelper.NullDateValue;
            entityReport.ADataDocumento = DBHelper.NullDateValue;
            entityReport.IdAnagrafica = idAnagrafica;
            entityReport.TipologiaAnagrafica = tipoAnagrafica;
            // The print is rendered as PDF; its Bytes and messages are what the callers check.
            return engineReport.Execute(entityReport, ReportOuputType.PdfFormat);
        }

        /// <summary>
        /// Returns the description of a menu item for the current user, or an empty string when
        /// AppConfig has no such item, capped at 255 characters.
        /// </summary>
        private string ExecuteGetHeader(string itemName)
        {
            string txt = "";

            MenuItemConfig itemConfig = AppConfig.GetMenuItem(itemName, UserContext.Current.User);
            if (itemConfig != null)
            {
                txt = itemConfig.Description;
            }

            // Descriptions of 255 characters or more are cut to 251 and " ..." is appended, so a
            // 300-character description becomes exactly 255 characters.
            if (txt.Length >= 255)
            {
                txt = txt.Substring(0, 251);
                txt += " ...";
            }

            return txt;
        }

        /// <summary>
        /// Replaces {RagioneSociale}, {NumeroDocumento} and {DataDocumento} in the mail subject and
        /// body with values read from the document header and its party.
        /// </summary>
        private void SostituisciTagMail(int idAnagrafica, int idDoc, TipoAnagrafica tipoAnagrafica, EMailEntity mailEntity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters par = new DataParameters();
            string anagrafica = "STDAnagrafiche";
            // Leads are joined to CRMDAnagrafiche and all other party types to STDAnagrafiche;
            // this fixed name is the only text concatenated into the query, while the ids are
            // bound as parameters.
            if (tipoAnagrafica == TipoAnagrafica.Lead)
            {
                anagrafica = "CRMDAnagrafiche";
            }

            par.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            par.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            string sql = "SELECT RagioneSociale, NumeroDocumento, DataDocumento " +
                            "FROM ATTDocTeste T " +
                            "LEFT JOIN " + anagrafica + " A ON T.IdAnagrafica = A.IdAnagrafica " +
                            "WHERE T.IdAnagrafica = @IdAnagrafica " +
                            "AND IdDoc = @IdDoc";

            db.ExecuteRead(dt, sql, par);
            // The connection is closed once the rows are in the DataTable, before any replacement
            // work.
            db.Close();

            // When no header matches both ids, the mail is left as the template produced it,
            // placeholders included.
            if (dt.Rows.Count > 0)
            {
                var ragSoc = dt.Rows[0]["RagioneSociale"].ToString();
                var numDoc = dt.Rows[0]["NumeroDocumento"].ToString();
                var dataDoc = (DateTime)dt.Rows[0]["DataDocumento"];
                mailEntity.Subject = mailEntity.Subject.Replace("{RagioneSociale}", ragSoc);
                mailEntity.Subject = mailEntity.Subject.Replace("{NumeroDocumento}", numDoc);
                // The date uses a two-digit day and month with a four-digit year, separated by
                // slashes.
                mailEntity.Subject = mailEntity.Subject.Replace("{DataDocumento}", dataDoc.ToString("dd/MM/yyyy"));  

                mailEntity.Html = mailEntity.Html.Replace("{RagioneSociale}", ragSoc);
                mailEntity.Html = mailEntity.Html.Replace("{NumeroDocumento}", numDoc);
                mailEntity.Html = mailEntity.Html.Replace("{DataDocumento}", dataDoc.ToString("dd/MM/yyyy"));   
            }
        }

        /// <summary>
        /// Writes the online services parameters entity sent as JSON to SOLParametri and returns
        /// the entity itself, not a ResultEntity.
        /// </summary>
        private WSResult SaveSOLParametri(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            var res = JsonHelper.Deserialize<ParametriGestionaliServiziOnline>(parameters.FindByName("Entity").Value.ToString());

            // The caller's State decides which write ExecuteUpdate performs on the entity.
            res.State = (EntityState)parameters.FindByName("State").Value;
            db.ExecuteUpdate(res, "SELECT * FROM SOLParametri");

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Same pattern as SaveSOLParametri, applied to SOLFiltriAvanzatiCatalogo.
        /// </summary>
        private WSResult SaveSOLFiltriAvanzati(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            var res = JsonHelper.Deserialize<FiltriAvanzatiCatalogoServiziOnline>(parameters.FindByName("Entity").Value.ToString());

            res.State = (EntityState)parameters.FindByName("State").Value;
            db.ExecuteUpdate(res, "SELECT * FROM SOLFiltriAvanzatiCatalogo");

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Same pattern as SaveSOLParametri, applied to SOLProfili.
        /// </summary>
        private WSResult SaveSOLProfili(DataParameters parameters)
        {
            DataDB db = DataDBFactory.DBCreate();
            var res = JsonHelper.Deserialize<ProfiliServiziOnline>(parameters.FindByName("Entity").Value.ToString());

            res.State = (EntityState)parameters.FindByName("State").Value;
            db.ExecuteUpdate(res, "SELECT * FROM SOLProfili");

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Sets NrAnniBI in the company extension parameters from the incoming NrAnniBI value.
        /// </summary>
        private WSResult UpdateAnniBI(DataParameters parameters)
        {
            Pellarex.EstroAF.ResultEntity res = new Pellarex.EstroAF.ResultEntity();
            DataDB db = DataDBFactory.DBCreate();

            string sql = @"
                        UPDATE STDParametriAziendaExt
                        SET NrAnniBI = @NrAnniBI ";

            // The incoming parameters are passed to the command as they are, so they must include
            // NrAnniBI. The statement has no WHERE, so it updates every row of
            // STDParametriAziendaExt.
            db.ExecuteCommand(sql, parameters);

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// Builds a note from six required parameters and hands it to SysNoteEngine; the engine's
        /// result is returned as is.
        /// </summary>
        private WSResult UpdateNote(DataParameters parameters)
        {
            SysNoteEntity app = new SysNoteEntity();

            app.ItemName = parameters.FindByName("ItemName").Value.ToString();
            app.PkValue = parameters.FindByName("PkValue").Value.ToString();
            app.IdRiga = (int)parameters.FindByName("IdRiga").Value;
            app.UserName = parameters.FindByName("UserName").Value.ToString();
            app.HtmlContent = parameters.FindByName("HtmlContent").Value.ToString();
            app.State = (EntityState)parameters.FindByName("State").Value;

            SysNoteEngine engine = new SysNoteEngine();
            var result = engine.UpdateNote(app);

            return new WSResult(JsonHelper.Serialize(result));
        }

        /// <summary>
        /// Reads a mail template for an item through ServiziOnlineEMailProvider, using an entity
        /// sent in DataContract form.
        /// </summary>
        private WSResult ReadEMailTemplate(DataParameters parameters) 
        {
            string itemName = parameters.FindByName("ItemName").Value.ToString();
            int idTemplate = (int)parameters.FindByName("IdTemplate").Value;
            AbstractBindableEntity entity = (AbstractBindableEntity)SerializeHelper.DataContractDeserialize(parameters.FindByName("Entity").Value.ToString());
            ServiziOnlineEMailProvider provider = new ServiziOnlineEMailProvider();
            var resultEMail = provider.ReadEMailTemplate(itemName, entity, idTemplate);
            var res = new ResultEntity();
            // The template is serialized once here and again with res, so the caller receives it
            // as a JSON string nested in JSON.
            res.Data["EMailTemplate"] = JsonHelper.Serialize(resultEMail);

            return new WSResult(JsonHelper.Serialize(res));
        }

        /// <summary>
        /// This overload takes DataParameters; the calls passing an EMailEntity elsewhere in this
        /// class resolve to a different SendEMail. It sends a mail described by a JSON DTO and
        /// returns the provider's result.
        /// </summary>
        private WSResult SendEMail(DataParameters parameters)
        {
            string email = (string)parameters.FindByName("EMail").Value;
            ServiziOnlineEMailDTO mailDto = JsonHelper.Deserialize<ServiziOnlineEMailDTO>(email);
            ServiziOnlineEMailProvider provider = new ServiziOnlineEMailProvider();
            var result = provider.SendEMail(mailDto);
            
            return new WSResult(JsonHelper.Serialize(result));
        }

        /// <summary>
        /// Builds an HTML summary of a sent mail and, when IdOpportunita is positive, appends it to
        /// the timeline of that opportunity. The response is always an empty ResultEntity.
        /// </summary>
        private WSResult GeneraTimeLineEvent(DataParameters parameters)
        {
            var res = new ResultEntity();
            
            StringBuilder sb = new StringBuilder();
            sb.Append("<b>Invio Mail</b><br/>");
            // SentDate is shown as the culture's short date followed by a 24-hour hour and minute.
            sb.AppendFormat("<b>Data e Ora Invio:</b> {0} {1}  <br/>", Convert.ToDateTime(parameters["SentDate"].Value).ToShortDateString(), Convert.ToDateTime(parameters["SentDate"].Value).ToString("HH:mm"));
            sb.AppendFormat("<b>A:</b> {0}<br/>", parameters["To"].Value.ToString());
            sb.AppendFormat("<b>Cc:</b> {0}<br/>", parameters["Cc"].Value.ToString());
            sb.AppendFormat("<b>Ccn:</b> {0}<br/>", parameters["Bcc"].Value.ToString());
            sb.AppendFormat("<b>Oggetto:</b> {0}<br/>", parameters["Subject"].Value.ToString());

            // Convert.ToInt32 turns a null value into 0, so a missing id records no event.
            int idOpportunity = Convert.ToInt32(parameters["IdOpportunita"].Value);
            string externalUserName = parameters["ExternalUserName"].Value.ToString();
            if (idOpportunity > 0) 
            {
                DataDB db = DataDBFactory.DBCreate(); 
                this.AppendTimelineEvent("Opportunita", idOpportunity, externalUserName, sb.ToString(), db);
            }            
            
            return new WSResult(JsonHelper.Serialize(res));
        }
        #endregion
    }
}
