/*
 * Defines a UIWidgetManagerBase subclass whose only addition is an empty public constructor.
 */
namespace Pellarex.EstroAF
{
	public class DashboardManagerBase : UIWidgetManagerBase
	{
        /// <summary>
        /// ctor
        /// </summary>
		public DashboardManagerBase()
		{
		}
	}
}
