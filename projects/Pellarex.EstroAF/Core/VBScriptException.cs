/*
 * Script failure exception that can also carry the script's own error message and extra details in
 * settable properties.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public class VBScriptException : Exception
    {
        public string ScriptErrorMessage { get; set; }

        public string ErrorDetails { get; set; }

        public VBScriptException(string message) : base(message)
        {
        }

        public VBScriptException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
