using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Client per il servizio Companydocument Dms, che gestisce gli oggetti supportati dall’elettronic document
    /// management (Magaz_edm, FTracciati, ecc.)
    /// </summary>
    public class DMSCompanyDocumentServiceClient : AbstractServiceClient
	{
		#region Inizializzazione

		public DMSCompanyDocumentServiceClient(CancellationToken token, Action<Exception> exceptionHandler = null)
            : base("DMSCompanyDocument", token, exceptionHandler)
        {
        }

        #endregion
        

		/// <summary>
		/// Template calls for the "DMSCompanyDocument" item go through the DMS proxy, using this
		/// client's token and exception handler.
		/// </summary>
		protected override ITemplateProxy GetTemplateProxy()
		{
			return new DMSServiceProxy(CancellationToken, mExceptionCallback);
		}
	}
}
