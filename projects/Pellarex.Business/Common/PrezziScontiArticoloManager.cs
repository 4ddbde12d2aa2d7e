/*
 * Backs a modal that lists price and discount rows for an article. Choosing a row returns its
 * Valore as the Result and closes the window. "Refresh" sends the entity to the server through the
 * "PrezziScontiArticolo" action of the ModalCommand created in OnInit. On load, when the
 * document's currency is known, the unit-value and discount columns take that currency's number
 * formats.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    public class PrezziScontiArticoloManager : UIManagerBase
    {
        #region
        protected ModalCommand mServerCommand;
        #endregion

        #region Controls

        public ListViewControlDescriptor lstPrezziScontiDescriptor { get; internal set; }

        #endregion

        #region Constructor

        public PrezziScontiArticoloManager()
        {
            lstPrezziScontiDescriptor.UserSelect = UserSelect;
        }

        public PrezziScontiArticoloEntity Entity => mEntity as PrezziScontiArticoloEntity;

        #endregion

        #region Init

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (Entity != null && Entity.CambioDocumento != null && Entity.CambioDocumento.ValutaDocumento != null)
            {
                // Both format keys are set only when Entity, CambioDocumento and ValutaDocumento
                // are all non-null; otherwise the columns keep their existing formats.
                FormatInfoList["ValoreUnitario"] = Entity.CambioDocumento.ValutaDocumento.FormatInfoValoreUnitario;
                FormatInfoList["ImportoSconto"] = Entity.CambioDocumento.ValutaDocumento.FormatInfoValuta;
            }
        }
        #endregion

        #region Action Generali

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    AggiornaInformazioni();
                    break;
                case "Cancel":
                    break;
            }
        }

        private void UserSelect(UserSelectArg arg)
        {
            // Reads the list's current item rather than the event argument. A current item that is
            // not a RigaPrezziSconti leaves Result unset and the window open.
            RigaPrezziSconti riga = lstPrezziScontiDescriptor.CurrentItem as RigaPrezziSconti;
            if (riga != null)
            {
                Entity.Result = riga.Valore;
                arg.CloseWindow = true;
            }
        }
        #endregion

        #region Metodi

        private void AggiornaInformazioni()
        {
            var result = mServerCommand.ExecuteAction("PrezziScontiArticolo", Entity);
        }
        #endregion

    }
}
