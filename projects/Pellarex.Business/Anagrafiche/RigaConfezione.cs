/*
 * Describes one packaging row for an article as a sealed serializable entity. Each row holds a row
 * id, the article code, the packaging type code, a maximum count, a tolerance, a description and
 * two volumes. Each setter skips equal values. Otherwise it raises the changing notification,
 * assigns and raises the changed notification. The class computes nothing, so every value,
 * including the total volume, is only what a caller assigns.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaConfezione : AbstractUpdatableEntity
    {
        /// <summary>
        /// Defaults to 0. The class does not check uniqueness within an article's rows.
        /// </summary>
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

        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mCodTipologiaConfezione;
        [DataMember]
        [Column(Name = "CodTipologiaConfezione")]
        public string CodTipologiaConfezione
        {
            get { return mCodTipologiaConfezione; }
            set
            {
                if (mCodTipologiaConfezione != value)
                {
                    RaiseNotifyPropertyChanging("CodTipologiaConfezione");
                    mCodTipologiaConfezione = value;
                    RaiseNotifyPropertyChanged("CodTipologiaConfezione");
                }
            }
        }

        /// <summary>
        /// The property name is used exactly as spelled in both the column name and the
        /// notification strings. Renaming it means updating those strings too. Negative counts are
        /// accepted.
        /// </summary>
        private int mNrMassumoConfezioni;
        [DataMember]
        [Column(Name = "NrMassumoConfezioni")]
        public int NrMassumoConfezioni
        {
            get { return mNrMassumoConfezioni; }
            set
            {
                if (mNrMassumoConfezioni != value)
                {
                    RaiseNotifyPropertyChanging("NrMassumoConfezioni");
                    mNrMassumoConfezioni = value;
                    RaiseNotifyPropertyChanged("NrMassumoConfezioni");
                }
            }
        }

        /// <summary>
        /// The property is named Tolleranza but maps to the column PercTolleranza. The value is
        /// stored as given without a percentage range check.
        /// </summary>
        private decimal mTolleranza;
        [DataMember]
        [Column(Name = "PercTolleranza")]
        public decimal Tolleranza
        {
            get { return mTolleranza; }
            set
            {
                if (mTolleranza != value)
                {
                    RaiseNotifyPropertyChanging("Tolleranza");
                    mTolleranza = value;
                    RaiseNotifyPropertyChanged("Tolleranza");
                }
            }
        }

        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Changing this volume does not update VolumeTotaleConfezioni.
        /// </summary>
        private decimal mVolumeConfezione;
        [DataMember]
        [Column(Name = "VolumeConfezione")]
        public decimal VolumeConfezione
        {
            get { return mVolumeConfezione; }
            set
            {
                if (mVolumeConfezione != value)
                {
                    RaiseNotifyPropertyChanging("VolumeConfezione");
                    mVolumeConfezione = value;
                    RaiseNotifyPropertyChanged("VolumeConfezione");
                }
            }
        }

        /// <summary>
        /// Stored independently rather than derived. With VolumeConfezione 2.5 and
        /// NrMassumoConfezioni 4, the total stays at whatever was last assigned, not 10, until a
        /// caller sets it.
        /// </summary>
        private decimal mVolumeTotaleConfezioni;
        [DataMember]
        [Column(Name = "VolumeTotaleConfezioni")]
        public decimal VolumeTotaleConfezioni
        {
            get { return mVolumeTotaleConfezioni; }
            set
            {
                // Decimal equality ignores scale. Assigning 10.00 over 10.0 raises nothing and
                // keeps 10.0.
                if (mVolumeTotaleConfezioni != value)
                {
                    RaiseNotifyPropertyChanging("VolumeTotaleConfezioni");
                    mVolumeTotaleConfezioni = value;
                    RaiseNotifyPropertyChanged("VolumeTotaleConfezioni");
                }
            }
        }
    }
}
