/*
 * Card screen for editing configuration: OnInit runs the base initialization, then creates the
 * card command kept for server calls.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class EditConfigManager : CommonUIManager
    {
        private CardCommand mServerCommand;
        public EditConfigEntity Entity => (EditConfigEntity)mEntity;

        public EditConfigManager()
        {

        }
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
        }

    }
}
