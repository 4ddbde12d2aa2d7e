/*
 * Turns a saved scontrino into a new fattura emessa or DDT emesso. Read must run first: it loads
 * the modal entity from the parameter entity and chooses the document property code and numbering
 * class. Action "Ok" then reloads the scontrino and builds the target document from those choices.
 * It copies header data, rows and movement details, checks the result and either saves it or fills
 * an error grid on the modal entity. Outcome messages and output values go back to the caller
 * through the ResultEntity passed along the private methods.
 */
#region Using directives
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Operativi;

 
#endregion
namespace Pellarex.Vendite {
	/// <summary>
	/// Modal engine whose state between Read and Action is the TrasformaScontrinoEntity held in
	/// mEntity; the action reads IdDocumento, IsFattura, ProprietaDocumento, ClasseNumerazione and
	/// WarningBloccanti from it.
	/// </summary>
	public class TrasformaScontrinoEngine : ModalEngineBase {
		#region constructor

		/// <summary>
		/// The item name is only forwarded to the base engine.
		/// </summary>
		protected TrasformaScontrinoEngine(string itemName) : base(itemName) { }

		#endregion
		#region Properties

		/// <summary>
		/// Typed view of mEntity through an "as" cast, so it is null until Read has stored an
		/// entity of this type.
		/// </summary>
		protected TrasformaScontrinoEntity Entity { get { return mEntity as TrasformaScontrinoEntity; } }

		#endregion

		#region Overrides

		protected override void CheckEntity(MessageList messageList) {
			base.CheckEntity(messageList);
		}

		/// <summary>
		/// Only the "Ok" action does any work; any other name returns an empty ResultEntity with no
		/// messages and no data.
		/// </summary>
		protected override ResultEntity Action(string actionName) {
			var result = new ResultEntity();

			if (actionName == "Ok") {
				EseguiTrasformazioneScontrino(result);
			}

			return result;
		}

		/// <summary>
		/// The base read creates mEntity and must come first, because every following assignment
		/// goes through Entity.
		/// </summary>
		protected override AbstractModalEntity Read(GenericParamEntity param) {
			mEntity = base.Read(param);
						
			// Precondition: param must be a TrasformaScontrinoParamEntity, since its fields are
			// read right away without a null check.
			var trasformaScontrinoParamEntity = param as TrasformaScontrinoParamEntity;

			Entity.IdDocumento = trasformaScontrinoParamEntity.IdDocumento;
            Entity.MagazzinoAggiornato = trasformaScontrinoParamEntity.MagazzinoAggiornato;
			Entity.IdAnagrafica = trasformaScontrinoParamEntity.IdAnagrafica;
			Entity.FromPuntoVendita = trasformaScontrinoParamEntity.FromPuntoVendita;
			Entity.IsFattura = trasformaScontrinoParamEntity.IsFattura;
			Entity.ValoreUnitarioIvato = trasformaScontrinoParamEntity.ValoreUnitarioIvato;


			// The customer's own sezionale IVA takes priority; it stays empty when the anagrafica
			// is not valid.
			AnagraficaCliente anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, Entity.IdAnagrafica);
			string sezionale = string.Empty;

			if (anagraficaCliente.IsValid)
				sezionale = anagraficaCliente.SezionaleIva;


			// WarningBloccanti decides later whether a total mismatch between scontrino and
			// document stops the save.
			var parametriScontrini = AlbeTorCommon.GetParametriScontrini(AlbeTor);
			Entity.WarningBloccanti = parametriScontrini.WarningBloccantiInTrasformazione;

			ProprietaDocumentoVendita proprietaDoc = null;
			// With MagazzinoAggiornato the plain invoice property is used, and its code is cleared
			// when that property turns out to be accompagnatoria. Accompagnatoria documents
			// register warehouse movements during the transformation, so the scontrino's already
			// updated stock would be moved again.
			if (Entity.IsFattura) {
				if (Entity.MagazzinoAggiornato) {
					Entity.ProprietaDocumento = parametriScontrini.CodProprietaFatturaEmessa;
					proprietaDoc = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaDocumento); ;

					if (proprietaDoc.Accompagnatoria)
						Entity.ProprietaDocumento = string.Empty;
				}
				else {
					// Without the warehouse update the accompagnatoria property is chosen, so the
					// invoice itself carries the stock movement.
					Entity.ProprietaDocumento = parametriScontrini.CodProprietaFatturaEmessaAccompagnatoria;
					proprietaDoc = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaDocumento); ;
				}

