/*
 * Hosts a DevExpress pivot grid inside the AnalisiDinamiche window, which drives it through two
 * delegates this control registers when its template is applied. Data and settings live in the
 * window's AnalisiDinamicheEntity: a Refresh action binds its DatiPivot table to the grid, then
 * rebuilds the chart rows, adds hidden filter fields listed in CampiNCP and sets currency formats.
 * Layouts travel as strings in Entity.LayoutPivot and are restored on the first DataContext change
 * or on request, and saved back on request. Field moves and filter changes recompute the chart
 * rows, and a flag remembers whether the user closed the field list so it is not reopened
 * automatically.
 */
using DevExpress.Xpf.PivotGrid;
using DevExpress.XtraPivotGrid;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using System;
using System.Linq;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Logica di interazione per AnalisiDinamiche_Pivot.xaml
    /// </summary>
    public partial class AnalisiDinamiche_Pivot : DynamicContainerBase
    {
        public AnalisiDinamiche_Pivot()
        {
            InitializeComponent();

            // Sets the pivot localizer process-wide through a static property, so every pivot grid
            // created afterwards uses the custom texts, not just this one.
            DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer.Active = new CustomDXPivotGridLocalizer();

            this.Loaded += AnalisiDinamiche_Pivot_Loaded;

            pivotGridControl1.DataContextChanged += AnalisiDinamiche_Pivot_DataContextChanged;
        }

        /// <summary>
        /// Restores the saved layout the first time the grid gets a DataContext, then unsubscribes
        /// itself so later DataContext changes do not overwrite a layout the user has changed
        /// since.
        /// </summary>
        void AnalisiDinamiche_Pivot_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            LoadLayout();

            pivotGridControl1.DataContextChanged -= AnalisiDinamiche_Pivot_DataContextChanged;
        }

        /// <summary>
        /// On load, opens the field list only when the entity defines extra filter fields in
        /// CampiNCP and the user has not closed the list before.
        /// </summary>
        void AnalisiDinamiche_Pivot_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (this.Entity != null && !string.IsNullOrWhiteSpace(this.Entity.CampiNCP) && visibleFieldList)
                {
                    pivotGridControl1.ShowFieldList();
                    visibleFieldList = true;
                }
            }));
        }

        /// <summary>
        /// Starts true, is set to false when the user hides the field list while the grid is on
        /// screen, and is set back to true when the list is shown again.
        /// </summary>
        private bool visibleFieldList = true;
        
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DevExpress.Xpf.Core.ThemeManager.SetTheme(pivotGridControl1, CommonThemeControls.ApplyTemplate());
            
            // The grid stays disabled until a Refresh action supplies rows to show.
            this.pivotGridControl1.IsEnabled = false;
            this.pivotGridControl1.PrintUnusedFilterFields = false;
            this.pivotGridControl1.PrintLayoutMode = DevExpress.Xpf.PivotGrid.Printing.PrintLayoutMode.MultiplePagesLayout;
        }

        #region Relayed Callback (For Container)

        /// <summary>
        /// Hands OnAction and OnUICommandExecute to the parent AnalisiDinamiche window, which calls
        /// them for its toolbar commands; this control must therefore be hosted in that window
        /// type.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            AnalisiDinamiche elencoWindows = (this.ParentWindow as AnalisiDinamiche);
            elencoWindows.OnActionDelegate = OnAction;
            elencoWindows.OnUICommandExecuteDelegate = OnUICommandExecute;

        }

        /// <summary>
        /// UI commands: SetClientCommand hides fields that do not apply to the document family,
        /// ChangeChart rebuilds the chart rows only when data is present, and the last two open
        /// DevExpress dialogs on the grid.
        /// </summary>
        void OnUICommandExecute(string commandKey)
        {
            switch (commandKey)
            {
                case "SetClientCommand":
                    ImpostaActiveView();
                    break;
                case "ChangeChart":
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                            ImpostaGrafico();
                    }));
                    break;
                case "ShowFieldList":
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.pivotGridControl1.ShowFieldList();
                    }));
                    break;
                case "ShowFilterEditor":
                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.pivotGridControl1.ShowFilterEditor();
                        }));
                    break;
            }
        }

        /// <summary>
        /// Actions that read their inputs from the entity; each export and LoadLayoutFile does
        /// nothing when Entity.PercorsoFile is blank, and Refresh does nothing when DatiPivot is
        /// null or empty, so the grid keeps its previous data.
        /// </summary>
        void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                    {
                        // Order matters: the data source must be set before the chart rows, filter
                        // fields and formats are derived from the grid's fields and chart source.
                        this.pivotGridControl1.DataSource = this.Entity.DatiPivot;
                        this.pivotGridControl1.IsEnabled = true;
                        ImpostaGrafico();
                        ImpostaFiltriNCP();
                        ImpostaFormatoColonne();                        
                    }
                    break;
                case "ExportXLS":
                    if (!String.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        this.pivotGridControl1.ExportToXlsx(Entity.PercorsoFile);
                    break;
                case "ExportPDF":
                    if (!String.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        this.pivotGridControl1.ExportToPdf(Entity.PercorsoFile);
                    break;
                case "SaveLayout":
                    SaveLayout();
                    break;
                case "LoadLayout":
                    LoadLayout();
                    break;
                case "LoadLayoutFile":
                    if (!String.IsNullOrWhiteSpace(Entity.PercorsoFile))
                    {
                        this.pivotGridControl1.RestoreLayoutFromXml(Entity.PercorsoFile);
                    }
                    break;
            }
        }

        /// <summary>
        /// Both properties read through the parent window on every access instead of caching, so
        /// they always reflect the window's current ClientCommand and Entity.
        /// </summary>
        ClientCommand mClientCommand
        {
            get
            {
                return (this.ParentWindow as AnalisiDinamiche).ClientCommand;
            }
        }

        AnalisiDinamicheEntity Entity
        {
            get
            {
                return (this.ParentWindow as AnalisiDinamiche).Entity;
            }
        }

        #endregion

        public object DataRow
        {
            get;
            private set;
        }

        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            this.pivotGridControl1.Height = sizeInfo.NewSize.Height - 20;
            this.pivotGridControl1.Width = sizeInfo.NewSize.Width - 20;
        }

        #region Private MEthod
        /// <summary>
        /// Clearing the fields first makes the restored layout define the complete field set; a
        /// blank LayoutPivot leaves the current fields untouched.
        /// </summary>
        private void LoadLayout()
        {
            if (!string.IsNullOrWhiteSpace(Entity.LayoutPivot))
            {
                this.pivotGridControl1.Fields.Clear();
                System.IO.Stream stream = StreamHelper.StringToStream(Entity.LayoutPivot);
                this.pivotGridControl1.RestoreLayoutFromStream(stream);
            }
        }

        /// <summary>
        /// Serializes the current layout to a string in Entity.LayoutPivot, the same value
        /// LoadLayout and the first DataContext change read back.
        /// </summary>
        private void SaveLayout()
        {
            System.IO.Stream stream = new System.IO.MemoryStream(); ;
            this.pivotGridControl1.SaveLayoutToStream(stream);
            Entity.LayoutPivot = StreamHelper.StreamToString(stream);
        }

        /// <summary>
        /// Formats every decimal column that has a matching grid field as money in the user's base
        /// currency, except the two base quantity columns, which keep their numeric format.
        /// </summary>
        private void ImpostaFormatoColonne()
        {
            if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
            {
                foreach (System.Data.DataColumn dc in Entity.DatiPivot.Rows[0].Table.Columns)
                {
                    if (dc.DataType == typeof(decimal) && this.pivotGridControl1.Fields[dc.ColumnName] != null && dc.ColumnName != "QuantitaBase" && dc.ColumnName != "QuantitaBaseOmaggio")
                    {
                        // The format is the currency symbol, a space and "#.", followed by one "0"
                        // per currency decimal; with 2 decimals and symbol S the loop yields "S
                        // #.00".
                        this.pivotGridControl1.Fields[dc.ColumnName].CellFormat = CurrentUserContext.ValutaBase(UserContext.Current).Symbol + " #.";
                        for (int i = 1; i <= CurrentUserContext.ValutaBase(UserContext.Current).DecimalNumber; i++)
                        {
                            this.pivotGridControl1.Fields[dc.ColumnName].CellFormat += "0";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the grid's current chart data (argument, series, value) into
        /// Entity.ChartBindingList as a new list, so the chart shows whatever the pivot currently
        /// displays.
        /// </summary>
        private void ImpostaGrafico()
        {
            Entity.ChartBindingList = this.pivotGridControl1.ChartDataSource.OfType<DevExpress.XtraPivotGrid.PivotChartDataSourceRowItem>().Select(a => new DatiGraficoAnalisiDinamiche { Argument = a.Argument, Series = a.Series, Value = a.Value }).ToList();
        }

        /// <summary>
        /// Outside the active cycle the agent, reference and shipping name fields are hidden when
        /// present; for the passive cycle the two margin fields are hidden as well, looked up
        /// directly by name.
        /// </summary>
        private void ImpostaFields()
        {
            if (Entity.TipoFamiglia != TipoFamigliaDocumento.CicloAttivo)
            {
                if (this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeAgente").Count() > 0)
                {
                    PivotGridField pv = this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeAgente").FirstOrDefault();
                    if (pv != null)
                    {
                        pv.Visible = false;
                    }
                }

                if (this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeRiferimento").Count() > 0)
                {
                    PivotGridField pv = this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeRiferimento").FirstOrDefault();
                    if (pv != null)
                    {
                        pv.Visible = false;
                    }
                }

                if (this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeSpedizione").Count() > 0)
                {
                    PivotGridField pv = this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeSpedizione").FirstOrDefault();
                    if (pv != null)
                    {
                        pv.Visible = false;
                    }
                }
            }

            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                this.pivotGridControl1.Fields["MargineNetto"].Visible = false;
                this.pivotGridControl1.Fields["MargineLordo"].Visible = false;
            }
        }

        /// <summary>
        /// Turns each entry of the semicolon-separated CampiNCP into a hidden filter-area field
        /// named after its alias, then opens the field list unless the user closed it.
        /// </summary>
        private void ImpostaFiltriNCP()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CampiNCP))
            {
                string[] campi = Entity.CampiNCP.Split(';');
                if (campi.Count() > 0)
                {
                    foreach (string campo in campi)
                    {
                        if (!string.IsNullOrWhiteSpace(campo))
                        {
                            // Takes the text after "AS ": for "x.Codice AS [Codice Cliente]" the
                            // name is "[Codice Cliente]", which becomes "Codice Cliente" once the
                            // brackets are removed and it is trimmed.
                            string name = campo.Substring(campo.IndexOf("AS ") + 3, campo.Length - campo.IndexOf("AS ") - 3);
                            PivotGridField pv = new PivotGridField();
                            pv.Area = FieldArea.FilterArea;
                            string caption = name.Replace("[", string.Empty);
                            caption = caption.Replace("]", string.Empty);
                            pv.Caption = caption.Trim();
                            pv.FieldName = caption.Trim();
                            pv.Visible = false;

                            // Adds the field only if none with that name exists yet, so repeated
                            // Refresh actions do not create duplicates.
                            if (this.pivotGridControl1.Fields.Where(a => a.FieldName == caption.Trim()).FirstOrDefault() == null)
                            {
                                this.pivotGridControl1.Fields.Add(pv);
                            }
                        }
                    }
                }

                if (visibleFieldList)
                {
                    pivotGridControl1.ShowFieldList();
                    visibleFieldList = true;
                }
            }
        }
        #endregion

        #region Method For Differents ActiveView
        private void ImpostaActiveView()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ImpostaFields();
            }));
        }
        #endregion
        /// <summary>
        /// On the background context menu the first item is hidden; other menu types are left
        /// unchanged.
        /// </summary>
        private void pivotGridControl1_PopupMenuShowing(object sender, DevExpress.Xpf.PivotGrid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == PivotGridMenuType.Background)
            {
                e.Items[0].IsVisible = false;
            }
        }

        /// <summary>
        /// Moving a field between areas changes the chart source, so the chart rows are rebuilt
        /// whenever data is loaded.
        /// </summary>
        private void pivotGridControl1_FieldAreaChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                {
                    ImpostaGrafico();
                }
            }));
        }

        private void pivotGridControl1_FieldFilterChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                {
                    ImpostaGrafico();
                }
            }));
        }

        private void pivotGridControl1_ShownFieldList(object sender, System.Windows.RoutedEventArgs e)
        {
            visibleFieldList = true;
        }

        private void pivotGridControl1_HiddenFieldList(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hiding the list counts as a user choice only while the grid is visible, so a list
            // closed because the grid itself went away can still reopen later.
            if (pivotGridControl1.IsVisible)
            {
                visibleFieldList = false;
            }
        }
    }

}
