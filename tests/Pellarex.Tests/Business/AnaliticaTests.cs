using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.Tabelle;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>Analytic accounting screens (budgets and quotes), run as the client runs them, without a database.</summary>
    public class AnaliticaTests
    {
        public AnaliticaTests() => BusinessEngines.TakeUIContext();

        /// <summary>The client window of a quote: it answers the default analytic account read with no account and keeps the parameters it was asked with.</summary>
        private sealed class FinestraPreventivo : IUICommandReceiver
        {
            public List<DataParameters> LettureConto { get; } = new List<DataParameters>();

            public object Execute(IUICommand command)
            {
                if (command.Key == "GetEntityDataInfo" && (string)command.Params[0] == "DefaultContoAnalitico")
                {
                    LettureConto.Add((DataParameters)command.Params[1]);
                    return new DefaultContoAnalitico();
                }
                return null;
            }
        }

        /// <summary>A quote manager as its OnInit leaves it for the server reads: a card command on the given window.</summary>
        private static void Collega(PreventivazioneManagerBase manager, IUICommandReceiver finestra)
        {
            manager.CommandReceiver = finestra;
            object comando = typeof(UIManagerBase).GetMethod("CreateCommand", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(CardCommand)).Invoke(manager, null);
            typeof(PreventivazioneManagerBase).GetField("mServerCommand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, comando);
        }

        // The export reads the budget rows saved under the code, so it is offered on a saved card, as import is.
        [Fact]
        public void A_saved_budget_card_offers_the_export_and_a_new_one_does_not()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new BudgetCdcManager())
            {
                var budget = new BudgetCdcEntity { CodBudget = "B2026", Descrizione = "Budget 2026" };
                budget.EntityState = CardEntityState.Modified;
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, budget);
                MethodInfo consenti = typeof(BudgetCdcManager).GetMethod("OnAllowAction", BindingFlags.NonPublic | BindingFlags.Instance);

                Assert.True((bool)consenti.Invoke(manager, new object[] { "CMEsportazioneBudget" }));
                budget.EntityState = CardEntityState.Added;
                Assert.False((bool)consenti.Invoke(manager, new object[] { "CMEsportazioneBudget" }));
            }
        }

        // A role of 100 an hour on a labour row, and a machine of 100 on an internal processing row, of a VAT-inclusive quote whose chapter has VAT 22 cost 122, not 148.84.
        [Fact]
        public void A_role_or_a_machine_picked_on_a_row_of_a_vat_inclusive_quote_adds_its_vat_once()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new PreventiviPerCommessaManager())
            {
                var euro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency, ArrotondamentoFiscaleTipo = TipoArrotondamento.AverageCurrency };
                var preventivo = new PreventiviPerCommessaEntity { PreventivoIvato = true };
                preventivo.SetCambioEDI(new Cambio(euro, euro, 1m, new DateTime(2026, 3, 2), false));
                preventivo.RigheSAL.Add(new RigaPreventivoSAL { IdRiga = 1, AliquotaIva = 22m });
                var riga = new RigaMovimentoAnaliticoPreventivoManodopera { IdRiga = 1, IdSAL = 1, TipologiaMovimento = TipoMovimentoAnalitico.Manodopera, TipoRipartizione = TipoRipartoAnalitico.Costo, Ore = 3600 };
                preventivo.RighePreventivoManodopera.Add(riga);
                var rigaMacchina = new RigaMovimentoAnaliticoPreventivoLavInterneCosto { IdRiga = 2, IdSAL = 1, TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneInterna, TipoRipartizione = TipoRipartoAnalitico.Costo, Ore = 3600 };
                preventivo.RighePreventivoLavIntCosto.Add(rigaMacchina);
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, preventivo);
                Collega(manager, new FinestraPreventivo());

                typeof(PreventivazioneManagerBase).GetMethod("OnDataSlaveChanged_Ruolo", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { riga, new RuoloPersonaleResult { IsValid = true, CostoOrario = 100m } });
                typeof(PreventivazioneManagerBase).GetMethod("OnDataSlaveChanged_Macchina", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { rigaMacchina, new Macchinario { IsValid = true, CostoLavorazione = 100m } });

                Assert.Equal(122m, riga.CostoUnitario);
                Assert.Equal(122m, riga.CostoVB);
                Assert.Equal(122m, rigaMacchina.CostoUnitario);
            }
        }

        // An external processing row keeps its processing code in LavorazioneEsterna, and that is the code the default account is asked for.
        [Fact]
        public void An_external_processing_row_asks_its_default_account_with_its_external_processing_code()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new PreventiviPerCommessaManager())
            {
                var finestra = new FinestraPreventivo();
                Collega(manager, finestra);
                var riga = new RigaMovimentoAnaliticoPreventivoLavEsterneCosto { TipologiaMovimento = TipoMovimentoAnalitico.LavorazioneEsterna, TipoRipartizione = TipoRipartoAnalitico.Costo, LavorazioneEsterna = "VERN" };

                typeof(PreventivazioneManagerBase).GetMethod("GetDefaultContoAnalitico", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { riga, null });

                Assert.Equal("VERN", finestra.LettureConto.Single()["CodCateogiraLav"].Value);
            }
        }

    }
}
