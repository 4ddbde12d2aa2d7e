/*
 * Loads bank rows for the portfolio commitment view from the COGImpegnoPortafoglioEffetti
 * procedure into a temporary table. It then raises a warning flag when banks lack a main bank.
 */
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Distinte
{
    public class PortafoglioBancheEngine : ModalEngineBase
    {
        protected PortafoglioBancheEngine(string itemName)
            : base(itemName)
        {
        }

        protected PortafoglioBancheEntity Entity
        {
            get { return mEntity as PortafoglioBancheEntity; }
        }

        /// <summary>
        /// The base Read must run first so the entity exists before its Read parameters are taken.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);
            DataParameters readParams = Entity.GetDataParameters("Read");
            // @InternalCall is sent as false next to the parameters the entity supplies for Read.
            readParams.Add(new DataParameter("@InternalCall", DataType.Boolean, false));
            Entity.RigheBanche = base.CreateTempTableSP<RigaCastellettoBanche>("Righe", "COGImpegnoPortafoglioEffetti", readParams, "Banca");
            // The warning check joins against RigheBanche, so it must run after the table is
            // built.
            WarningBancaPrincipale();
            return Entity;
        }

        /// <summary>
        /// Sets WarningBanchePrincipali when any loaded bank is neither current account nor loan
        /// and has IdBancaPrincipale 0.
        /// </summary>
        private void WarningBancaPrincipale()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable table = new DataTable();
            string sql = string.Empty;
            // The query runs only if some current-account bank exists; otherwise it returns no
            // rows and the flag ends false.
            sql = string.Format(@"IF EXISTS(SELECT TOP 1 TipoRapporto FROM STDBancheDitta WHERE TipoRapporto = {0})
                        BEGIN
                            SELECT B.IdBanca, TipoRapporto, B.IdBancaPrincipale
                            FROM STDBancheDitta B
                            INNER JOIN {1} T ON B.IdBanca = T.IdBanca
                            WHERE TipoRapporto NOT IN({2},{3}) AND B.IdBancaPrincipale = 0
                        END", (int)Pellarex.Enum.TipoRapporto.ContoCorrente, Entity.RigheBanche.TableName,
                                (int)Pellarex.Enum.TipoRapporto.Finanziamento, (int)Pellarex.Enum.TipoRapporto.ContoCorrente);
            db.ExecuteRead(table, sql);
            if (table.Rows.Count > 0)
                Entity.WarningBanchePrincipali = true;
            else
                Entity.WarningBanchePrincipali = false;
        }


    }
}
