using System;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 直接改變Condition.BackColor, Condition.ForeColor , Condition.Font
	/// </summary>
	public class FormatInfoPropertySetter : IConditionSetter
	{
		/// <summary>
		/// 指定格式資訊屬性。
		/// </summary>
		/// <param name="formatInfoProperty">Property path</param>
		/// <param name="propertyValue">Value to set</param>
		public FormatInfoPropertySetter(string formatInfoProperty, string propertyValue)
			: this(formatInfoProperty, propertyValue, null)
		{
		}


        /// <summary>
        /// 指定格式資訊屬性。並指定行列目標
        /// </summary>
        /// <param name="formatInfoProperty">屬性路徑</param>
        /// <param name="propertyValue">設定的值</param>
        /// <param name="targetProperty">扮演target的目標欄位：Property path</param>
        public FormatInfoPropertySetter(string formatInfoProperty, string propertyValue, string targetProperty)
		{
			// All three values are fixed after construction. The two-argument constructor leaves
			// TargetProperty null.
			this.PropertyName = formatInfoProperty;
            this.PropertyValue = propertyValue;
            this.TargetProperty = targetProperty;
            // EntireRow can only be turned on after construction, through its setter.
            this.EntireRow = false;
		}

		/// <summary>
		/// Type 類型，值為ConditionSetterType.DefinitionProperty
		/// </summary>
        public ConditionSetterType Type
        {
            // This is always DefinitionProperty, including for FormatInfoSetter.
            get {	return ConditionSetterType.DefinitionProperty;	}
		}
		/// <summary>
		/// 屬性路徑
		/// </summary>
        public string PropertyName { get; private set; }
		/// <summary>
		/// 屬性值
		/// </summary>
        public string PropertyValue { get; private set; }
		/// <summary>
		/// 指定色彩設定目標。值可為FormatInfo.BACK_COLOR ， FormatInfo.FORE_COLOR或FormatInfo.FONT。如果沒有定義，則包含FormatInfoPropertySetter定義覆蓋FormatInfo的目標。
		/// </summary>
        public string TargetProperty { get; private set; }
        /// <summary>
        /// 值為true則目標格式套用在整個Row上
        /// </summary>
        public bool EntireRow { get; set; }

	}
}
