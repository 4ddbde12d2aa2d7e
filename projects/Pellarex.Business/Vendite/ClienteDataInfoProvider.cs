/*
 * Builds the default customer data for a sales document from a customer or lead master record, and
 * hooks into ControparteResultDataInfoProvider through overrides that fix the result type to
 * ClienteResult and the parameter type to ControparteParamEntity. FillDefaultAnagrafica turns the
 * incoming parameters into a ClienteParamEntity and, based on its Leads flag, fills the
 * ClienteResult held in mEntityInstance by either the customer path or the lead path. The customer
 * path first checks block and reminder state and can stop early with a block message. Otherwise it
 * copies the master data, falling back to the customer category, carriers, declaration of intent,
 * document numbering, credit limit and licensed modules as the document type requires. Both paths
 * may call ImpostaDatiSchedaTrasporto to copy transport-sheet descriptions, and the
 * anagraficaCliente field keeps the last customer record loaded.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Fido;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using Pellarex.EstroAF;


namespace Pellarex.Vendite
{
	public class ClienteDataInfoProvider : ControparteResultDataInfoProvider
	{
		/// <summary>
		/// Overwritten on every call of FillDefaultAnagraficaCliente; protected, so an override of
		/// that virtual method can read the loaded record after calling the base version.
		/// </summary>
		protected AnagraficaCliente anagraficaCliente;

		/// <summary>
		/// Returns ClienteResult for every EDIName.
		/// </summary>
		protected override System.Type GetEDIType(string EDIName)
		{
			return typeof(ClienteResult);
		}

		/// <summary>
		/// Only defers to the base implementation.
		/// </summary>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			return base.CreateEDI(entityName);
		}

		/// <summary>
		/// FillDefaultAnagrafica and its helpers cast mEntityInstance to ClienteResult, so the
		/// instance must be of this type.
		/// </summary>
		protected override ControparteResult CreateEntityInstance()
		{
			return new ClienteResult();
		}

		/// <summary>
		/// The generic parameter type is always ControparteParamEntity, which is why
		/// FillDefaultAnagrafica may receive one and has to wrap it.
		/// </summary>
		protected override System.Type GetGenericParameterType(string ediName)
		{
			return typeof(ControparteParamEntity);
		}

		protected override void FillDefaultAnagrafica(GenericParamEntity entityEDI)
		{
			ClienteParamEntity clienteEDI = null;

			// Exact runtime type comparison: only a plain ControparteParamEntity is wrapped in a
			// new ClienteParamEntity; any other type goes to the direct cast, which throws
			// InvalidCastException if it is not a ClienteParamEntity.
			if (entityEDI.GetType() == typeof(ControparteParamEntity))
			{
				clienteEDI = new ClienteParamEntity((ControparteParamEntity)entityEDI);
			}
			else
			{
				clienteEDI = (ClienteParamEntity)entityEDI;
			}

			// Leads selects the lead table; otherwise the customer table is read.
			if (clienteEDI.Leads)
			{
				FillDefaultAnagraficaLeads((ClienteResult)mEntityInstance, clienteEDI);
			}
			else
			{
				FillDefaultAnagraficaCliente((ClienteResult)mEntityInstance, clienteEDI);
			}
		}

		/// <summary>
		/// Fills clienteResult in three stages: block check with possible early return, full copy
		/// of customer data when the record is valid, then a set of e-invoicing, Conai, withholding
		/// and language fields copied whether or not the record is valid.
		/// </summary>
		protected virtual void FillDefaultAnagraficaCliente(ClienteResult clienteResult, ClienteParamEntity parametri)
		{
			MessageItem messaggioBlocco = null;

			// Loaded before any check, because both the block check and the final copied fields
			// read from this record even when it is invalid.
			anagraficaCliente = AlbeTorCommon.GetAnagraficaCliente(AlbeTor, parametri.Anagrafica);
			// With FromMorphing the block check runs even when WarningOff is set, and WarningOff
			// then drops only Error messages, so warnings still stop the fill; without
			// FromMorphing, WarningOff skips the check altogether.
			if (parametri.FromMorphing)
			{
				// The data layer is queried only when there is a block number or a last reminder
				// type; with both at 0 messaggioBlocco stays null and no block is reported.
				if ((anagraficaCliente.NumeroBlocco != 0) || (anagraficaCliente.TipoUltimoSollecito != 0))
				{
					messaggioBlocco = base.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckClienteBloccato(parametri.Anagrafica, anagraficaCliente.RagioneSociale, anagraficaCliente.NumeroBlocco, anagraficaCliente.TipoUltimoSollecito, true);
					if (messaggioBlocco != null)
                    {
						// ribalto per desquadro su test 14 in 2014 fw/cg/reg -- ribalto i blocchi solo se viene comunque richiesto
						if (messaggioBlocco.Type == MessageType.Error && parametri.WarningOff)
                        {
							messaggioBlocco = null;
						}
					}
				}
			}
			else
            {
				if (!parametri.WarningOff)
				{
					if (anagraficaCliente.NumeroBlocco != 0 || anagraficaCliente.TipoUltimoSollecito != 0)
					{
						messaggioBlocco = base.CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer").CheckClienteBloccato(parametri.Anagrafica, anagraficaCliente.RagioneSociale, anagraficaCliente.NumeroBlocco, anagraficaCliente.TipoUltimoSollecito, true);
					}
				}
            }

			// Cleared first so the result only carries a block message produced by this call.
			clienteResult.MessaggioBlocco = null;
			if (messaggioBlocco != null)
            {
				clienteResult.MessaggioBlocco = messaggioBlocco;
				// Returning here leaves IsValid unchanged and skips the final Conai, PA and
				// language fields as well.
				return;
			}
			else if (!anagraficaCliente.IsValid)
			{
				// An invalid record only sets IsValid to false; execution still falls through to
				// the fields copied after the if/else.
				clienteResult.IsValid = false;
			}
			else
			{
				clienteResult.IsLeads = anagraficaCliente.IsLeads;

				clienteResult.Divisa = anagraficaCliente.Divisa;
				AnagraficaVettore vettore;
				Tabelle.CategoriaCliente categoriaCliente;
				ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
				// The exchange rate is read only when the customer currency differs from the
				// document one. It uses the document date when the company setting asks for it and
				// that date is not null, else the registration date. mEntityInstance is the same
				// object as clienteResult when called from FillDefaultAnagrafica, so it already
				// holds the customer currency.
				if (parametri.Divisa != anagraficaCliente.Divisa)
					clienteResult.CambioControparte = AlbeTorCommon.GetCambio(AlbeTor, mEntityInstance.Divisa, parametriAziendaContabili.DataCambioDaDataDocumento && !DBHelper.IsNullDate(parametri.DataDocumento) ? parametri.DataDocumento : parametri.DataRegistrazione);

				clienteResult.CodiceConto = anagraficaCliente.Conto;
				clienteResult.IdBancaCliente = anagraficaCliente.IdBancaCliente;
				// Default record for the declaration-of-intent lookup; a destination record
				// switches it to its billing record when one is found.
				int idAnagraficaDichiarazioneIntento = anagraficaCliente.IdAnagrafica;
				if (LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini))
				{
					clienteResult.IsAnagraficaDestino = anagraficaCliente.AnagraficaDestino;
					if (anagraficaCliente.AnagraficaDestino)
					{
						AnagraficaFatturazioneResult infoAnagraficaFatturazione = AlbeTorCommon.GetAnagraficaFatturazioneResult(AlbeTor, anagraficaCliente.IdAnagrafica, parametri.DataRegistrazione);
						// If no valid billing record is found, IdAnagraficaFatturazione is not set
						// and the declaration is looked up on the destination record itself.
						if (infoAnagraficaFatturazione.IsValid)
						{
							clienteResult.IdAnagraficaFatturazione = infoAnagraficaFatturazione.IdAnagrafica;
							idAnagraficaDichiarazioneIntento = clienteResult.IdAnagraficaFatturazione;
						}
					}
					else
					{
						clienteResult.IdAnagraficaFatturazione = anagraficaCliente.IdAnagrafica;
					}
				}

				// Packing lists skip the declaration of intent, so AliquotaIvaEsente and
				// SoggettoDichiarazioneIntento keep whatever they held.
				if (parametri.TipoDocumento != TipologiaDocumento.PackingList)
				{
					DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(AlbeTor, TipoAnagrafica.Cliente, idAnagraficaDichiarazioneIntento, parametri.DataDocumento);
					if (dichiarazioneIntento.IsValid)
					{
						clienteResult.AliquotaIvaEsente = dichiarazioneIntento.Iva;
						clienteResult.SoggettoDichiarazioneIntento = true;
						clienteResult.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;
					}
				}

				clienteResult.AliquotaIva = anagraficaCliente.AliquotaIva;
				clienteResult.RagioneSociale = anagraficaCliente.RagioneSociale;
				clienteResult.Area = anagraficaCliente.Area;
				clienteResult.Porto = anagraficaCliente.Porto;
				clienteResult.TipoNazioneControparte = anagraficaCliente.TipoNazione;
				clienteResult.IdVettore1 = anagraficaCliente.IdVettore1;
				clienteResult.IdVettore2 = anagraficaCliente.IdVettore2;
				clienteResult.IdVettore3 = anagraficaCliente.IdVettore3;
				clienteResult.AddebitaSpeseIncasso = anagraficaCliente.AddebitaSpeseIncasso;

				// NonCompilare means the customer leaves the choice to its category. With no
				// category, or an invalid one, AddebitaSpeseSpedizione is left untouched rather
				// than set to false.
				if (anagraficaCliente.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.NonCompilare)
				{
					if (!string.IsNullOrWhiteSpace(anagraficaCliente.Categoria))
					{
						categoriaCliente = AlbeTorTabelle.GetCategoriaCliente(AlbeTor, anagraficaCliente.Categoria);
						if (categoriaCliente.IsValid)
						{
							clienteResult.AddebitaSpeseSpedizione = categoriaCliente.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si;
						}
					}
				}
				else
				{
					clienteResult.AddebitaSpeseSpedizione = anagraficaCliente.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si;
				}

				// Same category fallback as above for cost-scale use; the category is read again,
				// independently of the previous block.
				if (anagraficaCliente.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.NonCompilare)
				{
					if (!string.IsNullOrWhiteSpace(anagraficaCliente.Categoria))
					{
						categoriaCliente = AlbeTorTabelle.GetCategoriaCliente(AlbeTor, anagraficaCliente.Categoria);
						if (categoriaCliente.IsValid)
						{
							clienteResult.UsaCategorieCostoTrasporto = categoriaCliente.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si;
						}
					}
				}
				else
				{
					clienteResult.UsaCategorieCostoTrasporto = anagraficaCliente.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si;
				}
				if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti))
				{
					clienteResult.TipologiaTariffario = anagraficaCliente.TipologiaTariffario;
					clienteResult.Network = anagraficaCliente.Network;
				}

				clienteResult.AddebitaBolli = anagraficaCliente.AddebitaBolli;
				clienteResult.IvaEsigibilitaDifferita = anagraficaCliente.IvaEsigibilitaDifferita;
				// For these two document types a non-blank credit-note payment term replaces the
				// normal one; all other types always use the normal term.
				if (parametri.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria || parametri.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
				{
					if (string.IsNullOrWhiteSpace(anagraficaCliente.CondizionePagamentoNoteCredito))
					{
						clienteResult.CondizionePagamento = anagraficaCliente.CondizionePagamento;
					}
					else
					{
						clienteResult.CondizionePagamento = anagraficaCliente.CondizionePagamentoNoteCredito;
					}
				}
				else
				{
					clienteResult.CondizionePagamento = anagraficaCliente.CondizionePagamento;
				}
				// Resolved after the choice above so the detail matches the code actually
				// assigned.
				clienteResult.CondizionePagamentoEDI = AlbeTorCommon.GetCondizionePagamento(AlbeTor, clienteResult.CondizionePagamento);
				// A carrier id of 0 means no carrier; only the first carrier also sets the carrier
				// category.
				if (clienteResult.IdVettore1 != 0)
				{
					vettore = AlbeTorCommon.GetAnagraficaVettore(AlbeTor, clienteResult.IdVettore1);
					clienteResult.SpeseVettore1 = vettore.SpeseTrasporto;
					clienteResult.IdCategoriaVettore = vettore.IdCategoriaVettore;
				}

				if (clienteResult.IdVettore2 != 0)
				{
					vettore = AlbeTorCommon.GetAnagraficaVettore(AlbeTor, clienteResult.IdVettore2);
					clienteResult.SpeseVettore2 = vettore.SpeseTrasporto;
				}

				if (clienteResult.IdVettore3 != 0)
				{
					vettore = AlbeTorCommon.GetAnagraficaVettore(AlbeTor, clienteResult.IdVettore3);
					clienteResult.SpeseVettore3 = vettore.SpeseTrasporto;
				}
				clienteResult.Categoria = anagraficaCliente.Categoria;

				// Outside packing lists, sets the bank, collection, stamp, deferred VAT and VAT
				// register fields. Numbering is looked up only when the customer's VAT register
				// differs from the requested one and the document is an invoice or credit-note
				// type; an invalid numbering leaves NumerazioneDocumentoEDI unset.
				if (parametri.TipoDocumento != TipologiaDocumento.PackingList)
				{
					clienteResult.AddebitaSpeseIncasso = anagraficaCliente.AddebitaSpeseIncasso;
					clienteResult.IdBancaCliente = anagraficaCliente.IdBancaCliente;
					clienteResult.IdBancaDitta = anagraficaCliente.IdBancaDitta;
					clienteResult.AddebitaBolli = anagraficaCliente.AddebitaBolli;
					clienteResult.IvaEsigibilitaDifferita = anagraficaCliente.IvaEsigibilitaDifferita;
					clienteResult.SezionaleIva = anagraficaCliente.SezionaleIva;
					if (parametri.SezionaleIva != anagraficaCliente.SezionaleIva)
					{
						if (parametri.TipoDocumento == TipologiaDocumento.FatturaEmessa || parametri.TipoDocumento == TipologiaDocumento.FatturaDifferita || parametri.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria  || parametri.TipoDocumento == TipologiaDocumento.NCor_DocumentoPerSfrido || parametri.TipoDocumento == TipologiaDocumento.NotaCreditoCollegataADestinazioneMerce || parametri.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
						{
							NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, parametri.TipoDocumento, parametri.DataRegistrazione, parametri.TipoFamiglia, parametri.TipoRegistro, anagraficaCliente.SezionaleIva);
							if (numerazioneDocumento.IsValid)
							{
								clienteResult.NumerazioneDocumentoEDI = numerazioneDocumento;
							}
						}
					}
				}

				clienteResult.Intrastat = anagraficaCliente.IsCliForCEE;
				// The Intrastat reason comes from the goods shipping address when it has one, else
				// from the customer. If the address id is set but the address is invalid,
				// CausaleIntrastat is not assigned at all.
				if (clienteResult.Intrastat)
				{
					AnagraficaIndirizzo indirizzoSpedizioneMerce = null;
					if (anagraficaCliente.IdIndirizzoSpedizioneMerce > 0)
					{
						indirizzoSpedizioneMerce = AlbeTorCommon.GetAnagraficaIndirizzo(AlbeTor, anagraficaCliente.IdAnagrafica, (int)anagraficaCliente.IdIndirizzoSpedizioneMerce);
						if (indirizzoSpedizioneMerce.IsValid)
						{
							if (!string.IsNullOrWhiteSpace(indirizzoSpedizioneMerce.CausaleIntrastat))
                            {
								clienteResult.CausaleIntrastat = indirizzoSpedizioneMerce.CausaleIntrastat;
							}
							else
                            {
								clienteResult.CausaleIntrastat = anagraficaCliente.CausaleIntrastat;
							}
						}
					}
					else
					{
						clienteResult.CausaleIntrastat = anagraficaCliente.CausaleIntrastat;
					}
				}
				clienteResult.FiscalitaAgevolata = anagraficaCliente.SoggettoBlackList;
				clienteResult.EscludiDaElenco = anagraficaCliente.EscludiDaElenco;

				if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
				{
					clienteResult.IdAgente = anagraficaCliente.IdAgente;
					clienteResult.IdAgente2 = anagraficaCliente.IdAgente2;
				}

				if (parametri.TipoDocumento != TipologiaDocumento.PackingList)
				{
					clienteResult.ScadenzeInFattura = anagraficaCliente.ScadenzeInFattura;
				}
				// Priority is copied only for this one document type, while billing type also
				// covers orders and outgoing delivery notes.
				if (parametri.TipoDocumento == TipologiaDocumento.FatturaInAccompagnamento)
				{
					clienteResult.Priorita = anagraficaCliente.Priorita;
				}
				if (parametri.TipoDocumento == TipologiaDocumento.FatturaInAccompagnamento ||  parametri.TipoDocumento == TipologiaDocumento.OrdineDaCliente || parametri.TipoDocumento == TipologiaDocumento.DDTEmesso)
				{
					clienteResult.TipologiaFatturazione = anagraficaCliente.TipologiaFatturazione;
				}

				clienteResult.IdIndirizzoFattura = anagraficaCliente.IdIndirizzoSpedizioneFattura;
				clienteResult.IdIndirizzoMerce = anagraficaCliente.IdIndirizzoSpedizioneMerce;
				clienteResult.AddebitaIvaSuOmaggi = anagraficaCliente.AddebitaIvaSuOmaggi;
				clienteResult.PosizioneNoteImportatore = anagraficaCliente.PosizioneNote;
				//Importazione note da anagrafica a inquery
				if (parametri.EntityState != CardEntityState.None)
				{
					// Notes are loaded only when the parameters carry an entity state other than
					// None.
					clienteResult.Note = AlbeTorCommon.GetNotaArray(AlbeTor, TipoNote.Cliente, parametri.TipoDocumento, parametri.Anagrafica);
					clienteResult.EsplodiNoteInAutomatico = anagraficaCliente.EsplodiNoteInAutomatico;
				}
				// Transport-sheet data needs the feature enabled in the parameters and is skipped
				// for packing lists.
				if (parametri.TipoDocumento != TipologiaDocumento.PackingList && parametri.ParametriSchedaDiTrasporto.AbilitaSchedaDiTrasporto)
				{
					ImpostaDatiSchedaTrasporto(clienteResult, parametri.Anagrafica, parametri.Leads, parametri.ParametriSchedaDiTrasporto);
				}
				// Credit checks are skipped for outgoing delivery notes and packing lists.
				// FidoGestito records whether a credit record exists even when the credit check
				// itself is disabled.
				if (parametri.TipoDocumento != TipologiaDocumento.DDTEmesso && parametri.TipoDocumento != TipologiaDocumento.PackingList)
				{
					Fido.FidoCliente fido = Fido.AlbeTorFido.GetFido(AlbeTor, parametri.Anagrafica);
					clienteResult.FidoGestito = fido.IsValid;
					if (parametri.FidoAbilitato && clienteResult.FidoGestito)
					{
						FidoDataLayer dataLayer = base.CreateDataLayer<FidoDataLayer>("FidoDataLayer");
						clienteResult.FidoBloccante = fido.Bloccante;

                    clienteResult.ErroriFido = dataLayer.CheckFido(parametri.Anagrafica,
													parametri.ParametriFido.PrecedenteTotaleVB,
													parametri.ParametriFido.TotaleDocumentoVB,
													parametri.ParametriFido.RigheDocumentoFido,
													parametri.ParametriFido.Emesso,
													parametri.TipoDocumento,
													new MessageList(),
													clienteResult.RagioneSociale,
													parametri.IncludiClienteFidoBloccante);
						// A null result from the check becomes an empty list, then a warning
						// advising an update is always appended, so ErroriFido is never empty
						// after this branch.
						if (clienteResult.ErroriFido == null)
						{
							clienteResult.ErroriFido = new MessageList();
						}
						clienteResult.ErroriFido.Add(new MessageItem("Il fido cliente potrebbe non essere aggiornato. Si consiglia di eseguire l'aggiornamento.", -1, MessageType.Warning));
						clienteResult.IncludiClienteFidoBloccante = parametri.IncludiClienteFidoBloccante;
					}
				}
				if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
				{
					clienteResult.LineaBusiness = anagraficaCliente.CodUnitaBusiness;
				}

				// Shipping services need the transport module and a first carrier. They are looked
				// up by the goods address, the document date and the payment term chosen above.
				if (LicenseHelper.IsEnabled(ModuliGestionali.Trasporti) && clienteResult.IdVettore1 > 0)
				{
					clienteResult.ServiziSpedizione = AlbeTorCommon.GetServiziSpedizioneAnagraficaClienteArray(AlbeTor, anagraficaCliente.IdAnagrafica, (int)clienteResult.IdIndirizzoMerce, parametri.DataDocumento, clienteResult.CondizionePagamento);
				}

				// The only place where the customer path marks the result valid.
				clienteResult.IsValid = true;
			}
			// Reached for valid and invalid records alike, but not after an early return on a
			// block message.
			clienteResult.PercentualeEsenzioneConaiModificabile = anagraficaCliente.PercentualeEsenzioneConaiModificabile;
			clienteResult.PercentualeEsenzioneConai = anagraficaCliente.PercentualeEsenzioneConai;
			clienteResult.SoggettoConai = anagraficaCliente.FlagSoggettoConai;
			clienteResult.IsClientePA = anagraficaCliente.EntePubblico;
			clienteResult.IsClienteB2B = anagraficaCliente.SoggettoB2B;
			clienteResult.IsEntePubblico = anagraficaCliente.EntePubblico;
			clienteResult.IsClienteSplitPayment = anagraficaCliente.SoggettoSplitPayment;
			clienteResult.CodiceDestinatario = anagraficaCliente.CodiceDestinatario;
			clienteResult.AllegatiAutomaticiXML = anagraficaCliente.AllegatiAutomaticiXML;
			clienteResult.SoggettoARitenutaAccontoAttiva = anagraficaCliente.SoggettoARitenutaAccontoAttiva;
			clienteResult.PercentualeRitenutaAccontoAttiva = anagraficaCliente.PercentualeRitenutaAccontoAttiva;
			clienteResult.Lingua = anagraficaCliente.Lingua;
		}

		/// <summary>
		/// Fills the result from the lead table without a block check. IsLeads is set and account
		/// and customer bank are blanked before validity is known, so an invalid lead also gets
		/// them.
		/// </summary>
		private void FillDefaultAnagraficaLeads(ClienteResult leadsResult, ClienteParamEntity parametri)
		{
			leadsResult.MessaggioBlocco = null;
			AnagraficaLeads anagraficaLeads = AlbeTorCommon.GetAnagraficaLeads(AlbeTor, parametri.Anagrafica);
			leadsResult.IsLeads = true;
			leadsResult.CodiceConto = string.Empty;
			leadsResult.IdBancaCliente = 0;

			if (anagraficaLeads.IsValid)
			{
				leadsResult.Divisa = anagraficaLeads.Divisa;

				ParametriAziendaContabili parametriAziendaContabili = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
				// Same exchange-rate rule as for customers: a rate only when currencies differ, on
				// the document date or else the registration date.
				if (parametri.Divisa != anagraficaLeads.Divisa)
					leadsResult.CambioControparte = AlbeTorCommon.GetCambio(AlbeTor, leadsResult.Divisa, parametriAziendaContabili.DataCambioDaDataDocumento && !DBHelper.IsNullDate(parametri.DataDocumento) ? parametri.DataDocumento : parametri.DataRegistrazione);

				leadsResult.AliquotaIva = anagraficaLeads.AliquotaIva;
				leadsResult.Area = anagraficaLeads.Area;
				leadsResult.Porto = string.Empty;
				leadsResult.TipoNazioneControparte = anagraficaLeads.TipoNazione;
				leadsResult.CondizionePagamento = anagraficaLeads.CondizionePagamento;
				leadsResult.CondizionePagamentoEDI = AlbeTorCommon.GetCondizionePagamento(AlbeTor, leadsResult.CondizionePagamento);
				// Leads never carry carriers, collection costs, stamps or deferred VAT.
				leadsResult.IdVettore1 = 0;
				leadsResult.IdVettore2 = 0;
				leadsResult.IdVettore3 = 0;
				leadsResult.AddebitaSpeseIncasso = false;
				leadsResult.AddebitaBolli = false;
				leadsResult.IvaEsigibilitaDifferita = false;
				leadsResult.CondizionePagamento = anagraficaLeads.CondizionePagamento;

				leadsResult.Categoria = anagraficaLeads.Categoria;
				leadsResult.Intrastat = anagraficaLeads.IsCliForCEE;
				if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
				{
					leadsResult.IdAgente = anagraficaLeads.IdAgente;
					leadsResult.IdAgente2 = anagraficaLeads.IdAgente2;
				}
				leadsResult.ScadenzeInFattura = false;
				// Unlike the customer path there is no packing-list exclusion. This method runs
				// only when Leads is true, so ImpostaDatiSchedaTrasporto copies just the owner and
				// principal descriptions.
				if (parametri.ParametriSchedaDiTrasporto.AbilitaSchedaDiTrasporto)
				{
					ImpostaDatiSchedaTrasporto(leadsResult, parametri.Anagrafica, parametri.Leads, parametri.ParametriSchedaDiTrasporto);
				}
				Tabelle.CategoriaCliente categoriaCliente;
				// Same category fallback as for customers: an unset value defers to a valid
				// category, otherwise the field is left untouched.
				if (anagraficaLeads.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.NonCompilare)
				{
					if (!string.IsNullOrWhiteSpace(anagraficaLeads.Categoria))
					{
						categoriaCliente = AlbeTorTabelle.GetCategoriaCliente(AlbeTor, anagraficaLeads.Categoria);
						if (categoriaCliente.IsValid)
						{
							leadsResult.AddebitaSpeseSpedizione = categoriaCliente.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si;
						}
					}
				}
				else
				{
					leadsResult.AddebitaSpeseSpedizione = anagraficaLeads.AddebitaSpeseTrasporto == AddebitaSpeseTrasporto.Si;
				}

				if (anagraficaLeads.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.NonCompilare)
				{
					if (!string.IsNullOrWhiteSpace(anagraficaLeads.Categoria))
					{
						categoriaCliente = AlbeTorTabelle.GetCategoriaCliente(AlbeTor, anagraficaLeads.Categoria);
						if (categoriaCliente.IsValid)
						{
							leadsResult.UsaCategorieCostoTrasporto = categoriaCliente.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si;
						}
					}
				}
				else
				{
					leadsResult.UsaCategorieCostoTrasporto = anagraficaLeads.UsaScaglioniCostoTrasporto == UsaScaglioniCostoTrasporto.Si;
				}

                leadsResult.IsValid = true;
			}
			else
			{
                leadsResult.IsValid = false;
            }
            // Copied even for an invalid lead, from whatever the lookup returned.
            leadsResult.Lingua = anagraficaLeads.Lingua;
        }

		/// <summary>
		/// Copies descriptions from the transport-sheet data into the result, each only when the
		/// matching copy flag is set and the lookup is valid. Owner and principal both write
		/// DescrizioneClienteSchedaTrasporto, so when both apply a valid principal description
		/// replaces the owner one. Unloading place and carrier are copied only when contatto is
		/// false.
		/// </summary>
		private void ImpostaDatiSchedaTrasporto(ClienteResult clienteResult, int anagrafica, bool contatto, SchedaDiTrasportoParamEntity entityEDISchedaDiTrasporto)
        {
			if (entityEDISchedaDiTrasporto.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.Altro && entityEDISchedaDiTrasporto.CopiaProprietarioMerce)
			{
				SchedaTrasportoResult schedaTrasporto = AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, anagrafica, TipoDatoSchedaTrasporto.Proprietario, true);
				if (schedaTrasporto.IsValid)
                {
					clienteResult.DescrizioneClienteSchedaTrasporto = schedaTrasporto.Descrizione;
				}
			}
			if (entityEDISchedaDiTrasporto.TipoCommittente == TipoAnagraficaSchedaTrasporto.Altro && entityEDISchedaDiTrasporto.CopiaCommittente)
			{
				SchedaTrasportoResult schedaTrasporto = AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, anagrafica, TipoDatoSchedaTrasporto.Committente, true);
				if (schedaTrasporto.IsValid)
				{
					clienteResult.DescrizioneClienteSchedaTrasporto = schedaTrasporto.Descrizione;
				}
			}

			if (!contatto)
            {
				if (entityEDISchedaDiTrasporto.CopiaLuogoScarico && clienteResult.IdIndirizzoMerce > 0)
				{
					// Uses the goods address id of the result; with no address (0 or less) the
					// unloading place is not copied.
					SchedaTrasportoResult schedaTrasporto = AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, anagrafica, (int)clienteResult.IdIndirizzoMerce, true);
					if (schedaTrasporto.IsValid)
					{
						clienteResult.DescrizioneLuogoScaricoSchedaTrasporto = schedaTrasporto.Descrizione;
					}
				}
				if (entityEDISchedaDiTrasporto.CopiaVettore1 && clienteResult.IdVettore1 > 0)
				{
					// Looked up by the first carrier's id, not by the customer record.
					SchedaTrasportoResult schedaTrasporto = AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, clienteResult.IdVettore1, TipoDatoSchedaTrasporto.Vettore, true);
					if (schedaTrasporto.IsValid)
					{
						clienteResult.DescrizioneVettoreSchedaTrasporto = schedaTrasporto.Descrizione;
					}
				}
			}
		}
	}
}
