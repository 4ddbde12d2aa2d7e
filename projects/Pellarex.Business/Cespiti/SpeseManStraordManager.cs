/*
 * Drives the UI of a wizard for extraordinary maintenance expenses. It binds the exercise and
 * numbering lookups and splits SpeseEsercizio into a deductible and a non-deductible quota. It
 * opens asset and movement cards from the positive outcome. The maximum deductible amount is
 * computed from Plafond and LimitePercSpeseManutenzioneStraordinaria, and each change handler
 * leaves the two quotas summing to SpeseEsercizio.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Contiene la logica per gestire le spese di manutenzione straordinaria
    /// </summary>
    public class SpeseManStraordManager : UIManagerBase
    {
        #region Properties
        /// <summary>
        /// Mantiene il riferimento al command corrente
        /// </summary>
        protected WizardCommand mServerCommand;

        #region Entity

        /// <summary>
        /// Entity di tipo SpeseManStraordEntity
        /// </summary>
        public SpeseManStraordEntity Entity
        {
            get { return (SpeseManStraordEntity)mEntity; }
        }

        #endregion

        #region Controls
        /// <summary>
        /// Codice dell'esercizio associato alle spese
        /// </summary>
        public CodeControlDescriptor CodEsercizio { get; protected set; }

        /// <summary>
        /// CodiceSottoclasseDes
        /// </summary>
        public CodeControlDescriptor CodClasse { get; protected set; }
       
        /// <summary>
        /// Esito
        /// </summary>
        public OperationResultControlDescriptor Esito { get; protected set; }
        #endregion

        #endregion

        /// <summary>
        /// Creates the wizard command whose AlbeTor handle the Plafond case needs for currency
        /// data, then wires the lookups and the outcome click handler.
        /// </summary>
        public override void OnInit()
        {
            //recuparo il riferimento al command
            mServerCommand = base.CreateCommand<WizardCommand>();
            //Gluig automatico esercizio contabile
            CodEsercizio.ViewName = "Esercizi";
            CodEsercizio.BrowserFilter = Esercizio_BrowserFilter;

            CodClasse.ViewName = "NumerazioneCespiti";
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;           
            
            //BROWSER SU ESITO SE CLICK PRIMARIO DIVERSO DA NULL/VUOTO
            Esito.PositiveControlDescriptor.UserSelect = Esito_UserSelect;
        }

        /// <summary>
        /// PreviousPhase and LastPhase are disabled only at the outcome; every other action is
        /// allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                //disabilito se sono all'esito
                case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    if (Entity.CurrentState == "Esito")
                        return false;
                    break;
                case "NextPhase":
                    break;
            }
            return true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            Cambio c;
            switch (e.Property)
            {
                case "Plafond":
                    c = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor);
                    // The maximum is derived by the base currency from Plafond and the percentage
                    // limit. Expenses above it are split: for example, expenses of 800 with a
                    // maximum of 500 give 500 deductible and 300 non-deductible. Expenses of 400
                    // give 400 and 0.
                    Entity.ImportoMassimoDeducibile = c.ValutaBase.CalcolaPercentuale(Entity.Plafond, Entity.LimitePercSpeseManutenzioneStraordinaria);
                    if (Entity.SpeseEsercizio > Entity.ImportoMassimoDeducibile)
                    {
                        Entity.QuotaDeducibile = Entity.ImportoMassimoDeducibile;
                        Entity.QuotaIndeducibile = Entity.SpeseEsercizio - Entity.ImportoMassimoDeducibile;
                    }
                    else
                    {
                        Entity.QuotaDeducibile = Entity.SpeseEsercizio;
                        Entity.QuotaIndeducibile = 0m;
                    }
                    break;
                case "QuotaDeducibile":
                    // A deductible quota within the expenses is capped at the maximum. With
                    // expenses of 800 and a maximum of 500, entering 600 becomes 500 and the
                    // non-deductible quota becomes 300.
                    if (Entity.QuotaDeducibile <= Entity.SpeseEsercizio)
                    {
                        if (Entity.QuotaDeducibile > Entity.ImportoMassimoDeducibile)
                        {
                            Entity.QuotaDeducibile = Entity.ImportoMassimoDeducibile;                            
                        }
                    }
                    else
                    {
                        // A quota above the expenses is reverted to its previous value and an
                        // error is shown against the field. The non-deductible quota is then
                        // recomputed as the remainder.
                        Entity.QuotaDeducibile = (decimal)e.OldValue;
                        ClientCommand.ShowUserMessage(new MessageItem("Quota indicata superiore alle spese dell'esercizio", -1, "QuotaDeducibile", MessageType.Error));
                    }
                    Entity.QuotaIndeducibile = Entity.SpeseEsercizio - Entity.QuotaDeducibile;
                    break;
                case "QuotaIndeducibile":
                    // The non-deductible quota cannot drop below expenses minus the maximum. With
                    // 800 and 500, entering 200 is below 300, so it is reverted with an error.
                    if (Entity.QuotaIndeducibile < Entity.SpeseEsercizio - Entity.ImportoMassimoDeducibile)
                    {
                        Entity.QuotaIndeducibile = (decimal)e.OldValue;
                        ClientCommand.ShowUserMessage(new MessageItem("La quota indicata comporta la determinazione di una quota deducibile superiore al massimo", -1, "QuotaIndeducibile", MessageType.Error));
                    }
                    // The deductible quota is always rebuilt as the remainder, so the two quotas
                    // stay summed to the expenses.
                    Entity.QuotaDeducibile = Entity.SpeseEsercizio - Entity.QuotaIndeducibile;
                    break;
            }
        }

        protected override void OnAfterAction(string action)
        {
            //Decido se evidenziare la segnalazione sugli esiti errati                      
            if (Entity.CurrentState == "Esito")
                Esito.ShowNegativeResult = Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty;
        }

        private void Esito_UserSelect(UserSelectArg arg)
        {

            // Keeps the window open; a row may open the asset card when it has a code and the
            // movement card when its id is nonzero.
            arg.CloseWindow = false;
            var esito = arg.CurrentItem as EsitoMaster;
            if (esito == null)
                return;

            if (!String.IsNullOrWhiteSpace(esito.CodCespite))
                ClientCommand.ShowCard("CespitiInAmm", esito.CodCespite);
            if (esito.IdMovCespite != 0)
                ClientCommand.ShowCard("MovimentiCespiti", esito.IdMovCespite);
        }

        private void Esercizio_BrowserFilter(BrowserFilterArg arg)
        {
            // Offers only exercises with AmmortamentoEffettuato equal to 0.
            arg.Filters.Add(new DataParameter("AmmortamentoEffettuato", "AmmortamentoEffettuato", null, DataType.Int, Operator.Equal, 0));
        }

        private void CodClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts numbering entries to the exercise currently set on the entity.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, Entity.Esercizio));
        }
    }
}
