/*
 * Authenticates bearer tokens and issues them, backed by the WebReleasedToken table in the
 * AppConfig database and a process-wide cache keyed by token string. CreateNewToken stores a JWT
 * with the serialized user context and a ten-hour expiry, caches it and queues a sweep of expired
 * rows. GetAuthenticationResult checks the cache and falls back to ReadToken on a miss. An
 * unexpired token gets its context restored with fresh database info and password, and an expired
 * one is removed from table and cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Threading;

namespace Pellarex.EstroAF.Core
{
	public class BearerAuthenticationEngine : IAuthenticationEngine
	{
		/// <summary>
		/// Guards every read and write of the shared cache, including the lazy creation inside
		/// TokenCache.
		/// </summary>
		private static object SyncObject = new object();

		private static Dictionary<string, WebReleasedToken> mTokenCache = null;
		private static Dictionary<string, WebReleasedToken> TokenCache
		{
			get
			{
				if (mTokenCache == null)
					mTokenCache = new Dictionary<string, WebReleasedToken>();

				return mTokenCache;
			}
		}

		private WebReleasedToken GetCachedToken(string key)
		{
			WebReleasedToken result = null;
			lock (SyncObject)
			{
				if (TokenCache.ContainsKey(key))
					result = TokenCache[key];
			}
			return result;
		}

		private void RemoveCachedToken(string key)
		{
			lock (SyncObject)
			{
				if (TokenCache.ContainsKey(key))
					TokenCache.Remove(key);
			}
		}

		public AuthenticationResult GetAuthenticationResult(HttpRequestHeaders headers)
		{
			var invalidResult = new AuthenticationResult { Type = RestAuthentication.Bearer, StatusCode = HttpStatusCode.Unauthorized };
			var token = headers.Authorization.Parameter;
			// Set true only when the token had to be loaded from the database, so the tenant setup
			// below runs on a cache miss and is skipped for requests served from the cache.
			bool cacheValid = false;

			var releasedToken = GetCachedToken(token);
			if (releasedToken == null)
			{
				releasedToken = ReadToken(token);
				cacheValid = true;
				if (releasedToken == null)
					return invalidResult;
			}

			// CreateNewToken stores ExpireDate through ToIt, so the current time is converted the
			// same way before comparing; a token still passes at the exact expiry instant.
			if (DateTime.UtcNow.ToIt() <= releasedToken.ExpireDate)
			{
				var userContext = SerializeHelper.DataContractDeserialize(releasedToken.Context) as UserContext;
				IUserContext currentPrincipal = userContext;

				// Here the principal is set only for contexts carrying IsConfigurator data; on the
				// database-load path it is set again below regardless.
				if (currentPrincipal != null && currentPrincipal.GetData("IsConfigurator") != null)
				{
					Thread.CurrentPrincipal = (System.Security.Principal.IPrincipal)currentPrincipal;
				}


				if (cacheValid)
				{
					//attenzione non spostare il codice sotto nella versione iframework 4.2.1.16
					#region fix doppio login tenente
					/**
					 * il codice sotto è necessario nella release xx105 che utilizza la cache dei token e dei datasource dei tenanti (estroconfigurator.cs)
					 * abbiamo spostato il codice in questa funzione per risolvere il problema del doppio login coi tenente 
					 **/
					Thread.CurrentPrincipal = (System.Security.Principal.IPrincipal)currentPrincipal;
					var claims = JwtHelper.DecryptToken(token);
					var engine = new CoreEngine();
					engine.RunExtensionWatcher(Convert.ToInt32(claims["IDTenant"]), claims["DBSource"]);
					#endregion
				}

				// Database info is fetched again on every accepted request instead of being taken
				// from the serialized context.
				userContext.DatabaseInfo = RefreshDatabaseInfo(currentPrincipal);
				var userPassword = GetUserPassword(currentPrincipal);
				var result = new AuthenticationResult { User = userContext.User, Password = userPassword, Context = userContext, Type = RestAuthentication.Bearer, StatusCode = HttpStatusCode.OK };
				result.IDTenant = currentPrincipal.IdTenant;
				return result;
			}

			// The entity is flagged Deleted and handed to UpdateToken, the same call
			// CreateNewToken makes with an Added entity, then evicted so a later request with this
			// token goes back to ReadToken.
			releasedToken.State = EntityState.Deleted;
			UpdateToken(releasedToken);
			RemoveCachedToken(token);
			invalidResult.StatusCode = HttpStatusCode.Unauthorized;
			return invalidResult;
		}

		private DatabaseInfo RefreshDatabaseInfo(IUserContext ctx)
		{
			var engine = new RestEngine();
			return engine.GetDBSource(ctx.DatabaseInfo.DBSource, ctx.IdTenant);
		}

		/// <summary>
		/// Looks up the stored password by tenant and user name in the Users table; an empty or
		/// missing value gives null, otherwise the text goes through Base64Helper.Decrypt.
		/// </summary>
		private string GetUserPassword(IUserContext ctx)
		{
			var db = DataDBFactory.DBCreate( ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

			var dataParams = new DataParameters();

			dataParams.Add( new DataParameter( "IDTenant", DataType.Int, ctx.IdTenant ) );
			dataParams.Add( new DataParameter( "User", DataType.String, ctx.User ) );

			var result = db.ExecuteScalar<string>( "SELECT [Password] FROM [Users] WHERE [IDTenant] = @IDTenant AND [UserName] = @User", dataParams );

			if( string.IsNullOrEmpty( result ) )
				return null;

			return Base64Helper.Decrypt(result);
		}

		private static void UpdateToken(WebReleasedToken releasedToken)
		{
			var db = DataDBFactory.DBCreate( ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString );

			// Callers set the entity's State before this call: Added when issuing and Deleted when
			// expiring.
			db.ExecuteUpdate( releasedToken, "SELECT * FROM [WebReleasedToken]" );
		}

		private static WebReleasedToken ReadToken(string token)
		{
			var db = DataDBFactory.DBCreate( ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString );

			var result = db.ExecuteRead<WebReleasedToken>( "SELECT * FROM [WebReleasedToken] WHERE [Token] = @Token", new DataParameter( "Token", DataType.String, token ) );

			// Only hits are cached, so an unknown token is queried again on every request.
			if( result != null )
				lock (SyncObject)
					TokenCache[token] = result;
			return result;
		}

		public GetTokenResponse CreateNewToken(UserContext ctx)
		{
			var currentTime = DateTime.UtcNow;
			var creationDate = currentTime.ToIt();
			// Both dates come from one UtcNow reading, so before ToIt they differ by exactly ten
			// hours, e.g. issued at 08:00 UTC, expiring at 18:00 UTC.
			var expirationDate = currentTime.AddHours(10).ToIt();

			var token = JwtHelper.CreateToken(((IUserContext)ctx).IdTenant, ctx.DatabaseInfo.DBSource, expirationDate);

			var releasedToken = new WebReleasedToken
			{
				IDToken = GetNextCounter("WebReleasedToken"),
				Token = token,
				Context = SerializeHelper.DataContractSerialize(ctx, false),
				CreationDate = creationDate,
				ExpireDate = expirationDate,
				State = EntityState.Added
			};

			// The row is written before the token is cached, so a failed insert throws before the
			// caller gets a token.
			UpdateToken(releasedToken);
			lock (SyncObject)
				TokenCache[releasedToken.Token] = releasedToken;


			// Runs on the thread pool so issuing does not wait for the sweep; each issued token
			// queues one.
			ThreadPoolHelper.QueueUserWorkItem( SafeCleanWebReleaseTokenTable );

			return new GetTokenResponse { Token = token, ExpireDate = expirationDate };
		}

		private static void SafeCleanWebReleaseTokenTable()
		{
			try
			{
				const int count = 1000;
				var db = DataDBFactory.DBCreate( ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString );
				var paramDb = new DataParameter("ExpDate", DataType.Date, DateTime.UtcNow.ToIt());
                // Reads expired IDs 1000 at a time and deletes each chunk until a read comes back
                // empty; the cutoff is fixed at the start, so 2,350 expired rows are read as 1000,
                // 1000 and 350, then an empty list ends the loop.
                var result = db.ExecuteRead<List<CleanWebReleasedToken>>($"SELECT TOP {count} [IDToken] FROM [WebReleasedToken] WHERE [ExpireDate] < @ExpDate", paramDb);
				while (result.Count > 0)
				{
					SafeCleanWebReleaseTokenTableCore(db, result);
					result = db.ExecuteRead<List<CleanWebReleasedToken>>($"SELECT TOP {count} [IDToken] FROM [WebReleasedToken] WHERE [ExpireDate] < @ExpDate", paramDb);
				}
			}
			catch (Exception ex)
			{
				// This method must not trow any exception
				SaveServerError(ex);
			}
		}

		/// <summary>
		/// Deletes ten IDs per statement: 25 IDs give pages 0, 1 and 2 with 10, 10 and 5 IDs, and
		/// the empty page 3 ends the loop.
		/// </summary>
		private static void SafeCleanWebReleaseTokenTableCore(DataDB dbConfig, List<CleanWebReleasedToken> list)
		{
			const int batchPageSize = 10;
			var page = 0;
			var batch = list.Skip(page * batchPageSize).Take(batchPageSize);
			while (batch.Count() > 0)
			{
				dbConfig.ExecuteCommand("DELETE FROM [WebReleasedToken] WHERE [IDToken] IN (" + string.Join(", ", batch.Select(a => a.IDToken.ToString()).ToArray()) + ")");
				page++;
				batch = list.Skip(page * batchPageSize).Take(batchPageSize);
			}
		}

		private static void SaveServerError(Exception ex)
		{
			// The type is resolved by name at run time and every failure is swallowed, since this
			// runs in a thread-pool work item where an unhandled exception would end the process.
			try
			{
				var appConfig = Type.GetType("Pellarex.EstroAF.AppConfig, AppConfig");
				TypeHelper.InvokeStaticMethod( appConfig, "SaveServerError", nameof(BearerAuthenticationEngine), nameof(SafeCleanWebReleaseTokenTable), ex );
			}
			catch (Exception)
			{
				// Do notthing
			}
		}

		protected static int GetNextCounter(string tableName)
		{
			var dbConfig = DataDBFactory.DBCreate( ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString );
			dbConfig.Open();

			int output = 0;

			var parameters = new DataParameters();
			parameters.Add( new DataParameter( "@TableName", DataType.String, tableName ) );
			parameters.Add( new DataParameter( "@RetValue", DataType.Int, output, StoredProcedureDirection.Output ) );

			dbConfig.ExecuteStoredProc( "SYSGetNextCounter", parameters );

			output = (int)parameters[1].Value;

			dbConfig.Close();
			return output;
		}

		public  class CleanWebReleasedToken
		{
			[Column("IDToken")]
			public int IDToken { get; set; }
		}
	}
}
