/*
 * Drives a form for an Intrastat list, keeping its counterparty fields consistent with the chosen
 * section and list type. After data loads, it sets which fields are read-only and points the
 * counterparty browser at the supplier or customer registry. Property changes then clear or fill
 * dependent fields. mTipoControparte and mServerCommand link these steps, so OnInit must run
 * before any counterparty lookup.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Intrastat
{
	#region Classe ListaElenchiIntrastatManager
	/// <summary>
	/// Classe ListaElenchiIntrastatManager.
	/// </summary>
	public class ListaElenchiIntrastatManager : UIManagerBase
	{
        #region ServerCommand

        /// <summary>
        /// Created in OnInit; OnDataChanged passes its AlbeTor to the counterparty lookup.
        /// </summary>
        protected ReportCommand mServerCommand;

        #endregion

        #region Membri privati

        /// <summary>
        /// Set by ImpostaViewNameControparte, so a lookup by IdAnagrafica searches the same
        /// registry the browser shows.
        /// </summary>
        private TipoAnagraficaOperativa mTipoControparte;

        #endregion

		#region Proprietą

		/// <summary>
		/// Entity ListaElenchiIntrastatEntity associata.
		/// </summary>
		public ListaElenchiIntrastatEntity Entity
		{
			get { return mEntity as ListaElenchiIntrastatEntity; }
		}

		public ControlDescriptor DettaglioDocumento { get; protected set; }

		public ControlDescriptor CodiceIva { get; protected set; }

		public CodeControlDescriptor Controparte { get; protected set; }

		public ComboControlDescriptor Elenco { get; protected set; }

		#endregion

		#region Interfaccia

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ReportCommand>();
			Controparte.BrowserStart = UIUtility.BrowserStartAnagrafiche;
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();

			this.AbilitaDettaglioDocumento();

			this.ImpostaViewNameControparte();

			// Hides the Elenco option with value 2 from the combo.
			this.Elenco.HiddenValues.Add(2);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch (e.Property)
			{
				case "IdAnagrafica":
					AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, mTipoControparte, Entity.IdAnagrafica);
					
					// When the lookup is not valid, CodiceIva keeps its previous value.
					if (anagrafica.IsValid)
						Entity.CodiceIva = (!String.IsNullOrWhiteSpace(anagrafica.PartitaIva)) ? anagrafica.PartitaIva : anagrafica.CodiceFiscale;
					break;
				case "DettaglioDocumento":
					if(!Entity.DettaglioDocumento)
					{
						Entity.CodiceIva = String.Empty;
						Entity.IdAnagrafica = 0;
					}
					AbilitaDettaglioDocumento();
					break;
				case "Elenco":
					// The previous counterparty is cleared because its ID belongs to the other
					// registry.
					Entity.IdAnagrafica = 0;
					ImpostaViewNameControparte();
					break;
				case "Lista":
					Lista_OnDataChanged();
					// Lista_OnDataChanged may force DettaglioDocumento off, so the read-only state
					// is refreshed afterwards.
					AbilitaDettaglioDocumento();
					break;
			}
		}

		private void Lista_OnDataChanged()
		{
			// Only MerciInviate keeps the current values and leaves detail and Elenco editable.
			if (Entity.Lista == TipoSezioneModelloIntrastat.MerciInviate)
			{
				DettaglioDocumento.IsReadOnly = false;
				Elenco.IsReadOnly = false;
				return;
			}

			// Any other section forces detail off and clears the counterparty; ServiziVendita also
			// fixes Elenco to Cessioni.
			Entity.DettaglioDocumento = false;
			DettaglioDocumento.IsReadOnly = true;
			Entity.CodiceIva = String.Empty;
			Entity.IdAnagrafica = 0;

			if (Entity.Lista == TipoSezioneModelloIntrastat.ServiziVendita)
			{
				Entity.Elenco = TipoElencoIntrastat.Cessioni;
				Elenco.IsReadOnly = true;
			}
			else
				Elenco.IsReadOnly = false;
		}

		/// <summary>
		/// CodiceIva and Controparte are editable exactly when DettaglioDocumento is true.
		/// </summary>
		private void AbilitaDettaglioDocumento()
		{
			if(Entity.DettaglioDocumento)
			{
				CodiceIva.IsReadOnly = false;
				Controparte.IsReadOnly = false;
			}
			else
			{
				CodiceIva.IsReadOnly = true;
				Controparte.IsReadOnly = true;
			}
		}

		private void ImpostaViewNameControparte()
		{
			// Any value other than Acquisti uses customers. The counterparty is kept, so a loaded
			// list keeps its stored one; a change of Elenco clears it in OnDataChanged.
			if(Entity.Elenco == TipoElencoIntrastat.Acquisti)
			{
				Controparte.ViewName = "AnagraficaFornitori";
				mTipoControparte = TipoAnagraficaOperativa.Fornitore;
			}
			else
			{
				Controparte.ViewName = "AnagraficaClienti";
				mTipoControparte = TipoAnagraficaOperativa.Cliente;
			}
		}

		#endregion
	}
	#endregion
}
