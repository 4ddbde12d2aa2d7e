/*
 * Holds a date, a decimal amount and a month and year pair as serializable properties tied to
 * columns, each using the same compare, changing call, store, changed call setter as
 * CruscottoArticoliDettaglioMovimentazioni.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class CruscottoArticoliDettaglioVariazioni : AbstractTempTableItem
    {
        /// <summary>
        /// Until assigned this holds DateTime.MinValue, and, as DateTime equality ignores Kind,
        /// reassigning the same ticks with another Kind changes nothing.
        /// </summary>
        private DateTime mDataDisponibile;
        [DataMember]
        [Column(Name = "DataDisponibile")]
        public DateTime DataDisponibile
        {
            get { return mDataDisponibile; }
            set
            {
                if (mDataDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDisponibile");
                    mDataDisponibile = value;
                    this.RaiseNotifyPropertyChanged("DataDisponibile");
                }
            }
        }

        private decimal mDisponibile;
        [DataMember]
        [Column(Name = "Disponibile")]
        public decimal Disponibile
        {
            get { return mDisponibile; }
            set
            {
                if (mDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("Disponibile");
                    mDisponibile = value;
                    this.RaiseNotifyPropertyChanged("Disponibile");
                }
            }
        }

        /// <summary>
        /// Mese and Anno are separate shorts with no range check and no tie to DataDisponibile. A
        /// Mese of 0 or 13 is stored as given, and changing DataDisponibile updates neither.
        /// </summary>
        private short mMese;
        [DataMember]
        [Column(Name = "Mese")]
        public short Mese
        {
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    this.RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    this.RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        private short mAnno;
        [DataMember]
        [Column(Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

    }
}
