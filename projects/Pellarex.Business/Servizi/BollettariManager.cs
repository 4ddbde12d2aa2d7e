/*
 * Controls which fields of a record form can be edited. After data loads it hides one option from
 * the type combo. After Insert, Duplicate or SelectTemplate it unlocks year, code and type, and
 * after Modify it locks them, so those keys can only be set on new records. In every one of these
 * actions, prefix and suffix stay editable only while the entity reports the record as not yet
 * used.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi
{
	public class BollettariManager : UIManagerBase
	{
		protected CardCommand mServerCommand;

		public BollettariManager() : base()
		{
		}

		public BollettariEntity Entity { get { return mEntity as BollettariEntity; } }

		public ControlDescriptor Anno { get; protected set; }

		public ControlDescriptor CodBollettario { get; protected set; }

		public ComboControlDescriptor TipoBollettario { get; protected set; }

		public ControlDescriptor Prefisso { get; protected set; }

		public ControlDescriptor Suffisso { get; protected set; }



		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Impostazioni nuove
			this.TipoBollettario.HiddenValues.Clear();
			// Clearing first means repeated loads leave exactly this one hidden value instead of
			// adding it again each time.
			this.TipoBollettario.HiddenValues.Add((int)Pellarex.Enum.TipoBollettario.CarichiScorte);
		}

		protected override void OnAfterAction(string action)
		{
			switch (action)
			{

				case "Insert":
				case "Duplicate":
				case "SelectTemplate":
					{
						this.Anno.IsReadOnly = false;
						this.CodBollettario.IsReadOnly = false;
						this.TipoBollettario.IsReadOnly = false;

						// A record already in use keeps prefix and suffix locked even when it is
						// newly created from a duplicate or template.
						if (this.Entity.BollettarioUtilizzato)
						{
							this.Prefisso.IsReadOnly = true;
							this.Suffisso.IsReadOnly = true;
						}
						else
						{
							this.Prefisso.IsReadOnly = false;
							this.Suffisso.IsReadOnly = false;
						}
						break;
					}
				case "Modify":
					{
						this.Anno.IsReadOnly = true;
						this.CodBollettario.IsReadOnly = true;
						this.TipoBollettario.IsReadOnly = true;

						if (this.Entity.BollettarioUtilizzato)
						{
							this.Prefisso.IsReadOnly = true;
							this.Suffisso.IsReadOnly = true;
						}
						else
						{
							this.Prefisso.IsReadOnly = false;
							this.Suffisso.IsReadOnly = false;
						}

						break;
					}
			}

			// The base handler runs after the read-only flags are set, and actions other than
			// these four reach it with the flags unchanged.
			base.OnAfterAction(action);
		}


	}
}
