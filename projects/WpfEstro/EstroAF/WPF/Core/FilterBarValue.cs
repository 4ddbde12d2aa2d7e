using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Dữ liệu của Field trên FilterBar
    /// </summary>
    public class FilterBarValue : IDisposable
    {
        #region - Variable -
        private AbstractDefinition mDefinition;
        /// <summary>
        /// Giá trị
        /// </summary>
        private object mValue;
        /// <summary>
        /// Giá trị khởi tạo
        /// </summary>
        private object mDefaultValue;
        #endregion

        #region - Constructor -
        /// <summary>
        /// Value starts equal to defaultValue. DefaultValue has no setter, so it stays fixed for
        /// the object's lifetime.
        /// </summary>
        public FilterBarValue(AbstractDefinition definition, object defaultValue)
        {
            mDefinition = definition;
            mValue = null;
            mDefaultValue = defaultValue;
            mValue = mDefaultValue;
        }
        #endregion

        #region - Properties -
        /// <summary>
        /// Trường hiển thị
        /// </summary>
        public AbstractDefinition Definition
        {
            get { return mDefinition; }
        }
        /// <summary>
        /// Giá trị
        /// </summary>
        public object Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
            }
        }
        public Operator Operator { get; set; }
        /// <summary>
        /// Giá trị phụ dùng cho between
        /// </summary>
        public object OtherValue { get; set; }
        /// <summary>
        /// Pattern của search control
        /// </summary>
        public string LikePattern { get; set; }
        /// <summary>
        /// Giá trị mặc định
        /// </summary>
        public object DefaultValue
        {
            get { return mDefaultValue; }
        }
        /// <summary>
        /// Giá trị có phải giá trị khởi tạo không
        /// </summary>
        public bool IsDefaultValue
        {
            get
            {
                // Compares the string forms, so 5 and "5" count as equal. Convert.ToString turns
                // null into an empty string, so null and "" also count as equal.
                return (Convert.ToString(mDefaultValue) == Convert.ToString(mValue));
            }
        }
        #endregion

        #region - IDispose -
        /// <summary>
        /// Explicit implementation, so this is reachable only through an IDisposable reference.
        /// Only the definition is released; Value and the other properties keep their contents.
        /// </summary>
        void IDisposable.Dispose()
        {
            mDefinition = null;
        }
        #endregion
    }
}
