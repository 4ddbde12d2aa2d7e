using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours;
using System.Dynamic;
using System.Data.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Most operations report completion through callbacks, and the posting and delegate calls take
    /// a cancellation token.
    /// </summary>
    public interface IUIManager : IDisposable
    {
        /// <summary>
        ///  Espone un oggetto in grado di ricevere comandi UI
        /// </summary>
        IUICommandReceiver CommandReceiver { get; set; }

        /// <summary>
        /// Se true, la document view è stata inzializzata con un entity(!null)
        /// </summary>
        bool SetEntityCriticalPath { get; }

        /// <summary>
        /// Modifica le informazioni necessarie alla chiamata degli scripts interni
        /// alle finestre in apertura
        /// </summary>
        void BeforeCustomizeOpenModal(String modalName, CustomOpenModalOptions options, Action callback);

        /// <summary>
        /// Counterpart of BeforeCustomizeOpenModal, taking an entity name and its own options type.
        /// </summary>
        void BeforeCustomizeGetEntityDataInfo(String entityName, CustomGetEdiOptions options, Action callback);

        /// <summary>
        /// Invocato prima di tempo rispetto ad action completando ritornadno anche eventuali messaggi di anomalia
        /// </summary>
        void BeforeActionAsync(string action, Action<MessageList> callback);

        /// <summary>
        /// Row variant; the row is passed untyped as object.
        /// </summary>
        void BeforeActionOnGridRowAsync(string action, object row, Action<MessageList> callback);

        /// <summary>
        /// Unlike the Before calls, the callback carries no messages.
        /// </summary>
        void ActionAsync(string action, Action callback);

        /// <summary>
        /// Invocata quando action è stata completata
        /// </summary>
        void AfterActionAsync(string action, Action callback);

        /// <summary>
        /// Row variant of AfterActionAsync, with the row passed as object.
        /// </summary>
        void AfterActionOnGridRowAsync(string action, object row, Action callback);

        /// <summary>
        /// Answers at once with a bool. QueryAllowAction takes no action name and returns nothing.
        /// </summary>
        bool AllowAction(string action);

        void QueryAllowAction();

        void SelectDynamicContainer(string id);

        /// <summary>
        /// IUIWidgetController declares the same method with the same list type.
        /// </summary>
        void SetFormatInfoList(FormatInfoList formatInfoList);

        void Init();

        /// <summary>
        /// Chiamata prima di venir creato
        /// </summary>
        void CustomizeOverrideControls(List<OverrideControl> overrideControls);

        void CustomizeControlDescriptor();

        /// <summary>
        /// Ottiene lo stato dei tabPage dinamici. I tabPage potrebbero non esistere al momento della lettura.
        /// </summary>
        EnumDyamicContainerCollection DynamicContainers { get; }



        AutoControlDescriptorStorage AutoControlDescriptors { get; set; }

        /// <summary>
        /// Se true, le modifiche sono state rese persistenti.
        /// </summary>
        bool HasDataChanged { get; set; }

        /// <summary>
        /// Takes a property path. IUIWidgetController.GetNotifier takes a slave name instead.
        /// </summary>
        INotifyChangedToUIManager GetNotifier(string propertyPath);

        PropertyInfo GetPropertyInfo(string property);

        /// <summary>
        /// Takes a list, so several widgets register in one call. RemoveWidget takes one at a time.
        /// </summary>
        void RegisterWidget(List<IWidget> list);

        void RemoveWidget(IWidget widget);

        void SyncSlaveValueOnWidget(IWidgetUsableEntity entity, string dataSlave);

        void SyncWidgetEntity(List<IWidget> widgets);

        bool EnableNotification { get; set; }

        /// <summary>
        /// la reference di entity nel manager è valorizzata 
        /// </summary>
        AbstractBindableEntity Entity { get; }

        /// <summary>
        /// Imposto una nuova entity attendendo che il tutto abbia portato a termine le query eventualmente necessarie di aggiornamento.
        /// </summary>
        /// <param name="callback">una volta che è tutto pronto a livello di codice di databinding nell'entity, chiama questa delegate</param>
        void SetEntityAsync(AbstractBindableEntity entity, Action callback);

        bool IsCustomized { get; set; }

        int UIThreadId { get; set; }

        bool EnableWCF { get; set; }

        /// <summary>
        /// In three overloads: the first takes no enableWCF flag, and the third passes state to its
        /// delegate. All accept a cancellation token.
        /// </summary>
        void CallControlDescriptorDelegate(Action methodDelegate, System.Threading.CancellationToken token);

        void CallControlDescriptorDelegate(Action methodDelegate, bool enableWCF, System.Threading.CancellationToken token);

        void CallControlDescriptorDelegate(Action<object> methodDelegate, object state, bool enableWCF, System.Threading.CancellationToken token);

        void SyncWidgetControlDescriptor(string propertyPath, IItemsControlDescriptor itemsControlDescriptor);

        /// <summary>
        /// Serve per disabilitarne sicuramente la notifica, non è un setting come EnableNotification, ma serve solo per saperlo
        /// Quando si sta runnando senza notifica non si può accedere alle reference del manager
        /// </summary>
        bool IsRunningWithoutNotification { get; set; }

        bool IsDataChangedCompleted { get; }

        /// <summary>
        /// A settable delegate, not an event, so assigning it replaces any previous handler.
        /// </summary>
        Action AllDataChangedCompeted { get; set; }

        /// <summary>
        /// Callers must continue inside the callback, not after the call returns.
        /// </summary>
        void InvokeAfterDataChanged(Action callback);

        /// <summary>
        /// Also a single settable delegate; assigning it replaces the previous one.
        /// </summary>
        Action ForceAllowActionCompleted { get; set; }

        /// <summary>
        /// Callback-based, like InvokeAfterDataChanged.
        /// </summary>
        void WaitForPendingDataChanged(Action callback);

        IDataChangedInspector DataChangedInspector { get; set; }
        
        /// <summary>
        /// Takes the data as JSON text.
        /// </summary>
        void Paste(string json);

        /// <summary>
        /// Safe post dell'azione passata
        /// </summary>
        void SafePost(Action action, CancellationToken token);

        /// <summary>
        /// Chiama l'azione passata utilizzando il context
        /// </summary>
        void SafePost(Action<object> action, object state, CancellationToken token);

        /// <summary>
        /// The caller supplies the old value, the slave name and the property directly.
        /// </summary>
        void InvokeDataSlaveChanged(string slave, string property, object oldValue, CancellationToken token);

        bool ScriptEnabled { get; set; }

        #region Script

        /// <summary>
        /// Restituisce la definizione del controllo dal tag del controllo. Il tag può contenere un puntatore alla definizione scriptuale del controllo.
        /// </summary>
        ScriptEditorDefinition GetScriptEditorDefinition(string itemName);

        /// <summary>
        /// Aggiunge gli attributi (AntiSpoof) alle entity utilizzando la definizione scriptuale utente passata con il parametro userDefinition
        /// </summary>
        void UpdateScriptEntityExtensions(ScriptEditorDefinition userDefinition);

        /// <summary>
        /// Salva lo script e aggiorna la finestra
        /// </summary>
        void SaveScriptAndRefresh(ScriptEditorDefinition userDefinition);

        /// <summary>
        /// Returns its check result at once, while SaveScriptAndRefresh returns nothing.
        /// </summary>
        ScriptCheckResult CheckScriptEditorResult(ScriptEditorDefinition userDefinition);

        /// <summary>
        /// Each CallScript method takes a script function name and an argument object of its own
        /// type. The code browser calls also receive the row item.
        /// </summary>
        void CallScriptCodeBrowserFilter(string vbFunctionName, BrowserFilterArg arg, object rowItem);

        void CallScriptCodeBrowserStart(string vbFunctionName, BrowserStartArg arg, object rowItem);

        void CallScriptModalBeforeOpen(string vbFunctionName, BeforeOpenArg arg);

        void CallScriptBeforeDataEdit(string vbFunctionName, BeforeDataEditArg arg);

        void CallScriptCurrentPositionChanged(string vbFunctionName, CurrentPositionArg arg);

        void CallScriptBeforeDelete(string vbFunctionName, BeforeDeleteArg arg);

        List<ScriptColumnsInfo> ScriptColumnsInfo { get; set; }

        /// <summary>
        /// Elenco delle azioni grid analizzate durante il caricamento dello script 
        /// </summary>
        List<ScriptAction> ScriptGridActions { get; set; }

        /// <summary>
        /// Elenco delle azioni row analizzate durante il caricamento dello script
        /// </summary>
        List<ScriptAction> ScriptRowActions { get; set; }
        /// <summary>
        /// Consente di intercettare la definizione del menu delle azioni swap.
        /// Il menu viene calcolato a partire dall'header definito nel client.gui (eventuali) e dal menu per le grid actions e row actions
        /// </summary>
        RibbonMenuInfo ScriptRibbonMenuInfo { get; set; }

        void CreateAutoDT(string controlDescriptor);

        void CallVBScriptFetchReportFeatures();

        void CallVBScriptFetchReportName();

        /// <summary>
        /// Returns the width as an int for the named item.
        /// </summary>
        int GetVBScriptWindowWidth(string itemName);

        void DeclareAction(string action);

        Factories.ObreRaFactory getAlbeTor();

        #endregion Script

    }
}
