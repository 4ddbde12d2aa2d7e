using System;
using System.Collections;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Eccezione avvenuta sul server e ricostruita sul client. It keeps the server's message,
    /// stack trace and Data; OriginalType is the server exception's type, found by its full name
    /// among the loaded assemblies (null when the client does not know it), so callers can test
    /// e.g. OriginalType == typeof(ItemNotFoundException).
    /// </summary>
    public class ServerException : Exception
    {
        private readonly string mStackTrace;

        private readonly IDictionary mData;

        public ServerException(string message, string stackTrace, string type, IDictionary data)
            : base(message)
        {
            mStackTrace = stackTrace;
            mData = data;
            OriginalTypeName = type;
            OriginalType = FindType(type);
        }

        /// <summary>
        /// Nome completo del tipo dell'eccezione originale.
        /// </summary>
        public string OriginalTypeName { get; private set; }

        public Type OriginalType { get; private set; }

        public override string StackTrace
        {
            get { return mStackTrace; }
        }

        public override IDictionary Data
        {
            get { return mData ?? base.Data; }
        }

        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var type = Type.GetType(typeName, false);
            if (type != null)
            {
                return type;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }

                type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }
}
