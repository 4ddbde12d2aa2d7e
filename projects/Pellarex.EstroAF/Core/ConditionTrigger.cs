/*
 * Holds the name of the property to watch, its data type and the list of conditions to evaluate
 * against it. All three are plain settable values with no checks, and Conditions stays null until
 * it is assigned.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 當欄位數值被異動
	/// </summary>
	public class ConditionTrigger : IConditionTrigger
	{
		private string mPropertyName;
		private DataType mDataType;
		private List<ICondition> mConditions;

        /// <summary>
        /// ICondition綁定BindingName。取出條件所要比較的欄位描述
        /// </summary>
        public string PropertyName
        {
            get { return mPropertyName; }
            set { mPropertyName = value; }
        }

        /// <summary>
        /// 資料類型。取出條件的資料類型
        /// </summary>
        public DataType DataType
        {
            get { return mDataType; }
            set { mDataType = value; }
        }
        /// <summary>
        /// 條件列表
        /// </summary>
        public List<ICondition> Conditions
        {
            get { return mConditions; }
            set { mConditions = value; }
        }
    }
}
