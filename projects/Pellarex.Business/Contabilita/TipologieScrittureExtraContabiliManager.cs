/*
 * Gives UI code typed access to the TipologieScrittureExtraContabili card entity, and leaves all
 * card behaviour to UIManagerBase.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	public class TipologieScrittureExtraContabiliManager : UIManagerBase
	{
		#region Fields
		protected CardCommand mServerCommand;
		#endregion Fields

		#region Constructors
		public TipologieScrittureExtraContabiliManager()
		{ }

		#endregion Constructors

		#region Public "Entity" property

		public TipologieScrittureExtraContabiliEntity Entity
		{
			get
			{
				// The as-cast returns null for an entity of another type instead of throwing.
				return (mEntity as TipologieScrittureExtraContabiliEntity);
			}
		}

		#endregion Public "Entity" property

	}	// TipologieScrittureExtraContabiliManager
}
