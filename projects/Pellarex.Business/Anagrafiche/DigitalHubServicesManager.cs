/*
 * Base card manager for the gateway service cards, holding the credentials entered on screen. On
 * load the credentials box is locked when IsDigitalHub is set. Insert and Delete are always
 * refused, and the four service actions are allowed only when both the visible user name and the
 * visible password are non-empty. Editing the visible password stores its Encrypt result in
 * Password, and editing the visible user name trims it and copies it into UserName.
 */
using System.Web;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
    public class DigitalHubServicesManager : UIManagerBase
    {
        protected CardCommand mServerCommand;


        public DigitalHubServicesManager()
		{
		}
		
		public DigitalHubServicesEntity Entity {
			get{ return this.mEntity as DigitalHubServicesEntity; }
		}

		public TextControlDescriptor DatiAccesso { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			// Digital-hub accounts cannot edit their access data here; other accounts can.
			this.DatiAccesso.IsReadOnly = this.Entity.IsDigitalHub;
		}

		protected override void OnAction(string action)
		{
			DataParameters dp = new DataParameters();

			switch (action)
			{
				case "ApriAnticipay":
				case "ApriCentraleRischi":
				case "Save":
					break;
			}
		}
		
		protected override bool OnAllowAction (string action)
		{
            switch (action)
            {
				case "Insert":
				case "Delete":
					return false;
				case "ApriAnticipay":
				case "ApriCentraleRischi":
				case "ApriTryAndBuy":
				case "ApriCreditScore":
                    // A null or empty value fails the check; for example, user "abc" with an empty
                    // password breaks out of the switch and reaches the final return false.
                    if (this.Entity.UserNameVisualizzato != null &&  this.Entity.UserNameVisualizzato != string.Empty && this.Entity.PasswordVisualizzata != null && this.Entity.PasswordVisualizzata != string.Empty)
                    {
						return true;
					}
				break;
				default:
                // Every action not listed above is decided by the base class.
                return base.OnAllowAction(action);
            }
			return false;
		}

		protected override void OnDataChanged (DataChangedEventArgs e)
		{
			switch(e.Property)
			{
				case nameof(DigitalHubServicesEntity.PasswordVisualizzata):
					this.Entity.Password = EstroAF.Base64Helper.Encrypt(this.Entity.PasswordVisualizzata);
				break;
				case nameof(DigitalHubServicesEntity.UserNameVisualizzato):
					// Writes back to the same property that raised the change, then copies the
					// trimmed value into UserName.
					this.Entity.UserNameVisualizzato = this.Entity.UserNameVisualizzato.Trim();
					this.Entity.UserName = this.Entity.UserNameVisualizzato;
				break;
			}
		}
    }
}
