/*
 * Builds the result rows of sales documents, extending a generic operating-document row provider
 * with sales-only data. The base class drives creation: the overrides here supply the sales result
 * type and the sales parameter type, and CreateEDIArray takes its parameters either from EDIParam
 * or from a serialized entity plus a file name. FillRigaDocumentoResult runs the base fill and
 * then, gated by licensed modules and by row and document type, sets the purchase supplier,
 * purchase value, CONAI contribution, agent commissions and prepaid service. Order matters,
 * because commissions are computed on a scratch row that copies the purchase value and CONAI
 * fields set just before. The document properties and the agents data layer are loaded lazily and
 * reused on the same instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Listini;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Data;
using Logger = Pellarex.Common.Logger;

namespace Pellarex.Vendite
{
	public class RigaDocumentoVenditaResultDataInfoProvider : RigaDocumentoResultDataInfoProvider
	{
		/// <summary>
		/// Created on the first commission lookup and reused by later rows handled by this
		/// instance.
		/// </summary>
		private AgentiDataLayer mAgentiDAl;
		/// <summary>
		/// Records which supplier strategy succeeded; ImpostaFornitoreAcquisto only tries further
		/// strategies while this is still Nessuno, and nothing here resets it.
		/// </summary>
		private TipoFornitoreAcquisto mTipoFornitoreAcquistoSelezionato;

		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaDocumentoVenditaResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return typeof(RigaDocumentoVenditeParamEntity);
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			return base.CreateEDI(entityName);
		}

		protected override RigaDocumentoOperativoResult CreateEntityInstance()
		{
			return new RigaDocumentoVenditaResult();
		}

		protected override IList CreateEntityList()
		{
			return new List<RigaDocumentoVenditaResult>();
		}

		public RigaDocumentoVenditaResult EntityInstanceVendite
		{
			get
			{
				return this.mEntityInstance as RigaDocumentoVenditaResult;
			}
		}

		/// <summary>
		/// Without Parameters the typed EDIParam is used as is; otherwise the parameter entity
		/// comes from the data-contract string in "ParamEntity" and its File is set from "FileXLS".
		/// Either way the private builder's output is cast element by element, so every item must
		/// be a RigaDocumentoVenditaResult.
		/// </summary>
		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			if (this.Parameters == null)
			{
				RigaDocumentoVenditeParamEntity mRigaDocumentoVenditeParamEntity = this.EDIParam as RigaDocumentoVenditeParamEntity;
				return this.CreateEDIArrayPrivate(entityName, mRigaDocumentoVenditeParamEntity).Cast<RigaDocumentoVenditaResult>().ToArray<RigaDocumentoVenditaResult>();
			}
			string FileXLS = this.Parameters["FileXLS"].Value.ToString();
			RigaDocumentoVenditeParamEntity paramEntityDeserializzato = SerializeHelper.DataContractDeserialize(this.Parameters["ParamEntity"].Value.ToString()) as RigaDocumentoVenditeParamEntity;
			paramEntityDeserializzato.File = FileXLS;
			return this.CreateEDIArrayPrivate(entityName, paramEntityDeserializzato).Cast<RigaDocumentoVenditaResult>().ToArray<RigaDocumentoVenditaResult>();
		}

		protected override void FillRigaDocumentoResult()
		{
			// The base fill runs first, so every sales step below works on the row as the base
			// class left it.
			base.FillRigaDocumentoResult();
			long startFillRiga = Logger.StartTime("*** FillRigaDocumentoResult Vendite ***");
			if (this.EntityInstanceVendite.IsValid)
			{
				// Starts each valid row with an empty commission list, so a row where
				// LeggeProvvigioneAgente does nothing still has a list rather than null.
				this.EntityInstanceVendite.ProvvigioniAgenti = new List<ProvvigioneAgente>();
				RigaDocumentoVenditeParamEntity mRigaDocumentoVenditeParamEntity = this.mRigaDocumentoOperativoParamEntity as RigaDocumentoVenditeParamEntity;
				if (this.mProdottiOperativi.IsValid)
				{
					if (mRigaDocumentoVenditeParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente || mRigaDocumentoVenditeParamEntity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
					{
						if (this.mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OffertaDiVendita || this.mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
						{
							// A RestSource of "calcolatotali" skips the supplier, purchase value,
							// commission and prepaid lookups; the CONAI and withholding steps
							// below still run.
							if (this.mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
							{
								this.ImpostaFornitoreAcquisto();
							}
						}
					}
					if (LicenseHelper.IsEnabled(ModuliGestionali.Vendite))
					{
						if (this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Articolo || this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Intestazione || this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Servizio)
						{
							if (this.mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
							{
								// Runs before LeggeProvvigioneAgente, which copies ValoreAcquisto
								// into its scratch row.
								this.ImpostaValoreAcquisto();
							}
						}
					}
				}
				// The CONAI fields are zeroed first so a row that fails any condition below
				// carries zero exemption, quantity and contribution instead of stale values.
				this.EntityInstanceVendite.EsenzioneConai = 0m;
				this.EntityInstanceVendite.QuantitaConai = 0m;
				this.EntityInstanceVendite.ImportoContributoConaiTONEURO = 0m;
				this.EntityInstanceVendite.Priorita = this.mRigaDocumentoOperativoParamEntity.Priorita;
				this.EntityInstanceVendite.IdConfigurazione = this.mRigaDocumentoOperativoParamEntity.IdConfigurazione;
				// CONAI applies only when the module is licensed, the counterpart is not a
				// carrier, the product is valid and the document is not a DDT to a supplier; the
				// row must also be an article or header row, and both product and customer must be
				// flagged as subject to CONAI.
				if (LicenseHelper.IsEnabled(ModuliGestionali.Conai) && mRigaDocumentoVenditeParamEntity.TipoAnagrafica != TipoAnagrafica.TrasportatoreCorriere && this.mProdottiOperativi.IsValid && this.mRigaDocumentoOperativoParamEntity.TipoDocumento != TipologiaDocumento.DDTEmessoAFornitore)
				{
					if (this.mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Articolo || this.mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Intestazione)
					{
						// The casts assume article and header rows carry ProdottiArticoli and that
						// the counterpart here is an AnagraficaCliente.
						ProdottiArticoli prodottiArticoli = (ProdottiArticoli)this.mProdottiOperativi;
						if (prodottiArticoli.SoggettoConai && ((AnagraficaCliente)this.mAnagrafica).IsValid && ((AnagraficaCliente)this.mAnagrafica).FlagSoggettoConai)
						{
							this.ImpostaConai();
						}
					}
				}
				if (this.mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
				{
					// Called after ImpostaConai so that a row it marked as RigaConai passes its
					// exemption and contribution to the commission calculation.
					this.LeggeProvvigioneAgente(mRigaDocumentoVenditeParamEntity);
				}
				if (LicenseHelper.IsEnabled(ModuliGestionali.Servizi))
				{
					if (this.mRigaDocumentoOperativoParamEntity.RestSource != "calcolatotali")
					{
						this.LeggiServizioPrepagato();
					}
				}
				// The product's withholding flag is copied only when the parameters enable it;
				// otherwise the entity keeps whatever value it already had.
				if (mRigaDocumentoVenditeParamEntity.SoggettoARitenutaAccontoAttiva)
				{
					this.EntityInstanceVendite.SoggettoARitenutaAccontoAttiva = ((ProdottiOperativi)this.mProdottiOperativi).SoggettoARitenutaAccontoAttiva;
				}
			}
			Logger.StopTime(startFillRiga);
		}

		/// <summary>
		/// Prepaid service rows with an article code, whose prepaid type is open-new or use, get
		/// the service's prepaid account, or the company's prepaid account when the service has
		/// none; every other row falls back to the base contropartita.
		/// </summary>
		protected override string ImpostaContropartita()
		{
			long startContropartita = Logger.StartTime("*** Contropartita Vendite ***");
			if (this.mRigaDocumentoOperativoParamEntity.TipoRiga == TipoRigaDocumento.Servizio && !string.IsNullOrWhiteSpace(this.mRigaDocumentoOperativoParamEntity.Articolo))
			{
				TipoOrdinePrepagati tipoDocumentoPrepagati = ((RigaDocumentoVenditeParamEntity)this.mRigaDocumentoOperativoParamEntity).TipoDocumentoPrepagati;
				if (tipoDocumentoPrepagati == TipoOrdinePrepagati.ApriNuovoServizioPrepagato || tipoDocumentoPrepagati == TipoOrdinePrepagati.UsaServizioPrepagato)
				{
					ProdottiServizi prodottiServizi = AlbeTorCommon.GetProdottiServizi(this.AlbeTor, this.mRigaDocumentoOperativoParamEntity.Articolo);
					if (string.IsNullOrWhiteSpace(prodottiServizi.ContoPrepagato))
					{
						ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
						Logger.StopTime(startContropartita);
						return parametriAzienda.ContoPrepagato;
					}
					Logger.StopTime(startContropartita);
					return prodottiServizi.ContoPrepagato;
				}
			}
			return base.ImpostaContropartita();
		}

		/// <summary>
		/// Only close and use operations look up the prepaid service for the row's article and
		/// currency. ServizioPrepagato is set only when the lookup is valid and its code differs
		/// from the row's own article, so a row that is itself the prepaid service is left blank.
		/// </summary>
		private void LeggiServizioPrepagato()
		{
			long startServizioPrepagato = Logger.StartTime("*** ServizioPrepagato ***");
			RigaDocumentoVenditeParamEntity mRigaDocumentoVenditeParamEntity = (RigaDocumentoVenditeParamEntity)this.mRigaDocumentoOperativoParamEntity;
			if (mRigaDocumentoVenditeParamEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ChiudiServizioPrepagato || mRigaDocumentoVenditeParamEntity.TipoDocumentoPrepagati == TipoOrdinePrepagati.UsaServizioPrepagato)
			{
				ServizioPrepagato servizioPrepagato = AlbeTorVendite.GetServizioPrepagato(this.AlbeTor, this.mRigaDocumentoOperativoParamEntity.Articolo, this.mRigaDocumentoOperativoParamEntity.Divisa);
				if (servizioPrepagato.IsValid && this.EntityInstanceVendite.Articolo != servizioPrepagato.CodiceServizioPrepagato)
				{
					this.EntityInstanceVendite.ServizioPrepagato = servizioPrepagato.CodiceServizioPrepagato;
				}
			}
			Logger.StopTime(startServizioPrepagato);
		}

		/// <summary>
		/// Commissions require the Provvigioni license, a non-zero agent id and an article or
		/// service row. A scratch document row of the matching type is filled from the result, its
		/// totals are computed through a document entity of the same type, and its discount
		/// percentage, net unit value and quantity are then used to look up the commissions.
		/// </summary>
		private void LeggeProvvigioneAgente(RigaDocumentoVenditeParamEntity parametriDiRiga)
		{
			if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
			{
				if (parametriDiRiga.IdAgente != 0)
				{
					if (this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Articolo || this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Servizio)
					{
						long startProvvigioneAgente = Logger.StartTime("*** ProvvigioneAgente ***");
						if (this.mAgentiDAl == null)
						{
							long startDalAgenti = Logger.StartTime("*** DAL Agenti ***");
							this.mAgentiDAl = base.CreateDataLayer<AgentiDataLayer>("AgentiDataLayer");
							Logger.StopTime(startDalAgenti);
						}
						DocumentoVenditaEntity documentoVenditaEntity = null;
						long startCreazioneRiga = Logger.StartTime("*** Creazione Riga Provvigione ***");
						RigaDocumentoVendita rigaDocumentoVendita = this.CreateRiga();
						Logger.StopTime(startCreazioneRiga);
						rigaDocumentoVendita.TipoRiga = this.EntityInstanceVendite.TipoRiga;
						rigaDocumentoVendita.Articolo = this.EntityInstanceVendite.Articolo;
						rigaDocumentoVendita.Iva = this.EntityInstanceVendite.Iva;
						rigaDocumentoVendita.Quantita = this.EntityInstanceVendite.Quantita;
						rigaDocumentoVendita.QuantitaBase = this.EntityInstanceVendite.QuantitaBase;
						rigaDocumentoVendita.FattoreConversione = this.EntityInstanceVendite.FattoreConversione;
						// The description is copied unless the row is a service with no article
						// code.
						if (rigaDocumentoVendita.TipoRiga != TipoRigaDocumento.Servizio || !string.IsNullOrWhiteSpace(rigaDocumentoVendita.Articolo))
						{
							rigaDocumentoVendita.Descrizione = this.EntityInstanceVendite.Descrizione;
						}
						rigaDocumentoVendita.UnitaMisura = this.EntityInstanceVendite.UnitaMisura;
						rigaDocumentoVendita.Causale1 = this.EntityInstanceVendite.Causale1;
						rigaDocumentoVendita.Causale2 = this.EntityInstanceVendite.Causale2;
						rigaDocumentoVendita.Deposito1 = this.EntityInstanceVendite.Deposito1;
						rigaDocumentoVendita.Deposito2 = this.EntityInstanceVendite.Deposito2;
						rigaDocumentoVendita.ContoContabile = this.EntityInstanceVendite.ContoContabile;
						rigaDocumentoVendita.FattoreConversioneVariabile = this.EntityInstanceVendite.FattoreConversioneVariabile;
						rigaDocumentoVendita.GeneraRateiRisconti = this.EntityInstanceVendite.GeneraRateiRisconti;
						rigaDocumentoVendita.IsContributoRAEE = this.EntityInstanceVendite.IsContributoRAEE;
						rigaDocumentoVendita.SoggettoRAEE = this.EntityInstanceVendite.SoggettoContributoRAEE;
						// Price and discount fields are copied only from a valid PrezziProdotto;
						// otherwise the scratch row keeps its constructor defaults.
						if (this.EntityInstanceVendite.PrezziProdotto.IsValid)
						{
							rigaDocumentoVendita.ValoreUnitario = this.EntityInstanceVendite.PrezziProdotto.ValoreUnitario;
							rigaDocumentoVendita.Sconto1 = this.EntityInstanceVendite.PrezziProdotto.Sconto1;
							rigaDocumentoVendita.Sconto2 = this.EntityInstanceVendite.PrezziProdotto.Sconto2;
							rigaDocumentoVendita.Sconto3 = this.EntityInstanceVendite.PrezziProdotto.Sconto3;
							rigaDocumentoVendita.Sconto4 = this.EntityInstanceVendite.PrezziProdotto.Sconto4;
							rigaDocumentoVendita.ScontoAValore = this.EntityInstanceVendite.PrezziProdotto.ScontoAValore;
						}
						rigaDocumentoVendita.PesoNetto = this.EntityInstanceVendite.PesoNetto;
						rigaDocumentoVendita.PesoLordo = this.EntityInstanceVendite.PesoLordo;
						rigaDocumentoVendita.Cubaggio = this.EntityInstanceVendite.Cubaggio;
						rigaDocumentoVendita.NumeroColli = this.EntityInstanceVendite.NumeroColli;
						rigaDocumentoVendita.RigaCollegata = this.EntityInstanceVendite.RigaCollegata;
						rigaDocumentoVendita.ValoreAcquistoVB = this.EntityInstanceVendite.ValoreAcquisto;
						// Only rows that ImpostaConai marked as CONAI pass their exemption and
						// per-ton contribution, so the totals include the contribution only for
						// those rows.
						if (this.EntityInstanceVendite.RigaConai)
						{
							rigaDocumentoVendita.SoggettoConai = this.EntityInstanceVendite.RigaConai;
							rigaDocumentoVendita.PercentualeEsenzioneConai = this.EntityInstanceVendite.EsenzioneConai;
							rigaDocumentoVendita.ImportoContributoConaiTONEURO = this.EntityInstanceVendite.ImportoContributoConaiTONEURO;
						}
						long startAliquotaIva = Logger.StartTime("*** GetAliquotaIva Provvigione ***");
						// A blank VAT code yields an empty AliquotaIva instead of a lookup.
						AliquotaIva aliquotaIva = (!string.IsNullOrEmpty(rigaDocumentoVendita.Iva)) ? AlbeTorCommon.GetAliquotaIva(this.AlbeTor, rigaDocumentoVendita.Iva) : new AliquotaIva();
						Logger.StopTime(startAliquotaIva);
						long startParametriAzienda = Logger.StartTime("*** GetParametriAzienda Provvigione ***");
						ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
						Logger.StopTime(startParametriAzienda);
						long startCreazioneDocumento = Logger.StartTime("*** Creazione Entity Documento Provvigione ***");
						// The document entity type follows the document type so that
						// CalcolaTotaliRiga and CalcolaPercentualeScontoRiga apply that document's
						// own rules.
						switch (this.mRigaDocumentoOperativoParamEntity.TipoDocumento)
						{
						case TipologiaDocumento.OffertaDiVendita:
							documentoVenditaEntity = new OffertaDiVenditaEntity();
							break;
						case TipologiaDocumento.OrdineDaCliente:
							documentoVenditaEntity = new OrdineDaClienteEntity();
							break;
						case TipologiaDocumento.DDTEmesso:
							documentoVenditaEntity = new DDTEmessoEntity();
							break;
						case TipologiaDocumento.DDTEmessoAFornitore:
							documentoVenditaEntity = new DDTEmessoAFornitoreEntity();
							break;
						case TipologiaDocumento.FatturaEmessa:
							documentoVenditaEntity = new FatturaEmessaEntity();
							break;
						case TipologiaDocumento.NotaDiCreditoEmessa:
							documentoVenditaEntity = new NotaDiCreditoEmessaEntity();
							break;
						case TipologiaDocumento.RicevutaFiscale:
							documentoVenditaEntity = new RicevutaFiscaleEntity();
							break;
						case TipologiaDocumento.FatturaEmessaProvvisoria:
							documentoVenditaEntity = new FatturaEmessaProvvisoriaEntity();
							break;
						case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
							documentoVenditaEntity = new NotaDiCreditoEmessaProvvisoriaEntity();
							break;
						case TipologiaDocumento.RicevutaFiscaleProvvisoria:
							documentoVenditaEntity = new RicevutaFiscaleProvvisoriaEntity();
							break;
						}
						Logger.StopTime(startCreazioneDocumento);
						long startCalcolaTotaliRiga = Logger.StartTime("*** CalcolaTotaliRiga Provvigione ***");
						// Fills the scratch row's totals, including ValoreUnitarioNetto, which the
						// commission lookup below reads; no agent detail list is passed.
						documentoVenditaEntity.CalcolaTotaliRiga(rigaDocumentoVendita, parametriDiRiga.CambioDocumentoEDI, parametriDiRiga.NoScontoSuOmaggio, parametriDiRiga.TipoDocumento, aliquotaIva, parametriDiRiga.ValoreUnitarioIvato, parametriDiRiga.QuadraImpostaInValuta, (List<RigaDettaglioAgenti>)null, parametriAzienda.TipoScontoListino, parametriAzienda.ScontoAValoreUnitario);
						Logger.StopTime(startCalcolaTotaliRiga);
						long startProvvigioneAgenteArray = Logger.StartTime("*** GetProvvigioneAgenteArray Provvigione ***");
						// Per-row agent handling uses only the main agent. Header-level handling
						// also passes the second agent, both area managers and the entity's own
						// GestioneAgentiinTesta.
						if (!parametriDiRiga.GestioneAgentiinTesta)
						{
							this.EntityInstanceVendite.ProvvigioniAgenti = AlbeTorAgenti.GetProvvigioneAgenteArray(this.AlbeTor, parametriDiRiga.IdAgente, parametriDiRiga.TipoProvvigioneAgente1, parametriDiRiga.TipoProvvigioneAgente2, parametriDiRiga.IdAnagrafica, parametriDiRiga.TipoAnagrafica, parametriDiRiga.Categoria, rigaDocumentoVendita.Articolo, documentoVenditaEntity.CalcolaPercentualeScontoRiga(rigaDocumentoVendita, parametriDiRiga.CambioDocumentoEDI), rigaDocumentoVendita.ValoreUnitarioNetto, rigaDocumentoVendita.Quantita);
						}
						else
						{
							this.EntityInstanceVendite.ProvvigioniAgenti = AlbeTorAgenti.GetProvvigioneAgenteTestaArray(this.AlbeTor, parametriDiRiga.IdAgente, parametriDiRiga.TipoProvvigioneAgente1, parametriDiRiga.TipoProvvigioneAgente2, parametriDiRiga.IdAnagrafica, parametriDiRiga.TipoAnagrafica, parametriDiRiga.Categoria, rigaDocumentoVendita.Articolo, documentoVenditaEntity.CalcolaPercentualeScontoRiga(rigaDocumentoVendita, parametriDiRiga.CambioDocumentoEDI), rigaDocumentoVendita.ValoreUnitarioNetto, rigaDocumentoVendita.Quantita, documentoVenditaEntity.GestioneAgentiinTesta, parametriDiRiga.IdAgente2, parametriDiRiga.IdCapoArea1, parametriDiRiga.IdCapoArea2);
						}
						Logger.StopTime(startProvvigioneAgenteArray);
						if (this.EntityInstanceVendite.TipoRiga == TipoRigaDocumento.Intestazione)
						{
							foreach (ProvvigioneAgente item in this.EntityInstanceVendite.ProvvigioniAgenti)
							{
								item.PercentualeAgente = 0m;
							}
						}
						Logger.StopTime(startProvvigioneAgente);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new empty row class for each sales document type listed, including
		/// RapportoIntervento; any other type gives null.
		/// </summary>
		private RigaDocumentoVendita CreateRiga()
		{
			switch (this.mRigaDocumentoOperativoParamEntity.TipoDocumento)
			{
			case TipologiaDocumento.OffertaDiVendita:
				return new RigaDocumentoOfferteDiVendita();
			case TipologiaDocumento.OrdineDaCliente:
				return new RigaDocumentoOrdineDaCliente();
			case TipologiaDocumento.DDTEmesso:
				return new RigaDocumentoDDTEmesso();
			case TipologiaDocumento.FatturaEmessa:
				return new RigaDocumentoFatturaEmessa();
			case TipologiaDocumento.NotaDiCreditoEmessa:
				return new RigaDocumentoNotaDiCreditoEmessa();
			case TipologiaDocumento.RicevutaFiscale:
				return new RigaDocumentoRicevutaFiscale();
			case TipologiaDocumento.FatturaEmessaProvvisoria:
				return new RigaDocumentoFatturaEmessaProvvisoria();
			case TipologiaDocumento.NotaDiCreditoEmessaProvvisoria:
				return new RigaDocumentoNotaDiCreditoEmessaProvvisoria();
			case TipologiaDocumento.RicevutaFiscaleProvvisoria:
				return new RigaDocumentoRicevutaFiscaleProvvisoria();
			case TipologiaDocumento.RapportoIntervento:
				return new RigaDocumentoIntervento();
			}
			return null;
		}

		/// <summary>
		/// The markup is applied and the value converted through Controvalore only when the
		/// document currency differs from the base currency. For a document already in base
		/// currency the value is returned unchanged and the markup percentage is ignored.
		/// </summary>
		private decimal ConvertiImportoListinoInDivisa(decimal valoreUnitario, decimal percentualeMaggiorazioneValoreUnitario)
		{
			if (this.mRigaDocumentoOperativoParamEntity.CambioDocumentoEDI.ValutaDocumento != this.mRigaDocumentoOperativoParamEntity.CambioDocumentoEDI.ValutaBase)
			{
				if (percentualeMaggiorazioneValoreUnitario != 0m)
				{
					valoreUnitario += this.mRigaDocumentoOperativoParamEntity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(valoreUnitario, percentualeMaggiorazioneValoreUnitario);
				}
				return this.mRigaDocumentoOperativoParamEntity.CambioDocumentoEDI.Controvalore(valoreUnitario);
			}
			return valoreUnitario;
		}

		/// <summary>
		/// The contribution is reset to zero, then looked up by the article's CONAI material code.
		/// A valid contribution marks the row as CONAI and copies the customer's exemption
		/// percentage and the per-ton amount; an invalid one leaves the amount at zero and
		/// RigaConai untouched.
		/// </summary>
		private void ImpostaConai()
		{
			long startConai = Logger.StartTime("*** CONAI ****");
			this.EntityInstanceVendite.ImportoContributoConaiTONEURO = 0m;
			ProdottiArticoli prodottiArticoli = this.mProdottiOperativi as ProdottiArticoli;
			ContributoConai contributiConai = AlbeTorVendite.GetContributiConai(this.AlbeTor, prodottiArticoli.CodiceMaterialeConai);
			if (contributiConai.IsValid)
			{
				this.EntityInstanceVendite.RigaConai = true;
				this.EntityInstanceVendite.EsenzioneConai = ((AnagraficaCliente)this.mAnagrafica).PercentualeEsenzioneConai;
				this.EntityInstanceVendite.ImportoContributoConaiTONEURO = contributiConai.ImportoContributoConaiTONEURO;
			}
			Logger.StopTime(startConai);
		}

		/// <summary>
		/// The warehouse data layer and the document properties are created only when missing. The
		/// purchase value is then read for the document date, row type, article, base, row and
		/// purchase units, conversion factor and the warehouse chosen by DeterminaMagazzino.
		/// </summary>
		private void ImpostaValoreAcquisto()
		{
			long startValoreAcquisto = Logger.StartTime("*** Valore Acquisto ****");
			if (this.mArticoloMagazzinoDAL == null)
			{
				this.mArticoloMagazzinoDAL = base.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
			}
			if (this.mProprieta == null)
			{
				// mProprieta is shared with ImpostaFornitoreAcquisto, so whichever runs first
				// loads it for both.
				this.mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, this.mRigaDocumentoOperativoParamEntity.TipoFamiglia, this.mRigaDocumentoOperativoParamEntity.Proprieta);
			}
			string text = this.DeterminaMagazzino();
			this.EntityInstanceVendite.ValoreAcquisto = this.mArticoloMagazzinoDAL.ImpostaValoreAcquisto(this.mProprieta as ProprietaDocumentoVendita, this.mRigaDocumentoOperativoParamEntity.DataDocumento, this.mRigaDocumentoOperativoParamEntity.TipoRiga, this.mRigaDocumentoOperativoParamEntity.Articolo, this.mProdottiOperativi.UnitaMisuraBase, this.EntityInstanceVendite.UnitaMisura, ((ProdottiOperativi)this.mProdottiOperativi).UnitaMisuraAcquisto, this.EntityInstanceVendite.FattoreConversione, text);
			Logger.StopTime(startValoreAcquisto);
		}

		/// <summary>
		/// Chooses the deposit whose warehouse is used, falling back to the company default
		/// warehouse.
		/// </summary>
		private string DeterminaMagazzino()
		{
			string mMagazzinoDefault = this.mParametriAziendaMagazzino.MagazzinoDefault;
			string text = string.Empty;
			// In a transfer between deposits, a negative availability sign picks Deposito1 and any
			// other sign picks Deposito2; outside transfers Deposito1 is used.
			if (this.mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito)
			{
				if (this.mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Negativo)
				{
					text = this.EntityInstanceVendite.Deposito1;
				}
				else
				{
					text = this.EntityInstanceVendite.Deposito2;
				}
			}
			else
			{
				text = this.EntityInstanceVendite.Deposito1;
			}
			// The default stays when the chosen deposit is blank, cannot be found or has no
			// warehouse. For example, Deposito1 "D1" whose Magazzino is "M2" returns "M2", while
			// an empty Deposito1 returns MagazzinoDefault.
			if (!string.IsNullOrWhiteSpace(text))
			{
				Deposito deposito = AlbeTorCommon.GetDeposito(this.AlbeTor, text);
				if (deposito != null && !string.IsNullOrWhiteSpace(deposito.Magazzino))
				{
					mMagazzinoDefault = deposito.Magazzino;
				}
			}
			return mMagazzinoDefault;
		}

		/// <summary>
		/// Up to three supplier strategies are tried in the order set on the sales document
		/// properties, stopping at the first that succeeds. For example, if strategy 1 is
		/// Preferenziale and the product has no preferred supplier (0), nothing is set; if strategy
		/// 2 is Ultimo and FornitoreUltimo is 42, supplier 42 is taken and strategy 3 is skipped.
		/// </summary>
		private void ImpostaFornitoreAcquisto()
		{
			long startFornitoreAcquisto = Logger.StartTime("*** FornitoreAcquisto ***");
			if (this.mProprieta == null)
			{
				this.mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(this.AlbeTor, this.mRigaDocumentoOperativoParamEntity.TipoFamiglia, this.mRigaDocumentoOperativoParamEntity.Proprieta);
			}
			ProprietaDocumentoVendita proprietaDocumentoVendita = this.mProprieta as ProprietaDocumentoVendita;
			// Properties that are not sales properties leave the supplier unset.
			if (proprietaDocumentoVendita != null)
			{
				if (this.mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					this.DefaultFornitoreAcquisto(proprietaDocumentoVendita.TipoFornitoreAcquisto1);
				}
				if (this.mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					this.DefaultFornitoreAcquisto(proprietaDocumentoVendita.TipoFornitoreAcquisto2);
				}
				if (this.mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					this.DefaultFornitoreAcquisto(proprietaDocumentoVendita.TipoFornitoreAcquisto3);
				}
			}
			Logger.StopTime(startFornitoreAcquisto);
		}

		/// <summary>
		/// Values other than the three handled strategies do nothing, which lets the next
		/// configured strategy run.
		/// </summary>
		private void DefaultFornitoreAcquisto(TipoFornitoreAcquisto tipoFornitoreAcquisto)
		{
			switch (tipoFornitoreAcquisto)
			{
			case TipoFornitoreAcquisto.Preferenziale:
				this.LeggeFornitorePreferenziale();
				break;
			case TipoFornitoreAcquisto.Ultimo:
				this.LeggeFornitoreUltimo();
				break;
			case TipoFornitoreAcquisto.MinorPrezzo:
				this.LeggeFornitoreMinorPrezzo();
				break;
			}
		}

		private void LeggeFornitorePreferenziale()
		{
			// Note rows and products whose preferred supplier id is 0 are skipped, leaving the
			// strategy unselected; otherwise the supplier's company name is read from its registry
			// record.
			if (this.mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Nota && ((ProdottiOperativi)this.mProdottiOperativi).FornitorePreferenziale != 0)
			{
				this.EntityInstanceVendite.IdFornitoreAcquisto = ((ProdottiOperativi)this.mProdottiOperativi).FornitorePreferenziale;
				this.EntityInstanceVendite.RagioneSocialeFornitoreAcquisto = AlbeTorCommon.GetAnagrafica(this.AlbeTor, this.EntityInstanceVendite.IdFornitoreAcquisto).RagioneSociale;
				this.mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Preferenziale;
			}
		}

		private void LeggeFornitoreUltimo()
		{
			// Same rule as the preferred supplier, using the product's last supplier id.
			if (this.mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Nota && ((ProdottiOperativi)this.mProdottiOperativi).FornitoreUltimo != 0)
			{
				this.EntityInstanceVendite.IdFornitoreAcquisto = ((ProdottiOperativi)this.mProdottiOperativi).FornitoreUltimo;
				this.EntityInstanceVendite.RagioneSocialeFornitoreAcquisto = AlbeTorCommon.GetAnagrafica(this.AlbeTor, this.EntityInstanceVendite.IdFornitoreAcquisto).RagioneSociale;
				this.mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Ultimo;
			}
		}

		/// <summary>
		/// Asks the purchase price lists for the cheapest supplier of the row's article, quantity,
		/// unit, currency and list date. A new data layer is created on every call. A null row
		/// means no supplier was found and the strategy stays unselected.
		/// </summary>
		private void LeggeFornitoreMinorPrezzo()
		{
			UtilityListinoDataLayer utilityListinoDataLayer = base.CreateDataLayer<UtilityListinoDataLayer>("UtilityListinoDataLayer");
			DataRow dataRow = utilityListinoDataLayer.FornitoreMinorPrezzo(this.mRigaDocumentoOperativoParamEntity.Articolo, this.mRigaDocumentoOperativoParamEntity.IdListino, TipoListino.Acquisto, this.mRigaDocumentoOperativoParamEntity.TipoAnagrafica, this.mRigaDocumentoOperativoParamEntity.IdAnagrafica, this.mRigaDocumentoOperativoParamEntity.DataListino, this.mRigaDocumentoOperativoParamEntity.UnitaMisura, this.mRigaDocumentoOperativoParamEntity.Quantita, this.mRigaDocumentoOperativoParamEntity.ValoreUnitarioIvato, this.mRigaDocumentoOperativoParamEntity.Divisa, 0, this.mRigaDocumentoOperativoParamEntity.FattoreConversione);
			if (dataRow != null)
			{
				// The supplier id and name are read from the returned row's IdAnagrafica and
				// RagioneSociale columns.
				this.EntityInstanceVendite.IdFornitoreAcquisto = dataRow.GetField<int>("IdAnagrafica");
				this.EntityInstanceVendite.RagioneSocialeFornitoreAcquisto = dataRow.GetField<string>("RagioneSociale");
				this.mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.MinorPrezzo;
			}
		}
	}
}
