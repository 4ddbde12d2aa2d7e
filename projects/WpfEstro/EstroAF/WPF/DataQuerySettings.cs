using System.Xml.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Settings per la DataQueryWindow
	/// </summary>
	public class DataQuerySettings : WindowSettings
	{
		/// <summary>
		/// See <see cref="Pellarex.EstroAF.Core.WindowSettings.OnSerialize"/>
		/// </summary>
		protected override void OnSerialize(XElement element)
		{
		}

		/// <summary>
		/// See <see cref="Pellarex.EstroAF.Core.WindowSettings.OnDeserialize"/>
		/// </summary>
		protected override void OnDeserialize(XElement element)
		{
		}
	}
}
