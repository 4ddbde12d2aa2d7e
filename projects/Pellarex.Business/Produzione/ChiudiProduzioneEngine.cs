/*
 * Shows and carries out closing the production of one document row, either a sale or invoice row
 * or a row of an MPS list of the matching document type. Read copies the row keys from the
 * parameters and calls DeterminaQuantita, which sums the requested and produced quantities and
 * builds the confirmation text. Action runs ChiudiProduzione only for "Ok". It raises the produced
 * quantities to the requested ones and flags the linked production orders and MPS rows, in one
 * transaction. Every query picks its tables from TipoFamigliaDocumento and, for the Produzione
 * family, also from TipoDocumento.
 */
using System;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;

using Pellarex.Enum;

namespace Pellarex.Produzione
{
	public class ChiudiProduzioneEngine : ModalEngineBase
	{
		/// <summary>
		/// Typed view of the base class's mEntity; the cast assumes base.Read built a
		/// ChiudiProduzioneEntity.
		/// </summary>
		protected ChiudiProduzioneEntity Entity
		{
			get { return (ChiudiProduzioneEntity)mEntity; }
		}

		protected ChiudiProduzioneEngine(string itemName) :
			base(itemName)
		{
		}

		protected override AbstractModalEntity Read(GenericParamEntity param)
		{
			// The base builds the entity first, because the Entity getter and every step below
			// read mEntity.
			mEntity = base.Read(param);

			// With "as", a parameter of another type gives null and the following assignments
			// throw NullReferenceException.
			ChiudiProduzioneParamEntity paramEntity = param as ChiudiProduzioneParamEntity;

			Entity.TipoFamigliaDocumento = paramEntity.TipoFamigliaDocumento;
			Entity.TipoDocumento = paramEntity.TipoDocumento;
			Entity.IdDocumento = paramEntity.IdDocumento;
			Entity.IdRiga = paramEntity.IdRiga;

			// Runs after the keys are set, because its query filters on IdDocumento and IdRiga.
			this.DeterminaQuantita();

			return Entity;
		}

		protected override ResultEntity Action(string actionName)
		{
			ResultEntity result = new ResultEntity();

			// Any other action name returns an empty ResultEntity and changes nothing.
			if (actionName == "Ok")
			{
				this.ChiudiProduzione(result);
			}

			return result;
		}

