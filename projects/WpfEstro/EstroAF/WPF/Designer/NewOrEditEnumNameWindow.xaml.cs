/*
 * Edits an enum entity's name and its list of items in a modal dialog. Show binds the entity and
 * copies its items into an observable collection that the grid edits. For custom enums it also
 * listens to collection changes and, through weak events, to each item's Text and Value, and these
 * changes mark the entity Added or Modified. OK swaps the edited list into the entity and
 * validates it; it then either closes with the entity in EnumEntity or restores the old list and
 * shows the errors. The grid handlers keep cells in edit mode and limit value typing to digits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.WPF.Designer.TypeEditor.Window.InputValidator;
using System.Text;

namespace Pellarex.EstroAF.WPF.Designer
{
    public partial class NewOrEditEnumNameWindow : Window, IWeakEventListener
    {
        /// <summary>
        /// Built in the constructor; BtnOk_Click runs it only after the grid's items have been put
        /// into entity.Values.
        /// </summary>
        private IInputValidationService mValidationService;
        /// <summary>
        /// Working list that the grid edits; entity.Values is replaced with its contents only when
        /// OK is pressed.
        /// </summary>
        private ObservableCollection<EnumItemEntity> mValues;

        public NewOrEditEnumNameWindow()
        {
            InitializeComponent();
            this.Style = (Style)this.TryFindResource("DesignerWindowStyle");
            mValidationService = new EnumNameValidationService();
        }

        /// <summary>
        /// Holds the edited entity only after OK passes validation; Cancel sets it to null.
        /// </summary>
        public EnumEntity EnumEntity { get; set; }
        /// <summary>
        /// True only for custom enums; Show sets it before the dialog opens.
        /// </summary>
        public bool CanDelete { get; set; }
        /// <summary>
        /// Returns the dialog's result. A null argument starts a new custom enum in Added state
        /// with an empty item list, marked as from script unless the designer context is the editor
        /// SDK.
        /// </summary>
        public bool? Show(EnumEntity enumEntity)
        {
            var entity = enumEntity ?? new EnumEntity
            {
                Values = new List<EnumItemEntity> { },
                IsCustom = true,
                IsFromScript = !EstroAFDesignerContext.Current.IsEditorSDK,
                State = EntityState.Added
            };
            this.DataContext = entity;
            // The collection is built from a copy of the list, so grid adds and removes leave
            // entity.Values unchanged until OK.
            this.mValues = new ObservableCollection<EnumItemEntity>(entity.Values);
            // A non-custom enum gets a read-only name and grid, and no listeners are attached, so
            // nothing in the grid changes its state.
            if (!entity.IsCustom)
            {
                tbxName.IsReadOnly = true;
                dgValues.IsReadOnly = true;
                CanDelete = false;
            }
            else
            {
                mValues.CollectionChanged += new NotifyCollectionChangedEventHandler(Values_CollectionChanged);
                entity.Values.ForEach(a =>
                {
                    // Weak listeners send each item's Text and Value changes to ReceiveWeakEvent
                    // without the item holding a strong reference to the window.
                    PropertyChangedEventManager.AddListener(a, this, "Text");
                    PropertyChangedEventManager.AddListener(a, this, "Value");
                });
                CanDelete = true;
            }

            // OK is enabled only for custom enums, so a non-custom enum can only be cancelled.
            btnOk.IsEnabled = entity.IsCustom;
            //Lock enum name change if item isn't new
            if (entity.State != EntityState.Added)
            {
                tbxName.IsReadOnly = true;
                tbxName.IsEnabled = false;
            }

            dgValues.ItemsSource = mValues;

            return this.ShowDialog();
        }

        /// <summary>
        /// Only the first item of each notification is handled. The enum moves to Modified unless
        /// it is still Added, so a new enum stays Added however its rows change.
        /// </summary>
        private void Values_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var enumEntity = this.DataContext as EnumEntity;
            if (enumEntity != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        EnumItemEntity new_entity = e.NewItems[0] as EnumItemEntity;
                        if (new_entity != null)
                        {
                            PropertyChangedEventManager.AddListener(new_entity, this, "Text");
                            PropertyChangedEventManager.AddListener(new_entity, this, "Value");
                            ((AbstractUpdatableEntity)new_entity).State = EntityState.Added;
                            if (enumEntity.State != EntityState.Added)
                            {
                                enumEntity.State = EntityState.Modified;
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // The removed item loses its listeners. The enum is marked Modified even
                        // when the removed object is not an EnumItemEntity.
                        EnumItemEntity old_entity = e.OldItems[0] as EnumItemEntity;
                        if (old_entity != null)
                        {
                            PropertyChangedEventManager.RemoveListener(old_entity, this, "Text");
                            PropertyChangedEventManager.RemoveListener(old_entity, this, "Value");
                        }
                        if (enumEntity.State != EntityState.Added)
                        {
                            enumEntity.State = EntityState.Modified;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The grid's items go into the entity first because the validator reads entity.Values. On
        /// success the collection handler is detached and setting DialogResult to true closes the
        /// dialog. On failure DialogResult stays null, so the window stays open for corrections.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var enumEntity = this.DataContext as EnumEntity;
            if (enumEntity != null)
            {
                var originalValues = enumEntity.Values;
                enumEntity.Values = mValues.ToList();
                var errors = mValidationService.Validate(enumEntity);
                if (!errors.HasErrors)
                {
                    EnumEntity = enumEntity;
                    mValues.CollectionChanged -= Values_CollectionChanged;
                    mValues = null;
                    this.DataContext = null;
                    this.DialogResult = true;
                }
                else
                {
                    // Puts back the list from before OK, while the grid keeps showing the user's
                    // edits in mValues.
                    enumEntity.Values = originalValues;
                    var message = new System.Text.StringBuilder();
                    message.AppendLine("Correggere i seguenti errori:");
                    foreach (var error in errors)
                    {
                        message.AppendLine(error.Text);
                    }
                    MessageBox.Show(message.ToString(), "Validazione");
                    this.DialogResult = null;
                }
            }
        }

        /// <summary>
        /// Makes Show return false, with EnumEntity left null.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.EnumEntity = null;
            this.DataContext = null;
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs for Text or Value changes on any listened item and sets the enum to Modified
        /// without the Added check that the collection handler uses. Returns true for every manager
        /// type.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var args = (PropertyChangedEventArgs)e;
                var eItem = (EnumItemEntity)sender;
                var eEnum = (EnumEntity)this.DataContext;
                if (eEnum != null && eItem != null)
                {
                    eEnum.State = EntityState.Modified;
                }
            }
            return true;
        }

        /// <summary>
        /// Removes the item listeners only if an entity is still the DataContext when the window
        /// closes.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            var eEnum = (EnumEntity)this.DataContext;
            if (eEnum != null)
            {
                eEnum.Values.ForEach(a =>
                {
                    PropertyChangedEventManager.RemoveListener(a, this, "Text");
                    PropertyChangedEventManager.RemoveListener(a, this, "Value");
                });
            }
            base.OnClosed(e);
        }

        #region DataGrid handle

        /// <summary>
        /// Selecting all the text as the editor loads means typing replaces the cell's old value.
        /// </summary>
        private void CellEdit_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
                textBox.Focus();
            }
        }

        /// <summary>
        /// Mouse or key release on a cell that is not editing, and focus on a cell's text block,
        /// all call ForceEditModeOnValues.
        /// </summary>
        private void CellNotEdit_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ForceEditModeOnValues();
        }

        private void CellNotEdit_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ForceEditModeOnValues();
        }

        /// <summary>
        /// Top-row and keypad digits, Escape, Delete, Backspace and Tab pass through. Every other
        /// key, such as a letter, a minus sign or a decimal point, is marked handled and never
        /// reaches the TextBox.
        /// </summary>
        private void TbxValue_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                case Key.Delete:
                case Key.Back:
                case Key.Tab:
                case Key.D0:
                case Key.D1:
                case Key.D2:
                case Key.D3:
                case Key.D4:
                case Key.D5:
                case Key.D6:
                case Key.D7:
                case Key.D8:
                case Key.D9:
                case Key.NumPad0:
                case Key.NumPad1:
                case Key.NumPad2:
                case Key.NumPad3:
                case Key.NumPad4:
                case Key.NumPad5:
                case Key.NumPad6:
                case Key.NumPad7:
                case Key.NumPad8:
                case Key.NumPad9:
                    return;
                default:
                    e.Handled = true;
                    break;
            }
        }

        private void TextBlock_GotFocus(object sender, RoutedEventArgs e)
        {
            //// When a cell get the keyboard focus, it enter in edit mode.
            ForceEditModeOnValues();
        }

        private void ForceEditModeOnValues()
        {
            dgValues.BeginEdit();
        }

        /// <summary>
        /// Commits the pending edit before removing the selected row, and the removal then goes
        /// through Values_CollectionChanged. Nothing happens when no EnumItemEntity is selected.
        /// </summary>
        private void CellDelete_Click(object sender, RoutedEventArgs e)
        {
            var selectedEnum = dgValues.SelectedItem as EnumItemEntity;
            if (selectedEnum != null)
            {
                ObservableCollection<EnumItemEntity> sourceCollection = dgValues.ItemsSource as ObservableCollection<EnumItemEntity>;
                if (sourceCollection != null)
                {
                    dgValues.CommitEdit();
                    sourceCollection.Remove(selectedEnum);
                }
            }
        }


        #endregion
    }

}
