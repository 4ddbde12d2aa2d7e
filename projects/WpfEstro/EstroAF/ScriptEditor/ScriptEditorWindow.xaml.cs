/*
 * Hosts a script editor window with two kinds of content: a text editor for VBScript-style code
 * and designer tabs that edit XAML user panels. Show loads a ScriptEditorDefinition, records
 * baselines for the text, the enabled flag, the modules and the panels, registers designer
 * services under the item name, and builds the snippet tree and the entity combo boxes. Typing in
 * the editor triggers completion lists that are built from those combos and snippets. Saving
 * snapshots the editor state on the UI thread, then runs the validate and save delegates on a
 * worker thread and marshals results back through the Dispatcher. Closing compares the state
 * against the baselines and releases the services registered under the item name.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.AutoEntity;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.Designer;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF;
using TabItem = System.Windows.Controls.TabItem;
using MenuItem = System.Windows.Controls.MenuItem;

namespace Pellarex.EstroAF.ScriptEditor
{
	/// <summary>
	/// Interaction logic for ScriptEditorWindow.xaml
	/// </summary>
    public partial class ScriptEditorWindow : Window, IScriptEditorWindow
    {
        /// <summary>
        /// Lazily created by GetCompletionWindow and reset to null when the window closes, so at
        /// most one completion list exists at a time and TextArea_TextEntering can test it for null
        /// to know whether a list is open.
        /// </summary>
        CompletionWindow mCompletionWindow = null;
        /// <summary>
        /// Path of the temporary help file written by LoadHelpFile; the F11 handler overwrites it
        /// and OnClosed deletes it.
        /// </summary>
        string mHelpFile;
        /// <summary>
        /// Definition passed to the first Show call. It supplies ItemName and ScriptAutoSlave1N to
        /// every save, and its Config.Modules is the baseline that SomeActiveModuleChanged compares
        /// against.
        /// </summary>
        ScriptEditorDefinition mInitialUserDefinition;
        /// <summary>
        /// Baseline text for change detection: set from the definition in Show and replaced after
        /// each successful save.
        /// </summary>
        string mLastSavedScriptContent;
        /// <summary>
        /// Created on the first search request and reused afterwards; see OpenSearchText.
        /// </summary>
        SearchLayer mSearchLayer;
        /// <summary>
        /// Key for every designer service registration in Show, for DesignerWindowManager instances
        /// and for the Dispose call in OnClosed, so all of them must use the same value.
        /// </summary>
        string mItemName;
        AbstractBindableEntity mEntity;
        ESNotification mNotification;
        /// <summary>
        /// Set in Show according to the config type. It feeds the designer settings and decides
        /// whether the main panel of an auto report gets a report section.
        /// </summary>
        bool mIsFromScript;
        /// <summary>
        /// Field parameter list shared with the panel designers through the
        /// Get/SetScriptFieldParameters delegates; SaveCore writes whichever list instance is
        /// current at save time.
        /// </summary>
        List<ScriptFieldParameter> mScriptFieldParameters;
        /// <summary>
        /// Records the first half of the Ctrl+K chord; the second key (C or U) acts only while this
        /// is set and Ctrl is still held.
        /// </summary>
        bool mCtrlK_pressed = false;
        /// <summary>
        /// Created on the first click of the modules button; see btnModules_Click.
        /// </summary>
        ModulesLayer mModulesLayer;

        /// <summary>
        /// Optional: when null, SaveCore skips validation and saves directly.
        /// </summary>
        public Func<ScriptEditorDefinition, ScriptCheckResult> ScriptValidateDelegate { get; set; }
        /// <summary>
        /// Called from SaveScriptCore without a null check, so it must be assigned before any Save
        /// or SaveAs command runs.
        /// </summary>
        public Func<ScriptEditorDefinition, ResultEntity> ScriptSaveDelegate { get; set; }

        /// <summary>
        /// Filled by ScriptPanelHelper.ReadEntityProperties and keyed by entity combo item name;
        /// CbxEntity_SelectionChanged uses it to decide whether a selected entry has
        /// sub-properties, and dot completion on "Entity" reads it.
        /// </summary>
        Dictionary<string, Type> mEntityTypeDictionary = new Dictionary<string, Type>();
        /// <summary>
        /// Extension property names per entity combo entry, filled by ReadEntityExtensionProperties
        /// and read when an entity entry is selected.
        /// </summary>
        Dictionary<string, List<string>> mEntityExtensionDictionary = new Dictionary<string, List<string>>();
        /// <summary>
        /// Baseline for the script-enabled checkbox, compared in SomethingHasChanged.
        /// </summary>
        bool mLastIsEnabled = true;
        /// <summary>
        /// Slave key to table name. The empty key stands for the master table and is always added
        /// first in Show, so the master entry exists for every config type.
        /// </summary>
        Dictionary<string, string> mSlaveTables = new Dictionary<string, string>();
        /// <summary>
        /// Properties hidden from the entity property combos.
        /// </summary>
        List<string> mPropertyToIgnoreList = new List<string>(new string[] { nameof(AbstractActiveCardEntity.PrimaryFieldName), nameof(AbstractActiveCardEntity.WarningOff),
             nameof(AbstractActiveCardEntity.DisableStateChange), nameof(AbstractActiveCardEntity.State), nameof(AbstractActiveCardEntity.FromTemplate),
             nameof(AbstractActiveCardEntity.EntityState), nameof(AbstractActiveCardEntity.IsValidated) });
        /// <summary>
        /// A shorter ignore list used only for completion, so State, EntityState, PrimaryFieldName
        /// and IsValidated still appear after typing "Entity." even though the combos hide them.
        /// </summary>
        List<string> mCompletionPropertyToIgnoreList = new List<string>(new string[] { nameof(AbstractActiveCardEntity.WarningOff),
             nameof(AbstractActiveCardEntity.DisableStateChange), nameof(AbstractActiveCardEntity.FromTemplate) });
        /// <summary>
        /// Collects every ControlDescriptorName attribute found while loading panels in
        /// LoadXamlPanels; entries are only ever appended, so a name used in two panels appears
        /// twice.
        /// </summary>
        public List<string> ControlNameList { get; private set; } = new List<string>();

        public ScriptEditorWindow()
        {
            // The editor event handlers below need the controls that InitializeComponent creates,
            // so they must be wired after it.
            this.InitializeComponent();

            textEditor.TextArea.TextEntering += TextArea_TextEntering;
            textEditor.TextArea.TextEntered += TextArea_TextEntered;
            textEditor.TextArea.PreviewKeyDown += TextArea_PreviewKeyDown;
            // The help resource is extracted to disk and shown in the browser as soon as the
            // window is built, before Show is called.
            LoadHelpFile();

			// Window-level preview handler, separate from the editor's own PreviewKeyDown, so F11
			// works whichever tab has focus.
			this.PreviewKeyDown += ScriptEditorWindow_PreviewKeyDown;

            mNotification = new ESNotification(15);
        }

		private void ScriptEditorWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
            // F11 copies a development copy of the help page over the temporary one, when that
            // copy exists, and refreshes the browser; otherwise the key does nothing.
            if (e.Key == Key.F11)
            {
                //F11 aggiorno help file per debug
                string devHelpFile = @"D:\PrjEdi\MelneVo\Main\WPFClient\WpfScriptEditor\Resources\Scripting.mht";
                if (File.Exists(devHelpFile))
                {
                    File.Copy(devHelpFile, mHelpFile, true);
                    helpBrowser.Refresh();
                }
            }
        }

		protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Tab 0 holds the text editor, so focus is returned to it on activation only when that
            // tab is selected; designer tabs keep their own focus.
            if (this.tabControl.SelectedIndex == 0)
            {
                this.textEditor.Focus();
            }
        }

        public void Show(AbstractBindableEntity entity, ITemplateConfig config, ScriptEditorDefinition userDefinition)
        {
            // Initialization runs only while the window is hidden. A second call on a visible
            // window just restores it from minimized and activates it, ignoring the new arguments.
            if (!this.IsVisible)
            {
                // Must be assigned before the registrations below, because
                // ServicesContructorParameters reads mInitialUserDefinition.Config when it builds
                // the ScriptAutoSlave1NSourceWindow arguments.
                mInitialUserDefinition = userDefinition;
                this.mLastSavedScriptContent = userDefinition.ScriptContent;
                this.textEditor.Text = mLastSavedScriptContent;
                this.cbxScriptEnabled.IsChecked = userDefinition.Config.Enabled;
                this.mLastIsEnabled = userDefinition.Config.Enabled;
                this.mItemName = config.ItemName;
                this.mEntity = entity;
                // A copy is taken so that later edits to mActiveModules do not alter the
                // definition's own list, which stays the baseline for SomeActiveModuleChanged.
                this.mActiveModules = new List<string>(userDefinition.Config.Modules ?? new List<string>());

                this.mScriptFieldParameters = userDefinition.Config.ScriptFieldParameters;
                ScriptPanelHelper.ActivateSyntax(this.textEditor);
                // Without an entity the slave table map stays empty and the entity combos are
                // never filled.
                if (entity != null)
                {
                    //Slave bindati
                    CardConfig cardConfig = config as CardConfig;
                    if (cardConfig != null)
                    {
                        this.mIsFromScript = cardConfig.IsFromScript;
                        // The master table is stored under the empty key and each slave under its
                        // own key, for example "" → master table and "Righe" → the slave's table.
                        // ScriptPanelHelper receives this map when it builds the combos.
                        this.mSlaveTables.Add("", cardConfig.TableName);
                        cardConfig.Slaves.ToList().ForEach(a =>
                          {
                              this.mSlaveTables.Add(a.Key, a.Value.TableName);
                          });
                    }
                    else
                    {
                        // Reports and other configs have no table names here, so only the empty
                        // master key is added, with an empty table name.
                        ReportConfig reportConfig = config as ReportConfig;
                        if (reportConfig != null)
                        {
                            this.mIsFromScript = reportConfig.IsFromScript;
                            this.mSlaveTables.Add("", "");
                        }
                        else if (config is AutoModalConfig)
                        {
                            // Auto modal configs are always treated as script-based.
                            this.mIsFromScript = true;
                            this.mSlaveTables.Add("", "");
                        }
                        else
                        {
                            this.mSlaveTables.Add("", "");
                        }
                    }
                    this.InitPropertyComboBox();
                }

                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                // Each registration is scoped by mItemName and released together in OnClosed.
                // Implementations that need arguments are given ServicesContructorParameters,
                // which maps the implementation type to an argument array; the others get null.
                EstroAFDesignerContext.Current.Register(Component.For<IFormatInfoEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.FormatInfoService>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IViewNameEditor>().ImplementedBy<ViewNameService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<ITestSQLEditor>().ImplementedBy<Pellarex.EstroAF.Designer.TestSQLEditorService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIFormatInfoEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectFormatInfoWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIViewNameEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectViewNameWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIFieldEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectFieldWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUISlaveEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectSlaveWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIEntityPropertyEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectEntityPropertyWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIEnumEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectEnumNameWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IEnumEditor>().ImplementedBy<EnumNameService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIAutoSlave1NSourceEditor>().ImplementedBy<ScriptAutoSlave1NSourceWindow>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<ISlave1NSourceEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.Slave1NSourceService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUIColumnsEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.NewOrEditColumnsWindow>(null), this.mItemName);

                // Panels are built here, between the two blocks of registrations; for module
                // definitions LoadXamlPanels returns without adding any tab.
                this.LoadXamlPanels(userDefinition.XamlUserPanels);
                EstroAFDesignerContext.Current.Register(Component.For<IDesignerGetConfig>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.DesignerGetConfigService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<ISelectCardService>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectCardService>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IUISelectCardItemName>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectCardItemWindow>(null), this.mItemName);

                // modali
                EstroAFDesignerContext.Current.Register(Component.For<IUIModalEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectModalItemWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IModalEditor>().ImplementedBy<ModalItemService>(ServicesContructorParameters), this.mItemName);

                // moduli
                EstroAFDesignerContext.Current.Register(Component.For<IUIModulesEditor>().ImplementedBy<Pellarex.EstroAF.WPF.Designer.SelectModuleItemWindow>(null), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IModuleEditor>().ImplementedBy<ModuleVBScriptService>(ServicesContructorParameters), this.mItemName);

                // cards
                EstroAFDesignerContext.Current.Register(Component.For<IUIScriptCardEditor>().ImplementedBy<SelectScriptCardItemWindow>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IScriptCardEditor>().ImplementedBy<ScriptCardItemService>(ServicesContructorParameters), this.mItemName);

                // reports
                EstroAFDesignerContext.Current.Register(Component.For<IUIScriptReportEditor>().ImplementedBy<SelectScriptReportItemWindow>(ServicesContructorParameters), this.mItemName);
                EstroAFDesignerContext.Current.Register(Component.For<IScriptReportEditor>().ImplementedBy<ScriptReportItemService>(ServicesContructorParameters), this.mItemName);

                // scriptfieldparameters
                EstroAFDesignerContext.Current.Register(Component.For<IUIScriptFieldParameter>().ImplementedBy<NewOrEditScriptFieldParameter>(ServicesContructorParameters), this.mItemName);

                this.Title = "ScriptEditor - " + this.mItemName;

                // A non-null entity must implement IEntityVBScript; the cast throws otherwise.
                var accountMethodList = entity == null ? null : ((IEntityVBScript)entity).GetAccountMethod();
                // A null method list, as when there is no entity, adds no business method groups
                // to the tree.
                this.LoadSnippetTree(accountMethodList);

                this.btnModules.IsEnabled = true;
                // The label shows the number of active modules, for example 3 modules give "Moduli
                // (3)".
                this.btnModules.Content = string.Format("Moduli ({0})", this.mActiveModules.Count);

                // Modules have no entity or panel context, so every entity, designer and module
                // control is switched off for them.
                if (userDefinition.IsModule)
                {
                    this.cbxEntity.IsEnabled = false;
                    this.cbxEntityProperty.IsEnabled = false;
                    this.cbxExtensions.IsEnabled = false;
                    this.menuGrafica.IsEnabled = false;
                    this.menuConfigItems.IsEnabled = false;
                    this.cbxScriptEnabled.IsEnabled = false;
                    this.btnModules.IsEnabled = false;
                    this.btnModules.Content = "Moduli";
                }

                this.Show();
            }
            else
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowState = WindowState.Normal;
                }
                this.Activate();
            }
        }

        /// <summary>
        /// Supplies constructor arguments for the service implementations registered in Show. Most
        /// listed types receive only the owner window; ScriptAutoSlave1NSourceWindow also receives
        /// the initial ScriptAutoSlave1N config, so mInitialUserDefinition must be set. Types not
        /// listed get null.
        /// </summary>
        private object[] ServicesContructorParameters(Type serviceType)
        {
            if(serviceType == typeof(ViewNameService))
                return new object[] { this.Owner };
            if (serviceType == typeof(TestSQLEditorService))
                return new object[] { this.Owner };
            if (serviceType == typeof(EnumNameService))
                return new object[] { this.Owner };
            if (serviceType == typeof(ScriptAutoSlave1NSourceWindow))
                return new object[] { this.Owner , this.mInitialUserDefinition.Config.ScriptAutoSlave1N};
            if (serviceType == typeof(Slave1NSourceService))
                return new object[] { this.Owner };
            if (serviceType == typeof(DesignerGetConfigService))
                return new object[] { this.Owner };
            if (serviceType == typeof(SelectCardService))
                return new object[] { this.Owner };
            if (serviceType == typeof(ModalItemService))
                return new object[] { this.Owner };
            if (serviceType == typeof(ModuleVBScriptService))
                return new object[] { this.Owner };
            if (serviceType == typeof(ScriptCardItemService))
                return new object[] { this.Owner };
            if (serviceType == typeof(ScriptReportItemService))
                return new object[] { this.Owner };
            if (serviceType == typeof(NewOrEditScriptFieldParameter))
                return new object[] { this.Owner };

            return null;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Removes the extracted help file and every service registered under mItemName.
            // Registrations from a previous Show with the same item name would otherwise stay in
            // the designer context.
            DeleteHelpFileIfAny(this.mHelpFile);
            EstroAFDesignerContext.Current.Dispose(this.mItemName);
            base.OnClosed(e);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Runs on every close path, including Close calls made after SaveAs. Answering No sets
            // Cancel and keeps the window open; with no changes the window closes without asking.
            if (SomethingHasChanged() && MessageBox.Show("Le modifiche non salvate saranno perse, si vuole procedere con la chiusura della maschera?", "Chiusura ScriptEditor", MessageBoxButton.YesNo) == MessageBoxResult.No)
                e.Cancel = true;

            base.OnClosing(e);
        }

        private void LoadHelpFile()
        {
            // Reads the whole embedded help page into memory, writes it to a fixed file name in a
            // subfolder of the temp directory, and points the browser at that file.
            Stream manifestResourceStream = EmbeddedResourceHelper.GetResource("Pellarex.EstroAF.ScriptEditor.Resources.Scripting.mht", this.GetType().Assembly);
            BufferedStream bufferedStream = new BufferedStream(manifestResourceStream);
            byte[] data = new byte[manifestResourceStream.Length];
            bufferedStream.Read(data, 0, data.Length);
            bufferedStream.Flush();
            bufferedStream.Close();

            // A fixed path is used, so each window overwrites the same file; the old copy is
            // removed first.
            string helpFile = Path.Combine(Path.GetTempPath(), "Pellarex", "Scripting.mht");
            SetupHelper.FolderCreate(Path.GetDirectoryName(helpFile), FolderCreateEnum.SkipIfExists);
            DeleteHelpFileIfAny(helpFile);
            File.WriteAllBytes(helpFile, data);

            this.mHelpFile = helpFile;
            helpBrowser.Source = new Uri("file://" + helpFile);
        }

        /// <summary>
        /// Deletion errors, such as a file still held open, are swallowed, so closing the window or
        /// reloading the help never fails because of the temp file.
        /// </summary>
        private static void DeleteHelpFileIfAny(string helpFile)
        {
            try
            {
                if(File.Exists(helpFile))
                {
                    File.Delete(helpFile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Rebuilds the snippet tree in a fixed group order: report methods (report entities only),
        /// business methods, application globals, then plain VBScript functions. The resulting list
        /// is also what GetAllSnippets reads back from ItemsSource for completion.
        /// </summary>
        private void LoadSnippetTree(List<AccountMethodInfo> accountMethodList)
        {
            this.tvSnippets.Items.Clear();

            List<SnippetGroup> snippets = new List<SnippetGroup>();

            if (this.mEntity is AbstractReportEntity)
            {
                AddReportSpecialMethodSnippet(snippets);
            }
            AddAccountMethodListOnSnippetTree(snippets, accountMethodList);
            AddGlobalSnippets(snippets);
            AddVBScriptSnippets(snippets);

            this.tvSnippets.ItemsSource = snippets;
        }


        /// <summary>
        /// Plain VBScript function groups, collapsed by default. In every snippet, '@' marks where
        /// the caret lands after a double-click insertion; the marker is then removed.
        /// </summary>
        private void AddVBScriptSnippets(List<SnippetGroup> snippets)
        {
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Conversione",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Abs", Snippet = "Abs(@) "},
                    new SnippetItem{ Description = "CByte", Snippet = "CByte(@)"},
                    new SnippetItem{ Description = "CDate", Snippet = "CDate(@)"},
                    new SnippetItem{ Description = "CDec", Snippet = "CDec(@)"},
                    new SnippetItem{ Description = "CDbl", Snippet = "CDbl(@)"},
                    new SnippetItem{ Description = "CInt", Snippet = "CInt(@)"},
                    new SnippetItem{ Description = "CLng", Snippet = "CLng(@)"},
                    new SnippetItem{ Description = "CSng", Snippet = "CSng(@)"},
                    new SnippetItem{ Description = "CStr", Snippet = "CStr(@)"},
                    new SnippetItem{ Description = "Fix", Snippet = "Fix(@)"},
                    new SnippetItem{ Description = "Hex", Snippet = "Hex(@)"},
                    new SnippetItem{ Description = "Oct", Snippet = "Oct(@)"},
                    new SnippetItem{ Description = "Round", Snippet = "Round(@[,numdecimalplaces]) "},
                    new SnippetItem{ Description = "Sgn", Snippet = "Sgn(@)"},
                })
            });

            // String functions; in the quoted snippets the '@' sits inside the quotes so the caret
            // lands in the literal.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Funzioni Stringa",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Asc", Snippet = "Asc(\"@\")"},
                    new SnippetItem{ Description = "Chr", Snippet = "Chr(@)"},
                    new SnippetItem{ Description = "InStr", Snippet = "InStr(0, \"@\",string2[,compare])"},
                    new SnippetItem{ Description = "Lcase", Snippet = "Lcase(@)"},
                    new SnippetItem{ Description = "Left", Snippet = "Left(\"@\", Length)"},
                    new SnippetItem{ Description = "Len", Snippet = "Len(@)"},
                    new SnippetItem{ Description = "LTrim", Snippet = "LTrim(@)"},
                    new SnippetItem{ Description = "Mid", Snippet = "Mid(@,start[,Length])"},
                    new SnippetItem{ Description = "Replace", Snippet = "Replace(@,find,replacewith[,start[,count[,compare]]])"},
                    new SnippetItem{ Description = "Right", Snippet = "Right(@, Length)"},
                    new SnippetItem{ Description = "RTrim", Snippet = "RTrim(@)"},
                    new SnippetItem{ Description = "Space", Snippet = "space(@)"},
                    new SnippetItem{ Description = "Split", Snippet = "Split(@,\"\")"},
                    new SnippetItem{ Description = "StrComp", Snippet = "StrComp(@,string2[,compare])"},
                    new SnippetItem{ Description = "String", Snippet = "String(@,\"\")"},
                    new SnippetItem{ Description = "StrReverse", Snippet = "StrReverse(@)"},
                    new SnippetItem{ Description = "Trim", Snippet = "Trim(@)"},
                    new SnippetItem{ Description = "UCase", Snippet = "UCase(@)"},
                })
            });
            // Date functions. Date, Time and Now carry no '@', so after inserting them the caret
            // is not repositioned.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Funzioni su date",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Date", Snippet = "Date"},
                    new SnippetItem{ Description = "Time", Snippet = "Time"},
                    new SnippetItem{ Description = "Now", Snippet = "Now"},
                    new SnippetItem{ Description = "DateAdd", Snippet = "DateAdd(\"@\",number,date)"},
                    new SnippetItem{ Description = "DateDiff", Snippet = "DateDiff(\"@\",date1,date2)"},
                    new SnippetItem{ Description = "Day", Snippet = "Day(@)"},
                    new SnippetItem{ Description = "Month", Snippet = "month(@)"},
                    new SnippetItem{ Description = "Year", Snippet = "Year(@)"},
                    new SnippetItem{ Description = "MonthName", Snippet = "MonthName(@)"},
                    new SnippetItem{ Description = "WeekDay", Snippet = "WeekDay(@)"},
                    new SnippetItem{ Description = "WeekDayName", Snippet = "WeekDayName(@)"},
                    new SnippetItem{ Description = "Second", Snippet = "Second(@)"},
                    new SnippetItem{ Description = "Minute", Snippet = "Minute(@)"},
                    new SnippetItem{ Description = "Hour", Snippet = "Hour(@)"},
                    new SnippetItem{ Description = "FormatDateTime", Snippet = "FormatDateTime(@, format)"},
                })
            });
            // Math functions, collapsed like the other VBScript groups.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Funzioni matematiche",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Atn", Snippet = "Int(@)"},
                    new SnippetItem{ Description = "Cos", Snippet = "Cos(@)"},
                    new SnippetItem{ Description = "Exp", Snippet = "Exp(@)"},
                    new SnippetItem{ Description = "Int", Snippet = "Int(@)"},
                    new SnippetItem{ Description = "Log", Snippet = "Log(@)"},
                    new SnippetItem{ Description = "Randomize", Snippet = "Randomize"},
                    new SnippetItem{ Description = "Rnd", Snippet = "Rnd(@) "},
                    new SnippetItem{ Description = "Sin", Snippet = "Sin(@) "},
                    new SnippetItem{ Description = "Sqr", Snippet = "Sqr(@) "},
                    new SnippetItem{ Description = "Tan", Snippet = "Tan(@) "},
                    new SnippetItem{ Description = "FormatNumber", Snippet = "FormatNumber(@) "},
                    new SnippetItem{ Description = "FormatCurrency", Snippet = "FormatCurrency(@) "},
                    new SnippetItem{ Description = "FormatPercent", Snippet = "FormatPercent(@) "},
                })
            });
            // Array functions; bracketed parts in the snippets show optional arguments for the
            // user to fill in.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Funzioni Array",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "LBound", Snippet = "LBound(@[,dimension])"},
                    new SnippetItem{ Description = "UBound", Snippet = "UBound(@[,dimension])"},
                    new SnippetItem{ Description = "Split", Snippet = "Split(@[,delimiter[,count[,compare]]]) "},
                    new SnippetItem{ Description = "Join", Snippet = "Join(@[,delimiter]) "},
                    new SnippetItem{ Description = "Filter", Snippet = "Filter(@,value[,include[,compare]]) "},
                    new SnippetItem{ Description = "IsArray", Snippet = "IsArray(@)"},
                    new SnippetItem{ Description = "Erase", Snippet = "Erase(@)"},
                })
            });
        }

        /// <summary>
        /// Application-level groups, mostly expanded. Help text becomes the snippet's description,
        /// and a SearchText containing a dot (such as "DataDB.ExecuteSP") makes an item appear in
        /// the dot completion for that object instead of the plain-word completion.
        /// </summary>
        private void AddGlobalSnippets(List<SnippetGroup> snippets)
        {
            // Framework calls; snippets with a quoted first argument put the caret inside the
            // quotes.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Funzioni applicative",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "CreateQueryParameter", Snippet = "CreateQueryParameter(\"@tabella\", campo, datatype, operator, value)", Help = "Crea un parametro dinamico che applicato a una query genera una condizione di WHERE automatica in funzione con quanto specificato."},
                    new SnippetItem{ Description = "CreateColumn", Snippet = "CreateColumn(\"@name\", tipoDato)", Help = "Aggiunge una nuova colonna"},
                    new SnippetItem{ Description = "CreateColumnESCode", Snippet = "CreateColumnESCode(\"@name\", tipoDato, viewName)", Help = "Aggiunge una colonna con un browser ESCode"},
                    new SnippetItem{ Description = "CreateColumnESModal", Snippet = "CreateColumnESModal(\"@name\", tipoDato, itemName)", Help = "Aggiunge una colonna che apre una Modale"},
                    new SnippetItem{ Description = "CreateColumnESComboBox", Snippet = "CreateColumnESComboBox(\"@name\", enumName)", Help = "Aggiunge una colonna che visualizza una ComboBox"},
                    new SnippetItem{ Description = "CreateColumnESTime", Snippet = "CreateColumnESTime(\"@name\", tfInfoFormat) ' tfInfoFormat: tfHourMinute (00:00), tfHourMinuteSecond (00:00:00), tfProcessingTime = (000:00:00)", Help = "Aggiunge una colonna che visualizza un ESTime"},
                    new SnippetItem{ Description = "GetUser", Snippet = "GetUser()", Help = "Torna l’utente attualmente collegato al gestionale"},
                    new SnippetItem{ Description = "GetAppData", Snippet = "GetAppData()", Help = "Torna la data applicativa utilizzata al login"},
                    new SnippetItem{ Description = "GetAzienda", Snippet = "GetAzienda()", Help = "Torna il nome dell’azienda attuale"},
                    new SnippetItem{ Description = "GetFormatInfo", Snippet = "GetFormatInfo(\"@\")", Help = "Ritorna un FormatInfo di maschera"},
                    new SnippetItem{ Description = "GetFormatInfoList", Snippet = "GetFormatInfoList()", Help = "Ritorna tutti i FormatInfo di maschera"},
                    new SnippetItem{ Description = "GetGroups", Snippet = "GetGroups()", Help = "Torna un array di gruppi alla quale l’utente è associato"},
                    new SnippetItem{ Description = "IsNull", Snippet = "IsNull(@)"},
                    new SnippetItem{ Description = "IsNullDate", Snippet = "IsNullDate(@)"},
                    new SnippetItem{ Description = "TimeToString", Snippet = "TimeToString(@, tfInfoFormat) ' tfInfoFormat: tfHourMinute (00:00), tfHourMinuteSecond (00:00:00), tfProcessingTime = (000:00:00)"},
                    new SnippetItem{ Description = "StringToTime", Snippet = "StringToTime(@, tfInfoFormat) ' tfInfoFormat: tfHourMinute (00:00), tfHourMinuteSecond (00:00:00), tfProcessingTime = (000:00:00)"},
                    new SnippetItem{ Description = "SelectTab", Snippet = "SelectTab \"@\"", Help = "Invia al sistema la richiesta di visualizzare la scheda desiderata"},
                    new SnippetItem{ Description = "HideTab", Snippet = "HideTab \"@\", False", Help = "Invia al sistema la richiesta di nascondere/visualizzare la scheda nella parte sinistra della maschera"},
                    new SnippetItem{ Description = "ShowCard", Snippet = "ShowCard \"@\", null", Help = "Visualizza un card identificato da item. \r\nSe pk è uguale a null o empty il card viene proposto in inserimento nuovo"},
                    new SnippetItem{ Description = "ShowActiveCard", Snippet = "ShowActiveCard \"@\", null", Help = "Visualizza un card (specifico per la gestione di grosse moli di dati) identificato da item. \r\nSe pk è uguale a null o empty il card viene proposto in inserimento nuovo"},
                    new SnippetItem{ Description = "ShowReport", Snippet = "ShowReport \"@\"", Help = "Visualizza un report identificato da item"},
                    new SnippetItem{ Description = "ShowReportParam", Snippet = "ShowReportParam \"@\", null", Help = "Visualizza un report identificato da item e permette il passaggio di un parametro tra maschera chiamante e report"},
                    new SnippetItem{ Description = "ShowDataView", Snippet = "ShowDataView \"@\"", Help = "Visualizza un cruscotto identificato da item"},
                    new SnippetItem{ Description = "ShowActionView", Snippet = "ShowActionView \"@\"", Help = "Visualizza una maschera di gestione modifica massiva identificata da item"},
                    new SnippetItem{ Description = "ShowWizard", Snippet = "ShowWizard \"@\"", Help = "Visualizza una maschera di modifica massiva guidata"},
                    new SnippetItem{ Description = "ShowModal", Snippet = "ShowModal \"@\"", Help = "Visualizza una maschera modale"},
                })
            });
            // The event-handler templates here have CreateFuncOrSub left false, so a double-click
            // inserts them at the caret rather than appending them at the end of the document.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Funzioni controlli",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "GetControl", Snippet = "GetControl(\"@\")", Help="Restituisce una rappresentazione del controllo richiesto (ControlDescriptor)"},
                    new SnippetItem{ Description = "GetColumn", Snippet = "GetColumn(\"@controlDescriptorNameOrPropertyName\")", Help="Restituisce una rappresentazione della colonna richiesta (ControlDescriptor)"},
                    new SnippetItem{ Description = "BeforeDataEdit", Snippet = "\r\nSub @BeforeDataEdit(arg, Entity)\r\n    \r\nEnd Sub\r\n\r\n", Help="Permette di impostare un messaggio di blocco sull'editing di riga"},
                    new SnippetItem{ Description = "BeforeOpen", Snippet = "\r\nSub @BeforeOpen(arg, Entity)\r\n    \r\nEnd Sub\r\n\r\n", Help="Permette di impostare un messaggio di blocco apertura maschera"},
                    new SnippetItem{ Description = "BrowserStart", Snippet = "\r\nFunc @BrowserStart(arg, Entity, item)\r\n    \r\nEnd Func\r\n\r\n", Help="Permette di specificare una funzione per impostare una chiave di ricerca"},
                    new SnippetItem{ Description = "BrowserFilter", Snippet = "\r\nSub @BrowserFilter(arg, Entity, item)\r\n    \r\nEnd Sub\r\n\r\n", Help="Permette di specificare una funzione per personalizzare un filtro"},
                    new SnippetItem{ Description = "CreateAction", Snippet = "CreateAction(\"@azione\", descrizione)", Help = "Definisce una nuova azione"},
                    new SnippetItem{ Description = "CurrentPositionChanged", Snippet = "\r\nSub @CurrentPositionChanged(arg, Entity)\r\n    \r\nEnd Sub\r\n\r\n", Help="Permette di ricevere notifica del cambio di riga"},
                })
            });
            // OnInitRibbon has no '@', so its text is inserted and the caret stays where it was.
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Funzioni init",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "OnInitGrid", Snippet = "\r\nSub OnInitGrid(Slave, Columns, RowActions, GridActions)\r\n    @\r\nEnd Sub\r\n\r\n"},
                    new SnippetItem{ Description = "OnInitRibbon", Snippet = "\r\nSub OnInitRibbon(Special, Top)\r\n\r\nEnd Sub\r\n\r\n"},
                })
            });
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Messaggi",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "MsgBox Ok", Snippet = "MsgBox \"@\", btnOk"},
                    new SnippetItem{ Description = "MsgBox Sì/No", Snippet = "MsgBox \"@\", btnYesNo"},
                    new SnippetItem{ Description = "CreateMessage", Snippet = "CreateMessage(\"@\", msgInfo)"},
                    new SnippetItem{ Description = "CreateMessage Errore", Snippet = "CreateMessage(\"@\", msgError)"},
                    new SnippetItem{ Description = "CreateMessage Avviso", Snippet = "CreateMessage(\"@\", msgWarning)"},
                })
            });
            // Each SearchText starts with "DataDB.", which puts these items in the list shown
            // after typing "DataDB.".
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Database",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "GetDataTable", Snippet = "GetDataTable(sql)", SearchText="DataDB.GetDataTable", Help="Ritorna un datatable contenente il dato richiesto"},
                    new SnippetItem{ Description = "UpdateDataTable", Snippet = "UpdateDataTable(@datatable, sql)", SearchText="DataDB.UpdateDataTable", Help="Salva le modifiche di un datatable sul db"},
                    new SnippetItem{ Description = "ExecuteSP", Snippet = "ExecuteSP(\"@storedprocedure\", parameters)", SearchText="DataDB.ExecuteSP", Help="Esegue una Stored procedure memorizzata nel db"},
                    new SnippetItem{ Description = "ExecuteCommand", Snippet = "ExecuteCommand(\"@sql\", parameters)", SearchText="DataDB.ExecuteCommand", Help="Esegue un’istruzione SQL nel db"},
                    new SnippetItem{ Description = "GetField", Snippet = "GetField(@datarow, columnName)", Help="Estrae il valore di una riga DataRow gestendo correttamente il null"},
                    new SnippetItem{ Description = "CreateParameter", Snippet = "CreateParameter(\"@nome\", dataType, value)", Help="Crea un oggetto parametro che serve per valorizzare i parametri delle istruzioni SQL"},
                })
            });
            snippets.Add(new SnippetGroup
            {
                IsExpanded = true,
                Description = "Finestre di dialogo",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Salva come...", Snippet = "SaveAsDialog \"@\", \"Tutti i file|*.*\""},
                    new SnippetItem{ Description = "Input", Snippet = "InputBox \"@\""},
                    new SnippetItem{ Description = "Apri file", Snippet = "OpenFileDialog \"@\", \"Tutti i file|*.*\""},
                })
            });
            // Same pattern as the database group: the "Console." search texts feed the completion
            // list shown after "Console.".
            snippets.Add(new SnippetGroup
            {
                IsExpanded = false,
                Description = "Console",
                Snippets = new List<SnippetItem>(new[]
                {
                    new SnippetItem{ Description = "Assert", Snippet = "Assert @, \"...\"", SearchText="Console.Assert", Help="Scrive un messaggio nella console se l’espressione è falsa"},
                    new SnippetItem{ Description = "Clear", Snippet = "Clear", SearchText="Console.Clear", Help="Pulisce la console da tutti i messaggi presenti"},
                    new SnippetItem{ Description = "Write", Snippet = "Write \"@\"", SearchText="Console.Write", Help="Scrive un messaggio nella console"},
                    new SnippetItem{ Description = "Time", Snippet = "Time", SearchText="Console.Time", Help="Fa partire un timer utilizzato per verificare il tempo di esecuzione delle operazioni di script"},
                    new SnippetItem{ Description = "TimeEnd", Snippet = "TimeEnd", SearchText="Console.TimeEnd", Help="Ferma il timer precedente e visualizza il risultato"},
                    new SnippetItem{ Description = "Enable", Snippet = "Enable = @", SearchText="Console.Enable", Help="Abilita la console. Di default è disabilitata"},
                })
            });
        }

        /// <summary>
        /// Added only for report entities. Both templates set CreateFuncOrSub to false, so they are
        /// inserted at the caret with the caret placed on the body line.
        /// </summary>
        private void AddReportSpecialMethodSnippet(List<SnippetGroup> snippets)
        {
            List<SnippetItem> items = new List<SnippetItem>();
            SnippetGroup group = new SnippetGroup() { Description = "Metodi per Report", Snippets = null, IsExpanded = true };
            items.Add(new SnippetItem() { Description = "FetchReportFeatures", Snippet = "\r\n\r\nSub FetchReportFeatures(reportItem, Entity)\r\n    @\r\nEnd Sub\r\n\r\n", SearchText = "FetchReportFeatures", Help = "Consente di personalizzare RecordSelection, Formule, Location, Header di selezione", CreateFuncOrSub = false });
            items.Add(new SnippetItem() { Description = "FetchReportName", Snippet = "\r\n\r\nFunction FetchReportName(reportFileName, Entity)\r\n    @\r\n    Exit Function\r\nEnd Function\r\n\r\n", SearchText = "FetchReportName", Help = "Consente sostituire il file .rpt da utilizzare per la generazione del report", CreateFuncOrSub = false });
            group.Snippets = items;

            snippets.Add(group);
        }

        private void AddAccountMethodListOnSnippetTree(List<SnippetGroup> snippets, List<AccountMethodInfo> methodInfos)
        {
            if (methodInfos == null || methodInfos.Count == 0)
                return;
            List<SnippetItem> items = new List<SnippetItem>();
            SnippetGroup group = new SnippetGroup() { Description = "Metodi gestionali", Snippets = null, IsExpanded = true };
            foreach (AccountMethodInfo info in methodInfos.Where(a => !a.CreateOverrideSub))
            {
                // CreateFuncOrSub copies CreateOverrideSub, which is false here, so these calls
                // are inserted at the caret and are offered by completion.
                items.Add(new SnippetItem() { Description = info.Name, Snippet = "Entity." + info.Name + " @" + info.Arguments, SearchText = info.Name, Help = info.Description, CreateFuncOrSub = info.CreateOverrideSub });
            }

            if(items.Count > 0)
            {
                group.Snippets = items;
                snippets.Add(group);
            }

            items = new List<SnippetItem>();
            SnippetGroup overridableGroup = new SnippetGroup() { Description = "Metodi gestionali personalizzabili", Snippets = null, IsExpanded = true };
            foreach (AccountMethodInfo info in methodInfos.Where(a => a.CreateOverrideSub))
            {
                // A null Arguments value yields an empty parameter list, "Sub Foo()".
                // CreateFuncOrSub is true for these items, so a double-click appends them near the
                // end of the document and both completion filters leave them out.
                items.Add(new SnippetItem() { Description = info.Name, Snippet = "\r\n\r\nSub " + info.Name + "(" + (info.Arguments ?? string.Empty) + ")\r\n    @" + "\r\nEnd Sub\r\n\r\n", SearchText = info.Name, Help = info.Description, CreateFuncOrSub = info.CreateOverrideSub });
            }

            if (items.Count > 0)
            {
                overridableGroup.Snippets = items;
                snippets.Add(overridableGroup);
            }
        }

        private void TextArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Space runs the same parameter checks as typing a comma, so the value list for
            // the current argument can be reopened without retyping the comma.
            if (e.Key == Key.Space)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    // Marking the key handled stops the space from reaching the editor.
                    e.Handled = true;
                    DocumentLine line = this.textEditor.TextArea.Document.GetLineByOffset(this.textEditor.TextArea.Caret.Offset);
                    TextLocation location = this.textEditor.TextArea.Document.GetLocation(this.textEditor.TextArea.Caret.Offset);
                    string lineText = this.textEditor.TextArea.Document.GetText(line);
                    //Parametro 2
                    ParameterAutoCompleteIfAny(location, lineText, "createqueryparameter(", 2, ParameterAutoCompleteDataType);
                    //Parametro 3
                    ParameterAutoCompleteIfAny(location, lineText, "createqueryparameter(", 3, ParameterAutoCompleteOperator);


                    //Createparameter
                    ParameterAutoCompleteIfAny(location, lineText, "createparameter(", 1, ParameterAutoCompleteDataType);                    
                }
            }

            // Plain Ctrl+F opens search without replace; the Shift check keeps it from also firing
            // for Ctrl+Shift+F.
            if (e.Key == Key.F)
            {
                if ((Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && !(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
                {
                    this.OpenSearchText();
                }
            }

            // With Shift also held, only this Ctrl+F block runs, and it asks for the replace
            // field.
            if (e.Key == Key.F)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        this.OpenSearchText(true);
                    }
                }
            }

            // Ctrl+K, then C or U with Ctrl still held, comments or uncomments. Any key pressed
            // without Ctrl clears the chord, so releasing Ctrl between the two keys cancels it.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (Keyboard.IsKeyDown(Key.K)) mCtrlK_pressed = true;

                if (mCtrlK_pressed)
                {
                    if (Keyboard.IsKeyDown(Key.C))
                    {
                        
                        this.CommentSelection();
                    }
                    else if (Keyboard.IsKeyDown(Key.U))
                    {
                        this.UncommentSelection();
                    }
                }
            }
            else
            {
                mCtrlK_pressed = false;
            }
        }

        /// <summary>
        /// Runs after the character is in the document, so the caret sits just past it. A dot opens
        /// member completion, a comma may open a parameter value list, and a single letter opens
        /// snippet completion for the word being typed.
        /// </summary>
        private void TextArea_TextEntered(object sender, TextCompositionEventArgs e)
        {
            DocumentLine line = this.textEditor.TextArea.Document.GetLineByOffset(this.textEditor.TextArea.Caret.Offset);
            TextLocation location = this.textEditor.TextArea.Document.GetLocation(this.textEditor.TextArea.Caret.Offset);

            string lineText = this.textEditor.TextArea.Document.GetText(line);

            //Sotto la maschera di testo si possono inserire Snippet di codice per automatizzare alcune operazioni di inserimento del codice
            //Es.: "Vedi Help", per inserire una variabile di tipo Item scrivere "item" e selezionare con invio il codice dalla lista

            if(e.Text == ".")
            {
                // The Column is 1-based, so Column - 1 keeps the typed dot. For "Entity." the
                // caret is at column 8, so the first 7 characters, "Entity.", are examined.
                EntityDotAutoCompletion(lineText, location.Column - 1);
            }
            else if (e.Text == ",")
            {
                //Parametro 2
                ParameterAutoCompleteIfAny(location, lineText, "createqueryparameter(", 2, ParameterAutoCompleteDataType);
                //Parametro 3
                ParameterAutoCompleteIfAny(location, lineText, "createqueryparameter(", 3, ParameterAutoCompleteOperator);
                //Createparameter
                ParameterAutoCompleteIfAny(location, lineText, "createparameter(", 1, ParameterAutoCompleteDataType);
            }
            else if (e.Text.Length == 1 && char.IsLetter(e.Text[0]))
            {
                // As with the dot, Column - 1 covers the line up to and including the letter just
                // typed.
                SnippetAutoCompletion(lineText, e.Text[0], location.Column - 1);
            }
        }

        /// <summary>
        /// Fires the action when the line mentions the call named by test (given in lower case,
        /// since it is compared with the lower-cased line) and the number of commas between the
        /// start of that call and the caret equals virgulaNumber. For "CreateQueryParameter(\"t\",
        /// campo," the count is 2, so the data type list opens; one more comma gives 3 and the
        /// operator list.
        /// </summary>
        private void ParameterAutoCompleteIfAny(TextLocation location, string lineText, string test, int virgulaNumber, Action autoCompleteAction)
        {
            if (lineText.ToLower().Contains(test))
            {
                int lineStartOffset = this.textEditor.TextArea.Document.GetOffset(location.Line, 0);
                // Searches only within the current line, starting at its first offset, so an
                // occurrence on another line is not used as the start of the count.
                int createQPOffset = this.textEditor.TextArea.Document.IndexOf(test, lineStartOffset, lineText.Length, StringComparison.OrdinalIgnoreCase);
                int count = this.textEditor.TextArea.Document.GetText(createQPOffset, this.textEditor.TextArea.Caret.Offset - createQPOffset).Count(a => a == ',');
                if (count == virgulaNumber)
                {
                    autoCompleteAction();
                }
            }
        }

        private void EntityDotAutoCompletion(string lineText, int column)
        {
            // Matches the trailing dotted chain before the caret, such as "Entity." or
            // "Entity.Slave.". The whole chain is handed to CompletionHelper, so nested members
            // can be resolved from it.
            Match m = Regex.Match(lineText.Substring(0, column).Trim(), "\\b([A-Z0-9_]+\\.)+$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                CompletionWindow locCompletionWindow = this.GetCompletionWindow();
                IList<ICompletionData> completionData = locCompletionWindow.CompletionList.CompletionData;
                string replaceText = m.Value.Trim().ToLower();

                // The lower-cased chain is tested by prefix, so "Entity.", "entity.Slave." and
                // similar chains all go to entity property completion.
                if (replaceText.StartsWith("entity"))
                {
                    //Nel caso di Entity viene aperta una lista di property associate all'entità
                    CompletionHelper.FillCompletionData(m.Value, completionData, this.cbxEntity.ItemsSource.OfType<EntityPropertyItem>(), mEntityTypeDictionary, mCompletionPropertyToIgnoreList);
                }
                else if (replaceText.StartsWith("console") || replaceText.StartsWith("datadb"))
                {
                    // Only non-template snippets whose SearchText, or Snippet when SearchText is
                    // null, contains a dot are offered, which restricts the list to the "Console."
                    // and "DataDB." entries.
                    var snippets = this.GetAllSnippets().Where(a => !a.CreateFuncOrSub && (a.SearchText ?? a.Snippet).Contains(".")).ToList();
                    CompletionHelper.FillCompletionData(m.Value, completionData, snippets);
                }

                // An empty list is closed instead of shown, which also clears mCompletionWindow
                // through CompletionWindow_Closed.
                if(completionData.Count > 0)
                    locCompletionWindow.Show();
                else
                {
                    locCompletionWindow.Close();
                    locCompletionWindow = null;
                }
            }
        }

        /// <summary>
        /// Offers snippet completion for the word being typed, except inside a string literal or
        /// after "Entity." where dot completion applies.
        /// </summary>
        private void SnippetAutoCompletion(string lineText, char inputChar, int column)
        {
            string line = lineText.Substring(0, column).Trim();
            //Non es: "SelectTab \"BLOCCA\"" Non deve attivare
            if (line.Contains('"'))
            {
                // Counts the quotes before the character just typed (Skip(1) drops it from the
                // reversed line). An odd count means the caret is inside a literal: for SelectTab
                // "BL the count is 1, so nothing opens; for SelectTab "A" x it is 2 and completion
                // continues.
                if ((line.Reverse().Skip(1).Count(a => a == '"') % 2) != 0)
                    return;
            }

            if (!line.ToLower().StartsWith("entity."))
            {
                // Takes the trailing run of letters and digits as the prefix; without one, any
                // open list is closed.
                Match m = Regex.Match(line, "\\b([A-Z0-9]+)$", RegexOptions.IgnoreCase);
                //match property reference on a complex object
                CompletionWindow locCompletionWindow = this.GetCompletionWindow();
                if (m.Success)
                {
                    //Snippets globali e puri del vb script
                    var snippets = this.GetAllSnippets().Where(a => !a.CreateFuncOrSub && !(a.SearchText ?? a.Snippet).Contains("'.")).ToList();
                    IList<ICompletionData> locCompletionData = locCompletionWindow.CompletionList.CompletionData;
                    CompletionHelper.FillCompletionData(m.Value, locCompletionData, snippets);
                    if (locCompletionData.Count > 0)
                        locCompletionWindow.Show();
                    else
                    {
                        locCompletionWindow.Close();
                        locCompletionWindow = null;
                    }
                }
                else
                {
                    locCompletionWindow.Close();
                    locCompletionWindow = null;
                }
            }
        }

        /// <summary>
        /// Replaces the list contents with the data type constants. ReplaceSiblingText names the
        /// placeholder word shown in the inserted snippets, "dataType".
        /// </summary>
        private void ParameterAutoCompleteDataType()
        {
            CompletionWindow locCompletionWindow = this.GetCompletionWindow();
            IList<ICompletionData> locCompletionData = locCompletionWindow.CompletionList.CompletionData;
            locCompletionData.Clear();
            locCompletionData.Add(new ScriptCompletionData(" dTypeString", "Stringa") { ReplaceSiblingText = "dataType" });
            locCompletionData.Add(new ScriptCompletionData(" dTypeDate", "Data") { ReplaceSiblingText = "dataType" });
            locCompletionData.Add(new ScriptCompletionData(" dTypeBoolean", "Booleano") { ReplaceSiblingText = "dataType" });
            locCompletionData.Add(new ScriptCompletionData(" dTypeInt", "Intero") { ReplaceSiblingText = "dataType" });
            locCompletionData.Add(new ScriptCompletionData(" dTypeDecimal", "Decimale") { ReplaceSiblingText = "dataType" });
            locCompletionWindow.Show();
        }

        /// <summary>
        /// Same as the data type list, but for the comparison operator constants, with "operator"
        /// as the placeholder word.
        /// </summary>
        private void ParameterAutoCompleteOperator()
        {
            CompletionWindow locCompletionWindow = this.GetCompletionWindow();
            IList<ICompletionData> locCompletionData = locCompletionWindow.CompletionList.CompletionData;
            locCompletionData.Clear();
            locCompletionData.Add(new ScriptCompletionData(" opEqual", "Uguale") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opNotEqual", "Non Uguale") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opGreater", "Maggiore di") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opGreatEqual", "Maggiore di o Uguale") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opLess", "Minore di") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opLessEqual", "Minore di o Uguale") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opLike", "Like") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opIn", "In") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opBetween", "Compreso tra") { ReplaceSiblingText = "operator" });
            locCompletionData.Add(new ScriptCompletionData(" opNotLike", "Not Like") { ReplaceSiblingText = "operator" });
            locCompletionWindow.Show();
        }

        /// <summary>
        /// The Entity, Console and DataDB entries always come first, so a bare prefix can complete
        /// them; the tree's snippets follow sorted by Description. The tree is read back through
        /// ItemsSource, so completion reflects the last LoadSnippetTree call.
        /// </summary>
        private List<SnippetItem> GetAllSnippets()
        {
            List<SnippetItem> result = new List<SnippetItem>();
            result.Add(new SnippetItem { Snippet = "Entity", Description = "Entity", Help = "Entità gestionale" });
            result.Add(new SnippetItem { Snippet = "Console", Description = "Console", Help = "Console di log" });
            result.Add(new SnippetItem { Snippet = "DataDB", Description = "DataDB", Help = "Accesso al database" });
            List<SnippetGroup> snippets = this.tvSnippets.ItemsSource as List<SnippetGroup>;
            if(snippets != null)
                result.AddRange(snippets.SelectMany(a => a.Snippets).OrderBy(a => a.Description).ToList());
            return result;
        }

        /// <summary>
        /// Returns the cached window or builds a new one attached to the editor's TextArea. Callers
        /// fill its CompletionData and then Show or Close it.
        /// </summary>
        CompletionWindow GetCompletionWindow()
        {
            if (this.mCompletionWindow == null)
            {
                CompletionWindow locCompletionWindow = new CompletionWindow(this.textEditor.TextArea);
                locCompletionWindow.Width = 900;
                locCompletionWindow.Owner = this;
                // The completion window is a separate window, so it gets the shared composition
                // resources merged in explicitly.
                ResourceDictionary locResDict = new ResourceDictionary { Source = new Uri("/WpfEstro;component/CompositionResources.xaml", UriKind.Relative) };
                locCompletionWindow.Resources.MergedDictionaries.Add(locResDict);

                // Clearing the cache on close makes the next call build a new window, since a
                // closed WPF window cannot be shown again.
                locCompletionWindow.Closed += CompletionWindow_Closed;
                mCompletionWindow = locCompletionWindow;
            }
            return mCompletionWindow;
        }

        private void CompletionWindow_Closed(object sender, EventArgs e)
        {
            this.mCompletionWindow = null;
        }

        void TextArea_TextEntering(object sender, TextCompositionEventArgs e)
        {
            // Acts only while a list is open and the first typed character is neither a letter nor
            // a digit. Only while Return is held is the selection inserted; any other such
            // character, for example a space or a parenthesis, closes the list without inserting.
            if (e.Text.Length > 0 && this.mCompletionWindow != null)
            {
                if (!char.IsLetterOrDigit(e.Text[0]))
                {
                    if (Keyboard.IsKeyDown(Key.Return))
                    {// Whenever a non-letter is typed while the completion window is open, insert the currently selected element.
                        this.mCompletionWindow.CompletionList.RequestInsertion(e);
                    }
                    else
                    {
                        this.mCompletionWindow.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Resets both dependent combos, then refills them only when the selected entry has known
        /// property types or extensions. Each combo is enabled only if it ended up with items.
        /// </summary>
        private void CbxEntity_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EntityPropertyItem item = this.cbxEntity.SelectedItem as EntityPropertyItem;
            if (item != null)
            {
                this.cbxEntityProperty.ItemsSource = null;
                this.cbxExtensions.ItemsSource = null;
                if (this.mEntityTypeDictionary.Keys.Contains(item.Name))
                {
                    ScriptPanelHelper.FillSubEntityProperties(item, this.cbxEntityProperty, this.mEntityTypeDictionary, this.mPropertyToIgnoreList);
                }
                if (this.mEntityExtensionDictionary.ContainsKey(item.Name))
                {
                    ScriptPanelHelper.FillSubEntityExtensions(item, this.cbxExtensions, this.mEntityExtensionDictionary);
                }
            }
            this.cbxEntityProperty.IsEnabled = this.cbxEntityProperty.Items.Count > 0;
            this.cbxExtensions.IsEnabled = this.cbxExtensions.Items.Count > 0;
        }

        /// <summary>
        /// Picking an extension clears the property selection, so BtnCreateEvent_Click takes the
        /// extension branch. The create button is disabled when a handler for it already exists, in
        /// which case the caret has already jumped to that handler.
        /// </summary>
        private void CbxExtensions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EntityPropertyItem item = this.cbxExtensions.SelectedItem as EntityPropertyItem;
            if (item != null)
            {
                this.cbxEntityProperty.SelectedItem = null;
                if (!string.IsNullOrEmpty(item.Name))
                {
                    if (MoveCaretIfExistSub(item.TableName, item.Name))
                    {
                        this.btnCreateEvent.IsEnabled = false;
                    }
                    else
                    {
                        this.btnCreateEvent.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handlers are offered for card properties bound to a field, and for any property of
        /// report or modal entities. mEntity is not null here, because the combos are only filled
        /// when Show received an entity.
        /// </summary>
        private void CbxEntityProperty_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            EntityPropertyItem item = this.cbxEntityProperty.SelectedItem as EntityPropertyItem;
            if (item != null)
            {
                this.cbxExtensions.SelectedItem = null;
                EntityPropertyItem master = this.cbxEntity.SelectedItem as EntityPropertyItem;
                if (master != null)
                {
                    if (((this.mEntity is AbstractCardEntity) && !string.IsNullOrEmpty(item.Field)) || (typeof(AbstractReportEntity).IsAssignableFrom(this.mEntity.GetType()) || typeof(AbstractModalEntity).IsAssignableFrom(this.mEntity.GetType())))
                    {
                        if (MoveCaretIfExistSub(master.Name, item.Name))
                        {
                            this.btnCreateEvent.IsEnabled = false;
                        }
                        else
                        {
                            this.btnCreateEvent.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the handler name case-sensitively in the whole script; when it is found at a
        /// positive offset, the caret moves to the start of that line and is scrolled into view,
        /// and true is returned.
        /// </summary>
        private bool MoveCaretIfExistSub(string table, string field)
        {
            string methodName = GetChangedMethodName(table, field);
            int offset = this.textEditor.TextArea.Document.IndexOf(methodName, 0, this.textEditor.Text.Length, StringComparison.InvariantCulture);
            if (offset > 0)
            {
                TextLocation textLocation = this.textEditor.TextArea.Document.GetLocation(offset);
                this.textEditor.TextArea.Caret.Line = textLocation.Line;
                this.textEditor.TextArea.Caret.Column = 0;
                this.textEditor.TextArea.Caret.BringCaretToView();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the change-handler name: table "Righe" with field "Qta" gives "RigheQta_Change";
        /// a null or empty table gives "Qta_Change".
        /// </summary>
        private static string GetChangedMethodName(string table, string field)
        {
            string methodName = string.Empty;
            if (string.IsNullOrEmpty(table))
            {
                methodName = field + "_Change";
            }
            else
            {
                methodName = table + field + "_Change";
            }
            return methodName;
        }

        /// <summary>
        /// A selected property takes precedence over a selected extension. Both paths need an
        /// entity entry, and the button is disabled afterwards because the handler now exists.
        /// </summary>
        private void BtnCreateEvent_Click(object sender, RoutedEventArgs e)
        {
            EntityPropertyItem propitem = this.cbxEntityProperty.SelectedItem as EntityPropertyItem;
            if (propitem != null)
            {
                //Modificato a sotto entità
                EntityPropertyItem masterProp = this.cbxEntity.SelectedItem as EntityPropertyItem;
                if (masterProp != null)
                {
                    CreateSubPropertyChanged(propitem, masterProp);
                    this.btnCreateEvent.IsEnabled = false;
                }
            }
            else
            {
                EntityPropertyItem extItem = this.cbxExtensions.SelectedItem as EntityPropertyItem;
                if (extItem != null)
                {
                    EntityPropertyItem masterProp = this.cbxEntity.SelectedItem as EntityPropertyItem;
                    if (masterProp != null)
                    {
                        CreateSubPropertyChanged(extItem, masterProp);
                        this.btnCreateEvent.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Appends an empty change-handler Sub at the very end of the script and scrolls there.
        /// When the chosen entity entry is the first combo item (the master), the handler has no
        /// prefix and takes (Entity); for a slave, the slave name prefixes the handler and it takes
        /// (Entity, riga).
        /// </summary>
        private void CreateSubPropertyChanged(EntityPropertyItem propItem, EntityPropertyItem slaveProp)
        {
            if (!string.IsNullOrEmpty(propItem.Name))
            {
                string slaveName = slaveProp.Name;
                // Assumes the first combo item is the master entity, as InitPropertyComboBox
                // selects index 0 after filling.
                if (slaveName == ((EntityPropertyItem)this.cbxEntity.Items[0]).Name)
                    slaveName = null;
                string eventText = null;
                if (string.IsNullOrEmpty(slaveName))
                {
                    eventText = Environment.NewLine + "Sub " + GetChangedMethodName(null, propItem.Name) + "(Entity)" + Environment.NewLine + Environment.NewLine + "End Sub" + Environment.NewLine;
                }
                else
                {
                    eventText = Environment.NewLine + "Sub " + GetChangedMethodName(slaveName, propItem.Name) + "(Entity, riga)" + Environment.NewLine + Environment.NewLine + "End Sub" + Environment.NewLine;
                }
                this.textEditor.TextArea.Document.Insert(this.textEditor.TextArea.Document.Text.Length, eventText);
                this.textEditor.ScrollToEnd();
            }
        }

        private void BtnIncFont_Click(object sender, RoutedEventArgs e)
        {
            // Font size steps by one point and only while below 30, so from a whole size the
            // largest reachable size is 30.
            if (this.textEditor.FontSize < 30)
            {
                this.textEditor.FontSize = this.textEditor.FontSize + 1;
            }
        }

        private void BtnDecFont_Click(object sender, RoutedEventArgs e)
        {
            // Likewise only above 10, so the smallest reachable whole size is 10.
            if (this.textEditor.FontSize > 10)
            {
                this.textEditor.FontSize = this.textEditor.FontSize - 1;
            }
        }

        private void TvSnippets_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeView tree = sender as TreeView;
            if (tree != null)
            {
                SnippetItem item = tree.SelectedItem as SnippetItem;
                // Only leaf items insert text; double-clicking a group node does nothing here.
                if (item != null && item.Children.Count == 0)
                {
                    int caretOffset = -1;
                    if (item.CreateFuncOrSub)
                    {
                        string snippet = item.Snippet;
                        // Templates go at the start of the document's last line, ahead of any text
                        // that line holds, and the search for '@' covers only the inserted text,
                        // from the insertion point to the start of the new last line.
                        int offset = this.textEditor.TextArea.Document.Lines.Last().Offset;
                        this.textEditor.TextArea.Document.Insert(offset, snippet);
                        this.textEditor.ScrollToEnd();
                        caretOffset = this.textEditor.TextArea.Document.IndexOf('@', offset, this.textEditor.TextArea.Document.Lines.Last().Offset - offset);
                    }
                    else
                    {
                        int offset = this.textEditor.TextArea.Caret.Offset;
                        // With a selection, the snippet replaces it. Min and Abs are used because
                        // the selection may have been made backwards, with its end before its
                        // start.
                        if (this.textEditor.TextArea.Selection.Length > 0)
                        {
                            int startSelection = this.textEditor.TextArea.Document.GetOffset(this.textEditor.TextArea.Selection.StartPosition.Line, this.textEditor.TextArea.Selection.StartPosition.Column);
                            int endSelection = this.textEditor.TextArea.Document.GetOffset(this.textEditor.TextArea.Selection.EndPosition.Line, this.textEditor.TextArea.Selection.EndPosition.Column);
                            this.textEditor.TextArea.Document.Replace(Math.Min(startSelection, endSelection), Math.Abs(endSelection - startSelection), item.Snippet);
                            this.textEditor.TextArea.ClearSelection();
                            // The marker search is limited to the snippet's length from where it
                            // was placed, so an '@' elsewhere in the document is not found.
                            caretOffset = this.textEditor.TextArea.Document.IndexOf('@', Math.Min(startSelection, endSelection), item.Snippet.Length);
                        }
                        else
                        {
                            this.textEditor.TextArea.Document.Insert(offset, item.Snippet);
                            // Without a selection, the snippet goes in at the caret, and '@' is
                            // searched from the insertion point up to the caret's current offset.
                            caretOffset = this.textEditor.TextArea.Document.IndexOf('@', offset, this.textEditor.TextArea.Caret.Offset - offset);
                        }
                    }

                    // A positive offset means a marker was found: it is deleted and the caret is
                    // put in its place. For "CInt(@)" inserted at offset 10, the marker at 15 is
                    // removed and the caret lands between the parentheses.
                    if (caretOffset > 0)
                    {
                        this.textEditor.TextArea.Document.Replace(caretOffset, 1, "");
                        this.textEditor.TextArea.Caret.Offset = caretOffset;
                        this.textEditor.Focus();
                    }
                }
            }
        }

        private void BtnScriptError_Click(object sender, RoutedEventArgs e)
        {
            this.tbxScriptError.Text = string.Empty;
            this.tbxScriptError.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Save keeps the window open; SaveAs saves and then closes; New adds a canvas panel and
        /// selects it; CorrectionList opens the panel order dialog.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Save)
            {
                this.SaveCore(false);
                return;
            }
            if (e.Command == ApplicationCommands.SaveAs)
            {
                this.SaveCore(true);
                return;
            }
            if (e.Command == ApplicationCommands.Close)
            {
                this.CloseCore();
                return;
            }
            if (e.Command == ApplicationCommands.New)
            {
                this.NewXamlPanel(XamlTemplateType.Canvas, true);
                return;
            }
            if (e.Command == ApplicationCommands.CorrectionList)
            {
                this.OpenManageXmlPanels();
                return;
            }
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Everything the save needs (text, panels, control descriptor names, config) is read here
        /// on the UI thread. The worker thread then only touches the delegates, while WPF controls
        /// can be accessed only from their own thread.
        /// </summary>
        private void SaveCore(bool closeAfterSave)
        {
            List<XamlUserPanel> xamlUserPanelList = this.GetXamlUserPanels();
            ScriptConfigDefinition config = new ScriptConfigDefinition()
            {
                ItemName = this.mInitialUserDefinition.Config.ItemName,
				Enabled = this.cbxScriptEnabled.IsChecked,
                LastWriteTimeUTC = DateTime.UtcNow,
                ScriptAutoSlave1N = this.mInitialUserDefinition.Config.ScriptAutoSlave1N,
                ScriptControlDescriptors = XamlFieldHelper.ReadControlDescriptorNameFromXaml(xamlUserPanelList.Select(a => a.Xaml)),
                ScriptFieldParameters = this.mScriptFieldParameters,
                Modules = this.mActiveModules ?? new List<string>()
            };
            ScriptEditorDefinition result = new ScriptEditorDefinition()
            {
                ScriptContent = this.textEditor.Text,
                XamlUserPanels = xamlUserPanelList,
                Config = config
            };

            // Old errors are cleared before the new attempt so stale messages do not mix with new
            // ones.
            this.tbxScriptError.Text = string.Empty;
            //Altrimenti posso salvare anche senza controllo
            if (this.ScriptValidateDelegate != null)
            {
                ThreadPoolHelper.QueueUserWorkItem(() =>
                {
                    ScriptCheckResult validateScriptResult = this.ScriptValidateDelegate(result);
                    // Validation errors stop the save: the error box is shown and the save
                    // delegate is not called.
                    if (validateScriptResult.Messages.HasErrors)
                    {
                        this.ShowError(validateScriptResult.Messages);
                    }
                    else
                    {
                        // Controls are touched only through the Dispatcher, since this code runs
                        // on the worker thread.
                        this.Dispatcher.Invoke(() => {
                            this.tbxScriptError.Visibility = Visibility.Collapsed;
                        });

                        SaveScriptCore(result, closeAfterSave);
                    }
                });
            }
            else
            {
                ThreadPoolHelper.QueueUserWorkItem(() => {
                    SaveScriptCore(result, closeAfterSave);
                });
            }
        }

        /// <summary>
        /// Can be called from any thread: it writes each message on its own line in the error box
        /// on the UI thread and makes the box visible.
        /// </summary>
        private void ShowError(MessageList messages)
        {
            this.Dispatcher.Invoke(() =>
            {
                tbxScriptError.Text = string.Empty;
                foreach (MessageItem m in messages)
                {
                    tbxScriptError.AppendText(m.Text + Environment.NewLine);
                }
                tbxScriptError.Visibility = Visibility.Visible;
            });
        }
        /// <summary>
        /// Runs on the worker thread. On failure only the errors are shown; on success the
        /// baselines are updated on the UI thread before any close is requested.
        /// </summary>
        private void SaveScriptCore(ScriptEditorDefinition result, bool closeAfterSave)
        {
            ResultEntity saveResult = this.ScriptSaveDelegate(result);
            if (saveResult.MessageList.HasErrors)
            {
                ShowError(saveResult.MessageList);
            }
            else
            {
                this.Dispatcher.Invoke(() =>
                {
                    // The baseline becomes the editor's text at this point, so SomethingHasChanged
                    // reports false again. Because this happens before Close is called, OnClosing
                    // does not ask about unsaved changes after SaveAs.
                    this.mLastSavedScriptContent = textEditor.Text;
                    this.mLastIsEnabled = this.cbxScriptEnabled.IsChecked;
                    // A copy is stored so the baseline and mActiveModules remain separate lists
                    // for SomeActiveModuleChanged.
                    this.mInitialUserDefinition.Config.Modules = new List<string>(this.mActiveModules);
                    // Tab 0 is the text editor and is skipped; each designer tab is told to take
                    // its current content as the new baseline.
                    foreach (var index in Enumerable.Range(1, tabControl.Items.Count - 1))
                    {
                        var locTabItem = tabControl.Items[index] as TabItem;
                        if (locTabItem != null)
                        {
                            PanelDesigner locPannel = locTabItem.Content as PanelDesigner;
                            if (locPannel != null)
                            {
                                locPannel.ResetInitialContent();
                            }
                        }
                    }

                    // Saved panels may define new entity extensions, so the combos are rebuilt
                    // from the entity.
                    if (this.mEntity != null)
                        this.InitPropertyComboBox();

                });
                if (closeAfterSave)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.Close();
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds the entity combos and their lookup dictionaries from scratch, using the slave
        /// table map. The first entry, the master, is selected, and the combo is enabled only when
        /// there is something else to pick.
        /// </summary>
        private void InitPropertyComboBox()
        {
            this.cbxEntity.ItemsSource = null;
            this.cbxEntityProperty.ItemsSource = null;
            this.cbxExtensions.ItemsSource = null;
            this.mEntityTypeDictionary.Clear();
            this.mEntityExtensionDictionary.Clear();
            ScriptPanelHelper.ReadEntityProperties(this.mEntity, mSlaveTables, this.cbxEntity, mEntityTypeDictionary, mPropertyToIgnoreList);
            ScriptPanelHelper.ReadEntityExtensionProperties(this.mEntity, this.cbxEntity, this.mEntityExtensionDictionary);
            this.cbxEntity.SelectedIndex = 0;
            this.cbxEntity.IsEnabled = this.cbxEntity.Items.Count > 1;
        }

        private void CloseCore()
        {
            // Asks before closing only when something changed; with no changes the window closes
            // at once.
            if (SomethingHasChanged())
            {
                if (MessageBox.Show("Si vuole uscire senza salvare le modifiche apportate?", "Script Editor", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }

        /// <summary>
        /// Any one of these counts as a change: edited text, toggled enabled flag, a different
        /// module set, or a designer panel that reports changes.
        /// </summary>
        private bool SomethingHasChanged()
        {
            return (this.mLastSavedScriptContent != this.textEditor.Text || this.mLastIsEnabled != this.cbxScriptEnabled.IsChecked || SomeActiveModuleChanged() || SomePanelChanged());
        }

        /// <summary>
        /// Compares the module lists ignoring case and order. ["B","a"] and ["A","b"] both become
        /// "a|b" and count as unchanged, while ["a","a"] against ["a","b"] gives "a|a" versus "a|b"
        /// and counts as changed. Different lengths return true immediately.
        /// </summary>
        private bool SomeActiveModuleChanged()
        {
            var initialModules = this.mInitialUserDefinition.Config.Modules ?? new List<string>();
            if (initialModules.Count != this.mActiveModules.Count)
                return true;

            var initial = initialModules.Select(a => a.ToLower()).ToList();
            initial.Sort();
            var active = this.mActiveModules.Select(a => a.ToLower()).ToList();
            active.Sort();

            var test1 = string.Join("|", initial.ToArray());
            var test2 = string.Join("|", active.ToArray());
            return  test1 != test2;
        }

        private bool SomePanelChanged()
        {
            // Skips tab 0, the text editor, and asks each designer tab whether its content differs
            // from its baseline; the first one that does ends the search.
            foreach (var index in Enumerable.Range(1, tabControl.Items.Count - 1))
            {
                var locTabItem = tabControl.Items[index] as TabItem;
                if (locTabItem != null)
                {
                    PanelDesigner locPannel = locTabItem.Content as PanelDesigner;
                    if (locPannel != null)
                    {
                        if (locPannel.SomeThingChanged())
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one designer tab per stored panel, or a single default canvas when none are
        /// stored. Each tab is inserted before the last tab, so that tab always stays at the end.
        /// </summary>
        private void LoadXamlPanels(List<XamlUserPanel> list)
        {
            if (this.mInitialUserDefinition.IsModule)
                return;

            if (list == null || list.Count == 0)
            {
                this.NewXamlPanel(XamlTemplateType.Canvas);
            }
            else
            {
                foreach (var item in list)
                {
                    PanelDesigner pnl = new PanelDesigner() { Title = item.Title };
                    this.InitDesignerSettings(pnl);

                    // Only the panel titled "Principale" of an auto report that comes from a
                    // script gets the report section, added before the XAML is applied.
                    if (item.Title == "Principale" && this.mEntity is Pellarex.EstroAF.AutoEntity.AutoReportEntity && this.mIsFromScript)
                    {
                        pnl.AddReportSection();
                    }
                    pnl.SetXaml(item.Xaml);
                    //Raccolgo i nomi dei control descriptor presenti
                    XDocument doc = XDocument.Parse(item.Xaml);
                    var anonymous = doc.XPathSelectElements("//*[@ControlDescriptorName]").ToList();
                    anonymous.ForEach(a => {
                        this.ControlNameList.Add(a.Attribute("ControlDescriptorName").Value);
                    });

                    TabItem nt = new TabItem() { Content = pnl};
                    // The tab header is bound to the panel's Title, so renaming a panel updates
                    // its tab.
                    nt.SetBinding(TabItem.HeaderProperty, new System.Windows.Data.Binding("Title") { Source = pnl });
                    this.tabControl.Items.Insert(this.tabControl.Items.Count - 1, nt);
                }
            }
        }

        /// <summary>
        /// Returns the panels to be saved in tab order. A panel whose XAML still equals its default
        /// template is left out, but it still uses up an order number, so with an untouched first
        /// panel and an edited second one, the second is saved with Order 1.
        /// </summary>
        public List<XamlUserPanel> GetXamlUserPanels()
        {
            List<XamlUserPanel> xamlPanels = new List<XamlUserPanel>();
            int index = 0;
            foreach (var locTabItem in this.tabControl.Items)
            {
                PanelDesigner locPannel = (locTabItem as TabItem).Content as PanelDesigner;
                if (locPannel != null)
                {
                    var panel = new XamlUserPanel() { Title = locPannel.Title, Xaml = locPannel.GetXaml(), Order = index++ };
                    if (panel.Xaml != locPannel.GetDefaultXaml())
                    {
                        xamlPanels.Add(panel);
                    }
                }
            }
            return xamlPanels;
        }

        /// <summary>
        /// Each panel gets its own settings object, but the delegates all point back to this
        /// window. Field parameters and notifications are therefore shared through the window, and
        /// ResolveComponentKey ties the panel to the services registered under mItemName.
        /// </summary>
        private DesignerEditorSettings GetDesignerEditorSettings()
        {
            return new DesignerEditorSettings()
            {
                ResolveComponentKey = this.mItemName,
                IsCard = this.mEntity is AbstractCardEntity,
                IsReportAuto = this.mEntity is AutoReportEntity,
                IsFromScript = this.mIsFromScript,
                EntityType = this.mEntity?.GetType(),
                GetScriptFieldParameters = this.GetScriptFieldParameters,
                SetScriptFieldParameters = this.SetScriptFieldParameters,
                ShowNotificationDelegate = this.ShowNotification
            };
        }

        /// <summary>
        /// Returned by reference, so a panel that changes the list's contents changes what SaveCore
        /// stores.
        /// </summary>
        private List<ScriptFieldParameter> GetScriptFieldParameters()
        {
            return this.mScriptFieldParameters;
        }

        /// <summary>
        /// Replaces the whole list; the next save writes whichever instance was set last.
        /// </summary>
        private void SetScriptFieldParameters(List<ScriptFieldParameter> fieldParameters)
        {
            this.mScriptFieldParameters = fieldParameters;
        }

        /// <summary>
        /// New panels are placed before the last tab, like loaded ones; selecting and focusing
        /// happens only for user-initiated creation, not for the default panel built on load.
        /// </summary>
        private void NewXamlPanel(XamlTemplateType templateType, bool selectNewTab = false)
        {
            PanelDesigner panel = new PanelDesigner(templateType);
            this.InitDesignerSettings(panel);
            TabItem newTab = new TabItem() { Content = panel };
            newTab.SetBinding(TabItem.HeaderProperty, new System.Windows.Data.Binding("Title") { Source = panel });
            this.tabControl.Items.Insert(this.tabControl.Items.Count - 1, newTab);

            if (selectNewTab)
            {
                this.tabControl.SelectedItem = newTab;
                panel.Focus();
            }
        }

        /// <summary>
        /// Panels that do not implement IDesignerEditorComponent receive no settings.
        /// </summary>
        private void InitDesignerSettings(PanelDesigner xamlPanel)
        {
            IDesignerEditorComponent locComponent = xamlPanel as IDesignerEditorComponent;
            if (locComponent != null)
            {
                locComponent.Settings = this.GetDesignerEditorSettings();
            }
        }

        private void MainMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if(item != null)
            {
                // The menu item's Tag selects the action. Designer windows are opened through a
                // manager keyed by mItemName so they use the services registered in Show; two tags
                // launch external help pages instead.
                switch(item.Tag as string)
                {
                    case "VIEWS":
                        new DesignerWindowManager(this.mItemName).ShowViewName();
                        break;
                    case "ENUMS":
                        new DesignerWindowManager(this.mItemName).ShowEnum();
                        break;
                    case "MODALS":
                        new DesignerWindowManager(this.mItemName).ShowModal();
                        break;
                    case "ACCOUNTENTITIES":
                        ProcessHelper.RunProcess("https://help.example/HelpVBScript");
                        break;
                    case "PELVOLIN":
                        ProcessHelper.RunProcess("https://academy.example");
                        break;
                    case "MODULES":
						new DesignerWindowManager(this.mItemName).ShowModules();
						break;
					case "CARDS":
                        new DesignerWindowManager(this.mItemName).ShowCard(this.Owner as IUICommandReceiver);
                        break;
                    case "REPORTS":
                        new DesignerWindowManager(this.mItemName).ShowReport(this.Owner as IUICommandReceiver);
                        break;
                }
            }
        }

        /// <summary>
        /// While the search adorner is not loaded, it is attached to the editor's adorner layer;
        /// once loaded, Show is called with the replace flag, so the same instance serves both
        /// search and replace.
        /// </summary>
        private void OpenSearchText(bool enableReplace = false)
        {
            if (this.mSearchLayer == null)
            {
                this.mSearchLayer = new SearchLayer(this.textEditor);
            }

            if (!this.mSearchLayer.IsLoaded)
            {
                var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(this.textEditor);
                layer.Add(this.mSearchLayer);
            }
            else
            {
                this.mSearchLayer.Show(enableReplace);
            }
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            this.OpenSearchText();
        }

        private void BtnReplace_Click(object sender, RoutedEventArgs e)
        {
            this.OpenSearchText(true);
        }

        private void CommentSelection()
        {
            // With no selection, an apostrophe goes before the first letter or digit of the
            // caret's line, leaving its indentation as it is.
            if (this.textEditor.TextArea.Selection.IsEmpty)
            {
                DocumentLine line = this.textEditor.TextArea.Document.GetLineByOffset(this.textEditor.TextArea.Caret.Offset);
                char? firstChar = this.textEditor.TextArea.Document.GetText(line).FirstOrDefault(a => char.IsLetterOrDigit(a) || char.IsNumber(a));
                int index = this.textEditor.TextArea.Document.IndexOf(firstChar.Value, line.Offset, line.Length);
                if (index >= 0)
                {
                    this.textEditor.TextArea.Document.Insert(index, "'");
                }
            }
            else
            {
                // With a selection, the smallest indentation among non-blank selected lines is
                // found first (counted in characters, a tab counting as one), and every non-blank
                // line gets an apostrophe at that column. For "    a = 1" and "  b = 2" the column
                // is 2, giving "  '  a = 1" and "  'b = 2", so the block stays aligned.
                int minTab = int.MaxValue;
                var line = this.textEditor.TextArea.Selection.StartPosition.Line;
                line = Math.Min(line, this.textEditor.TextArea.Selection.EndPosition.Line);
                int count = Math.Max(this.textEditor.TextArea.Selection.StartPosition.Line, this.textEditor.TextArea.Selection.EndPosition.Line) - line + 1;
                foreach (DocumentLine docLine in Enumerable.Range(line, count).Select(a => this.textEditor.TextArea.Document.GetLineByNumber(a)))
                {
                    var lineText = this.textEditor.TextArea.Document.GetText(docLine);
                    if(!string.IsNullOrEmpty(lineText.Trim()))
                    {
                        char? firstChar = lineText.FirstOrDefault(a => char.IsLetterOrDigit(a) || char.IsNumber(a));
                        if (firstChar != null)
                        {
                            minTab = Math.Min(lineText.IndexOf(firstChar.Value), minTab);
                        }
                    }
                }

                if(minTab > -1)
                {
                    // The lines are fetched lazily through Select, so each line is looked up after
                    // the apostrophes before it have been inserted.
                    foreach (DocumentLine docLine in Enumerable.Range(line, count).Select(a => this.textEditor.TextArea.Document.GetLineByNumber(a)))
                    {
                        if (!string.IsNullOrEmpty(this.textEditor.TextArea.Document.GetText(docLine).Trim()))
                        {
                            this.textEditor.TextArea.Document.Insert(docLine.Offset + minTab, "'");
                        }
                    }
                }
            }
            // The chord ends after one use, so a second C needs Ctrl+K again.
            mCtrlK_pressed = false;
        }
        private void UncommentSelection()
        {
            if (this.textEditor.TextArea.Selection.IsEmpty)
            {
                DocumentLine line = this.textEditor.TextArea.Document.GetLineByOffset(this.textEditor.TextArea.Caret.Offset);
                string lineText = this.textEditor.TextArea.Document.GetText(line);
                // Removes only the first apostrophe on the line, wherever it is; the replaced
                // length is the old line length, one more than the new text.
                int commentIndex = lineText.IndexOf("'");
                if (commentIndex >= 0)
                {
                    lineText = lineText.Remove(commentIndex, 1);
                    // For "  'x = 1", 8 characters from the line start are replaced by "  x = 1".
                    this.textEditor.TextArea.Document.Replace(line.Offset, lineText.Length + 1, lineText);
                }
                this.textEditor.TextArea.Caret.Offset = this.textEditor.TextArea.Caret.Offset;
            }
            else
            {
                // Each non-blank line in the selected range loses its first apostrophe; lines
                // without one are left as they are.
                var line = Math.Min(this.textEditor.TextArea.Selection.StartPosition.Line, this.textEditor.TextArea.Selection.EndPosition.Line);
                int count = Math.Max(this.textEditor.TextArea.Selection.StartPosition.Line, this.textEditor.TextArea.Selection.EndPosition.Line) - line + 1;
                foreach (DocumentLine docLine in Enumerable.Range(line, count).Select(a => this.textEditor.TextArea.Document.GetLineByNumber(a)))
                {
                    var lineText = this.textEditor.TextArea.Document.GetText(docLine);
                    if (!string.IsNullOrEmpty(lineText.Trim()))
					{
						int commentIndex = lineText.IndexOf("'");
						if (commentIndex >= 0)
						{
							lineText = lineText.Remove(commentIndex, 1);
							this.textEditor.TextArea.Document.Replace(docLine.Offset, lineText.Length + 1, lineText);
						}
					}
				}
				this.textEditor.TextArea.Caret.Offset = this.textEditor.TextArea.Caret.Offset;
			}
			// Resets the chord for the same reason as in CommentSelection.
			mCtrlK_pressed = false;
		}

		private void BtnComment_Click(object sender, RoutedEventArgs e)
		{
			CommentSelection();
		}

		private void BtnUncomment_Click(object sender, RoutedEventArgs e)
		{
            UncommentSelection();
        }

        /// <summary>
        /// Lists the user panel tabs (every tab except the first and the last) with zero-based
        /// positions. If the dialog returns true, those tabs are removed and put back in the order
        /// the dialog returns, matched by header text; a panel the dialog no longer lists is not
        /// put back.
        /// </summary>
        private void OpenManageXmlPanels()
        {
            var window = new ManageXmlPanelWindow();
            List<XamlPanel> points = new List<XamlPanel>();
            // Indexes 1 to Count - 2 are the panels between the editor tab and the last tab, so
            // with five tabs the panels at 1, 2 and 3 get orders 0, 1 and 2.
            foreach (var index in Enumerable.Range(1, tabControl.Items.Count - 2))//quelli inseriti
            {
                var tabItem = tabControl.Items[index] as TabItem;
                if (tabItem != null)
                {
                    points.Add(new XamlPanel() { Order = index - 1, Name = tabItem.Header as string });
                }
            }
            window.XamlPanels = new ObservableCollection<XamlPanel>(points);

            window.Owner = this;
            var dialogResult = window.ShowDialog();
            if (dialogResult != null && dialogResult.Value)
            {
                var loaded = tabControl.Items.OfType<TabItem>().Skip(1).Take(tabControl.Items.Count - 2).Select(a=> new { Name = a.Header as string, TabItem = a }).ToList();
                foreach (var item in loaded)
                {
                    tabControl.Items.Remove(item.TabItem);
                }
                foreach (var resultItem in window.XamlPanels.OrderBy(a => a.Order))
                {
                    var item = loaded.First(a => a.Name == resultItem.Name);
                    // Order + 1 puts the panels back after the editor tab, in the order the dialog
                    // chose.
                    tabControl.Items.Insert(resultItem.Order + 1, item.TabItem);
                }
            }
        }

        private void BtnAddPanelWith_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                // The menu item's CommandParameter names the panel template; unknown values add
                // nothing.
                switch(item.CommandParameter as string)
                {
                    case "ESGrid":
                        this.NewXamlPanel(XamlTemplateType.ESGrid, true);
                        break;
                    case "ESListView":
                        this.NewXamlPanel(XamlTemplateType.ESListView, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Going back from a designer tab (not the last tab) to the editor tab pushes panel-defined
        /// extension fields into the entity, so the combos and "Entity." completion include them.
        /// Selection changes bubbling up from nested selectors carry no TabItem and fall through
        /// the casts.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count == 1)
            {
                var tabItemRemoved = e.RemovedItems[0] as TabItem;
                if (tabItemRemoved != null && this.tabControl.Items[this.tabControl.Items.Count - 1] != tabItemRemoved)
                {
                    if (e.AddedItems.Count == 1)
                    {
                        var tabItemAdded = e.AddedItems[0] as TabItem;
                        if (tabItemAdded != null && this.tabControl.Items[0] == tabItemAdded)
                        {
                            if (SomethingHasChanged())
                            {                                
                                // The panels are read in their current state, unsaved, so new
                                // fields show up before the next save.
                                List<ScriptEntityExtension> scriptEntityExtensions = XamlFieldHelper.ReadScriptEntityExtensions(this.GetXamlUserPanels());
                                var entityItem = this.mEntity as IPropDescriptorEntity;
                                if (entityItem != null)
                                {
                                    // tabella master
                                    var master1 = scriptEntityExtensions.Where(a => string.IsNullOrEmpty(a.SlaveName)).Select(a => new FieldColumnInfo(a.Property, DBHelper.GetTypeFromDBDataType(a.DataType.ToString()), 0)).ToList();
                                    Dictionary<string, List<FieldColumnInfo>> slaveDefinitions = new Dictionary<string, List<FieldColumnInfo>>();
                                    // Grouping by slave name gives one dictionary key per slave,
                                    // so Add never meets a duplicate key.
                                    scriptEntityExtensions.Where(a => !string.IsNullOrEmpty(a.SlaveName)).GroupBy(a => a.SlaveName).ToList().ForEach(a =>
                                    {
                                        slaveDefinitions.Add(a.Key, a.Select(b => new FieldColumnInfo(b.Property, DBHelper.GetTypeFromDBDataType(b.DataType.ToString()), 0)).ToList());
                                    });

                                    entityItem.UpdateExtensionDefinition(master1, slaveDefinitions);
                                    // The entity cache is cleared before the combos are rebuilt,
                                    // so InitPropertyComboBox reads the updated definition.
                                    entityItem.ClearEntityCache();
                                    InitPropertyComboBox();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Given to panels as a delegate, so it may be called from other threads; the notification
        /// is shown on the UI thread. Error and Warning have their own styles, and every other icon
        /// is shown as info.
        /// </summary>
        private void ShowNotification(TextItem message, NotificationIcons icon)
        {
            this.Dispatcher.Invoke(() =>
            {
                switch (icon)
                {
                    case NotificationIcons.Error:
                        mNotification.ShowError(message, null, 0);
                        break;
                    case NotificationIcons.Warning:
                        mNotification.ShowWarning(message, null, 0);
                        break;
                    default:
                        mNotification.ShowInfo(message, null, 0);
                        break;
                }
            });
        }

        #region Gestione moduli

        /// <summary>
        /// Replaced in Show by a copy of the definition's modules. SaveCore and
        /// SomeActiveModuleChanged read whatever this list holds when they run.
        /// </summary>
        List<string> mActiveModules = new List<string>();

        private void btnModules_Click(object sender, RoutedEventArgs e)
        {
            if (this.mModulesLayer == null)
            {
                // The layer is built once and given this same mActiveModules list instance,
                // anchored to the modules button.
                this.mModulesLayer = new ModulesLayer(this.btnModules, this.mItemName, this.mActiveModules);
            }

            // Handled like OpenSearchText: the layer is attached to the adorner layer until it is
            // loaded, and shown again on later clicks.
            if (!this.mModulesLayer.IsLoaded)
            {
                var layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(this.btnModules);
                layer.Add(this.mModulesLayer);
            }
            else
            {
                this.mModulesLayer.Show();
            }
        }
        #endregion
    }
}
