/*
 * Handles the sales-specific steps of a document manager: bill-of-materials, kit and bundle
 * explosions, row import from files or pasted text, row recalculation, and the per-action enable
 * checks and before/after hooks. The explosion methods get result rows either straight from the
 * server or from a modal dialog. They then overwrite the source row's quantity, raise
 * OnDataSlaveChanged_Qta with the old quantity and pass the rows to ImportaRigheDaFileAsync with
 * an import type. OnBeforeAction saves the intent-declaration subject and customer id before the
 * same importer actions that OnAfterAction later handles, so the two values can be compared once
 * the import is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	public partial class DocumentoVenditaManager : DocumentoOperativoManager
	{
		#region Esplosioni DB

		/// <summary>
		/// Explodes the row on the server without a dialog, using parameters built from the row and
		/// valuing semi-finished parts at the finished-product value. A null result leaves the row
		/// and the document unchanged.
		/// </summary>
		protected virtual void EsplosioneDistintaBaseSK(RigaDocumentoOperativo riga)
		{
			EsplosioneDistintaBaseEntityDataInfoVendita result = AlbeTorVendite.GetEsplosioneDistintaBase(mServerCommand.AlbeTor, Entity, riga, ((DocumentoCommonEntity)Entity).GeneraParametriEsplosioneDistinta(riga), TipoValorizzazioneProdottoFinitoSemilavoratiReport.UtilizzaValoreProdottoFinito, Entity.CodiceProprieta);

			if (result == null) return;
			
			// For a revenue kit, the parent row takes the finished-product value and the exploded
			// quantity and stops being a stock row.
			if (riga.TipoDistinta == TipoDistintaBase.KitRicavoPadre)
			{
				riga.ValoreUnitario = result.ValoreProdottoFinito;
				// The previous quantity is kept so the change handler receives both old and new
				// values.
				decimal qta = riga.Quantita;
				riga.Quantita = result.Quantita;
				riga.IsRigaDiMagazzino = false;
				riga.ValoreUnitario = result.ValoreProdottoFinito;

				OnDataSlaveChanged_Qta(riga, qta);
			}

			if (result.TrasformaArticoloInNota && !string.IsNullOrWhiteSpace(riga.Articolo))
			{
				Entity.TrasformaArticoloInNota(riga);
			}

			// Any TipoDistinta not listed below keeps the generic EsplosioneDistintaBase import
			// type.
			TipoImportazione tipoImportazione = TipoImportazione.EsplosioneDistintaBase;
			switch (riga.TipoDistinta)
			{
				case TipoDistintaBase.DistintaBase:
					tipoImportazione = TipoImportazione.DistintaMateriale;
					break;
				case TipoDistintaBase.KitMagazzinoPadre:
					tipoImportazione = TipoImportazione.EsplosioneKit;
					break;
				case TipoDistintaBase.KitRicavoPadre:
					tipoImportazione = TipoImportazione.DistintaBaseRicavo;
					break;
			}
			ImportaRigheDaFileAsync(result.RigheDocumentoResult.Cast<RigaDocumentoOperativoResult>().ToList(), tipoImportazione);
		}

		#endregion

		#region Esplosioni

		/// <summary>
		/// Fresh parameters replace any left from an earlier explosion, and they carry the row's
		/// configuration id, before the base implementation runs. The modal then gets
		/// mEsplosioneDistintaBase, and a null return (no result) leaves the row untouched.
		/// </summary>
		protected override void EsplosioneDistintaBase(RigaDocumentoOperativo riga)
		{
			mParametriDistinta = new EsplosioneDistintaBaseParamEntity();
			mParametriDistinta.TipoDocumentoPrepagati = Entity.TipoDocumentoPrepagati;
			mParametriDistinta.IdConfigurazione = ((RigaDocumentoVendita)riga).IdConfigurazione;
			base.EsplosioneDistintaBase(riga);
			// The last argument is true only when the document is in the None entity state.
			EsplosioneDistintaBaseResultVendite result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultVendite>("EsplosioneDistintaBaseOperativi", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);

			if (result != null)
			{
				decimal qta = riga.Quantita;

				riga.UnitaMisura = result.UnitaMisura;
				riga.Quantita = result.Quantita;
				riga.FattoreConversione = result.FattoreConversione;
				// The base quantity is kept in step with the chosen unit: for example, 3 units
				// with conversion factor 12 give QuantitaBase 36.
				riga.QuantitaBase = result.Quantita * result.FattoreConversione;
				// The change handler runs before any note conversion, so it sees the row as an
				// article with its new quantity.
				OnDataSlaveChanged_Qta(riga, qta);

				if (result.TrasformaArticoloInNota && !string.IsNullOrWhiteSpace(riga.Articolo))
				{
					Entity.TrasformaArticoloInNota(riga);
				}

				ImportaRigheDaFileAsync(result.RigheDocumentoVenditeResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.DistintaMateriale);
			}
		}

		/// <summary>
		/// The same modal flow as EsplosioneDistintaBase, but no configuration id is passed and
		/// only the quantity changes. The row becomes a non-stock row, its unit value is left as is
		/// and it is never turned into a note.
		/// </summary>
		protected override void EsplosioneDistintaBaseKit(RigaDocumentoOperativo riga)
		{
			mParametriDistinta = new EsplosioneDistintaBaseParamEntity();
			mParametriDistinta.TipoDocumentoPrepagati = Entity.TipoDocumentoPrepagati;
			base.EsplosioneDistintaBaseKit(riga);
			EsplosioneDistintaBaseResultVendite result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultVendite>("EsplosioneDistintaBaseKit", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);
			if (result != null)
			{
				decimal qta = riga.Quantita;
				riga.Quantita = result.Quantita;
				riga.IsRigaDiMagazzino = false;

				OnDataSlaveChanged_Qta(riga, qta);

				ImportaRigheDaFileAsync(result.RigheDocumentoVenditeResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.EsplosioneKit);
			}
		}

		/// <summary>
		/// Bundle explosion sets quantity and unit value from the result. Unlike the
		/// bill-of-materials case, any note conversion happens before the quantity change handler
		/// runs, and the rows are imported as DistintaBaseRicavo.
		/// </summary>
		protected override void EsplosioneDistintaBaseBundle(RigaDocumentoOperativo riga)
		{
			mParametriDistinta = new EsplosioneDistintaBaseParamEntity();
			mParametriDistinta.TipoDocumentoPrepagati = Entity.TipoDocumentoPrepagati;
			base.EsplosioneDistintaBaseBundle(riga);
			EsplosioneDistintaBaseResultVendite result = ClientCommand.ShowModal<EsplosioneDistintaBaseResultVendite>("EsplosioneDistintaBaseBundle", mEsplosioneDistintaBase, Entity.EntityState == CardEntityState.None);

			if (result != null)
			{
				decimal qta = riga.Quantita;
				riga.Quantita = result.Quantita;
				riga.IsRigaDiMagazzino = false;
				riga.ValoreUnitario = result.ValoreProdottoFinito;

				if (result.TrasformaArticoloInNota && !string.IsNullOrWhiteSpace(riga.Articolo))
				{
					Entity.TrasformaArticoloInNota(riga);
				}

				OnDataSlaveChanged_Qta(riga, qta);

				ImportaRigheDaFileAsync(result.RigheDocumentoVenditeResult.Cast<RigaDocumentoOperativoResult>().ToList(), TipoImportazione.DistintaBaseRicavo);
			}
		}

		#endregion

		/// <summary>
		/// After the base step, rows are fetched from the server only when a schema selection
		/// exists and both its schema name and file text are non-blank. In every other case
		/// mImportaArticoli is cleared.
		/// </summary>
		protected override void ImportaRigheDaFile(int idRiga, bool daCopiaRighe)
		{
			base.ImportaRigheDaFile(idRiga, daCopiaRighe);

			if (mSelezioneSchemaImportazioneFileEntity != null)
			{
				if (!string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.SchemaImportazione) && !string.IsNullOrWhiteSpace(mSelezioneSchemaImportazioneFileEntity.TestoFile))
				{
					var result = AlbeTorVendite.GetRigaDocumentoVenditaResultArray(mServerCommand.AlbeTor, Entity, idRiga, mSelezioneSchemaImportazioneFileEntity.SchemaImportazione, mSelezioneSchemaImportazioneFileEntity.TestoFile);
					ImportaRigheDaFileAsync(result, TipoImportazione.ImportazioneDaFile);
				}
				else
				{
					mImportaArticoli = false;
				}
			}
			else
			{
				mImportaArticoli = false;
			}
		}

		protected override void ImportaRigheCopiaIncolla(int idRiga, string testoFile)
		{
			// A shipping note or unpriced delivery note that is a full prepaid confirmation
			// accepts no pasted rows; the method returns before even the base step runs.
			if (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso
				|| Entity.TipoDocumento == TipologiaDocumento.BollaClienteNonPrezzata)
			{
				if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConfermaTotale)
				{
					return;
				}
			}

			base.ImportaRigheCopiaIncolla(idRiga, testoFile);

			// Pasted text is parsed on the server with the fixed schema name "CicloAttCopiaInc"
			// rather than a user-chosen schema.
			List<RigaDocumentoOperativoResult> result = AlbeTorVendite.GetRigaDocumentoVenditaResultArray(mServerCommand.AlbeTor, Entity, idRiga, "CicloAttCopiaInc", testoFile, false, TipoImportazione.CopiaIncolla);

			//NOTE: workaround temporaneo
			result.ForEach(a =>
				{
					// Each row's value discount is overwritten with its discount amount before the
					// rows are imported.
					a.PrezziProdotto.ScontoAValore = a.PrezziProdotto.ImportoSconto;
				});

			ImportaRigheDaFileAsync(result, TipoImportazione.CopiaIncolla);
		}

		#region Ricalcoli Documento

		protected override void RicalcolaDefaultRigheDocumento()
		{
			// The current rows are serialized by ComponiFileRigheRicalcolo and sent with row id 0,
			// an empty schema and the flag set to true. The returned rows feed the default
			// recalculation.
			var result = AlbeTorVendite.GetRigaDocumentoVenditaResultArray(mServerCommand.AlbeTor, Entity, 0, string.Empty, ComponiFileRigheRicalcolo(), true);

			RicalcolaDefaultRigheDocumentoAsync(result);
		}

		protected override void RicalcolaProvvigioniAgenti()
		{
			// Makes the same server request as RicalcolaDefaultRigheDocumento; only the async
			// handler that consumes the rows differs.
			var result = AlbeTorVendite.GetRigaDocumentoVenditaResultArray(mServerCommand.AlbeTor, Entity, 0, string.Empty, ComponiFileRigheRicalcolo(), true);

			RicalcolaProvvigioniAgentiAsync(result);
		}

		#endregion

		protected override RigaDocumentoBaseParamEntity GeneraParametriRigaDocumentoResult(RigaDocumentoOperativo riga)
		{
			return Entity.GeneraParametriRigaVenditeResultList(riga);
		}

		#region Overrides

		/// <summary>
		/// Import and explosion actions need base approval and are blocked on full prepaid
		/// confirmations. Several row-level actions depend on the grid's current row and, when
		/// there is none, fall back to the base rule.
		/// </summary>
		protected override bool OnAllowAction(string action)
		{
			RigaDocumentoVendita rigaCorrente = null;

			switch (action)
			{
				case "ImportatoreOfferteInOrdiniClienti":
				case "CMImportaProdotti":
				case "CMIncollaRigheDaXls":
				case "CMImportaBarCode":
				case "CMImportaBarCodeDaFile":
				case "CMEsplosioneDistintaBase":
				case "CMEsplosioneDistintaBaseKit":
				case "CMEsplosioneDistintaBaseBundle":
				case "ImportatoreOrdiniInOrdiniClienti":
					return base.OnAllowAction(action) && Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConfermaTotale;
				case "CMAttribuzioneMatricole":
					// Serial-number assignment also needs at least one row that is both imported
					// and serial-managed.
					if (base.OnAllowAction(action) && Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.ConfermaTotale)
					{
						return Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.RigaImportata && a.GestitoMatricole).Count() > 0;
					}
					return false;
				case "FidoCliente":
					return Entity.VisualizzaFidoCliente();
				case "CMDettaglioAgenti":
					rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoVendita;
					if (rigaCorrente == null)
						return base.OnAllowAction(action);

					// Agent detail is allowed for article, note or cost rows that carry an article
					// code, and also for note rows that only have a description. Once a current
					// row exists, the base rule is not consulted.
					if (((rigaCorrente.TipoRiga == TipoRigaDocumento.Articolo
						|| rigaCorrente.TipoRiga == TipoRigaDocumento.Nota
						|| rigaCorrente.TipoRiga == TipoRigaDocumento.Costo)
						&& !string.IsNullOrWhiteSpace(rigaCorrente.Articolo))
						|| (rigaCorrente.TipoRiga == TipoRigaDocumento.Nota
						&& !string.IsNullOrWhiteSpace(rigaCorrente.Descrizione)))
					{
						return true;
					}

					return false;
				case "CMDettaglioConai":
					rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoVendita;
					if (rigaCorrente == null)
						return base.OnAllowAction(action);

					// Conai detail needs the Conai license, a document that is not a customer
					// order awaiting acceptance, and an article or note row with an article code.
					// It is then allowed only if the customer is subject to Conai.
					if (LicenseHelper.IsEnabled(ModuliGestionali.Conai)
						&& Entity.TipoDocumento != TipologiaDocumento.OrdineClienteInAccettazione
						&& !string.IsNullOrWhiteSpace(rigaCorrente.Articolo)
						&& (rigaCorrente.TipoRiga == TipoRigaDocumento.Articolo
						|| rigaCorrente.TipoRiga == TipoRigaDocumento.Nota))
					{
						if (Entity.Impostazioni.ClienteSoggettoConai)
						{
							return true;
						}

						return false;
					}

					return false;
				case "CMStampaEtichetteBarCodeDocumenti":
					rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoVendita;

					// Barcode labels are limited to the listed sales document types, and only for
					// article or Casella rows.
					return rigaCorrente != null &&
						(
							(Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || Entity.TipoDocumento == TipologiaDocumento.OrdineClienteInAccettazione || Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita || Entity.TipoDocumento == TipologiaDocumento.FatturaImmediata || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || Entity.TipoDocumento == TipologiaDocumento.NotaDiDebito) &&
							(rigaCorrente.TipoRiga == TipoRigaDocumento.Articolo || rigaCorrente.TipoRiga == TipoRigaDocumento.Casella)
						);

				case "CMConfiguratoreProdotto":
					rigaCorrente = RigheDocumento.CurrentItem as RigaDocumentoVendita;
					if (rigaCorrente != null)
					{
						if (Entity.TipologiaAnagrafica == TipoAnagrafica.Vendite)
						{
							// The product configurator is available on sales documents for rows
							// generated from a variant base, or for article or empty rows that do
							// not yet have an article code.
							if ((IsGeneratoDaBaseVariante(rigaCorrente)) || (string.IsNullOrWhiteSpace(rigaCorrente.Articolo) && (rigaCorrente.TipoRiga == TipoRigaDocumento.Articolo || rigaCorrente.TipoRiga == TipoRigaDocumento.Vuota)))
							{
								return true;
							}
						}
						return false;
					}
					return false;
				case "RicercaPartitaIVA":
					// VAT number lookup is only offered while the document is being added or
					// edited.
					if (Entity.EntityState == CardEntityState.Added 
						|| Entity.EntityState == CardEntityState.Modified)
					{			
						return true;
					}
					return false;
				case "RegistroMovimentiIvaMargineGlobale":
					// Offered only for margin-scheme sectionals that neither manage separate
					// activities nor exclude the margin VAT register.
					return Entity.SezionaleAlMargine && !Entity.GestioneAttivitaSeparate && !Entity.EscludiRegistroIvaAlMargine;
			
				case "AllegaPDF":
					// Attaching a PDF is refused while the document has unsaved add or edit
					// changes.
					if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
					{
						return false;
					}
					return base.OnAllowAction(action);
		
				default:
					return base.OnAllowAction(action);
			}
		}

		protected override void OnAfterAction(string action)
		{
			// The base hook runs first, then every importer action refreshes the controls and
			// column visibility that depend on the imported header data.
			base.OnAfterAction(action);
			switch (action)
			{
				case "ImportatoreOrdiniDaCliente":
				case "ImportatoreOfferteInOrdiniClienti":
				case "ImportatoreDDTRicevutiDaCliente":
				case "ImportatoreDDTEmessi":
				case "ImportatoreOfferteDiVendita":
				case "ImportatoreFattureEmesse":
				case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
				case "ImportatoreFattureEmesseProvvisorie":
				case "ImportatoreRicevuteFiscaliProvvisorie":
				case "ImportatoreNoteCreditoEmesseProvvisorie":
				case "ImportatoreOrdiniInOrdiniClienti":
				case "ImportatoreDDTRicevutiDaClienteInOrdiniClienti":
				case "ImportatoreNoteCreditoEmesse":
					AbilitaIvaEsigibiltaDifferita();
					// Packaging becomes read-only when the document footer computes packaging
					// automatically.
					Imballaggio.IsReadOnly = Entity.CodaDocumento.ImballaggioAutomatico;
					ImpostaVisibilitaColonneConai();
					OnDataChanged_Intrastat();
					AbilitaControlliPA();
					AbilitaRiferimentiPA();
					AbilitaControlliRitenutaAcconto();
					ImpostaVisibilitaColonnaSoggettoRitenutaAcconto();
					ImpostaVisibilitaColonneCommessa();
					ImpostaVisibilitaColonneCDC();
					AbilitaControlliAnaliticaDopoImportazione();
					ImpostaVisibilitaColonneAgenti();
					ImpostaVisibilitaColonneRateiRisconti();
					ImpostaCampiVettore();

					if (action == "ImportatoreDDTEmessi")
					{
						if (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || Entity.TipoDocumento == TipologiaDocumento.BollaClienteNonPrezzata)
						{
							// Importing issued shipping notes into a shipping note or unpriced
							// delivery note unlocks the non-invoiced quantity column.
							RigheDocumento_QtaNonFatturata.IsReadOnly = false;
						}
					}

					if (Entity.CausaleMagazzinoEDI != null)
					{
						ImpostaVisibilitaColonneMagazzinoSulleRighe();
					}

					MessageList ml = new MessageList();
					// A non-zero saved customer id means a customer was already set before the
					// import. If the intent-declaration subject changed during the import, both
					// declaration ids are reset to 0 and the user is warned.
					if (mOldIdAnagrafica != 0 && mOldSoggettoDichiarazioneIntento != Entity.SoggettoDichiarazioneIntento)
					{
						Entity.IdDichiarazione = 0;
						Entity.IdDichiarazione2 = 0;
						ml.Add(new MessageItem("Il documento importato è incongruente con l'esenzione indicata nell'anagrafica cliente", -1, MessageType.Warning));
						ClientCommand.ShowUserMessage(new TextItem("Dichiarazione Intento", -1), ml);
					}

					AbilitazioneAgentiInTesta();
					AbilitazioneSpeseSpedizione();
					break;
				case "Duplicate":
					// For partial prepaid confirmations on shipping notes and deferred invoices,
					// the user is told that deducted rows were not copied.
					if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConfermaParziale || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConfermaParzialeSenzaRicalco)
					{
						if (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso
						|| Entity.TipoDocumento == TipologiaDocumento.FatturaDifferita
						|| Entity.TipoDocumento == TipologiaDocumento.BollaClienteNonPrezzata
						|| Entity.TipoDocumento == TipologiaDocumento.FatturaDifferitaNonPrezzata)
						{
							MessageList message = new MessageList();
							message.Add(new MessageItem("Non sono state riportate le righe di tipo detratto", -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Gestione Prepagati", -1), message);
						}
					}

					// A duplicate that has any row with a non-zero Conai amount, for a customer
					// subject to Conai, triggers a warning to rerun the row defaults.
					if (Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.ImportoConai != 0).Count() > 0 && Entity.Impostazioni.ClienteSoggettoConai)
					{
						MessageList message = new MessageList();
						message.Add(new MessageItem("Il documento duplicato è soggetto a Conai.\nNel caso i contributi siano cambiati occorrerà eseguire un ricalcolo dei default di riga.", -1, MessageType.Warning));
						ClientCommand.ShowUserMessage(new TextItem("Conai", -1), message);
					}

					break;
			}
		}

		protected override MessageList OnBeforeAction(String action)
		{
			switch (action)
			{
				case "Modify":
					// Entering edit mode stores the current total as the previous total.
					Entity.TotaleDocumentoVBPrecedente = Entity.TotaleDocumentoVB;
					break;
				case "ImportatoreOrdiniDaCliente":
				case "ImportatoreOfferteInOrdiniClienti":
				case "ImportatoreDDTRicevutiDaCliente":
				case "ImportatoreDDTEmessi":
				case "ImportatoreOfferteDiVendita":
				case "ImportatoreFattureEmesse":
				case "ImportatoreOrdLavorazioneDDTEmessoAFornitore":
				case "ImportatoreOrdiniInOrdiniClienti":
				case "ImportatoreFattureEmesseProvvisorie":
				case "ImportatoreRicevuteFiscaliProvvisorie":
				case "ImportatoreNoteCreditoEmesseProvvisorie":
				case "ImportatoreDDTRicevutiDaClienteInOrdiniClienti":
				case "ImportatoreNoteCreditoEmesse":
					// These values are read back in OnAfterAction to detect an intent-declaration
					// change caused by the import.
					mOldSoggettoDichiarazioneIntento = Entity.SoggettoDichiarazioneIntento;
					mOldIdAnagrafica = Entity.IdAnagrafica;
					break;
				case "ChiudiScadenze":
					// Closing payment schedules is blocked by an active withholding tax or a
					// split-payment customer. The error list is returned without calling the base
					// hook.
					if (Entity.CodaDocumento.SoggettoARitenutaAccontoAttiva)
					{
						return new MessageList { new MessageItem("Impossibile chiudere le scadenze in presenza di ritenuta d'acconto", -1, "Ritenuta d'Acconto Attiva", MessageType.Error) };
					}

					if (Entity.Impostazioni.IsClienteSplitPayment)
					{
						return new MessageList { new MessageItem("Il cliente è soggetto a split payment: non è possibile chiudere le scadenze", -1, MessageType.Error) };
					}
					break;
			}
			// All other actions, and ChiudiScadenze when it is not blocked, get the base hook's
			// messages.
			return base.OnBeforeAction(action);
		}
		#endregion
	}
}
