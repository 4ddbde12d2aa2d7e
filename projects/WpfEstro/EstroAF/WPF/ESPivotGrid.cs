/*
 * Wraps a DevExpress PivotGridControl in a templated WPF control that shows a DataTable, creates
 * one filter-area field per column, and can restore a saved XML layout over those fields. The
 * description, items source, default layout XML and background properties each push their value
 * into template parts found in OnApplyTemplate. Values set before the template exists are applied
 * again there for the description, data and background, and the layout XML is applied whenever
 * data is loaded. Two toggle buttons pass layout opening and saving to a PivotDataQueryBehaviour.
 * A localizer subclass supplies Italian captions and is installed during initialization.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpf.PivotGrid.Printing;
using DevExpress.XtraPivotGrid.Localization;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
	public class ESPivotGrid : System.Windows.Controls.Control, IDisposable
	{

		#region Properties

		/// <summary>
		/// The default is one TextItem instance created at registration; the change callback
		/// forwards only its Text to the description TextBlock.
		/// </summary>
		public static readonly DependencyProperty PivotDescriptionProperty = DependencyProperty.Register(
		 "PivotDescription"
		 , typeof(TextItem)
		 , typeof(ESPivotGrid)
		 , new FrameworkPropertyMetadata(new TextItem("non definito", -1), new PropertyChangedCallback(OnPivotDescriptionPropertyChanged))
	 );

		public TextItem PivotDescription
		{
			get { return (TextItem)GetValue(PivotDescriptionProperty); }
			set { SetValue(PivotDescriptionProperty, value); }
		}

		private static void OnPivotDescriptionPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			// A null value is ignored, so the previous text stays visible.
			if (e.NewValue != null)
			{
				var pivotDescription = ((TextItem)e.NewValue).Text;
				((ESPivotGrid)source).OnEnsureDescription(pivotDescription);
			}
		}

		/// <summary>
		/// Gets or sets the data shown by the pivot grid.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty =
			ItemsControl.ItemsSourceProperty.AddOwner(typeof(ESPivotGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourcePropertyChanged)));

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		private static void OnItemsSourcePropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue != null)
			{
				// Only a DataView is unwrapped here, and any other non-null source fails this
				// cast; OnApplyTemplate also accepts a DataTable.
				var dt = ((DataView)e.NewValue).Table;
				((ESPivotGrid)source).OnEnsureData(dt);
			}
		}

		public static readonly DependencyProperty DefaultSettingXmlProperty = DependencyProperty.Register(
		 "DefaultSettingXml"
		 , typeof(string)
		 , typeof(ESPivotGrid)
		 , new FrameworkPropertyMetadata(string.Empty, new PropertyChangedCallback(OnDefaultSettingXmlPropertyChanged))
	 );

		public string DefaultSettingXml
		{
			get { return (string)GetValue(DefaultSettingXmlProperty); }
			set { SetValue(DefaultSettingXmlProperty, value); }
		}

		private static void OnDefaultSettingXmlPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			// Null, empty or whitespace XML is ignored and the current layout is kept.
			if (!string.IsNullOrWhiteSpace((string)e.NewValue))
			{
				var _DefaultSettingXml = (string)e.NewValue;
				((ESPivotGrid)source).OnEnsureSettingXml(_DefaultSettingXml);
			}
		}
		/// <summary>
		/// Does nothing before the template is applied; OnEnsureData calls this again after
		/// building fields, so a layout set early is still applied once data arrives.
		/// </summary>
		private void OnEnsureSettingXml(string settingXml)
		{
			if (mPART_DXPivotGrid != null)
			{
				// Clearing first restores the layout onto an empty field collection instead of the
				// fields CreateFieldList generated.
				mPART_DXPivotGrid.Fields.Clear();

				Stream strm = StreamHelper.StringToStream(settingXml);
				this.mPART_DXPivotGrid.RestoreLayoutFromStream(strm);
				var field1 = this.mPART_DXPivotGrid.Fields.FirstOrDefault(x => x.FieldName.ToLower() == ("qta"));
			}

		}

		private static void OnBackgroundPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			var pivotGrid = (ESPivotGrid)source;
			// A null background falls back to the theme resource "Control.Background"; either way
			// the result is pushed into the inner grid.
			if (e.NewValue == null)
			{
				pivotGrid.mBackground = WpfUtility.SafeFindResource<Brush>(pivotGrid, "Control.Background", false);
			}
			else
			{
				pivotGrid.mBackground = e.NewValue as Brush;
			}
			pivotGrid.EnsureVisualState();
		}
		#endregion

		#region Costruttore 

		/// <summary>
		/// Registers the default style key, hooks background changes with a null default, and sets
		/// the default padding to 8.
		/// </summary>
		static ESPivotGrid()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ESPivotGrid), new FrameworkPropertyMetadata(typeof(ESPivotGrid)));
			BackgroundProperty.OverrideMetadata(typeof(ESPivotGrid), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnBackgroundPropertyChanged)));
			PaddingProperty.OverrideMetadata(typeof(ESPivotGrid), new FrameworkPropertyMetadata(new Thickness(8)));
		}

		public ESPivotGrid()
		{
			mBehaviour = new PivotDataQueryBehaviour();
			Focusable = false;

			if (!WpfUtility.IsDesignMode(this))
			{
				string genericXaml = "/WpfEstro;component/Themes/Generic.xaml";
				// Merges Generic.xaml into the application resources only if a dictionary with
				// that exact source string is not already present, so repeated instances add it
				// once.
				if (!(Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString == genericXaml) is ResourceDictionary))
					Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri(genericXaml, UriKind.Relative) });
			}
		}
		#endregion

		#region Dispose 

		void IDisposable.Dispose()
		{
			// The explicit interface implementation only drops the grid reference and the
			// template.
			mPART_DXPivotGrid = null;
			this.Template = null;
		}

		private void Dispose()
		{
			// mDisposed makes later calls no-ops.
			if (mDisposed)
				return;

			mDisposed = true;

			if (mBtnOpenLayout != null)
				mBtnOpenLayout.Checked -= new RoutedEventHandler(mBtnOpenLayout_Checked);
			mBtnOpenLayout = null;

			if (mBtnSaveLayout != null)
				mBtnSaveLayout.Checked -= new RoutedEventHandler(mBtnSaveLayout_Checked);
			mBtnSaveLayout = null;
		}

		#endregion

		#region Spoofing

		protected CancellationToken CancellationToken
		{
			// Returns CancellationToken.None until OnApplyTemplate has fetched container settings,
			// which never happens in design mode.
			get { return mContainerSettings != null ? mContainerSettings.CancellationToken : CancellationToken.None; }
		}
		#endregion

		#region Methods 

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			// Runs after initialization so the background and border resources can be looked up
			// from this control.
			InitResources();
		}

		public override void OnApplyTemplate()
		{
			// Parts are looked up by name; a missing part is null and its setup below is skipped.
			mPART_DXPivotGrid = Template.FindName("PART_DXPivotGrid", this) as PivotGridControl;
			mBtnOpenLayout = Template.FindName("btnOpenLayout", this) as InnerToggleButton;
			mBtnSaveLayout = Template.FindName("btnSaveLayout", this) as InnerToggleButton;
			this.mTxtDescription = Template.FindName("txtDescription", this) as TextBlock;
			base.OnApplyTemplate();

			if (!WpfUtility.IsDesignMode(this))
			{

				WpfUtility.InitCommandReceiver(this, mBehaviour);
				// The container settings obtained here supply the CancellationToken passed to
				// dispatcher calls.
				mContainerSettings = mBehaviour.GetContainerSettings();
			}

			DataTable dt;
			if (mPART_DXPivotGrid != null)
			{
				Theme theme = ThemeManager.GetTheme(mPART_DXPivotGrid);
				// A dark control theme forces Office2019Black and any other forces
				// Office2019Colorful; a theme that already matches is kept.
				if (ControlTheme.Instance.ThemeName == "Dark")
				{
					if (theme == null || theme.Name != "Office2019Black")
						theme = Theme.Office2019Black;
				}
				else
				{
					if (theme == null || theme.Name != "Office2019Colorful")
						theme = Theme.Office2019Colorful;
				}

				ThemeManager.SetTheme(mPART_DXPivotGrid, theme);
				mPART_DXPivotGrid.PrintUnusedFilterFields = false;
				mPART_DXPivotGrid.PrintLayoutMode = PrintLayoutMode.MultiplePagesLayout;
				mPART_DXPivotGrid.Background = mBackground;

				mPART_DXPivotGrid.BorderThickness = new Thickness(0);
				mPART_DXPivotGrid.AllowConditionalFormattingMenu = true;
				mPART_DXPivotGrid.ChartMaxSeriesCount = 20;

			}

			if (mBtnOpenLayout != null)
			{
				mBtnOpenLayout.ToolTip = new TextItem("Apri personalizzazione", -1).Text;
				// The handlers are attached to Click, so they run on every click.
				mBtnOpenLayout.Click += new RoutedEventHandler(mBtnOpenLayout_Checked);
			}
			if (mBtnSaveLayout != null)
			{
				mBtnSaveLayout.ToolTip = new TextItem("Conferma personalizzazione", -1).Text;
				mBtnSaveLayout.Click += new RoutedEventHandler(mBtnSaveLayout_Checked);
			}

			// Replays the description, background and data that may have been set before the
			// template existed.
			if (this.PivotDescription != null)
				this.OnEnsureDescription(this.PivotDescription.Text);

			EnsureVisualState();
			// A DataView is unwrapped to its table and a DataTable is used directly; any other
			// source is left unshown.
			if (ItemsSource is DataView)
			{
				OnEnsureData(((DataView)ItemsSource).Table);
			}
			else if (ItemsSource is DataTable)
			{
				dt = ItemsSource as DataTable;

				OnEnsureData(dt);
			}
		}
		/// <summary>
		/// Imposta la descrizione del pivot
		/// </summary>
		/// <param name="description"></param>
		private void OnEnsureDescription(string description)
		{
			if (this.mTxtDescription != null)
			{
				this.mTxtDescription.Text = description;
			}
		}

		/// <summary>
		/// Called only from OnEnsureData after the grid has been checked for null; a table with no
		/// columns leaves the field list empty.
		/// </summary>
		private void CreateFieldList(DataTable dt)
		{
			mPART_DXPivotGrid.Fields.Clear();

			if (dt.Columns.Count == 0)
				return;

			foreach (DataColumn col in dt.Columns)
			{
				// Every column starts in the filter area, so the user builds rows, columns and
				// data by dragging.
				PivotGridField field = new PivotGridField(col.ColumnName, DevExpress.Xpf.PivotGrid.FieldArea.FilterArea);
				field.Name = "field" + col.ColumnName;

				string lowFieldName = field.FieldName.ToLower();
				// Matches quantity-like names: "QtaOrdinata" lowercases to "qtaordinata", which
				// starts with "qta", and "Quantità" matches exactly; both get the "N" number
				// format.
				if (lowFieldName.StartsWith("qta") || lowFieldName == "q.ta" || lowFieldName == "quantita" || lowFieldName == "quantità")
				{
					field.CellFormat = "N";
					field.ValueFormat = "N";
				}

				mPART_DXPivotGrid.Fields.Add(field);
			}
		}

		private void OnEnsureData(DataTable dt)
		{
			// The reference check means assigning the same table again neither rebuilds the fields
			// nor reapplies the layout.
			if (mPART_DXPivotGrid != null && mPART_DXPivotGrid.DataSource != dt)
			{

				mPART_DXPivotGrid.DataSource = dt;
				CreateFieldList(dt);
				// Runs after CreateFieldList, so a saved layout replaces the generated fields.
				if (!string.IsNullOrWhiteSpace(DefaultSettingXml))
					this.OnEnsureSettingXml(DefaultSettingXml);
			}
		}

		private void mBtnOpenLayout_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				// The completion and error callbacks do nothing.
				mBehaviour.OpenPivotLayout(() =>
				{
					this.Dispatcher.SafeInvoke(() =>
					{
					}, CancellationToken);
				}, ex => { }
				  );

			}
			catch (Exception)
			{
				// On a synchronous failure the button is unchecked before the exception is
				// rethrown.
				mBtnOpenLayout.IsChecked = false;
				throw;
			}


		}

		private void mBtnSaveLayout_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				// The current layout is serialized to memory and passed to the behaviour as a
				// string.
				Stream strm = new MemoryStream();
				mPART_DXPivotGrid.SaveLayoutToStream(strm);
				mBehaviour.SavePivotSettings(StreamHelper.StreamToString(strm), () =>
				{
					this.Dispatcher.SafeInvoke(() =>
					{
					}, CancellationToken);
				}, ex => { }
				  );

			}
			catch (Exception)
			{
				mBtnSaveLayout.IsChecked = false;
				throw;
			}
		}

		/// <summary>
		/// Applies the current background to the pivot grid.
		/// </summary>
		private void EnsureVisualState()
		{
			if (mPART_DXPivotGrid != null)
			{
				mPART_DXPivotGrid.Background = mBackground;
			}
		}

		private void ESChart_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Queued at Background priority and tied to the control's cancellation token.
			DispatcherExt.SafeBeginInvoke(this.Dispatcher, () =>
			{
				_ = e.PropertyName;
			}, DispatcherPriority.Background, CancellationToken);


		}

		private void InitResources()
		{
			// A background that is unset or still at its system default is replaced by the
			// "Control.Background" resource; a locally set brush is kept.
			if (WpfUtility.IsSystemDefaultOrNull(this, Control.BackgroundProperty))
			{
				mBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background", false);
			}
			else
			{
				mBackground = this.Background;
			}

			mCrosshairBrush = WpfUtility.SafeFindResource<Brush>(this, "Control.Border", false);

			// Active is static, so each control initialized here replaces the localizer for every
			// pivot grid in the process.
			MelneVoCustomDXPivotGridLocalizer.Active = new MelneVoCustomDXPivotGridLocalizer();
		}

		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
			// Keeps the inner grid's width equal to the control's rendered width.
			if (mPART_DXPivotGrid != null)
				mPART_DXPivotGrid.Width = sizeInfo.NewSize.Width;
		}
		#endregion

		#region Data 

		/// <summary>
		/// Null until OnApplyTemplate finds the part, and set to null again by IDisposable.Dispose.
		/// </summary>
		private PivotGridControl mPART_DXPivotGrid;

		private InnerToggleButton mBtnSaveLayout;
		private InnerToggleButton mBtnOpenLayout;

		private TextBlock mTxtDescription;

		private Brush mCrosshairBrush;

		/// <summary>
		/// Resolved brush shared by the background callback, InitResources and EnsureVisualState.
		/// </summary>
		private Brush mBackground;

		private PivotDataQueryBehaviour mBehaviour;

		protected ContainerSettings mContainerSettings;

		protected bool mDisposed;

		#endregion
	}

	/// <summary>
	/// Overrides a fixed set of string ids with Italian text; every other id falls back to the base
	/// localizer.
	/// </summary>
	public class MelneVoCustomDXPivotGridLocalizer : DevExpress.XtraPivotGrid.Localization.PivotGridLocalizer
	{
		public MelneVoCustomDXPivotGridLocalizer()
		{ }

		public override string GetLocalizedString(PivotGridStringId id)
		{
			switch (id)
			{
				case PivotGridStringId.DataHeadersTotalOneValueName:
					return "Totale Aggregato";
				case PivotGridStringId.FldHeader_id:
					return "Intestazione Dati";
				case PivotGridStringId.DataHeadersTotalNameFormatString:
					return "Intestazione Dati";
				case PivotGridStringId.DropDataItemHere:
					return "Trascina i Dati Qui";
				case PivotGridStringId.DropRowFieldsHere:
					return "Trascina le Righe Qui";
				case PivotGridStringId.DropColumnFieldsHere:
					return "Trascina le Colonne Qui";
				case PivotGridStringId.DropFilterFieldsHere:
					return "Trascina i Filtri Qui";
				case PivotGridStringId.SortByThisRow:
					// Keeps the {0} placeholder of the format string.
					return "Ordina '{0}' per questa Riga";
				case PivotGridStringId.SortByThisColumn:
					return "Ordina '{0}' per questa Colonna";
				case PivotGridStringId.Popup_HideFilterArea:
					return "Mostra Elenco Filtri";
				case PivotGridStringId.Prompt_Menu_Caption:
					return "Mostra Pre-Filtri";
				case PivotGridStringId.UpdateFullData:
					return "Aggiorna Dati";
				case PivotGridStringId.PrefilterCaption:
					return "Pre-filtri Pivot";
				case PivotGridStringId.Popup_MenuCollapse:
					return "Comprimi";
				case PivotGridStringId.Popup_MenuCollapseAll:
					return "Comprimi Tutti";
				case PivotGridStringId.Popup_MenuExpand:
					return "Espandi";
				case PivotGridStringId.Popup_MenuExpandAll:
					return "Espandi Tutti";
				case PivotGridStringId.FieldListCaption:
					return "Elenco Filtri";
				// These two ids return the same caption.
				case PivotGridStringId.Popup_HidePrefilterArea:
				case PivotGridStringId.HideFieldList:
					return "Nascondi Elenco Filtri";
				case PivotGridStringId.Popup_HidePrefilter:
					return "Nascondi Pre-Filtri";
				default:
					return base.GetLocalizedString(id);
			}
		}
	}
}
