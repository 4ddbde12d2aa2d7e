/*
 * Late-delivery supplier order print. It adds the control date, formatted with the current user's
 * date format, to the general supplier order header.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    public class StampeOrdiniFornitoriRitardoConsegneEngine : StampeOrdiniFornitoriEngine
    {
        protected StampeOrdiniFornitoriRitardoConsegneEngine(string itemName) : base(itemName)
        {
        }

        protected StampeOrdiniFornitoreRitardoConsegneEntity Entity
        {
            get { return mEntity as StampeOrdiniFornitoreRitardoConsegneEntity; }
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selezione = base.GetHeaderSelection();
            var formato = CurrentUserContext.Data(UserContext.Current);
            // This line has no IsNullDate check, unlike the other dates, so it is added on every
            // call.
            selezione.Add(new TextItem("Data di Controllo: {0}", -1, Entity.DataControllo.ToString(formato)));
            return selezione;
        }
    }
}
