/*
 * Drives the supplier-order form on the client. It sets up lookups and visible fields when the
 * card loads, reacts to header and line edits, decides which actions are offered, and launches
 * importers and the conversion into a received delivery note or invoice. The ChiusuraAValore flag
 * runs through most of it: when set, quantities are locked, the product lookup switches to
 * services, only some line types stay visible and several line-entry actions are refused. A
 * supplier change triggers a quality-class check under the Qualita licence, and quantity edits are
 * rounded up to the supplier's minimum orderable multiple.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Qualita;

namespace Pellarex.Acquisti
{
	public class OrdineAFornitoreManager : DocumentoAcquistoManager
	{
		public OrdineAFornitoreManager()
		{
		}

		protected override string GetViewNameProprietaDocumento
		{
			get { return "ProprietaOrdiniAFornitore"; }
		}

		protected override string GetItemNameStampa
		{
			get { return "RptStampaOrdiniFornitore"; }
		}

		protected override string GetViewNameAnagrafica
		{
			get { return "AnagraficaFornitori"; }
		}

		protected override RigaDocumentoAcquisto CreateRiga()
		{
			return new RigaDocumentoOrdineAFornitore();
		}

		public OrdineAFornitoreEntity Entity
		{
			get { return (OrdineAFornitoreEntity)mEntity; }
		}

		/// <summary>
		/// Lookup filter for the order class: it keeps only rows whose Anno equals the year of the
		/// registration date, so an order offers only the classes of its own year.
		/// </summary>
		private void CodClasse_BrowserFilter(BrowserFilterArg filters)
		{
			filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataRegistrazione.Year));
		}

		public override void OnInit()
		{
			base.OnInit();
			// Set after base.OnInit, so these values are the ones left in place.
			CodClasse.BrowserFilter = CodClasse_BrowserFilter;
			CodClasse.ViewName = "CodClasseOrdiniPassivi";
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			ImpostaVisibilitaCampiOrdineAFornitore();
			// Once the document has a number, the class is locked, because a class change
			// renumbers new documents (see OnDataChanged_CodClasse).
			CodClasse.IsReadOnly = Entity.NumerazioneGiaAssegnata;
			ImpostaTipoRiga();
		}

		protected override MessageList OnBeforeAction(string action)
		{

			// Both importers need a supplier. The base messages are kept, and a null list is
			// replaced so the error can be appended.
			if (action == "ImportatoreOrdiniClienteInOrdiniAFornitore" ||
				action == "ImportatoreRichiesteDiAcquisto")
			{
				MessageList mes = base.OnBeforeAction(action);
				if (mes == null) mes = new MessageList();
				if (Entity.IdAnagrafica == 0)
				{
					mes.Add(new MessageItem("Impostare il fornitore", -1, "IdAnagrafica", MessageType.Error));
				}
				return mes;
			}
			return base.OnBeforeAction(action);
		}

		protected override bool OnAllowAction(string action)
		{
			switch (action)
			{
				case "ImportatoreRichiesteDiOffertaFornitore":
					return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.Acquisti);
				case "ImportatoreOrdiniDaCliente":
					return base.OnAllowAction(action) && LicenseHelper.IsEnabled(ModuliGestionali.OrdiniCliente);
				case "SKIncollaRigheXLS":
				case "SKTipoRigaOmaggio":
                case "CMImportaProdotti":
				case "SKTipoRigaCespite":
				case "SKTipoRigaLavorazione":
				case "SKTipoRigaArticolo":
                case "CMImportaNote":
                case "CMEsplosioneDistintaBase":
                case "SKEsplosioneDistintaBase":
                case "CMEsplosioneDistintaBaseKit":
                case "CMEsplosioneDistintaBaseBundle":
                case "CMImportaBarCode":
                case "CMImportaBarCodeDaFile":
                case "DatiParcella":
                case "CMIncollaRigheDaXls":
                    // Line-entry and paste actions are refused outright under ChiusuraAValore,
                    // before the base is even asked.
                    return !Entity.ChiusuraAValore && base.OnAllowAction(action);
                case "TrasformazioneOrdineFornitoreinDdtRicevuto":
                case "TrasformazioneOrdineFornitoreinFatturaRicevuta":
                    // Conversion needs a saved card with no pending edits, an open and numbered
                    // order and no line already being converted. Under the Produzione licence the
                    // authorization state must be Autorizzato or NonAutorizzato. Passing every
                    // test returns true without consulting the base.
                    if( Entity.EntityState != CardEntityState.None ||
                        Entity.StatoChiusura != StatoChiusuraDocumento.Aperto ||
                        !Entity.NumerazioneGiaAssegnata ||
                        Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.InTrasformazione).Count() > 0 ||
                        ( LicenseHelper.IsEnabled(ModuliGestionali.Produzione) && 
                            Entity.StatoAutorizzazione != StatoAutorizzazione.Autorizzato && 
                            Entity.StatoAutorizzazione != StatoAutorizzazione.NonAutorizzato) ) return false;
                    break;
				default:
					return base.OnAllowAction(action);
			}

			return true;
		}

		protected override void OnAction(string action)
		{
			// Base handling runs before the order-specific actions below.
			base.OnAction(action);
			switch (action)
			{
				case "ImportatoreRichiesteDiAcquisto":
					ApriImportatore("ImportatoreRichiesteDiAcquisto", TipologiaDocumento.RichiestaDiAcquisto, false);
					break;
				case "ImportatoreOrdiniClienteInOrdiniAFornitore":
					ApriImportatore("ImportatoreOrdiniClienteInOrdiniAFornitore", TipologiaDocumento.OrdineDaCliente, false);
					break;
				case "ImportatoreRichiesteDiOffertaFornitore":
					ApriImportatore("ImportatoreRichiesteDiOffertaFornitore", TipologiaDocumento.RichiestaDiOffertaFornitore, false);
					break;
				case "CMDettaglioCespiti":

					// The asset detail opens only for lines of type Cespite.
					RigaDocumentoAcquisto riga = RigheDocumento.CurrentItem as RigaDocumentoAcquisto;
					if (riga.TipoRiga == TipoRigaDocumento.Cespite)
					{
						VisualizzaDettaglioCespiti(riga);
					}
					break;
                case "TrasformazioneOrdineFornitoreinDdtRicevuto":
                case "TrasformazioneOrdineFornitoreinFatturaRicevuta":
                    // The same flow serves both conversions; isFattura picks the server entity,
                    // the modal view and the IsFattura parameter.
                    Boolean isFattura = false;
                    if (action == "TrasformazioneOrdineFornitoreinFatturaRicevuta") isFattura = true;
                    

                    var paramEntity = new GenericParamEntity();
                    paramEntity.Parameters.Add(new DataParameter("ProprietaDocumento", DataType.String, Entity.CodiceProprieta));
                    paramEntity.Parameters.Add(new DataParameter("IsFattura", DataType.Boolean, isFattura));
                    
                    var sav = mServerCommand.GetEntity<TrasformazioneDocumentiEntity>(isFattura ? "TrasformazioneOrdineFornitoreinFatturaRicevuta" : "TrasformazioneOrdineFornitoreinDdtRicevuto", paramEntity);
                    // The entity returned by the server carries this order's id as the origin
                    // before it is shown in the modal.
                    sav.IdDocumentoOrigine = Entity.IdDocumento;

					ResultEntity result = ClientCommand.ShowModal<ResultEntity>(isFattura ? "TrasformazioneOrdineFornitoreinFatturaRicevuta" : "TrasformazioneOrdineFornitoreinDdtRicevuto", sav, null, null, false);

					// Info messages in the result are taken as success: the order is marked as
					// closed manually and the messages are shown.
					if (result != null && result.MessageList.HasInfos)
					{
						this.Entity.StatoChiusura = StatoChiusuraDocumento.ConChiusuraManuale;
						ClientCommand.ShowUserMessage(new TextItem("Operazione Terminata"), result.MessageList);
					}

                    break;
				default:
					break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				// A class change on a new document fetches a fresh number.
				case "ClasseOrdine":
					OnDataChanged_CodClasse();
					break;

				case "ChiusuraAValore":
					// If lines already exist, the flag is reverted and the line types and product
					// view are left as they were; the percipient warning runs either way.
					if (ControlloRigheDocumentoChiusuraAValore(e))
					{
						ImpostaTipoRiga();
						ImpostaViewNameProdotto(RigheDocumento.CurrentItem as RigaDocumentoOperativo);
					}

					CheckPercipiente_ChiusuraAValore();
					break;

				case "IdAnagrafica":
					// The quality-class check may clear the supplier; the percipient warning is
					// then repeated.
					CheckClasseQualificazione();
					CheckPercipiente_ChiusuraAValore();
					break;

				default:
					break;
			}
		}

		protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
		{
			if (e.DataSlave == "RigheDocumento")
			{
				var currentItem = e.CurrentItem as RigaDocumentoOrdineAFornitore;
				switch ((e as DataChangedEventArgs).Property)
				{
                    case "DataPresConsegnaRichiesta":
                    case "DataPresConsegnaConfermata":
						// With DataListinoDaDataConsegna on, a new delivery date re-reads the
						// line's prices and discounts, recomputes its totals and then the document
						// totals; imported lines keep their prices. The base handler is not called
						// for these two properties.
						if (Entity.ProprietaEDI.DataListinoDaDataConsegna && !currentItem.RigaImportata)
						{
							var pr = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, currentItem);
							Entity.SetPrezziArticolo(currentItem, pr);
							Entity.CalcolaTotaliRiga(currentItem, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio, Entity.TipoDocumento,
								Entity.CastellettoIvaEDI.LeggiAliquotaIva(currentItem.Iva), Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, 
								Entity.DettaglioAgentiEDI, Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
							CalcolaTotali(false);
						}
						// Analytic detail data is refreshed on every date change, whether or not
						// prices were recalculated.
						AggiornaDatiAnaliticacdcDettagli(currentItem);
						break;
					case "Quantita":
						// The warning is shown whenever the line manages multiples; the quantity
						// is then rounded up before the base handles the change.
						if (currentItem.GestisciMultipli)
						{
							MessageList mess = new MessageList();

							mess.Add(new MessageItem("Esiste la Gestione Multipli per questo articolo. E' stata cambiata la quantità al multiplo superiore", -1, MessageType.Warning));
							ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), mess);

							currentItem.Quantita = CalcoloMultiplo(currentItem.Articolo, Entity.IdAnagrafica, currentItem.Quantita);
						}
						base.OnDataSlaveChanged(e);
						break;
					default:
						base.OnDataSlaveChanged(e);
						break;
				}

			}
			else base.OnDataSlaveChanged(e);
		}

		protected override OperazioniDocumentiParamEntity ImpostaOperazioniDocumentiParamEntity()
		{
			var op = base.ImpostaOperazioniDocumentiParamEntity();
			// The order is numbered and registered but never printed, and warehouse stock and
			// values are never touched; an order already issued is not numbered again.
			op.NumeraDocumento = true;
			op.RegistraDocumento = true;

			if (Entity.Emesso)
				op.NumeraDocumento = false;

			op.StampaDocumento = false;
			op.RegistraMagazzino = false;
			op.AggiornaValoriMagazzino = false;
			return op;
		}

		private void CheckPercipiente_ChiusuraAValore()
		{
			// This is only a warning: a percipient supplier under ChiusuraAValore cannot fill the
			// Dati Parcella, and the DatiParcella action is refused in that mode.
			if (Entity.ChiusuraAValore && Entity.Impostazioni.IsPercipiente)
			{
				var ms = new MessageList();
				ms.Add(new MessageItem("E' stato selezionato un percipiente avendo attiva la chiusura a valore. Non sarà possibile compilare i Dati Parcella."));
				ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), ms);
			}
		}

		protected override void RigheDocumento_BeforeDataEdit(BeforeDataEditArg args)
		{
			base.RigheDocumento_BeforeDataEdit(args);
			// Under ChiusuraAValore both quantity fields are locked; the base checks run first.
			if (Entity.ChiusuraAValore)
			{
				if (args.Property == "Quantita" ||
					args.Property == "QuantitaBase")
				{
					args.CancelMessage = new TextItem("Campo non editabile.");
					return;
				}
			}
		}

		protected override void OnDataChanged_CodProprieta(DataChangedEventArgs e)
		{
			base.OnDataChanged_CodProprieta(e);

			// After the base applies the new property code, the line types and the product lookup
			// are recomputed.
			ImpostaTipoRiga();
			ImpostaViewNameProdotto(RigheDocumento.CurrentItem as RigaDocumentoOperativo);
		}

		protected override void ImpostaViewNameProdotto(RigaDocumentoOperativo riga)
		{
			if(Entity.ChiusuraAValore)
			{
				// Value-closed orders pick products only from the services view.
				RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
				return;
			}
			base.ImpostaViewNameProdotto(riga);
		}

		protected virtual void CheckClasseQualificazione()
		{
			// The check runs only with the Qualita licence and a supplier set. If the supplier's
			// class does not allow orders, an error is shown and the supplier is reset to 0.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) &&
				Entity.IdAnagrafica > 0)
			{
				var anafor = AlbeTorCommon.GetAnagraficaFornitore(mServerCommand.AlbeTor, Entity.IdAnagrafica);

				if (anafor.IsValid)
				{
					var classeQual = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(mServerCommand.AlbeTor, anafor.CodClasseQualificazione);

					if (classeQual.IsValid && !classeQual.AmmetteOrdini)
					{
						var messList = new MessageList();
						messList.Add(new MessageItem("Il fornitore ha una classe di qualificazione che non permette " +
							"l'emissione di un ordine.", -1, MessageType.Error));
						ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messList);
						Entity.IdAnagrafica = 0;
					}
				}
			}
		}

		private void ImpostaTipoRiga()
		{
			// The hidden list is rebuilt from scratch. With ChiusuraAValore, values 0 to 9 except
			// 2 and 3 are hidden, so only 2 and 3 remain. Otherwise 7 and 9 are hidden, and 8 is
			// hidden too unless ScontrinoFiscale or Logistica is licensed and the type is
			// OrdineAFornitore or OrdineFornitoreReso.
			RigheDocumento_TipoRiga.HiddenValues.Clear();
			if (Entity.ChiusuraAValore)
			{
				for (int i = 0; i < 9; i++)
				{
					if (i != 2 && i != 3) RigheDocumento_TipoRiga.HiddenValues.Add(i);
				}
				RigheDocumento_TipoRiga.HiddenValues.Add(9);
			}
			else
			{
				RigheDocumento_TipoRiga.HiddenValues.Add(7);
				RigheDocumento_TipoRiga.HiddenValues.Add(9);
				if ((!LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale) && !LicenseHelper.IsEnabled(ModuliGestionali.Logistica)) ||
					(Entity.TipoDocumento != TipologiaDocumento.OrdineAFornitore && Entity.TipoDocumento != TipologiaDocumento.OrdineFornitoreReso)) RigheDocumento_TipoRiga.HiddenValues.Add(8);
			}
		}

		private bool ControlloRigheDocumentoChiusuraAValore(DataChangedEventArgs e)
		{
			bool isOK = true;
			
			// Any existing line blocks the change: the old value is restored from the event, and
			// false tells the caller to skip refreshing the line settings.
			if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count() > 0)
			{
				var mess = new MessageList();
                mess.Add(new MessageItem("Non è possibile modificare la Chiusura A Valore in quanto sono già state inserite delle righe documento"));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), mess);
				Entity.ChiusuraAValore = (bool)e.OldValue;
				isOK = false;
			}

			return isOK;
		}

		private void OnDataChanged_CodClasse()
		{
			// Only new, unsaved documents are renumbered; saved ones keep their number.
			if (Entity.EntityState == CardEntityState.Added)
			{
				Entity.NumeroDocumento = GetNumeroDocumento();
			}
		}

		private void ImpostaVisibilitaCampiOrdineAFornitore()
		{
			// Order forms hide the warehouse operation and two accounting options, and the
			// protocol is read-only.
			OperazioniDocumento.HiddenValues.Add("Magazzino");
			OpzioniContabili.HiddenValues.Add("SegueFattura");
			OpzioniContabili.HiddenValues.Add("Accompagnatoria");
			Protocollo.IsReadOnly = true;
		}

		private decimal CalcoloMultiplo(string articolo, int idAnagrafica, decimal qtaInserita)
		{
			decimal qtaMultiplo;
			decimal resto;
			decimal multiploFinito;

			qtaMultiplo = AlbeTorCommon.GetProdottiClientiFornitori(mServerCommand.AlbeTor, articolo, idAnagrafica,
				TipoAnagrafica.Fornitore).QuantitaMinimaOrdinabile;
			// A zero minimum, a zero quantity or an exact multiple is returned unchanged.
			// Otherwise the remainder is topped up: with a minimum of 6, an input of 10 gives
			// remainder 4, and 10 + (6 - 4) = 12.
			if (qtaMultiplo == 0 || qtaInserita % qtaMultiplo == 0 || qtaInserita == 0) return qtaInserita;

			resto = qtaInserita % qtaMultiplo;

			multiploFinito = qtaInserita + (qtaMultiplo - resto);
			return multiploFinito;
		}

	}
}
