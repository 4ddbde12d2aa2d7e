/*
 * Represents one temporary-table row holding a BancaDitta id, a description and two decimal
 * amounts, CastellettoEffetti and Fido. Each property is serialized and tagged with a Column name.
 * Its setter raises the changing and changed notifications around the write, and only when the
 * value actually changes.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaDatiBanca : AbstractTempTableItem
    {
        private int mBancaDitta;
        private string mDescrizione;
        private decimal mCastellettoEffetti;
        private decimal mFido;

        [DataMember()]
        [Column(Name = "IdBancaDitta")]
        public int BancaDitta
        {
            get
            {
                return this.mBancaDitta;
            }
            set
            {
                // The column name IdBancaDitta differs from the property name BancaDitta, unlike
                // the other three members; an int field starts at 0, so setting 0 on a fresh row
                // raises no notification.
                if (this.mBancaDitta != value)
                {
                    this.RaiseNotifyPropertyChanging("BancaDitta");
                    this.mBancaDitta = value;
                    this.RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string Descrizione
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

        [DataMember()]
        [Column(Name = "CastellettoEffetti")]
        public decimal CastellettoEffetti
        {
            get
            {
                return this.mCastellettoEffetti;
            }
            set
            {
                // Decimal != compares numeric value, so 1.0m and 1.00m count as equal; assigning
                // one over the other raises nothing and keeps the old scale.
                if (this.mCastellettoEffetti != value)
                {
                    this.RaiseNotifyPropertyChanging("CastellettoEffetti");
                    this.mCastellettoEffetti = value;
                    this.RaiseNotifyPropertyChanged("CastellettoEffetti");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Fido")]
        public decimal Fido
        {
            get
            {
                return this.mFido;
            }
            set
            {
                if (this.mFido != value)
                {
                    this.RaiseNotifyPropertyChanging("Fido");
                    this.mFido = value;
                    this.RaiseNotifyPropertyChanged("Fido");
                }
            }
        }
    }
}
