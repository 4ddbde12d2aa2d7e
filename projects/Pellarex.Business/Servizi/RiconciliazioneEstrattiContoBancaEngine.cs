/*
 * Action view for bank statement reconciliation. Read and ReadFromTemplate set defaults and
 * company parameters, and Action sends named actions to the matching data layer. Load actions put
 * their lists into the entity and also return them in the result's Data, keyed by property name.
 * Save actions persist whatever lists the entity holds at that moment, as left by earlier loads
 * and any edits. An unknown action name returns an empty ResultEntity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Servizi
{
	public class RiconciliazioneEstrattiContoBancaEngine : ActionViewEngineBase
	{
		protected RiconciliazioneEstrattiContoBancaEngine(string itemName) : base(itemName)
		{
		}

		protected RiconciliazioneEstrattiContoBancaEntity Entity
		{
			get
			{
				return (RiconciliazioneEstrattiContoBancaEntity)mEntity;
			}
		}

		/// <summary>
		/// Starts a fresh reconciliation. It sets operation Riconciliazione, hides excluded rows,
		/// sets status ParzialmenteRiconciliata and causale GC, and turns on both Forza flags.
		/// </summary>
		protected override AbstractActionViewEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			Entity.TipoOperazione = TipoOperazioneRiconciliazione.Riconciliazione;
			Entity.SoloEsclusi = false;

			// EsercizioEDI is resolved only when DataRegistrazione is not the null-date value.
			if (Entity.DataRegistrazione != DBHelper.NullDateValue)
			{
				Entity.EsercizioEDI = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
			}

			Entity.Stato = StatoRigaEstratto.ParzialmenteRiconciliata;

			// The DFPN properties decide the posting setup. Only when DFPN is not DivisaSuRighe
			// are CodProprieta and Sezionale filled, with the sezionale taken from
			// SezionaleContabileDefinitivo; otherwise both keep the values from base.Read.
			ProprietaDocumentoContabile proprietaDocumentoContabile = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, "DFPN");
			if (!proprietaDocumentoContabile.DivisaSuRighe)
			{
				Entity.CodProprieta = "DFPN";
				Entity.Sezionale = proprietaDocumentoContabile.SezionaleContabileDefinitivo;
			}
			Entity.CausaleContabile = "GC";

			Entity.ForzaDataRegDaRigaEstratto = true;
			Entity.ForzaDataCompDaValutaRigaEstratto = true;


			ImpostaParametriAzienda();
			return Entity;
		}

		protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			Entity.TipoOperazione = TipoOperazioneRiconciliazione.Riconciliazione;
			// With ForzaDataRegDaRigaEstratto set, the template's saved DataRegistrazione is
			// discarded, so the exercise below is not resolved. Without the flag, the template
			// date is kept and its exercise is looked up.
			if (Entity.ForzaDataRegDaRigaEstratto)
			{
				Entity.DataRegistrazione = DBHelper.NullDateValue;
			}
			if (Entity.DataRegistrazione != DBHelper.NullDateValue)
			{
				Entity.EsercizioEDI = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
			}
			// Lists are initialised after the template load and before the company parameters are
			// copied in.
			Entity.InizializzaListe();
			ImpostaParametriAzienda();
			return Entity;
		}

		/// <summary>
		/// Copies the date-validity flag, split payment settings and the two withholding codes from
		/// three company parameter sets. Both read paths call it last, so values stored in a
		/// template are replaced by the current company settings.
		/// </summary>
		private void ImpostaParametriAzienda()
		{
			ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

			ParametriAziendaContabili parametriContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			Entity.AziendaSplitPayment = parametriContabili.AziendaSplitPayment;
			Entity.DataInizioSplitPayment = parametriContabili.DataInizioSplitPayment;

			ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

			Entity.CodRitenutaAccontoAttivaDaAccertare = parametriVendite.CodRitenutaAccontoAttivaDaAccertare;
			Entity.CodRitenutaAccontoAttivaAccertata = parametriVendite.CodRitenutaAccontoAttivaAccertata;
		}

		protected override void CheckEntity(MessageList messageList, string action)
		{
			base.CheckEntity(messageList, action);
			if (messageList == null)
			{
				messageList = new MessageList();
			}
			// Only SaveRiconciliaEffetti runs CheckRateAccorpateEffetti, on RigheEffettiTotale,
			// after the base checks.
			if (action == "SaveRiconciliaEffetti")
			{
				CheckRateAccorpateEffetti(messageList);
			}
		}

		/// <summary>
		/// Load actions fill the result created here. SaveEstrattoConto and SaveRiconciliaBanca
		/// return it empty, while the other two saves return the data layer's own result instead.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			switch (actionName)
			{
				case "Refresh":
					OnAction_RefreshEstrattoConto(result);
					break;
				case "RiconciliaBanca":
					OnAction_RiconciliaBanca(result);
					break;
				case "RiconciliaEffetti":
					OnAction_RiconciliaEffetti(result);
					break;
				case "RiconciliaAutomaticamente":
					OnAction_RiconciliaAutomaticamente(result);
					break;
				case "SaveEstrattoConto":
					OnAction_SaveEstrattoConto();
					break;
				case "SaveRiconciliaBanca":
					OnAction_SaveRiconciliaBanca();
					break;
				case "SaveRiconciliaEffetti":
					result = OnAction_SaveRiconciliaEffetti();
					break;
				case "SaveRiconcAutomatica":
					result = OnAction_SaveRiconcAutomatica();
					break;
			}
			return result;
		}

		private void OnAction_RefreshEstrattoConto(ResultEntity result)
		{
			RiconcBancEstrattoContoDataLayer dataLayer = CreateDataLayer<RiconcBancEstrattoContoDataLayer>(nameof(RiconcBancEstrattoContoDataLayer));

			// Statement rows are filtered by bank, tolerance days, date range, excluded flag and
			// status. The entity's list is replaced and also added to Data.
			Entity.RigheEstrattoContoBanca = dataLayer.RefreshEstrattoConto(Entity.IdBancaDitta, Entity.GiorniTolleranza, Entity.DallaData, Entity.AllaData, Entity.SoloEsclusi, Entity.Stato);
			result.Data.Add(nameof(Entity.RigheEstrattoContoBanca), Entity.RigheEstrattoContoBanca);
		}

		private void OnAction_RiconciliaBanca(ResultEntity result)
		{
			ObservableList<RigaSchedaContabileBanca> righeSchedaContabileBanca = Entity.RigheSchedaContabileBanca;
			ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca = Entity.RigheEstrattoContoBanca;

			RiconcBancSchedaContabileDataLayer dataLayer = CreateDataLayer<RiconcBancSchedaContabileDataLayer>(nameof(RiconcBancSchedaContabileDataLayer));
			(righeSchedaContabileBanca, righeEstrattoContoBanca) = dataLayer.RiconciliaBanca(Entity.IdBancaDitta, Entity.DallaData, Entity.AllaData, Entity.GiorniTolleranza, Entity.SoloEsclusi, Entity.Stato);

			// RiconciliaBanca returns the ledger rows and statement rows as a tuple. Both replace
			// the entity's lists, which SaveRiconciliaBanca later persists together.
			Entity.RigheSchedaContabileBanca = righeSchedaContabileBanca;
			Entity.RigheEstrattoContoBanca = righeEstrattoContoBanca;
			result.Data.Add(nameof(Entity.RigheSchedaContabileBanca), Entity.RigheSchedaContabileBanca);
			result.Data.Add(nameof(Entity.RigheEstrattoContoBanca), Entity.RigheEstrattoContoBanca);
		}

		private void OnAction_RiconciliaEffetti(ResultEntity result)
		{
			RiconcBancEffettiDataLayer dataLayer = CreateDataLayer<RiconcBancEffettiDataLayer>(nameof(RiconcBancEffettiDataLayer));

			(ObservableList<RigaEstrattoContoBanca> righeEstrattoContoBanca, ObservableList<RigaEffetti> righeEffetti) = dataLayer.RiconciliaEffetti
				(
				Entity.IdBancaDitta,
				Entity.DallaData,
				Entity.AllaData,
				Entity.GiorniTolleranza,
				Entity.SoloEsclusi,
				Entity.Stato
				);

			// The effects go to RigheEffettiTotale, the list later read by
			// CheckRateAccorpateEffetti and by the effects save.
			Entity.RigheEstrattoContoBanca = righeEstrattoContoBanca;
			Entity.RigheEffettiTotale = righeEffetti;
			result.Data.Add(nameof(Entity.RigheEstrattoContoBanca), Entity.RigheEstrattoContoBanca);
			result.Data.Add(nameof(Entity.RigheEffettiTotale), Entity.RigheEffettiTotale);
		}

		private void OnAction_RiconciliaAutomaticamente(ResultEntity result)
		{
			RiconcBancAutomaticaDataLayer dataLayer = CreateDataLayer<RiconcBancAutomaticaDataLayer>(nameof(RiconcBancAutomaticaDataLayer));

			// The automatic pass receives the whole entity and returns prime-note headers and
			// their rows to be posted.
			var (testePrimeNoteDaInserire, primeNoteDaContabilizzare) =
												dataLayer.RiconciliaAutomaticamente
												(
												Entity
												);

			// Headers and rows are linked one-to-many on IdPrimaNota.
			// SalvaRiconciliazioneAutomatica later reads the linked list through the entity.
			PropertyRelation property = new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int);
			Entity.RigheRiconciliazionePrimeNote = new ObservableList1N<TestaPrimaNotaDaContabilizzare, RigaContabilePrimeNoteDaContabilizzare>(testePrimeNoteDaInserire, primeNoteDaContabilizzare, property);

			result.Data.Add(nameof(Entity.RigheRiconciliazionePrimeNote), Entity.RigheRiconciliazionePrimeNote);
		}

		private void OnAction_SaveEstrattoConto()
		{
			RiconcBancEstrattoContoDataLayer dataLayer = CreateDataLayer<RiconcBancEstrattoContoDataLayer>(nameof(RiconcBancEstrattoContoDataLayer));

			// Persists RigheEstrattoContoBanca as it stands in the entity; nothing is reloaded
			// first.
			dataLayer.SalvaEstrattoConto(Entity.RigheEstrattoContoBanca);
		}

		private void OnAction_SaveRiconciliaBanca()
		{
			RiconcBancSchedaContabileDataLayer dataLayer = CreateDataLayer<RiconcBancSchedaContabileDataLayer>(nameof(RiconcBancSchedaContabileDataLayer));

			dataLayer.SalvaRiconciliazioneBanca(Entity.RigheSchedaContabileBanca, Entity.RigheEstrattoContoBanca);
		}

		private ResultEntity OnAction_SaveRiconciliaEffetti()
		{
			RiconcBancEffettiDataLayer dataLayer = CreateDataLayer<RiconcBancEffettiDataLayer>(nameof(RiconcBancEffettiDataLayer));
			// Posting uses WarningBloccanti, the causale, proprietà and sezionale, the
			// registration date and the two Forza flags set during Read. It also receives the
			// statement and effects lists.
			ResultEntity result = dataLayer.SalvaRiconciliazioneEffetti
				(
				Entity.WarningBloccanti,
				
				Entity.IdBancaDitta,
				Entity.CausaleContabile,
				Entity.CodProprieta,
				Entity.Sezionale,
				Entity.DataRegistrazione,
				Entity.ForzaDataRegDaRigaEstratto,
				Entity.ForzaDataCompDaValutaRigaEstratto,
				Entity.RigheEstrattoContoBanca,
				Entity.RigheEffettiTotale
				);
			return result;
		}

		private ResultEntity OnAction_SaveRiconcAutomatica()
		{
			RiconcBancAutomaticaDataLayer dataLayer = CreateDataLayer<RiconcBancAutomaticaDataLayer>(nameof(RiconcBancAutomaticaDataLayer));

			return dataLayer.SalvaRiconciliazioneAutomatica(
				Entity
				);
		}

		// Private methods
		//******************************************************************************        
		private void CheckRateAccorpateEffetti(MessageList messageList)
		{
			RiconcBancEffettiDataLayer dataLayer = CreateDataLayer<RiconcBancEffettiDataLayer>(nameof(RiconcBancEffettiDataLayer));

			// The data layer adds any messages to the list it is given.
			dataLayer.CheckRateAccorpateEffetti(Entity.RigheEffettiTotale, messageList);
		}
	}
}
