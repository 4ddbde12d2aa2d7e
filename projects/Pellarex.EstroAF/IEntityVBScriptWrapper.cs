/*
 * Invokes a named method with arguments; it re-declares Dispose from IDisposable.
 */
namespace Pellarex.EstroAF
{
    using System;

    public interface IEntityVBScriptWrapper : IDisposable
    {
        void Invoke(string method, params object[] pars);
        void Dispose();
    }
}
