namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del NumericControl
    /// </summary>
    public class NumericControlDescriptor : ControlDescriptor
    {
        private decimal mMinValue;
        private decimal mMaxValue;
        internal NumericControlDescriptor()
        {
        
            // These literals equal decimal.MinValue and decimal.MaxValue, so a new descriptor
            // imposes no range until a script narrows it.
            this.mMinValue = -79228162514264337593543950335M;
            this.mMaxValue = 79228162514264337593543950335M;
        }
        /// <summary>
        /// Valore minimo che è possibile impostare per il valore del campo
        /// </summary>
        public decimal MinValue
        {
            get { return this.mMinValue; }
            set
            {
                // Only a real change is recorded in mScriptChangedProperties and announced.
                if (this.mMinValue != value)
                {
                    this.mMinValue = value;
                    mScriptChangedProperties["MinValue"] = value;
                    RaiseNotifyPropertyChanged("MinValue");
                }
            }
        }
        /// <summary>
        /// Valore massimo che è possibile impostare per il valore del campo
        /// </summary>
        public decimal MaxValue
        {
            get { return this.mMaxValue; }
            set
            {
                if (this.mMaxValue != value)
                {
                    this.mMaxValue = value;
                    mScriptChangedProperties["MaxValue"] = value;
                    RaiseNotifyPropertyChanged("MaxValue");
                }
            }
        }
    }
}
