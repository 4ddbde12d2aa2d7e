/*
 * Builds and drives the detail panel of this list view, along with scroll bar propagation, the
 * grid action menu and the control descriptor. FillDetailColumnFromXML creates one editing control
 * for each licensed column definition. It tags each control with its definition, loads it with the
 * selected row's value, and attaches handlers. Edits flow back to the row through the
 * value-changed, lost-focus and validation path. Raising BeforeDataEdit lets listeners cancel
 * typing or drop-down clicks. Selection changes restart mCurrentChangedTimer, and its tick later
 * pushes the chosen row to the detail panel, the behaviour and the control descriptor, so rapid
 * selection changes lead to one update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;

using Pellarex.EstroAF.WPF.DescriptorExt;


namespace Pellarex.EstroAF.WPF.Core
{
   public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
   {
      /// <summary>
      /// Null gives null. An existing ListCollectionView is returned unchanged and is not stored in
      /// mSourceBeforeShowFilters. Any other list is stored there first and then wrapped: an
      /// IListSource through GetList, anything else through a cast to IList, which throws
      /// InvalidCastException for an enumerable that is not an IList.
      /// </summary>
      private System.Windows.Data.ListCollectionView SaveItemsSourceAndCreateListCollectionView(System.Collections.IEnumerable list)
      {
         if (list == null)
         {
            return null;
         }

         if (list is System.Windows.Data.ListCollectionView)
         {
            return (System.Windows.Data.ListCollectionView)list;
         }

         mSourceBeforeShowFilters = list;
         IListSource p = list as IListSource;
         if (p != null)
         {
            return new System.Windows.Data.ListCollectionView(p.GetList());
         }

         return new System.Windows.Data.ListCollectionView((System.Collections.IList)list);
      }

      /// <summary>
      /// Static property-changed callback that hands off to the instance; the cast assumes the
      /// property is only registered on ListViewBase or its subclasses.
      /// </summary>
      private static void VerticalScrollbarVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var listViewBase = (ListViewBase)d;
         listViewBase.EnsureVerticalScrollBarVisibility();
      }

      private static void HorizontalScrollbarVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var listViewBase = (ListViewBase)d;
         listViewBase.EnsureHorizonalScrollBarVisibility();
      }

      /// <summary>
      /// L'impostazione del valore del ListView si propaga alla sua ScrollView interna
      /// Se la imposto sull'header se se stava, altrimenti la metto sulla griglia. Tanto lo scroll avviene lo stesso
      /// </summary>
      protected void EnsureHorizonalScrollBarVisibility()
      {
         // Does nothing until mMainScrollViewer has been set, in design mode, or after disposal.
         if (mMainScrollViewer != null && !WpfUtility.IsDesignMode(this) && !mDisposed)
         {
            System.Windows.Controls.ScrollViewer headerScrollViewer = null;
            // The header row lives in its own ScrollViewer, found here as the visual parent of the
            // GridViewHeaderRowPresenter.
            System.Windows.Controls.GridViewHeaderRowPresenter header = WpfUtility.FindVisualChild<System.Windows.Controls.GridViewHeaderRowPresenter>(this);
            if (header != null)
            {
               headerScrollViewer = WpfUtility.GetVisualParent<System.Windows.Controls.ScrollViewer>(header);
            }

            // Defaults to Hidden, so the branch below also runs when mViewTotal or its inner
            // ScrollViewer is absent.
            var dataScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
            if (mViewTotal != null)
            {
               var dataScrollViewer = WpfUtility.FindVisualChild<System.Windows.Controls.ScrollViewer>(mViewTotal);
               if (dataScrollViewer != null)
               {
                  dataScrollBarVisibility = System.Windows.Controls.ScrollViewer.GetHorizontalScrollBarVisibility(dataScrollViewer);
               }
            }

            // Only when the data area hides its horizontal bar is the setting moved. With no items
            // just the header bar is hidden. With items the value set on this ListView goes to
            // mMainScrollViewer and the header bar is hidden, so at most one horizontal bar shows.
            if (dataScrollBarVisibility == System.Windows.Controls.ScrollBarVisibility.Hidden)
            {
               if (Items.Count == 0)
               {
                  if (headerScrollViewer != null)
                  {
                     System.Windows.Controls.ScrollViewer.SetHorizontalScrollBarVisibility(headerScrollViewer, System.Windows.Controls.ScrollBarVisibility.Hidden);
                  }
               }
               else
               {
                  var scrollBarVisibility = System.Windows.Controls.ScrollViewer.GetHorizontalScrollBarVisibility(this);
                  System.Windows.Controls.ScrollViewer.SetHorizontalScrollBarVisibility(mMainScrollViewer, scrollBarVisibility);
                  if (headerScrollViewer != null)
                  {
                     System.Windows.Controls.ScrollViewer.SetHorizontalScrollBarVisibility(headerScrollViewer, System.Windows.Controls.ScrollBarVisibility.Hidden);
                  }
               }
            }

            // Removing the listener before adding it again keeps repeated calls of this method
            // from adding more registrations on the same list.
            var listSource = ItemsSource as IListSource;
            if (listSource != null)
            {
               EntityListChangedEventManager.RemoveListener(listSource.GetList(), this);
               EntityListChangedEventManager.AddListener(listSource.GetList(), this);
            }
         }
      }

      /// <summary>
      /// L'impostazione del valore del ListView si propaga alla sua ScrollView interna
      /// </summary>
      private void EnsureVerticalScrollBarVisibility()
      {
         // Same guard as the horizontal case; the vertical value set on this ListView is copied as
         // is to mMainScrollViewer.
         if (mMainScrollViewer != null && !WpfUtility.IsDesignMode(this) && !mDisposed)
         {
            mMainScrollViewer.VerticalScrollBarVisibility = System.Windows.Controls.ScrollViewer.GetVerticalScrollBarVisibility(this);
         }
      }

      #region GridAction
      /// <summary>
      /// Unchecks the toggle when its menu closes, so the button's pressed state follows the menu.
      /// </summary>
      private void mGriActionButtonContextMenu_ContextMenuClosed(object sender, RoutedEventArgs e)
      {
         mBtnGridAction.IsChecked = false;
      }

      /// <summary>
      /// Checking the grid action toggle opens its context menu; closing the menu unchecks it
      /// again.
      /// </summary>
      private void mGridActionButton_Checked(object sender, RoutedEventArgs e)
      {
         mBtnGridAction.ContextMenu.IsOpen = true;
      }
      #endregion

      protected void EnsureDetailPanel()
      {
         // The order matters: the controls must exist before the button state is worked out from
         // their visibility, and before read-only is applied to them. FillDetailColumnFromXML
         // appends to the panel without clearing it.
         if (mDetailPanel != null && DetailColumns != null && DetailColumns.Count > 0)
         {
            FillDetailColumnFromXML();
            EnableDetailButtonOnDetailControlVisibility();
            EnsureIsReadOnlyOnDetailPanel();
         }
         else
         {
            // With no panel or no detail definitions, the show-detail button is disabled and
            // collapsed.
            if (mBtnShowDetail != null)
            {
               mBtnShowDetail.IsEnabled = false;
               mBtnShowDetail.Visibility = Visibility.Collapsed;
            }
         }
      }

      private void EnableDetailButtonOnDetailControlVisibility()
      {
         if (mBtnShowDetail != null)
         {
            // The button shows only when detail definitions exist and the caption area is visible.
            if (DetailColumns != null && DetailColumns.Count > 0 && IsCaptionAreaVisible)
            {
               mBtnShowDetail.Visibility = Visibility.Visible;
            }
            else
            {
               mBtnShowDetail.Visibility = Visibility.Collapsed;
            }

            // Enabled only if at least one child is not Collapsed; the Cast requires every panel
            // child to be a FrameworkElement.
            if (mDetailPanel.Children.Cast<FrameworkElement>().FirstOrDefault(a => a.Visibility != Visibility.Collapsed) != null)
            {
               mBtnShowDetail.IsEnabled = true;
            }
            else
            {
               mBtnShowDetail.IsEnabled = false;
               if (mBtnShowDetail.IsChecked.HasValue)
               {
                  if (mBtnShowDetail.IsChecked.Value)
                  {
                     // A disabled button is also unchecked so it does not stay pressed.
                     mBtnShowDetail.IsChecked = false;
                  }
               }
            }
         }
      }

      protected void FillDetailColumnFromXML()
      {
         // For each definition whose IsLicenseOk passes, creates the control type it names,
         // configures it by type, applies the shared layout, and tags it with the definition. It
         // then adds the control, collapses it if hidden, wires its handlers and loads its first
         // value from SelectedItem.
         if (DetailColumns != null)
         {
            foreach (var columnDefinition in DetailColumns
                                             .Where(a => a.IsLicenseOk()))
            {
               Type type = columnDefinition.GetEditingControlType();
               // Activator.CreateInstance needs a public parameterless constructor on the editing
               // control type.
               Control control = (Control)Activator.CreateInstance(type);

               AbstractNumericDefinition numericDefinition = columnDefinition as AbstractNumericDefinition;
               // Resolves the numeric format by name from mContainerSettings only when a name is
               // given and no FormatInfo is set yet, so later builds reuse the resolved object.
               if (numericDefinition != null && !string.IsNullOrEmpty(numericDefinition.FormatInfoName) && numericDefinition.FormatInfo == null)
               {
                  numericDefinition.FormatInfo = mContainerSettings.FormatInfoList[numericDefinition.FormatInfoName];
               }
               // The switch matches the type's simple name, so any control type not listed,
               // including a subclass with its own name, reaches the default branch and throws.
               switch (type.Name)
               {
                  // MaxLength comes from GetMaxLenghtFromFieldDefinition, which is 0 unless a
                  // derived class overrides it; the label is hidden and the edit area takes 100
                  // percent.
                  case "ESCode":
                     {
                        ((ESCode)control).MaxLength = GetMaxLenghtFromFieldDefinition(columnDefinition.RealBindingName);
                        ((ESCode)control).EditWidthPerc = 100;
                        ((ESCode)control).IsLabelVisible = false;
                        ((ESCode)control).Description = columnDefinition.Description;
                        ((ESCode)control).ViewName = ((CodeDefinition)columnDefinition).ViewName;
                        ((ESCode)control).IsLocked = columnDefinition.IsReadOnly;
                        ((ESCode)control).ControlDescriptor = columnDefinition.ControlDescriptor;
                        break;
                     }
                  case "ESDate":
                     {
                        ((ESDate)control).Description = columnDefinition.Description;
                        ((ESDate)control).ControlDescriptor = columnDefinition.ControlDescriptor;
                        ((ESDate)control).IsLocked = columnDefinition.IsReadOnly;
                        break;
                     }
                  case "ESComboBox":
                     {
                        ESComboBox comboBox = (ESComboBox)control;
                        ComboDefinition comboDefinition = (ComboDefinition)columnDefinition;
                        // In design mode the enum entries are not loaded, so the combo shows
                        // whatever Items already holds.
                        if (!WpfUtility.IsDesignMode(this))
                        {
                           foreach (Pellarex.EstroAF.Core.EnumEntry item in Pellarex.EstroAF.Core.EnumHelper.GetEnums(comboDefinition.EnumName))
                           {
                              comboDefinition.Items.Add(new Pellarex.EstroAF.Core.ComboItem { Text = item.Text, Value = item.Value });
                           }
                        }
                        comboBox.ItemsSource = comboDefinition.Items;
                        comboBox.Description = columnDefinition.Description;
                        comboBox.ControlDescriptor = columnDefinition.ControlDescriptor;
                        comboBox.IsLocked = columnDefinition.IsReadOnly;
                        break;
                     }
                  case "ESCheckBox":
                     {
                        ((ESCheckBox)control).Description = columnDefinition.Description;
                        ((ESCheckBox)control).ControlDescriptor = columnDefinition.ControlDescriptor;
                        ((ESCheckBox)control).IsLocked = columnDefinition.IsReadOnly;
                        break;
                     }

                  case "ESGraphicComboBox":
                     {
                        ESGraphicComboBox graficComboBox = (ESGraphicComboBox)control;
                        GraphicComboDefinition graficComboDefinition = (GraphicComboDefinition)columnDefinition;
                        if (!WpfUtility.IsDesignMode(this))
                        {
                           foreach (EnumEntry item in EnumHelper.GetEnums(graficComboDefinition.EnumName))
                           {
                              // ImageQualifiedName must contain a comma: for example "a , b" gives
                              // image name "a" and assembly "b" after Trim. With no comma,
                              // imgInfo[1] throws IndexOutOfRangeException.
                              string[] imgInfo = item.ImageQualifiedName.Split(',');
                              graficComboDefinition.ImageDefinition.Add(new GraphicComboItem { Text = item.Text, Value = item.Value, ImageName = imgInfo[0].Trim(), ImageAssembly = imgInfo[1].Trim() });
                           }
                        }

                        graficComboBox.ItemsSource = graficComboDefinition.ImageDefinition;
                        graficComboBox.Description = columnDefinition.Description;
                        graficComboBox.ControlDescriptor = columnDefinition.ControlDescriptor;
                        graficComboBox.IsLocked = columnDefinition.IsReadOnly;

                        break;
                     }

                  case "ESModal":
                     {
                        // ESModal takes item name, edit type and format from its ModalDefinition,
                        // plus MaxLength from the same field-length lookup as ESCode and ESText.
                        var ctrlModal = control as ESModal;
                        var cdefModal = columnDefinition as ModalDefinition;
                        ctrlModal.ItemName = cdefModal.ItemName;
                        ctrlModal.EditType = cdefModal.EditType;
                        ctrlModal.FormatInfo = cdefModal.FormatInfo;

                        ctrlModal.MaxLength = GetMaxLenghtFromFieldDefinition(columnDefinition.RealBindingName);
                        if (cdefModal.FormatInfo == null)
                        {
                           ctrlModal.FormatInfo = cdefModal.FormatInfo;
                        }

                        ctrlModal.Description = columnDefinition.Description;
                        ctrlModal.ControlDescriptor = columnDefinition.ControlDescriptor;
                        ctrlModal.IsLocked = columnDefinition.IsReadOnly;

                        break;
                     }
                  case "ESAction":
                     {
                        // The action image URI is built from the definition's assembly file and
                        // image and the current theme name. No IsLocked is set here; read-only for
                        // actions is applied by DetailESAction_PreviewMouseLeftButtonUp instead.
                        ESAction esAction = (ESAction)control;
                        ActionDefinition actionDefinition = ((ActionDefinition)columnDefinition);
                        esAction.ImageUri = Pellarex.EstroAF.Builder.BuilderUtil.GetUri(actionDefinition.ImageAssemblyFile, actionDefinition.Image, ControlTheme.Instance.ThemeName);
                        esAction.Description = actionDefinition.Text;
                        esAction.Action = actionDefinition.Action;
                        break;
                     }
                  case "ESText":
                     {
                        ESText uiControl = (ESText)control;
                        string maskDef = ((TextDefinition)columnDefinition).Mask;
                        // The mask is applied only when the definition has one, otherwise the
                        // control keeps its own.
                        if (!string.IsNullOrEmpty(maskDef))
                        {
                           uiControl.Mask = maskDef;
                        }

                        uiControl.MaxLength = GetMaxLenghtFromFieldDefinition(columnDefinition.RealBindingName);
                        uiControl.Description = columnDefinition.Description;
                        uiControl.ControlDescriptor = columnDefinition.ControlDescriptor;
                        uiControl.IsLocked = columnDefinition.IsReadOnly;
                        break;
                     }
                  // Both share NumericBase and use numericDefinition from above, so their
                  // definitions must derive from AbstractNumericDefinition or the dereference
                  // fails.
                  case "ESDouble":
                  case "ESInteger":
                     {
                        ((NumericBase)control).FormatInfo = numericDefinition.FormatInfo;
                        ((NumericBase)control).Description = columnDefinition.Description;
                        ((NumericBase)control).IsLocked = columnDefinition.IsReadOnly;
                        ((NumericBase)control).ControlDescriptor = columnDefinition.ControlDescriptor;
                        break;
                     }
                  case "ESDecimal":
                     {
                        ESDecimal uiControl = (ESDecimal)control;
                        DecimalDefinition ed = (DecimalDefinition)columnDefinition;
                        uiControl.FormatInfo = ed.FormatInfo;
                        // A bound of 0 counts as unset: MinValue -10 is applied, but MinValue 0
                        // leaves the control's own minimum. MaxValue follows the same rule.
                        if (ed.MinValue != 0)
                        {
                           uiControl.MinValue = ed.MinValue;
                        }

                        if (ed.MaxValue != 0)
                        {
                           uiControl.MaxValue = ed.MaxValue;
                        }

                        uiControl.Description = columnDefinition.Description;
                        uiControl.IsLocked = columnDefinition.IsReadOnly;
                        uiControl.ControlDescriptor = columnDefinition.ControlDescriptor;
                        break;
                     }
                  default:
                     {
                        // Definitions whose control type has no case here stop the whole build
                        // with NotSupportedException.
                        throw new NotSupportedException();
                     }
               }

               control.Margin = new Thickness(4, 4, 4, 0);
               control.HorizontalAlignment = HorizontalAlignment.Stretch;
               control.VerticalAlignment = VerticalAlignment.Top;
               // The Tag is the link to the definition that DetailControlGetPropertyName,
               // UpdateDetailPanel and EnsureIsReadOnlyOnDetailPanel read later.
               control.Tag = columnDefinition;
               KeyboardNavigation.SetIsTabStop(control, true);
               mDetailPanel.Children.Add(control);
               // HiddenColumns holds binding names, and each control is matched by its
               // definition's RealBindingName.
               if (HiddenColumns != null && HiddenColumns.Contains(columnDefinition.RealBindingName))
               {
                  control.Visibility = Visibility.Collapsed;
               }

               control.PreviewKeyDown += new KeyEventHandler(DetailControl_PreviewKeyDown);
               control.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(DetailControl_PreviewMouseLeftButtonDown);
               control.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(DetailControl_LostKeyboardFocus);
               // Actions hold no bound value, so they get only the mouse-up guard; every other
               // control type must implement IControlBinding for the cast below.
               if (control is ESAction)
               {
                  control.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(DetailESAction_PreviewMouseLeftButtonUp);
               }
               else
               {
                  IControlBinding uiControlBinding = (IControlBinding)control;

                  // The first value is read with RealBindingName, while later refreshes go through
                  // DetailControlGetPropertyName, which may pick LinkedDataValue.
                  var value = GetValueFromItem(SelectedItem, columnDefinition.RealBindingName);
                  control.SetValue(uiControlBinding.DataPropertyName, value);

                  control.DataContextChanged += new DependencyPropertyChangedEventHandler(DetailControlDataContextChanged);
                  // TypeDescriptor finds the CLR property with the same name as the data
                  // dependency property, ignoring case. Its value-changed notification drives the
                  // write-back to the row. IsDataBindingInitialized is set only when the property
                  // was found; otherwise an error message naming the column description goes on
                  // the control.
                  var pd = TypeDescriptor.GetProperties(control).Find(uiControlBinding.DataPropertyName.Name, true);
                  if (pd != null)
                  {
                     pd.AddValueChanged(control, new EventHandler(DetailControlValueChanged));
                     uiControlBinding.IsDataBindingInitialized = true;
                  }
                  else
                  {
                     uiControlBinding.ErrorMessage = new TextItem("Non è possibile impostare i valori del controllo definito per '{0}'", -1, columnDefinition.Description).Text;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Field length hook used for MaxLength; the base returns 0 and derived classes supply the
      /// real length.
      /// </summary>
      internal virtual int GetMaxLenghtFromFieldDefinition(string property)
      {
         return 0;
      }

      /// <summary>
      /// Marks the click handled while the list is read-only, so the action does not get the button
      /// release.
      /// </summary>
      private void DetailESAction_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
      {
         //impostato in relazione alla lettura del dato
         e.Handled = iThis.IsReadonly;
      }

      private void DetailControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
         IControlBinding uiControlBinding = sender as IControlBinding;
         // Any press is swallowed when the list or the control is read-only, or when the sender
         // does not implement IControlBinding.
         if (iThis.IsReadonly == true || uiControlBinding == null || uiControlBinding.IsReadonly == true)
         {
            e.Handled = true;
         }
         else
         {
            // For the drop-down and picker kinds, only a press that lands inside a ToggleButton
            // raises BeforeDataEdit. Presses elsewhere in the control pass without it, and typing
            // is covered by DetailControl_PreviewKeyDown.
            if (sender is ESModal || sender is ESDate || sender is ESCode || sender is ESComboBox || sender is ESGraphicComboBox || sender is ESCheckBox)
            {
               Control control = (Control)sender;
               var p = e.GetPosition(control);
               var pressed = control.InputHitTest(p);
               var visualParentHit = WpfUtility.GetVisualParent<System.Windows.Controls.Primitives.ToggleButton>(pressed as DependencyObject);
               if (visualParentHit != null)
               {
                  if (DetailBeforeDataEdit((Control)sender))
                  {
                     e.Handled = true;
                  }
               }
            }
         }
      }

      private void DetailControl_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         IControlBinding uiControlBinding = sender as IControlBinding;
         // Navigation keys, modifier keys, system keys and F12 never raise BeforeDataEdit, and
         // neither does anything while the list or control is read-only. The sender is
         // dereferenced as IControlBinding without a null check.
         if (e.Key != Key.System && iThis.IsReadonly == false && WpfUtility.ItemsNavigationKeys.Contains(e.Key) == false &&
             uiControlBinding.IsReadonly == false && e.Key != Key.RightShift && e.Key != Key.LeftShift && e.Key != Key.RightCtrl &&
             e.Key != Key.LeftCtrl && e.Key != Key.RightAlt && e.Key != Key.LeftAlt && e.Key != Key.F12)
         {
            if (DetailBeforeDataEdit((Control)sender))
            {
               e.Handled = true;
            }
         }
      }

      /// <summary>
      /// Genera l'evento BeforeDataEdit = non è detto che proceda con la modifica perché dipende appunto
      /// dalla proprietà  Cancel di questo evento
      /// </summary>
      /// <param name="control"></param>
      /// <returns></returns>
      private bool DetailBeforeDataEdit(Control control)
      {
         // The row is the control's DataContext, inherited from the detail panel. The property
         // name may be a code definition's LinkedDataValue. The event is raised as
         // ESGrid.BeforeDataEditEvent from this list, and its Cancel value is returned so the
         // input handlers mark the key or click handled.
         var rowDataContext = control.DataContext;
         string masterPropertyName = null;
         DetailControlGetPropertyName(control, out masterPropertyName);

         BeforeDataEditEventArgs e = new BeforeDataEditEventArgs(ESGrid.BeforeDataEditEvent, control, null, GetValueFromItem(rowDataContext, masterPropertyName), rowDataContext, masterPropertyName);
         RaiseEvent(e);
         return e.Cancel;
      }

      private void UpdateItemEntityValueFromDetail(IControlBinding uiControlBinding, bool hasToValidate)
      {
         // The Tag must hold the control's AbstractDefinition; it decides which row property is
         // compared and written.
         Control uiControl = uiControlBinding as Control;
         AbstractDefinition definition = uiControl.Tag as AbstractDefinition;
         CodeDefinition esCodeDefinition = definition as CodeDefinition;
         var rowDataContext = uiControl.DataContext;
         string masterPropertyName = null;
         DetailControlGetPropertyName(uiControl, out masterPropertyName);
         var currentValueOnMaster = GetValueFromItem(rowDataContext, masterPropertyName);

         var currentValueOnControl = uiControl.GetValue(uiControlBinding.DataPropertyName);
         // Gestisco la conversione tipo Int32 / string evitando di aggiornare i campi non corretti
         // Se la conversione va a buon fine il controllo ritorna il dato nel tipo value types corretto
         if (Convert.ToString(currentValueOnMaster) != Convert.ToString(currentValueOnControl))
         {
            //<!-- valida il dato prima di impostarlo -->
            uiControlBinding.Validate(delegate(bool isValid)
            {
               if (isValid)
               {
                  SetValueOnItem(rowDataContext, masterPropertyName, Pellarex.EstroAF.Core.ConvertHelper.ToType(currentValueOnControl, GetPropertyTypeFromItem(rowDataContext, masterPropertyName)));
                  // A code with LinkedDataValue writes two properties: the linked one set above
                  // and RealBindingName, which receives the control's EditValue.
                  if (esCodeDefinition != null && !string.IsNullOrEmpty(esCodeDefinition.LinkedDataValue))
                  {
                     SetValueOnItem(rowDataContext, definition.RealBindingName, uiControl.GetValue(ESCode.EditValueProperty));
                  }
               }
            });
         }
      }

      private void DetailControl_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
      {
         IControlBinding uiControlBinding = sender as IControlBinding;
         // Writes back when focus leaves an editable detail control, as a second path next to the
         // value-changed notification.
         if (uiControlBinding != null && uiControlBinding.IsReadonly == false)
         {
            UpdateItemEntityValueFromDetail(uiControlBinding, true);
         }
      }

      private void DetailControlValueChanged(object sender, EventArgs e)
      {
         IControlBinding uiControlBinding = sender as IControlBinding;
         // Raised by the property-descriptor subscription made in FillDetailColumnFromXML; the
         // sender must implement IControlBinding.
         if (uiControlBinding.IsReadonly == false)
         {
            UpdateItemEntityValueFromDetail(uiControlBinding, false);
         }
      }

      private void DetailControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         IControlBinding uiControlBinding = sender as IControlBinding;
         Control control = sender as Control;
         // Runs when the panel's DataContext moves to another row, which each control inherits.
         // The target type is the runtime type of the row value: object when it is null, int for
         // any enum. That type is passed to the control's converter ConvertBack with the invariant
         // culture.
         var rowDataContext = control.DataContext;
         string masterPropertyName = null;
         DetailControlGetPropertyName(control, out masterPropertyName);
         object propValue = GetValueFromItem(rowDataContext, masterPropertyName);

         Type type = typeof(object);
         if (propValue != null)
         {
            type = propValue.GetType();
         }

         if (type.IsEnum)
         {
            type = typeof(int);
         }

         if (uiControlBinding.Converter != null)
         {
            propValue = uiControlBinding.Converter.ConvertBack(propValue, type, uiControlBinding.ConverterParameter, System.Globalization.CultureInfo.InvariantCulture);
         }

         // The value is set between EnableNewRecord(false) and EnableNewRecord(true). The SetValue
         // fires DetailControlValueChanged, and with matching string forms no write-back follows.
         EnableNewRecord(false);
         control.SetValue(uiControlBinding.DataPropertyName, propValue);
         EnableNewRecord(true);
      }

      /// <summary>
      /// Hook for derived classes around the programmatic detail value refresh; the base does
      /// nothing.
      /// </summary>
      protected virtual void EnableNewRecord(bool enable)
      {
      }

      private void DetailControlGetPropertyName(Control uiControl, out string propertyName)
      {
         AbstractDefinition definition = uiControl.Tag as AbstractDefinition;
         // RealBindingName is the default; a code definition with a non-empty LinkedDataValue uses
         // that instead. The Tag must hold an AbstractDefinition.
         propertyName = definition.RealBindingName;
         CodeDefinition esCodeDefinition = definition as CodeDefinition;
         if (esCodeDefinition != null && !string.IsNullOrEmpty(esCodeDefinition.LinkedDataValue))
         {
            propertyName = esCodeDefinition.LinkedDataValue;
         }
      }

      protected void EnsureIsReadOnlyOnDetailPanel()
      {
         // Runs through DispatcherExt.SafeInvoke on this control's Dispatcher with
         // CancellationToken. Actions are skipped, and their read-only handling is in the mouse-up
         // guard.
         DispatcherExt.SafeInvoke(
            Dispatcher,
            delegate ()
            {
               if (mDetailPanel != null)
               {
                  foreach (Control uiControl in mDetailPanel.Children)
                  {
                     if (!(uiControl is ESAction))
                     {
                        ControlDescriptor controlDescriptor = uiControl.GetValue(((IControlBinding)uiControl).ControlDescriptorPropertyName) as ControlDescriptor;
                        bool tmpIsReadonly = false;

                        TextboxBase textbox = uiControl as TextboxBase;
                        if (textbox != null)
                        {
                           tmpIsReadonly = textbox.IsLocked;
                        }

                        ESComboBox combo = uiControl as ESComboBox;
                        if (combo != null)
                        {
                           tmpIsReadonly = combo.IsLocked;
                        }

                        ESGraphicComboBox graficCombo = uiControl as ESGraphicComboBox;
                        if (graficCombo != null)
                        {
                           tmpIsReadonly = graficCombo.IsLocked;
                        }

                        ESModal modal = uiControl as ESModal;
                        if (modal != null)
                        {
                           tmpIsReadonly = modal.IsLocked;
                        }

                        AbstractDefinition columnDefinition = uiControl.Tag as AbstractDefinition;

                        // In caso di master in visualizzazione, anche nel pannello di detail viene impostato in modalità visualizzazione.
                        // Altrimenti vale la definizione del controller oppure quella della colonna.
                        if (iThis.IsReadonly)
                        {
                           tmpIsReadonly = true;
                        }
                        else if (controlDescriptor == null)
                        {
                           tmpIsReadonly = columnDefinition.IsReadOnly;
                        }
                        else
                        {
                           tmpIsReadonly = controlDescriptor.IsReadOnly;
                        }

                        // Only the four kinds tested above get IsLocked written; other controls
                        // are evaluated but left unchanged.
                        if (textbox != null)
                        {
                           textbox.IsLocked = tmpIsReadonly;
                        }

                        if (combo != null)
                        {
                           combo.IsLocked = tmpIsReadonly;
                        }

                        if (graficCombo != null)
                        {
                           graficCombo.IsLocked = tmpIsReadonly;
                        }

                        if (modal != null)
                        {
                           modal.IsLocked = tmpIsReadonly;
                        }
                     }
                  }
               }
            },
            CancellationToken);
      }

      /// <summary>
      /// Indica se il pannello di dettaglio è aperto o chiuso
      /// </summary>
      public bool IsDetailPanelOpen
      {
         get
         {
            // Reads and writes go straight to iThis; mIsDetailPanelOpen, set by the show-detail
            // button, is a separate field.
            return iThis.IsDetailPanelOpen;
         }
         set
         {
            iThis.IsDetailPanelOpen = value;
         }
      }

      /// <summary>
      /// Indica se il pannello iniziale per la definizione dei filtri è visibile
      /// </summary>
      public bool IsFilterOperatorPanelVisibile
      {
         get
         {
            // Passes through to iThis without further logic.
            return iThis.IsFilterOperatorPanelVisibile;
         }
         set
         {
            iThis.IsFilterOperatorPanelVisibile = value;
         }
      }
      #region FocusDetailPanel
      /// <summary>
      /// Effettuo il focus sul primo control che mi ritorna IControlBinding nei controlli contenuti in DetailPanel
      /// </summary>
      internal void FocusDetailPanel()
      {
         if (mDetailPanel != null && mDetailPanel.Children.Count > 0)
         {
            // The first child implementing IControlBinding gets focus, in panel order, which is
            // the order of the definitions.
            foreach (Control control in mDetailPanel.Children)
            {
               if (control is IControlBinding)
               {
                  control.Focus();
                  break;
               }
            }
         }
      }
      #endregion
      #region ShowDetailPanel
      private void mBtnShowDetail_CheckedOrUnchecked(object sender, RoutedEventArgs e)
      {
         if (mBtnShowDetail != null && mDetailPanel != null && mDetailPanelScrollViewer != null)
         {
            // A null IsChecked is treated as unchecked for the panel's visibility.
            mDetailPanelScrollViewer.Visibility = mBtnShowDetail.IsChecked.HasValue ? (mBtnShowDetail.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed;

            mIsDetailPanelOpen = mBtnShowDetail.IsChecked.Value;
         }
      }
      #endregion
      protected void UpdateDetailPanel(List<AbstractDefinition> detailColumns, List<string> hiddenColumns)
      {
         if (mDetailPanel != null && detailColumns != null && hiddenColumns != null && !mDisposed)
         {
            // Pairs each hidden name with the detail definitions that have that RealBindingName.
            // For example, hidden ["Code"] with definitions for Code and Name keeps only the Code
            // definition.
            List<AbstractDefinition> detailColumnsToHiddenList = hiddenColumns
                                                                    .Join(detailColumns, a => a, b => b.RealBindingName, (c, d) => d)
                                                                    .ToList();

            foreach (Control uiControl in mDetailPanel.Children)
            {
               // Il tag può non essere definito se manca la definizione della colonna globale o locale:
               // in tal caso il controllo viene ignorato.
               var propertyDefinition = uiControl.Tag as AbstractDefinition;
               if (propertyDefinition != null)
               {
                  // Every tagged control is set explicitly, so a column removed from the hidden
                  // list becomes Visible again. The match uses the definition objects themselves,
                  // so Tags must be those same instances.
                  uiControl.Visibility = detailColumnsToHiddenList.Contains(propertyDefinition) ? Visibility.Collapsed : Visibility.Visible;
               }
            }

            // Visibility changed, so whether the show-detail button is enabled is worked out
            // again.
            EnableDetailButtonOnDetailControlVisibility();
         }
      }
      #region SetCurrentItemOnDetailPanel
      protected void SetCurrentItemOnDetailPanel(object currentItem)
      {
         // A null item leaves the previous row in place. A new item becomes the panel's
         // DataContext, which the controls inherit, and that triggers
         // DetailControlDataContextChanged on each of them.
         if (currentItem != null && mDetailPanel != null)
         {
            mDetailPanel.DataContext = currentItem;
         }
      }
      #endregion SetCurrentItemOnDetailPanel

      /// <summary>
      /// Indica se il controllo ha un controller
      /// </summary>
      public ControlDescriptor ControlDescriptor
      {
         // Both accessors go through DispatcherExt.SafeInvoke with this control's Dispatcher and
         // CancellationToken.
         get { return DispatcherExt.SafeInvoke<object>(Dispatcher, () => GetValue(ControlDescriptorProperty), CancellationToken) as ControlDescriptor; }
         set { DispatcherExt.SafeInvoke(Dispatcher, () => SetValue(ControlDescriptorProperty, value), CancellationToken); }
      }

      private static void OnControlDescriptorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         ListViewBase control = (ListViewBase)d;
         control.OnControlDescriptorChangedCore(e.NewValue as ControlDescriptor, e.OldValue as ControlDescriptor);
      }

      private void OnControlDescriptorChangedCore(ControlDescriptor newValue, ControlDescriptor oldValue)
      {
         IDetailControlDescriptor detailControlDescriptor = null;
         // The old descriptor is detached first: its property-changed and hidden-column handlers
         // are removed and its detail callbacks are cleared.
         if (oldValue != null)
         {
            detailControlDescriptor = oldValue as IDetailControlDescriptor;

            oldValue.PropertyChanged -= ListViewBaseControlDescriptor_PropertyChanged;
            ListControlDescriptorBase listControlDescriptor = oldValue as ListControlDescriptorBase;
            if (listControlDescriptor != null && listControlDescriptor.HiddenColumns != null)
            {
               listControlDescriptor.HiddenColumns.ListChanged -= ListViewBaseHiddenColumns_ListChanged;
            }

            if (detailControlDescriptor != null)
            {
               detailControlDescriptor.DetailItemName = null;
               detailControlDescriptor.OnDetailClose = null;
               detailControlDescriptor.OnDetailGetEntity = null;
            }
         }

         // CoreEnsureControlDescriptor runs only when binding is already initialized and a
         // descriptor is set where none was before; replacing one descriptor with another skips
         // it.
         if (iThis.IsDataBindingInitialized && oldValue == null && newValue != null && !mDisposed)
         {
            CoreEnsureControlDescriptor();
         }

         OnControlDescriptorChanged(newValue, oldValue);

         detailControlDescriptor = newValue as IDetailControlDescriptor;
         if (detailControlDescriptor != null)
         {
            DetailItemName = detailControlDescriptor.DetailItemName;
         }

         // EnsureControlDescriptor runs for every non-null new descriptor once binding is
         // initialized, after DetailItemName has been copied from it.
         if (newValue != null && IsDataBindingInitialized)
         {
            EnsureControlDescriptor();
         }
      }

      protected virtual void OnControlDescriptorChanged(ControlDescriptor newValue, ControlDescriptor oldValue)
      {
      }

      protected override void OnSelectionChanged(SelectionChangedEventArgs e)
      {
         base.OnSelectionChanged(e);
         // Design mode stops here, so the current-item timer never starts in the designer.
         if (WpfUtility.IsDesignMode(this))
         {
            return;
         }

         OnCurrentPositionChanged();
      }

      /// <summary>
      /// Viene invocato se si modifica la riga corrente
      /// </summary>
      protected void OnCurrentPositionChanged()
      {
         // No selection means no timer restart.
         if (SelectedIndex == -1)
         {
            return;
         }

         // Se nel controllo si ha un controller e la descrizione del controller è differente dalla selezione corrente procedo al set dell'entità su controller.
         object item = WpfUtility.GetItemObject(SelectedItem);
         // Skips the restart when the selection is unchanged since the last tick and the
         // descriptor already holds this item, so one selection change causes one update.
         if (item != null && ControlDescriptor != null && mLastSelectedIndex == SelectedIndex &&
            GetCurrentItemOnControlDescriptor() == item)
         {
            return;
         }

         // Stop then Start restarts the interval, so quick successive selections end in a single
         // tick after the last one.
         if (mCurrentChangedTimer != null)
         {
            mCurrentChangedTimer.Stop();
            mCurrentChangedTimer.Start();
         }
      }

      protected virtual object GetCurrentItemOnControlDescriptor()
      {
         return null;
      }

      #region mCurrentChangedTimer
      private void mCurrentChangedTimer_Tick(object sender, EventArgs e)
      {
         // Stopping first makes each restart fire once. The index comes from the realized
         // container when there is one, else from SelectedIndex, and OnCurrentPositionChanged
         // compares against it.
         mCurrentChangedTimer.Stop();
         var listViewItem = ItemContainerGenerator.ContainerFromItem(SelectedItem) as ListViewItem;
         if (listViewItem != null)
         {
            mLastSelectedIndex = ItemContainerGenerator.IndexFromContainer(listViewItem);
         }
         else
         {
            mLastSelectedIndex = SelectedIndex;
         }

         CurrentItemChangedExpired(SelectedItem);
         UpdateMasterCurrentPositionOn1N(SelectedItem);
      }

      internal void StopCurrentChangedTimerIfRunning()
      {
         // Lets callers drop a pending current-item update.
         if (mCurrentChangedTimer != null)
         {
            mCurrentChangedTimer.Stop();
         }
      }

      private void CurrentItemChangedExpired(object currentItem)
      {
         if (currentItem != null)
         {
            // The base HasBehaviour returns false, so nothing happens unless a derived class
            // supplies a behaviour. A PropertyPath or AutoProperty is also required, and disposal
            // is checked again because the tick comes later.
            if (HasBehaviour() && !IsHosted())
            {
               if (!string.IsNullOrEmpty(this.iThis.PropertyPath) || !string.IsNullOrEmpty(this.iThis.AutoProperty))
               {
                  if (!mDisposed)
                  {
                     // Order: the detail panel shows the row first, then the behaviour, then the
                     // descriptor's UICurrentItem, then the descriptor notification.
                     SetCurrentItemOnDetailPanel(currentItem);
                     BehaviourCurrentChanged(currentItem, this.iThis.PropertyPath);
                     EnsureCurrentItemOnControlDescriptor();
                     NotifyControlDescriptorCurrentPositionChanged(currentItem);
                  }
               }
            }
         }
      }
      #endregion mCurrentChangedTimer

      /// <summary>
      /// Hooks for derived classes; in the base, HasBehaviour and IsHosted both return false and
      /// the others do nothing.
      /// </summary>
      protected virtual void NotifyControlDescriptorCurrentPositionChanged(object currentItem) { }
      protected virtual bool HasBehaviour()
      {
         return false;
      }

      protected virtual bool IsHosted()
      {
         return false;
      }

      protected virtual void BehaviourCurrentChanged(object currentItem, string propertyPath)
      {
      }

      private void QueryAllowAction()
      {
         // Forwards to the behaviour from GetBehaviour, which must not return null here.
         GetBehaviour().QueryAllowAction();
      }

      /// <summary>
      /// Viene invocato al nel timer che valorizza l'entità corrente
      /// In caso di aggregati è sempre null perché non esiste il dato corrente
      /// </summary>
      protected void EnsureCurrentItemOnControlDescriptor()
      {
         // Each read of ControlDescriptor goes through the dispatcher call. The cast requires the
         // descriptor to implement the setter interface, and the item is unwrapped by
         // WpfUtility.GetItemObject before it is stored as "UICurrentItem".
         if (ControlDescriptor != null && ItemsSource != null && !WpfUtility.IsDesignMode(this))
         {
            ((Pellarex.EstroAF.Core.ITrustedSetterDescriptor)ControlDescriptor).Set("UICurrentItem", WpfUtility.GetItemObject(SelectedItem));
         }
      }
   }
}
