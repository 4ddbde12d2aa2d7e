/*
 * Carries the settings for importing a Trasferta into a timesheet: the timesheet id and its
 * highest row id, the trasferta id, a date range, the operaio, two flags for GeneraRigheOrdinarie
 * and GeneraRigheViaggio, and default regime-orario codes with their descriptions. Each scalar
 * field with a backing field raises a property-changing and a property-changed notification around
 * every real change. The Inquadramento, Personale and Trasferta objects are attached through their
 * Set methods. OnIsValid lists the conditions the entity must meet before it is accepted.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{
    [DataContractAttribute]
    public class ImportazioneTrasfertaTimeSheetEntity : AbstractModalEntity
    {     

        /// <summary>
        /// These three objects have protected setters, so code outside the class hierarchy can
        /// attach them only through SetInquadramento, SetPersonale and SetTrasferta; as DataMembers
        /// they are still serialized with the entity.
        /// </summary>
        [DataMember]
        public Inquadramento InquadramentoEDI { get; protected set; }
        [DataMember]
        public Personale PersonaleEDI { get; protected set; }
        [DataMember]
        public Trasferta TrasfertaEDI
        { get; protected set; }

        /// <summary>
        /// Each failed check adds its own message, so one call can report both problems at once;
        /// this override does not call base.OnIsValid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Zero is the int default, so an entity whose IdTrasferta was never assigned fails
            // this check.
            if (IdTrasferta == 0)
                messageList.Add(new MessageItem("Impostare la trasferta", -1));

            // The message is added only when both flags are false; either one set to true is
            // enough to pass.
            if (!GeneraRigheOrdinarie && !GeneraRigheViaggio)
                messageList.Add(new MessageItem("Selezionare almeno un tipo di Generazione", -1));
        }

        /// <summary>
        /// Backing field; the setter compares the incoming value against it, so assigning the
        /// current value again raises no notification.
        /// </summary>
        int mIdTimeSheet;
        [DataMember]
        public int IdTimeSheet
        {
            get
            {
                return mIdTimeSheet;
            }
            set
            {
                if (mIdTimeSheet != value)
                {
                    // Changing is raised before the field is written and Changed after, so a
                    // listener on Changing still reads the old value.
                    RaiseNotifyPropertyChanging("IdTimeSheet");
                    mIdTimeSheet = value;
                    RaiseNotifyPropertyChanged("IdTimeSheet");
                }
            }
        }

        int mMaxIdRigaTimeSheet;
        [DataMember]
        public int MaxIdRigaTimeSheet
        {
            get
            {
                return mMaxIdRigaTimeSheet;
            }
            set
            {
                if (mMaxIdRigaTimeSheet != value)
                {
                    RaiseNotifyPropertyChanging("MaxIdRigaTimeSheet");
                    mMaxIdRigaTimeSheet = value;
                    RaiseNotifyPropertyChanged("MaxIdRigaTimeSheet");
                }
            }
        }

        int mIdTrasferta;
        [DataMember]
        public int IdTrasferta
        {
            get
            {
                return mIdTrasferta;
            }
            set
            {
                if (mIdTrasferta != value)
                {
                    RaiseNotifyPropertyChanging("IdTrasferta");
                    mIdTrasferta = value;
                    RaiseNotifyPropertyChanged("IdTrasferta");
                }
            }
        }

        System.DateTime mDataInizio;
        [DataMember]
        public System.DateTime DataInizio
        {
            get
            {
                return mDataInizio;
            }
            set
            {
                if (mDataInizio != value)
                {
                    RaiseNotifyPropertyChanging("DataInizio");
                    mDataInizio = value;
                    RaiseNotifyPropertyChanged("DataInizio");
                }
            }
        }

        /// <summary>
        /// DataFine is the only property here that also carries a Column attribute.
        /// </summary>
        System.DateTime mDataFine;
        [DataMember]
        [Column(Name = "DataFine")]
        public System.DateTime DataFine
        {
            get
            {
                return mDataFine;
            }
            set
            {
                if (mDataFine != value)
                {
                    RaiseNotifyPropertyChanging("DataFine");
                    mDataFine = value;
                    RaiseNotifyPropertyChanged("DataFine");
                }
            }
        }

        string mOperaio;
        [DataMember]
        public string Operaio
        {
            get
            {
                return mOperaio;
            }
            set
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
        }

        bool mGeneraRigheViaggio;
        [DataMember]
        public bool GeneraRigheViaggio
        {
            get
            {
                return mGeneraRigheViaggio;
            }
            set
            {
                if (mGeneraRigheViaggio != value)
                {
                    RaiseNotifyPropertyChanging("GeneraRigheViaggio");
                    mGeneraRigheViaggio = value;
                    RaiseNotifyPropertyChanged("GeneraRigheViaggio");
                }
            }
        }

        bool mGeneraRigheOrdinarie;
        [DataMember]
        public bool GeneraRigheOrdinarie
        {
            get
            {
                return mGeneraRigheOrdinarie;
            }

            set
            {
                if (mGeneraRigheOrdinarie != value)
                {
                    RaiseNotifyPropertyChanging("GeneraRigheOrdinarie");
                    mGeneraRigheOrdinarie = value;
                    RaiseNotifyPropertyChanged("GeneraRigheOrdinarie");
                }
            }
        }

        /// <summary>
        /// The default regime-orario codes and descriptions are auto-properties, so assigning them
        /// raises no change notification, unlike the backed fields above.
        /// </summary>
        [DataMember]
        public string DefaultRegimeOrarioStandard { get; set; }
        [DataMember]
        public string DescrizioneDefaultRegimeOrarioStandard { get; set; }

        [DataMember]
        public string DefaultRegimeOrarioViaggio { get; set; }
        [DataMember]
        public string DefaultRegimeOrarioViaggioAndata { get; set; }
        [DataMember]
        public string DefaultRegimeOrarioViaggioRitorno { get; set; }
        [DataMember]
        public string DescrizioneDefaultRegimeOrarioViaggio { get; set; }
        [DataMember]
        public string DescrizioneDefaultRegimeOrarioViaggioAndata { get; set; }
        [DataMember]
        public string DescrizioneDefaultRegimeOrarioViaggioRitorno { get; set; }
                

        /// <summary>
        /// Each Set method stores the given reference as is; passing null clears it.
        /// </summary>
        public void SetInquadramento(Inquadramento inquadramento)
        {
            InquadramentoEDI = inquadramento;
        }

        public void SetTrasferta(Trasferta trasferta)
        {
            TrasfertaEDI = trasferta;
        }

        public void SetPersonale(Personale personale)
        {
            PersonaleEDI = personale;
        }
    }
}
