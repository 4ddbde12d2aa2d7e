/*
 * Writes semicolon-separated log records to a storage created by LogStorageFactory, gated by the
 * EnableLogMask app setting. IsLogEnabled reads the mask and opens the storage once, caching the
 * answer. The WCF and user-context tracers also need a '1' at their own position in the mask. Each
 * public tracer builds a message, such as an XML dump of an exception, data parameters or thread
 * details. It hands that message to StoreCore, which adds the timestamp, user context, message id,
 * caller and thread id and writes the record ending in "@@".
 */
namespace Pellarex.EstroAF
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.ServiceModel;
  using System.Text;
  using System.Threading;
  using System.Xml;
  using System.Xml.Linq;
  using Pellarex.EstroAF.Core;

  public static class Log
  {
    #region Fields
    private static string mEnableLogMask = null;
    private static List<string> mPerformanceStopFilter = new List<string>();
    private static ILogStorage mLogStorage;
    private static bool? mIsLogEnabled;
    private static object mSyncObject = new object();
    private static bool mInternalDisableLogContext;
    #endregion

    #region Properties
    /// <summary>
    /// Created and opened on first access; if the factory returns null, creation is tried again on
    /// each later access.
    /// </summary>
    private static ILogStorage LogStorage
    {
      get
      {
        if (mLogStorage == null)
        {
          mLogStorage = LogStorageFactory.Create();
          if (mLogStorage != null)
          {
            mLogStorage.Open();
          }
        }

        return mLogStorage;
      }
    }

    public static bool IsLogEnabled
    {
      get
      {
        if (mIsLogEnabled == null)
        {
          mEnableLogMask = ConfigurationManager.AppSettings["EnableLogMask"];
          if (!string.IsNullOrEmpty(mEnableLogMask))
          {
            // Any '1' anywhere in the mask enables logging overall; for example "0010" is enabled,
            // while "0000" or a missing setting is not.
            mIsLogEnabled = mEnableLogMask.IndexOf("1") == -1 ? false : true;
          }
          else
          {
            mIsLogEnabled = false;
          }

          // Touching LogStorage here creates and opens the storage; a null storage or a failure
          // while opening turns logging off, and the cached answer is not re-read afterwards.
          try
          {
            if (LogStorage == null)
            {
              mIsLogEnabled = false;
            }
          }
          catch
          {
            mIsLogEnabled = false;
          }
        }

        return (bool)mIsLogEnabled;
      }
    }
    #endregion

    #region Metodi privati
    private static bool IsLogTypeEnabled(LogTypePosition position)
    {
      // The mask character at the position's numeric value decides that log type, so with mask
      // "01" position 1 is enabled and position 0 is not.
      return IsLogEnabled && (mEnableLogMask.Substring((int)position, 1).IndexOf("1") != -1);
    }

    private static void StoreCore(LogItemType itemType, string message, string methodName = null, string className = null, string kb = "", string messageID = "")
    {
      // While set, TraceUserContextCurrent returns at once, so calls to it made while a record is
      // being built are skipped.
      mInternalDisableLogContext = true;

      var currUserContext = UserContextCore.Current;

      StringBuilder sb = new StringBuilder();

      sb.AppendFormat("{0};", itemType);

      // Data ora esame
      sb.Append(DateTime.Now.ToString("o") + ";");
      // Without a user context, the user, database and client fields stay empty, so records keep
      // the same number of fields either way.
      if (currUserContext != null)
      {
        sb.Append(currUserContext.User + ";");
        sb.Append(currUserContext.DatabaseInfo.DatabaseName + ";");
        if (currUserContext.ExistData("Client"))
        {
          sb.Append(currUserContext.Client + ";");
        }
        else
        {
          sb.Append("Anonimo;");
        }
      }
      else
      {
        sb.Append(";;;");
      }

      if (!string.IsNullOrEmpty(messageID))
      {
        sb.Append(messageID + ";");
      }
      else
      {
        sb.Append(";");
      }

      if (string.IsNullOrEmpty(methodName) && string.IsNullOrEmpty(className))
      {
        // Frame 0 is StoreCore and frame 1 the public Log method, so frame 2 is the code that
        // called into Log.
        var methBase = new StackFrame(2, true).GetMethod();
        methodName = methBase.Name;
        className = methBase.DeclaringType.AssemblyQualifiedName;
      }

      // Names are reduced to their last segment: "Ns.Sub.Type, Asm" is cut at the first comma to
      // "Ns.Sub.Type" and then after the last dot to "Type".
      if (methodName.IndexOf(",") != -1)
      {
        methodName = methodName.Substring(0, methodName.IndexOf(","));
      }

      if (methodName.LastIndexOf(".") != -1)
      {
        methodName = methodName.Substring(methodName.LastIndexOf(".") + 1);
      }

      sb.Append(methodName + ";");
      if (className.IndexOf(",") != -1)
      {
        className = className.Substring(0, className.IndexOf(","));
      }

      if (className.LastIndexOf(".") != -1)
      {
        className = className.Substring(className.LastIndexOf(".") + 1);
      }

      sb.Append(className + ";");
      sb.Append(message + ";");
      sb.Append(kb + ";");
      // The thread id is the last field, and each record written ends in "@@" after it.
      sb.Append(Thread.CurrentThread.ManagedThreadId.ToString());

      if (LogStorage != null)
      {
        LogStorage.Write(sb.ToString() + "@@");
      }

      mInternalDisableLogContext = false;
    }
    #endregion

    private static XElement DumpThreadId()
    {
      return new XElement("Thread",
          new XAttribute("Id", Thread.CurrentThread.ManagedThreadId.ToString()),
          new XAttribute("IsBackground", Thread.CurrentThread.IsBackground.ToString()));
    }

    private static XElement DumpCurrentPrincipalType()
    {
      return new XElement("CurrentPrincipal", new XAttribute("Type", Thread.CurrentPrincipal.GetType().Name));
    }

    private static XElement DumpDataParameters(DataParameters pars)
    {
      XElement xeDataParams = new XElement("Params");
      foreach (DataParameter par in pars)
      {
        string value = par.Value == null ? "" : par.Value.ToString();

        // A value carrying embedded XML after some prefix is cut before the "@<?xml" marker and
        // tagged with its full size in KB; for 3072 UTF-8 bytes the text becomes the prefix plus "
        // - Kb: 3". A value that starts with the marker has index 0 and is kept whole.
        if (value != null && value.IndexOf("@<?xml") > 0)
        {
          var size = Math.Round((double)System.Text.Encoding.UTF8.GetBytes(value).Length / 1024, 2);
          value = value.Substring(0, value.IndexOf("@<?xml"));
          value = value + " - Kb: " + size.ToString();
        }

        var val = new XElement(
          "Param",
          new XAttribute("Name", par.Name),
          new XAttribute("FieldName", par.FieldName == null ? "" : par.FieldName),
          new XAttribute("TableName", par.TableName == null ? "" : par.TableName),
          new XAttribute("Type", par.Type.ToString()),
          new XAttribute("Operator", par.Operator.ToString()),
          new XAttribute("Value", value));
        xeDataParams.Add(val);
      }

      return xeDataParams;
    }

    private static void DumpException(Exception ex, XmlWriter xw)
    {
      xw.WriteElementString("Message", ex.Message);
      xw.WriteElementString("StackTrace", ex.StackTrace);
      if (ex.InnerException != null)
      {
        xw.WriteStartElement("InnerException");
        DumpException(ex.InnerException, xw);
        xw.WriteEndElement();
      }
    }

    public static void TraceWCF(LogItemType type, string operation, string service, string messageID, double size)
    {
      if (!IsLogTypeEnabled(LogTypePosition.WCFActivity))
      {
        return;
      }

      // The size goes into the kb field, and operation and service are passed as method and class,
      // so StoreCore does no stack walk.
      StoreCore(type, null, operation, service, size.ToString(), messageID);
    }

    public static void TraceWCF(string operation, object[] parameters)
    {
      if (!IsLogTypeEnabled(LogTypePosition.WCFActivity))
      {
        return;
      }

      StringBuilder sb = new StringBuilder();
      // Null arguments add nothing, not even a separator; reference types other than string and
      // DataParameters add only the ", " separator.
      foreach (object par in parameters)
      {
        if (par != null)
        {
          if (par.GetType().IsValueType)
          {
            sb.AppendFormat("{0}", par.ToString());
          }

          if (par.GetType() == typeof(string))
          {
            // Strings holding a serialized entity XML are logged as the word Entity instead of
            // their content.
            if (par.ToString().IndexOf("@<?xml version") == -1)
            {
              sb.AppendFormat("{0}", (string)par);
            }
            else
            {
              sb.AppendFormat("{0}", "Entity");
            }
          }

          if (par.GetType() == typeof(DataParameters))
          {
            XDocument xd = new XDocument(DumpDataParameters(par as DataParameters));
            sb.AppendLine(xd.Root.ToString());
          }

          sb.Append(", ");
        }
      }

      string messageID = string.Empty;

      if (OperationContext.Current != null)
      {
        if (OperationContext.Current.IncomingMessageProperties.ContainsKey("EDIMessageId") == true)
        {
          messageID = Convert.ToString(OperationContext.Current.IncomingMessageProperties["EDIMessageId"]);

          if (!string.IsNullOrEmpty(messageID))
          {
            // rimuove urn:uuid:
            messageID = messageID.Replace("urn:uuid:", "");
          }
        }
      }

      // With a non-empty operation, StoreCore keeps it as the method name and writes an empty
      // class field instead of walking the stack.
      StoreCore(LogItemType.WCFActivityParams, sb.ToString(), operation, "", "", messageID);
    }

    public static void TraceWCF(Exception ex)
    {
      if (!IsLogTypeEnabled(LogTypePosition.WCFActivity))
      {
        return;
      }

      // The frame two calls above this method is recorded as the failing method and class.
      var methBase = new StackFrame(2, true).GetMethod();

      XDocument ro = new XDocument();
      MemoryStream mem = new MemoryStream();
      XmlTextWriter xw = new XmlTextWriter(mem, System.Text.Encoding.UTF8);
      // The exception chain becomes nested XML: Ex holds Message and StackTrace, and each inner
      // exception sits in an InnerException element inside its outer one.
      xw.WriteStartElement("Ex");
      DumpException(ex, xw);
      xw.WriteEndElement();
      xw.Flush();
      xw.Close();

      string x = System.Text.Encoding.UTF8.GetString(mem.ToArray());
      StoreCore(LogItemType.WCFActivityFault, x, methBase.Name, methBase.DeclaringType.AssemblyQualifiedName);
    }

    public static void WriteMessage(string message)
    {
      if (!IsLogEnabled)
      {
        return;
      }

      StoreCore(LogItemType.Message, message);
    }

    public static void TraceException(Exception ex)
    {
      if (!IsLogEnabled)
      {
        return;
      }

      StoreCore(LogItemType.Message, ex.Message + "\n" + ex.StackTrace);
    }

    public static void TraceUserContextCurrent()
    {
      if (!IsLogTypeEnabled(LogTypePosition.UserContext) || mInternalDisableLogContext)
      {
        return;
      }

      // Three frames above this method identify the traced caller; callers whose type's
      // assembly-qualified name contains WCFExtention are not traced.
      var methBase = new StackFrame(3, true).GetMethod();
      if (methBase.DeclaringType.AssemblyQualifiedName.IndexOf("WCFExtention") != -1)
      {
        return;
      }

      XDocument ro = new XDocument(
          new XElement("Context",
              DumpThreadId(),
              DumpCurrentPrincipalType()
              ));

      StoreCore(LogItemType.UserContextCurrent, ro.Root.ToString(), methBase.Name, methBase.DeclaringType.AssemblyQualifiedName);
    }

    public static void TracePerformance(TracePerformanceType logPerfType, TracePerformanceCategory category, string key)
    {
    }
  }
}
