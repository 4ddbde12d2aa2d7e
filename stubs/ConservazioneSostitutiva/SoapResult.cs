// Stand-in for SoapResult, the answer of the outside substitute storage portal's client (see
// CSProxy.cs beside it): HasErrors, the portal's raw answer (Result) and the answer read into an
// object (Data, an EsitoSpedizione for the shipment outcome). Only the members the project reads.
namespace Pellarex.Servizi
{
    public class SoapResult
    {
        public bool HasErrors { get; set; }

        public string Result { get; set; }

        public object Data { get; set; }
    }
}
