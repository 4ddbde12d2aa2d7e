// Stand-in for the WCF service reference "spiv_fgetcreditreport" (the credit report of a subject, sent by mail) of the outside credit service,
// which AnticipayDataLayer.Run_ServizioCreditReport calls; the service and its WSDL can't be had here. Declared: the service
// contract with its one operation and the client with the constructor and the method the caller uses. The client is
// a real ClientBase: the call is sent as SOAP to the endpoint address its caller names, and fails where the service
// can't be reached. The element names of the message are not known here: m_UserName, m_Password, GUID and PIVACLI
// follow the service spiv_fputscadenze, the others are named after the values the caller passes.
namespace Pellarex.Anticipay.spiv_fgetcreditreport
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://spiv_fgetcreditreport.ws.localhost/", ConfigurationName = "spiv_fgetcreditreport.spiv_fgetcreditreportWS")]
    public interface spiv_fgetcreditreportWS
    {
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        string spiv_fgetcreditreport_Run(string m_UserName, string m_Password, string GUID, string PIVACLI, string PIVA, string CODFISC, string EMAIL);
    }

    public class spiv_fgetcreditreportWSClient : System.ServiceModel.ClientBase<Pellarex.Anticipay.spiv_fgetcreditreport.spiv_fgetcreditreportWS>, Pellarex.Anticipay.spiv_fgetcreditreport.spiv_fgetcreditreportWS
    {
        public spiv_fgetcreditreportWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string spiv_fgetcreditreport_Run(string m_UserName, string m_Password, string GUID, string PIVACLI, string PIVA, string CODFISC, string EMAIL)
        {
            return base.Channel.spiv_fgetcreditreport_Run(m_UserName, m_Password, GUID, PIVACLI, PIVA, CODFISC, EMAIL);
        }
    }
}
