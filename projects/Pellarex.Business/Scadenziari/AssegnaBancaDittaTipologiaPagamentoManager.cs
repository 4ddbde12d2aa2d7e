/*
 * Backs a modal dialog. On "Ok" it sends its entity to the server "Confirm" action before the base
 * action handling runs. The returned result is stored on the entity, and the user is warned when
 * the server flags the chosen bank as absent from the listed ones.
 */
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
	public class AssegnaBancaDittaTipologiaPagamentoManager : UIManagerBase
	{
        protected ModalCommand mServerCommand;

        public AssegnaBancaDittaTipologiaPagamentoEntity Entity
		{
            get { return this.mEntity as AssegnaBancaDittaTipologiaPagamentoEntity; }
		}

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }

		protected override void OnAction(string action)
		{
            if (action == "Ok")
            {
                this.Confirm();
            }

			base.OnAction(action);
		}

        private void Confirm()
        {
			ResultEntity _result = mServerCommand.ExecuteAction("Confirm", Entity);
            this.Entity.Result = _result;

            // Read after the server call, so it reflects what Confirm set on the entity.
            if (Entity.BancaAssente)
            {
                this.ClientCommand.ShowUserMessage(new TextItem(@"Si sta selezionando una banca non presente nell'elenco. Ampliare il filtro di selezione oppure salvare ed eseguire un refresh per visualizzare le scadenze gia' presenti e i dati del castelletto.", -1));
            }
        }

	}
}
