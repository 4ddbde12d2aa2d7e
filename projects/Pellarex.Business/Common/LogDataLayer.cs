/*
 * Logs one operation's messages to a text file of its own and, if asked, also to a SQL temp table.
 * Init must run before any write: it may create the temp table, and it picks the file path. Every
 * public logging method ends up in Write. Write appends a timestamped line to the file and, while
 * the table flag is on, inserts the message through TableWrite. On a successful EndEvent, .txt
 * files older than three months in the same folder are deleted.
 */
using System;
using System.IO;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
	public class LogDataLayer : DataLayerBase
	{
		public string mLogFileName;
		public string mTempTableName;
		public string mNomeOperazione;
		public bool mCreaTabellaSql;

		protected LogDataLayer(string itemName) : base(itemName)
		{
			mItemName = itemName;
		}

		public void Init(string tipoLog, string nomeOperazione, bool creaTabellaSql)
		{
			mNomeOperazione = nomeOperazione;

			if (creaTabellaSql)
			{
				// The 1024-space literal sizes the Message column that SELECT INTO creates, and
				// WHERE 1=0 copies only the column shape, with no rows.
				var query =
					string.Format("SELECT '{0}' Message, 0 MessageType INTO {1} WHERE 1=0", string.Empty.PadLeft(1024, ' '), TempTablePlaceHolder);

				var tt = CreateTempTable<LogItemEntity>("LogTable", query.ToString());
				mTempTableName = tt.TableName;
				// The flag is set only after the table exists, so if CreateTempTable throws, table
				// writes stay off.
				mCreaTabellaSql = creaTabellaSql;
			}

			mLogFileName = GetLogFileName(tipoLog);
		}

		public void StartEvent()
		{
			Write(string.Format("Inizio sessione {0}", mNomeOperazione), MessageType.Info);

		}

		/// <summary>
		/// Builds the path Log/&lt;tipoLog&gt;/&lt;mItemName&gt;/&lt;new GUID&gt;.txt under
		/// XmlLogPath, or under the application base folder if that is null, creating each missing
		/// folder. The new GUID gives every Init a separate file.
		/// </summary>
		string GetLogFileName(string tipoLog)
		{
			var directory = ServerSettings.XmlLogPath;
			if (directory == null)
				directory = AppDomain.CurrentDomain.BaseDirectory;

			directory = Path.Combine(directory, "Log");

			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			directory = Path.Combine(directory, tipoLog);

			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			directory = Path.Combine(directory, mItemName);

			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			var logFileName =
				Path.Combine(directory, Guid.NewGuid().ToString() + ".txt");

			return logFileName;
		}

		void Write(string message, MessageType logType)
		{
			string line = null;

			switch (logType)
			{
				case MessageType.Info:
					// Padding to 8 keeps the message text aligned: "Info" gets four trailing
					// spaces, the same width as "Warning" plus one space.
					line = "Info".PadRight(8);
					break;
				case MessageType.Warning:
					line = "Warning".PadRight(8);
					break;
				case MessageType.Error:
					line = "Error".PadRight(8);
					break;

			}
			// Produces lines such as "<now in general date/time format> - Info    : text" followed
			// by a line break; the date format follows the current culture.
			var toWrite =
				string.Format(
					"{0} - {1}: {2}{3}",
					DateTime.Now.ToString("G"),
					line,
					message,
					System.Environment.NewLine);

			File.AppendAllText(mLogFileName, toWrite);

			if (mCreaTabellaSql)
				TableWrite(message, logType);
		}

		void TableWrite(string message, MessageType type)
		{
			var parameters = new DataParameters();

			parameters.Add(new DataParameter("Message", Pellarex.EstroAF.DataType.String, message));
			parameters.Add(new DataParameter("MessageType", Pellarex.EstroAF.DataType.Int, type));

			var db = DataDBFactory.DBCreate();

			try
			{
				db.ExecuteCommand(
					string.Format(
						"INSERT INTO {0}(Message, MessageType) VALUES(@Message, @MessageType)",
						mTempTableName
					),
					parameters
				);
			}
			catch (Exception ex)
			{
				// The flag is off while the failure is reported, so the nested Write goes only to
				// the file and cannot start another failing insert. The finally block restores the
				// flag, so later messages try the table again.
				var creaTabellaSql = mCreaTabellaSql;
				mCreaTabellaSql = false;
				try
				{
					Write("Errore nella scrittura del log sulla tabella temporanea: " + ex.Message, MessageType.Error);
				}
				finally
				{
					mCreaTabellaSql = creaTabellaSql;
				}
			}
		}

		public void EndEvent(bool successed)
		{
			// Any exception raised while closing the session, including file errors, is swallowed,
			// so EndEvent never throws to its caller.
			try
			{
				if (successed)
				{
					Write(string.Format("Session {0} terminata", mItemName), MessageType.Info);

					var logFile = new FileInfo(mLogFileName);
					var files = logFile.Directory.GetFiles("*.txt");
					// The current log file was just written, so it always falls inside the
					// three-month window and is kept.
					var maxDate = DateTime.Now.AddMonths(-3);

					var filesToDelete =
						files.Where(a => a.LastWriteTime < maxDate);

					foreach (var file in filesToDelete)
					{
						file.Delete();
					}

					// se non ci sono file lo elimino
					if (Directory.GetFiles(logFile.Directory.FullName).Length == 0)
					{
						// A failed folder delete is ignored.
						try { logFile.Directory.Delete(); }
						catch (Exception) { }
					}

				}
				else
				{
					var message0 = string.Format("Session {0} terminata con errori", mItemName);
					Write(message0, MessageType.EndOperation);
				}

			}
			catch (Exception)
			{

			}
		}

		public string ReadLogFile()
		{
			return File.ReadAllText(mLogFileName);
		}

		public void OperationCompleted(bool successed)
		{
			if (successed)
				Write(string.Format("Operazione terminata", mItemName), MessageType.EndOperation);
			else
				Write(string.Format("Operazione terminata con errore", mItemName), MessageType.EndOperation);
		}

		public void Info(string message, params object[] args)
		{
			Info(string.Format(message, args));
		}

		public void Info(string message)
		{
			Write(message, MessageType.Info);
		}

		public void Warning(string message)
		{
			Write(message, MessageType.Warning);
		}

		public void Warning(string message, params object[] args)
		{
			Warning(string.Format(message, args));
		}

		public void Sql(string statement)
		{
			Write("SQL: " + statement, MessageType.Info);
		}

		public void Sql(string statement, params object[] args)
		{
			Sql(string.Format(statement, args));
		}

		public void Error(string message, params object[] args)
		{
			Error(string.Format(message, args));
		}

		public void Error(string message)
		{
			Write(message, MessageType.Error);
		}

		public void Error(string type, string step, Exception ex)
		{
			Write(string.Format("[{0}/{1}] {2}", type, step, ex.Message), MessageType.Error);
			// Each stack-trace line is written as its own Error entry, which gives one file line
			// and, when enabled, one table row per frame.
			var sr = new StringReader(ex.StackTrace);

			var line = sr.ReadLine();
			while (line != null)
			{
				Write(line, MessageType.Error);
				line = sr.ReadLine();
			}

			sr.Close();
		}
	}
}
