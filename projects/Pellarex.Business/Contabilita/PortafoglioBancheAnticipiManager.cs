/*
 * Backs a modal window for the advance bank portfolio. After the data loads, it warns the user
 * when the entity flags banks that have no linked main bank.
 */
namespace Pellarex.Contabilita
{
    using Pellarex.EstroAF;

    public class PortafoglioBancheAnticipiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public PortafoglioBancheAnticipiEntity Entity => (mEntity as PortafoglioBancheAnticipiEntity);

        public PortafoglioBancheAnticipiManager()
        {

        }
        #region Event Handler
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // The check runs once per load, after the base handler has filled the entity.
            if (Entity.WarningBanchePrincipali)
            {
                ClientCommand.ShowUserMessage(new TextItem("Attenzione, sono presenti banche a cui non è stata collegata la banca principale. I dati potrebbero presentare delle incongruenze"));
            }
        }
        #endregion
    }
}
