using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Riga del riepilogo delle ore consuntivate TimeSheet
    /// </summary>
    [DataContract]
    public sealed class RigaRiepilogoOre : RigaGiorniMese
    {
        #region fields
        /// <summary>
        /// Each code has its own description field, and no setter keeps the pair in step. Updating
        /// a code leaves the old description in place until that is set too. Null is accepted by
        /// every setter.
        /// </summary>
        private string mCommessa;
        private string mDescrizioneCommessa;
        private string mSottoCommessa;
        private string mDescrizioneSottoCommessa;
        private string mCentroDiCosto;
        private string mDescrizioneCentroDiCosto;
        private string mSottoCentroDiCosto;
        private string mDescrizioneSottoCentroDiCosto;
        private string mLavorazioneInterna;
        private string mAnagraficaLavorazioni;
        #endregion

        #region constructors
        /// <summary>
        /// Istanzia un nuovo oggetto RigaRiepilogoOre
        /// </summary>
        public RigaRiepilogoOre()
        {
            // Rows start editable. CanEdit and RigaAutomatica are plain auto-properties with no
            // Column attribute, and unlike the fields above they raise no change notification, so
            // anything bound to them does not refresh by itself. Deserialisation does not run this
            // constructor, so CanEdit then takes its value from the serialised data.
            CanEdit = true;
        }
        #endregion

        #region properties
        /// <summary>
        /// Ottiene o imposta il codice commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get { return mCommessa; }
            set
            {
                // String != is ordinal and case-sensitive. Changing "abc" to "ABC", or null to "",
                // counts as a change and notifies, while assigning the current value again raises
                // nothing. The same rule holds for every string setter in this class.
                if (mCommessa != value)
                {
                    // Changing is raised before the write so handlers still read the old value,
                    // and Changed follows with the new one. The literal must match the property
                    // name exactly, or handlers that filter on the name miss the event.
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta la descrizione della commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCommessa")]
        public string DescrizioneCommessa
        {
            get { return mDescrizioneCommessa; }
            set
            {
                if (mDescrizioneCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCommessa");
                    mDescrizioneCommessa = value;
                    RaiseNotifyPropertyChanged("DescrizioneCommessa");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice sotto commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta la descrizione della sotto commessa
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneSottoCommessa")]
        public string DescrizioneSottoCommessa
        {
            get { return mDescrizioneSottoCommessa; }
            set
            {
                if (mDescrizioneSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCommessa");
                    mDescrizioneSottoCommessa = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCommessa");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice del centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "CodCdc")]
        public string CentroDiCosto
        {
            get { return mCentroDiCosto; }
            set
            {
                if (mCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiCosto");
                    mCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("CentroDiCosto");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta la descrizione del centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneCdC")]
        public string DescrizioneCentroDiCosto
        {
            get { return mDescrizioneCentroDiCosto; }
            set
            {
                if (mDescrizioneCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCentroDiCosto");
                    mDescrizioneCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("DescrizioneCentroDiCosto");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice sotto centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "CodSottoCdc")]
        public string SottoCentroDiCosto
        {
            get { return mSottoCentroDiCosto; }
            set
            {
                if (mSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("SottoCentroDiCosto");
                    mSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("SottoCentroDiCosto");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta la descrizione del sotto centro di costo
        /// </summary>
        [DataMember()]
        [Column(Name = "DescrizioneSottoCdC")]
        public string DescrizioneSottoCentroDiCosto
        {
            get { return mDescrizioneSottoCentroDiCosto; }
            set
            {
                if (mDescrizioneSottoCentroDiCosto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneSottoCentroDiCosto");
                    mDescrizioneSottoCentroDiCosto = value;
                    RaiseNotifyPropertyChanged("DescrizioneSottoCentroDiCosto");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice dell'articolo interno altrimenti null in caso di lavorazione da terzi o spesa
        /// </summary>
        [DataMember()]
        [Column(Name = "CodArt")]
        public string LavorazioneInterna
        {
            get { return mLavorazioneInterna; }
            set
            {
                // Null is a legal value here, and moving between null and a code notifies like any
                // other change.
                if (mLavorazioneInterna != value)
                {
                    RaiseNotifyPropertyChanging("LavorazioneInterna");
                    mLavorazioneInterna = value;
                    RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il codice dell'anagrafica lavorazione esterna
        /// </summary>
        [DataMember()]
        [Column(Name = "CodAnagLavorazioni")]
        public string AnagraficaLavorazioni
        {
            get { return mAnagraficaLavorazioni; }
            set
            {
                if (mAnagraficaLavorazioni != value)
                {
                    RaiseNotifyPropertyChanging("AnagraficaLavorazioni");
                    mAnagraficaLavorazioni = value;
                    RaiseNotifyPropertyChanged("AnagraficaLavorazioni");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta se la riga è editabile
        /// </summary>
        [DataMember]
        public bool CanEdit { get; set; }
        /// <summary>
        /// Ottiene o imposta se la riga sia pianificata o consuntivata
        /// </summary>
        [DataMember]
        public bool RigaAutomatica { get; set; }

        #endregion
    }
}
