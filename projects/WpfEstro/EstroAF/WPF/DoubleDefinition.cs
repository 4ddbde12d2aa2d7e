/*
 * Describes a double-precision column by extending the decimal column description with its own
 * double MinValue and MaxValue, which hide the decimal bounds of the same name. The constructor
 * sets them to the full double range, and Init selects the "Numerico" format name. IsValid checks
 * the double bounds and then calls the decimal IsValid, which sees the decimal bounds that this
 * class does not set.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class DoubleDefinition : DecimalDefinition
    {
        /// <summary>
        /// These are the double bounds; through a DecimalDefinition reference the inherited decimal
        /// bounds are reached instead.
        /// </summary>
        private double mMinValue = double.MinValue;
        private double mMaxValue = double.MaxValue;
        public DoubleDefinition()
        {
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
        }
        public double MinValue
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
        public double MaxValue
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

        protected override void Init()
        {
            FormatInfoName = "Numerico";
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Double;
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // With a control descriptor, each double bound must be zero or left at its default.
            if (!String.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                // For example, MinValue -100 with a descriptor throws, while 0 or double.MinValue
                // passes.
                if ((MinValue != 0.0 && MinValue != double.MinValue) || (MaxValue != 0.0 && MaxValue != double.MaxValue))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi MinValue e MaxValue", -1, new string[] { Property, ControlDescriptorName }).Text);
                }
            }
            // A zero bound is skipped. Otherwise the bound is written with the round-trip "R"
            // format and parsed back, and a parse failure throws.
            if (MinValue != 0)
            {
                double result = double.MinValue;
                if (!double.TryParse(MinValue.ToString("R"), out result))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MinValue deve essere un numero a precisione doppia", -1, new string[] { Property }).Text);
                }
                // No finite double is below double.MinValue, so only negative infinity trips this
                // check.
                if ((double)MinValue < double.MinValue)
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MinValue eccede il più piccolo numero a precisione doppia", -1, new string[] { Property }).Text);
                }
            }
            if (MaxValue != 0)
            {
                double result = double.MaxValue;
                if (!double.TryParse(MaxValue.ToString("R"), out result))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MaxValue deve essere un numero a precisione doppia", -1, new string[] { Property }).Text);
                }
                // In the same way, only positive infinity exceeds double.MaxValue.
                if ((double)MaxValue > double.MaxValue)
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MaxValue eccede il più grande numero a precisione doppia", -1, new string[] { Property }).Text);
                }
            }
            // The decimal checks finish the validation, applied to the inherited decimal bounds.
            return base.IsValid();
        }
    }
}
