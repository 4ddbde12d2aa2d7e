using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pellarex.EstroAF.Engines.Core
{
	/// <summary>
	/// Classe per effettuare chiamate REST verso EdiCloud.
	/// </summary>
	public class EdiCloudRESTClient
	{
		/// <summary>
		/// Costruttore.
		/// </summary>
		public EdiCloudRESTClient()
		{
			// One client per instance, reused by every post; relative paths such as
			// "api/ClientError" resolve against the base address set below.
			mClient = new HttpClient();

			//Client configurato con indirizzo base e timeout preimpostati
			mClient.BaseAddress = new Uri(this.GetUrl(""));
			// A request longer than five minutes ends as a cancelled task; only the config and
			// telemetry posts report that case as a timeout.
			mClient.Timeout = TimeSpan.FromMinutes(5);
		}

		/// <summary>
		/// Salva informazioni sugli errori del client
		/// </summary>
		/// <param name="errorList">Error list</param>
		/// <param name="callback">Callback chiamata quando il dato e' stato inviato</param>
		/// <param name="exceptionCallback">Callback chiamata quando si sono verificati errori</param>
		public void PostClientErrorsAsync(List<PostClientErrorEntity> errorList, Action callback, Action<Exception> exceptionCallback)
		{
			// The method returns before any response; this catch only sees failures while building
			// content or starting the request, later outcomes reach the caller through the
			// callbacks.
			try
			{
				HttpContent httpContent = HttpClientHelper.CreateJsonContent(errorList);
				// Only 200 counts as success; any other status, including other 2xx codes, goes to
				// exceptionCallback.
				mClient.PostAsync("api/ClientError", httpContent).ContinueWith(resp =>
				{
					if (resp.IsFaulted || resp.IsCanceled)
					{
						if (exceptionCallback != null)
						{
							exceptionCallback(resp.IsFaulted ? (Exception)resp.Exception : new TaskCanceledException(resp));
						}
						return;
					}
					//Verifica se la risposta e' corretta
					if (resp.Result.StatusCode == HttpStatusCode.OK)
					{
						//Esecuzione Callback di successo
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						if (exceptionCallback != null)
						{
							HttpStatusCode code = resp.Result.StatusCode;
							resp.Result.Content.ReadAsStringAsync().ContinueWith(content =>
							{
								// Callbacks run inside task continuations, so they may run on a
								// different thread than the caller.
								Exception ex = new Exception(string.Format("Http status code: {0}", code));
								ex.AddInfo("HttpResponse", content);
								exceptionCallback(ex);
							});
						}
					}
				});
			}
			catch (Exception ex)
			{
				if (exceptionCallback != null)
				{
					exceptionCallback(ex);
				}
			}
		}

		/// <summary>
		/// Salva informazioni sugli errori del server
		/// </summary>
		/// <param name="errorList">Error list</param>
		/// <param name="callback">Callback chiamata quando il dato e' stato inviato</param>
		/// <param name="exceptionCallback">Callback chiamata quando si sono verificati errori</param>
		public void PostServerErrorsAsync(List<PostServerErrorEntity> errorList, Action callback, Action<Exception> exceptionCallback)
		{
			try
			{
				HttpContent httpContent = HttpClientHelper.CreateJsonContent(errorList);
				mClient.PostAsync("api/ServerError", httpContent).ContinueWith(resp =>
				{
					if (resp.IsFaulted || resp.IsCanceled)
					{
						if (exceptionCallback != null)
						{
							exceptionCallback(resp.IsFaulted ? (Exception)resp.Exception : new TaskCanceledException(resp));
						}
						return;
					}
					//Verifica se la risposta e' corretta
					if (resp.Result.StatusCode == HttpStatusCode.OK)
					{
						//Esecuzione Callback di successo
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						if (exceptionCallback != null)
						{
							HttpStatusCode code = resp.Result.StatusCode;
							resp.Result.Content.ReadAsStringAsync().ContinueWith(content =>
							{
								Exception ex = new Exception(string.Format("Http status code: {0}", code));
								ex.AddInfo("HttpResponse", content);
								exceptionCallback(ex);
							});
						}
					}
				});
			}
			catch (Exception ex)
			{
				if (exceptionCallback != null)
				{
					exceptionCallback(ex);
				}
			}
		}

		/// <summary>
		/// Invia file di configurazione 
		/// </summary>
		/// <param name="configEntity">Entity</param>
		/// <param name="callback">Callback chiamata quando il dato e' stato inviato</param>
		/// <param name="exceptionCallback">Callback chiamata quando si sono verificati errori</param>
		public void PostConfigXmlAsync(PostConfigXmlEntity configEntity, Action callback, Action<Exception> exceptionCallback)
		{
			//Path di cartella temporanea in cui verra' posizionata l'archivio
			string tempFolder = null;
			try
			{
				// A random folder per call keeps concurrent uploads apart, and the cleanup below
				// deletes only this call's copies.
				tempFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(tempFolder);

				//Copio SDK e SDP nel temp
				File.Copy(configEntity.SDKFilePath, Path.Combine(tempFolder, Path.GetFileName(configEntity.SDKFilePath)));
				File.Copy(configEntity.SDPFilePath, Path.Combine(tempFolder, Path.GetFileName(configEntity.SDPFilePath)));

				//Compressione SDK e SDP in zip
				string zipPath = Path.Combine(tempFolder, "config.zip");
				// The archive holds the SDK and SDP copies placed in tempFolder just above.
				ZipHelper.Zip(tempFolder, zipPath, true);

				//Conversione dello zip in base64 per consentire la serializzazione in JSON
				configEntity.File = Convert.ToBase64String(File.ReadAllBytes(zipPath));

				//Effettua richiesta verso server
				HttpContent content = HttpClientHelper.CreateJsonContent(configEntity);
				mClient.PostAsync("api/ConfigXml", content).ContinueWith(resp =>
				{
					try
					{
						// The temp folder is removed before the result is examined; a failed
						// delete does not stop the callbacks.
						Directory.Delete(tempFolder, true);
					}
					catch (Exception)
					{
					}

					//Verifica se la risposta e' corretta
					if (resp.Status == TaskStatus.RanToCompletion && resp.Result.StatusCode == HttpStatusCode.OK)
					{
						//Esecuzione Callback di successo
						if (callback != null)
						{
							callback();
						}
					}
					else
					{
						if (exceptionCallback != null)
						{
							// Cancellation is checked before touching Result, because reading
							// Result on a cancelled task throws.
							if (resp.Status == TaskStatus.Canceled)
							{
								exceptionCallback(new Exception("Richiesta cancellato o in timeout"));
							}
							else if (resp.IsFaulted)
							{
								exceptionCallback(resp.Exception);
							}
							else
							{
								HttpStatusCode code = resp.Result.StatusCode;
								resp.Result.Content.ReadAsStringAsync().ContinueWith(resp2 =>
								{
									Exception ex = new Exception(string.Format("Http status code: {0}", code));
									ex.AddInfo("HttpResponse", resp2);
									exceptionCallback(ex);
								});
							}
						}
					}
				});
			}
			catch (Exception ex)
			{
				if (exceptionCallback != null)
				{
					exceptionCallback(ex);
				}
			}
		}

		/// <summary>
		/// Invia i dati di telemetria cifrati
		/// </summary>
		/// <param name="logEntity">Entity</param>
		/// <param name="callback">Callback chiamata quando il dato e' stato inviato</param>
		/// <param name="exceptionCallback">Callback chiamata quando si sono verificati errori</param>
		public void PostTelemetryDataAsync(PostLogHWEntity logEntity, Action callback, Action<Exception> exceptionCallback)
		{
			try
			{
				// Order is serialize to JSON, encrypt, then zip; the receiver must undo them in
				// reverse order.
				string encryptedLogEntity = JsonHelper.Serialize(logEntity).EncryptStringAES("<TELEMETRY_AES_KEY>").Zip();
				HttpContent content = HttpClientHelper.CreateJsonContent(encryptedLogEntity);
				// GetUrl returns an absolute URL, so BaseAddress is not applied to this request.
				mClient.PostAsync(this.GetUrl("api/LogHW"), content).ContinueWith(resp =>
				{
					//Verifica se la risposta e' corretta
					if (resp.Status == TaskStatus.RanToCompletion && resp.Result.StatusCode == HttpStatusCode.OK)
					{
						//Esecuzione Callback di successo
						callback?.Invoke();
					}
					else if (exceptionCallback != null)
					{
						if (resp.Status == TaskStatus.Canceled)
						{
							exceptionCallback(new Exception("Richiesta cancellato o in timeout"));
						}
						else if (resp.IsFaulted)
						{
							exceptionCallback(resp.Exception);
						}
						else
						{
							HttpStatusCode code = resp.Result.StatusCode;
							resp.Result.Content.ReadAsStringAsync().ContinueWith(resp2 =>
							{
								Exception ex = new Exception(string.Format("Http status code: {0}", code));
								ex.AddInfo("HttpResponse", resp2);
								exceptionCallback?.Invoke(ex);
							});
						}
					}
				});
			}
			catch (Exception ex)
			{
				exceptionCallback?.Invoke(ex);
			}
		}

		/// <summary>
		/// Returns the fixed server root followed by the given relative path; with "" it gives the
		/// root used as BaseAddress.
		/// </summary>
		private string GetUrl(string restService)
		{
			return "https://autoupdate.pellarex.example/automaticupdates/" + restService;
		}

		/// <summary>
		/// Client HTTP
		/// </summary>
		private HttpClient mClient;
	}
}
