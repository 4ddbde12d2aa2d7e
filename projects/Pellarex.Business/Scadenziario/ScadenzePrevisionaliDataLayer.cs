/*
 * Builds forecast payment schedules from open customer-side and supplier-side documents and writes
 * them into a caller-supplied temporary table. An empty temporary table is created first, then
 * filled with one row per document and delivery date, holding the residual amount and tax still to
 * be invoiced. Each row is turned into schedule-generation parameters, and ScadenzeDataLayer
 * produces the installments. Only installments whose due date falls in the requested window are
 * inserted. The shared DataParameters must carry @DataEsclusioneCashFLow before the filling
 * queries run, because every selection query here references it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Scadenziario
{
    /// <summary>
    /// Data layer that works only through SQL text built in StringBuilders and run through DataDB,
    /// plus registry lookups through AlbeTorCommon; it keeps no state of its own between calls.
    /// </summary>
    public class ScadenzePrevisionaliDataLayer : DataLayerBase
    {
        /// <summary>
        /// The constructor is protected and only forwards the item name to DataLayerBase.
        /// </summary>
        protected ScadenzePrevisionaliDataLayer(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Runs the full pipeline in a fixed order: create the staging table, add the cutoff
        /// parameter, insert active then passive documents, then expand every staged row into
        /// installments. The passive insert depends on the parameter added for the active one, and
        /// generation reads whatever both inserts left in the staging table.
        /// </summary>
        public void RecuperaScadenzePrevisionali(TempTable tabellaScadenze, DataParameters parameters, DataDB db
            , DateTime daDataElaborazione, DateTime aDataElaborazione, DateTime escludiDaCashFlowDocPrimaDi, string pagamentoCashFlow, bool aziendaSplitPayment, DateTime dataInizioSplitPayment, bool daDocFinance)
        {
            var documentiPerPrevisionale = CreaTabellaPrevisionaleVuota();

            // This is added to the caller's own parameter collection, so the same object passed
            // back in later still carries @DataEsclusioneCashFLow; both insert queries fail
            // without it.
            parameters.Add(new DataParameter("@DataEsclusioneCashFLow", DataType.Date, escludiDaCashFlowDocPrimaDi));
            this.AggiungiDocumentiAttivi(documentiPerPrevisionale, parameters, db, daDocFinance);
            this.AggiungiDocumentiPassivi(documentiPerPrevisionale, parameters, db, daDocFinance);

            CreaScadenzePrevisionali(documentiPerPrevisionale, tabellaScadenze, db, daDataElaborazione, aDataElaborazione, pagamentoCashFlow, aziendaSplitPayment, dataInizioSplitPayment, daDocFinance);
        }

        /// <summary>
        /// Creates the staging table with SELECT ... INTO and a false predicate, so it has the
        /// column types of ATTDocTeste and no rows. Computed amount columns are fixed as
        /// decimal(19,8), Famiglia and SezionaleSplitPayment get the type of the literal 0, and
        /// DataConsegna takes the type of DataDocumento.
        /// </summary>
        public TempTable CreaTabellaPrevisionaleVuota()
        {
            StringBuilder selectDocumenti = new StringBuilder();

            selectDocumenti.Append("SELECT TipoDocumento, IdDoc, TipoAnagrafica, IdAnagrafica, DataDocumento, DataRegistrazione, NumeroDocumento, CodPagamento, CodDivisa, Fixing, IdBanca, IdBancaDitta, ");
            selectDocumenti.Append("DataDocumento AS DataConsegna, CAST(0 AS decimal(19,8)) AS ImportoResiduoVB, CAST(0 AS decimal(19,8)) AS ImpostaResiduaVB, CAST(0 AS decimal(19,8)) AS ImportoResiduo, CAST(0 AS decimal(19,8)) AS ImpostaResidua,  ");
            selectDocumenti.Append("CAST(0 AS decimal(19,8)) AS TotDocumento, CAST(0 AS decimal(19,8)) AS TotDocumentoVB, 0 as Famiglia, DataManualeCalcoloScadenze, 0 as SezionaleSplitPayment  ");
            selectDocumenti.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            selectDocumenti.Append("FROM ATTDocTeste ");
            // The always-false condition copies only the structure; no document row is ever copied
            // by this statement.
            selectDocumenti.Append("WHERE 0 = 1 ");

            // The SQL still contains TempTablePlaceHolder in its INTO clause and is handed to
            // CreateTempTable together with the row type RigaTemporaneoScadenze and the logical
            // name.
            return CreateTempTable<RigaTemporaneoScadenze>("TemporaneoPrevisionale", selectDocumenti.ToString());
        }

        /// <summary>
        /// Inserts active-cycle documents (Famiglia 1) into the staging table, one row per document
        /// and delivery date, with residual amounts summed over the document's open rows. When
        /// daDocFinance is true, only customers with EscludiDF = 0 are kept.
        /// </summary>
        public void AggiungiDocumentiAttivi(TempTable ricalcoloPrevisionale, DataParameters parameters, DataDB db, bool daDocFinance)
        {
            StringBuilder template = new StringBuilder();

            template.AppendFormat("INSERT INTO {0} (TipoDocumento, IdDoc, TipoAnagrafica, IdAnagrafica, DataDocumento, NumeroDocumento, CodPagamento, CodDivisa, Fixing, IdBanca, IdBancaDitta, ", ricalcoloPrevisionale.TableName);
            template.Append("DataConsegna, ImportoResiduoVB, ImpostaResiduaVB, ImportoResiduo, ImpostaResidua, TotDocumento, TotDocumentoVB, Famiglia, DataManualeCalcoloScadenze, SezionaleSplitPayment) ");
            template.Append("SELECT T.TipoDocumento, T.IdDoc, T.TipoAnagrafica, T.IdAnagrafica, T.DataDocumento, T.NumeroDocumento, T.CodPagamento, ");
            template.Append("T.CodDivisa, T.Fixing, IdBanca, T.IdBancaDitta, ");
            // For document type 2 the delivery date comes from the row, falling back to the
            // requested delivery date and then the document date; other types use the document
            // date. Because this value is also grouped on, a document whose rows carry different
            // dates yields several staging rows.
            template.Append("DataConsegna=CASE WHEN T.TipoDocumento = 2 THEN ISNULL(R.DataPresConsegna, ISNULL(R.DataPresConsegnaRichiesta, T.DataDocumento)) ELSE T.DataDocumento END, ");
            // Residual per row is the value scaled to the quantity not yet fulfilled, floored at
            // zero. Example with QtaBase non-zero: ImponibileVB 200, Qta 10, fulfilled 4 gives 200
            // / 10 * 6 = 120. When fulfilment exceeds Qta, the row contributes 0. When QtaBase is
            // 0, the value is multiplied by the remaining quantity directly.
            template.Append("ImportoResiduoVB = SUM(CASE WHEN R.QtaBase <> 0 THEN  R.ImponibileVB / R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.qta - ISNULL(E.Qta, 0) ELSE 0 END ELSE R.ImponibileVB * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END END), ");
            template.Append("ImpostaResiduaVB = SUM(CASE WHEN R.QtaBase <> 0 THEN R.ImpostaVB / r.Qta * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END ELSE R.ImpostaVB * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END END) , ");
            template.Append("ImportoResiduo = SUM(CASE WHEN R.QtaBase <> 0 THEN R.Imponibile / R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END ELSE R.Imponibile * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END END) , ");
            template.Append("ImpostaResidua = SUM(CASE WHEN R.QtaBase <> 0 THEN R.Imposta / R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END ELSE R.Imposta * CASE WHEN R.Qta - ISNULL(E.Qta, 0) >= 0 THEN  R.Qta - ISNULL(E.Qta, 0) ELSE 0 END END),  ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, 1 as Famiglia, T.DataManualeCalcoloScadenze,  ");
            template.Append("SezionaleSplitPayment = ISNULL(SplitPayment,0) ");
            template.Append("FROM ATTDocTeste T INNER JOIN ATTDocRighe R ON (T.IdDoc = R.IdDoc)  ");
            // Sums fulfilled quantity per document row from detail number 1 only. The LEFT JOIN
            // leaves E.Qta NULL for rows never fulfilled, and the ISNULL calls treat that as zero.
            template.Append("LEFT JOIN (SELECT IdDoc, IdRiga, SUM(ISNULL(Qta,0)) as Qta FROM ATTDocDettaglioEvasione WHERE NrDettaglio = 1 GROUP BY IDDoc, IdRiga) E ON  R.IdDoc = E.IdDoc and R.IdRiga = E.IdRiga ");
            // Matches the VAT numbering by the document's year and VAT section with TiporegIva 2
            // only to read its SplitPayment flag; when nothing matches, ISNULL stores 0.
            template.Append("LEFT JOIN COGNumerazioniIva on Anno = YEAR(T.DataDocumento) AND COGNumerazioniIva.SezionaleIva = T.SezionaleIva AND TiporegIva = 2 ");

            // With a LEFT JOIN followed by the EscludiDF = 0 test in WHERE, a document whose
            // customer has no registry row is also dropped, because NULL never equals 0.
            if (daDocFinance)
            {
                template.Append("LEFT JOIN STDAnagraficaClienti AC ON  T.IdAnagrafica = AC.IdAnagrafica ");
            }

            // Type 2 documents need both Registrato and SegueFattura set, while type 3 needs only
            // SegueFattura.
            template.Append("WHERE ((T.TipoDocumento = 2 AND T.Registrato = 1 AND T.SegueFattura = 1) OR (T.TipoDocumento = 3 AND T.SegueFattura = 1))  ");

            if (daDocFinance)
            {
                template.Append("AND AC.EscludiDF = 0 ");
            }

            // Only documents with StatoChiusura 0 or 1 are kept, with open rows of the listed row
            // types and ScadenzeModificate equal to 0.
            template.Append("AND T.StatoChiusura IN (0,1) AND R.Chiusa = 0 AND R.Tiporiga IN (1,2,5,6,7,8) AND ScadenzeModificate = 0  ");


            // A NULL cutoff disables the date filter; otherwise only documents dated on or after
            // it are staged.
            template.Append("AND (@DataEsclusioneCashFLow IS NULL OR (@DataEsclusioneCashFLow IS NOT NULL AND T.DataDocumento  >= @DataEsclusioneCashFLow)) ");
            // Every non-aggregated output column must appear here. The delivery-date expression is
            // what splits one document into several staged rows.
            template.Append("GROUP BY T.TipoDocumento, T.IdDoc, T.TipoAnagrafica, T.IdAnagrafica, T.DataDocumento, T.NumeroDocumento, T.CodPagamento, ");
            template.Append("T.CodDivisa, T.Fixing, IdBanca, T.IdBancaDitta, ");
            template.Append("ISNULL(R.DataPresConsegna, ISNULL(R.DataPresconsegnaRichiesta, T.DataDocumento)), ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, T.DataManualeCalcoloScadenze, ISNULL(SplitPayment,0) ");

            db.ExecuteCommand(template.ToString(), parameters);
        }

        public bool ControlloPrevisionaliAttiviNoCond(DataParameters parameters, DataDB db)
        {
            StringBuilder template = new StringBuilder();

            DataTable tabellaScadenze = new DataTable();
            template.Append("SELECT TOP 1 T.CodPagamento ");
            template.Append("FROM ATTDocTeste T INNER JOIN ATTDocRighe R ON (T.IdDoc = R.IdDoc)  ");
            template.Append("LEFT JOIN (SELECT IdDoc, IdRiga, SUM(ISNULL(Qta,0)) as Qta FROM ATTDocDettaglioEvasione WHERE NrDettaglio = 1 GROUP BY IDDoc, IdRiga) E ON  R.IdDoc = E.IdDoc and R.IdRiga = E.IdRiga ");
            template.Append("LEFT JOIN COGNumerazioniIva on Anno = YEAR(T.DataDocumento) AND COGNumerazioniIva.SezionaleIva = T.SezionaleIva AND TiporegIva = 2 ");

            // ISNULL(...,'') = '' matches both NULL and empty codes, and because SQL Server
            // ignores trailing spaces when comparing, it also matches codes made only of spaces.
            template.Append("WHERE ISNULL(T.CodPagamento,'')= '' AND ((T.TipoDocumento = 2 AND T.Registrato = 1 AND T.SegueFattura = 1) OR (T.TipoDocumento = 3 AND T.SegueFattura = 1))  ");

            template.Append("AND T.StatoChiusura IN (0,1) AND R.Chiusa = 0 AND R.Tiporiga IN (1,2,5,6,7,8) AND ScadenzeModificate = 0  ");

            template.Append("AND (@DataEsclusioneCashFLow IS NULL OR (@DataEsclusioneCashFLow IS NOT NULL AND T.DataDocumento  >= @DataEsclusioneCashFLow)) ");
            template.Append("GROUP BY T.TipoDocumento, T.IdDoc, T.TipoAnagrafica, T.IdAnagrafica, T.DataDocumento, T.NumeroDocumento, T.CodPagamento,");
            template.Append("T.CodDivisa, T.Fixing, IdBanca, T.IdBancaDitta, ");
            template.Append("ISNULL(R.DataPresConsegna, ISNULL(R.DataPresconsegnaRichiesta, T.DataDocumento)), ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, T.DataManualeCalcoloScadenze, ISNULL(SplitPayment,0) ");

            db.ExecuteRead(tabellaScadenze, template.ToString(), parameters);

            // Only existence matters; TOP 1 caps the read at one row.
            return tabellaScadenze.Rows.Count > 0;
        }

        /// <summary>
        /// Passive-cycle counterpart of the previous check. It returns true when any document
        /// passing the AggiungiDocumentiPassivi filters, without the daDocFinance supplier filter,
        /// exists. Unlike the active check, it does not test for an empty payment code.
        /// </summary>
        public bool ControlloPrevisionaliPassiviNoCond(DataParameters parameters, DataDB db)
        {
            StringBuilder template = new StringBuilder();
            DataTable tabellaScadenze = new DataTable();

            template.Append("SELECT TOP 1 T.CodPagamento ");
            template.Append("FROM PasDocTeste T INNER JOIN PasDocRighe R ON (T.IdDoc = R.IdDoc) ");
            template.Append("LEFT JOIN (SELECT IdDoc, IdRiga, SUM(ISNULL(Qta,0)) as Qta FROM PASDocDettaglioEvasione WHERE NrDettaglio = 1 GROUP BY IDDoc, IdRiga) E ON R.IdDoc = E.IdDoc and R.IdRiga = E.IdRiga  ");

            // Types 11 and 12 are restricted to row types 1, 2 and 5, with type 11 also needing
            // Registrato. Type 17 takes any row type flagged DaFatturare.
            template.Append("WHERE (((T.TipoDocumento = 11 AND T.Registrato = 1 AND T.SegueFattura = 1 AND R.Tiporiga IN (1,2,5)) ");
            template.Append("OR (T.TipoDocumento = 12 AND T.SegueFattura = 1 AND R.Tiporiga IN (1,2,5))) OR (T.TipoDocumento = 17 AND R.DaFatturare = 1)) ");

            template.Append("AND T.StatoChiusura IN (0,1) AND R.Chiusa = 0 AND ScadenzeModificate = 0  ");

            template.Append("AND (@DataEsclusioneCashFLow IS NULL OR (@DataEsclusioneCashFLow IS NOT NULL AND T.DataDocumento  >= @DataEsclusioneCashFLow)) ");
            template.Append("GROUP BY T.TipoDocumento,T.IdDoc,T.TipoAnagrafica,T.IdAnagrafica,T.DataDocumento, T.DataRegistrazione,T.NumeroDocumento,T.CodPagamento, ");
            template.Append("T.CodDivisa,T.Fixing,IdBanca, T.IdBancaDitta, ");
            template.Append("CASE WHEN T.TipoDocumento = 11 THEN ISNULL(R.DataPresConsegna, ISNULL(R.DataPresConsegnaRichiesta,T.DataDocumento))  ");
            template.Append("WHEN T.Tipodocumento = 17 THEN ISNULL(R.DataPresConsegna,ISNULL(R.DataPresConsegnaRichiesta,ISNULL(T.DataEvasione,T.DataDocumento))) ELSE T.DataDocumento END, ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, T.DataManualeCalcoloScadenze ");

            db.ExecuteRead(tabellaScadenze, template.ToString(), parameters);

            return tabellaScadenze.Rows.Count > 0;
        }

        /// <summary>
        /// Inserts passive-cycle documents (Famiglia 2) into the staging table, one row per
        /// document and delivery date. Unlike the active insert, it fills DataRegistrazione and
        /// does not write SezionaleSplitPayment. When daDocFinance is true, only suppliers with
        /// EscludiDF = 0 are kept.
        /// </summary>
        public void AggiungiDocumentiPassivi(TempTable ricalcoloPrevisionale, DataParameters parameters, DataDB db, bool daDocFinance)
        {
            StringBuilder template = new StringBuilder();

            template.AppendFormat("INSERT INTO {0} (TipoDocumento, IdDoc, TipoAnagrafica, IdAnagrafica, DataDocumento, DataRegistrazione, NumeroDocumento, CodPagamento, CodDivisa, Fixing, IdBanca, IdBancaDitta, ", ricalcoloPrevisionale.TableName);
            template.Append("DataConsegna, ImportoResiduoVB, ImpostaResiduaVB, ImportoResiduo, ImpostaResidua, TotDocumento, TotDocumentoVB, Famiglia, DataManualeCalcoloScadenze) ");
            template.Append("SELECT T.TipoDocumento, T.IdDoc, T.TipoAnagrafica, T.IdAnagrafica, T.DataDocumento, T.DataRegistrazione, T.NumeroDocumento, T.CodPagamento, ");
            template.Append("T.CodDivisa, T.Fixing, IdBanca, T.IdBancaDitta, ");
            // Type 11 uses the row delivery date, then the requested date, then the document date.
            // Type 17 tries DataEvasione before falling back to the document date. Every other
            // type uses the document date.
            template.Append("DataConsegna = CASE WHEN T.TipoDocumento = 11 THEN ISNULL(R.DataPresConsegna,ISNULL(R.DataPresConsegnaRichiesta,T.DataDocumento)) WHEN T.tipodocumento = 17 THEN ISNULL(R.DataPresConsegna,ISNULL(R.DataPresConsegnaRichiesta,ISNULL(T.DataEvasione,T.DataDocumento))) ELSE T.DataDocumento END, ");
            template.Append("ImportoResiduoVB= SUM(CASE WHEN R.QtaBase <> 0 THEN  R.ImponibileVB/R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END ELSE R.ImponibileVB * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END END), ");
            // Rows flagged ReverseCharge contribute no tax, so a document made only of such rows
            // has zero residual tax. The same applies to ImpostaResidua below.
            template.Append("ImpostaResiduaVB= SUM(CASE WHEN R.ReverseCharge = 1 THEN 0 ELSE CASE WHEN R.QtaBase <> 0 THEN  R.ImpostaVB/R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END ELSE R.ImpostaVB * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END END END), ");
            template.Append("ImportoResiduo= SUM(CASE WHEN R.QtaBase <> 0 THEN  R.Imponibile/R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END ELSE R.Imponibile* CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END END), ");
            template.Append("ImpostaResidua= SUM(CASE WHEN R.ReverseCharge = 1 THEN 0 ELSE CASE WHEN R.QtaBase <> 0 THEN  R.Imposta/R.Qta * CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END ELSE R.Imposta* CASE WHEN R.Qta - ISNULL(E.Qta,0) >= 0 THEN  R.Qta - ISNULL(E.Qta,0) ELSE 0 END END END), ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, 2 as Famiglia, T.DataManualeCalcoloScadenze ");
            template.Append("FROM PasDocTeste T INNER JOIN PasDocRighe R ON (T.IdDoc = R.IdDoc) ");
            template.Append("LEFT JOIN (SELECT IdDoc, IdRiga, SUM(ISNULL(Qta,0)) as Qta FROM PASDocDettaglioEvasione WHERE NrDettaglio = 1 GROUP BY IDDoc, IdRiga) E ON R.IdDoc = E.IdDoc and R.IdRiga = E.IdRiga  ");

            if (daDocFinance)
            {
                template.Append("LEFT JOIN STDAnagraficaFornitori AF ON  T.IdAnagrafica = AF.IdAnagrafica ");
            }

            // The passive selection uses the same document-type rules as
            // ControlloPrevisionaliPassiviNoCond.
            template.Append("WHERE (((T.TipoDocumento = 11 AND T.Registrato = 1 AND T.SegueFattura = 1 AND R.Tiporiga IN (1,2,5)) ");
            template.Append("OR (T.TipoDocumento = 12 AND T.SegueFattura = 1 AND R.Tiporiga IN (1,2,5))) OR (T.TipoDocumento = 17 AND R.DaFatturare = 1)) ");

            if (daDocFinance)
            {
                template.Append("AND AF.EscludiDF = 0 ");
            }

            // No row-type restriction is applied here for type 17; that restriction is inside the
            // type conditions above.
            template.Append("AND T.StatoChiusura IN (0,1) AND R.Chiusa = 0 AND ScadenzeModificate = 0  ");

            template.Append("AND (@DataEsclusioneCashFLow IS NULL OR (@DataEsclusioneCashFLow IS NOT NULL AND T.DataDocumento  >= @DataEsclusioneCashFLow)) ");
            template.Append("GROUP BY T.TipoDocumento,T.IdDoc,T.TipoAnagrafica,T.IdAnagrafica,T.DataDocumento, T.DataRegistrazione,T.NumeroDocumento,T.CodPagamento, ");
            template.Append("T.CodDivisa,T.Fixing,IdBanca, T.IdBancaDitta, ");
            template.Append("CASE WHEN T.TipoDocumento = 11 THEN ISNULL(R.DataPresConsegna, ISNULL(R.DataPresConsegnaRichiesta,T.DataDocumento))  ");
            template.Append("WHEN T.Tipodocumento = 17 THEN ISNULL(R.DataPresConsegna,ISNULL(R.DataPresConsegnaRichiesta,ISNULL(T.DataEvasione,T.DataDocumento))) ELSE T.DataDocumento END, ");
            template.Append("T.TotDocumento, T.TotDocumentoVB, T.DataManualeCalcoloScadenze ");

            db.ExecuteCommand(template.ToString(), parameters);
        }

        /// <summary>
        /// Maps one staged row to the input of ScadenzeDataLayer.GeneraScadenze. IdRiga is fixed at
        /// 1 and IdScadenza at -1, and the flags ask for rows to be regenerated without a zero
        /// installment.
        /// </summary>
        private ParametriScadenzeApertura GeneraParametriScadenzeApertura(RigaTemporaneoPrevisionali riga, string pagamentoCashFlow, bool aziendaSplitPayment, DateTime dataInizioSplitPayment)
        {
            var result = new ParametriScadenzeApertura()
            {
                TipoAnagrafica = riga.TipoAnagrafica,
                IdAnagrafica = riga.IdAnagrafica,
                IdDocumento = riga.IdDocumento,
                TipoDocumento = riga.TipoDocumento,
                IdRiga = 1,
                IdScadenza = -1,
                IdBancaCliente = riga.Banca,
                IdBancaDitta = riga.BancaDitta
            };

            // Active documents default to Dare and switch to Avere for RiparazioneNC and
            // ClientiChiusuraDAAcconto. Passive documents default to Avere and switch to Dare for
            // FornitoriNotaCreditoAutomatica and FornitoriChiusuraDAAcconto.
            TipoSezioneContabile sezione = TipoSezioneContabile.Dare;
            if (riga.Famiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                if (riga.TipoDocumento == TipologiaDocumento.RiparazioneNC || riga.TipoDocumento == TipologiaDocumento.ClientiChiusuraDAAcconto)
                {
                    sezione = TipoSezioneContabile.Avere;
                }
                else
                {
                    sezione = TipoSezioneContabile.Dare;
                }
            }
            else
            {
                if (riga.TipoDocumento == TipologiaDocumento.FornitoriNotaCreditoAutomatica || riga.TipoDocumento == TipologiaDocumento.FornitoriChiusuraDAAcconto)
                {
                    sezione = TipoSezioneContabile.Dare;
                }
                else
                {
                    sezione = TipoSezioneContabile.Avere;
                }
            }

            result.SezioneContabile = sezione;
            result.CodiceValutaDoc = riga.Divisa;
            result.NumeroDocumento = riga.NumeroDocumento;
            // A null, empty or whitespace payment code is replaced by pagamentoCashFlow, so
            // documents without their own terms still get a schedule.
            result.CodicePagamento = string.IsNullOrWhiteSpace(riga.CodicePagamento) ? pagamentoCashFlow : riga.CodicePagamento;
            result.DataDocumento = riga.DataDocumento;

            // A manually set start date takes precedence over the delivery date computed in SQL.
            if (DBHelper.IsNullDate(riga.DataManualeCalcoloScadenze))
            {
                result.DataInizioScadenze = riga.DataConsegna;
            }
            else
            {
                result.DataInizioScadenze = riga.DataManualeCalcoloScadenze;
            }

            // Under split payment, or for a passive document whose supplier is flagged
            // IsCliForCEE, the totals exclude tax. Example: ImportoResiduo 1000 and ImpostaResidua
            // 220 give Totale 1000 in that case and 1220 otherwise. IsIntrastat runs only for
            // passive rows because of the short-circuit.
            if (IsDocumentoSplitPaymment(riga.SezionaleSplitPayment, riga.Famiglia, riga.IdAnagrafica, riga.TipoAnagrafica, riga.DataDocumento, riga.DataDocumento, aziendaSplitPayment, dataInizioSplitPayment)
                || (riga.Famiglia == TipoFamigliaDocumento.CicloPassivo && IsIntrastat(riga.IdAnagrafica)))
            {
                result.Totale = riga.ImportoResiduo;
                result.TotaleVB = riga.ImportoResiduoVB;
                result.TotaleDaPagare = riga.ImportoResiduo;
                result.TotaleDaPagareVB = riga.ImportoResiduoVB;
            }
            else
            {
                result.Totale = riga.ImportoResiduo + riga.ImpostaResidua;
                result.TotaleVB = riga.ImportoResiduoVB + riga.ImpostaResiduaVB;
                result.TotaleDaPagare = riga.ImportoResiduo + riga.ImpostaResidua;
                result.TotaleDaPagareVB = riga.ImportoResiduoVB + riga.ImpostaResiduaVB;
            }

            // Imposta carries the residual tax whichever branch set the totals.
            result.Imposta = riga.ImpostaResidua;
            result.RigeneraRataZero = false;
            result.RigeneraRighe = true;
            // The exchange data comes from the AlbeTor context rather than from the staged Fixing
            // column.
            result.CambioEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            return result;
        }

        /// <summary>
        /// Reads every staged row and generates its full installment set with ScadenzeDataLayer,
        /// then keeps only the openings due within the window. Each kept installment is inserted
        /// with its own INSERT command, so the number of round trips grows with the number of kept
        /// installments.
        /// </summary>
        public void CreaScadenzePrevisionali(TempTable ricalcoloPrevisionale, TempTable tabellaScadenze, DataDB db
            , DateTime daDataElaborazione, DateTime aDataElaborazione, string pagamentoCashFlow, bool aziendaSplitPayment, DateTime dataInizioSplitPayment, bool daDocFinance)
        {
            var generazioneScadenzeDataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
            // The whole staging table is loaded into memory at once before any installment is
            // generated.
            var righe = db.ExecuteRead<List<RigaTemporaneoPrevisionali>>(string.Format("SELECT * FROM {0} ", ricalcoloPrevisionale.TableName));

            foreach (var riga in righe)
            {
                var parametri = this.GeneraParametriScadenzeApertura(riga, pagamentoCashFlow, aziendaSplitPayment, dataInizioSplitPayment);
                var scadenze = generazioneScadenzeDataLayer.GeneraScadenze(parametri);

                foreach (var rigaScadenza in scadenze.Aperture)
                {
                    // Both bounds are inclusive; installments outside the window are generated but
                    // discarded.
                    if (rigaScadenza.DataScadenza >= daDataElaborazione && rigaScadenza.DataScadenza <= aDataElaborazione)
                    {
                        this.AggiungiScadenzaPrevisionale(rigaScadenza, tabellaScadenze, db, daDocFinance);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one installment into the target schedule table as a parameterized INSERT. When
        /// daDocFinance is true, it also computes and stores the net balances, so the target table
        /// must then have SaldoNetto and SaldoNettoVB columns.
        /// </summary>
        private void AggiungiScadenzaPrevisionale(RigaScadenza riga, TempTable tabellaScadenze, DataDB db, bool daDocFinance)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdScadenza", DataType.Int, riga.IdScadenza));
            parameters.Add(new DataParameter("@NrRata", DataType.Int, riga.NumeroRata));
            parameters.Add(new DataParameter("@TipoRata", DataType.Int, riga.TipoRata));
            parameters.Add(new DataParameter("@IdTipologiaPagamento", DataType.Int, riga.TipologiaPagamento));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, riga.TipoDocumento));
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, riga.IdDocumento));
            parameters.Add(new DataParameter("@DataDoc", DataType.Date, riga.DataDocumento));
            parameters.Add(new DataParameter("@DataScadenza", DataType.Date, riga.DataScadenza));
            parameters.Add(new DataParameter("@CodDivisa", DataType.String, riga.Divisa));
            parameters.Add(new DataParameter("@ImportoDare", DataType.Decimal, riga.ImportoDare));
            parameters.Add(new DataParameter("@ImportoAvere", DataType.Decimal, riga.ImportoAvere));
            parameters.Add(new DataParameter("@ImportoDareVB", DataType.Decimal, riga.ImportoDareVB));
            parameters.Add(new DataParameter("@ImportoAvereVB", DataType.Decimal, riga.ImportoAvereVB));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, riga.TipoAnagrafica));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, riga.IdAnagrafica));
            parameters.Add(new DataParameter("@Partita", DataType.String, riga.Partita));
            parameters.Add(new DataParameter("@Annotazioni", DataType.String, riga.Annotazioni));
            parameters.Add(new DataParameter("@LinkApertura", DataType.Int, riga.LinkApertura));
            parameters.Add(new DataParameter("@RataApertura", DataType.Int, riga.RataApertura));
            parameters.Add(new DataParameter("@IdBancaCliente", DataType.Int, riga.BancaCliente));
            parameters.Add(new DataParameter("@IdBancaDitta", DataType.Int, riga.BancaDitta));
            parameters.Add(new DataParameter("@StatoEffetto", DataType.Int, riga.StatoEffetto));
            parameters.Add(new DataParameter("@LinkScadenzaOriginale", DataType.Int, riga.LinkScadenzaOriginale));
            parameters.Add(new DataParameter("@LinkRataOriginale", DataType.Int, riga.LinkRataOriginale));
          
            if (daDocFinance)
            {
                var cambio = AlbeTorCommon.GetCambio(this.AlbeTor);

                var saldoNetto = decimal.Zero;
                var saldoNettoVB = decimal.Zero;

                // Net balance is credit minus debit minus Irpef and Enasarco, minus a third of
                // INPS and of INAIL, each third rounded by the base currency. Example: Avere 1000,
                // Dare 0, Irpef 200, Enasarco 50, INPS 90, INAIL 0 gives 1000 - 200 - 50 - 30 - 0
                // = 720. The VB line uses the same base-currency rounding.
                saldoNetto = riga.ImportoAvere - riga.ImportoDare - riga.ImportoIrpef - riga.ImportoEnasarco - cambio.ValutaBase.Arrotonda(riga.ImportoInps / 3) - cambio.ValutaBase.Arrotonda(riga.ImportoInail / 3);
                saldoNettoVB = riga.ImportoAvereVB - riga.ImportoDareVB - riga.ImportoIrpefVB - riga.ImportoEnasarcoVB - cambio.ValutaBase.Arrotonda(riga.ImportoInpsVB / 3) - cambio.ValutaBase.Arrotonda(riga.ImportoInailVB / 3);

                parameters.Add(new DataParameter("@SaldoNetto", DataType.Decimal, saldoNetto));
                parameters.Add(new DataParameter("@SaldoNettoVB", DataType.Decimal, saldoNettoVB));
            }

            StringBuilder comando = new StringBuilder();

            // The two statements differ only by the two net-balance columns and their parameters,
            // which exist only in the daDocFinance branch.
            if (daDocFinance)
            {
                comando.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenze.TableName);
                comando.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
                comando.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale, SaldoNetto, SaldoNettoVB)  ");
                comando.Append("VALUES(@IdScadenza, @NrRata, @TipoRata, @IdTipologiaPagamento, @TipoDocumento, @IdDoc, @DataDoc, @DataScadenza, @CodDivisa,  ");
                comando.Append("@ImportoDare, @ImportoAvere, @ImportoDareVB, @ImportoAvereVB, @TipoAnagrafica, @IdAnagrafica, @Partita, @Annotazioni, @LinkApertura, ");
                comando.Append("@RataApertura, @idBancaCliente, @IdBancaDitta, @StatoEffetto, @LinkScadenzaOriginale, @LinkRataOriginale, @SaldoNetto, @SaldoNettoVB) ");
            }
            else
            {
                comando.AppendFormat("INSERT INTO {0} (IdScadenza, NrRata, TipoRata, IdTipologiaPagamento, TipoDocumento, IdDoc, DataDoc, DataScadenza, CodDivisa, ", tabellaScadenze.TableName);
                comando.Append("ImportoDare, ImportoAvere, ImportoDareVB, ImportoAvereVB, TipoAnagrafica, IdAnagrafica, Partita, Annotazioni, LinkApertura, RataApertura, ");
                comando.Append("IdBancaCliente, IdBancaDitta, StatoEffetto, LinkScadenzaOriginale, LinkRataOriginale) ");
                comando.Append("VALUES(@IdScadenza, @NrRata, @TipoRata, @IdTipologiaPagamento, @TipoDocumento, @IdDoc, @DataDoc, @DataScadenza, @CodDivisa,  ");
                comando.Append("@ImportoDare, @ImportoAvere, @ImportoDareVB, @ImportoAvereVB, @TipoAnagrafica, @IdAnagrafica, @Partita, @Annotazioni, @LinkApertura, ");
                comando.Append("@RataApertura, @idBancaCliente, @IdBancaDitta, @StatoEffetto, @LinkScadenzaOriginale, @LinkRataOriginale) ");
            }
            db.ExecuteCommand(comando.ToString(), parameters);
        }

        /// <summary>
        /// Returns true only when the supplier registry lookup finds a valid record flagged
        /// IsCliForCEE; a missing or invalid record gives false.
        /// </summary>
        private bool IsIntrastat(int idAnagrafica)
        {
            var anagrafica = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
            return anagrafica != null && anagrafica.IsValid && anagrafica.IsCliForCEE;
        }

        /// <summary>
        /// Decides whether a document is under split payment. Customers use SoggettoSplitPayment,
        /// suppliers use the negation of NoSoggettoSplitPayment, and any other registry type, or a
        /// missing or invalid record, counts as not subject.
        /// </summary>
        private bool IsDocumentoSplitPaymment(bool sezionaleSplit, TipoFamigliaDocumento famiglia, int idAnagrafica, TipoAnagraficaOperativa tipoAnagrafica, DateTime dataDocumento, DateTime dataRegistrazione, bool aziendaSplitPayment, DateTime dataInizioSplitPayment)
        {
            bool soggettoSplit = false;

            if (tipoAnagrafica == TipoAnagraficaOperativa.Cliente)
            {
                var cliente = AlbeTorCommon.GetAnagraficaCliente(this.AlbeTor, idAnagrafica);
                if (cliente != null && cliente.IsValid)
                {
                    soggettoSplit = cliente.SoggettoSplitPayment;
                }
            }
            if (tipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
            {
                var fornitore = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
                if (fornitore != null && fornitore.IsValid)
                {
                    // Il fornitore di default è soggetto a split payment E' stato invertito il senso
                    soggettoSplit = !fornitore.NoSoggettoSplitPayment;
                }
            }

            // Active documents need only the registry flag and the VAT-section flag; the company
            // flag and the start date play no part here.
            if (famiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                return soggettoSplit && sezionaleSplit;
            }

            // Passive documents ignore the VAT-section flag and need both the company flag and a
            // subject supplier.
            if (aziendaSplitPayment && soggettoSplit)
            {
                // With no start date configured, every such document counts as split payment.
                if (!(DBHelper.IsNullDate(dataInizioSplitPayment)))
                {
                    if (!(DBHelper.IsNullDate(dataInizioSplitPayment)))
                    {
                        // The comparison is inclusive: a document dated on the start day
                        // qualifies, and one dated the day before does not.
                        if (DBHelper.IsNullDate(dataDocumento))
                        {
                            //Se non è stata inserita la data del documento l controllo è fatto sulla data registrazione
                            return dataRegistrazione >= dataInizioSplitPayment;
                        }
                        else
                        {
                            return dataDocumento >= dataInizioSplitPayment;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
    }
}
