using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The periodic VAT settlement's check before it is saved (005), as its card engine's ExecuteCheckEntity runs it, the annual
    /// settlement's amounts, the split-payment netting of an entry and the document type an entry's navigation gives its closing entries.</summary>
    public class ContabilitaTests
    {
        public ContabilitaTests() => BusinessEngines.TakeUIContext();

        private static LiquidazioneIvaPeriodicaEntity Liquidazione(decimal totale, decimal rimborso, decimal compensato)
        {
            var liquidazione = new LiquidazioneIvaPeriodicaEntity
            {
                Anno = 2026,
                Periodo = 3,
                PeriodoTabellato = 3,
                Totale = totale,
                ImportoRimborso = rimborso,
                ImportoCompensato = compensato,
                VariazioniIvaRighe = new ObservableSlave1N<VariazioniIvaRiga>()
            };
            liquidazione.Init("LiquidazioneIvaPeriodica", "Anno");
            // The card engine names each row list after its slave (CardEngineBase.InitSlaveOneToMany); row messages are keyed "name.index".
            ((IObservableListInitialization)liquidazione.VariazioniIvaRighe).Set(null, null, "VariazioniIvaRighe");
            return liquidazione;
        }

        [Fact]
        public void A_vat_credit_cannot_be_refunded_and_offset_beyond_its_balance()
        {
            Assert.Contains("superiore al saldo", BusinessEngines.Check(Liquidazione(-300m, 200m, 150m)).Single().Text);
            Assert.True(BusinessEngines.Check(Liquidazione(-300m, 200m, 100m)).IsEmpty);
        }

        [Fact]
        public void Each_vat_variation_row_needs_its_code()
        {
            using (new ServerUserContext("mario"))
            {
                var liquidazione = Liquidazione(500m, 0m, 0m);
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = "V01" });
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = " " });

                MessageItem message = BusinessEngines.Check(liquidazione).Single();

                Assert.Equal("VariazioniIvaRighe.1", message.Property);
                Assert.Contains("Codice di variazione", message.Text);
            }
        }

        // Row Avere 50 for the customer, then a Dare of 30: the row is netted once and keeps Avere 20.
        [Fact]
        public void A_split_payment_giroconto_on_the_opposite_side_nets_once()
        {
            using (new ServerUserContext("mario"))
            {
                var primaNota = new PrimaNotaContabileDefEntity { RigheContabili = new ObservableSlave1N<PrimaNotaRigaContabileDef>() };
                ((IObservableListInitialization)primaNota.RigheContabili).Set(null, null, "RigheContabili");

                primaNota.ImpostaGirocontoSplitPayment(50m, 50m, TipoSezioneContabile.Avere, "0401001", 7);
                primaNota.ImpostaGirocontoSplitPayment(30m, 30m, TipoSezioneContabile.Dare, "0401001", 7);

                PrimaNotaRigaContabileBase riga = primaNota.GetRigheContabili().Single();
                Assert.Equal(0m, riga.ImportoDare);
                Assert.Equal(0m, riga.ImportoDareVB);
                Assert.Equal(20m, riga.ImportoAvere);
                Assert.Equal(20m, riga.ImportoAvereVB);
            }
        }

        // With separate activities a credit of -1000 and a refund of 300 settle at -700, as RicalcolaImportiSpecializzata gives.
        [Fact]
        public void The_annual_settlement_with_separate_activities_keeps_the_sign_and_the_refund()
        {
            var liquidazione = new LiquidazioneIvaAnnualeEntity
            {
                Anno = 2026,
                GestioneAttivitaSeparate = true,
                TotaleParzialeAnnuale = -1000m,
                ImportoRimborso = 300m,
                RigheLiquidazioneAttivita = new ObservableSlave1N<RigaLiquidazioneAttivita>()
            };
            ((IObservableListInitialization)liquidazione.RigheLiquidazioneAttivita).Set(null, null, "RigheLiquidazioneAttivita");

            liquidazione.SetLiquidazioneIvaAttivita(new List<LiquidazioneIvaAttivita>());

            Assert.Equal(-700m, liquidazione.SaldoLiquidazioneAnnuale);
            Assert.Equal(-700m, liquidazione.Liquidazione);
            Assert.Equal(-700m, liquidazione.ImportoTributo);
            Assert.Equal(-700m, liquidazione.Totale);
        }

        // LeggiPNChiusura gives the closing entries the navigated entry's type as their parent; headers store 21 or 22 for it.
        [Fact]
        public void A_document_entry_navigates_as_the_type_stored_on_its_header()
        {
            Assert.Equal(TipologiaDocumento.PrimaNotaProvvisoria, new PrimaNotaDocumentoProvvNavigazioneDocEntity().TipoDocumento);
            Assert.Equal(TipologiaDocumento.PrimaNotaDefinitiva, new PrimaNotaDocumentoDefNavigazioneDocEntity().TipoDocumento);
        }

        // With an activity code and only the end date, the VAT numbering year is the end date's (the entity's check accepts one open end).
        [Fact]
        public void The_vat_rate_list_with_only_an_end_date_takes_the_numbering_year_from_it()
        {
            var lista = new ListaAliquoteEntity { DataDa = DBHelper.NullDateValue, DataA = new System.DateTime(2025, 12, 31), CodAttivita = "1" };
            using (new ServerUserContext("mario"))
            {
                var engine = TypeHelper.CreateNonPublic("Pellarex.Contabilita.ListaAliquoteEngine, Pellarex.Business", "ListaAliquote");
                typeof(ReportEngineBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, lista);

                var selections = (DataParameters)engine.GetType().GetMethod("GetRecordSelections", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, null);

                Assert.Equal((short)2025, selections["Anno"].Value);
            }
        }

        // Rebuilt with consideraSituazioneCorrente false, every row goes to a fresh head, which then totals them.
        [Fact]
        public void Regenerating_the_job_entry_of_an_intra_document_linked_to_an_invoice_keeps_the_amounts_of_its_rows()
        {
            var parametri = new ParametriMovimentiAnaliticiComEntity
            {
                IdDocumento = 7,
                TipoDocumento = TipologiaDocumento.Intra,
                TipoDocumentoCollegato = TipologiaDocumento.FatturaRicevuta,
                CodCausaleCommessa = "CC",
                Segno = Segno.Positivo,
                TipoRipartizione = TipoRipartoAnalitico.Costo,
                DefaultRighe = new List<ParametriDefaultRigaPerCom>
                {
                    new ParametriDefaultRigaPerCom { IdRiga = 1, NrRiga = 1, Importo = 100m, SegnoCausaleAnaliticaRiga = Segno.Positivo }
                },
                DefaultRigheSpese = new List<ParametriDefaultRigaPerCom>()
            };

            MovimentoAnaliticoCom movimento = parametri.GeneraMovimentoAnalitico(false);

            Assert.Equal(100m, movimento.Righe.Single().CostoVB);
            Assert.Equal(100m, movimento.Testa.TotaleImportoVB);
            Assert.Equal(0m, movimento.Testa.ScostamentoVB);
        }
    }
}
