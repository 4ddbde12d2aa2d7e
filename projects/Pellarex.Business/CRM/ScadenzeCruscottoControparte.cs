/*
 * Holds one due-date row for the counterparty dashboard (NumeroRata, DataScadenza, Partita,
 * Descrizione, Divisa and two amounts) as a data-contract object derived from
 * AbstractTempTableItem. Each setter compares the new value with its backing field. Only when they
 * differ does it raise the inherited changing notification, write the field and raise the changed
 * notification. The debit and credit amounts are kept in separate fields with no balance or sign
 * logic. IdDocumento is virtual, so TestaScadenzeCruscottoControparte can replace it with its own
 * mapped property.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ScadenzeCruscottoControparte : AbstractTempTableItem
    {
        /// <summary>
        /// This property has no Column attribute. TestaScadenzeCruscottoControparte overrides it
        /// with its own backing field, DataMember TSCO1 and Column IdPrimaNota, so on such an
        /// instance this field is never written through the override.
        /// </summary>
        private int mIdDocumento;
        [DataMember(Name = "TSO1")]
        public virtual int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdDocumento));
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(IdDocumento));
                }
            }
        }

        private int mNumeroRata;
        [DataMember(Name = "TSO2")]
        [Column(Name = "NrRata")]
        public int NumeroRata
        {
            get
            {
                return mNumeroRata;
            }
            set
            {
                if (mNumeroRata != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroRata));
                    mNumeroRata = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroRata));
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only and ignores Kind. Assigning a value with the same ticks
        /// but a different Kind raises nothing and keeps the old Kind. An unset field reads
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataScadenza;
        [DataMember(Name = "TSO3")]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get
            {
                return mDataScadenza;
            }
            set
            {
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataScadenza));
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged(nameof(DataScadenza));
                }
            }
        }

        private string mPartita;
        [DataMember(Name = "TSO4")]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return mPartita;
            }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Partita));
                    mPartita = value;
                    RaiseNotifyPropertyChanged(nameof(Partita));
                }
            }
        }

        /// <summary>
        /// Same ordinal, case-sensitive guard as the other string properties: a change in letter
        /// case alone counts as a new value and notifies.
        /// </summary>
        private string mDescrizione;
        [DataMember(Name = "TSO5")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

        private string mDivisa;
        [DataMember(Name = "TSO6")]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            {
                return mDivisa;
            }
            set
            {
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Divisa));
                    mDivisa = value;
                    RaiseNotifyPropertyChanged(nameof(Divisa));
                }
            }
        }

        /// <summary>
        /// ImportoDare and ImportoAvere are stored side by side with no netting. A row with 100 in
        /// each is kept as such, and no property here returns their difference.
        /// </summary>
        private decimal mImportoDare;
        [DataMember(Name = "TSO7")]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get
            {
                return mImportoDare;
            }
            set
            {
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoDare));
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoDare));
                }
            }
        }

        private decimal mImportoAvere;
        [DataMember(Name = "TSO8")]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get
            {
                return mImportoAvere;
            }
            set
            {
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoAvere));
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoAvere));
                }
            }
        }
    }
}