				// Falls back to the property's sezionale only when the customer gave none.
				if (string.IsNullOrWhiteSpace(sezionale))
					sezionale = proprietaDoc.SezionaleIva;

				// ClasseNumerazione is set only if a numbering exists for that sezionale at the
				// application date; otherwise it keeps whatever the base read left.
				if (AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.FatturaFiscale, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, sezionale).IsValid)
					Entity.ClasseNumerazione = sezionale;
			}
			else {
				// For a DDT the numbering class is the property's bollettario, checked the same
				// way against BollaFiscale numbering.
				Entity.ProprietaDocumento = parametriScontrini.CodProprietaDDTEmesso;
				proprietaDoc = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, Entity.ProprietaDocumento); ;

				if (AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.BollaFiscale, UserContext.Current.DataApplicazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, proprietaDoc.Bollettario).IsValid)
					Entity.ClasseNumerazione = proprietaDoc.Bollettario;
			}

			// Always false here, so the transformation zeroes shipping and collection charges and
			// still runs the total comparison when WarningBloccanti is on.
			Entity.ApplicaSpeseCliente = false;
			// A fresh error list per read, so the grid never shows messages from an earlier
			// attempt.
			Entity.RigheErrore = new ObservableList<RigaErrore>();
			return mEntity;
		}

		#endregion

		#region TrasformaScontrino

		private void EseguiTrasformazioneScontrino(ResultEntity result) {

			// The scontrino is reloaded through its own engine by IdDocumento, so row and detail
			// data come from storage and not from the parameter entity.
			var scontrinoEngine = CreateEngine<ScontrinoEngine>("Scontrini");
			var scontrinoEntity = scontrinoEngine.ExecuteRead<ScontrinoEntity>(Entity.IdDocumento);
			if (Entity.IsFattura) {
				// An invoice is refused if any row is a reso; the error is returned and no
				// document is created.
				if (scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.Reso).Count() > 0) {
					var resultMessages = new MessageList();

					resultMessages.Add(new MessageItem("Non è possibile fatturare uno scontrino con delle righe di reso.", -1, MessageType.Error));
					result.MessageList.AddRange(resultMessages);
					return;
				}
			}
			else {
				// A DDT needs at least one Articolo row; a scontrino with only notes or other row
				// types is refused.
				if (scontrinoEntity.GetRigheDocumento<RigaDocumentoScontrino>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo).Count() <= 0) {
					var resultMessages = new MessageList();

					resultMessages.Add(new MessageItem("Non è possibile creare un DDT Emesso per uno scontrino senza righe di tipo articolo.", -1, MessageType.Error));
					result.MessageList.AddRange(resultMessages);
					return;
				}
			}

			// Reads a document entity of the chosen type with no id; the rest of the method fills
			// this entity and later checks and saves it through the same engine.
			DocumentoVenditaEngine documentoEngine = null;
			DocumentoVenditaEntity documentoEntity = null;
			if (Entity.IsFattura) {
				documentoEngine = CreateEngine<DocumentoVenditaEngine>("FattureEmesse");
				documentoEntity = documentoEngine.ExecuteRead<FatturaEmessaEntity>();
			}
			else {
				documentoEngine = CreateEngine<DocumentoVenditaEngine>("DdtEmessi");
				documentoEntity = documentoEngine.ExecuteRead<DDTEmessoEntity>();
			}

			documentoEntity.CodiceProprieta = Entity.ProprietaDocumento;
			// The property is applied before the castelletto IVA and the controparte, so both are
			// derived on a document that already has its property settings.
			documentoEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDocumento), true);

			var castellettoIva = CreateDataLayer<CastellettoIvaDataLayer>("CastellettoIvaDataLayer").Read(documentoEntity.TipoFamiglia, documentoEntity.CambioDocumentoEDI);
			documentoEntity.SetCastellettoIva(castellettoIva);

			// TipologiaAnagrafica and IdAnagrafica must be set before GetControparteResult, which
			// takes the document entity itself as input.
			documentoEntity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
			documentoEntity.IdAnagrafica = scontrinoEntity.IdAnagrafica;
			documentoEntity.SetControparte(AlbeTorVendite.GetControparteResult(AlbeTor, documentoEntity), true);

			// The scontrino's payment condition is copied only for AltroPagamento, and its
			// defaults are applied only when the condition is valid; other payment types keep the
			// document default.
			if (scontrinoEntity.TipologiaPagamento == TipoPagamento.AltroPagamento) {
				documentoEntity.CondizionePagamento = scontrinoEntity.CondizionePagamento;
				CondizionePagamento condizioneDiPagamento = AlbeTorCommon.GetCondizionePagamento(AlbeTor, documentoEntity.CondizionePagamento);
				if (condizioneDiPagamento.IsValid)
					documentoEntity.SetDefaultPagamento(condizioneDiPagamento);
			}

			// Only invoices get a cassa corrispettivo, resolved from the scontrino's payment type
			// by GetIdCassa.
			if (Entity.IsFattura)
				((FatturaEmessaEntity)documentoEntity).IdCassaCorrispettivo = GetIdCassa(Entity.IdDocumento);


			// With automatic closing of scadenze any deposit is zeroed, and scadenze are always
			// marked as not edited.
			if (documentoEntity.Impostazioni.ChiusuraAutomaticaScadenze) {
				documentoEntity.Acconto = 0;
				documentoEntity.AccontoVB = 0;
			}
			documentoEntity.ScadenzeModificate = false;

			// Shipping and collection charges are cleared in both value and VB amounts, so the
			// document total stays comparable with the scontrino total.
			if (!Entity.ApplicaSpeseCliente) {
				documentoEntity.CodaDocumento.SpeseSpedizione = 0;
				documentoEntity.CodaDocumento.SpeseSpedizioneVB = 0;
				documentoEntity.CodaDocumento.SpeseIncasso = 0;
				documentoEntity.CodaDocumento.SpeseIncassoVB = 0;
			}


			// Se fattura Accompagnatoria or DDT aggiorna magazzino
			if (documentoEntity.Accompagnatoria || !Entity.IsFattura) {
				documentoEntity.CausaleMagazzino = scontrinoEntity.CausaleMagazzino;
				CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, documentoEntity.CausaleMagazzino);
				documentoEntity.SetCausaleMagazzinoTesta(causale, false);
				documentoEntity.Deposito = scontrinoEntity.Deposito;
			}
			documentoEntity.IdDocScontrino = scontrinoEntity.IdDocumento;

			// The document is always in base currency, with the exchange rate read at the
			// document's DataRegistrazione.
			documentoEntity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
			var cambio = AlbeTorCommon.GetCambio(AlbeTor, documentoEntity.Divisa, documentoEntity.DataRegistrazione);
			documentoEntity.SetCambio(cambio, true);

			// Numbering uses the class chosen in Read but is looked up again at DataRegistrazione
			// instead of the application date.
			if (Entity.IsFattura) {
				documentoEntity.SezionaleIva = Entity.ClasseNumerazione;
				documentoEntity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.FatturaFiscale, documentoEntity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, documentoEntity.SezionaleIva), true, false);
			}
			else {
				(documentoEntity as DDTEmessoEntity).Bollettario = Entity.ClasseNumerazione;
				documentoEntity.SetNumerazioneDocumento(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.BollaFiscale, documentoEntity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, (documentoEntity as DDTEmessoEntity).Bollettario), true, false);
				// SegueFattura follows the scontrino only for AltroPagamento; every other payment
				// type forces it to false.
				if (scontrinoEntity.TipologiaPagamento == TipoPagamento.AltroPagamento) {
					documentoEntity.SegueFattura = scontrinoEntity.SegueFattura;
				}
				else {
					documentoEntity.SegueFattura = false;
				}
			}

			// The reference note becomes the first row, so every copied row sits one position
			// later than in the scontrino.
			InserisciRigaNotaInDocumento(documentoEntity, scontrinoEntity);

			// Each new row is created and added to the document before its fields are set.
			foreach (var riga in scontrinoEntity.RigheDocumento) {
				var rigaDocumento = (RigaDocumentoVendita)documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
				documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().Add(rigaDocumento);

				rigaDocumento.TipoRiga = riga.TipoRiga;
				rigaDocumento.Articolo = riga.Articolo;
				rigaDocumento.Descrizione = riga.Descrizione;
				rigaDocumento.UnitaMisura = riga.UnitaMisura;
				rigaDocumento.UnitaMisuraBase = riga.UnitaMisuraBase;
				rigaDocumento.FattoreConversione = riga.FattoreConversione;
				rigaDocumento.Quantita = riga.Quantita;
				rigaDocumento.QuantitaBase = riga.QuantitaBase;
				rigaDocumento.Causale1 = riga.Causale1;
				rigaDocumento.Causale1_FlagQtaDisponibile = riga.Causale1_FlagQtaDisponibile;
				rigaDocumento.Causale1_MovimentoDaDepositoADeposito = riga.Causale1_MovimentoDaDepositoADeposito;
				rigaDocumento.Causale2 = riga.Causale2;
				rigaDocumento.Causale2_FlagQtaDisponibile = riga.Causale2_FlagQtaDisponibile;
				rigaDocumento.Causale2_MovimentoDaDepositoADeposito = riga.Causale2_MovimentoDaDepositoADeposito;
				rigaDocumento.Deposito1 = riga.Deposito1;				
				rigaDocumento.Deposito1_GestisceUbicazioni = riga.Deposito1_GestisceUbicazioni;
				rigaDocumento.Deposito1_NumeroCoordinate = riga.Deposito1_NumeroCoordinate;
				rigaDocumento.Deposito1_UbicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
				rigaDocumento.Deposito2 = riga.Deposito2;
				rigaDocumento.Deposito2_GestisceUbicazioni = riga.Deposito2_GestisceUbicazioni;
				rigaDocumento.Deposito2_NumeroCoordinate = riga.Deposito2_NumeroCoordinate;
				rigaDocumento.Deposito2_UbicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;

				// Reso and storno rows get a negated unit value, for example 12.50 becomes -12.50.
				// A storno keeps its discounts, a reso copies none, and normal rows copy value and
				// discounts unchanged.
				if (riga.Reso || riga.Storno) {
					rigaDocumento.ValoreUnitario = riga.ValoreUnitario * -1;
					if (riga.Storno) {
						rigaDocumento.Sconto1 = riga.Sconto1;
						rigaDocumento.Sconto2 = riga.Sconto2;
						rigaDocumento.Sconto3 = riga.Sconto3;
						rigaDocumento.Sconto4 = riga.Sconto4;
						rigaDocumento.ImportoSconto = riga.ImportoSconto;
						rigaDocumento.ScontoAValore = riga.ScontoAValore;
					}
				} else {
					rigaDocumento.ValoreUnitario = riga.ValoreUnitario;

					rigaDocumento.Sconto1 = riga.Sconto1;
					rigaDocumento.Sconto2 = riga.Sconto2;
					rigaDocumento.Sconto3 = riga.Sconto3;
					rigaDocumento.Sconto4 = riga.Sconto4;
					rigaDocumento.ImportoSconto = riga.ImportoSconto;
					rigaDocumento.ScontoAValore = riga.ScontoAValore;
				}

				rigaDocumento.Iva = riga.Iva;

				rigaDocumento.IdListino = riga.IdListino;
				rigaDocumento.IdPromozione = riga.IdPromozione;

				// Pricing is computed from the filled row against the document and then applied by
				// SetRigaDocumento.
				var rigaDocumentoResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(AlbeTor, rigaDocumento, documentoEntity, true, true);

				// For a reso, the discounts proposed by pricing are zeroed before they are
				// applied, so the negative line stays undiscounted.
				if (riga.Reso) {
					rigaDocumentoResult.PrezziProdotto.Sconto1 = 0;
					rigaDocumentoResult.PrezziProdotto.Sconto2 = 0;
					rigaDocumentoResult.PrezziProdotto.Sconto3 = 0;
					rigaDocumentoResult.PrezziProdotto.Sconto4 = 0;
					rigaDocumentoResult.PrezziProdotto.ScontoAValore = 0;
					rigaDocumentoResult.PrezziProdotto.ImportoSconto = 0;
				}

				documentoEntity.SetRigaDocumento(rigaDocumento, rigaDocumentoResult);


				// A storno gets its scontrino causale 1 reapplied when valid, and its totals are
				// recalculated with the document settings and the aliquota of the row's IVA code.
				if (riga.Storno) {
					var causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, riga.Causale1);
					if (causale.IsValid) {
						documentoEntity.SetCausale1Magazzino(rigaDocumento, causale);
					}
					documentoEntity.CalcolaTotaliRiga(rigaDocumento, documentoEntity.CambioDocumentoEDI, documentoEntity.Impostazioni.NoScontoSuOmaggio, documentoEntity.TipoDocumento, documentoEntity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), documentoEntity.ValoreUnitarioIvato, documentoEntity.QuadraImpostaInValuta, documentoEntity.DettaglioAgentiEDI, documentoEntity.Impostazioni.TipoScontoListino, documentoEntity.Impostazioni.ScontoAValoreUnitario);
				}

				// Zero means no linked row. Because of the leading note row, a link to scontrino
				// row 3 becomes a link to document row 4.
				if (riga.RigaCollegata != 0)
					rigaDocumento.RigaCollegata = riga.RigaCollegata + 1;


				// Records which scontrino row produced this document row.
				var rigaDettaglioLink = new RigaDettaglioLinkScontrino();
				rigaDettaglioLink.IdDocumento = documentoEntity.IdDocumento;
				rigaDettaglioLink.IdRiga = rigaDocumento.IdRiga;
				rigaDettaglioLink.IdDocumentoScontrino = scontrinoEntity.IdDocumento;
				rigaDettaglioLink.IdRigaScontrino = riga.IdRiga;
				documentoEntity.DettaglioLinkRigheScontrini.Add(rigaDettaglioLink);

				RigaDettaglioMovimentazioneBase testataDettaglio = null;
				// Collects the movement details of this scontrino row whose IdDocumento is 0 or
				// equals the scontrino's id.
				var dettaglio = scontrinoEntity.DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == scontrinoEntity.IdDocumento) && a.IdRiga == riga.IdRiga).ToList();
				// nrDettaglioMovLocale counts consecutive details with the same NrDettaglio and
				// restarts at 1 when it changes. With NrDettaglio values 1, 1, 2, the prior value
				// starts at 1 and the counter gives 1, 2, 1.
				int nrDettaglioPrec = 1;
				int nrDettaglioMovLocale = 0;
				if (dettaglio.Count() > 0)
					nrDettaglioPrec = dettaglio[0].NrDettaglio;

				foreach (var dettaglioScontrino in dettaglio) {
					testataDettaglio = new RigaDettaglioMovimentazioneBase();
					if (nrDettaglioPrec == dettaglioScontrino.NrDettaglio)
						nrDettaglioMovLocale++;
					else
						nrDettaglioMovLocale = 1;
					nrDettaglioPrec = dettaglioScontrino.NrDettaglio;

					testataDettaglio.IdDocumento = documentoEntity.IdDocumento;
					testataDettaglio.IdRiga = rigaDocumento.IdRiga;
					testataDettaglio.NrDettaglio = dettaglioScontrino.NrDettaglio;
					testataDettaglio.NrDettaglioMovimentazione = nrDettaglioMovLocale;

					// For deposit-to-deposit causali the link number goes on detail 2 when the
					// causale sign is negative and on detail 1 when it is positive.
					if (rigaDocumento.Causale1_MovimentoDaDepositoADeposito) {
						if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Negativo && dettaglioScontrino.NrDettaglio == 2) {
							testataDettaglio.NrDettaglioMovimentazioneLink = nrDettaglioMovLocale;
						}
						if (rigaDocumento.Causale1_FlagQtaDisponibile == Segno.Positivo && dettaglioScontrino.NrDettaglio == 1) {
							testataDettaglio.NrDettaglioMovimentazioneLink = nrDettaglioMovLocale;
						}
					}
					// Only details that are not fittizio are marked as precompiled.
					testataDettaglio.Precompilato = !dettaglioScontrino.IsDettaglioFittizio;
					testataDettaglio.NrRigaDettaglioFiltrato = dettaglioScontrino.NrRigaDettaglioFiltrato;
					testataDettaglio.QtaDettaglio = dettaglioScontrino.QtaDettaglio;
					testataDettaglio.QtaDettaglioBase = dettaglioScontrino.QtaDettaglioBase;
					testataDettaglio.QtaGiacenza = dettaglioScontrino.QtaGiacenza;
					testataDettaglio.QtaGiacenzaBase = dettaglioScontrino.QtaGiacenzaBase;
					testataDettaglio.FattoreConversione = dettaglioScontrino.FattoreConversione;
					testataDettaglio.IdLotto = dettaglioScontrino.IdLotto;
					testataDettaglio.Lotto = dettaglioScontrino.Lotto;
					testataDettaglio.IdMatricola = dettaglioScontrino.IdMatricola;
					testataDettaglio.Matricola = dettaglioScontrino.Matricola;
					testataDettaglio.MatricolaEsterna = dettaglioScontrino.MatricolaEsterna;
					testataDettaglio.Anno = dettaglioScontrino.Anno;
					testataDettaglio.IdCoordinataX = dettaglioScontrino.IdCoordinataX;
					testataDettaglio.IdCoordinataY = dettaglioScontrino.IdCoordinataY;
					testataDettaglio.IdCoordinataZ = dettaglioScontrino.IdCoordinataZ;
					testataDettaglio.IdCoordinataW = dettaglioScontrino.IdCoordinataW;
					testataDettaglio.CoordinataX = dettaglioScontrino.CoordinataX;
					testataDettaglio.CoordinataY = dettaglioScontrino.CoordinataY;
					testataDettaglio.CoordinataZ = dettaglioScontrino.CoordinataZ;
					testataDettaglio.CoordinataW = dettaglioScontrino.CoordinataW;
					testataDettaglio.IdVariante1 = dettaglioScontrino.IdVariante1;
					testataDettaglio.IdVariante2 = dettaglioScontrino.IdVariante2;
					testataDettaglio.IdVariante3 = dettaglioScontrino.IdVariante3;
					testataDettaglio.IdVariante4 = dettaglioScontrino.IdVariante4;
					testataDettaglio.IdVariante5 = dettaglioScontrino.IdVariante5;
					testataDettaglio.Variante1 = dettaglioScontrino.Variante1;
					testataDettaglio.Variante2 = dettaglioScontrino.Variante2;
					testataDettaglio.Variante3 = dettaglioScontrino.Variante3;
					testataDettaglio.Variante4 = dettaglioScontrino.Variante4;
					testataDettaglio.Variante5 = dettaglioScontrino.Variante5;
					testataDettaglio.Attributo = dettaglioScontrino.Attributo;
					testataDettaglio.Commessa = dettaglioScontrino.Commessa;
					testataDettaglio.SottoCommessa = dettaglioScontrino.SottoCommessa;
					testataDettaglio.RigaSostituita = dettaglioScontrino.RigaSostituita;
					testataDettaglio.FlagQtaDisponibile = dettaglioScontrino.FlagQtaDisponibile;

					documentoEntity.DettagliMovimentazione.Add(testataDettaglio);
				}

				// Marks every movement detail of the document as Modified, including those added
				// for earlier rows, on each iteration.
				documentoEntity.DettagliMovimentazione.ForEach(a => a.State = EntityState.Modified);
			}
						
			// The scontrino's abbuono becomes the discount amount in the document's footer.
			documentoEntity.CodaDocumento.ImportoSconto = scontrinoEntity.AbbuonoVB;

			// Numbering is always requested, accounting registration only for invoices, and
			// warehouse registration only for accompagnatoria documents or DDTs.
			documentoEntity.OpzioniDocumento.NumeraDocumento = true;


			if (Entity.IsFattura) {
				documentoEntity.OpzioniDocumento.RegistraDocumento = true;
			}

			// Se fattura Accompagnatoria or DDT aggiorna magazzino
			if (documentoEntity.Accompagnatoria || !Entity.IsFattura) {
				documentoEntity.OpzioniDocumento.RegistraMagazzino = true;
			}

			// Totals are computed before the check, so the comparison below uses the final
			// document total.
			documentoEntity.CalcolaTotali(false);

			// Warnings are suppressed in the check unless WarningBloccanti is on.
			documentoEntity.WarningOff = !Entity.WarningBloccanti;
			var message = documentoEngine.ExecuteCheckEntity();

			if (documentoEntity.IsValidated) {
				if (Entity.WarningBloccanti && !Entity.ApplicaSpeseCliente) {
					// A difference of 0.1 or more blocks the save. Scontrino 100.00 against
					// document 99.95 saves, while 100.00 against 99.80 gives a warning in the
					// error grid.
					if (Math.Abs(scontrinoEntity.TotaleDocumentoVB - documentoEntity.TotaleDocumento) >= 0.1M) {
						if (Entity.IsFattura) {
							message.Add(new MessageItem("Il totale dello Scontrino e della Fattura Emessa squadrano.", -1, MessageType.Warning));
						}
						else {
							message.Add(new MessageItem("Il totale dello Scontrino e del DDT Emesso squadrano.", -1, MessageType.Warning));
						}
						PopolaGrigliaMessaggiDiErrore(result, message);

						return;
					}
					else {
						SalvaDocumento(result, documentoEngine, documentoEntity);
					}
				}
				else {
					SalvaDocumento(result, documentoEngine, documentoEntity);
				}               
			}
			else {
				PopolaGrigliaMessaggiDiErrore(result, message);
			}
		}

		/// <summary>
		/// For TipoPagamento 0 to 5, picks the scontrino's registratore cassa column when it is
		/// non-null and non-zero, else the matching default from the scontrini parameters. Returns
		/// 0 when no scontrino header row matches the id.
		/// </summary>
		private int GetIdCassa(int idScontrino) {
			var sql = @"SELECT 
				            IdCassaCorrispettivo = CASE  
				                WHEN TipoPagamento = 0 THEN 
                                    CASE WHEN ISNULL(IdCassaContantiRegistratore, 0) <> 0 THEN
                                        IdCassaContantiRegistratore
                                    ELSE
                                        @IdCassaContanti  
                                    END
				                WHEN TipoPagamento = 1 THEN 
                                    CASE WHEN ISNULL(IdCassaCartaCreditoRegistratore, 0) <> 0 THEN
                                        IdCassaCartaCreditoRegistratore
                                    ELSE
                                        @IdCassaCartaCredito  
                                    END 
				            WHEN TipoPagamento = 2 THEN 
                                    CASE WHEN ISNULL(IdCassaAssegnoRegistratore, 0) <> 0 THEN
                                        IdCassaAssegnoRegistratore
                                    ELSE
                                        @IdCassaAssegno  
                                    END    
				            WHEN TipoPagamento = 3 THEN 
                                    CASE WHEN ISNULL(IdCassaPOSRegistratore, 0) <> 0 THEN
                                        IdCassaPOSRegistratore
                                    ELSE
                                        @IdCassaPOS  
                                    END           
				            WHEN TipoPagamento = 4 THEN 
                                CASE WHEN ISNULL(IdCassaFattureRegistratore, 0) <> 0 THEN
                                    IdCassaFattureRegistratore
                                ELSE
                                    @IdCassaFattureRegistratore  
                                END 
				            WHEN TipoPagamento = 5 THEN 
                                    CASE WHEN ISNULL(IdCassaBuonoPastoRegistratore, 0) <> 0 THEN
                                        IdCassaBuonoPastoRegistratore
                                    ELSE
                                        @IdCassaBuonoPasto  
                                    END    
		                   END

                        FROM MAGScontriniTeste T 
                        WHERE IdDoc = @IdScontrino ";

			// The defaults come from the same scontrini parameters Read uses and are bound as SQL
			// parameters, one for each payment type.
			var parametri = AlbeTorCommon.GetParametriScontrini(AlbeTor);

			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("@IdScontrino", DataType.Int, idScontrino));
			parms.Add(new DataParameter("@IdCassaContanti", DataType.Int, parametri.IdCassaContantiDefault));
			parms.Add(new DataParameter("@IdCassaAssegno", DataType.Int, parametri.IdCassaAssegnoDefault));
			parms.Add(new DataParameter("@IdCassaPOS", DataType.Int, parametri.IdCassaPOSDefault));
			parms.Add(new DataParameter("@IdCassaBuonoPasto", DataType.Int, parametri.IdCassaBuonoPastoDefault));
			parms.Add(new DataParameter("@IdCassaCartaCredito", DataType.Int, parametri.IdCassaCartaCreditoDefault));
			parms.Add(new DataParameter("@IdCassaFattureRegistratore", DataType.Int, parametri.IdCassaFattureRegistratore));

			var table = new DataTable();
			DataDBFactory.DBCreate().ExecuteRead(table, sql, parms);

			if(table.Rows.Count > 0) {
				return DataTableHelper.GetField<int>(table.Rows[0], "IdCassaCorrispettivo");
			}
			return 0;
		}

		/// <summary>
		/// Saves through the document engine and returns output values under fixed keys. The keys
		/// named "Fattura" carry the DDT's number, id and date too, and MagazzinoAggiornato repeats
		/// the warehouse registration condition.
		/// </summary>
		private void SalvaDocumento(ResultEntity result, DocumentoVenditaEngine documentoEngine, DocumentoVenditaEntity documentoEntity) {
			documentoEngine.ExecuteUpdate();

			if (Entity.IsFattura) {
				result.MessageList.Add(new MessageItem("Scontrino trasformato in Fattura Emessa con successo", -1, MessageType.Info));
			}
			else {
				result.MessageList.Add(new MessageItem("Scontrino trasformato in DDT Emesso con successo", -1, MessageType.Info));
			}			

			result.Data.Add("MagazzinoAggiornato", documentoEntity.Accompagnatoria || !Entity.IsFattura);
			result.Data.Add("NumeroDocumentoFattura", documentoEntity.NumeroDocumento);
            result.Data.Add("IdDocumentoFattura", documentoEntity.IdDocumento);
            result.Data.Add("DataDocumentoFattura", documentoEntity.DataDocumento);
			result.Data.Add("StampaDocumento", Entity.StampaDocumento);
		}

		/// <summary>
		/// Reloads the scontrino, sets its accounting and invoice-generated flags, runs the check
		/// with warnings off and updates only when validation passes.
		/// </summary>
		private void AggiornaScontrino() {
			var engine = CreateEngine<ScontrinoEngine>("Scontrini");
			var entity = engine.ExecuteRead<ScontrinoEntity>(Entity.IdDocumento);

			entity.ContabilitaAggiornata = true;
			entity.FatturaGenerata = true;

			entity.WarningOff = true;
			var message = engine.ExecuteCheckEntity();

			if (entity.IsValidated) {
				engine.ExecuteUpdate();
			}
		}

		/// <summary>
		/// Clears the previous grid and adds one row per check message, with its type and text. The
		/// result gets only one generic error plus the grid under the "RigheErrore" data key.
		/// </summary>
		private void PopolaGrigliaMessaggiDiErrore(ResultEntity result, MessageList messages) {
			var message = new MessageList();

			Entity.RigheErrore.Clear();
			message.Add(new MessageItem("Sono presenti degli errori", -1, MessageType.Error));
			foreach(var mex in messages) {
				var riga = Entity.RigheErrore.CreateRow();
				riga.TipoErrore = mex.Type;
				riga.Messaggio = mex.Text;
				Entity.RigheErrore.Add(riga);
			}

			result.Data.Add("RigheErrore", Entity.RigheErrore);
			result.MessageList.AddRange(message);
		}

		/// <summary>
		/// Builds a Nota row with RigaCollegata -1 that refers to the scontrino's number and
		/// registration date in dd/MM/yyyy form.
		/// </summary>
		private void InserisciRigaNotaInDocumento(DocumentoVenditaEntity documentoEntity, ScontrinoEntity scontrinoEntity) {

			var rigaDocumento = (RigaDocumentoVendita)documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().CreateRow();
			documentoEntity.GetRigheDocumento<RigaDocumentoVendita>().Add(rigaDocumento);
			rigaDocumento.State = EntityState.Modified;

			rigaDocumento.TipoRiga = TipoRigaDocumento.Nota;
			rigaDocumento.RigaCollegata = -1;

			string testoLegame = new TextItem("Rif. Scontrino N°" + scontrinoEntity.NumeroDocumento + " del " + scontrinoEntity.DataRegistrazione.ToString("dd/MM/yyyy"), -1).Text;

			// Longer text is cut to its first 50 characters.
			if (testoLegame.Length > 50)
				rigaDocumento.Descrizione = testoLegame.Substring(0, 50);
			else
				rigaDocumento.Descrizione = testoLegame;

		}
				
		#endregion
	}
}
