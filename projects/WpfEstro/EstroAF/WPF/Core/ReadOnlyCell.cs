/*
 * Shows one bound value as a read-only cell in a grid-view list row and keeps its text, check box,
 * image, colours and range bar in step with the row item, the column definition and the list's
 * format conditions. OnApplyTemplate finds the column's definition by the cell's position in its
 * GridViewRowPresenter, caches the template parts and subscribes to the row item and numeric
 * FormatInfo change events. Those events, the overridden Foreground, Background and FontWeight
 * callbacks and the IBindingCell members all funnel into EnsureText, EnsureVisualState and
 * EnsureForeground, which rebuild the visuals from the stored state. Most of this work is queued
 * on the cell's Dispatcher with the parent list's cancellation token, and Dispose unhooks every
 * subscription before clearing the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.DescriptorExt;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Cella in sola lettura
    /// </summary>
    public class ReadOnlyCell : ContentControl, INotifyPropertyChanged, IBindingCell, IDisposable
    {
        /// <summary>
        /// Points the default style key at this type so the theme style for ReadOnlyCell is
        /// applied, and hooks Foreground, Background and FontWeight so that changes reach the
        /// private copies used when the visuals are rebuilt. Background is given a null default
        /// here, which EnsureVisualState turns into a transparent border.
        /// </summary>
        static ReadOnlyCell()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ReadOnlyCell), new FrameworkPropertyMetadata(typeof(ReadOnlyCell)));
            ForegroundProperty.OverrideMetadata(typeof(ReadOnlyCell), new FrameworkPropertyMetadata(ForegroundProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnForegroundChanged), null));
            BackgroundProperty.OverrideMetadata(typeof(ReadOnlyCell), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnBackgroundPropertyChanged), null));
            FontWeightProperty.OverrideMetadata(typeof(ReadOnlyCell), new FrameworkPropertyMetadata(FontWeightProperty.DefaultMetadata.DefaultValue, new PropertyChangedCallback(OnFontWeightPropertyChanged), null));
        }

        /// <summary>
        /// Colore del testo
        /// </summary>
        private Brush mForeground = null;

        /// <summary>
        /// Colore di sfondo
        /// </summary>
        private Brush mBackground = null;

        /// <summary>
        /// Definition di origine
        /// </summary>
        private AbstractDefinition mDefinition;

        /// <summary>
        /// Info per la formattazione del testo del controllo
        /// </summary>
        protected FormatInfo mFormatInfo;

        /// <summary>
        /// Lista parenet
        /// </summary>
        private ESListView mParentList = null;

        /// <summary>
        /// Supporta lo stato 3 
        /// </summary>
        private bool mSupportThreeState;

        /// <summary>
        /// Pannello principale della cella
        /// </summary>
        private Panel mCellPanel = null;

        /// <summary>
        /// Text block della cella
        /// </summary>
        private TextBlock mPartTextBlockPart = null;

        /// <summary>
        /// Grid che contiene tutto 
        /// </summary>
        protected Grid mPartPanel = null; //contiene anche il rettangolo usato per il range

        /// <summary>
        /// Pannello principale del controllo di binding
        /// </summary>
        private Border mBorder = null;

        /// <summary>
        /// Arrow della cella
        /// </summary>
        private Path mArrow = null;

        /// <summary>
        /// Converter di binding
        /// </summary>
        private IValueConverter mConverter = null;

        /// <summary>
        /// Controllo se c'è stato un mouse up
        /// </summary>
        private bool mMouseUpTrap;

        /// <summary>
        /// Colours and font weight imposed by a format condition, set through
        /// IBindingCell.SetFormatConditionBrush. When present, its non-null members take precedence
        /// over mForeground, mBackground and mFontWeight.
        /// </summary>
        private FormatConditionAspect mFormatConditionAspect = null;

        /// <summary>
        /// Subscribes to DataContextChanged so that a recycled row container moves its
        /// PropertyChanged subscription from the old item to the new one.
        /// </summary>
        public ReadOnlyCell()
        {
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(ReadOnlyCell_DataContextChanged);
        }

        /// <summary>
        /// Peso del font
        /// </summary>
        private FontWeight mFontWeight = FontWeights.Normal;

        /// <summary>
        /// Comando notificato da changed del foreground
        /// </summary>
        private static void OnForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Brushes are compared by their ToString text rather than by reference. Two separate
            // SolidColorBrush instances that both print as "#FFFF0000" therefore count as
            // unchanged and skip the repaint. A change from null to null is also skipped, because
            // both strings stay null.
            ReadOnlyCell lSender = d as ReadOnlyCell;
            Brush newValue = e.NewValue as Brush;
            Brush oldValue = e.OldValue as Brush;
            string lNewValue = null;
            string lOldValue = null;
            if (newValue != null) lNewValue = newValue.ToString();
            if (oldValue != null) lOldValue = oldValue.ToString();
            if (lNewValue != lOldValue)
            {
                // Stores the brush before EnsureForeground runs, because EnsureForeground reads
                // mForeground rather than the dependency property.
                lSender.mForeground = newValue;
                lSender.EnsureForeground();
            }
        }

        /// <summary>
        /// Comando notificato da changed del background
        /// </summary>
        private static void OnBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Uses the same ToString comparison as the foreground callback. A background whose
            // printed colour is unchanged does not trigger a visual-state rebuild.
            ReadOnlyCell lSender = d as ReadOnlyCell;
            Brush newValue = e.NewValue as Brush;
            Brush oldValue = e.OldValue as Brush;
            string lNewValue = null;
            string lOldValue = null;
            if (newValue != null) lNewValue = newValue.ToString();
            if (oldValue != null) lOldValue = oldValue.ToString();
            if (lNewValue != lOldValue)
            {
                lSender.mBackground = newValue;
                // A background change rebuilds the whole visual state, because the border brush
                // also depends on row selection and any script colour.
                lSender.EnsureVisualState();
            }
        }

        /// <summary>
        /// Blocco cancellazione per la lista
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                // Reads the cached field rather than the ParentList property, so asking for the
                // token never starts a visual-tree lookup. Until the list has been resolved,
                // CancellationToken.None is returned.
                if (mParentList != null)
                {
                    return mParentList.CancellationToken;
                }
                return CancellationToken.None;
            }
        }

        /// <summary>
        /// Comando notificato da changed del Peso del font
        /// </summary>
        private static void OnFontWeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // FontWeight is a struct, so the unboxing casts are valid only while both values are
            // non-null FontWeight instances, as the dependency property provides.
            ReadOnlyCell lSender = d as ReadOnlyCell;
            FontWeight lNewValue = (FontWeight)e.NewValue;
            FontWeight lOldValue = (FontWeight)e.OldValue;
            if (lNewValue != lOldValue)
            {
                // The stored weight can still be overridden by a format condition's FontWeight
                // inside EnsureForeground.
                lSender.mFontWeight = lNewValue;
                lSender.EnsureForeground();
            }
        }

        public FormatInfo FormatInfo
        {
            get
            {
                return mFormatInfo;
            }
            set
            {
                // Reference comparison. Assigning the same FormatInfo instance again does not
                // refresh the text, but any different instance does, even one with identical
                // settings.
                if (mFormatInfo != value)
                {
                    mFormatInfo = value;
                    // The assigned FormatInfo replaces the column definition's own FormatInfo when
                    // numeric text is formatted in the Text getter.
                    EnsureText();
                }
            }
        }

        /// <summary>
        /// Comando per rendere disponibile una formattazione di testo diversa
        /// </summary>
        public bool ExternalFormatImposed { get; set; }

        /// <summary>
        /// Valore imposto da condizione
        /// </summary>
        public object ImposingValue { get; set; }

        /// <summary>
        /// invocato al change del dataContext
        /// </summary>
        private void ReadOnlyCell_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The sender is the cell itself. ColumnDefinition is null until OnApplyTemplate has
            // run, so a DataContext that arrives before the template is applied skips both blocks
            // below and is subscribed by OnApplyTemplate instead.
            var lReadOnlyCell = sender as ReadOnlyCell;
            if (lReadOnlyCell != null)
            {
                if (ColumnDefinition != null)
                {
                    // Re-evaluates the list's column conditions for the new row item, but only
                    // when the list exposes at least one format condition for this cell.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        if (ParentList != null && FormatConditions.Count > 0)
                        {
                            ParentList.VerifyColumnConditionOnRow(ItemContainer);
                        }
                    }, CancellationToken);
                }
            }
            // Action columns display no bound value, so they neither track the row item's property
            // changes nor refresh their text.
            if (ColumnDefinition != null && ColumnDefinition.Type != typeof(ActionDefinition))
            {
                INotifyPropertyChanged lOldValue = e.OldValue as INotifyPropertyChanged;
                if (lOldValue != null)
                {
                    // Detaches from the previous item first. Without this, a reused container
                    // would keep repainting itself for an item it no longer shows.
                    lOldValue.PropertyChanged -= DataContext_PropertyChanged;
                }

                INotifyPropertyChanged lContext = e.NewValue as INotifyPropertyChanged;
                if (lContext != null)
                {
                    lContext.PropertyChanged += DataContext_PropertyChanged;
                    // The text is refreshed only when the new item implements
                    // INotifyPropertyChanged. Any other new DataContext keeps the old text until a
                    // later refresh.
                    EnsureText();
                }
            }
        }

        /// <summary>
        /// Aggiorna il valore del testo in maniera asincrona
        /// </summary>
        private void EnsureDataContextValueChanged()
        {
            // Queues the text refresh at Input priority on the cell's dispatcher, which suits
            // PropertyChanged events raised off the UI thread. A cancelled list token can drop the
            // pending refresh.
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                EnsureText();
            }, DispatcherPriority.Input, CancellationToken);
        }

        /// <summary>
        /// Quando cambia una property del datacontext
        /// </summary>
        private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the property this column binds to refreshes the text. The condition
            // check below, by contrast, runs after a change to any property of the row item.
            if (e.PropertyName == ColumnDefinition.RealBindingName)
            {
                EnsureDataContextValueChanged();
            }
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                if (ParentList != null)
                {
                    var lFormatConditions = FormatConditions;
                    if (lFormatConditions.Count > 0)
                    {
                        // Only the first RangeCondition is used. Its bounds are recomputed with
                        // the new value, and the row's conditions are verified only in the
                        // completion callback, so the check sees the updated bounds.
                        var lRangeCondition = lFormatConditions.OfType<RangeCondition>().FirstOrDefault();
                        if (lRangeCondition != null)
                        {
                            ParentList.UpdateRangeConditionBounds(Value, lRangeCondition, () =>
                            {
                                ParentList.VerifyColumnConditionOnRow(ItemContainer);
                            });
                        }
                        else
                        {
                            ParentList.VerifyColumnConditionOnRow(ItemContainer);
                        }
                    }
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Testo del controllo: F.to la configurazione del controllo
        /// </summary>
        public string Text
        {
            get
            {
                // In the designer, formatting comes from DesignerSupport's named FormatInfo
                // entries instead of the list's settings. Each definition type is tested in order,
                // and the first match wins.
                if (WpfUtility.IsDesignMode(this))
                {
                    if (mDefinition is DecimalDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Valuta"]);
                    }
                    if (mDefinition is IntegerDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Intero"]);
                    }
                    if (mDefinition is DoubleDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Numerico"]);
                    }
                    if (mDefinition is DateDefinition)
                    {
                        return WpfUtility.FormatValue((ValueType)Value, DesignerSupport.Current.FormatInfo["Data"]);
                    }
                    if (mDefinition is ComboDefinition)
                    {
                        // In design mode a combo cell shows the text of its first item, or an
                        // empty string when the combo has no items.
                        var lComboItem = ((ComboDefinition)mDefinition).Items.FirstOrDefault();
                        if (lComboItem != null)
                        {
                            return lComboItem.Text;
                        }
                        return string.Empty;
                    }
                    if (mDefinition is ActionDefinition)
                    {
                        var lActionDefinition = (ActionDefinition)mDefinition;
                        // An action cell shows its text only when either the image name or the
                        // image assembly is missing. Otherwise OnApplyTemplate displays the image
                        // and the text stays empty.
                        if (string.IsNullOrEmpty(lActionDefinition.Image) || string.IsNullOrEmpty(lActionDefinition.ImageAssemblyFile))
                        {
                            return lActionDefinition.Text;
                        }
                        return string.Empty;
                    }
                    if(ColumnDefinition is SelectFileDefinition)
                    {
                        var lSelectFileDefinition = (SelectFileDefinition)ColumnDefinition;
                        var lPath = Value as string;
                    // With ShowFullPath off, a path such as C:\dir\a.txt is reduced to a.txt. An
                    // empty path falls through to Convert.ToString.
                    if(!lSelectFileDefinition.ShowFullPath && !string.IsNullOrEmpty(lPath))
                    {
                        return System.IO.Path.GetFileName(lPath);
                    }
                    }
                    return Convert.ToString(Value);
                }
                else
                {
                    if (mDefinition is AbstractNumericDefinition && !WpfUtility.IsDesignMode(this))
                    {
                        // A time column is handled before the generic numeric formatting. A value
                        // that is null or not a value type is formatted as 0.
                        TimeDefinition lTimeDefinition = ColumnDefinition as TimeDefinition;
                        if (lTimeDefinition != null)
                        {
                            var lValue = 0;
                            if (Value != null)
                            {
                                if (Value.GetType().IsValueType)
                                {
                                    lValue = Convert.ToInt32(Value);
                                }
                            }
                            return ConvertHelper.ToString(lValue, lTimeDefinition.TimeInputFormat);
                        }
                        var lColumnDefinition = mDefinition as AbstractNumericDefinition;
                        // A FormatInfo assigned to the cell takes precedence over the column
                        // definition's own FormatInfo.
                        if (FormatInfo == null)
                            return WpfUtility.FormatValue((ValueType)Value, lColumnDefinition.FormatInfo);

                        return WpfUtility.FormatValue((ValueType)Value, FormatInfo);
                    }
                    else if (ColumnDefinition != null && ColumnDefinition is ComboDefinition)
                    {
                        // Finds the combo item whose Value equals the bound value converted to
                        // Int32. Because Convert.ToInt32(null) returns 0, a null value shows the
                        // item whose value is 0, if there is one. A value with no matching item
                        // shows an empty string.
                        var lComboItem = ((ComboDefinition)ColumnDefinition).Items.FirstOrDefault((a) =>
                        {
                            return a.Value == Convert.ToInt32(Value);
                        });
                        if (lComboItem != null)
                        {
                            return lComboItem.Text;
                        }
                        return string.Empty;
                    }
                    else if (ColumnDefinition is ActionDefinition)
                    {
                        var lActionDefinition = (ActionDefinition)ColumnDefinition;
                        if (string.IsNullOrEmpty(lActionDefinition.Image) || string.IsNullOrEmpty(lActionDefinition.ImageAssemblyFile))
                        {
                            return lActionDefinition.Text;
                        }
                        return string.Empty;
                    }
                    // Convert.ToString turns a null value into an empty string, so the cell never
                    // receives null text.
                    return Convert.ToString(Value);
                }
            }
        }

        private TempTableIsSelectedConverter mTempTableIsSelectedConverter;

        /// <summary>
        /// Valore sorgente
        /// </summary>
        public object Value
        {
            get
            {
                // Without a DataContext or a column definition, the value is null.
                if (this.DataContext != null && ColumnDefinition != null)
                {
                    try
                    {
                        // The value is read through a property descriptor looked up by
                        // RealBindingName on the row item, not through a WPF binding.
                        var lProperty = TypeHelper.GetPropertyDescriptor(this.DataContext, ColumnDefinition.RealBindingName);
                        if (lProperty != null)
                        {
                            var lRetValue = lProperty.GetValue(DataContext);
                            if (mConverter != null)
                            {
                                // A converter is present only for select columns, where
                                // OnApplyTemplate sets a TempTableIsSelectedConverter. Its result
                                // is returned as is, without the DBNull mapping below.
                                return mConverter.Convert(lRetValue, null, null, null);
                            }
                            else
                            {
                                // A DBNull read from a data row is replaced by the default value
                                // of the property's type, as chosen by DBHelper.
                                return lRetValue == DBNull.Value ? DBHelper.GetDefaultValue(lProperty.PropertyType) : lRetValue;
                            }
                        }
                        else
                        {
                            // A column that names a missing property raises a message on the
                            // parent list, unless debug alerts are turned off, and then falls back
                            // to the default value of the column's data type.
                            if (!DebugSettings.IgnoreDebugAlert)
                            {
                                ParentList.ShowMessage(new Exception(new TextItem("Controllare la definizione della colonna {0}, non esiste una proprietà con quel nome", -1, ColumnDefinition.RealBindingName).Text));
                            }
                            return DBHelper.GetDefaultValue(ColumnDefinition.GetDataType());
                        }
                    }
                    catch (Exception ex)
                    {
                        // Read failures are reported the same way and never propagate, so the Text
                        // getter always receives a value.
                        if (!DebugSettings.IgnoreDebugAlert)
                        {
                            ParentList.ShowMessage(new Exception(new TextItem("Non è stato possibile recuperare il valore della proprietà {0}, controllare la definizione della colonna per tale proprietà, errore: {1}", -1, ColumnDefinition.RealBindingName, ex.Message).Text, ex));
                        }
                        return DBHelper.GetDefaultValue(ColumnDefinition.GetDataType());
                    }
                }
                return null;
            }
            set
            {
                // Writes are silently ignored for read-only columns.
                if (!ColumnDefinition.IsReadOnly)
                {
                    try
                    {
                        var lProperty = TypeHelper.GetPropertyDescriptor(this.DataContext, ColumnDefinition.RealBindingName);
                        var lValue = value;
                        if (mConverter != null)
                        {
                            // ConvertBack receives the property's actual type, so a select
                            // column's display value is turned back into the stored representation
                            // before SetValue runs.
                            lValue = mConverter.ConvertBack(value, lProperty.PropertyType, null, null);
                        }
                        lProperty.SetValue(DataContext, lValue);
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the write is rethrown as a new exception whose
                        // message names the property, with the original exception kept as the
                        // inner exception.
                        throw new Exception(new TextItem("Non è stato possibile impostare il valore richiesto sulla proprietà {0}, controllare la definzione della colonna per tale proprietà, errore: {1}", -1, ColumnDefinition.RealBindingName, ex.Message).Text, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Container del controllo
        /// </summary>
        public ListItem ItemContainer
        {
            get
            {
                // Searched again on every access by walking up the visual tree. Before the cell is
                // attached to a row, this is null.
                return this.GetVisualParent<ListItem>();
            }
        }

        /// <summary>
        /// Lista proprietaria del controllo
        /// </summary>
        private ESListView ParentList
        {
            get
            {
                // Resolved lazily from the row container and cached once it is found. A lookup
                // that returns null is tried again on the next access. UnloadElements clears the
                // cache.
                if (mParentList == null)
                {
                    mParentList = ItemsControl.ItemsControlFromItemContainer(ItemContainer) as ESListView;
                }
                return mParentList;
            }
        }

        /// <summary>
        /// Colonna di origine
        /// </summary>
        public AbstractDefinition ColumnDefinition
        {
            get
            {
                return mDefinition;
            }
        }

        /// <summary>
        /// Stato 3
        /// </summary>
        public bool SupportThreeState
        {
            get
            {
                return mSupportThreeState;
            }
            private set
            {
                // EnsureSupportThreeState runs only when the value actually changes.
                // OnApplyTemplate therefore calls it again explicitly after the check-box part
                // exists.
                if (mSupportThreeState != value)
                {
                    mSupportThreeState = value;
                    EnsureSupportThreeState();
                }
            }
        }

        /// <summary>
        /// Inizializzazione
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Font properties are set up once the element is initialized. EnsureVisualState does
            // nothing until IsInitialized is true.
            InitResources();
        }

        /// <summary>
        /// Applicazione del template del controllo
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The text block, panel and arrow are looked up by name in the cell's name scope,
            // while the border and grid are looked up in the applied template. Any of them may be
            // missing, and the later methods check each one for null.
            mPartTextBlockPart = this.FindName("PART_TextBlockPart") as TextBlock;
            mCellPanel = this.FindName("PART_CellPanel") as Panel;
            mArrow = this.FindName("ArrowShape") as Path;

            mBorder = this.Template.FindName("PART_Border", this) as Border;
            mPartPanel = this.Template.FindName("PART_Panel", this) as Grid; //per cella a colonna o no contiene due oggetti, questo e il testo, per quelle a colonna aggiungo il pannello con icone e arrow
            base.OnApplyTemplate();
            // The column index is this cell's position among the row presenter's children. For
            // example, if the cell's ContentPresenter is the third child, the index is 2 and
            // Columns[2] supplies the definition. When no child matches, the index stays 0.
            var lContentPresenter = this.GetVisualParent<ContentPresenter>() as ContentPresenter;
            var lGridViewRowPresenter = this.GetVisualParent<GridViewRowPresenter>();
            var lColumnIndex = 0;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(lGridViewRowPresenter); i++)
            {
                if (VisualTreeHelper.GetChild(lGridViewRowPresenter, i).Equals(lContentPresenter))
                {
                    lColumnIndex = i;
                    break;
                }
            }
            // Removes the presenter's default margin and stretches it, so the cell's border fills
            // the whole column width.
            lContentPresenter.Margin = new Thickness(0);
            lContentPresenter.HorizontalAlignment = HorizontalAlignment.Stretch;
            var lColumn = lGridViewRowPresenter.Columns[lColumnIndex] as IBindingColumn;
            if (lColumn != null)
            {
                mDefinition = lColumn.Definition;
                // Three-state check boxes are allowed only for select columns, and only when the
                // parent list says its cells can support them.
                SupportThreeState = mDefinition is SelectDefinition && ParentList.CanCellSupportThreeStates();
            }

            if (ColumnDefinition is ActionDefinition)
            {
                // An image loaded from the assembly and theme replaces the text, is sized to its
                // pixel dimensions and shows a hand cursor. Space on whichever element is visible
                // triggers the action through ActionControlKeyUp.
                var lActionDefinition = (ActionDefinition)lColumn.Definition;
                var lImage = this.FindName("PART_Image") as Image;
                if (!string.IsNullOrEmpty(lActionDefinition.Image) && !string.IsNullOrEmpty(lActionDefinition.ImageAssemblyFile))
                {
                    if (lImage != null)
                    {
                        var lBitmapImage = new BitmapImage();
                        lBitmapImage.BeginInit();
                        lBitmapImage.UriSource = BuilderUtil.GetUri(lActionDefinition.ImageAssemblyFile, lActionDefinition.Image, ControlTheme.Instance.ThemeName);
                        lBitmapImage.EndInit();
                        lImage.Source = lBitmapImage;
                        lImage.Width = lBitmapImage.PixelWidth;
                        lImage.Height = lBitmapImage.PixelHeight;
                        lImage.Visibility = Visibility.Visible;
                        mPartTextBlockPart.Visibility = Visibility.Collapsed;
                        lImage.Cursor = Cursors.Hand;
                        lImage.KeyUp += ActionControlKeyUp;
                    }
                }
                else
                {
                    mPartTextBlockPart.KeyUp += ActionControlKeyUp;
                }
            }
            else
            {
                // Non-action cells follow the current row item here as well, because
                // DataContextChanged skips subscribing while ColumnDefinition is still null.
                INotifyPropertyChanged lContext = this.DataContext as INotifyPropertyChanged;
                if (lContext != null)
                {
                    lContext.PropertyChanged += DataContext_PropertyChanged;
                }
                if (mDefinition is SelectDefinition)
                {
                    // Select columns read and write their value through this converter, both in
                    // the Value getter and in the Value setter.
                    mConverter = new TempTableIsSelectedConverter();
                }
                var lColumnDefinition = mDefinition as AbstractNumericDefinition;
                if (lColumnDefinition != null && lColumnDefinition.FormatInfo != null)
                {
                    // A change to the numeric column's shared FormatInfo reformats every cell
                    // subscribed to it. UnloadElements detaches this handler again.
                    lColumnDefinition.FormatInfo.PropertyChanged += FormatInfo_PropertyChanged;
                }
            }
            // The text, visual state and three-state flag are all rebuilt now that the template
            // parts and the definition are known.
            EnsureText();
            EnsureVisualState();
            EnsureSupportThreeState();
            if (lColumn is ListViewColumn)
            {
                // The column's conditions are checked at Background priority, after the pending
                // input and render work.
                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    ConditionHelper.VerifyColumnCondition<ReadOnlyCell>(this);
                }, DispatcherPriority.Background, CancellationToken);
            }
        }

        /// <summary>
        /// Ensure che il text sia up to date rispetto alle proprietà cambiate
        /// </summary>
        private void EnsureText()
        {
            // Returns without touching the text until the list, its column definitions and its
            // items source all exist. The cell keeps its current text until a later call.
            if (ParentList == null
                || ParentList.ColumnDefinitions == null
                || ParentList.ItemsSource == null)
            {
                return;
            }
            try
            {
                if (mPartTextBlockPart != null)
                {
                    mPartTextBlockPart.Text = Text;
                }
                if (ColumnDefinition != null)
                {
                    if (!WpfUtility.IsDesignMode(this))
                    {
                        if (ColumnDefinition.Type == typeof(BooleanDefinition) || ColumnDefinition.Type == typeof(SelectDefinition))
                        {
                            CheckBox lCheckBox = this.FindName("PART_CheckBox") as CheckBox;
                            if (lCheckBox != null)
                            {
                                // A new converter turns the value into a nullable bool, so a
                                // three-state check box can show the indeterminate state when the
                                // converter yields null.
                                var lConverter = new TempTableIsSelectedConverter();
                                lCheckBox.IsChecked = (bool?)lConverter.Convert(Value, typeof(bool?), null, null);
                            }
                        }
                        if (ColumnDefinition.Type == typeof(GraphicComboDefinition))
                        {
                            var lImage = this.FindName("PART_Image") as Image;
                            if (lImage != null)
                            {
                                var lGraphicComboDefinition = (GraphicComboDefinition)ColumnDefinition;
                                // The bound value, converted to Int32, is passed to ContainsValue,
                                // and the result is used as the index into ImageDefinition. That
                                // image definition is converted to a bitmap that replaces the
                                // image and sets its size.
                                var lImageDefIndex = lGraphicComboDefinition.ImageDefinition.ContainsValue(Convert.ToInt32(Value));
                                var lImageDef = lGraphicComboDefinition.ImageDefinition[lImageDefIndex];
                                var lImageB = (BitmapImage)ImageHelper.Convert(lImageDef);
                                lImage.Source = lImageB;
                                lImage.Width = lImageB.PixelWidth;
                                lImage.Height = lImageB.PixelHeight;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Collects the data context type, the binding name, how the property resolves (a
                // reflected property, an entity extension definition, or neither), the format info
                // and the list's binding details, and attaches them to the exception.
                StringBuilder lBuilder = new StringBuilder();
                lBuilder.AppendLine(string.Format("DataContext " + (DataContext == null ? "null" : DataContext.GetType().Name)));
                if (ColumnDefinition != null)
                {
                    lBuilder.AppendLine(string.Format("Column: {0}", ColumnDefinition.RealBindingName));
                    if (!string.IsNullOrEmpty(ColumnDefinition.RealBindingName) && DataContext != null)
                    {
                        var lPropertyInfo = ReflectionHelper.GetProperty(DataContext.GetType(), ColumnDefinition.RealBindingName, -1);
                        if (lPropertyInfo != null)
                        {
                            lBuilder.AppendLine("Proprietà " + lPropertyInfo.Name + " di tipo: " + lPropertyInfo.PropertyType.Name);
                        }
                        else
                        {
                            var lEntity = this.DataContext as IEntityExtensions;
                            if (lEntity != null)
                            {
                                var lFieldDefinition = lEntity.Definitions.FirstOrDefault((a) =>
                                {
                                    return a.Name.ToLower() == ColumnDefinition.RealBindingName.ToLower();
                                });
                                if (lFieldDefinition != null)
                                {
                                    lBuilder.AppendLine("ExtensionDefinition: " + lFieldDefinition.Name + " definita");
                                }
                            }
                            else
                            {
                                lBuilder.AppendLine("Non è possibile recuperare informazioni dal contesto");
                            }
                        }
                    }
                    var lNumericColumn = ColumnDefinition as AbstractNumericDefinition;
                    if (lNumericColumn != null)
                    {
                        lBuilder.AppendLine(string.Format("Column.FormatInfo: {0}", lNumericColumn.FormatInfo == null ? "null" : lNumericColumn.FormatInfo.Name));
                    }
                    lBuilder.AppendLine(string.Format("ControlDescriptor: {0}", ColumnDefinition.ControlDescriptor == null ? "null" : ColumnDefinition.ControlDescriptor.GetType().Name));
                }
                if (mParentList != null)
                {
                    lBuilder.AppendLine("mParentList definito con description " + mParentList.Description);
                    var lListBinding = mParentList as IListBinding;
                    if (lListBinding != null)
                    {
                        lBuilder.AppendLine("mParentList PropertyPath " + Convert.ToString(lListBinding.PropertyPath) + " o AutoProperty " + Convert.ToString(lListBinding.AutoProperty));
                    }

                    lBuilder.AppendLine(string.Format("mParentList.DataContext " + (mParentList.DataContext == null ? "null" : mParentList.DataContext.GetType().Name)));
                }
                ex.AddDebugData(lBuilder.ToString());
                lBuilder.Clear();
                // A bare throw rethrows the original exception with its stack trace and the debug
                // data attached.
                throw;
            }
        }

        /// <summary>
        /// Inizializzazione delle risorse
        /// </summary>
        private void InitResources()
        {
            this.InitFontProperties();
        }

        /// <summary>
        /// Cambiamento dello stato visuale
        /// </summary>
        private void EnsureVisualState()
        {
            // Template parts and theme resources are not ready before initialization, so calls
            // made earlier change nothing.
            if (!this.IsInitialized)
            {
                return;
            }
            if (mBorder != null)
            {
                Brush lBackGround = mBackground;
                // Precedence for the background of an unselected row, from lowest to highest: the
                // Background property, then a format condition's background, then the column
                // script's ColumnBackColor. With all three set, the script colour is the one
                // painted.
                if (mFormatConditionAspect != null && mFormatConditionAspect.Background != null)
                {
                    lBackGround = mFormatConditionAspect.Background;
                }
                mBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
                var li = this.GetVisualParent<ListViewItem>();
                if (li != null && li.IsSelected)
                {
                    // A selected row shows a transparent cell, so the row's selection highlight
                    // shows through. Neither the stored background nor a condition background is
                    // applied.
                    mBorder.Background = Brushes.Transparent;

                    // Icons use the focused colour only while the selection is active, meaning the
                    // list holds keyboard focus.
                    if (Selector.GetIsSelectionActive(li))
                    {
                        ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButtonFocused);
                    }
                    else
                    {
                        ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);
                    }
                }
                else
                {
                    mBorder.Background = lBackGround == null ? Brushes.Transparent : lBackGround;
                    if (ColumnDefinition != null)
                    {
                        var lScriptManager = ColumnDefinition.ControlDescriptor;
                        if (lScriptManager != null)
                        {
                            var lBackColor = lScriptManager.Get("Script@ColumnBackColor") as string;
                            if (lBackColor != null && lBackColor != string.Empty)
                            {
                                var lConverter = new System.Windows.Media.BrushConverter();
                                // The script value is parsed with BrushConverter, so it may be a
                                // named colour or a hex string such as "#FF0000FF".
                                mBorder.Background = (Brush)lConverter.ConvertFromString(lBackColor);
                            }
                        }
                    }
                    ImageIconElement.SetIconBrush(this, ControlTheme.ThemedResources.IconColorControlButton);
                }
                mBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                // Multiline text cells may grow up to three content heights. Other cells keep the
                // MaxHeight the border already has.
                if (((ColumnDefinition as TextDefinition)?.IsMultiline ?? false))
                {
                    mBorder.MaxHeight = ControlTheme.ThemedResources.ContentHeight * 3;
                }
            }
            if (mCellPanel != null)
            {
                mCellPanel.MinHeight = ControlTheme.ThemedResources.ContentHeight;
            }
            else if (mPartTextBlockPart != null)
            {
                mPartTextBlockPart.MinHeight = ControlTheme.ThemedResources.ContentHeight;
            }

            EnsureForeground();
        }

        /// <summary>
        /// Ensure per il cambiament di rendering relativi al foreground
        /// </summary>
        private void EnsureForeground()
        {
            if (mPartTextBlockPart != null)
            {
                var li = ItemContainer;
                var lForeGround = mForeground;
                // A format condition's foreground replaces the Foreground property value.
                if (mFormatConditionAspect != null && mFormatConditionAspect.Foreground != null)//pulisco il foreground perche la regola lo sovrascrive
                {
                    lForeGround = mFormatConditionAspect.Foreground;
                }
                if (li != null)
                {
                    var lListViewItem = this.GetVisualParent<ListViewItem>();
                    if (lListViewItem != null && lListViewItem.IsSelected)
                    {
                        // Inside a selected row, any custom foreground is dropped, so the theme's
                        // selected or normal font colour always applies.
                        lForeGround = null;
                    }
                    // Keyboard focus anywhere in the row gives the selected font colour. A focused
                    // and selected row uses that colour only while the selection is active. Any
                    // other row uses the normal colour, which the column script's ColumnForeColor
                    // may override.
                    if (li.IsKeyboardFocusWithin || li.IsKeyboardFocused)
                        mPartTextBlockPart.Foreground = lForeGround == null ? ControlTheme.ThemedResources.FontColorSelected : lForeGround;
                    else if (li.IsFocused && li.IsSelected)
                        mPartTextBlockPart.Foreground = lForeGround == null ? (Selector.GetIsSelectionActive(li) ? ControlTheme.ThemedResources.FontColorSelected : ControlTheme.ThemedResources.FontColor) : lForeGround;
                    else
                    {
                        mPartTextBlockPart.Foreground = lForeGround == null ? ControlTheme.ThemedResources.FontColor : lForeGround;
                        if (ColumnDefinition != null)
                        {
                            var lScriptManager = ColumnDefinition.ControlDescriptor;
                            if (lScriptManager != null)
                            {
                                var lForeColor = lScriptManager.Get("Script@ColumnForeColor") as string;
                                if (lForeColor != null && lForeColor != string.Empty)
                                {
                                    var lConverter = new System.Windows.Media.BrushConverter();
                                    mPartTextBlockPart.Foreground = (Brush)lConverter.ConvertFromString(lForeColor);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Outside a row container, only the custom foreground or the theme's font
                    // colour applies.
                    mPartTextBlockPart.Foreground = lForeGround == null ? ControlTheme.ThemedResources.FontColor : lForeGround;
                }
                mPartTextBlockPart.FontWeight = mFontWeight;
                if (mFormatConditionAspect != null)
                {
                    if (mFormatConditionAspect.FontWeight != null)
                    {
                        // A format condition's font weight, when set, overrides the FontWeight
                        // property value.
                        mPartTextBlockPart.FontWeight = mFormatConditionAspect.FontWeight.Value;
                    }
                }
                // Font family and size are copied onto the inner text block on every refresh, so
                // changes to the cell's own font reach it.
                mPartTextBlockPart.FontFamily = this.FontFamily;
                mPartTextBlockPart.FontSize = this.FontSize;
            }
            if (mArrow != null)
            {
                // The arrow always uses the theme's alternative font colour, whatever the row
                // state.
                mArrow.Fill = ControlTheme.ThemedResources.FontColorAlternative;
            }
        }

        /// <summary>
        /// Cambiamento del supporto dello stato 3 per i booleani
        /// </summary>
        private void EnsureSupportThreeState()
        {
            if (ColumnDefinition != null)
            {
                // The check box is looked up by name on every call. Before the template is applied
                // the lookup returns null and nothing changes.
                if (ColumnDefinition.Type == typeof(BooleanDefinition) || ColumnDefinition.Type == typeof(SelectDefinition))
                {
                    CheckBox lCheckBox = this.FindName("PART_CheckBox") as CheckBox;
                    if (lCheckBox != null)
                    {
                        lCheckBox.IsThreeState = SupportThreeState;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the numeric column's FormatInfo changes. The text refresh is queued at Input
        /// priority, which is higher than the Background priority used for the condition check, so
        /// the text is reformatted before the conditions are verified.
        /// </summary>
        private void FormatInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
            {
                EnsureText();
            }, System.Windows.Threading.DispatcherPriority.Input, CancellationToken);
            if (ParentList != null && FormatConditions.Count > 0)
            {
                DispatcherExt.SafeBeginInvoke(Dispatcher, () =>
                {
                    ConditionHelper.VerifyColumnCondition<ReadOnlyCell>(this);
                }, DispatcherPriority.Background, CancellationToken);
            }
        }

        /// <summary>
        /// Gestione pressione barra spaziatrice
        /// </summary>
        private void ActionControlKeyUp(object sender, KeyEventArgs e)
        {
            // Only Space triggers the action, and only when no earlier handler has handled the
            // key. The event is marked handled only when an action actually ran.
            if (!e.Handled)
            {
                if (e.Key == Key.Space)
                {
                    e.Handled = EnsureActionColumn();
                }
            }
        }

        /// <summary>
        /// Ensure per la cella di tipo azione
        /// </summary>
        /// <returns>True se si tratta di una cella di tipo azione e l'esecuzione dell'azione è positiva, false altrimenti</returns>
        private bool EnsureActionColumn()
        {
            ActionDefinition lActionDefinition = ColumnDefinition as ActionDefinition;
            // Requires the cached mParentList field rather than the lazy property, so nothing runs
            // before the list has been resolved. It also requires that the list is not browsing.
            if (lActionDefinition != null && mParentList != null && !mParentList.IsBrowsing)
            {
                // OpenDetail is reset before the action runs, so the callback opens the detail
                // only when the flag is set again during this action and the list names a detail
                // item.
                lActionDefinition.OpenDetail = false;
                ParentList.Action(lActionDefinition.Action, () =>
                {
                    if (lActionDefinition.OpenDetail && !string.IsNullOrEmpty(ParentList.DetailItemName))
                    {
                        ParentList.OpenDetail();
                    }
                });
                return true;
            }
            return false;
        }

        /// <summary>
        /// Evento effettuato al click del sinistro del mouse su un controllo
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // In a writable list, a left click on a select column toggles the row's checked state
            // directly instead of leaving it to a check-box click.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (ParentList != null && !ParentList.IsReadOnly)
                {
                    if (mDefinition is SelectDefinition)
                    {
                        // The toggle needs the bound property to exist on the row item. Otherwise
                        // the click passes through unhandled.
                        if (TypeHelper.GetPropertyDescriptor(this.DataContext, mDefinition.RealBindingName) != null)
                        {
                            // The row is selected first, then the list's selected item is
                            // synchronised, the checked state is changed, and the text and check
                            // box are refreshed from the new value.
                            ItemContainer.IsSelected = true;
                            ParentList.EnsureSelectedItemOn1N(this.DataContext);
                            ListViewBase.ChangeCheckedForSelectionState(this.DataContext, ItemContainer, mDefinition as SelectDefinition);
                            EnsureText();
                            // Focus is taken when either the cell itself or its children lack
                            // keyboard focus.
                            if (!IsKeyboardFocused || !IsKeyboardFocusWithin)
                            {
                                Focus();
                            }
                            e.Handled = true;
                        }
                    }
                }
            }
            // The base handler is called even after the event has been marked handled.
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (ItemContainer != null)
            {
                // The row is selected on release only when the press also happened on this cell,
                // as recorded by OnMouseDown, so a press that started elsewhere does not select
                // it.
                if (mMouseUpTrap)
                {
                    if (!ItemContainer.IsSelected)
                    {
                        ItemContainer.IsSelected = true;
                    }
                }
            }
            // The flag is cleared on every left release, so the next release needs a fresh press
            // on this cell.
            mMouseUpTrap = false;
            // Every left release also tries the column's action. For cells that are not actions
            // this returns false, and the event stays unhandled.
            e.Handled = EnsureActionColumn();
        }
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Any mouse button pressed on this cell arms the flag that OnMouseLeftButtonUp checks.
            mMouseUpTrap = true;
            base.OnMouseDown(e);
        }


        public List<AbstractEvaluateCondition> FormatConditions
        {
            get
            {
                // Extracted from the parent list again on every access. Callers that read Count
                // and then the items, as DataContext_PropertyChanged does, keep a local copy.
                return this.ExtractCondition(ParentList);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                // Raises the event with this cell as the sender whenever at least one handler is
                // attached.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IBindingCell Members

        public void Dispose()
        {
            if (mPartTextBlockPart != null)
            {
                // Only the text block's handler is detached here. An image's handler is covered by
                // VisualTreeRemoveAllEventHandlers.
                mPartTextBlockPart.KeyUp -= ActionControlKeyUp;
            }
            this.VisualTreeRemoveAllEventHandlers();
            // UnloadElements must run while DataContext and mDefinition are still set, because it
            // needs both to remove the PropertyChanged subscriptions before it clears the
            // definition.
            UnloadElements();
            BindingOperations.ClearAllBindings(this);
            // Clearing the template drops the visual parts. The cached part fields still hold
            // references to them.
            Template = null;
        }
        /// <summary>
        /// Scarico gli elementi legati alla cella
        /// </summary>
        private void UnloadElements()
        {
            // Removes the row item and FormatInfo subscriptions that OnApplyTemplate and
            // DataContextChanged added. Without this, those shared objects would keep the cell
            // alive and keep repainting it.
            INotifyPropertyChanged lContext = this.DataContext as INotifyPropertyChanged;
            if (lContext != null)
            {
                lContext.PropertyChanged -= DataContext_PropertyChanged;
            }
            var lColumnDefinition = mDefinition as AbstractNumericDefinition;
            if (lColumnDefinition != null && lColumnDefinition.FormatInfo != null)
            {
                lColumnDefinition.FormatInfo.PropertyChanged -= FormatInfo_PropertyChanged;
            }
            ImposingValue = null;
            mDefinition = null;
            mFormatInfo = null;
            // Clearing the cached list makes CancellationToken fall back to None and
            // EnsureActionColumn return false.
            mParentList = null;
        }

        bool IBindingCell.HasFormatConditionBrush
        {
            get
            {
                // True only while a condition aspect is assigned. Passing null to
                // SetFormatConditionBrush turns it back to false.
                return mFormatConditionAspect != null;
            }
        }
        public void UpdateUIState()
        {
            this.EnsureVisualState();
        }
        void IBindingCell.SetFormatConditionBrush(FormatConditionAspect formatConditionAspect)
        {
            // A null aspect removes the condition styling. The rebuild then falls back to the
            // Background, Foreground and FontWeight property values.
            mFormatConditionAspect = formatConditionAspect;
            this.EnsureVisualState();
        }
        FormatConditionAspect IBindingCell.GetFormatConditionBrush()
        {
            // Never returns null. Without a condition, callers receive a fresh aspect whose
            // FontWeight is null, so no weight override is implied.
            return mFormatConditionAspect ?? new FormatConditionAspect() { FontWeight = null };
        }
        public void ShowRangeBar(double offset, FormatColorsEnum colorEnum)
        {
            // The bar needs both the text block and the grid part. Without them the call does
            // nothing.
            if (mPartTextBlockPart != null && mPartPanel != null)
            {
                var lFortmatRectangle = mPartPanel.Children.OfType<Rectangle>().FirstOrDefault(a => a.Name == "RangeRectangle");

                // A new rectangle is created only for a positive offset. When no bar exists yet,
                // an offset of zero or below does nothing.
                if (lFortmatRectangle == null && offset > 0)
                {
                    lFortmatRectangle = this.CreateRangeRectangle("RangeRectangle", colorEnum);
                    this.UpdateRangeRectangleFill(lFortmatRectangle, colorEnum);

                    var textBlock = mPartPanel.Children.OfType<UIElement>().FirstOrDefault();
                    var index = mPartPanel.Children.IndexOf(textBlock);

                    // The rectangle is inserted right after the grid's first child, so it is drawn
                    // above that element and below any children that follow it.
                    mPartPanel.Children.Insert(index + 1, lFortmatRectangle);
                    var lStoryBoard = this.CreateRangeBarAnimation(offset, lFortmatRectangle);
                    if (lStoryBoard != null)
                    {
                        // The storyboard is started through the parent list. With no list
                        // resolved, the bar is added but not animated.
                        ParentList?.Run(this, lStoryBoard, lFortmatRectangle);
                    }
                }
                else if (lFortmatRectangle != null)
                {
                    lFortmatRectangle.Visibility = Visibility.Visible;

                    // An offset of exactly zero hides an existing bar instead of removing it, so a
                    // later positive offset can reuse it.
                    if (offset == 0)
                    {
                        lFortmatRectangle.Visibility = Visibility.Collapsed;
                        return;
                    }

                    // The fill is refreshed before the animation, so a colour change takes effect
                    // along with the new offset.
                    this.UpdateRangeRectangleFill(lFortmatRectangle, colorEnum);

                    var lStoryBoard = this.CreateRangeBarAnimation(offset, lFortmatRectangle);
                    if (lStoryBoard != null)
                    {
                        ParentList?.Run(this, lStoryBoard, lFortmatRectangle);
                    }
                }
            }
        }
        public void RemoveRangeBar()
        {
            if (mPartPanel != null)
            {
                // Finds the bar by its "RangeRectangle" name and removes it completely. A later
                // ShowRangeBar with a positive offset creates and animates a new one.
                var lFortmatRectangle = mPartPanel.Children.OfType<Rectangle>().FirstOrDefault(a => a.Name == "RangeRectangle");
                if (lFortmatRectangle != null)
                {
                    mPartPanel.Children.Remove(lFortmatRectangle);
                }
            }
        }
        internal void UpdateUIText()
        {
            if (mPartTextBlockPart != null)
            {
                // Unlike EnsureText, this sets only the text, without the list readiness checks
                // and without updating the check box or the image.
                mPartTextBlockPart.Text = Text;
            }
        }

        #endregion
    }
}
