/*
 * Configures a ConsegnatoRicevutoManager for goods received from suppliers. After the base setup,
 * the counterparty lookup uses the supplier registry and the shipping-address lookup uses supplier
 * addresses.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public class RicevutoManager : ConsegnatoRicevutoManager
    {

        #region Metodi AF

        public RicevutoManager() : base()
        {
        }

        public RicevutoEntity Entity { get { return mEntity as RicevutoEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IndirizzoSpedizioneMerce.ViewName = "AnagraficaIndirizziFornitori";
        }
        #endregion

    }
}
