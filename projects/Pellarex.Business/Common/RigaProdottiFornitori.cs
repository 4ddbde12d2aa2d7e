/*
 * Adds supplier-side data to the shared customer/supplier row: last purchase quantity, amount and
 * date, the supplier's article code, two time values, a validity range, reorder lot, lead time,
 * qualification class and last quality update. Each property uses the same compare-then-notify
 * setter and serializes with IsRequired false and EmitDefaultValue true. Every column name equals
 * the property name except for ClasseQualificazione.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaProdottiFornitori : RigaProdottiClientiFornitori
    {

        #region Private

         /// <summary>
         /// Backing fields; DateTime fields start at DateTime.MinValue and numeric ones at 0 until
         /// assigned.
         /// </summary>
         private decimal mQtaUltAcq;
        private decimal mImpUltAcq;
        private DateTime mDataUltAcq;
        private string mArtFornitore;
        private int mTempo;
        private int mUltTempo;
        /// <summary>
        /// The validity range is two independent fields; nothing here checks that DataInValidita
        /// precedes DataFinValidita.
        /// </summary>
        private DateTime mDataInValidita;
        private DateTime mDataFinValidita;
        private decimal mLottoRiordino;
        private int mLeadTime;
        private string mClasseQualificazione;
        private DateTime mDataUltimoAggiornamentoQualita;

        #endregion
     
        #region Properià

        /// <summary>
        /// Decimal equality is numeric, so 3.00 replacing 3 raises no notification and the field
        /// keeps 3.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="QtaUltAcq")]
        public decimal QtaUltAcq
        {
            get { return mQtaUltAcq; }
            set
            {
                if (mQtaUltAcq != value)
                {
                    RaiseNotifyPropertyChanging("QtaUltAcq");
                    this.mQtaUltAcq = value;
                    RaiseNotifyPropertyChanged("QtaUltAcq");
                }
            }
        }

        /// <summary>
        /// ImpUltAcq is stored as given and not derived from QtaUltAcq.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="ImpUltAcq")]
        public decimal ImpUltAcq
        {
            get { return mImpUltAcq; }
            set
            {
                if (mImpUltAcq != value)
                {
                    RaiseNotifyPropertyChanging("ImpUltAcq");
                    this.mImpUltAcq = value;
                    RaiseNotifyPropertyChanged("ImpUltAcq");
                }
            }
        }

        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="DataUltAcq")]
        public DateTime DataUltAcq
        {
            get { return mDataUltAcq; }
            set
            {
                // DateTime comparison uses ticks only; a change of Kind alone is not seen as a
                // change.
                if (mDataUltAcq != value)
                {
                    RaiseNotifyPropertyChanging("DataUltAcq");
                    this.mDataUltAcq = value;
                    RaiseNotifyPropertyChanged("DataUltAcq");
                }
            }
        }

        /// <summary>
        /// Carries the same 50 length attribute as ArtCliente on the customer row.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="ArtFornitore")]
        [StringLenAttribute(50)]
        public string ArtFornitore
        {
            get { return mArtFornitore; }
            set
            {
                if (mArtFornitore != value)
                {
                    RaiseNotifyPropertyChanging("ArtFornitore");
                    this.mArtFornitore = value;
                    RaiseNotifyPropertyChanged("ArtFornitore");
                }
            }
        }

        /// <summary>
        /// Tempo and UltTempo are plain ints with no unit conversion or range check here.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="Tempo")]
        public int Tempo
        {
            get { return mTempo; }
            set
            {
                if (mTempo != value)
                {
                    RaiseNotifyPropertyChanging("Tempo");
                    this.mTempo = value;
                    RaiseNotifyPropertyChanged("Tempo");
                }
            }
        }

        /// <summary>
        /// UltTempo is set independently of Tempo; setting one never touches the other.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="UltTempo")]
        public int UltTempo
        {
            get { return mUltTempo; }
            set
            {
                if (mUltTempo != value)
                {
                    RaiseNotifyPropertyChanging("UltTempo");
                    this.mUltTempo = value;
                    RaiseNotifyPropertyChanged("UltTempo");
                }
            }
        }

        /// <summary>
        /// An unset start date serializes as DateTime.MinValue, because EmitDefaultValue is true.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="DataInValidita")]
        public DateTime DataInValidita
        {
            get { return mDataInValidita; }
            set
            {
                if (mDataInValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataInValidita");
                    this.mDataInValidita = value;
                    RaiseNotifyPropertyChanged("DataInValidita");
                }
            }
        }

        /// <summary>
        /// DataFinValidita may be left at MinValue while DataInValidita is set; the class accepts
        /// either combination.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="DataFinValidita")]
        public DateTime DataFinValidita
        {
            get { return mDataFinValidita; }
            set
            {
                if (mDataFinValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFinValidita");
                    this.mDataFinValidita = value;
                    RaiseNotifyPropertyChanged("DataFinValidita");
                }
            }
        }

        /// <summary>
        /// LottoRiordino is a decimal, so a fractional lot is stored exactly as given.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="LottoRiordino")]
        public decimal LottoRiordino
        {
            get { return mLottoRiordino; }
            set
            {
                if (mLottoRiordino != value)
                {
                    RaiseNotifyPropertyChanging("LottoRiordino");
                    this.mLottoRiordino = value;
                    RaiseNotifyPropertyChanged("LottoRiordino");
                }
            }
        }

        /// <summary>
        /// LeadTime stays 0 until assigned; negative values are not rejected here.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name="LeadTime")]
        public int LeadTime
        {
            get { return mLeadTime; }
            set
            {
                if (mLeadTime != value)
                {
                    RaiseNotifyPropertyChanging("LeadTime");
                    this.mLeadTime = value;
                    RaiseNotifyPropertyChanged("LeadTime");
                }
            }
        }

        /// <summary>
        /// The column is CodClasseQualificazione, while the property and the notification use
        /// ClasseQualificazione; keep the two names apart when mapping or binding.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "CodClasseQualificazione")]
        public string ClasseQualificazione
        {
            get { return mClasseQualificazione; }
            set
            {
                // Compared as a string by content, case-sensitively; null and empty count as
                // different values.
                if (mClasseQualificazione != value)
                {
                    RaiseNotifyPropertyChanging("ClasseQualificazione");
                    this.mClasseQualificazione = value;
                    RaiseNotifyPropertyChanged("ClasseQualificazione");
                }
            }
        }

        /// <summary>
        /// Last property; this class adds no validation or computed members beyond these stored
        /// values.
        /// </summary>
        [DataMember(IsRequired = false, EmitDefaultValue = true)]
        [ColumnAttribute(Name = "DataUltimoAggiornamentoQualita")]
        public DateTime DataUltimoAggiornamentoQualita
        {
            get { return mDataUltimoAggiornamentoQualita; }
            set
            {
                // Like the other dates, a value equal in ticks to the current one raises nothing.
                if (mDataUltimoAggiornamentoQualita != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimoAggiornamentoQualita");
                    this.mDataUltimoAggiornamentoQualita = value;
                    RaiseNotifyPropertyChanged("DataUltimoAggiornamentoQualita");
                }
            }
        }
        #endregion

      
    }
}
