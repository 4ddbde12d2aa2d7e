/*
 * Reads from the database the data that goes with the rows selected for an import: agents,
 * movement details, fulfilment details, tail and header tables, PA data and transport services,
 * plus a routine that marks kit and bundle component rows. Most queries join a source table with
 * the temporary table of rows named by the caller. They keep only rows whose IsSelected differs
 * from Unselected and that pass a shared quantity filter. Table names are written as placeholders
 * such as {R} and replaced at the end with ATT tables when Entity.TipoFamigliaSource is
 * CicloAttivo, and with PAS tables otherwise. Each method opens its own DataDB from DataDBFactory
 * and returns a new DataTable, so the methods share no state with each other.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Importatore
{
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// Data una DataTable di righe valorizzate da KIT/BUNDLE serve a indivduare le righe che sono direttamente componenti 
        /// </summary>
        /// <param name="dt"></param>
        private void ImpostaElementoDiKitOrBundle(DataTable dt)
        {
            // The timing started here is closed by StopTime at the end of the method; an exception
            // in between skips StopTime.
            long StartTime = Pellarex.Common.Logger.StartTime("ImpostaElementoDiKitOrBundle", "ImportatoreDataLayer");

            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // idRigaPadre holds the LinkCodArtPadre of the previous row and Tipo holds the parent
            // type found by the last lookup. Starting idRigaPadre at 0 means the first component
            // row never matches it and always triggers a query.
            int idRigaPadre = 0;

            TipoDistintaBase Tipo = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // Se sono componenti del mio padre
                if (dr.GetField<int>("LinkCodArtPadre") != 0)
                {
                    // The parent is queried only when LinkCodArtPadre changes from the previous
                    // row, so the cached Tipo is reused only when rows of the same parent are
                    // consecutive. Example: parents 0, 5, 5, 7, 5 cause queries for the first 5,
                    // for 7 and again for the last 5.
                    if (dr.GetField<int>("LinkCodArtPadre") != idRigaPadre)
                    {
                        sql.Clear();

                        // The LEFT JOIN with ISNULL turns a parent article with no
                        // PRDDistintaTesta entry into type 0, which marks neither kit nor bundle.
                        sql.Append("SELECT TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");
                        sql.Append("FROM {R} R ");
                        sql.Append("LEFT JOIN PRDDistintaTesta ON R.CodArt = PRDDistintaTesta.CodDistinta ");
                        sql.Append("WHERE R.IdDoc = @IdDoc AND R.IdRiga = @RigaCollegata ");
                        // The parent row is read from the same cycle's row table as the document
                        // itself.
                        sql.Replace("{R}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRighe" : "PASDocRighe");

                        DataParameters parameters = new DataParameters();
                        parameters.Add(new DataParameter("@IdDoc", DataType.Int, dr.GetField<int>("IdDoc")));
                        parameters.Add(new DataParameter("@RigaCollegata", DataType.Int, dr.GetField<int>("LinkCodArtPadre")));

                        DataTable dtRigaPadre = new DataTable();
                        // The parameters bind IdDoc from the current row and take the parent's
                        // IdRiga from LinkCodArtPadre, so the parent must be in the same document.
                        db.ExecuteRead(dtRigaPadre, sql.ToString(), parameters);

                        if (dtRigaPadre.Rows.Count > 0)
                        {
                            // Tipo is stored before the switch so that the following siblings of
                            // the same parent get the same marking without a new query. Any type
                            // other than kit or bundle leaves the row unchanged. The table must
                            // already have ElementoDiKit and ElementoDiBundle columns.
                            Tipo = dtRigaPadre.Rows[0].GetField<TipoDistintaBase>("TipoDistinta");
                            switch (dtRigaPadre.Rows[0].GetField<TipoDistintaBase>("TipoDistinta"))
                            {
                                case TipoDistintaBase.DistintaBaseKit:
                                    dr["ElementoDiKit"] = true;
                                    break;
                                case TipoDistintaBase.DistintaBaseBundle:
                                    dr["ElementoDiBundle"] = true;
                                    break;
                            }
                        }
                        else
                            Tipo = 0;
                    }
                    else
                    {
                        // This is a sibling of the previous row, so the parent type is taken from
                        // the cache instead of the database.
                        switch (Tipo)
                        {
                            case TipoDistintaBase.DistintaBaseKit:
                                dr["ElementoDiKit"] = true;
                                break;
                            case TipoDistintaBase.DistintaBaseBundle:
                                dr["ElementoDiBundle"] = true;
                                break;
                        }
                    }
                }
                else
                    Tipo = 0;

                // Recorded for every row, including rows with no parent (0). A component row that
                // follows a non-component row always gets a fresh lookup.
                idRigaPadre = dr.GetField<int>("LinkCodArtPadre");
            }

            Pellarex.Common.Logger.StopTime(StartTime);
        }

        /// <summary>
        /// Returns the agent rows of the selected rows, with each agent's RagioneSociale from
        /// STDAnagrafiche and the row's NrRiga. The tables are fixed to the ATT set, whatever the
        /// source family.
        /// </summary>
        protected virtual DataTable GetRigheAgentiSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append("SELECT ATTDocRigheAgenti.*, A.RagioneSociale, ATTDocRighe.NrRiga ");
            sql.Append("FROM ATTDocRigheAgenti ");
            sql.Append("INNER JOIN ATTDocRighe ON ATTDocRigheAgenti.IdDoc = ATTDocRighe.IdDoc AND ");
            sql.Append("ATTDocRigheAgenti.IdRiga = ATTDocRighe.IdRiga ");
            sql.Append("INNER JOIN STDAnagrafiche A ON ATTDocRigheAgenti.IdAnagrafica = A.IdAnagrafica ");
            sql.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON ATTDocRighe.IdDoc = TempTableRighe.IdDoc AND ATTDocRighe.IdRiga = TempTableRighe.IdRiga ");
            // The selection check compares against the numeric value of Unselected cast to short,
            // so any other IsSelected value counts as selected.
            sql.Append("AND TempTableRighe.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");

            sql.Append("WHERE ");
            // Rows with TipoRiga 3 pass only when QtaDaEvadere is 0, and any other TipoRiga passes
            // only when QtaDaEvadere is positive. Example: TipoRiga 1 with QtaDaEvadere 0 is
            // dropped, and TipoRiga 3 with QtaDaEvadere 2 is dropped too.
            sql.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0))");

            DataTable dtRigheAgenti = new DataTable();
            db.ExecuteRead(dtRigheAgenti, sql.ToString());
            return dtRigheAgenti;
        }

        /// <summary>
        /// Returns the movement details of the selected rows, joined to their row, detail row and
        /// fulfilment detail. Lot, serial, coordinate, variant and warehouse causal data are added
        /// through outer joins, so missing references yield NULL or empty text instead of dropping
        /// the detail.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioMovimentazioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // DISTINCT removes the repeated result rows that the joins can produce, for example
            // when the OR join of the third-party branch matches one row more than once.
            sql.Append("SELECT DISTINCT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Each CASE takes the lot's value when IdLotto is positive and otherwise the serial's
            // value when IdMatricola is positive. When neither is set, the CASE yields NULL.
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sql.Append("DM.IdVariante1, ISNULL(V1.Descrizione,'') AS Variante1, DM.IdVariante2, ISNULL(V2.Descrizione,'') AS Variante2, ");
            sql.Append("DM.IdVariante3, ISNULL(V3.Descrizione,'') AS Variante3, DM.IdVariante4, ISNULL(V4.Descrizione,'') AS Variante4, ");
            sql.Append("DM.IdVariante5, ISNULL(V5.Descrizione,'') AS Variante5, ");
            sql.Append("ISNULL(DM.Attributo,'') As Attributo, ISNULL(DM.CodCommessa, '') As CodCommessa, ISNULL(DM.CodSottoCommessa, '') As CodSottoCommessa, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            // These columns are added with zero, NULL or empty values so the returned table
            // already has them with their SQL types.
            sql.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), DataProduzione = CONVERT(Datetime,Null), ");
            sql.Append("QtaDisponibileNonFatturata = CONVERT(DECIMAL(19,8),0), QtaDisponibileNonFatturataBase = CONVERT(DECIMAL(19,8),0), QtaNetta = CONVERT(DECIMAL(19,8),0), ");
            sql.Append("ColloF = CONVERT(VARCHAR(25),''), ColloP = CONVERT(VARCHAR(25),'') ");

            sql.Append("FROM {DM} DM ");
            sql.Append("INNER JOIN {DR} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sql.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            sql.Append("INNER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sql.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // For a quality control turned into a received invoice with third-party product entry,
            // the temp-table join also matches rows whose LinkCodArtPadre is a selected row.
            // Components of a selected parent are therefore included even when they are not
            // selected themselves.
            if (Entity.Source == TipologiaDocumento.ControlloQualita && Entity.Destination == TipologiaDocumento.FatturaRicevuta && Entity.EntrataProdottiTerzista)
            {
                sql.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc ");
                sql.Append("AND (R.IdRiga = TempTableRighe.IdRiga OR R.LinkCodArtPadre = TempTableRighe.IdRiga) ");
                sql.Append("AND TempTableRighe.IsSelected < > " + (short)TempTableColumnIsSelected.Unselected + " ");
            }
            else
            {
                sql.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga ");
                sql.Append("AND TempTableRighe.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            }
            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            sql.Append("WHERE ");
            sql.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");

            // Only fulfilment details that are still open (Chiusa = 0) are returned.
            sql.Append("AND DE.Chiusa = 0 ");
            if (Entity.Source == TipologiaDocumento.ControlloQualita && Entity.Destination == TipologiaDocumento.FatturaRicevuta)
            {
                // From quality control to received invoice, rows with TipoRiga 8 and rows whose
                // DaFatturare is not 0 are excluded.
                sql.Append("AND R.TipoRiga <> 8 AND R.DaFatturare = 0 ");
            }

            if (Entity.Source == TipologiaDocumento.Bolla && Entity.Destination == TipologiaDocumento.NotaDiDebito)
            {
                sql.Append("AND R.TipoRiga <> 9 ");
            }
            // For quality control sources, third-party entry into a received invoice keeps only
            // causals with FlagQtaDisponibile = 1, and a DDT destination keeps only detail number
            // 1.
            if (Entity.Source == TipologiaDocumento.ControlloQualita)
            {
                if (Entity.Destination == TipologiaDocumento.FatturaRicevuta && Entity.EntrataProdottiTerzista)
                    sql.Append("AND C.FlagQtaDisponibile = 1 ");
                if (Entity.Destination == TipologiaDocumento.DDT)
                    sql.Append("AND DM.NrDettaglio = 1 ");
            }
            // The placeholders are replaced only after every clause has been appended, so the
            // conditional clauses above can use them too.
            sql.Replace("{R}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRighe" : "PASDocRighe");
            sql.Replace("{DR}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sql.Replace("{DE}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            sql.Replace("{DM}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            DataTable dtRigheDettaglioMovimentazione = new DataTable();
            db.ExecuteRead(dtRigheDettaglioMovimentazione, sql.ToString());

            // In the third-party case every movement row is renumbered to detail 1. The matching
            // fulfilment query keeps only NrDettaglio = 1 in that same case, so both results refer
            // to the same detail number.
            if (Entity.Source == TipologiaDocumento.ControlloQualita && Entity.Destination == TipologiaDocumento.FatturaRicevuta && Entity.EntrataProdottiTerzista)
            {
                foreach (DataRow dr in dtRigheDettaglioMovimentazione.Rows)
                {
                    dr["NrDettaglio"] = 1;
                }
            }

            return dtRigheDettaglioMovimentazione;
        }

        /// <summary>
        /// Returns the open fulfilment details of the selected rows with their NrRiga, using the
        /// same selection, quantity and document-type filters as the movement query.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioEvasioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append("SELECT DE.*, r.NrRiga ");
            sql.Append("FROM {DE} DE ");
            sql.Append("INNER JOIN {R} R ON DE.IdDoc = r.IdDoc AND ");
            sql.Append("DE.IdRiga = r.IdRiga ");
            if (Entity.Source == TipologiaDocumento.ControlloQualita && Entity.Destination == TipologiaDocumento.FatturaRicevuta && Entity.EntrataProdottiTerzista)
            {
                sql.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc ");
                sql.Append("AND (R.IdRiga = TempTableRighe.IdRiga OR R.LinkCodArtPadre = TempTableRighe.IdRiga) ");
                sql.Append("AND TempTableRighe.IsSelected < > " + (short)TempTableColumnIsSelected.Unselected + " ");
            }
            else
            {
                sql.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON r.IdDoc = TempTableRighe.IdDoc AND r.IdRiga = TempTableRighe.IdRiga ");
                sql.Append("AND TempTableRighe.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            }

            sql.Append("WHERE ");
            sql.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");

            sql.Append("AND DE.Chiusa = 0 ");

            if (Entity.Source == TipologiaDocumento.ControlloQualita && Entity.Destination == TipologiaDocumento.FatturaRicevuta)
            {
                sql.Append("AND R.TipoRiga <> 8 AND R.DaFatturare = 0 ");
            }

            if (Entity.Source == TipologiaDocumento.Bolla && Entity.Destination == TipologiaDocumento.NotaDiDebito)
            {
                sql.Append("AND R.TipoRiga <> 9 ");
            }

            if (Entity.Source == TipologiaDocumento.ControlloQualita)
            {
                // && binds tighter than ||, so the condition reads (FatturaRicevuta and
                // third-party entry) or DDT. In both cases only detail 1 is kept.
                if (Entity.Destination == TipologiaDocumento.FatturaRicevuta && Entity.EntrataProdottiTerzista || Entity.Destination == TipologiaDocumento.DDT)
                    sql.Append("AND DE.NrDettaglio = 1 ");
            }
            sql.Replace("{R}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRighe" : "PASDocRighe");
            sql.Replace("{DE}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            //Carica i dettagli Evasione
            DataTable dtRigheDettaglioEvasione = new DataTable();
            db.ExecuteRead(dtRigheDettaglioEvasione, sql.ToString());
            return dtRigheDettaglioEvasione;
        }

        /// <summary>
        /// Maps Entity.Source to the name of the column that holds the numbering code. Source types
        /// not listed here get an empty string.
        /// </summary>
        private string CampoCodiceNumerazione()
        {
            string CampoCodiceNumerazione = string.Empty;
            switch (Entity.Source)
            {
                case TipologiaDocumento.OffertaDiVendita:
                case TipologiaDocumento.OffertaDaCrm:
                    CampoCodiceNumerazione = "CodClasseOfferta";
                    break;

                case TipologiaDocumento.NotaDiDebito:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineProduzione:
                case TipologiaDocumento.ControlloQualita:
                    CampoCodiceNumerazione = "CodClasse";
                    break;

                case TipologiaDocumento.FatturaEmessa:
                case TipologiaDocumento.NotaDiCredito:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.Bolla:
                    CampoCodiceNumerazione = "CodBollettario";
                    break;

                case TipologiaDocumento.FatturaAcquistoUE:
                case TipologiaDocumento.FatturaVenditaUE:
                case TipologiaDocumento.DDT:
                case TipologiaDocumento.FatturaElettronicaAttiva:
                case TipologiaDocumento.FatturaElettronicaPassiva:
                case TipologiaDocumento.AnticipoFattureAttive:
                case TipologiaDocumento.AutofatturaDaEsigibilita:
                case TipologiaDocumento.AcquistoUE:
                    CampoCodiceNumerazione = "SezionaleIva";
                    break;

                default:
                    break;
            }

            return CampoCodiceNumerazione;
        }

        /// <summary>
        /// Returns the tail rows of every document that has at least one qualifying selected row.
        /// Because the join is on IdDoc only, a document with three qualifying rows would match its
        /// tail rows three times, and DISTINCT collapses them into one copy.
        /// </summary>
        protected DataTable GetCodaTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();


            sql.Append("SELECT DISTINCT {C}.* FROM {C} ");
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTable ON {C}.IdDoc = TempTable.IdDoc ");
            sql.Append("WHERE TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            sql.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0))");

            DataTable dtTestaCode = new DataTable();

            sql.Replace("{C}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocCoda" : "PASDocCoda");
            db.ExecuteRead(dtTestaCode, sql.ToString());
            return dtTestaCode;
        }
        /// <summary>
        /// This version has no DISTINCT, so each offer row is returned once for every qualifying
        /// temp row of its document. Example: two qualifying rows give two copies.
        /// </summary>
        protected DataTable GetCodaOffertaTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append("SELECT {C}.* FROM {C} ");
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTable ON {C}.IdDoc = TempTable.IdDoc ");
            sql.Append("WHERE TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            sql.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0))");

            DataTable dtTestaCode = new DataTable();

            sql.Replace("{C}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocOfferte" : "PASDocOfferte");
            db.ExecuteRead(dtTestaCode, sql.ToString());
            return dtTestaCode;
        }
        /// <summary>
        /// Reads ATTDocPA for every source family, with the same selection and quantity filter as
        /// the other header queries and with no DISTINCT.
        /// </summary>
        protected DataTable GetCodaPATesteSelezionate(string tempTableRighe)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append("SELECT ATTDocPA.* FROM ATTDocPA ");
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTable ON ATTDocPA.IdDoc = TempTable.IdDoc ");
            sql.Append("WHERE TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            sql.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0))");


            DataTable dtTestaCode = new DataTable();
            db.ExecuteRead(dtTestaCode, sql.ToString());
            return dtTestaCode;
        }

        /// <summary>
        /// Returns the transport services of documents that have qualifying selected rows. Services
        /// with Accorpabile = 0 are listed once for each join match. Services with Accorpabile = 1
        /// are grouped on all selected columns, so an identical service and cost across several
        /// documents comes back as one row.
        /// </summary>
        protected DataTable GetRigheServiziTrasportoTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Append("SELECT RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
            sql.Append("FROM {C} RT ");
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTable ON RT.IdDoc = TempTable.IdDoc ");
            sql.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
            sql.Append("WHERE RT.Accorpabile = 0 AND TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            sql.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0)) ");
            // UNION ALL appends the grouped set to the ungrouped one without removing duplicates
            // between the two. The GROUP BY below applies only to the second SELECT.
            sql.Append("UNION ALL ");
            sql.Append("SELECT RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, DescrizioneServizio = TRAServiziSpedizione.Descrizione ");
            sql.Append("FROM {C} RT ");
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTable ON RT.IdDoc = TempTable.IdDoc ");
            sql.Append("LEFT JOIN TRAServiziSpedizione ON RT.IdServizio = TRAServiziSpedizione.IdServizio ");
            sql.Append("WHERE RT.Accorpabile = 1 AND TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
            sql.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0)) ");
            sql.Append("GROUP BY RT.CodServizio, RT.CostoAtteso, RT.IdServizio, RT.Gratuito, RT.Accorpabile, TRAServiziSpedizione.Descrizione ");

            DataTable dtRigheServiziTrasportoTesteConEstensioneIntestatario = new DataTable();

            sql.Replace("{C}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRigheServiziTrasporto" : "PASDocRigheServiziTrasporto");
            db.ExecuteRead(dtRigheServiziTrasportoTesteConEstensioneIntestatario, sql.ToString());
            return dtRigheServiziTrasportoTesteConEstensioneIntestatario;
        }
    }
}
