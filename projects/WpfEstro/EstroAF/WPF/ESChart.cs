/*
 * Wraps a DevExpress ChartControl, found in the template as PART_DXChart, in a WPF control that
 * builds a diagram and its series from a bound list. A change to ItemsSource or ChartType calls
 * EnsureChartDiagram. That method resolves the display and value properties by reflection and
 * picks a FormatInfo, then GenerateChart builds a new diagram with CreateDiagram, GenerateSerie
 * and EnsureFormatting and puts it on the chart. OnApplyTemplate must run first, because it sets
 * mDXChart, mContainerSettings and the legend that the Ensure methods depend on; until then they
 * do nothing. Clicking a point sets SelectedItem from the point's Tag, which raises
 * SelectionChanged and, for pie types, pulls the slice out. mBackground is shared between the
 * chart and its diagram.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using Windows = System.Windows;
using DevExpress.Xpf.Charts;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using System.Windows.Threading;
using System.Threading;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Controls.Primitives;
using DevExpress.Xpf.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Chart di tipo descrittivo per piccolo dashboard personal
    /// </summary>
	public class ESChart : Control, IDisposable
	{
		/// <summary>
		/// Inner DevExpress chart taken from the template; null before OnApplyTemplate and after
		/// Dispose, so every method that uses it checks for null first.
		/// </summary>
		private ChartControl mDXChart;

		/// <summary>
		/// Read once in InitResources from the "Control.Border" resource and used only for the
		/// crosshair argument and value lines in OnApplyTemplate.
		/// </summary>
		private Brush mCrosshairBrush;
		/// <summary>
		/// Effective background, either the explicit Background or the themed "Control.Background"
		/// resource; EnsureVisualState copies it to both the chart and its diagram.
		/// </summary>
		private Brush mBackground;
		/// <summary>
		/// Created in the constructor; OnApplyTemplate uses it to register the command receiver and
		/// to obtain the container settings.
		/// </summary>
		private ChartBehaviour mBehaviour;
        /// <summary>
        /// Supplies FormatInfoList and the cancellation token; stays null in design mode, and then
        /// EnsureChartDiagram never builds a chart.
        /// </summary>
        protected ContainerSettings mContainerSettings;

		/// <summary>
		/// Changing the text rebuilds the chart titles through EnsureDescription.
		/// </summary>
		public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ESChart), new FrameworkPropertyMetadata(null, DescriptionPropertyChanged));

		/// <summary>
		/// Reuses the ItemsControl property; only replacing the whole source reference triggers a
		/// diagram rebuild, and only a generic IList is accepted there.
		/// </summary>
		public static readonly DependencyProperty ItemsSourceProperty = ItemsControl.ItemsSourceProperty.AddOwner(typeof(ESChart), new FrameworkPropertyMetadata(null, OnItemsSourcePropertyChanged));

		/// <summary>
		/// Defaults to Pie; every change rebuilds the diagram, because the diagram class depends on
		/// the type.
		/// </summary>
		public static readonly DependencyProperty ChartTypeProperty = DependencyProperty.Register("ChartType", typeof(ChartType), typeof(ESChart), new FrameworkPropertyMetadata(ChartType.Pie, OnChartTypePropertyChanged));

		/// <summary>
		/// Only toggles label visibility on the existing series, with no rebuild.
		/// </summary>
		public static readonly DependencyProperty ShowLabelProperty = DependencyProperty.Register("ShowLabel", typeof(bool), typeof(ESChart), new FrameworkPropertyMetadata(true, OnShowLabelPropertyChanged));
		/// <summary>
		/// Has no change callback: the legend visibility is set only inside EnsureFormatting, so a
		/// new value takes effect at the next rebuild.
		/// </summary>
		public static readonly DependencyProperty ShowLegendProperty = DependencyProperty.Register("ShowLegend", typeof(bool), typeof(ESChart), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// Names of the row properties used as argument (DisplayMember) and value (ValueMember);
		/// both must exist on the row type or no chart is built. Neither triggers a rebuild when
		/// changed.
		/// </summary>
		public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember", typeof(string), typeof(ESChart), new UIPropertyMetadata("Text"));
		public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember", typeof(string), typeof(ESChart), new UIPropertyMetadata("Value"));
		/// <summary>
		/// Optional row property whose distinct values split the rows into separate series; null
		/// means a single series.
		/// </summary>
		public static readonly DependencyProperty SerieMemberProperty = DependencyProperty.Register("SerieMember", typeof(string), typeof(ESChart), new UIPropertyMetadata(null));

		/// <summary>
		/// Key into the container's FormatInfoList; when empty, EnsureChartDiagram fills it from
		/// the type of the first row's value.
		/// </summary>
		public static readonly DependencyProperty FormatInfoNameProperty = DependencyProperty.Register("FormatInfoName", typeof(string), typeof(ESChart), new PropertyMetadata(null));

		/// <summary>
		/// Axis titles are read only when CreateDiagram builds an XY diagram, so they must be set
		/// before the diagram is generated.
		/// </summary>
		public static readonly DependencyProperty TitleAxisXProperty = DependencyProperty.Register("TitleAxisX", typeof(string), typeof(ESChart), new PropertyMetadata(null));
		public static readonly DependencyProperty TitleAxisYProperty = DependencyProperty.Register("TitleAxisY", typeof(string), typeof(ESChart), new PropertyMetadata(null));

		/// <summary>
		/// Descriptor whose ChartType and IsSelectionEnabled are copied into this control and then
		/// followed through its PropertyChanged event.
		/// </summary>
		public static readonly DependencyProperty ControlDescriptorProperty = DependencyProperty.Register("ControlDescriptor", typeof(ChartControlDescriptor), typeof(ESChart), new PropertyMetadata(null, ControlDescriptorPropertyChanged));

		/// <summary>
		/// When false, clicks on points no longer change SelectedItem.
		/// </summary>
		public static readonly DependencyProperty IsHitInfoEnabledProperty = DependencyProperty.Register("IsHitInfoEnabled", typeof(bool), typeof(ESChart), new PropertyMetadata(true));

		/// <summary>
		/// Reuses the Selector property; every change raises SelectionChanged and updates the
		/// exploded slice and highlight.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = Selector.SelectedItemProperty.AddOwner(typeof(ESChart), new FrameworkPropertyMetadata(null, OnSelectedItemPropertyChanged));

		public static readonly RoutedEvent SelectionChangedEvent = Selector.SelectionChangedEvent.AddOwner(typeof(ESChart));

		/// <summary>
		/// Token passed to dispatcher calls; CancellationToken.None when no container settings are
		/// available, for example in design mode or before the template is applied.
		/// </summary>
		protected CancellationToken CancellationToken
		{
			get 
			{
				if (this.mContainerSettings != null)
				{
					return this.mContainerSettings.CancellationToken;
				}
				return CancellationToken.None;
			}
		}

		/// <summary>
		/// Sets the default style key so the template from Generic.xaml applies. Background is
		/// overridden with a null default so that null means the themed brush, and Padding defaults
		/// to 8.
		/// </summary>
		static ESChart()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ESChart), new FrameworkPropertyMetadata(typeof(ESChart)));
			BackgroundProperty.OverrideMetadata(typeof(ESChart), new FrameworkPropertyMetadata(null, OnBackgroundPropertyChanged));
			PaddingProperty.OverrideMetadata(typeof(ESChart), new FrameworkPropertyMetadata(new Thickness(8)));
		}

		#region life cycle

		/// <summary>
		/// Outside design mode, merges the shared Generic.xaml dictionary into the application
		/// resources. The lookup by source string keeps later instances from adding the same
		/// dictionary again.
		/// </summary>
		public ESChart()
		{
			this.mBehaviour = new ChartBehaviour();
			this.Focusable = false;
			if (!WpfUtility.IsDesignMode(this))
			{
				string genericXaml = "/WpfEstro;component/Themes/Generic.xaml";
				if (Application.Current.Resources.MergedDictionaries.FirstOrDefault(a => a.Source != null && a.Source.OriginalString == genericXaml) == null)
				{
					Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(genericXaml, UriKind.Relative) });
				}
			}
		}

		/// <summary>
		/// Detaches the chart handlers and the descriptor subscription and clears the series; with
		/// mDXChart set to null, all later Ensure calls become no-ops.
		/// </summary>
		void IDisposable.Dispose()
		{
			if (this.ControlDescriptor != null)
			{
				((INotifyPropertyChanged)this.ControlDescriptor).PropertyChanged -= this.ESChart_ControlDescriptor_PropertyChanged;
			}
			if (this.mDXChart != null)
			{
				this.mDXChart.MouseLeftButtonDown -= this.mDXChart_MouseLeftButtonDown;
				this.mDXChart.CustomDrawSeriesPoint -= this.mDXChart_CustomDrawSeriesPoint;
				if (this.mDXChart.Diagram != null)
				{
					this.mDXChart.Diagram.Series.Clear();
				}
				this.mDXChart.Diagram = null;
			}
			this.mDXChart = null;
			this.Template = null;
		}

		/// <summary>
		/// Brushes are resolved here, before the template is applied, so OnApplyTemplate can use
		/// mBackground and mCrosshairBrush when it configures the chart.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			InitResources();
		}
		#endregion

		#region Background

		/// <summary>
		/// A null Background falls back to the themed "Control.Background" brush; the result is
		/// pushed straight to the chart and its diagram.
		/// </summary>
		private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ESChart me = (ESChart)d;
			if (e.NewValue == null)
			{
				//reset to default
                me.mBackground = WpfUtility.SafeFindResource<Brush>(me, "Control.Background");
			}
			else
			{
				me.mBackground = e.NewValue as Brush;
			}
			me.EnsureVisualState();
		}

		#endregion

		#region Description
		public string Description
		{
			get { return (string)this.GetValue(DescriptionProperty); }
			set { this.SetValue(DescriptionProperty, value); }
		}

		/// <summary>
		/// Keeps the chart title in step with the Description property.
		/// </summary>
		private static void DescriptionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var me = (ESChart)d;
			me.EnsureDescription();
		}
		#endregion

		#region ItemsSource
		/// <summary>
		/// Inserisce i dati da rappresentare
		/// </summary>
		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
			set { this.SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Replacing the source rebuilds the whole diagram and series set.
		/// </summary>
		private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var me = (ESChart)d;
			me.EnsureChartDiagram();
		}
		#endregion

		#region ChartType

		/// <summary>
		/// Inserisce il tipo del grafico da rappresentare
		/// </summary>
		public ChartType ChartType
		{
			get { return (ChartType)this.GetValue(ChartTypeProperty); }
			set { this.SetValue(ChartTypeProperty, value); }
		}

		/// <summary>
		/// A new chart type may need another diagram class, so the full diagram is rebuilt.
		/// </summary>
		private static void OnChartTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var me = (ESChart)d;
			me.EnsureChartDiagram();
		}
        #endregion

        #region ShowLabel

        /// <summary>
        /// Gets or sets a value indicating whether [show label].
        /// </summary>
        public bool ShowLabel
		{
			get { return (bool)this.GetValue(ShowLabelProperty); }
			set { this.SetValue(ShowLabelProperty, value); }
		}

		/// <summary>
		/// Updates labels in place on the current series.
		/// </summary>
		private static void OnShowLabelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var me = (ESChart)d;
			me.EnsureLabelVisibility();
		}
		#endregion

		#region ShowLegend
		public bool ShowLegend
		{
			get { return (bool)this.GetValue(ShowLegendProperty); }
			set { this.SetValue(ShowLegendProperty, value); }
		}
		#endregion

		#region DisplayMember
		public string DisplayMember
		{
			get { return (string)this.GetValue(DisplayMemberProperty); }
			set { this.SetValue(DisplayMemberProperty, value); }
		}
		#endregion

		#region ValueMember
		public string ValueMember
		{
			get { return (string)this.GetValue(ValueMemberProperty); }
			set { this.SetValue(ValueMemberProperty, value); }
		}
		#endregion

		#region SerieMember
		public string SerieMember
		{
			get { return (string)this.GetValue(SerieMemberProperty); }
			set { this.SetValue(SerieMemberProperty, value); }
		}
		#endregion

		#region FormatInfoName
		public string FormatInfoName
		{
			get { return (string)this.GetValue(FormatInfoNameProperty); }
			set { this.SetValue(FormatInfoNameProperty, value); }
		}
        #endregion

        #region TitleAxis
        /// <summary>
        /// recupero/impostazione del titolo basso del grafico
        /// </summary>
        public string TitleAxisX
        {
            get { return (string)this.GetValue(TitleAxisXProperty); }
            set { this.SetValue(TitleAxisXProperty, value); }
        }
        /// <summary>
        /// recupero/impostazione del titolo laterale del grafico
        /// </summary>
        public string TitleAxisY
        {
            get { return (string)this.GetValue(TitleAxisYProperty); }
            set { this.SetValue(TitleAxisYProperty, value); }
        }

        #endregion

        #region ControlDescriptor
        public ChartControlDescriptor ControlDescriptor
		{
            get => (ChartControlDescriptor)this.GetValue(ControlDescriptorProperty);
            set => this.SetValue(ControlDescriptorProperty, value);
        }

		private static void ControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ESChart me = (ESChart)d;
			me.EnsureControlDescriptor();
		}
        #endregion

        #region IsHitInfoEnabled
        public bool IsHitInfoEnabled
        {
            get { return (bool)this.GetValue(IsHitInfoEnabledProperty); }
            set { this.SetValue(IsHitInfoEnabledProperty, value); }
        }
        #endregion

        #region SelectedItem

        /// <summary>
        /// Plain CLR property with no notification; it is read when the selection changes and when
        /// each point is drawn.
        /// </summary>
        public bool HighlightSelectedItem { get; set; }

		/// <summary>
		/// Builds single-item added and removed lists, so a change from A to B reports removed [A]
		/// and added [B]. It then looks for the points whose Tag holds the new and old items,
		/// comparing by reference. The search runs only when a new item is set, covers every
		/// series, and the last match found wins.
		/// </summary>
		private static void OnSelectedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ESChart me = (ESChart)d;
			List<object> addedItems = new List<object>();
			if (e.NewValue != null)
			{
				addedItems.Add(e.NewValue);
			}
			List<object> removedItems = new List<object>();
			if (e.OldValue != null)
			{
				removedItems.Add(e.OldValue);
			}
			me.RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removedItems, addedItems));
			if (me.mDXChart != null)
			{
				SeriesPoint selected = null;
				SeriesPoint oldSelected = null;
				if (e.NewValue != null && me.mDXChart.Diagram != null)
				{
					foreach (var serie in me.mDXChart.Diagram.Series)
					{
						var point = serie.Points.FirstOrDefault(a => a.Tag == e.NewValue);
						if (point != null)
						{
							selected = point;
						}
						if (e.OldValue != null)
						{
							point = serie.Points.FirstOrDefault(a => a.Tag == e.OldValue);
							if (point != null)
							{
								oldSelected = point;
							}
						}
					}
					if (selected != null)
					{
						// Only pie and donut types animate an exploded slice; the other chart
						// types rely on the repaint below for highlighting.
						if (me.ChartType == ChartType.Pie || me.ChartType == ChartType.Pie3D || me.ChartType == ChartType.Donut || me.ChartType == ChartType.Donut3D)
						{
							me.ShowSelected(selected, oldSelected);
						}
					}
				}
				// UpdateData makes the chart redraw, which raises CustomDrawSeriesPoint again so
				// the highlight colour moves to the new selection.
				if (me.HighlightSelectedItem)
				{
					//force diagram to repaint
					me.mDXChart.UpdateData();
				}
			}
		}
		public object SelectedItem
		{
			get { return this.GetValue(SelectedItemProperty); }
			set { this.SetValue(SelectedItemProperty, value); }
		}

		public event SelectionChangedEventHandler SelectionChanged
		{
			add { this.AddHandler(SelectionChangedEvent, value); }
			remove { this.RemoveHandler(SelectionChangedEvent, value); }
		}

		#endregion

		#region Control Methods

		/// <summary>
		/// Genera il grafico richiesto
		/// </summary>
		private void GenerateChart(PropertyInfo pInfoSerieMember, FormatInfo formatInfo)
		{
			if (this.mDXChart == null)
			{
				return;
			}

			//creazione diagramma
			Diagram diagram = CreateDiagram(formatInfo);

			if (diagram != null)
			{
				Series serie = null;
				if (pInfoSerieMember == null)
				{
					//crea un'unica serie
					serie = GenerateSerie(diagram, this.ChartType);
					this.EnsureFormatting(serie, formatInfo);
					diagram.Series.Add(serie);
					serie.DataSource = this.ItemsSource;
				}
				else
				{
					//crea delle serie differenti a seconda della proprietà richiesta
					IEnumerable<IGrouping<object, object>> chartSerie = this.ItemsSource.OfType<object>().GroupBy(a => pInfoSerieMember.GetValue(a, null));

					// Grouping uses the key's Equals; a null key is a valid group whose series
					// gets a null DisplayName.
					if (chartSerie.Count() == 1)
					{
						//crea un'unica serie
						serie = GenerateSerie(diagram, this.ChartType);
						this.EnsureFormatting(serie, formatInfo);
						diagram.Series.Add(serie);
						serie.DataSource = this.ItemsSource;
					}
					else
					{
						//crea delle serie in base al raggruppamento richiesto
						foreach (var singleSerie in chartSerie)
						{
							serie = GenerateSerie(diagram, this.ChartType);
							serie.DisplayName = singleSerie.Key?.ToString();
							this.EnsureFormatting(serie, formatInfo);
							diagram.Series.Add(serie);
							// Each grouped series binds to its own materialized list of rows
							// instead of the whole source.
							serie.DataSource = singleSerie.ToList();
						}
					}
				}

				// The diagram is attached only after all its series are added. The following label
				// pass then sets every series, including those GenerateSerie left without labels,
				// to ShowLabel.
				this.mDXChart.Diagram = diagram;
				this.EnsureLabelVisibility();
			}
		}

		/// <summary>
		/// Crea il diagramma base su cui appoggiare la serie
		/// </summary>
		/// <returns></returns>
		private Diagram CreateDiagram(FormatInfo formatInfo)
		{
			//verifica se il diagramma scelto è compatibile
			DiagramType diagramType = CheckDiagramTypeCompatibility();

			if (diagramType == DiagramType.NoCompatibility)
			{
				throw new Exception("serie non compatibili");
			}

			Diagram retValue = null;

			switch (diagramType)
			{
				case DiagramType.Simple2D:
					retValue = new SimpleDiagram2D();
					break;
				case DiagramType.XYDiagram:
					// AutoSideMargins keeps the first and last arguments from sitting on the edges
					// of the X axis.
					var xyDiagram = new XYDiagram2D { AxisX = (new AxisX2D { WholeRange = new Range { AutoSideMargins = true } }) };
					if (!string.IsNullOrEmpty(TitleAxisX))
					{
						xyDiagram.AxisX.Title = new AxisTitle { Content = TitleAxisX, Foreground = ControlTheme.ThemedResources.FontColor };
					}
					xyDiagram.AxisY = new AxisY2D();
					if (!string.IsNullOrEmpty(TitleAxisY))
					{
						xyDiagram.AxisY.Title = new AxisTitle { Content = TitleAxisY, Foreground = ControlTheme.ThemedResources.FontColor };
					}
					string pattern = string.IsNullOrEmpty(formatInfo.Symbol) ? ("{V:N" + formatInfo.DecimalNumber.ToString() + "}") : (formatInfo.Symbol + " {V:N" + formatInfo.DecimalNumber.ToString() + "}");
					xyDiagram.AxisY.Label = new AxisLabel() { TextPattern = pattern };
					((Axis2D)(xyDiagram.AxisY)).CrosshairAxisLabelOptions = new CrosshairAxisLabelOptions() { Pattern = pattern };
					retValue = xyDiagram;
					break;
				case DiagramType.Radar:
					retValue = new RadarDiagram2D();
					break;
				case DiagramType.Polar:
					retValue = new PolarDiagram2D();
					break;
				case DiagramType.Simple3D:
					retValue = new SimpleDiagram3D();
					break;
				// In 3D the Y axis is created only when a title is set, and no value pattern is
				// applied to it.
				case DiagramType.XYDiagram3D:
					var xyDiagram3D = new XYDiagram3D { AxisX = (new AxisX3D { WholeRange = new Range { AutoSideMargins = true } }) };
					if (!string.IsNullOrEmpty(TitleAxisX))
					{
						xyDiagram3D.AxisX.Title = new AxisTitle { Content = TitleAxisX, Foreground = ControlTheme.ThemedResources.FontColor };
					}
					if (!string.IsNullOrEmpty(TitleAxisY))
					{
						xyDiagram3D.AxisY = new AxisY3D();
						xyDiagram3D.AxisY.Title = new AxisTitle { Content = TitleAxisY, Foreground = ControlTheme.ThemedResources.FontColor };
					}
					retValue = xyDiagram3D;
					break;
				default:
					retValue = null;
					break;
			}
			// The background is applied after the switch so that every diagram kind gets the same
			// brush.
			if (retValue != null)
			{
				retValue.Background = this.mBackground;
			}
			return retValue;
		}

		/// <summary>
		/// Il tipo di grafico richiesto dall'utente è compatibile con la serie di valori richiesta
		/// </summary>
		private DiagramType CheckDiagramTypeCompatibility()
		{
			switch (this.ChartType)
			{
				case ChartType.Pie:
				case ChartType.Donut:
					return DiagramType.Simple2D;
				case ChartType.Area:
				case ChartType.SplineArea:
				case ChartType.Bar:
				case ChartType.Column:
				case ChartType.Line:
				case ChartType.Spline:
				case ChartType.StackedArea:
				case ChartType.StackedSplineArea:
				case ChartType.StackedBar:
				case ChartType.StackedColumn:
				case ChartType.StackedLine:
				case ChartType.FullStackedSplineArea:
				case ChartType.FullStackedArea:
				case ChartType.FullStackedBar:
				case ChartType.FullStackedColumn:
				case ChartType.FullStackedLine:
				case ChartType.StepLine:
					return DiagramType.XYDiagram;
				case ChartType.RadarArea:
				case ChartType.RadarLine:
				case ChartType.RadarPoint:
					return DiagramType.Radar;
				case ChartType.PolarArea:
				case ChartType.PolarLine:
				case ChartType.PolarPoint:
					return DiagramType.Polar;
				case ChartType.Pie3D:
				case ChartType.Donut3D:
					return DiagramType.Simple3D;
				case ChartType.Area3D:
				case ChartType.Bar3D:
				case ChartType.Manhattan3D:
				case ChartType.StackedArea3D:
				case ChartType.FullStackedArea3D:
					return DiagramType.XYDiagram3D;
				default:
					return DiagramType.NoCompatibility;
			}
		}

		/// <summary>
		/// Creazione della serie
		/// </summary>
		/// <param name="diagram"></param>
		/// <param name="type"></param>
		private Series GenerateSerie(Diagram diagram, ChartType type)
		{
			//definire la serie da generare
			Series serie = null;

			switch (type)
			{
				case ChartType.Pie:
				case ChartType.Donut:
					serie = new PieSeries2D
					{
						HoleRadiusPercent = this.ChartType == ChartType.Donut ? 60.00 : 0.00,
						Model = new BorderlessFlatPie2DModel()
					};
					break;

				case ChartType.Area:
					serie = new AreaSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						Transparency = 0.7,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.SplineArea:
					serie = new SplineAreaSeries2D
					{
						LineTension = 0.8,
						MarkerVisible = true,
						MarkerSize = 5,
						Transparency = 0.7,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.Bar:
					serie = new BarSideBySideSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					break;

				// The Column variants reuse the bar series classes and rotate the whole XY
				// diagram, so bars and columns differ only in orientation.
				case ChartType.Column:
					serie = new BarSideBySideSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					((XYDiagram2D)diagram).Rotated = true;
					break;

				case ChartType.Line:
					serie = new LineSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.Spline:
					serie = new SplineSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.StackedArea:
					serie = new AreaStackedSeries2D
					{
						Transparency = 0.7
					};
					break;

				case ChartType.StackedSplineArea:
					serie = new SplineAreaStackedSeries2D
					{
						LineTension = 0.8,
						Transparency = 0.7
					};
					break;

				case ChartType.StackedBar:
					serie = new BarSideBySideStackedSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					break;

				case ChartType.StackedColumn:
					serie = new BarSideBySideStackedSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					((XYDiagram2D)diagram).Rotated = true;
					break;

				case ChartType.StackedLine:
					serie = new LineStackedSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.FullStackedSplineArea:
					serie = new SplineAreaFullStackedSeries2D
					{
						LineTension = 0.8,
						Transparency = 0.7
					};
					break;

				case ChartType.FullStackedArea:
					serie = new AreaFullStackedSeries2D
					{
						Transparency = 0.7
					};
					break;

				case ChartType.FullStackedBar:
					serie = new BarFullStackedSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					break;

				case ChartType.FullStackedColumn:
					serie = new BarFullStackedSeries2D
					{
						Model = new SimpleBar2DModel(),
						PointAnimation = new Bar2DGrowUpAnimation()
					};
					((XYDiagram2D)diagram).Rotated = true;
					break;

				case ChartType.FullStackedLine:
					serie = new LineFullStackedSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.StepLine:
					serie = new LineStepSeries2D
					{
						MarkerVisible = true,
						MarkerSize = 5,
						PointAnimation = new Marker2DSlideFromTopAnimation()
					};
					break;

				case ChartType.RadarArea:
					serie = new RadarAreaSeries2D
					{
						Transparency = 0.7
					};
					((RadarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.RadarLine:
					serie = new RadarLineSeries2D();
					((RadarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.RadarPoint:
					serie = new RadarPointSeries2D();
					((RadarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.PolarArea:
					serie = new PolarAreaSeries2D();
					((PolarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.PolarLine:
					serie = new PolarLineSeries2D();
					((PolarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.PolarPoint:
					serie = new PolarPointSeries2D();
					((PolarDiagram2D)diagram).RotationDirection = CircularDiagramRotationDirection.Clockwise;
					break;

				case ChartType.Pie3D:
				case ChartType.Donut3D:
					serie = new PieSeries3D
					{
						HoleRadiusPercent = type == ChartType.Donut3D ? 50 : 0,
						DepthTransform = 0.7,
						Model = type == ChartType.Donut3D ? new CirclePie3DModel() : (Pie3DModel)new SemiCirclePie3DModel()
					};

					break;

				case ChartType.Area3D:
					serie = new AreaSeries3D();
					break;

				case ChartType.Bar3D:
					serie = new BarSideBySideSeries3D();
					break;

				case ChartType.Manhattan3D:
					serie = new BarSeries3D();
					// Manhattan bars are laid out by spacing settings on the diagram itself, not
					// on the series.
					XYDiagram3D xyd = (XYDiagram3D)diagram;
					xyd.BarDistance = 0.3;
					xyd.BarDistanceFixed = 5;
					xyd.SeriesDistance = 1.00;
					break;
				case ChartType.StackedArea3D:
					serie = new AreaStackedSeries3D();
					break;
				case ChartType.FullStackedArea3D:
					serie = new AreaFullStackedSeries3D();
					break;
			}
			if (serie != null)
			{
				// Binds argument and value to the DisplayMember and ValueMember property names.
				// Series deriving from CircularLineSeries2D keep labels off and get no SeriesLabel
				// from here; all other series get a label with a connector, shown according to
				// ShowLabel.
				serie.ArgumentDataMember = DisplayMember;
				serie.ValueDataMember = ValueMember;
				// tutto falso per poi controllare l'etichetta a fondo pagina
				serie.LabelsVisibility = false;
				if (!typeof(CircularLineSeries2D).IsAssignableFrom(serie.GetType()))
				{
					serie.LabelsVisibility = this.ShowLabel;
					serie.Label = new SeriesLabel { ConnectorVisible = true };
				}
			}
			return serie;
		}

		/// <summary>
		/// Builds the chart only when all of these hold: the source is an IList whose runtime type
		/// is generic (arrays fail this), both member names are set, the template and container
		/// settings exist, and both properties are found on the row type. Otherwise it returns
		/// silently and keeps the previous diagram.
		/// </summary>
		private void EnsureChartDiagram()
		{
			System.Collections.IList loItems = (this.ItemsSource as System.Collections.IList);
			if (loItems != null && !string.IsNullOrEmpty(this.ValueMember) && !string.IsNullOrEmpty(this.DisplayMember) && this.mContainerSettings != null && this.mDXChart != null && loItems.GetType().IsGenericType)
			{
				Type rowType = TypeHelper.GetRowType(loItems);
				PropertyInfo pInfo = ReflectionHelper.GetProperty(rowType, this.DisplayMember);
				PropertyInfo pInfoVal = ReflectionHelper.GetProperty(rowType, this.ValueMember);
				if (pInfo != null && pInfoVal != null)
				{
					PropertyInfo pInfoSerieMember = null;
					if (!string.IsNullOrEmpty(SerieMember))
					{
						pInfoSerieMember = ReflectionHelper.GetProperty(rowType, SerieMember);
					}
					FormatInfo formatInfo = null;
					// With no FormatInfoName set, the type of the first row's value picks a name;
					// a decimal value, for example, gives "Valuta". Writing the dependency
					// property keeps that choice for later rebuilds, and an empty list or a null
					// first value leaves the name empty.
					if (string.IsNullOrEmpty(this.FormatInfoName) && loItems.Count > 0)
					{
						object currentValue = pInfoVal.GetValue(loItems[0]);
						if (currentValue != null)
						{
							switch (DBHelper.GetDbColumnType(currentValue.GetType()))
							{
								case DataType.Date:
									FormatInfoName = "Data";
									break;
								case DataType.Decimal:
									FormatInfoName = "Valuta";
									break;
								case DataType.Double:
									FormatInfoName = "Numerico";
									break;
								case DataType.Int:
									FormatInfoName = "Intero";
									break;
							}
						}
                    }
					// A name missing from FormatInfoList falls back to a default FormatInfo, so
					// GenerateChart always receives a non-null format.
					if (!string.IsNullOrEmpty(this.FormatInfoName) && mContainerSettings.FormatInfoList.Contains(FormatInfoName))
					{
						formatInfo = mContainerSettings.FormatInfoList[FormatInfoName];
					}
					else
					{
						formatInfo = new FormatInfo();
					}
					GenerateChart(pInfoSerieMember, formatInfo);
				}
			}
		}

		/// <summary>
		/// Sets legend visibility and the label, legend, tooltip and crosshair patterns for the
		/// chart family. It relies on the Legend created in OnApplyTemplate and does nothing for
		/// series without a SeriesLabel.
		/// </summary>
		private void EnsureFormatting(Series serie, FormatInfo formatInfo)
		{
			SeriesLabel seriesLabel = serie.Label;
			if (seriesLabel != null)
			{
				switch (this.ChartType)
				{
					case ChartType.Pie:
					case ChartType.Donut:
					case ChartType.Pie3D:
					case ChartType.Donut3D:
						// Pie labels show each slice's share with two decimals ({VP:P2}). The
						// legend shows the argument and value, for example "{A}: ${V:N2}" for
						// Symbol "$" and two decimals, with no space after the symbol.
						this.mDXChart.Legend.Visibility = this.ShowLegend ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
						serie.ToolTipPointPattern = "{A}";
						if (string.IsNullOrEmpty(formatInfo.Symbol))
						{
							serie.LegendTextPattern = "{A}: {V:N" + formatInfo.DecimalNumber.ToString() + "}";
							seriesLabel.TextPattern = "{VP:P2}";
						}
						else
						{
							serie.LegendTextPattern = "{A}: " + formatInfo.Symbol + "{V:N" + formatInfo.DecimalNumber.ToString() + "}";
							seriesLabel.TextPattern = "{VP:P2}";
						}
						break;

					case ChartType.Area:
					case ChartType.SplineArea:
					case ChartType.Bar:
					case ChartType.Column:
					case ChartType.Line:
					case ChartType.Spline:
					case ChartType.StackedArea:
					case ChartType.StackedSplineArea:
					case ChartType.StackedBar:
					case ChartType.StackedColumn:
					case ChartType.StackedLine:
					case ChartType.FullStackedSplineArea:
					case ChartType.FullStackedArea:
					case ChartType.FullStackedBar:
					case ChartType.FullStackedColumn:
					case ChartType.FullStackedLine:
					case ChartType.StepLine:
						this.mDXChart.Legend.Visibility = this.ShowLegend ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
						// This cast holds because only 2D XY series reach this group.
						var xySeries = (DevExpress.Xpf.Charts.XYSeries2D)serie;
						if (string.IsNullOrEmpty(formatInfo.Symbol))
						{
							seriesLabel.TextPattern = "{V:N" + formatInfo.DecimalNumber.ToString() + "}";
							xySeries.CrosshairLabelPattern = "{A}: {V:N" + formatInfo.DecimalNumber.ToString() + "}";
						}
						else
						{
							seriesLabel.TextPattern = formatInfo.Symbol + " {V:N" + formatInfo.DecimalNumber.ToString() + "}";
							xySeries.CrosshairLabelPattern = "{A}: " + formatInfo.Symbol + " {V:N" + formatInfo.DecimalNumber.ToString() + "}";
						}
						break;
					case ChartType.RadarArea:
					case ChartType.RadarLine:
					case ChartType.RadarPoint:
					case ChartType.PolarArea:
					case ChartType.PolarLine:
					case ChartType.PolarPoint:
						// Radar and polar charts always hide the legend, whatever ShowLegend says.
						this.mDXChart.Legend.Visibility = System.Windows.Visibility.Collapsed;
						break;
					case ChartType.Area3D:
					case ChartType.Bar3D:
					case ChartType.Manhattan3D:
					case ChartType.StackedArea3D:
					case ChartType.FullStackedArea3D:
						this.mDXChart.Legend.Visibility = this.ShowLegend ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
						var xySeries3D = (DevExpress.Xpf.Charts.XYSeries3D)serie;
						if (string.IsNullOrEmpty(formatInfo.Symbol))
						{
							serie.ToolTipPointPattern = "{A}: {V:N" + formatInfo.DecimalNumber.ToString() + "}";
							seriesLabel.TextPattern = "{V:N" + formatInfo.DecimalNumber.ToString() + "}";
						}
						else
						{
							serie.ToolTipPointPattern = "{A}: " + formatInfo.Symbol + " {V:N" + formatInfo.DecimalNumber.ToString() + "}";
							seriesLabel.TextPattern = formatInfo.Symbol + " {V:N" + formatInfo.DecimalNumber.ToString() + "}";
						}
						break;
				}
			}
		}

		/// <summary>
		/// Applica la visibilità delle etichette se richiesto
		/// </summary>
		private void EnsureLabelVisibility()
		{
			if (mDXChart != null && mDXChart.Diagram != null)
			{
				foreach (Series serie in this.mDXChart.Diagram.Series)
				{
                    serie.LabelsVisibility = this.ShowLabel;
                }
			}
		}

		/// <summary>
		/// Applica la descrizione richiesta al grafico
		/// </summary>
		private void EnsureDescription()
		{
			if (this.mDXChart == null)
			{
				return;
			}

			if (string.IsNullOrEmpty(this.Description))
			{
				this.mDXChart.Titles.Clear();
			}
			else
			{
				if (this.mDXChart.Titles.Count > 0)
				{
					this.mDXChart.Titles.Clear();
				}
				this.mDXChart.Titles.Add(new Title { Content = this.Description });
			}
		}

        /// <summary>
        /// ControlDescriptor
        /// </summary>
        private void EnsureControlDescriptor()
        {
            var controlDescriptor = ControlDescriptor;
            if (controlDescriptor != null)
            {
                this.ChartType = controlDescriptor.ChartType;
                this.IsHitInfoEnabled = controlDescriptor.IsSelectionEnabled;
                ((INotifyPropertyChanged)controlDescriptor).PropertyChanged += this.ESChart_ControlDescriptor_PropertyChanged;
            }
        }

		/// <summary>
		/// Gestione eventi da control descriptor
		/// </summary>
		private void ESChart_ControlDescriptor_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(() =>
			{
				switch (e.PropertyName)
				{
					case nameof(ChartControlDescriptor.ChartType):
						// The sender check ignores notifications from a descriptor that is no
						// longer assigned to this control.
						if (this.ControlDescriptor != null && sender == this.ControlDescriptor)
						{
							this.ChartType = this.ControlDescriptor.ChartType;
						}
						break;
					case nameof(ChartControlDescriptor.IsSelectionEnabled):
						if (this.ControlDescriptor != null && sender == this.ControlDescriptor)
						{
							this.IsHitInfoEnabled = this.ControlDescriptor.IsSelectionEnabled;
						}
						break;
				}
			}), DispatcherPriority.Background, this.CancellationToken);
		}

		#endregion
		#region Resources

		/// <summary>
		/// Inizializza le risorse per la modalità corrente
		/// </summary>
		private void InitResources()
		{
			if (WpfUtility.IsSystemDefaultOrNull(this, BackgroundProperty))
			{
				this.mBackground = WpfUtility.SafeFindResource<Brush>(this, "Control.Background");
			}
			else
			{
				this.mBackground = this.Background;
			}

			this.mCrosshairBrush = WpfUtility.SafeFindResource<Brush>(this, "Control.Border");
		}
		#endregion

		#region Events
		/// <summary>
		/// mDXChart must be found before anything else, since every later step depends on it. Event
		/// handlers and container settings are wired only outside design mode.
		/// </summary>
		public override void OnApplyTemplate()
		{
			this.mDXChart = this.Template.FindName("PART_DXChart", this) as ChartControl;
			base.OnApplyTemplate();

			if (!WpfUtility.IsDesignMode(this))
			{
				WpfUtility.InitCommandReceiver(this, mBehaviour);
				this.mContainerSettings = mBehaviour.GetContainerSettings();
				if (this.mDXChart != null)
				{
					this.mDXChart.Focusable = false;
					this.mDXChart.MouseLeftButtonDown += this.mDXChart_MouseLeftButtonDown;
					this.mDXChart.CustomDrawSeriesPoint += this.mDXChart_CustomDrawSeriesPoint;
				}
			}				

			if (this.mDXChart != null)
			{
				this.mDXChart.Background = mBackground;
				this.mDXChart.BorderThickness = new Thickness(0);
				this.mDXChart.CrosshairEnabled = true;
				this.mDXChart.Legend = new Legend();
				this.mDXChart.CrosshairOptions = new CrosshairOptions()
				{
					HighlightPoints = false,					
					ArgumentLineBrush = this.mCrosshairBrush,
					ValueLineBrush = this.mCrosshairBrush,
					ShowArgumentLabels = true,
					ShowCrosshairLabels = true,
					ShowValueLabels = true
				};
				
				this.mDXChart.AnimationMode = ChartAnimationMode.OnLoad;

				// An existing chart theme is kept only if it already matches the app theme;
				// otherwise Office2019Black is used for "Dark" and Office2019Colorful for
				// everything else.
				Theme theme = ThemeManager.GetTheme(mDXChart);
				if (ControlTheme.Instance.ThemeName == "Dark")
				{
					if (theme == null || theme.Name != "Office2019Black")
					{
						theme = Theme.Office2019Black;
					}
				}
				else
				{
					if (theme == null || theme.Name != "Office2019Colorful")
					{
						theme = Theme.Office2019Colorful;
					}
				}
				ThemeManager.SetTheme(this.mDXChart, theme);
			}
			// EnsureChartDiagram has to run after the Legend is created above, because
			// EnsureFormatting writes to mDXChart.Legend.
			this.EnsureColorPalette();
			this.EnsureControlDescriptor();
			this.EnsureDescription();
			this.EnsureChartDiagram();
			this.EnsureVisualState();
		}

		/// <summary>
		/// Applica una palette di colori rotating
		/// </summary>
		private void EnsureColorPalette()
		{
			if (this.mDXChart != null)
			{
				ColorList list = ControlTheme.ThemedResources.ChartPalette;
				CustomPalette palette = new CustomPalette();
				list.ForEach(a =>
				{
					palette.Colors.Add(a);
				});
				this.mDXChart.Palette = palette;
			}
		}

		/// <summary>
		/// Applica lo stile corrente ai controllo interni
		/// </summary>
		private void EnsureVisualState()
		{
			if (this.mDXChart != null)
			{
				this.mDXChart.Background = this.mBackground;
				if (this.mDXChart.Diagram != null)
				{
					this.mDXChart.Diagram.Background = this.mBackground;
				}
			}
		}

		/// <summary>
		/// Hit-tests the click and, when it lands on a point, makes that point's Tag the
		/// SelectedItem. Clicking the item that is already selected changes nothing, because the
		/// value is unchanged and the property callback does not fire.
		/// </summary>
		private void mDXChart_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.IsHitInfoEnabled)
			{
				ChartHitInfo chartHit = this.mDXChart.CalcHitInfo(e.GetPosition(this));
				if (chartHit.InSeries)
				{
					if (chartHit.SeriesPoint != null)
					{
						//il tag è stato valorizzato come quando ho creato il datasource della serie.
						//In questo modo ho anche una tracciabilità funzionale tra grafico e dato
						object item = chartHit.SeriesPoint.Tag;
						//selezione dell'elemento corrente
						this.SetValue(SelectedItemProperty, item);
						this.RaiseEvent(e);
						
					}
				}
			}
		}

		/// <summary>
		/// Recolours only the selected point, using the themed ControlBorder brush, which must be a
		/// SolidColorBrush for the cast to work. While the pointer is over a series, only the point
		/// under the pointer can be recoloured, so the selected point loses its highlight while
		/// another point is hovered.
		/// </summary>
		private void mDXChart_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
		{
			if (this.HighlightSelectedItem)
			{
				ChartHitInfo chartHit = this.mDXChart.CalcHitInfo(Mouse.GetPosition(this));
				if (chartHit.InSeries)
				{
					if (chartHit.SeriesPoint != null)
					{
						if (chartHit.SeriesPoint == e.SeriesPoint)
						{
							if (this.SelectedItem == chartHit.SeriesPoint.Tag)
								((CustomDrawSeriesEventArgs)(e)).DrawOptions.Color = (((SolidColorBrush)ControlTheme.ThemedResources.ControlBorder).Color);
						}
					}
				}
				else
				{
					if (this.SelectedItem != null)
					{
						if (e.SeriesPoint.Tag == this.SelectedItem)
						{
							((CustomDrawSeriesEventArgs)(e)).DrawOptions.Color = (((SolidColorBrush)ControlTheme.ThemedResources.ControlBorder).Color);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs both animations in one storyboard for 200 ms on the pie ExplodedDistance attached
		/// property. The old slice returns to 0, and the new slice toggles between 0 and 0.1, so a
		/// slice already at 0.1 goes back to 0.
		/// </summary>
		private void ShowSelected(SeriesPoint newSelected, SeriesPoint oldSelected)
		{
			Storyboard lobSB = new Storyboard();
			if (oldSelected != null)
			{
				DoubleAnimation lobDoubleAnimationResetExploded = new DoubleAnimation();
				lobDoubleAnimationResetExploded.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
				lobDoubleAnimationResetExploded.To = 0;
				lobSB.Children.Add(lobDoubleAnimationResetExploded);
				Storyboard.SetTarget(lobDoubleAnimationResetExploded, oldSelected);
				Storyboard.SetTargetProperty(lobDoubleAnimationResetExploded, new PropertyPath(PieSeries.ExplodedDistanceProperty));
			}
			double currentExplodedDist = DevExpress.Xpf.Charts.PieSeries.GetExplodedDistance(newSelected);
			DoubleAnimation lobDoubleAnimationExploded = new DoubleAnimation();
			lobDoubleAnimationExploded.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 200));
			lobDoubleAnimationExploded.To = currentExplodedDist > 0 ? 0 : 0.1;
			lobSB.Children.Add(lobDoubleAnimationExploded);
			Storyboard.SetTarget(lobDoubleAnimationExploded, newSelected);
			Storyboard.SetTargetProperty(lobDoubleAnimationExploded, new PropertyPath(PieSeries.ExplodedDistanceProperty));
			lobSB.Begin();
		}

		/// <summary>
		/// Gives the inner chart an explicit size equal to this control's new render size on every
		/// resize.
		/// </summary>
		protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
		{
			base.OnRenderSizeChanged(sizeInfo);
			if (mDXChart != null)
			{
				this.mDXChart.Width = sizeInfo.NewSize.Width;
				this.mDXChart.Height = sizeInfo.NewSize.Height;
			}
		}
		#endregion
	}
}
