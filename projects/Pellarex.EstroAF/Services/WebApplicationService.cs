/*
 * Forwards web-application requests: server errors go to CoreEngine, while sign-in and
 * PreloadCRRuntime go to a new WebApplicationEngine on each call.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

using System;

namespace Pellarex.EstroAF.Services
{
    public class WebApplicationService
    {

        public void SaveServerError(string service, string operationName, Exception ex)
        {
            new CoreEngine().SaveServerError(service, operationName, ex);
        }

        /// <summary>
        /// idCloud is passed on as a string, unparsed.
        /// </summary>
        public ResultEntity SignIn(string idCloud, string userName, string pwd)
        {
            return new WebApplicationEngine().SignIn(idCloud, userName, pwd);
        }

        public void PreloadCRRuntime()
        {
            new WebApplicationEngine().PreloadCRRuntime();
        }
    }
}
