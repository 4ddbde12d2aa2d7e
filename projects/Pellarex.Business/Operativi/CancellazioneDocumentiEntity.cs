/*
 * Carries the selection criteria for a document cancellation run as a serializable entity: a
 * family and type, document-date and registration-date ranges, a number range, a counterparty id,
 * two code strings and a TempTable of documents. Every setter compares the new value with its
 * field and only on a difference raises a changing notification, stores the value and raises a
 * changed notification, in that order. Most criteria carry a DataParameter in the "Refresh" group,
 * but TipoFamiglia and Documenti do not. GetNomeTabella turns the chosen family into a table name,
 * and returns null for every family except the two cycle ones.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Operativi
{
    /// <summary>
    /// The DataContract namespace and the short F01–F12 member names define the serialized shape.
    /// Changing either breaks payloads exchanged under the old names, while renaming a C# property
    /// leaves them unchanged.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CancellazioneDocumentiEntity : AbstractActionViewEntity
    {

        /// <summary>
        /// The override has an empty body, so this entity adds no messages to messageList. The
        /// Required attribute on TipoDocumento is the only validation marker declared in this
        /// class.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #region Fields

        /// <summary>
        /// Holds the enum's zero value until assigned. GetNomeTabella switches on this field
        /// directly rather than going through the property.
        /// </summary>
        private TipoFamigliaDocumento mTipoFamiglia;
        private TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// DateTime fields start at DateTime.MinValue until assigned. The DynamicDate attributes on
        /// the properties are only declarations, and nothing in this class applies them.
        /// </summary>
        private DateTime mDaDataDocumento;
        private DateTime mADataDocumento;
        private string mDaNumeroDocumento;
        private string mANumeroDocumento;
        private Int32 mControparte;
        private String mProprieta;
        private String mNumerazione;
        /// <summary>
        /// Reference field that stays null until a TempTable is assigned.
        /// </summary>
        private TempTable mDocumenti;
        private DateTime mDaDataRegistrazione;
        private DateTime mADataRegistrazione;

        #endregion

        #region public Properties

        
        /// <summary>
        /// Unlike most criteria, this property has no DataParameter, so the family is serialized as
        /// F01 but is not declared in the Refresh group.
        /// </summary>
        [DataMember(Name = "F01")]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                // Enum values compare by value, so assigning the current family again raises no
                // notifications.
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }

        /// <summary>
        /// This is the only property in the class marked Required, with the title "Tipo Documento".
        /// </summary>
        [DataMember(Name = "F02")]
        [DataParameter(Group = "Refresh", Name = "TipoDocumento")]
        [Required(Title = "Tipo Documento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember(Name = "F03")]
        [DataParameter(Group = "Refresh", Name = "DaDataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DaDataDocumento
        {
            get { return mDaDataDocumento; }
            set
            {
                // DateTime equality compares ticks only. Assigning the same instant with a
                // different DateTimeKind therefore counts as unchanged, so the old Kind is kept
                // and no notification fires.
                if (mDaDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaDataDocumento");
                    mDaDataDocumento = value;
                    RaiseNotifyPropertyChanged("DaDataDocumento");
                }
            }
        }
        
        /// <summary>
        /// This is the end of the document-date range begun by DaDataDocumento. Nothing in this
        /// class checks that it falls on or after the start.
        /// </summary>
        [DataMember(Name = "F04")]
        [DataParameter(Group = "Refresh", Name = "ADataDocumento")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime ADataDocumento
        {
            get { return mADataDocumento; }
            set
            {
                if (mADataDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ADataDocumento");
                    mADataDocumento = value;
                    RaiseNotifyPropertyChanged("ADataDocumento");
                }
            }
        }

        /// <summary>
        /// The number bounds are stored as text, with no parsing or range check here.
        /// </summary>
        [DataMember(Name = "F05")]
        [DataParameter(Group = "Refresh", Name = "DaNumeroDocumento")]
        public string DaNumeroDocumento
        {
            get { return mDaNumeroDocumento; }
            set
            {
                // String != compares by value, so an equal string in a different instance is
                // silent. Null and an empty string count as different values and do raise both
                // notifications.
                if (mDaNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("DaNumeroDocumento");
                    mDaNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("DaNumeroDocumento");
                }
            }
        }

        [DataMember(Name = "F06")]
        [DataParameter(Group = "Refresh", Name = "ANumeroDocumento")]
        public string ANumeroDocumento
        {
            get { return mANumeroDocumento; }
            set
            {
                if (mANumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("ANumeroDocumento");
                    mANumeroDocumento = value;
                    RaiseNotifyPropertyChanged("ANumeroDocumento");
                }
            }
        }

        /// <summary>
        /// Int32 that stays 0 until assigned.
        /// </summary>
        [DataMember(Name = "F07")]
        [DataParameter(Group = "Refresh", Name = "Controparte")]
        public Int32 Controparte
        {
            get { return mControparte; }
            set
            {
                if (mControparte != value)
                {
                    RaiseNotifyPropertyChanging("Controparte");
                    mControparte = value;
                    RaiseNotifyPropertyChanged("Controparte");
                }
            }
        }
        
        /// <summary>
        /// Declared to the Refresh group as "ProprietaDocumento", a name that differs from the
        /// property name Proprieta.
        /// </summary>
        [DataMember(Name = "F08")]
        [DataParameter(Group = "Refresh", Name = "ProprietaDocumento")]
        public String Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember(Name = "F09")]
        [DataParameter(Group = "Refresh", Name = "Numerazione")]
        public String Numerazione
        {
            get { return mNumerazione; }
            set
            {
                if (mNumerazione != value)
                {
                    RaiseNotifyPropertyChanging("Numerazione");
                    mNumerazione = value;
                    RaiseNotifyPropertyChanged("Numerazione");
                }
            }
        }

       
        /// <summary>
        /// Serialized as F10 like the filters, but it carries no DataParameter.
        /// </summary>
        [DataMember(Name = "F10")]
        public TempTable Documenti
        {
            get { return mDocumenti; }
            set
            {
                // Casting both sides to object forces a reference comparison and bypasses any ==
                // overload on TempTable. Reassigning the same instance is silent, while a
                // different instance with identical contents still raises both notifications.
                if ((object)mDocumenti != (object)value)
                {
                    RaiseNotifyPropertyChanging("Documenti");
                    mDocumenti = value;
                    RaiseNotifyPropertyChanged("Documenti");
                }
            }
        }

        /// <summary>
        /// The registration-date range mirrors the document-date range, with the same declared
        /// FirstDayOfYear/LastDayOfYear defaults and the same tick-only equality in the setter.
        /// </summary>
        [DataMember(Name = "F11")]
        [DataParameter(Group = "Refresh", Name = "DaDataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfYear)]
        public DateTime DaDataRegistrazione
        {
            get { return mDaDataRegistrazione; }
            set
            {
                if (mDaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DaDataRegistrazione");
                    mDaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DaDataRegistrazione");
                }
            }
        }

        [DataMember(Name = "F12")]
        [DataParameter(Group = "Refresh", Name = "ADataRegistrazione")]
        [DynamicDate(DefaultValue = DynamicDateValues.LastDayOfYear)]
        public DateTime ADataRegistrazione
        {
            get { return mADataRegistrazione; }
            set
            {
                if (mADataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("ADataRegistrazione");
                    mADataRegistrazione = value;
                    RaiseNotifyPropertyChanged("ADataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Maps mTipoFamiglia to a table name: CicloAttivo gives "ATTDocTeste" and CicloPassivo
        /// gives "PASDocTeste". For example, with TipoFamiglia set to CicloPassivo the result is
        /// "PASDocTeste". Every other named family returns null, so callers must handle a null
        /// result.
        /// </summary>
        public String GetNomeTabella()
        {
            switch (mTipoFamiglia)
            {
                case TipoFamigliaDocumento.Nessuno:
                    {
                        return null;
                    }

                case TipoFamigliaDocumento.CicloAttivo:
                    {
                        return "ATTDocTeste";
                    }

                case TipoFamigliaDocumento.CicloPassivo:
                    {
                        return "PASDocTeste";
                    }

                case TipoFamigliaDocumento.NONFISCALE_ATTIVO:
                    {
                        return null;
                    }

                case TipoFamigliaDocumento.INTERNO:
                    {
                        return null;
                    }

                case TipoFamigliaDocumento.Ordine:
                    {
                        return null;
                    }

                case TipoFamigliaDocumento.CORRISPETTIVO:
                    {
                        return null;
                    }

                // Catches values not named in the cases above, such as an integer cast to
                // TipoFamigliaDocumento, and returns null for them as well.
                default:
                    {
                        return null;
                    }
            }
        }
        
        #endregion
        
        #region Constructors

        /// <summary>
        /// No fields are initialised here, so every criterion keeps its type's default until a
        /// setter runs.
        /// </summary>
        public CancellazioneDocumentiEntity() : base()
        {
        }


        #endregion
    }
}
