/*
 * Wraps a ready-made FormatInfo as a condition setter. It passes null for the base property name
 * and value, so only TargetProperty and the held FormatInfo carry information, and EntireRow
 * starts false.
 */
namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// 將FormatInfo所含的的色彩，直接當做Setter
    /// </summary>
    public class FormatInfoSetter : FormatInfoPropertySetter
    {
        private FormatInfo mFormatInfo;

        /// <summary>
        /// 取出格式資訊。來源FormatInfo
        /// </summary>
        public FormatInfo FormatInfo
        {
            get { return mFormatInfo; }
        }

        /// <summary>
        /// 將FormatInfo所含的的色彩，直接當做Setter。主要使用於ConditionTrigger.Create()
        /// </summary>
        /// <param name="formatInfo">目標結果色彩</param>
        /// <param name="targetProperty">扮演target的目標欄位：Property path</param>
        public FormatInfoSetter(FormatInfo formatInfo, string targetProperty)
            : base(null, null, targetProperty)
        {
            mFormatInfo = formatInfo;
        }
    }
}
