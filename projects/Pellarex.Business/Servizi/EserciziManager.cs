/*
 * Handles the EserciziEntity card. Setting CodiceEsercizio to a year N fills DataInizio and
 * DataFine with 1 January and 31 December of N, and marks the record temporary and its warehouse
 * as needing an update. When both ContabilitaChiusa and MagazzinoChiuso are set, EsercizioChiuso
 * is set too. Editing the dates of the current one flags the user context. Before a new record is
 * saved, the user is asked whether to create numberings automatically.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class EserciziManager : UIManagerBase
    {
        #region Member Variables
        /// <summary>
        /// These year bounds match the range of the SQL Server datetime type. Codes outside it skip
        /// date filling.
        /// </summary>
        private const int MIN_SQL_YEAR = 1753;
        private const int MAX_SQL_YEAR = 9999;
        protected CardCommand mServerCommand;

        #endregion

        #region Constructors and Destructors

        public EserciziManager() { }

        #endregion

        #region Properties
        public EserciziEntity Entity
        {
            get { return (EserciziEntity)mEntity; }
        }

        #endregion

        #region Methods
        public override void OnInit()
        {
            mServerCommand = this.CreateCommand<CardCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "CodiceEsercizio":
                    // A zero code returns early and leaves the flags untouched. An out-of-range
                    // code such as 50 keeps the old dates but still sets both flags.
                    if (Entity.CodiceEsercizio == 0)
                        return;

                    if (Entity.CodiceEsercizio >= MIN_SQL_YEAR && Entity.CodiceEsercizio <= MAX_SQL_YEAR)
                    {
                        Entity.DataInizio = new DateTime((int)Entity.CodiceEsercizio, 1, 1);
                        Entity.DataFine = new DateTime((int)Entity.CodiceEsercizio, 12, 31);
                    }
                    Entity.EsercizioTemporaneo = true;
                    Entity.MagazzinoDaAggiornare = true;

                    break;
                case "ContabilitaChiusa":
                case "MagazzinoChiuso":
                    // This only ever sets EsercizioChiuso to true; reopening either part leaves it
                    // true.
                    if (Entity.ContabilitaChiusa && Entity.MagazzinoChiuso)
                    {
                        Entity.EsercizioChiuso = true;
                    }
                    break;
                case "DataInizio":
                case "DataFine":
                    // The non-short-circuit & evaluates both sides, giving the same result as &&.
                    // The flag is set only on a Modified card whose code equals EsercizioCorrente.
                    if (Entity.EntityState == CardEntityState.Modified & Entity.CodiceEsercizio == Entity.EsercizioCorrente)
                        Entity.UserContextModificato = true;
                    break;
                default:
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            // Returns a fresh empty MessageList whatever the base call returns, so nothing here
            // stops the save.
            base.OnBeforeAction(action);

            if (action == "Save")
            {
                if (Entity.EntityState == CardEntityState.Added)
                {
                    // Asked only when a new record is saved. Answering No leaves
                    // EseguiCreazioneNumerazioni as it was.
                    if (ClientCommand.ShowUserMessage(new MessageItem("Si desidera creare in automatico le nuove numerazioni sulla base dell'esercizio prec.?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        Entity.EseguiCreazioneNumerazioni = true;
                    }
                }
            }

            return new MessageList();
        }

        #endregion
   }
}
