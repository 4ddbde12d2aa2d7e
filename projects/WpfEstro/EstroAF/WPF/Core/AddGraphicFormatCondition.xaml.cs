/*
 * Builds a column-format rule from a chosen property, a font weight and text and background
 * colours. The host calls Init with the property descriptors and, when editing, an existing
 * condition that prefills the combos. OnInitialized wires OK and Cancel outside design mode. OK
 * requires both a property and a font weight, stores Result and sets ParentContainer.ChildResult
 * to true. Cancel sets it to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// UserControl di sistema per l'aggiunta di una regola di formattazione condizionale (grafica)
    /// </summary>
    public partial class AddGraphicFormatCondition : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Costruttore
        /// </summary>
        public AddGraphicFormatCondition()
        {
            InitializeComponent();
        }

        #region Public fields

        /// <summary>
        /// Risultato
        /// </summary>
        public AddGraphicFormatConditionResult Result { get; private set; }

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
            // Outside design mode only, so the designer instance has no button or focus behaviour.
            if (!WpfUtility.IsDesignMode(this))
            {
                BtnOk.Click += BtnOk_Click;
                BtnCancel.Click += BtnCancel_Click;
                this.Loaded += AddGraphicFormatCondition_Loaded;
            }
        }

        private void AddGraphicFormatCondition_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, so the property combo gets focus only on the first load.
            this.Loaded -= AddGraphicFormatCondition_Loaded;
            cbxProperty.Focus();
        }

        /// <summary>
        /// Chiusura UC annullamento
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Relies on the host having assigned ParentContainer. Result is left unset on cancel.
            this.ParentContainer.ChildResult = false;
        }        

        /// <summary>
        /// Assegnazione del Result e chiusura
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // OK is ignored without feedback until both property and font weight are chosen. The
            // colours always have a value because Init preselects them.
            if (cbxProperty.SelectedItem == null || cbxFont.SelectedItem == null)
                return;
            Result = GetResult();
            this.ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// Ottiene il result finale
        /// </summary>
        /// <returns></returns>
        private AddGraphicFormatConditionResult GetResult()
        {
            AddGraphicFormatConditionResult rsl = new AddGraphicFormatConditionResult();
            rsl.Property = ((ComboItem)cbxProperty.SelectedItem).Text;
            // The font weight is stored as the item's Text, which InitUI matches again when
            // editing.
            rsl.FontWeight = ((ComboItem)cbxFont.SelectedItem).Text;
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
        /// <param name="condition"></param>
        internal void Init(List<PropertyDescriptor> entityPropertyDescriptors, UserFormatCondition condition = null)
        {
            // Every property descriptor is offered, with no filtering by type.
            cbxProperty.ItemsSource = FormatConditionDialogHelper.CreatePropertyEnumCollection(entityPropertyDescriptors);
            ((IControlBinding)cbxProperty).IsDataBindingInitialized = true;

            // The font combo is built from the FontWeightFormatCondition enum and gets no default
            // selection, so the user or InitUI must choose one before OK works.
            cbxFont.ItemsSource = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FontWeightFormatCondition));
            ((IControlBinding)cbxFont).IsDataBindingInitialized = true;

            ColorNameConverter cnt = new ColorNameConverter();
            // Each colour combo gets its own collection, with its first item preselected as the
            // default.
            EnumCollection<ComboItem> foregroundColors = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            cnt.SortCollection(foregroundColors);
            cbxForeground.ItemsSource = foregroundColors;
            cbxForeground.SelectedItem = foregroundColors[0];
            ((IControlBinding)cbxForeground).IsDataBindingInitialized = true;

            EnumCollection<ComboItem> backgroundColors = FormatConditionDialogHelper.CreateEnumCollectionFromEnum(typeof(FormatColorsEnum));
            cnt.SortCollection(backgroundColors);
            cbxBackground.ItemsSource = backgroundColors;
            cbxBackground.SelectedItem = backgroundColors[0];
            ((IControlBinding)cbxBackground).IsDataBindingInitialized = true;

            // An existing condition overrides the defaults.
            if (condition != null)
                InitUI(condition);
        }

        /// <summary>
        /// Inizializza il control con una condizione già esistente
        /// </summary>
        /// <param name="condition"></param>
        private void InitUI(UserFormatCondition condition)
        {
            // Exact Text matches. An unmatched property or font weight leaves that combo empty,
            // which keeps OK blocked until the user chooses.
            ComboItem itemProp = (cbxProperty.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.Property);
            if (itemProp != null)
            {
                cbxProperty.SelectedItem = itemProp;
            }

            itemProp = (cbxFont.ItemsSource as EnumCollection<ComboItem>).FirstOrDefault(a => a.Text == condition.FontWeight);
            if (itemProp != null)
            {
                cbxFont.SelectedItem = itemProp;
            }

            // Colours are restored by the enum's integer value, which GetResult casts back to
            // FormatColorsEnum.
            cbxForeground.DataValue = (int)condition.ForegroundColor;
            cbxBackground.DataValue = (int)condition.BackgroundColor;
        }

        #endregion public methods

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
                // Fixed caption, created anew on each read.
                return new TextItem("Formattazione di colonna");
            }
        }

        #endregion IDialogControl

        #region IDisposable

        /// <summary>
        /// Ensures the cleanup in Dispose runs only once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Release resource
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.Loaded -= AddGraphicFormatCondition_Loaded;
                    BtnOk.Click -= BtnOk_Click;
                    BtnCancel.Click -= BtnCancel_Click;

                    // Only the button and Loaded handlers are unhooked explicitly. Remaining
                    // handlers in the visual tree and all bindings are then cleared in bulk.
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    System.Windows.Data.BindingOperations.ClearAllBindings(this);
                }

                disposedValue = true;
            }
        }

        #region " IDisposable Support "

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        #endregion " IDisposable Support "

        #endregion IDisposable
    }
}
