/*
 * Builds the list of electronic-invoice XML file references linked to accounting entries for a
 * view, filtered by the criteria held on the entity. Read loads the entity through the base engine
 * and then applies default filters. The "Refresh" action creates an empty temporary table, fills
 * it with a single INSERT … SELECT whose query text depends on the analysis side (active or
 * passive) and the chosen document type, and returns that table. All methods share state through
 * Entity, which carries both the filter values and the Righe result table. The SQL builders must
 * run after the table exists, because the INSERT targets its name.
 */
using System;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class RiferimentiContabiliXMLEngine: ActionViewEngineBase
    {
        /// <summary>
        /// Passes the item straight to the base engine; this class sets no state of its own here.
        /// </summary>
        protected RiferimentiContabiliXMLEngine(string item)
            : base(item)
        {

        }

        /// <summary>
        /// Every access casts the base mEntity, so an entity of any other type throws
        /// InvalidCastException on first use.
        /// </summary>
        protected RiferimentiContabiliXMLEntity Entity
        {
            get
            {
                return (RiferimentiContabiliXMLEntity)mEntity;
            }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base read must run first so that mEntity exists before the defaults below are
            // written into it.
            base.Read(param);
            // Overwrites the document type, analysis side and document date range that the base
            // read loaded; the registration dates are left as loaded.
            this.SetValoriIniziali();

            return Entity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            // Unlike Read, the template path applies no defaults, so the filter values stored in
            // the template are kept.
            base.ReadFromTemplate(templateName);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // Any action name other than "Refresh" gets back this empty result.
            var result = new ResultEntity();
            if (actionName == "Refresh")
            {
                var dataParams = new DataParameters();
                // SELECT … INTO with WHERE 1 = 0 copies no rows, so only the column names and the
                // types fixed by the CASTs are used. The column order here must match the INSERT
                // column list in LeggiRighe. The parameter set is empty because this statement
                // uses none.
                Entity.Righe = CreateTempTable<RigaRiferimentiXML>("Righe",
                    "SELECT CAST('' As varchar(50)) AS NomeFileXML, CAST(0 As int) AS IdPrimaNota, CAST(0 As int) AS TipoDocumento, CAST(0 As int) AS IdDoc, CAST('' As varchar(20)) AS NumeroDocumento,\r\n                            CAST('' As varchar(10)) AS CodCausale, GETDATE() AS DataRegistrazione,GETDATE() AS DataDocumento, CAST('' As varchar(80)) AS RagioneSociale INTO " + TempTablePlaceHolder + " FROM TELFattElettronicaPAS TEL WHERE 1= 0", dataParams);

                // Must follow table creation, since LeggiRighe inserts into
                // Entity.Righe.TableName.
                this.LeggiRighe();              

                // Runs after the INSERT, so it works on the filled table.
                this.Refresh(Entity.Righe);

                result.Data.Add(Entity.Righe);
            }
            return result;
        }

        /// <summary>
        /// Defaults to all document types on the active side. The document date range starts on the
        /// first day of the month before the application date and ends on the application date: for
        /// an application date on day 15 of a month, the range runs from day 1 of the previous
        /// month to that day 15.
        /// </summary>
        private void SetValoriIniziali()
        {
            Entity.TipoDocumento = TipoDocRiferimentiXML.Tutti;
            Entity.TipoAnalisi = TipoAnalisiRiferimentiXML.Attiva;
            Entity.DaDataDocumento = DateHelper.FirstDayOfMonth(UserContext.Current.DataApplicazione.AddMonths(-1));
            Entity.ADataDocumento = UserContext.Current.DataApplicazione;
        }

        private void LeggiRighe()
        {
            StringBuilder tsql = new StringBuilder();
            StringBuilder inserisci = new StringBuilder();
            DataParameters dataParams = new DataParameters();
            // All five parameters are always supplied, even when the matching filter text is not
            // appended. A parameter that the query does not reference has no effect.
            dataParams.Add(new DataParameter("@DaDataRegistrazione", DataType.Date, Entity.DaDataRegistrazione));
            dataParams.Add(new DataParameter("@ADataRegistrazione", DataType.Date, Entity.ADataRegistrazione));
            dataParams.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            dataParams.Add(new DataParameter("@DaDataDocumento", DataType.Date, Entity.DaDataDocumento));
            dataParams.Add(new DataParameter("@ADataDocumento", DataType.Date, Entity.ADataDocumento));
            if (Entity.TipoAnalisi == TipoAnalisiRiferimentiXML.Attiva)
            {
                tsql = this.LeggiAttivo();
            }
            else
            {
                tsql = this.LeggiPassivo();
            }
            // An empty query comes back when the document type matches no branch of the chosen
            // builder, for example Autofattura or Integrazione on the passive side. In that case
            // nothing is executed and the table stays empty.
            if (tsql.Length == 0)
            {
                return;
            }
            inserisci.Append("INSERT INTO " + Entity.Righe.TableName + " (NomeFileXML, IdPrimaNota,TipoDocumento, IdDoc, NumeroDocumento,  CodCausale,DataRegistrazione, DataDocumento, RagioneSociale) ");
            // The unioned query is wrapped as the derived table RESULTS so that one ORDER BY
            // applies across every branch. SELECT * relies on each branch yielding the nine
            // columns in the same order as the INSERT list.
            var sql = inserisci.ToString() + "SELECT * FROM ( " + tsql.ToString() + ") RESULTS ORDER BY DataDocumento, NumeroDocumento";
            DataDBFactory.DBCreate().ExecuteCommand(sql, dataParams);
        }

        /// <summary>
        /// Reads imported rows from TELFattElettronicaPAS. Rows with TipoDocSalvato 21 link to the
        /// accounting entry through IdPrimaNota, and CC.SegnoIVA 1 or -1 selects between the
        /// Fattura and NotaDiCredito branches. Rows with TipoDocSalvato 13 (Fattura) or 14
        /// (NotaDiCredito) link through T.IdDoc and report the saved document id in IdDoc. Any
        /// other document type yields an empty query.
        /// </summary>
        private StringBuilder LeggiPassivo()
        {
            var tsql = new StringBuilder();
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Fattura || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                // T is left-joined, but the inner join on T.IdAnagrafica cannot match a NULL, so
                // rows without a matching entry drop out. The registration date must also fall
                // inside the validity range of the A row.
                tsql.Append(@"SELECT 
                            NomeFile AS NomeFileXML,
                            IdDocSalvato AS IdPrimaNota,
                            tipodocsalvato AS TipoDocumento, 
                            0 AS IdDoc, 
                            T.NumeroDocumento AS NumeroDocumento,
                            T.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione, 
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM TELFattElettronicaPAS TEL
                            left join COGPrimeNoteTeste T on T.IdPrimaNota = TEL.IdDocSalvato
							INNER JOIN STDViewAnagraficheStorico A ON T.IdAnagrafica = A.IdAnagrafica
                            INNER JOIN COGCausaliContabili CC on T.CodCausale = CC.CodCausale
                            WHERE Importato = 1 and TipoDocSalvato = 21 and IdDocSalvato <> 0 and CC.SegnoIVA = 1
							AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                // Each SELECT gets its own filter text, because a WHERE clause applies only to the
                // branch it follows.
                AggiungiFiltri(tsql);

                tsql.Append(" UNION ");
                tsql.Append(@"SELECT 
                            NomeFile AS NomeFileXML,
                            T.IdPrimaNota AS IdPrimaNota ,
                            TipoDocSalvato AS TipoDocumento,
                            TEL.IdDocSalvato AS IdDoc,
                            T.NumeroDocumento AS NumeroDocumento,
                            T.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione, 
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM TELFattElettronicaPAS TEL
                            left join COGPrimeNoteTeste T on T.IdDoc = TEL.IdDocSalvato
                            INNER JOIN STDViewAnagraficheStorico A ON T.IdAnagrafica = A.IdAnagrafica
                            inner join COGCausaliContabili CC on T.CodCausale = CC.CodCausale
                            WHERE Importato = 1 and TipoDocSalvato = 13 and IdDocSalvato <> 0 
                            AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                AggiungiFiltri(tsql);
            }
            // The separator is added only for Tutti, the one case where both the block above and
            // the block below are emitted. A single type therefore never leaves a dangling UNION.
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(" UNION ");
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.NotaDiCredito || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(@"SELECT 
                            NomeFile AS NomeFileXML,
                            IdDocSalvato AS IdPrimaNota,
                            tipodocsalvato AS TipoDocumento, 
                            0 AS IdDoc, 
                            T.NumeroDocumento AS NumeroDocumento,
                            T.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione,
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM TELFattElettronicaPAS TEL
                            left join COGPrimeNoteTeste T on T.IdPrimaNota = TEL.IdDocSalvato
                            INNER JOIN STDViewAnagraficheStorico A ON T.IdAnagrafica = A.IdAnagrafica
                            inner join COGCausaliContabili CC on T.CodCausale = CC.CodCausale
                            WHERE Importato = 1 and TipoDocSalvato = 21 and IdDocSalvato <> 0 and CC.SegnoIVA = -1
                            AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                AggiungiFiltri(tsql);
                tsql.Append(" UNION ");
                tsql.Append(@"SELECT 
                            NomeFile AS NomeFileXML,
                            T.IdPrimaNota AS IdPrimaNota ,
                            TipoDocSalvato AS TipoDocumento,
                            TEL.IdDocSalvato AS IdDoc,
                            T.NumeroDocumento AS NumeroDocumento,
                            T.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione,
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM TELFattElettronicaPAS TEL
                            left join COGPrimeNoteTeste T on T.IdDoc = TEL.IdDocSalvato
                            INNER JOIN STDViewAnagraficheStorico A ON T.IdAnagrafica = A.IdAnagrafica
                            inner join COGCausaliContabili CC on T.CodCausale = CC.CodCausale
                            WHERE Importato = 1 and (TipoDocSalvato = 14) and IdDocSalvato <> 0 
                            AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                AggiungiFiltri(tsql);
            }
            return tsql;
        }


        /// <summary>
        /// Has up to four branches. Fattura and NotaDiCredito read documents that have a non-empty
        /// XML file name, with document type 4 or 5 required on both the document and its
        /// accounting entry. Autofattura and Integrazione read accounting entries T that are
        /// referenced by another entry FR through IdLink. The customer data comes from FR and the
        /// causale of T selects TipoInvio 2 or 1. For Tutti all four branches are joined by UNION,
        /// which also removes duplicate rows.
        /// </summary>
        private StringBuilder LeggiAttivo()
        {
            var tsql = new StringBuilder();
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Fattura || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(@"SELECT 
                           pa.NomeFileXML AS NomeFileXML,
                            PN.IdPrimaNota AS IdPrimaNota, 
                            T.TipoDocumento AS TipoDocumento, 
                            PA.IdDoc AS IdDoc,
                            T.NumeroDocumento  AS NumeroDocumento,
                            PN.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione, 
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM ATTDocTeste T
                            INNER JOIN ATTDocPA PA
                            ON T.IdDoc = PA.IdDoc
							INNER JOIN COGPrimeNoteTeste PN
							ON T.IdDoc = PN.IdDoc
                            INNER JOIN STDViewAnagraficheStorico A
                            ON T.IdAnagrafica = A.IdAnagrafica
                            WHERE isnull(pa.NomeFileXML,'') <> '' and T.TipoDocumento = 4 and PN.TipoDocumento = 4
							AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                AggiungiFiltri(tsql);
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(" UNION ");
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.NotaDiCredito || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(@"SELECT 
                            pa.NomeFileXML AS NomeFileXML,
                            Pn.IdPrimaNota AS IdPrimaNota, 
                            T.TipoDocumento AS TipoDocumento, 
                            PA.IdDoc AS IdDoc,
                            T.NumeroDocumento  AS NumeroDocumento,
                            PN.CodCausale AS CodCausale,
                            T.DataRegistrazione AS DataRegistrazione,
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM ATTDocTeste T
                            INNER JOIN ATTDocPA PA
                            ON T.IdDoc = PA.IdDoc
							INNER JOIN COGPrimeNoteTeste PN
							ON T.IdDoc = PN.IdDoc
							INNER JOIN STDViewAnagraficheStorico A
                            ON T.IdAnagrafica = A.IdAnagrafica
                            WHERE isnull(pa.NomeFileXML,'') <> '' and T.TipoDocumento = 5 and PN.TipoDocumento = 5
							AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                AggiungiFiltri(tsql);
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(" UNION ");
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Autofattura || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                // Matches the listed TipoDocumentoPA codes or a non-zero GeneraAutofattura flag. A
                // row that qualifies under both the Autofattura and Integrazione branches can
                // appear only once when Tutti is chosen, because UNION drops exact duplicates.
                tsql.Append(@"SELECT  
                            t.NomeFileXML AS NomeFileXML,
                            t.IdPrimaNota AS IdPrimaNota, 
                            t.TipoDocumento AS TipoDocumento, 
                            0 AS IdDoc,
                            T.NumeroDocumento AS NumeroDocumento,
                            T.CodCausale AS CodCausale, 
                            T.DataRegistrazione AS DataRegistrazione,
                            T.DataDocumento AS DataDocumento, 
                            A.RagioneSociale AS RagioneSociale
                            FROM COGPrimeNoteTeste T
                            INNER JOIN COGPrimeNoteTeste FR ON FR.IdLink = T.IdPrimaNota  
                            INNER JOIN STDViewAnagraficheStorico A ON FR.IdAnagrafica = A.IdAnagrafica
                            INNER JOIN COGCausaliContabili CC on CC.CodCausale = T.CodCausale
                            INNER JOIN COGCausaliContabili CCFattura on CCFattura.CodCausale = FR.CodCausale
                            WHERE
                            ((T.TipoDocumentoPA = 'TD17' OR T.TipoDocumentoPA = 'TD19' OR T.TipoDocumentoPA = 'TD22' OR T.TipoDocumentoPA = 'TD23')
                            or T.GeneraAutofattura <> 0)
                            AND CC.TipoInvio = 2
                            AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine and isnull(T.NomeFileXML,'') <> '' ");
                // Uses the variant that filters the customer on FR, because in this branch the
                // customer of interest belongs to FR, not T.
                AggiungiFiltriAutoFatture(tsql);
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                tsql.Append(" UNION ");
            }
            if (Entity.TipoDocumento == TipoDocRiferimentiXML.Integrazione || Entity.TipoDocumento == TipoDocRiferimentiXML.Tutti)
            {
                // Widens the code list and also accepts any FR flagged as reverse charge or intra.
                // Only entries with a non-empty XML file name are kept.
                tsql.Append(@"SELECT  
                        t.NomeFileXML AS NomeFileXML,
                        t.IdPrimaNota AS IdPrimaNota, 
                        t.TipoDocumento AS TipoDocumento, 
                        0 AS IdDoc, 
                        T.NumeroDocumento AS NumeroDocumento,
                        T.CodCausale AS CodCausale, 
                        T.DataRegistrazione AS DataRegistrazione, 
                        T.DataDocumento AS DataDocumento, 
                        A.RagioneSociale AS RagioneSociale
                        FROM COGPrimeNoteTeste T
                        INNER JOIN COGPrimeNoteTeste FR ON FR.IdLink = T.IdPrimaNota 
                        INNER JOIN STDViewAnagraficheStorico A ON FR.IdAnagrafica = A.IdAnagrafica
                        INNER JOIN COGCausaliContabili CC on CC.CodCausale = T.CodCausale
                        INNER JOIN COGCausaliContabili CCFattura on CCFattura.CodCausale = FR.CodCausale
                        WHERE                     
                        ((T.TipoDocumentoPA = 'TD16' OR  T.TipoDocumentoPA = 'TD17' OR T.TipoDocumentoPA = 'TD18' OR  T.TipoDocumentoPA = 'TD19'
                        OR T.TipoDocumentoPA = 'TD22' OR T.TipoDocumentoPA = 'TD23') Or(FR.ReverseCharge <> 0 or FR.Intra <> 0))
                        AND CC.TipoInvio = 1  and isnull(T.NomeFileXML,'') <> ''
                        AND T.DataRegistrazione >= A.Datainizio AND T.DataRegistrazione <= A.DataFine ");
                // Filters the customer on T.IdAnagrafica, while the displayed RagioneSociale comes
                // from FR. When these differ, a customer filter compares against a different party
                // than the one shown.
                AggiungiFiltri(tsql);
            }
            return tsql;
        }

        /// <summary>
        /// Same filters as AggiungiFiltri, except the customer is matched on FR.IdAnagrafica. An
        /// IdAnagrafica of zero means no customer filter, and a date equal to
        /// DBHelper.NullDateValue leaves that bound open. Both bounds are inclusive.
        /// </summary>
        private void AggiungiFiltriAutoFatture(StringBuilder sql)
        {
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append(" AND FR.IdAnagrafica = @IdAnagrafica ");
            }
            if (Entity.DaDataDocumento != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataDocumento >= @DaDataDocumento ");
            }
            if (Entity.ADataDocumento != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataDocumento <= @ADataDocumento ");
            }
            if (Entity.DaDataRegistrazione != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataRegistrazione >= @DaDataRegistrazione ");
            }
            if (Entity.ADataRegistrazione != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataRegistrazione <= @ADataRegistrazione ");
            }
        }

        /// <summary>
        /// Appends only the filters that have values, each starting with AND, so the preceding text
        /// must end inside a WHERE clause. Every condition uses alias T, which each calling branch
        /// defines. Values travel as the parameters built in LeggiRighe and are never placed in the
        /// SQL text. For example, with only a document range set, this adds the two DataDocumento
        /// conditions and nothing else.
        /// </summary>
        private void AggiungiFiltri(StringBuilder sql)
        {
            if (Entity.IdAnagrafica != 0)
            {
                sql.Append(" AND T.IdAnagrafica = @IdAnagrafica ");
            }
            if (Entity.DaDataDocumento != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataDocumento >= @DaDataDocumento ");
            }
            if (Entity.ADataDocumento != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataDocumento <= @ADataDocumento ");
            }
            if (Entity.DaDataRegistrazione != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataRegistrazione >= @DaDataRegistrazione ");
            }
            if (Entity.ADataRegistrazione != DBHelper.NullDateValue)
            {
                sql.Append(" AND T.DataRegistrazione <= @ADataRegistrazione ");
            }
        }
    }
}
