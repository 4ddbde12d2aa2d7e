/*
 * Reads and saves script report menu items through keyed commands sent to the injected receiver.
 * Dispose clears the receiver reference, so any Read or Update call after disposal throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer;

namespace Pellarex.EstroAF.Designer
{
    public class ScriptReportItemService : IScriptReportEditor, IDisposable
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public ScriptReportItemService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<ScriptReportMenuItemEntity> Read()
        {
            return (List<ScriptReportMenuItemEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadScriptReportItems"
            });
        }

        /// <summary>
        /// Saves one item per call and casts the receiver's reply to ResultEntity.
        /// </summary>
        public Pellarex.EstroAF.ResultEntity Update(ScriptReportMenuItemEntity item)
        {
            return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_SaveScriptReportItem",
                Params = new object[] { item }
            });
        }

        /// <summary>
        /// Only drops the reference to the receiver; nothing is released on the receiver itself,
        /// and calling this twice does no harm.
        /// </summary>
        public void Dispose()
        {
            mUICommandReceiver = null;
        }
    }
}
