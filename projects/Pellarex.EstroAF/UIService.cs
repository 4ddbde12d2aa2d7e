/*
 * Shared enums and service contracts: file dialog kinds, focus-loss policies, an address book
 * command, a quick insert invoker that returns a result for a view, and a standard mail compiler.
 */
using System.Security.Cryptography.X509Certificates;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using Pellarex.EstroAF.VBScript;
using Microsoft.ClearScript;
using Microsoft.ClearScript.Util;
using Microsoft.ClearScript.V8;
using Microsoft.ClearScript.Windows;
using System.Dynamic;

namespace Pellarex.EstroAF
{
    public enum DialogType
    {
        OpenFile,
        SelectDirectory,
        SaveFile,
        SelectFolder,
        FileOrDirectory
    }

    /// <summary>
    /// Standard is the first member, so it is the default value of LostFocusPolicy.
    /// </summary>
    public enum LostFocusPolicy
    { Standard, NotEmpty, Always }

    public interface IAddressBookCommand
    { void Show(string tipoAnagrafica, Core.AddressBookEntity entity, ClientCommand clientCommand); }

    public interface IQuickInsertInvoker
    {
        QuickInsertResult Show(string viewName, ClientCommand clientCommand);
    }

    public interface ICompileStandardMail
    {
        CompileBaseMailResult CompileBaseMail(CompileBaseMailInput CompileBaseMailInput);
    }
}
