/*
 * Fills a supplier result entity with defaults from the supplier's master record, for the document
 * that the parameter entity describes. The overridden hooks make the base class work with
 * FornitoreResult and ControparteParamEntity. FillDefaultAnagrafica casts the shared
 * mEntityInstance and the parameter entity and passes them to the private filler. The filler first
 * checks whether the supplier is blocked, and if so stops with only a block message. Otherwise it
 * copies currency, VAT, carriers, payment terms, numbering, Intrastat and subcontractor warehouse
 * data, using company parameters and table lookups. For received delivery notes it then calls the
 * transport-sheet helper, which reads the goods address and first carrier already set.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Tabelle;
using Pellarex.Enum;
using Pellarex.Anagrafiche;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Supplier-specific provider: the type hooks below return supplier types whatever name
	/// argument they receive.
	/// </summary>
	public class FornitoreDataInfoProvider : ControparteResultDataInfoProvider
	{
		/// <summary>
		/// The EDI name is ignored, so every name resolves to FornitoreResult.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(FornitoreResult);
		}

		/// <summary>
		/// Adds nothing to the base behaviour.
		/// </summary>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			return base.CreateEDI(entityName);
		}

		/// <summary>
		/// FillDefaultAnagrafica casts its argument to ControparteParamEntity, so a parameter of
		/// any other type would fail there with InvalidCastException.
		/// </summary>
		protected override Type GetGenericParameterType(string ediName)
		{
			return typeof(ControparteParamEntity);
		}

		/// <summary>
		/// FillDefaultAnagrafica casts mEntityInstance to FornitoreResult, so the instance in use
		/// must be of this type.
		/// </summary>
		protected override ControparteResult CreateEntityInstance()
		{
			return new FornitoreResult();
		}

		/// <summary>
		/// Both casts throw InvalidCastException if the base passes a different entity or parameter
		/// type.
		/// </summary>
		protected override void FillDefaultAnagrafica(GenericParamEntity entityEDI)
		{
			this.FillDefaultAnagraficaFornitore((FornitoreResult)mEntityInstance, (ControparteParamEntity)entityEDI);
		}

		/// <summary>
		/// Applies supplier defaults to fornitoreResult in a fixed order. A block message or an
		/// invalid supplier record ends the method before any default is copied.
		/// </summary>
		private void FillDefaultAnagraficaFornitore(FornitoreResult fornitoreResult, ControparteParamEntity controparteParamEntity)
		{
			// Stays null unless a block check runs and reports something.
			MessageItem mitem = null;
			AnagraficaFornitore forCliDefault = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, controparteParamEntity.Anagrafica);
			// WarningOff acts differently in the two branches. After morphing, a blocked supplier
			// is always checked and only a Warning result is dropped when WarningOff is set.
			// Otherwise WarningOff skips the check entirely, so even a non-warning block message
			// is not produced.
			if (controparteParamEntity.FromMorphing)
			{
				// A NumeroBlocco of zero means no block check is made.
				if (forCliDefault.NumeroBlocco != 0)
				{
					mitem = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckFornitoreBloccato(forCliDefault.IdAnagrafica, forCliDefault.RagioneSociale, forCliDefault.NumeroBlocco, true);
					if (mitem != null && mitem.Type == MessageType.Warning && controparteParamEntity.WarningOff)
						mitem = null;
				}
			}
			else
			{
				if ((!controparteParamEntity.WarningOff) && forCliDefault.NumeroBlocco != 0)
				{
					mitem = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckFornitoreBloccato(forCliDefault.IdAnagrafica, forCliDefault.RagioneSociale, forCliDefault.NumeroBlocco, true);
				}
			}
			// Cleared first, so the result holds a block message only when this call produced one.
			fornitoreResult.MessaggioBlocco = null;
			// A block message returns here, before any other field is set.
			if (mitem != null)
			{
				fornitoreResult.MessaggioBlocco = mitem;
				return;
			}
			// An invalid supplier record leaves every other result field as it was.
			if (!forCliDefault.IsValid)
				return;

			ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
			fornitoreResult.Divisa = forCliDefault.Divisa;
			// The exchange rate is fetched only when the supplier currency differs from the
			// document's. Its date is DataDocumento when the company parameter
			// DataCambioDaDataDocumento is on and the document date is not null; otherwise it is
			// DataRegistrazione.
			if (controparteParamEntity.Divisa != forCliDefault.Divisa)
			{
				fornitoreResult.CambioControparte = AlbeTorCommon.GetCambio(this.AlbeTor,
																			   fornitoreResult.Divisa,
																			   (parametriAziendaContabili.DataCambioDaDataDocumento && !DBHelper.IsNullDate(controparteParamEntity.DataDocumento)) ? controparteParamEntity.DataDocumento : controparteParamEntity.DataRegistrazione);
			}
			fornitoreResult.CodiceConto = forCliDefault.Conto;
			fornitoreResult.IdBancaFornitore = forCliDefault.IdBancaCliente;

			// Documents of type DocumentoRappresentativoMovimentazioneMerci skip VAT exemption and
			// declaration-of-intent handling.
			if (controparteParamEntity.TipoDocumento != TipologiaDocumento.DocumentoRappresentativoMovimentazioneMerci)
			{
				ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(this.AlbeTor);
				if (parametriAziendaConti.AziendaEsente)
				{
					fornitoreResult.AliquotaIvaEsente = parametriAziendaConti.IvaEsente;
				}

				DichiarazioneIntento dichiarazioneIntento = null;
				// When the document date is the null date, the declaration of intent is looked up
				// by registration date instead.
				if (controparteParamEntity.DataDocumento == DBHelper.NullDateValue)
				{
					dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, TipoAnagrafica.Fornitore, forCliDefault.IdAnagrafica, controparteParamEntity.DataRegistrazione);
				}
				else
				{
					dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, TipoAnagrafica.Fornitore, forCliDefault.IdAnagrafica, controparteParamEntity.DataDocumento);
				}
				// A valid declaration always flags the result and stores its id. The exempt VAT
				// rate comes from the declaration only when the company is not exempt itself; an
				// exempt company keeps the rate set above.
				if (dichiarazioneIntento.IsValid)
				{
					if (!parametriAziendaConti.AziendaEsente)
					{
						fornitoreResult.AliquotaIvaEsente = dichiarazioneIntento.Iva;
					}
					fornitoreResult.SoggettoDichiarazioneIntento = true;
					fornitoreResult.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;
				}
			}

			fornitoreResult.AliquotaIva = forCliDefault.AliquotaIva;
			fornitoreResult.Area = forCliDefault.Area;
			fornitoreResult.Porto = forCliDefault.Porto;

			fornitoreResult.TipoNazioneControparte = forCliDefault.TipoNazione;
			fornitoreResult.IdVettore1 = forCliDefault.IdVettore1;
			fornitoreResult.IdVettore2 = forCliDefault.IdVettore2;
			fornitoreResult.IdVettore3 = forCliDefault.IdVettore3;
			fornitoreResult.AddebitaSpeseIncasso = forCliDefault.AddebitaSpeseIncasso;
			fornitoreResult.AddebitaBolli = forCliDefault.AddebitaBolli;

			// NonCompilare defers to the supplier category. If there is no category or the
			// category row is invalid, AddebitaSpeseSpedizione is left unchanged. Otherwise only
			// the value Si yields true.
			if (forCliDefault.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.NonCompilare)
			{ 
				if (!string.IsNullOrWhiteSpace(forCliDefault.Categoria))
				{
					CategoriaFornitore categoryRow = AlbeTorTabelle.GetCategoriaFornitore(this.AlbeTor, forCliDefault.Categoria);
					if(categoryRow.IsValid)
						fornitoreResult.AddebitaSpeseSpedizione = (categoryRow.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si);
				}
			}
			else
			{ 
				fornitoreResult.AddebitaSpeseSpedizione = (forCliDefault.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si);
			}
			
			// Same fallback as for transport charges: TabellaRiferimento reads the category row,
			// and only Si yields true.
			if (forCliDefault.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.TabellaRiferimento)
			{ 
				if (!string.IsNullOrWhiteSpace(forCliDefault.Categoria))
				{
					CategoriaFornitore categoryRow = AlbeTorTabelle.GetCategoriaFornitore(this.AlbeTor, forCliDefault.Categoria);
					if(categoryRow.IsValid)
						fornitoreResult.UsaCategorieCostoTrasporto = (categoryRow.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si);
				}
			}
			else
			{ 
				fornitoreResult.UsaCategorieCostoTrasporto = (forCliDefault.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si);
			}
			// Tariff type and network are copied only when the Trasporti module is licensed.
			if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
			{
				fornitoreResult.TipologiaTariffario = forCliDefault.TipologiaTariffario;
				fornitoreResult.Network = forCliDefault.Network;
			}
			fornitoreResult.IvaEsigibilitaDifferita = forCliDefault.IvaEsigibilitaDifferita;
			
			// For the two credit-note types, the credit-note payment terms are used when filled
			// in. If they are blank, the ordinary terms are used.
			if ((controparteParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta) || (controparteParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoFornitoreProformaSolareAvvedimenentoPattizio))
			{
				if (string.IsNullOrWhiteSpace(forCliDefault.CondizionePagamentoNoteCredito))
				{
					fornitoreResult.CondizionePagamento = forCliDefault.CondizionePagamento;
				}
				else
				{
					fornitoreResult.CondizionePagamento = forCliDefault.CondizionePagamentoNoteCredito;
				}
			}
			else
			{
				fornitoreResult.CondizionePagamento = forCliDefault.CondizionePagamento;
			}
			// Resolved after the choice above, so the payment-terms entity always matches the code
			// stored on the result.
			fornitoreResult.CondizionePagamentoEDI = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, fornitoreResult.CondizionePagamento);
			// A carrier id of 0 means no carrier, so no lookup is made. Only the first carrier
			// also supplies the carrier category.
			if (fornitoreResult.IdVettore1 != 0)
			{
				AnagraficaVettore forVetDefault = AlbeTorCommon.GetAnagraficaVettore(this.AlbeTor, fornitoreResult.IdVettore1);
				fornitoreResult.SpeseVettore1 = forVetDefault.SpeseTrasporto;
				fornitoreResult.IdCategoriaVettore = forVetDefault.IdCategoriaVettore;
			}
			if (fornitoreResult.IdVettore2 != 0)
			{
				AnagraficaVettore forVetDefault = AlbeTorCommon.GetAnagraficaVettore(this.AlbeTor, fornitoreResult.IdVettore2);
				fornitoreResult.SpeseVettore2 = forVetDefault.SpeseTrasporto;
			}
			if (fornitoreResult.IdVettore3 != 0)
			{
				AnagraficaVettore forVetDefault = AlbeTorCommon.GetAnagraficaVettore(this.AlbeTor, fornitoreResult.IdVettore3);
				fornitoreResult.SpeseVettore3 = forVetDefault.SpeseTrasporto;
			}
			fornitoreResult.Categoria = forCliDefault.Categoria;

			// For documents other than goods movements, this block sets the company bank and the
			// VAT section. A numbering is looked up only when the document's VAT section differs
			// from the supplier's and the document is one of the four listed types. An invalid
			// numbering leaves NumerazioneDocumentoEDI unset.
			if (controparteParamEntity.TipoDocumento != TipologiaDocumento.DocumentoRappresentativoMovimentazioneMerci)
			{
				fornitoreResult.AddebitaSpeseIncasso = forCliDefault.AddebitaSpeseIncasso;
				fornitoreResult.IdBancaFornitore = forCliDefault.IdBancaCliente;

				fornitoreResult.IdBancaDitta = forCliDefault.IdBancaDitta;
				fornitoreResult.AddebitaBolli = forCliDefault.AddebitaBolli;
				fornitoreResult.IvaEsigibilitaDifferita = forCliDefault.IvaEsigibilitaDifferita;
				fornitoreResult.SezionaleIva = forCliDefault.SezionaleIva;
				if (controparteParamEntity.SezionaleIva != forCliDefault.SezionaleIva)
				{
					if ((controparteParamEntity.TipoDocumento == TipologiaDocumento.DocumentoRappresentativoDiTrasferimentoMerci) || (controparteParamEntity.TipoDocumento == TipologiaDocumento.DocumentoRappresentativoTrasfrimentoProformaSolareAvvedimenentoPattizio) ||
						(controparteParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta) || (controparteParamEntity.TipoDocumento == TipologiaDocumento.NotaDiCreditoFornitoreProformaSolareAvvedimenentoPattizio))
					{
						NumerazioneDocumento numerazioneDocumentoDefault = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, controparteParamEntity.TipoDocumento, controparteParamEntity.DataRegistrazione, controparteParamEntity.TipoFamiglia, controparteParamEntity.TipoRegistro, forCliDefault.SezionaleIva);
						if (numerazioneDocumentoDefault.IsValid)
						{
							fornitoreResult.NumerazioneDocumentoEDI = numerazioneDocumentoDefault;
						}
					}
				}
			}
			
			// The Intrastat reason prefers a non-blank reason on the goods shipping address and
			// falls back to the supplier's own reason. If the address id is positive but the
			// address is invalid, CausaleIntrastat is not set at all.
			fornitoreResult.Intrastat = forCliDefault.IsCliForCEE;
			if (fornitoreResult.Intrastat)
			{
				AnagraficaIndirizzo tempIndirizzo = null;
				if (forCliDefault.IdIndirizzoSpedizioneMerce > 0)
				{
					tempIndirizzo = AlbeTorCommon.GetAnagraficaIndirizzo(this.AlbeTor, forCliDefault.IdAnagrafica, (int)forCliDefault.IdIndirizzoSpedizioneMerce);
					if (tempIndirizzo.IsValid)
					{
						if (!string.IsNullOrWhiteSpace(tempIndirizzo.CausaleIntrastat))
						{
							fornitoreResult.CausaleIntrastat = tempIndirizzo.CausaleIntrastat;
						}
						else
						{
							fornitoreResult.CausaleIntrastat = forCliDefault.CausaleIntrastat;
						}
					}
				}
				else
				{
					fornitoreResult.CausaleIntrastat = forCliDefault.CausaleIntrastat;
				}
			}
			
			fornitoreResult.ReverseCharge = forCliDefault.ReverseCharge;
			fornitoreResult.Note = AlbeTorCommon.GetNotaArray(this.AlbeTor, TipoNote.NoteDocumenti, controparteParamEntity.TipoDocumento, controparteParamEntity.Anagrafica);
			fornitoreResult.EsplodiNoteInAutomatico = forCliDefault.EsplodiNoteInAutomatico;
			fornitoreResult.IdIndirizzoFattura = forCliDefault.IdIndirizzoSpedizioneFattura;
			fornitoreResult.IdIndirizzoMerce = forCliDefault.IdIndirizzoSpedizioneMerce;
			fornitoreResult.AddebitaIvaSuOmaggi = forCliDefault.AddebitaIvaSuOmaggi;
			fornitoreResult.PosizioneNoteImportatore = forCliDefault.PosizioneNote;

			//Scheda Di trasporto
			if (controparteParamEntity.TipoDocumento == TipologiaDocumento.DDTRicevuto)
			{
				// Runs only for received delivery notes with transport sheets enabled. It must
				// come after IdIndirizzoMerce and IdVettore1 are set, because the helper reads
				// them from fornitoreResult.
				if (controparteParamEntity.ParametriSchedaDiTrasporto.AbilitaSchedaDiTrasporto)
				{
					ImpostaDatiSchedaTrasporto(fornitoreResult, controparteParamEntity.Anagrafica, controparteParamEntity.ParametriSchedaDiTrasporto);
				}
			}
			fornitoreResult.FiscalitaAgevolata = forCliDefault.SoggettoBlackList;
			fornitoreResult.EscludiDaElenco = forCliDefault.EscludiDaElenco;
			fornitoreResult.GeneraAutofattura = forCliDefault.GeneraAutofattura;
			fornitoreResult.IsPercipiente = forCliDefault.IsPercipiente;
			// The withholding reason entity is loaded only for suppliers flagged as percipiente.
			if (fornitoreResult.IsPercipiente)
			{
				fornitoreResult.CausalePercipienteEDI = AlbeTorCommon.GetCausaliPercipienti(this.AlbeTor, forCliDefault.PercipienteCausale);
			}
			// DepositoAzienda is first set to the master value and then replaced by the code
			// returned from the deposit lookup, along with that deposit's location settings.
			if (forCliDefault.Terzista)
			{
				fornitoreResult.Terzista = true;
				fornitoreResult.DepositoAzienda = forCliDefault.DepositoAzienda;
				fornitoreResult.DepositoTerzista = forCliDefault.DepositoTerzista;
				Deposito depositoResult = AlbeTorCommon.GetDeposito(this.AlbeTor, forCliDefault.DepositoAzienda);
				fornitoreResult.DepositoAzienda = depositoResult.CodiceDeposito;
				fornitoreResult.DepositoAzienda_GestisceUbicazioni = depositoResult.GestisceUbicazioni;
				fornitoreResult.DepositoAzienda_NumeroCoordinate = depositoResult.NumeroCoordinate;
				fornitoreResult.DepositoAzienda_UbicazioniFacoltative = depositoResult.UbicazioniFacoltative;
				fornitoreResult.IdIndirizzoCaricoPF = forCliDefault.IdIndirizzoCaricoPF;

				ParametriAziendaTerzisti parametriAziendaTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(this.AlbeTor);
				// When the company parameter is on and a finished-goods subcontractor is set, the
				// subcontractor warehouse comes from that other supplier's DepositoTerzista.
				// Otherwise the supplier's own DepositoTerzista is used.
				if (parametriAziendaTerzisti.ConsideraDepositoTerzistaIndirizziSpedizioneMerce && forCliDefault.IdTerzistaCaricoPF != 0)
				{
					fornitoreResult.TerzistaCaricoProdottoFinito = forCliDefault.IdTerzistaCaricoPF;

					AnagraficaFornitore forTerzistaCaricoProdottoFinito = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, forCliDefault.IdTerzistaCaricoPF);
					// If this lookup returns null, DepositoTerzista keeps the raw master value
					// assigned above, and its location settings and the loading address are not
					// set.
					if (forTerzistaCaricoProdottoFinito != null)
					{
						Deposito depositoTerzistaResult = AlbeTorCommon.GetDeposito(this.AlbeTor, forTerzistaCaricoProdottoFinito.DepositoTerzista);
						fornitoreResult.DepositoTerzista = depositoTerzistaResult.CodiceDeposito;
						fornitoreResult.DepositoTerzista_GestisceUbicazioni = depositoTerzistaResult.GestisceUbicazioni;
						fornitoreResult.DepositoTerzista_NumeroCoordinate = depositoTerzistaResult.NumeroCoordinate;
						fornitoreResult.DepositoTerzista_UbicazioniFacoltative = depositoTerzistaResult.UbicazioniFacoltative;
						fornitoreResult.IndirizzoTerzistaCaricoProdottoFinito = forCliDefault.IndirizzoTerzistaCaricoProdottoFinito;
					}
				}
				else
				{
					Deposito depositoTerzistaResult = AlbeTorCommon.GetDeposito(this.AlbeTor, forCliDefault.DepositoTerzista);
					fornitoreResult.DepositoTerzista = depositoTerzistaResult.CodiceDeposito;
					fornitoreResult.DepositoTerzista_GestisceUbicazioni = depositoTerzistaResult.GestisceUbicazioni;
					fornitoreResult.DepositoTerzista_NumeroCoordinate = depositoTerzistaResult.NumeroCoordinate;
					fornitoreResult.DepositoTerzista_UbicazioniFacoltative = depositoTerzistaResult.UbicazioniFacoltative;
				}
			}

			fornitoreResult.Lingua = forCliDefault.Lingua;
			// The master flag is negative, so it is inverted here.
			fornitoreResult.IsFornitoreSplitPayment = !forCliDefault.NoSoggettoSplitPayment;
			fornitoreResult.ClasseQualificazione = forCliDefault.CodClasseQualificazione;
		}

		/// <summary>
		/// Copies transport-sheet descriptions for owner, principal, unloading place and first
		/// carrier. A description is copied only when the matching option is enabled and the lookup
		/// returns a valid row.
		/// </summary>
		private void ImpostaDatiSchedaTrasporto(FornitoreResult fornitoreResult, int anagrafica, SchedaDiTrasportoParamEntity parametriSchedaDiTrasporto)
		{
			// The owner and principal branches both write DescrizioneClienteSchedaTrasporto. When
			// both apply and both lookups are valid, the principal's description wins because it
			// runs second.
			if ((parametriSchedaDiTrasporto.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Pers) && parametriSchedaDiTrasporto.CopiaProprietarioMerce)
			{
				SchedaTrasportoResult SchedaTrasportoResult = AlbeTorCommon.GetSchedaTrasportoResult(this.AlbeTor, anagrafica, TipoDatoSchedaTrasporto.Proprietario, true);
				if (SchedaTrasportoResult.IsValid)
				{
					fornitoreResult.DescrizioneClienteSchedaTrasporto = SchedaTrasportoResult.Descrizione;
				}
			}
			if ((parametriSchedaDiTrasporto.TipoCommittente == TipoAnagraficaSchedaTrasporto.Pers) && parametriSchedaDiTrasporto.CopiaCommittente)
			{
				SchedaTrasportoResult SchedaTrasportoResult = AlbeTorCommon.GetSchedaTrasportoResult(this.AlbeTor, anagrafica, TipoDatoSchedaTrasporto.Committente, true);
				if (SchedaTrasportoResult.IsValid)
				{
					fornitoreResult.DescrizioneClienteSchedaTrasporto = SchedaTrasportoResult.Descrizione;
				}
			}
			// Skipped when there is no goods address, so an id of 0 never reaches the lookup.
			if (parametriSchedaDiTrasporto.CopiaLuogoScarico && fornitoreResult.IdIndirizzoMerce > 0)
			{
				SchedaTrasportoResult SchedaTrasportoResult = AlbeTorCommon.GetSchedaTrasportoResult(this.AlbeTor, anagrafica, (int)fornitoreResult.IdIndirizzoMerce, true);
				if (SchedaTrasportoResult.IsValid)
				{
					fornitoreResult.DescrizioneLuogoScaricoSchedaTrasporto = SchedaTrasportoResult.Descrizione;
				}
			}

			// Only the first carrier is copied to the transport sheet; the second and third
			// carriers are not used here.
			if (parametriSchedaDiTrasporto.CopiaVettore1 && fornitoreResult.IdVettore1 > 0)
			{
				SchedaTrasportoResult SchedaTrasportoResult = AlbeTorCommon.GetSchedaTrasportoResult(this.AlbeTor, fornitoreResult.IdVettore1, TipoDatoSchedaTrasporto.Vettore, true);
				if (SchedaTrasportoResult.IsValid)
				{
					fornitoreResult.DescrizioneVettoreSchedaTrasporto = SchedaTrasportoResult.Descrizione;
				}
			}
		}
	}
}
