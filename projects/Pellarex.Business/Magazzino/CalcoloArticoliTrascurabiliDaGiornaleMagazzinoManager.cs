//Riferimenti a namespace di common
using Pellarex.EstroAF;

//Riferimenti a namespace del progetto
namespace Pellarex.Magazzino
{
    /// <summary>
    /// Classe Manager di CalcoloArticoliTrascurabiliDaGiornaleMagazzino
    /// </summary>
    public class CalcoloArticoliTrascurabiliDaGiornaleMagazzinoManager : UIManagerBase
    {
        /// <summary>
        /// Comando per specificare l'azione da eseguire in Server.CalcoloArticoliTrascurabiliDaGiornaleMagazzinoManager
        /// </summary>
        ActionViewCommand mServerCommand;
        /// <summary>
        /// Oggetto Esercizio presente nella pagina
        /// </summary>
        public CodeControlDescriptor Esercizio { get; protected set; }

        /// <summary>
        /// Oggetto Magazzino presente nella pagina
        /// </summary>
        public CodeControlDescriptor Magazzino { get; protected set; }

        /// <summary>
        /// Ritorna l'entity CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity
        /// </summary>
        public CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity Entity
        {
            // Direct cast, so a mismatched mEntity throws instead of returning null.
            get { return (CalcoloArticoliTrascurabiliDaGiornaleMagazzinoEntity)mEntity; }
        }

        /// <summary>
        /// Costruttore di default CalcoloArticoliTrascurabiliDaGiornaleMagazzinoManager
        /// </summary>
        public CalcoloArticoliTrascurabiliDaGiornaleMagazzinoManager()
        {

        }

        /// <summary>
        /// Base initialisation runs first. Esercizio and Magazzino must already be set here, or
        /// setting ViewName fails.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
            Esercizio.ViewName = "Esercizi";
            Magazzino.ViewName = "Magazzini";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }


        /// <summary>
        /// Only "Execute" is handled. Any other action is ignored and not forwarded to the base.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch(action)
            {
                case "Execute":
                    // Sends the whole current entity, including the chosen fiscal year and
                    // warehouse, to the server side under the same "Execute" action name.
                    mServerCommand.ExecuteAction("Execute", Entity);
                    break;
            }
        }

    }
}
