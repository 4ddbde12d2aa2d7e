/*
 * Web API authentication: an abstract filter checks the Authorization header, asks a
 * scheme-specific engine from RestServiceProxy for an AuthenticationResult, and lets a subclass
 * turn that result into a principal. Each failure becomes a 401 AuthenticationFailureResult, and
 * the status on the current HttpContext response is set separately. In the challenge phase the
 * filter wraps whatever result is pending in AddChallengeOnUnauthorizedResult, which adds a Basic
 * WWW-Authenticate header once that result turns out to be a 401.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Filters;

namespace Pellarex.EstroAF.Core.Auth
{
    public class AddChallengeOnUnauthorizedResult : IHttpActionResult
    {
        public AddChallengeOnUnauthorizedResult(AuthenticationHeaderValue challenge, IHttpActionResult innerResult)
        {
            Challenge = challenge;
            InnerResult = innerResult;
        }

        public AuthenticationHeaderValue Challenge { get; private set; }

        public IHttpActionResult InnerResult { get; private set; }

        public async Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await InnerResult.ExecuteAsync(cancellationToken);

            // The header is added only to 401 responses and only when no challenge with the same
            // scheme is already present, so wrapping twice still yields one header per scheme.
            if (response.StatusCode == HttpStatusCode.Unauthorized && !response.Headers.WwwAuthenticate.Any((h) => h.Scheme == Challenge.Scheme))
            {
                response.Headers.WwwAuthenticate.Add(Challenge);
            }

            return response;
        }
    }

    public class AuthenticationFailureResult : IHttpActionResult
    {
        public AuthenticationFailureResult(string reasonPhrase, HttpRequestMessage request)
        {
            ReasonPhrase = reasonPhrase;
            Request = request;
        }

        public string ReasonPhrase { get; private set; }

        public HttpRequestMessage Request { get; private set; }

        public Task<HttpResponseMessage> ExecuteAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(Execute());
        }

        /// <summary>
        /// Builds a new 401 response that carries the reason phrase and the originating request,
        /// and sets nothing else.
        /// </summary>
        private HttpResponseMessage Execute()
        {
            return new HttpResponseMessage(HttpStatusCode.Unauthorized)
            {
                RequestMessage = Request,
                ReasonPhrase = ReasonPhrase
            };
        }
    }

    public abstract class EstroAuthenticationAttribute : Attribute, IAuthenticationFilter
    {
        /// <summary>
        /// Subclass hook, called only after the engine returned a non-null result with status OK;
        /// returning null makes the request fail with "Invalid username or password".
        /// </summary>
        protected abstract Task<IPrincipal> AuthenticateAsync(AuthenticationResult result, CancellationToken cancellationToken);

        public string Realm { get; set; }

        public async Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            HttpRequestMessage request = context.Request;
            AuthenticationHeaderValue authorization = request.Headers.Authorization;

            // Checks run in the order header, scheme, parameter. Each failure sets ErrorResult,
            // which Web API returns instead of running the action, and then stops.
            if (authorization == null)
            {
                context.ErrorResult = new AuthenticationFailureResult("Authorization Required", request);
                System.Web.HttpContext.Current.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
                
                return;
            }

            if (string.IsNullOrEmpty(authorization.Scheme))
            {
                context.ErrorResult = new AuthenticationFailureResult("Authorization Schema not specified", request);
                System.Web.HttpContext.Current.Response.StatusCode = (int)HttpStatusCode.Unauthorized;

                return;
            }

            if (string.IsNullOrEmpty(authorization.Parameter))
            {
                context.ErrorResult = new AuthenticationFailureResult("Missing credentials", request);
                System.Web.HttpContext.Current.Response.StatusCode = (int)HttpStatusCode.Unauthorized;
               
                return;
            }

            RestServiceProxy rsp = new Pellarex.EstroAF.RestServiceProxy();
            // The Authorization scheme chooses the engine, which receives all request headers
            // rather than just the parameter.
            AuthenticationResult result = rsp.CreateAuthenticationEngine(authorization.Scheme).GetAuthenticationResult(request.Headers);

            if (result == null)
            {
                context.ErrorResult = new AuthenticationFailureResult("Invalid credentials", request);
                System.Web.HttpContext.Current.Response.StatusCode = (int)HttpStatusCode.Unauthorized;

                return;
            }

            if (result.StatusCode != HttpStatusCode.OK)
            {
                context.ErrorResult = new AuthenticationFailureResult("Authorization failed", request);
                // Here the HttpContext response takes the engine's own status code, while
                // ErrorResult still answers 401.
                System.Web.HttpContext.Current.Response.StatusCode = (int)result.StatusCode;

                return;
            }

            IPrincipal principal = await this.AuthenticateAsync(result, cancellationToken);

            if (principal == null)
            {
                context.ErrorResult = new AuthenticationFailureResult("Invalid username or password", request);
                // A null principal marks the HttpContext response with 403, though the ErrorResult
                // response itself is still 401.
                System.Web.HttpContext.Current.Response.StatusCode = (int)HttpStatusCode.Forbidden;
            }
            // Authentication was attempted and succeeded. Set Principal to the authenticated user.
            else
            {
                context.Principal = principal;
            }
        }

        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            // Runs for every request the filter covers, whether it succeeded or failed; the
            // wrapped result adds a challenge only if the final response is 401.
            Challenge(context);
            return Task.FromResult(0);
        }

        private void Challenge(HttpAuthenticationChallengeContext context)
        {
            string parameter;
            string host = context.Request.RequestUri.DnsSafeHost;

            // With no Realm set, a request to host h1 yields the challenge Basic realm="h1".
            if (string.IsNullOrEmpty(Realm))
            {
                parameter = "realm=\"" + host + "\"";
            }
            else
            {
                parameter = "realm=\"" + Realm + "\"";
            }

            context.ChallengeWith("Basic", parameter);
        }

        /// <summary>
        /// False means only one instance of this filter may be applied to a single controller or
        /// action.
        /// </summary>
        public virtual bool AllowMultiple
        {
            get { return false; }
        }
    }

    public static class HttpAuthenticationChallengeContextExtensions
    {
        public static void ChallengeWith(this HttpAuthenticationChallengeContext context, string scheme)
        {
            ChallengeWith(context, new AuthenticationHeaderValue(scheme));
        }

        public static void ChallengeWith(this HttpAuthenticationChallengeContext context, string scheme, string parameter)
        {
            ChallengeWith(context, new AuthenticationHeaderValue(scheme, parameter));
        }

        public static void ChallengeWith(this HttpAuthenticationChallengeContext context, AuthenticationHeaderValue challenge)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Each call wraps the current Result, so chained challenges nest and the innermost
            // result runs first.
            context.Result = new AddChallengeOnUnauthorizedResult(challenge, context.Result);
        }
    }
}
