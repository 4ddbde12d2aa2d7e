/*
 * Holds the choices of a modal dialog for a file import: the file as text or as binary content,
 * its type, extension and path, the import schema, and the company, period and currency it applies
 * to. Most properties raise a changing and then a changed notification only when the new value
 * differs. OnIsValid adds nothing to the base checks, and PercorsoNomeFile and SchemaImportazione
 * are marked Required.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// The KnownType attributes register both RigaScritturaConsolidatiImportata and a list of it
    /// with the data contract serializer. This is needed when such objects travel in members whose
    /// declared type does not name them.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(List<RigaScritturaConsolidatiImportata>))]
    [KnownType(typeof(RigaScritturaConsolidatiImportata))]
    public class SelezioneBilancioConsolidatiEntity : AbstractModalEntity
    {
        public SelezioneBilancioConsolidatiEntity() : base() { }

        /// <summary>
        /// Adds no checks of its own, so validation is whatever the base class performs.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// TestoFile holds file content as a string and BinaryResult holds a BinaryResultEntity;
        /// nothing in this class keeps the two in step.
        /// </summary>
        private string mTestoFile;
        [DataMember]
        public string TestoFile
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

        /// <summary>
        /// Enum-typed and stored under the TipoFile column; it holds the enum's zero value until
        /// set. Estensione is a separate string that this class does not derive from it.
        /// </summary>
        private TipoEstensioneFileImportazione mTipoFile;
        [DataMember]
        [Column(Name = "TipoFile")]
        public TipoEstensioneFileImportazione TipoFile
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
        /// Azienda, Periodo and Divisa map to columns of the same names, without the Cod prefix
        /// used by the row types elsewhere in this namespace.
        /// </summary>
        private string mAzienda;
        [DataMember]
        [Column(Name = "Azienda")]
        public string Azienda
        {
            get { return mAzienda; }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        private string mPeriodo;
        [DataMember]
        [Column(Name = "Periodo")]
        public string Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }
        private string mDivisa;
        [DataMember]
        [Column(Name = "Divisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }
        /// <summary>
        /// Auto-property, so replacing BinaryResult raises no change notification, unlike its
        /// neighbouring properties.
        /// </summary>
        [DataMember]
        public BinaryResultEntity BinaryResult { get; set; }

        /// <summary>
        /// Marked both Required and mapped to a column; SchemaImportazione is the other Required
        /// member, while Estensione has neither attribute.
        /// </summary>
        private string mPercorsoNomeFile;
        [DataMember]
        [Required]
        [Column(Name = "PercorsoNomeFile")]
        public string PercorsoNomeFile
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

        private string mEstensione;
        [DataMember]
        public string Estensione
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
        private string mSchemaImportazione;
        [DataMember]
        [Required]
        public string SchemaImportazione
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
    }

}
