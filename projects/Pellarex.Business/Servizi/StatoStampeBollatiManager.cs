/*
 * Card manager for the printed-status flags of official registers. It refuses Insert and Delete,
 * so records can only be viewed or changed. On each data load it rebuilds which checklist flags
 * are hidden, based on which licensed modules are enabled.
 */
namespace Pellarex.Servizi
{
	using Pellarex.Enum;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;

	public class StatoStampeBollatiManager : UIManagerBase
	{
		#region Properties and Fields

		/// <summary>
		///		Server Command
		/// </summary>
		protected CardCommand mServerCommand;

		#endregion Properties and Fields


		#region Public Constructors

		public StatoStampeBollatiManager()
		{
		}

		#endregion Public Constructors

		public new StatoStampeBollatiEntity Entity
		{
			get { return this.mEntity as StatoStampeBollatiEntity; }
		}

		#region Public Properties

		/// <summary>
		///		This control is used to manage the value Flags.
		/// </summary>
		public ChecklistControlDescriptor Flags { get; protected set; }
		/// <summary>
		///		This control is used to manage the value FlagsMargine.
		/// </summary>
		public ChecklistControlDescriptor FlagsMargine { get; protected set; }
		#endregion Public Properties

		#region UIManagerBase implementation

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();
		}

		protected override bool OnAllowAction(string action)
		{
			base.OnAllowAction(action);

			// Insert and Delete are refused whatever the base class returns; every other action is
			// allowed.
			if (action == "Insert" || action == "Delete")
			{
				return false;
			}
			return true;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Ugualizzo le checkbox visualizzate alle licenze
			this.Flags.HiddenValues.Clear();

			// The hidden list was just cleared, so each flag ends up visible only when its module
			// is licensed, and is added back as hidden otherwise.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
			{
				this.Flags.HiddenValues.Remove("GiornaleMagazzinoStampato");
			}
			else
			{
				this.Flags.HiddenValues.Add("GiornaleMagazzinoStampato");
			}

			// A single Contabilita license governs two flags, the general ledger and the VAT
			// register summary.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
			{
				this.Flags.HiddenValues.Remove("LibroGiornaleStampato");
				this.Flags.HiddenValues.Remove("RiepilogoRegistriIvaStampato");
			}
			else
			{
				this.Flags.HiddenValues.Add("LibroGiornaleStampato");
				this.Flags.HiddenValues.Add("RiepilogoRegistriIvaStampato");
			}
		}
		#endregion UIManagerBase implementation
	}
}
