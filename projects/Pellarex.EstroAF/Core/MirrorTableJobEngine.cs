/*
 * A scheduled job that starts the external MirrorTableSync.exe for each active tenant having both
 * the SCHPROCESSI and MIRRORTABLESYNC modules. Run collects error messages instead of throwing. A
 * failure for one tenant is logged and the loop moves on, while a failure outside the loop also
 * raises a notification and adds a generic message. LaunchMirrorTableSync skips a tenant whose
 * argument string is already found among running processes.
 */
using System;
using System.Diagnostics;
using System.IO;
using Pellarex.EstroAF.Engines.Jobs;

namespace Pellarex.EstroAF.Core
{
	public class MirrorTableJobEngine : SchedulerCommonEngine
	{
		private const string ExeName = "MirrorTableSync.exe";
		public override MessageList Run()
		{
			MessageList Messages = new MessageList();

			try
			{
				bool isMultiTenant = false;

				if( ConfigurationManager.AppSettings["IsMultiTenant"] != null )
				{
					bool.TryParse( ConfigurationManager.AppSettings["IsMultiTenant"], out isMultiTenant );
				}

				foreach( TenantDeploymentEntity tenantDeployment in AppConfig.GetAllActiveTenants() )
				{
					try
					{
						if( tenantDeployment.HasModule( "SCHPROCESSI" ) && tenantDeployment.HasModule( "MIRRORTABLESYNC" ) )
						{
							LaunchMirrorTableSync( tenantDeployment );
						}
					}
					catch( Exception ex )
					{
						ex.AddDebugData( ExceptionHelper.ToString( ex ) );

						//Ho cambiato da InsertError a SaveServerError perchè se per via di un errore inbariamo il framework, poi non potremmo registrarlo nel database stesso dove il framework è bloccato!
						AppConfig.SaveServerError( nameof(MirrorTableJobEngine), nameof( Run ), ex );
						Messages.Add( new MessageItem( "Errore nell'esecuzione eseguibile di sincronizzazione delle ditte per IDTenant: {0} ", -1, MessageType.Error, tenantDeployment.IDTenant.ToString() ) );
						continue;
					}
				}
			}
			catch( Exception ex )
			{
				//Ho cambiato da InsertError a SaveServerError perchè se per via di un errore inbariamo il framework, poi non potremmo registrarlo nel database stesso dove il framework è bloccato!
				AppConfig.SaveServerError( nameof(MirrorTableJobEngine), nameof( Run ), ex );
				AppConfig.InsertNotification( NotificationCategory.System, new TextItem( "Il servizio di Sincronizzazione delle ditte è andato in errore", -1 ), ex );

				Messages.Add( new MessageItem( "Esecuzione fallita, consultare il log su server per i dettagli dell'errore", -1, MessageType.Error ) );
			}

			return Messages;
		}

		private static Stream GenerateStreamFromString( string s )
		{
			var stream = new MemoryStream();

			var writer = new StreamWriter( stream );

			writer.Write( s );

			writer.Flush();

			stream.Position = 0;

			return stream;
		}

		private void LaunchMirrorTableSync( TenantDeploymentEntity tenantDeployment )
		{
			try
			{
				var path = Path.Combine( ConfigurationManager.AppSettings["SearchEstroDllPath"], ExeName );

				var ondavisionUrl = GetOndaVisionUrl( tenantDeployment.IDTenant );

				// The same argument string, tenant ID plus server address, is used to detect an
				// existing run.
				var args = $"/IDTenant {tenantDeployment.IDTenant} {ondavisionUrl}";

				if( IsRunning( args ) )
					return;

				var p = new ProcessStartInfo { CreateNoWindow = true, FileName = path, UseShellExecute = false, RedirectStandardError = false, RedirectStandardOutput = false, RedirectStandardInput = true, Arguments = args };

				// Started without waiting or reading output; the job returns while the process
				// runs.
				Process.Start( p );
			}
			catch( Exception e )
			{
				// Launch errors are written to a file and not rethrown, so they reach Run's
				// per-tenant handler only if writing that file fails.
				File.WriteAllText( Path.Combine( Path.Combine( SystemHelper.GetAppDataFolder(), "PellaRex", "MirrorTable" ), "Errore.txt" ), ExceptionHelper.ToString( e ) );
			}
		}

		/// <summary>
		/// Lists command lines of matching processes through wmic and treats the tenant as running
		/// when any output contains the exact argument string.
		/// </summary>
		private bool IsRunning( string args )
		{
			var result = ProcessHelper.ExecuteWithElevationCmdWithOutputLog( "wmic process where \"name like '%MirrorTableSync.exe%' or name like '%wmic%'\" get processid,commandline", false );

			return result.Output.Contains( args );
		}

		private string GetOndaVisionUrl( int idTenant )
		{
			// Five-digit tenant IDs such as 12345 get the remote address, and any other length,
			// such as 42, gets the local AppServer address.
			if( idTenant.ToString().Length == 5 )
				return "https://vision.example/";

			return "http://localhost/AppServer/";
		}
	}
}
