/*
 * Forwards named method calls to a VBScript engine wrapper. After Dispose clears the reference,
 * Invoke does nothing because of the null-conditional call.
 */
using Pellarex.EstroAF.Core;
using Microsoft.ClearScript;
using System;

namespace Pellarex.EstroAF.VBScript
{
    public class EntityVBScriptWrapper : IEntityVBScriptWrapper, IDisposable
    {
        VBScriptEngineWrapper mEngineWrapper;

        public EntityVBScriptWrapper(VBScriptEngineWrapper engineWrapper)
        {
            mEngineWrapper = engineWrapper;
        }

        public void Dispose()
        {
            mEngineWrapper = null;
        }

        public void Invoke(string method, params object[] pars)
        {
            mEngineWrapper?.Execute(method,pars);
        }
    }
}
