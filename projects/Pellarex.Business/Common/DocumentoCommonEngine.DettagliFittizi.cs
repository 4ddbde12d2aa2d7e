/*
 * Moves quantity from the linked document's plain movement rows onto copies of this document's
 * movement details when a line is imported. A plain row has no lot, serial, coordinate, variant,
 * attribute or job order. The method sums those plain rows on the linked line and clones the
 * current line's movement details onto that line with fresh progressive numbers until the sum is
 * used up. It then deletes the plain rows and writes the clones, plus filler rows for any quantity
 * left over. After that it writes the linked document's fulfilment rows and points the current
 * document's DettaglioEvasione entries at the new numbers. Two virtual hooks with empty bodies let
 * derived engines add the link numbering and a further variant.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Remoting;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : EstroAF.Engines.CardEngineBase
    {

        /// <summary>
        /// Expects riga to match an entry in Entity.DettaglioEvasione by IdRiga and NrDettaglio,
        /// because that entry's fields are read straight away. It returns with no database change
        /// when there is nothing to insert or the linked line has no plain rows.
        /// </summary>
        private void GestioneDettaglioFittizioDaImportazione(EstroAF.DataDB db, RigheFittizie riga)
        {

			// A null or empty list ends the method before any query is run.
			IEnumerable<int> righeDaInserire = GetRigheDaInserire(riga);
			if (righeDaInserire == null || righeDaInserire.Count() == 0)
				return;

			RigaDettaglioEvasioneCommon rigaDett;
			StringBuilder str = new StringBuilder();
			TipologiaDocumento tipoDocCollegato;
			int nrDettaglioEvasioneCollegato;
			decimal fattoreConv = 0;
			int maxNrDettaglioMovimentazioneDestinazione = 0;
			decimal qtaRiga = 0;
			decimal qtaRigaBase = 0;
			List<RigaDettaglioMovimentazioneBase> righeDettaglioMovimentazioneToInsert = new List<RigaDettaglioMovimentazioneBase>();
			List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneFittizie = new List<RigaDettaglioEvasioneCommon>();

			// The existing fulfilment entry of this line gives the linked document, line and type.
			// Its NrDettaglio (1 or 2) later picks which causale flag decides the
			// deposit-to-deposit handling.
			rigaDett = (from a in Entity.DettaglioEvasione where a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio select a).FirstOrDefault();
			int idDocumentoCollegato = rigaDett.IdDocumentoCollegato;
			int idRigaCollegata = rigaDett.IdRigaDocumentoCollegato;
			tipoDocCollegato = rigaDett.TipoDocumentoCollegato;
			nrDettaglioEvasioneCollegato = rigaDett.NrDettaglio;

			// When the linked type is Nessuno, the type on riga is used instead. Both table names
			// come from the same type, so the movement and fulfilment tables always belong to the
			// same document kind.
			string nmTabellaMovimentazione = GetTabellaMovimentazione(tipoDocCollegato == TipologiaDocumento.Nessuno ? riga.TipoDocumentoCollegato : tipoDocCollegato, riga.IdRiga);
			string nmTabellaEvasione = GetTabellaEvasione(tipoDocCollegato == TipologiaDocumento.Nessuno ? riga.TipoDocumentoCollegato : tipoDocCollegato, riga.IdRiga);

			// This parameter set is shared by the sum, max and delete queries and is also handed
			// to ImpostaNrDettaglioMovimentazioneLink.
			DataParameters param = new DataParameters();
			param.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocumentoCollegato));
			param.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaCollegata));

			//filtro elementi di riga senza campi opzionali valorizzati
			StringBuilder where = new StringBuilder();
			where.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
			where.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
			where.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
			where.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
			where.Append(string.Format("AND NrDettaglio = {0} ", riga.NrDettaglio));

			// The sum over the plain rows is the total that the cloned rows must cover. An
			// aggregate with no GROUP BY returns one row even when nothing matches, with NULL
			// sums, which is why the check below tests DBNull rather than the row count.
			str.Clear();
			str.Append($"SELECT SUM(QtaDettaglio) As QtaDettaglio, SUM(QtaDettaglioBase) As QtaDettaglioBase FROM {nmTabellaMovimentazione} ");
			str.Append(where.ToString());

			DataTable dtQta = new DataTable();
			db.ExecuteRead(dtQta, str.ToString(), param);

			// DBNull here means the linked line has no plain row, so nothing is replaced and the
			// method ends.
			if (dtQta.Rows.Count > 0 && dtQta.Rows[0]["QtaDettaglio"] != DBNull.Value)
			{

				// Finds the highest movement number among the linked line's rows that carry at
				// least one optional field. Those rows are kept, and the new rows are numbered
				// after them. Example: if the kept rows are 1 and 3, the clones get 4, 5 and so
				// on.
				str.Clear();
				str.Append($"SELECT MAX(NrDettaglioMov) As NrDettaglioMov FROM {nmTabellaMovimentazione} ");
				//principale
				str.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");

				str.Append("(IdLotto != 0 OR IdMatricola != 0 OR IdCoordinataW != 0 OR IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR ");
				str.Append("IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0 OR ");
				str.Append("ISNULL(Attributo,'') != '' OR ISNULL(CodCommessa,'') != '' OR ISNULL(CodSottoCommessa,'') != '') ");

				str.Append(string.Format("AND NrDettaglio = {0} ", riga.NrDettaglio));
				DataTable dt = new DataTable();
				db.ExecuteRead(dt, str.ToString(), param);

				if (dt.Rows.Count > 0)
				{
					maxNrDettaglioMovimentazioneDestinazione = DataTableHelper.GetField<int>(dt.Rows[0], "NrDettaglioMov");
				}
				else
					maxNrDettaglioMovimentazioneDestinazione = 0;

				// qtaRiga and qtaRigaBase are the remaining quantities, and each clone consumes
				// part of them.
				qtaRiga = DataTableHelper.GetField<decimal>(dtQta.Rows[0], "QtaDettaglio");
				qtaRigaBase = DataTableHelper.GetField<decimal>(dtQta.Rows[0], "QtaDettaglioBase");
				int nrDettaglioMovimentazioneOriginale = 0;
				List<int> nrDettaglioMovimentazioneOriginali = new List<int>();

				// The conversion factor comes from the first movement detail of the current line
				// and is only used on filler rows. It stays 0 when the line has no such detail.
				RigaDettaglioMovimentazioneBase ft = (from a in Entity.DettagliMovimentazione
													  where a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio
													  select a).FirstOrDefault();
				if (ft != null)
				{
					fattoreConv = ft.FattoreConversione;
				}

				// Loads every fulfilment row of the linked document once. The same list is passed
				// by ref to the accumulation helpers and searched for existing entries later.
				var ctxDocCollegato = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>("SELECT * FROM " + nmTabellaEvasione + " WHERE IdDoc = @IdDoc", new DataParameter("IdDoc", DataType.Int, idDocumentoCollegato));
				// True when the linked line already has a fulfilment progressive above 1. This
				// decides whether fulfilment rows are built by the accumulation helpers or
				// directly below.
				bool isEvasioneCumul = (from a in ctxDocCollegato where a.IdDocumento == idDocumentoCollegato && a.IdRiga == idRigaCollegata && a.NrDettaglioEvasione > 1 select a).FirstOrDefault() != null;

				// Follows the order of righeDaInserire and leaves the loop as soon as the
				// remaining quantity reaches zero, so later numbers are not cloned.
				foreach (var nrDettaglioMov in righeDaInserire)
				{

					// First() throws if a listed number has no movement detail on the current
					// line. Cloning leaves the current document's entity untouched while the copy
					// is rekeyed to the linked line.
					RigaDettaglioMovimentazioneBase rigaClone = (RigaDettaglioMovimentazioneBase)((from a in Entity.DettagliMovimentazione where a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == nrDettaglioMov select a).First()).Clone();

					// Original numbers are stored in the same order as the clones, so the loops
					// further down can pair each written row with the current document's
					// fulfilment entry by position.
					nrDettaglioMovimentazioneOriginale = rigaClone.NrDettaglioMovimentazione;
					nrDettaglioMovimentazioneOriginali.Add(nrDettaglioMovimentazioneOriginale);

					rigaClone.IdDocumento = idDocumentoCollegato;
					rigaClone.IdRiga = idRigaCollegata;
					// Pre-increment: with a max of 3, successive clones get 4, 5, 6.
					rigaClone.NrDettaglioMovimentazione = ++maxNrDettaglioMovimentazioneDestinazione;


					RigaDocumentoBase rigaDoc = (from a in Entity.GetRigheDocumento<RigaDocumentoBase>() where a.IdRiga == riga.IdRiga select a).FirstOrDefault();
					// For a deposit-to-deposit causale where the linked detail is the loading
					// side, the clone's link still holds a number of the current document. It is
					// replaced by the linked-document number stored in the fulfilment entry of the
					// other detail (1 becomes 2, 2 becomes 1).
					if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && ((nrDettaglioEvasioneCollegato == 1 && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Positivo) || (nrDettaglioEvasioneCollegato == 2 && rigaDoc.Causale2_FlagQtaDisponibile == Segno.Positivo)))
					{

						int nrDettScarico = 0;
						if (nrDettaglioEvasioneCollegato == 1)
							nrDettScarico = 2;
						else
							nrDettScarico = 1;

						rigaClone.NrDettaglioMovimentazioneLink = (from a in Entity.DettaglioEvasione where a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettScarico && a.NrDettaglioMovimentazione == rigaClone.NrDettaglioMovimentazioneLink select a).FirstOrDefault().NrDettaglioMovimentazioneDocumentoCollegato;
					}
					// Always called with detail 1 and the shared parameters. The body in this
					// class is empty.
					ImpostaNrDettaglioMovimentazioneLink(db, param, 1, rigaClone);

					// Caps the clone to what is left. Example: remaining 5 and clone 8 gives a
					// clone of 5 and leaves 0. A clone of 3 keeps 3 and leaves 2. When capped, the
					// base quantity takes the whole remaining base.
					if (qtaRiga <= rigaClone.QtaDettaglio && qtaRiga > 0)
					{
						rigaClone.QtaDettaglio = qtaRiga;
						rigaClone.QtaDettaglioBase = qtaRigaBase;
					}
					qtaRiga -= rigaClone.QtaDettaglio;
					qtaRigaBase = qtaRigaBase - rigaClone.QtaDettaglioBase;

					// A DDT linked to RAPP_PROD_DPRPI with a negative causale 1 has its
					// coordinates cleared. They are refilled from the subcontractor company
					// parameters up to the number of coordinates the deposit uses. Any count
					// outside 1 to 4 leaves all four at 0.
					if (Entity.TipoDocumento == TipologiaDocumento.DDT && tipoDocCollegato == TipologiaDocumento.RAPP_PROD_DPRPI)
					{
						if ((from a in Entity.GetRigheDocumento<RigaDocumentoBase>() where a.IdRiga == riga.IdRiga && a.Causale1_FlagQtaDisponibile == Segno.Negativo select a).FirstOrDefault() != null)
						{
							rigaClone.IdCoordinataX = 0; rigaClone.IdCoordinataY = 0; rigaClone.IdCoordinataZ = 0; rigaClone.IdCoordinataW = 0;
							short nrCoord = LeggiNrCoordinateDeposito(idDocumentoCollegato, idRigaCollegata);
							var param_azienda = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);
							switch (nrCoord)
							{
								case 1: rigaClone.IdCoordinataX = (short)param_azienda.IdCoordinataXTerzista; break;
								case 2: rigaClone.IdCoordinataX = (short)param_azienda.IdCoordinataXTerzista; rigaClone.IdCoordinataY = (short)param_azienda.IdCoordinataYTerzista; break;
								case 3: rigaClone.IdCoordinataX = (short)param_azienda.IdCoordinataXTerzista; rigaClone.IdCoordinataY = (short)param_azienda.IdCoordinataYTerzista; rigaClone.IdCoordinataZ = (short)param_azienda.IdCoordinataZTerzista; break;
								case 4: rigaClone.IdCoordinataX = (short)param_azienda.IdCoordinataXTerzista; rigaClone.IdCoordinataY = (short)param_azienda.IdCoordinataYTerzista;
									rigaClone.IdCoordinataZ = (short)param_azienda.IdCoordinataZTerzista; rigaClone.IdCoordinataW = (short)param_azienda.IdCoordinataWTerzista; break;
							}
						}
					}

					righeDettaglioMovimentazioneToInsert.Add(rigaClone);
					// In the cumulative case, the helper builds or merges the fulfilment rows for
					// this clone into the two lists.
					if (isEvasioneCumul)
					{
						CreaEvasioneRealiConAccorpamento(rigaClone, ref ctxDocCollegato, ref righeDettaglioEvasioneFittizie);
					}

					if (qtaRiga <= 0)
						break;
				}

				str.Clear();
				// Filler rows continue numbering after the last clone number.
				int maxNrDettaglioMovimentazioneOrigine = maxNrDettaglioMovimentazioneDestinazione;
				// The plain rows are deleted before anything is written, so their quantity, now
				// carried by the clones, is not counted twice. The same filter is reused so that
				// only the summed rows go.
				str.Append($"DELETE FROM {nmTabellaMovimentazione} ");
				str.Append(where.ToString());
				db.ExecuteCommand(str.ToString(), param);

				// The clones fully covered the summed quantity, so only they are written.
				if (qtaRiga <= 0)
				{
					db.ExecuteUpdate(righeDettaglioMovimentazioneToInsert, "SELECT * FROM " + nmTabellaMovimentazione);
				}
				else
				{
					//caso dove la riga qta eccede le qtaQuantitative della REC BOLLA
					RigaDettaglioMovimentazioneBase RigaDettaglioMovimentazioneBase_InUso = null;
					// Quantity is still left after every listed detail was cloned. For
					// serial-managed items, one row of quantity 1 is added per unit. The loop runs
					// while i is below a decimal: remaining 2.5 gives rows for i = 0, 1, 2, which
					// is three rows.
					if (riga.GestitoMatricole)
					{
						for (int i = 0; i < qtaRiga; i++)
						{
							RigaDettaglioMovimentazioneBase RigaDettaglioMovimentazioneBase = new RigaDettaglioMovimentazioneBase();
							RigaDettaglioMovimentazioneBase.IdDocumento = idDocumentoCollegato;
							RigaDettaglioMovimentazioneBase.IdRiga = idRigaCollegata;
							RigaDettaglioMovimentazioneBase.NrDettaglio = nrDettaglioEvasioneCollegato;

							RigaDettaglioMovimentazioneBase.QtaDettaglio = 1M;
							RigaDettaglioMovimentazioneBase.QtaDettaglioBase = 1M;
							RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione = ++maxNrDettaglioMovimentazioneOrigine;

							RigaDocumentoBase rigaDoc = (from a in Entity.GetRigheDocumento<RigaDocumentoBase>() where a.IdRiga == riga.IdRiga select a).FirstOrDefault();
							if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && ((nrDettaglioEvasioneCollegato == 1 && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Positivo) || (nrDettaglioEvasioneCollegato == 2 && rigaDoc.Causale2_FlagQtaDisponibile == Segno.Positivo)))
							{
								// In the transfer case, each filler row links to its own new
								// number.
								RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazioneLink = RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione;
							}

							ImpostaNrDettaglioMovimentazioneLink(db, param, 1, RigaDettaglioMovimentazioneBase);

							// NrRigaDettaglioFiltrato becomes 1 on the side the causale 1 sign
							// points to: detail 1 when positive, detail 2 when negative.
							if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Positivo && riga.NrDettaglio == 1)
								RigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = 1;

							if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Negativo && riga.NrDettaglio == 2)
								RigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = 1;

							RigaDettaglioMovimentazioneBase.FattoreConversione = fattoreConv;

							RigaDettaglioMovimentazioneBase.State = EntityState.Modified;

							righeDettaglioMovimentazioneToInsert.Add(RigaDettaglioMovimentazioneBase);
							RigaDettaglioMovimentazioneBase_InUso = RigaDettaglioMovimentazioneBase;
						}
					}
					else
					{
						// Without serials, a single filler row carries the whole remaining
						// quantity and base quantity.
						RigaDettaglioMovimentazioneBase RigaDettaglioMovimentazioneBase = new RigaDettaglioMovimentazioneBase();
						RigaDettaglioMovimentazioneBase.IdDocumento = idDocumentoCollegato;
						RigaDettaglioMovimentazioneBase.IdRiga = idRigaCollegata;
						RigaDettaglioMovimentazioneBase.NrDettaglio = nrDettaglioEvasioneCollegato;
						RigaDettaglioMovimentazioneBase.QtaDettaglio = qtaRiga;
						RigaDettaglioMovimentazioneBase.QtaDettaglioBase = qtaRigaBase;
						RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione = ++maxNrDettaglioMovimentazioneOrigine;
						RigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = 1;

						RigaDocumentoBase rigaDoc = (from a in Entity.GetRigheDocumento<RigaDocumentoBase>() where a.IdRiga == riga.IdRiga select a).FirstOrDefault();
						// Both branches call the hook. Only the transfer case first points the
						// link at the row's own number.
						if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && ((nrDettaglioEvasioneCollegato == 1 && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Positivo) || (nrDettaglioEvasioneCollegato == 2 && rigaDoc.Causale2_FlagQtaDisponibile == Segno.Positivo)))
						{
							RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazioneLink = RigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione;
							ImpostaNrDettaglioMovimentazioneLink(db, param, 1, RigaDettaglioMovimentazioneBase);
						}
						else
						{
							ImpostaNrDettaglioMovimentazioneLink(db, param, 1, RigaDettaglioMovimentazioneBase);
						}

						if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Positivo && riga.NrDettaglio == 1)
							RigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = 1;

						if (rigaDoc != null && rigaDoc.Causale1_MovimentoDaDepositoADeposito && rigaDoc.Causale1_FlagQtaDisponibile == Segno.Negativo && riga.NrDettaglio == 2)
							RigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = 1;

						RigaDettaglioMovimentazioneBase.FattoreConversione = fattoreConv;

						RigaDettaglioMovimentazioneBase.State = EntityState.Modified;

						righeDettaglioMovimentazioneToInsert.Add(RigaDettaglioMovimentazioneBase);
						RigaDettaglioMovimentazioneBase_InUso = RigaDettaglioMovimentazioneBase;
					}

					// Clones and filler rows are written together to the linked movement table.
					db.ExecuteUpdate(righeDettaglioMovimentazioneToInsert, "SELECT * FROM " + nmTabellaMovimentazione);

					if (isEvasioneCumul)
					{
						// Only the last filler row built is passed on. When serials are managed,
						// that is the last unit row.
						CreaEvasioneFittiziConAccorpamento(RigaDettaglioMovimentazioneBase_InUso, ref ctxDocCollegato, ref righeDettaglioEvasioneFittizie);
					}
				}

				// Non-cumulative case: one fulfilment row is built for each written movement row,
				// and the current document's entries are repointed.
				if (!isEvasioneCumul)
				{
					int idxOriginale = 0;
					foreach (var rigaDettaglio in righeDettaglioMovimentazioneToInsert)
					{
						// Rows past the stored originals, meaning filler rows, reuse the last
						// original number, or 0 when nothing was cloned.
						int nrOriginale = idxOriginale < nrDettaglioMovimentazioneOriginali.Count ? nrDettaglioMovimentazioneOriginali[idxOriginale] : nrDettaglioMovimentazioneOriginale;
						idxOriginale++;
						var dettaglioEvasione = SetDettaglioEvasioneDocCollegato(rigaDettaglio);
						righeDettaglioEvasioneFittizie.Add(dettaglioEvasione);
						// If the linked document already has a fulfilment row with the same keys,
						// its links and its evaded, cross-area and produced quantities are carried
						// over so that rewriting the row keeps them.
						var dettaglioEsistente = (from a in ctxDocCollegato where a.IdDocumento == dettaglioEvasione.IdDocumento && a.IdRiga == dettaglioEvasione.IdRiga && a.NrDettaglio == dettaglioEvasione.NrDettaglio && a.NrDettaglioMovimentazione == dettaglioEvasione.NrDettaglioMovimentazione && a.NrDettaglioEvasione == dettaglioEvasione.NrDettaglioEvasione select a).FirstOrDefault();
						if (dettaglioEsistente != null)
						{
							dettaglioEvasione.TipoDocumentoCollegato = dettaglioEsistente.TipoDocumentoCollegato;
							dettaglioEvasione.IdDocumentoCollegato = dettaglioEsistente.IdDocumentoCollegato;
							dettaglioEvasione.IdRigaDocumentoCollegato = dettaglioEsistente.IdRigaDocumentoCollegato;
							dettaglioEvasione.NrDettaglioDocumentoCollegato = dettaglioEsistente.NrDettaglioDocumentoCollegato;
							dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioEsistente.NrDettaglioMovimentazioneDocumentoCollegato;
							dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = dettaglioEsistente.NrDettaglioEvasioneDocumentoCollegato;
							dettaglioEvasione.QtaEvasa = dettaglioEsistente.QtaEvasa;
							dettaglioEvasione.QtaEvasaBase = dettaglioEsistente.QtaEvasaBase;
							dettaglioEvasione.QtaCrossAreaEvasa = dettaglioEsistente.QtaCrossAreaEvasa;
							dettaglioEvasione.QtaCrossAreaEvasaBase = dettaglioEsistente.QtaCrossAreaEvasaBase;
							dettaglioEvasione.QtaProdotta = dettaglioEsistente.QtaProdotta;
							dettaglioEvasione.QtaProdottaBase = dettaglioEsistente.QtaProdottaBase;
						}

						// Rows flagged as fictitious do not repoint any entry of the current
						// document.
						if (rigaDettaglio.IsDettaglioFittizio == true)
							continue;

						// Finds the current document's entry through the original movement number
						// and points it at the new row on the linked line.
						rigaDett = (from a in Entity.DettaglioEvasione where a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDettaglio.NrDettaglio && a.NrDettaglioMovimentazione == nrOriginale select a).FirstOrDefault();
						if (rigaDett != null)
						{
							rigaDett.TipoDocumentoCollegato = tipoDocCollegato;
							rigaDett.IdDocumentoCollegato = rigaDettaglio.IdDocumento;
							rigaDett.IdRigaDocumentoCollegato = rigaDettaglio.IdRiga;
							rigaDett.NrDettaglioDocumentoCollegato = rigaDettaglio.NrDettaglio;
							rigaDett.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglio.NrDettaglioMovimentazione;

							// il caso delle forniture i progressivi di dettaglio evasione sono 2 quindi fisso a uno il NrDettaglioEvasioneDocumentoCollegato
							rigaDett.NrDettaglioEvasioneDocumentoCollegato = 1;

						}

					}

					// Written only after the loop, so the rows include the values carried over
					// above.
					db.ExecuteUpdate(righeDettaglioEvasioneFittizie, "SELECT * FROM " + nmTabellaEvasione);

					//Gestione covering WO
					if (rigaDett != null &&
						tipoDocCollegato == TipologiaDocumento.ORDINE_LAVORO &&
						Entity.EntityState != CardEntityState.Added &&
						Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().Causale1_MovimentoDaDepositoADeposito)
					{
						// Runs only for a work-order link on an entity that is not newly added,
						// with a transfer causale, and when the last repointing lookup found an
						// entry. For each fulfilment row written, the picked quantity is set to
						// that row's detail quantity, matched on all five key columns.
						StringBuilder strSQL = new StringBuilder();
						//Aggiorno le eventuali prelevate
						strSQL.AppendFormat($"UPDATE {nmTabellaEvasione} SET QtaPrelevata = @QtaPrelevata, QtaPrelevataBase = @QtaPrelevataBase ");
						strSQL.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND NrDettaglioEvasione = @NrDettaglioEvasione ");

						//Riaggiorno le quantità di prelievo delle evasioni per OL
						foreach (var rigaDettaglio in righeDettaglioEvasioneFittizie)
						{
							var pars = new DataParameters();
							pars.Add(new DataParameter("@IdDoc", DataType.Int, rigaDettaglio.IdDocumento));
							pars.Add(new DataParameter("@IdRiga", DataType.Int, rigaDettaglio.IdRiga));
							pars.Add(new DataParameter("@NrDettaglio", DataType.Int, rigaDettaglio.NrDettaglio));
							pars.Add(new DataParameter("@NrDettaglioMov", DataType.Int, rigaDettaglio.NrDettaglioMovimentazione));
							pars.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, rigaDettaglio.NrDettaglioEvasione));
							pars.Add(new DataParameter("@QtaPrelevata", DataType.Int, rigaDettaglio.QtaDettaglio));
							pars.Add(new DataParameter("@QtaPrelevataBase", DataType.Int, rigaDettaglio.QtaDettaglioBase));

							db.ExecuteCommand(strSQL.ToString(), pars);
						}
					}
				}
				else //evasione FITTIZIA
				{
					// Cumulative case: the fulfilment rows already came from the helpers, so this
					// loop only repoints the current document's entries, using the same positional
					// pairing.
					int idxOriginale = 0;
					foreach (var rigaDettaglio in righeDettaglioMovimentazioneToInsert)
					{
						int nrOriginale = idxOriginale < nrDettaglioMovimentazioneOriginali.Count ? nrDettaglioMovimentazioneOriginali[idxOriginale] : nrDettaglioMovimentazioneOriginale;
						idxOriginale++;
						if (rigaDettaglio.IsDettaglioFittizio == true)
							continue;

						rigaDett = (from a in Entity.DettaglioEvasione where a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDettaglio.NrDettaglio && a.NrDettaglioMovimentazione == nrOriginale select a).FirstOrDefault();
						if (rigaDett != null)
						{
							rigaDett.TipoDocumentoCollegato = tipoDocCollegato;
							rigaDett.IdDocumentoCollegato = rigaDettaglio.IdDocumento;
							rigaDett.IdRigaDocumentoCollegato = rigaDettaglio.IdRiga;
							rigaDett.NrDettaglioDocumentoCollegato = rigaDettaglio.NrDettaglio;
							rigaDett.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglio.NrDettaglioMovimentazione;
							rigaDett.NrDettaglioEvasioneDocumentoCollegato = 1;
						}
					}
					// Writes the fulfilment rows gathered by the accumulation helpers.
					db.ExecuteUpdate(righeDettaglioEvasioneFittizie, "SELECT * FROM " + nmTabellaEvasione);
				}

			}
        }

        /// <summary>
        /// Called after every clone and filler row is built, with the shared parameters and detail
        /// 1. The body is empty here, so the links stay as set above unless an override changes
        /// them.
        /// </summary>
        protected virtual void ImpostaNrDettaglioMovimentazioneLink(EstroAF.DataDB db, DataParameters pars, int nrDettaglio, RigaDettaglioMovimentazioneBase rigaClone)
        {
        }

        /// <summary>
        /// The body is empty in this class. Any behaviour comes from an override.
        /// </summary>
        protected virtual void GestioneDettaglioFittizioDaImportazioneVersamento(EstroAF.DataDB db)
        {
        }

    }
}
