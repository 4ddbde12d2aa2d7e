// Stand-in for the rest of the WCF service reference "spiv_fputscadenze" (the credit service's upload of the
// due-dates file) that part 159 (Anticipay) holds only in part: its request messages spiv_fputscadenze_Run and
// spiv_fputscadenze_RunBody are in projects/Pellarex.Business/Anticipay/spiv_fputscadenze. Here are the service contract,
// the response message and the client that AnticipayDataLayer.Run_ServizioInvioFileScadenze creates. The client is
// a real ClientBase: the call is sent as SOAP to the endpoint address its caller names, and fails where the
// service can't be reached. Only what the caller uses is declared.
namespace Pellarex.Anticipay.spiv_fputscadenze
{
    [System.ServiceModel.ServiceContractAttribute(Namespace = "http://spiv_fputscadenze.ws.localhost/", ConfigurationName = "spiv_fputscadenze.spiv_fputscadenzeWS")]
    public interface spiv_fputscadenzeWS
    {
        [System.ServiceModel.OperationContractAttribute(Action = "", ReplyAction = "*")]
        Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunResponse spiv_fputscadenze_Run(Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_Run request);
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class spiv_fputscadenze_RunResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "spiv_fputscadenze_RunResponse", Namespace = "http://spiv_fputscadenze.ws.localhost/", Order = 0)]
        public Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://spiv_fputscadenze.ws.localhost/")]
    public class spiv_fputscadenze_RunResponseBody
    {
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string @return;
    }

    public class spiv_fputscadenzeWSClient : System.ServiceModel.ClientBase<Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenzeWS>, Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenzeWS
    {
        public spiv_fputscadenzeWSClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunResponse Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenzeWS.spiv_fputscadenze_Run(Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_Run request)
        {
            return base.Channel.spiv_fputscadenze_Run(request);
        }

        public string spiv_fputscadenze_Run(string m_UserName, string m_Password, string GUID, string PIVACLI, string JSONFILE)
        {
            Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_Run inValue = new Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_Run();
            inValue.Body = new Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunBody(m_UserName, m_Password, GUID, PIVACLI, JSONFILE);
            Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenze_RunResponse retVal = ((Pellarex.Anticipay.spiv_fputscadenze.spiv_fputscadenzeWS)(this)).spiv_fputscadenze_Run(inValue);
            return retVal.Body.@return;
        }
    }
}
