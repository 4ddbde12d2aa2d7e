/*
 * Defines one row type for a TempTable with seven column-mapped values: RagioneSociale,
 * NumeroContratto and Descrizione as strings, a DataDecorrenza date, two contract classification
 * strings and an IdDoc. Each setter raises the changing notification, stores the value and raises
 * the changed notification, but only when the value differs. ClasseContratto and
 * TipologiaContratto share their names with the Refresh filters of AggiornaValoriIstatEntity,
 * whose TabellaDatiContratti is a TempTable, though nothing in this file links the two.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TestaDatiContratti : AbstractTempTableItem
    {
        /// <summary>
        /// Fields start at their defaults: strings null, mIdDoc 0 and mDataDecorrenza
        /// DateTime.MinValue, so an unfilled row holds that date rather than an empty value.
        /// </summary>
        private String mRagioneSociale;
        private DateTime mDataDecorrenza;
        private String mNumeroContratto;
        private String mDescrizione;
        private String mClasseContratto;
        private String mTipologiaContratto;
        private Int32 mIdDoc;

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get
            {
                return this.mRagioneSociale;
            }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// DataDecorrenza is a non-nullable DateTime, so a missing date cannot be stored as null;
        /// DateTime.MinValue remains when it is never set.
        /// </summary>
        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "DataDecorrenza")]
        public DateTime DataDecorrenza
        {
            get
            {
                return this.mDataDecorrenza;
            }
            set
            {
                // DateTime equality compares ticks only, so two values with the same ticks but a
                // different Kind count as equal and raise no notification.
                if (this.mDataDecorrenza != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDecorrenza");
                    this.mDataDecorrenza = value;
                    this.RaiseNotifyPropertyChanged("DataDecorrenza");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "NumeroContratto")]
        public String NumeroContratto
        {
            get
            {
                return this.mNumeroContratto;
            }
            set
            {
                if (this.mNumeroContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroContratto");
                    this.mNumeroContratto = value;
                    this.RaiseNotifyPropertyChanged("NumeroContratto");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "Descrizione")]
        public String Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// ClasseContratto and TipologiaContratto are free strings with no StringLen marker, unlike
        /// the bounded codes in ArchiviazionePelderoVenditeEntity.
        /// </summary>
        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "ClasseContratto")]
        public String ClasseContratto
        {
            get
            {
                return this.mClasseContratto;
            }
            set
            {
                if (this.mClasseContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseContratto");
                    this.mClasseContratto = value;
                    this.RaiseNotifyPropertyChanged("ClasseContratto");
                }
            }
        }

        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "TipologiaContratto")]
        public String TipologiaContratto
        {
            get
            {
                return this.mTipologiaContratto;
            }
            set
            {
                if (this.mTipologiaContratto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaContratto");
                    this.mTipologiaContratto = value;
                    this.RaiseNotifyPropertyChanged("TipologiaContratto");
                }
            }
        }

        /// <summary>
        /// IdDoc is an Int32 column here, with the same name and type as in OfferteDaCancellare.
        /// </summary>
        [DataMember()]
        [Pellarex.EstroAF.Column(Name = "IdDoc")]
        public Int32 IdDoc
        {
            get
            {
                return this.mIdDoc;
            }
            set
            {
                if (this.mIdDoc != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }
    }
}
