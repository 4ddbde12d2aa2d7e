/*
 * Edits how a receipt is paid, split across up to two payment entries. On load, each amount field
 * is read-only when its payment type is Nessuno. The first amount is prefilled with the full total
 * when no second type is set and the amount is still zero. Editing the first amount recomputes the
 * second as the remainder, never below zero. Ok hands the edited entity itself back as the result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Newtonsoft.Json;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
	public class ImpostaPagamentoScontrinoManager : UIManagerBase
	{
		protected ModalCommand mServerCommand;



        public ControlDescriptor ImportoPagamento { get; protected set; }

        public ControlDescriptor ImportoPagamento2 { get; protected set; }

        public ControlDescriptor SegueFattura { get; protected set; }

        public new ImpostaPagamentoScontrinoEntity Entity
		{
			get { return (ImpostaPagamentoScontrinoEntity)mEntity; }
		}

		public override void OnInit()
		{
			mServerCommand = CreateCommand<ModalCommand>();
		}

		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			ImportoPagamento.IsReadOnly = (Entity.TipologiaPagamento == TipoPagamento.Nessuno);
			ImportoPagamento2.IsReadOnly = (Entity.TipologiaPagamento2 == TipoPagamento.Nessuno);
            // The prefill only runs while ImportoPagamento is 0, so a value already present is
            // kept.
            if ((Entity.TipologiaPagamento2== TipoPagamento.Nessuno) && (Entity.ImportoPagamento==0))
            {
                // NonArrotondareImponibile selects TotDaPagareVisualizzato as the total; otherwise
                // TotDaPagare is used. OnDataChanged uses the same rule.
                if (Entity.NonArrotondareImponibile)
                {
                    Entity.ImportoPagamento = Entity.TotDaPagareVisualizzato;
                }
                else
                {
                    Entity.ImportoPagamento = Entity.TotDaPagare;
                }
            }
            // SegueFattura is editable only when all three hold: the first type is PaypalPrepaid,
            // the ScontrinoFiscale module is licensed, and IdAnagrafica is non-zero.
            SegueFattura.IsReadOnly = (Entity.TipologiaPagamento != TipoPagamento.PaypalPrepaid) || !LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale) || Entity.IdAnagrafica==0;
		}

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "Ok":
					// The caller receives the same entity instance, with the amounts the user
					// entered.
					Entity.Result = Entity;
					break;
				case "Cancel":
					//Nessuna Logica Implementata
					break;
				default:
					break;
			}
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				// Only edits to the first amount recompute the second; editing ImportoPagamento2
				// directly changes nothing else.
				case "ImportoPagamento":
                    if (Entity.NonArrotondareImponibile)
                    {
                        // Remainder clamped at zero: with a total of 100 and an amount of 70,
                        // ImportoPagamento2 becomes 30; with an amount of 120, it becomes 0.
                        if ((Entity.TotDaPagareVisualizzato - Entity.ImportoPagamento) > 0)
                        {
                            Entity.ImportoPagamento2 = Entity.TotDaPagareVisualizzato - Entity.ImportoPagamento;
                        }
                        else {
                            Entity.ImportoPagamento2 = 0;
                        }

                    }
                    else
                    {
                        if ((Entity.TotDaPagare - Entity.ImportoPagamento) > 0)
                        {
                            Entity.ImportoPagamento2 = Entity.TotDaPagare - Entity.ImportoPagamento;
                        }
                        else
                        {
                            Entity.ImportoPagamento2 = 0;
                        }
                    }
                    break;
				default:
					break;
			}
		}
	}
}
