/*
 * Builds a fixed-asset movement from an accounting journal document. The header is filled first,
 * from the document's dates, class and counterpart. Then one or more movement rows are generated
 * for each journal row that posts to fixed assets and carries an asset code or asset registry
 * data. All lookups go through AlbeTorCommon and AlbeTorCespiti, using the inherited AlbeTor
 * instance.
 */
using Pellarex.Cespiti;
using Pellarex.Contabilita;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using System;
using EDIEnums = Pellarex.Enum;
using System.Linq;

namespace Pellarex.Common
{
	public class MovimentoCespitePrepare : DataLayerBase
	{
		protected MovimentoCespitePrepare(string itemName) : base(itemName)
		{ }

		/// <summary>
		/// The header must be prepared before the rows. PreparaRighe reads
		/// movimentoCespite.IdMovCespite, both to look up the existing movement's causale and to
		/// stamp every row, and that id is assigned only at the end of
		/// PreparaTestaMovimentoCespite.
		/// </summary>
		public void FillMovimentoCespiteEntity(PrimaNotaDocumentoEntity primaNotaDocumentoEntity, MovimentiCespitiEntity movimentoCespiteIntegrazioneEntity)
		{
			PreparaTestaMovimentoCespite(primaNotaDocumentoEntity, movimentoCespiteIntegrazioneEntity);
			PreparaRighe(primaNotaDocumentoEntity, movimentoCespiteIntegrazioneEntity);
		}

		private void PreparaRighe(PrimaNotaDocumentoEntity primaNotaDocumento, MovimentiCespitiEntity movimentoCespite)
		{
			RigaMovimento rigaMovimento;
			// Running row number shared by main and extra rows, so numbering stays consecutive.
			// Example: a first asset row with both a contribution and a duration yields rows 1, 2
			// and 3, and a plain second asset row then gets 4.
			Int32 idRiga = 1;
			String commentoValorizzantiDdA = String.Empty;
			String causale = String.Empty;

			ProprietaDocumentoContabile proprietaDocumentoContabile = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNotaDocumento.Proprieta);
			CausaliCespiti datiCausale;
			String causaleConto;
			String causaleDurata;
			// Causale priority: the document's own causale if non-empty, otherwise the causale of
			// the existing movement with this id. If that is null, the property's acquisition
			// causale is used; an empty string from the existing movement is kept, since ?? falls
			// back on null only.
			if (primaNotaDocumento.CausaleDatiCespiti != String.Empty && primaNotaDocumento.CausaleDatiCespiti != null)
				causale = primaNotaDocumento.CausaleDatiCespiti;
			else
			{
				String causaleMovimentoCespiteEseistente = AlbeTorCommon.GetMovimentoCespite(AlbeTor, movimentoCespite.IdMovCespite).Causale;
				causale = causaleMovimentoCespiteEseistente ?? AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNotaDocumento.Proprieta).CausaleAcquistoCespite;
			}

