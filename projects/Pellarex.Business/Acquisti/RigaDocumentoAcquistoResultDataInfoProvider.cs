/*
 * Builds purchase-document line results on top of the shared document-line provider. It supplies
 * the purchase entity, parameter and list types so the base class creates purchase objects. It
 * also overrides the fill step to enrich each line before and after the base fill runs. Depending
 * on row and document type, it sets the billing flag, bill-of-materials revision and cost
 * valuation, fixed-asset data, or a default purchase supplier. Document properties are loaded once
 * into mProprieta and reused. Supplier defaults come from up to three configured strategies, tried
 * in order until one succeeds, with the result tracked in an instance field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Cespiti;

namespace Pellarex.Acquisti
{
	public class RigaDocumentoAcquistoResultDataInfoProvider : RigaDocumentoResultDataInfoProvider
	{
		/// <summary>
		/// Strategy that produced the purchase supplier. ImpostaFornitoreAcquisto tries the next
		/// configured strategy only while this is still Nessuno. It lives on the instance, so its
		/// value carries over between calls.
		/// </summary>
		TipoFornitoreAcquisto mTipoFornitoreAcquistoSelezionato;

		/// <summary>
		/// The entity name is ignored; every request maps to the purchase line result type.
		/// </summary>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaDocumentoAcquistoResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return typeof(RigaDocumentoAcquistiParamEntity);
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			return base.CreateEDI(entityName);
		}

		/// <summary>
		/// If EDIParam is not the purchase parameter type, the "as" cast yields null and null is
		/// passed to the base. The typed range variable in the query casts each element, so any
		/// element of another type throws InvalidCastException.
		/// </summary>
		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
			RigaDocumentoAcquistiParamEntity param = EDIParam as RigaDocumentoAcquistiParamEntity;

			RigaDocumentoAcquistoResult[] ret = (from RigaDocumentoAcquistoResult r in base.CreateEDIArrayPrivate(entityName, param)
												 select r).ToArray();

			return ret;
		}

		/// <summary>
		/// Factory overrides so the base class builds purchase line entities and lists instead of
		/// the generic operative ones.
		/// </summary>
		protected override RigaDocumentoOperativoResult CreateEntityInstance()
		{
			return new RigaDocumentoAcquistoResult();
		}

		protected override IList CreateEntityList()
		{
			return new List<RigaDocumentoAcquistoResult>();
		}

		/// <summary>
		/// Typed view of the base entity instance; it returns null if that instance is not a
		/// purchase line.
		/// </summary>
		public RigaDocumentoAcquistoResult EntityInstanceAcquisti
		{
			get
			{
				return mEntityInstance as RigaDocumentoAcquistoResult;
			}
		}

		/// <summary>
		/// Rules here that change TipoRiga or parameters must run before
		/// base.FillRigaDocumentoResult, because the base fill reads them. Provenienza is set only
		/// after the base fill.
		/// </summary>
		protected override void FillRigaDocumentoResult()
		{
			if (EntityInstanceAcquisti.IsValid)
			{
				switch (EntityInstanceAcquisti.TipoRiga)
				{
					case TipoRigaDocumento.Costo:
						// For cost rows, the parcel row type comes from the product when a product
						// code is present, otherwise from the request parameters.
						if (!string.IsNullOrEmpty(mProdottiOperativi.CodiceProdotto))
							EntityInstanceAcquisti.TipoRigaParcella = ((ProdottiServizi)mProdottiOperativi).TipoRigaParcella;
						else
							EntityInstanceAcquisti.TipoRigaParcella = ((RigaDocumentoAcquistiParamEntity)mRigaDocumentoOperativoParamEntity).TipoRigaParcella;
						break;
					case TipoRigaDocumento.Cespite:
						ImpostaCespiti();
						break;
				}

				if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
				{
					if (EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.Nota)
					{
						// On a supplier order, note rows are always flagged as to be billed.
						EntityInstanceAcquisti.DaFatturare = true;
					}
					else if (EntityInstanceAcquisti.TipoRiga != TipoRigaDocumento.ConfigurazioneArticolo)
					{
						// Articles of internal production are flagged as to be billed, except
						// composite products.
						if (EntityInstanceAcquisti.TipoRiga != TipoRigaDocumento.ProdottoComposto && ((ProdottiArticoli)mProdottiOperativi).Provenienza == TipoProvenienza.ProduzioneInterna)
							EntityInstanceAcquisti.DaFatturare = true;

						// Without bill-of-materials explosion, the cost valuation is derived here;
						// with explosion, only the revision ids from the parameters are copied.
						if (!((RigaDocumentoAcquistiParamEntity)mRigaDocumentoOperativoParamEntity).EsplosioneDistintaBase)
						{
							if (EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.ProdottoComposto)
							{
								DistintaBaseInfo infoDB;

								// A revision id of 0 means none was requested, so the lookup
								// without an id is used.
								if (((RigaDocumentoAcquistiParamEntity)mRigaDocumentoOperativoParamEntity).IdRevisioneDistintaBase != 0)
								{
									infoDB = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, mProdottiOperativi.CodiceProdotto, ((RigaDocumentoAcquistiParamEntity)mRigaDocumentoOperativoParamEntity).IdRevisioneDistintaBase);
								}
								else
								{
									infoDB = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, mProdottiOperativi.CodiceProdotto);
								}

								if (infoDB.IsValid)
								{
									EntityInstanceAcquisti.TipoValorizzazioneCosto = infoDB.TipoValorizzazioneProdottoFinito;
									EntityInstanceAcquisti.IdRevisioneDistintaBase = infoDB.IdRevisione;
									EntityInstanceAcquisti.IdRevisioneSemilavorato = infoDB.IdRevisione;

									// If the revision found is not an actual bill of materials,
									// the valuation falls back to the article's own
									// TipoValorizzazione.
									if (!infoDB.IsDistintaBase)
									{
										EntityInstanceAcquisti.TipoValorizzazioneCosto = ((ProdottiArticoli)mProdottiOperativi).TipoValorizzazione;
									}
								}
							}
							else
							{
								EntityInstanceAcquisti.TipoValorizzazioneCosto = ((ProdottiArticoli)mProdottiOperativi).TipoValorizzazione;
							}
						}
						else
						{
							EntityInstanceAcquisti.IdRevisioneDistintaBase = ((RigaDocumentoAcquistiParamEntity)mRigaDocumentoOperativoParamEntity).IdRevisioneDistintaBase;
							EntityInstanceAcquisti.IdRevisioneSemilavorato = mRigaDocumentoOperativoParamEntity.IdRevisioneSemilavorato;
						}

						// If the valuation is still Nessuno, company subcontractor parameters fill
						// it only for composite-product and raw-material rows; other row types
						// keep Nessuno.
						if (EntityInstanceAcquisti.TipoValorizzazioneCosto == TipoValorizzazioneProdottoFinitoSemilavorati.Nessuno)
						{
							ParametriAziendaTerzisti parametriAziendaTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);

							if (EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.ProdottoComposto)
								EntityInstanceAcquisti.TipoValorizzazioneCosto = parametriAziendaTerzisti.TipoValorizzazioneProdottoFinito;

							if (EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.MateriaPrima)
								EntityInstanceAcquisti.TipoValorizzazioneCosto = (TipoValorizzazioneProdottoFinitoSemilavorati)parametriAziendaTerzisti.TipoValorizzazioneMateriePrime;
						}
					}
				}
				else if (mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.DDTRicevuto)
				{
					// On a received delivery note with no registry id, a default supplier is
					// chosen and written back into the request parameters, so the later base fill
					// sees it.
					if (mRigaDocumentoOperativoParamEntity.IdAnagrafica == 0)
					{
						ImpostaFornitoreAcquisto();

						// If no strategy found a supplier, this copies whatever
						// IdFornitoreAcquisto already held.
						mRigaDocumentoOperativoParamEntity.IdAnagrafica = EntityInstanceAcquisti.IdFornitoreAcquisto;
					}
					// The registry type is forced to supplier whether or not the id was filled
					// here.
					mRigaDocumentoOperativoParamEntity.TipoAnagrafica = TipoAnagrafica.Fornitore;
				}
			}

			// Properties are loaded once per instance; ImpostaFornitoreAcquisto uses the same lazy
			// load.
			if (mProprieta == null)
			{
				mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mRigaDocumentoOperativoParamEntity.TipoFamiglia, mRigaDocumentoOperativoParamEntity.Proprieta);
			}

			ProprietaDocumentoAcquisto proprietaDocumentoAcquisto = mProprieta as ProprietaDocumentoAcquisto;

			// On work bills for subcontracted work, raw materials supplied by the customer are
			// reclassified as subcontract material before the base fill.
			if (proprietaDocumentoAcquisto != null && mRigaDocumentoOperativoParamEntity.TipoDocumento == TipologiaDocumento.BolleLavoro)
			{
				if (proprietaDocumentoAcquisto.ContoLavoro && EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.MateriaPrima && ((ProdottiArticoli)mProdottiOperativi).Provenienza == TipoProvenienza.ClienteCommittente)
				{
					EntityInstanceAcquisti.TipoRiga = TipoRigaDocumento.MaterialeContoLavoro;
				}
			}

			base.FillRigaDocumentoResult();

			if (EntityInstanceAcquisti.IsValid)
			{
				// After the base fill, material rows copy the article origin when the product is
				// valid.
				if (EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.MateriaPrima || EntityInstanceAcquisti.TipoRiga == TipoRigaDocumento.MaterialeContoLavoro)
				{
					if (mProdottiOperativi.IsValid)
					{
						EntityInstanceAcquisti.Provenienza = ((ProdottiArticoli)mProdottiOperativi).Provenienza;
					}
				}
			}
		}

		private void ImpostaCespiti()
		{
			// Without the fixed-assets licence, the line keeps no asset data at all.
			if (!LicenseHelper.IsEnabled(ModuliGestionali.Cespiti))
			{
				return;
			}

			ProdottiCespiti prodottiCespiti = AlbeTorCommon.GetProdottiCespiti(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);

			// Product asset fields are copied without a validity check; category and registry
			// values are applied only when their lookups are valid.
			EntityInstanceAcquisti.DatiCespiti.CategoriaCespiti = prodottiCespiti.CategoriaCespiti;
			EntityInstanceAcquisti.DatiCespiti.ClasseCespite = prodottiCespiti.ClasseCespite;
			EntityInstanceAcquisti.DatiCespiti.SottoClasseCespite = prodottiCespiti.SottoClasseCespite;
			EntityInstanceAcquisti.DatiCespiti.TipoAmmortamento = prodottiCespiti.TipoAmmortamento;

			CategorieCespiti categorieCespiti = AlbeTorCommon.GetCategorieCespiti(AlbeTor, prodottiCespiti.CategoriaCespiti);

			if (categorieCespiti.IsValid)
			{
				// The category's cost centre and subcentre are written both to the asset data and
				// to the line itself.
				EntityInstanceAcquisti.ContoContabile = categorieCespiti.ContoImmobilizzazioni;
				EntityInstanceAcquisti.DatiCespiti.PercentualeCivilistica = categorieCespiti.PercentualeCivilistica;
				EntityInstanceAcquisti.DatiCespiti.PercentualeFiscale = categorieCespiti.PercentualeFiscale;
				EntityInstanceAcquisti.DatiCespiti.DurataVitaUtile = categorieCespiti.DurataVitaUtile;
				EntityInstanceAcquisti.DatiCespiti.PercentualeDeducibile = categorieCespiti.PercentualeDeducibile;
				EntityInstanceAcquisti.AbilitaAmmCivilistico = categorieCespiti.GestitoAVitaUtile;
				EntityInstanceAcquisti.DatiCespiti.CentroDiCosto = categorieCespiti.CentroDiCosto;
				EntityInstanceAcquisti.DatiCespiti.Sottocentro = categorieCespiti.Sottocentro;
				EntityInstanceAcquisti.CentroDiCosto = categorieCespiti.CentroDiCosto;
				EntityInstanceAcquisti.Sottocentro = categorieCespiti.Sottocentro;
			}

			AnagraficaCespiti anagraficaCespiti = AlbeTorCespiti.GetAnagraficaCespiti(AlbeTor, mRigaDocumentoOperativoParamEntity.Articolo);

			if (anagraficaCespiti.IsValid)
			{
				EntityInstanceAcquisti.DatiCespiti.ManutenzioneOrdinaria = anagraficaCespiti.ManutenzioneOrdinaria;
			}
		}

		private void ImpostaFornitoreAcquisto()
		{
			if (mProprieta == null)
			{
				mProprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, mRigaDocumentoOperativoParamEntity.TipoFamiglia, mRigaDocumentoOperativoParamEntity.Proprieta);
			}

			ProprietaDocumentoAcquisto proprietaDocumentoAcquisto = mProprieta as ProprietaDocumentoAcquisto;

			if (proprietaDocumentoAcquisto != null)
			{
				// Strategies 1, 2 and 3 are tried in order. Once one sets the selected type, the
				// later checks skip. For example, if strategy 1 is Preferenziale and the product
				// has no preferred supplier, strategy 2 is tried next.
				if (mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					DefaultFornitoreAcquisto(proprietaDocumentoAcquisto.TipoFornitoreAcquisto1);
				}
				if (mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					DefaultFornitoreAcquisto(proprietaDocumentoAcquisto.TipoFornitoreAcquisto2);
				}
				if (mTipoFornitoreAcquistoSelezionato == TipoFornitoreAcquisto.Nessuno)
				{
					DefaultFornitoreAcquisto(proprietaDocumentoAcquisto.TipoFornitoreAcquisto3);
				}
			}
		}

		private void DefaultFornitoreAcquisto(TipoFornitoreAcquisto tipoFornitoreAcquisto)
		{
			// Nessuno and unknown values leave the selection unchanged, so the caller moves on to
			// the next strategy.
			switch (tipoFornitoreAcquisto)
			{
				case TipoFornitoreAcquisto.Nessuno:
					return;

				case TipoFornitoreAcquisto.Preferenziale:
					LeggeFornitorePreferenziale();
					break;

				case TipoFornitoreAcquisto.Ultimo:
					LeggeFornitoreUltimo();
					break;

				case TipoFornitoreAcquisto.MinorPrezzo:
					LeggeFornitoreMinorPrezzo();
					break;
				
				default:
					break;
			}
		}

		private void LeggeFornitorePreferenziale()
		{
			// Asset rows and products with supplier id 0 are skipped, leaving the selection at
			// Nessuno.
			if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite && ((ProdottiOperativi)mProdottiOperativi).FornitorePreferenziale != 0)
			{
				EntityInstanceAcquisti.IdFornitoreAcquisto = ((ProdottiOperativi)mProdottiOperativi).FornitorePreferenziale;
				// The company name is read from the registry using the supplier id just set.
				EntityInstanceAcquisti.RagioneSocialeFornitoreAcquisto = AlbeTorCommon.GetAnagrafica(AlbeTor, EntityInstanceAcquisti.IdFornitoreAcquisto).RagioneSociale;

				mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Preferenziale;
			}
		}

		private void LeggeFornitoreUltimo()
		{
			if (mRigaDocumentoOperativoParamEntity.TipoRiga != TipoRigaDocumento.Cespite && ((ProdottiOperativi)mProdottiOperativi).FornitoreUltimo != 0)
			{
				EntityInstanceAcquisti.IdFornitoreAcquisto = ((ProdottiOperativi)mProdottiOperativi).FornitoreUltimo;
				EntityInstanceAcquisti.RagioneSocialeFornitoreAcquisto = AlbeTorCommon.GetAnagrafica(AlbeTor, EntityInstanceAcquisti.IdFornitoreAcquisto).RagioneSociale;

				mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.Ultimo;
			}
		}

		private void LeggeFornitoreMinorPrezzo()
		{
			// The lowest-price supplier is read from the price list data layer using the request's
			// article, list, date, unit, quantity and currency.
			var utilityListinoDataLayer = CreateDataLayer<UtilityListinoDataLayer>("UtilityListinoDataLayer");

			DataRow row = utilityListinoDataLayer.FornitoreMinorPrezzo(mRigaDocumentoOperativoParamEntity.Articolo,
																	   mRigaDocumentoOperativoParamEntity.IdListino,
																	   TipoListino.Prezzi,
																	   mRigaDocumentoOperativoParamEntity.TipoAnagrafica,
																	   mRigaDocumentoOperativoParamEntity.IdAnagrafica,
																	   mRigaDocumentoOperativoParamEntity.DataListino,
																	   mRigaDocumentoOperativoParamEntity.UnitaMisura,
																	   mRigaDocumentoOperativoParamEntity.Quantita,
																	   mRigaDocumentoOperativoParamEntity.ValoreUnitarioIvato,
																	   mRigaDocumentoOperativoParamEntity.Divisa,
																	   0,
																	   mRigaDocumentoOperativoParamEntity.FattoreConversione);

			// A null row means no supplier was found, so nothing changes and the selection stays
			// Nessuno.
			if (row != null)
			{
				// The row must provide the IdAnagrafica and RagioneSociale columns.
				EntityInstanceAcquisti.IdFornitoreAcquisto = row.GetField<int>("IdAnagrafica");
				EntityInstanceAcquisti.RagioneSocialeFornitoreAcquisto = row.GetField<string>("RagioneSociale");

				mTipoFornitoreAcquistoSelezionato = TipoFornitoreAcquisto.MinorPrezzo;
			}
		}
	}
}
