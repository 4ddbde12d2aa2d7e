/*
 * Base for conditions that turn a value into a percentage score through the abstract Evaluate and
 * carry a list of IConditionSetter entries to apply. The data type is a plain settable field, and
 * setters are attached through the internal AddConditionSetter.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 將文字定義轉為Condition的方式
	/// </summary>
	public abstract class AbstractCondition : ICondition
    {
        #region ICondition 成員

		protected DataType mDataType;

        internal AbstractCondition()
        {
        }

        /// <summary>
        /// 取出資料類型
        /// </summary>
        public DataType DataType
        {
            get { return mDataType; }
            set { mDataType = value; }
        }

        /// <summary>
        /// Evaluate。求出evaluate得百分比值，使用百分率表達evaluate(value)/this.MaxValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract decimal Evaluate(object value);
        /// <summary>
        /// The public field and the Setters property return the same list instance, so adding or
        /// removing through either changes this condition directly.
        /// </summary>
        public List<IConditionSetter> mSetter = new List<IConditionSetter>();

        /// <summary>
        /// Setters.取出Condition已安裝的IConditionSetter列表
        /// </summary>
        public List<IConditionSetter> Setters
        {
            get { return this.mSetter; }
        }

        #endregion

        internal void AddConditionSetter(IConditionSetter setter)
        {
            this.mSetter.Add(setter);
        }
    }
}
