/*
 * Drives the UI of the wizard that generates asset serial numbers. It binds the subclass and
 * category lookups with their filters and keeps the subclass tied to the chosen class. It enables
 * navigation according to the entity's CurrentState and opens the asset card from the simulation
 * list. OnInit runs the base initialisation and creates the wizard command kept in mServerCommand.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Generazione matricole manager
    /// </summary>
    public class GenerazioneMatricoleManager : UIManagerBase
    {
        #region Properties       
        /// <summary>
        /// Mantiene una reference al Command di tipo Wizard corrente
        /// </summary>
        protected WizardCommand mServerCommand;       

        #region Entity

        /// <summary>
        /// Entity di tipo GenerazioneMatricoleEntity
        /// </summary>
        public GenerazioneMatricoleEntity Entity
        {
            get { return (GenerazioneMatricoleEntity)mEntity; }
        }

        #endregion

        #region Controls

        /// <summary>
        /// Sottoclasse
        /// </summary>
        public CodeControlDescriptor SottoClasse { get; protected set; }

        /// <summary>
        /// Categoria
        /// </summary>
        public CodeControlDescriptor Categoria { get; protected set; }

        /// <summary>
        /// EsitoGenerazioneMatricole
        /// </summary>
        public OperationResultControlDescriptor Esito { get; protected set; }
        
        /// <summary>
        /// RigheSimulazione
        /// </summary>
        public ListViewControlDescriptor RigheSimulazione { get; protected set; }

        #endregion
        #endregion

        #region Methods

        #region Event Managment

        public override void OnInit()
        {
            base.OnInit();
            //recuparo il riferimento al command
            mServerCommand = base.CreateCommand<WizardCommand>();

            //Gluing dei filtri logici al controllo della sottoclasse
            SottoClasse.ViewName = "SottoClasseCespiti";
            // The subclass filter reads Entity.Classe when invoked, so it follows the class chosen
            // by the user.
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;

            Categoria.ViewName = "CategorieCespiti";
            Categoria.BrowserFilter = Categoria_BrowserFilter;
        }

        /// <summary>
        /// Spostata come estensione la logica perchè da errori se le operazioni avvengono nel metodo OnInit()
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The subclass stays read-only while no class is set, because its lookup depends on
            // the class.
            SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case ("CMVisualizzaCespite"):
                    // Opens the asset card for the selected simulation row; OnAllowAction enables
                    // this only when that row has an asset code.
                    var item = RigheSimulazione.CurrentItem as RigaMatricoleDaCreareCancellare;
                    if (item != null)
                        ClientCommand.ShowCard("CespitiInAmm", item.CodCespite);
                    break;
            }
        }
        
        /// <summary>
        /// OnDataChanged
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "Classe":
                    SottoClasse.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Classe);
                    // The subclass is cleared because it belonged to the previous class.
                    Entity.SottoClasse = String.Empty;
                    break;
            }
        }
        
        /// <summary>
        /// PreviousPhase is disabled at the outcome, LastPhase is disabled in the three listed
        /// states, and every other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                //disabilito se sono all'esito
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "Filtri":
                        case "Selezione":
                        case "Esito":
                            return false;
                    }
                    break;
                case "CMVisualizzaCespite":
                    RigaMatricoleDaCreareCancellare item = RigheSimulazione.CurrentItem as RigaMatricoleDaCreareCancellare;
                    if (item != null && !String.IsNullOrEmpty(item.CodCespite))
                        return true;
                    return false;
            }
            return true;
        }

        #endregion

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Lists only the subclasses of the class currently on the entity.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        private void Categoria_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only Materiale categories, the asset type whose quantities are tracked
            // through serial numbers elsewhere in this module.
            arg.Filters.Add(new DataParameter("TipoCespite", "TipoCespite", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipologiaCespite.Materiale));
        }
    }
        #endregion
}
