/*
 * Describes one item of a temporary table through AbstractTempTableItem. Each property maps
 * through its Column attribute to the column of the same name and carries the record id, name,
 * address, tax identifiers or one of five short-typed role values. Setters raise a changing
 * notification, store the value and raise a changed notification, but only when the value differs.
 * Loading identical data therefore produces no events.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CheckAnagrafica : AbstractTempTableItem
    {
        #region Members

        /// <summary>
        /// The five role fields are typed short rather than bool, so they hold whatever numeric
        /// value the column supplies.
        /// </summary>
        private short mCliente;
        private short mFornitore;
        private short mLead;
        private short mAgente;
        private short mVettore;
        /// <summary>
        /// The record id is an integer; the string fields that follow stay null until they are
        /// assigned.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mIndirizzo;
        private string mCitta;
        private string mProvincia;
        private string mCodNazione;
        private string mPartitaIva;
        private string mCodiceFiscale;

        #endregion

        #region Properties

        /// <summary>
        /// The Column name, the property name and the strings passed to the notifications are
        /// separate literals. Renaming a property therefore means checking all three, or the
        /// mapping or the change events will still carry the old name.
        /// </summary>
        [DataMember]
        [Column(Name = "Cliente")]
        public short Cliente
        {
            get { return mCliente; }
            set
            {
                if (mCliente != value)
                {
                    // The changing notification is raised before the field is written and the
                    // changed one after it, so listeners see the old value first and the new value
                    // second.
                    RaiseNotifyPropertyChanging("Cliente");
                    mCliente = value;
                    RaiseNotifyPropertyChanged("Cliente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Fornitore")]
        public short Fornitore
        {
            get { return mFornitore; }
            set
            {
                if (mFornitore != value)
                {
                    RaiseNotifyPropertyChanging("Fornitore");
                    mFornitore = value;
                    RaiseNotifyPropertyChanged("Fornitore");
                }
            }
        }

        [DataMember]
        [Column(Name = "Lead")]
        public short Lead
        {
            get { return mLead; }
            set
            {
                if (mLead != value)
                {
                    RaiseNotifyPropertyChanging("Lead");
                    mLead = value;
                    RaiseNotifyPropertyChanged("Lead");
                }
            }
        }

        [DataMember]
        [Column(Name = "Agente")]
        public short Agente
        {
            get { return mAgente; }
            set
            {
                if (mAgente != value)
                {
                    RaiseNotifyPropertyChanging("Agente");
                    mAgente = value;
                    RaiseNotifyPropertyChanged("Agente");
                }
            }
        }

        [DataMember]
        [Column(Name = "Vettore")]
        public short Vettore
        {
            get { return mVettore; }
            set
            {
                if (mVettore != value)
                {
                    RaiseNotifyPropertyChanging("Vettore");
                    mVettore = value;
                    RaiseNotifyPropertyChanged("Vettore");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Integers compare by value, so assigning IdAnagrafica its current value,
                // including the default 0, raises nothing.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // Strings compare by content, so a new but equal string is ignored, while null and
                // an empty string count as different values.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        /// <summary>
        /// Provincia carries no StringLen attribute, so this class sets no length limit on it.
        /// </summary>
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging("Provincia");
                    mProvincia = value;
                    RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        /// <summary>
        /// CodNazione is a plain string and is not checked against any list in this class.
        /// </summary>
        [DataMember]
        [Column(Name = "CodNazione")]
        public string CodNazione
        {
            get { return mCodNazione; }
            set
            {
                if (mCodNazione != value)
                {
                    RaiseNotifyPropertyChanging("CodNazione");
                    mCodNazione = value;
                    RaiseNotifyPropertyChanged("CodNazione");
                }
            }
        }

        /// <summary>
        /// PartitaIva and CodiceFiscale are stored exactly as given, with no trimming, formatting
        /// or length check in the setter.
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        #endregion
    }
}
