/*
 * Manages a search-filter configuration screen whose grid rows each name a field to filter on.
 * OnInit hides three registry types from the combo, guards edits in the grid and restricts the
 * field lookup. That lookup offers only fields from the tables that match the chosen
 * TipoAnagrafica, so changing the type empties the existing filters. Setting a row's IdFiltro
 * fills its table, description and view from the server, or clears them when the id is zero or
 * negative.
 */
namespace Pellarex.CRM
{
	using System;

	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.CRM;
	using Pellarex.Enum;

	public partial class FiltriConfigurazioneRicercaManager
	{
		protected CardCommand mServerCommand;

		public ComboControlDescriptor TipoAnagrafica { get; protected set; }

		public GridControlDescriptor RigheFiltroConfigurazione { get; protected set; }

		public CodeControlDescriptor RigheFiltroConfigurazione_NomeCampo { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<CardCommand>();
			// These values cannot be chosen in the combo; the field lookup below handles only
			// Cliente, Fornitore and Lead.
			this.TipoAnagrafica.HiddenValues.Add((int) Pellarex.Enum.TipoAnagrafica.UNITA_RILEVATRICE);
			this.TipoAnagrafica.HiddenValues.Add((int) Pellarex.Enum.TipoAnagrafica.REFERENTE);
			this.TipoAnagrafica.HiddenValues.Add((int) Pellarex.Enum.TipoAnagrafica.RIFERITORE);
			this.RigheFiltroConfigurazione.BeforeDataEdit = this.RigheFiltroConfigurazione_BeforeDataEdit;
			this.RigheFiltroConfigurazione_NomeCampo.ViewName = "CampiFiltroConfigurazione";
			this.RigheFiltroConfigurazione_NomeCampo.BrowserFilter = this.RigheFiltroConfigurazione_NomeCampo_BrowserFilter;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			FiltriConfigurazioneRicercaEntity entity = this.Entity;

			switch (e.Property)
         	{
				case "TipoAnagrafica":
					// The filters are emptied because the fields the lookup offers depend on
					// TipoAnagrafica, so rows chosen for the previous type would refer to other
					// tables.
					entity.SvuotaFiltri();
					break;
         	}
      	}

      	protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			base.OnDataSlaveChanged(e);
			FiltriConfigurazioneRicercaEntity entity = this.Entity;
			RigaFiltroConfigurazioneRicerca rigaFiltroConfigurazioneRicerca = e.CurrentItem as RigaFiltroConfigurazioneRicerca;

			// Reacts only to IdFiltro on the filter grid; an item that is not a
			// RigaFiltroConfigurazioneRicerca becomes null through the as cast and is ignored.
			if (e.DataSlave == "RigheFiltroConfigurazione" && e.Property == "IdFiltro" && rigaFiltroConfigurazioneRicerca != null)
         	{
				// A positive id is looked up on the server; if the result is not valid, the row
				// keeps its old values. An id of zero or less clears all three fields.
				if (rigaFiltroConfigurazioneRicerca.IdFiltro > 0)
				{
					CampoFiltroConfigurazione campoFiltroConfigurazione = AlbeTorCRM.GetCampoFiltroConfigurazione(this.mServerCommand.AlbeTor, rigaFiltroConfigurazioneRicerca.IdFiltro);
					if (campoFiltroConfigurazione.IsValid)
					{
						rigaFiltroConfigurazioneRicerca.NomeTabella = campoFiltroConfigurazione.NomeTabella;
						rigaFiltroConfigurazioneRicerca.DescrizioneCampo = campoFiltroConfigurazione.Descrizione;
						rigaFiltroConfigurazioneRicerca.NomeVista = campoFiltroConfigurazione.NomeVista;
					}
				}
				else
				{
					rigaFiltroConfigurazioneRicerca.NomeTabella = string.Empty;
					rigaFiltroConfigurazioneRicerca.DescrizioneCampo = string.Empty;
					rigaFiltroConfigurazioneRicerca.NomeVista = string.Empty;
				}
			}
		}

		private void RigheFiltroConfigurazione_BeforeDataEdit(BeforeDataEditArg arg)
		{
			RigaFiltroConfigurazioneRicerca rigaFiltroConfigurazioneRicerca = arg.CurrentItem as RigaFiltroConfigurazioneRicerca;

			if (rigaFiltroConfigurazioneRicerca != null)
         	{
				// NomeVista can be edited only when NomeCampo is blank or starts with NCP. For
				// example, "NCPNote" stays editable, while "ABC" cancels the edit and shows the
				// message.
				if (arg.Property == "NomeVista" && !string.IsNullOrWhiteSpace(rigaFiltroConfigurazioneRicerca.NomeCampo) && !rigaFiltroConfigurazioneRicerca.NomeCampo.StartsWith("NCP"))
				{
					arg.CancelMessage = new TextItem("Campo non editabile", -1);
				}
			}
      	}

      	private void RigheFiltroConfigurazione_NomeCampo_BrowserFilter(BrowserFilterArg arg)
		{
			FiltriConfigurazioneRicercaEntity entity = this.Entity;
			TipoAnagrafica tipoAnagrafica = entity.TipoAnagrafica;
			// Each case adds two parameters on NomeTabella, joined by ForceWherePattern through
			// their names; for Cliente, fields from STDAnagrafiche or STDAnagraficaClienti are
			// listed. Any other type adds no filter here.
			switch (tipoAnagrafica)
			{
				case Pellarex.Enum.TipoAnagrafica.Cliente:
					arg.Filters.ForceWherePattern = "Anag OR AnagCli";
					arg.Filters.Add(new DataParameter("Anag", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "STDAnagrafiche"));
					arg.Filters.Add(new DataParameter("AnagCli", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "STDAnagraficaClienti"));
					break;
				case Pellarex.Enum.TipoAnagrafica.Fornitore:
					arg.Filters.ForceWherePattern = "Anag OR AnagForn";
					arg.Filters.Add(new DataParameter("Anag", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "STDAnagrafiche"));
					arg.Filters.Add(new DataParameter("AnagForn", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "STDAnagraficaFornitori"));
					break;
				// Lead reuses the AnagCli parameter name, but it points at the CRM tables.
				case Pellarex.Enum.TipoAnagrafica.Lead:
					arg.Filters.ForceWherePattern = "Anag OR AnagCli";
					arg.Filters.Add(new DataParameter("Anag", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "CRMAnagrafiche"));
					arg.Filters.Add(new DataParameter("AnagCli", "NomeTabella", "CRMViewCampiFiltroRicerca", DataType.String, Operator.Equal, "CRMAnagraficaClienti"));
					break;
			}
      	}
	}
}
