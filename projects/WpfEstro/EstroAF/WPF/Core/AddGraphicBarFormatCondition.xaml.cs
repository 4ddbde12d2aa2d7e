/*
 * Builds a conditional-format rule that draws a graphic bar: the user picks an integer property
 * and colours for the bar, the text and the background, and a live preview shows the result. The
 * host must call Init after construction. Init fills the combos, can preselect an existing
 * condition, and only then hooks the colour handlers and draws the preview once. OnInitialized
 * wires OK and Cancel, which report to ParentContainer through ChildResult. OK first stores Result
 * built from the current selections. Dispose unhooks the handlers and drops the lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// UserControl di sistema per l'aggiunta di una regola di formattazione condizionale (barra grafica)
    /// </summary>
    public partial class AddGraphicBarFormatCondition : UserControl, IDialogControl, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Descriptors left after Init passes the three integer types to FilterNumericType. They
        /// are the source of the property combo items.
        /// </summary>
        private List<PropertyDescriptor> mEntityPropertyDescriptors;
        /// <summary>
        /// Numeric format definitions looked up by property name in UpdateFormatInfoOnSample to
        /// build the sample number text.
        /// </summary>
        private List<NumericFormats> mNumericFormats;

        #endregion Private fields

        #region constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        public AddGraphicBarFormatCondition()
        {
            InitializeComponent();
        }

        #endregion constructors

        #region Public fields

        /// <summary>
        /// Risultato
        /// </summary>
        public AddGraphicBarFormatConditionResult Result { get; private set; }

        #endregion Public fields

        #region init

        /// <summary>
        /// Eseguito in seguito all'inizializzazione dell'UC
        /// Aggancia gli eventi
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // In design mode no handlers are attached, so the buttons and initial focus do nothing
            // in the designer.
            if(!WpfUtility.IsDesignMode(this))
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;
                this.Loaded += AddGraphicBarFormatCondition_Loaded;
            }
        }

        private void AddGraphicBarFormatCondition_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so focus moves to the property combo only on the first
            // Loaded, even if the control is loaded again later.
            this.Loaded -= AddGraphicBarFormatCondition_Loaded;
            cbxProperty.Focus();
        }

        /// <summary>
        /// Chiusura UC annullamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the host having assigned ParentContainer. False tells it the dialog was
            // cancelled and Result stays unset.
            this.ParentContainer.ChildResult = false;
        }

        /// <summary>
        /// Assegnazione del Result e chiusura
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK is refused while no ComboItem is selected as property, and focus returns there.
            // The colour combos need no check because Init preselects their first item.
            if (!(cbxProperty.SelectedItem is ComboItem))
            {
                cbxProperty.Focus();
                return;
            }
            Result = GetResult();
            this.ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Ottiene il result finale
        /// </summary>
        /// <returns></returns>
        private AddGraphicBarFormatConditionResult GetResult()
        {
            AddGraphicBarFormatConditionResult rsl = new AddGraphicBarFormatConditionResult();
            // The property is stored by the item's Text. InitUI uses the same Text to find the
            // item when editing an existing condition.
            rsl.Property = ((ComboItem)cbxProperty.SelectedItem).Text;
            // DataValue holds the enum's integer value, since InitUI assigns it through an int
            // cast.
            rsl.BarColor = (FormatColorsEnum)cbxBar.DataValue;
            rsl.Foreground = (FormatColorsEnum)cbxForeground.DataValue;
            rsl.Background = (FormatColorsEnum)cbxBackground.DataValue;
            return rsl;
        }

        #endregion init

        #region public methods

        /// <summary>
        /// Inizializza i controlli
        /// </summary>
        /// <param name="entityPropertyDescriptors"></param>
        /// <param name="numericFormats"></param>
        /// <param name="condition"></param>
        internal void Init(List<PropertyDescriptor> entityPropertyDescriptors, List<NumericFormats> numericFormats, UserFormatCondition condition = null)
        {
            // Properties of other types are never offered in the combo.
            mEntityPropertyDescriptors = FormatConditionDialogHelper.FilterNumericType(entityPropertyDescriptors, new[] { typeof(Int16), typeof(Int32), typeof(Int64) });
            mNumericFormats = numericFormats;
            // Hooked before ItemsSource is set, so selections made while loading items or by
            // InitUI also refresh the sample number format. mNumericFormats is already assigned at
            // this point.
            cbxProperty.SelectionChanged += CbxProperty_SelectionChanged;
            cbxProperty.ItemsSource = FormatConditionDialogHelper.CreatePropertyEnumCollection(mEntityPropertyDescriptors);
            ((IControlBinding)cbxProperty).IsDataBindingInitialized = true;

            // Each colour combo gets its own freshly built collection, ordered by
            // ColorNameConverter. After sorting, its first item is preselected as the default.
            ColorNameConverter cnt = new ColorNameConverter();
            EnumCollection<ComboItem> colorItems = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            colorItems = cnt.SortCollection(colorItems);            
            cbxBar.ItemsSource = colorItems;
            cbxBar.SelectedItem = colorItems[0];
            ((IControlBinding)cbxBar).IsDataBindingInitialized = true;

            colorItems = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            colorItems = cnt.SortCollection(colorItems);
            cbxForeground.ItemsSource = colorItems;
            cbxForeground.SelectedItem = colorItems[0];
            ((IControlBinding)cbxForeground).IsDataBindingInitialized = true;

            colorItems = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            colorItems = cnt.SortCollection(colorItems);
            cbxBackground.ItemsSource = colorItems;
            cbxBackground.SelectedItem = colorItems[0];
            ((IControlBinding)cbxBackground).IsDataBindingInitialized = true;

            // An existing condition replaces the default selections just made.
            if (condition != null)
                InitUI(condition);

            // Colour handlers are attached only after defaults and InitUI values are in place, so
            // programmatic assignments do not redraw the preview repeatedly. The single call below
            // draws it once.
            cbxBar.SelectionChanged += ColorComboBox_SelectionChanged;
            cbxForeground.SelectionChanged += ColorComboBox_SelectionChanged;
            cbxBackground.SelectionChanged += ColorComboBox_SelectionChanged;

            UpdateSampleText();
            // The sample text box is two units taller than the themed content height.
            tbxSample.Height = ControlTheme.ThemedResources.ContentHeight + 2d;
        }

        /// <summary>
        /// Aggiorna il testo di esempio in base alla selezione della proprietà
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbxProperty_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateFormatInfoOnSample();
        }

        /// <summary>
        /// Aggiorna il testo di esempio in base ai colori selezionati
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSampleText();
        }

        #endregion public methods

        /// <summary>
        /// Aggiorna il testo di esempio
        /// </summary>
        private void UpdateSampleText()
        {
            //applica il colore per la barra
            FormatColorsEnum color = (FormatColorsEnum)cbxBar.DataValue;
            // NotDefined means no bar, so the rectangle is filled transparent.
            if (color != FormatColorsEnum.NotDefined)
            {
                Color c = color.ToColor();
                // A horizontal gradient from (0,0) to (1,0) with two stops at 0.8 gives a hard
                // edge. The colour fills the first 80% of the width and the last 20% is
                // transparent, so the preview shows a bar filled to 80%.
                LinearGradientBrush brush = new LinearGradientBrush(new GradientStopCollection() {
                    new GradientStop(c,0),
                    new GradientStop(c,0.8),
                    new GradientStop(Colors.Transparent,0.8),
                    new GradientStop(Colors.Transparent,1)
                }, new System.Windows.Point(0, 0), new System.Windows.Point(1, 0));
                rectSample.Fill = brush;
            }
            else
            {
                rectSample.Fill = Brushes.Transparent;
            }
            //applica il colore per il testo
            color = (FormatColorsEnum)cbxForeground.DataValue;
            // An undefined text colour falls back to the theme font colour rather than becoming
            // transparent.
            if (color != FormatColorsEnum.NotDefined)
            {
                tbxSample.Foreground = color.ToBrush();
            }
            else
            {
                tbxSample.Foreground = ControlTheme.ThemedResources.FontColor;
            }
            //applica il colore di sfondo
            color = (FormatColorsEnum)cbxBackground.DataValue;
            if (color != FormatColorsEnum.NotDefined)
            {
                bordSample.Background = color.ToBrush();
            }
            else
            {
                bordSample.Background = Brushes.Transparent;
            }
        }

        /// <summary>
        /// Aggiorna la text sample in base alla proprietà selezionata e al format
        /// </summary>
        private void UpdateFormatInfoOnSample()
        {
            object selectedItem = cbxProperty.SelectedItem;
            ComboItem cbxItem = selectedItem as ComboItem;
            if (cbxItem != null)
            {
                // The combo text is matched to NumericFormats.Property ignoring case, and the
                // first match wins. With no match the sample text is left unchanged.
                var sampleFormat = mNumericFormats.FirstOrDefault(a => a.Property.ToLower() == cbxItem.Text.ToLower());

                if (sampleFormat != null)
                {
                    FormatInfo formatInfo = sampleFormat.FormatInfo;

                    // Example: Symbol "$", DecimalNumber 2 and separator "." give "$ 135.00". No
                    // symbol and DecimalNumber 0 give "135".
                    string sValue = "";
                    if (formatInfo != null && !string.IsNullOrEmpty(formatInfo.Symbol))
                    {
                        sValue = formatInfo.Symbol + " ";
                    }

                    sValue += "135";

                    // PadLeft on an empty string yields exactly DecimalNumber zeros.
                    if (formatInfo != null && formatInfo.DecimalNumber > 0)
                        sValue += formatInfo.NumberDecimalSeparator + "".PadLeft(formatInfo.DecimalNumber, '0');

                    tbxSample.Text = sValue;
                }
            }
        }

        /// <summary>
        /// Inizializza il control con una condizione già esistente
        /// </summary>
        /// <param name="condition"></param>
        private void InitUI(UserFormatCondition condition)
        {
            // The match is exact and case-sensitive. If the stored property is not among the
            // filtered items, nothing is selected and OK refuses until the user picks one.
            ComboItem itemProp = (cbxProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.Property);
            if (itemProp != null)
                cbxProperty.SelectedItem = itemProp;

            // Colour combos are positioned by the enum's integer value, the same form GetResult
            // casts back.
            cbxBar.DataValue = (int)condition.BarColor;
            cbxForeground.DataValue = (int)condition.ForegroundColor;
            cbxBackground.DataValue = (int)condition.BackgroundColor;
        }

        #region IDialogControl

        /// <summary>
        /// Container
        /// </summary>
        public IResult ParentContainer { get; set; }

        /// <summary>
        /// Testo da visualizzare sul titolo della window (se presente)
        /// </summary>
        public TextItem Caption
        {
            get
            {
                // Fixed caption. A new TextItem is created on each read.
                return new TextItem("Barra grafica");
            }
        }

        #endregion IDialogControl

        #region IDisposable

        /// <summary>
        /// Guards Dispose so the cleanup runs only once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Release resource
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Handlers and references are released only when called with true, which is what
                // IDisposable.Dispose passes.
                if (disposing)
                {
                    //libera le risorse
                    mEntityPropertyDescriptors = null;
                    mNumericFormats = null;
                    //sgancia gli eventi
                    this.Loaded -= AddGraphicBarFormatCondition_Loaded;
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    cbxProperty.SelectionChanged -= CbxProperty_SelectionChanged;
                    cbxBar.SelectionChanged -= ColorComboBox_SelectionChanged;
                    cbxForeground.SelectionChanged -= ColorComboBox_SelectionChanged;
                    cbxBackground.SelectionChanged -= ColorComboBox_SelectionChanged;

                    // After the explicit unhooks, remaining handlers in the visual tree and all
                    // bindings on this control are cleared.
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    System.Windows.Data.BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }

        #region " IDisposable Support "

        /// <summary>
        /// Explicit interface implementation, so callers must go through IDisposable to dispose the
        /// control.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion " IDisposable Support "

        #endregion IDisposable
    }
}
