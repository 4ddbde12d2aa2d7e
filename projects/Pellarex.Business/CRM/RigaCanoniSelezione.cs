/*
 * Fee row held in the RigheCanoni list of ContrattiSelezioneCanoniEntity. It derives from
 * AbstractUpdatableEntity, unlike the import items, which derive from AbstractTempTableItem. Each
 * property maps through its Column attribute and raises changing and changed notifications only
 * when the value differs. The row stores identity, fee code and description, Periodicita, article,
 * amounts, a validity range and the Disattivo flag, and computes nothing from them.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Riga canone per la selezione dei canoni del contratto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCanoniSelezione : AbstractUpdatableEntity
    {
        /// <summary>
        /// IdRiga and NrRiga are independent ints, and nothing here keeps NrRiga unique or
        /// contiguous within RigheCanoni.
        /// </summary>
        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if ((mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        private int mNrRiga;
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get
            {
                return mNrRiga;
            }
            set
            {
                if ((mNrRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }
        /// <summary>
        /// Property Canone maps to column CodCanone. String != compares text, so assigning equal
        /// text raises nothing, while null and an empty string count as different and do raise both
        /// notifications.
        /// </summary>
        private string mCanone;
        [DataMember]
        [Column(Name = "CodCanone")]
        public string Canone
        {
            get
            {
                return mCanone;
            }
            set
            {
                if ((mCanone != value))
                {
                    this.RaiseNotifyPropertyChanging("Canone");
                    mCanone = value;
                    this.RaiseNotifyPropertyChanged("Canone");
                }
            }
        }

        /// <summary>
        /// Tagged StringLen(50), the same tag that Descrizione below carries.
        /// </summary>
        private string mDescrizioneCanone;
        [DataMember]
        [Column(Name = "DescrizioneCanone")]
        [StringLen(50)]
        public string DescrizioneCanone
        {
            get
            {
                return mDescrizioneCanone;
            }
            set
            {
                if ((mDescrizioneCanone != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCanone");
                    mDescrizioneCanone = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCanone");
                }
            }
        }

        /// <summary>
        /// Bare int with no range check, so 0 or a negative value is stored as given.
        /// </summary>
        private int mPeriodicita;
        [DataMember]
        [Column(Name = "Periodicita")]
        public int Periodicita
        {
            get
            {
                return mPeriodicita;
            }
            set
            {
                if ((mPeriodicita != value))
                {
                    this.RaiseNotifyPropertyChanging("Periodicita");
                    mPeriodicita = value;
                    this.RaiseNotifyPropertyChanged("Periodicita");
                }
            }
        }
        /// <summary>
        /// Property Articolo maps to column CodArt, the same column used by
        /// RigaImportatoreProdotti.CodArt.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if ((mArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }
        /// <summary>
        /// A second description, separate from DescrizioneCanone; the two are not linked here.
        /// </summary>
        private string mDescrizione;
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if ((mDescrizione != value))
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Decimal != ignores scale, so setting 100.0 and then 100.00 raises no notification.
        /// </summary>
        private decimal mImportoRata;
        [DataMember]
        [Column(Name = "ImportoRata")]
        public decimal ImportoRata
        {
            get
            {
                return mImportoRata;
            }
            set
            {
                if ((mImportoRata != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoRata");
                    mImportoRata = value;
                    this.RaiseNotifyPropertyChanged("ImportoRata");
                }
            }
        }
        /// <summary>
        /// Stored on its own rather than derived: with ImportoRata 100 and Periodicita 12, Totale
        /// keeps whatever was assigned, and no setter checks it against 1200.
        /// </summary>
        private decimal mTotale;
        [DataMember]
        [Column(Name = "Totale")]
        public decimal Totale
        {
            get
            {
                return mTotale;
            }
            set
            {
                if ((mTotale != value))
                {
                    this.RaiseNotifyPropertyChanging("Totale");
                    mTotale = value;
                    this.RaiseNotifyPropertyChanged("Totale");
                }
            }
        }

        /// <summary>
        /// The validity range is not checked: DataFineValidita may be set earlier than
        /// DataInizioValidita.
        /// </summary>
        private DateTime mDataInizioValidita;
        [DataMember]
        [Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
            get
            {
                return mDataInizioValidita;
            }
            set
            {
                if ((mDataInizioValidita != value))
                {
                    this.RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = value;
                    this.RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
        }
        /// <summary>
        /// Unset end dates stay DateTime.MinValue, so a row never assigned an end date carries that
        /// value.
        /// </summary>
        private DateTime mDataFineValidita;
        [DataMember]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
            get
            {
                return mDataFineValidita;
            }
            set
            {
                if ((mDataFineValidita != value))
                {
                    this.RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    this.RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
        }

        /// <summary>
        /// Plain flag. No code here excludes disabled rows from RigheCanoni.
        /// </summary>
        private bool mDisattivo;
        [DataMember]
        [Column(Name = "Disattivo")]
        public bool Disattivo
        {
            get
            {
                return mDisattivo;
            }
            set
            {
                if ((mDisattivo != value))
                {
                    this.RaiseNotifyPropertyChanging("Disattivo");
                    mDisattivo = value;
                    this.RaiseNotifyPropertyChanged("Disattivo");
                }
            }
        }
    }
}
