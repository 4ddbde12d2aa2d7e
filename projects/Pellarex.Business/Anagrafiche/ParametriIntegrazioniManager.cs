/*
 * Keeps the integration credentials on the parameters card in paired fields. On load each stored
 * value is passed through Base64Helper.Decrypt into its Visualizzata property, and each edit of a
 * visible field writes the Encrypt result back to its stored counterpart. On load the
 * TipoAttivitaFluida combo is also locked when its module is unlicensed or synchronization of lab
 * work is on. Two actions open external login portals at fixed addresses, and any other action
 * goes to the base class.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Anagrafiche
{
	public class ParametriIntegrazioniManager : UIManagerBase
	{
		protected CardCommand mServerCommand;
		public ParametriIntegrazioniManager()
		{
		}

		public ParametriIntegrazioniEntity Entity
		{
			// A direct cast, so an entity of another type throws instead of giving null.
			get { return (ParametriIntegrazioniEntity)this.mEntity; }
		}

		public TextControlDescriptor CodiceSoggetto { get; protected set; }	
		public CodeControlDescriptor IdListinoTilby { get; protected set; }
		public ComboControlDescriptor TipoAttivitaFluida { get; protected set; }

		public override void OnInit()
		{
			base.OnInit();
			// Sets a fixed input mask of fifteen zero positions on the subject code.
			this.CodiceSoggetto.Mask = "000000000000000";
			this.IdListinoTilby.ViewName = "ListinoAziendaleCliente";
			this.IdListinoTilby.BrowserFilter = this.IdListino_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			// Runs after base.OnDataLoaded so that the stored values are already loaded before
			// they are decoded into the visible fields.
			this.Entity.PasswordConservazioneSostitutivaVisualizzata = EstroAF.Base64Helper.Decrypt(this.Entity.PasswordConservazioneSostitutiva);
			this.Entity.PasswordSignBookVisualizzata = Pellarex.EstroAF.Base64Helper.Decrypt(this.Entity.PasswordSignBook);
			this.Entity.BearerTokenTilbyVisualizzata = EstroAF.Base64Helper.Decrypt(this.Entity.BearerTokenTilby);

			this.Entity.CompanyIdFluidaVisualizzata = EstroAF.Base64Helper.Decrypt(this.Entity.CompanyIdFluida);
			this.Entity.ApiKeyFluidaVisualizzata = EstroAF.Base64Helper.Decrypt(this.Entity.ApiKeyFluida);
			// For example, with the module licensed and synchronization off the combo can be
			// edited; without the license it stays read-only whatever the flag says.
			this.TipoAttivitaFluida.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.Fluida) || this.Entity.SincronizzaLavorazioniFluida;
		}


		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			// Each visible field has exactly one stored counterpart, and this method updates only
			// the counterpart of the property that changed.
			switch (e.Property)
			{
				case nameof(ParametriIntegrazioniEntity.PasswordConservazioneSostitutivaVisualizzata):
					this.Entity.PasswordConservazioneSostitutiva = EstroAF.Base64Helper.Encrypt(this.Entity.PasswordConservazioneSostitutivaVisualizzata);
				break;
				case nameof(ParametriIntegrazioniEntity.PasswordSignBookVisualizzata):
					this.Entity.PasswordSignBook = Pellarex.EstroAF.Base64Helper.Encrypt(this.Entity.PasswordSignBookVisualizzata);
				break;
				case nameof(ParametriIntegrazioniEntity.BearerTokenTilbyVisualizzata):
					this.Entity.BearerTokenTilby = EstroAF.Base64Helper.Encrypt(this.Entity.BearerTokenTilbyVisualizzata);
				break;
				case nameof(ParametriIntegrazioniEntity.CompanyIdFluidaVisualizzata):
					this.Entity.CompanyIdFluida = EstroAF.Base64Helper.Encrypt(this.Entity.CompanyIdFluidaVisualizzata);
				break;
				case nameof(ParametriIntegrazioniEntity.ApiKeyFluidaVisualizzata):
					this.Entity.ApiKeyFluida = EstroAF.Base64Helper.Encrypt(this.Entity.ApiKeyFluidaVisualizzata);
				break;
				case nameof(ParametriIntegrazioniEntity.UltimaSincronizzazioneFluida):
					// When the last-synchronization date is the null date, the time is reset to 0
					// so that no earlier time is left behind.
					if (Pellarex.EstroAF.DBHelper.IsNullDate(this.Entity.UltimaSincronizzazioneFluida))
                    {
						this.Entity.OraUltimaSincronizzazioneFluida = 0;
					}
				break;
			}
		}

		protected override void OnAction(string action)
		{
			// The two portal actions launch fixed addresses through ProcessHelper, and every other
			// action falls through to base.OnAction.
			switch (action)
			{
				case "GoToPortal":
					string uri = "https://conservazionedigitale.valnotia.it/codi/jsp/MainLogin.jsp";
					EstroAF.Core.ProcessHelper.RunProcess(uri);
					break;
				case "GoToSignBookPortal":
					string uriSB = "https://zsignbook.valnotia.com/jsp/login.jsp";
					EstroAF.Core.ProcessHelper.RunProcess(uriSB);
					break;
				default:
					base.OnAction(action);
					break;
			}
		}

		private void IdListino_BrowserFilter(BrowserFilterArg arg)
		{
			// Limits the price-list lookup to lists whose Ivato flag is true.
			arg.Filters.Add(new DataParameter("Ivato", "Ivato", null, DataType.Boolean, Operator.Equal, true));
		}
	}
}
