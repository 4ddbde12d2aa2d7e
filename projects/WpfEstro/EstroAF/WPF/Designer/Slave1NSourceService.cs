/*
 * Reads and saves one 1-N slave source entity by name through keyed commands sent to the injected
 * command receiver, casting each reply to the expected type.
 */
using Pellarex.EstroAF.Designer;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class Slave1NSourceService : ISlave1NSourceEditor
    {
        private Pellarex.EstroAF.CommandPattern.IUICommandReceiver mUICommandReceiver;

        public Slave1NSourceService(Pellarex.EstroAF.CommandPattern.IUICommandReceiver commandReceiver)
        {
            mUICommandReceiver = commandReceiver;
        }

        /// <summary>
        /// Only the source name is sent; a reply of another type throws InvalidCastException, and a
        /// null reply comes back as null.
        /// </summary>
        public ScriptAutoSlave1NEntity ReadAutoSlave1NSource(string sourceName)
        {
            return (ScriptAutoSlave1NEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_ReadSlave1NSource",
                Params = new object[] { sourceName }
            });
        }

        /// <summary>
        /// Sends the whole entity in one command and casts the reply to ResultEntity.
        /// </summary>
        public Pellarex.EstroAF.ResultEntity UpdateAutoSlave1NSource(ScriptAutoSlave1NEntity entity)
        {
            return (Pellarex.EstroAF.ResultEntity)mUICommandReceiver.Execute(new Pellarex.EstroAF.CommandPattern.UICommand()
            {
                Key = "Script_UpdateSlave1NSource",
                Params = new object[] { entity }
            });
        }
    }
}
