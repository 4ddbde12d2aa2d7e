/*
 * Builds a document row (RigaOpportunitaResult) from an offer row given as a
 * RigaOpportunitaParamEntity. CreateEDI settles the row type, querying the article master when
 * none is given, and loads the matching product data. It then fills description, unit, quantity
 * and conversion factor and calls ImpostaPrezzi for prices and discounts. When the priced row
 * qualifies for a quantity promotion, GeneraRigaPromozione splits off the free quantity into a
 * linked row. The helpers read instance fields that CreateEDI must set first.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using System;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.CRM
{
	/// <summary>
	/// Provider dell'entità <see cref="RigaOpportunitaResult"/> per l'import delle righe documento da una offerta.
	/// </summary>
	public class RigaOpportunitaDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Overrides

		/// <summary>
		/// Restituisce il tipo dell'entità da utilizzare nell'EDI.
		/// </summary>
		/// <param name="EDIName"></param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaOpportunitaResult);
		}

		/// <summary>
		/// Names the type that EDIParam is cast to at the start of CreateEDI.
		/// </summary>
		protected override Type GetGenericParameterType(string ediName)
		{
			return typeof(RigaOpportunitaParamEntity);
		}

		/// <summary>
		/// Per-call state: CreateEDI fills these fields before ImpostaPrezzi and
		/// GeneraRigaPromozione read them in place of parameters.
		/// </summary>
		RigaOpportunitaResult mEntityInstance;

		Pellarex.Common.ProdottiBase mProdottiOperativi;
		RigaOpportunitaParamEntity mRigaOpportunitaParamEntity;
		/// <summary>
		/// Company sales setting read in CreateEDI; when true, the free promotion row loses Sconto1
		/// to Sconto4 and ImportoSconto.
		/// </summary>
		bool mNoScontoSuOmaggio;

		protected RigaOpportunitaResult CreateEntityInstance()
		{
			return new RigaOpportunitaResult();
		}

		/// <summary>
		/// Crea l'entità.
		/// </summary>
		/// <param name="entityName"></param>
		/// <returns></returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			mEntityInstance = CreateEntityInstance();

			// The parameter field is replaced only when EDIParam is set; otherwise the value from
			// an earlier call is used.
			if (EDIParam != null)
			{
				mRigaOpportunitaParamEntity = (RigaOpportunitaParamEntity)EDIParam;
			}

			// With no row type given, the type comes from the article's TipoArticolo; an unknown
			// code stays RigaVuota and falls into the default branch below.
			if (mRigaOpportunitaParamEntity.TipoRiga == TipoRigaDocumento.RigaVuota)
				mRigaOpportunitaParamEntity.TipoRiga = GetTipoProdotto(mRigaOpportunitaParamEntity.Articolo);

			var parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
			mNoScontoSuOmaggio = parametriVendite.NoScontoSuOmaggio;

			//Standard
			switch (mRigaOpportunitaParamEntity.TipoRiga)
			{
				// Each row type loads its product data valid at DataOpportunita;
				// ArticoliOperativiMacro, RigaVuota and any other type get an empty ProdottiBase.
				case TipoRigaDocumento.Articolo:
				case TipoRigaDocumento.ArticoliAbbinati:
				case TipoRigaDocumento.RigaPromozione:
					mProdottiOperativi = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, mRigaOpportunitaParamEntity.Articolo, mRigaOpportunitaParamEntity.DataOpportunita);
					break;

				case TipoRigaDocumento.Servizio:
					// A service without a code is built as ProdottiServizi(true) instead of being
					// loaded from the catalogue.
					if (string.IsNullOrWhiteSpace(mRigaOpportunitaParamEntity.Articolo))
					{
						mProdottiOperativi = new Pellarex.Common.ProdottiServizi(true);
					}
					else
					{
						mProdottiOperativi = Pellarex.Common.AlbeTorCommon.GetProdottiServizi(AlbeTor, mRigaOpportunitaParamEntity.Articolo, mRigaOpportunitaParamEntity.DataOpportunita);
					}
					break;

				case TipoRigaDocumento.Lavorazione:
					mProdottiOperativi = Pellarex.Common.AlbeTorCommon.GetProdottiLavorazioni(AlbeTor, mRigaOpportunitaParamEntity.Articolo, mRigaOpportunitaParamEntity.DataOpportunita);
					break;

				case TipoRigaDocumento.Cespite:
					mProdottiOperativi = Pellarex.Common.AlbeTorCommon.GetProdottiCespiti(AlbeTor, mRigaOpportunitaParamEntity.Articolo, mRigaOpportunitaParamEntity.DataOpportunita);
					break;

				default:
					//RigaProdottoEmpty
					mProdottiOperativi = new Pellarex.Common.ProdottiBase();
					break;
			}

			// When the product data isn't valid, nothing below is filled and the entity keeps what
			// CreateEntityInstance gave it.
			if (mProdottiOperativi.IsValid)
			{
				mEntityInstance.Descrizione = mProdottiOperativi.Descrizione;

				if (mRigaOpportunitaParamEntity.TipoRiga != TipoRigaDocumento.RigaVuota)
				{
					mEntityInstance.TipoRiga = mRigaOpportunitaParamEntity.TipoRiga;
				}
				else
				{
					// Reached only while the type is still RigaVuota. The product data supplies
					// the row type, which is written back to the parameter entity so later checks
					// see it.
					mRigaOpportunitaParamEntity.TipoRiga = mProdottiOperativi.ToTipoRigaDocumento();
					mEntityInstance.TipoRiga = mRigaOpportunitaParamEntity.TipoRiga;
				}

				mEntityInstance.Articolo = mProdottiOperativi.CodiceProdotto;

				// A zero quantity defaults to one unit.
				if (mRigaOpportunitaParamEntity.Quantita != 0)
				{
					mEntityInstance.Quantita = mRigaOpportunitaParamEntity.Quantita;
				}
				else
				{
					mEntityInstance.Quantita = 1;
				}

				//Caso di servizi non censito
				if (mRigaOpportunitaParamEntity.TipoRiga == TipoRigaDocumento.Servizio && ((ProdottiServizi)mProdottiOperativi).ServizioNonCensito)
				{
					mEntityInstance.Descrizione = mRigaOpportunitaParamEntity.Descrizione;
					mEntityInstance.TipoRiga = TipoRigaDocumento.Servizio;
				}

				// An empty unit falls back to the product's sales unit, except on Cespite rows,
				// which leave UnitaMisura unset here.
				if (string.IsNullOrWhiteSpace(mRigaOpportunitaParamEntity.UnitaMisura))
				{
					if (mRigaOpportunitaParamEntity.TipoRiga != TipoRigaDocumento.Cespite)
						mEntityInstance.UnitaMisura = ((ProdottiOperativi)mProdottiOperativi).UnitaMisuraVendita;
				}
				else
				{
					mEntityInstance.UnitaMisura = mRigaOpportunitaParamEntity.UnitaMisura;

				}

				// Conversion to the base unit: Quantita 2 in a unit whose FattConvUnMis factor is
				// 12 gives QuantitaBase 24, rounded by ArrotondaQuantita.
				if (mEntityInstance.UnitaMisura == mProdottiOperativi.UnitaMisuraBase)
				{
					mEntityInstance.FattoreConversione = 1;
					mEntityInstance.QuantitaBase = mEntityInstance.Quantita;
				}
				else
				{
					var articoloDL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
					mEntityInstance.FattoreConversione = articoloDL.FattConvUnMis(mEntityInstance.Articolo, mEntityInstance.UnitaMisura);
					mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);
				}

				// Only Articolo, RigaPromozione, Lavorazione and Servizio rows are priced;
				// ArticoliAbbinati and Cespite rows get no prices here.
				if (mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo || mEntityInstance.TipoRiga == TipoRigaDocumento.RigaPromozione || mEntityInstance.TipoRiga == TipoRigaDocumento.Lavorazione)
				{
					ImpostaPrezzi(false);
				}
				else if (mEntityInstance.TipoRiga == TipoRigaDocumento.Servizio)
				{
					ImpostaPrezzi(((ProdottiServizi)mProdottiOperativi).ServizioNonCensito);
				}
			}


			// The promotion split needs a valid row and valid prices. Afterwards the promotion id
			// and the paid and total quantities are copied from the price detail onto the main
			// row.
			if (mEntityInstance.IsValid && mEntityInstance.PrezziProdotto.IsValid)
			{
				GeneraRigaPromozione();
				mEntityInstance.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;
				mEntityInstance.QuantitaPagata = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata;
				mEntityInstance.QuantitaTotale = mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
			}

			return mEntityInstance;
		}

		/// <summary>
		/// Sets PrezziProdotto on the current row. A catalogued product gets computed prices and
		/// discounts, each overridden by a non-zero value from the parameter entity. A service that
		/// isn't in the catalogue takes every value straight from the parameter entity.
		/// </summary>
		private void ImpostaPrezzi(bool servizioNonCensito)
		{
			PrezziScontiProdottoRigaDocumento prezzi = null;

			if (!servizioNonCensito)
			{
				// Maps the customer, supplier or lead kind onto TipoAnagrafica; any other value
				// leaves 0.
				TipoAnagrafica tipoAnag = 0;
				switch (mRigaOpportunitaParamEntity.TipoAnagrafica)
				{
					case TipoAnagraficaClienteFornitoreLeads.Cliente:
						tipoAnag = TipoAnagrafica.Cliente;
						break;
					case TipoAnagraficaClienteFornitoreLeads.Fornitore:
						tipoAnag = TipoAnagrafica.Fornitore;
						break;
					case TipoAnagraficaClienteFornitoreLeads.Lead:
						tipoAnag = TipoAnagrafica.Lead;
						break;
				}

				// Prices are computed for the active cycle at DataOpportunita, with the row's
				// quantity, unit and conversion factor.
				prezzi = AlbeTorCommon.GetPrezziScontiProdotto(AlbeTor, mRigaOpportunitaParamEntity.DataOpportunita, mRigaOpportunitaParamEntity.CodiceProprieta, mEntityInstance.Articolo, mEntityInstance.Quantita, mEntityInstance.UnitaMisura, mRigaOpportunitaParamEntity.Divisa, tipoAnag, mRigaOpportunitaParamEntity.IdAnagrafica, TipoFamigliaDocumento.CicloAttivo, mEntityInstance.FattoreConversione, mRigaOpportunitaParamEntity.ValoreUnitarioIvato, mRigaOpportunitaParamEntity.Categoria);

				// Forced valid whatever the lookup found, so the promotion check in CreateEDI
				// depends only on the row's own validity.
				prezzi.IsValid = true;

				// A zero in the parameter entity keeps the computed value, so a zero price or
				// discount can't be imposed through these fields.
				if (mRigaOpportunitaParamEntity.ValoreUnitario != 0)
				{
					prezzi.ValoreUnitario = mRigaOpportunitaParamEntity.ValoreUnitario;
				}

				if (mRigaOpportunitaParamEntity.Sconto1 != 0)
				{
					prezzi.Sconto1 = mRigaOpportunitaParamEntity.Sconto1;
				}

				if (mRigaOpportunitaParamEntity.Sconto2 != 0)
				{
					prezzi.Sconto2 = mRigaOpportunitaParamEntity.Sconto2;
				}

				if (mRigaOpportunitaParamEntity.Sconto3 != 0)
				{
					prezzi.Sconto3 = mRigaOpportunitaParamEntity.Sconto3;
				}

				if (mRigaOpportunitaParamEntity.Sconto4 != 0)
				{
					prezzi.Sconto4 = mRigaOpportunitaParamEntity.Sconto4;
				}

				if (mRigaOpportunitaParamEntity.ScontoAValore != 0)
				{
					prezzi.ScontoAValore = mRigaOpportunitaParamEntity.ScontoAValore;
				}

				if (mRigaOpportunitaParamEntity.ImportoSconto != 0)
				{
					prezzi.ImportoSconto = mRigaOpportunitaParamEntity.ImportoSconto;
				}
			}
			else
			{
				prezzi = new PrezziScontiProdottoRigaDocumento(mRigaOpportunitaParamEntity.ValoreUnitario, mRigaOpportunitaParamEntity.Sconto1, mRigaOpportunitaParamEntity.Sconto2, mRigaOpportunitaParamEntity.Sconto3, mRigaOpportunitaParamEntity.Sconto4, mRigaOpportunitaParamEntity.ScontoAValore, mRigaOpportunitaParamEntity.ImportoSconto);
			}

			if (prezzi != null)
			{
				mEntityInstance.PrezziProdotto = prezzi;
			}
		}

		/// <summary>
		/// Splits a quantity promotion. For Articolo rows with TipoPromozione AQuantita and
		/// Quantita at least PromozioneQuantitaTotale, the main row keeps the paid quantity plus
		/// the remainder. A new linked RigaPromozione row gets the free quantity.
		/// </summary>
		protected void GeneraRigaPromozione()
		{
			if (mEntityInstance.PrezziProdotto.Dettaglio.TipoPromozione == TipoPromozione.AQuantita &&
				mEntityInstance.TipoRiga == TipoRigaDocumento.Articolo &&
				mEntityInstance.Quantita >= mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale
				)
			{
				RigaOpportunitaResult rigaPromo = CreateEntityInstance();

				// The promotion row copies the main row except IdListino.
				System.Collections.Generic.List<string> campiEsclusi = new System.Collections.Generic.List<string>() { "IdListino" };
				EntityMapper.Copy(mEntityInstance, rigaPromo, campiEsclusi);

				// The promotion row gets its own new prices instance, so zeroing its discounts
				// below leaves the main row's prices untouched.
				rigaPromo.PrezziProdotto = new PrezziScontiProdottoRigaDocumento(mEntityInstance.PrezziProdotto.ValoreUnitario, mEntityInstance.PrezziProdotto.Sconto1, mEntityInstance.PrezziProdotto.Sconto2, mEntityInstance.PrezziProdotto.Sconto3, mEntityInstance.PrezziProdotto.Sconto4, mEntityInstance.PrezziProdotto.ScontoAValore, mEntityInstance.PrezziProdotto.ImportoSconto);
				EntityMapper.Copy(mEntityInstance.PrezziProdotto, rigaPromo.PrezziProdotto, new System.Collections.Generic.List<string>());

				decimal quantitaPagata = 0;
				decimal quantitaOmaggio = 0;
				decimal resto = 0;
				decimal quantitaRiga = mEntityInstance.Quantita;

				// Example: Quantita 10, PromozioneQuantitaTotale 3 and PromozioneQuantitaPagata 2
				// give resto 1 and quantitaTemp 9. Then quantitaPagata is 9 * 2 / 3 = 6 and
				// quantitaOmaggio is 3, so the main row becomes 7 and the promotion row 3.
				resto = quantitaRiga % mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;
				decimal quantitaTemp = quantitaRiga - resto;
				quantitaPagata = quantitaTemp * mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaPagata / mEntityInstance.PrezziProdotto.Dettaglio.PromozioneQuantitaTotale;

				quantitaOmaggio = quantitaTemp - quantitaPagata;

				mEntityInstance.Quantita = quantitaPagata + resto;
				mEntityInstance.QuantitaBase = ProdottiBase.ArrotondaQuantita(mEntityInstance.Quantita * mEntityInstance.FattoreConversione);

				rigaPromo.Quantita = quantitaOmaggio;
				rigaPromo.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPromo.Quantita * rigaPromo.FattoreConversione);

				// RigaCollegata ties the free row to the caller's IdRiga.
				rigaPromo.RigaCollegata = mRigaOpportunitaParamEntity.IdRiga;
				rigaPromo.TipoRiga = TipoRigaDocumento.RigaPromozione;
				rigaPromo.IdPromozione = mEntityInstance.PrezziProdotto.Dettaglio.IdPromozione;

				if (mNoScontoSuOmaggio)
				{
					rigaPromo.PrezziProdotto.Sconto1 = 0;
					rigaPromo.PrezziProdotto.Sconto2 = 0;
					rigaPromo.PrezziProdotto.Sconto3 = 0;
					rigaPromo.PrezziProdotto.Sconto4 = 0;
					rigaPromo.PrezziProdotto.ImportoSconto = 0;
				}

				// The free row is returned inside the main row's RighePromozioni, not as a
				// separate result.
				mEntityInstance.RighePromozioni.Add(rigaPromo);
			}
		}

		/// <summary>
		/// Maps the article master's TipoArticolo for the given code to a row type; an unknown code
		/// or an unmapped TipoArticolo returns RigaVuota.
		/// </summary>
		private TipoRigaDocumento GetTipoProdotto(string Prodotto)
		{
			System.Text.StringBuilder lQuery = new System.Text.StringBuilder();
			DataParameters parms = new DataParameters();
			parms.Add(new DataParameter("@CodArt", DataType.String, Prodotto));

			lQuery.Append("SELECT TipoArticolo ");
			lQuery.Append("FROM MagAnagraficaArticoli ");
			lQuery.Append("WHERE CodArt = @CodArt ");

			System.Data.DataTable mchkData = new System.Data.DataTable();
			DataDBFactory.DBCreate().ExecuteRead(mchkData, lQuery.ToString(), parms);
			if (mchkData.Rows.Count > 0)
			{
				var tipoArticolo = DataTableHelper.GetField<TipoArticolo>(mchkData.Rows[0], "TipoArticolo");
				switch (tipoArticolo)
				{
					case TipoArticolo.Articolo:
						//Articolo
						return TipoRigaDocumento.Articolo;
					case TipoArticolo.Servizio:
						//Servizio
						return TipoRigaDocumento.Servizio;
					case TipoArticolo.Lavorazione:
						return TipoRigaDocumento.Lavorazione;
					case TipoArticolo.Cespite:
						return TipoRigaDocumento.Cespite;
					case TipoArticolo.Macro:
						return TipoRigaDocumento.ArticoliOperativiMacro;
				}
			}
			return TipoRigaDocumento.RigaVuota;
		}

		#endregion
	}
}
