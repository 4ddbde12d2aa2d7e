/*
 * Holds what the price-list mailing wizard carries between its steps and across the data contract:
 * filters, template and send settings, four attachments, extra DMS attachment rows, per-address
 * mail overrides and the temporary tables for each stage. Every member marked DataMember is
 * serialized, so a value set on one side reaches the other only if it is marked. GetEntityStates
 * fixes the step sequence, and the base wizard's CurrentState moves through it. OnIsValid reads
 * CurrentState and IdTemplate and appends to a MessageList that the caller supplies and owns.
 */
#region Using Statements

using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Listini
{
    /// <summary>
    /// Wizard state for e-mailing price lists; the step order comes from GetEntityStates. Each
    /// bound property raises Changing before the store and Changed after it, and only when the
    /// value differs, so assigning the same value raises nothing.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class InvioMailListiniEntity : AbstractWizardEntity
    {
        #region Initialization

        /// <summary>
        /// DataContractSerializer does not run constructors when deserializing, so after a WCF call
        /// these two collections hold only what was sent and can be null.
        /// </summary>
        public InvioMailListiniEntity()
        {
            // Starts empty so code working on a new instance can add entries without a null check.
            // It is an auto-property, so assigning a whole new dictionary raises no notification.
            MailModificate = new Dictionary<KeyMailListinoModificate, String>();
            // Same rule as MailModificate: empty on construction, and replacing it is silent. Only
            // changes made through the list itself can be observed, and only if ObservableList
            // reports them.
            RigheAllegatiDMS = new ObservableList<InvioAllegatoDMS>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Starts at the enum's zero value until something assigns it, and nothing in this class
        /// rejects that value.
        /// </summary>
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        [DataMemberAttribute]
        [DataParameterAttribute(Group = "Filtri, Impostazioni", Name = "")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Starts at 0, and OnIsValid never checks it, so a zero id passes validation here.
        /// </summary>
        private Int32 mIdAnagrafica;
        [DataMemberAttribute]
        [DataParameterAttribute(Group = "Filtri, Impostazioni", Name = "")]
        public Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// DynamicDateAttribute supplies today as the default; the backing field alone starts at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataRiferimento;
        [DataMemberAttribute]
        [DataParameterAttribute(Group = "LocationParameters", Name = "DataRiferimento")]
        [DynamicDateAttribute(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRiferimento
        {
            get { return mDataRiferimento; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // instant as Local after it was Unspecified stores nothing and raises no events,
                // so the stored Kind stays the old one.
                if (mDataRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("DataRiferimento");
                    mDataRiferimento = value;
                    RaiseNotifyPropertyChanged("DataRiferimento");
                }
            }
        }

        /// <summary>
        /// Stored flag only; no member of this class reads it or changes other values when it
        /// flips.
        /// </summary>
        private Boolean mListinoIvato;
        [DataMemberAttribute]
        [DataParameterAttribute(Group = "LocationParameters", Name = "Ivato")]
        public Boolean ListinoIvato
        {
            get { return mListinoIvato; }
            set
            {
                if (mListinoIvato != value)
                {
                    RaiseNotifyPropertyChanging("ListinoIvato");
                    mListinoIvato = value;
                    RaiseNotifyPropertyChanged("ListinoIvato");
                }
            }
        }

        /// <summary>
        /// Only stored and serialized here. OnIsValid does not consult it, so a true value does not
        /// add a message through this class.
        /// </summary>
        private Boolean mWarningBloccanti;
        [DataMemberAttribute]
        public Boolean WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Zero means no template chosen; OnIsValid rejects it while in the Filtri step.
        /// </summary>
        private Int32 mIdTemplate;
        [DataMemberAttribute]
        public Int32 IdTemplate
        {
            get { return mIdTemplate; }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");
                }
            }
        }

        /// <summary>
        /// Not validated here; any string, including null, is accepted.
        /// </summary>
        private String mIndirizzoReplyTo;
        [DataMemberAttribute]
        public String IndirizzoReplyTo
        {
            get { return mIndirizzoReplyTo; }
            set
            {
                // String inequality compares text, not instances, so assigning equal text in a new
                // string raises nothing. Null and the empty string differ, though, so switching
                // between them raises both events.
                if (mIndirizzoReplyTo != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoReplyTo");
                    mIndirizzoReplyTo = value;
                    RaiseNotifyPropertyChanged("IndirizzoReplyTo");
                }
            }
        }

        /// <summary>
        /// Send time is kept as plain text; this type enforces no format.
        /// </summary>
        private String mOraInvio;
        [DataMemberAttribute]
        public String OraInvio
        {
            get { return mOraInvio; }
            set
            {
                if (mOraInvio != value)
                {
                    RaiseNotifyPropertyChanging("OraInvio");
                    mOraInvio = value;
                    RaiseNotifyPropertyChanged("OraInvio");
                }
            }
        }

        /// <summary>
        /// Kept apart from IdTemplate. No code here sets it when IdTemplate changes, and OnIsValid
        /// checks IdTemplate, not this flag.
        /// </summary>
        private Boolean mTemplateFound;
        [DataMemberAttribute]
        public Boolean TemplateFound
        {
            get { return mTemplateFound; }
            set
            {
                if (mTemplateFound != value)
                {
                    RaiseNotifyPropertyChanging("TemplateFound");
                    mTemplateFound = value;
                    RaiseNotifyPropertyChanged("TemplateFound");
                }
            }
        }

        /// <summary>
        /// The four Allegato strings each sit beside a BinaryResultAllegato member of the same
        /// number, but nothing links them. Changing a name leaves its binary content as it was, and
        /// the reverse holds too.
        /// </summary>
        private String mAllegato1;
        [DataMemberAttribute]
        [NoTemplate]
        public String Allegato1
        {
            get { return mAllegato1; }
            set
            {
                if (mAllegato1 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato1");
                    mAllegato1 = value;
                    RaiseNotifyPropertyChanged("Allegato1");
                }
            }
        }

        private String mAllegato2;
        [DataMemberAttribute]
        [NoTemplate]
        public String Allegato2
        {
            get { return mAllegato2; }
            set
            {
                if (mAllegato2 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato2");
                    mAllegato2 = value;
                    RaiseNotifyPropertyChanged("Allegato2");
                }
            }
        }

        private String mAllegato3;
        [DataMemberAttribute]
        [NoTemplate]
        public String Allegato3
        {
            get { return mAllegato3; }
            set
            {
                if (mAllegato3 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato3");
                    mAllegato3 = value;
                    RaiseNotifyPropertyChanged("Allegato3");
                }
            }
        }

        private String mAllegato4; 
        [DataMemberAttribute]
        [NoTemplate]
        public String Allegato4
        {
            get { return mAllegato4; }
            set
            {
                if (mAllegato4 != value)
                {
                    RaiseNotifyPropertyChanging("Allegato4");
                    mAllegato4 = value;
                    RaiseNotifyPropertyChanged("Allegato4");
                }
            }
        }

        /// <summary>
        /// These and the members below are auto-properties, so replacing them raises no change
        /// notification.
        /// </summary>
        [DataMemberAttribute]
        public BinaryResultEntity BinaryResultAllegato1 { get; set; }

        [DataMemberAttribute]
        public BinaryResultEntity BinaryResultAllegato2 { get; set; }

        [DataMemberAttribute]
        public BinaryResultEntity BinaryResultAllegato3 { get; set; }

        [DataMemberAttribute]
        public BinaryResultEntity BinaryResultAllegato4 { get; set; }

        /// <summary>
        /// Keys compare by reference, since KeyMailListinoModificate does not override Equals or
        /// GetHashCode. A lookup needs the same key instance, and a new key with an equal
        /// IdAnagrafica adds a separate entry.
        /// </summary>
        [DataMemberAttribute]
        public Dictionary<KeyMailListinoModificate, String> MailModificate { get; set; }

        /// <summary>
        /// Auto-property with no notification; nothing in this class sets or reads it.
        /// </summary>
        [DataMemberAttribute]
        public EMailEntity MailEntitySimulazione { get; set; }
        
        /// <summary>
        /// A different object from the messageList parameter that OnIsValid fills. Nothing here
        /// copies validation messages into this property.
        /// </summary>
        [DataMemberAttribute]
        public MessageList MessageList { get; set; }

        [DataMemberAttribute]
        public ObservableList<InvioAllegatoDMS> RigheAllegatiDMS { get; set; }
        #endregion

        #region TempTable Properties

        /// <summary>
        /// Shares its name with the second wizard step in GetEntityStates. The setter's test uses
        /// the != operator on TempTable, so any operator TempTable defines decides what counts as a
        /// change.
        /// </summary>
        private TempTable mSelezione;
        [DataMemberAttribute]
        public TempTable Selezione
        {
            get { return mSelezione; }
            set 
            {
                if (mSelezione != value)
                {
                    RaiseNotifyPropertyChanging("Selezione");
                    mSelezione = value;
                    RaiseNotifyPropertyChanged("Selezione");
                }
            }
        }

        /// <summary>
        /// Shares its name with the third wizard step. It has the same guarded setter pattern as
        /// Selezione, and assigning null over a table raises both events.
        /// </summary>
        private TempTable mSimulazione;
        [DataMemberAttribute]
        public TempTable Simulazione
        {
            get { return mSimulazione; }
            set
            {
                if (mSimulazione != value)
                {
                    RaiseNotifyPropertyChanging("Simulazione");
                    mSimulazione = value;
                    RaiseNotifyPropertyChanged("Simulazione");
                }

            }
        }

        /// <summary>
        /// Together with EsitoNegativo, these are the only properties here with ColumnAttribute,
        /// each named after the property.
        /// </summary>
        private TempTable mEsitoPositivo;
        [DataMemberAttribute]
        [ColumnAttribute(Name = "EsitoPositivo")]
        public TempTable EsitoPositivo
        {
            get { return mEsitoPositivo; }
            set
            {
                if (mEsitoPositivo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoPositivo");
                    mEsitoPositivo = value;
                    RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Unlike the other three tables, this one is declared as TempTable1N. Code that handles
        /// all four tables alike must allow for the different type.
        /// </summary>
        private TempTable1N mEsitoNegativo;
        [DataMemberAttribute]
        [ColumnAttribute(Name = "EsitoNegativo")]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (mEsitoNegativo != value)
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion

        #region Presentation Logic
        /// <summary>
        /// Appends and never clears, so messages already in the caller's list stay in place. For
        /// example, with CurrentState "Filtri" and IdTemplate 0, whatever the base adds comes
        /// first, then one template message. With CurrentState "Selezione" and IdTemplate 0,
        /// nothing is added here. The state test is an ordinal, case-sensitive string compare, so a
        /// state spelled "filtri" would skip the check.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base checks run first, so their messages come before the template message.
            base.OnIsValid(messageList);

            // The check applies only in the Filtri step; other steps accept IdTemplate 0.
            if (CurrentState == "Filtri" && IdTemplate == 0)
            {
                // The message text and its second argument are passed as they stand. This is the
                // only message this class adds.
                messageList.Add(new MessageItem("Impostare il Modello Invio Mail", -1));
            }
        }

        /// <summary>
        /// Builds a new list on every call, so a caller that changes the returned list does not
        /// alter the steps seen by later calls. Index 0, "Filtri", is the step where the template
        /// check applies.
        /// </summary>
        protected override List<String> GetEntityStates()
        {
            // Wizard steps in order. OnIsValid matches "Filtri" by string, so renaming a state
            // here must be mirrored there.
            return new List<String>(new String[] { "Filtri", "Selezione", "Simulazione", "ListaControllo", "Esito" });
        }
        #endregion
    }

}
