/*
 * Holds the choices for transforming the document identified by IdDocumentoOrigine into a document
 * of another type. These are a numeric criterion, an EDI criteria object, reference and invoice
 * flags, EreditaPartita, a document number and a list of error rows. Properties with private
 * backing fields raise changing and changed notifications only on a real change; the flag
 * auto-properties raise none. OnIsValid checks only that a criterion has been chosen.
 * DescrizioneAzioneImportazione formats a confirmation text whose pieces the overridable
 * RiempiLabel supplies.
 */
using System.Runtime.Serialization;
using System;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Intrastat;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TrasformazioneDocumentiEntity : Pellarex.EstroAF.AbstractModalEntity 
    {
        #region private fields
        /// <summary>
        /// Starts null; nothing in this class creates the error list.
        /// </summary>
        private ObservableList<RigaErrore> mRigaErrore;
        private String mProprietaDocumentoOrigine;
        private int mCriterioTrasformazione;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoPartenza;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoDestinazione;
        private String mDescrizioneAzioneImportazione;
        private int mIdDocumentoOrigine;
        private Boolean mEreditaPartita;
        
        #endregion
        #region Protected Col

        /// <summary>
        /// The format and the two fill-in texts read by DescrizioneAzioneImportazione: {0} takes
        /// the start description and {1} the destination one.
        /// </summary>
        protected TextItem mDescrizioneGenerica { get; set; }
        protected TextItem mDescrizioneDocumentoPartenza { get; set; }
        protected TextItem mDescrizioneDocumentoDestinazione { get; set; }
        #endregion
        #region ctor
        #region public
        /// <summary>
        /// Constructor.
        /// </summary>
        public TrasformazioneDocumentiEntity()
        {
            // Set through the properties, so a notification fires only if Nessuno differs from the
            // enum default.
            TipoDocumentoPartenza = Pellarex.Enum.TipologiaDocumento.Nessuno;
            TipoDocumentoDestinazione = Pellarex.Enum.TipologiaDocumento.Nessuno;
        }
        #endregion
        #endregion

        #region Method

        /// <summary>
        /// Checks only the criterion: CriterioTrasformazione 0 adds one error with code -1, and any
        /// other value, negative ones included, adds nothing. NumeroDocumento is not checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if( CriterioTrasformazione == 0)
            {
                messageList.Add(new MessageItem("Impostare il Criterio di Trasformazione", -1, "CriterioTrasformazone", MessageType.Error));
            }

        }

        #endregion 
        #region Properties
        [DataMember]
        public Pellarex.Common.CriteriTrasformazione CriterioTrasfomazioneEDI { get; set; }
        /// <summary>
        /// These Boolean auto-properties carry options without change notification. IsFattura and
        /// IsRicevutaFiscale are separate flags, and nothing here stops both from being true.
        /// </summary>
        [DataMember]
        public Boolean ChiusuraAValore { get; set; }
        [DataMember]
        public Boolean CodiceNumerazioneInRiferimento { get; set; }
        [DataMember]
        public Boolean DataDocumentoInRiferimento { get; set; }

        [DataMember]
        public Boolean IsFattura { get; set; }

        [DataMember]
        public Boolean IsRicevutaFiscale { get; set; }

        [DataMember]
        public Boolean ValorizzaAConsuntivo { get; set; }

        /// <summary>
        /// Reference comparison: only assigning another list instance notifies.
        /// </summary>
        [DataMember]
        public ObservableList<RigaErrore> RigheErrore
        {
            get
            {
                return this.mRigaErrore;
            }
            set
            {
                if (!object.ReferenceEquals(mRigaErrore, value) == true)
                {
                    RaiseNotifyPropertyChanging("RigheErrore");
                    mRigaErrore = value;
                    RaiseNotifyPropertyChanged("RigheErrore");
                }
            }
        }

        [DataMember]
        public string ProprietaDocumentoOrigine
        {
            get
            {
                return this.mProprietaDocumentoOrigine;
            }
            set
            {
                if (mProprietaDocumentoOrigine != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaDocumentoOrigine");
                    mProprietaDocumentoOrigine = value;
                    RaiseNotifyPropertyChanged("ProprietaDocumentoOrigine");
                }
            }
        }

        /// <summary>
        /// Zero stands for no choice, which OnIsValid rejects.
        /// </summary>
        [DataMember]
        public int CriterioTrasformazione
        {
            get
            {
                return this.mCriterioTrasformazione;
            }
            set
            {
                if (mCriterioTrasformazione != value)
                {
                    RaiseNotifyPropertyChanging("CriterioTrasformazione");
                    mCriterioTrasformazione = value;
                    RaiseNotifyPropertyChanged("CriterioTrasformazione");
                }
            }
        }

        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoPartenza
        {
            get
            {
                return this.mTipoDocumentoPartenza;
            }
            set
            {
                if (mTipoDocumentoPartenza != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoPartenza");
                    mTipoDocumentoPartenza = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoPartenza");
                }
            }
        }

        [DataMember]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoDestinazione
        {
            get
            {
                return this.mTipoDocumentoDestinazione;
            }
            set
            {
                if (mTipoDocumentoDestinazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoDestinazione");
                    mTipoDocumentoDestinazione = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoDestinazione");
                }
            }
        }
        
        /// <summary>
        /// Not a DataMember, so it is not serialized; its text is rebuilt on each read.
        /// </summary>
        public String DescrizioneAzioneImportazione
        {
            get
            {
                    System.Text.StringBuilder lStringBuilder = new System.Text.StringBuilder();
                    // RiempiLabel runs only while both document descriptions are null, so it can
                    // run again on each read. An override must set mDescrizioneGenerica; a
                    // description left null is shown as empty text.
                    if (mDescrizioneDocumentoPartenza == null && mDescrizioneDocumentoDestinazione == null)
                    {
                        RiempiLabel();
                    }

                    // AppendFormat fills {0} with the start text and {1} with the destination
                    // text, and a null argument becomes empty. Example: with only the destination
                    // description set, {1} shows that text and {0} shows nothing.
                    lStringBuilder.AppendFormat(this.mDescrizioneGenerica.Text,
                        mDescrizioneDocumentoPartenza == null ? null : mDescrizioneDocumentoPartenza.Text,
                        mDescrizioneDocumentoDestinazione == null ? null : mDescrizioneDocumentoDestinazione.Text);
                    return lStringBuilder.ToString();
            }
            set
            {
                mDescrizioneAzioneImportazione = value;
            }
        }

        [DataMember]
        public int IdDocumentoOrigine
        {
            get
            {
                return this.mIdDocumentoOrigine;
            }
            set
            {
                if (mIdDocumentoOrigine != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoOrigine");
                    mIdDocumentoOrigine = value;
                    RaiseNotifyPropertyChanged("IdDocumentoOrigine");
                }
            }
        }

        /// <summary>
        /// Notifying bool; no rule in this class depends on it.
        /// </summary>
        [DataMember]
        public Boolean EreditaPartita
        {
            get
            {
                return this.mEreditaPartita;
            }
            set
            {
                if (mEreditaPartita != value)
                {
                    RaiseNotifyPropertyChanging("EreditaPartita");
                    mEreditaPartita = value;
                    RaiseNotifyPropertyChanged("EreditaPartita");
                }
            }
        }

        /// <summary>
        /// NumeroDocumento declares StringLen(20), but the setter stores a value of any length and
        /// OnIsValid does not require one.
        /// </summary>
        private string mNumeroDocumento;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumento
        {
            get
            {
                return this.mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }



        #endregion 


        /// <summary>
        /// The base version sets only the format and leaves both descriptions null, so the getter
        /// runs it again and creates a new TextItem on every read. An override can set the
        /// descriptions, and once either is non-null the getter stops calling it.
        /// </summary>
        protected virtual void RiempiLabel()
        {
            mDescrizioneGenerica = new TextItem("Continuando verrà convertira {0} in {1}, l'azione sarà irreversibile. Si desidera continuare? ", -1);
        }
    }
}
