/*
 * Models email sending for anagrafiche as a one-to-many structure. ModelliInvioMail rows are the
 * masters, RigaAnagraficheInvioMail rows are the details, and AnagraficheInvioMailEntity joins the
 * two lists into Mail1N through the IdTemplate property on both sides. Nothing creates Mail1N
 * except Create1N or a caller's assignment, so one of these must happen before Mail1N is read. The
 * row classes map each property to a database column through Column. Their setters raise the
 * changing and changed notifications only when the incoming value differs, so reassigning
 * identical data produces no notifications.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficheInvioMailEntity : AbstractModalEntity
    {
        /// <summary>
        /// Null until Create1N runs or a caller assigns it, because no constructor initializes it.
        /// </summary>
        [DataMember]
        public ObservableList1N<ModelliInvioMail, RigaAnagraficheInvioMail> Mail1N { get; set; }

        /// <summary>
        /// Each call builds a new ObservableList1N and replaces any earlier one, so references to
        /// the old Mail1N no longer follow this entity. The relation names IdTemplate as the
        /// property on both the master and the slave side, with type Int. For example, a
        /// ModelliInvioMail with IdTemplate 5 is paired by that property with the
        /// RigaAnagraficheInvioMail rows whose IdTemplate is 5. The property names are passed as
        /// strings, so renaming either IdTemplate breaks the link without a compile error.
        /// </summary>
        public void Create1N(List<ModelliInvioMail> master, List<RigaAnagraficheInvioMail> slave)
        {
            Mail1N = new ObservableList1N<ModelliInvioMail, RigaAnagraficheInvioMail>(master, slave,
                new PropertyRelation("IdTemplate", "IdTemplate", DataType.Int));
        }
    }

    /// <summary>
    /// Detail row of the relation. IdTemplate is the value Create1N's relation compares with the
    /// master; the other ids and strings are stored exactly as given.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAnagraficheInvioMail : AbstractUpdatableEntity
    {
        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Every setter in this file uses the same guard. Value types compare by value and
                // strings by content, so reassigning an equal value raises neither notification.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private int mIdTemplate;
        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get { return mIdTemplate; }
            set
            {
                // Changing this after Mail1N is built changes which master's IdTemplate the row
                // matches.
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private TipoInvioMail mTipoInvioMail;
        [DataMember]
        [Column(Name = "TipoInvioMail")]
        public TipoInvioMail TipoInvioMail
        {
            get { return mTipoInvioMail; }
            set
            {
                if (mTipoInvioMail != value)
                {
                    RaiseNotifyPropertyChanging("TipoInvioMail");
                    mTipoInvioMail = value;
                    RaiseNotifyPropertyChanged("TipoInvioMail");
                }
            }
        }

        private TipoIndirizzoMail mTipoIndirizzo;
        [DataMember]
        [Column(Name = "TipoIndirizzo")]
        public TipoIndirizzoMail TipoIndirizzo
        {
            get { return mTipoIndirizzo; }
            set
            {
                if (mTipoIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("TipoIndirizzo");
                    mTipoIndirizzo = value;
                    RaiseNotifyPropertyChanged("TipoIndirizzo");
                }
            }
        }

        private string mTipoRiferimento;
        [DataMember]
        [Column(Name = "TipoRiferimento")]
        public string TipoRiferimento
        {
            get { return mTipoRiferimento; }
            set
            {
                if (mTipoRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("TipoRiferimento");
                    mTipoRiferimento = value;
                    RaiseNotifyPropertyChanged("TipoRiferimento");
                }
            }
        }

        private string mDescrizioneRiferimento;
        /// <summary>
        /// The property and column names differ. The column is Descrizione, while the property and
        /// its notifications use DescrizioneRiferimento.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        public string DescrizioneRiferimento
        {
            get { return mDescrizioneRiferimento; }
            set
            {
                if (mDescrizioneRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneRiferimento");
                    mDescrizioneRiferimento = value;
                    RaiseNotifyPropertyChanged("DescrizioneRiferimento");
                }
            }
        }

        /// <summary>
        /// Stored as given; nothing in this class checks the address format.
        /// </summary>
        private string mEMail;
        [DataMember]
        [Column(Name = "EMail")]
        public string EMail
        {
            get { return mEMail; }
            set
            {
                if (mEMail != value)
                {
                    RaiseNotifyPropertyChanging("EMail");
                    mEMail = value;
                    RaiseNotifyPropertyChanged("EMail");
                }
            }
        }

        private int mIdRiferimento;
        [DataMember]
        [Column(Name = "IdRiferimento")]
        public int IdRiferimento
        {
            get { return mIdRiferimento; }
            set
            {
                if (mIdRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("IdRiferimento");
                    mIdRiferimento = value;
                    RaiseNotifyPropertyChanged("IdRiferimento");
                }
            }
        }

        private int mIdIndirizzo;
        [DataMember]
        [Column(Name = "IdIndirizzo")]
        public int IdIndirizzo
        {
            get { return mIdIndirizzo; }
            set
            {
                if (mIdIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("IdIndirizzo");
                    mIdIndirizzo = value;
                    RaiseNotifyPropertyChanged("IdIndirizzo");
                }
            }
        }
    }

    /// <summary>
    /// Master row of the relation. Its IdTemplate is the value the detail rows are matched on.
    /// </summary>
    public class ModelliInvioMail : AbstractBindableEntity
    {
        private string mTemplateName;
        /// <summary>
        /// The column name Templatename differs from the property name only in letter case.
        /// </summary>
        [DataMember]
        [Column(Name = "Templatename")]
        public string TemplateName
        {
            get { return mTemplateName; }
            set
            {
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        /// <summary>
        /// The backing field is spelled mItemname, while the property, its column and its
        /// notifications use ItemName.
        /// </summary>
        private string mItemname;
        [DataMember]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get { return mItemname; }
            set
            {
                if (mItemname != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemname = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        private int mIdTemplate;
        [DataMember]
        [Column(Name = "IdTemplate")]
        public int IdTemplate
        {
            get { return mIdTemplate; }
            set
            {
                if (mIdTemplate != value)
                {
                    RaiseNotifyPropertyChanging("IdTemplate");
                    mIdTemplate = value;
                    RaiseNotifyPropertyChanged("IdTemplate");
                }
            }
        }

        private bool mPredefinito;
        /// <summary>
        /// Maps to the IsDefault column. The value is stored as given, and nothing here limits how
        /// many templates are marked default.
        /// </summary>
        [DataMember]
        [Column(Name = "IsDefault")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging("Predefinito");
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged("Predefinito");
                }
            }
        }
    }
}
