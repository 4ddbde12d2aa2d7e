/*
 * Adds to the shared customer/supplier row the customer's own article code and the quantity,
 * amount and date of the last sale. Each member uses the same compare-then-notify setter and a
 * column named like the property.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common 
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottiClienti : RigaProdottiClientiFornitori
    {

        #region Private
        private string mArtCliente;
        private decimal mQtaUltVen;
        private decimal mImpUltVen;
        /// <summary>
        /// Left unset, this is DateTime.MinValue, and because EmitDefaultValue is true that value
        /// is still serialized.
        /// </summary>
        private DateTime mDataUltVen;

        #endregion

        #region Proprietà
        /// <summary>
        /// Carries the same 50 length attribute as Articolo and ArtFornitore.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "ArtCliente")]
        [StringLenAttribute(50)]
        public string ArtCliente
        {
            get { return mArtCliente; }
            set
            {
                if (mArtCliente != value)
                {
                    RaiseNotifyPropertyChanging("ArtCliente");
                    this.mArtCliente = value;
                    RaiseNotifyPropertyChanged("ArtCliente");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "QtaUltVen")]
        public decimal QtaUltVen
        {
            get { return mQtaUltVen; }
            set
            {
                // Decimal equality compares numeric value, so 5.0 replacing 5.00 raises no
                // notification and the field keeps 5.00.
                if (mQtaUltVen != value)
                {
                    RaiseNotifyPropertyChanging("QtaUltVen");
                    this.mQtaUltVen = value;
                    RaiseNotifyPropertyChanged("QtaUltVen");
                }
            }
        }

        /// <summary>
        /// ImpUltVen is stored as given; nothing here derives it from QtaUltVen.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "ImpUltVen")]
        public decimal ImpUltVen
        {
            get { return mImpUltVen; }
            set
            {
                if (mImpUltVen != value)
                {
                    RaiseNotifyPropertyChanging("ImpUltVen");
                    this.mImpUltVen = value;
                    RaiseNotifyPropertyChanged("ImpUltVen");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "DataUltVen")]
        public DateTime DataUltVen
        {
            get { return mDataUltVen; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs just in Kind
                // raises no notification.
                if (mDataUltVen != value)
                {
                    RaiseNotifyPropertyChanging("DataUltVen");
                    this.mDataUltVen = value;
                    RaiseNotifyPropertyChanged("DataUltVen");
                }
            }
        }
    }
    #endregion

}
