// Stand-in for the WCF service reference "spiv_fadd_autorizzato" (the request of an authorisation code, the token
// the other Anticipay services take) of the outside credit service, which AnticipayDataLayer.GetTokenAutorizzazione
// calls; the service and its WSDL can't be had here. Declared: the service contract with its one operation and the
// client with the constructor and the method the caller uses. The client is a real ClientBase: the call is sent as
// SOAP to the endpoint address its caller names, and fails where the service can't be reached. The element names of
// the message are not known here: m_UserName and m_Password follow the service spiv_fputscadenze, the values the
// caller fills are named after them, the ones it leaves empty by their position (P04 ...).
namespace Pellarex.Anticipay.spiv_fadd_autorizzato
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://spiv_fadd_autorizzato.ws.localhost/", ConfigurationName = "spiv_fadd_autorizzato.spiv_fadd_autorizzatoWS")]
    public interface spiv_fadd_autorizzatoWS
    {
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        [return: System.ServiceModel.MessageParameterAttribute(Name = "return")]
        string spiv_fadd_autorizzato_Run(string m_UserName, string m_Password, string RAGSOC, string P04, string P05, string P06, string P07, string P08, string P09, string P10, string P11, string EMAIL, string P13, string P14, string PIVA, string PARTNER, string VERSIONE, string P18);
    }

    public class spiv_fadd_autorizzatoWSClient : System.ServiceModel.ClientBase<Pellarex.Anticipay.spiv_fadd_autorizzato.spiv_fadd_autorizzatoWS>, Pellarex.Anticipay.spiv_fadd_autorizzato.spiv_fadd_autorizzatoWS
    {
        public spiv_fadd_autorizzatoWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public string spiv_fadd_autorizzato_Run(string m_UserName, string m_Password, string RAGSOC, string P04, string P05, string P06, string P07, string P08, string P09, string P10, string P11, string EMAIL, string P13, string P14, string PIVA, string PARTNER, string VERSIONE, string P18)
        {
            return base.Channel.spiv_fadd_autorizzato_Run(m_UserName, m_Password, RAGSOC, P04, P05, P06, P07, P08, P09, P10, P11, EMAIL, P13, P14, PIVA, PARTNER, VERSIONE, P18);
        }
    }
}
