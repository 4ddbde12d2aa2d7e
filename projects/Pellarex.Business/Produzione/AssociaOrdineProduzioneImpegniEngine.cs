/*
 * Builds two working tables of open commitments for one article and revision and returns the
 * user's choice from them. One table holds registered customer-document rows; the other holds MPS
 * rows. Each table is then merged with links the caller already holds. Read and the "Refresh"
 * action run the same four steps in the same order: read IC, merge IC links, read MPS, merge MPS
 * links. Each merge targets the table name its read step stored on Entity, so a read must come
 * before its merge. On "Ok" the engine returns the selected or modified rows of both tables as
 * links, plus their summed base quantity.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

#endregion


namespace Pellarex.Produzione
{
	[Serializable()]
    public class AssociaOrdineProduzioneImpegniEngine : ModalEngineBase
    {
        #region Override da EstroAF        
       
        /// <summary>
        /// Typed view of the base entity field. The explicit cast throws InvalidCastException if
        /// mEntity holds an object of another type.
        /// </summary>
        protected new AssociaOrdineProduzioneImpegniEntity Entity { get { return (AssociaOrdineProduzioneImpegniEntity)mEntity; } }

       
        /// <summary>
        /// Protected, so instances are created only from this class or a derived one; itemName goes
        /// unchanged to the base engine.
        /// </summary>
        protected AssociaOrdineProduzioneImpegniEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// base.Read runs first, before Parametri is set and the tables are built. The "as" cast
        /// gives null when param is not a ParametriAssociaOrdineProduzioneImpegni, and
        /// LeggiImpegniIC would then fail at its first use of Parametri.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.Parametri = param as ParametriAssociaOrdineProduzioneImpegni;
            // The IC table must exist before InserisciImpegniICLinkati, which counts, updates and
            // inserts against Entity.RigheImpegniIC.TableName; the MPS pair below has the same
            // dependency.
            LeggiImpegniIC();
            InserisciImpegniICLinkati();
            LeggiImpegniMPS();
            InserisciImpegniMPSLinkati();

            return Entity;
        }

        /// <summary>
        /// base.Action runs for every name. "Refresh" rebuilds both tables, "Ok" returns the
        /// selection, and any other name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            base.Action(actionName);
            var result = new ResultEntity();
            switch (actionName)
            {
                case "Refresh":
                    LeggiImpegniIC();
                    InserisciImpegniICLinkati();
                    LeggiImpegniMPS();
                    InserisciImpegniMPSLinkati();

                    // Both tables are added without keys, IC first and MPS second, so a reader of
                    // result.Data relies on that order.
                    result.Data.Add(Entity.RigheImpegniIC);
                    result.Data.Add(Entity.RigheImpegniMPS);
                    break;

                case "Ok":
                    // "Ok" does not rebuild the tables. It reads IsSelected and Modificato as they
                    // currently stand in the two temp tables.
                    CopiaRigheSelezionate(result);
                    var qtaRighe = GetQtaRighe();
                    result.Data.Add("qtaRighe", qtaRighe);
                    break;
            }
            return result;
        }
        #endregion

        #region Methods     
        /// <summary>
        /// Loads open customer-document commitments for Parametri.Articolo and
        /// Parametri.IdRevisione into a temp table. The table is stored in Entity.RigheImpegniIC.
        /// </summary>
        private void LeggiImpegniIC()
        {
            var sbSelect = new StringBuilder();
            DataDBFactory.DBCreate();
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("CodArt", DataType.String, Entity.Parametri.Articolo));
            dataParam.Add(new DataParameter("IdRevisione", DataType.Int, Entity.Parametri.IdRevisione));
            // The boolean reaches the SQL as @ForzaQuantitaProdottaInputAZero, which is compared
            // with 0. When it is true, no produced quantity is subtracted.
            dataParam.Add(new DataParameter("ForzaQuantitaProdottaInputAZero", DataType.Boolean, Entity.ForzaQuantitaProdottaInputAZero));

            // The CTE computes a residual per document row: QtaDettaglio minus the produced
            // quantity, with the produced quantity capped at QtaDettaglio. Example: detail 10,
            // produced 4 gives 6. Produced 12 is capped to 10, giving 0. With the flag set, the
            // result is 10. For TipoRiga 3 the grouping also splits by DE.Chiusa, so one row can
            // yield an open and a closed CTE row. Other rows count as closed when the sum of
            // closed detail quantities and Qta of the others reaches the sum of QtaDettaglio.
            // Example: 5 closed plus Qta 2 is 7 against 10, so the row stays open.
            sbSelect.Append(
                $@"WITH CTE_Evasione AS ( 
						 SELECT  R.IdDoc,
								 R.IdRiga,
								 SUM(DE.QtaDettaglio - CASE WHEN @ForzaQuantitaProdottaInputAZero = 0 THEN (CASE WHEN DE.QtaProdotta <= DE.QtaDettaglio THEN DE.QtaProdotta ELSE DE.QtaDettaglio END) ELSE CAST(0 AS DECIMAL(19,8)) END) AS QtaProdotta,
                                 SUM(DE.QtaDettaglioBase - CASE WHEN @ForzaQuantitaProdottaInputAZero = 0 THEN (CASE WHEN DE.QtaProdottaBase <= DE.QtaDettaglioBase THEN DE.QtaProdottaBase ELSE DE.QtaDettaglioBase END) ELSE CAST(0 AS DECIMAL(19,8)) END) AS QtaProdottaBase,
								 Chiusa = CASE WHEN TipoRiga = 3 THEN Case when R.TipoRiga = 3 then DE.Chiusa else CONVERT(bit, 0) END
											   ELSE 
                                                    CASE WHEN sum(case when de.chiusa = 1 then de.qtadettaglio else de.Qta end) >= sum(de.QtaDettaglio) THEN CONVERT(bit, 1)
											        ELSE CONVERT(bit, 0) END
										  END
						 FROM  dbo.ATTDocRighe AS R INNER JOIN
											 dbo.ATTDocDettaglioRighe AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 INNER JOIN
											 dbo.ATTDocDettaglioMovimentazione AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio INNER JOIN
											 dbo.ATTDocDettaglioEvasione AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND 
											 DM.NrDettaglioMov = DE.NrDettaglioMov
						 GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 then DE.Chiusa else CONVERT(bit, 0) END
                        ) ");

            // Keeps only registered documents of type 2 whose bill of materials has type 1 or 4,
            // with positive residual base quantity and not closed. The bill is looked up by
            // CodArtBaseVariante, falling back to the row's article code. The inner join on
            // MAGArticoliDefinizioneVariante drops articles with no row there. Qta and QtaBase
            // carry the CTE residual. Modificato and LinkManuale start at 0 and ImpegnoAssegnabile
            // at 1. DISTINCT collapses repeats produced by the movement join.
            sbSelect.AppendFormat(@" SELECT DISTINCT T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataRegistrazione, R.NrRiga, A.RagioneSociale, 
                                                R.CodUnMis, DE.QtaProdotta As Qta, DE.QtaProdottaBase As QtaBase, CONVERT(bit, 0) AS Modificato, CONVERT(bit, 0) AS LinkManuale, 
                                                CONVERT(Bit, 1) AS ImpegnoAssegnabile
                                INTO {0}
                                FROM ATTDocTeste T
                                    INNER JOIN ATTDocRighe R
                                        ON T.IdDoc = R.IdDoc
                                    INNER JOIN ATTDocDettaglioRighe DR
                                        ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1
                                    INNER JOIN ATTDocDettaglioMovimentazione dettMov 
                                        ON DR.IdDoc = dettMov.IdDoc AND
                                           DR.IdRiga = dettMov.IdRiga AND
                                           DR.NrDettaglio = 1 
                                    INNER JOIN CTE_Evasione DE  
                                        ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga 
                                    INNER JOIN MAGAnagraficaArticoli AA
                                        ON R.CodArt = AA.CodArt
	                                INNER JOIN MAGArticoliDefinizioneVariante ADV
		                                ON AA.CodArt = ADV.CodArt
                                    INNER JOIN STDAnagrafiche A
                                        ON T.IdAnagrafica = A.IdAnagrafica         
                                    INNER JOIN PRDDistintaTesta DT 
                                        ON ISNULL(ADV.CodArtBaseVariante, R.CodArt) = DT.CodDistinta AND DT.IdRevisione = R.IdRevisioneSL
                                    WHERE  T.TipoDocumento = 2 AND T.Registrato <> 0 AND
                                        (DT.TipoDistinta = 1 OR DT.TipoDistinta = 4) AND /* Distinta Base OR Distinta Base Neutra */
                                        ISNULL(DE.QtaProdottaBase,0) > 0 AND      
                                        DE.Chiusa = 0 AND
		                                R.CodArt = @CodArt AND
                                        R.IdRevisioneSL = @IdRevisione
                                ORDER BY T.DataRegistrazione, T.NumeroDocumento, A.RagioneSociale, R.NrRiga"
                              , TempTablePlaceHolder);

            // The query carries TempTablePlaceHolder as its INTO target. Later steps reach the
            // created table only through the returned object's TableName.
            Entity.RigheImpegniIC = CreateTempTable<RigaImpegni>("RigheImpegniIC",
                                                                         sbSelect.ToString(),
                                                                         dataParam);
        }

        /// <summary>
        /// Same job for MPS rows of document type 96, stored in Entity.RigheImpegniMPS. Here the
        /// residual subtracts DE.Qta and DE.QtaBase, again capped at the detail quantity. There is
        /// no closed flag, no registered filter and no customer join, so RagioneSociale is absent.
        /// </summary>
        private void LeggiImpegniMPS()
        {
            var sbSelect = new StringBuilder();
            DataDBFactory.DBCreate();
            DataParameters dataParam = new DataParameters();
            dataParam.Add(new DataParameter("CodArt", DataType.String, Entity.Parametri.Articolo));
            dataParam.Add(new DataParameter("IdRevisione", DataType.Int, Entity.Parametri.IdRevisione));
            dataParam.Add(new DataParameter("ForzaQuantitaProdottaInputAZero", DataType.Boolean, Entity.ForzaQuantitaProdottaInputAZero));

            // The leading semicolon terminates any preceding statement, as a WITH clause that is
            // not first in a batch requires.
            sbSelect.Append($@";WITH CTE_Evasione AS ( 
						 SELECT R.IdMPS As IdDoc,
								R.IdRiga,
								SUM(DE.QtaDettaglio - CASE WHEN @ForzaQuantitaProdottaInputAZero = 0 THEN (CASE WHEN DE.Qta <= DE.QtaDettaglio THEN DE.Qta ELSE DE.QtaDettaglio END) ELSE CAST(0 AS DECIMAL(19,8)) END) AS QtaProdotta,
                                SUM(DE.QtaDettaglioBase - CASE WHEN @ForzaQuantitaProdottaInputAZero = 0 THEN (CASE WHEN DE.QtaBase <= DE.QtaDettaglioBase THEN DE.QtaBase ELSE DE.QtaDettaglioBase END) ELSE CAST(0 AS DECIMAL(19,8)) END) AS QtaProdottaBase
						 FROM  dbo.PRDMPSRighe AS R INNER JOIN
											 dbo.PRDMPSDettaglioRighe AS DR ON R.IdMPS = DR.IdMPS AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 INNER JOIN
											 dbo.PRDMPSDettaglioMovimentazione AS DM ON DR.IdMPS = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio INNER JOIN
											 dbo.PRDMPSDettaglioEvasione AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND 
											 DM.NrDettaglioMov = DE.NrDettaglioMov
						 GROUP BY R.IdMPS, R.IdRiga
                         ) ");

            sbSelect.AppendFormat(@" SELECT DISTINCT T.IdMPS As IdDoc, R.IdRiga, T.NumeroMPS As NumeroDocumento, T.DataRegistrazione, R.NrRiga, R.CodUnMis, 
                                                DE.QtaProdotta As Qta, DE.QtaProdottaBase As QtaBase, CONVERT(bit, 0) AS Modificato, CONVERT(bit, 0) AS LinkManuale,
                                                CONVERT(Bit, 1) AS ImpegnoAssegnabile
                                INTO {0}
                                FROM PRDMPSTeste T
                                INNER JOIN PRDMPSRighe R
                                    ON T.IdMPS = R.IdMPS
                                INNER JOIN PRDMPSDettaglioRighe DR
                                    ON R.IdMPS = DR.IdMPS AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1
                                INNER JOIN PRDMPSDettaglioMovimentazione dettMov 
                                    ON DR.IdMPS = dettMov.IdDoc AND
                                        DR.IdRiga = dettMov.IdRiga AND
                                        DR.NrDettaglio = 1 
                                INNER JOIN CTE_Evasione DE  
                                    ON R.IdMPS = DE.IdDoc AND R.IdRiga = DE.IdRiga 
                                INNER JOIN MAGAnagraficaArticoli AA
                                    ON R.CodArt = AA.CodArt
                                INNER JOIN MAGArticoliDefinizioneVariante ADV
	                                ON AA.CodArt = ADV.CodArt
                                INNER JOIN PRDDistintaTesta DT 
                                    ON ISNULL(ADV.CodArtBaseVariante, R.CodArt) = DT.CodDistinta AND DT.IdRevisione = R.IdRevisioneSL
                                WHERE  T.TipoDocumento = 96 AND
                                    (DT.TipoDistinta = 1 OR DT.TipoDistinta = 4) AND /* Distinta Base OR Distinta Base Neutra */
                                    ISNULL(DE.QtaProdottaBase,0) > 0 AND      
	                                R.CodArt = @CodArt AND
                                    R.IdRevisioneSL = @IdRevisione
                                ORDER BY T.DataRegistrazione, NumeroDocumento, R.NrRiga"
                              , TempTablePlaceHolder);

            Entity.RigheImpegniMPS = CreateTempTable<RigaImpegni>("RigheImpegniMPS",
                                                                         sbSelect.ToString(),
                                                                         dataParam);
        }

        /// <summary>
        /// Merges the caller's customer-document links into the IC table one at a time. A link
        /// already present gets IsSelected and LinkManuale overwritten. A missing one is inserted
        /// straight from the document tables without the article, revision, closed or residual
        /// filters, so linked rows excluded by LeggiImpegniIC still appear.
        /// </summary>
        private void InserisciImpegniICLinkati()
        {
            foreach (var doc in Entity.Parametri.DocumentiLink.Where(a => a.TipoDocumentoLink == TipologiaDocumento.TeO_DocumentoClienti))
            {
                var sbSelect = new StringBuilder();
                // A new DataDB is created for each link, and both the count and the write run on
                // it.
                DataDB dataDB = DataDBFactory.DBCreate();
                DataParameters dataParam = new DataParameters();

                dataParam.Add(new DataParameter("IdDocLink", DataType.Int, doc.IdDocumentoLink));
                dataParam.Add(new DataParameter("IdRigaLink", DataType.Int, doc.IdRigaLink));
                // IsSelected and LinkManuale are sent as Int here, while the MPS merge sends
                // IsSelected as Boolean.
                dataParam.Add(new DataParameter("IsSelected", DataType.Int, doc.IsSelected));
                dataParam.Add(new DataParameter("LinkManuale", DataType.Int, doc.LinkManuale));


                sbSelect.AppendFormat(
                    "SELECT COUNT(*) FROM {0} WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink", Entity.RigheImpegniIC.TableName);

                // A count above zero selects the UPDATE. A link repeated in DocumentiLink
                // therefore inserts once and then updates the same row.
                if (dataDB.ExecuteScalar<int>(sbSelect.ToString(), dataParam) > 0)
                {
                    sbSelect.Clear();
                    sbSelect.AppendFormat(
                        "UPDATE {0} SET IsSelected = @IsSelected, LinkManuale = @LinkManuale WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink ", Entity.RigheImpegniIC.TableName);
                }
                else
                {
                    sbSelect.Clear();
                    // Inserted rows take the produced quantity capped at QtaDettaglio, summed per
                    // row, not the residual used by LeggiImpegniIC. If the document row is not
                    // found, the SELECT returns nothing and no row is inserted.
                    sbSelect.AppendFormat(
                        @"INSERT INTO {0} (IdDoc, IdRiga, NumeroDocumento, DataRegistrazione, NrRiga, RagioneSociale, CodUnMis, Qta, QtaBase, IsSelected, LinkManuale)                      
                                       SELECT T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataRegistrazione, R.NrRiga, A.RagioneSociale, R.CodUnMis, 
                                                --DE.QtaProdotta As Qta, DE.QtaProdottaBase As QtaBase, @IsSelected, @LinkManuale
                                              SUM(CASE WHEN DE.QtaProdotta <= DE.QtaDettaglio THEN DE.QtaProdotta ELSE DE.QtaDettaglio END) As Qta, 
                                              SUM(CASE WHEN DE.QtaProdottaBase <= DE.QtaDettaglioBase THEN DE.QtaProdottaBase ELSE DE.QtaDettaglioBase END) As QtaBase, @IsSelected, @LinkManuale
                                       FROM ATTDocTeste T
                                       INNER JOIN ATTDocRighe R
                                           ON T.IdDoc = R.IdDoc
                                       INNER JOIN ATTDocDettaglioRighe DR
                                           ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1
                                       INNER JOIN ATTDocDettaglioMovimentazione dettMov 
                                            ON DR.IdDoc = dettMov.IdDoc AND
                                            DR.IdRiga = dettMov.IdRiga AND
                                            DR.NrDettaglio = 1 
                                       INNER JOIN ATTDocDettaglioEvasione DE  
                                            ON dettMov.IdDoc = DE.IdDoc AND dettMov.IdRiga = DE.IdRiga AND dettMov.NrDettaglio = DE.NrDettaglio AND dettMov.NrDettaglioMov = DE.NrDettaglioMov
                                       INNER JOIN STDAnagrafiche A
                                            ON T.IdAnagrafica = A.IdAnagrafica   
                                       WHERE T.IdDoc = @IdDocLink AND R.IdRiga = @IdRigaLink
                                       GROUP BY T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataRegistrazione, R.NrRiga, A.RagioneSociale, R.CodUnMis",
                        Entity.RigheImpegniIC.TableName);
                }

                dataDB.ExecuteCommand(sbSelect.ToString(), dataParam);
            }

            // Called once for the IC table after every link has been written.
            Refresh(Entity.RigheImpegniIC);
        }

        /// <summary>
        /// Merges MPS links into the MPS table. An existing row is forced to IsSelected = 1
        /// whatever the link says, and its LinkManuale is left untouched. A missing row is inserted
        /// with the row's full Qta and QtaBase from PRDMPSRighe and the link's own IsSelected.
        /// </summary>
        private void InserisciImpegniMPSLinkati()
        {
            foreach (var doc in Entity.Parametri.DocumentiLink.Where(a => a.TipoDocumentoLink == TipologiaDocumento.PrD_MPS))
            {
                var sbSelect = new StringBuilder();
                DataDB dataDB = DataDBFactory.DBCreate();
                DataParameters dataParam = new DataParameters();

                dataParam.Add(new DataParameter("IdDocLink", DataType.Int, doc.IdDocumentoLink));
                dataParam.Add(new DataParameter("IdRigaLink", DataType.Int, doc.IdRigaLink));

                sbSelect.AppendFormat(
                    "SELECT COUNT(*) FROM {0} WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink", Entity.RigheImpegniMPS.TableName);

                if (dataDB.ExecuteScalar<int>(sbSelect.ToString(), dataParam) > 0)
                {
                    sbSelect.Clear();
                    sbSelect.AppendFormat(
                        "UPDATE {0} SET IsSelected = 1 WHERE IdDoc = @IdDocLink AND IdRiga = @IdRigaLink", Entity.RigheImpegniMPS.TableName);
                }
                else
                {
                    sbSelect.Clear();
                    // @IsSelected is added only on the insert path, because the UPDATE writes the
                    // literal 1.
                    dataParam.Add(new DataParameter("IsSelected", DataType.Boolean, doc.IsSelected));
                    sbSelect.AppendFormat(
                        @"INSERT INTO {0} (IdDoc, IdRiga, NumeroDocumento, DataRegistrazione, NrRiga, CodUnMis, Qta, QtaBase, IsSelected)  
                                       SELECT T.IdMPS, R.IdRiga, T.NumeroMPS, T.DataRegistrazione, R.NrRiga, R.CodUnMis, R.Qta, R.QtaBase, @IsSelected
                                       FROM PRDMPSTeste T
                                       INNER JOIN PRDMPSRighe R
                                           ON T.IdMPS = R.IdMPS
                                       WHERE T.IdMPS = @IdDocLink AND R.IdRiga = @IdRigaLink",
                        Entity.RigheImpegniMPS.TableName);
                }

                dataDB.ExecuteCommand(sbSelect.ToString(), dataParam);
            }

            Refresh(Entity.RigheImpegniMPS);
        }

        /// <summary>
        /// Turns rows that are selected or modified into OrdineProduzioneDocumentiLink objects.
        /// TipoLink is 2 for IC rows and 96 for MPS rows, matching the TipoDocumento filters of the
        /// reads, and LinkManuale is always 1. A modified row that is no longer selected is
        /// returned too, with IsSelected false.
        /// </summary>
        private void CopiaRigheSelezionate(ResultEntity result)
        {
            var sbSelect = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            sbSelect.AppendFormat(
                "SELECT IdDoc As IdDocLink, IdRiga As IdRigaLink, 2 As TipoLink, 1 As LinkManuale, Modificato, IsSelected FROM {0} WHERE IsSelected = 1 OR Modificato = 1", Entity.RigheImpegniIC.TableName);
            List<OrdineProduzioneDocumentiLink> linksIC = dataDB.ExecuteRead<List<OrdineProduzioneDocumentiLink>>(sbSelect.ToString());

            sbSelect.Clear();
            sbSelect.AppendFormat(
                "SELECT IdDoc As IdDocLink, IdRiga As IdRigaLink, 96 As TipoLink, 1 As LinkManuale, Modificato, IsSelected FROM {0} WHERE IsSelected = 1 OR Modificato = 1", Entity.RigheImpegniMPS.TableName);
            // Despite its name, linksIC ends up holding MPS links as well. The combined list goes
            // into result.Data under "DocumentiLink".
            linksIC.AddRange(dataDB.ExecuteRead<List<OrdineProduzioneDocumentiLink>>(sbSelect.ToString()));
            result.Data.Add("DocumentiLink", linksIC);
        }

        /// <summary>
        /// Adds the QtaBase of the selected rows in both tables. Example: 6 from IC plus 4 from MPS
        /// gives 10, returned as "qtaRighe". Modificato alone does not count here, unlike in
        /// CopiaRigheSelezionate.
        /// </summary>
        private decimal GetQtaRighe()
        {
            var sbSelect = new StringBuilder();
            var dataDB = DataDBFactory.DBCreate();
            sbSelect.AppendFormat(
                "SELECT SUM(QtaBase) As QtaBase FROM {0} WHERE IsSelected = 1", Entity.RigheImpegniIC.TableName);

            var qtaTot = dataDB.ExecuteScalar<decimal>(sbSelect.ToString(), (DataParameters)null);

            sbSelect.Clear();
            sbSelect.AppendFormat(
                "SELECT SUM(QtaBase) As QtaBase FROM {0} WHERE IsSelected = 1", Entity.RigheImpegniMPS.TableName);
            qtaTot += dataDB.ExecuteScalar<decimal>(sbSelect.ToString(), (DataParameters)null);
            return qtaTot;
        }
        #endregion
    }
}
