/*
 * Shows one column's total inside a GridView totals row. When the template is applied, the cell
 * finds which column it sits in and takes that column's definition. It then reads the matching
 * value from a RowTotal data context and formats it by the definition's numeric type. The
 * displayed text is recomputed when the data context changes, or when the context raises a change
 * for the definition's binding name. Each refresh is queued on the dispatcher at Background
 * priority. Dispose unhooks the handlers.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Pellarex.EstroAF.Core;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    public class TotalCell : ContentControl, IDisposable
    {
        AbstractDefinition mDefinition;
        TextBlock mPART_TextBlockPart;
        Border mBorder;

        public TotalCell()
        {
            DefaultStyleKey = typeof(TotalCell);
            if (!WpfUtility.IsDesignMode(this))
            {
                this.DataContextChanged += TotalCell_DataContextChanged;
            }
        }

        public string Text
        {
            // Returns empty unless the context is a RowTotal, the definition is numeric and the
            // value is not null. The definition's own FormatInfo wins. Otherwise the user's
            // defaults are chosen by type: "Valuta" for decimal, "Intero" for integer and
            // "Numerico" for double. Any other numeric type also yields empty.
            get
            {
                var dataContext = this.DataContext as RowTotal;
                var definition = mDefinition as AbstractNumericDefinition;
                if (dataContext != null && definition != null)
                {
                    var result = dataContext.GetValue(mDefinition.RealBindingName);
                    if (result == null)
                    {
                        return string.Empty;
                    }
                    if (definition.FormatInfo != null)
                    {
                        return result.ToFormattedString(definition.FormatInfo);
                    }
                    if(UserContext.Current != null)
                    {
                        if (definition is DecimalDefinition)
                        {
                            return result.ToFormattedString(UserContext.Current.FormatInfoList["Valuta"]);
                        }
                        if (definition is IntegerDefinition)
                        {
                            return result.ToFormattedString(UserContext.Current.FormatInfoList["Intero"]);
                        }
                        if (definition is DoubleDefinition)
                        {
                            return result.ToFormattedString(UserContext.Current.FormatInfoList["Numerico"]);
                        }
                    }                    
                }
                return string.Empty;
            }
        }

        private void TotalCell_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //Unsubscribe from the old data if not null
            var oldModel = e.OldValue as INotifyPropertyChanged;
            if (oldModel != null)
            {
                oldModel.PropertyChanged -= DataContext_PropertyChanged;
            }
            //Subscribe to property changes if new data is notifying
            var newModel = e.NewValue as INotifyPropertyChanged;
            // A refresh is queued only for a notifying context. A null or non-notifying context
            // leaves the previous text on screen.
            if (newModel != null)
            {
                newModel.PropertyChanged += DataContext_PropertyChanged;
                DispatcherExt.SafeBeginInvoke(this.Dispatcher, () => EnsureText(), DispatcherPriority.Background);
            }
        }

        void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name must equal the binding name exactly, even though RowTotal.GetValue matches
            // names without regard to case.
            if (mDefinition != null && e.PropertyName == mDefinition.RealBindingName)
            {
                DispatcherExt.SafeBeginInvoke(this.Dispatcher, () => EnsureText(), DispatcherPriority.Background);
            }
        }

        public override void OnApplyTemplate()
        {
            mPART_TextBlockPart = this.FindName("PART_TextBlockPart") as TextBlock;
            mBorder = this.Template.FindName("Bd", this) as Border;
            base.OnApplyTemplate();
            ContentPresenter presenter = WpfUtility.GetVisualParent<ContentPresenter>(this);
            GridViewRowPresenter colParent = WpfUtility.GetVisualParent<GridViewRowPresenter>(this);
            // The cell's position among the row presenter's children is used as the index into
            // Columns. If the presenter is not found, index stays 0 and the first column is used.
            int index = 0;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(colParent); i++)
            {
                if (VisualTreeHelper.GetChild(colParent, i).Equals(presenter))
                {
                    index = i;
                    break;
                }
            }
            // Removing the presenter's margin and stretching it lets the cell fill the whole
            // column width.
            presenter.Margin = new Thickness(0);
            presenter.HorizontalAlignment = HorizontalAlignment.Stretch;
            IBindingColumn column = colParent.Columns[index] as IBindingColumn;
            // A column that is not an IBindingColumn leaves the definition null, so Text stays
            // empty.
            if (column != null)
            {
                this.mDefinition = column.Definition;
                EnsureText();
            }
            EnsureVisualState();
        }

        private void EnsureText()
        {
            // Comparing before assigning skips a redundant set. Text is computed again for the
            // assignment.
            if (mPART_TextBlockPart != null && mPART_TextBlockPart.Text != Text)
            {
                mPART_TextBlockPart.Text = Text;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitResources();
        }

        private void EnsureVisualState()
        {
            if (mBorder != null)
            {
                // Theme height and border brush are reapplied each time the template is applied,
                // and totals are always shown bold.
                mBorder.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                mBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            }
            if (mPART_TextBlockPart != null)
            {
                mPART_TextBlockPart.FontWeight = FontWeights.Bold;
            }
        }
        private void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }

        public void Dispose()
        {
            mDefinition = null;
            this.DataContextChanged -= TotalCell_DataContextChanged;
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
        }
    }
}
