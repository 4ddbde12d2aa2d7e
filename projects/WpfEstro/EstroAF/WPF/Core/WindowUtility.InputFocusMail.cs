/*
 * Static window helpers that build grid column definitions from user column info, record grid
 * panel state into window settings, copy mapped input properties and extension values between
 * bindable entities, move focus, and send mail. ReadGridSettings and IsBrowsingActionRouting take
 * a parent, an element and a parameter, and each call acts on that one element. SendMail chooses
 * between a full edit-mail dialog, when module 96 is active, and a basic mail dialog built from
 * mail settings read through the EDI service. On both paths the caller supplies the busy
 * indicator, dialog display and completion as delegates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.UserControls;

namespace Pellarex.EstroAF.WPF.Core
{
    public static partial class WindowUtility
    {
        /// <summary>
        /// Maps the column type to a new definition subtype and copies that type's own options,
        /// then copies the fields shared by all definitions. None and Empty return null before any
        /// field is set.
        /// </summary>
        private static AbstractDefinition CreateNewColumnDefinition(UserColumnDefinitionInfo userColumn)
        {
            AbstractDefinition columnDefinition = null;
            switch (userColumn.Type)
            {
                case ColumnType.TextDefinition:
                    columnDefinition = new TextDefinition();
                    break;
                case ColumnType.IntegerDefinition:
                    columnDefinition = new IntegerDefinition();
                    // The format name is copied only when it has non-whitespace text; otherwise
                    // the new definition's value is left untouched.
                    if (!string.IsNullOrWhiteSpace(userColumn.FormatInfoName))
                    {
                        ((IntegerDefinition)columnDefinition).FormatInfoName = userColumn.FormatInfoName;
                    }
                    break;
                case ColumnType.DecimalDefinition:
                    columnDefinition = new DecimalDefinition();
                    if (!string.IsNullOrWhiteSpace(userColumn.FormatInfoName))
                    {
                        ((DecimalDefinition)columnDefinition).FormatInfoName = userColumn.FormatInfoName;
                    }
                    break;
                case ColumnType.DoubleDefinition:
                    columnDefinition = new DoubleDefinition();
                    if (!string.IsNullOrWhiteSpace(userColumn.FormatInfoName))
                    {
                        ((DoubleDefinition)columnDefinition).FormatInfoName = userColumn.FormatInfoName;
                    }
                    break;
                case ColumnType.BooleanDefinition:
                    columnDefinition = new BooleanDefinition();
                    break;
                case ColumnType.DateDefinition:
                    columnDefinition = new DateDefinition();
                    break;
                case ColumnType.CodeDefinition:
                    columnDefinition = new CodeDefinition();
                    if (!string.IsNullOrWhiteSpace(userColumn.ViewName))
                    {
                        ((CodeDefinition)columnDefinition).ViewName = userColumn.ViewName;
                    }
                    break;
                case ColumnType.ComboDefinition:
                    columnDefinition = new ComboDefinition();
                    ((ComboDefinition)columnDefinition).EnumName = userColumn.EnumName;
                    if (!string.IsNullOrWhiteSpace(userColumn.EnumName))
                    {
                        // Each entry returned by EnumHelper becomes a ComboItem with the same text
                        // and value.
                        foreach (var item in EnumHelper.GetEnums(userColumn.EnumName))
                        {
                            ((ComboDefinition)columnDefinition).Items.Add(new ComboItem() { Text = item.Text, Value = item.Value });
                        }
                    }
                    break;
                case ColumnType.ActionDefinition:
                    columnDefinition = new ActionDefinition();
                    break;
                case ColumnType.TimeDefinition:
                    // TimeInputFormat is copied as is, with no blank check.
                    columnDefinition = new TimeDefinition()
                    {
                        TimeInputFormat = userColumn.TimeInputFormat,
                    };
                    break;
                case ColumnType.SelectFileDefinition:
                    columnDefinition = new SelectFileDefinition();
                    break;
                case ColumnType.None:
                    return null;
                case ColumnType.Empty:
                    return null;
            }
            // Shared fields, including Property and Index, are set on every non-null definition.
            columnDefinition.Description = userColumn.Description;
            columnDefinition.CharNumber = userColumn.CharNumber;
            columnDefinition.PixelWidth = userColumn.PixelWidth;
            columnDefinition.IsReadOnly = userColumn.IsReadOnly;
            columnDefinition.Property = userColumn.Property;
            columnDefinition.Index = userColumn.Index;
            return columnDefinition;
        }

        /// <summary>
        /// Copies the grid's detail-panel and filter-operator-panel flags into a GridSetting of the
        /// WindowSettings found at parameter[0]. The parameter must be an object array, or the cast
        /// throws. An element that is not an IListBinding, or a first item that is not
        /// WindowSettings, does nothing.
        /// </summary>
        internal static void ReadGridSettings(FrameworkElement parent, FrameworkElement element, object parameter)
        {
            WindowSettings windowSettings = ((object[])parameter)[0] as WindowSettings;

            IListBinding gridControl = element as IListBinding;
            if (gridControl != null && windowSettings != null)
            {
                // The list is created on demand so the lookup and Add below always have a target.
                if (windowSettings.GridSettings == null)
                {
                    windowSettings.GridSettings = new List<GridSetting>();
                }

                string propertyPath = gridControl.PropertyPath;
                // A non-empty AutoProperty replaces PropertyPath as the key.
                if (!string.IsNullOrEmpty(gridControl.AutoProperty))
                {
                    propertyPath = gridControl.AutoProperty;
                }

                // Datalist settings are handled even with a null path, because they use a single
                // grid setting.
                if (propertyPath != null || windowSettings is DatalistSettings)
                {
                    GridSetting gridSetting = null;
                    if (windowSettings is DatalistSettings)
                    {
                        // Datalist settings reuse their first entry whatever the path.
                        gridSetting = windowSettings.GridSettings.FirstOrDefault();
                    }
                    else
                    {
                        // Otherwise the entry is matched by path, e.g. path "Rows" reuses an
                        // existing "Rows" entry instead of adding a duplicate.
                        gridSetting = windowSettings.GridSettings.FirstOrDefault(a => a.PropertyPath == propertyPath);
                    }

                    if (gridSetting == null)
                    {
                        // The new entry is keyed by the resolved path, which may be null for
                        // datalist settings.
                        gridSetting = new GridSetting() { PropertyPath = propertyPath };
                        windowSettings.GridSettings.Add(gridSetting);
                    }

                    gridSetting.IsDetailPanelOpen = gridControl.IsDetailPanelOpen;
                    gridSetting.IsFilterOperatorPanelVisibile = gridControl.IsFilterOperatorPanelVisibile;
                }
            }
        }

        /// <summary>
        /// For each writable public property of entityTo marked with MapInputPropertyAttribute,
        /// copies the value of the matching public property of entityFrom. Then copies extension
        /// values whose name and column type exist on both entities. If either entity is null, the
        /// method returns without changes.
        /// </summary>
        internal static void InitializeInputParameter(AbstractBindableEntity entityFrom, AbstractBindableEntity entityTo)
        {
            if (entityFrom == null || entityTo == null)
            {
                return;
            }

            // Tracks progress so a caught exception can be tagged with the stage that failed.
            int debugStep = 0;

            try
            {
                var targetProperties = entityTo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                    .Select(a => new { Name = a.Name, PropertyInfo = a, CustomAttributes = a.GetCustomAttributes(typeof(MapInputPropertyAttribute), true).Cast<MapInputPropertyAttribute>() });
                debugStep = 1;
                if (targetProperties != null)
                {
                    // Keeps only properties that have at least one mapping attribute and a setter.
                    targetProperties = targetProperties.Where(a => a.CustomAttributes.Count() > 0 && a.PropertyInfo.CanWrite);
                }

                var properties = entityFrom.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
                debugStep = 2;
                foreach (var p in targetProperties)
                {
                    // Each attribute names one source property. A target with several attributes
                    // is assigned once per readable match, so the last match wins.
                    foreach (string destinationProperty in p.CustomAttributes.Select(a => a.SourcePropertyName))
                    {
                        PropertyInfo property = null;
                        debugStep = 3;
                        // An empty source name means the source has the target's own name.
                        // Matching is case-insensitive through ToLower, e.g. target "CustomerId"
                        // matches source "customerid".
                        if (string.IsNullOrEmpty(destinationProperty))
                        {
                            property = properties.FirstOrDefault(a => a.Name.ToLower() == p.Name.ToLower());
                        }
                        else
                        {
                            property = properties.FirstOrDefault(a => a.Name.ToLower() == destinationProperty.ToLower());
                        }

                        if (property != null)
                        {
                            if (property.CanRead)
                            {
                                debugStep = 4;
                                object value = property.GetValue(entityFrom, null);

                                // For DateTime sources, the DefaultValue of the first attribute,
                                // even when the current source came from a later attribute,
                                // selects a dynamic date. Any value other than None is resolved
                                // through the user context before assignment.
                                if (property.PropertyType == typeof(DateTime))
                                {
                                    DynamicDateValues resolveDate = p.CustomAttributes.First().DefaultValue;
                                    if (resolveDate != DynamicDateValues.None)
                                    {
                                        value = UserContextCore.Current.ResolveDynamicDate(resolveDate, (DateTime)value);
                                    }
                                }

                                // PropertyInfo.SetValue throws ArgumentException on a type
                                // mismatch; the catch below then records the current step.
                                p.PropertyInfo.SetValue(entityTo, value, null);
                            }
                        }
                    }
                }

                // Extensions are copied only when both entities have them.
                if (entityTo.Extensions != null && entityFrom.Extensions != null)
                {
                    debugStep = 5;
                    foreach (FieldColumnInfo propExtFrom in entityFrom.Extensions.Definitions)
                    {
                        debugStep = 6;
                        // A value is copied only when the target defines a field with the same
                        // name and column type; other fields are skipped.
                        if (entityTo.Extensions.Definitions
                            .Where(a => a.Name == propExtFrom.Name && a.ColumnType == propExtFrom.ColumnType)
                            .FirstOrDefault() != null)
                        {
                            entityTo.Extensions[propExtFrom.Name] = entityFrom.Extensions[propExtFrom.Name];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Passes the step to AddDebugData and does not rethrow, so copies already made
                // stay in place and the caller sees no exception.
                ex.AddDebugData("debugStep = " + debugStep);
            }
        }

        /// <summary>
        /// Returns a new empty dictionary for any config; the argument is not read.
        /// </summary>
        public static Dictionary<string, string> ReadTooltipList(MenuItemConfig menuItemConfig)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>
        /// Reads a data-contract serialized string dictionary from a file. An empty file, or any
        /// read or deserialize failure, deletes the file and yields an empty dictionary.
        /// </summary>
        private static Dictionary<string, string> ReadTooltipFromFile(string filepath)
        {
            try
            {
                var xmlContent = File.ReadAllText(filepath);
                if (string.IsNullOrEmpty(xmlContent))
                {
                    // An empty file is deleted and treated as having no tooltips.
                    File.Delete(filepath);
                    return new Dictionary<string, string>();
                }

                // If the content deserializes to some other type, the cast throws and control goes
                // to the catch.
                return (Dictionary<string, string>)SerializeHelper.DataContractDeserialize(xmlContent);
            }
            catch (Exception)
            {
                // Errors while deleting are ignored, so the method still returns an empty
                // dictionary.
                try
                {
                    File.Delete(filepath);
                }
                catch (Exception)
                {
                }

                return new Dictionary<string, string>();
            }
        }

        private class PropertyDescriptorMini
        {
            public string Name { get; set; }

            public Type Type { get; set; }
        }

        /// <summary>
        /// Queues work on the element's dispatcher at Loaded priority. If the element already holds
        /// focus, only the commands' CanExecute state is requeried. Otherwise the method starts a
        /// GotFocus performance trace, hooks element_GotFocus to stop it, and moves focus to the
        /// element.
        /// </summary>
        public static void FocusElementForCommandValidation(UIElement element)
        {
            DispatcherExt.SafeBeginInvoke(element.Dispatcher, () =>
            {
                if (element.IsFocused || element.IsKeyboardFocused || element.IsKeyboardFocusWithin)
                {
                    CommandManager.InvalidateRequerySuggested();
                }
                else
                {
                    Log.TracePerformance(TracePerformanceType.Start, TracePerformanceCategory.Controlli, "GotFocus");
                    // The handler is attached before Focus so it catches the GotFocus that Focus
                    // raises.
                    element.GotFocus += element_GotFocus;
                    element.Focus();
                }
            }, DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Detaches itself on its first call, so each hook stops its trace once, then records the
        /// trace stop.
        /// </summary>
        public static void element_GotFocus(object sender, RoutedEventArgs e)
        {
            ((UIElement)sender).GotFocus -= element_GotFocus;
            Log.TracePerformance(TracePerformanceType.Stop, TracePerformanceCategory.Controlli, "GotFocus");
        }

        /// <summary>
        /// Starts from the content of a Window or UserControl, or else from the container itself.
        /// Asks WPF which element focus would move to on the right and returns it if the condition
        /// accepts it; otherwise returns the element below. A null container throws, and null is
        /// returned when there is no content.
        /// </summary>
        public static UIElement GetFirstAvailableControl(UIElement container, Predicate<UIElement> condition)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container non deve essere nullo");
            }

            UIElement ui = container;
            // Window and UserControl both derive from ContentControl, so the cast below is valid
            // for either.
            bool isWindow = typeof(Window).IsAssignableFrom(container.GetType());
            bool isUserControl = typeof(UserControl).IsAssignableFrom(container.GetType());
            FocusNavigationDirection focusDir = FocusNavigationDirection.Right;
            if (isWindow || isUserControl)
            {
                ui = ((ContentControl)(object)container).Content as UIElement;
            }

            if (ui != null)
            {
                UIElement predictUi = ui.PredictFocus(focusDir) as UIElement;
                if (predictUi != null)
                {
                    if (condition(predictUi))
                    {
                        return predictUi;
                    }
                }

                focusDir = FocusNavigationDirection.Down;
                // The downward candidate is returned whatever the condition returns, or null if
                // there is none.
                predictUi = ui.PredictFocus(focusDir) as UIElement;
                if (predictUi != null)
                {
                    condition(predictUi);
                    return predictUi;
                }
                else
                {
                    return predictUi;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets IsBrowsing from param, which must be a boxed bool, on an IControlBinding or else an
        /// IListBinding; other elements are left alone. An element implementing both interfaces is
        /// treated as IControlBinding only.
        /// </summary>
        public static void IsBrowsingActionRouting(FrameworkElement parent, FrameworkElement element, object param)
        {
            if (element is IControlBinding)
            {
                bool isBrowsingEnabled = (bool)param;
                ((IControlBinding)element).IsBrowsing = isBrowsingEnabled;
            }
            else if (element is IListBinding)
            {
                bool isBrowsingEnabled = (bool)param;
                ((IListBinding)element).IsBrowsing = isBrowsingEnabled;
            }
        }

        /// <summary>
        /// Counts PathError, Unattached and Inactive as errors; any other status, such as Active or
        /// UpdateSourceError, returns false.
        /// </summary>
        private static bool IsBindingExpressionInError(System.Windows.Data.BindingExpression bindingExpression)
        {
            return bindingExpression.Status == System.Windows.Data.BindingStatus.PathError ||
                bindingExpression.Status == System.Windows.Data.BindingStatus.Unattached ||
                bindingExpression.Status == System.Windows.Data.BindingStatus.Inactive;
        }

        /// <summary>
        /// Shows a mail dialog for the entity, then reports completion through callback or failure
        /// through exceptionCallback. The busy indicator, validation, dialog display and user
        /// messages are all caller-supplied delegates.
        /// </summary>
        public static void SendMail(string itemName, AbstractBindableEntity entity, Action<Action<string>> getFilePath, Func<SendBaseMailDialogParameters> baseMailComposition,
            Action<EMailEntity> mailComposition, Action callback, Action<Exception> exceptionCallback,
            DMSServiceClient dmsServiceClient, MailServiceClient mailServiceClient, EDIServiceClient ediServiceClient, Dispatcher dispatcher,
            CancellationToken cancellationToken, Action setBusyIndicator, Action unsetBusyIndicator,
            Action validateEntity, Action<ResultEntity> resultErrorManagement,
            Action<IDialogControl, TextItem, Action, Action<Exception>> showChildWindowAsync,
            Action<TextItem, Action, Action<Exception>> showUserMessage,
            Action<string, AbstractBindableEntity, Action<CompileBaseMailResult>, Action<Exception>> composeEntityBasicMail)
        {
            // With module 96 active, the edit-mail dialog is built and shown synchronously on the
            // given dispatcher.
            if (UserContextCore.Current.IsModuleActive(96))
            {
                DispatcherExt.SafeInvoke(dispatcher, () =>
                {
                    EditEMailDialog dialog = new EditEMailDialog();
                    dialog.Init(dmsServiceClient, mailServiceClient, itemName, entity, mailComposition, exceptionCallback, false);
                    // This continuation runs when the dialog closes. Only an OK result validates,
                    // sends and reports the result; any other result just calls callback.
                    showChildWindowAsync(dialog, dialog.Caption, () =>
                    {
                        if (dialog.Result == UserMessageResult.OK)
                        {
                            setBusyIndicator();
                            validateEntity();
                            // The busy indicator is cleared in both the success and the failure
                            // handler of the send.
                            mailServiceClient.SendAsync(dialog.RedactedEMail, b =>
                            {
                                unsetBusyIndicator();
                                resultErrorManagement(b);
                                callback();
                            },
                            ex =>
                            {
                                unsetBusyIndicator();
                                exceptionCallback(ex);
                            });
                        }
                        else
                        {
                            callback();
                        }
                    }, exceptionCallback);
                    return;
                }, cancellationToken);
            }
            else
            {
                // Otherwise mail settings of type Segnalazione are read through the EDI service,
                // with the busy indicator set until they arrive.
                setBusyIndicator();
                DataParameters parameters = new DataParameters()
                {
                    new DataParameter("EmailType", DataType.Int, MailType.Segnalazione)
                };

                ediServiceClient.ReadAsync("DBSourceMailSettings", parameters, a =>
                {
                    unsetBusyIndicator();

                    var mailSettings = (MailSettingsEDI)a;
                    // With no SMTP server or sender address, the user is asked to configure mail,
                    // and that message's callbacks end the flow.
                    if (string.IsNullOrEmpty(mailSettings.SmtpServer) || string.IsNullOrEmpty(mailSettings.SenderEmail))
                    {
                        showUserMessage(new TextItem("Per inviare una mail definire i parametri di configurazione posta elettronica"), callback, exceptionCallback);
                        return;
                    }

                    try
                    {
                        // Base mail composition is asynchronous. Its result is used back on the
                        // dispatcher to ask for an attachment path and fill in the dialog
                        // parameters.
                        composeEntityBasicMail(itemName, entity,
                            compileBaseMailResult =>
                            {
                                DispatcherExt.SafeInvoke(dispatcher, () =>
                                {
                                    getFilePath(filePath =>
                                    {
                                        unsetBusyIndicator();
                                        SendBaseMailDialog dialog = new SendBaseMailDialog();
                                        SendBaseMailDialogParameters dialogParameters = baseMailComposition();
                                        dialogParameters.AttachmentFilePath = filePath;
                                        // A non-blank To from the composed mail replaces the To
                                        // supplied by baseMailComposition; a blank one keeps it.
                                        if (!string.IsNullOrWhiteSpace(compileBaseMailResult.To))
                                        {
                                            dialogParameters.To = compileBaseMailResult.To;
                                        }

                                        dialog.Init(dialogParameters, mailSettings, mailServiceClient, cancellationToken);
                                        // Closing the dialog calls callback whatever its result.
                                        showChildWindowAsync(dialog, null, () =>
                                        {
                                            callback();
                                        }, exceptionCallback);
                                    });
                                });
                            },
                            ex =>
                            {
                                exceptionCallback(ex);
                            });
                    }
                    catch (Exception ex)
                    {
                        unsetBusyIndicator();

                        exceptionCallback(ex);
                    }
                }, exceptionCallback);
            }
        }
    }
}
