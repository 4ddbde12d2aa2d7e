/*
 * Describes a decimal column with a display format and optional MinValue and MaxValue bounds,
 * which start at the full decimal range. IntegerDefinition, DoubleDefinition and ModalDefinition
 * extend it, and each of their IsValid overrides calls this one. The keyed Set sends FormatInfo
 * through its property and leaves other keys to the numeric base.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class DecimalDefinition : EstroAF.Core.AbstractNumericDefinition
    {
        /// <summary>
        /// Defaults equal to the decimal extremes count as unset bounds in IsValid.
        /// </summary>
        private decimal mMinValue = decimal.MinValue;
        private decimal mMaxValue = decimal.MaxValue;

        public DecimalDefinition()
        {
        }

        protected override void Init()
        {
            FormatInfoName = "Valuta";
        }

        /// <summary>
        /// Equality looks at FormatInfoName and FormatInfo plus the base comparison; MinValue and
        /// MaxValue take no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            DecimalDefinition other = obj as DecimalDefinition;
            if (other != null)
            {
                return FormatInfoName == other.FormatInfoName && this.FormatInfo == other.FormatInfo && base.Equals(obj);
            }
            else
                return base.Equals(obj);
        }
        /// <summary>
        /// Goes through the FormatInfo property rather than a field; a value that is not a
        /// FormatInfo fails the cast.
        /// </summary>
        protected override void Set(string key, object par)
        {
            if (key == "FormatInfo")
            {
                this.FormatInfo = (FormatInfo)par;
                return;
            }
            base.Set(key, par);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Decimal;
        }
        public decimal MinValue
        {
            get
            {
                return mMinValue;
            }
            set
            {
                if (mMinValue != value)
                {
                    mMinValue = value;
                    RaiseNotifyPropertyChanged(nameof(MinValue));
                }
            }
        }
        public decimal MaxValue
        {
            get
            {
                return mMaxValue;
            }
            set
            {
                if (mMaxValue != value)
                {
                    mMaxValue = value;
                    RaiseNotifyPropertyChanged(nameof(MaxValue));
                }
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // With a control descriptor, each bound must be left at its default (the decimal range,
            // or the long range an IntegerDefinition starts with) or be exactly zero, so a caller
            // using a descriptor need not set them.
            if (!String.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                // For example, MinValue 0 with MaxValue decimal.MaxValue passes, while MaxValue
                // 100 throws, naming the property and the descriptor.
                if ((MinValue != 0.0M && MinValue != decimal.MinValue && MinValue != long.MinValue) || (MaxValue != 0.0M && MaxValue != decimal.MaxValue && MaxValue != long.MaxValue))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi MinValue e MaxValue", -1, new string[] { Property, ControlDescriptorName }).Text);
                }
            }
            if (MinValue != 0 && MinValue < decimal.MinValue)
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MinValue eccede il più piccolo decimale", -1, new string[] { Property }).Text);
            }
            if (MaxValue != 0 && MaxValue > decimal.MaxValue)
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MaxValue eccede il più grande decimale", -1, new string[] { Property }).Text);
            }
            // The numeric base validation runs last.
            return base.IsValid();
        }
    }
}
