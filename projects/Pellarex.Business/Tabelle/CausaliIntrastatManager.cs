/*
 * Keeps NaturaB editable only while Natura has a value and Rettifica is off. A change to either
 * field recomputes the lock and blanks NaturaB when it becomes unusable. The lock is also
 * recomputed after Duplicate, Modify, Insert and SelectTemplate.
 */
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
	public class CausaliIntrastatManager : UIManagerBase
	{
		protected CardCommand mCommand;

		public ControlDescriptor NaturaB { get; protected set; }

		/// <summary>
		/// Avvia il manager delle causali intrastat
		/// </summary>
		public CausaliIntrastatManager()
			: base()
		{
		}

		/// <summary>
		///  Avvia il manager delle causali intrastat
		/// </summary>
		public override void OnInit()
		{
			mCommand = CreateCommand<CardCommand>();
		}

		/// <summary>
		/// Entità UIManager
		/// </summary>
		public CausaliIntrastatEntity Entity
		{
			// The as cast yields null when mEntity holds another entity type.
			get => mEntity as CausaliIntrastatEntity;
		}

		/// <inheritdoc/>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			// The base handler runs before the field-specific handling below.
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "Natura":
					{
						GestisciAbilitazioneNaturaB();
						if (string.IsNullOrEmpty(Entity.Natura))
							Entity.NaturaB = string.Empty;
						break;
					}
				case "Rettifica":
					{
						GestisciAbilitazioneNaturaB();
						if (Entity.Rettifica)
							Entity.NaturaB = string.Empty;
						break;
					}
			}
		}

		/// <inheritdoc/>
		protected override void OnAfterAction(string action)
		{
			base.OnAfterAction(action);
			if (action == "Duplicate" || action == "Modify" || action == "Insert" || action == "SelectTemplate")
			{
				GestisciAbilitazioneNaturaB();
			}
		}

		private void GestisciAbilitazioneNaturaB()
		{
			// An empty Natura makes it read-only, and so does Natura with Rettifica on. Only
			// Natura with Rettifica off leaves it editable.
			NaturaB.IsReadOnly = string.IsNullOrEmpty(Entity.Natura) || Entity.Rettifica;
		}
	}
}
