/*
 * Builds a RichiestaDiOffertaFornitoreEntity from one of two sources: an OffertaDiVenditaEntity,
 * which marks the conversion crossArea, or the rows of a RichiestaDiAcquistoEntity, which marks it
 * soloRighe. Convert applies the parameters first. A full conversion then runs the header, the
 * rows, and either ConvertCoda or, across areas, ConvertCodaExtension when
 * mImportaCampiNCPCrossArea is set. A rows-only conversion runs ConvertRighe alone. ConvertRighe
 * walks the source rows in order and emits reference comments as the source document changes. It
 * copies each row, field-mapping with exclusions when crossing areas, then recomputes it and
 * converts its movement details. It finishes with expense rows, parent links and the closing
 * comments, plus, for licensed rows-only conversions, the header's cost-centre, job and allocation
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Vendite;
using Pellarex.Enum;

namespace Pellarex.Common
{
	#region ConverterRichiestaDiOffertaFornitore
	// STD-93
	public class ConverterRichiestaDiOffertaFornitore : ConverterDocumentoAcquisto
	{
		#region Constructors
		/// <summary>
		/// A sales offer source sets crossArea. That switches row copying to EntityMapper and skips
		/// the parcel links and ConvertCoda.
		/// </summary>
		public ConverterRichiestaDiOffertaFornitore(OffertaDiVenditaEntity entitySorgente, RichiestaDiOffertaFornitoreEntity entityDestinazione) :
			base( (DocumentoVenditaEntity)entitySorgente, (DocumentoAcquistoEntity)entityDestinazione )
		{
			crossArea = true;
		}

		/// <summary>
		/// A purchase request source sets soloRighe, so Convert runs only ConvertRighe and the
		/// final cost-centre copy can apply.
		/// </summary>
		public ConverterRichiestaDiOffertaFornitore(RichiestaDiAcquistoEntity entitySorgente, RichiestaDiOffertaFornitoreEntity entityDestinazione) :
			base( (DocumentoAcquistoEntity)entitySorgente, (DocumentoAcquistoEntity)entityDestinazione )
		{
			soloRighe = true;
		}

		public RichiestaDiOffertaFornitoreEntity Convert(DataParameters param)
		{
			// The parameters are applied before any header or row step runs.
			SetParametriCoverter(param);

			if (!soloRighe)
			{
				ConvertTesta();
				ConvertRighe();
				// Same-area conversions finish with ConvertCoda. Cross-area ones run
				// ConvertCodaExtension only when mImportaCampiNCPCrossArea is true, and otherwise
				// skip this step.
				if (!crossArea)
				{
					ConvertCoda();
				}
				else
				{
					if (mImportaCampiNCPCrossArea)
					{
						ConvertCodaExtension();
					}
				}
			}
			else
			{
				ConvertRighe();
			}

			return mEntityDestinazione as RichiestaDiOffertaFornitoreEntity;
		}

		// STD-169                                                            
		public override void ConvertTesta()
		{
			base.ConvertTesta();
		}

		public override void ConvertRighe()
		{
			// The reference values start from the first source row. First throws if the source has
			// no rows.
			int idDocSorgente = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().IdDocumento;
			string numDocRif = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreNumeroDocumento;
			DateTime dataDocRif = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreDataDocumento;
			string codNum = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreCodiceNumerazione;

			#region STD-4
			// Se ho selezionato solo righe di dettaglio, devonoe comunque essere gestite le note.
			switch (posizioneNoteRiferimento)
			{
				// InFondo stores the first reference for the end, RigheInizio inserts it before
				// the first row, and RigheFine defers it until that document's rows are done.
				case TipoPosizioneNote.InFondo:
					MemorizzaCommento(numDocRif, dataDocRif, codNum);
					break;
				case TipoPosizioneNote.RigheInizio:
					InserisciCommento(numDocRif, dataDocRif, codNum);
					break;
			}
			#endregion STD-4

			RigaDocumentoRichiestaDiOffertaFornitore destinationRiga = null;

			foreach (RigaDocumentoOperativo sourceRiga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
			{
				#region STD-14
				// Se ho creato più di un documento, allora, nel momento in cui cambia il documento, 
				// anche il numero del documento di riferimento dovrò cambiarlo. 
				// Quindi reimposto la variabile di controllo.
				if (idDocSorgente != sourceRiga.IdDocumento)
				{
					// With RigheInizio and rows from documents A then B: A's comment was inserted
					// before the loop, and B's comment is inserted here, just before B's first
					// row.
					switch (posizioneNoteRiferimento)
					{
						case TipoPosizioneNote.RigheFine:
							InserisciCommento(numDocRif, dataDocRif, codNum);
							numDocRif = sourceRiga.ImportatoreNumeroDocumento;
							dataDocRif = sourceRiga.ImportatoreDataDocumento;
							codNum = sourceRiga.ImportatoreCodiceNumerazione;
							break;
						case TipoPosizioneNote.InFondo:
							int idRiga = sourceRiga.IdDocumento;
							string numeroDoc = sourceRiga.ImportatoreNumeroDocumento;
							DateTime dataDoc = sourceRiga.ImportatoreDataDocumento;
							string codiceNum = sourceRiga.ImportatoreCodiceNumerazione;
							MemorizzaCommento(numeroDoc, dataDoc, codiceNum);
							break;
						case TipoPosizioneNote.RigheInizio:
							int idRig = sourceRiga.IdDocumento;
							string numeroDoc2 = sourceRiga.ImportatoreNumeroDocumento;
							DateTime dataDoc2 = sourceRiga.ImportatoreDataDocumento;
							string codiceNum2 = sourceRiga.ImportatoreCodiceNumerazione;
							InserisciCommento(numeroDoc2, dataDoc2, codiceNum2);
							break;
					}

					// Updating the tracked id makes the branch run once per document change, not
					// once per row.
					idDocSorgente = sourceRiga.IdDocumento;
				}
				#endregion

				destinationRiga = (RigaDocumentoRichiestaDiOffertaFornitore)((RichiestaDiOffertaFornitoreEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().CreateRow();
				((RichiestaDiOffertaFornitoreEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoRichiestaDiOffertaFornitore>().Add(destinationRiga);
				AggiornaLinkRigaMovimentoCdcCollegato(sourceRiga, destinationRiga);
				AggiornaLinkRigaMovimentoCommessaCollegato(sourceRiga, destinationRiga);
				AggiornaLinkRigaMovimentoCdcDettagliCollegato(sourceRiga, destinationRiga);

				if (!crossArea)
				{
					AggiornaLinkRigaParcella(sourceRiga, destinationRiga);
				}

				#region STD-14
				// gestione collegamenti di riga
				if (sourceRiga.IdRiga > 0)
				{
					// RigaCollegata is copied only for source rows with a positive IdRiga.
					destinationRiga.RigaCollegata = sourceRiga.RigaCollegata;
				}
				#endregion STD-14

				#region STD-19
				// Note rows are copied through CopiaRigaNota. Every other row goes through the
				// full copy and the header delivery dates below.
				if (sourceRiga.TipoRiga != TipoRigaDocumento.Nota) 
				#endregion STD-19
				{
					#region STD-38
					if (!crossArea)
					{
						base.CopiaRigaEntity(destinationRiga, sourceRiga);
					}
					else
					{
						// The cross-area mapping copies every field except identifiers, numbering,
						// the delivery dates and the fulfilled and open quantities. Those keep the
						// values the new row was created with.
						List<String> excludedField = new List<String> {
							"IdDocumento", "IdRiga", "NumeroRiga", 
							"DataPresConsegnaRichiesta", "DataPresConsegnaConfermata", "DataConsegna",
							"QuantitaEvasa", "QuantitaDaEvadere"
						};

						EntityMapper.Copy(sourceRiga, destinationRiga, excludedField);

						// The mapped row is flagged as imported and set not to close the row it is
						// linked to.
						destinationRiga.ChiudiRigaCollegata = false;
						destinationRiga.RigaImportata = true;

						#region STD-93
						// Rows other than Variabile, Descrizione and Commento take Causale1 and
						// Deposito1 from the destination header. Causale2 and Deposito2 are set
						// only when CausaleMagazzinoEDI is present, and otherwise keep the mapped
						// values.
						if ((destinationRiga as RigaDocumentoOperativo).TipoRiga != TipoRigaDocumento.Variabile &&
							(destinationRiga as RigaDocumentoOperativo).TipoRiga != TipoRigaDocumento.Descrizione &&
							(destinationRiga as RigaDocumentoOperativo).TipoRiga != TipoRigaDocumento.Commento)
						{
							destinationRiga.Causale1 = mEntityDestinazione.CausaleMagazzino;
							if (mEntityDestinazione.CausaleMagazzinoEDI != null)
							{
								destinationRiga.Causale2 = mEntityDestinazione.CausaleMagazzinoEDI.Causale2;
							}
							destinationRiga.Deposito1 = mEntityDestinazione.Deposito;
							if (mEntityDestinazione.CausaleMagazzinoEDI != null)
							{
								destinationRiga.Deposito2 = mEntityDestinazione.CausaleMagazzinoEDI.Deposito2;
							}
						}
						#endregion STD-93
					}
					#endregion STD-38

					// The destination header's delivery dates, when set, replace the row's dates.
					// Otherwise the row keeps whatever the copy step left, which for cross-area
					// rows is the created value.
					if (!DBHelper.IsNullDate(mEntityDestinazione.DataPresConsConfermata))
					{
						destinationRiga.DataPresConsegnaConfermata = mEntityDestinazione.DataPresConsConfermata;
					}
					
					if (!DBHelper.IsNullDate(mEntityDestinazione.DataPresConsRichiesta))
					{
						destinationRiga.DataPresConsegnaRichiesta = mEntityDestinazione.DataPresConsRichiesta;
					}


				}
				else
				{
					base.CopiaRigaNota(destinationRiga, sourceRiga);
				}

				// The recalculation and the movement-detail conversion run for every row, notes
				// included.
				RicalcoliRiga(destinationRiga, sourceRiga);

				#region STD-53
				/* Aggiungo la copia dettagli movimentazione */
				ConvertDettagliMovimentazione(destinationRiga, sourceRiga);
				#endregion STD-53

			}


			// Expense rows and parent links are added only once all destination rows exist. The
			// links are limited to source rows with RigaCollegata above 0.
			AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			AggiungiRigheSpeseMovimentoCommessaCollegato();

			var righeAggregate = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0);
			foreach (RigaDocumentoOperativo sRiga in righeAggregate)
			{
				AggiornaLinkPadre(mEntityDestinazione, sRiga);
			}

			#region STD-4
				// RigheFine adds the last document's comment and InFondo writes every stored
				// comment. RigheInizio already placed its comments in the loop.
				switch (posizioneNoteRiferimento)
				{
					case TipoPosizioneNote.RigheFine:
						InserisciCommento(numDocRif, dataDocRif, codNum);
						break;
					case TipoPosizioneNote.InFondo:
						RegistraCommenti();
						break;
				}
			#endregion STD-4

			#region ConatoreModuli
			// Only for rows-only conversions with the cost-centre module licensed: the header
			// takes its cost-centre, job and allocation-type fields from the source. Both entities
			// are cast to DocumentoEntityBase for the fields not exposed on the converter's own
			// types.
			if (soloRighe && LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
			{
				mEntityDestinazione.CentroDiCosto = mEntitySorgente.CentroDiCosto;
				mEntityDestinazione.GeneraMovimentoCentroDiCosto = (mEntitySorgente as DocumentoEntityBase).GeneraMovimentoCentroDiCosto;
				mEntityDestinazione.SottocentroDiCosto = mEntitySorgente.SottocentroDiCosto;
				mEntityDestinazione.DettagliCdc = mEntitySorgente.DettagliCdc;
				mEntityDestinazione.CodCausaleCommessa = mEntitySorgente.CodCausaleCommessa;
				mEntityDestinazione.GeneraMovimentoCommessa = (mEntitySorgente as DocumentoEntityBase).GeneraMovimentoCommessa;
				mEntityDestinazione.Commessa = mEntitySorgente.Commessa;
				mEntityDestinazione.Sottocommessa = mEntitySorgente.Sottocommessa;
				(mEntityDestinazione as DocumentoEntityBase).TipoRipartoCausaleAnalitica = (mEntitySorgente as DocumentoEntityBase).TipoRipartoCausaleAnalitica;
			}
			#endregion ConatoreModuli

		}

		/// <summary>
		/// Keeps the base behaviour. Convert calls it only for full conversions that are not
		/// cross-area.
		/// </summary>
		public override void ConvertCoda()
		{
			base.ConvertCoda();
		}

		#endregion

	}
	#endregion ConverterRichiestaDiOffertaFornitore
}
