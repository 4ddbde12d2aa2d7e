/*
 * Holds the settings for a request tied to a contract through IdContratto: the VAT register and
 * property to use, the numbering and posting flags, whether warnings block, and a list of error
 * rows. Callers can fill the two flags from an OperazioniDocumenti value with
 * SetOperazioniDocumenti. OnIsValid reports a blank property or a blank VAT register as errors.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = @"http://www.pellarex.it/entity")]
    public class CreaFatturaPrepagatoDaContrattoEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties below; each setter compares against its
        /// field before writing, so events fire only on a real change.
        /// </summary>
        private string mSezionaleIva;
        private string mProprieta;
        private bool mWarningBloccanti;
        private bool mNumeraDocumento;
        private bool mRegistraDocumento;
        private ObservableList<RigaErrore> mRigaErrore;

        public CreaFatturaPrepagatoDaContrattoEntity()
        {

        }

        /// <summary>
        /// A plain auto-property: assigning it raises no change events and, unlike
        /// SetOperazioniDocumenti, does not touch NumeraDocumento or RegistraDocumento.
        /// </summary>
        [DataMember]
        public Pellarex.Common.OperazioniDocumenti OperazioniDocumenti { get; set; }

        [DataMember]
        [Required]
        public string SezionaleIva
        {
            get { return mSezionaleIva; }
            set
            {
                // String != compares contents, so writing "A" over an existing "A" raises no
                // events.
                if (mSezionaleIva != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleIva");
                    mSezionaleIva = value;
                    this.RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        [DataMember]
        [Required]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    this.RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        [DataMember]
        public bool NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if (mNumeraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        [DataMember]
        public bool RegistraDocumento
        {
            get { return mRegistraDocumento; }
            set
            {
                if (mRegistraDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    this.RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get { return mRigaErrore; }
            set
            {
                // Replacing the list raises the events here; rows added to or removed from the
                // current list do not pass through this setter.
                if (mRigaErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheErrore");
                    mRigaErrore = value;
                    this.RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }

        [DataMember]
        public int IdContratto { get; set; }


        /// <summary>
        /// Copies just the numbering and posting flags out of the given operations; the
        /// OperazioniDocumenti property itself is left as it was. Each copy goes through the
        /// property setter, so notifications fire only for flags whose value actually changes.
        /// </summary>
        public void SetOperazioniDocumenti(Pellarex.Common.OperazioniDocumenti operazioniDocumento)
        {
            this.NumeraDocumento = operazioniDocumento.NumeraDocumento;
            this.RegistraDocumento = operazioniDocumento.RegistraDocumento;
        }

        /// <summary>
        /// Whitespace-only text counts as missing, so a Proprieta of "  " still produces the error
        /// even though it is not null; each blank field adds its own Error message, two when both
        /// are blank.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (String.IsNullOrWhiteSpace(this.Proprieta))
                messageList.Add(new MessageItem("Impostare la Proprieta", -1, @"Proprieta", MessageType.Error));

            if (String.IsNullOrWhiteSpace(this.SezionaleIva))
                messageList.Add(new MessageItem("Impostare il Sezionale Iva", -1, @"SezionaleIva", MessageType.Error));

        }

    }
}