			// The causale record is used only to set RigaAcquisto. The two property causali are
			// applied to the extra contribution and duration rows.
			datiCausale = AlbeTorCommon.GetCausaleCespite(AlbeTor, causale);
			causaleConto = proprietaDocumentoContabile.CausaleContributoConcedente;
			causaleDurata = proprietaDocumentoContabile.CausaleDurataConcessione;
			// Only rows whose account characteristic is Immobilizzazioni and that have a
			// definitive asset code or registry data are turned into movement rows. If no row
			// matches, the movement gets no rows.
			foreach (PrimaNotaRigaDocumento rigaContabile in primaNotaDocumento.GetRigheContabili<PrimaNotaRigaDocumento>().Where(a => a.CaratteristicheConto == EDIEnums.CaratteristicheConto.Immobilizzazioni && (!String.IsNullOrWhiteSpace(a.CodiceCespite) || !String.IsNullOrWhiteSpace(a.DatiCespiti.AnagraficaCespite))))
			{
				rigaMovimento = movimentoCespite.RigheMovimento.CreateRow();
				movimentoCespite.RigheMovimento.Add(rigaMovimento);
				rigaMovimento.IdMovCespite = movimentoCespite.IdMovCespite;
				rigaMovimento.Causale = causale;
				// Without a definitive code, the temporary code fills both CodCespite and
				// CodCespiteTemporaneo.
				if (String.IsNullOrWhiteSpace(rigaContabile.CodiceCespite))
				{
					rigaMovimento.CodCespite = rigaContabile.CodiceCespiteTemporaneo;
					rigaMovimento.CodCespiteTemporaneo = rigaContabile.CodiceCespiteTemporaneo;
				}
				else
				{
					rigaMovimento.CodCespite = rigaContabile.CodiceCespite;
				}
				// Without registry data on the journal row, quantity, values, registry, class and
				// subclass come from the asset in depreciation looked up by CodiceCespite. If that
				// lookup is not valid, these fields are not assigned. Civil and fiscal values both
				// take the same historical cost.
				if (String.IsNullOrWhiteSpace(rigaContabile.DatiCespiti.AnagraficaCespite))
				{
					CespitiInAmmortamento cespite = AlbeTorCespiti.GetCespitiInAmmortamento(AlbeTor, rigaContabile.CodiceCespite);
					if (cespite.IsValid)
					{
						rigaMovimento.Quantita = cespite.QuantitaAcquisto;
						rigaMovimento.ValoreCivilistico = cespite.CostoStoricoAcquisto;
						rigaMovimento.ValoreFiscale = cespite.CostoStoricoAcquisto;
						rigaMovimento.CodiceAnagrafica = cespite.CodiceAnagrafica;
						rigaMovimento.Classe = cespite.Classe;
						rigaMovimento.SottoClasse = cespite.SottoClasse;
					}
				}
				else
				{
					rigaMovimento.Quantita = rigaContabile.DatiCespiti.QtaAcquisto;
					rigaMovimento.ValoreCivilistico = rigaContabile.DatiCespiti.CostoStoricoVB;
					rigaMovimento.ValoreFiscale = rigaContabile.DatiCespiti.CostoStoricoVB;
					rigaMovimento.CodiceAnagrafica = rigaContabile.DatiCespiti.AnagraficaCespite;
					rigaMovimento.Classe = rigaContabile.DatiCespiti.Classe;
					rigaMovimento.SottoClasse = rigaContabile.DatiCespiti.SottoClasse;
				}
				rigaMovimento.CategoriaEDI = AlbeTorCommon.GetCategorieCespiti(AlbeTor, rigaContabile.CategoriaCespite);
				rigaMovimento.TipoCespite = rigaMovimento.CategoriaEDI.TipoCespite;
				rigaMovimento.Commento = rigaContabile.Commento;
				rigaMovimento.IdRiga = idRiga;
				rigaMovimento.NrRiga = idRiga;
				// Every main row gets the same flag, true only when the causale's
				// purchase-quantity action is Positivo.
				rigaMovimento.RigaAcquisto = datiCausale.AzioneQtaAcquisto == EDIEnums.Segno.Positivo;
				// Links the movement row back to the journal row it came from.
				rigaMovimento.IdRigaDocAcquisto = rigaContabile.IdRiga;
				idRiga++;

				// A non-zero grantor contribution adds a row with quantity 0 and the contribution
				// as both values, under the property's contribution causale. Category, registry,
				// RigaAcquisto and the purchase-row link are not set on it.
				if (rigaContabile.DatiCespiti.ContributoConcedente != 0)
				{
					rigaMovimento = movimentoCespite.RigheMovimento.CreateRow();
					movimentoCespite.RigheMovimento.Add(rigaMovimento);
					if (String.IsNullOrWhiteSpace(rigaContabile.CodiceCespite))
					{
						rigaMovimento.CodCespite = rigaContabile.CodiceCespiteTemporaneo;
						rigaMovimento.CodCespiteTemporaneo = rigaContabile.CodiceCespiteTemporaneo;
					}
					else
					{
						rigaMovimento.CodCespite = rigaContabile.CodiceCespite;
					}
					rigaMovimento.IdMovCespite = movimentoCespite.IdMovCespite;
					rigaMovimento.NrRiga = idRiga;
					rigaMovimento.IdRiga = idRiga;
					commentoValorizzantiDdA = "C.C.cesp. " + rigaContabile.DatiCespiti.Descrizione;
					// The comment is capped at 50 characters. The 10-character prefix leaves room
					// for at most 40 characters of the asset description.
					if (commentoValorizzantiDdA.Length <= 50)
						rigaMovimento.Commento = commentoValorizzantiDdA;
					else
						rigaMovimento.Commento = commentoValorizzantiDdA.Substring(0, 50);

					rigaMovimento.Quantita = 0;
					rigaMovimento.ValoreFiscale = rigaContabile.DatiCespiti.ContributoConcedente;
					rigaMovimento.ValoreCivilistico = rigaContabile.DatiCespiti.ContributoConcedente;
					rigaMovimento.Causale = causaleConto;
					idRiga++;
				}

				// A non-zero concession duration adds a row carrying the duration in Quantita,
				// through an Int32 cast, with both values 0, under the property's duration
				// causale.
				if (rigaContabile.DatiCespiti.DurataConcessione != 0)
				{
					rigaMovimento = movimentoCespite.RigheMovimento.CreateRow();
					movimentoCespite.RigheMovimento.Add(rigaMovimento);

					if (String.IsNullOrWhiteSpace(rigaContabile.CodiceCespite))
					{
						rigaMovimento.CodCespite = rigaContabile.CodiceCespiteTemporaneo;
						rigaMovimento.CodCespiteTemporaneo = rigaContabile.CodiceCespiteTemporaneo;
					}
					else
					{
						rigaMovimento.CodCespite = rigaContabile.CodiceCespite;
					}
					rigaMovimento.IdMovCespite = movimentoCespite.IdMovCespite;
					rigaMovimento.NrRiga = idRiga;
					rigaMovimento.IdRiga = idRiga;
					commentoValorizzantiDdA = "Durata Conc.cesp. " + rigaContabile.DatiCespiti.Descrizione;
					// Same 50-character cap; the 18-character prefix leaves at most 32 characters
					// of description.
					if (commentoValorizzantiDdA.Length <= 50)
						rigaMovimento.Commento = commentoValorizzantiDdA;
					else
						rigaMovimento.Commento = commentoValorizzantiDdA.Substring(0, 50);

					rigaMovimento.Quantita = (Int32)rigaContabile.DatiCespiti.DurataConcessione;
					rigaMovimento.ValoreFiscale = 0;
					rigaMovimento.ValoreCivilistico = 0;
					rigaMovimento.Causale = causaleDurata;
					idRiga++;
				}
			}
		}


		private void PreparaTestaMovimentoCespite(PrimaNotaDocumentoEntity primaNotaDocumento, MovimentiCespitiEntity movimentoCespite)
		{
			// A company parameter chooses whether the movement's registration date is the document
			// date or the journal registration date.
			if (AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor).DataAcquisizioneCespiteDaDocumento)
				movimentoCespite.DataRegistrazione = primaNotaDocumento.DataDocumento;
			else
				movimentoCespite.DataRegistrazione = primaNotaDocumento.DataRegistrazione;
			// The fiscal year is derived from the registration date chosen just above, so it must
			// follow that assignment.
			movimentoCespite.SetEsercizioEDI(AlbeTorCommon.GetEsercizio(AlbeTor, movimentoCespite.DataRegistrazione));
			movimentoCespite.DataDocumento = primaNotaDocumento.DataDocumento;

			String classe = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, primaNotaDocumento.Proprieta).ClasseCespite;

			// The class comes from the document property, falling back on the company's default
			// asset class when blank.
			if (String.IsNullOrWhiteSpace(classe))
				movimentoCespite.Classe = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor).ClasseDefaultCespiti;
			else
				movimentoCespite.Classe = classe;

			// A protocol is taken only when a class exists and the movement still needs numbering.
			// It uses the last number of the movement-type numbering for that date and class, and
			// is left untouched when the numbering is not valid.
			if (!String.IsNullOrWhiteSpace(movimentoCespite.Classe) && movimentoCespite.NumerazioneDaAssegnare)
			{
				NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, EDIEnums.TipologiaDocumento.MovimentoCespite, movimentoCespite.DataRegistrazione, EDIEnums.TipoFamigliaDocumento.Nessuno, EDIEnums.TipoRegistro.Nessuno, movimentoCespite.Classe);
				if (numerazioneDocumento.IsValid)
					movimentoCespite.Protocollo = numerazioneDocumento.UltimoNumero;
			}


			movimentoCespite.Commento = primaNotaDocumento.Commento;
			movimentoCespite.TipoControparte = primaNotaDocumento.TipoControparte;
			movimentoCespite.IdAnagrafica = primaNotaDocumento.IdAnagrafica;
			movimentoCespite.TipoDocumentoCollegato = primaNotaDocumento.TipoDocumento;
			movimentoCespite.IdDocumentoCollegato = primaNotaDocumento.IdPrimaNota;
			// Sets the movement id that PreparaRighe later copies onto each row.
			movimentoCespite.IdMovCespite = primaNotaDocumento.IdMovCespite;
		}

	}
}
