/*
 * Defines a modal entity keyed by IdEstratto and IdRiga that holds a list of RigaPrimaNota rows,
 * and defines the row type itself. Every property setter follows one pattern: it compares the new
 * value with the backing field and, only when they differ, raises the changing notification,
 * stores the value, then raises the changed notification. Listeners therefore see the old value
 * first and the new one after. Each property is marked [DataMember], and all but
 * RighePrimaNotaContabile also carry a Column name equal to the property name.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ApriPrimaNotaEstrattoContoEntity : AbstractModalEntity
    {
        private Int32 mIdEstratto;
        [DataMember]
        [Column(Name = "IdEstratto")]
        public Int32 IdEstratto
        {
            get { return mIdEstratto; }
            set
            {
                // Int32 comparison: assigning the value already held, for example 0 on a fresh
                // instance, raises no notifications.
                if (mIdEstratto != value)
                {
                    this.RaiseNotifyPropertyChanging("IdEstratto");
                    mIdEstratto = value;
                    this.RaiseNotifyPropertyChanged("IdEstratto");
                }
            }
        }
        private Int32 mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private ObservableList<RigaPrimaNota> mRighePrimaNotaContabile;
        [DataMember]
        public ObservableList<RigaPrimaNota> RighePrimaNotaContabile
        {
            get { return mRighePrimaNotaContabile; }
            set
            {
                // Compared with !=, which for this list type is a reference check unless the type
                // overloads the operator. Assigning the same instance does nothing, and changes
                // made inside the list raise no notification from this setter.
                if (mRighePrimaNotaContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("RighePrimaNotaContabile");
                    mRighePrimaNotaContabile = value;
                    this.RaiseNotifyPropertyChanged("RighePrimaNotaContabile");
                }
            }
        }
	}
    /// <summary>
    /// Row type held by RighePrimaNotaContabile; IdPrimaNota carries [NoTemplate] in addition to
    /// the attributes the other members use.
    /// </summary>
    public class RigaPrimaNota : AbstractUpdatableEntity
    {
        private Int32 mIdPrimaNota;
        [NoTemplate]
		[DataMember]
		[Column(Name = "IdPrimaNota")]
		public Int32 IdPrimaNota
        {
		    get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
		}
        private String mCodCausale;
        [DataMember]
		[Column(Name = "CodCausale")]
		public String CodCausale
        {
		    get { return mCodCausale; }
            set
            {
                // String != compares contents, so assigning an equal but distinct string raises
                // nothing. Null and the empty string count as different, so switching between them
                // does notify.
                if (mCodCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    this.RaiseNotifyPropertyChanged("CodCausale");
                }
            }
		}
        private String mCodProprieta;
        [DataMember]
		[Column(Name = "CodProprieta")]
		public String CodProprieta
        {
		    get { return mCodProprieta; }
            set
            {
                if (mCodProprieta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodProprieta");
                    mCodProprieta = value;
                    this.RaiseNotifyPropertyChanged("CodProprieta");
                }
            }
		}
        private DateTime mDataRegistrazione;
        [DataMember]
		[Column(Name = "DataRegistrazione")]
		public DateTime DataRegistrazione
        {
		    get { return mDataRegistrazione; }
            set
            {
                // DateTime != compares ticks only, so a value with the same ticks but a different
                // Kind is treated as equal and leaves the stored Kind unchanged.
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
		}
        private DateTime mDataCompetenza;
        [DataMember]
		[Column(Name = "DataCompetenza")]
		public DateTime DataCompetenza
        {
		    get { return mDataCompetenza; }
            set
            {
                // The same ticks-only comparison as DataRegistrazione applies here.
                if (mDataCompetenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
		}
        private Int32 mProtocollo;
        [DataMember]
		[Column(Name = "Protocollo")]
		public Int32 Protocollo
        {
		    get { return mProtocollo; }
            set
            {
                if (mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging("Protocollo");
                    mProtocollo = value;
                    this.RaiseNotifyPropertyChanged("Protocollo");
                }
            }
		}
        private Decimal mImportoRiconciliato;
        [DataMember]
		[Column(Name = "ImportoRiconciliato")]
		public Decimal ImportoRiconciliato
        {
		    get { return mImportoRiconciliato; }
            set
            {
                // Decimal != compares numeric value, not scale: with 1.0m stored, assigning 1.00m
                // counts as equal, so no notification fires and the field keeps 1.0m.
                if (mImportoRiconciliato != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoRiconciliato");
                    mImportoRiconciliato = value;
                    this.RaiseNotifyPropertyChanged("ImportoRiconciliato");
                }
            }
		}
        private String mCommento;
        [DataMember]
		[Column(Name = "Commento")]
		public String Commento
        {
		    get { return mCommento; }
            set
            {
                // The same content comparison as CodCausale applies, including null versus empty
                // being a change.
                if (mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
		}
	}
}
