/*
 * Mandate validity period for an agent: start and end dates, mandate and agent type and a fixed
 * amount, bound to columns whose names partly differ from the properties. Rows live in the agent's
 * RigheValiditaMandati, where validation requires both dates to be set when the Provvigioni module
 * is licensed.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Unlike the language rows, this contract has no explicit Namespace, so DataContractSerializer
    /// derives one from the CLR namespace.
    /// </summary>
    [DataContract]
    public class RigaValiditaMandati : AbstractUpdatableEntity
    {
        private int mIdAnagrafica;
        /// <summary>
        /// The property named Articolo stores mIdAnagrafica and maps to column IdAnagrafica. It
        /// raises its notifications under the name IdAnagrafica, not Articolo, so listeners
        /// filtering by property name must use IdAnagrafica.
        /// </summary>
        [DataMember, Column(Name = "IdAnagrafica")]
        public int Articolo
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }    
        
        private int mIdValidita;
        [DataMember, Column(Name = "IdValidita")]
        public int IdValidita
        {
            get { return mIdValidita; }
            set
            {
                if (mIdValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdValidita));
                    mIdValidita = value;
                    RaiseNotifyPropertyChanged(nameof(IdValidita));
                }
            }
        }

        private DateTime mDaData;
        /// <summary>
        /// DaData maps to column Dal and AData to Al. Because these are non-nullable DateTime
        /// values, the agent validation detects an unset date with DBHelper.IsNullDate rather than
        /// a null check.
        /// </summary>
        [DataMember, Column(Name = "Dal")]
        public DateTime DaData
        {
            get { return mDaData; }
            set
            {
                if (mDaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DaData));
                    mDaData = value;
                    RaiseNotifyPropertyChanged(nameof(DaData));
                }
            }
        }
        
        private DateTime mAData;
        [DataMember, Column(Name = "Al")]
        public DateTime AData
        {
            get { return mAData; }
            set
            {
                if (mAData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AData));
                    mAData = value;
                    RaiseNotifyPropertyChanged(nameof(AData));
                }
            }
        }

        private TipologiaMandatoAgente mTipoMandato;
        [DataMember, Column(Name = "TipoMandato")]
        public TipologiaMandatoAgente TipoMandato
        {
            get { return mTipoMandato; }
            set
            {
                if (mTipoMandato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoMandato));
                    mTipoMandato = value;
                    RaiseNotifyPropertyChanged(nameof(TipoMandato));
                }
            }
        }

        private TipologiaAgente mTipoAgente;
        [DataMember, Column(Name = "TipoAgente")]
        public TipologiaAgente TipoAgente
        {
            get { return mTipoAgente; }
            set
            {
                if (mTipoAgente != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAgente));
                    mTipoAgente = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAgente));
                }
            }
        }

        private decimal mFissoSpettante;
        /// <summary>
        /// FissoSpettante is a decimal, so the fixed amount is held in base-10 without binary
        /// rounding.
        /// </summary>
        [DataMember, Column(Name = "FissoSpettante")]
        public decimal FissoSpettante
        {
            get { return mFissoSpettante; }
            set
            {
                if (mFissoSpettante != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FissoSpettante));
                    mFissoSpettante = value;
                    RaiseNotifyPropertyChanged(nameof(FissoSpettante));
                }
            }
        }


        /// <summary>
        /// EsisteDistinta and EsisteProforma are plain auto-properties: setting them raises no
        /// change notification, unlike the other fields.
        /// </summary>
        [DataMember, Column(Name = "EsisteDistinta")]
        public bool EsisteDistinta { get; set; }

        [DataMember, Column(Name = "EsisteProforma")]       
        public bool EsisteProforma { get; set; }
    }
}
