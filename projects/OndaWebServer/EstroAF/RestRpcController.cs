/*
 * Exposes named server-side RPC services over REST behind Basic authentication. The posted
 * entity's typed parameters are converted into DataParameters, and the service is called through
 * the proxy with the requested timeout. Its JSON result is returned unchanged. Failures, whether
 * reported in the result or thrown, are logged and answered with a 500 response.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Core.Auth;
using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Results;

namespace Pellarex.EstroAF
{
    [RestAuthentication(AllowedAuthentication = RestAuthentication.BasicAuth)]
    public class RestRpcController : ApiControllerBase
    {
        /// <summary>
        /// Rest verso la classe RestFul
        /// </summary>
        /// <param name="rpcEntity"></param>
        /// <returns></returns>
        public IHttpActionResult Post([FromBody] RestRpcEntity rpcEntity)
        {
            RestServiceProxy m_Proxy = new RestServiceProxy();
            try
            {

                #region Parameters

                DataParameters parameters = new DataParameters();
                foreach(var dtoparameter in rpcEntity.Parameters)
                {
                    // Type takes precedence; DataType is used only when Type is None. The chosen
                    // value is cast straight to DataType, so the DTO enum values must line up with
                    // DataType's.
                    var dtoDataType = (dtoparameter.Type != DTODataType.None) ? dtoparameter.Type : dtoparameter.DataType;
                    var dataType = (DataType)dtoDataType;
                    var type = ConvertHelper.ToSystemType(dataType);
                    // Converts the raw value to the CLR type that matches the data type before it
                    // is wrapped in a DataParameter.
                    var value = ConvertHelper.ToType(dtoparameter.Value, type);
                    parameters.Add(new DataParameter(dtoparameter.Name, dataType, value));
                }
                #endregion



                WSResult wsResult;
                //chiamatadella rpc
                wsResult = m_Proxy.RPCCall(rpcEntity.ServiceName, parameters, rpcEntity.Timeout);
                // A call that reports failure carries its exception in InnerException, which is
                // logged and also returned in the 500 response.
                if (!wsResult.Success)
                {
                    m_Proxy.SaveServerError("RestRpc", "Post", wsResult.InnerException);
                    return InternalServerError(wsResult.InnerException);
                }

                // JSonObject is already serialized JSON, so it bypasses the formatters.
                return new RawJsonActionResult(wsResult.JSonObject);    //ritorna il json
            }
            catch (Exception err)
            {
                m_Proxy.SaveServerError("RestRpc", "Post", err);
                return InternalServerError(err);
            }
        }

    }

}
