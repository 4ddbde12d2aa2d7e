/*
 * Handles the rows chosen for import, working on temporary tables through SQL. It can select rows
 * automatically until a requested quantity is covered, and it can delete heads that have no rows
 * left. It builds the tables of evaded quantities per linked source row, written as deltas against
 * what an evasion detail already records. It also checks a selection before import.
 * PreparaTmpRigheImportate calls LeggiPregresso for each linked row to get the recorded values it
 * compares against.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Pellarex.Importatore
{
	/// <summary>
	/// Classe che regola la dataLayer di Importatore Base
	/// </summary>
	public abstract partial class ImportatoreDataLayerBase : DataLayerBase
	{
		#region "Select list"

		/// <summary>
		/// Inserisco in un datatable le righe selezionate di ricerca
		/// </summary>
		/// <param name="righe">Datatable della ricerca</param>
		public virtual void SelezionaRigheDaQtaDaImportare(TempTable righe)
		{
			///con window function
			StringBuilder sb = new StringBuilder();
			// Running totals of QtaDaEvadere in IdColumn order pick rows until the requested
			// quantity is used up, and the last row is trimmed. Example: request 10, rows 4, 5 and
			// 6 give totals 4, 9 and 15 and residuals 6, 1 and -5. Adding each row's quantity to
			// its residual gives 10, 6 and 1, all above 0, so all three rows are selected. The
			// third is trimmed to 6 + (-5) = 1. Rows where that sum is 0 or less are left
			// unchanged by the WHERE.
			DataParameter parQta = new DataParameter("@QtaDaImportare", DataType.Decimal, this.Entity.QuantitaDaImportare);
			// The leading semicolon ends any earlier statement, which SQL Server requires before a
			// WITH.
			sb.Append("; WITH CTE(IdColumn, QtaSommata, QtaResidua) AS ");
			sb.Append("( ");
			sb.Append("SELECT IdColumn, SUM(QtaDaEvadere) OVER(ORDER BY IdColumn) AS qtasommata, @QtaDaImportare - SUM(QtaDaEvadere) OVER(ORDER BY IdColumn) AS QtaResidua ");
			sb.AppendFormat("FROM {0} ", righe.TableName);
			sb.Append(") ");
			sb.Append("UPDATE T SET IsSelected = CASE WHEN QtaDaEvadere + QtaResidua > 0 THEN 1 WHEN QtaDaEvadere + QtaResidua <= 0 THEN 0  END, ");
			sb.Append("QtaDaEvadere = CASE WHEN @QtaDaImportare -QtaSommata > 0 THEN QtaDaEvadere WHEN @QtaDaImportare - QtaSommata <= 0 THEN QtaDaEvadere + QtaResidua  END ");
			sb.AppendFormat("FROM {0} T ", righe.TableName);
			sb.Append("INNER JOIN CTE ON T.IdColumn = CTE.IdColumn ");
			sb.Append("WHERE QtaDaEvadere + QtaResidua > 0 ");
			DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parQta);
		}

		#endregion "Select list"
		/// <summary>
		/// Deletes each head that has no matching IdDoc in the rows table. Through ISNULL, a row
		/// IdDoc of 0 also counts as missing.
		/// </summary>
		protected virtual void EliminaTesteDocumentiSenzaRighe(TempTable1N testeRighe)
		{
			StringBuilder sQueryWhere = new StringBuilder();
			sQueryWhere.Append("DELETE T ");
			sQueryWhere.AppendFormat("FROM {0} T ", testeRighe.Master.TableName);
			sQueryWhere.AppendFormat("LEFT JOIN {0} R ON T.IdDoc = R.IdDoc ", testeRighe.Slave.TableName);
			sQueryWhere.Append("WHERE ISNULL(R.IdDoc,0) = 0 ");
			DataDBFactory.DBCreate().ExecuteCommand(sQueryWhere.ToString());
		}

		/// <summary>
		/// Three temp tables are created from _TMPRigheDocumentoImportatore. tempRigheDummy gets
		/// one insert per delta, tempRigheAggregate sums those per full link key, and
		/// tempRigheDocument sums first-level details per linked row. The dummy table is dropped,
		/// and the other two go back to the caller through the out parameters.
		/// </summary>
		private void PreparaTmpRigheImportate(List<RigaDocumentoImportatore> righeDocumento, TipoFamigliaDocumento famigliaDocumentoDestination, out TempTable tempRigheDocumentoEvasione, out TempTable tempRigheDocumento)
		{
			StringBuilder sb = new StringBuilder();
			int idDocumentoLink = 0;
			int idRigaLink = 0;
			int tipoDocumentoLink = 0;
			int nrDettaglioLink = 0;
			int nrDettaglioMovLink = 0;
			int nrDettaglioEvasioneLink = 0;
			decimal qtaDettaglio = 0;
			string um = "";
			decimal valoreEvaso = 0;

			// The parameter objects are created once, and only their Value is reassigned for each
			// row, so one command text and one collection serve every insert.
			DataParameter parIdDocumentoLink = new DataParameter("@IdDocumentoLink", DataType.Int, idDocumentoLink);
			DataParameter parIdRigaLink = new DataParameter("@IdRigaLink", DataType.Int, idRigaLink);
			DataParameter parTipoDocumentoLink = new DataParameter("@TipoDocumentoLink", DataType.Int, tipoDocumentoLink);
			DataParameter parNrDettaglio = new DataParameter("@NrDettaglioLink", DataType.Int, nrDettaglioLink);
			DataParameter parNrDettaglioMov = new DataParameter("@NrDettaglioMovLink", DataType.Int, nrDettaglioMovLink);
			DataParameter parNrDettaglioEvasione = new DataParameter("@NrDettaglioEvasioneLink", DataType.Int, nrDettaglioEvasioneLink);
			DataParameter parQtaDettaglio = new DataParameter("@QtaDettaglio", DataType.Decimal, qtaDettaglio);
			DataParameter parUnitMisura = new DataParameter("@UnitaMisura", DataType.String, um);
			DataParameter parValoreEvaso = new DataParameter("@ValoreEvaso", DataType.Decimal, valoreEvaso);

			DataParameters parameters = new DataParameters();

			decimal qtaEvaso = 0;
			decimal valEvaso = 0;

			//Creo tabelle temporanee delle evasioni
			TempTable tempRigheAggregate = CreateTempTable<RigheImportatoreLink>("tempRigheDocEvasione", string.Concat("SELECT * INTO ", TempTablePlaceHolder, " FROM _TMPRigheDocumentoImportatore"));
			TempTable tempRigheDummy = CreateTempTable<RigheImportatoreLink>("tempRigheDummy", string.Concat("SELECT * INTO ", TempTablePlaceHolder, " FROM _TMPRigheDocumentoImportatore"));
			TempTable tempRigheDocument = CreateTempTable<RigheImportatoreLink>("tempRigheDoc", string.Concat("SELECT * INTO ", TempTablePlaceHolder, " FROM _TMPRigheDocumentoImportatore"));


			///Faccio la insert solo se ci sono righe da importare
			if (righeDocumento.Count > 0)
			{
				///Carico la tabella temporanea dell'evasione con tutti i dettagli delle righe dei documenti importati
				sb.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheDummy.TableName);
				sb.Append("SELECT @IdDocumentoLink, @IdRigaLink, @TipoDocumentoLink, @NrDettaglioLink, @NrDettaglioMovLink, @NrDettaglioEvasioneLink, @QtaDettaglio, @UnitaMisura, @ValoreEvaso");

				DataDB db = DataDBFactory.DBCreate();

				parameters.Add(parIdDocumentoLink);
				parameters.Add(parIdRigaLink);
				parameters.Add(parTipoDocumentoLink);
				parameters.Add(parNrDettaglio);
				parameters.Add(parNrDettaglioMov);
				parameters.Add(parNrDettaglioEvasione);
				parameters.Add(parQtaDettaglio);
				parameters.Add(parUnitMisura);
				parameters.Add(parValoreEvaso);

				foreach (RigaDocumentoImportatore row in righeDocumento)
				{
					// Rows not linked to both a source document and a source row are skipped
					// entirely.
					if (row.IdDocumentoCollegato > 0 && row.IdRigaDocumentoCollegato > 0)
					{
						//Sono in caso di righe di servizio, allora i controlli le ignorano
						if (row.TipoRiga == TipoRigaDocumento.Servizio)
						{
							// Service rows count as zero; when a recorded detail already exists
							// for them, nothing is inserted at all.
							qtaEvaso = 0;
							valEvaso = 0;
						}
						else
						{
							//Righe normali, allora sommo il valore originale
							qtaEvaso = row.QtaDettaglio;
							valEvaso = row.ValoreEvaso;
						}

						//Leggo i valori pregressi(se esiste il dettaglio)
						DataTable pregressoAttuale = LeggiPregresso(row.IdDocumento, row.IdRiga, row.NrDettaglio, row.NrDettaglioMovimentazione, row.NrDettaglioEvasione, famigliaDocumentoDestination);

						//SE il numero di righe estratto è 0, allora il dettaglio di evasione non esiste, se no esiste
						if (pregressoAttuale.Rows.Count <= 0)
						{
							// With no recorded detail, the whole quantity and value are written as
							// the delta.
							parIdDocumentoLink.Value = row.IdDocumentoCollegato;
							parIdRigaLink.Value = row.IdRigaDocumentoCollegato;
							parTipoDocumentoLink.Value = row.TipoDocumentoCollegato;
							parNrDettaglio.Value = row.NrDettaglioDocumentoCollegato;
							parNrDettaglioMov.Value = row.NrDettaglioMovimentazioneDocumentoCollegato;
							parNrDettaglioEvasione.Value = row.NrDettaglioEvasioneDocumentoCollegato;
							parQtaDettaglio.Value = qtaEvaso;
							parUnitMisura.Value = row.UnitaMisura;
							parValoreEvaso.Value = valEvaso;

							db.ExecuteCommand(sb.ToString(), parameters);

						}
						else
						{
							///Se la riga non è di servizio, aggiungo le
							///evasioni residue alle quantità
							if (row.TipoRiga != TipoRigaDocumento.Servizio)
							{
								// An insert happens only when quantity or value differs from what
								// is recorded. A NULL in QtaDettaglio or Totale makes the decimal
								// cast throw.
								if (((decimal)pregressoAttuale.Rows[0]["QtaDettaglio"] != qtaEvaso) || ((decimal)pregressoAttuale.Rows[0]["Totale"] != valEvaso))
								{
									parIdDocumentoLink.Value = row.IdDocumentoCollegato;
									parIdRigaLink.Value = row.IdRigaDocumentoCollegato;
									parTipoDocumentoLink.Value = row.TipoDocumentoCollegato;
									parNrDettaglio.Value = row.NrDettaglioDocumentoCollegato;
									parNrDettaglioMov.Value = row.NrDettaglioMovimentazioneDocumentoCollegato;
									parNrDettaglioEvasione.Value = row.NrDettaglioEvasioneDocumentoCollegato;
									// Both branches yield qtaEvaso minus the recorded quantity. A
									// recorded 8 against a new 5 gives -3, and against a new 10
									// gives 2.
									if ((decimal)pregressoAttuale.Rows[0]["QtaDettaglio"] > row.QtaDettaglio)
									{
										parQtaDettaglio.Value = -((decimal)pregressoAttuale.Rows[0]["QtaDettaglio"] - qtaEvaso);
									}
									else
									{
										parQtaDettaglio.Value = qtaEvaso - (decimal)pregressoAttuale.Rows[0]["QtaDettaglio"];
									}
									parUnitMisura.Value = row.UnitaMisura;
									// As with quantity, both branches give valEvaso minus the
									// recorded Totale, for example 100 recorded and 80 new gives
									// -20.
									if ((decimal) pregressoAttuale.Rows[0]["Totale"] > row.ValoreEvaso)
									{
										parValoreEvaso.Value = -((decimal) pregressoAttuale.Rows[0]["Totale"] - valEvaso);
									}
									else
									{
										parValoreEvaso.Value = valEvaso - (decimal) pregressoAttuale.Rows[0]["Totale"];
									}

									db.ExecuteCommand(sb.ToString(), parameters);
								}
							}
						}
					}
				}
				///Ricettaggio le righe sommandole le quantità con dettaglio
				///in modo da creare le righe evaso
				sb = new StringBuilder();
				// The aggregate table is emptied first because SELECT INTO may have copied rows
				// from the source table when it was created.
				sb.AppendFormat("DELETE FROM {0}", tempRigheAggregate.TableName);
				db.ExecuteCommand(sb.ToString());

				sb = new StringBuilder();
				// Deltas for the same link key and unit are summed, so repeated links to one
				// source detail become a single row.
				sb.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheAggregate.TableName);
				sb.AppendFormat("SELECT IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink,SUM(QtaDettaglio) As QtaDettaglio, UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {0} ", tempRigheDummy.TableName);
				sb.Append("GROUP BY IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink,UnitaMisura");
				db.ExecuteCommand(sb.ToString());

				//Aggiungo le righe raggruppando le quantità di tutti i dettagli che però hanno dettaglio di primo livello!
				sb = new StringBuilder();
				// Only first-level details (NrDettaglioLink = 1) are summed per linked document,
				// row and unit. Type and detail-number columns are left unset here.
				sb.AppendFormat("INSERT INTO {0} (IdDocumentoLink,IdRigaLink,QtaDettaglio,UnitaMisura, ValoreEvaso) SELECT IdDocumentoLink,IdRigaLink,QtaDettaglio = SUM(QtaDettaglio),UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {1} ", tempRigheDocument.TableName, tempRigheAggregate.TableName);
				sb.Append("WHERE NrDettaglioLink = 1 ");
				sb.Append("GROUP BY IdDocumentoLink, IdRigaLink,UnitaMisura ");
				db.ExecuteCommand(sb.ToString());
			}

			///Elimino la tabella e metto le referenze alle tabelle temporanee
			DropTempTable(tempRigheDummy);
			tempRigheDocumentoEvasione = tempRigheAggregate;
			tempRigheDocumento = tempRigheDocument;
		}

		/// <summary>
		/// Reads QtaDettaglio, CodUnMis and Totale for one evasion detail, from the ATT tables for
		/// CicloAttivo and from the PAS tables otherwise. An empty table means the detail does not
		/// exist, and callers read only the first row.
		/// </summary>
		protected virtual DataTable LeggiPregresso(int idDocumento, int idRiga, int nrDettaglio, int nrDettaglioMovimentazione, int nrDettaglioEvasione, TipoFamigliaDocumento famigliaDocumentoDestination)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataTable dtDatiRef = new DataTable();
			StringBuilder sql = new StringBuilder();
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumento));
			parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
			parameters.Add(new DataParameter("@NrDettaglio", DataType.Int, nrDettaglio));
			parameters.Add(new DataParameter("@NrDettaglioMov", DataType.Int, nrDettaglioMovimentazione));
			parameters.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, nrDettaglioEvasione));
			sql.Append("SELECT QtaDettaglio,CodUnMis, Totale ");

			if (famigliaDocumentoDestination == TipoFamigliaDocumento.CicloAttivo)
			{
				sql.Append(" FROM ATTDocRighe R ");
				sql.Append(" INNER JOIN ATTDocDettaglioEvasione E ON R.IdDoc = E.IdDoc AND R.IdRiga = E.IdRiga ");
			}
			else
			{
				sql.Append(" FROM PASDocRighe R ");
				sql.Append(" INNER JOIN PASDocDettaglioEvasione E ON R.IdDoc = E.IdDoc AND R.IdRiga = E.IdRiga ");
			}

			sql.Append(" WHERE E.IdDoc = @IdDoc AND E.IdRiga = @IdRiga ");
			sql.Append(" AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov ");
			sql.Append(" AND NrDettaglioEvasione = @NrDettaglioEvasione ");

			db.ExecuteRead(dtDatiRef, sql.ToString(), parameters);
			return dtDatiRef;
		}

		/// <summary>
		/// Contolli prima di importare le selezioni
		/// </summary>
		public MessageList ControlloTesteSelezionate(string tmpTableName)
		{
			// An empty result means the selection passed; every failure is added as a message with
			// code -1.
			MessageList result = new MessageList();
			StringBuilder sql = new StringBuilder();

			DataDB db = DataDBFactory.DBCreate();

			// Grouping by IdDoc yields about one row per selected document, so the row count
			// stands for the number of selected documents.
			sql.AppendFormat("SELECT IsSelected FROM {0}  WHERE IsSelected <> ", tmpTableName); sql.Append((short)YesOrNo.No); sql.Append(" GROUP BY IdDoc, IsSelected ");
			DataTable dtRighe = new DataTable();
			db.ExecuteRead(dtRighe, sql.ToString());

			if (dtRighe.Rows.Count <= 0)
			{
				result.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
			}
			else
			{
				///i servizi di provvisoria non si possono unire o fanno delta o collegano a testa
				///quindi non va bene selezionarne più di uno.
				if (this.Entity.Source == TipologiaDocumento.NS_VenditaProvvisoria ||
						 this.Entity.Source == TipologiaDocumento.NS_RigheVenditaProvvisoria ||
						 this.Entity.Source == TipologiaDocumento.NS_TestaVenditaProvvisoria ||
						 this.Entity.Source == TipologiaDocumento.NS_ToDecreaseRigheVenditaProvvisoria ||
						 this.Entity.Source == TipologiaDocumento.NS_ToDecreaseTestaVenditaProvvisoria)
				{
					// For the provisional-sale sources, at most one document may be selected, and
					// the method stops at the first failure.
					if (dtRighe.Rows.Count > 1)
					{
						result.Add(new MessageItem("E' stato selezionato più di un documento per l'importazione di provvisorie", -1));
						return result;
					}
				}

				sql.Clear();
				sql.AppendFormat("SELECT IsSelected FROM {0} WHERE IsSelected <> ", tmpTableName); sql.Append((short)YesOrNo.No); sql.Append(" ");
				// At least one selected row must be either TipoRiga 3 with zero quantity or
				// another type with a positive quantity.
				sql.Append("AND ((QtaDaEvadere = 0 AND TipoRiga = 3) OR (TipoRiga <> 3 AND QtaDaEvadere > 0))");
				dtRighe = new DataTable();
				db.ExecuteRead(dtRighe, sql.ToString());
				if (dtRighe.Rows.Count <= 0)
				{
					result.Add(new MessageItem("La quantità da evadere per le righe selezionate è minore o uguale a zero", -1));
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Carries the query, its parameters and the temp table name from the GetTmpTable methods to
	/// the code that creates the table.
	/// </summary>
	public class ImportatoreTempTableParameter
	{
		/// <summary>
		/// Query di ricerca
		/// </summary>
		public string SqlQuery { get; set; }
		/// <summary>
		/// The names used by the shown code are "Teste", "Righe" and "SoloRighe".
		/// </summary>
		public string TempTableName { get; set; }
		/// <summary>
		/// Parametri presenti nella Query
		/// </summary>
		public DataParameters ParametriWhere { get; set; }
		public ImportatoreTempTableParameter()
		{
		}
	}
}
