/*
 * Reads and saves script card menu items through keyed commands sent to the injected receiver.
 * Dispose clears the receiver reference, so any Read or Update call after disposal throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer;


namespace Pellarex.EstroAF.Designer
{
    public class ScriptCardItemService : IScriptCardEditor, IDisposable
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public ScriptCardItemService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        public List<ScriptCardMenuItemEntity> Read()
        {
            return (List<ScriptCardMenuItemEntity>)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadScriptCardItems"
            });
        }

        /// <summary>
        /// Saves one item per call and casts the receiver's reply to ResultEntity.
        /// </summary>
        public Pellarex.EstroAF.ResultEntity Update(ScriptCardMenuItemEntity item)
        {
            return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_SaveScriptCardItem",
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
