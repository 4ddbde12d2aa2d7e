// Stand-in for the WCF service reference "spiv_fgetzscore" (the credit score of a list of VAT numbers) of the outside credit service,
// which AnticipayDataLayer.Run_ServizioCreditScore calls; the service and its WSDL can't be had here. Declared: the service
// contract with its one operation and the client with the constructor and the method the caller uses. The client is
// a real ClientBase: the call is sent as SOAP to the endpoint address its caller names, and fails where the service
// can't be reached. The element names of the message are not known here: m_UserName, m_Password, GUID and PIVACLI
// follow the service spiv_fputscadenze, the others are named after the values the caller passes.
namespace Pellarex.Anticipay.spiv_fgetzscore
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://spiv_fgetzscore.ws.localhost/", ConfigurationName = "spiv_fgetzscore.spiv_fgetzscoreWS")]
    public interface spiv_fgetzscoreWS
    {
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        string spiv_fgetzscore_Run(string m_UserName, string m_Password, string GUID, string CODFISCLI, string PIVACLI, string ARRPIVA);
    }

    public class spiv_fgetzscoreWSClient : System.ServiceModel.ClientBase<Pellarex.Anticipay.spiv_fgetzscore.spiv_fgetzscoreWS>, Pellarex.Anticipay.spiv_fgetzscore.spiv_fgetzscoreWS
    {
        public spiv_fgetzscoreWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string spiv_fgetzscore_Run(string m_UserName, string m_Password, string GUID, string CODFISCLI, string PIVACLI, string ARRPIVA)
        {
            return base.Channel.spiv_fgetzscore_Run(m_UserName, m_Password, GUID, CODFISCLI, PIVACLI, ARRPIVA);
        }
    }
}
