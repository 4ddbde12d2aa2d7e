/*
 * Drives the wizard that deletes order collections. Once the EsitoEliminazione result step is
 * reached, the user can no longer move back or jump to the end. From either result grid the user
 * can open a card: a row in the definitive prima nota grid opens that prima nota, and a row in the
 * orders grid opens the customer order. Both handlers keep the wizard window open and ignore rows
 * of any other type.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Logica wizard della eliminazione incassi ordini
    /// </summary>
    public class EliminazioneIncassiOrdiniManager : UIManagerBase
    {
        #region Membri

        /// <summary>
        /// Riferimento per accesso al framework server.
        /// </summary>
        protected WizardCommand mServerCommand;

        #endregion Membri

        #region Proprietà

        /// <summary>
        /// Entita' associabile al manager.
        /// </summary>
        public EliminazioneIncassiOrdiniEntity Entity
        {
            get { return (EliminazioneIncassiOrdiniEntity)mEntity; }
        }

        public ListViewControlDescriptor GridPNDefinitive { get; protected set; }
        public ListViewControlDescriptor GridOrdini { get; protected set; }

        #endregion Proprietà

        #region Metodi pubblici

        /// <summary>
        /// Consente di definire il manager, in termini di entità, controller e controlli gestiti
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            GridPNDefinitive.UserSelect = GridPNDefinitive_UserSelect;
            GridOrdini.UserSelect = GridOrdini_UserSelect;
        }

        #endregion Metodi pubblici

        #region Eventi Presenter

        protected override bool OnAllowAction(string action)
        {
            // Only the EsitoEliminazione step blocks going back, and LastPhase is blocked there
            // too. ListaControllo, NextPhase and every other action fall through to true.
            switch (action)
            {
                case "PreviousPhase":
                    return Entity.CurrentState != "EsitoEliminazione";

                case "LastPhase":
                    switch (Entity.CurrentState)
                    {
                        case "EsitoEliminazione":
                            return false;

                        case "ListaControllo":
                            break;
                    }
                    break;

                case "NextPhase":
                    break;
            }
            return true;
        }

        #endregion Eventi Presenter

        #region Eventi Grid

        private void GridPNDefinitive_UserSelect(UserSelectArg arg)
        {
            // This is set before the row check, so the window stays open even when no card is
            // shown.
            arg.CloseWindow = false;

            RigaTemporaneoDefinitiveDaEliminare temp = GridPNDefinitive.CurrentItem as RigaTemporaneoDefinitiveDaEliminare;
            // CurrentItem is null, or of another type, when no matching row is selected; in that
            // case nothing opens.
            if(temp == null)
            {
                return;
            }

            // The card name comes from the item name for a definitive prima nota with no register,
            // and the card opens on the row's IdPrimaNota.
            ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.PrimaNotaDefinitiva, TipoRegistro.Nessuno), temp.IdPrimaNota);
        }

        private void GridOrdini_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;

            RigaTemporaneoOrdiniDaRiaprire temp = GridOrdini.CurrentItem as RigaTemporaneoOrdiniDaRiaprire;
            if(temp == null)
            {
                return;
            }

            ClientCommand.ShowCard("OrdiniCliente", temp.IdDoc);
        }

        #endregion Eventi Grid
    }
}
