using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.ImportExport;
using Pellarex.Importatore;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The document importer (part 119) and the XML imports (parts 052, 149), run as the server and the client run them, without a database.</summary>
    public class ImportatoreTests
    {
        public ImportatoreTests() => BusinessEngines.TakeUIContext();

        /// <summary>The client window hosting a manager: no script and no customisation for the menu item, every message to the user taken without an answer.</summary>
        private sealed class Finestra : IUICommandReceiver
        {
            public object Execute(IUICommand command) => null;
        }

        /// <summary>Starts an operation of the manager and waits for the callback it is given.</summary>
        private static void Attendi(Action<Action> operazione)
        {
            using (var fatto = new ManualResetEventSlim())
            {
                operazione(fatto.Set);
                Assert.True(fatto.Wait(TimeSpan.FromSeconds(20)), "the manager did not call back");
            }
        }

        [Fact]
        public void Quote_rows_offered_for_import_are_filtered_by_the_importer_settings_each_with_its_parameter()
        {
            using (new ServerUserContext("mario"))
            {
                // The importer's data layer for quotes, created as DataLayerFactory creates it from its configured "Type, Assembly" string.
                var offerte = (ImportatoreDataLayerBase)TypeHelper.CreateNonPublic("Pellarex.Importatore.ImportatoreOfferte, ImportatoreEngine", "Importatore");
                offerte.Init(new ImportatoreEntity
                {
                    Source = TipologiaDocumento.OffertaDiVendita,
                    Destination = TipologiaDocumento.OffertaDiVendita,
                    TipoFamigliaSource = TipoFamigliaDocumento.CicloAttivo,
                    TipoFamiglia = TipoFamigliaDocumento.CicloAttivo,
                    DataDocumento = new DateTime(2024, 1, 1),
                    Controparte = 7,
                    Numerazione = "OV",
                    SoloOfferteValide = true,
                    IdDocumento = 42,
                    Leads = true,
                    ConsideraNote = true,
                });
                // The rows tmp table that RefreshData's structure pass creates before it composes the query filling it.
                typeof(ImportatoreDataLayerBase).GetField("mTempSoloRighe", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(offerte, new TempTable("#SoloRighe", "SoloRighe"));

                var query = new ImportatoreTempTableParameter();
                offerte.GetTmpTableRighe(new TempTable("#RigheDocumento", "RigheDocumento"), ref query);

                Assert.Equal("SoloRighe", query.TempTableName);
                Assert.Contains("INSERT INTO #SoloRighe (", query.SqlQuery);
                Assert.Contains("FROM ATTDocRighe R ", query.SqlQuery);
                Assert.Contains("INNER JOIN CRMAnagrafiche A ", query.SqlQuery);
                Assert.Contains("LEFT JOIN #RigheDocumento AS TmpTableLink ", query.SqlQuery);
                Assert.Contains("AND T.IdDoc <> 42 ", query.SqlQuery);
                Assert.Contains("AND ISNULL(O.DataFineVal,'2100-01-01') >= @DataValidita ", query.SqlQuery);
                Dictionary<string, object> parametri = query.ParametriWhere.Cast<DataParameter>().ToDictionary(p => "@" + p.Name, p => p.Value);
                Assert.Equal((int)TipologiaDocumento.OffertaDiVendita, parametri["@TipoDocumento"]);
                Assert.Equal(new DateTime(2024, 1, 1), parametri["@DataDocumento"]);
                Assert.Equal(7, parametri["@IdAnagrafica"]);
                Assert.Equal("OV", parametri["@CodClasseOfferta"]);
                Assert.Equal((int)TipoAnagrafica.Lead, parametri["@TipoAnagrafica"]);
                // Every placeholder of the query has its parameter, and every parameter is used.
                Assert.Equal(parametri.Keys.OrderBy(k => k), Regex.Matches(query.SqlQuery, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct().OrderBy(k => k));
            }
        }

        /// <summary>
        /// The client's appSettings key ExtensionPath (Onda's App.config), under which the manager's script wrapper keeps its VBScript
        /// folder; the test host's configuration has no such key, so it is set here while the test runs.
        /// </summary>
        private sealed class CartellaEstensioni : IDisposable
        {
            private readonly System.Collections.Specialized.NameValueCollection mSettings = System.Configuration.ConfigurationManager.AppSettings;
            private readonly FieldInfo mReadOnly = typeof(System.Collections.Specialized.NameObjectCollectionBase).GetField("_readOnly", BindingFlags.NonPublic | BindingFlags.Instance);
            public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Extensions_" + Guid.NewGuid().ToString("N"));

            public CartellaEstensioni() => Imposta(Path);

            private void Imposta(string value)
            {
                mReadOnly.SetValue(mSettings, false);
                if (value == null) mSettings.Remove("ExtensionPath"); else mSettings["ExtensionPath"] = value;
                mReadOnly.SetValue(mSettings, true);
            }

            public void Dispose()
            {
                Imposta(null);
                if (Directory.Exists(Path)) Directory.Delete(Path, true);
            }
        }

        /// <summary>An XML import window as the client opens it: the manager named by the menu item, its window, Init, then the entity.</summary>
        private static UIManagerBase ApriImportazione(ImportXMLEntity entity)
        {
            var manager = (UIManagerBase)TypeHelper.Create("Pellarex.ImportExport.ImportXMLMovimentiMagazzinoManager, ImportExportManager");
            IUIManager ui = manager;
            Task.Run(() =>
            {
                ui.CommandReceiver = new Finestra();
                ui.Init();
                Attendi(fatto => ui.SetEntityAsync(entity, fatto));
            }).Wait();
            return manager;
        }

        private static MessageList PrimaDi(IUIManager ui, string azione)
        {
            MessageList messages = null;
            ui.BeforeActionAsync(azione, m => messages = m);
            return messages;
        }

        [Fact]
        public void An_xml_import_reads_the_chosen_file_as_latin_1_and_goes_on_to_Ok()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(file, Encoding.GetEncoding("iso-8859-1").GetBytes("<Movimento Causale=\"Reso già fatturato\"/>"));
                var entity = new ImportXMLMovimentiMagazzinoEntity();
                using (new CartellaEstensioni())
                using (UIManagerBase manager = ApriImportazione(entity))
                {
                    IUIManager ui = manager;
                    entity.PercorsoNomeFile = file;
                    Attendi(ui.InvokeAfterDataChanged);

                    Assert.Equal("<Movimento Causale=\"Reso già fatturato\"/>", entity.ContenutoFile);
                    Assert.True(PrimaDi(ui, "Ok").IsEmpty);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void An_xml_import_without_a_file_keeps_the_content_read_and_is_refused_at_Ok()
        {
            var entity = new ImportXMLMovimentiMagazzinoEntity { ContenutoFile = "<Movimenti/>" };
            using (new CartellaEstensioni())
            using (UIManagerBase manager = ApriImportazione(entity))
            {
                IUIManager ui = manager;
                entity.PercorsoNomeFile = " ";
                Attendi(ui.InvokeAfterDataChanged);

                Assert.Equal("<Movimenti/>", entity.ContenutoFile);
                MessageItem message = PrimaDi(ui, "Ok").Single();
                Assert.Equal("Indicare il percorso file", message.Text);
                Assert.Equal(MessageType.Error, message.Type);
            }
        }
    }
}
