/*
 * Shows budget analysis data from the parent AnalisiDinamicheBudget window's entity in a
 * DevExpress pivot grid, and feeds a chart list and file exports from that grid. The parent drives
 * the view through two delegates registered in OnApplyTemplate. A "Refresh" action places the
 * grouping and measure fields, binds DatiPivot, rebuilds the chart list, adds hidden filter fields
 * parsed from CampiNCP, and formats decimal cells. The layout is kept as a string in the entity's
 * LayoutPivot and restored on the grid's first DataContext change. Moving or filtering fields
 * rebuilds the chart list, and a flag remembers whether the user closed the field list.
 */
using DevExpress.XtraPivotGrid.Localization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Pellarex.Statistiche
{
    /// <summary>
    /// Interaction logic for AnalisiDinamicheBudget_Pivot.xaml
    /// </summary>
    public partial class AnalisiDinamicheBudget_Pivot : DynamicContainerBase
    {
        /// <summary>
        /// Whether the field list may be opened automatically. It is cleared when the user hides
        /// the list while the grid is visible and set again when the list is shown. The Loaded
        /// handler and ImpostaFiltriNCP open the list only while it is true.
        /// </summary>
        private bool visibleFieldList = true;
        public AnalisiDinamicheBudget_Pivot()
        {
            InitializeComponent();
            //Change translation resource
            PivotGridLocalizer.Active = new CustomDXPivotGridLocalizer();
            this.Loaded += AnalisiDinamicheBudget_Pivot_Loaded;
            pivotGridControl1.DataContextChanged += AnalisiDinamicheBudget_Pivot_DataContextChanged;
        }

        /// <summary>
        /// Restores the saved layout only once, because the handler unsubscribes itself. Later
        /// DataContext changes therefore cannot overwrite a layout the user has since rearranged.
        /// When LayoutPivot is blank, LoadLayout leaves the grid unchanged.
        /// </summary>
        private void AnalisiDinamicheBudget_Pivot_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            LoadLayout();
            pivotGridControl1.DataContextChanged -= AnalisiDinamicheBudget_Pivot_DataContextChanged;
        }

        private void AnalisiDinamicheBudget_Pivot_Loaded(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke runs the block synchronously on the UI thread. The field list is
            // opened only when the entity declares extra filter fields in CampiNCP and the user
            // has not closed the list.
            this.Dispatcher.Invoke((() =>
            {
                if (Entity != null && !string.IsNullOrWhiteSpace(Entity.CampiNCP))
                {
                    if (visibleFieldList == true)
                    {
                        pivotGridControl1.ShowFieldList();
                        visibleFieldList = true;
                    }
                }
            }));
        }
        /// <summary>
        /// The grid starts disabled and stays that way until a Refresh that has rows enables it.
        /// Printing skips unused filter fields and may spread across several pages.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DevExpress.Xpf.Core.ThemeManager.SetTheme(pivotGridControl1, CommonThemeControls.ApplyTemplate());
            pivotGridControl1.IsEnabled = false;
            pivotGridControl1.PrintUnusedFilterFields = false;
            pivotGridControl1.PrintLayoutMode = DevExpress.Xpf.PivotGrid.Printing.PrintLayoutMode.MultiplePagesLayout;
        }
        /// <summary>
        /// Requires the parent window to be an AnalisiDinamicheBudget. Otherwise container is null
        /// and the delegate assignments throw. After this point the parent calls OnAction and
        /// OnUICommandExecute to drive the view.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var container = ParentWindow as AnalisiDinamicheBudget;
            container.OnActionDelegate = this.OnAction;
            container.OnUICommandExecuteDelegate = this.OnUICommandExecute;

        }
        /// <summary>
        /// "SetClientCommand" re-runs field placement, and "ChangeChart" rebuilds the chart list
        /// when there is data. Any other key is ignored.
        /// </summary>
        private void OnUICommandExecute(string commandKey)
        {
            switch (commandKey)
            {
                case "SetClientCommand":
                    this.ImpostaActiveView();
                    break;

                case "ChangeChart":
                    Dispatcher.Invoke((() =>
                    {
                        if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                        {
                            ImpostaGrafico();
                        }
                    }));

                    break;
            }
        }

        /// <summary>
        /// Handles the actions the parent window sends. Unknown action names do nothing.
        /// </summary>
        private void OnAction(string action)
        {
            switch (action)
            {
                // Steps run in a set order. Fields are placed before the data source is bound. The
                // chart list is built after binding, so ChartDataSource reflects the new rows.
                // Filter fields are added next, and formats come last because
                // ImpostaFormatoColonne only touches fields already in the grid. With a null or
                // empty table nothing changes and the previous data stays on screen.
                case "Refresh":
                    if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                    {
                        ImpostaActiveView();
                        pivotGridControl1.DataSource = Entity.DatiPivot;
                        pivotGridControl1.IsEnabled = true;
                        ImpostaGrafico();
                        ImpostaFiltriNCP();
                        ImpostaFormatoColonne();
                    }
                    break;
                // Both exports write to the path the parent stored in PercorsoFile and are skipped
                // when that path is blank.
                case "ExportXLS":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        pivotGridControl1.ExportToXlsx(Entity.PercorsoFile);
                    break;
                case "ExportPDF":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        pivotGridControl1.ExportToPdf(Entity.PercorsoFile);
                    break;
                case "SaveLayout":
                    SaveLayout();
                    break;
                case "LoadLayout":
                    LoadLayout();
                    break;
                // Unlike "LoadLayout", which reads the string kept in the entity, this restores a
                // layout from the XML file at PercorsoFile.
                case "LoadLayoutFile":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        pivotGridControl1.RestoreLayoutFromXml(Entity.PercorsoFile);
                    break;
            }
        }

        /// <summary>
        /// The existing fields are cleared before restoring, so the stored layout alone decides
        /// which fields the grid has. A blank LayoutPivot leaves the grid as it is.
        /// </summary>
        private void LoadLayout()
        {
            if (!string.IsNullOrWhiteSpace(Entity.LayoutPivot))
            {
                pivotGridControl1.Fields.Clear();
                Stream stream = Pellarex.EstroAF.StreamHelper.StringToStream(Entity.LayoutPivot);
                pivotGridControl1.RestoreLayoutFromStream(stream);
            }
        }
        /// <summary>
        /// Serialises the current layout into memory and stores it as a string in the entity's
        /// LayoutPivot. LoadLayout reads that same string back.
        /// </summary>
        private void SaveLayout()
        {
            Stream stream = new MemoryStream();
            pivotGridControl1.SaveLayoutToStream(stream);
            Entity.LayoutPivot = Pellarex.EstroAF.StreamHelper.StreamToString(stream);
        }
        /// <summary>
        /// Sets a display format on each decimal column of DatiPivot that has a matching grid
        /// field. Percentage margins get "#.## %", which the .NET "%" specifier multiplies by 100,
        /// so 0.125 shows as "12.5 %". Quantities get " #." and all other decimals get the currency
        /// symbol plus " #.". In both cases one "0" is appended per decimal digit of the base
        /// currency. For example, with symbol € and 2 decimals, an amount shows as "€ #.00" and a
        /// quantity as " #.00".
        /// </summary>
        private void ImpostaFormatoColonne()
        {
            if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
            {
                // Rows[0].Table is DatiPivot itself. The row-count check above guarantees that
                // Rows[0] exists.
                foreach (DataColumn col in Entity.DatiPivot.Rows[0].Table.Columns)
                {
                    if (col.DataType == typeof(decimal) && pivotGridControl1.Fields[col.ColumnName] != null)
                    {
                        if (col.ColumnName != "MargineNettoPerc" && col.ColumnName != "MargineLordoPerc" && col.ColumnName != "MargineQtaPerc")
                        {
                            if (col.ColumnName == "QtaBudget" || col.ColumnName == "Qta" || col.ColumnName == "QtaOmaggi" || col.ColumnName == "MargineQta")
                            {
                                pivotGridControl1.Fields[col.ColumnName].CellFormat = " #.";
                            }
                            else
                            {
                                pivotGridControl1.Fields[col.ColumnName].CellFormat = CurrentUserContext.ValutaBase(UserContext.Current).Symbol + " #.";
                            }
                            for (int i = 1; i <= CurrentUserContext.ValutaBase(UserContext.Current).DecimalNumber; i++)
                            {
                                pivotGridControl1.Fields[col.ColumnName].CellFormat += "0";
                            }
                        }
                        else
                        {
                            pivotGridControl1.Fields[col.ColumnName].CellFormat = "#.## %";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the chart list from the grid's ChartDataSource. Each argument/series/value item
        /// becomes a DatiGraficoAnalisiDinamicheBudget, and the result replaces ChartBindingList.
        /// The list mirrors the grid's current field arrangement and filters, which is why area and
        /// filter changes call this again.
        /// </summary>
        private void ImpostaGrafico()
        {
            Entity.ChartBindingList =
            (from a in pivotGridControl1.ChartDataSource.OfType<DevExpress.XtraPivotGrid.PivotChartDataSourceRowItem>()
             select new DatiGraficoAnalisiDinamicheBudget
             {
                 Argument = a.Argument,
                 Series = a.Series,
                 Value = a.Value
             }).ToList();
        }

        /// <summary>
        /// Reads the command from the parent window on every access, using the same cast as Entity.
        /// </summary>
        private ClientCommand mClientCommand
        {
            get
            {
                AnalisiDinamicheBudget container = ParentWindow as AnalisiDinamicheBudget;
                return container.ClientCommand;
            }
        }

        /// <summary>
        /// Nothing is cached. Each access looks up the parent window again and returns its current
        /// entity, so a parent that is not an AnalisiDinamicheBudget causes a
        /// NullReferenceException here.
        /// </summary>
        private AnalisiDinamicheBudgetEntity Entity
        {

            get
            {
                AnalisiDinamicheBudget container = ParentWindow as AnalisiDinamicheBudget;
                return container.Entity;
            }
        }
        public object DataRow
        {
            get;
            private set;
        }

        /// <summary>
        /// Places fields only when the budget differs from the one last applied. For example, the
        /// first Refresh with IdBudget 5 arranges the fields, and a second Refresh with 5 skips
        /// this, which keeps any changes the user made by hand. The two grouping criteria become
        /// row fields at indexes 1 and 2, and eight measures go to the data area.
        /// </summary>
        private void ImpostaFields()
        {
            if (Entity.IdBudget != Entity.IdBudgetOld)
            {
                this.ImpostaFieldsDinamiciCriterio(Entity.IdCampoPrimoLivello, 1);
                this.ImpostaFieldsDinamiciCriterio(Entity.IdCampoSecondoLivello, 2);
                pivotGridControl1.Fields["ValoreBudget"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["ImportoNettoRiga"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["MargineNetto"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["MargineNettoPerc"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["QtaBudget"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["Qta"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["MargineQta"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;
                pivotGridControl1.Fields["MargineQtaPerc"].Area = DevExpress.Xpf.PivotGrid.FieldArea.DataArea;

            }
            // Recorded even when nothing changed, so the comparison always refers to the last
            // budget seen.
            Entity.IdBudgetOld = Entity.IdBudget;
        }
        /// <summary>
        /// Called once per grouping level, with that level's criterion and its row position. For
        /// each dimension field, it hides the field when neither level uses it. It places the field
        /// in the row area at order only when this call's criterion selects it. A field used by the
        /// other level is left alone, so the second call does not undo the first. For example, with
        /// levels CodArt then CodArea, call 1 puts CodArt at index 1 and skips Area, and call 2
        /// puts Area at index 2.
        /// </summary>
        private void ImpostaFieldsDinamiciCriterio(Enum.TipoValoreCriterioBudget idValoreCriterioBudget, int order)
        {
            // RagioneSociale serves customer, supplier and agent criteria alike. It stays visible
            // when either level uses any of the three.
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.IdCliente && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.IdCliente
                 && Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.IdFornitore && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.IdFornitore
                 && Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.IdAgente && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.IdAgente)
            {
                pivotGridControl1.Fields["RagioneSociale"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.IdFornitore || idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.IdCliente || idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.IdAgente)
                {
                    pivotGridControl1.Fields["RagioneSociale"].AreaIndex = order;
                    pivotGridControl1.Fields["RagioneSociale"].Visible = true;
                    pivotGridControl1.Fields["RagioneSociale"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                    // In the active cycle, IdCliente is captioned "Cliente" and the other two
                    // criteria "Agente". In any other cycle the caption is always "Fornitore".
                    if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo)
                    {
                        if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.IdCliente)
                            pivotGridControl1.Fields["RagioneSociale"].Caption = "Cliente";
                        else
                            pivotGridControl1.Fields["RagioneSociale"].Caption = "Agente";
                    }
                    else
                    {
                        pivotGridControl1.Fields["RagioneSociale"].Caption = "Fornitore";
                    }
                }

            }
            // Categoria serves both customer and supplier categories. Only the caption tells them
            // apart.
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodCatCliente && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodCatCliente
             && Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodCatFornitore && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodCatFornitore)
            {
                pivotGridControl1.Fields["Categoria"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodCatCliente)
                {
                    pivotGridControl1.Fields["Categoria"].AreaIndex = order;
                    pivotGridControl1.Fields["Categoria"].Visible = true;
                    pivotGridControl1.Fields["Categoria"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                    pivotGridControl1.Fields["Categoria"].Caption = "Cat. Cliente";
                }
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodCatFornitore)
                {
                    pivotGridControl1.Fields["Categoria"].AreaIndex = order;
                    pivotGridControl1.Fields["Categoria"].Visible = true;
                    pivotGridControl1.Fields["Categoria"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                    pivotGridControl1.Fields["Categoria"].Caption = "Cat. Fornitore";
                }
            }


            // The remaining blocks follow the same hide-or-place pattern with one field per
            // criterion. Some field names differ from their criteria: CodArea uses "Area",
            // CodCatMerc uses "CodMerc", and CodCatStat uses "CodStat".
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodArt && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodArt)
            {
                pivotGridControl1.Fields["CodArt"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodArt)
                {
                    pivotGridControl1.Fields["CodArt"].AreaIndex = order;
                    pivotGridControl1.Fields["CodArt"].Visible = true;
                    pivotGridControl1.Fields["CodArt"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }

            }
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodArea && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodArea)
            {
                pivotGridControl1.Fields["Area"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodArea)
                {
                    pivotGridControl1.Fields["Area"].AreaIndex = order;
                    pivotGridControl1.Fields["Area"].Visible = true;
                    pivotGridControl1.Fields["Area"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodCatMerc && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodCatMerc)
            {
                pivotGridControl1.Fields["CodMerc"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodCatMerc)
                {
                    pivotGridControl1.Fields["CodMerc"].AreaIndex = order;
                    pivotGridControl1.Fields["CodMerc"].Visible = true;
                    pivotGridControl1.Fields["CodMerc"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodFamiglia && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodFamiglia)
            {
                pivotGridControl1.Fields["CodFamiglia"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodFamiglia)
                {
                    pivotGridControl1.Fields["CodFamiglia"].AreaIndex = order;
                    pivotGridControl1.Fields["CodFamiglia"].Visible = true;
                    pivotGridControl1.Fields["CodFamiglia"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodCatStat && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodCatStat)
            {
                pivotGridControl1.Fields["CodStat"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodCatStat)
                {
                    pivotGridControl1.Fields["CodStat"].AreaIndex = order;
                    pivotGridControl1.Fields["CodStat"].Visible = true;
                    pivotGridControl1.Fields["CodStat"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }
            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodClasse && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodClasse)
            {
                pivotGridControl1.Fields["CodClasse"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodClasse)
                {
                    pivotGridControl1.Fields["CodClasse"].AreaIndex = order;
                    pivotGridControl1.Fields["CodClasse"].Visible = true;
                    pivotGridControl1.Fields["CodClasse"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }

            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodNatura && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodNatura)
            {
                pivotGridControl1.Fields["CodNatura"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodNatura)
                {
                    pivotGridControl1.Fields["CodNatura"].AreaIndex = order;
                    pivotGridControl1.Fields["CodNatura"].Visible = true;
                    pivotGridControl1.Fields["CodNatura"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }

            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodMarca && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodMarca)
            {
                pivotGridControl1.Fields["CodMarca"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodMarca)
                {
                    pivotGridControl1.Fields["CodMarca"].AreaIndex = order;
                    pivotGridControl1.Fields["CodMarca"].Visible = true;
                    pivotGridControl1.Fields["CodMarca"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }

            if (Entity.IdCampoPrimoLivello != Enum.TipoValoreCriterioBudget.CodModello && Entity.IdCampoSecondoLivello != Enum.TipoValoreCriterioBudget.CodModello)
            {
                pivotGridControl1.Fields["CodModello"].Visible = false;
            }
            else
            {
                if (idValoreCriterioBudget == Enum.TipoValoreCriterioBudget.CodModello)
                {
                    pivotGridControl1.Fields["CodModello"].AreaIndex = order;
                    pivotGridControl1.Fields["CodModello"].Visible = true;
                    pivotGridControl1.Fields["CodModello"].Area = DevExpress.Xpf.PivotGrid.FieldArea.RowArea;
                }
            }
        }
        /// <summary>
        /// CampiNCP is a comma-separated list of select expressions. Each non-blank entry becomes a
        /// hidden filter-area field, reachable through the field list. Its name is the text after
        /// the first "AS " with square brackets removed, so "x.Colore AS [Colore]" yields "Colore"
        /// as both caption and field name.
        /// </summary>
        private void ImpostaFiltriNCP()
        {
            if (!string.IsNullOrWhiteSpace(Entity.CampiNCP))
            {
                string[] campiNCP = Entity.CampiNCP.Split(',');
                if (campiNCP.Count() > 0)
                {
                    foreach (string campoNCP in campiNCP)
                    {
                        if (!string.IsNullOrWhiteSpace(campoNCP))
                        {
                            string caption = campoNCP.Substring(campoNCP.IndexOf("AS ") + 3, campoNCP.Length - campoNCP.IndexOf("AS ") - 3);
                            DevExpress.Xpf.PivotGrid.PivotGridField fieldNCP = new DevExpress.Xpf.PivotGrid.PivotGridField();
                            fieldNCP.Area = DevExpress.Xpf.PivotGrid.FieldArea.FilterArea;
                            var captionPivot = caption.Replace("[", string.Empty);
                            captionPivot = captionPivot.Replace("]", string.Empty);
                            fieldNCP.Caption = captionPivot;
                            fieldNCP.FieldName = captionPivot;
                            fieldNCP.Visible = false;
                            // Only adds the field when no field with that name exists yet, so
                            // repeated Refresh actions do not create duplicates.
                            if (pivotGridControl1.Fields.Where(a => a.FieldName == captionPivot).FirstOrDefault() == null)
                            {
                                pivotGridControl1.Fields.Add(fieldNCP);
                            }
                        }
                    }
                }
                // After the filter fields are added, the field list is opened unless the user
                // closed it earlier.
                if (visibleFieldList == true)
                {
                    pivotGridControl1.ShowFieldList();
                    visibleFieldList = true;
                }
            }
        }
        /// <summary>
        /// Keeps the grid 20 units smaller than the view in each direction whenever the view is
        /// resized.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            pivotGridControl1.Height = sizeInfo.NewSize.Height - 20;

            pivotGridControl1.Width = sizeInfo.NewSize.Width - 20;
        }
        /// <summary>
        /// Runs field placement synchronously on the UI thread through the dispatcher.
        /// </summary>
        private void ImpostaActiveView()
        {
            Dispatcher.Invoke((() =>
            {
                this.ImpostaFields();
            }));
        }

        /// <summary>
        /// For header menus, the first item of the grid's context menu is hidden.
        /// </summary>
        private void pivotGridControl1_PopupMenuShowing(object sender, DevExpress.Xpf.PivotGrid.PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == DevExpress.Xpf.PivotGrid.PivotGridMenuType.Header)
            {
                e.Items[0].IsVisible = false;
            }
        }

        /// <summary>
        /// Moving a field between areas changes what ChartDataSource returns, so the chart list is
        /// rebuilt when there is data.
        /// </summary>
        private void pivotGridControl1_FieldAreaChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            Dispatcher.Invoke((() =>
            {
                if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                {
                    ImpostaGrafico();
                }
            }));
        }
        /// <summary>
        /// A filter change alters the visible values, so the chart list is rebuilt when there is
        /// data.
        /// </summary>
        private void pivotGridControl1_FieldFilterChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            Dispatcher.Invoke((() =>
            {
                if (Entity.DatiPivot != null && Entity.DatiPivot.Rows.Count > 0)
                {
                    ImpostaGrafico();
                }
            }));
        }

        /// <summary>
        /// The flag is cleared only while the grid is visible. A hide event raised while the grid
        /// is not visible leaves it unchanged.
        /// </summary>
        private void pivotGridControl1_HiddenFieldList(object sender, RoutedEventArgs e)
        {
            if (pivotGridControl1.IsVisible)
            {
                visibleFieldList = false;
            }
        }

        private void pivotGridControl1_ShownFieldList(object sender, RoutedEventArgs e)
        {
            visibleFieldList = true;
        }
    }
}
