/*
 * Fills the table named by DettagliMovimentazioneTeste.TableName for one line of a production
 * document, using two INSERT…SELECT statements that run on one database object with one parameter
 * set. The first statement copies the line's movement rows from
 * PRDDocTesteDettaglioMovimentazione. It copies only rows that match a row of
 * RigheDettagliateTestaTempTable on every lot, serial, coordinate, variant and attribute key, and
 * takes the quantity from that row. The second statement adds the temp-table rows that match no
 * movement row of the line, flags them with DettaglioFittizioDaImportazione = 1, and numbers them
 * after the highest existing NrDettaglioMov. The temp table is only read here: if it is empty,
 * neither statement inserts anything.
 */
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using ProduzioneAvanzataEntity = Pellarex.ProduzioneAvanzata;


namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Both commands are filtered by the same document id and line id. The temp table is joined
        /// as a whole, without any filter on its own columns.
        /// </summary>
        protected void RiempiTabellaDettagliMovimentazioneTeste(int idDocumento, int idRiga)
        {
            DataDB database = DataDBFactory.DBCreate();
            StringBuilder Query = new StringBuilder();
            // One parameter collection serves both statements, so each statement may only
            // reference @IdDocumento and @IdRiga.
            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            
            
            Query.Clear();
            // INSERT…SELECT maps columns by position. Any column added to this list needs a
            // matching expression at the same position in the SELECT, and in the second
            // statement's lists too.
            Query.Append("INSERT INTO " + DettagliMovimentazioneTeste.TableName + " ");
            Query.Append("(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
            Query.Append("IdMatricola, IdLotto, ");
            Query.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            Query.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            Query.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            Query.Append("Attributo, CodCommessa, CodSottoCommessa,  RigaSostituita, ");
            Query.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            Query.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita, ");
            Query.Append("QtaNonFatturata, QtaNonFatturataBase) ");

            Query.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            // The temp-table quantity replaces the movement quantity in both the base and the
            // converted column. The original conversion factor is still copied unchanged from DM.
            Query.Append("QtaDettaglio = J.Qta, QtaDettaglioBase = J.Qta, ");
            Query.Append("DM.FattoreConversione, ");
            Query.Append("DM.IdMatricola, DM.IdLotto, ");
            
            Query.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            Query.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            Query.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
            // Null attribute and job codes are stored as empty strings, so later comparisons that
            // use ISNULL(…,'') treat null and empty the same way.
            Query.Append("Attributo = ISNULL(DM.Attributo,''), CodCommessa = ISNULL(DM.CodCommessa,''), CodSottoCommessa = ISNULL(DM.CodSottoCommessa,''),  DM.RigaSostituita, ");
            // Copied rows are never marked as substitution, imported or linked rows. These columns
            // always get the constant 0.
            Query.Append("DettaglioSostituzione = CAST(0 As int),");
            // The year comes from the lot master first, then the serial master, then 0. For
            // example, a row with no lot and a serial of year 2 gets Anno = 2.
            Query.Append("AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, ");
            Query.Append("DettaglioFittizioDaImportazione = CAST(0 As int), TipoDocumentoCollegato = CAST(0 As int), IdRigaDocumentoCollegata = CAST(0 As int), IdDocumentoCollegato = CAST(0 As int), ");
            // Each descriptive column prefers the lot master and falls back to the serial master.
            // IdAnagrafica becomes 0 when neither master has a value, while the other columns here
            // can stay null.
            Query.Append("DescrizioneDettaglio = ISNULL(AL.Descrizione, AM.Descrizione), IdAnagrafica = ISNULL(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica, 0)), ");
            Query.Append("DataProduzione = ISNULL(AL.DataProduzione, AM.DataProduzione), DataCarico = ISNULL(AL.DataCarico, AM.DataCarico), ");
            Query.Append("DataScadenza = ISNULL(AL.DataScadenza, AM.DataScadenza), Riferimento = ISNULL(AL.Riferimento, AM.Riferimento), StatoQualita = ISNULL(AL.StatoQualita, AM.StatoQualita), ");
            Query.Append("QtaNonFatturata = CAST(0 As decimal(19,8)), QtaNonFatturataBase = CAST(0 As decimal(19,8)) ");

            Query.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
            
            // Because these are inner joins, a movement row is copied only if it has a detail row
            // and at least one evasione row. Several evasione rows repeat the movement row, and
            // the GROUP BY below merges those repeats again.
            Query.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            Query.Append("INNER JOIN PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            Query.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc AND DR.IdRiga = @IdRiga ");

            // These master lookups are keyed on the movement row's ids. They supply the codes and
            // descriptions that the temp-table match compares against.
            Query.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            Query.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            // A movement row matches a temp-table row only when every id is equal and the master
            // code or description for each id equals the text held in the temp table. Null and
            // empty text count as equal. For example, IdLotto 5 with lot code A matches only a
            // temp row with IdLotto 5 and Lotto A.
            Query.Append("INNER JOIN " + RigheDettagliateTestaTempTable.TableName + " J ");
            Query.Append("ON  DM.IdLotto = J.IdLotto AND ISNULL(AL.CodLotto, '') = ISNULL(J.Lotto, '') ");
            Query.Append("AND DM.IDMatricola = J.IDMatricola AND ISNULL(AM.CodMatricola, '') = ISNULL(J.Matricola, '') ");
            Query.Append("AND DM.IdCoordinataX = J.IdCoordinataX AND ISNULL(CX.Descrizione, '') = ISNULL(J.CoordinataX, '') ");
            Query.Append("AND DM.IdCoordinataY = J.IdCoordinataY AND ISNULL(CY.Descrizione, '') = ISNULL(J.CoordinataY, '') ");
            Query.Append("AND DM.IdCoordinataZ = J.IdCoordinataZ AND ISNULL(CZ.Descrizione, '') = ISNULL(J.CoordinataZ, '') ");
            Query.Append("AND DM.IdCoordinataW = J.IdCoordinataW AND ISNULL(CW.Descrizione, '') = ISNULL(J.CoordinataW, '') ");
            Query.Append("AND DM.IdVariante1 = J.IdVariante1 AND ISNULL(V1.Descrizione, '') = ISNULL(J.Variante1, '') ");
            Query.Append("AND DM.IdVariante2 = J.IdVariante2 AND ISNULL(V2.Descrizione, '') = ISNULL(J.Variante2, '') ");
            Query.Append("AND DM.IdVariante3 = J.IdVariante3 AND ISNULL(V3.Descrizione, '') = ISNULL(J.Variante3, '') ");
            Query.Append("AND DM.IdVariante4 = J.IdVariante4 AND ISNULL(V4.Descrizione, '') = ISNULL(J.Variante4, '') ");
            Query.Append("AND DM.IdVariante5 = J.IdVariante5 AND ISNULL(V5.Descrizione, '') = ISNULL(J.Variante5, '') ");
            Query.Append("AND ISNULL(DM.Attributo, '') = ISNULL(J.Attributo, '')");
            

            Query.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            // Only the requested line of the requested document is read. The line id is also
            // repeated in the join to PRDDocTeste.
            Query.Append("WHERE DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");

            // Grouping on every selected expression collapses the duplicates produced by the
            // joins. J.Qta is part of the key, so temp rows with different quantities still
            // produce separate output rows.
            Query.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            Query.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, J.Qta, DM.FattoreConversione, ");
            Query.Append("DM.IdMatricola, DM.IdLotto, ");
            Query.Append("DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            
            Query.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            Query.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
            Query.Append("ISNULL(DM.Attributo,''), ISNULL(DM.CodCommessa,''), ISNULL(DM.CodSottoCommessa,''), ");
            Query.Append("DM.RigaSostituita, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), ");
            Query.Append("CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, ");
            Query.Append("V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, ");
            Query.Append("C.FlagQtaDisponibile, ");
            Query.Append("AL.Descrizione, AM.Descrizione, AL.IdAnagrafica, AM.IdAnagrafica, AL.DataProduzione, AM.DataProduzione, AL.DataCarico, AM.DataCarico, ");
            Query.Append("AL.DataScadenza, AM.DataScadenza, AL.Riferimento, AM.Riferimento, AL.StatoQualita, AM.StatoQualita ");
            // The first statement runs on its own. The second statement reads
            // PRDDocTesteDettaglioMovimentazione rather than the table written here.
            database.ExecuteCommand(Query.ToString(), parameters);


            //Aggiungo quegli elementi per cui i lotti/matricole non sono presenti nel documento:
            Query.Clear();
            // The leading semicolon ends any previous statement, as T-SQL requires before WITH.
            // The CTE exists only for the INSERT that follows. Per detail of the document, it
            // finds the highest NrDettaglioMov among movement rows that carry at least one
            // non-zero id or a non-empty attribute. Rows with none of these do not count.
            Query.Append(@"; WITH CTE_MAXNrDettaglioMov AS ( 
SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, MAXNrDettaglioMov = ISNULL(MAX(DM.NrDettaglioMov), 0)
FROM PRDDocTesteDettaglioMovimentazione DM
WHERE DM.IdDoc = @IdDocumento AND ( 
    DM.IdLotto <> 0 OR
    DM.IDMatricola <> 0 OR 
    DM.IdCoordinataX <> 0 OR 
    DM.IdCoordinataY <> 0 OR 
    DM.IdCoordinataZ <> 0 OR 
    DM.IdCoordinataW <> 0 OR 
    DM.IdVariante1 <> 0 OR 
    DM.IdVariante2 <> 0 OR 
    DM.IdVariante3 <> 0 OR 
    DM.IdVariante4 <> 0 OR 
    DM.IdVariante5 <> 0 OR 
    ISNULL(DM.Attributo, '') <> '') 
    GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio) "); 

            // This is the same column list as the first statement, in the same order, because the
            // values that follow are matched by position.
            Query.Append("INSERT INTO " + DettagliMovimentazioneTeste.TableName + " ");
            Query.Append("(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
            Query.Append("IdMatricola, IdLotto, ");
            Query.Append("IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            Query.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
            Query.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, ");
            Query.Append("Attributo, CodCommessa, CodSottoCommessa,  RigaSostituita, ");
            Query.Append("DettaglioSostituzione, Lotto, Matricola, CodMatricolaEsterna, Anno, DettaglioFittizioDaImportazione, TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato, ");
            Query.Append("DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita, ");
            Query.Append("QtaNonFatturata, QtaNonFatturataBase) ");

            // New movement numbers continue after the CTE maximum, restarting per IdComando and
            // following the temp table's own line order. For example, a maximum of 3 and two temp
            // rows of one command give 4 and 5. When the CTE has no row for the detail, numbering
            // starts at 1.
            Query.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, NrDettaglioMov = ISNULL(CTE.MAXNrDettaglioMov,0) + ROW_NUMBER() OVER (PARTITION BY J.IdComando ORDER BY J.IdComando, J.IdRiga), ");
            Query.Append("QtaDettaglio = J.Qta, QtaDettaglioBase = J.Qta, ");
            Query.Append("DM.FattoreConversione, ");
            // New rows carry the temp table's lot, serial, coordinate and variant ids. Only the
            // document, line, detail and job fields come from the line's first movement row.
            Query.Append("J.IdMatricola, J.IdLotto, ");
            Query.Append("J.IdCoordinataX, J.IdCoordinataY, J.IdCoordinataZ, J.IdCoordinataW, ");
            Query.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            Query.Append("J.IdVariante1, J.IdVariante2, J.IdVariante3, J.IdVariante4, J.IdVariante5, ");
            // Generated rows are never marked as replaced lines.
            Query.Append("Attributo = ISNULL(J.Attributo,''), CodCommessa = ISNULL(DM.CodCommessa,''), CodSottoCommessa = ISNULL(DM.CodSottoCommessa,''), RigaSostituita = CAST(0 As bit), ");
            // Text typed in the temp table wins. The master code is used only when the temp value
            // is null or empty. The same rule applies to serial, year, description and the three
            // dates below.
            Query.Append("DettaglioSostituzione = CAST(0 As int), Lotto = CASE WHEN Isnull(J.Lotto, '') <> '' THEN J.Lotto ELSE AL.CodLotto END, ");
            Query.Append("Matricola = CASE WHEN Isnull(J.Matricola, '') <> '' THEN J.Matricola ELSE AM.CodMatricola END, ");
            Query.Append("AM.CodMatricolaEsterna, ");
            Query.Append("Anno = CASE WHEN Isnull(J.Anno, 0) <> 0 THEN J.Anno ELSE Isnull(AL.Anno,Isnull(AM.Anno,0)) END, ");
            // A value of 1 marks every row of this statement as generated from the temp table,
            // unlike the 0 set by the first statement.
            Query.Append("DettaglioFittizioDaImportazione = CAST(1 As int), TipoDocumentoCollegato = CAST(0 As int), IdRigaDocumentoCollegata = CAST(0 As int), IdDocumentoCollegato = CAST(0 As int), ");
            Query.Append("DescrizioneDettaglio = CASE WHEN ISNULL(J.Descrizione,'') <> '' THEN J.Descrizione ELSE ISNULL(AL.Descrizione, AM.Descrizione) END, ");
            Query.Append("IdAnagrafica = ISNULL(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica, 0)), ");
            Query.Append("DataProduzione = CASE WHEN ISNULL(J.DataProduzione,'') <> '' THEN J.DataProduzione ELSE ISNULL(AL.DataProduzione, AM.DataProduzione) END, ");
            Query.Append("DataCarico = CASE WHEN ISNULL(J.DataCarico,'') <> '' THEN J.DataCarico ELSE ISNULL(AL.DataCarico, AM.DataCarico) END, ");
            Query.Append("DataScadenza = CASE WHEN ISNULL(J.DataScadenza,'') <> '' THEN J.DataScadenza ELSE ISNULL(AL.DataScadenza, AM.DataScadenza) END, ");
            // Reference and quality state have no temp-table column, so they always come from the
            // lot master and then the serial master.
            Query.Append("Riferimento = ISNULL(AL.Riferimento, AM.Riferimento), StatoQualita = ISNULL(AL.StatoQualita, AM.StatoQualita), ");
            Query.Append("QtaNonFatturata = CAST(0 As decimal(19,8)), QtaNonFatturataBase = CAST(0 As decimal(19,8)) ");

            // The temp table drives this statement, so every unmatched temp row yields at least
            // one output row even when the line has no movement rows.
            Query.Append("FROM " + RigheDettagliateTestaTempTable.TableName + " J ");
            Query.Append("LEFT OUTER JOIN PRDDocTesteDettaglioMovimentazione DM ON DM.IdDoc = @IdDocumento AND DM.IdRiga = @IdRiga ");//c'è il LEFT OUTER Join perchè il documento può non avere nessun dettaglio has materiale per cui J è già pieno di dati ed il documento è completamente vuoto
            // Only the first movement row of the line is joined, so each entered row yields one output row.
            Query.Append("AND NOT EXISTS (SELECT 1 FROM PRDDocTesteDettaglioMovimentazione X WHERE X.IdDoc = DM.IdDoc AND X.IdRiga = DM.IdRiga AND (X.NrDettaglio < DM.NrDettaglio OR (X.NrDettaglio = DM.NrDettaglio AND X.NrDettaglioMov < DM.NrDettaglioMov))) ");
            // Left joins here, unlike the inner joins of the first statement, keep temp rows whose
            // chosen movement row lacks a detail or evasione row.
            Query.Append("LEFT OUTER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            Query.Append("LEFT OUTER JOIN PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            Query.Append("LEFT OUTER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc AND DR.IdRiga = @IdRiga ");
            // The CTE is joined on the chosen movement row's detail. Its per-document scope is
            // narrowed to the requested line by the DM columns.
            Query.Append("LEFT OUTER JOIN CTE_MAXNrDettaglioMov CTE ON DM.IdDoc = CTE.IdDoc AND DM.IdRiga = CTE.IdRiga AND DM.NrDettaglio = CTE.NrDettaglio  ");

            // These lookups are keyed on the temp row's ids, not the movement row's, because the
            // inserted ids come from the temp table.
            Query.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON J.IdLotto = AL.IdLotto ");
            Query.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON J.IdMatricola = AM.IdMatricola ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CX ON J.IdCoordinataX = CX.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CY ON J.IdCoordinataY = CY.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CZ ON J.IdCoordinataZ = CZ.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGCoordinate CW ON J.IdCoordinataW = CW.IdCoordinata ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON J.IdVariante1 = V1.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON J.IdVariante2 = V2.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON J.IdVariante3 = V3.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON J.IdVariante4 = V4.IdVariante ");
            Query.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON J.IdVariante5 = V5.IdVariante ");

            //Questa fa da filtro agli elementi che sono già a documento
            Query.Append("LEFT OUTER JOIN PRDDocTesteDettaglioMovimentazione DMJ ");
            Query.Append("        ON DMJ.IdDoc = @IdDocumento AND ");
            Query.Append("           DMJ.IdRiga = @IdRiga AND ");
            // The comparison is the same as in the first statement, but here AL, AM, CX… are
            // looked up from the temp row's own ids. A temp row whose text disagrees with its own
            // master data never finds DMJ, so it is treated as new.
            Query.Append("           DMJ.IdLotto = J.IdLotto AND ISNULL(AL.CodLotto, '') = ISNULL(J.Lotto, '') AND ");
            Query.Append("           DMJ.IDMatricola = J.IDMatricola AND ISNULL(AM.CodMatricola, '') = ISNULL(J.Matricola, '') AND ");
            Query.Append("           DMJ.IdCoordinataX = J.IdCoordinataX AND ISNULL(CX.Descrizione, '') = ISNULL(J.CoordinataX, '') AND ");
            Query.Append("           DMJ.IdCoordinataY = J.IdCoordinataY AND ISNULL(CY.Descrizione, '') = ISNULL(J.CoordinataY, '') AND ");
            Query.Append("           DMJ.IdCoordinataZ = J.IdCoordinataZ AND ISNULL(CZ.Descrizione, '') = ISNULL(J.CoordinataZ, '') AND ");
            Query.Append("           DMJ.IdCoordinataW = J.IdCoordinataW AND ISNULL(CW.Descrizione, '') = ISNULL(J.CoordinataW, '') AND ");
            Query.Append("           DMJ.IdVariante1 = J.IdVariante1 AND ISNULL(V1.Descrizione, '') = ISNULL(J.Variante1, '') AND ");
            Query.Append("           DMJ.IdVariante2 = J.IdVariante2 AND ISNULL(V2.Descrizione, '') = ISNULL(J.Variante2, '') AND ");
            Query.Append("           DMJ.IdVariante3 = J.IdVariante3 AND ISNULL(V3.Descrizione, '') = ISNULL(J.Variante3, '') AND ");
            Query.Append("           DMJ.IdVariante4 = J.IdVariante4 AND ISNULL(V4.Descrizione, '') = ISNULL(J.Variante4, '') AND ");
            Query.Append("           DMJ.IdVariante5 = J.IdVariante5 AND ISNULL(V5.Descrizione, '') = ISNULL(J.Variante5, '') AND ");
            Query.Append("           ISNULL(DMJ.Attributo, '') = ISNULL(J.Attributo, '')");
            
            

            // Only C.FlagQtaDisponibile is referenced from this join, and only in the GROUP BY.
            Query.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            Query.Append("WHERE ISNULL(DMJ.Iddoc,0) = 0 "); //Prendo solo gli elementi che non sono già presenti nel documento

            // Grouping merges the repeats caused by multiple detail, evasione or DMJ matches
            // before ROW_NUMBER runs, because window functions are evaluated after GROUP BY. So
            // each distinct grouped row takes exactly one movement number.
            Query.Append("GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, J.Qta, DM.FattoreConversione, DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            Query.Append("ISNULL(DM.CodCommessa, ''), ISNULL(DM.CodSottoCommessa, ''), ");
            Query.Append("AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, C.FlagQtaDisponibile, ");
            Query.Append("AL.Descrizione, AM.Descrizione, AL.IdAnagrafica, AM.IdAnagrafica, AL.DataProduzione, AM.DataProduzione, AL.DataCarico, AM.DataCarico, AL.DataScadenza, AM.DataScadenza, AL.Riferimento, AM.Riferimento, AL.StatoQualita, AM.StatoQualita, ");
            Query.Append("J.IdComando, J.IdRiga, J.IdMatricola, J.IdLotto, J.Lotto, J.Matricola, J.Anno, J.IdCoordinataX, J.IdCoordinataY, J.IdCoordinataZ, J.IdCoordinataW, J.IdVariante1, J.IdVariante2, J.IdVariante3, J.IdVariante4, J.IdVariante5, J.Attributo, J.Descrizione, J.DataScadenza, J.DataProduzione, J.DataCarico, ");
            Query.Append("DMJ.IdDoc, DMJ.IdRiga, DMJ.IdLotto, DMJ.IDMatricola, DMJ.IdCoordinataX, DMJ.IdCoordinataY, DMJ.IdCoordinataZ, DMJ.IdCoordinataW, DMJ.IdVariante1, DMJ.IdVariante2, DMJ.IdVariante3, DMJ.IdVariante4, DMJ.IdVariante5, DMJ.Attributo, ");
            Query.Append("CTE.IdDoc, CTE.IdRiga, CTE.NrDettaglio ,CTE.MAXNrDettaglioMov ");
            // The second statement reuses the same parameter collection. The temp-table rows
            // copied by the first statement are skipped here because they found a DMJ match.
            database.ExecuteCommand(Query.ToString(), parameters);
        }
    }
}