		/// <summary>
		/// Loads the totals for the row and prepares the message the user must confirm before
		/// closing.
		/// </summary>
		protected virtual void DeterminaQuantita()
		{
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder sqlString = new StringBuilder();
			DataTable dataTable = new DataTable();

			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
			parametri.Add(new DataParameter("IdRiga", DataType.Int, Entity.IdRiga));

			// Both queries join only the row's first detail (NrDettaglio = 1) and use inner joins,
			// so a row with no evasion detail returns no record.
			switch (Entity.TipoFamigliaDocumento)
			{
				case TipoFamigliaDocumento.DocumentiDiCessioneOFattura:
					sqlString.Clear();
					sqlString.Append(@"SELECT R.IdDoc, R.IdRiga, R.CodUnMis, AA.CodUnMisBase,
                                    Sum(DE.QtaDettaglioBase) AS QtaDettaglioBase,
                                    Sum(DE.QtaDettaglio) AS QtaDettaglio,
                                    Sum(DE.QtaProdotta) AS QtaProdotta,
                                    Sum(DE.QtaProdottaBase) AS QtaProdottaBase
                                FROM ATTDocTeste AS T
                                    INNER JOIN ATTDocRighe AS R
                                            ON T.IdDoc = R.IdDoc
                                    INNER JOIN ATTDocDettaglioRighe AS DR
                                            ON R.IdDoc = DR.IdDoc
                                                AND R.IdRiga = DR.IDRiga
                                                AND DR.NrDettaglio = 1
                                    INNER JOIN ATTDocDettaglioMovimentazione AS DM
                                            ON DR.IdDoc = DM.IdDoc
                                                AND DR.IDRiga = DM.IdRiga
                                                AND DR.NrDettaglio = DM.NrDettaglio
                                    INNER JOIN ATTDocDettaglioEvasione AS DE
                                            ON DM.IdDoc = DE.IdDoc
                                                AND DM.IdRiga = DE.IdRiga
                                                AND DM.NrDettaglio = DE.NrDettaglio
                                                AND DM.NrDettaglioMov = DE.NrDettaglioMov
                                    INNER JOIN MAGAnagraficaArticoli AA
		                                    ON R.CodArt = AA.CodArt
                                WHERE  R.IdDoc = @IdDoc
                                    AND R.IdRiga = @IdRiga
                                GROUP  BY R.IdDoc, R.IdRiga, R.CodUnMis, AA.CodUnMisBase ");
					break;
				// An MPS list has no produced-quantity columns of its own, so the query returns
				// the evasion Qta under the QtaProdotta and QtaProdottaBase aliases. The reading
				// code below then works the same for both families.
				case TipoFamigliaDocumento.Produzione:
					if (Entity.TipoDocumento == TipologiaDocumento.ListaMPSModificaProgressivoDiPriorita)
					{
						sqlString.Clear();
						sqlString.Append(@"SELECT R.IdMPS, R.IdRiga, R.CodUnMis, AA.CodUnMisBase,
                                        Sum(DE.QtaDettaglioBase) AS QtaDettaglioBase,
                                        Sum(DE.QtaDettaglio) AS QtaDettaglio,
                                        Sum(DE.Qta) AS QtaProdotta,
                                        Sum(DE.Qta) AS QtaProdottaBase
                                    FROM PRDMPSTeste AS T
                                        INNER JOIN PRDMPSRighe AS R
                                                ON T.IdMPS = R.IdMPS
                                        INNER JOIN PRDMPSDettaglioRighe AS DR
                                                ON R.IdMPS = DR.IdMPS
                                                    AND R.IdRiga = DR.IDRiga
                                                    AND DR.NrDettaglio = 1
                                        INNER JOIN PRDMPSDettaglioMovimentazione AS DM
                                                ON DR.IdMPS = DM.IdDoc
                                                    AND DR.IDRiga = DM.IdRiga
                                                    AND DR.NrDettaglio = DM.NrDettaglio
                                        INNER JOIN PRDMPSDettaglioEvasione AS DE
                                                ON DM.IdDoc = DE.IdDoc
                                                    AND DM.IdRiga = DE.IdRiga
                                                    AND DM.NrDettaglio = DE.NrDettaglio
                                                    AND DM.NrDettaglioMov = DE.NrDettaglioMov
                                        INNER JOIN MAGAnagraficaArticoli AA
		                                        ON R.CodArt = AA.CodArt
                                    WHERE  R.IdMPS = @IdDoc
                                        AND R.IdRiga = @IdRiga
                                    GROUP  BY R.IdMPS, R.IdRiga, R.CodUnMis, AA.CodUnMisBase ");
					}
					break;
			}

			db.ExecuteRead(dataTable, sqlString.ToString(), parametri);
			// With no record the quantities and units keep whatever values the entity already had,
			// and the message is still built from them.
			if (dataTable.Rows.Count > 0)
			{
				Entity.QuantitaDettaglio = dataTable.Rows[0].GetField<decimal>("QtaDettaglio");
				Entity.QuantitaDettaglioBase = dataTable.Rows[0].GetField<decimal>("QtaDettaglioBase");
				Entity.QuantitaProduzione = dataTable.Rows[0].GetField<decimal>("QtaProdotta");
				Entity.QuantitaProduzioneBase = dataTable.Rows[0].GetField<decimal>("QtaProdottaBase");
				Entity.UnitaMisura = dataTable.Rows[0].GetField<string>("CodUnMis");
				Entity.UnitaMisuraBase = dataTable.Rows[0].GetField<string>("CodUnMisBase");
			}

			// Quantities are rounded to two decimals with Math.Round's default midpoint-to-even
			// rule: produced 12.3456 of requested 20 shows as 12.35 su 20. The -1 is passed
			// through to TextItem as given.
			Entity.Messaggio = new TextItem(string.Format("Sono stati mandati in produzione {0} {1} su {2} {3}. \nEseguendo la chiusura della produzione l'articolo non verrà più proposto da produrre ed i precedenti Ordini di Produzione e \nListe MPS collegati verranno bloccati dalla cancellazione e dalla modifica delle quantità da produrre. \nLa procedura è irreversibile, si desidera continuare? ", Math.Round(Entity.QuantitaProduzione, 2), Entity.UnitaMisura, Math.Round(Entity.QuantitaDettaglio, 2), Entity.UnitaMisura), -1);
		}

		/// <summary>
		/// Errors are not rethrown: any exception is turned into an error message on result, so the
		/// caller has to check result.MessageList to see whether the closure was applied.
		/// </summary>
		protected virtual void ChiudiProduzione(ResultEntity result)
		{
			DataDB db = DataDBFactory.DBCreate();
			MessageList messages = new MessageList();

			try
			{
				db.Open();
				// Both updates share this transaction, so the quantities are never raised without
				// the linked documents also being flagged, or the other way round.
				db.BeginTransaction();

				// Runs before AggiornaDocumentiCollegati; both use the same open connection and
				// transaction passed in as db.
				this.AggiornaQuantitaProduzioneDocumentoOrigine(db);
				this.AggiornaDocumentiCollegati(db);

				db.CommitTransaction();
			}
			catch (Exception exc)
			{
				// The rollback runs only if the transaction is still open, because the exception
				// may have been thrown by Open or BeginTransaction before one existed.
				if (db.IsTranctionActive)
				{
					db.RollbackTransaction();
				}

				result.MessageList.Add(new MessageItem("{0}", -1, MessageType.Error, exc.Message.ToString()));
			}
			finally
			{
				// Closes the connection on success and on failure alike.
				db.Close();
			}
		}

		/// <summary>
		/// Marks the origin row as fully produced by copying the requested quantities over the
		/// produced ones on all of its evasion details. For example, QtaDettaglio 100 with
		/// QtaProdotta 60 ends with QtaProdotta 100.
		/// </summary>
		protected virtual void AggiornaQuantitaProduzioneDocumentoOrigine(DataDB db)
		{
			StringBuilder strCMD = new StringBuilder();
			DataTable tabDatagetable = new DataTable();

			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
			parametri.Add(new DataParameter("IdRiga", DataType.Int, Entity.IdRiga));

			switch (Entity.TipoFamigliaDocumento)
			{
				case TipoFamigliaDocumento.DocumentiDiCessioneOFattura:
					strCMD.Clear();
					strCMD.Append(@"UPDATE DE
                                SET DE.QtaProdotta = DE.QtaDettaglio,
                                    DE.QtaProdottaBase = DE.QtaDettaglioBase
                                FROM ATTDocDettaglioEvasione AS DE
                                WHERE  DE.IdDoc = @IdDoc
                                    AND DE.IdRiga = @IdRiga");
					break;
				case TipoFamigliaDocumento.Produzione:
					// For MPS lists the produced amount is held in Qta and QtaBase, so these two
					// columns receive QtaDettaglio and QtaDettaglioBase.
					if (Entity.TipoDocumento == TipologiaDocumento.ListaMPSModificaProgressivoDiPriorita)
					{
						strCMD.Clear();
						strCMD.Append(@"UPDATE DE
                                SET DE.Qta = DE.QtaDettaglio,
                                    DE.QtaBase = DE.QtaDettaglioBase
                                FROM PRDMPSDettaglioEvasione AS DE
                                WHERE  DE.IdDoc = @IdDoc
                                    AND DE.IdRiga = @IdRiga");
					}
					break;
			}

			db.ExecuteCommand(strCMD.ToString(), parametri);
		}

		/// <summary>
		/// Sets BloccataDaChiusuraProduzioneOrigine = 1 on documents generated from the row. The
		/// confirmation message says this blocks them from deletion and from changes to the
		/// quantities to produce.
		/// </summary>
		protected virtual void AggiornaDocumentiCollegati(DataDB db)
		{
			StringBuilder strCMD = new StringBuilder();
			DataTable tabDatagetable = new DataTable();

			DataParameters parametri = new DataParameters();
			parametri.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));
			parametri.Add(new DataParameter("IdRiga", DataType.Int, Entity.IdRiga));

			switch (Entity.TipoFamigliaDocumento)
			{
				case TipoFamigliaDocumento.DocumentiDiCessioneOFattura:
					strCMD.Clear();
					// Finds each production order head linked to this row through
					// PRDDocTesteDettaglioEvasione, matching document type, document id and row.
					// DISTINCT keeps one entry per order, and the leading semicolon ends any
					// earlier statement before the WITH, as T-SQL requires.
					strCMD.Append(@";WITH CTE_OrdProd AS
                                (
                                SELECT DISTINCT PT.IdDoc
                                FROM ATTDocTeste AS T
                                    INNER JOIN ATTDocRighe AS R
                                            ON T.IdDoc = R.IdDoc
	                                INNER JOIN PRDDocTesteDettaglioEvasione AS PTDE
                                            ON T.TipoDocumento = PTDE.TipoDocumentoLink
				                                AND R.IdDoc = PTDE.IdDocumentoLink
                                                AND R.IdRiga = PTDE.IdRigaLink
	                                INNER JOIN PRDDocTeste AS PT
                                        ON PTDE.IdDoc = PT.IdDoc
                                WHERE  R.IdDoc = @IdDoc
                                    AND R.IdRiga = @IdRiga
                                )

                                UPDATE PT
                                SET BloccataDaChiusuraProduzioneOrigine = 1
                                FROM CTE_OrdProd CTE
	                                INNER JOIN PRDDocTeste AS PT
                                        ON CTE.IdDoc = PT.IdDoc");
					db.ExecuteCommand(strCMD.ToString(), parametri);

					strCMD.Clear();
					// Second pass for sale rows: the same link is followed through
					// PRDMPSDettaglioEvasione. Here single MPS rows are flagged, keyed by IdMPS
					// and IdRiga, not whole list heads.
					strCMD.Append(@";WITH CTE_OrdProd AS
                                (
                                SELECT DISTINCT MR.IdMPS, MR.IdRiga
                                FROM ATTDocTeste AS T
                                    INNER JOIN ATTDocRighe AS R
                                            ON T.IdDoc = R.IdDoc
	                                INNER JOIN PRDMPSDettaglioEvasione AS MDE
                                            ON T.TipoDocumento = MDE.TipoDocumentoLink
				                                AND R.IdDoc = MDE.IdDocumentoLink
                                                AND R.IdRiga = MDE.IdRigaLink
	                                INNER JOIN PRDMPSRighe AS MR
                                        ON MDE.IdDoc = MR.IdMPS
                                            AND MDE.IdRiga = MR.IdRiga
                                WHERE  R.IdDoc = @IdDoc
                                    AND R.IdRiga = @IdRiga
                                )

                                UPDATE MR
                                SET BloccataDaChiusuraProduzioneOrigine = 1
                                FROM CTE_OrdProd CTE
	                                INNER JOIN PRDMPSRighe AS MR
                                        ON CTE.IdMPS = MR.IdMPS AND CTE.IdRiga = MR.IdRiga ");
					db.ExecuteCommand(strCMD.ToString(), parametri);
					break;
				case TipoFamigliaDocumento.Produzione:
					// An MPS list as origin flags only linked production order heads; no MPS rows
					// are touched in this case.
					if (Entity.TipoDocumento == TipologiaDocumento.ListaMPSModificaProgressivoDiPriorita)
					{
						strCMD.Clear();
						strCMD.Append(@";WITH CTE_OrdProd AS
                                (
                                SELECT DISTINCT PT.IdDoc
                                FROM PRDMPSTeste AS T
                                    INNER JOIN PRDMPSRighe AS R
                                            ON T.IdMPS = R.IdMPS
	                                INNER JOIN PRDDocTesteDettaglioEvasione AS PTDE
                                            ON T.TipoDocumento = PTDE.TipoDocumentoLink
				                                AND R.IdMPS = PTDE.IdDocumentoLink
                                                AND R.IdRiga = PTDE.IdRigaLink
	                                INNER JOIN PRDDocTeste AS PT
                                        ON PTDE.IdDoc = PT.IdDoc
                                WHERE  R.IdMPS = @IdDoc
                                    AND R.IdRiga = @IdRiga
                                )

                                UPDATE PT
                                SET BloccataDaChiusuraProduzioneOrigine = 1
                                FROM CTE_OrdProd CTE
	                                INNER JOIN PRDDocTeste AS PT
                                        ON CTE.IdDoc = PT.IdDoc");
						db.ExecuteCommand(strCMD.ToString(), parametri);
					}
					break;
			}
		}
	}
}
