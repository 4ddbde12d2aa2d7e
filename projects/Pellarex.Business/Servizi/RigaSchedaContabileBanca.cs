/*
 * Holds one row of data as an entity whose properties each carry DataMember and a Column
 * attribute, all backed by private fields. Every setter follows one pattern: when the new value
 * differs from the stored one, it raises the base class's property-changing notification, writes
 * the field, then raises property-changed with the property's name. Several property names differ
 * from their column names. No setter checks, rounds or derives a value, so every property is kept
 * exactly as assigned and none depends on another.
 */
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class RigaSchedaContabileBanca : AbstractUpdatableEntity
    {
        /// <summary>
        /// Each field is written only by its own setter here, so a write that went around the
        /// property would skip both notifications.
        /// </summary>
        private TempTableColumnIsSelected mIsSelected;
        private DateTime mDataCompetenza;
        private DateTime mDataRegistrazione;
        private DateTime mDataDocumento;
        /// <summary>
        /// The dare and avere amounts are held apart, and nothing here computes a balance or keeps
        /// one of them at zero.
        /// </summary>
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private StatoRigaEstratto mStato;
        /// <summary>
        /// Kept as one string, not a collection. This class neither parses it nor checks it against
        /// any row numbers, and null is accepted.
        /// </summary>
        private string mRigheEstrattoCollegate;
        /// <summary>
        /// ImportoDaRiconciliare and ImportoDaRiconciliareVideo are independent fields, so a caller
        /// wanting them equal must set both.
        /// </summary>
        private decimal mImportoDaRiconciliare;
        private decimal mImportoDaRiconciliareVideo;
        private string mCommento;
        private string mNumeroDocumento;
        private string mCausale;
        private string mRiferimento;
        private int mIdPrimaNota;
        private short mNumeroRiga;
        private int mIdRiga;
        private TipoRegistro mTipoRegistro;

        /// <summary>
        /// IsSelected (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get { return this.mIsSelected; }
            set
            {
                // If the stored value is already equal, no event fires. Otherwise changing
                // handlers still read the old value, because the field is written between the two
                // calls.
                if (this.mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    this.mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// DataCompetenza (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "DataCompetenza")]
        public DateTime DataCompetenza
        {
            get { return this.mDataCompetenza; }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with
                // another DateTimeKind is ignored and the old Kind stays.
                if (this.mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    this.mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        /// <summary>
        /// DataRegistrazione (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                // DataCompetenza, DataRegistrazione and DataDocumento are independent; setting one
                // leaves the others at their prior values, DateTime.MinValue if never assigned.
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// DataDocumento (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "DataDocumento")]
        public DateTime DataDocumento
        {
            get { return this.mDataDocumento; }
            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// ImportoDareVB (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return this.mImportoDareVB; }
            set
            {
                // Decimal equality ignores scale. With 2.5 stored, assigning 2.50 compares equal,
                // so the field keeps 2.5 and no event fires.
                if (this.mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        /// <summary>
        /// ImportoAvereVB (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return this.mImportoAvereVB; }
            set
            {
                if (this.mImportoAvereVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        /// <summary>
        /// StatoRigaEstratto (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "Stato")]
        public StatoRigaEstratto Stato
        {
            get { return this.mStato; }
            set
            {
                // StatoRigaEstratto is the same enum type used by RigaEstrattoContoBanca.Stato.
                // Any value of the enum's underlying type is stored here, named or not.
                if (this.mStato != value)
                {
                    this.RaiseNotifyPropertyChanging("Stato");
                    this.mStato = value;
                    this.RaiseNotifyPropertyChanged("Stato");
                }
            }
        }

        /// <summary>
        /// RigheEstrattoCollegate (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "RigheEstrattoCollegate")]
        public string RigheEstrattoCollegate
        {
            get { return this.mRigheEstrattoCollegate; }
            set
            {
                if (this.mRigheEstrattoCollegate != value)
                {
                    this.RaiseNotifyPropertyChanging("RigheEstrattoCollegate");
                    this.mRigheEstrattoCollegate = value;
                    this.RaiseNotifyPropertyChanged("RigheEstrattoCollegate");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoDaRiconciliare")]
        public decimal ImportoDaRiconciliare
        {
            get { return this.mImportoDaRiconciliare; }
            set
            {
                // No range is enforced, so negative amounts and amounts larger than the dare or
                // avere value are accepted.
                if (this.mImportoDaRiconciliare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaRiconciliare");
                    this.mImportoDaRiconciliare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaRiconciliare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoDaRiconciliareVideo")]
        public decimal ImportoDaRiconciliareVideo
        {
            get { return this.mImportoDaRiconciliareVideo; }
            set
            {
                if (this.mImportoDaRiconciliareVideo != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaRiconciliareVideo");
                    this.mImportoDaRiconciliareVideo = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaRiconciliareVideo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return this.mCommento; }
            set
            {
                // String inequality compares contents, so an equal string from another instance
                // raises nothing, while switching between null and an empty string raises both
                // events.
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        /// <summary>
        /// The column is CodCausale but the property and its event name are Causale, so
        /// column-based and property-based lookups use different strings.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return this.mCausale; }
            set
            {
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get { return this.mRiferimento; }
            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// IdPrimaNota (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return this.mIdPrimaNota; }
            set
            {
                // IdPrimaNota is stored as given; nothing here validates it against other data,
                // and 0 is both its default and an accepted value.
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroRiga")]
        public short NumeroRiga
        {
            get { return this.mNumeroRiga; }
            set
            {
                // A short holds only -32768 to 32767, so callers with an int must cast explicitly
                // before assigning.
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return this.mIdRiga; }
            set
            {
                // IdRiga is a plain int with no uniqueness or non-zero check; zero is both the
                // default and an accepted value.
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The column is TipoRegIva, while the property and its event name are TipoRegistro. A
        /// rename on either side has to keep the attribute and the literal in step.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoRegIva")]
        public TipoRegistro TipoRegistro
        {
            get { return this.mTipoRegistro; }
            set
            {
                if (this.mTipoRegistro != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRegistro");
                    this.mTipoRegistro = value;
                    this.RaiseNotifyPropertyChanged("TipoRegistro");
                }
            }
        }
    }
}
