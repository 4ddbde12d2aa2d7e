/*
 * Turns the rows of a RichiestaDiAcquistoEntity into rows of an OrdineDiLavorazioneEntity, using
 * helpers inherited from ConverterDocumentoAcquisto. Convert runs only ConvertRighe, and the
 * constructor sets soloRighe, which the final cost-centre block checks. ConvertRighe walks the
 * source rows in order and emits reference comments according to posizioneNoteRiferimento whenever
 * the source document changes. It copies each row and its movement details, then adds expense
 * rows, parent links and the closing comments. When the cost-centre module is licensed, it finally
 * copies the header's cost-centre and job fields from the source.
 */
using System;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Terzisti;
using Pellarex.Acquisti;
using Pellarex.Enum;

namespace Pellarex.Common
{
	public class ConverterORDLavorazione : ConverterDocumentoAcquisto
	{
		public ConverterORDLavorazione(RichiestaDiAcquistoEntity entitySorgente, OrdineDiLavorazioneEntity entityDestinazione) : 
			base( (DocumentoAcquistoEntity)entitySorgente, (DocumentoAcquistoEntity)entityDestinazione )
		{
			// Setting soloRighe here enables the header cost-centre and job copy at the end of
			// ConvertRighe.
			soloRighe = true;
		}

		public OrdineDiLavorazioneEntity Convert(DataParameters param)
		{
			ConvertRighe();
			return mEntityDestinazione as OrdineDiLavorazioneEntity;
		}

		#region Override Methods
		public override void ConvertRighe()
		{
			// The reference number, date and numbering code start from the first source row. First
			// throws if the source has no rows.
			int idDocSorgente = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().IdDocumento;
			string numDocRif = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreNumeroDocumento;
			DateTime dataDocRif = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreDataDocumento;
			string codNum = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().First().ImportatoreCodiceNumerazione;

			// STD-4: Se ho selezionato solo righe di dettaglio, devonoe comunque essere gestite le note.
			switch (posizioneNoteRiferimento)
			{
				// InFondo stores the first document's reference so that RegistraCommenti writes it
				// at the end. RigheInizio inserts it before the first copied row. RigheFine waits
				// until that document's rows are done.
				case TipoPosizioneNote.InFondo:
					MemorizzaCommento(numDocRif, dataDocRif, codNum);
					break;

				case TipoPosizioneNote.RigheInizio:
					InserisciCommento(numDocRif, dataDocRif, codNum);
					break;
			}

			RigaDocumentoOrdineDiLavorazione destinationRiga = null;

			foreach (RigaDocumentoOperativo sourceRiga in mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>())
			{
				#region STD-14
				// Se ho creato più di un documento, allora, nel momento in cui cambia il documento, 
				// anche il numero del documento di riferimento dovrò cambiarlo. 
				// Quindi reimposto la variabile di controllo.
				if (idDocSorgente != sourceRiga.IdDocumento)
				{
					// With RigheFine and rows from documents A, A, B: at the first B row the
					// comment for A is inserted after A's rows, the variables switch to B, and B's
					// comment is added after the loop.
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

					// Updating the tracked id here makes the branch fire once per change of
					// document, not once per row.
					idDocSorgente = sourceRiga.IdDocumento;
				}
				#endregion

				destinationRiga = (RigaDocumentoOrdineDiLavorazione)((OrdineDiLavorazioneEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().CreateRow();
				((OrdineDiLavorazioneEntity)mEntityDestinazione).GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Add(destinationRiga);
				AggiornaLinkRigaMovimentoCdcCollegato(sourceRiga, destinationRiga);
				AggiornaLinkRigaMovimentoCommessaCollegato(sourceRiga, destinationRiga);
				AggiornaLinkRigaMovimentoCdcDettagliCollegato(sourceRiga, destinationRiga);

				if (!crossArea)
				{
					AggiornaLinkRigaParcella(sourceRiga, destinationRiga);
				}

				// gestione collegamenti di riga
				if (sourceRiga.IdRiga > 0)
				{
					destinationRiga.RigaCollegata = sourceRiga.RigaCollegata;
				}

				// Note rows are copied through CopiaRigaNota and skip the header dates. Other rows
				// are copied and then take the destination header's delivery dates, where those
				// are set, in place of the copied ones.
				if (sourceRiga.TipoRiga != TipoRigaDocumento.Nota)
				{
					base.CopiaRigaEntity(destinationRiga, sourceRiga);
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

				ConvertDettagliMovimentazione(destinationRiga, sourceRiga);

			}

			// Expense rows and parent links are added only after every destination row has been
			// created.
			AggiungiRigheSpeseMovimentoCdcDettagliCollegato();
			AggiungiRigheSpeseMovimentoCommessaCollegato();

			var righeAggregate = mEntitySorgente.GetRigheDocumento<RigaDocumentoOperativo>().Where(a => a.RigaCollegata > 0);
			foreach (RigaDocumentoOperativo sRiga in righeAggregate)
			{
				AggiornaLinkPadre(mEntityDestinazione, sRiga);
			}

			// RigheFine adds the last document's comment and InFondo writes out every stored
			// comment. RigheInizio already placed each comment inside the loop.
			switch (posizioneNoteRiferimento)
			{
				case TipoPosizioneNote.RigheFine:
					InserisciCommento(numDocRif, dataDocRif, codNum);
					break;
				case TipoPosizioneNote.InFondo:
					RegistraCommenti();
					break;
			}

			// The header's cost-centre and job fields are taken from the source only for rows-only
			// conversions with the cost-centre module licensed.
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
			}

		}
		#endregion Override Methods

	}
}
