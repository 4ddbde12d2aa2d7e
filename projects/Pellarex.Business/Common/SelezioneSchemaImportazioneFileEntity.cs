/*
 * Holds a chosen import schema and file for a modal entity: the schema family, file type, schema
 * name, file path, extension and text, a warehouse with its location settings, and a binary
 * result. OnIsValid checks that a schema is set. When a warehouse is given, it also checks that
 * the schema's coordinate count fits that warehouse. It then checks that a path is given for file
 * types that need one. Every property except BinaryResult stores into a backing field and raises
 * changing and changed notifications only when the value differs, so reassigning the same value is
 * silent.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class SelezioneSchemaImportazioneFileEntity : AbstractModalEntity
    {
        #region Members
        private Pellarex.Enum.TipoFamigliaSchemaImportazioneFile mTipoFamiglia;
        private String mTestoFile;
        private Pellarex.Enum.TipoEstensioneFileImportazione mTipoFile;
        private String mSchemaImportazione;
        private String mPercorsoNomeFile;
        private String mEstensione;
        private Int32 mSchemaImportazione_NumeroCoordinate;
        private String mDeposito;
        private bool mDeposito_GestisceUbicazioni;
        private Int32 mDeposito_NumeroCoordinate;
        private bool mUbicazioniFalcoltative;
        #endregion

        /// <summary>
        /// Adds nothing; every field starts at its default: null strings, zero counts, false flags
        /// and zero enum values.
        /// </summary>
        public SelezioneSchemaImportazioneFileEntity()
        {

        }

        /// <summary>
        /// Runs the base checks, then appends errors to the caller's list without stopping at the
        /// first one; only the warehouse checks depend on the schema being set.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // A blank schema reports one error and skips the warehouse checks.
            if(String.IsNullOrWhiteSpace(SchemaImportazione))
            {
                // This message names SchemaImportazione as its field, while the two warehouse
                // messages below name none.
                messageList.Add(new MessageItem("Impostare lo Schema Importazione", -1, "SchemaImportazione", MessageType.Error));
            }
            else if(!String.IsNullOrWhiteSpace(this.Deposito))
            {
                // Example: a schema with 2 coordinates and a warehouse that does not manage
                // locations fails here.
                if(!Deposito_GestisceUbicazioni && SchemaImportazione_NumeroCoordinate > 0)
                {
                    messageList.Add(new MessageItem($"Lo schema impostato considera le ubicazioni mentre il deposito non li gestisce.", -1, MessageType.Error));
                }
                // Example: a warehouse managing 3 coordinates, a schema with 2, and
                // UbicazioniFalcoltative false give this error; with UbicazioniFalcoltative true
                // the counts may differ. A warehouse without locations never reaches this check,
                // so the two warehouse errors cannot both appear.
                if (Deposito_GestisceUbicazioni && Deposito_NumeroCoordinate != SchemaImportazione_NumeroCoordinate && !UbicazioniFalcoltative)
                {
                    messageList.Add(new MessageItem($"Lo schema impostato considera e gestisce un numero di ubicazioni differenti dal deposito.", -1, MessageType.Error));
                }
            }
            // ConsegnaB2B_Dalmerex is the only file type that may leave the path empty, and this
            // runs whatever the schema outcome was.
            if(TipoFile != TipoEstensioneFileImportazione.ConsegnaB2B_Dalmerex && String.IsNullOrWhiteSpace(PercorsoNomeFile))
            {
                // The check uses IsNullOrWhiteSpace, so a path made only of spaces counts as
                // missing.
                messageList.Add(new MessageItem("Impostare il percorso e nome del file", -1, "PercorsoNomeFile", MessageType.Error));
            }
        }

        #region Public Properties 

        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public Pellarex.Enum.TipoFamigliaSchemaImportazioneFile TipoFamiglia
        {
            get { return mTipoFamiglia; }
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }
        /// <summary>
        /// Carries no Column attribute, unlike TipoFamiglia, TipoFile, SchemaImportazione and
        /// PercorsoNomeFile.
        /// </summary>
        [DataMember]
        public String TestoFile
        {
            get { return mTestoFile; }
            set
            {
                if (mTestoFile != value)
                {
                    RaiseNotifyPropertyChanging("TestoFile");
                    mTestoFile = value;
                    RaiseNotifyPropertyChanged("TestoFile");
                }
            }
        }
        [DataMember]
        [Column(Name = "TipoFile")]
        public Pellarex.Enum.TipoEstensioneFileImportazione TipoFile
        {
            get { return mTipoFile; }
            set
            {
                if (mTipoFile != value)
                {
                    RaiseNotifyPropertyChanging("TipoFile");
                    mTipoFile = value;
                    RaiseNotifyPropertyChanged("TipoFile");
                }
            }
        }
        /// <summary>
        /// Besides the Required attribute, OnIsValid adds its own error when the schema is blank.
        /// </summary>
        [DataMember]
        [Column(Name = "SchemaImportazione")]
        [Required]
        public String SchemaImportazione
        {
            get { return mSchemaImportazione; }
            set
            {
                if (mSchemaImportazione != value)
                {
                    RaiseNotifyPropertyChanging("SchemaImportazione");
                    mSchemaImportazione = value;
                    RaiseNotifyPropertyChanged("SchemaImportazione");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercorsoNomeFile")]
        public String PercorsoNomeFile
        {
            get { return mPercorsoNomeFile; }
            set
            {
                if (mPercorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    mPercorsoNomeFile = value;
                    RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }
        [DataMember]
        public String Estensione
        {
            get { return mEstensione; }
            set
            {
                if (mEstensione != value)
                {
                    RaiseNotifyPropertyChanging("Estensione");
                    mEstensione = value;
                    RaiseNotifyPropertyChanged("Estensione");
                }
            }
        }
        /// <summary>
        /// The number of location coordinates the schema expects. OnIsValid compares it with
        /// Deposito_NumeroCoordinate, and any value above zero needs a warehouse that manages
        /// locations.
        /// </summary>
        [DataMember]
        public Int32 SchemaImportazione_NumeroCoordinate
        {
            get { return mSchemaImportazione_NumeroCoordinate; }
            set
            {
                if (mSchemaImportazione_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("SchemaImportazione_NumeroCoordinate");
                    mSchemaImportazione_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("SchemaImportazione_NumeroCoordinate");
                }
            }
        }
        [DataMember]
        public String Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Decides which of the two coordinate checks in OnIsValid can fire.
        /// </summary>
        [DataMember]
        public bool Deposito_GestisceUbicazioni
        {
            get { return mDeposito_GestisceUbicazioni; }
            set
            {
                if (mDeposito_GestisceUbicazioni != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_GestisceUbicazioni");
                    mDeposito_GestisceUbicazioni = value;
                    RaiseNotifyPropertyChanged("Deposito_GestisceUbicazioni");
                }
            }
        }
        [DataMember]
        public Int32 Deposito_NumeroCoordinate
        {
            get { return mDeposito_NumeroCoordinate; }
            set
            {
                if (mDeposito_NumeroCoordinate != value)
                {
                    RaiseNotifyPropertyChanging("Deposito_NumeroCoordinate");
                    mDeposito_NumeroCoordinate = value;
                    RaiseNotifyPropertyChanged("Deposito_NumeroCoordinate");
                }
            }
        }
        /// <summary>
        /// When true, OnIsValid accepts a coordinate count that differs from the warehouse's; it
        /// does not relax the check for a warehouse without locations.
        /// </summary>
        [DataMember]
        public bool UbicazioniFalcoltative
        {
            get { return mUbicazioniFalcoltative; }
            set
            {
                if (mUbicazioniFalcoltative != value)
                {
                    RaiseNotifyPropertyChanging("UbicazioniFalcoltative");
                    mUbicazioniFalcoltative = value;
                    RaiseNotifyPropertyChanged("UbicazioniFalcoltative");
                }
            }
        }
        /// <summary>
        /// The only plain auto-property here, so assigning it raises no change notification.
        /// </summary>
        [DataMember]
        public BinaryResultEntity BinaryResult { get; set; }

        #endregion
    }
}
