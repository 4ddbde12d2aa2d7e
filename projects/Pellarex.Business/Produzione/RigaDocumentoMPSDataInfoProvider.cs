/*
 * Builds a default MPS row for the article code passed in the CodArt parameter. It copies unit,
 * description, lot, serial and inspection settings from the article data, takes the load depot
 * from the production company parameters, and adds BOM revision data for some BOM types.
 * FillRigaMPSResult runs once per CreateEDI and writes into mEntityInstance; with a blank code or
 * an invalid article the result keeps its defaults. At the end, provenance is reduced to
 * StimaFabbisogno, TerzistaNonValorizzati or Fabbisogno.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.DistintaBase;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
	public class RigaDocumentoMPSDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Variabili di classe

		protected RigaDocumentoMPSResult mEntityInstance;

		/// <summary>
		/// Article code read from the parameters on each CreateEDI; FillRigaMPSResult relies on it
		/// being set first.
		/// </summary>
		private string mArticolo;

		#endregion

		#region Metodi ereditati

		protected override Type GetEDIType(string EDIName)
		{
			return typeof(RigaDocumentoMPSResult);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			mEntityInstance = new RigaDocumentoMPSResult();
			mArticolo = Parameters["CodArt"].Value.ToString();
			FillRigaMPSResult();

			return mEntityInstance;
		}

		#endregion

		#region Metodi privati

		private void FillRigaMPSResult()
		{
			if (!string.IsNullOrWhiteSpace(mArticolo))
			{
				//carico i dati dell'articolo
				var prodotto = AlbeTorCommon.GetProdottiArticoli(AlbeTor, mArticolo);
				if (prodotto.IsValid)
				{
					mEntityInstance.UnitaMisura = prodotto.UnitaMisuraBase;
					mEntityInstance.Descrizione = prodotto.Descrizione;
					mEntityInstance.Provenienza = prodotto.Provenienza;
					// A new row starts with quantity 1 and conversion factor 1, so unit and base
					// quantity coincide.
					mEntityInstance.Quantita = 1;
					mEntityInstance.QuantitaBase = 1;
					mEntityInstance.FattoreConversione = 1;
					mEntityInstance.FattoreConversioneVariabile = prodotto.FattoreConversioneVariabile;
					mEntityInstance.GestitoLotti = prodotto.GestitoLotti;
					mEntityInstance.GestitoVarianti = prodotto.GestitoVarianti;
					mEntityInstance.NumeroVarianti = prodotto.NumeroVarianti;
					mEntityInstance.LottiAutomatici = prodotto.LottiAutomatici;
					mEntityInstance.GeneraCodiceLottoPreSalvataggio = prodotto.GeneraCodiceLottoPreSalvataggio;
					mEntityInstance.ClasseNumerazioneLotti = prodotto.ClasseNumerazioneLotti;
					mEntityInstance.GestitoMatricole = prodotto.GestitoMatricole;
					mEntityInstance.MatricoleAutomatiche = prodotto.MatricoleAutomatiche;
					mEntityInstance.GeneraCodiceMatricolaPreSalvataggio = prodotto.GeneraCodiceMatricolaPreSalvataggio;
					mEntityInstance.ClasseNumerazioneMatricole = prodotto.ClasseNumerazioneMatricole;
					mEntityInstance.MatricolaEsterna = prodotto.MatricolaEsterna;
					mEntityInstance.MatricolaEsternaObbligatoria = prodotto.MatricolaEsternaObbligatoria;
					mEntityInstance.IdClasseCollaudo = prodotto.IdClasseCollaudo;

					var parametriProduzione = AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
					// The finished-goods load depot; its location settings are read only when the
					// code is not blank.
					mEntityInstance.Deposito = parametriProduzione.DepositoCaricoPF;

					if (!string.IsNullOrWhiteSpace(mEntityInstance.Deposito))
					{
						var deposito = AlbeTorCommon.GetDeposito(AlbeTor, mEntityInstance.Deposito);
						mEntityInstance.Deposito_GestisceUbicazioni = deposito.GestisceUbicazioni;
						mEntityInstance.Deposito_NumeroCoordinate = deposito.NumeroCoordinate;
						mEntityInstance.Deposito_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
					}

					var dl = CreateDataLayer<DistintaBaseDataLayer>("DistintaBaseDataLayer");
					var isDistintaBase = false;
					var tipoDistinta = TipoDistintaBase.DistintaBase;
					// IsDistintaBase reports through the two ref variables whether the article has
					// a BOM and of which type; the defaults false and DistintaBase stay when it
					// has none.
					dl.IsDistintaBase(mArticolo, ref isDistintaBase, ref tipoDistinta);
					if (isDistintaBase)
					{
						// Only SemilavoratoContoTerzi and SemilavoratoRilavorazione copy the
						// revision id, type, IsDistintaBase flag and the revision's provenance;
						// other BOM types leave those fields untouched.
						if (tipoDistinta == TipoDistintaBase.SemilavoratoContoTerzi || tipoDistinta == TipoDistintaBase.SemilavoratoRilavorazione)
						{
							//leggo la revisione della distinta base
							var datiRevisione = AlbeTorDistintaBase.GetRevisioneDistintaBase(AlbeTor, mArticolo);
							mEntityInstance.IdRevisioneSemilavorato = datiRevisione.IdRevisione;
							mEntityInstance.TipoDistinta = tipoDistinta;
							mEntityInstance.IsDistintaBase = isDistintaBase;
							mEntityInstance.Provenienza = datiRevisione.Provenienza;
						}
					}

					// Any provenance other than these two, whether it came from the article or
					// from the revision, becomes Fabbisogno; for example, an article with
					// StimaFabbisogno keeps it.
					if (mEntityInstance.Provenienza != TipoProvenienza.StimaFabbisogno && mEntityInstance.Provenienza != TipoProvenienza.TerzistaNonValorizzati)
					{
						mEntityInstance.Provenienza = TipoProvenienza.Fabbisogno;
					}
				}
			}
		}

		#endregion
	}
}
