/*
 * Holds the choices for transforming the item identified by IdOfferta into a document of another
 * type: a numeric criterion, an EDI criteria object, class and number settings, and a list of
 * error rows. Fields with private backing raise notifications only on a real change, while the
 * flags and the EDI criteria are auto-properties without notification. OnIsValid requires a
 * nonzero criterion and, when numbering is manual and the EDI criteria ask for it, a document
 * number. DescrizioneAzioneImportazione builds a confirmation text from a format supplied by the
 * overridable RiempiLabel.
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
    public class TrasformaOffertaEntity : Pellarex.EstroAF.AbstractModalEntity 
    {
        #region private fields
        /// <summary>
        /// Backs RigheErrore and starts null; neither the constructor nor anything else in the
        /// class creates a list.
        /// </summary>
        private ObservableList<RigaErrore> mRigaErrore;
        private String mProprietaOfferta;
        private string mClasseOrdine;
        private int mCriterioTrasformazione;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoPartenza;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoDestinazione;
        private String mDescrizioneAzioneImportazione;
        private int mIdOfferta;
        private string mNumeroDocumento;

        #endregion
        #region Protected Col

        /// <summary>
        /// Text items read by DescrizioneAzioneImportazione: mDescrizioneGenerica supplies the
        /// format, and the other two fill its {0} and {1}. Derived classes can set them, for
        /// example in a RiempiLabel override.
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
        public TrasformaOffertaEntity()
        {
            // Assigned through the properties, so the usual change check applies: a notification
            // is raised only if Nessuno differs from the enum's default value.
            TipoDocumentoPartenza = Pellarex.Enum.TipologiaDocumento.Nessuno;
            TipoDocumentoDestinazione = Pellarex.Enum.TipologiaDocumento.Nessuno;
        }
        #endregion
        #endregion

        #region Method

        /// <summary>
        /// Adds each failing rule as an error, and the two checks are independent, so both messages
        /// can appear. Example: CriterioTrasformazione 0, NumerazioneClasseOrdineManuale true,
        /// NumeraDocumento true and an empty NumeroDocumento give two errors.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (CriterioTrasformazione == 0)
            {
                messageList.Add(new MessageItem("Impostare il Criterio di Trasformazione", -1, "CriterioTrasformazone", MessageType.Error));
            }
            // The null check on CriterioTrasfomazioneEDI comes first, and && stops at the first
            // false, so NumeraDocumento is read only on an object. A number is required only when
            // all four conditions hold, so with non-manual numbering an empty NumeroDocumento
            // passes.
            if (CriterioTrasfomazioneEDI != null && string.IsNullOrEmpty(NumeroDocumento) && NumerazioneClasseOrdineManuale && CriterioTrasfomazioneEDI.NumeraDocumento)
            {
                messageList.Add(new MessageItem("Impostare il Numero documento", -1, "NumeroDocumento", MessageType.Error));
            }
        }

        #endregion
        #region Properties
        /// <summary>
        /// These three auto-properties raise no change notification, so setting them after binding
        /// does not refresh bound views.
        /// </summary>
        [DataMember]
        public Pellarex.Common.CriteriTrasformazione CriterioTrasfomazioneEDI { get; set; }
        [DataMember]
        public Boolean ChiusuraAValore { get; set; }
        [DataMember]
        public Boolean NumerazioneClasseOrdineManuale { get; set; }

        /// <summary>
        /// Reference comparison: a new list instance always notifies, while edits inside the
        /// current list do not.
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
        public string ProprietaOfferta
        {
            get
            {
                return this.mProprietaOfferta;
            }
            set
            {
                if (mProprietaOfferta != value)
                {
                    RaiseNotifyPropertyChanging("ProprietaOfferta");
                    mProprietaOfferta = value;
                    RaiseNotifyPropertyChanged("ProprietaOfferta");
                }
            }
        }

        [DataMember]
        public string ClasseOrdine
        {
            get
            {
                return this.mClasseOrdine;
            }
            set
            {
                if (mClasseOrdine != value)
                {
                    RaiseNotifyPropertyChanging("ClasseOrdine");
                    mClasseOrdine = value;
                    RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

      

        /// <summary>
        /// Zero means no criterion was chosen, and OnIsValid rejects it; any nonzero value passes
        /// validation.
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
        /// Not a DataMember, so it is not serialized; the getter builds the text on each read from
        /// the protected text items.
        /// </summary>
        public String DescrizioneAzioneImportazione
        {
            get
            {
                System.Text.StringBuilder lStringBuilder = new System.Text.StringBuilder();
                // RiempiLabel runs only while both descriptions are null. A description left
                // null is shown as empty text.
                if (mDescrizioneDocumentoPartenza == null && mDescrizioneDocumentoDestinazione == null)
                {
                    RiempiLabel();
                }

                // mDescrizioneGenerica must be non-null here, or the read throws
                // NullReferenceException. Only RiempiLabel sets it in this class, so a subclass
                // that sets a document description must also set the format itself. With the base
                // format and both descriptions null, {0} and {1} become empty.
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
        public int IdOfferta
        {
            get
            {
                return this.mIdOfferta;
            }
            set
            {
                if (mIdOfferta != value)
                {
                    RaiseNotifyPropertyChanging("IdOfferta");
                    mIdOfferta = value;
                    RaiseNotifyPropertyChanged("IdOfferta");
                }
            }
        }

        /// <summary>
        /// Carries StringLen(20); the notifying setter itself stores a value of any length.
        /// </summary>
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
        /// The base version sets only the format text and leaves both document descriptions null.
        /// As a result, the DescrizioneAzioneImportazione getter calls it again on every read and
        /// replaces mDescrizioneGenerica with a new TextItem each time.
        /// </summary>
        protected virtual void RiempiLabel()
        {
            mDescrizioneGenerica = new TextItem("Continuando verrà convertira {0} in {1}, l'azione sarà irreversibile. Si desidera continuare? ", -1);
        }
    }
}
