/*
 * Gathers the options and context for a receipt transformation request: document property and
 * numbering class, flags for blocking warnings, customer charges and printing, error rows, and
 * plain identifiers and flags such as IdDocumento, IdAnagrafica and IsFattura. OnIsValid requires
 * the property and the numbering class to be non-blank. The notifying properties raise events only
 * on real changes, while the trailing auto-properties change silently.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class TrasformaScontrinoEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields for the six notifying properties; the plain auto-properties at the end
        /// keep their own hidden fields.
        /// </summary>
        private string mProprietaDocumento;
        private string mClasseNumerazione;
        private bool mWarningBloccanti;
        private bool mApplicaSpeseCliente;
        private bool mStampaDocumento;
        private ObservableList<RigaErrore> mRigaErrore;

        public TrasformaScontrinoEntity()
        {

        }

        /// <summary>
        /// Whitespace-only values count as blank, so "   " for either field yields an error, and
        /// both errors are added when both fields are blank.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (String.IsNullOrWhiteSpace(this.ProprietaDocumento))
                messageList.Add(new MessageItem("Impostare la Proprieta della Fattura Emessa", -1, @"ProprietaFattura", MessageType.Error));

            if (String.IsNullOrWhiteSpace(this.ClasseNumerazione))
                messageList.Add(new MessageItem("Impostare il Sezionale Iva", -1, @"SezionaleIva", MessageType.Error));
        }

        [DataMember]
        [Required]
        public string ProprietaDocumento
        {
            get { return mProprietaDocumento; }
            set
            {
                // Strings compare by content, so assigning an equal string leaves both the field
                // and the events untouched.
                if (mProprietaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("ProprietaDocumento");
                    mProprietaDocumento = value;
                    this.RaiseNotifyPropertyChanged("ProprietaDocumento");
                }
            }
        }

        [DataMember]
        [Required]
        public string ClasseNumerazione
        {
            get { return mClasseNumerazione; }
            set
            {
                if (mClasseNumerazione != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseNumerazione");
                    mClasseNumerazione = value;
                    this.RaiseNotifyPropertyChanged("ClasseNumerazione");
                }
            }
        }

        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                // Bool setters fire only on a flip: setting true over true is silent.
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }



        [DataMember]
        public bool ApplicaSpeseCliente
        {
            get { return mApplicaSpeseCliente; }
            set
            {
                if (mApplicaSpeseCliente != value)
                {
                    this.RaiseNotifyPropertyChanging("ApplicaSpeseCliente");
                    mApplicaSpeseCliente = value;
                    this.RaiseNotifyPropertyChanged("ApplicaSpeseCliente");
                }
            }
        }

        [DataMember]
        public bool StampaDocumento
        {
            get { return mStampaDocumento; }
            set
            {
                if (mStampaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("StampaDocumento");
                    mStampaDocumento = value;
                    this.RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get { return mRigaErrore; }
            set
            {
                // Replacing the error list raises the events; rows added to or removed from the
                // existing list do not pass through this setter.
                if (mRigaErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheErrore");
                    mRigaErrore = value;
                    this.RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }

        /// <summary>
        /// From here on the properties are auto-implemented: they serialize like the rest, but
        /// assigning them raises no PropertyChanging or PropertyChanged notification.
        /// </summary>
        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public bool MagazzinoAggiornato { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public bool FromPuntoVendita { get; set; }

        [DataMember]
        public bool IsFattura { get; set; }

        [DataMember]
        public bool ValoreUnitarioIvato { get; set; }
    }
}
