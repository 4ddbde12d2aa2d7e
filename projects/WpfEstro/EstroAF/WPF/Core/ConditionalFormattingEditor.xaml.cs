/*
 * Edits the conditional formatting rules for one property path of a bound list control, acting as
 * a dialog body inside a parent window. Init keeps only the supplied conditions for that path,
 * shows them in the list, and reads the entity's bindable property descriptors for the child
 * dialogs. Each add or edit opens a child window chosen by condition type and, once it is
 * confirmed, copies the dialog's result onto a new or existing UserFormatCondition. Save, delete
 * and save-for-other-users go through SetResult, which renumbers positions and records the target
 * users, then set ParentContainer.ChildResult so the host can finish. The superuser account can
 * also view other users' conditions, which are fetched from the service client on the first
 * request and cached.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ConditionalFormattingEditor : UserControl, IDialogControl, IDisposable, IUICommandReceiver
    {
        #region Properties, fields...
        /// <summary>
        /// Service used by GetListOfUserFormatCondtions to fetch every user's conditions for the
        /// edited property path.
        /// </summary>
        private GridServiceClient mServiceClient = null;
        /// <summary>
        /// Bindable property descriptors of the list's entity type, without the names in
        /// PropertiesToExclude; handed to each child dialog and to
        /// ExtractFormatInfoForPropertyList.
        /// </summary>
        private List<PropertyDescriptor> mEntityPropertyDescriptors = null;
        /// <summary>
        /// Conditions currently shown in lstConditions; replaced as a whole when another user's
        /// list is picked, and conditions confirmed in a child dialog are appended to it.
        /// </summary>
        private ObservableList<UserFormatCondition> mConditions = null;
        /// <summary>
        /// User stamped on new conditions and used as the default user list in SetResult; Init sets
        /// it to the logged-in user, and picking another user's list leaves it unchanged.
        /// </summary>
        private string mOwnerUser = null;
        /// <summary>
        /// Property path being edited; it is stamped on new conditions and used as the key for the
        /// service lookup.
        /// </summary>
        private string mPropertyPath = null;
        /// <summary>
        /// List control being formatted; source of the type descriptor and of the current and
        /// original column definitions.
        /// </summary>
        private IListBinding mUiControl = null;
        private Popup mPopupSelectOtherUser = null;
        private Popup mPopupSaveForUser = null;
        /// <summary>
        /// Service reply keyed by user name; filled by the first GetListOfUserFormatCondtions call
        /// and reused afterwards, so the user pickers index into the same data without another
        /// service call.
        /// </summary>
        private Dictionary<string, List<UserFormatCondition>> mUserFormatConditionListForItem = null;
        /// <summary>
        /// Null until save, delete or save-for-users sets it; cancel resets it to null. The host
        /// reads it together with ChildResult.
        /// </summary>
        public ConditionFormattingEditorResult Result { get; private set; } = null;
        /// <summary>
        /// Passed to DispatcherExt.SafeInvoke when service callbacks marshal work back to the UI
        /// thread.
        /// </summary>
        public CancellationToken CancellationToken { get; set; } = CancellationToken.None;
        /// <summary>
        /// Names passed to GetCellBindablePropertyDescriptor to leave them out of the descriptor
        /// list offered to the child dialogs.
        /// </summary>
        private static string[] PropertiesToExclude = new[] { "State", "FromTemplate", "Fields", "Extensions", "Input", "IdColumn", "TempTableColumnState", "IsSelected", "DisableStateChange" };
        /// <summary>
        /// Set only after a confirmed delete. Save and delete both set ChildResult to true, so this
        /// lets a caller tell the two apart.
        /// </summary>
        public bool FormatConditionsDeleted { get; set; }
        /// <summary>
        /// Set at the end of Dispose; the save, cancel, delete and save-for-users handlers return
        /// early once it is true.
        /// </summary>
        private bool disposedValue;
        #endregion
        public ConditionalFormattingEditor()
        {
            InitializeComponent();
            CancellationToken = CancellationToken.None;
        }

        /// <summary>
        /// Wiring and theming run only outside design mode, so the designer never reads
        /// UserContext.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            if (!WpfUtility.IsDesignMode(this))
            {
                // Save-for-other-users is shown only when the logged-in user is the superuser
                // account, compared ignoring case.
                BtnSaveForOtherUser.Visibility = UserContext.Current.User.ToLower() == "superuser" ? Visibility.Visible : Visibility.Collapsed;

                /* Agganciamento event-handler */
                lstConditions.UserSelect += Conditions_UserSelect;
                this.BtnSaveForOtherUser.Click += this.BtnSaveForOtherUser_Click;
                this.BtnSave.Click += BtnSave_Click;
                this.BtnCancel.Click += BtnCancel_Click;
                this.BtnAddCondition.Click += this.BtnAddCondition_Click;
                this.BtnDelete.Click += BtnDelete_Click;
                // The Loaded handler detaches itself, so its setup runs on the first load only.
                this.Loaded += ConditionalFormattingEditor_Loaded;

                // Define styles
                tblUser.Foreground = ThemedResources.FontColor;
                btnUser.Foreground = ThemedResources.FontColor;
                // The user picker starts hidden and disabled; Init shows and enables it for the
                // superuser.
                btnUser.IsEnabled = false;
                panelUser.Visibility = Visibility.Collapsed;
                userRect.Stroke = ThemedResources.ControlBorderAlternative;
            }
        }

        /// <summary>
        /// A user select on a row opens the edit dialog matching that condition's type; nothing
        /// happens when no condition is selected.
        /// </summary>
        private void Conditions_UserSelect(object sender, EventArgs e)
        {
            var condition = this.lstConditions.SelectedItem as UserFormatCondition;
            if (condition != null)
            {
                OpenFormatConditionDialog(condition);
            }
        }

        private void ConditionalFormattingEditor_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= ConditionalFormattingEditor_Loaded;
            lstConditions.HideFilterBar();
            // Initial keyboard focus goes to Cancel rather than Save.
            BtnCancel.Focus();
        }

        #region Public methods

        /// <summary>
        /// Must run before the control is used, since every handler reads the fields set here.
        /// Example: with propertyPath "Amount", a condition stored as "amount" is kept and one for
        /// "Price" is dropped.
        /// </summary>
        public void Init(GridServiceClient serviceClient, string propertyPath, IListBinding uiControl, List<UserFormatCondition> userFormatConditions)
        {
            mServiceClient = serviceClient;
            mPropertyPath = propertyPath;
            mUiControl = uiControl;
            // The cast requires uiControl to also be a FrameworkElement, or an
            // InvalidCastException is thrown.
            var typeDescriptor = FormatConditionDialogHelper.GetCustomTypeDescriptor(uiControl, (FrameworkElement)uiControl);
            mEntityPropertyDescriptors = FormatConditionDialogHelper.GetCellBindablePropertyDescriptor(typeDescriptor, PropertiesToExclude);

            // The list and each PropertyPath must be non-null, because ToLower is called on every
            // entry. The filtered conditions are the caller's own objects, so edits made in the
            // child dialogs change them directly.
            mConditions = new ObservableList<UserFormatCondition>(userFormatConditions.Where(a => a.PropertyPath.ToLower() == propertyPath.ToLower()));

            this.lstConditions.ItemsSource = this.mConditions;
            this.lstConditions.IsDataBindingInitialized = true;

            var rdListDs = new RadiolistControlDescriptor();
            this.rdListConditionTypes.ControlDescriptor = rdListDs;
            // Preselects the graphic-with-condition type; BtnAddCondition_Click reads this
            // DataValue to choose the dialog.
            this.rdListConditionTypes.DataValue = (int)FormatConditionType.GraphicFormatWithCondition;
            // Owner and displayed user both start as the logged-in user; SetEnableOnDeleteButton
            // and BtnDelete_Click compare the two.
            mOwnerUser = UserContext.Current.User;//Setup user owner of filter.
            btnUser.Content = UserContext.Current.User;

            if (mOwnerUser.ToLower() == "superuser")
            {
                panelUser.Visibility = Visibility.Visible;
                btnUser.IsEnabled = true;

                // The picker click handler is attached only here, for the superuser, so other
                // users cannot open it.
                this.btnUser.Click += BtnUser_Click;
            }
            // Depends on the list's item count, so it has to follow the ItemsSource assignment
            // above.
            SetEnableOnDeleteButton();

            //Condition types that need a numeric value are read-only when no integer property is available
            var propertiesNumericType = FormatConditionDialogHelper.FilterNumericType(mEntityPropertyDescriptors, new Type[] { typeof(Int16), typeof(int), typeof(Int64) });
            // Only Int16, Int32 and Int64 properties count. With none, the decimal and bar types
            // are added to the radio list's read-only values, keyed by their enum numbers as
            // strings.
            if (propertiesNumericType.Count == 0)
            {
                var rdListDataSource = (RadiolistControlDescriptor)this.rdListConditionTypes.ControlDescriptor;
                rdListDataSource.ReadonlyValues.Add(((int)FormatConditionType.DecimalFormatWithCondition).ToString());
                rdListDataSource.ReadonlyValues.Add(((int)FormatConditionType.GraphicRange).ToString());
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Matches the CLR short type name ignoring case: Decimal, Double, Single, Int16, Int32 and
        /// Int64 pass. Nullable&lt;decimal&gt; has the name "Nullable`1", so it does not pass.
        /// </summary>
        private bool IsFormattableProperty(Type propertyType)
        {
            var typeName = propertyType.Name.ToLower();

            if (typeName == "decimal" || typeName == "double" || typeName == "single" || typeName == "int16" || typeName == "int32" || typeName == "int64")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Delete is enabled when the list has items and either the displayed user equals the owner
        /// ignoring case, or the logged-in user is exactly "superuser" with that casing.
        /// </summary>
        private void SetEnableOnDeleteButton()
        {
            if (lstConditions.Items.Count > 0)
            {
                // btnUser.Content must hold a string; Init and both user pickers assign one.
                BtnDelete.IsEnabled = ((btnUser.Content as string).ToLower() == mOwnerUser.ToLower() || UserContext.Current.User.ToString() == "superuser");
            }
            else
            {
                BtnDelete.IsEnabled = false;
            }
        }

        #region Event-handler

        /// <summary>
        /// Yes clears the whole displayed list, not only the selected row. The result becomes an
        /// empty condition list assigned to the displayed user, and the dialog is confirmed.
        /// </summary>
        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue) return;
            TextItem msg = new TextItem("La formattazione condizione sarà rimossa, si vuole procedere con l'operazione?", -1);

            // The message names the user only when the displayed list belongs to someone other
            // than the logged-in user, passing that name as the format argument.
            if (UserContext.Current != null && UserContext.Current.User.ToLower() != (this.btnUser.Content as string).ToLower())
            {
                msg = new TextItem("La formattazione condizione per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, (this.btnUser.Content as string));
            }
            // Assumes the host window is a WindowBase, since ShowUserMessage is called on it
            // without a null check.
            WindowBase win = Window.GetWindow(this) as WindowBase;
            win.ShowUserMessage(msg,
                UserMessageButton.YesNo,
                (result) =>
                {
                    // Any answer other than Yes leaves the list, Result and the flag unchanged.
                    if (result == UserMessageResult.Yes)
                    {
                        (this.lstConditions.ItemsSource as ObservableList<UserFormatCondition>).Clear();
                        // After clearing, the result is an empty condition list owned by the
                        // shown user.
                        SetResult(new List<string>() { (this.btnUser.Content as string) });//Set user owner of condition list.

                        FormatConditionsDeleted = true;
                        //confirm the result -> This mechanism should be simpified
                        this.ParentContainer.ChildResult = true;
                    }
                },
                (ex) =>
                {
                    // Errors raised while showing the confirmation are reported in a second
                    // message.
                    win.ShowUserMessage(ex, null);
                },
                DialogWindowMode.OnlyExternal);
        }

        /// <summary>
        /// A null Result with ChildResult false tells the host there is nothing to apply. Existing
        /// conditions were edited in place, so changes made to them in child dialogs stay on those
        /// objects.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue) return;
            this.Result = null;
            //confirm the result -> This mechanism should be simpified
            this.ParentContainer.ChildResult = false;
        }

        /// <summary>
        /// Saves for the logged-in user even when another user's list is displayed; delete instead
        /// uses the displayed user.
        /// </summary>
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue) return;
            SetResult(new List<string>() { UserContext.Current.User });//Set user owner of condition list.
            //confirm the result -> This mechanism should be simpified
            this.ParentContainer.ChildResult = true;
        }

        /// <summary>
        /// The first click fetches the user names and builds the popup on the UI thread before
        /// opening it. Later clicks reopen the same popup, so its checkboxes keep their earlier
        /// state.
        /// </summary>
        private void BtnSaveForOtherUser_Click(object sender, RoutedEventArgs e)
        {
            if (disposedValue) return;
            if (this.mPopupSaveForUser == null)
            {
                GetListOfUserFormatCondtions(mPropertyPath, (list) =>
                {
                    // Every user key in the reply, sorted by name and unchecked. Unlike
                    // BtnUser_Click, this includes users whose condition list is null.
                    var listOfUser = list.Keys.Select(a => new SelectUserForSaveEntity() { UserName = a, IsChecked = false }).OrderBy(a => a.UserName).ToList();
                    // The service callback may arrive off the UI thread, so popup creation is
                    // marshalled to the dispatcher with the control's CancellationToken.
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {
                        DefinePopupSaveForUserUI(listOfUser);
                        this.mPopupSaveForUser.IsOpen = true;
                    }, this.CancellationToken);
                });
            }
            else
            { this.mPopupSaveForUser.IsOpen = true; }
        }

        /// <summary>
        /// Numbers conditions from 1 in display order and clears each UserName, so ownership is
        /// carried only by UserList. Example: three rows get Positions 1, 2 and 3. A null userList
        /// falls back to the owner.
        /// </summary>
        private void SetResult(List<string> userList = null)
        {
            var lista = this.lstConditions.ItemsSource as ObservableList<UserFormatCondition>;
            //Update position parameter
            for (int i = 0; i < lista.Count; i++)
            {
                lista[i].UserName = null;
                lista[i].Position = i + 1;
            }

            // Conditions is a new List, so later changes to mConditions do not alter it, but the
            // condition objects themselves are shared.
            this.Result = new ConditionFormattingEditorResult()
            {
                Conditions = lista.ToList(),
                UserList = userList ?? new List<string>() { mOwnerUser }
            };
        }

        /// <summary>
        /// Adds a condition of the type selected in the radio list; the dialog opens empty because
        /// no condition is passed.
        /// </summary>
        private void BtnAddCondition_Click(object sender, RoutedEventArgs e)
        {
            var selectedType = (FormatConditionType)this.rdListConditionTypes.DataValue;
            AddOrShowFormatCondition(selectedType);
        }

        /// <summary>
        /// Opens the dialog matching the stored type of an existing condition, so confirming it
        /// overwrites that condition in place.
        /// </summary>
        private void OpenFormatConditionDialog(UserFormatCondition condition)
        {
            AddOrShowFormatCondition(condition.ConditionType, condition);
        }
        private void OpenFormatConditionDialog(FormatConditionType type)
        {
            AddOrShowFormatCondition(type);
        }
        /// <summary>
        /// A null condition means add: the matching setter creates and appends a condition only
        /// after the child dialog is confirmed. Nothing opens when the host is not a WindowBase or
        /// the type is not one of the four handled.
        /// </summary>
        private void AddOrShowFormatCondition(FormatConditionType type, UserFormatCondition condition = null)
        {
            var win = Window.GetWindow(this);
            var wBase = win as WindowBase;

            if (wBase != null)
            {
                switch (type)
                {
                    case FormatConditionType.GraphicFormatWithCondition:
                        {
                            var gfValueDialog = new AddGraphicWithValueFormatCondition();
                            // Numeric format info is rebuilt from the current and original column
                            // definitions each time a dialog opens.
                            gfValueDialog.Init(mEntityPropertyDescriptors, condition, ExtractFormatInfoForPropertyList(mUiControl, mEntityPropertyDescriptors));
                            // On close, only a ChildResult of true applies the result; null or
                            // false discards the dialog's edits.
                            wBase.ShowChildWindowAsync(gfValueDialog, null, () =>
                            {
                                if (gfValueDialog.ParentContainer.ChildResult.HasValue)
                                {
                                    if (gfValueDialog.ParentContainer.ChildResult.Value)
                                        SetGraphicWithValueFormatConditionResult(gfValueDialog, condition);
                                }
                            },
                                (ex) =>
                                {
                                    // Exceptions from opening or running the child window are
                                    // reported as a user message.
                                    wBase.ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                                });
                            break;
                        }
                    case FormatConditionType.DecimalFormatWithCondition:
                        {
                            var gdValueDialog = new AddDecimalWithValueFormatCondition();
                            gdValueDialog.Init(mEntityPropertyDescriptors, condition, ExtractFormatInfoForPropertyList(mUiControl, mEntityPropertyDescriptors));
                            wBase.ShowChildWindowAsync(gdValueDialog, null, () =>
                            {
                                if (gdValueDialog.ParentContainer.ChildResult.HasValue)
                                {
                                    if (gdValueDialog.ParentContainer.ChildResult.Value)
                                        SetDecimalWithValueFormatConditionResult(gdValueDialog, condition);
                                }
                            },
                                (ex) =>
                                {
                                    wBase.ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                                });
                            break;
                        }
                    case FormatConditionType.GraphicRange:
                        {
                            var gfbarDialog = new AddGraphicBarFormatCondition();
                            // This dialog's Init takes the format list before the condition,
                            // unlike the two dialogs above.
                            gfbarDialog.Init(mEntityPropertyDescriptors, ExtractFormatInfoForPropertyList(mUiControl, mEntityPropertyDescriptors), condition);

                            wBase.ShowChildWindowAsync(gfbarDialog, null, () =>
                            {
                                if (gfbarDialog.ParentContainer.ChildResult.HasValue)
                                {
                                    if (gfbarDialog.ParentContainer.ChildResult.Value)
                                        SetGraphicBarFormatCondition(gfbarDialog, condition);
                                }
                            },
                                (ex) =>
                                {
                                    wBase.ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                                });
                            ;
                            break;
                        }
                    case FormatConditionType.GraphicFormat:
                        {
                            var gfDialog = new AddGraphicFormatCondition();
                            // The plain graphic format needs no numeric format info.
                            gfDialog.Init(mEntityPropertyDescriptors, condition);

                            wBase.ShowChildWindowAsync(gfDialog, null, () =>
                            {
                                if (gfDialog.ParentContainer.ChildResult.HasValue)
                                {
                                    if (gfDialog.ParentContainer.ChildResult.Value)
                                        SetGraphicFormatConditionResult(gfDialog, condition);
                                }
                            },
                                (ex) =>
                                {
                                    wBase.ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                                });

                            break;
                        }
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// A new condition is marked Added, stamped with owner, path and type, and appended before
        /// its fields are filled; an existing condition keeps its state and is overwritten in
        /// place.
        /// </summary>
        private void SetGraphicWithValueFormatConditionResult(AddGraphicWithValueFormatCondition gfValueDialog, UserFormatCondition condition)
        {
            UserFormatCondition c = null;

            if (condition == null)
            {
                c = new UserFormatCondition()
                {
                    UserName = mOwnerUser,
                    PropertyPath = mPropertyPath,
                    ConditionType = FormatConditionType.GraphicFormatWithCondition
                };
                c.State = EntityState.Added;
                this.mConditions.Add(c);
            }
            else
            {
                c = condition;
            }

            c.Property = gfValueDialog.Result.Property;
            c.Operator = gfValueDialog.Result.Operator;
            c.Value = gfValueDialog.Result.Value;
            c.OtherValue = gfValueDialog.Result.OtherValue;
            c.TargetProperty = gfValueDialog.Result.TargetProperty;
            c.WholeRow = gfValueDialog.Result.WholeRow;
            c.FontWeight = gfValueDialog.Result.FontWeight;
            // The dialog's Foreground and Background map onto ForegroundColor and BackgroundColor.
            c.ForegroundColor = gfValueDialog.Result.Foreground;
            c.BackgroundColor = gfValueDialog.Result.Background;
        }

        /// <summary>
        /// Same create-or-update pattern; copies the comparison fields and the numeric display
        /// settings, and no colours.
        /// </summary>
        private void SetDecimalWithValueFormatConditionResult(AddDecimalWithValueFormatCondition gdValueDialog, UserFormatCondition condition)
        {
            UserFormatCondition c = null;
            if (condition == null)
            {
                c = new UserFormatCondition()
                {
                    UserName = mOwnerUser,
                    PropertyPath = mPropertyPath,
                    ConditionType = FormatConditionType.DecimalFormatWithCondition//Decimal format
                };
                c.State = EntityState.Added;
                this.mConditions.Add(c);
            }
            else
            {
                c = condition;
            }

            c.Property = gdValueDialog.Result.Property;
            c.Operator = gdValueDialog.Result.Operator;
            c.Value = gdValueDialog.Result.Value;
            c.OtherValue = gdValueDialog.Result.OtherValue;
            c.TargetProperty = gdValueDialog.Result.TargetProperty;
            //Decimal formatter info
            c.FormatInfo = gdValueDialog.Result.FormatInfo;
            c.Symbol = gdValueDialog.Result.Symbol;
            c.NumberOfDecimal = gdValueDialog.Result.NumberOfDecimal;
        }

        /// <summary>
        /// Only the property, bar colour and text colours are copied; operator and values are left
        /// as they were on an existing condition.
        /// </summary>
        private void SetGraphicBarFormatCondition(AddGraphicBarFormatCondition gfbarDialog, UserFormatCondition condition)
        {
            UserFormatCondition c = null;

            if (condition == null)
            {
                c = new UserFormatCondition()
                {
                    UserName = mOwnerUser,
                    PropertyPath = mPropertyPath,
                    ConditionType = FormatConditionType.GraphicRange
                };
                c.State = EntityState.Added;
                this.mConditions.Add(c);
            }
            else
            {
                c = condition;
            }

            c.Property = gfbarDialog.Result.Property;
            c.BarColor = gfbarDialog.Result.BarColor;
            c.ForegroundColor = gfbarDialog.Result.Foreground;
            c.BackgroundColor = gfbarDialog.Result.Background;
        }

        /// <summary>
        /// Copies only the property, font weight and colours; a plain graphic format has no
        /// comparison fields.
        /// </summary>
        private void SetGraphicFormatConditionResult(AddGraphicFormatCondition gfDialog, UserFormatCondition condition)
        {
            UserFormatCondition c = null;

            if (condition == null)
            {
                c = new UserFormatCondition()
                {
                    UserName = mOwnerUser,
                    PropertyPath = mPropertyPath,
                    ConditionType = FormatConditionType.GraphicFormat
                };

                c.State = EntityState.Added;
                this.mConditions.Add(c);
            }
            else
            {
                c = condition;
            }
            c.Property = gfDialog.Result.Property;
            c.FontWeight = gfDialog.Result.FontWeight;
            c.ForegroundColor = gfDialog.Result.Foreground;
            c.BackgroundColor = gfDialog.Result.Background;
        }

        //Args for auto-formatting data
        private List<NumericFormats> ExtractFormatInfoForPropertyList(IListBinding uiControl, List<PropertyDescriptor> entityPropDescriptors)
        {
            // One NumericFormats entry per numeric property: a definition from the current columns
            // is preferred, then from the original columns, and otherwise a named default chosen
            // by type.
            var formatInfoResult = new List<NumericFormats>();

            var columnDefinitions = uiControl.GetCurrentColumnDefinitions();
            var originalColumnDefinitions = uiControl.GetOriginalColumnDefinitions();
            // Format lookups go through the host window's CtrlGetFormatInfo command, so the window
            // must implement IUICommandReceiver.
            var windowReceiver = Window.GetWindow(this) as IUICommandReceiver;

            foreach (var propertyDesc in entityPropDescriptors.Where(a => this.IsFormattableProperty(a.PropertyType)).ToList())
            {
                // Names match ignoring case. A current column whose definition is not numeric
                // yields null from the cast, so the original columns are tried next. Example: a
                // text column "Qty" now but numeric originally uses the original definition.
                var numericDef = (columnDefinitions.FirstOrDefault(a => a.Property.ToLower() == propertyDesc.Name.ToLower()) as AbstractNumericDefinition) ??
                    (originalColumnDefinitions.FirstOrDefault(a => a.Property.ToLower() == propertyDesc.Name.ToLower()) as AbstractNumericDefinition);
                FormatInfo formatInfo;

                if (numericDef != null)
                {
                    formatInfo = numericDef.FormatInfo;
                    // A numeric definition without inline FormatInfo is resolved by its
                    // FormatInfoName through the window.
                    if (formatInfo == null)
                    {
                        formatInfo = (FormatInfo)windowReceiver.Execute(new UICommand() { Key = "CtrlGetFormatInfo", Params = new object[] { numericDef.FormatInfoName } });
                    }
                    formatInfoResult.Add(new NumericFormats() { Property = propertyDesc.Name, FormatInfo = formatInfo });
                }
                else //Set arbitrary format info for non-assigned definition
                {
                    // With no numeric column, the format name depends on the type: integers use
                    // the integer format, Double and Single the quantity format, and the remaining
                    // types (Decimal here) go to the default branch.
                    var infoName = "";
                    switch (propertyDesc.PropertyType.Name.ToLower())
                    {
                        case "int16":
                        case "int32":
                        case "int64":
                            {
                                infoName = "Intero";
                                break;
                            }
                        case "double":
                        case "single":
                        case "float":
                            {
                                infoName = "Quantita";
                                break;
                            }
                        default:
                            {
                                // Names starting with "perc" in any case get the percentage format
                                // and the rest the currency one. Example: decimal "PercentDone"
                                // gets the percentage format and "Total" the currency format.
                                if (propertyDesc.Name.ToLower().StartsWith("perc"))
                                {
                                    infoName = "Percentuale";
                                }
                                else
                                {
                                    infoName = "Valuta";
                                }

                                break;
                            }
                    }
                    formatInfoResult.Add(new NumericFormats()
                    {
                        Property = propertyDesc.Name,
                        FormatInfo = (FormatInfo)windowReceiver.Execute(new UICommand() { Key = "CtrlGetFormatInfo", Params = new object[] { infoName } })
                    });
                }
            }

            return formatInfoResult;
        }

        /// <summary>
        /// Show a dialog with the list of users that have format conditions for the current property
        /// </summary>
        private void BtnUser_Click(object sender, RoutedEventArgs e)
        {
            // Fetches the users for the property path and shows the picker on the UI thread. Users
            // whose condition list is null are left out.
            if (this.mPopupSelectOtherUser == null)
            {
                GetListOfUserFormatCondtions(mPropertyPath, ((listUserFormatConditions) =>
                {
                    //Callback function
                    var userList = listUserFormatConditions.Where(a => a.Value != null).Select(a => a.Key).ToList();
                    DispatcherExt.SafeInvoke(this.Dispatcher, () =>
                    {
                        DefinePopupOtherUserUI(userList);
                    }, CancellationToken);
                }));
            }
        }

        private void GetListOfUserFormatCondtions(string propertyPath, Action<Dictionary<string, List<UserFormatCondition>>> callback)
        {
            // The first call goes to the service asynchronously; later calls invoke the callback
            // at once with the cached dictionary. The callback may therefore run on either thread,
            // which is why both callers marshal through SafeInvoke.
            if (mUserFormatConditionListForItem == null)
            {
                mServiceClient.GetUserFormatConditionsByPropertyPath(propertyPath, (listUserFormatConditions) =>
                {
                    // Stored before the callback runs, so the picker handlers can index into it by
                    // user name.
                    mUserFormatConditionListForItem = listUserFormatConditions;
                    callback(listUserFormatConditions);
                });
            }
            else
            {
                callback(mUserFormatConditionListForItem);
            }
        }

        /// <summary>
        /// Wraps the names as entities for the selection dialog. On confirm it shows a new
        /// ObservableList over the picked user's cached conditions and updates the user button,
        /// which drives delete enabling and the delete message.
        /// </summary>
        private void DefinePopupOtherUserUI(List<string> users)
        {
            var win = Window.GetWindow(this);
            var wBase = win as WindowBase;

            if (wBase != null)
            {
                var usersEntity = new List<SelectUserForSaveEntity>();
                foreach (var userName in users)
                {
                    usersEntity.Add(new SelectUserForSaveEntity() { UserName = userName });
                }
                var dialog = new ConditionalFormattingUserSelect(usersEntity);

                wBase.ShowChildWindowAsync(dialog, null, () =>
                {
                    if (dialog.ParentContainer.ChildResult.HasValue)
                    {
                        if (dialog.ParentContainer.ChildResult.Value)
                        {
                            // The indexer throws KeyNotFoundException for a name missing from the
                            // cache; the names offered come from that same cache.
                            mConditions = new ObservableList<UserFormatCondition>(mUserFormatConditionListForItem[dialog.UserSelect]);
                            this.lstConditions.ItemsSource = this.mConditions;
                            btnUser.Content = dialog.UserSelect;
                            SetEnableOnDeleteButton();
                        }
                    }
                },
                (ex) =>
                {
                    wBase.ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
                });
            }
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Popup variant of the picker: it shows the user selected in the sender list, closes the
        /// popup and refreshes delete enabling.
        /// </summary>
        private void PopupSelectOtherUser_UserSelect(object sender, EventArgs e)
        {
            var selectEntity = (sender as ESListBox).SelectedItem as SelectUserForSaveEntity;

            mConditions = new ObservableList<UserFormatCondition>(mUserFormatConditionListForItem[selectEntity.UserName]);
            this.lstConditions.ItemsSource = this.mConditions;
            mPopupSelectOtherUser.IsOpen = false;
            btnUser.Content = selectEntity.UserName;
            SetEnableOnDeleteButton();
        }

        private void DefinePopupSaveForUserUI(List<SelectUserForSaveEntity> users)
        {
            // StaysOpen false closes the popup on a click outside it; PlacementTarget and Top
            // place it above the save-for-users button.
            this.mPopupSaveForUser = new Popup()
            {
                Placement = PlacementMode.Top,
                PlacementTarget = this.BtnSaveForOtherUser,
                IsOpen = false,
                Width = 250,
                Height = 400,
                StaysOpen = false
            };

            // Two rows: the list fills the star row and OK sits in the auto row, with the
            // rectangle spanning both as the background.
            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var tbl = new TextBlock()
            {
                Foreground = ThemedResources.FontColorOpposite,
                TextAlignment = TextAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Text = new TextItem("Salva per ", -1).Text,
                Margin = new Thickness(30, 4, 4, 2),
                Padding = new Thickness(2, 2, 2, 2)
            };
            // ShowCheckbox with IsCheckedPropertyName ties each row's box to
            // SelectUserForSaveEntity.IsChecked, the flag the OK button reads.
            ESListBox lst = new ESListBox()
            {
                Margin = new Thickness(4, 4, 4, 0),
                AllowAddNew = false,
                AllowDelete = false,
                ItemsSource = users,
                ShowCheckbox = true,
                IsCheckedPropertyName = "IsChecked",
                DisplayMemberPath = "UserName"
            };

            var btnOk = new ESButton()
            {
                Content = "Ok",
                Width = 80,
                Margin = new Thickness(4, 4, 4, 4),
                HorizontalAlignment = HorizontalAlignment.Center
            };
            btnOk.Click += PopupSaveForOtherUserOkButton_Click;
            Grid.SetRow(btnOk, 1);

            var rect = new Rectangle()
            {
                Fill = ThemedResources.AreaEmptyOpposite,
                Stroke = ThemedResources.ControlBorderAlternative,
                StrokeThickness = 1
            };
            Grid.SetRowSpan(rect, 2);

            // Insertion order matters: the OK handler and Dispose find the list at Children[1] and
            // the button at Children[2], so rect, list, button, text must stay in this order.
            grid.Children.Add(rect);
            grid.Children.Add(lst);
            grid.Children.Add(btnOk);
            grid.Children.Add(tbl);

            mPopupSaveForUser.Child = grid;
            // Added to ucContentGrid so the popup is part of this control's tree.
            this.ucContentGrid.Children.Add(mPopupSaveForUser);
        }

        /// <summary>
        /// Saves the result for every checked user and confirms the dialog. Example: two checked
        /// users give a UserList of those two names; with none checked the list is empty and the
        /// owner fallback in SetResult is not used.
        /// </summary>
        private void PopupSaveForOtherUserOkButton_Click(object sender, RoutedEventArgs e)
        {
            var grid = mPopupSaveForUser.Child as Panel;
            if (grid != null)
            {
                var lst = grid.Children[1] as ESListBox;
                if (lst != null)
                {
                    // ItemsSource must still be the List assigned when the popup was built; any
                    // other type makes this null.
                    var selectedUser = (lst.ItemsSource as List<SelectUserForSaveEntity>);
                    SetResult(selectedUser.Where(a => a.IsChecked).Select(a => a.UserName).ToList());
                    this.mPopupSaveForUser.IsOpen = false;
                    //confirm the result -> This mechanism should be simpified
                    this.ParentContainer.ChildResult = true;
                }
            }
        }
        #endregion
        #region IDialogControl

        /// <summary>
        /// Set by the host. ChildResult true confirms and false cancels; the handlers here use it
        /// to end the dialog.
        /// </summary>
        public IResult ParentContainer { get; set; }

        /// <summary>
        /// A new TextItem is created on every read.
        /// </summary>
        public TextItem Caption
        {
            get
            {
                return new TextItem("Formattazione condizionale", -1);
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Managed cleanup runs only when disposing is true: it detaches handlers, closes and
        /// releases the popups, and clears command bindings and bindings. disposedValue makes
        /// repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects)
                    mEntityPropertyDescriptors = null;
                    mUiControl = null;

                    #region Unregister events

                    this.Loaded -= ConditionalFormattingEditor_Loaded;

                    lstConditions.UserSelect -= Conditions_UserSelect;
                    BtnSave.Click -= BtnSave_Click;
                    BtnCancel.Click -= BtnCancel_Click;
                    BtnSaveForOtherUser.Click -= BtnSaveForOtherUser_Click;
                    BtnAddCondition.Click -= BtnAddCondition_Click;
                    btnUser.Click -= BtnUser_Click;

                    if (mPopupSelectOtherUser != null)
                    {
                        mPopupSelectOtherUser.IsOpen = false;
                        var grid = mPopupSelectOtherUser.Child as Panel;
                        if (grid != null)
                        {
                            // The index follows the child order of the popup's grid.
                            var lst = grid.Children[2] as ESListView;
                            if (lst != null)
                            {
                                lst.UserSelect -= PopupSelectOtherUser_UserSelect;
                                ((IDisposable)lst).Dispose();
                            }
                        }
                    }
                    mPopupSelectOtherUser = null;

                    if (mPopupSaveForUser != null)
                    {
                        mPopupSaveForUser.IsOpen = false;
                        var grid = mPopupSaveForUser.Child as Panel;

                        if (grid != null)
                        {
                            // Index 1 is the list in the grid built by DefinePopupSaveForUserUI.
                            var lst = grid.Children[1] as ESListView;
                            if (lst != null)
                            {
                                ((IDisposable)lst).Dispose();
                            }
                            // Index 2 is the OK button in that same grid; its handler is detached
                            // before disposal.
                            var btn = grid.Children[2] as ESButton;
                            if (btn != null)
                            {
                                btn.Click -= PopupSaveForOtherUserOkButton_Click;
                                btn.Dispose();
                            }
                        }
                    }
                    mPopupSaveForUser = null;

                    #endregion

                    mEntityPropertyDescriptors = null;
                    this.CommandBindings.Clear();

                    // Clear all WPF reference, binding and so on
                    WpfUtility.VisualTreeRemoveAllEventHandlers(this);
                    BindingOperations.ClearAllBindings(this);
                }

                // Set even when disposing is false, so later calls and the click handlers treat
                // the control as disposed.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so callers must dispose through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region IUICommandReceiver
        /// <summary>
        /// Handles the list's action commands: the delete action is handled here, no actions are
        /// declared, and only the delete action reports it can run. Everything else goes to the
        /// host window, or is marked processed with a null result when the window is not a command
        /// receiver.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            switch (command.Key)
            {
                case "CtrlExecuteAction":
                case "CtrlExecuteActionGrid":
                    {
                        // Params must be an object[] whose first item is the action name string.
                        var action = (string)((object[])command.Params)[0];
                        RoutedCommand routedCommand = null;

                        switch (action)
                        {
                            case "DeleteCondition":
                                {
                                    var condition = this.lstConditions.SelectedItem as UserFormatCondition;
                                    if (condition != null)
                                    {
                                        // Removes only the selected row from the displayed list;
                                        // it is dropped from the stored result only when the
                                        // dialog is saved.
                                        this.mConditions.Remove(condition);
                                    }
                                    command.Processed = true;
                                    return routedCommand;
                                }
                            default:
                                {
                                    // Other actions go to the host window; without a receiver the
                                    // code falls to the lookup below, which marks the command
                                    // processed and returns null.
                                    var win = Window.GetWindow(this) as IUICommandReceiver;
                                    if (win != null)
                                    {
                                        return win.Execute(command);
                                    }
                                    break;
                                }
                        }

                        var uiCommand = Window.GetWindow(this) as IUICommandReceiver;
                        if (uiCommand != null)
                        {
                            return uiCommand.Execute(command);
                        }
                        else
                        {
                            command.Processed = true;
                            return routedCommand;
                        }
                    }
                case "CtrlDeclareActions":
                    {
                        // Declares no actions and returns null.
                        command.Processed = true;
                        return null;
                    }
                case "CtrlCanExecuteAction":
                    {
                        var action = (string)((object[])command.Params)[0];

                        command.Processed = true;
                        // Example: "DeleteCondition" returns true and any other action name
                        // returns false; the command is marked processed either way.
                        return action == "DeleteCondition";
                    }
                default:
                    {
                        var win = Window.GetWindow(this) as IUICommandReceiver;
                        if (win != null)
                        {
                            return win.Execute(command);
                        }
                        else
                        {
                            command.Processed = true;
                            return null;
                        }
                    }
            }
        }
        #endregion
    }
}
