/*
 * Parameters for a document-conversion wizard that bills interventions. It is built on
 * DocumentMorphingEntity and goes through Filtri, Selezione, Simulazione, ListaControllo and
 * Esito. The constructor switches on billing mode, and several overrides pin base values: the
 * origin document type is always DDTEmesso and heads are always shown. SetCriteriTraformazione and
 * CreaListaCriteriTrasformazione keep RegistraMagazzino in step with the conversion criteria,
 * copying it in from the criteria and out to the criteria list. CheckDateDocumento checks a
 * proposed document date and registration date against DataDocumentoA and collects errors in a
 * MessageList instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FatturazioneInterventiEntity : DocumentMorphingEntity
    {
        #region Constants
        // Wizard steps and parameter groups, named as in DocumentMorphingEntity, whose
        // parameters sit in the "Filtri" and "Selezioni" groups. A parameter takes the name of
        // the property it is set on.
        private const string Name_StepFilters = "Filtri";
        private const string Name_StepSelections = "Selezione";
        private const string Name_StepSimulation = "Simulazione";
        private const string Name_StepCheckList = "ListaControllo";
        private const string Name_StepResult = "Esito";

        private const string Name_GroupFilters = "Filtri";
        private const string Name_GroupSelections = "Selezioni";

        private const string Name_FieldTipoDocumento = "TipoDocumentoOrigine";
        private const string Name_FieldTipoDocumentoDestinazione = "TipoDocumentoDestinazione";
        private const string Name_FieldCondizioneFornitura = "CondizioneGeneraleFornitura";
        #endregion

        #region Constructor
        /// <summary>
        /// Sets base-class members at construction. DataContractSerializer does not run
        /// constructors, so a deserialized instance does not get these values from here.
        /// </summary>
        public FatturazioneInterventiEntity()
        {
            this.ConsideraNoteDocumento = true;
            IsFatturazione = true;
            this.Ordinamento = 0;
        }

        #endregion

        #region Data members
        /// <summary>
        /// Re-declared only to attach the parameter and DynamicDate attributes; the value is still
        /// stored by the base property.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public override DateTime DataDocumentoDa
        {
            get { return base.DataDocumentoDa; }
            set { base.DataDocumentoDa = value; }
        }

        /// <summary>
        /// The default is NextMonth, and CheckDateDocumento measures both proposed dates against
        /// this value.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = "")]
        [DynamicDate(DefaultValue = DynamicDateValues.NextMonth)]
        public override DateTime DataDocumentoA
        {
            get { return base.DataDocumentoA; }
            set { base.DataDocumentoA = value; }
        }

        /// <summary>
        /// The getter always returns DDTEmesso and the setter discards its argument, so assignments
        /// from callers or from deserialization change nothing and raise no notification.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldTipoDocumento)]
        public override TipologiaDocumento TipoDocumentoOrigine
        {
            get { return TipologiaDocumento.DDTEmesso; }
            set { }
        }

        /// <summary>
        /// Always true, and the empty protected setter ignores any write.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = "")]
        public override bool VisualizzaTeste
        {
            get { return true; }
            protected set { }
        }

        /// <summary>
        /// A plain auto-property: it is serialized, but it is not a parameter and raises no
        /// notification.
        /// </summary>
        [DataMember]
        public string DatiCreazioneDocumentoFatturazione { get; set; }

        /// <summary>
        /// A filter flag that is false until set.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = "")]
        public bool DDTNonRegistratiMagazzino
        {
            get { return mDDTNonRegistratiMagazzino; }
            set
            {
                if (mDDTNonRegistratiMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("DDTNonRegistratiMagazzino");
                    mDDTNonRegistratiMagazzino = value;
                    RaiseNotifyPropertyChanged("DDTNonRegistratiMagazzino");
                }
            }
        }

        /// <summary>
        /// Overrides the base property with its own backing field, so this class keeps the value
        /// itself. Reads through a base-typed reference still reach this override.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldTipoDocumentoDestinazione)]
        public override TipologiaDocumento TipoDocumentoDestinazione
        {
            get { return this.mTipoDocumentoDestinazione; }
            set
            {
                if (this.mTipoDocumentoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    this.mTipoDocumentoDestinazione = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }

        /// <summary>
        /// Lives in the Selezioni group. SetCriteriTraformazione may overwrite it from the
        /// criteria, and CreaListaCriteriTrasformazione copies it into the first criteria entry.
        /// </summary>
        [DataMember]
        [DataParameter(Group = Name_GroupSelections, Name = "")]
        public bool RegistraMagazzino
        {
            get { return mRegistraMagazzino; }
            set
            {
                if (mRegistraMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("RegistraMagazzino");
                    mRegistraMagazzino = value;
                    RaiseNotifyPropertyChanged("RegistraMagazzino");
                }
            }
        }

        /// <summary>
        /// Filter text capped at 10 characters, like CondizioneGeneraleFornitura.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = Name_GroupFilters, Name = "")]
        public string ClasseIntervento
        {
            get { return mClasseIntervento; }
            set
            {
                if (mClasseIntervento != value)
                {
                    RaiseNotifyPropertyChanging("ClasseIntervento");
                    mClasseIntervento = value;
                    RaiseNotifyPropertyChanged("ClasseIntervento");
                }
            }
        }

        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = Name_GroupFilters, Name = Name_FieldCondizioneFornitura)]
        public string CondizioneGeneraleFornitura
        {
            get { return mCondizioneGeneraleFornitura; }
            set
            {
                if (mCondizioneGeneraleFornitura != value)
                {
                    RaiseNotifyPropertyChanging("CondizioneGeneraleFornitura");
                    mCondizioneGeneraleFornitura = value;
                    RaiseNotifyPropertyChanged("CondizioneGeneraleFornitura");
                }
            }
        }

        /// <summary>
        /// A serialized flag without DataParameter, so it is not published as a parameter.
        /// </summary>
        [DataMember]
        public bool ClientiBloccati
        {
            get { return mClientiBloccati; }
            set
            {
                if (mClientiBloccati != value)
                {
                    RaiseNotifyPropertyChanging("ClientiBloccati");
                    mClientiBloccati = value;
                    RaiseNotifyPropertyChanged("ClientiBloccati");
                }
            }
        }

        /// <summary>
        /// Only a different instance raises notifications; changes to the rows of the current table
        /// do not.
        /// </summary>
        [DataMember]
        public TempTable1N DocumentMorphing
        {
            get { return this.mDocumentMorphing; }
            set
            {
                if (!Object.ReferenceEquals(this.mDocumentMorphing, value))
                {
                    RaiseNotifyPropertyChanging("DocumentMorphing");
                    this.mDocumentMorphing = value;
                    RaiseNotifyPropertyChanged("DocumentMorphing");
                }
            }
        }

        /// <summary>
        /// Has no equality check and no notification, and stays null until assigned.
        /// </summary>
        [DataMember]
        public List<DocumentMorphingDatiModificabili> DatiModificabili
        {
            get { return this.mDatiModificabili; }
            set { this.mDatiModificabili = value; }
        }
        #endregion

        #region Clone members
        /// <summary>
        /// Not a DataMember, so DataContractSerializer leaves it out. It carries NoTemplate and
        /// starts at DateTime.MinValue.
        /// </summary>
        [NoTemplate]
        public DateTime DataRegistrazioneInput
        {
            get { return this.mDataRegistrazioneInput; }
            set
            {
                if (mDataRegistrazioneInput != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneInput");
                    mDataRegistrazioneInput = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneInput");
                }
            }
        }
        #endregion

        #region Public members
        /// <summary>
        /// The base criteria are applied first. When applicaDefault is true, RegistraMagazzino and
        /// StampaSchedaTrasporto are then overwritten from criteriTrasformazione, which must then
        /// be non-null. When applicaDefault is false, both keep their current values.
        /// </summary>
        public override void SetCriteriTraformazione(CriteriTrasformazione criteriTrasformazione, bool applicaDefault)
        {
            base.SetCriteriTraformazione(criteriTrasformazione, applicaDefault);

            if (applicaDefault == true)
            {
                this.RegistraMagazzino = criteriTrasformazione.RegistraMagazzino;
                this.StampaSchedaTrasporto = criteriTrasformazione.StampaSchedaTrasporto;
            }
        }

        /// <summary>
        /// Each problem becomes an Error MessageItem added to messageList, which must not be null.
        /// Nothing is thrown and both dates are always checked, so one call can add up to four
        /// messages.
        /// </summary>
        public void CheckDateDocumento(MessageList messageList, DateTime dataDocumento, DateTime dataRegistrazione)
        {
            if (DBHelper.IsNullDate(dataDocumento) == false)
            {
                // Compare is above zero only when DataDocumentoA is later, so a date equal to
                // DataDocumentoA passes. Time of day counts too. Example: with DataDocumentoA on
                // 15 March and dataDocumento on 10 March, this error is added.
                if (DateTime.Compare(this.DataDocumentoA, dataDocumento) > 0)
                {
                    messageList.Add(new MessageItem("La data documento deve essere successiva alla data sino alla quale includere i documenti", -1, "DataDocumento", MessageType.Error));
                }

                // A date in the same month and year as DataDocumentoA skips the second check
                // entirely.
                if (this.DataDocumentoA.Month != dataDocumento.Month || this.DataDocumentoA.Year != dataDocumento.Year)
                {
                    // Otherwise the gap is measured from the date DateUtility.UltimoGiornoMese
                    // returns for DataDocumentoA and may be at most 16 days. Example with midnight
                    // times: if that date is 31 March, 16 April passes because exactly 16 days is
                    // not greater, while 20 April, 20 days later, adds the error.
                    if (dataDocumento.Subtract(DateUtility.UltimoGiornoMese(this.DataDocumentoA)) > new TimeSpan(16, 0, 0, 0))
                    {
                        messageList.Add(new MessageItem("La data documento non è congruente con le date impostate nei filtri", -1, "DataDocumento", MessageType.Error));
                    }
                }
            }
            else
            {
                // Reached when DBHelper.IsNullDate treats dataDocumento as empty; no other check
                // runs on that date.
                messageList.Add(new MessageItem("Data documento non specificata", -1, "DataDocumento", MessageType.Error));
            }

            if (DBHelper.IsNullDate(dataRegistrazione) == false)
            {
                // The registration date goes through the same two checks with the same 16 day
                // limit, and its errors are reported under the DataRegistrazione key.
                if (DateTime.Compare(this.DataDocumentoA, dataRegistrazione) > 0)
                {
                    messageList.Add(new MessageItem("La data registrazione deve essere successiva alla data sino alla quale includere i documenti", -1, "DataRegistrazione", MessageType.Error));
                }

                if (this.DataDocumentoA.Month != dataRegistrazione.Month || this.DataDocumentoA.Year != dataRegistrazione.Year)
                {
                    if (dataRegistrazione.Subtract(DateUtility.UltimoGiornoMese(this.DataDocumentoA)) > new TimeSpan(16, 0, 0, 0))
                    {
                        messageList.Add(new MessageItem("La data registrazione non è congruente con le date impostate nei filtri ", -1, "DataRegistrazione", MessageType.Error));
                    }
                }
            }
            else
            {
                messageList.Add(new MessageItem("Data registrazione non specificata", -1, "DataRegistrazione", MessageType.Error));
            }
        }
        /// <summary>
        /// Lets the base build the list first, then writes this entity's RegistraMagazzino into the
        /// entry at index 0, which the base call must have created. Other entries stay as the base
        /// built them.
        /// </summary>
        public override void CreaListaCriteriTrasformazione()
        {
            base.CreaListaCriteriTrasformazione();
            this.CriteriTrasformazioneInfoList[0].RegistraMagazzino = RegistraMagazzino;
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Adds nothing to the base validation, and CheckDateDocumento is not called here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// The order of the list is the order of the five wizard steps.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { Name_StepFilters, Name_StepSelections, Name_StepSimulation, Name_StepCheckList, Name_StepResult };
        }

        #endregion

        #region Private members
        /// <summary>
        /// Backing fields stay at their type defaults until set: false flags, null strings, null
        /// table and list, and DateTime.MinValue.
        /// </summary>
        private bool mDDTNonRegistratiMagazzino;
        private TipologiaDocumento mTipoDocumentoDestinazione;
        private bool mRegistraMagazzino;
        private string mClasseIntervento;
        private string mCondizioneGeneraleFornitura;
        private bool mClientiBloccati;
        private TempTable1N mDocumentMorphing;
        private List<DocumentMorphingDatiModificabili> mDatiModificabili;
        private DateTime mDataRegistrazioneInput;
        #endregion

    }

    #region Serialization Entities 

    /// <summary>
    /// Parametri di apertura per la fatturazione interventi 
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriAperturaFatturazioneInterventi
    {
        /// <summary>
        /// Plain serializable values for opening the billing: auto-properties with no change
        /// notification.
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public string NumeroDocumento { get; set; }
    }
    #endregion
}
