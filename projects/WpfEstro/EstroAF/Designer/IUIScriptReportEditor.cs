/*
 * Contract for a script report editor opened against a command receiver.
 */
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIScriptReportEditor
    {
        void Open(IUICommandReceiver commandReceiver);        
    }
}
