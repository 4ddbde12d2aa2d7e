/*
 * Defines the customer record: a registry entity fixed to the customer type, with reminder-block
 * settings, a certified e-mail address for electronic invoicing, destination and shipping-service
 * rows, and per-address service rows. SetServiziIndirizzi replaces the service rows kept for one
 * address. OnIsValid runs the base checks and then adds customer rules on AltriDati, on the
 * e-mail, on the SignBook signatories and on the shipping-service rows. Each failed rule adds an
 * error to the shared MessageList instead of throwing. Property changes raise Changing before the
 * field is written and Changed after it, and only when the value really changes.
 */
using Pellarex.EstroAF;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// The KnownType entries let the data contract serializer accept AltriDatiCliente and AltriDati
    /// instances where the declared member type is a base type.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(AltriDatiCliente))]
    [KnownType(typeof(AltriDati))]
    public class AnagraficaClientiEntity : AnagraficaOperativaEntity
    {
        #region Dichiarazioni Private

        private bool mMessaggioBloccanteSollecito;
        private short mBloccoSollecito;
        private string mE_mailPecFatturazioneEl;

        #endregion

        #region Costruttori

        /// <summary>
        /// ServiziIndirizzi starts as an empty list, so SetServiziIndirizzi can call Count and
        /// RemoveAll on a new instance; the row collections are not created here.
        /// </summary>
        public AnagraficaClientiEntity()
        {

            IsCliente = true;
            ServiziIndirizzi = new List<RigaServiziSpedizioneIndirizzoCliente>();
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Always returns Cliente, whatever IsCliente holds.
        /// </summary>
        public override Pellarex.Enum.TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return Pellarex.Enum.TipoAnagrafica.Cliente;
            }
        }

        [DataMemberAttribute]
        public bool MessaggioBloccanteSollecito
        {
            get
            {
                return mMessaggioBloccanteSollecito;
            }
            set
            {
                if (mMessaggioBloccanteSollecito != value)
                {
                    RaiseNotifyPropertyChanging("MessaggioBloccanteSollecito");
                    mMessaggioBloccanteSollecito = value;
                    RaiseNotifyPropertyChanged("MessaggioBloccanteSollecito");
                }
            }
        }

        /// <summary>
        /// The column name matches the property name, unlike E_mailPecFatturazioneEl below.
        /// </summary>
        [DataMemberAttribute]
        [Column(Name = "BloccoSollecito")]
        public short BloccoSollecito
        {
            get
            {
                return mBloccoSollecito;
            }
            set
            {
                if (mBloccoSollecito != value)
                {
                    RaiseNotifyPropertyChanging("BloccoSollecito");
                    mBloccoSollecito = value;
                    RaiseNotifyPropertyChanged("BloccoSollecito");
                }
            }
        }

        [DataMemberAttribute]
        [Column(Name = "EmailPecFatturazioneEl")]
        public string E_mailPecFatturazioneEl
        {
            get
            {
                return mE_mailPecFatturazioneEl;
            }
            set
            {
                if (mE_mailPecFatturazioneEl != value)
                {
                    RaiseNotifyPropertyChanging("E_mailPecFatturazioneEl");
                    mE_mailPecFatturazioneEl = value;
                    RaiseNotifyPropertyChanged("E_mailPecFatturazioneEl");
                }
            }
        }

        [DataMemberAttribute]
        public ObservableSlave1N<RigaDestino> RigheDestini { get; set; }

        [DataMemberAttribute]
        public ObservableSlave1N<RigaServiziSpedizione> RigheServiziSpedizione { get; set; }

        [DataMemberAttribute]
        public List<RigaServiziSpedizioneIndirizzoCliente> ServiziIndirizzi { get; set; }

        /// <summary>
        /// Hides the base property with a typed view. The `as` cast yields null when the base holds
        /// some other AltriDati type. OnIsValid and ImpostaConversioneInCliente read it with no
        /// null check, so it must hold an AltriDatiCliente before either runs.
        /// </summary>
        [DataMemberAttribute]
        public new AltriDatiCliente AltriDati
        {
            get
            {
                return base.AltriDati as AltriDatiCliente;
            }
            set
            {
                base.AltriDati = value;
            }
        }

        [DataMemberAttribute]
        [NoTemplate]
        public bool AbilitaGestioneDestini { get; set; }

        [DataMemberAttribute]
        [NoTemplate]
        public bool ClienteDestinoSincronizzato { get; set; }

        [DataMemberAttribute]
        [NoTemplate]
        public int IdAnagraficaClienteFatturazione { get; set; }

        [DataMemberAttribute]
        [NoTemplate]
        public bool AbilitaGestioneDateValidita { get; set; }

        #endregion

        #region Metodi

        /// <summary>
        /// Replaces, rather than merges, the services for one address. For example, with rows for
        /// addresses 1 and 2, a call for address 2 drops every address-2 row and appends
        /// serviziIndirizzo.RigheServizi, while the address-1 rows stay.
        /// </summary>
        public void SetServiziIndirizzi(RigaIndirizzi rigaIndirizzi, ServiziSpedizioneIndirizzoClienteEntity serviziIndirizzo)
        {
            if (ServiziIndirizzi.Count() > 0)
            {
                ServiziIndirizzi.RemoveAll(p => p.IdIndirizzo == rigaIndirizzi.IdIndirizzo);
            }
            ServiziIndirizzi.AddRange(serviziIndirizzo.RigheServizi);
        }

        #endregion

        #region EstroAF

        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the customer ones.
            base.OnIsValid(messageList);

            // When Conai applies with an exemption above zero, the letter date is required. This
            // error is tied to the DataLetteraConai field.
            if (AltriDati.SoggettoConai && AltriDati.PercentualeEsenzioneConai > 0 && DBHelper.IsNullDate(AltriDati.DataLetteraConai))
                messageList.Add(new MessageItem("Impostare la Data Lettera Conai", -1, "Anagrafica.DataLetteraConai", MessageType.Error));

            // Without the Conai flag, any Conai data is an error: for example, a percentage of 10,
            // a letter date, or the modifiable flag.
            if (!AltriDati.SoggettoConai)
            {
                if (AltriDati.PercentualeEsenzioneConai != 0
                || !DBHelper.IsNullDate(AltriDati.DataLetteraConai)
                || AltriDati.PercentualeEsenzioneConaiModificabile)
                    messageList.Add(new MessageItem("Impossibile impostare i dati relativi al Conai senza averne prima abilitato la gestione.", -1, MessageType.Error));
            }

            // The birth and name fields are allowed only for a natural person; a value in any one
            // of them is enough to report the error.
            if (!AltriDati.PersonaFisica)
            {
                if (!String.IsNullOrWhiteSpace(AltriDati.Cognome) || !String.IsNullOrWhiteSpace(AltriDati.Nome) || !String.IsNullOrWhiteSpace(AltriDati.LuogoNascita)
                    || !String.IsNullOrWhiteSpace(AltriDati.ProvinciaNascita) || !DBHelper.IsNullDate(AltriDati.DataDiNascita))
                    messageList.Add(new MessageItem("Non risulta possibile impostare un valore nei seguenti campi Cognome, Nome, Luogo di Nascita, Provincia di Nascita e data di Nascita senza che venga impostato il flag di Persona Fisica.", -1, MessageType.Error));
            }

            // A debtor customer code needs RID authorisation first.
            if (!AltriDati.AutorizzaRID && !String.IsNullOrWhiteSpace(AltriDati.ClienteDebitore))
                messageList.Add(new MessageItem("Impossibile specificare un Codice Cliente Debitore se non viene prima Autorizzato il pagamento tramite RID.", -1, MessageType.Error));

            // Public body and B2B cannot both be set.
            if (AltriDati.SoggettoB2B && AltriDati.EntePubblico)
                messageList.Add(new MessageItem("Non è possibile indicare un'anagrafica sia Ente Pubblico che soggetta a B2B", -1, MessageType.Error));

            // 999 is accepted and 1000 is rejected.
            if (AltriDati.GiorniRitardoDF > 999)
                messageList.Add(new MessageItem("Impossibile impostare un valore superiore a 999 per i giorni di ritardo", -1, MessageType.Error));

            // Whatever CheckEmail rejects adds an error bound to the E_mailPecFatturazioneEl
            // field.
            if (!Common.UtilityGestionale.CheckEmail(E_mailPecFatturazioneEl))
            {
                messageList.Add(new MessageItem("Indirizzo mail Pec Fatturazione Elettronica non valido", -1, "E_mailPecFatturazioneEl", MessageType.Error));
            }

            // Checked only with the SignBook module licensed: a second signatory among
            // RigheRiferimenti requires a first one.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.SignBook))
            {
                if (RigheRiferimenti.Any(a => a.TipoFirmatarioSignBook == Pellarex.Enum.TipoFirmatarioSignBook.Secondo))
                {
                    if (!RigheRiferimenti.Any(a => a.TipoFirmatarioSignBook == Pellarex.Enum.TipoFirmatarioSignBook.Primo))
                    {
                        messageList.Add(new MessageItem("Impostare il Primo Firmatario SignBook", -1, "TipoFirmatarioSignBook", MessageType.Error));
                    }
                }
            }

            #region RigheServiziSpedizione

            // Rows without a service code are reported through CheckValidationRules, which passes
            // each row's position to the message.
            RowValidations rows = new RowValidations();
            rows.Add(new RowValidation<RigaServiziSpedizione>
            {
                Predicate = a => String.IsNullOrWhiteSpace(a.CodServizio) && (a.State != EstroAF.EntityState.Deleted || a.State != EstroAF.EntityState.Unchanged),
                Message = (row, pos) => new MessageItem("Riga: {0} - inserire il servizio", -1, MessageType.Error, pos)
            });

            RigheServiziSpedizione.CheckValidationRules(rows, messageList);

            // Groups the rows by service code and keeps each code seen more than once. For codes
            // A, B, A this gives [A], so one "Servizio A duplicato." message is added.
            var quantita = RigheServiziSpedizione.Select(a => a.CodServizio).GroupBy(b => b).Where(c => c.Count() > 1).Select(d => d.Key).ToList();

            foreach (String codice in quantita)
            {
                messageList.Add(new MessageItem("Servizio {0} duplicato.", -1, MessageType.Error, codice));
            }

            #endregion
        }

        /// <summary>
        /// Extends the list from the base with four more property names instead of replacing it.
        /// </summary>
        protected override List<string> ProprietaDaIgnorare()
        {
            var ignora = base.ProprietaDaIgnorare();
            ignora.Add("IsCliente");
            ignora.Add("MessaggioBloccanteSollecito");
            ignora.Add("BloccoSollecito");
            ignora.Add("CondizionePagamentoNoteCredito");

            return ignora;
        }

        /// <summary>
        /// Marks the conversion and stamps it with the application date of the current user
        /// context, not the system clock.
        /// </summary>
        protected override void ImpostaConversioneInCliente()
        {
            AltriDati.ConvertitoInCliente = true;
            AltriDati.DataConversione = UserContext.Current.DataApplicazione;
        }

        #endregion
    }
}
