/*
 * Drives a modal dialog that collects a payment type and a number of days. Save reports an error
 * for each field still at zero, while Ok is only allowed once a payment type with a non-blank
 * description has been picked and the days are non-zero. On Ok the picked description is copied
 * into the entity, and the entity itself becomes the dialog result.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;
    using Pellarex.Common;
    using Pellarex.Enum;

    public class RicalcolaRateManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public CodeControlDescriptor TipologiaPagamento { get; protected set; }

        public RicalcolaRateEntity Entity => this.mEntity as RicalcolaRateEntity;

        public RicalcolaRateManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
            this.TipologiaPagamento.ViewName = "TipologiePagamento";
        }

        /// <summary>
        /// For Save, each empty field adds its own error tagged with the field name. For example,
        /// TipologiaPagamento 0 with Giorni 30 gives exactly one message, for TipologiaPagamento.
        /// Other actions return an empty list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList list = new MessageList();
            if (action == "Save")
            {
                if (this.Entity.TipologiaPagamento == 0)
                {
                    list.Add(new MessageItem("Impostare la tipologia di Pagamento", -1, "TipologiaPagamento", Pellarex.EstroAF.MessageType.Error));
                }

                if (this.Entity.Giorni == 0)
                {
                    list.Add(new MessageItem("Impostare il numero di giorni", -1, "Giorni", Pellarex.EstroAF.MessageType.Error));
                }
            }

            return list;
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "Ok")
            {
                // Any one condition blocks Ok. For example, a picked result whose Description is "
                // " counts as blank, because IsNullOrWhiteSpace treats whitespace as empty.
                if (this.TipologiaPagamento.LastBrowserResult == null || this.Entity.Giorni == 0 || string.IsNullOrWhiteSpace(this.TipologiaPagamento.LastBrowserResult.Description))
                {
                    return false;
                }
            }

            return true;
        }

        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                // This reads LastBrowserResult with no null check of its own; OnAllowAction
                // refuses Ok under the same null condition.
                this.Entity.DescrizioneTipologiaPagamento = this.TipologiaPagamento.LastBrowserResult.Description;
                // The entity is its own result, so the caller receives the same object with the
                // description filled in.
                this.Entity.Result = this.Entity;
            }
        }
    }
}
