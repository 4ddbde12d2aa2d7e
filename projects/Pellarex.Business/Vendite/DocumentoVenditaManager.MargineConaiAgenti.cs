/*
 * Supports the sales document screen. It sets which controls are read-only from the document's
 * fields and resets the dependent values when a control is locked. It also opens modals for the
 * global margin VAT registrations, the Digital Hub registry update, the CONAI detail and the
 * agents detail. When a CONAI or agents modal returns a result, that result is written back into
 * the document or row, and totals are recalculated. The CONAI path runs in a fixed order:
 * VisualizzaDettaglioConai updates the row, then OnDataSalveChanged_Conai recalculates the row,
 * then the agent commission, then the document totals. All methods share the Entity and the
 * control fields.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Produzione;

#endregion

namespace Pellarex.Vendite
{
	/// <summary>Gestisce il Documento di vendita</summary>
	public partial class DocumentoVenditaManager : DocumentoOperativoManager
	{
		#region Private Methods

		/// <summary>Apre le registrazioni al margine globale</summary>
		private void ApriRegistrazioniMargineGlobale()
		{
			RegistrazioniMargineGlobaleParamEntity paramEntity;

			paramEntity = new RegistrazioniMargineGlobaleParamEntity();
			// The grid starts read-only and is unlocked below only while the document is being
			// edited or added.
			paramEntity.GrigliaIsReadOnly = true;

            // Se mi trovo in una fase di salvataggio del documento vado a passare l'id prima nota, altrimenti passo il tipo documento e l'id documento
            if (Entity.GeneraPrimaNota)
			{
				// While an accounting entry is being generated, the registrations are looked up by
				// that entry instead of by the document.
				paramEntity.IdDoc = Entity.IdPrimaNota;
				paramEntity.TipoDocumento = TipologiaDocumento.MovimentoContabile;
			}
			else
			{
				paramEntity.IdDoc = Entity.IdDocumento;
				paramEntity.TipoDocumento = Entity.TipoDocumento;
			}

			if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
			{
				paramEntity.GrigliaIsReadOnly = false;
			}

			int numeroriga;
			RegistrazioniMargineGlobaleEntity res;


			// The row counter starts at 0 and goes up only for rows that are included. It is
			// passed by ref to AggiuntaSpeseDiCoda, so tail expenses continue the numbering. For
			// example, three qualifying rows get 0, 1 and 2, and the first tail expense gets 3.
			numeroriga = 0;

			if (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added)
			{
				// The registration list is rebuilt only in Modified or Added state; otherwise
				// RegistrazioniGenerate is left unset.
				paramEntity.RegistrazioniGenerate = new List<RigaRegistrazioneMargineGlobale>();
				// Only Articolo, Descrittiva and Nota rows are copied; other row types are skipped
				// and do not use up a row number.
				foreach (var riga in Entity.GetRigheDocumento<RigaDocumentoVendita>().Where((a) => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Descrittiva || a.TipoRiga == TipoRigaDocumento.Nota))
				{
					var item = new RigaRegistrazioneMargineGlobale();
					item.Descrizione = riga.Descrizione;
					item.NumeroRiga = numeroriga;
					item.TotaleVB = riga.TotaleVB;
					item.Qta = riga.Quantita;
					item.CodiceIva = riga.Iva;

					paramEntity.RegistrazioniGenerate.Add(item);
					numeroriga = numeroriga + 1;
				}

				// The list returned by AggiuntaSpeseDiCoda replaces the one built above.
				paramEntity.RegistrazioniGenerate = AggiuntaSpeseDiCoda(ref numeroriga, paramEntity.RegistrazioniGenerate);
			}
			paramEntity.TipoRegistroIva = TipoRegistro.Vendite;
			paramEntity.Manuali = Entity.RegIvaMargineGlobaleManuali;
			paramEntity.RegistrazioniModificate = Entity.RegistrazioniModificate;
			paramEntity.DataCompetenzaIva = Entity.DataIva;
			paramEntity.AbilitaGestioneDateValidita = Entity.Impostazioni.AbilitaGestioneDateValidita;
            res = ClientCommand.ShowModal<RegistrazioniMargineGlobaleEntity>("RegistrazioniMargineGlobale", null, null, paramEntity, false);
			// A null result leaves the document's manual and modified registrations as they were.
			if (res != null)
			{
				// Only the manual flag and the modified registrations are copied back from the
				// modal.
				Entity.RegIvaMargineGlobaleManuali = res.Manuali;
				Entity.RegistrazioniModificate = res.RegistrazioniModificate;
			}
		}

		/// <summary>Setta il campo escludiregistroivaalmargine come readonly se è necessario e disabilita lìunico campo necessario se non bisogna gestire il margine</summary>
		private void SettaIvaMargineGlobale()
		{
			// With separate activities the margin exclusion is always locked, and the flag and
			// exported cost are cleared.
			if (!Entity.GestioneAttivitaSeparate)
			{
				if (Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
				{
					// For issued invoices and DDTs, the exclusion can be edited only when the
					// sezionale is a margin one. When it is locked, the flag is forced false and
					// the exported cost is reset to 0.
					EscludiMargine.IsReadOnly = !Entity.SezionaleAlMargine;
					if (EscludiMargine.IsReadOnly)
					{
						Entity.EscludiRegistroIvaAlMargine = false;
						Entity.CostoBeneEsportato = 0;
					}
					else
					{
						// When editable, the flag defaults to the registry setting, and the
						// exported cost is cleared if the result is not excluded.
						Entity.EscludiRegistroIvaAlMargine = Entity.EscludiRegistroIvaMargineAnagrafica;
						if (!Entity.EscludiRegistroIvaAlMargine)
						{
							Entity.CostoBeneEsportato = 0;
						}
					}

					// The exported cost can be edited only while the exclusion is on.
					CostoEsportato.IsReadOnly = !Entity.EscludiRegistroIvaAlMargine;
				}
				else
				{
					EscludiMargine.IsReadOnly = true;
					// This read-only state uses the flag's value before the next line clears it.
					CostoEsportato.IsReadOnly = !Entity.EscludiRegistroIvaAlMargine;
					Entity.EscludiRegistroIvaAlMargine = false;
					Entity.CostoBeneEsportato = 0;
				}
			}
			else
			{
				EscludiMargine.IsReadOnly = true;
				CostoEsportato.IsReadOnly = !Entity.EscludiRegistroIvaAlMargine;
				Entity.EscludiRegistroIvaAlMargine = false;
				Entity.CostoBeneEsportato = 0;
			}
		}

		/// <summary>
		/// Verifico se sono abilitato a cliccare sul check soggetto Superbonus
		/// </summary>
		public void AbilitaControlliSuperBonus()
		{
			// Any nonzero Abbuono, including a negative one, unlocks the Superbonus check. Zero
			// locks it and clears SoggettoSuperBonus.
			if (Entity.Abbuono != 0)
			{
				SuperBonus.IsReadOnly = false;
			}
			else
			{
				SuperBonus.IsReadOnly = true;
				Entity.SoggettoSuperBonus = false;
			}
		}

		/// <summary>Apre la modale per aggiornare l'anagrafica del Digital Hub</summary>
		private void ApriModaleDigitalHub()
		{
			AggiornaAnagraficaDigitalHubParamEntity paramentity;
			AggiornaAnagraficaDigitalHubEntity result;

			paramentity = new AggiornaAnagraficaDigitalHubParamEntity();
			paramentity.IdAnagrafica = Entity.IdAnagrafica;
			paramentity.TipoAnagrafica = Entity.TipologiaAnagrafica;
            result = ClientCommand.ShowModal<AggiornaAnagraficaDigitalHubEntity>("AggiornaAnagraficaDigitalHub", null, null, paramentity, false);
			// A null result and an unsuccessful result both show the cancellation message.
			if (result != null && result.Success)
			{
				ClientCommand.ShowUserMessage(new TextItem("Aggiornamento Anagrafica eseguito con Successo"));
			}
			else
			{
				ClientCommand.ShowUserMessage(new TextItem("L'Aggiornamento dell'Anagrafica è stato annullato"));
			}
		}

		/// <summary>Abilito la combo dei riferimenti PA solo se ho un Riferimento Tipo Documento</summary>
		private void AbilitaRiferimentiPA()
		{
			// Each of the four PA reference types controls its own combo, which is editable only
			// when that type is not Nessuno.
			if (Entity.CodaPA.RiferimentoTipoDocumento != TipoDocumentoPARiferimentoNormativo.Nessuno)
			{
				RiferimentiPA.IsReadOnly = false;
			}
			else
			{
				RiferimentiPA.IsReadOnly = true;
			}

			if (Entity.CodaPA.RiferimentoTipoDocumento2 != TipoDocumentoPARiferimentoNormativo.Nessuno)
			{
				RiferimentiPA2.IsReadOnly = false;
			}
			else
			{
				RiferimentiPA2.IsReadOnly = true;
			}

			if (Entity.CodaPA.RiferimentoTipoDocumento3 != TipoDocumentoPARiferimentoNormativo.Nessuno)
			{
				RiferimentiPA3.IsReadOnly = false;
			}
			else
			{
				RiferimentiPA3.IsReadOnly = true;
			}

			if (Entity.CodaPA.RiferimentoTipoDocumento4 != TipoDocumentoPARiferimentoNormativo.Nessuno)
			{
				RiferimentiPA4.IsReadOnly = false;
			}
			else
			{
				RiferimentiPA4.IsReadOnly = true;
			}
		}

		/// <summary>Effettua il controllo se il tipo documento prepagati è stato cambiato controllando le righe documento presenti</summary>
		/// <param name="e"></param>
		private bool ControlloRigheDocumentoPrepagati(DataChangedEventArgs e)
		{
			bool retVal = true;

            // mTipoDocumentiPrepagati holds the previous value. If the type changed while rows
            // exist, the user is warned, the old value is restored and false is returned. With no
            // rows, the change is accepted and true is returned.
            if (Entity.TipoDocumentoPrepagati != mTipoDocumentiPrepagati && Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
			{
				var mex = new MessageList();
				mex.Add(new MessageItem("Non è possibile modificare il Tipo Documento Prepagati in quanto sono già state inserite delle righe documento"));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", 1), mex);
				Entity.TipoDocumentoPrepagati = mTipoDocumentiPrepagati;
				retVal = false;
			}
			return retVal;
		}

		/// <summary>Gestione abilitazione controllo Opportunita</summary>		
		private void AbilitaOpportunita()
		{
			// With no registry selected, any linked opportunity is cleared and the control is
			// locked. Otherwise it is editable only on customer orders and quotes.
			if (Entity.IdAnagrafica != 0)
			{
				if (Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.Preventivo)
				{
					Opportunita.IsReadOnly = false;
				}
				else
				{
					Opportunita.IsReadOnly = true;
				}
			}
			else
			{
				Entity.IdOpportunita = 0;
				Opportunita.IsReadOnly = true;
			}
		}

		/// <summary>
		/// Metodo eseguito quando modifico il costo Conai
		/// </summary>
		/// <param name="riga"></param>
		private void OnDataSalveChanged_Conai(RigaDocumentoVendita riga)
		{
			// The row totals are recomputed first. The commission lookup after it reads the row's
			// net unit value and discount percentage as they stand after this step, and the
			// document totals come last.
			Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
			RecuperaProvvigioneAgente(riga);
			CalcolaTotali(false);
		}

		///<summary>
		/// Richiama i calcoli per quando aggiungendo una riga da listino vengono aggiornate le percentuali
		///</summary>
		///<param name="riga"></param>
		private void RecuperaProvvigioneAgente(RigaDocumentoVendita riga)
		{
			// Nothing is done unless the Agenti module is licensed and the document has an agent.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Agenti) && Entity.Agente != 0)
			{
				if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Descrittiva)

				{
					// Recalculation is skipped when the row already has manually set agent detail,
					// or when the document has no agent detail at all.
					if (Entity.DettaglioAgentiEDI.Where((a) => a.RigaManuale && a.IdRiga == riga.IdRiga).Count() == 0 && Entity.DettaglioAgentiEDI.Count() > 0)
					{
						// The header-level variant also passes the second agent and both area
						// managers. Both results are applied to the row through
						// SetProvvigioneAgenti.
						if (!Entity.GestioneAgentiinTesta)
						{
							var provvigioneAgente = Agenti.AlbeTorAgenti.GetProvvigioneAgenteArray(mServerCommand.AlbeTor, Entity.Agente, Entity.ProprietaVenditaEDI.TipoProvvigioneAgente1, Entity.ProprietaVenditaEDI.TipoProvvigioneAgente2, Entity.IdAnagrafica, Entity.TipologiaAnagrafica, Entity.Impostazioni.Categoria, riga.Articolo, Entity.CalcolaPercentualeScontoRiga(riga, Entity.CambioDocumentoEDI), riga.ValoreUnitarioNetto, riga.Quantita);
							Entity.SetProvvigioneAgenti(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni, provvigioneAgente, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
						}
						else
						{
                            var provvigioneAgenteTesta = Agenti.AlbeTorAgenti.GetProvvigioneAgenteTestaArray(mServerCommand.AlbeTor, Entity.Agente, Entity.ProprietaVenditaEDI.TipoProvvigioneAgente1, Entity.ProprietaVenditaEDI.TipoProvvigioneAgente2, Entity.IdAnagrafica, Entity.TipologiaAnagrafica, Entity.Impostazioni.Categoria, riga.Articolo, Entity.CalcolaPercentualeScontoRiga(riga, Entity.CambioDocumentoEDI), riga.ValoreUnitarioNetto, riga.Quantita, Entity.GestioneAgentiinTesta, Entity.Agente2, Entity.CapoArea1, Entity.CapoArea2);
							Entity.SetProvvigioneAgenti(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni, provvigioneAgenteTesta, Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
						}
					}
				}
			}
		}

		/// <summary>
		/// Apro la modale DettaglioConai
		/// </summary>
		private void VisualizzaDettaglioConai(RigaDocumentoVendita riga)
		{
			DettaglioConaiEntity param;

            // The modal's parameters start from an entity fetched from the server and are then
            // filled with the row's CONAI values and the document's exchange rate and weight
            // ratio.
            param = mServerCommand.GetEntity<DettaglioConaiEntity>("DettaglioConai");
			param.ImportoConai = riga.ImportoConai;
			param.ImportoConaiVB = riga.ImportoConaiVB;
			param.ImportoContributoConaiTONEURO = riga.ImportoContributoConaiTONEURO;
			param.PercentualeEsenzioneConai = riga.PercentualeEsenzioneConai;
			param.QuantitaConai = riga.QuantitaConai;
			param.PesoNetto = riga.PesoNetto;
			param.CambioDocumentoEDI = Entity.CambioDocumentoEDI;
			param.RapportoPesoKG = Entity.Impostazioni.RapportoKGPeso;
			// The exemption percentage is editable only when all four hold: the setting allows it,
			// the row is Articolo or Nota, the document is not in state None, and the per-ton
			// contribution is nonzero.
			if (Entity.Impostazioni.PercentualeEsenzioneConaiModificabile)
			{
				if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Nota)
				{
					if (Entity.EntityState != CardEntityState.None)
					{
						if (riga.ImportoContributoConaiTONEURO == 0)
							param.PercentualeEsenzioneConaiModificabile = false;
						else
							param.PercentualeEsenzioneConaiModificabile = true;
					}
					else
					{
						param.PercentualeEsenzioneConaiModificabile = false;
					}
				}
				else
					param.PercentualeEsenzioneConaiModificabile = false;
			}
			else
				param.PercentualeEsenzioneConaiModificabile = false;

			DettaglioConaiEntity res;
			// The CONAI amount follows the same row, state and contribution rules, but it does not
			// depend on the exemption setting.
			if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.Nota)
			{
				if (Entity.EntityState != CardEntityState.None)
				{
					if (riga.ImportoContributoConaiTONEURO == 0)
						param.ImportoConaiModificabile = false;
					else
						param.ImportoConaiModificabile = true;
				}
				else
					param.ImportoConaiModificabile = false;
			}
			else
				param.ImportoConaiModificabile = false;

			res = ClientCommand.ShowModal<DettaglioConaiEntity>("DettaglioConai", param, Entity.EntityState == CardEntityState.None, null, false);

			if (res != null)
			{
				// Five CONAI fields are copied back (PesoNetto is not), and then the row,
				// commissions and totals are recalculated.
				riga.ImportoConai = res.ImportoConai;
				riga.ImportoConaiVB = res.ImportoConaiVB;
				riga.ImportoContributoConaiTONEURO = res.ImportoContributoConaiTONEURO;
				riga.PercentualeEsenzioneConai = res.PercentualeEsenzioneConai;
				riga.QuantitaConai = res.QuantitaConai;
				OnDataSalveChanged_Conai(riga);
			}
		}

		/// <summary>
		/// Apro la modale DettaglioAgenti
		/// </summary>
		private void VisualizzaDettaglioAgenti(RigaDocumentoVendita riga)
		{
			DettaglioAgentiEntity paramEntity;
			ObservableList<RigaDettaglioAgenti> AgentiRigaDoc;

			// When the document holds no agent detail yet, it is loaded from the server by the
			// row's IdDocumento before the parameters are built.
			if (Entity.DettaglioAgentiEDI.Count == 0)
			{
				var dettagli = Agenti.AlbeTorAgenti.GetDettaglioAgenti(mServerCommand.AlbeTor, riga.IdDocumento);
				Entity.SetDettaglioAgenti(dettagli.Dettaglio);
			}

            paramEntity = mServerCommand.GetEntity<DettaglioAgentiEntity>("DettaglioAgenti");
			Entity.GetParametriDettaglioAgenti(paramEntity, riga);

			// The last argument is true only when the document is in state None.
			AgentiRigaDoc = ClientCommand.ShowModal<ObservableList<RigaDettaglioAgenti>>("DettaglioAgenti", paramEntity, null, null, Entity.EntityState == CardEntityState.None);
			if (AgentiRigaDoc != null)
			{
				// A non-null result regenerates the agent detail for this row, and the document
				// totals are recalculated afterwards.
				Entity.RigeneraDettaglioAgenti(AgentiRigaDoc, riga);
				CalcolaTotali(false);
			}
		}

		#endregion Private Methods
	}
}
