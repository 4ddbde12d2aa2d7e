/*
 * Starts a job in its own process: the type name comes from the arguments and a JSON object of
 * settings from standard input. Four reserved keys are taken out of the object, and every other
 * key overrides an app setting. After the user context and report registration are set up, the job
 * runs, and its completion callback ends the process with 0 for success, -2 for job errors, or -1
 * for any exception thrown while starting.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.AssemblyResolver;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using System.Reflection;

namespace EstroAFWP
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			try
			{
				ServerAssemblyResolver.Attach();

				// Arguments are joined without a separator, so "A," and "B" become "A,B".
				var qualifiedName = string.Concat(args);
				var keyValuePair = JsonHelper.Deserialize<Dictionary<string, string>>(Console.In.ReadToEnd(), null); //Deserializza il sample passato in input(come JXTransaction)

				// Each reserved key is removed so the loop below does not also set it as an app
				// setting; a missing key yields null.
				var appConfig = TryGetValueAndRemoveKey(keyValuePair, "AppConfig");
				var serializedUserContext = TryGetValueAndRemoveKey(keyValuePair, "SerializedUserContext");
				var cryptedDBsourcePassword = TryGetValueAndRemoveKey(keyValuePair, "CryptedDBSourcePassword");
				var jobXmlCommand = TryGetValueAndRemoveKey(keyValuePair, "JobXmlCommand");

				foreach (var keyValue in keyValuePair)
					ConfigurationManager.AppSettings.SetOverride(keyValue.Key, keyValue.Value);

				ConfigurationManager.ConnectionStrings.SetOverride("AppConfig", appConfig);

				if (!String.IsNullOrWhiteSpace(serializedUserContext))
				{
					var userContext = UserContextCore.DeserializeForJsonVisionRPC(serializedUserContext);
					userContext.DatabaseInfo.Password = Base64Helper.Decrypt(cryptedDBsourcePassword);
					System.Threading.Thread.CurrentPrincipal = userContext;
				}

				DEReportRegister();

				// A type that is not an IJob gives null here, so the Run call throws and the catch
				// exits with -1.
				var job = TypeHelper.Create(qualifiedName) as IJob;

				// The process ends from the callback, after Dispose, and never by returning from
				// Main.
				job.Run(jobXmlCommand, (messageList) =>
				{
					job.Dispose();

					if (messageList.HasErrors)
					{
						foreach (var message in messageList)
							Console.Error.Write(message.Text + Environment.NewLine);

						Environment.Exit(-2);
					}

					Environment.Exit(0);
				});
			}
			catch (Exception exc)
			{
				Console.Error.Write(ExceptionHelper.ToString(exc));
				Environment.Exit(-1);
			}
		}

		/// <summary>
		/// The value stays null (the default for string) when the key is absent, and the dictionary
		/// is left unchanged.
		/// </summary>
		private static string TryGetValueAndRemoveKey(Dictionary<string, string> keyValuePairs, string key)
		{
			if (keyValuePairs.TryGetValue(key, out string value))
				keyValuePairs.Remove(key);

			return value;
		}

		private static void DEReportRegister()
		{
			// Looked up by name at run time, so there is no compile-time reference to
			// EstroWebReport.
			// Without the assembly TypeHelper.GetType throws, and jobs run without the registration.
			MethodInfo methodInfo = null;
			try
			{
				methodInfo = TypeHelper.GetType("Pellarex.EstroAF.GlobalReportConfig, EstroWebReport")?.GetMethod("RegisterWP", BindingFlags.Public | BindingFlags.Static);
			}
			catch (TypeLoadException)
			{
			}
			methodInfo?.Invoke(null, null);
		}
	}
}
