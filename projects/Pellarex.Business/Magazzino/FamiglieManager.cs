/*
 * Manages the product family card. OnInit creates the card command and points the product-type
 * code lookup at the TipologieProdotti view, so the field is chosen from existing product types.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class FamiglieManager : UIManagerBase
    {
        #region Fields
        protected CardCommand mCommand;
        #endregion

        #region MappingTable

        public CodeControlDescriptor CodTipologiaProdotto { get; protected set; }
        #endregion

        public FamiglieManager()
        {
        }

        #region Properties
        public FamiglieEntity Entity => mEntity as FamiglieEntity;       
        #endregion

        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();

            CodTipologiaProdotto.ViewName = "TipologieProdotti";
        }
    }
}
