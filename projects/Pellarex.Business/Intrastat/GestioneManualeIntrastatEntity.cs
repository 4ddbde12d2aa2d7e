/*
 * Holds the state of a manual intrastat view: filter values, a save option, the resulting
 * TempTable, a map of edited headers keyed by int, and a message list. The filter properties carry
 * DataParameter with Group "Refresh", and WarningBloccanti carries Group "Save", so they are
 * tagged as separate parameter groups. Every property with a backing field follows one setter
 * pattern: compare with the stored value, raise the changing notification, assign, then raise the
 * changed notification, so notifications fire only on a real change. The dictionary and the
 * message list are plain auto-properties and raise no notifications.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
    [DataContract(Namespace = "http://www.softwarehouse.example/entity")]
    public class GestioneManualeIntrastatEntity: AbstractActionViewEntity
    {
        public GestioneManualeIntrastatEntity()
        {
            // Initialised here so a newly built entity never has a null map.
            // DataContractSerializer does not run constructors when deserializing, so after a
            // round trip the map is whatever was serialized.
            TesteIntrastatModificate = new Dictionary<int, TestaIntrastat>();
        }

        #region Proprietà

        private TipoElencoIntrastat mElenco;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public TipoElencoIntrastat Elenco
        {
            get { return mElenco; }
            set
            {
                // The inequality guard keeps repeated assignments of the same value silent. The
                // changing notification is raised before the field is overwritten and the changed
                // notification after, so listeners can see both the old and the new value.
                if (mElenco != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Elenco));
                    mElenco = value;
                    this.RaiseNotifyPropertyChanged(nameof(Elenco));
                }
            }
        }

        private short mPresentazione;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public short Presentazione
        {
            get { return mPresentazione; }
            set
            {
                if (mPresentazione != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Presentazione));
                    mPresentazione = value;
                    this.RaiseNotifyPropertyChanged(nameof(Presentazione));
                }
            }
        }

        private short mAnno;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Anno));
                    mAnno = value;
                    this.RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        private TipoPeriodicitaIntrastat mPeriodicita;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public TipoPeriodicitaIntrastat Periodicita
        {
            get { return mPeriodicita; }
            set
            {
                if (mPeriodicita != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Periodicita));
                    mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged(nameof(Periodicita));
                }
            }
        }

        private short mMese;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public short Mese
        {
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Mese));
                    mMese = value;
                    this.RaiseNotifyPropertyChanged(nameof(Mese));
                }
            }
        }

        private short mTrimestre;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public short Trimestre
        {
            get { return mTrimestre; }
            set
            {
                if (mTrimestre != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Trimestre));
                    mTrimestre = value;
                    this.RaiseNotifyPropertyChanged(nameof(Trimestre));
                }
            }
        }

        private int mControparte;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        public int Controparte
        {
            get { return mControparte; }
            set
            {
                if (mControparte != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Controparte));
                    mControparte = value;
                    this.RaiseNotifyPropertyChanged(nameof(Controparte));
                }
            }
        }

        /// <summary>
        /// StringLen declares a limit of 2 characters, but the setter itself does not check the
        /// length; that is left to whatever reads the attribute.
        /// </summary>
        private string mStato;
        [DataMember]
        [DataParameter(Group = "Refresh", Name = "")]
        [StringLen(2)]
        public string Stato
        {
            get { return mStato; }
            set
            {
                // String != compares by value, so assigning an equal string from another instance
                // raises nothing, and assigning null over null is also no change.
                if (mStato != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Stato));
                    mStato = value;
                    this.RaiseNotifyPropertyChanged(nameof(Stato));
                }
            }
        }

        /// <summary>
        /// Declared with a 16-character limit, while the CodIvaDestinatario-style fields in
        /// TestaDatiIntrastatManuali declare 12.
        /// </summary>
        private string mCodiceIva;
        [DataMember]
        [DataParameter(Group="Refresh", Name="")]
        [StringLen(16)]
        public string CodiceIva
        {
            get { return mCodiceIva; }
            set
            {
                if (mCodiceIva != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(CodiceIva));
                    mCodiceIva = value;
                    this.RaiseNotifyPropertyChanged(nameof(CodiceIva));
                }
            }
        }

        /// <summary>
        /// Carries no DataParameter attribute, unlike the filters above, so it is not part of the
        /// Refresh group.
        /// </summary>
        private TempTable mTabellaIntrastat;
        [DataMember]
        public TempTable TabellaIntrastat
        {
            get { return mTabellaIntrastat; }
            set
            {
                if (mTabellaIntrastat != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(TabellaIntrastat));
                    mTabellaIntrastat = value;
                    this.RaiseNotifyPropertyChanged(nameof(TabellaIntrastat));
                }
            }
        }

        /// <summary>
        /// The only property in the Save group; it is not one of the Refresh filters.
        /// </summary>
        private bool mWarningBloccanti;
        [DataMember]
        [DataParameter(Group = "Save", Name = "")]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(WarningBloccanti));
                    mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged(nameof(WarningBloccanti));
                }
            }
        }



        /// <summary>
        /// An auto-property with no notifications. Adding, replacing or removing entries raises
        /// nothing, and neither does assigning a new dictionary.
        /// </summary>
        [DataMember]
        public Dictionary<int, TestaIntrastat> TesteIntrastatModificate { get; set; }

        /// <summary>
        /// Not initialised by the constructor, so it is null until something assigns it.
        /// </summary>
        [DataMember]
        public MessageList MessageList { get; set; }
        
        #endregion

        #region Sovrascritture

        /// <summary>
        /// Adds no checks of its own; validation results come only from the base implementation.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            
        }




        #endregion
    }

}
