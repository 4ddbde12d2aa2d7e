/*
 * Drives a modal window for choosing products. On init it creates the server command, ties each
 * lookup field to its view and attaches filter callbacks: the family browser is narrowed by the
 * chosen product type, and the class browser by validity date and family. After data loads, the
 * caller card type decides which fields can be edited. The actions "Refresh" and "Ok" send the
 * entity to the server, and only an "Ok" without errors stores the server result on the entity.
 */
using System.Windows.Controls;
using Pellarex.Common;
using Pellarex.Vendite;
using Pellarex.EstroAF.Core;


namespace Pellarex.Operativi
{
    public class SelezioneProdottiManager : Pellarex.EstroAF.UIManagerBase
    {
		Pellarex.EstroAF.ModalCommand mServerCommand;
        Pellarex.Vendite.InterventoEntity mIntervento;

        //
        // Riferimenti ai campi della Entity
        //

		public SelezioneProdottiEntity Entity { get { return (SelezioneProdottiEntity)mEntity; } }

        //
        // Gestori collegati alla testa del documento
        //

        public Pellarex.EstroAF.CodeControlDescriptor Controparte { get; protected set; }

        public Pellarex.EstroAF.GridControlDescriptor Teste { get; protected set; }

        public Pellarex.EstroAF.CodeControlDescriptor Articolo { get; protected set; }

        public Pellarex.EstroAF.CodeControlDescriptor TipologiaProdotto { get; protected set; }

        public Pellarex.EstroAF.CodeControlDescriptor FamigliaProdotto { get; protected set; }

        public Pellarex.EstroAF.CodeControlDescriptor ClasseProdotto { get; protected set; }

        public Pellarex.EstroAF.CodeControlDescriptor ServizioManutenzione { get; protected set; }

		private bool mSvuotaFiltri;

        //
        // Constructor
        //

        public SelezioneProdottiManager()
        {
        }

        //
        // Gestione dei metodi delle classi bae
        //

        public override void OnInit()
        {
            // The command is created here because OnAction calls it for both "Refresh" and "Ok".
            mServerCommand = CreateCommand<EstroAF.ModalCommand>();

            Teste.AllowAddNew = false;


            Controparte.ViewName = "AnagraficaClienti";

            Articolo.ViewName = "AnagraficaArticoli";

            TipologiaProdotto.ViewName = "TipologieProdotti";

            FamigliaProdotto.ViewName = "Famiglie";
            // The method itself is handed to the descriptor, so the filter reads whatever
            // TipologiaProdotto or Famiglia holds each time it is invoked, not the values present
            // at init.
            FamigliaProdotto.BrowserFilter = this.Famiglia_BrowserFilter;

            ClasseProdotto.ViewName = "ClasseArticoli";
            ClasseProdotto.BrowserFilter = this.Classe_BrowserFilter;

            ServizioManutenzione.ViewName = "AnagraficaServizi";

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Only caller type "I" unlocks the maintenance service; any other value, null
            // included, makes it read-only.
            if (Entity.TipoCardChiamante == "I")
            {
                this.ServizioManutenzione.IsReadOnly = false;
            }
            else
            {
                this.ServizioManutenzione.IsReadOnly = true;
            }

            

            // Only caller type "T" locks the counterpart; every other value leaves it editable.
            if (Entity.TipoCardChiamante == "T")
            {
                this.Controparte.IsReadOnly = true;
            }
            else
            {
                this.Controparte.IsReadOnly = false;
            }
        }

        /// <summary>
        /// With no product type chosen, no filter is added and the family browser lists every
        /// family.
        /// </summary>
        void Famiglia_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            if (Entity.TipologiaProdotto != null)
            {
                arg.Filters.Add(new EstroAF.DataParameter("CodTipologiaProdotto", "CodTipologiaProdotto", "MAGFamiglie", EstroAF.DataType.String, EstroAF.Operator.Equal, Entity.TipologiaProdotto));
            }
        }

        void Classe_BrowserFilter(EstroAF.BrowserFilterArg arg)
        {
            // Two parameters point at the same FineValidita column under different names, so the
            // where pattern below can refer to each one separately.
            arg.Filters.Add(new EstroAF.DataParameter("FineValidita", "FineValidita", "MAGClasseArticoli", EstroAF.DataType.Date, EstroAF.Operator.Greater, EstroAF.UserContext.Current.DataApplicazione));
            arg.Filters.Add(new EstroAF.DataParameter("FineValiditaNulla", "FineValidita", "MAGClasseArticoli", EstroAF.DataType.Date, EstroAF.Operator.Equal, null));
            if (Entity.Famiglia != null)
            {
                arg.Filters.Add(new EstroAF.DataParameter("CodFamiglia", "CodFamiglia", "MAGClasseArticoli", EstroAF.DataType.String, EstroAF.Operator.Equal, Entity.Famiglia));
                // The pattern combines parameters by their names. With a family chosen it reads
                // "(FineValidita OR FineValiditaNulla) AND CodFamiglia", which keeps classes whose
                // end date is after the application date or empty, and that belong to that family.
                // Without a family, the date condition alone applies.
                arg.Filters.ForceWherePattern = "(FineValidita OR " + "FineValiditaNulla" + ") AND CodFamiglia";
            }
            else
                arg.Filters.ForceWherePattern = "(FineValidita OR " + "FineValiditaNulla" + ")";
        }

		protected override bool OnAllowAction(string action)
		{
			return base.OnAllowAction(action);
		}

        /// <summary>
        /// Metodo che implementa le azioni del modal
        /// </summary>
        protected override void OnAction(string action)
        {
            // The base handling runs first for every action, including ones this method does not
            // handle.
            base.OnAction(action);

            if (action == "Refresh")
            {
                // The Refresh result is not examined, and Entity.Result is not set.
                Pellarex.EstroAF.ResultEntity risultato = this.mServerCommand.ExecuteAction(action, this.Entity);

                return;
            }

            if (action == "Ok")
            {
                Pellarex.EstroAF.ResultEntity risultato = this.mServerCommand.ExecuteAction(action, this.Entity);
                // When there are errors the messages are shown and the method returns early, so
                // Entity.Result keeps its previous value.
                if (risultato.MessageList.HasErrors)
                {
                    base.ClientCommand.ShowUserMessage(new EstroAF.TextItem("Selezione Prodotti", -1), risultato.MessageList);
                    return;
                }
                else
                    this.Entity.Result = risultato;
            }
        }

		protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
        }
    }
}
