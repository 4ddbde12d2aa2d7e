/*
 * Keeps the flags on the return-reason card consistent with each other. The linked reason code can
 * be edited only while Sostituzione is true, and this is applied both on load and on change.
 * Sostituzione and GeneraOrdineSostituzione exclude each other, as do GeneraNC and
 * GeneraNCProvvisoria: turning one of them on turns the other off.
 */
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
	public class CausaliResiManager : UIManagerBase
	{
		private CardCommand mServerCommand;
		public CodeControlDescriptor CodCausaleCollegata { get; protected set; }
		public CodeControlDescriptor CodMotivazioni { get; protected set; }
		public CausaliResiManager()
		{
		}
		public CausaliResiEntity Entity {
			get{ return this.mEntity as CausaliResiEntity; }
		}
		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = this.CreateCommand<CardCommand>();
			// These view names decide which lookup each code control browses.
			this.CodCausaleCollegata.ViewName = "CausaliResi";
			this.CodMotivazioni.ViewName = "MotivazioniAnomalie";
		}
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// On load the lock only mirrors the flag and leaves any stored linked code as it is.
			if( this.Entity.Sostituzione == false)
			{
				this.CodCausaleCollegata.IsReadOnly = true;
			}
			else
			{
				this.CodCausaleCollegata.IsReadOnly = false;
			}
		}
		protected override void OnDataChanged (DataChangedEventArgs e)
		{
			base.OnDataChanged (e);

			switch(e.Property)
			{
				case nameof(CausaliResiEntity.Sostituzione):
					if( this.Entity.Sostituzione == false)
					{
						this.CodCausaleCollegata.IsReadOnly = true;
						// The linked code is cleared so that no code stays behind once
						// substitution is off.
						this.Entity.CodCausaleCollegata = string.Empty;
					}
					else
					{
						this.CodCausaleCollegata.IsReadOnly = false;
						// Turning substitution on turns off order generation, but only when it was
						// set.
						if (this.Entity.GeneraOrdineSostituzione)
							this.Entity.GeneraOrdineSostituzione = false;
					}
					break;
				
				case nameof(CausaliResiEntity.GeneraOrdineSostituzione):
					if( this.Entity.GeneraOrdineSostituzione)
					{
						// Turning order generation on also switches substitution off and clears
						// the linked code, which matches the Sostituzione false branch.
						this.Entity.Sostituzione = false;
						this.CodCausaleCollegata.IsReadOnly = true;
						this.Entity.CodCausaleCollegata = string.Empty;
					}
				break;

				case nameof(CausaliResiEntity.GeneraNC):
					if( this.Entity.GeneraNC)
					{
						this.Entity.GeneraNCProvvisoria = false;
					}
				break;

				case nameof(CausaliResiEntity.GeneraNCProvvisoria):
					if( this.Entity.GeneraNCProvvisoria)
					{
						this.Entity.GeneraNC = false;
					}
				break;
			}
		}
	}
}
