/*
 * Card screen for reminder types. After load and on each NumeroBlocco change, it shows a label
 * saying whether the block is blocking. On a NumeroBlocco change it first resolves the customer
 * block type through the server command's AlbeTor and stores it in the entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Solleciti
{
    public class TipologieSollecitiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        public TipologieSollecitiManager()
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }
        
        //Riferimento alla classe che rappresenta i dati
        public TipologieSollecitiEntity Entity
        {
            get { return (TipologieSollecitiEntity)mEntity; }
        }

        protected override void  OnDataLoaded()
        {
            base.OnDataLoaded();
            RiempiBlocchiCliente();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only NumeroBlocco is handled. The label is refreshed after the new block type is
            // stored, so it reflects the latest value.
            if (e.Property == GestioneTipologieSollecitiViewCommandColumnsStrings.NumeroBlocco)
            {
                TipoBlocco oTipBlocco = AlbeTorCommon.GetTipoBlocco(mServerCommand.AlbeTor, TipoAnagrafica.Cliente, Entity.NumeroBlocco);
                Entity.SetTipoBlocco(oTipBlocco);

                RiempiBlocchiCliente();
            }
        }

        /// <summary>
        /// Metodo per settare il testo del messaggio
        /// di Bloccante
        /// </summary>
        private void RiempiBlocchiCliente()
        {
            // Bloccante true selects the blocking message, and false the non-blocking one.
            if (Entity.Bloccante)
            {
                Entity.MessaggioTipoBlocco = new TextItem("Messaggio Bloccante", -1);
            }
            else
            {
                Entity.MessaggioTipoBlocco = new TextItem("Messaggio Non Bloccante", -1);
            }
        }
    }
}
