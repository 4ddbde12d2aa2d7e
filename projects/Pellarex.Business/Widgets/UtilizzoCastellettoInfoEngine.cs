/*
 * Shows how much of a bank's bill discount line the entity's bank is using. ReadData first fills a
 * temporary table of per-bank rows from one of two stored procedures, chosen by document type and
 * relationship type. It then reads the row for the bank from that table and derives the line, its
 * usage and the residual into fields, which the displayed rows read. If the bank has no row, the
 * fields keep their current values.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Contabilita;

namespace Pellarex.Widgets
{
    public class UtilizzoCastellettoInfoEngine : WidgetEngineBase
    {
        #region private variables
        private decimal mCastelletto, mImpegno, mResiduo;
        #endregion
        #region constructor
        protected UtilizzoCastellettoInfoEngine(string itemName) : base(itemName) { }
        #endregion
        #region properties
        protected UtilizzoCastellettoInfoEntity Entity
        {
            get
            {
                return (UtilizzoCastellettoInfoEntity)mEntity;
            }
        }
        #endregion
        #region base overrides
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "ReadData")
            {
                // This call sets the three fields; the rows below read them.
                GetDatiCastellettoBanca(Entity.BancaDitta);
                AddRow(new TextItem("Castelletto:"), mCastelletto, null);
                AddRow(new TextItem("Impegno:"), mImpegno, "Valuta");
                AddRow(new TextItem("Residuo:"), mResiduo, "Valuta");
                return result;
            }
            else
            {
                return ExecuteAction(actionName);
            }
        }
        #endregion
        #region support methods

        private void GetDatiCastellettoBanca(int bancaDitta)
        {
            // Must run first: the query below reads from the temporary table this fills, using its
            // table name.
            RiempiRigheBanche();
            StringBuilder stmt = new StringBuilder();

            // The table name comes from the temporary table and is formatted into the text, while
            // the bank id is passed as a parameter. Only the first matching row is used.
            stmt.Append(string.Format("SELECT * FROM {0} WHERE IdBanca = @IdBanca ", Entity.RigheBanche.TableName));
            DataParameter parameter = new DataParameter("@IdBanca", DataType.Int, Entity.BancaDitta);
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, stmt.ToString(), parameter);
            if (dt.Rows.Count != 0)
            {
                CalcolaDatiCastelletto(dt.Rows[0]);
            }

        }

        private void RiempiRigheBanche()
        {
            DataParameters args = new DataParameters();
            // Both procedures receive the application date as the list date and InternalCall
            // false.
            args.Add(new DataParameter("@DataDistinta", DataType.Date, UserContext.Current.DataApplicazione));
            args.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
            // RIBA advance documents use the advances procedure and RID lists use the bills
            // procedure. Other documents use the bills procedure for any relationship other than a
            // current account, and the advances procedure for a current account.
            if (Entity.TipoDocumento == TipologiaDocumento.RibaAccetAnticipi)
            {
                Entity.RigheBanche = CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioAnticipi", args, "Banca");
            }
            else if (Entity.TipoDocumento == TipologiaDocumento.DistintaRid)
            {
                Entity.RigheBanche = CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioEffetti", args, "Banca");
            }
            else if (Entity.TipoRapporto != TipoRapporto.ContoCorrente)
            {
                Entity.RigheBanche = CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioEffetti", args, "Banca");
            }
            else
            {
                Entity.RigheBanche = CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioAnticipi", args, "Banca");
            }     
        }

        private void CalcolaDatiCastelletto(DataRow row)
        {
            decimal castellettoLinea = DataTableHelper.GetField<decimal>(row, "CastellettoLinea");
            decimal castellettoBanca = DataTableHelper.GetField<decimal>(row, "CastellettoBanca");

            if (castellettoLinea != decimal.Zero && castellettoBanca != decimal.Zero)
            {
                if (castellettoBanca < castellettoLinea)
                {
                    mCastelletto = castellettoBanca;
                    mImpegno = DataTableHelper.GetField<decimal>(row, "CastellettoUtilizzLineaCredito");
                }
                else
                {
                    mCastelletto = castellettoLinea;
                    mImpegno = DataTableHelper.GetField<decimal>(row, "CastellettoUtilizzLineaCredito");
                }
            }
            else if (castellettoLinea != decimal.Zero && castellettoBanca == decimal.Zero)
            {
                mCastelletto = castellettoLinea;
                mImpegno = DataTableHelper.GetField<decimal>(row, "CastellettoUtilizzLineaCreditoNoTipologiaRapporto"); 
            }
            else if (castellettoBanca != decimal.Zero && castellettoLinea == decimal.Zero)
            {
                mCastelletto = castellettoBanca;
                mImpegno = DataTableHelper.GetField<decimal>(row, "CastellettoUtilizzBancaPrinc"); 
            }
            else
            {
                mCastelletto = decimal.Zero;
                mImpegno = DataTableHelper.GetField<decimal>(row, "CastellettoUtilizzBancaPrinc");
            }

            // With no limit set, the residual is the negated usage, e.g. usage 2000 gives -2000.
            mResiduo = mCastelletto - mImpegno;
        }

        #endregion
    }
}
