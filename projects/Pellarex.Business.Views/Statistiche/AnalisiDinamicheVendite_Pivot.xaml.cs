/*
 * Drives a DevExpress pivot grid bound to the DataTable held in the parent window's shared
 * AnalisiDinamicheEntity. When its template is applied it registers its action and command
 * handlers as delegates on the owning AnalisiDinamicheVendite window, which then sends it string
 * keys such as "Refresh", "ExportXLS" or "ShowFieldList". A refresh binds DatiPivot, rebuilds the
 * chart data list from the grid's chart data source, adds hidden filter fields parsed from
 * CampiNCP and sets currency formats; later field area and filter changes rebuild the chart list
 * again. Layouts round-trip as a string through Entity.LayoutPivot, and a custom localizer
 * replaces some pivot menu and header texts with Italian ones.
 */
using DevExpress.Xpf.PivotGrid;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using Pellarex.Enum;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;

namespace Pellarex.Statistiche
{
    public partial class AnalisiDinamicheVendite_Pivot : DynamicContainerBase
    {
        /// <summary>
        /// Remembers whether the field list should be reopened: starts true, is cleared when the
        /// user hides the list while the grid is visible, and is set again when the list is shown.
        /// </summary>
        bool visibleFieldList = true;
        public AnalisiDinamicheVendite_Pivot()
        {
            InitializeComponent();

            // Active is a static property, so this replaces the pivot localizer for the whole
            // process each time one of these views is built, not only for this grid.
            DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer.Active =
                   new CustomDXPivotGridLocalizer();

            this.Loaded += AnalisiDinamiche_Pivot_Loaded;
            pivotGridControl1.DataContextChanged += AnalisiDinamiche_Pivot_DataContextChanged;
        }

        void AnalisiDinamiche_Pivot_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler unsubscribes itself right after loading, so the stored layout is
            // restored only on the first data-context change and later changes do not clear the
            // user's fields again.
            LoadLayout();
            pivotGridControl1.DataContextChanged -= AnalisiDinamiche_Pivot_DataContextChanged;

        }

        void AnalisiDinamiche_Pivot_Loaded(object sender, RoutedEventArgs e)
        {
            // Invoke runs the block synchronously on the thread that owns this view.
            this.Dispatcher.Invoke(() =>
            {
                if (this.Entity != null)
                {
                    // The field list is opened on load only when there are extra fields listed in
                    // CampiNCP and the user has not hidden the list.
                    if (!string.IsNullOrWhiteSpace(this.Entity.CampiNCP))
                    {
                        if (visibleFieldList)
                        {
                            pivotGridControl1.ShowFieldList();
                            visibleFieldList = true;
                        }
                    }
                }
            });
        }

        protected override void OnInitialized(EventArgs e)
        {

            base.OnInitialized(e);
            DevExpress.Xpf.Core.ThemeManager.SetTheme(pivotGridControl1, Common.CommonThemeControls.ApplyTemplate());
            // The grid stays disabled until a "Refresh" action supplies data.
            pivotGridControl1.IsEnabled = false;

            pivotGridControl1.PrintUnusedFilterFields = false;
            pivotGridControl1.PrintLayoutMode = DevExpress.Xpf.PivotGrid.Printing.PrintLayoutMode.MultiplePagesLayout;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var owner = this.ParentWindow as AnalisiDinamicheVendite;
            // Plain assignment replaces any handlers set before, so the owning window forwards its
            // actions and commands to this container; the cast requires the parent to be an
            // AnalisiDinamicheVendite.
            owner.OnActionDelegate = this.OnAction;
            owner.OnUICommandExecuteDelegate = this.OnUICommandExecute;
        }

