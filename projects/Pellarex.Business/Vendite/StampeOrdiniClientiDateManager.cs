/*
 * Adds nothing to the customer-order print parameters except a typed Entity accessor, which yields
 * null if the loaded entity is of another type.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex;

namespace Pellarex.Vendite
{  
      public class StampeOrdiniClientiDateManager : StampeOrdiniClientiManager
      {

		 #region Methods

		 public StampeOrdiniClientiDateManager()
		 {

		 }

		 public StampeOrdiniClientiDateEntity Entity
		 {
			 get
			 {
				 return mEntity as StampeOrdiniClientiDateEntity;
			 }
		 }		
		 #endregion Methods
    }
}
