/*
 * Copies the lot, serial, location and variant breakdown of a production document's rows into the
 * table named by DettagliMovimentazioneRighe.TableName, and builds the header of a production
 * advancement stock movement. RiempiTabellaDettagliMovimentazioneRighe runs three SQL statements
 * in order on one parameter set. A scalar query picks a detail number, and two inserts then read
 * the rows staged in the table named by RigheDettagliateRigheTempTable.TableName. The first insert
 * copies existing movement rows that match a staged row, and the second adds staged combinations
 * that have no matching movement row yet.
 * CompilaTesta_MovimentoMagazzinoAvanzamentoOrdineProduzione reads header fields from the selected
 * rows of a caller-named table.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using System;
using System.Linq;
using System.Text;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Expects the staged table to hold rows keyed by row Sequenza plus lot, serial, four
        /// coordinates, five variants and Attributo, each with a Qta. Both inserts take only the
        /// detail number found by the first query, so other details of the document get no rows
        /// here.
        /// </summary>
        protected void RiempiTabellaDettagliMovimentazioneRighe(Int32 idDocumento)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            DataParameters pars = new DataParameters();
            // One parameter collection serves all three statements, and later parameters are added
            // to it rather than replacing it.
            pars.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));

            sb.Clear();
            // Finds which detail of the document's rows is the one to unload stock from. TOP 1
            // returns a single value even when several rows qualify.
            sb.Append("SELECT TOP 1 NrDettaglioDepositoDaScaricare = DR.NrDettaglio ");
            sb.Append("FROM PRDDocTeste T ");
            sb.Append("LEFT OUTER JOIN PRDDocRighe R ON R.IdDoc = T.IdDoc ");
            sb.Append("LEFT OUTER JOIN PRDDocDettaglioRighe DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            sb.Append("WHERE T.IdDoc = @IdDocumento AND ");
            // Without WIP picking, the detail numbered 1 is used. With WIP picking, a detail whose
            // stock causal has FlagQtaDisponibile = 1 is used. For example, PrelievoWIP = 1 and a
            // detail 2 with such a causal gives 2.
            sb.Append("((T.PrelievoWIP = 0 AND DR.NrDettaglio = 1) OR (T.PrelievoWIP = 1 AND C.FlagQtaDisponibile = (1)))  ");

            Int32 nrDettaglioDepositoDaScaricare = db.ExecuteScalar<int>(sb.ToString(), pars);
            // Added only after the scalar query has run, because the query computes this value;
            // both inserts filter on it.
            pars.Add(new DataParameter("@NrDettaglioDepositoDaScaricare", DataType.Int, nrDettaglioDepositoDaScaricare));

            sb.Clear();
            // First insert: existing movement rows of the chosen detail that match a staged row on
            // every key are copied, keeping their own NrDettaglioMov and ids.
            sb.Append("INSERT INTO " + DettagliMovimentazioneRighe.TableName + " ");
            sb.Append("(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
            sb.Append("IdMatricola, IdLotto, ");
            sb.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sb.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("Attributo, CodCommessa, CodSottoCommessa,  RigaSostituita, ");
            sb.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            sb.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita) ");
            sb.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
            sb.Append("DM.NrDettaglioMov, ");
            // The quantity always comes from the staged row, not from the movement row, and the
            // base quantity is set to the same value.
            sb.Append("QtaDettaglio = J.Qta, QtaDettaglioBase = J.Qta, ");
            sb.Append("DM.FattoreConversione, ");
            sb.Append("DM.IdMatricola, DM.IdLotto, ");
            sb.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sb.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            // Anno falls back from the lot's year to the serial's year, and to 0 when neither
            // registry row exists.
            sb.Append("DettaglioSostituzione = CAST(0 As int),AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            // DettaglioFittizioDaImportazione = 0 marks these rows as copies of existing movement
            // rows, unlike those added by the second insert.
            sb.Append("DettaglioFittizioDaImportazione = CAST(0 As int), TipoDocumentoCollegato = CAST(0 As int), IdRigaDocumentoCollegata = CAST(0 As int), IdDocumentoCollegato = CAST(0 As int), ");
            // Each descriptive field prefers the lot registry value and falls back to the serial
            // registry value.
            sb.Append("DescrizioneDettaglio = ISNULL(AL.Descrizione, AM.Descrizione), IdAnagrafica = ISNULL(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica, 0)), ");
            sb.Append("DataProduzione = ISNULL(AL.DataProduzione, AM.DataProduzione), DataCarico = ISNULL(AL.DataCarico, AM.DataCarico), ");
            sb.Append("DataScadenza = ISNULL(AL.DataScadenza, AM.DataScadenza), Riferimento = ISNULL(AL.Riferimento, AM.Riferimento), StatoQualita = ISNULL(AL.StatoQualita, AM.StatoQualita) ");
            sb.Append("FROM PRDDocDettaglioMovimentazione DM ");
            sb.Append("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            // The inner join keeps only movement rows that also have a matching row in
            // PRDDocDettaglioEvasione.
            sb.Append("INNER JOIN PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sb.Append("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            // Matching needs every id to be equal. Attributo is compared through ISNULL, so a NULL
            // on one side and an empty string on the other count as equal.
            sb.Append("INNER JOIN " + RigheDettagliateRigheTempTable.TableName + " J ON R.Sequenza = J.Sequenza AND DM.IdLotto = J.IdLotto AND DM.IDMatricola = J.IDMatricola AND DM.IdCoordinataX = J.IdCoordinataX AND DM.IdCoordinataY = J.IdCoordinataY AND DM.IdCoordinataZ = J.IdCoordinataZ AND DM.IdCoordinataW = J.IdCoordinataW AND DM.IdVariante1 = J.IdVariante1 AND DM.IdVariante2 = J.IdVariante2 AND DM.IdVariante3 = J.IdVariante3 AND DM.IdVariante4 = J.IdVariante4 AND DM.IdVariante5 = J.IdVariante5 AND ISNULL(DM.Attributo,'') = ISNULL(J.Attributo,'') ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            // Only the detail number found by the first query is copied.
            sb.Append("WHERE DM.IdDoc = @IdDocumento AND DR.NrDettaglio = @NrDettaglioDepositoDaScaricare ");
            // Grouping on every selected expression plus the joined descriptions merges result
            // rows that are identical in these columns. For example, several evasione rows joined
            // to one movement row give a single inserted row.
            sb.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
            sb.Append("DM.NrDettaglioMov, ");
            sb.Append("J.Qta, DM.FattoreConversione, ");
            sb.Append("DM.IdMatricola, DM.IdLotto, ");
            sb.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sb.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, ");
            sb.Append("R.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna,  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
            sb.Append("CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
            sb.Append("V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
            sb.Append("C.FlagQtaDisponibile, ");
            sb.Append("AL.Descrizione, AM.Descrizione, AL.IdAnagrafica, AM.IdAnagrafica, AL.DataProduzione, AM.DataProduzione, AL.DataCarico, AM.DataCarico, ");
            sb.Append("AL.DataScadenza, AM.DataScadenza, AL.Riferimento, AM.Riferimento, AL.StatoQualita, AM.StatoQualita, ");
            sb.Append("J.IdMatricola, J.IdLotto, J.IdCoordinataX, J.IdCoordinataY, J.IdCoordinataZ, J.IdCoordinataW, J.IdVariante1, J.IdVariante2, J.IdVariante3, J.IdVariante4, J.IdVariante5 ");

            db.ExecuteCommand(sb.ToString(), pars);

            sb.Clear();
            // The leading semicolon ends any previous statement, which T-SQL requires before WITH.
            // The CTE finds the highest NrDettaglioMov already used per document, row and detail.
            sb.Append("; WITH CTE_MAXNrDettaglioMov AS ( ");
            sb.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, MAXNrDettaglioMov = ISNULL(MAX(DM.NrDettaglioMov), 0) ");
            sb.Append("FROM PRDDocDettaglioMovimentazione DM ");
            sb.Append("WHERE DM.IdDoc = @IdDocumento AND ( ");
            // Only movement rows with at least one non-zero id or a non-empty Attributo count
            // toward this maximum.
            sb.Append("    DM.IdLotto <> 0 OR ");
            sb.Append("    DM.IDMatricola <> 0 OR ");
            sb.Append("    DM.IdCoordinataX <> 0 OR ");
            sb.Append("    DM.IdCoordinataY <> 0 OR ");
            sb.Append("    DM.IdCoordinataZ <> 0 OR ");
            sb.Append("    DM.IdCoordinataW <> 0 OR ");
            sb.Append("    DM.IdVariante1 <> 0 OR ");
            sb.Append("    DM.IdVariante2 <> 0 OR ");
            sb.Append("     DM.IdVariante3 <> 0 OR ");
            sb.Append("    DM.IdVariante4 <> 0 OR ");
            sb.Append("    DM.IdVariante5 <> 0 OR ");
            sb.Append("    ISNULL(DM.Attributo, '') <> '') ");
            sb.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio) ");



            // Second insert: staged rows with no existing movement row for the same document row
            // and the same keys are added as new movement details.
            sb.Append("INSERT INTO " + DettagliMovimentazioneRighe.TableName + " ");
            sb.Append("(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
            sb.Append("IdMatricola, IdLotto, ");
            sb.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sb.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            sb.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            sb.Append("Attributo, CodCommessa, CodSottoCommessa,  RigaSostituita, ");
            sb.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            sb.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita) ");
            sb.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
            // New numbers continue after the maximum from the CTE. For example, if that maximum is
            // 3 and two new rows fall in the same partition, they get 4 and 5. With no CTE match
            // the maximum counts as 0, so numbering starts at 1.
            sb.Append("NrDettaglioMov = (ISNULL(CTE.MAXNrDettaglioMov,0) + ROW_NUMBER() OVER (PARTITION BY CTE.IdDoc, CTE.IdRiga, CTE.NrDettaglio ORDER BY CTE.IdDoc, CTE.IdRiga, CTE.NrDettaglio)), ");
            sb.Append("QtaDettaglio = J.Qta, QtaDettaglioBase = J.Qta, ");
            sb.Append("DM.FattoreConversione, ");
            // The ids come from the staged row, because no movement row with these keys exists
            // yet.
            sb.Append("J.IdMatricola, J.IdLotto, ");
            sb.Append("J.IdCoordinataX, J.IdCoordinataY, J.IdCoordinataZ, J.IdCoordinataW, ");
            sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            // The new rows are never marked as replaced rows.
            sb.Append("J.IdVariante1, J.IdVariante2, J.IdVariante3, J.IdVariante4, J.IdVariante5, J.Attributo, DM.CodCommessa, DM.CodSottoCommessa, RigaSostituita = CAST(0 As bit), ");
            sb.Append("DettaglioSostituzione = CAST(0 As int),AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            // DettaglioFittizioDaImportazione = 1 marks these rows as created from staged data
            // rather than copied.
            sb.Append("DettaglioFittizioDaImportazione = CAST(1 As int), TipoDocumentoCollegato = CAST(0 As int), IdRigaDocumentoCollegata = CAST(0 As int), IdDocumentoCollegato = CAST(0 As int), ");
            // A non-empty description from the staged row wins; otherwise the lot, then the
            // serial, description is used. The three date fields below follow the same rule.
            sb.Append("DescrizioneDettaglio = CASE WHEN ISNULL(J.Descrizione,'') <> '' THEN J.Descrizione ELSE ISNULL(AL.Descrizione, AM.Descrizione) END, ");
            sb.Append("IdAnagrafica = ISNULL(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica, 0)), ");
            sb.Append("DataProduzione = CASE WHEN ISNULL(J.DataProduzione,'') <> '' THEN J.DataProduzione ELSE ISNULL(AL.DataProduzione, AM.DataProduzione) END, ");
            sb.Append("DataCarico = CASE WHEN ISNULL(J.DataCarico,'') <> '' THEN J.DataCarico ELSE ISNULL(AL.DataCarico, AM.DataCarico) END, ");
            sb.Append("DataScadenza = CASE WHEN ISNULL(J.DataScadenza,'') <> '' THEN J.DataScadenza ELSE ISNULL(AL.DataScadenza, AM.DataScadenza) END, ");
            sb.Append("Riferimento = ISNULL(AL.Riferimento, AM.Riferimento), StatoQualita = ISNULL(AL.StatoQualita, AM.StatoQualita) ");
            sb.Append("FROM " + RigheDettagliateRigheTempTable.TableName + " J ");
            // The staged row is tied to a document row through Sequenza, limited to this document.
            sb.Append("LEFT OUTER JOIN PRDDocRighe R ON R.IdDoc = @IdDocumento AND R.Sequenza = J.Sequenza ");
            sb.Append("LEFT OUTER JOIN PRDDocDettaglioRighe DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            // FattoreConversione, commessa fields and the link numbers are taken from the existing
            // movement rows of the same detail.
            sb.Append("LEFT OUTER JOIN PRDDocDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sb.Append("LEFT OUTER JOIN PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // DMJ looks for an existing movement row on the same document row with identical keys.
            // The WHERE clause keeps only staged rows for which no such row was found.
            sb.Append("LEFT OUTER JOIN PRDDocDettaglioMovimentazione DMJ ON DMJ.IdDoc = @IdDocumento AND R.IdRiga = DMJ.IdRiga AND J.IdLotto = DMJ.IdLotto AND J.IDMatricola = DMJ.IDMatricola AND J.IdCoordinataX = DMJ.IdCoordinataX AND J.IdCoordinataY = DMJ.IdCoordinataY AND J.IdCoordinataZ = DMJ.IdCoordinataZ AND J.IdCoordinataW = DMJ.IdCoordinataW AND J.IdVariante1 = DMJ.IdVariante1 AND J.IdVariante2 = DMJ.IdVariante2 AND J.IdVariante3 = DMJ.IdVariante3 AND J.IdVariante4 = DMJ.IdVariante4 AND J.IdVariante5 = DMJ.IdVariante5 AND ISNULL(J.Attributo,'') = ISNULL(DMJ.Attributo,'') ");
            // Joined on the detail key of DM, so the offset from the CTE is per document, row and
            // detail.
            sb.Append("LEFT OUTER JOIN CTE_MAXNrDettaglioMov CTE ON DM.IdDoc = CTE.IdDoc AND DM.IdRiga = CTE.IdRiga AND DM.NrDettaglio = CTE.NrDettaglio  ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON J.IdLotto = AL.IdLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON J.IdMatricola = AM.IdMatricola ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON J.IdCoordinataX = CX.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON J.IdCoordinataY = CY.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON J.IdCoordinataZ = CZ.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON J.IdCoordinataW = CW.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON J.IdVariante1 = V1.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON J.IdVariante2 = V2.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON J.IdVariante3 = V3.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON J.IdVariante4 = V4.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON J.IdVariante5 = V5.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            // The filter on DR.NrDettaglio also drops staged rows whose Sequenza has no document
            // row or no detail with the chosen number, because DR is NULL for them.
            sb.Append("WHERE ISNULL(DMJ.Iddoc,0) = 0 AND DR.NrDettaglio = @NrDettaglioDepositoDaScaricare ");

            // The grouping covers every selected or joined column, including the DMJ and CTE
            // columns, so only rows identical in all of them are merged before ROW_NUMBER numbers
            // them.
            sb.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, J.Qta, DM.FattoreConversione, DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sb.Append("DM.CodCommessa, DM.CodSottoCommessa, ");
            sb.Append("AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, C.FlagQtaDisponibile, ");
            sb.Append("AL.Descrizione, AM.Descrizione, AL.IdAnagrafica, AM.IdAnagrafica, AL.DataProduzione, AM.DataProduzione, AL.DataCarico, AM.DataCarico, AL.DataScadenza, AM.DataScadenza, AL.Riferimento, AM.Riferimento, AL.StatoQualita, AM.StatoQualita, ");
            sb.Append("J.IdMatricola, J.IdLotto, J.IdCoordinataX, J.IdCoordinataY, J.IdCoordinataZ, J.IdCoordinataW, J.IdVariante1, J.IdVariante2, J.IdVariante3, J.IdVariante4, J.IdVariante5, J.Attributo, J.Descrizione, J.DataScadenza, J.DataProduzione, J.DataCarico, ");
            sb.Append("DMJ.IdDoc, DMJ.IdRiga, DMJ.IdLotto, DMJ.IDMatricola, DMJ.IdCoordinataX, DMJ.IdCoordinataY, DMJ.IdCoordinataZ, DMJ.IdCoordinataW, DMJ.IdVariante1, DMJ.IdVariante2, DMJ.IdVariante3, DMJ.IdVariante4, DMJ.IdVariante5, DMJ.Attributo, ");
            sb.Append("CTE.IdDoc, CTE.IdRiga, CTE.NrDettaglio ,CTE.MAXNrDettaglioMov ");

            db.ExecuteCommand(sb.ToString(), pars);
        }

        /// <summary>
        /// Returns a header with DataRegistrazione set. For Versamento its fields are read from the
        /// selected rows of tableName; for any other advancement type the header is a new,
        /// otherwise unfilled instance.
        /// </summary>
        protected MovimentoMagazzinoAvanzamentoOrdineProduzione CompilaTesta_MovimentoMagazzinoAvanzamentoOrdineProduzione(Enum.TipoAvanzamento tipoAvanzamento, string tableName, DateTime dataRegistrazione)
        {
            MovimentoMagazzinoAvanzamentoOrdineProduzione headerTable = new MovimentoMagazzinoAvanzamentoOrdineProduzione();
            DataDB db = DataDBFactory.DBCreate();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            DataParameters pars = new DataParameters();
            if (tipoAvanzamento == Enum.TipoAvanzamento.Versamento)
            {
                // The aliases rename the finished-product load causal and deposit to Causale and
                // Deposito, and the scrap deposit and scrap causal columns to their Sfrido names.
                // The advancement type is returned as a constant column.
                sb.Append("SELECT TipoAvanzamento = @TipoAvanzamento, IdDoc, Causale = CodCausaleCaricoPF, Deposito = CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, ValorizConsuntivoFasi, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, Prelievo = PrelievoWIP, GeneraAnaliticaComPrelVers, ");
                sb.Append("CodDepSfrido As DepositoSfrido, CodDepSfrido_GestisceUbicazioni As DepositoSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate As DepositoSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative As DepositoSfrido_UbicazioniFacoltative, ");
                sb.Append("CodCausaleSfrido As CausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile As CausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep As CausaleSfrido_MovDaDepADep, TipoValorizzazioneAnalitica, ForzaChiusura ");
                sb.AppendFormat("FROM {0} ", tableName);
                // Only selected rows are read. Grouping on every header column turns many selected
                // rows that share the same header values into one result row.
                sb.Append("WHERE IsSelected <> 0 GROUP BY IdDoc, CodCausaleCaricoPF, CodDepCaricoPF, NumeroDocumento, ValorizConsuntivo, ValorizConsuntivoFasi, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, PrelievoWIP, GeneraAnaliticaComPrelVers, ");
                sb.Append("CodDepSfrido, CodDepSfrido_GestisceUbicazioni, CodDepSfrido_NumeroCoordinate, CodDepSfrido_UbicazioniFacoltative, CodCausaleSfrido, CodCausaleSfrido_FlagQtaDisponibile, CodCausaleSfrido_MovDaDepADep, TipoValorizzazioneAnalitica, ForzaChiusura ");

                // Supplies the value that the query returns as the TipoAvanzamento column.
                pars.Add(new DataParameter("TipoAvanzamento", DataType.Int, tipoAvanzamento));
                headerTable = db.ExecuteRead<MovimentoMagazzinoAvanzamentoOrdineProduzione>(sb.ToString(), pars);
            }
            // The registration date is set whichever branch ran, overwriting any value read from
            // the table.
            headerTable.DataRegistrazione = dataRegistrazione;
            return headerTable;
        }
    }
}
