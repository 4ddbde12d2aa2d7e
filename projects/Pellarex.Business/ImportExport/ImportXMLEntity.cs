/*
 * Root of the import descriptors: a data-contract class on AbstractModalEntity that carries the
 * schema name, document type, check options, the file's path and content, and a table for error
 * messages. Every property except WarningOff is a DataMember, and the mutable ones raise change
 * notifications only on real changes. Subclass constructors run after the defaults set here and
 * fill in SchemaXSD and often a TipoDocumento. ErroreImportazioneTesta and ErroreImportazioneRiga
 * describe error entries with named columns.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties. The bools start false, and the strings and
        /// the table start null.
        /// </summary>
        private bool _warningBloccanti;
        private bool _onlyCheckEntities;
        private bool _strongCheck;
        private string _contenutoFile;
        private string _percorsoNomeFile;
        private TempTable1N mMessaggiErrore;

        /// <summary>
        /// Runs before every subclass constructor body. Because _strongCheck starts false, setting
        /// StrongCheck to true here passes the equality check and raises the change notifications
        /// during construction.
        /// </summary>
        public ImportXMLEntity()
        {
            TipoDocumento = TipologiaDocumento.Nessuno;
            StrongCheck = true;
        }
        /// <summary>
        /// Null here and on subclasses whose constructors don't assign it, such as
        /// ImportXMLPrimeNoteEntity.
        /// </summary>
        [DataMember()]
        public string SchemaXSD { get; protected set; }

        /// <summary>
        /// Adds no messages and does not call AbstractModalEntity's version; the base calls in the
        /// subclasses end here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember()]
        public TipologiaDocumento TipoDocumento { get; protected set; }
        /// <summary>
        /// Computed on each read as the negation of WarningBloccanti. It is not serialized, and
        /// notifications come only under the WarningBloccanti name.
        /// </summary>
        public bool WarningOff { get { return !WarningBloccanti; } }
        /// <summary>
        /// The setters here share one pattern. An assignment equal to the current value does
        /// nothing; otherwise the changing notification is raised, the field is written, and then
        /// the changed notification is raised.
        /// </summary>
        [DataMember()]
        public bool WarningBloccanti
        {
            get
            {
                return _warningBloccanti;
            }
            set
            {
                if (_warningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(WarningBloccanti));
                    _warningBloccanti = value;
                    RaiseNotifyPropertyChanged(nameof(WarningBloccanti));
                }
            }
        }
        [DataMember()]
        public bool OnlyCheckEntities
        {
            get
            {
                return _onlyCheckEntities;
            }
            set
            {
                if (_onlyCheckEntities != value)
                {
                    RaiseNotifyPropertyChanging(nameof(OnlyCheckEntities));
                    _onlyCheckEntities = value;
                    RaiseNotifyPropertyChanged(nameof(OnlyCheckEntities));
                }
            }
        }
        [DataMember()]
        public bool StrongCheck
        {
            get
            {
                return _strongCheck;
            }
            set
            {
                if (_strongCheck != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StrongCheck));
                    _strongCheck = value;
                    RaiseNotifyPropertyChanged(nameof(StrongCheck));
                }
            }
        }
        /// <summary>
        /// Strings compare by value, so assigning an equal string from another source raises
        /// nothing.
        /// </summary>
        [DataMember()]
        public string ContenutoFile
        {
            get
            {
                return _contenutoFile;
            }
            set
            {
                if (_contenutoFile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ContenutoFile));
                    _contenutoFile = value;
                    RaiseNotifyPropertyChanged(nameof(ContenutoFile));
                }
            }
        }
        [DataMember()]
        public string PercorsoNomeFile
        {
            get
            {
                return _percorsoNomeFile;
            }
            set
            {
                if (_percorsoNomeFile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PercorsoNomeFile));
                    _percorsoNomeFile = value;
                    RaiseNotifyPropertyChanged(nameof(PercorsoNomeFile));
                }
            }
        }
        /// <summary>
        /// Compares by reference: another table instance with the same content still raises
        /// notifications, while setting null over null does nothing.
        /// </summary>
        [DataMember()]
        public TempTable1N MessaggiErrore
        {
            get
            {
                return mMessaggiErrore;
            }
            set
            {
                if (!ReferenceEquals(mMessaggiErrore, value))
                {
                    RaiseNotifyPropertyChanging(nameof(MessaggiErrore));
                    mMessaggiErrore = value;
                    RaiseNotifyPropertyChanged(nameof(MessaggiErrore));
                }
            }
        }
    }

    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ErroreImportazioneTesta : AbstractTempTableItem
    {
        [DataMember()]
        [Column(Name = "NodoErrore")]
        public string NodoErrore { get; set; }
    }

    /// <summary>
    /// Column names match the property names, and TipoErrore is a plain int.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ErroreImportazioneRiga : AbstractTempTableItem
    {
        [DataMember()]
        [Column(Name = "NodoErrore")]
        public string NodoErrore { get; set; }
        [DataMember()]
        [Column(Name = "TipoErrore")]
        public int TipoErrore { get; set; }
        [DataMember()]
        [Column(Name = "DescrizioneErrore")]
        public string DescrizioneErrore { get; set; }
    }
}
