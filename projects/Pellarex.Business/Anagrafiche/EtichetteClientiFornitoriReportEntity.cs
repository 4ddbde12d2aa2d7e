/*
 * Carries the selection filters and print settings for a customer and supplier label report as a
 * serializable data contract, extending EtichetteClientiFornitoriAnaliticaReportEntity. Every
 * property except AbilitaGestioneDateValidita stores its value in a private backing field. When
 * given a different value, that property's setter raises a changing notification, stores the
 * value, and then raises a changed notification, both under the property's own name. Attributes
 * mark each property as a data member and may map it to a named input property or place it in the
 * LocationParameters or Formulas group. OnIsValid runs the base checks and then adds one error for
 * each label count that is still zero.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Parameters shared by customer and supplier labels. Validation blocks when either label count
    /// is zero.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EtichetteClientiFornitoriReportEntity : EtichetteClientiFornitoriAnaliticaReportEntity
    {
        #region Members

        /// <summary>
        /// Each backing field starts at its type default (zero, false, DateTime.MinValue or null)
        /// until the matching setter assigns it, and the class itself reads them only through their
        /// properties.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;
        private DateTime mDataRiferimento;
        private bool mCicloAttivo;
        private DateTime mDataDocumentoda;
        private DateTime mDataDocumentoA;
        private string mNumeroDocumentoDa;
        private string mNumeroDocumentoA;
        private TipoAnagrafica mTipoAnagrafica;
        private int mIdAnagrafica;
        private string mCitta;
        private string mCap;
        private string mProvincia;
        private string mCategoria;
        private string mArea;
        private string mPagamento;
        /// <summary>
        /// These two counts staying at their default of zero is exactly what OnIsValid reports as
        /// an error.
        /// </summary>
        private int mEtichettePerLinea;
        private int mNumeroEtichette;
        private bool mDividiPerAnagrafica;
        private bool mDaAnagrafica;

        #endregion

        #region Properties

        /// <summary>
        /// The only Required member declared in this class. Its input comes from TipoDocumento.
        /// </summary>
        [DataMember]
        [Required]
        [MapInputProperty(SourcePropertyName = "TipoDocumento")]
        [DataParameter(Group = "LocationParameters")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // The equality guard means assigning the value already stored raises no
                // notification at all, so listeners never see a change that did not happen.
                if (mTipoDocumento != value)
                {
                    // Changing fires while the old value is still in the field and Changed fires
                    // after the new one is stored; every setter in this class keeps that order.
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// A date that is never set keeps DateTime.MinValue; the setter notifies only on a real
        /// change.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataRiferimento
        {
            get { return mDataRiferimento; }
            set
            {
                // DateTime inequality compares ticks only and ignores Kind, so assigning the same
                // instant with a different Kind counts as no change and the stored Kind stays as
                // it was.
                if (mDataRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("DataRiferimento");
                    mDataRiferimento = value;
                    RaiseNotifyPropertyChanged("DataRiferimento");
                }
            }
        }

        /// <summary>
        /// Belongs to both the LocationParameters and Formulas groups; removing one attribute drops
        /// the property from that group only.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        [DataParameter(Group = "Formulas")]
        public bool CicloAttivo
        {
            get { return mCicloAttivo; }
            set
            {
                if (mCicloAttivo != value)
                {
                    RaiseNotifyPropertyChanging("CicloAttivo");
                    mCicloAttivo = value;
                    RaiseNotifyPropertyChanged("CicloAttivo");
                }
            }
        }

        /// <summary>
        /// The lowercase "da" in this name is also in the notification strings; any rename must
        /// change all of them together.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DataDocumento")]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataDocumentoda
        {
            get { return mDataDocumentoda; }
            set
            {
                if (mDataDocumentoda != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoda");
                    mDataDocumentoda = value;
                    RaiseNotifyPropertyChanged("DataDocumentoda");
                }
            }
        }

        /// <summary>
        /// Upper end of the document-date range; it names the same DataDocumento source as
        /// DataDocumentoda, so both ends map from one input. Nothing here requires it to be on or
        /// after DataDocumentoda, and if never set it stays DateTime.MinValue.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DataDocumento")]
        [DataParameter(Group = "LocationParameters")]
        public DateTime DataDocumentoA
        {
            get { return mDataDocumentoA; }
            set
            {
                if (mDataDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoA");
                    mDataDocumentoA = value;
                    RaiseNotifyPropertyChanged("DataDocumentoA");
                }
            }
        }

        /// <summary>
        /// The document-number range is string-valued and takes its input from NumeroDocumento.
        /// Having no DataParameter, it is not sent with LocationParameters.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string NumeroDocumentoDa
        {
            get { return mNumeroDocumentoDa; }
            set
            {
                // String inequality compares contents, not references, so null and an empty string
                // count as different and replacing null with "" raises both notifications.
                if (mNumeroDocumentoDa != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoDa");
                    mNumeroDocumentoDa = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoDa");
                }
            }
        }

        /// <summary>
        /// Upper end of the number range, mapped from the same NumeroDocumento source as
        /// NumeroDocumentoDa; no code here relates the two ends, and being strings they are not
        /// compared as numbers.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "NumeroDocumento")]
        public string NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set
            {
                if (mNumeroDocumentoA != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumentoA");
                    mNumeroDocumentoA = value;
                    RaiseNotifyPropertyChanged("NumeroDocumentoA");
                }
            }
        }

        /// <summary>
        /// Sent with LocationParameters like IdAnagrafica but, unlike it, carries no
        /// MapInputProperty attribute, so it takes no mapped input.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public TipoAnagrafica TipoAnagrafica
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
        /// This override keeps its own field, so reads and writes through this type never touch
        /// storage held by the base member.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        [DataParameter(Group = "LocationParameters")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // As an override, this getter and setter run even when the object is used through
                // a base-typed reference, so every caller reaches mIdAnagrafica.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// Citta, Cap, Provincia, Categoria, Area and Pagamento are free-text filters that are null
        /// until set; OnIsValid checks none of them, so an empty filter passes validation.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        /// <summary>
        /// Kept as a string, so the characters entered, leading zeros included, are stored
        /// unchanged.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging("Cap");
                    mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                if (mCategoria != value)
                {
                    RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Area
        {
            get { return mArea; }
            set
            {
                if (mArea != value)
                {
                    RaiseNotifyPropertyChanging("Area");
                    mArea = value;
                    RaiseNotifyPropertyChanged("Area");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public string Pagamento
        {
            get { return mPagamento; }
            set
            {
                if (mPagamento != value)
                {
                    RaiseNotifyPropertyChanging("Pagamento");
                    mPagamento = value;
                    RaiseNotifyPropertyChanged("Pagamento");
                }
            }
        }

        /// <summary>
        /// Zero is rejected in OnIsValid. Negative values are not checked there.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public int EtichettePerLinea
        {
            get { return mEtichettePerLinea; }
            set
            {
                if (mEtichettePerLinea != value)
                {
                    RaiseNotifyPropertyChanging("EtichettePerLinea");
                    mEtichettePerLinea = value;
                    RaiseNotifyPropertyChanged("EtichettePerLinea");
                }
            }
        }

        /// <summary>
        /// Total number of labels to print; zero fails OnIsValid, but as with EtichettePerLinea a
        /// negative value is not caught there.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public int NumeroEtichette
        {
            get { return mNumeroEtichette; }
            set
            {
                if (mNumeroEtichette != value)
                {
                    RaiseNotifyPropertyChanging("NumeroEtichette");
                    mNumeroEtichette = value;
                    RaiseNotifyPropertyChanged("NumeroEtichette");
                }
            }
        }

        /// <summary>
        /// DividiPerAnagrafica and DaAnagrafica are plain flags, false until set, that are sent
        /// with LocationParameters and never examined by this class.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool DividiPerAnagrafica
        {
            get { return mDividiPerAnagrafica; }
            set
            {
                if (mDividiPerAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("DividiPerAnagrafica");
                    mDividiPerAnagrafica = value;
                    RaiseNotifyPropertyChanged("DividiPerAnagrafica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "LocationParameters")]
        public bool DaAnagrafica
        {
            get { return mDaAnagrafica; }
            set
            {
                if (mDaAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("DaAnagrafica");
                    mDaAnagrafica = value;
                    RaiseNotifyPropertyChanged("DaAnagrafica");
                }
            }
        }

        /// <summary>
        /// An auto-property: it is serialized, but it raises no change notifications and belongs to
        /// no DataParameter group.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        #endregion

        /// <summary>
        /// This method's own code only appends to messageList and never clears or replaces entries.
        /// For example, NumeroEtichette 0 with EtichettePerLinea 3 adds one error, while both at 0
        /// add two, NumeroEtichette's first.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the label-count messages.
            base.OnIsValid(messageList);

            // Zero is the int default, so a count never set by the user is caught here.
            if (NumeroEtichette == 0)
            {
                // The property name in the message must match NumeroEtichette for it to attach to
                // that field; Blocking stops the report.
                messageList.Add(new MessageItem("Impostare un numero di etichette da stampare", -1, "NumeroEtichette", MessageType.Error));
            }

            // Tested independently of the label-count check, so a user who left both counts at
            // zero sees both errors together rather than one at a time.
            if (EtichettePerLinea == 0)
            {
                // The field-name argument must stay equal to the EtichettePerLinea property name,
                // so renaming the property means updating this string too.
                messageList.Add(new MessageItem("Impostare un numero di etichette che verranno stampate per linea", -1, "EtichettePerLinea", MessageType.Error));
            }
        }
    }
}