        private void OnUICommandExecute(string commandKey)
        {
            switch (commandKey)
            {
                case "SetClientCommand":
                    // "SetClientCommand" applies the field visibility rules for the current
                    // document family.
                    ImpostaActiveView();
                    break;
                case "ChangeChart":
                    this.Dispatcher.Invoke(() =>
                    {
                        // The chart list is rebuilt only when there is pivot data; with none it
                        // keeps its last contents.
                        if (this.Entity.DatiPivot != null && this.Entity.DatiPivot.Rows.Count > 0)
                            ImpostaGrafico();
                    });
                    break;
                case "ShowFieldList":
                    this.Dispatcher.Invoke(() =>
                    {
                        pivotGridControl1.ShowFieldList();
                    });
                    break;
                case "HideFieldList":
                    this.Dispatcher.Invoke(() =>
                    {
                        pivotGridControl1.HideFieldList();
                    });
                    break;
                case "ShowFilterEditor":
                    this.Dispatcher.Invoke(() =>
                    {
                        pivotGridControl1.ShowFilterEditor();
                    });
                    break;
                default:
                    break;
            }
        }

        private void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    // With a null or empty DatiPivot a refresh does nothing, leaving the previous
                    // data source and chart list in place.
                    if (this.Entity.DatiPivot != null && this.Entity.DatiPivot.Rows.Count > 0)
                    {


                        pivotGridControl1.DataSource = this.Entity.DatiPivot;
                        pivotGridControl1.IsEnabled = true;
                        // The chart list is rebuilt after the new DataSource is assigned, so it
                        // reflects the new data. The extra filter fields are added before the
                        // formats are set, so decimal columns matching those newly added fields
                        // also get a currency format.
                        ImpostaGrafico();

                        ImpostaFiltriNCP();

                        ImpostaFormatoColonne();
                    }
                    break;
                case "ExportXLS":
                    // Exports and the file-based layout restore below are skipped when no file
                    // path has been set on the entity.
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        this.pivotGridControl1.ExportToXlsx(Entity.PercorsoFile);
                    break;
                case "ExportPDF":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        this.pivotGridControl1.ExportToPdf(Entity.PercorsoFile);

