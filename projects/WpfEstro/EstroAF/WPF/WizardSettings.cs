using System.Xml.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
	/// <summary>
	/// Settings for the wizard window. Nothing is saved or restored, since both overrides are
	/// empty.
	/// </summary>
	public class WizardSettings : WindowSettings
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
