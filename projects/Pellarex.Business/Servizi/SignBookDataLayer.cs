/*
 * Connects the company's document store to the SignBook signing portal. Each public method reads
 * the company's integration parameters, builds a fresh SBProxy from the stored portal code, user
 * name and password, calls one portal operation and returns its SignBookServiceResult. Creating a
 * signing case, cancelling one and refreshing its status also write the outcome to the DMSDocInfo
 * and DMSPraticheSignBook tables through the private helpers. The only state kept between calls is
 * the debug flag fixed in the constructor, which every proxy receives. When a call throws, the
 * catch block attaches the current result text under the key RispostaPortaleSB and rethrows the
 * same exception.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using System;
using System.Linq;

namespace Pellarex.Servizi
{
    public class SignBookDataLayer : DataLayerBase
    {
        /// <summary>
        /// Set once in the constructor and passed to every SBProxy built here; it stays false
        /// unless the configured user name matches the fixed test account.
        /// </summary>
        private bool mIsDebugMode;

        /// <summary>
        /// Protected, so only derived classes can construct it. The parameters are read here only
        /// to set the debug flag. Later methods re-read them on every call, so credential changes
        /// take effect without rebuilding this object, but the debug flag does not.
        /// </summary>
        protected SignBookDataLayer(string itemName) : base(itemName)
        {
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);
            // Both sides are upper-cased, so the test user name matches in any letter case. A null
            // or empty user name short-circuits before ToUpper is called and leaves debug mode
            // off.
            if (!String.IsNullOrEmpty(integrazioni.UserNameSignBook) && integrazioni.UserNameSignBook.ToUpper() == "sb000@testaccount".ToUpper())
            {
                mIsDebugMode = true;
            }
        }

        public SignBookServiceResult CheckConnessionePortale()
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);
            // This uses IsNullOrWhiteSpace, which is stricter than the constructor's check. A user
            // name made only of spaces, for example, returns an error result with message code -1
            // without contacting the portal.
            if (String.IsNullOrWhiteSpace(integrazioni.UserNameSignBook) || String.IsNullOrWhiteSpace(integrazioni.PasswordSignBook))
            {
                rtnVal.HasErrors = true;
                rtnVal.MsgList.Add(new MessageItem("Verificare le credenziali nei Parametri Integrazioni", -1));
                return rtnVal;
            }

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);

            try
            {
                rtnVal = proxy.CheckConnection();
                // A portal failure comes back as HasErrors rather than as an exception. The
                // credentials hint is appended after whatever messages the proxy already put in
                // MsgList.
                if (rtnVal.HasErrors)
                {
                    rtnVal.MsgList.Add(new MessageItem("Verificare le credenziali nei Parametri Integrazioni", -1));
                }
                return rtnVal;
            }
            catch (Exception ex)
            {
                // If the proxy call itself threw, rtnVal is still the new result created at the
                // top of the method, so the attached text is whatever Result holds on a fresh
                // SignBookServiceResult. The same applies to every catch block below.
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        /// <summary>
        /// Sends the case to the portal and, only on success, links each DMS file to it, looks up
        /// the signing URLs and records the case. The returned object is the last URL lookup
        /// result, not the creation result.
        /// </summary>
        public SignBookServiceResult CreaPratica(SignBookCreaPraticaParams pars)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);
            try
            {
                rtnVal = proxy.CreaPratica(pars);
                // When HasErrors is set, nothing is written to the database and the portal's
                // creation result is returned as it is.
                if (!rtnVal.HasErrors)
                {
                    //aggiorno la tabella DMSDocInfo
                    foreach (SignBookDMSFile dmsFile in pars.DMSFilesList)
                    {
                        // First throws InvalidOperationException when the portal's IdFileList has
                        // no entry for this IdFile. The catch below then annotates and rethrows,
                        // and rows updated in earlier iterations stay updated.
                        this.AggiornaDMSFileSignBook(dmsFile.IdFile, rtnVal.StatoPratica, rtnVal.IdPratica, rtnVal.CodicePratica, rtnVal.IdFileList.First(a => a.IdFileDMS == dmsFile.IdFile).IdFileSignBook);
                    }

                    // Saved before rtnVal is replaced by the URL lookups, so the case id from
                    // creation is the one used by the later steps and the insert.
                    string idPratica = rtnVal.IdPratica;
                    // The first signer's URL is requested with primoFirmatario set to true. Each
                    // lookup builds its own proxy through GetUrlPratica.
                    rtnVal = this.GetUrlPratica(pars.Firmatario1Params.CodiceFiscale, idPratica, true);
                    string url = rtnVal.UrlPratica;
                    // Firmatario2Params must not be null even for a single-signer case, since its
                    // CodiceFiscale is read here and its name fields below.
                    if (!String.IsNullOrEmpty(pars.Firmatario2Params.CodiceFiscale))
                    {
                        rtnVal = this.GetUrlPratica(pars.Firmatario2Params.CodiceFiscale, idPratica, false);
                        // The second lookup's result becomes the return value, so the first
                        // signer's URL is copied back into UrlPratica. UrlPratica2, stored below,
                        // is then taken from that second result.
                        rtnVal.UrlPratica = url;
                    }

                    //registro i dati della pratica principale
                    string nomePrimoFirmatario = pars.Firmatario1Params.Cognome + " " + pars.Firmatario1Params.Nome + " - " + pars.Firmatario1Params.CodiceFiscale;
                    // Built even without a second signer. With Cognome, Nome and CodiceFiscale all
                    // empty, the stored text is two spaces, a dash and a space.
                    string nomeSecondoFirmatario = pars.Firmatario2Params.Cognome + " " + pars.Firmatario2Params.Nome + " - " + pars.Firmatario2Params.CodiceFiscale;
                    // Writes the DMSPraticheSignBook row. An unrecognised TipoPratica stores an
                    // empty description, and NumeroDocumenti is the number of files sent.
                    this.InserisciDatiPratica(idPratica, pars.PraticaParams.DescrizionePratica, url, nomePrimoFirmatario, this.GetDescrizioneTipoFirma(pars.PraticaParams.TipoPratica), pars.DMSFilesList.Count, rtnVal.UrlPratica2, nomeSecondoFirmatario);
                }

                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        /// <summary>
        /// Returns the portal's URL result for one signer of a case without touching the database;
        /// CreaPratica calls it once or twice.
        /// </summary>
        public SignBookServiceResult GetUrlPratica(string codiceFiscaleFirmatario, string idPratica, bool primoFirmatario)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);

            try
            {
                rtnVal = proxy.GetUrlPratica(codiceFiscaleFirmatario, idPratica, primoFirmatario);
                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        public SignBookServiceResult AggiornaStatoPratica(string idPratica)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);
            try
            {
                rtnVal = proxy.GetStatoPratica(idPratica);
                // The state read from the portal is written to every DMSDocInfo row of the case.
                // DESCSTATO from the raw response is stored as the error text when the state is
                // InErrore. A null ServiceResponse or MSG makes this line throw into the catch.
                this.AggiornaStatoFirma(idPratica, rtnVal.StatoPratica, rtnVal.ServiceResponse.MSG.DESCSTATO);

                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        /// <summary>
        /// Pass-through to the portal; nothing is stored locally.
        /// </summary>
        public SignBookServiceResult GetListaDocumentiPratica(string idPratica)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);

            try
            {
                rtnVal = proxy.GetListaDocumentiPratica(idPratica);
                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        /// <summary>
        /// Pass-through to the portal for one file of a case; nothing is stored locally.
        /// </summary>
        public SignBookServiceResult GetDocumentoPratica(string idPratica, string idFile)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);
            try
            {
                rtnVal = proxy.GetDocumentoPratica(idPratica, idFile);
                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        public SignBookServiceResult CancellaPratica(string idPratica, string codiceFiscaleOperatore)
        {
            SignBookServiceResult rtnVal = new SignBookServiceResult();
            ParametriAziendaIntegrazioni integrazioni = AlbeTorCommon.GetParametriAziendaIntegrazioni(this.AlbeTor);

            SBProxy proxy = new SBProxy(integrazioni.CodiceAziendaSignBook, integrazioni.UserNameSignBook, integrazioni.PasswordSignBook, mIsDebugMode);
            try
            {
                rtnVal = proxy.CancellaPratica(idPratica, codiceFiscaleOperatore);
                // Local rows change only when the portal confirms the cancellation; a portal error
                // leaves both tables untouched.
                if (!rtnVal.HasErrors)
                {
                    DataDB db = DataDBFactory.DBCreate();
                    DataParameters pars = new DataParameters();
                    pars.Add(new DataParameter("IdPratica", DataType.String, idPratica));

                    //elimino la registrazione nella tabella DMSPraticheSignBook
                    string sql = "DELETE DMSPraticheSignBook WHERE IdPratica = @IdPratica";
                    // The case row is deleted first. The same parameter collection, already
                    // holding IdPratica, is reused by the UPDATE below.
                    db.ExecuteCommand(sql, pars);

                    //aggiorno la tabella DMSDocInfo togliendo l'indicazione della pratica cancellata
                    pars.Add(new DataParameter("StatoFirmaSignBook", DataType.String, StatoPraticaSignBook.DaProcessare));
                    sql = @"UPDATE DMSDocInfo
                            SET StatoFirmaSignBook = @StatoFirmaSignBook,
                                IdPraticaFirmaSignBook = NULL,
                                IdFileSignBook = NULL,
                                CodicePraticaFirmaSignBook = NULL
                            WHERE IdPraticaFirmaSignBook = @IdPratica";
                    db.ExecuteCommand(sql, pars);
                }
                return rtnVal;
            }
            catch (Exception ex)
            {
                ex.AddInfo("RispostaPortaleSB", "Risposta Portale:" + Environment.NewLine + rtnVal.Result);
                throw;
            }
        }

        #region function di appoggio e ausiliarie

        /// <summary>
        /// Sets the signing state of all files linked to a case. The Errore column of the case row
        /// is written only for InErrore, so other states leave any earlier error text in place.
        /// </summary>
        private void AggiornaStatoFirma(string idPratica, StatoPraticaSignBook statoPratica, string errore)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdPraticaFirma", DataType.String, idPratica));
            pars.Add(new DataParameter("StatoFirma", DataType.Int, statoPratica));

            //aggiorno la tabella che riferisce dello stato di firma del documento tabella DMSDocInfo
            string sql = @"UPDATE DMSDocInfo 
                           SET StatoFirmaSignBook = @StatoFirma
                           WHERE IdPraticaFirmaSignBook = @IdPraticaFirma";
            db.ExecuteCommand(sql, pars);

            //se lo stato è errore devo aggiornare anche la colonna errore
            if (statoPratica == StatoPraticaSignBook.InErrore)
            {
                // Added to the same collection, so the second command still finds IdPraticaFirma
                // from the first.
                pars.Add(new DataParameter("Errore", DataType.String, errore));
                sql = @"UPDATE DMSPraticheSignBook 
                        SET Errore = @Errore
                        WHERE IdPratica = @IdPraticaFirma";
                db.ExecuteCommand(sql, pars);
            }
        }

        /// <summary>
        /// Sets only the case id on one DMSDocInfo row keyed by IdDoc; the other signing columns
        /// are left as they are.
        /// </summary>
        private void AggiornaIdPratica(Int32 idFile, string idPratica)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdFile", DataType.Int, idFile));
            pars.Add(new DataParameter("IdPraticaFirma", DataType.String, idPratica));

            string sql = @"UPDATE DMSDocInfo 
                           SET IdPraticaFirmaSignBook = @IdPraticaFirma
                           WHERE IdDoc = @IdFile";
            db.ExecuteCommand(sql, pars);
        }

        /// <summary>
        /// Maps a three-digit case type code to its description. For example, "004" returns Firma
        /// Elettronica Avanzata + Firma Digitale. Codes outside 001 to 015, and null, fall through
        /// to the empty string.
        /// </summary>
        private string GetDescrizioneTipoFirma(string codiceTipoPratica)
        {
            switch (codiceTipoPratica)
            {
                case "001": return "Firma Elettronica Semplice";
                case "002": return "Firma Digitale";
                case "003": return "Firma Elettronica Avanzata + Firma Automatica";
                case "004": return "Firma Elettronica Avanzata + Firma Digitale";
                case "005": return "Firma Elettronica Semplice";
                case "006": return "Firma Elettronica Semplice + Firma Automatica";
                case "007": return "Firma Elettronica Semplice + Firma Digitale";
                case "008": return "Firma Digitale + Firma Digitale";
                case "009": return "Firma Digitale + Firma Automatica";
                case "010": return "Firma Elettronica Semplice + Firma Elettronica Semplice";
                case "011": return "Firma Elettronica Semplice + Firma Elettronica Avanzata";
                case "012": return "Firma Elettronica Avanzata + Firma Elettronica Avanzata";
                case "013": return "Firma Elettronica Avanzata + Firma Elettronica Semplice-";
                case "014": return "Firma Digitale + Firma Elettronica Semplice";
                case "015": return "Firma Digitale + Firma Elettronica Avanzata";
                default: return String.Empty;
            }
        }

        /// <summary>
        /// Inserts one row per case. DataInvio is the server's local time at insertion, and Url2
        /// and SecondoFirmatario are stored even when there is no second signer.
        /// </summary>
        private void InserisciDatiPratica(string idPratica, string descrizione, string url, string primoFirmatario, string descrizioneTipoFirma, int numeroDocumenti, string url2, string secondoFirmatario)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdPratica", DataType.String, idPratica));
            pars.Add(new DataParameter("Descrizione", DataType.String, descrizione));
            pars.Add(new DataParameter("DataInvio", DataType.Date, DateTime.Now));
            pars.Add(new DataParameter("Url", DataType.String, url));
            pars.Add(new DataParameter("PrimoFirmatario", DataType.String, primoFirmatario));
            pars.Add(new DataParameter("DescrizioneTipoFirma", DataType.String, descrizioneTipoFirma));
            pars.Add(new DataParameter("NumeroDocumenti", DataType.Int, numeroDocumenti));
            pars.Add(new DataParameter("Url2", DataType.String, url2));
            pars.Add(new DataParameter("SecondoFirmatario", DataType.String, secondoFirmatario));

            string sql = @"INSERT INTO DMSPraticheSignBook (IdPratica, Descrizione, DataInvio, Url, PrimoFirmatario, DescrizioneTipoFirma, NumeroDocumenti, Url2, SecondoFirmatario)
                           VALUES (@IdPratica, @Descrizione, @DataInvio, @Url, @PrimoFirmatario, @DescrizioneTipoFirma, @NumeroDocumenti, @Url2, @SecondoFirmatario)";
            db.ExecuteCommand(sql, pars);
        }

        /// <summary>
        /// Sets only the portal-side file id on one DMSDocInfo row keyed by IdDoc.
        /// </summary>
        private void AggiornaIdFileSignBook(Int32 idFile, string idFileSignBook)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdFile", DataType.Int, idFile));
            pars.Add(new DataParameter("IdFileSignBook", DataType.String, idFileSignBook));

            string sql = @"UPDATE DMSDocInfo 
                           SET IdFileSignBook = @IdFileSignBook
                           WHERE IdDoc = @IdFile";
            db.ExecuteCommand(sql, pars);
        }

        /// <summary>
        /// Writes all four signing columns of one DMSDocInfo row at once. It links the local
        /// document IdDoc to the portal case, the case code, the current state and the portal's own
        /// id for that file.
        /// </summary>
        private void AggiornaDMSFileSignBook(Int32 idFile, StatoPraticaSignBook statoPratica, string idPratica, string codicePratica, string idFileSignBook)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdFile", DataType.Int, idFile));
            pars.Add(new DataParameter("StatoFirma", DataType.Int, statoPratica));
            pars.Add(new DataParameter("IdPraticaFirma", DataType.String, idPratica));
            pars.Add(new DataParameter("CodicePraticaFirma", DataType.String, codicePratica));
            pars.Add(new DataParameter("IdFileSignBook", DataType.String, idFileSignBook));

            string sql = @"UPDATE DMSDocInfo 
                           SET StatoFirmaSignBook = @StatoFirma,
                               IdPraticaFirmaSignBook = @IdPraticaFirma,
                               IdFileSignBook = @IdFileSignBook,
                               CodicePraticaFirmaSignBook = @CodicePraticaFirma
                           WHERE IdDoc = @IdFile";
            db.ExecuteCommand(sql, pars);
        }

        #endregion
    }
}
