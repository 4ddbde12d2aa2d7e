/*
 * Fills an outgoing EMailEntity from a mail-sending configuration. Fill loads the configuration
 * for the mail's template and, when IdAnagrafica is non-zero, the anagrafica's mail data, replaces
 * placeholders in subject and HTML, and merges reply-to, To, Cc, Bcc, sender name and delay time
 * into the mail. Addresses are merged through ConcatenaIndirizzi, which appends with ';' only text
 * not already present and resolves {EmailUtente} to the current user's e-mail. The two fields are
 * state that Fill sets and the helpers read, so the helpers depend on a preceding Fill. Subclasses
 * extend address resolution by overriding the RigaTipoInvio overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;


namespace Pellarex.Common
{
    public class CommonMailProvider : IFillMailProvider, IInvioMailProvider
    {
        #region Variabili

        /// <summary>
        /// Set on every Fill call; read by the exception, general-rule and address helpers and by
        /// subclasses.
        /// </summary>
        protected ConfigurazioneInvioMail mConfigurazioneMail;
        /// <summary>
        /// Loaded only when IdAnagrafica is non-zero; the placeholder substitution treats null as
        /// empty values, while the address-type resolution dereferences it directly.
        /// </summary>
        protected MailAnagrafica mMailAnagrafica;

        #endregion

        #region Constructor

        public CommonMailProvider()
        {
            // Starts empty so that SostituisciValore(mail) can enumerate it even when the caller
            // adds no substitutions.
            SubstituteList = new Dictionary<string, string>();
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Proprietà necessaria per la sostituzione dei valori di alcuni campi.
        /// </summary>
        public Dictionary<string,string> SubstituteList { get; set; }
        

        #endregion

      
        #region Implementazione IInvioMailProvider

        public int IdAnagrafica { get; set; }
        public TipoAnagrafica TipologiaAnagrafica { get; set; }
        public string IndirizzoReplyTo { get; set; }
        /// <summary>
        /// Passed unchanged to EMailEntity.SetDelayTime.
        /// </summary>
        public string OraInvio { get; set; }
        public MinoTroFactory AlbeTor { get; set; }

        /// <summary>
        /// Two paths. With an anagrafica, the mail gets placeholder substitution, per-anagrafica
        /// exception addresses and general rules. With IdAnagrafica == 0, only the configuration's
        /// fixed addresses, sender and delay are applied. Both paths do nothing further when the
        /// configuration is not valid, and both end by removing duplicates.
        /// </summary>
        public virtual void Fill(EMailEntity mail)
        {

            //Lettura dalla configurazione invio mail
            if (IdAnagrafica != 0)
            {
                mMailAnagrafica = AlbeTorCommon.GetMailAnagrafica(AlbeTor, IdAnagrafica, TipologiaAnagrafica);
                //Lettura mail anagrafica

                mConfigurazioneMail = AlbeTorCommon.GetConfigurazioneInvioMail(AlbeTor, mail.idTemplate, IdAnagrafica, TipologiaAnagrafica);
                // Subject and HTML placeholders are replaced before any address work, using the
                // anagrafica loaded just above.
                SostituisciValore(mail);
                if (mConfigurazioneMail.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(mConfigurazioneMail.IndirizzoReplyTo))
                    {
                        // A reply-to built on {EmailUtente} replaces the mail's reply-to only when
                        // the current user has an e-mail; otherwise the mail's own reply-to is
                        // left for the check below.
                        if (mConfigurazioneMail.IndirizzoReplyTo.ToUpper().Contains("{EmailUtente}".ToUpper()))
                        {
                            if (!string.IsNullOrWhiteSpace(UserContext.Current.GetData("EMail").ToString()))
                            {
                                mail.ReplyTo = string.Empty;
                                mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                            }

                        }
                        else
                        {
                            mail.ReplyTo = string.Empty;
                            mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                        }

                    }


                    if (string.IsNullOrWhiteSpace(mail.ReplyTo) || mail.ReplyTo.ToUpper() == "{EmailUtente}".ToUpper() )
                    {
                        mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                    }

                    mail.To = ConcatenaIndirizzi(mail.To, mConfigurazioneMail.IndirizzoTo);
                    mail.Cc = ConcatenaIndirizzi(mail.Cc, mConfigurazioneMail.IndirizzoCc);
                    mail.Bcc = ConcatenaIndirizzi(mail.Bcc, mConfigurazioneMail.IndirizzoBcc);

                    mail.DisplayName = mConfigurazioneMail.DescrizioneMittente;

                    mail.SetDelayTime(OraInvio);


                    // Exceptions run before the general rules, and the general rules are skipped
                    // whenever any exception row exists, so exception rows take the place of the
                    // per-type rules.
                    ApplicaEccezioniAnagrafica(mail);

                    ApplicaRegoleGenerali(mail);
                    // Runs last so that addresses added by the configuration, exceptions and rules
                    // are all de-duplicated.
                    RimuoviDuplicati(mail);
                }
            }
            else
            {
                // IdAnagrafica is 0 here, so no anagrafica data is loaded and no
                // {RagioneSociale}/{Nome}/{Cognome} or SubstituteList substitution takes place.
                mConfigurazioneMail = AlbeTorCommon.GetConfigurazioneInvioMail(AlbeTor, mail.idTemplate, IdAnagrafica, TipologiaAnagrafica);

                if (mConfigurazioneMail.IsValid)
                {
                    if (!string.IsNullOrWhiteSpace(mConfigurazioneMail.IndirizzoReplyTo))
                    {
                        if (mConfigurazioneMail.IndirizzoReplyTo.ToUpper().Contains("{EmailUtente}".ToUpper()))
                        {
                            if (!string.IsNullOrWhiteSpace(UserContext.Current.GetData("EMail").ToString()))
                            {
                                mail.ReplyTo = string.Empty;
                                mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                            }

                        }
                        else
                        {
                            mail.ReplyTo = string.Empty;
                            mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                        }

                    }


                    if (string.IsNullOrWhiteSpace(mail.ReplyTo) || mail.ReplyTo.ToUpper() == "{EmailUtente}".ToUpper())
                    {
                        mail.ReplyTo = ConcatenaIndirizzi(mail.ReplyTo, mConfigurazioneMail.IndirizzoReplyTo);
                    }
                   
                    

                    mail.To = ConcatenaIndirizzi(mail.To, mConfigurazioneMail.IndirizzoTo);
                    mail.Cc = ConcatenaIndirizzi(mail.Cc, mConfigurazioneMail.IndirizzoCc);
                    mail.Bcc = ConcatenaIndirizzi(mail.Bcc, mConfigurazioneMail.IndirizzoBcc);

                    mail.DisplayName = mConfigurazioneMail.DescrizioneMittente;

                    mail.SetDelayTime(OraInvio);
                    RimuoviDuplicati(mail);
                }

            }



        }

        #endregion

        #region Metodi
        
        private void ApplicaEccezioniAnagrafica(EMailEntity mail)
        {
            // Each exception row adds its single e-mail to the recipient list named by its
            // TipoInvio; other TipoInvio values are ignored.
            foreach (RigaEccezioneAnagrafica rigaEccezione in mConfigurazioneMail.RigheEccezioneAnagrafica)
            {
                switch (rigaEccezione.TipoInvio)
                {
                    case TipoInvioMail.To:
                        mail.To = ConcatenaIndirizzi(mail.To, rigaEccezione.EMail);
                        break;
                    case TipoInvioMail.Cc:
                        mail.Cc = ConcatenaIndirizzi(mail.Cc, rigaEccezione.EMail);
                        break;
                    case TipoInvioMail.Bcc:
                        mail.Bcc = ConcatenaIndirizzi(mail.Bcc, rigaEccezione.EMail);
                        break;
                }

            }
        }
        /// <summary>
        /// Each send-type row is resolved through the virtual RigaTipoInvio overload, which turns
        /// an address type into actual e-mails of the anagrafica.
        /// </summary>
        private void ApplicaRegoleGenerali(EMailEntity mail)
        {
            if (mConfigurazioneMail.RigheEccezioneAnagrafica.Count == 0)
            {
                foreach (RigaTipoInvio rigaTipo in mConfigurazioneMail.RigheTipoInvio)
                {
                    switch (rigaTipo.TipoInvio)
                    {
                        case TipoInvioMail.To:
                            mail.To = ConcatenaIndirizzi(mail.To, rigaTipo);
                            break;
                        case TipoInvioMail.Cc:
                            mail.Cc = ConcatenaIndirizzi(mail.Cc, rigaTipo);
                            break;
                        case TipoInvioMail.Bcc:
                            mail.Bcc = ConcatenaIndirizzi(mail.Bcc, rigaTipo);
                            break;
                    }
                }
            }
        }
        protected string ConcatenaIndirizzi(string destinazione, string daConcatenare)
        {
            if (string.IsNullOrWhiteSpace(destinazione))
            {
                destinazione = string.Empty;
            }

            if (!string.IsNullOrWhiteSpace(daConcatenare))
            {
                if (daConcatenare.ToUpper().Contains("{EmailUtente}".ToUpper()))
                {
                     // Resolves the current user's e-mail; if the user has none, SostituisciValore
                     // leaves the placeholder in place for the removal below.
                     daConcatenare = SostituisciValore(daConcatenare, "{EmailUtente}", UserContext.Current.GetData("EMail").ToString());
                }

                 if (string.IsNullOrWhiteSpace(destinazione))
                 {
                     destinazione = daConcatenare;
                     if(destinazione.ToUpper().Contains("{EmailUtente}".ToUpper()))
                     {
                         destinazione = destinazione.Replace("{EmailUtente}", "");
                     }
                 }
                 else
                 {
                     if (destinazione.ToUpper().Contains("{EmailUtente}".ToUpper()))
                     {   
                         destinazione = destinazione.Replace("{EmailUtente}", "") + daConcatenare;
                     }
                     else if (!destinazione.Contains(daConcatenare))
                     {
                         //SE NON GIA' PRESENTE LO CONCATENO
                         destinazione = destinazione + ";" + daConcatenare;                 
                     }
                 }
            }

            if (destinazione != null)
            {
               destinazione= SostituisciValore(destinazione, " ", "");
            }

            if (destinazione != null)
            {
               return destinazione;
            }

            return string.Empty;          
        }
      
        /// <summary>
        /// Replaces valoreDaParsare case-insensitively only when both campo and valoreSostitutivo
        /// are non-blank; a blank replacement leaves the placeholder in the text. Example: "Dear
        /// {nome}" with "{Nome}" → "abc" gives "Dear abc".
        /// </summary>
        protected string  SostituisciValore(string campo, string valoreDaParsare, string valoreSostitutivo)
        {
            //SOSTITUISCO SOLO I CAMPI CON LA SCRITTURA ESATTA E SCARTO QUELLI SENZA EMAIL
            if (!string.IsNullOrWhiteSpace(campo)  && !string.IsNullOrWhiteSpace(valoreSostitutivo) )
            {
                // For {DataDocumento} the replacement must be in dd/MM/yyyy form, or ParseExact
                // throws FormatException. When it parses to a null date, the placeholder is kept.
                if (valoreDaParsare.ToUpper() != "{DataDocumento}".ToUpper() || (valoreDaParsare.ToUpper() == "{DataDocumento}".ToUpper() && !DateTime.ParseExact(valoreSostitutivo, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None).IsNullDate()))
                {
                    if (campo.ToUpper().Contains(valoreDaParsare.ToUpper()))
                    {
                        // The leading backslash escapes the placeholder's first character, so
                        // "{Nome}" becomes the pattern \{Nome} and the brace is matched literally.
                        campo = System.Text.RegularExpressions.Regex.Replace(campo, @"\" + valoreDaParsare, valoreSostitutivo, System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                    }
                }
            }
       
            return campo;


        }

        private void RimuoviDuplicati(EMailEntity mail)
        {
            if (!string.IsNullOrWhiteSpace(mail.To))
            {
                string[] elencoTO = mail.To.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string to in elencoTO)
                {
                    if (!string.IsNullOrWhiteSpace(to))
                    {
                        if (!string.IsNullOrWhiteSpace(mail.Cc))
                        {
                            string emailCc = mail.Cc.Replace(to, "");
                            mail.Cc = string.Join(";", emailCc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                        if (!string.IsNullOrWhiteSpace(mail.Bcc))
                        {
                            string emailBcc = mail.Bcc.Replace(to, "");
                            mail.Bcc = string.Join(";", emailBcc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                        }
                    }
                }
                
                if (!string.IsNullOrWhiteSpace(mail.Cc))
                {
                    string[] elencoCC = mail.Cc.Split(new char[] { ';' },StringSplitOptions.RemoveEmptyEntries);
                    foreach (string cc in elencoCC)
                    {
                        string emailBcc = mail.Bcc.Replace(cc, "");
                        mail.Bcc = string.Join(";", emailBcc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                }

            }

        }

        /// <summary>
        /// Anagrafica placeholders are replaced before the caller's SubstituteList pairs. With no
        /// anagrafica they are replaced with empty strings, which SostituisciValore skips, so the
        /// placeholders remain.
        /// </summary>
        protected void SostituisciValore(EMailEntity mail)
        {
            mail.Subject = SostituisciValore(mail.Subject, "{RagioneSociale}", mMailAnagrafica==null ? string.Empty:mMailAnagrafica.RagioneSociale);
            mail.Subject = SostituisciValore(mail.Subject, "{Nome}", mMailAnagrafica == null ? string.Empty : mMailAnagrafica.Nome);
            mail.Subject = SostituisciValore(mail.Subject, "{Cognome}", mMailAnagrafica == null ? string.Empty : mMailAnagrafica.Cognome);
            
        
            mail.Html = SostituisciValore(mail.Html, "{RagioneSociale}", mMailAnagrafica == null ? string.Empty : mMailAnagrafica.RagioneSociale);
            mail.Html = SostituisciValore(mail.Html, "{Nome}", mMailAnagrafica == null ? string.Empty : mMailAnagrafica.Nome);
            mail.Html = SostituisciValore(mail.Html, "{Cognome}", mMailAnagrafica == null ? string.Empty : mMailAnagrafica.Cognome);

               
            foreach (KeyValuePair<string, string> itemSubstitute in SubstituteList)
            {
                mail.Subject = SostituisciValore(mail.Subject, itemSubstitute.Key, itemSubstitute.Value);
                mail.Html = SostituisciValore(mail.Html, itemSubstitute.Key, itemSubstitute.Value);
            }

        }

        /// <summary>
        /// Maps an address type to e-mails of the loaded anagrafica. Principal and PEC add the
        /// general or PEC address. Riferimenti adds every reference e-mail of the row's reference
        /// type, or the general address when none has an e-mail and the configuration allows the
        /// anagrafica mail. Any other type leaves mail unchanged here.
        /// </summary>
        protected virtual string ConcatenaIndirizzi(string mail, RigaTipoInvio riga)
        {
            if (riga.TipoIndirizzo == TipoIndirizzoMail.IndirizzoPrincipale)
            {
                mail = ConcatenaIndirizzi(mail, mMailAnagrafica.MailGenerale);
            }
            if (riga.TipoIndirizzo == TipoIndirizzoMail.IndirizzoPrincipalePEC)
            {
                mail = ConcatenaIndirizzi(mail, mMailAnagrafica.MailGeneralePEC);
            }
            if (riga.TipoIndirizzo == TipoIndirizzoMail.Riferimenti)
            {
                // Only references of the requested type with a non-blank e-mail count, so a type
                // whose e-mails are all blank takes the fallback branch.
                var righeMail = mMailAnagrafica.RigheMailRiferimenti.Where(a=>a.TipoRiferimento == riga.TipoRiferimento && !string.IsNullOrWhiteSpace(a.Email)).ToList();
                if (righeMail != null && righeMail.Count() > 0)
                {
                    foreach (RigaMailRiferimenti itemMailRiferimento in righeMail)
                    {
                        mail = ConcatenaIndirizzi(mail, itemMailRiferimento.Email);
                    }
                }
                else
                {
                    if (mConfigurazioneMail.UsaMailAnagrafica)
                    {
                        mail = ConcatenaIndirizzi(mail, mMailAnagrafica.MailGenerale);
                    }
                }
            }
           
            return mail;
        }

        #endregion








    }
}
