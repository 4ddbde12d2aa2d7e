/*
 * Builds and adjusts the SQL temporary tables that a picking list works on, through parameterless
 * SQL batches run on a fresh DataDB connection per method. CreaTempTable asks the stored procedure
 * ATTCreaStrutturaTabellePicking for either four or six typed temp tables, depending on whether
 * the morphing tables are wanted. CompilaTempDettagliMovimentazione copies the given lot/serial
 * detail entities into a temp table of its own. It then expands them into the movement-details
 * table, joining article rows, document rows, lot and serial registries and a unit conversion
 * factor. The other three methods each rewrite or prune rows of a morphing temp table in place.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine: DocumentMorphingEngine
    {
        /// <summary>
        /// Crea la tabella TT dei dettagli logici per le righe articolo
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void CompilaTempDettagliMovimentazione(List<RigheDettagli> righeDettagli, TempTable tmpRigheArticoli, TempTable tabellaDettagliMovimentazione)
        {
            // Scratch table built from the structure returned by
            // ATTCreaStrutturaTabellaPickingDettagli and keyed on IdDoc, IdRiga. It lives only for
            // this call and is the RD source of both INSERTs below.
            TempTable tabellaTempRigheDettagli = CreateTempTableSP<RigheDettagli>(
                "RigheDettagli", 
                "ATTCreaStrutturaTabellaPickingDettagli", 
                new DataParameters(),
                "IdDoc, IdRiga");
            
            // Every entity is flagged Modified before the batch update that follows. If the list
            // is empty, the loop does nothing and the INSERTs read from the freshly created table.
            foreach (RigheDettagli dettaglio in righeDettagli)
            {
                dettaglio.State = EntityState.Modified;
            }
            DataDB db = DataDBFactory.DBCreate();
            // ExecuteUpdate receives the entities together with a SELECT over the scratch table,
            // which names the table the rows are written to.
            db.ExecuteUpdate(righeDettagli, "SELECT * FROM " + tabellaTempRigheDettagli.TableName);                
                    
            // Creo la sotto-tabella degli articoli evadibili
            string query = @"INSERT INTO " + tabellaDettagliMovimentazione.TableName + @" 
                                        (IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdLotto, Lotto,
                                         IdMatricola, Matricola, CodMatricolaEsterna, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW,
                                         Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato,
                                         DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento)

                            SELECT DISTINCT RD.IdDoc, Rd.IdRiga, NrDettaglio = 1, NrDettaglioMov = CAST(ROW_NUMBER() OVER (PARTITION BY RD.IdDoc, RD.IdRiga ORDER BY RD.IdDoc, RD.IdRiga) As Int),
                                    QtaDettaglio = RD.QtaDaEvadere, QtaDettaglioBase = RD.QtaDaEvadere * FC.FattoreConversione, FC.FattoreConversione,
                                    IdLotto = RD.IdLotto, 
                                    Lotto = AL.CodLotto, 
                                    IdMatricola = RD.IdMatricola,
                                    Matricola = AM.CodMatricola,
                                    CodMatricolaEsterna = AM.CodMatricolaEsterna,
                                    IdCoordinataX = RD.IdCoordinataX, 
                                    IdCoordinataY = RD.IdCoordinataY, 
                                    IdCoordinataZ = RD.IdCoordinataZ, 
                                    IdCoordinataW = RD.IdCoordinataW,
                                    Anno = CASE WHEN RD.IdLotto > 0 THEN AL.Anno WHEN RD.IdMatricola > 0 THEN AM.Anno END, 
                                    DettaglioFittizioDaImportazione = 1, 
                                    TipoDocumentoCollegato = 2, 
                                    IdRigaDocumentoCollegata = RD.IdRiga, 
                                    IdDocumentoCollegato = RD.IdDoc,
                                    DescrizioneDettaglio = CASE WHEN RD.IdLotto > 0 THEN AL.Descrizione WHEN RD.IdMatricola > 0 THEN AM.Descrizione END, 
                                    IdAnagrafica = CASE WHEN RD.IdLotto > 0 THEN AL.IdAnagrafica WHEN RD.IdMatricola > 0 THEN AM.IdAnagrafica END,
                                    DataProduzione = CASE WHEN RD.IdLotto > 0 THEN AL.DataProduzione WHEN RD.IdMatricola > 0 THEN AM.DataProduzione END,
                                    DataCarico = CASE WHEN RD.IdLotto > 0 THEN AL.DataCarico WHEN RD.IdMatricola > 0 THEN AM.DataCarico END,
                                    DataScadenza = CASE WHEN RD.IdLotto > 0 THEN AL.DataScadenza WHEN RD.IdMatricola > 0 THEN AM.DataScadenza END,
                                    Riferimento = CASE WHEN RD.IdLotto > 0 THEN AL.Riferimento WHEN RD.IdMatricola > 0 THEN AM.Riferimento END                                    
                            FROM " + tabellaTempRigheDettagli.TableName + @" RD
                            INNER JOIN " + tmpRigheArticoli.TableName + @" RA ON RD.IdDoc = RA.IdDoc AND RD.IdRiga = RA.IdRiga 
                            INNER JOIN ATTDocRighe R ON RA.IdDoc = R.IdDoc AND RA.IdRiga = R.IdRiga
                            LEFT OUTER JOIN MAGAnagraficaLotti AL ON RD.IdLotto = AL.IdLotto
                            LEFT OUTER JOIN MAGAnagraficaMatricole AM ON RD.IdMatricola = AM.IdMatricola
                            LEFT OUTER JOIN MAGCoordinate CX ON RD.IdCoordinataX = CX.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CY ON RD.IdCoordinataY = CY.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CZ ON RD.IdCoordinataZ = CZ.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CW ON RD.IdCoordinataW = CW.IdCoordinata
                            
                            CROSS APPLY DBO.FUNFattoreConversioneBase(RA.CodiceArticolo,R.CodUnMis,0) FC 
                            WHERE RD.NrDettaglio = 1 ";

            // Copies the NrDettaglio = 1 details. NrDettaglioMov restarts at 1 for each (IdDoc,
            // IdRiga), so three details of one row become 1, 2, 3. QtaDettaglioBase is
            // QtaDaEvadere times the factor, for example 5 times 12 gives 60. Lot data wins when
            // IdLotto > 0; serial data is used only otherwise; with neither, those columns stay
            // NULL. A detail is dropped when the inner joins or the CROSS APPLY find no matching
            // row.
            db.ExecuteCommand(query);

            // Creo la sotto-tabella degli articoli da evadere
            query = @"INSERT INTO " + tabellaDettagliMovimentazione.TableName + @" 
                                        (IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, IdLotto, Lotto,
                                         IdMatricola, Matricola, CodMatricolaEsterna, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW,
                                         Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato,
                                         DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento,
                                         NrDettaglioMovLink, NrRigaDettaglioFiltrato)

                            SELECT DISTINCT RD.IdDoc, Rd.IdRiga, NrDettaglio = 2, NrDettaglioMov = CAST(ROW_NUMBER() OVER (PARTITION BY RD.IdDoc, RD.IdRiga ORDER BY RD.IdDoc, RD.IdRiga) As Int),
                                    QtaDettaglio = RD.QtaDaEvadere, QtaDettaglioBase = RD.QtaDaEvadere * FC.FattoreConversione, FC.FattoreConversione,
                                    IdLotto = RD.IdLotto, 
                                    Lotto = AL.CodLotto, 
                                    IdMatricola = RD.IdMatricola,
                                    Matricola = AM.CodMatricola,
                                    CodMatricolaEsterna = AM.CodMatricolaEsterna,
                                    IdCoordinataX = RD.IdCoordinataX, 
                                    IdCoordinataY = RD.IdCoordinataY, 
                                    IdCoordinataZ = RD.IdCoordinataZ, 
                                    IdCoordinataW = RD.IdCoordinataW,
                                    Anno = CASE WHEN RD.IdLotto > 0 THEN AL.Anno WHEN RD.IdMatricola > 0 THEN AM.Anno END, 
                                    DettaglioFittizioDaImportazione = 1, 
                                    TipoDocumentoCollegato = 2, 
                                    IdRigaDocumentoCollegata = RD.IdRiga, 
                                    IdDocumentoCollegato = RD.IdDoc,
                                    DescrizioneDettaglio = CASE WHEN RD.IdLotto > 0 THEN AL.Descrizione WHEN RD.IdMatricola > 0 THEN AM.Descrizione END, 
                                    IdAnagrafica = CASE WHEN RD.IdLotto > 0 THEN AL.IdAnagrafica WHEN RD.IdMatricola > 0 THEN AM.IdAnagrafica END,
                                    DataProduzione = CASE WHEN RD.IdLotto > 0 THEN AL.DataProduzione WHEN RD.IdMatricola > 0 THEN AM.DataProduzione END,
                                    DataCarico = CASE WHEN RD.IdLotto > 0 THEN AL.DataCarico WHEN RD.IdMatricola > 0 THEN AM.DataCarico END,
                                    DataScadenza = CASE WHEN RD.IdLotto > 0 THEN AL.DataScadenza WHEN RD.IdMatricola > 0 THEN AM.DataScadenza END,
                                    Riferimento = CASE WHEN RD.IdLotto > 0 THEN AL.Riferimento WHEN RD.IdMatricola > 0 THEN AM.Riferimento END,
                                    NrDettaglioMovLink = CAST(ROW_NUMBER() OVER (PARTITION BY RD.IdDoc, RD.IdRiga ORDER BY RD.IdDoc, RD.IdRiga) As Int),
                                    NrRigaDettaglioFiltrato = CAST(ROW_NUMBER() OVER (PARTITION BY RD.IdDoc, RD.IdRiga ORDER BY RD.IdDoc, RD.IdRiga) As Int)
                            FROM " + tabellaTempRigheDettagli.TableName + @" RD
                            INNER JOIN " + tmpRigheArticoli.TableName + @" RA ON RD.IdDoc = RA.IdDoc AND RD.IdRiga = RA.IdRiga 
                            INNER JOIN ATTDocRighe R ON RA.IdDoc = R.IdDoc AND RA.IdRiga = R.IdRiga
                            LEFT OUTER JOIN MAGAnagraficaLotti AL ON RD.IdLotto = AL.IdLotto
                            LEFT OUTER JOIN MAGAnagraficaMatricole AM ON RD.IdMatricola = AM.IdMatricola
                            LEFT OUTER JOIN MAGCoordinate CX ON RD.IdCoordinataX = CX.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CY ON RD.IdCoordinataY = CY.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CZ ON RD.IdCoordinataZ = CZ.IdCoordinata
                            LEFT OUTER JOIN MAGCoordinate CW ON RD.IdCoordinataW = CW.IdCoordinata
                            
                            CROSS APPLY DBO.FUNFattoreConversioneBase(RA.CodiceArticolo,R.CodUnMis,0) FC 
                            WHERE RD.NrDettaglio = 2";
            
            // Copies the NrDettaglio = 2 details with the same rules and joins. The only
            // difference is that NrDettaglioMovLink and NrRigaDettaglioFiltrato receive the same
            // per-row number as NrDettaglioMov, so the nth detail of a row carries n in all three.
            // In both INSERTs, the linked document and row are the detail's own IdDoc and IdRiga,
            // with TipoDocumentoCollegato fixed at 2.
            db.ExecuteCommand(query);

            // Called only after both INSERTs, so it covers the rows of both NrDettaglio values.
            Refresh(tabellaDettagliMovimentazione);
        }
        
        
        /// <summary>
        /// Builds three parallel lists: table names, key columns and generic entity types. Position
        /// i in each list describes the same table, so adding or reordering a table means changing
        /// all three lists together. The result holds six tables when creaTmpMorphing is true and
        /// four otherwise, in the order of arrayTempName.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual TempTable[] CreaTempTable(bool creaTmpMorphing)
        {
            String[] arrayTempName;
            // The two extra names appear only in morphing mode; the first four names are the same
            // in both modes.
            if (creaTmpMorphing)
            {
                arrayTempName = new String[] {
                    "TMPRigheArticoli",
                    "MAGArticoli",
                    "Anagrafiche",
                    "TMPATTDocRighe",
                    "DocumentMorphingDocumenti",
                    "DocumentMorphingDettagliEvadibili"                    
                };
            }
            else
            {
                arrayTempName = new String[] {
                    "TMPRigheArticoli",
                    "MAGArticoli",
                    "Anagrafiche",
                    "TMPATTDocRighe"
                };
            }
            
            string[] arrayTempNameKeys;
            if (creaTmpMorphing)
            {
                string ordinamentoSp;
                // Reads pickingListEntity.Ordinamento from the instance. Only 0 selects the
                // article-first key, which includes Priorita DESC; any other value orders by
                // document date, number and row.
                if (pickingListEntity.Ordinamento == 0) 
                {
                    ordinamentoSp = "CodArt, Deposito, Priorita DESC, DataPresuntaConsegna, QtaRichiesta, DataDocumento, NumeroDocumento";
                }
                else
                {
                    ordinamentoSp = "DataDocumento, NumeroDocumento, IdDoc, NrRiga";
                }
    
                // The variable ordering key belongs to DocumentMorphingDocumenti, the fifth table.
                // DocumentMorphingDettagliEvadibili is keyed on CodArt.
                arrayTempNameKeys = new String[] {
                    "IdDoc, IdRiga",
                    "CodArt",
                    "IdAnagrafica",
                    "IdDoc, IdRiga",
                    ordinamentoSp,
                    "CodArt"
                };
            }
            else
            {
                arrayTempNameKeys = new String[] {
                    "IdDoc, IdRiga",
                    "CodArt",
                    "IdAnagrafica",
                    "IdDoc, IdRiga"
                };
            }
            
            DataParameters spParameters = new DataParameters();            
            // The stored procedure always receives the flag. The two morphing table-name
            // parameters below are added only when the flag is false, which is exactly when those
            // two tables are left out.
            spParameters.Add(new DataParameter("@CreaTmpMorphing", DataType.Boolean, creaTmpMorphing));
            if (!creaTmpMorphing)
            {
                spParameters.Add(new DataParameter("@TTDocumentMorphingDocumenti", DataType.String, string.Empty));
                spParameters.Add(new DataParameter("@TTDocumentMorphingDettagliEvadibili", DataType.String, string.Empty));
            }

            TempTable[] arrayTmpTables;
            if (creaTmpMorphing)
            {
                    // The type arguments follow arrayTempName one to one: RigheArticoli for
                    // TMPRigheArticoli through DettagliMovimentazioneEvadibili for
                    // DocumentMorphingDettagliEvadibili.
                    arrayTmpTables = 
                        CreateTempTableSP<RigheArticoli, 
                        MAGArticoliPicking, 
                        AnagrafichePicking, 
                        ATTDocRighePicking,
                        RigaDocumentoOrigine,
                        DettagliMovimentazioneEvadibili>(
                        arrayTempName, 
                        "ATTCreaStrutturaTabellePicking", 
                        spParameters, 
                        arrayTempNameKeys);
            }
            else
            {
                // The four-type overload matches the shorter name and key lists; mixing overload
                // and list lengths would pair tables with the wrong types or keys.
                arrayTmpTables = 
                        CreateTempTableSP<RigheArticoli,
                        MAGArticoliPicking, 
                        AnagrafichePicking, 
                        ATTDocRighePicking>(
                        arrayTempName, 
                        "ATTCreaStrutturaTabellePicking", 
                        spParameters, 
                        arrayTempNameKeys);
            }

            return arrayTmpTables;
        }

        /// <summary>
        /// Runs three UPDATEs in one batch. The first keeps IdMovComManuale only when its
        /// ANAMovCommessaTeste head has MovimentoManuale other than 0: with id 57 and a manual head
        /// the value stays 57, and with a non-manual or missing head it becomes 0 through ISNULL.
        /// The second sets IdMovCdcManuale to 0 on non-type-3 rows whose document has an
        /// ANAMovCdcTesta head with MovimentoManuale = 0. Rows with no head keep their value,
        /// because the NULL from the LEFT JOIN fails the WHERE. The third applies the first rule to
        /// IdMovCdcDettagliManuale against ANAMovCdcTesta.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void AggiornaAnaliticaManuale(TempTable tmpDocumentMorphing)
        {
            string sqlCodice = @"-- Guardo se la testa relativa alla riga ha un movimento analitico per commessa manuale
                            UPDATE T 
                            SET IdMovComManuale = ISNULL((SELECT CASE MovimentoManuale WHEN 0 THEN 0 ELSE IdMovCommessa END FROM ANAMovCommessaTeste WHERE IdMovCommessa = T.IdmovcomManuale),0)  
                            FROM " + tmpDocumentMorphing.TableName + @" t 
         

                            -- Guardo se il movimento analitico per CDC collegato alla riga ? manuale
                            UPDATE T
                            SET IdMovCdcManuale = 0
                            FROM " + tmpDocumentMorphing.TableName + @" t 
                            LEFT JOIN ANAMovCdcTesta CDC ON (t.IdDoc = CDC.IdDoc AND t.TipoDocumento = CDC.TipoDocumento)
                            WHERE TipoRiga <> 3 AND CDC.MovimentoManuale = 0
    
                             -- Guardo se la testa relativa alla riga ha un movimento analitico per centri di costo a dettaglio manuale
                            UPDATE T
                            SET IdMovCdcDettagliManuale  = ISNULL((SELECT CASE MovimentoManuale WHEN 0 THEN 0 ELSE IdMovCdc END FROM ANAMovCdcTesta WHERE IdMovCdc = T.IdMovCdcDettagliManuale),0)
                            FROM " + tmpDocumentMorphing.TableName + @" T";

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlCodice);
        }

        /// <summary>
        /// Sets RigheAgenti to the number of ATTDocRigheAgenti rows sharing IdDoc and IdRiga. COUNT
        /// gives 0, not NULL, when there are none. Rows with TipoRiga 3 keep their existing value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void AggiornaRigheAgenti(TempTable tmpDocumentMorphing)
        {
            // Aggiorna il campo RigheAgenti
            string sqlCodice = @"UPDATE T
                                    SET RigheAgenti =   (SELECT Count(ATTDocRigheAgenti.IdRiga)
                                                            FROM ATTDocRigheAgenti
                                                            WHERE ATTDocRigheAgenti.IdDoc = T.IdDoc
                                                            AND ATTDocRigheAgenti.IdRiga = T.IdRiga)
                            FROM " + tmpDocumentMorphing.TableName + @" t
                            WHERE TipoRiga <> 3";

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlCodice);
        }
        
        /// <summary>
        /// Acts only when ImportaNoteCollegate in STDParametriAzienda is 1; with 0 or NULL the
        /// batch changes nothing. It then deletes TipoRiga 3 rows whose LinkCodArtPadre does not
        /// match the IdRiga of a TipoRiga 1 row in the same document. For example, a type-3 row
        /// linked to row 4 survives only if row 4 of its document is type 1 in the table. A matched
        /// IdRiga of 0 is treated like no match. The semicolon before WITH ends the IF batch
        /// statement so the CTE parses.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void EseguiImportaNoteCollegate(TempTable tmpDocumentMorphing)
        {
            string sqlCodice = @"DECLARE @ImportaNoteCollegate BIT
                            SELECT @ImportaNoteCollegate = ImportaNoteCollegate FROM STDParametriAzienda
                            IF @ImportaNoteCollegate = 1
                            BEGIN
                                ;WITH ArticoliCollegati(IdDoc,IdRiga)
                                    AS (
                                        SELECT IdDoc,IdRiga FROM " + tmpDocumentMorphing.TableName + @" WHERE TipoRiga = 1
                                    )

                                DELETE T
                                FROM " + tmpDocumentMorphing.TableName + @" T
                                LEFT JOIN ArticoliCollegati A ON T.IdDoc = A.IdDoc AND T.LinkCodArtPadre = A.IdRiga
                                WHERE T.TipoRiga = 3 AND isnull(A.IdRiga,0) = 0 
                            END";

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlCodice);
        }
    }
}
