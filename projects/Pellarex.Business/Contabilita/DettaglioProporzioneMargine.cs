/*
 * Holds seven values of one record as a data-contract entity. Each value sits in a private field
 * behind a property whose setter acts only when the value changes: it raises the base class's
 * changing notification, stores the value, then raises the changed notification. Every property is
 * a DataMember, and each Column attribute names its mapped column. Nothing here derives one amount
 * from another, so whoever fills the record must keep the amounts consistent.
 */
using System;
using System.Linq.Expressions;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace="http://schemas.example/entity")]
    public class DettaglioProporzioneMargine : AbstractUpdatableEntity
    {
        /// <summary>
        /// The fields are written only through their properties so that every change passes through
        /// the notification pair; assigning a field directly would skip both events.
        /// </summary>
        private String mCodIva;
        private decimal mPercIva;
        private decimal mImporto;
        private decimal mPercentualeSulTotale;
        private decimal mMargineProporzionato;
        private decimal mBaseImponibile;
        private decimal mIvaDebito;

        /// <summary>
        /// The column name here, CodIvaScorporo, differs from the property name, so anything that
        /// works by column must use that name, while change notifications carry CodIva.
        /// </summary>
        [Column(Name = "CodIvaScorporo")]
        [DataMember]
        public String CodIva
        {
            get { return mCodIva; }
            set
            {
                // String != compares by value, so assigning an equal string held in another
                // instance raises no events, and null to null also counts as unchanged.
                if (mCodIva != value)
                {
                    RaiseNotifyPropertyChanging("CodIva");
                    mCodIva = value;
                    RaiseNotifyPropertyChanged("CodIva");
                }
            }
        }

        [Column(Name = "PercIva")]
        [DataMember]
        public decimal PercIva
        {
            get { return mPercIva; }
            set
            {
                // Decimal equality ignores scale, so setting 22.00 when 22.0 is stored counts as
                // no change: no events fire and the stored value keeps its old scale.
                if (mPercIva != value)
                {
                    RaiseNotifyPropertyChanging("PercIva");
                    mPercIva = value;
                    RaiseNotifyPropertyChanged("PercIva");
                }
            }
        }

        [Column(Name = "Importo")]
        [DataMember]
        public decimal Importo
        {
            get { return mImporto; }
            set
            {
                if (mImporto != value)
                {
                    RaiseNotifyPropertyChanging("Importo");
                    mImporto = value;
                    RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        [DataMember]
        [Column(Name = "PercentualeSulTotale")]
        public decimal PercentualeSulTotale
        {
            get { return mPercentualeSulTotale; }
            set
            {
                if (mPercentualeSulTotale != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeSulTotale");
                    mPercentualeSulTotale = value;
                    RaiseNotifyPropertyChanged("PercentualeSulTotale");
                }
            }
        }

        [DataMember]
        [Column(Name = "MargineProporzionato")]
        public decimal MargineProporzionato
        {
            get { return mMargineProporzionato; }
            set
            {
                if (mMargineProporzionato != value)
                {
                    RaiseNotifyPropertyChanging("MargineProporzionato");
                    mMargineProporzionato = value;
                    RaiseNotifyPropertyChanged("MargineProporzionato");
                }
            }
        }

        [DataMember]
        [Column(Name = "BaseImponibile")]
        public decimal BaseImponibile
        {
            get { return mBaseImponibile; }
            set
            {
                if (mBaseImponibile != value)
                {
                    RaiseNotifyPropertyChanging("BaseImponibile");
                    mBaseImponibile = value;
                    RaiseNotifyPropertyChanged("BaseImponibile");
                }
            }
        }

        [DataMember]
        [Column(Name = "IvaDebito")]
        public decimal IvaDebito
        {
            get { return mIvaDebito; }
            set
            {
                if (mIvaDebito != value)
                {
                    RaiseNotifyPropertyChanging("IvaDebito");
                    mIvaDebito = value;
                    RaiseNotifyPropertyChanged("IvaDebito");
                }
            }
        }
    }
}
