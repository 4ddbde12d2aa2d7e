/*
 * Temp-table detail row with an anagrafica id, a date, two company-name lines, an address, city,
 * postal code, province, country and tax codes. Each property is bound to a column through Column
 * and serialized under a short "RDnn" name through DataMember. The string fields declare a maximum
 * length through StringLen. Setters share one pattern: compare with the current value, and only on
 * a change raise the changing notification, assign, then raise the changed notification.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class RigaAnagraficaCancellazioneDettaglio : AbstractTempTableItem 
    {
        public RigaAnagraficaCancellazioneDettaglio()
            : base()
        {
        }
        private int mIdAnagrafica;
        /// <summary>
        /// The "RD01" to "RD11" names are the serialized identifiers. They must stay unique within
        /// the class, and unchanged, for serialized data to map back to these properties.
        /// </summary>
        [DataMember(Name = "RD01")]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica 
        {
            get { return mIdAnagrafica; }
            set 
            {
                if (this.mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        /// <summary>
        /// DateTime equality compares ticks only, so a value differing just in Kind is treated as
        /// unchanged and not stored.
        /// </summary>
        private DateTime mDataAnagrafica;
        [DataMember(Name = "RD02")]
        [Column(Name = "DataAnagrafica")]
        public DateTime DataAnagrafica {
            get { return mDataAnagrafica; }
            set {
                if (this.mDataAnagrafica != value) {
                    RaiseNotifyPropertyChanging("DataAnagrafica");
                    this.mDataAnagrafica = value;
                    RaiseNotifyPropertyChanged("DataAnagrafica");
                }
            }
        }
        private String mRagioneSociale;
        [DataMember(Name = "RD03")]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public String RagioneSociale {
            get { return mRagioneSociale; }
            set {
                if (this.mRagioneSociale != value) {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        /// <summary>
        /// Second name line with the same 80-character declaration as RagioneSociale. The setters
        /// do not cut or reject longer text.
        /// </summary>
        private String mRagioneSociale2;
        [DataMember(Name = "RD04")]
        [Column(Name = "RagioneSociale2")]
        [StringLen(80)]
        public String RagioneSociale2 {
            get { return mRagioneSociale2; }
            set {
                if (this.mRagioneSociale2 != value) {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }
        /// <summary>
        /// Indirizzo and Citta each declare 60 characters, and as elsewhere the setter does not
        /// check it.
        /// </summary>
        private String mIndirizzo;
        [DataMember(Name = "RD05")]
        [Column(Name = "Indirizzo")]
        [StringLen(60)]
        public String Indirizzo {
            get { return mIndirizzo; }
            set {
                if (this.mIndirizzo != value) {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }
        private String mCitta;
        [DataMember(Name = "RD06")]
        [Column(Name = "Citta")]
        [StringLen(60)]
        public String Citta {
            get { return mCitta; }
            set {
                if (this.mCitta != value) {
                    RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
        /// <summary>
        /// Held as a string with at most 10 declared characters, so leading zeros such as "00100"
        /// are kept as written.
        /// </summary>
        private String mCap;
        [DataMember(Name = "RD07")]
        [Column(Name = "Cap")]
        [StringLen(10)]
        public String Cap {
            get { return mCap; }
            set {
                if (this.mCap != value) {
                    RaiseNotifyPropertyChanging("Cap");
                    this.mCap = value;
                    RaiseNotifyPropertyChanged("Cap");
                }
            }
        }
        private String mProvincia;
        [DataMember(Name = "RD08")]
        [Column(Name = "Provincia")]
        [StringLen(3)]
        public String Provincia 
        {
            get { return mProvincia; }
            set 
            {
                if (this.mProvincia != value) 
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    this.mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }
        /// <summary>
        /// Property name and column differ: Nazione is mapped to the "CodNazione" column, while the
        /// notifications use "Nazione".
        /// </summary>
        private String mNazione;
        [DataMember(Name = "RD09")]
        [Column(Name = "CodNazione")]
        [StringLen(10)]
        public String Nazione {
            get { return mNazione; }
            set {
                if (this.mNazione != value) {
                    RaiseNotifyPropertyChanging("Nazione");
                    this.mNazione = value;
                    RaiseNotifyPropertyChanged("Nazione");
                }
            }
        }
        /// <summary>
        /// Declared lengths are 11 for PartitaIva and 16 for CodiceFiscale, and neither setter
        /// enforces them.
        /// </summary>
        private String mPartitaIva;
        [DataMember(Name = "RD10")]
        [Column(Name = "PartitaIva")]
        [StringLen(11)]
        public String PartitaIva {
            get { return mPartitaIva; }
            set {
                if (this.mPartitaIva != value) {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }
        /// <summary>
        /// String comparison is by content, so assigning an equal code from a different string
        /// instance raises no events, while null and "" count as different.
        /// </summary>
        private String mCodiceFiscale;
        [DataMember(Name = "RD11")]
        [Column(Name = "CodiceFiscale")]
        [StringLen(16)]
        public String CodiceFiscale {
            get { return mCodiceFiscale; }
            set {
                if (this.mCodiceFiscale != value) {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }
    }
}
