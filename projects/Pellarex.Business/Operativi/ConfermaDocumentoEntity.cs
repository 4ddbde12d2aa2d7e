/*
 * Holds the confirmation state of a document: its type, four Documento* status flags and five
 * operation flags. The operation flags are seeded as a group from an OperazioniDocumenti object by
 * SetOperazioniDocumenti. Each property setter raises changing and changed notifications only when
 * the value actually differs. For serialization the DataMember marks sit on the private fields and
 * on OperazioniDocumento, so the fields travel directly and the public wrappers are not serialized
 * themselves.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Marked for both data-contract and classic serialization, so it can be sent either way.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class ConfermaDocumentoEntity : AbstractModalEntity
    {
        /// <summary>
        /// With DataContractSerializer these fields are read and written directly, so
        /// deserialization fills them without running the setters and without any change
        /// notification.
        /// </summary>
        [DataMember]
        private TipologiaDocumento mTipoDocumento;
        [DataMember]
        private bool mDocumentoEmesso;
        [DataMember]
        private bool mDocumentoRegistrato;
        [DataMember]
        private bool mDocumentoRegistratoMagazzino;
        [DataMember]
        private bool mDocumentoStampato;
        [DataMember]
        private bool mNumeraDocumento;
        [DataMember]
        private bool mRegistraDocumento;
        [DataMember]
        private bool mRegistraMagazzino;
        [DataMember]
        private bool mAggiornaValoriMagazzino;
        [DataMember]
        private bool mStampaDocumento;
        /// <summary>
        /// The protected setter means that, outside derived types, this changes only through
        /// SetOperazioniDocumenti.
        /// </summary>
        [DataMember]
        public OperazioniDocumenti OperazioniDocumento { get; protected set; }

        public TipologiaDocumento TipoDocumento
        {
            get { return this.mTipoDocumento; }
            set
            {
                if (this.mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    this.mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// SetOperazioniDocumenti never touches this status flag or the three after it; they change
        /// only through their own setters.
        /// </summary>
        public bool DocumentoEmesso
        {
            get { return this.mDocumentoEmesso; }
            set
            {
                if (this.mDocumentoEmesso != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoEmesso");
                    this.mDocumentoEmesso = value;
                    RaiseNotifyPropertyChanged("DocumentoEmesso");
                }
            }
        }
        public bool DocumentoRegistrato
        {
            get { return this.mDocumentoRegistrato; }
            set
            {
                if (this.mDocumentoRegistrato != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoRegistrato");
                    this.mDocumentoRegistrato = value;
                    RaiseNotifyPropertyChanged("DocumentoRegistrato");
                }
            }
        }
        public bool DocumentoRegistratoMagazzino
        {
            get { return this.mDocumentoRegistratoMagazzino; }
            set
            {
                if (this.mDocumentoRegistratoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoRegistratoMagazzino");
                    this.mDocumentoRegistratoMagazzino = value;
                    RaiseNotifyPropertyChanged("DocumentoRegistratoMagazzino");
                }
            }
        }
        public bool DocumentoStampato
        {
            get { return this.mDocumentoStampato; }
            set
            {
                if (this.mDocumentoStampato != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoStampato");
                    this.mDocumentoStampato = value;
                    RaiseNotifyPropertyChanged("DocumentoStampato");
                }
            }
        }

        /// <summary>
        /// Seeded by SetOperazioniDocumenti, but still settable on its own afterwards, so it can
        /// come to differ from the value held in OperazioniDocumento.
        /// </summary>
        public bool NumeraDocumento
        {
            get { return this.mNumeraDocumento; }
            set
            {
                if (this.mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    this.mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }
        public bool RegistraDocumento
        {
            get { return this.mRegistraDocumento; }
            set
            {
                if (this.mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    this.mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }
        public bool RegistraMagazzino
        {
            get { return this.mRegistraMagazzino; }
            set
            {
                if (this.mRegistraMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("RegistraMagazzino");
                    this.mRegistraMagazzino = value;
                    RaiseNotifyPropertyChanged("RegistraMagazzino");
                }
            }
        }
        public bool AggiornaValoriMagazzino
        {
            get { return this.mAggiornaValoriMagazzino; }
            set
            {
                if (this.mAggiornaValoriMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaValoriMagazzino");
                    this.mAggiornaValoriMagazzino = value;
                    RaiseNotifyPropertyChanged("AggiornaValoriMagazzino");
                }
            }
        }
        public bool StampaDocumento
        {
            get { return this.mStampaDocumento; }
            set
            {
                if (this.mStampaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StampaDocumento");
                    this.mStampaDocumento = value;
                    RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        /// <summary>
        /// Stores the object, then copies its five operation flags through the public setters, so
        /// each flag raises notifications only if its value changes. The argument must not be null:
        /// with null, OperazioniDocumento is set first and a NullReferenceException follows on the
        /// next line. Being virtual, a derived class can extend the copy.
        /// </summary>
        public virtual void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            OperazioniDocumento = operazioniDocumento;
            // Listeners see the notifications in the order of these assignments, starting with
            // AggiornaValoriMagazzino and ending with StampaDocumento.
            AggiornaValoriMagazzino = operazioniDocumento.AggiornaValoriMagazzino;
            NumeraDocumento = operazioniDocumento.NumeraDocumento;
            RegistraDocumento = operazioniDocumento.RegistraDocumento;
            RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
            StampaDocumento = operazioniDocumento.StampaDocumento;
        }
    }
}
