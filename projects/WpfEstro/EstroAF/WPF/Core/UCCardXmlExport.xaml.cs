/*
 * Lets the user pick which properties of the parent window's card entity go into a named export
 * schema. It saves, loads and deletes those schemas through the card service client and can copy
 * the entity as JSON to the clipboard. Init wires the ribbon buttons to this control's command
 * handlers and hooks Loaded; on first load the service's property info builds the property list
 * and the schema list. Each command is handled here and then passed on to the parent window's
 * handlers. One cancellation token, cancelled in Dispose, disables every command and the pending
 * UI update afterwards.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.WPF.UserControls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;

namespace Pellarex.EstroAF.WPF.Core;

public partial class UCCardExport:IDisposable, IUIApplicationMenuContent
{
    private WindowCardBase mParentWindow;
    /// <summary>
    /// Shared by command gating, save dialogs and the dispatcher call in the Loaded handler; once
    /// cancelled by Dispose, all of them stop acting.
    /// </summary>
    private CancellationTokenSource mCancellationTokenSource;
    private CardConfig mConfig;

    /// <summary>
    /// Starts non-null so bindings and the edit-rule check can read it before any schema is loaded.
    /// </summary>
    private ExportEntity mEntity = new ExportEntity();
    /// <summary>
    /// The parent window's handlers, called after this control's own handling so the parent still
    /// sees every command.
    /// </summary>
    private ExecutedRoutedEventHandler mParentCommandExecuted;
    private CanExecuteRoutedEventHandler mParentCommandCanExcecute;

    /// <summary>
    /// Must be set with SetServiceClient before the control loads, since the Loaded handler calls
    /// it at once.
    /// </summary>
    private CardServiceClient mCardServiceClient;

    public UCCardExport():base()
    {
        InitializeComponent();
        mCancellationTokenSource = new CancellationTokenSource();
    }

    public ExportEntity Entity
    {
        get { return mEntity; }
        set { mEntity = value; }
    }



    public void SetServiceClient(CardServiceClient cardServiceClient)
    {
        mCardServiceClient = cardServiceClient;
    }

    protected override void OnInitialized(EventArgs e)
    {
        base.OnInitialized(e);

        // Subscribing here, rather than in Init, attaches the edit rule as soon as the template is
        // ready, whatever order Init is called in.
        InitResources();
        lstPropertis.BeforeDataEdit += LstPropertis_BeforeDataEdit;
       
    }

    /// <summary>
    /// Blocks unticking a property listed in MinimalProperties. A rule matches on equal
    /// PropertyName and either the same entity type or a blank SlaveName. A matching row whose
    /// IsSelected is 0 may still be edited, so it can be ticked; a ticked one is cancelled, so it
    /// stays in the schema.
    /// </summary>
    private void LstPropertis_BeforeDataEdit(object sender, BeforeDataEditEventArgs e)
    {
       
        var currentRow = e.Row as ExportProperty;

        if (currentRow != null)
        {
            var rule = Entity.IgnorePropertyCollection.MinimalProperties.FirstOrDefault(a => (a.EntityTypeName == currentRow.EntityTypeName || string.IsNullOrWhiteSpace(a.SlaveName)) && a.PropertyName == currentRow.PropertyName);
            if (rule != null)
            {
                if (currentRow.IsSelected == 0)
                {
                    return;
                }
                e.Cancel = true;
            }
        } 
    }

    void InitResources()
    {
        this.InitFontProperties();
    }

    /// <summary>
    /// Lists only the save and load actions, taken from their commands.
    /// </summary>
    public static List<string> GetActions()
    {
        return new List<string>() { EstroAppCommands.SaveSchema.GetActionFromCommand(), EstroAppCommands.LoadSchema.GetActionFromCommand() };
    }

    /// <summary>
    /// Must run before the control loads: the Loaded handler it hooks uses the config and parent
    /// window stored here.
    /// </summary>
    public void Init(WindowCardBase parentWindow,CardConfig config,ExecutedRoutedEventHandler commandExecuted, CanExecuteRoutedEventHandler commandCanExcecute)
    {
        mConfig = config;
        mParentWindow = parentWindow;
        mParentCommandExecuted = commandExecuted;
        mParentCommandCanExcecute = commandCanExcecute;

        btnSaveSchema.ImageIcon = RibbonHelper.GetImageSource("SaveSchema", null);
        btnSaveSchema.Command = EstroAppCommands.SaveSchema;

        btnLoadSchema.ImageIcon = RibbonHelper.GetImageSource("LoadSchema", null);
        btnLoadSchema.Command = EstroAppCommands.LoadSchema;

        btnDeleteSchema.ImageIcon = RibbonHelper.GetImageSource("DeleteSchema", null);
        btnDeleteSchema.Command = EstroAppCommands.DeleteSchema;


        btnJsonExportSchema.ImageIcon = RibbonHelper.GetImageSource("JsonExportSchemaCommand", null);
        btnJsonExportSchema.Command = EstroAppCommands.JsonExportSchemaCommand;



        // All four commands share one executed and one can-execute handler, which dispatch on the
        // action name.
        this.CommandBindings.Add(new CommandBinding(btnSaveSchema.Command, UICardExportCommandExecuted, UICommandCanExecute));
        this.CommandBindings.Add(new CommandBinding(btnLoadSchema.Command, UICardExportCommandExecuted, UICommandCanExecute));
        this.CommandBindings.Add(new CommandBinding(btnDeleteSchema.Command, UICardExportCommandExecuted, UICommandCanExecute));
        this.CommandBindings.Add(new CommandBinding(btnJsonExportSchema.Command, UICardExportCommandExecuted, UICommandCanExecute));

      

        // Removed again inside the handler, so the load logic runs only on the first Loaded event.
        this.Loaded += UCCardXmlEXport_Loaded;
    }

    private MessageList CheckEntityBeforeExport()
    {
        return new MessageList();
    }

    /// <summary>
    /// Builds the ignore list for serialization from every unselected property. For a dotted name
    /// only the second segment is kept, so "Address.City" on type "Customer" becomes PropertyName
    /// "City" with TypeName "Customer", and "A.B.C" keeps "B".
    /// </summary>
    private List<JsonHelperPropertyIgnore> GetIgnorePropertyList()
    {
        var list = new List<JsonHelperPropertyIgnore>();
        foreach (var property in Entity.Properties)
        {
            if (property.IsSelected == 0)
            {
                string propertyName = string.Empty;
                string entityTypeName = string.Empty;

                if (property.PropertyName.Contains("."))
                {
                    var items = property.PropertyName.Split('.');
                    if (items.Count() > 0)
                    {
                        entityTypeName = property.EntityTypeName;
                        propertyName = items[1];
                    }
                }
                else
                {
                    propertyName = property.PropertyName;
                    entityTypeName = property.EntityTypeName;
                }

                list.Add(new JsonHelperPropertyIgnore
                {
                    PropertyName = propertyName,
                    TypeName = entityTypeName
                });
            }
        }
        return list;
    }

    /// <summary>
    /// Serializes the parent entity without the unselected properties, then rebuilds the JSON as
    /// XML under a root element named after the config's ItemName.
    /// </summary>
    void Export()
    {
        var itemName = mParentWindow.Config.ItemName;
        XDocument doc = new XDocument();
        XElement root = new XElement(itemName);
        JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(
            JsonHelper.Serialize(mParentWindow.UIManager.Entity, new JsonHelperOptions() { IgnoreProperties = GetIgnorePropertyList()})));


        ParseObject(reader, root);
        //lo aggiungo alla radice;
        doc.Add(root);
    }


    /// <summary>
    /// Parsifica un json in un documento xml
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="parent"></param>
    public void ParseObject(JsonReader reader, XElement parent)
    {

        // Holds the element opened by the last property name, until a value or array fills it and
        // adds it to the parent.
        XElement element = null;

        try
        {
            while (reader.Read())
            {
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // The root object has an empty path, so it opens no element and its
                        // properties land directly under the root passed in by Export.
                        if (!string.IsNullOrWhiteSpace(reader.Path))
                        {
                            // Nested objects are named after their JSON path with brackets
                            // dropped, e.g. "Lines[0]" becomes "Lines0"; the recursive call fills
                            // that element and returns at the matching EndObject.
                            element = new XElement(reader.Path.Replace("[", "").Replace("]", "").ToString());
                            parent.AddNodeWithIndent(element);
                            ParseObject(reader, element);

                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    case JsonToken.PropertyName:
                        element = new XElement(reader.Value.ToString());
                        break;
                    case JsonToken.Date:
                    case JsonToken.String:
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.Boolean:
                    case JsonToken.Null:
                        // A JSON null is written as an element with empty text.
                        string value = String.Empty;
                        if (reader.TokenType != JsonToken.Null)
                            value = reader.Value.ToString();
                        // Array items have no property name before them, so the element takes its
                        // name from the path, e.g. "Tags[1]" becomes "Tags1".
                        if (element == null)
                            element = new XElement(reader.Path.Replace("[", "").Replace("]", ""));
                        element.Value = value;
                        parent.AddNodeWithIndent(element);
                        // Cleared so the next value cannot reuse this element.
                        element = null;
                        break;
                    case JsonToken.StartArray:
                        // The array's items go inside the element opened by the property name
                        // before it; the recursion ends at EndArray, and only then is that element
                        // added.
                        ParseObject(reader, element);
                        parent.AddNodeWithIndent(element);
                        break;
                    case JsonToken.EndArray:
                        return;
                    case JsonToken.Bytes:
                        break;
                    case JsonToken.Comment:
                    default:
                        break;
                }
            }
        }
        catch (Exception)
        {
        }

    }

    void UICardExportCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
        // After Dispose no command does anything, and the parent handlers are not called either.
        if (mCancellationTokenSource.IsCancellationRequested)
        {
            return;
        }


        string action = RibbonHelper.GetActionFromCommand(e.Command);

        switch (action)
        {            
            case "SaveSchema":

                // Properties marked IsDefault must be ticked. If any is not, the save stops here,
                // before the parent handler, and the user sees their names joined with commas in
                // place of {0}.
                var missingDefaults = Entity.Properties.Where(a => a.IsDefault && !(a.IsSelected == 1)).ToList();
                if (missingDefaults.Count > 0)
                {
                    mParentWindow.ShowUserMessage(new TextItem("Attenzione: le proprietà obbligatorie devono essere sempre incluse nello schema di esportazione.\n\nVerificare le proprietà: {0}", -1,
                        new string[] { string.Join(", ", missingDefaults.Select(a => a.PropertyName).ToArray()) }), UserMessageButton.OK, null, null);
                    return;
                }

                var toSaveList = Entity.Properties.Where(a => a.IsSelected == 1).ToList();
                // Each saved property is stamped with the card's ItemName, so the schema belongs
                // to this card type.
                toSaveList.ForEach(a => a.ItemName = mConfig.ItemName);

                SaveExportSchema saveDialog = new SaveExportSchema();
                saveDialog.CancellationToken = mCancellationTokenSource.Token;
                saveDialog.CurrentSchema = Entity.SchemaName;

                // The dialog is asynchronous: the switch and the parent handler finish before this
                // callback runs.
                mParentWindow.ShowChildWindowAsync(saveDialog, new TextItem("Salvataggio schema XML"), () =>
                {
                    if (saveDialog.Result == UserMessageResult.OK)
                    {
                        string newSchemaName = saveDialog.ResultData.SchemaName;

                        // The first save passes true. If the result carries warnings, the first
                        // warning is asked as Yes/No, and on Yes the same save is repeated with
                        // false. A result with messages but no warning shows its errors and leaves
                        // the schema name unchanged.
                        mCardServiceClient.SaveXMLSchema(mConfig.ItemName, newSchemaName, toSaveList, true, (saveResult) =>
                        {
                            if (saveResult.HasMessages)
                            {
                                if (saveResult.MessageList.HasWarnings)
                                {
                                    mParentWindow.ShowUserMessage((TextItem)saveResult.MessageList.FirstOrDefault(a => a.Type == MessageType.Warning), UserMessageButton.YesNo,
                                    (confirm) =>
                                    {
                                        if (confirm == UserMessageResult.Yes)
                                        {
                                            mCardServiceClient.SaveXMLSchema(mConfig.ItemName, newSchemaName, toSaveList, false, (forcedResult) =>
                                            {
                                                if (forcedResult.HasMessages && forcedResult.MessageList.HasErrors)
                                                {
                                                    mParentWindow.ShowResultErrors(forcedResult);
                                                    return;
                                                }
                                                // After a confirmed save, the label shows the new
                                                // name and the schema list is read again from the
                                                // service. The command state is then re-queried so
                                                // Delete and Load reflect it.
                                                SetSchemaName(newSchemaName);
                                                RefreshSchemaList();
                                                CommandManager.InvalidateRequerySuggested();
                                            });
                                        }
                                    }, (ex) =>
                                    {
                                        mParentWindow.ShowUserMessage(ex, () => { });
                                    });
                                }
                                else
                                {
                                    mParentWindow.ShowResultErrors(saveResult);
                                }
                            }
                            else
                            {
                                SetSchemaName(newSchemaName);
                                RefreshSchemaList();
                                CommandManager.InvalidateRequerySuggested();
                            }
                        });
                    }
                }, (ex) =>
                {
                    throw ex;
                });
                break;

            case "LoadSchema":

                ChooseExportSchema chooseDialog = new ChooseExportSchema();
                chooseDialog.XmlSchemas = Entity.AllSchemanOnDB;

                mParentWindow.ShowChildWindowAsync(chooseDialog, new TextItem("Carica schema di esportazione"), () =>
                {

                    if (chooseDialog.Result == UserMessageResult.OK)
                    {
                        string schemaToLoad = chooseDialog.ResultData.SchemaName;

                        if (!string.IsNullOrWhiteSpace(schemaToLoad))
                        {
                            //Standard
                            if(chooseDialog.ResultData.Index == 0)
                            {
                                Entity.Properties = CreatePropertyListForDefaultSchema(mParentWindow.UIManager.Entity, Entity.IgnorePropertyCollection);

                                SetSchemaName(schemaToLoad);
                            }
                            else
                            { 

                        mCardServiceClient.ReadXMLSchema(schemaToLoad, (xmlProperties) =>
                        {
                            //Propriatà di default non selezionate                            
                            Entity.Properties.ToList().ForEach(a => a.IsSelected = 0);

                            foreach (var property in xmlProperties)
                            {
                                // Stored names with no matching property in the current list are
                                // skipped.
                                var entityProperty = Entity.Properties.FirstOrDefault(a => a.PropertyName == property.PropertyName);
                                if (entityProperty != null)
                                {
                                    entityProperty.IsSelected = 1;
                                }
                            }
                            SetSchemaName(schemaToLoad);
                        });
                            
                            }
                        }
                    }



                }, (ex) =>
                {
                    mParentWindow.ShowUserMessage(ex);
                }
                );
                break;

            case "DeleteSchema":
                // Asks for confirmation, naming the current schema in place of {0}.
                mParentWindow.ShowUserMessage(new TextItem("Lo schema '{0}' verrà cancellato. Sei sicuro di voler continuare?", -1, new string[] { Entity.SchemaName }), UserMessageButton.YesNo,
                (result) =>
                {
                    if (result == UserMessageResult.Yes)
                    {
                        mCardServiceClient.DeleteXmlSchemaAsync(Entity.SchemaName, deleteResultEntity => 
                        {
                            if(deleteResultEntity.MessageList.HasErrors == false)
                            {
                                // Without the "UpdatedSchemaInfo" entry a delete without errors
                                // leaves the list and the label unchanged.
                                if (deleteResultEntity.Data.Contains("UpdatedSchemaInfo"))
                                {
                                    SchemaDefaultInfos schemaInfoList = (SchemaDefaultInfos)SerializeHelper.DataContractDeserialize(deleteResultEntity.Data.Get<string>("UpdatedSchemaInfo"));

                                    Entity.IgnorePropertyCollection = schemaInfoList;

                                    // The property list falls back to the defaults from the
                                    // returned info, and the null name makes the label show
                                    // "Standard".
                                    Entity.Properties = CreatePropertyListForDefaultSchema(mParentWindow.UIManager.Entity, schemaInfoList);

                                    SetSchemaName(null);

                                    SetSchemaOnDBOnEntity(schemaInfoList.AllSchemaOnDb);
                                }
                            }
                            else
                            {
                                mParentWindow.ShowResultErrors(deleteResultEntity);
                            }
                        }, (ex) =>
                        {
                            mParentWindow.ShowUserMessage(ex);
                        });

                    }
                }, (ex) =>
                {
                    mParentWindow.ShowUserMessage(ex);
                }
                );
                
                break;

            case "JsonExportSchema":

                // Copies the entity to the clipboard as JSON. Every property not ticked in the
                // list is passed as ignored, so only the selected ones are written.
                var ent = mParentWindow.UIManager.Entity as AbstractCardEntity;


                //prendo le property selezionate per l'export
                var propertyList = Entity.Properties.Where(a => a.IsSelected == 1).Select(x => x.PropertyName).ToList();

                var ignoreProps = JSonPropertyHelper.GetIgnorePropertyList((ICustomTypeDescriptor)ent, propertyList);

                Clipboard.SetText(JsonHelper.Serialize(ent, new JsonHelperOptions() { ForceRestResolver = false, IgnoreProperties = ignoreProps }));

                MessageBox.Show("Entità serializzata in formato json disponibile in clipboard");
                break;
            default:
                break;
        }

        // Reached by every handled command except a save refused for missing required properties.
        mParentCommandExecuted(sender, e);
    }

    private void UICommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        if (mCancellationTokenSource.IsCancellationRequested)
        {
            e.CanExecute = false;
            return;
        }

        string action = RibbonHelper.GetActionFromCommand(e.Command);
        // The parent decides first; the cases below only narrow its answer, except "ExportXML",
        // which is forced on.
        mParentCommandCanExcecute(sender, e);

        switch (action)
        {
            case "ExportXML":
                e.CanExecute = true;

                break;
            case "LoadSchema":
                // Once the list has gone through SetSchemaOnDBOnEntity it holds at least the
                // "Standard" entry; while it is still null, Load is left as the parent decided.
                e.CanExecute = e.CanExecute && (Entity == null || Entity.AllSchemanOnDB == null || Entity.AllSchemanOnDB.Count > 0);
                break;

            case "DeleteSchema":
                // "Standard" is never stored as a name by SetSchemaName, so an empty name means
                // the built-in schema is shown and cannot be deleted.
                e.CanExecute = e.CanExecute && !string.IsNullOrEmpty(Entity.SchemaName) && Entity.SchemaName != "Standard";
                break;

            default:
                break;
        }
    }

    private void UCCardXmlEXport_Loaded(object sender, RoutedEventArgs e)
    {
        this.Loaded -= UCCardXmlEXport_Loaded;

        // The service reply supplies the minimal-property rules, the default selection and the
        // list of stored schemas in one call.
        mCardServiceClient.ReadXMLProperties((ignoreCollection) =>
        {
            Entity.IgnorePropertyCollection = ignoreCollection;

            Entity.Properties = CreatePropertyListForDefaultSchema(mParentWindow.UIManager.Entity, ignoreCollection);

            ((IListBinding)lstPropertis).IsDataBindingInitialized = true;
            ((IListBinding)lstPropertis).PropertyPath = "Entity.Properties";
            lstPropertis.ShowFilterBar();

            SetSchemaName(Entity.SchemaName);


            ((IControlBinding)lblDescription).IsDataBindingInitialized = true;

            SetSchemaOnDBOnEntity(ignoreCollection.AllSchemaOnDb);

            // Marshalled to the UI thread and skipped if the control was disposed before the reply
            // arrived.
            this.Dispatcher.SafeInvoke(() =>
            {
                lstPropertis.IsReadOnly = UserContextCore.Current.UserSecurity.ExportDeny;
            }, mCancellationTokenSource.Token);
        });

    }

    /// <summary>
    /// Keeps the label and the entity in step: a null or blank name shows "Standard", and the name
    /// "Standard" is stored as null. So "Standard" gives label "Standard" and SchemaName null;
    /// "Sales" sets both to "Sales".
    /// </summary>
    private void SetSchemaName(string schemaName)
    {
        if (string.IsNullOrWhiteSpace(schemaName))
        {
            lblDescription.DataValue = "Standard";
        }
        else
        {
            lblDescription.DataValue = schemaName;
        }

        if (schemaName != "Standard")
        {
            Entity.SchemaName = schemaName;
        }
        else
        {
            Entity.SchemaName = null;
        }
    }

    /// <summary>
    /// Changes the passed list in place, putting "Standard" at index 0; the Load dialog's index-0
    /// check depends on that position.
    /// </summary>
    private void SetSchemaOnDBOnEntity(List<SchemaDescription> allSchemaOnDb)
    {
        //inserisco in testa lo schema Standard
        allSchemaOnDb.Insert(0, new SchemaDescription { SchemaName = "Standard" });
        Entity.AllSchemanOnDB = allSchemaOnDb;
    }

    private ObservableList<ExportProperty> CreatePropertyListForDefaultSchema(AbstractBindableEntity entity, SchemaDefaultInfos ignoreCollection)
    {
        // Properties come from the parent window's entity through its type descriptor, not from
        // the entity argument.
        var coreProperties = ((ICustomTypeDescriptor)mParentWindow.UIManager.Entity).GetProperties();

        // Also replaces the stored rules, so the edit check in BeforeDataEdit follows the
        // collection used to build this list.
        Entity.IgnorePropertyCollection = ignoreCollection;


        var selected = JSonPropertyHelper.GeneratePropertyList(coreProperties, ignoreCollection,mConfig.ItemName,mParentWindow.UIManager.Entity.GetType());
        
        return new ObservableList<ExportProperty>(selected);
    }


    /// <summary>
    /// Cancelling first makes the command handlers and any pending dispatcher call do nothing while
    /// handlers, bindings and content are torn down.
    /// </summary>
    public void Dispose()
    {

        //disconnect event handlers here
        mCancellationTokenSource.Cancel();
        this.Loaded -= UCCardXmlEXport_Loaded;
        this.CommandBindings.Clear();

        mParentCommandExecuted = null;
        mParentCommandCanExcecute = null;

        System.Windows.Data.BindingOperations.ClearAllBindings(this);
        this.VisualTreeRemoveAllEventHandlers();

        this.Content = null;
    }

    void IUIApplicationMenuContent.Activate()
    {
        Focus();
    }

    private void RefreshSchemaList()
    {
        // Reads the property info again only to refresh the schema list after a save; the property
        // list and the selection stay as they are.
        mCardServiceClient.ReadXMLProperties((schemaInfoList) => 
        {
            SetSchemaOnDBOnEntity(schemaInfoList.AllSchemaOnDb);
        });
    }
}
