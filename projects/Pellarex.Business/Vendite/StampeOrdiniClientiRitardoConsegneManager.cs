/*
 * Limits the customer-order class lookup for the delivery-delay print to the year of the control
 * date. All other behaviour comes from the customer-order print manager.
 */
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiRitardoConsegneManager : StampeOrdiniClientiManager
    {
		 #region Methods

		 public StampeOrdiniClientiRitardoConsegneManager()
		 {

		 }

		 public StampeOrdiniClientiRitardoConsegneEntity Entity
		 {
			 get
			 {
				 return mEntity as StampeOrdiniClientiRitardoConsegneEntity;
			 }
		 }

        public override void OnInit()
        {
            base.OnInit();
            // Assigned after base.OnInit, so it replaces any class filter the base setup set.
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
        }

        /// <summary>
        /// Here the class year comes from DataControllo, not from a document date range.
        /// </summary>
        private void CodClasse_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg filters)
        {
            // With no entity loaded, the lookup gets no year filter.
            if (Entity != null)
            {
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataControllo.Year));
            }
        }
        #endregion Methods

    }
}
