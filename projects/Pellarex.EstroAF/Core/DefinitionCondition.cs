namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 來源為當datalist table中某列的某欄位與其他欄位或是設定值有特定關係時。
	/// </summary>
	public class DefinitionCondition : HighlightCondition
	{
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <param name="criteria"></param>
        public DefinitionCondition(string value1, string value2, Operator criteria)
            : base(value1, value2, criteria)
		{
		}

	}
}
