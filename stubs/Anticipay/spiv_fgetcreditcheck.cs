// Stand-in for the WCF service reference "spiv_fgetcreditcheck" (the credit check of a subject) of the outside credit service,
// which AnticipayDataLayer.Run_ServizioCreditCheck calls; the service and its WSDL can't be had here. Declared: the service
// contract with its one operation and the client with the constructor and the method the caller uses. The client is
// a real ClientBase: the call is sent as SOAP to the endpoint address its caller names, and fails where the service
// can't be reached. The element names of the message are not known here: m_UserName, m_Password, GUID and PIVACLI
// follow the service spiv_fputscadenze, the others are named after the values the caller passes.
namespace Pellarex.Anticipay.spiv_fgetcreditcheck
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://spiv_fgetcreditcheck.ws.localhost/", ConfigurationName = "spiv_fgetcreditcheck.spiv_fgetcreditcheckWS")]
    public interface spiv_fgetcreditcheckWS
    {
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        string spiv_fgetcreditcheck_Run(string m_UserName, string m_Password, string GUID, string PIVACLI, string PIVA, string CODFISC);
    }

    public class spiv_fgetcreditcheckWSClient : System.ServiceModel.ClientBase<Pellarex.Anticipay.spiv_fgetcreditcheck.spiv_fgetcreditcheckWS>, Pellarex.Anticipay.spiv_fgetcreditcheck.spiv_fgetcreditcheckWS
    {
        public spiv_fgetcreditcheckWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string spiv_fgetcreditcheck_Run(string m_UserName, string m_Password, string GUID, string PIVACLI, string PIVA, string CODFISC)
        {
            return base.Channel.spiv_fgetcreditcheck_Run(m_UserName, m_Password, GUID, PIVACLI, PIVA, CODFISC);
        }
    }
}
