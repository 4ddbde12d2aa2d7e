/*
 * Loads the Intrastat parameter card for one year and, when the card is opened for editing, the
 * list of Intrastat movements found for that year. A new card defaults its year to the year of the
 * application date. Each movement is reported once per register type and month. The month comes
 * either from the movement itself or from the document it is linked to.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Pellarex.Anagrafiche
{
    public class ParametriIntrastatEngine : CardEngineBase
    {
        protected ParametriIntrastatEngine(string item) : base(item) { }

        protected ParametriIntrastatEntity Entity { get { return (ParametriIntrastatEntity)mBusinessEntity; } }

        /// <summary>
        /// Read path for a new card; Anno gets the year of the application date, cast to short.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            return Entity;
        }

        /// <summary>
        /// The movement list is loaded only when the card is not opened just for browsing.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            if (!onlyBrowsing)
                LeggiMovimentiIntrastat(pkValue);

            return Entity;
        }

        private void LeggiMovimentiIntrastat(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            DataParameter par = new DataParameter("@Anno", DataType.Int, pkValue);
            StringBuilder sql = new StringBuilder();
            // The list is replaced on every load, so rows from an earlier read never accumulate.
            Entity.ListaMovimentiIntrastat = new List<MovimentiIntrastat>();

            sql.Append("SELECT TipoRegIntra, ");
            // Month rule: a non-zero Mese is used as is. With no document type, the quarter maps
            // to its last month (Trimestre 2 gives 6). Otherwise the month of the registration
            // date is used, taken from the first header found: purchase document, then sales
            // document, then prime note.
            sql.Append("Mese = case when isnull(Mese,0) <> 0 then Mese ");
            sql.Append("Else ");
            sql.Append("CASE WHEN IsNull(DI.TipoDocumento,0) = 0 THEN ");
            sql.Append("CASE IsNull(Trimestre,0) WHEN 1 THEN 3 ");
            sql.Append("WHEN 2 THEN 6 ");
            sql.Append("WHEN 3 THEN 9 ");
            sql.Append("WHEN 4 THEN 12 ");
            sql.Append("END ");
            sql.Append("ELSE Month (IsNull(pt.DataRegistrazione, IsNull(at.DataRegistrazione, IsNull(ct.DataRegistrazione, Null)))) END ");
            sql.Append("End ");
            sql.Append("FROM ((COGIntrastat DI ");
            // Prime-note headers join only for document types 21 and 22; the other two joins match
            // on document type and id.
            sql.Append("LEFT OUTER JOIN COGPrimeNoteTeste CT ON (di.TipoDocumento IN (21,22) AND di.IdDoc = CT.IdPrimaNota)) ");
            sql.Append("LEFT OUTER JOIN PasDocTeste PT ON (di.TipoDocumento = PT.TipoDocumento AND di.IdDoc = PT.IdDoc)) ");
            sql.Append("LEFT OUTER JOIN ATTDocTeste AT ON (di.TipoDocumento = AT.TipoDocumento AND di.IdDoc = AT.IdDoc) ");
            sql.Append("WHERE (DI.Anno = @Anno) ");
            // The GROUP BY repeats the whole month expression, so each register type and month
            // pair comes back once however many movements share it.
            sql.Append("GROUP BY TipoRegIntra, case when isnull(Mese,0) <> 0 then Mese Else CASE WHEN IsNull(DI.TipoDocumento,0) = 0 THEN CASE IsNull(Trimestre,0) WHEN 1 THEN 3 ");
            sql.Append("WHEN 2 THEN 6 WHEN 3 THEN 9 WHEN 4 THEN 12 END ");
            sql.Append("ELSE Month (IsNull(pt.DataRegistrazione, IsNull(at.DataRegistrazione, IsNull(ct.DataRegistrazione, Null)))) END End ");

            AggiornaListaMovimenti(db, dt, par, sql);
            
        }

        /// <summary>
        /// Appends one MovimentiIntrastat per result row, mapping TipoRegIntra to the enum and Mese
        /// to the month.
        /// </summary>
        private void AggiornaListaMovimenti(DataDB db, DataTable dt, DataParameter par, StringBuilder sql)
        {
            db.ExecuteRead(dt, sql.ToString(), par);

            if (dt.Rows.Count > 0)
                foreach (DataRow row in dt.Rows)
                {
                    MovimentiIntrastat mov = new MovimentiIntrastat();

                    mov.TipoIntra = DataTableHelper.GetField<Enum.TipoElencoIntrastat>(row, "TipoRegIntra");
                    mov.Mese = DataTableHelper.GetField<int>(row, "Mese");
                    Entity.ListaMovimentiIntrastat.Add(mov);
                }
        }
    }
}
