/*
 * Describes an integer column on top of the decimal description. It keeps its bounds as decimals
 * but starts them at the long range and requires whole numbers. IsValid runs its own checks and
 * then the decimal ones.
 */
using System;

namespace Pellarex.EstroAF.WPF
{
    public class IntegerDefinition : DecimalDefinition
    {
        public IntegerDefinition() : base()
        {
            // Replaces the decimal-range defaults set by the field initializers with the long
            // range.
            MinValue = long.MinValue;
            MaxValue = long.MaxValue;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Int;
        }

        protected override void Init()
        {
            FormatInfoName = "Intero";
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // With a control descriptor, both bounds must be zero or left at their default range.
            if (!String.IsNullOrWhiteSpace(ControlDescriptorName))
            {
                if ((MinValue != 0.0M && MinValue != long.MinValue) || (MaxValue != 0.0M && MaxValue != long.MaxValue))
                {
                    throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare gli attributi IsReadOnly, MinValue e MaxValue", -1, new string[] { Property, ControlDescriptorName }).Text);
                }
            }
            // Decimal can hold values beyond long. For example, MaxValue 10000000000000000000
            // exceeds long.MaxValue, which is 9223372036854775807, and throws.
            if (MinValue != 0 && MinValue < long.MinValue)
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MinValue eccede il più piccolo intero", -1, new string[] { Property }).Text);
            }
            if (MaxValue != 0 && MaxValue > long.MaxValue)
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MaxValue eccede il più grande intero", -1, new string[] { Property }).Text);
            }
            // Fractional bounds are rejected: 2.5 truncates to 2, which differs, so it throws,
            // while -3.0 passes.
            if (MinValue != (decimal)Math.Truncate(MinValue))
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MinValue deve essere un numero intero", -1, new string[] { Property }).Text);
            }
            if (MaxValue != (decimal)Math.Truncate(MaxValue))
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' il valore della proprietà MaxValue deve essere un numero intero", -1, new string[] { Property }).Text);
            }
            // The decimal checks follow, and the long defaults pass their ControlDescriptor rule.
            return base.IsValid();
        }
    }
}
