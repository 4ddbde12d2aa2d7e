using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Base of the columns shown through a format (decimal, integer, double, date, modal): the
    /// format is named by FormatInfoName, or given directly as FormatInfo.
    /// </summary>
    public abstract class AbstractNumericDefinition : AbstractDefinition
    {
        private string mFormatInfoName;
        private FormatInfo mFormatInfo;

        public string FormatInfoName
        {
            get
            {
                return mFormatInfoName;
            }
            set
            {
                if (mFormatInfoName != value)
                {
                    mFormatInfoName = value;
                    RaiseNotifyPropertyChanged(nameof(FormatInfoName));
                }
            }
        }

        public FormatInfo FormatInfo
        {
            get
            {
                return mFormatInfo;
            }
            set
            {
                if (mFormatInfo != value)
                {
                    mFormatInfo = value;
                    RaiseNotifyPropertyChanged(nameof(FormatInfo));
                }
            }
        }

        /// <summary>
        /// Accepts FormatInfoName besides the keys of the base.
        /// </summary>
        protected override void Set(string key, object par)
        {
            if (key == "FormatInfoName")
            {
                this.FormatInfoName = (string)par;
                return;
            }
            base.Set(key, par);
        }

        public override bool IsValid()
        {
            this.CheckCommonProperty();
            return true;
        }
    }
}
