/*
 * Row type for a temp table listing distinte awaiting authorization: id, number, currency, bank,
 * authorization class, date and a total. Each property maps to a column through the Column
 * attribute. Each setter raises changing and changed notifications around the assignment, and only
 * when the new value differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Shares IdDistinta and the CodDivisa column with RigaScadenzaDaAutorizzare, and IdDistinta
    /// and ClasseAutorizzazione with the authorization entity's parameters.
    /// </summary>
    public class RigaDistintaDaAutorizzare:AbstractTempTableItem
    {
        #region Membri Privati

        /// <summary>
        /// Until set, the fields hold CLR defaults: 0, null, DateTime.MinValue and 0m.
        /// </summary>
        private int mIdDistinta;
        private string mNumeroDistinta;
        private string mDivisa;
        private string mBanca;
        private string mClasseAutorizzazione;
        private DateTime mDataDistinta;
        private decimal mTotaleVB;
        #endregion

        #region Porprietà Pubbliche

        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set 
            {
                // The equality guard means reassigning the current id raises neither notification.
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta
        {
            get { return mNumeroDistinta; }
            set 
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// The column name CodDivisa differs from the property name, so renaming Divisa leaves the
        /// column mapping intact, but the notification string must be changed with it.
        /// </summary>
        [DataMember]
        [Column(Name="CodDivisa")]
        public string Divisa
        {
            get { return mDivisa; }
            set 
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        [DataMember]
        [Column(Name = "Banca")]
        public string Banca
        {
            get { return mBanca; }
            set 
            {
                if (mBanca != value)
                {
                    RaiseNotifyPropertyChanging("Banca");
                    mBanca = value;
                    RaiseNotifyPropertyChanged("Banca");
                }
            }
        }

        [DataMember]
        [Column(Name = "ClasseAutorizzazione")]
        public string ClasseAutorizzazione
        {
            get { return mClasseAutorizzazione; }
            set 
            {
                if (mClasseAutorizzazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseAutorizzazione");
                    mClasseAutorizzazione = value;
                    RaiseNotifyPropertyChanged("ClasseAutorizzazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataDistinta")]
        public DateTime DataDistinta
        {
            get { return mDataDistinta; }
            set 
            {
                // DateTime != ignores Kind, so a date that differs only in Kind is treated as
                // unchanged and the old Kind is kept.
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        /// <summary>
        /// Totale in Valuta di Bilancio
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleVB")]
        public decimal TotaleVB
        {
            get { return mTotaleVB; }
            set 
            {
                // Decimal equality ignores scale: with 10.0 stored, setting 10.00 counts as
                // unchanged, raises nothing and keeps 10.0.
                if (mTotaleVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleVB");
                    mTotaleVB = value;
                    RaiseNotifyPropertyChanged("TotaleVB");
                }
            }
        }

        #endregion
    }
}
