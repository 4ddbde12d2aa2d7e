/*
 * Customer master-data engine built on the base operative registry engine. Each read path (new
 * card, by key, copy of another card, from a template) lets the base load the card first. It then
 * overlays company sales and agent parameters on the entity, plus analytics and margin-VAT
 * parameters when those modules are licensed, and starts an empty address shipping-service list.
 * CheckUpdate and CheckUpdateSpecializzata add warnings and errors to a message list. Update
 * creates a default credit-limit row for new customers, propagates destinations through a stored
 * procedure and writes the address shipping services. ImpostaAnagraficaInModifica and
 * PrepareUpdateSpecializzata convert between the stored default shipping address id and the
 * per-row IndirizzoDefault flag.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using Pellarex.Trasporti;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaClientiEngine : AnagraficaOperativaEngine
	{
		protected AnagraficaClientiEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// Typed view of the base class's business entity; the cast throws InvalidCastException if
		/// mBusinessEntity holds any other type.
		/// </summary>
		protected AnagraficaClientiEntity Entity => (AnagraficaClientiEntity)mBusinessEntity;

		#region Funzioni di LetturaAnagraficaEngine

		/// <summary>
		/// Prepares a new card: after the base read it copies the withholding-tax flag, the
		/// classification hierarchy, the validity-date flag and the agent-header setting from
		/// company parameters. Unlike the keyed read, it does not look up a billing customer.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			base.Read();

			var parAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.AltriDati.AziendaSoggettoRitenutaAccontoAttiva = parAziendaVendite.SoggettoARitenutaAccontoAttiva;
			Entity.AltriDati.GerarchiaCategorieClassificazioniClienti = parAziendaVendite.GerarchiaCategorieClassificazioniClienti;

			// CodUnitaBusiness is filled only when the analytics or cost-centre module is
			// licensed; otherwise it keeps what the base read left.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) || LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				var parAziendaAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
				Entity.AltriDati.CodUnitaBusiness = parAziendaAnalitica.CodUnitaBusiness;
			}

			//Gestione attività separata
			GetAttivitaSeparate();

			// L689
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.AbilitaGestioneDateValidita = parAziendaVendite.AbilitaGestioneDateValidita;
			var paragenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
			Entity.AltriDati.GestioneAgentiinTesta = paragenti.GestioneAgentiinTesta;
			// Every read path starts this list empty, so UpdateServiziIndirizzi later sees only
			// rows added after the read.
			Entity.ServiziIndirizzi = new List<RigaServiziSpedizioneIndirizzoCliente>();
			return Entity;
		}

		/// <summary>
		/// Loads an existing card by key; unlike the parameterless Read, it never sets
		/// CodUnitaBusiness.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			var parAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.AltriDati.AziendaSoggettoRitenutaAccontoAttiva = parAziendaVendite.SoggettoARitenutaAccontoAttiva;
			Entity.AltriDati.GerarchiaCategorieClassificazioniClienti = parAziendaVendite.GerarchiaCategorieClassificazioniClienti;

			// L689
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.AbilitaGestioneDateValidita = parAziendaVendite.AbilitaGestioneDateValidita;
			if (Entity.AbilitaGestioneDestini)
			{
				// Looks up the billing customer for this registry at the application date. If a
				// valid result comes back, its id and sync flag are kept; CheckUpdateSpecializzata
				// later uses a non-zero IdAnagraficaClienteFatturazione to refuse clearing
				// AnagraficaDestino.
				var anagraficaCliente = AlbeTorCommon.GetAnagraficaFatturazioneResult(AlbeTor, Entity.IdAnagrafica, UserContext.Current.DataApplicazione);
				if (anagraficaCliente.IsValid)
				{
					Entity.IdAnagraficaClienteFatturazione = anagraficaCliente.IdAnagrafica;
					Entity.ClienteDestinoSincronizzato = anagraficaCliente.SincronizzaDestino;
				}
			}

			//Gestione attività separata
			GetAttivitaSeparate();

			var paragenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
			Entity.AltriDati.GestioneAgentiinTesta = paragenti.GestioneAgentiinTesta;
			Entity.ServiziIndirizzi = new List<RigaServiziSpedizioneIndirizzoCliente>();

			return Entity;
		}

		/// <summary>
		/// Copies another card into this one. The billing-customer link, the sync flag, the
		/// destination rows (when destinations are enabled) and IdFluida are reset, so the copy
		/// does not inherit them.
		/// </summary>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			// L689 - Salvo con Salvataggio con nome
			Entity.IdAnagraficaClienteFatturazione = 0;
			Entity.ClienteDestinoSincronizzato = false;
			var parAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.AbilitaGestioneDateValidita = parAziendaVendite.AbilitaGestioneDateValidita;
			Entity.AltriDati.GerarchiaCategorieClassificazioniClienti = parAziendaVendite.GerarchiaCategorieClassificazioniClienti;
			if (Entity.AbilitaGestioneDestini)
			{
				Entity.RigheDestini.Clear();
			}

			//Gestione attività separata
			GetAttivitaSeparate();

			var paragenti = AlbeTorCommon.GetParametriAgenti(AlbeTor);
			Entity.AltriDati.GestioneAgentiinTesta = paragenti.GestioneAgentiinTesta;
			Entity.AltriDati.IdFluida = string.Empty;

			Entity.ServiziIndirizzi = new List<RigaServiziSpedizioneIndirizzoCliente>();
			return Entity;
		}

		/// <summary>
		/// Fills AttivitaSeparate from accounting parameters only when the margin-VAT module is
		/// licensed; all four read paths call it.
		/// </summary>
		private void GetAttivitaSeparate()
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.IvaMargine))
			{
				var parContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
				Entity.AltriDati.AttivitaSeparate = parContabili.AttivitaSeparate;
			}
		}

		/// <summary>
		/// Applies the same resets as ReadFromEntity, except that the billing-customer link, the
		/// sync flag and the agent-header setting keep what the base template read set.
		/// </summary>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			// L689 - Copia con ND
			var parAziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);
			Entity.AbilitaGestioneDateValidita = parAziendaVendite.AbilitaGestioneDateValidita;
			Entity.AltriDati.GerarchiaCategorieClassificazioniClienti = parAziendaVendite.GerarchiaCategorieClassificazioniClienti;
			if (Entity.AbilitaGestioneDestini)
			{
				Entity.RigheDestini.Clear();
			}

			//Gestione attività separata
			GetAttivitaSeparate();

			Entity.AltriDati.IdFluida = string.Empty;

			Entity.ServiziIndirizzi = new List<RigaServiziSpedizioneIndirizzoCliente>();
			return Entity;
		}

		#endregion Funzioni di LetturaAnagraficaEngine

		#region Salvataggio AnagraficaEngine

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			// Only a warning is added here, so this combination does not produce an error in this
			// check.
			if (Entity.AltriDati.ConsumatoreFinale && Entity.AltriDati.TipoIncasso == TipoIncassoRID.B2B)
			{
				// L893
				messageList.Add(new MessageItem("Attenzione: l'anagrafica è definita come consumatore finale ma si è scelto un Tipo Incasso Rid di tipo B2B.", -1, MessageType.Warning));
			}

		}

		/// <summary>
		/// Runs after the base save in a fixed order: credit-limit row first, then destination
		/// propagation, then the shipping services.
		/// </summary>
		protected override void Update(DataDB db)
		{
			base.Update(db);

			AssociaFidoCliente(db);

			//L689 - Gestione destini
			if (Entity.AbilitaGestioneDestini && !Entity.AltriDati.AnagraficaDestino)
			{
				// The block proceeds when validity dates are not managed, or when they are and
				// FineValidita is null or not before the application date. Example: with dates
				// managed, an end date one day before the application date skips the propagation.
				if ((Entity.AbilitaGestioneDateValidita && (Entity.AltriDati.FineValidita >= UserContext.Current.DataApplicazione || Entity.AltriDati.FineValidita.IsNullDate()) || Entity.AbilitaGestioneDateValidita == false))
				{
					if (Entity.RigheDestini.Count > 0)
					{
						// The stored procedure runs once for the whole registry when at least one
						// destination row has SincronizzaDestino set; rows without the flag never
						// trigger it.
						if (Entity.RigheDestini.Where(a => a.SincronizzaDestino).Count() > 0)
						{
							// L3617 - Il Destino nella sincronizzazione ha escluso i clienti destino , confondendosi con i clienti di fatturazione
							// Al posto della Stored Function mi baso sul flag del Destino
							db.ExecuteStoredProc("STDAnagrafiche_UpdateDestini", new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
						}
					}
				}
			}

			UpdateServiziIndirizzi(db);
		}

		protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
		{
			base.DeletePreviousData(db, primaryKeyValue);

			// Article-customer rows are removed only when the card itself is being deleted, not on
			// ordinary updates.
			if (Entity.EntityState == CardEntityState.Deleted)
			{
				DeletePreviousData_ArticoliCliente(db);
			}
		}

		#endregion Salvataggio AnagraficaEngine

		#region Update

		/// <summary>
		/// When a card opens for editing, turns the last reminder type into a blocking flag and a
		/// block number. It also marks as default each shipping row whose id matches
		/// IndirizzoUbicazioneProdottiDefault; PrepareUpdateSpecializzata does the reverse before
		/// saving.
		/// </summary>
		protected override void ImpostaAnagraficaInModifica(bool onlyBrowsing)
		{
			base.ImpostaAnagraficaInModifica(onlyBrowsing);

			// Zero means no reminder; both blocking fields then keep whatever the base set. They
			// are also left unchanged when the reminder type or its block is not valid.
			if (Entity.AltriDati.TipoUltimoSollecito != 0)
			{
				var tipoUltimoSollecito = AlbeTorCommon.GetTipoBloccoSollecito(AlbeTor, Entity.AltriDati.TipoUltimoSollecito);
				if (tipoUltimoSollecito.IsValid && tipoUltimoSollecito.TipoBlocco.IsValid)
				{
					Entity.MessaggioBloccanteSollecito = tipoUltimoSollecito.TipoBlocco.Bloccante;
					Entity.BloccoSollecito = tipoUltimoSollecito.TipoBlocco.NumeroBlocco;
				}
			}

			// Only SpedizioneMerce rows are matched; several rows can be flagged if they share the
			// stored id.
			var righeIndirizzoDefault = Entity.RigheIndirizzi.Cast<RigaIndirizzi>().Where(riga => riga.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce && riga.IdIndirizzo == Entity.AltriDati.IndirizzoUbicazioneProdottiDefault);
			if (righeIndirizzoDefault.Count() != 0)
			{
				foreach (var indirizzoSpedizione in righeIndirizzoDefault)
				{
					indirizzoSpedizione.IndirizzoDefault = true;
				}
			}
		}

		protected override void CheckUpdateSpecializzata(MessageList messageList)
		{
			base.CheckUpdateSpecializzata(messageList);
			// Checks run only for added or modified cards. The destination checks here add errors;
			// the other messages written in this method are warnings.
			if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
			{
				if (Entity.PartitaIva.IsNullOrWhiteSpace() && Entity.AltriDati.ConsumatoreFinale == false)
				{
					messageList.Add(new MessageItem("Inserire la Partita I.V.A.", -1, "PartitaIva", MessageType.Warning));
				}


				// A present tax code with no VAT number and no final-consumer flag also meets the
				// previous condition, so such a card gets both warnings.
				if (Entity.CodiceFiscale.IsValorized() && Entity.PartitaIva.IsNullOrWhiteSpace() && Entity.AltriDati.ConsumatoreFinale == false)
				{
					messageList.Add(new MessageItem("E' stato indicato solo il Codice Fiscale del cliente, ma non è stato abilitato il flag di Consumatore Finale", -1, MessageType.Warning));
				}

				if (Entity.PartitaIva.IsValorized() && Entity.CodiceFiscale.IsNullOrWhiteSpace() && Entity.AltriDati.ConsumatoreFinale == true)
				{
					messageList.Add(new MessageItem("E' stato abilitato il flag di Consumatore Finale, ma non è stato indicato il Codice Fiscale del cliente", -1, MessageType.Warning));
				}

				if (Entity.AltriDati.ConsumatoreFinale && Entity.AltriDati.IsInSospensione)
				{
					messageList.Add(new MessageItem("L'anagrafica risulta essere consumatore finale, quindi non può essere anche soggetta all’IVA per Cassa", -1, MessageType.Warning));
				}
				if (Entity.AltriDati.EntePubblico && Entity.AltriDati.IsInSospensione)
				{
					messageList.Add(new MessageItem("L'anagrafica è stata indicata come ente pubblico e in sospensione di imposta", -1, MessageType.Warning));
				}

				// Section consistency is checked only when a VAT section is set.
				if (Entity.AltriDati.SezionaleIva.IsNullOrWhiteSpace().IsFalse())
				{
					CheckUpdateCongruenzaSezionali(messageList);
				}

				var dataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
				if (Entity.AltriDati.DepositoContoTerzi.IsValorized())
				{
					dataLayer.OkSalvaClienteContoLavoro(Entity.AltriDati.DepositoContoTerzi, Entity.EntityState, Entity.IdAnagrafica, messageList);
				}

				// Warns when none of the recipient code, the PEC address or the e-invoicing
				// address is filled, unless EscludiDaElenco is set.
				if (Entity.AltriDati.CodiceDestinatario.IsNullOrWhiteSpace() && Entity.E_mailPec.IsNullOrWhiteSpace() && Entity.E_mailPecFatturazioneEl.IsNullOrWhiteSpace() && !Entity.AltriDati.EscludiDaElenco)
				{
					messageList.Add(new MessageItem("Non è stato inserito né il codice destinatario, né l'indirizzo Email Pec, né l'indirizzo per la Fatturazione Elettronica", -1, MessageType.Warning));
				}

				if (Entity.AltriDati.EntePubblico && Entity.AltriDati.SoggettoSplitPayment && Entity.AltriDati.CodiceDestinatario.IsNullOrWhiteSpace())
				{
					messageList.Add(new MessageItem("L'anagrafica è stata indicata come ente pubblico e soggetta a split payment, ma non è stato indicato il codice destinatario", -1, MessageType.Warning));
				}

				if (Entity.AltriDati.EntePubblico && !Entity.AltriDati.SoggettoSplitPayment)
				{
					messageList.Add(new MessageItem("L'anagrafica è stata indicata come ente pubblico, ma non come soggetta a split payment", -1, MessageType.Warning));
				}

				//L689 - Gestione destini
				if (Entity.AbilitaGestioneDestini)
				{
					if (Entity.RigheDestini.Count > 0)
					{
						if (!Entity.AltriDati.AnagraficaDestino)
						{
							// For a billing customer, each destination row is looked up. An error
							// is added when that destination already belongs to a different
							// billing customer. Example: if row 2 resolves to a customer whose id
							// differs from this card's id, the message is filled with "2" and that
							// customer's name.
							foreach (var riga in Entity.RigheDestini)
							{
								var anagraficaClienteRelativo = AlbeTorCommon.GetAnagraficaFatturazioneResult(AlbeTor, riga.IdAnagraficaDestino, UserContext.Current.DataApplicazione);

								if (anagraficaClienteRelativo.IsValid && anagraficaClienteRelativo.IdAnagrafica != Entity.IdAnagrafica)
								{
									messageList.Add(new MessageItem("L'anagrafica destino alla riga {0} è già stata indicata come anagrafica destino per l'anagrafica cliente {1}.", -1, MessageType.Error, new[] { riga.NumeroRiga.ToString(), anagraficaClienteRelativo.RagioneSociale }));
								}
							}
						}
						else
						{
							// A card that is itself a destination may not list destinations of its
							// own.
							messageList.Add(new MessageItem("Non è possibile indicare anagrafiche destino per un cliente destino.", -1, MessageType.Error));
						}
					}
					else if (Entity.AltriDati.AnagraficaDestino == false && Entity.IdAnagraficaClienteFatturazione != 0)
					{
						// With no destination rows, a card that was linked to a billing customer
						// when read cannot have AnagraficaDestino cleared.
						messageList.Add(new MessageItem("L'anagrafica è indicata come cliente destino, non è possibile deselezionare il flag.", -1, "Entity.AltriDati.AnagraficaDestino", MessageType.Error));
					}
				}
				CreateDataLayer<TrasportiDataLayer>("TrasportiDataLayer").CheckServiziVettore(Entity, messageList);
			}
		}

		private void CheckUpdateCongruenzaSezionali(MessageList messageList)
		{
			// Reads the VAT section for the application year. For public-body, split-payment or
			// B2B customers, the section's split-payment flag must match the customer's; for
			// everyone else, only a split-payment section warns. Example: a B2B customer without
			// split payment, on a split-payment section, gets the second warning.
			var sezionale = AlbeTorCommon.GetSezionaleIva(AlbeTor, TipoRegistro.Entrambi, (short)UserContext.Current.DataApplicazione.Year, Entity.AltriDati.SezionaleIva);
			if (Entity.AltriDati.EntePubblico || Entity.AltriDati.SoggettoSplitPayment || Entity.AltriDati.SoggettoB2B)
			{
				if (Entity.AltriDati.SoggettoSplitPayment && sezionale.SplitPayment == false)
				{
					messageList.Add(new MessageItem("Il Sezionale Vendita indicato non è idoneo alla gestione dello split payment", -1, MessageType.Warning));
				}
				else if (!Entity.AltriDati.SoggettoSplitPayment && sezionale.SplitPayment == true)
				{
					messageList.Add(new MessageItem("Il Sezionale Vendita indicato è idoneo alla gestione split payment, ma l'anagrafica non è split payment", -1, MessageType.Warning));
				}
			}
			else if (sezionale.SplitPayment == true)
			{
				messageList.Add(new MessageItem("Il Sezionale Vendita indicato è idoneo allo split payment, ma il cliente non è soggetto allo split payment", -1, MessageType.Warning));
			}
		}

		protected override void PrepareUpdateSpecializzata()
		{
			base.PrepareUpdateSpecializzata();
			// Rebuilds the default from the row flags: it is reset to 0, then each flagged
			// shipping row overwrites it. With several flagged rows the last one in enumeration
			// order wins; with none it stays 0.
			Entity.AltriDati.IndirizzoUbicazioneProdottiDefault = 0;
			foreach (var riga in Entity.RigheIndirizzi.Where(a => a.IndirizzoDefault == true && a.TipoIndirizzo == TipoIndirizzo.SpedizioneMerce))
			{
				Entity.AltriDati.IndirizzoUbicazioneProdottiDefault = riga.IdIndirizzo;
			}
		}

		// Letture di parametri azienda integrate nella read
		protected override void ReadParametriAggiuntivi()
		{
			base.ReadParametriAggiuntivi();

			var paramVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			Entity.Impostazioni.SetImpostazioni(Entity, paramVendite);
			// New cards skip the credit lookup. Existing ones get FidoGestito true only when a
			// valid credit record exists.
			if (Entity.EntityState != CardEntityState.Added)
			{
				Entity.AltriDati.FidoGestito = AlbeTorFido.GetFido(AlbeTor, Entity.IdAnagrafica).IsValid;
			}
		}

		#endregion Update

		#region Private

		private void AssociaFidoCliente(DataDB db)
		{
			// Runs only for new cards, with the credit module licensed, the company option set and
			// no valid credit record yet.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Fido) && AlbeTorCommon.GetParametriAziendaFido(AlbeTor).AssociaFidoCliente && !AlbeTorFido.GetFido(AlbeTor, Entity.IdAnagrafica).IsValid && Entity.EntityState == CardEntityState.Added)
			{
				var parametersFido = new DataParameters();
				parametersFido.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
				parametersFido.Add(new DataParameter("IdAnagrafica", DataType.String, Entity.IdAnagrafica));

				// Builds each inserted row from company parameters. The LEFT JOIN keeps a
				// parameter row even without an extension row, in which case
				// SiOrdiniSoloSegueFattura is inserted as NULL. @Utente and GETDATE() fill both
				// the last-change and the creation columns.
				var insFidoCliente = @"
                            INSERT INTO STDFidoClienti (	
                                    idAnagrafica,
									MaxFido,
									MaxImportoOrdine,
									MaxImportoFattura,
									FidoBloccante,
									SiScopertoRate,
									SiEffettiScaduti,
									SiEffettiEmessi,
									SiEffettiDaEmettere,
									SiFattureDaRegistrare,
									SiDdtDaFatturare,
									SIDTTSoloSegueFattura,
									SiOrdiniDaEvadere,
									SiOrdiniSoloSegueFattura,
									SiEffettiIncassatiARischio,
									Utente,
									UltimaModifica,
									UtenteInserimento,
									DataInserimento)
	                        SELECT  @IdAnagrafica,
		                        P.ImpMassimoFido,
		                        P.ImpMassimoOrdiniFido,
		                        P.ImpMassimoFattureFido,
		                        P.BloccanteFido,
		                        P.SiScopertoRateFido,
		                        P.SiEffettiScadutiFido,
		                        P.SiEffettiEmessiFido,
		                        P.SiEffettiDaEmettereFido,
		                        P.SiFattureDaRegistrareFido,
		                        P.SiDdtDaFatturareFido,
		                        P.SIDTTSoloSegueFattura,
		                        P.SiOrdiniDaEvadereFido,
		                        PE.SiOrdiniSoloSegueFattura,
		                        P.SiEffettiIncassatiARischioFido,
		                        @Utente,
		                        GETDATE(),
		                        @Utente,
		                        GETDATE()
	                        FROM STDParametriAzienda P
	                        LEFT JOIN STDParametriAziendaExt PE
	                        ON P.IdParametri = PE.IdParametri";

				db.ExecuteCommand(insFidoCliente, parametersFido);
			}
		}

		private void DeletePreviousData_ArticoliCliente(DataDB db)
		{
			var sbQuery = new StringBuilder();
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));

			sbQuery.Clear();
			// Removes every article-customer row of this registry in one parameterized statement.
			sbQuery.Append("DELETE MAGArticoliClienti WHERE IdAnagrafica = @IdAnagrafica ");
			db.ExecuteCommand(sbQuery.ToString(), parameters);
		}

		public void UpdateServiziIndirizzi(DataDB db)
		{
			// Hands ServiziIndirizzi and a select on STDAnagraficheServiziSpedizioneIndirizzi to
			// db.ExecuteUpdate. Every read path empties the list, so right after a read it carries
			// no rows.
			db.ExecuteUpdate(Entity.ServiziIndirizzi, "Select * from STDAnagraficheServiziSpedizioneIndirizzi");
		}

		#endregion Private
	}
}
