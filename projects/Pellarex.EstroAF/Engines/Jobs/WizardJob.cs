/*
 * Runs one wizard step from a serialized command. Run deserializes WizardJobParams, registers its
 * paged type extensions and checks the polling table name. It then invokes the engine's next-state
 * or last-state core method by reflection and writes the serialized ResultEntity into the polling
 * table. The callback receives the messages from the finally block.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Engines.Factory;

namespace Pellarex.EstroAF.Engines.Jobs
{
	/// <summary>
	/// Entity is not a data member; the serialization hooks carry it as a separately serialized
	/// string under the "Entity" key of mStream and restore it after deserialization.
	/// </summary>
	[DataContract]
	public class WizardJobParams
	{
		[DataMember]
		public string ItemName { get; set; }
		public AbstractWizardEntity Entity { get; set; }
		[DataMember]
		public string PollingTable { get; set; }
		[DataMember]
		public WizardOperation Operation { get; set; }
		[DataMember]
		public List<PagedTypeExtension> PagedTypeExtensionList { get; set; }

		[OnSerializing]
		void OnSerialiing(StreamingContext context) { mStream.Add("Entity", SerializeHelper.DataContractSerialize(Entity, false)); }
		[OnDeserialized]
		void OnDeserializing(StreamingContext context) { Entity = (AbstractWizardEntity)SerializeHelper.DataContractDeserialize(mStream["Entity"]); }
		[DataMember]
		private Dictionary<string, string> mStream = new Dictionary<string, string>();
	}
	public class WizardJob : IJob, IDisposable
	{
		public void Dispose() { }

		public void Run(string xmlCommand, Action<MessageList> callback)
		{
			ResultEntity result = new ResultEntity();
			try
			{
				var obj = (WizardJobParams)SerializeHelper.DataContractDeserialize(xmlCommand);
				PagedTypeExtensionsStore.Current.Set(obj.PagedTypeExtensionList);
				EnsureValidTableName(obj.PollingTable);

				var db = DataDBFactory.DBCreate();
				try
				{
					var engine = EngineFactory.CreateWizard(obj.ItemName, obj.Entity);
					switch (obj.Operation)
					{
						case WizardOperation.NextState: result = InvokeMethod(engine, "ExecuteToNextStateCore", new object[] { obj.PollingTable }) as ResultEntity; break;
						case WizardOperation.LastState: result = InvokeMethod(engine, "ExecuteToLastStateCore", new object[] { obj.PollingTable }) as ResultEntity; break;
						default: throw new NotSupportedException(obj.Operation.ToString());
					}

					// The update has no WHERE clause, so every row of the polling table receives
					// the serialized result.
					db.ExecuteCommand("update " + obj.PollingTable + " set result = @value", new DataParameter("value", DataType.String, SerializeHelper.DataContractSerialize(result, false)));
				}
				catch (Exception ex)
				{
					AppConfig.SaveServerError("WizardJob", "Run", ex);

					// Reflection wraps the engine's exception in TargetInvocationException, so the
					// inner one is reported; errors while adding it are swallowed so the result is
					// still written.
					try
					{
						// Gestisco il messaggio di errore delle operazioni andate in errore
						if (ex is TargetInvocationException && ((TargetInvocationException)ex).InnerException != null)
							OutOfProcessHelper.AddException(((TargetInvocationException)ex).InnerException, result.MessageList);
						else
							OutOfProcessHelper.AddException(ex, result.MessageList);
					}
					catch (Exception) { }

					db.ExecuteCommand("update " + obj.PollingTable + " set result = @value", new DataParameter("value", DataType.String, SerializeHelper.DataContractSerialize(result, false)));
				}
			}
			catch (Exception ex)
			{
				// Failures before the engine runs, such as bad XML, an invalid table name or
				// database creation, are only logged and reported in the messages; the polling
				// table is not updated.
				AppConfig.SaveServerError("WizardJob", "Run", ex);
				result.MessageList.Add(new MessageItem("Esecuzione terminata con errore: {0}", -1, MessageType.Error, ex.Message));
			}
			finally
			{
				callback(result.MessageList);
			}
		}

		/// <summary>
		/// The name is concatenated into the UPDATE text, so only word characters, '#', '.' and
		/// brackets pass: "[dbo].[#Poll]" is accepted, while a name with a space or semicolon
		/// throws.
		/// </summary>
		private static void EnsureValidTableName(string tableName)
		{
			if (tableName == null || !Regex.IsMatch(tableName, @"^[\w#\.\[\]]+$"))
				throw new ArgumentException("Invalid polling table name.", nameof(tableName));
		}

		/// <summary>
		/// Finds the method on WizardEngineBase by name and by the arguments' runtime types,
		/// including non-public instance methods.
		/// </summary>
		private object InvokeMethod(WizardEngineBase engine, string methodName, object[] parameters = null)
		{
			List<Type> types = new List<Type>();
			if (parameters != null) { foreach (object parameter in parameters) { types.Add(parameter.GetType()); } }
			return typeof(WizardEngineBase).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, types.ToArray(), null).Invoke(engine, parameters);
		}
	}
}
