/*
 * Carries the settings for printing a receipt on a cash register: a courtesy-receipt flag, the
 * document id, header parameters, the register model and serial port settings, whether the
 * register is connected, and a list of error rows. The constructor starts the error list empty.
 * OnIsValid rejects the entity while the register is not marked as connected.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class StampaScontrinoEntity : AbstractModalEntity
    {
        private bool mScontrinoDiCortesia;

        /// <summary>
        /// Imposta se stampare lo scontrino come scontrino di cortesia
        /// </summary>
        [DataMember]
        public bool ScontrinoDiCortesia
        {
            get { return mScontrinoDiCortesia; }
            set
            {
                if (mScontrinoDiCortesia != value)
                {
                    RaiseNotifyPropertyChanging("ScontrinoDiCortesia");
                    mScontrinoDiCortesia = value;
                    RaiseNotifyPropertyChanged("ScontrinoDiCortesia");
                }
            }
        }

        private ObservableList<RigaErroreStampaScontrini> mRigaErrore;

        /// <summary>
        /// Lista degli errori riscontrati durante la stampa di uno scontrini.
        /// </summary>
        [DataMember]
        public ObservableList<RigaErroreStampaScontrini> RigheErrore
        {
            get { return mRigaErrore; }
            set
            {
                // Compares list references, so items added to the current list do not raise this
                // notification; only replacing the whole list does.
                if (mRigaErrore != value)
                {
                    RaiseNotifyPropertyChanging("RigheErrore");
                    mRigaErrore = value;
                    RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }

        /// <summary>
        /// Imposta se la cassa tramite seriale è connessa
        /// </summary>
        [DataMember]
        public bool CassaConnessa { get; set; }

        /// <summary>
        /// Idenitificativo del documento da stampare.
        /// </summary>
        [DataMember]
        public int IdDocumento { get; set; }

        // Dati dell'intestatazione
        [DataMember]
        public ParametriScontrini ParametriScontrini { get; set; }

        // Dati della cassa
        [DataMember]
        public ModelloCassa ModelloCassa { get; set; }
        [DataMember]
        public PortaCOMCassa PortaCOMCassa { get; set; }
        [DataMember]
        public VelocitaCOMCassa VelocitaCOMCassa { get; set; }

        public StampaScontrinoEntity()
        {
            // Goes through the setter, so the notifications fire once during construction. A
            // DataContract deserializer does not run constructors, so a deserialized instance
            // takes RigheErrore from the payload instead.
            RigheErrore = new ObservableList<RigaErroreStampaScontrini>();
        }

        protected override void OnIsValid(MessageList messageList)
        {
            // CassaConnessa is a plain flag set by callers: when false, the single error is added
            // whatever the other settings are; when true, this check adds nothing, and the port,
            // speed and model are not checked.
            if (!CassaConnessa)
                messageList.Add(new MessageItem("Cassa non connessa.\nNon è possibile procedere alla stampa dello scontrino.", -1, MessageType.Error));
        }
    }
}
