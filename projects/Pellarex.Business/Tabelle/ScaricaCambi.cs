/*
 * Web-service action that asks ScaricaCambiGiornalieriDataLayer to download exchange rates for the
 * day before the application date. It returns the first message raised during the run, serialized
 * as JSON, or an empty result.
 */
namespace Pellarex.Tabelle
{
    public class ScaricaCambi : Pellarex.EstroAF.Engines.CommonBusinessBase, Pellarex.EstroAF.IWSCustomEngine
    {
        protected ScaricaCambi() : 
                base("ScaricaCambi")
        {
        }

        public Pellarex.EstroAF.WSResult ExecuteAction(Pellarex.EstroAF.DataParameters parameters)
        {
            ScaricaCambiGiornalieriDataLayer _layer = CreateDataLayer<ScaricaCambiGiornalieriDataLayer>("ScaricaCambiGiornalieriDataLayer");
            // The day is taken from the user context's application date, not the system clock, and
            // is always one day earlier.
            System.DateTime _lastDay = Pellarex.EstroAF.UserContext.Current.DataApplicazione.AddDays(-1);
            Pellarex.EstroAF.ResultEntity _result = new Pellarex.EstroAF.ResultEntity();
            _layer.ScaricaCambi(_lastDay, _result);
            // Only MessageList[0] is reported, and it is cast to TextItem. Any further messages
            // are not returned.
            if (_result.HasMessages)
            {
                return new Pellarex.EstroAF.WSResult(Pellarex.EstroAF.JsonHelper.Serialize(((Pellarex.EstroAF.TextItem)_result.MessageList[0]).Text, null));
            }
            return new Pellarex.EstroAF.WSResult(string.Empty);
        }
    }
}