                    break;
                case "SaveLayout":
                    SaveLayout();
                    break;
                case "LoadLayout":
                    LoadLayout();
                    break;
                case "LoadLayoutFile":
                    if (!string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        this.pivotGridControl1.RestoreLayoutFromXml(Entity.PercorsoFile);
                    break;
                default:
                    break;
            }
        }

        private void LoadLayout()
        {
            // An empty stored layout leaves the current fields untouched.
            if (string.IsNullOrWhiteSpace(this.Entity.LayoutPivot))
                return;

            // Existing fields are cleared first so that the restored layout alone defines the
            // field set.
            pivotGridControl1.Fields.Clear();

            var stream = StreamHelper.StringToStream(this.Entity.LayoutPivot);

            pivotGridControl1.RestoreLayoutFromStream(stream);
        }


        private void SaveLayout()
        {
            var stream = new System.IO.MemoryStream();
            pivotGridControl1.SaveLayoutToStream(stream);
            // The saved layout is kept as a string on the shared entity, which is where LoadLayout
            // reads it back from.
            this.Entity.LayoutPivot = StreamHelper.StreamToString(stream);
        }

        private void ImpostaFormatoColonne()
        {
            if (this.Entity.DatiPivot != null && this.Entity.DatiPivot.Rows.Count > 0)
            {

                foreach (DataColumn colonna in this.Entity.DatiPivot.Rows[0].Table.Columns)
                {

                    // Only decimal columns that already have a pivot field get a currency format,
                    // and the two base quantity columns are excluded because they are not amounts.
                    if (colonna.DataType == typeof(decimal) && this.pivotGridControl1.Fields[colonna.ColumnName] != null && colonna.ColumnName != "QuantitaBase" && colonna.ColumnName != "QuantitaBaseOmaggio")
                    {
                        pivotGridControl1.Fields[colonna.ColumnName].CellFormat = Pellarex.Common.CurrentUserContext.ValutaBase(Pellarex.EstroAF.UserContext.Current).Symbol + " #.";
                        // One "0" is appended per decimal digit of the base currency: with symbol
                        // "€" and DecimalNumber 2 the format grows from "€ #." to "€ #.0" and then
                        // "€ #.00", while DecimalNumber 0 leaves "€ #.".
                        for (int i = 1; i <= Pellarex.Common.CurrentUserContext.ValutaBase(Pellarex.EstroAF.UserContext.Current).DecimalNumber; i++)
                        {
                            pivotGridControl1.Fields[colonna.ColumnName].CellFormat = pivotGridControl1.Fields[colonna.ColumnName].CellFormat + "0";
                        }
                    }
                }
            }
        }
        private void ImpostaGrafico()
        {
            // Each call builds a new list from the grid's current chart data, keeping only row
            // items, and replaces the entity's list entirely rather than updating it.
            this.Entity.ChartBindingList = pivotGridControl1.ChartDataSource
                                            .OfType<DevExpress.XtraPivotGrid.PivotChartDataSourceRowItem>()
                                            .Select(a => new DatiGraficoAnalisiDinamiche()
                                            {
                                                Argument = a.Argument,
                                                Series = a.Series,
                                                Value = a.Value
                                            })
                                            .ToList();
        }

        private void ImpostaFields()
        {
            // For any family other than CicloAttivo the two company-name fields are hidden
            // whenever they exist.
            if (this.Entity.TipoFamiglia != TipoFamigliaDocumento.CicloAttivo)
            {
                if (this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeRiferimento").Count() > 0)
                {
                    var currentField = this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeRiferimento").FirstOrDefault();
                    if (currentField != null)
                        currentField.Visible = false;
                }

                if (this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeSpedizione").Count() > 0)
                {
                    var currentField = this.pivotGridControl1.Fields.Where(a => a.FieldName == "RagioneSocialeSpedizione").FirstOrDefault();
                    if (currentField != null)
                        currentField.Visible = false;
                }
            }
            // For CicloPassivo the margin fields are hidden; this step reads both fields by name
            // without a null check, so they must exist in the grid.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                pivotGridControl1.Fields["MargineNetto"].Visible = false;
                pivotGridControl1.Fields["MargineLordo"].Visible = false;
            }
        }

        private void ImpostaFiltriNCP()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.CampiNCP))
            {
                // CampiNCP is a ';'-separated list of entries, each ending in "AS alias". Blank
                // entries, such as the one left after a trailing ';', are skipped below.
                var _CampiNCP = this.Entity.CampiNCP.Split(";".ToCharArray());

                if (_CampiNCP.Count() > 0)
                {
                    foreach (string campo in _CampiNCP)
                    {
                        if (!string.IsNullOrWhiteSpace(campo))
                        {
                            // The alias is everything after the first "AS ": for "T.Zona AS
                            // [Zona]", IndexOf gives 7, so the text from index 10 on, "[Zona]", is
                            // taken and later stripped to "Zona". With no "AS " IndexOf is -1, so
                            // the entry minus its first two characters is used.
                            var alias = campo.Substring(campo.IndexOf("AS ") + 3, campo.Length - campo.IndexOf("AS ") - 3);

                            // The field is created hidden in the filter area, so it does not
                            // appear in the grid's areas until the user places it there.
                            var unboundField = new DevExpress.Xpf.PivotGrid.PivotGridField
                            {
                                Area = FieldArea.FilterArea,
                                Caption = alias.Replace("[", string.Empty).Replace("]", string.Empty).Trim(),
                                FieldName = alias.Replace("[", string.Empty).Replace("]", string.Empty).Trim(),
                                Visible = false
                            };

                            // A field is added only if none with the same name exists, so repeated
                            // refreshes do not create duplicates.
                            if (this.pivotGridControl1.Fields.Where(a => a.FieldName == alias.Replace("[", string.Empty).Replace("]", string.Empty).Trim()).FirstOrDefault() == null)
                                pivotGridControl1.Fields.Add(unboundField);
                        }
                    }
                }

                // The field list is reopened after a refresh unless the user has hidden it.
                if (visibleFieldList)
                {
                    pivotGridControl1.ShowFieldList();
                    visibleFieldList = true;
                }
            }
        }


        private ClientCommand mClientCommand
        {
            get
            {
                return (this.ParentWindow as AnalisiDinamicheVendite).ClientCommand;
            }
        }
        private AnalisiDinamicheEntity Entity
        {
            get
            {
                return (this.ParentWindow as AnalisiDinamicheVendite).Entity;
            }
        }

        public object DataRow { get; private set; }

        protected override void OnRenderSizeChanged(System.Windows.SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // The grid is kept 20 units smaller than the container in each direction: a size of
            // 800 by 600 gives a grid of 780 by 580.
            this.pivotGridControl1.Height = sizeInfo.NewSize.Height - 20;
            this.pivotGridControl1.Width = sizeInfo.NewSize.Width - 20;
        }

        private void ImpostaActiveView()
        {
            this.Dispatcher.Invoke(() =>
            {
                ImpostaFields();
            });

        }

        private void pivotGridControl1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            if (e.MenuType == PivotGridMenuType.Header)
            {
                // Hides the first item of the header context menu and depends on the order in
                // which the grid builds that menu.
                e.Items[0].IsVisible = false;
            }
        }

        private void pivotGridControl1_FieldAreaChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                // Moving a field to another area or changing a filter alters the pivot's summary,
                // so the chart list is rebuilt to follow it.
                if (this.Entity.DatiPivot != null && this.Entity.DatiPivot.Rows.Count > 0)
                    ImpostaGrafico();
            });
        }

        private void pivotGridControl1_FieldFilterChanged(object sender, DevExpress.Xpf.PivotGrid.PivotFieldEventArgs e)
        {
            this.Dispatcher.Invoke(() =>
            {
                if (this.Entity.DatiPivot != null && this.Entity.DatiPivot.Rows.Count > 0)
                    ImpostaGrafico();
            });
        }

        private void pivotGridControl1_HiddenFieldList(object sender, RoutedEventArgs e)
        {
            // Hiding the field list counts as the user's choice only when the grid itself is
            // visible.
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


    /// <summary>
    /// Returns Italian texts for the listed pivot strings and falls back to the base localizer for
    /// all other ids. Entries containing {0} keep that placeholder so the grid can insert the field
    /// name, and some ids share a text, such as the two hide-filter entries.
    /// </summary>
    public class CustomDXPivotGridLocalizer : DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraPivotGrid.Localization.PivotGridStringId id)
        {
            switch (id)
            {
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuHeadersTotal:
                    return "Totale Aggregato";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuShowOnlyColFieldsInHeaders:
                    return "Intestazione Dati";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuShowFieldsInHeaders:
                    return "Intestazione Dati";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.PopupDataHeaderText:
                    return "Trascina i Dati Qui";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.PopupRowHeaderText:
                    return "Trascina le Righe Qui";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.PopupColumnHeaderText:
                    return "Trascina le Colonne Qui";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.PopupFilterHeaderText:
                    return "Trascina i Filtri Qui";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuSortRowsBySpecificValue:
                    return "Ordina '{0}' per questa Riga";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuSortRowsBySpecificColumn:
                    return "Ordina '{0}' per questa Colonna";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuShowFilterList:
                    return "Mostra Elenco Filtri";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuShowFilterEditor:
                    return "Mostra Pre-Filtri";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuRefreshData:
                    return "Aggiorna Dati";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.FilterEditorCaption:
                    return "Pre-filtri Pivot";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuCollapse:
                    return "Comprimi";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuCollapseAll:
                    return "Comprimi Tutti";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuExpand:
                    return "Espandi";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuExpandAll:
                    return "Espandi Tutti";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.FilterList:
                    return "Elenco Filtri";

                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuHideFilterList:
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuHideFilterEditor:
                    return "Nascondi Elenco Filtri";
                case DevExpress.XtraPivotGrid.Localization.PivotGridStringId.MenuHideFilterEditorFilters:
                    return "Nascondi Pre-Filtri";
                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
