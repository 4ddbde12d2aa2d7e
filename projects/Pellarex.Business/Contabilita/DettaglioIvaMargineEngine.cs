/*
 * Loads the margin VAT lines for one settlement year and period and derives the dialog's totals
 * from them. Read fills the line list with a query on COGIvaMargineGlobale filtered by Anno and
 * Periodo, then calls CalcolaTotali, so the totals are computed from the rows just read. The
 * Confirm action returns an empty result.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    public class DettaglioIvaMargineEngine : ModalEngineBase
    {
        protected DettaglioIvaMargineEngine(string itemName)
            : base(itemName)
        {

        }

        protected DettaglioIvaMargineEntity Entity => mEntity as DettaglioIvaMargineEntity;


        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            // The parameter is used as a DettaglioLiquidazioneParamEntity, and its Anno and
            // Periodo become the two query filters.
            var c = param as DettaglioLiquidazioneParamEntity;

            DataParameters par = new DataParameters();
            par.Add(new DataParameter("@Anno", DataType.Int, c.Anno));
            par.Add(new DataParameter("@Periodo", DataType.Int, c.Periodo));

            Entity.DettaglioIvaMargineGlobale = LeggiRegistro(par);

            CalcolaTotali();

            return this.Entity;
        }

        private ObservableList<DettaglioIvaMargineGlobale> LeggiRegistro(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(@"SELECT * FROM COGIvaMargineGlobale
                        WHERE Anno = @Anno AND Periodo = @Periodo");

            return DataDBFactory.DBCreate().ExecuteRead<ObservableList<DettaglioIvaMargineGlobale>>(sql.ToString(), parameters);
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = null;
            // Only "Confirm" is handled; any other action name returns null.
            if (actionName == "Confirm")
            {
                res = Confirm();
            }
            return res;
        }

        private ResultEntity Confirm()
        {
            var result = new ResultEntity();

            return result;
        }

        private void CalcolaTotali()
        {
            // With a null or empty list the totals are left as they were.
            if (Entity.DettaglioIvaMargineGlobale != null && Entity.DettaglioIvaMargineGlobale.Count > 0)
            {
                // Purchases are not summed: the total is taken from the first non-null row's
                // TotAcquisti, while the three totals below are sums over every row.
                Entity.TotaleAcquisti = Entity.DettaglioIvaMargineGlobale.Where(x => x != null).FirstOrDefault().TotAcquisti;
                Entity.TotaleCoeffRiparto = Entity.DettaglioIvaMargineGlobale.Sum(x => x.CoeffRiparto);
                Entity.TotaleImponibile = Entity.DettaglioIvaMargineGlobale.Sum(x => x.TotVendite);
                Entity.TotaleIvaVendite = Entity.DettaglioIvaMargineGlobale.Sum(x => x.IvaVendite);
            }
        }

    }
}
