/*
 * Service client fixed to the item name "DMSSearch". It supplies a DMSServiceProxy as its template
 * proxy, built from the base's cancellation token and exception callback.
 */
using System;
using System.Threading;
using Pellarex.EstroAF.Proxy;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
	public class DMSSearchServiceClient : AbstractServiceClient
	{
		#region Inizializzazione

		public DMSSearchServiceClient(CancellationToken token, Action<Exception> exceptionHandler = null)
			: base("DMSSearch", token, exceptionHandler)
		{
		}
        
        #endregion
        
        
		protected override ITemplateProxy GetTemplateProxy()
		{
			return new DMSServiceProxy(CancellationToken, mExceptionCallback);
		}
    }
}
