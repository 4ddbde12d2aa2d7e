/*
 * Tests of the checks the server runs on master data, table and service cards before a save, plus
 * lookup filters and a row read, all without a database. Card tests build an engine through
 * CardEngine and hand it the entity as a new record. They compare the texts ExecuteCheckEntity
 * returns, in order, first for valid data and then after breaking several fields at once. Manager
 * tests set a UI manager's entity or state through private fields, call its private handlers by
 * reflection and read the filter parameters those handlers set. The last test maps an in-memory
 * DataTable row through DataDB's private read step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Servizi;
using Pellarex.Tabelle;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>Master data, tables and services rules, run as the server runs them before a save, without a database.</summary>
    public class AnagraficheTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so this runs before every test.
        /// </summary>
        public AnagraficheTests() => BusinessEngines.TakeUIContext();

        /// <summary>A new card as the server receives it for saving: the engine named by the menu item's "Type, Assembly" string, created through TypeHelper as EngineFactory does, holding the entity the client sent.</summary>
        private static CardEngineBase CardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractCardEntity entity)
        {
            var engine = (CardEngineBase)TypeHelper.CreateNonPublic(engineQualifiedName, itemName);
            // The table name is the item name. The primary key name set here is the same one the
            // entity is initialised with below.
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = itemName, TableName = itemName, PrimaryKeyName = primaryKeyName });
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EntityQualifiedName = entity.GetType().AssemblyQualifiedName };
            entity.Init(itemName, primaryKeyName);
            // Added marks the entity as a new record, so the checks run as they do for an insert.
            entity.EntityState = CardEntityState.Added;
            engine.SetBusinessEntity(entity);
            return engine;
        }

        [Fact]
        public void A_phase_converts_its_base_unit_only_into_other_units_by_a_positive_factor()
        {
            using (new ServerUserContext("mario"))
            {
                var fase = new AnagraficaFasiEntity { Fase = "TORN", Descrizione = "Tornitura", TipoFase = TipoFaseProduzione.Interna };
                fase.AnagraficaFasiInterne = new AnagraficaFasiInterneEntity();
                fase.AnagraficaFasiAttrezzaggio = new AnagraficaFasiAttrezzaggioEntity();
                fase.RigheUnitaMisura = new ObservableSlave1N<RigaUnitaMisura>();
                fase.RigheUnitaMisura.Add(new RigaUnitaMisura { UnitaMisuraBase = "H", UnitaMisuraSecondaria = "MIN", FattoreConversione = 60 });
                // A single conversion from H to MIN by a factor of 60 passes the check.
                CardEngineBase engine = CardEngine("Pellarex.Anagrafiche.AnagraficaFasiEngine, AnagraficheEngine", "AnagraficaFasi", "CodArt", fase);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                // Row 2 converts H into itself with factor 0, which yields two messages. Row 3 has
                // a secondary unit holding only a space, which still counts as a missing code. Row
                // numbers in the messages count from 1 in list order.
                fase.RigheUnitaMisura.Add(new RigaUnitaMisura { UnitaMisuraBase = "H", UnitaMisuraSecondaria = "H", FattoreConversione = 0 });
                fase.RigheUnitaMisura.Add(new RigaUnitaMisura { UnitaMisuraBase = "H", UnitaMisuraSecondaria = " ", FattoreConversione = 1 });
                // The variable factor flag adds the last message, after all row messages, asking
                // for the option in the company parameters first.
                fase.FattoreConversioneVariabile = true;
                Assert.Equal(new[]
                {
                    "Riga: 2 - Impossibile definire un fattore di conversione tra Unita Misura Base e sé stessa",
                    "Riga: 2 - Impostare un fattore di conversione positivo",
                    "Riga: 3 - Manca il codice dell'unità di misura",
                    "Impossibile abilitare il Fattore di Conversione Variabile se non viene prima abilitato l'opzione nella maschera dei Parametri Azienda.",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));
            }
        }

        [Fact]
        public void A_currency_needs_a_one_word_symbol_without_dots_and_an_exchange_direction()
        {
            using (new ServerUserContext("mario"))
            {
                // A valid currency first: a one-character symbol and a direct rate.
                var divisa = new DiviseEntity { Divisa = "USD", Descrizione = "Dollaro USA", Simbolo = "$", TassoDiretto = true };
                CardEngineBase engine = CardEngine("Pellarex.Tabelle.DiviseEngine, TabelleEngine", "Divise", "CodDivisa", divisa);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                // "U. S" breaks both symbol rules, and each is reported on its own. With
                // TassoDiretto false, a third message asks for an exchange direction.
                divisa.Simbolo = "U. S";
                divisa.TassoDiretto = false;
                Assert.Equal(new[]
                {
                    "Il simbolo non deve contenere spazi. E' necessario rimuoverli",
                    "Il simbolo non deve contenere il carattere punto. E' necessario rimuoverlo",
                    "Impostare il Tipo di cambio Certo per Incerto o Incerto per Certo",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));
            }
        }

        [Fact]
        public void A_declaration_of_intent_needs_its_data_a_type_of_declaration_and_of_operation_and_validity_in_one_year()
        {
            using (new ServerUserContext("mario"))
            {
                // Valid as given: a single-operation purchase declaration whose validity stays
                // within one calendar year.
                var dichiarazione = new DichiarazioniIntentoEntity
                {
                    Anno = 2024,
                    Iva = "N3",
                    IdAnagrafica = 12,
                    DataDichiarazione = new DateTime(2024, 1, 15),
                    DataRegistrazione = new DateTime(2024, 1, 16),
                    TipoDichiarazione = TipoDichiarazioneIntento.SingolaOperazione,
                    TipoOperazione = TipoOperazioneDichiarazioneIntento.Acquisto,
                    DataInizioValidita = new DateTime(2024, 1, 1),
                    DataFineValidita = new DateTime(2024, 12, 31),
                };
                CardEngineBase engine = CardEngine("Pellarex.Servizi.DichiarazioniIntentoEngine, ServiziEngine", "DichiarazioniIntento", "IdDichiarazione", dichiarazione);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                // Three faults at once: no operation type, and an end date in the following year.
                // The third is a progressive declaration, which asks for an amount that none of
                // the fields set here provides.
                dichiarazione.TipoOperazione = TipoOperazioneDichiarazioneIntento.Nessuno;
                dichiarazione.DataFineValidita = new DateTime(2025, 1, 31);
                dichiarazione.TipoDichiarazione = TipoDichiarazioneIntento.Progressiva;
                Assert.Equal(new[]
                {
                    "Impostare la tipologia operazione",
                    "Le date inizio e fine validità devono essere nello stesso anno solare",
                    "Impostare l'importo",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));

                // With the operation type and the year fixed, only the periodic type is reported.
                // It can't be inserted at all, and unlike the progressive type it brings no amount
                // message.
                dichiarazione.TipoOperazione = TipoOperazioneDichiarazioneIntento.Importazione;
                dichiarazione.DataFineValidita = new DateTime(2024, 1, 31);
                dichiarazione.TipoDichiarazione = TipoDichiarazioneIntento.Periodica;
                Assert.Equal("Non si possono inserire dichiarazioni di tipo Periodica", engine.ExecuteCheckEntity().Single().Text);
            }
        }

        [Fact]
        public void The_default_scorporo_rate_lookup_offers_the_rates_still_valid_on_the_application_date()
        {
            using (var utente = new ServerUserContext("mario"))
            using (var manager = new AliquoteIvaManager())
            {
                // The filter reads the application date from the context's DataApp entry, set here
                // so the expected filter value is known.
                utente.Context.SetData("DataApp", new DateTime(2026, 3, 2));
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new AliquoteIvaEntity { AbilitaGestioneDateValidita = true });
                var arg = new BrowserFilterArg("AliquotaScorporoBeniUsati", 0) { Filters = new DataParameters() };
                typeof(AliquoteIvaManager).GetMethod("AliquotaScorporoDefault_BrowserFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { arg });

                // Rates whose validity ends on or after the application date are offered, so a
                // rate ending on that very day is still valid.
                DataParameter fineValidita = arg.Filters["DataFineValidita"];
                Assert.Equal(Operator.GreatEqual, fineValidita.Operator);
                Assert.Equal(new DateTime(2026, 3, 2), fineValidita.Value);
            }
        }

        [Fact]
        public void The_category_lookup_offers_the_articles_free_categories_and_none_once_all_are_imported()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new RegoleConfigurazioneManager())
            {
                // What choosing the article loads: its two categories, both still offered for selection.
                var regole = new RegoleConfigurazioneEntity { Articolo = "SEDIA" };
                regole.CodiciCategorieVariantiOpzioniArticolo.AddRange(new[] { "COLORE", "TAGLIA" });
                var categorie = new List<CategoriaVarianteOpzione>
                {
                    new CategoriaVarianteOpzione { Codice = "COLORE", Descrizione = "Colore" },
                    new CategoriaVarianteOpzione { Codice = "TAGLIA", Descrizione = "Taglia" },
                };
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, regole);
                typeof(RegoleConfigurazioneManager).GetField("mCategorieVariantiOpzioniArticolo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, categorie);
                MethodInfo lookupFilter = typeof(RegoleConfigurazioneManager).GetMethod("RigheSelezioneVariante_Codice_BrowserFilter", BindingFlags.NonPublic | BindingFlags.Instance);

                // Before the import, the filter limits the lookup to the codes in
                // CodiciCategorieVariantiOpzioniArticolo with an In parameter.
                var prima = new BrowserFilterArg("RigheSelezioneVariante_Codice", 0) { Filters = new DataParameters() };
                lookupFilter.Invoke(manager, new object[] { prima });
                DataParameter offerte = prima.Filters["CodCategoriaVariante"];
                Assert.Equal(Operator.In, offerte.Operator);
                Assert.Equal(new[] { "COLORE", "TAGLIA" }, (string[])offerte.Value);

                // The import action turns each pending code into a selection row, keeping their
                // order, and empties the list of codes.
                typeof(RegoleConfigurazioneManager).GetMethod("OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { "CMImportaCategorieVariantiOpzioni" });

                Assert.Equal(new[] { "COLORE", "TAGLIA" }, regole.RigheSelezioneVariante.Select(r => r.Codice));
                Assert.Empty(regole.CodiciCategorieVariantiOpzioniArticolo);
                // Once the list is empty, the filter sets no category parameter and adds DummyExpr
                // with an empty value instead, so the lookup offers no category.
                var dopo = new BrowserFilterArg("RigheSelezioneVariante_Codice", 0) { Filters = new DataParameters() };
                lookupFilter.Invoke(manager, new object[] { dopo });
                Assert.Null(dopo.Filters["CodCategoriaVariante"]);
                Assert.Equal(string.Empty, dopo.Filters["DummyExpr"].Value);
            }
        }

        [Fact]
        public void A_supplier_category_read_from_its_table_row_takes_its_code()
        {
            // The columns are those of the supplier category table, with the code in
            // CodCatFornitore.
            var tabella = new DataTable();
            tabella.Columns.Add("CodCatFornitore", typeof(string));
            tabella.Columns.Add("Descrizione", typeof(string));
            tabella.Rows.Add("MP", "Materie prime");
            // The row as CategoriaFornitoreDataInfoProvider's SELECT * returns it, mapped by DataDB.ExecuteRead's own step.
            var db = new DataDB(DataDBType.SqlServer, "System.Data.SqlClient", "Server=localhost;Database=Pellarex");
            // ReadEntityCore is a private generic method, so it is closed over CategoriaFornitore
            // before it can be invoked.
            MethodInfo read = typeof(DataDB).GetMethod("ReadEntityCore", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(CategoriaFornitore));

            using (DataTableReader reader = tabella.CreateDataReader())
            {
                // The step takes the reader and an empty CategoriaFornitore and returns the entity
                // it read. The CodCatFornitore column, whose name differs from the property, must
                // end up in Categoria.
                var categoria = (CategoriaFornitore)read.Invoke(db, new object[] { reader, new CategoriaFornitore() });

                Assert.True(categoria.IsValid);
                Assert.Equal("MP", categoria.Categoria);
                Assert.Equal("Materie prime", categoria.Descrizione);
            }
        }
    }
}
