/*
 * Builds the bank advance portfolio dialog. Read fills a temp table of per-bank rows from the
 * COGImpegnoPortafoglioAnticipi procedure and then sets a warning flag by querying that same
 * table. WarningBancaPrincipale joins on the temp table's name, so it must run after RigheBanche
 * has been created.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Contabilita
{
    public class PortafoglioBancheAnticipiEngine : ModalEngineBase
    {
        protected PortafoglioBancheAnticipiEngine(string itemName)
            : base(itemName)
        {
        }

        protected PortafoglioBancheAnticipiEntity Entity => mEntity as PortafoglioBancheAnticipiEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            // Leggo le righe castelletto
            DataParameters par = Entity.GetDataParameters("Read");

            // Added to the parameters the entity supplies for "Read", always as false from this
            // dialog.
            par.Add(new DataParameter("@InternalCall", DataType.Boolean, false));

            this.Entity.RigheBanche = base.CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioAnticipi", par, "Banca");

            WarningBancaPrincipale();
            return this.Entity;
        }

        private void WarningBancaPrincipale()
        {
            var db = DataDBFactory.DBCreate();
            var dt = new System.Data.DataTable();
            string sql = string.Empty;
            // Rows come back only when some STDBancheDitta row has TipoRapporto 1; in that case
            // the query lists the banks in the temp table whose TipoRapporto is neither 0 nor 1
            // and whose IdBancaPrincipale is 0, and any such row turns the warning on.
            sql = string.Format(@"IF EXISTS(SELECT TOP 1 TipoRapporto FROM STDBancheDitta WHERE TipoRapporto = {0})
                        BEGIN
                            SELECT B.IdBanca, TipoRapporto, B.IdBancaPrincipale
                            FROM STDBancheDitta B
                            INNER JOIN {1} T ON B.IdBanca = T.IdBanca
                            WHERE TipoRapporto NOT IN({2},{3}) AND B.IdBancaPrincipale = 0
                        END", 1, this.Entity.RigheBanche.TableName, 0, 1);

            db.ExecuteRead(dt, sql);

            this.Entity.WarningBanchePrincipali = (dt.Rows.Count > 0);
        }
    }
}
