/*
 * Prepares and runs Anticipay credit requests for a customer, supplier or lead record shown in a
 * modal form. Read copies the identity fields and the requested operation from the parameters. It
 * also picks the e-mail address for the credit report and sets the confirmation warning text for
 * that operation. Action routes each of the three actions to a method with the same shape: check
 * that an authorization code exists, build the request with RiempiParamEntity, then call
 * AnticipayDataLayer. For a credit check, the returned PDF is then either stored in the DMS or
 * given a local target path.
 */
using Pellarex.Anagrafiche;
using Pellarex.Anticipay;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Anagrafiche
{
    public class AggiornaAnagraficaAnticipayEngine : ModalEngineBase
    {
        protected AggiornaAnagraficaAnticipayEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base class's mEntity. It is null until Read has assigned mEntity, so
        /// every other member depends on Read having run first.
        /// </summary>
        protected AggiornaAnagraficaAnticipayEntity Entity
        {
            get { return mEntity as AggiornaAnagraficaAnticipayEntity; }
        }

        /// <summary>
        /// Loads the base entity first, then overwrites its Anticipay fields from the parameter
        /// object. The parameter must be a ParametriAnagraficaAnticipay for these fields to be
        /// filled.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            ParametriAnagraficaAnticipay par = param as ParametriAnagraficaAnticipay;

            Entity.RagioneSociale = par.RagioneSociale;
            Entity.PartitaIva = par.PartitaIva;
            Entity.IdAnagrafica = par.IdAnagrafica;
            Entity.CodiceFiscale = par.CodiceFiscale;
            Entity.TipoOperazione = par.TipoOperazione;
            Entity.TipoAnagrafica = par.TipoAnagrafica;

            string emailUtenteOperativo = AlbeTorCommon.GetUtenteAutorizzatoAnticipay(AlbeTor).EmailInvioCreditReport;
            
            // The authorized Anticipay user's own report address wins. Only when it is null or
            // empty does the company's integration e-mail from ParametriAziendaIntegrazioni take
            // its place.
            Entity.EmailInvioCreditReport = !string.IsNullOrEmpty(emailUtenteOperativo)? emailUtenteOperativo:AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor).Email;
            
            // Any operation value other than these three leaves LabelAvvertimentoAnticipay as the
            // base Read left it.
            switch (Entity.TipoOperazione)
            {
                case TipoOperazioneAnticipay.AggiornaAnagrafica:
                    Entity.LabelAvvertimentoAnticipay = new TextItem("Premendo il tasto Conferma, i dati anagrafici contenuti nella scheda Dati Anticipay verranno aggiornati. ", -1);
                    break;
                case TipoOperazioneAnticipay.CreditCheck:
                    Entity.LabelAvvertimentoAnticipay = new TextItem("Premendo il tasto Conferma, verrà effettuata la richiesta di Credit Check (servizio disponibile fino ad esaurimento dal pacchetto acquistato)", -1);
                    break;
                case TipoOperazioneAnticipay.CreditReport:
                    Entity.LabelAvvertimentoAnticipay = new TextItem("Premendo il tasto Conferma, il Credit Report verrà inviato alla mail indicata non appena Anticipay avrà terminato l'elaborazione dei dati dell'azienda (servizio disponibile fino ad esaurimento dal pacchetto acquistato)", -1);
                    break;
            }
            return Entity;
        }


        /// <summary>
        /// Maps UI action names to handlers. "RichiediCreditCheckPDF" is handled by
        /// RichiediCreditCheck, and unknown names fall through to the base engine.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            switch (actionName)
            {

                case "AggiornaCreditScore":
                    return AggiornaCreditScore();

                case "RichiediCreditCheckPDF":
                    return RichiediCreditCheck();
                case "RichiediCreditReport":
                    return RichiediCreditReport();

                default:
                    return base.Action(actionName);
            }

        }

        /// <summary>
        /// Asks the data layer for the credit score of the record in Entity. The request is sent
        /// only after the authorization check passes.
        /// </summary>
        private CreditScoreAnticipayResult AggiornaCreditScore()
        {
            CreditScoreAnticipayResult res = new CreditScoreAnticipayResult();
            AnticipayDataLayer dl = CreateDataLayer<AnticipayDataLayer>("AnticipayDataLayer");

            // A non-empty message means the authorization code check failed. That message is
            // returned to the user, and the service is not called.
            var messaggio = dl.CheckEsistenzaCodiceAutorizzazione();
            if (!string.IsNullOrEmpty(messaggio))
            {
                res.MessageList.Add(new MessageItem(messaggio, -1));
                return res;
            }

            DatiAnticipayParamEntity datiPerAnticipay = RiempiParamEntity();

            // The data layer's result replaces the empty instance, which only serves the
            // early-return path above.
            res = dl.GetCreditScore(datiPerAnticipay);


            return res;
        }

        /// <summary>
        /// Same flow as AggiornaCreditScore. RiempiParamEntity sets IsCreditReport from
        /// Entity.TipoOperazione, and the report goes to EmailInvioReport rather than coming back
        /// in the result.
        /// </summary>
        private CreditCheckReportAnticipayResult RichiediCreditReport()
        {
            CreditCheckReportAnticipayResult res = new CreditCheckReportAnticipayResult();
            AnticipayDataLayer dl = CreateDataLayer<AnticipayDataLayer>("AnticipayDataLayer");

            var messaggio = dl.CheckEsistenzaCodiceAutorizzazione();
            if (!string.IsNullOrEmpty(messaggio))
            {
                res.MessageList.Add(new MessageItem(messaggio, -1));
                return res;
            }

            DatiAnticipayParamEntity datiPerAnticipay = RiempiParamEntity();

            res = dl.RichiediCreditReport(datiPerAnticipay);
            return res;
        }

        /// <summary>
        /// Requests the credit-check PDF, which comes back as a Base64 string in FileCreditCheck
        /// along with its file name in NomeFile.
        /// </summary>
        private CreditCheckReportAnticipayResult RichiediCreditCheck()
        {
            CreditCheckReportAnticipayResult res = new CreditCheckReportAnticipayResult();
            AnticipayDataLayer dl = CreateDataLayer<AnticipayDataLayer>("AnticipayDataLayer");

            var messaggio = dl.CheckEsistenzaCodiceAutorizzazione();
            if (!string.IsNullOrEmpty(messaggio))
            {
                res.MessageList.Add(new MessageItem(messaggio, -1));
                return res;
            }

            DatiAnticipayParamEntity datiPerAnticipay = RiempiParamEntity();

            res = dl.GetPDFCreditCheck(datiPerAnticipay);

            //Se c'è un messaggio significa che non ha trovato il report e non è da considerarsi errore.
            if (!string.IsNullOrEmpty(res.Messaggio))
            {
                return res;
            }

            var fileCreditCheck = res.FileCreditCheck;
            if (!String.IsNullOrWhiteSpace(fileCreditCheck))
            {
                var nomeFileCreditCheckScioltoExtension= string.Empty;
                var nomeFile = res.NomeFile;

                // With DMS active, the decoded bytes are attached to the record's card. The card
                // is found by the item name from SetItemName and by IdAnagrafica, and Success is
                // set here.
                if (UtilityGestionale.DMSIsActive())
                {
                    var byteOnClient = Convert.FromBase64String(fileCreditCheck);

                    DMSEngine dmsEngine = new DMSEngine();
                    var nomeEntita = SetItemName();
                    dmsEngine.SaveCardAttachment(nomeEntita, Entity.IdAnagrafica.ToString(), nomeFile, byteOnClient, false, FeAttachmentType.NotSet);
                    res.Success = true;
                }
                else
                {
                    // Without DMS, nothing is written here. NomeFile becomes the cleaned name
                    // combined with Entity.PathCreditCheck, and FileCreditCheck still holds the
                    // Base64 content.
                    nomeFile = CleanNomeFile(nomeFile);
                    nomeFileCreditCheckScioltoExtension = System.IO.Path.Combine(Entity.PathCreditCheck, nomeFile);

                    res.NomeFile = nomeFileCreditCheckScioltoExtension;
                }

            }
            else
            {
                // An empty or whitespace payload with no service message is reported as an error
                // row in MessageList.
                res.MessageList.Add(new MessageItem("Errore: non è stato trovato un report dal servizio.", -1, MessageType.Error));
            }

            return res;
        }

        /// <summary>
        /// Strips every character the platform rejects in file names; for example "a/b.pdf" becomes
        /// "ab.pdf". Null or blank input is returned unchanged.
        /// </summary>
        private static string CleanNomeFile(string nomeFile)
        {
            if (!string.IsNullOrWhiteSpace(nomeFile))
            {
                foreach (var c in System.IO.Path.GetInvalidFileNameChars())
                {
                    nomeFile = nomeFile.Replace(c.ToString(), "");
                }
            }

            return nomeFile;
        }

        /// <summary>
        /// Turns Entity.TipoAnagrafica into the item name of the matching record card, which the
        /// DMS uses as the attachment owner. Any other type yields an empty string.
        /// </summary>
        private string SetItemName()
        {
            string res=string.Empty;
            switch (Entity.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    res = "AnagraficaClienti";
                    break;
                case TipoAnagrafica.Fornitore:
                    res = "AnagraficaFornitori";
                    break;
                case TipoAnagrafica.Lead:
                    res = "AnagraficaLeads";
                    break;
                default:
                    res=string.Empty;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Builds the request to Anticipay: the tax identifiers to look up, the requesting
        /// company's own identifiers and token, the report e-mail and the operation flags.
        /// </summary>
        private DatiAnticipayParamEntity RiempiParamEntity()
        {
            ParametriAziendaIntegrazioni paramAz = AlbeTorCommon.GetParametriAziendaIntegrazioni(AlbeTor);

            // The subject's VAT number falls back to its trimmed fiscal code; for example,
            // PartitaIva "" with CodiceFiscale "ABC123 " searches "ABC123". The company's
            // PartitaIva and CodiceFiscale each fall back to the other.
            DatiAnticipayParamEntity res = new DatiAnticipayParamEntity()
            {

                PartitaIvaDaCercare = string.IsNullOrEmpty(Entity.PartitaIva) ? Entity.CodiceFiscale.Trim() : Entity.PartitaIva.Trim(),
                CodiceFiscaleDaCercare = Entity.CodiceFiscale,
                PartitaIva = string.IsNullOrEmpty(paramAz.PartitaIva) ? paramAz.CodiceFiscale : paramAz.PartitaIva,
                CodiceFiscale = string.IsNullOrEmpty(paramAz.CodiceFiscale) ? paramAz.PartitaIva : paramAz.CodiceFiscale,
                CodiceAutorizzazione = paramAz.TokenDH,
                EmailInvioReport = Entity.EmailInvioCreditReport,
                IsCreditReport = (Entity.TipoOperazione==TipoOperazioneAnticipay.CreditReport)
            };

            ParametriAnticipay param = AlbeTorCommon.GetParametriAnticipay(AlbeTor);

            // Marks the request as try-and-buy whenever the Anticipay parameters hold a
            // DataFineTryAndBuy that DBHelper does not treat as a null date.
            res.IsTryAndBuy=!DBHelper.IsNullDate(param.DataFineTryAndBuy);

            return res;
        }
    }
}
