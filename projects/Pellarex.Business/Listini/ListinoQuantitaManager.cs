using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Listini;

namespace Pellarex.Listini
{
    // classe di partenza per la generazione dei manager delle Schede
    public class ListinoQuantitaManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ListinoQuantitaManager()
        {
        }

        #region Definzione di tutti i controlli della Scheda

        /// <summary>
        /// Descrittore di controllo del tipo Grid associato alla collezione RigheQuantita della Scheda
        /// </summary>
        public GridControlDescriptor RigheQuantita { get; protected set; }

        /// <summary>
        /// Descrittore del controllo Field associato alla proprietà Prodotto della Scheda
        /// </summary>
        public CodeControlDescriptor Prodotto { get; protected set; }

        #endregion 
        public ListinoQuantitaEntity Entity
        {
            get { return this.mEntity as ListinoQuantitaEntity; }
        }

        /// <summary>
        /// la funzione viene chiamata alla creazione del manager e serve a fare le prime inizializzazioni
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = CreateCommand<ModalCommand>();


            this.Prodotto.ViewName = "AnagraficaArticoliServiziLav";
            
        }

        /// <summary>
        /// Questa funzione viene chiamata dopo il caricamento dei dati, per fare inizializzazioni aggiuntive nel manager,
        /// ad esempio impostazione di ReadOnly dei controlli e delle collezioni
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.GestisciColonneGrid();
            // The product is fixed by the caller; only the quantity grid is editable.
            this.Prodotto.IsReadOnly = true;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    // Sends the whole entity, edited rows included, to the server. Cancel does no
                    // work here.
                    this.UpdateRigheQuantita();
                    break;
                case "Cancel":
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            if (e.DataSlave == "RigheQuantita")
            {
                RigaQuantitaListino rigaQuantita = e.CurrentItem as RigaQuantitaListino;
                if (rigaQuantita != null)
                {
                    // Marks edited rows for the server. Only Unchanged becomes Update, so rows
                    // already marked Insert or Update keep their state.
                    if (rigaQuantita.StatoOperazione == TempTableColumnState.Unchanged)
                        rigaQuantita.StatoOperazione = TempTableColumnState.Modified;
                    // IdValidita 0 marks a row just added in the grid. It takes its keys from the
                    // entity and becomes Insert, overriding the Update set just above.
                    if (rigaQuantita.IdValidita == 0)
                    {
                        rigaQuantita.IdListino = this.Entity.IdListino;
                        rigaQuantita.IdValidita = this.Entity.IdValidita;
                        rigaQuantita.IdRiga = this.Entity.IdRiga;
                        rigaQuantita.StatoOperazione = TempTableColumnState.Added;
                    }
                }
            }
        }

        private void UpdateRigheQuantita()
        {
            this.mServerCommand.ExecuteAction("Ok", this.Entity);
        }

        private void GestisciColonneGrid()
        {
            // Hides all four discount columns, then shows the first NumeroSconti of them. For
            // example, NumeroSconti 2 shows Sconto1 and Sconto2 and hides Sconto3 and Sconto4. A
            // value of 0 or less leaves all four hidden.
            for (int i = 1; i <= 4; ++i)
            {
                this.RigheQuantita.HiddenColumns.Add("Sconto" + i);
            }
            for (int i = 1; i <= this.Entity.NumeroSconti; ++i)
            {
                this.RigheQuantita.HiddenColumns.Remove("Sconto" + i);
            }
        }
    }
}
