/*
 * Extends the supplier-order prints so that the order-class browser lists only classes of the year
 * of the start date. The year is read from Entity.DataDocumentoDa each time the browser opens.
 */
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriDateManager : StampeOrdiniFornitoriManager
    {

        #region Metodi AF

        public StampeOrdiniFornitoriDateManager() : base()
        {
        }

        public StampeOrdiniFornitoriDateEntity Entity { get { return mEntity as StampeOrdiniFornitoriDateEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            CodClasse.BrowserFilter = CodClasse_BrowserFilter;
        }

        #endregion

        #region Eventi

        private void CodClasse_BrowserFilter(BrowserFilterArg filters)
        {
            // With no entity of this type, no filter is added and every class is listed.
            if (Entity != null)
            {
                // The year is taken from the start date only. If DataDocumentoDa falls in year Y,
                // only classes whose Anno equals Y are offered.
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, EstroAF.DataType.Decimal, Operator.Equal, Entity.DataDocumentoDa.Year));
            }
        }

        #endregion

    }
}
