// Stand-in for Microsoft.ClearScript.Windows.VBScriptEngine (ClearScript's host for the Windows
// VBScript COM engine), which no NuGet package serves for this build. Only the members the
// framework calls are here. The host objects and types given to the engine are kept, but there is
// no VBScript interpreter behind it: running or invoking script code fails with a
// ScriptEngineException, which the callers report as a script error.
using System;
using System.Collections.Generic;

namespace Microsoft.ClearScript.Windows
{
    public class VBScriptEngine : IDisposable
    {
        private readonly Dictionary<string, object> mHostItems = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private bool mDisposed;

        public bool AllowReflection { get; set; }

        public bool EnableNullResultWrapping { get; set; }

        public bool DisableTypeRestriction { get; set; }

        public bool UseReflectionBindFallback { get; set; }

        /// <summary>
        /// Exposes an object to the script under the given name.
        /// </summary>
        public void AddHostObject(string itemName, object target)
        {
            CheckDisposed();
            mHostItems[itemName] = target;
        }

        /// <summary>
        /// Exposes a host type (its static members and enum values) to the script under the given name.
        /// </summary>
        public void AddHostType(string itemName, Type type)
        {
            CheckDisposed();
            mHostItems[itemName] = type;
        }

        /// <summary>
        /// Runs script code. No VBScript engine is available here, so this always fails.
        /// </summary>
        public void Execute(string code)
        {
            CheckDisposed();
            throw new ScriptEngineException("VBScript engine is not available on this system");
        }

        /// <summary>
        /// Calls a script procedure by name. No VBScript engine is available here, so this always fails.
        /// </summary>
        public object Invoke(string funcName, params object[] args)
        {
            CheckDisposed();
            throw new ScriptEngineException("VBScript engine is not available on this system: cannot call " + funcName);
        }

        /// <summary>
        /// Script call stack at the current point; empty, since no script code runs.
        /// </summary>
        public string GetStackTrace()
        {
            return string.Empty;
        }

        public void Dispose()
        {
            mHostItems.Clear();
            mDisposed = true;
        }

        private void CheckDisposed()
        {
            if (mDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }
    }
}
