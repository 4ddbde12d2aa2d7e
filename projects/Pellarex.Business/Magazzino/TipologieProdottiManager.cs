/*
 * Manager for the product-type card form: on init it creates a card command after base setup and
 * exposes the loaded entity typed as TipologieProdottiEntity, adding no other behaviour.
 */
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;


namespace Pellarex.Magazzino
{
    public class TipologieProdottiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;
        public TipologieProdottiEntity Entity { get { return mEntity as TipologieProdottiEntity; } }

        public TipologieProdottiManager()
        {
            
        }
        
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }
    }
}
