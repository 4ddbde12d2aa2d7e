#region File Overview
/* **** CLASSE *****************************************************************
	NOME:			FidoClientiManager.cs
	NAMESPACE:		Pellarex.Fido

	DESCRIZIONE:	UIManager di FidoClientiManager

	VERSIONE:		0.1
*******************************************************************************/
#endregion

using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Fido
{
	/// <summary>
	/// Manager for a client's credit card. Each Includi flag decides whether its amount counts
	/// toward the uncovered total. Unchecking a flag parks the amount in a private backup, so
	/// checking it again can bring the amount back.
	/// </summary>
	public class FidoClientiManager : UIManagerBase
	{
		protected CardCommand	mServerCommand;

		/// <summary>
		/// Each backup holds an amount taken when its Includi flag is unchecked. The backups start
		/// at 0 and are reset to 0 after Insert or Modify.
		/// </summary>
		private decimal mImportoOrdiniDaEvadere;
		private decimal mImportoDdtDaFatturare;
		private decimal mImportoFattureDaRegistrare;
		private decimal mImportoScopertoRate;
		private decimal mImportoEffettiDaEmettere;
		private decimal mImportoEffettiIncassatiARischio;
		private decimal mImportoEffettiScaduti;
		private decimal mImportoEffettiEmessi;

		public ControlDescriptor	DataUltAgg									{	get; protected set; }
		public ControlDescriptor	TotaleImportoScoperto						{	get; protected set; }

		public CodeControlDescriptor idAnagrafica								{ get; protected set; }

		public ControlDescriptor	SIDTTSoloSegueFattura						{ get; protected set; }
		public ControlDescriptor	SIOrdiniSoloSegueFattura					{ get; protected set; }

		public ControlDescriptor	DettaglioScoperto							{ get; protected set; }

		public FidoClientiEntity Entity
		{
			get { return mEntity as FidoClientiEntity; }
		}

		public FidoClientiManager()
		{
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<CardCommand>();

			// The last update date, the total and the detail are computed values, so the user
			// cannot edit them.
			DataUltAgg.IsReadOnly					= true;
			TotaleImportoScoperto.IsReadOnly		= true;
			DettaglioScoperto.IsReadOnly			= true;

			idAnagrafica.ViewName					= ItemName.AnagraficaClienti;
			idAnagrafica.BrowserFilter				= idAnagrafica_BrowserFilter;
			idAnagrafica.BrowserStart				= UIUtility.BrowserStartAnagrafiche;
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ValoriDefault":
					// Default values can be loaded only while the card is being added or modified.
					// The exposure update is offered only outside editing, so the two actions are
					// never enabled together.
					return Entity.EntityState==CardEntityState.Added || Entity.EntityState==CardEntityState.Modified;
				case "AggiornaScopertoFido":
					return !(Entity.EntityState==CardEntityState.Added || Entity.EntityState==CardEntityState.Modified);
				case "FidoDettaglioDocumenti":
					// The document detail needs a chosen client, and 0 means no client is set.
					return Entity.IdAnagrafica!=0;
			}

			return base.OnAllowAction(action);
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "ValoriDefault":
					ImpostaValoriDefault();
					break;
				case "AggiornaScopertoFido":
					ApriAggiornaScopertoFido();
					break;
				case "FidoDettaglioDocumenti":
					VisualizzaDettaglioDocumenti();
					break;
			}

			// The card's own handling runs before the base action.
			base.OnAction(action);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			switch(e.Property)
			{
				case "IncludiOrdiniDaEvadere":
					// The lock on the follow-invoice option is refreshed before the amounts swap,
					// so turning this flag off also clears IncludiOrdiniSoloSegueFattura.
					AbilitaFlagOrdineSegueFattura();
					if (Entity.IncludiOrdiniDaEvadere)
					{
						// Example: with 300 shown, unchecking stores 300 in the backup and shows
						// 0, so the total drops by 300. Checking again writes 300 back and the
						// total recovers. Every other Includi case below follows the same pattern.
						Entity.ImportoOrdiniDaEvadere = mImportoOrdiniDaEvadere;
					}
					else
					{
						mImportoOrdiniDaEvadere = Entity.ImportoOrdiniDaEvadere;
						Entity.ImportoOrdiniDaEvadere = 0;
					}
					// The total is recomputed after every swap so that it matches the visible
					// amounts.
					CalcolaTotaleScoperto();
					break;
				case "IncludiDdtDaFatturare":
					AbilitaFlagDDTSegueFattura();
					if(Entity.IncludiDdtDaFatturare)
					{
						Entity.ImportoDdtDaFatturare = mImportoDdtDaFatturare;
					}
					else
					{
						mImportoDdtDaFatturare = Entity.ImportoDdtDaFatturare;
						Entity.ImportoDdtDaFatturare = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiFattureDaRegistrare":
					if(Entity.IncludiFattureDaRegistrare)
					{
						Entity.ImportoFattureDaRegistrare = mImportoFattureDaRegistrare;
					}
					else
					{
						mImportoFattureDaRegistrare = Entity.ImportoFattureDaRegistrare;
						Entity.ImportoFattureDaRegistrare = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiScopertoRate":
					if(Entity.IncludiScopertoRate)
					{
						Entity.ImportoScopertoRate = mImportoScopertoRate;
					}
					else
					{
						mImportoScopertoRate = Entity.ImportoScopertoRate;
						Entity.ImportoScopertoRate = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiEffettiDaEmettere":
					if(Entity.IncludiEffettiDaEmettere)
					{
						Entity.ImportoEffettiDaEmettere = mImportoEffettiDaEmettere;
					}
					else
					{
						mImportoEffettiDaEmettere = Entity.ImportoEffettiDaEmettere;
						Entity.ImportoEffettiDaEmettere = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiEffettiIncassatiARischio":
					if(Entity.IncludiEffettiIncassatiARischio)
					{
						Entity.ImportoEffettiIncassatiARischio = mImportoEffettiIncassatiARischio;
					}
					else
					{
						mImportoEffettiIncassatiARischio = Entity.ImportoEffettiIncassatiARischio;
						Entity.ImportoEffettiIncassatiARischio = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiEffettiScaduti":
					if(Entity.IncludiEffettiScaduti)
					{
						Entity.ImportoEffettiScaduti = mImportoEffettiScaduti;
					}
					else
					{
						mImportoEffettiScaduti = Entity.ImportoEffettiScaduti;
						Entity.ImportoEffettiScaduti = 0;
					}
					CalcolaTotaleScoperto();
					break;
				case "IncludiEffettiEmessi":
					if(Entity.IncludiEffettiEmessi)
					{
						Entity.ImportoEffettiEmessi = mImportoEffettiEmessi;
					}
					else
					{
						mImportoEffettiEmessi = Entity.ImportoEffettiEmessi;
						Entity.ImportoEffettiEmessi = 0;
					}
					CalcolaTotaleScoperto();
					break;
			}
		}

		protected override void OnAfterAction(string action)
		{
			// Non per una backward, ma per aggiornare il flag di selezione e se è il caso anche disabilitare il flag di "SoloSegueFattura"
			if(action == ItemName.Insert || action == ItemName.Modify)
			{
				// After an insert or modify, the locks are reapplied to the saved flags and the
				// backups are zeroed. A later re-check therefore restores 0 rather than an amount
				// from before the save.
				AbilitaFlagDDTSegueFattura();
				AbilitaFlagOrdineSegueFattura();
				InizializzaVariabiliGlobali();
			}
		}

		private void ApriAggiornaScopertoFido()
		{
			// The wizard entity is fetched by name and seeded with this card's client, so the
			// wizard opens already pointed at it.
			var reportEntity = mServerCommand.GetEntity<AggiornaScopertoFidoEntity>(ItemName.AggiornaScopertoFido);
			reportEntity.IdAnagrafica			= Entity.IdAnagrafica;
			ClientCommand.ShowWizard(ItemName.AggiornaScopertoFido, reportEntity);
		}

		private void AbilitaFlagDDTSegueFattura()
		{
			// When DDTs are excluded, the follow-invoice option is locked and forced to false, so
			// it cannot stay true while its parent flag is off.
			if(!Entity.IncludiDdtDaFatturare)
			{
				SIDTTSoloSegueFattura.IsReadOnly = true;
				Entity.IncludiDTTSoloSegueFattura = false;
			}
			else
			{
				SIDTTSoloSegueFattura.IsReadOnly = false;
			}
		}

		private void InizializzaVariabiliGlobali()
		{
			mImportoOrdiniDaEvadere				= 0;
			mImportoDdtDaFatturare				= 0;
			mImportoFattureDaRegistrare			= 0;
			mImportoScopertoRate				= 0;
			mImportoEffettiDaEmettere			= 0;
			mImportoEffettiIncassatiARischio	= 0;
			mImportoEffettiScaduti				= 0;
			mImportoEffettiEmessi				= 0;
		}

		private void ImpostaValoriDefault()
		{
			// Company-level credit parameters are copied onto the entity. Both follow-invoice
			// locks are then recomputed, because the defaults may change their parent flags.
			Entity.SetParametriAziendaFido(AlbeTorCommon.GetParametriAziendaFido(mServerCommand.AlbeTor));
			AbilitaFlagDDTSegueFattura();
			AbilitaFlagOrdineSegueFattura();
		}
		private void AbilitaFlagOrdineSegueFattura()
		{
			if(!Entity.IncludiOrdiniDaEvadere)
			{
				SIOrdiniSoloSegueFattura.IsReadOnly = true;
				Entity.IncludiOrdiniSoloSegueFattura = false;
			}
			else
			{
				SIOrdiniSoloSegueFattura.IsReadOnly = false;
			}
		}
		private void CalcolaTotaleScoperto()
		{
			// This is the sum of the eight amounts, and an excluded amount is 0 after
			// OnDataChanged. For example, 1000 of orders plus 500 of DDTs, with DDTs excluded,
			// gives 1000.
			Entity.TotaleImportoScoperto						= Entity.ImportoOrdiniDaEvadere + Entity.ImportoDdtDaFatturare + Entity.ImportoFattureDaRegistrare + Entity.ImportoScopertoRate
																 + Entity.ImportoEffettiDaEmettere + Entity.ImportoEffettiIncassatiARischio + Entity.ImportoEffettiScaduti + Entity.ImportoEffettiEmessi;
		}

		private void VisualizzaDettaglioDocumenti()
		{

			var reportParamEntity								= new FidoDettaglioDocumentiParamEntity();
			reportParamEntity.IdAnagrafica						= Entity.IdAnagrafica;
			// The detail is taken at the last update date, with the same delivery-date settings
			// the card uses.
			reportParamEntity.DataRiferimento					= Entity.DataUltimoAggiornamento;
			reportParamEntity.GiorniDataPresuntaConsegnaFido	= Entity.GiorniDataPresuntaConsegnaFido;
			reportParamEntity.ConsideraDataPresuntaConsegnaFido	= Entity.ConsideraDataPresuntaConsegnaFido;
			ClientCommand.ShowModal<string>(Pellarex.Fido.ItemName.FidoDettaglioDocumenti, null, null, reportParamEntity);
		}

		private void idAnagrafica_BrowserFilter(BrowserFilterArg arg)
		{
			// The validity filter applies only to a new card. On an existing card the browser
			// lists clients without this filter.
			if (Entity.EntityState == CardEntityState.Added)
			{
				arg.Filters.ForceWherePattern			= $"({STDAnagraficaClientiItem.FineValidita} OR {STDAnagraficaClientiItem.FineValiditaNulla})";
				arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValidita, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
				arg.Filters.Add(new DataParameter(STDAnagraficaClientiItem.FineValiditaNulla, STDAnagraficaClientiItem.FineValidita, ViewsItemName.STDAnagraficaClienti, DataType.Date, Operator.Equal, null));
			}
		}
	}
}
