using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours.Command;
using Pellarex.EstroAF.CommandPattern;

namespace Pellarex.EstroAF.ControlBehaviours.Core
{
    /// <summary>
    /// Classe base per i comportamenti relativi all'oggetto List.
    /// </summary>
    public class ListBehaviourBase : GenericBehaviour, IDeclareAction
    {
        /// <summary>
        /// Hides the inherited Command with a typed view. The direct cast turns a null base.Command
        /// into null but throws InvalidCastException if it holds any other command type, so every
        /// member below depends on it being a ListCommandBase.
        /// </summary>
        protected new ListCommandBase Command
        {
            get { return (ListCommandBase)base.Command; }
        }

        /// <summary>
        /// Each call builds a fresh invoker from the factory around CommandReceiver, so the
        /// returned command is bound to the receiver current at that moment.
        /// </summary>
        protected override ControlCommandBase CreateControlCommand()
        {
            return new ListCommandBase(UICommandInvokerFactory.Create(CommandReceiver));
        }

        /// <summary>
        /// Che azioni sono visualizzate e sono attive nella UI.
        /// </summary>
        public void QueryAllowAction()
        {
            // Pattern used by almost every member: the exception is recorded through iDebug.Add
            // and then rethrown with "throw;", which keeps the original stack trace. Nothing is
            // swallowed, so the caller still sees the failure.
            try
            {
                Command.QueryAllowAction();
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Dichiara le azioni presenti nel combo azioni
        /// </summary>
        /// <param name="actions"></param>
        public void DeclareActions(IEnumerable<string> actions)
        {
            // No try/catch here, so a failure propagates without being recorded through iDebug.
            Command.DeclareActions(actions);
        }

        /// <summary>
        /// Riceve la notifica dell'elemento selezionato sulla UI.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="dataSlave"></param>
        public void CurrentChanged(object item, string dataSlave)
        {
            try
            {
                    Command.CurrentChanged(item, dataSlave);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Effettua richiesta di esportazione del file nel formato selezionato nella UI appartenenti alla Lista.
        /// </summary>
        /// <param name="title">Titolo della pagina</param>
        /// <param name="list">Lista degli items</param>
        /// <param name="columnDefinitions">Definizioni delle colonne</param>
        /// <param name="filters">Parametri di filtraggio</param>
        /// <param name="exceptionHandler">Gestore esportazioni</param>
        public void GetExportedGridFile(string title, System.Collections.IEnumerable list, ColumnDefinitions columnDefinitions,
        DataParameters filters, Action<Exception> exceptionHandler)
        {
            try
            {
                // The three overloads differ only in the second parameter. A literal null there
                // matches more than one of them and does not compile; cast it to pick an overload.
                Command.GetExportedGridFile(title, list, columnDefinitions, filters, exceptionHandler);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Effettua richiesta di esportazione del file nel formato selezionato nella UI appartenenti alla PagedData
        /// </summary>
        /// <param name="title">Titolo della pagina</param>
        /// <param name="pagedData">PagedData</param>
        /// <param name="columnDefinitions">Definizioni delle colonne</param>
        /// <param name="filters">Parametri di filtraggio</param>
        /// <param name="exceptionHandler">Gestore esportazioni</param>
        public void GetExportedGridFile(string title, IPagedData pagedData, ColumnDefinitions columnDefinitions,
        DataParameters filters, Action<Exception> exceptionHandler)
        {
            try
            {
                // The overload is chosen by the argument's static type, not its runtime type: a
                // value held in a variable typed IEnumerable goes to the list overload even if it
                // is also an IPagedData.
                Command.GetExportedGridFile(title, pagedData, columnDefinitions, filters, exceptionHandler);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Effettua richiesta di esportazione del file nel formato selezionato nella UI appartenenti alla PagedData
        /// </summary>
        /// <param name="title">Titolo della pagina</param>
        /// <param name="table">DataTable</param>
        /// <param name="columnDefinitions">Definizioni delle colonne</param>
        /// <param name="filters">Parametri di filtraggio</param>
        /// <param name="exceptionHandler">Gestore esportazioni</param>
        public void GetExportedGridFile(string title, DataTable table, ColumnDefinitions columnDefinitions,
                DataParameters filters, Action<Exception> exceptionHandler)
        {
            try
            {
                Command.GetExportedGridFile(title, table, columnDefinitions, filters, exceptionHandler);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Apre un elemento di dettaglio associato al comando specificato.
        /// </summary>
        /// <param name="itemName">Nome dell'item di dettaglio da aprire</param>
        /// <param name="openInModalWindow">Indica se aprire il dettaglio in una finestra modale</param>
        /// <param name="contextItem">Elemento attuale della lista</param>
        /// <param name="isReadonly">Indica se aprire il dettaglio in readonly</param>
        /// <param name="clientParam">Parametro specificato dal chiamante</param>
        /// <param name="uiHostElement">Oggetto passato dall'UI da utilizzare o meno come parent del dettaglio</param>
        /// <param name="callback">Call back che permette di leggere la viewpart e passarne la referenza al chiamante</param>
        /// <param name="resultCallback">Call back richiamata alla chiusura del dettaglio</param>
        public void GetDetailContent(string itemName, bool openInModalWindow, bool isReadonly, object contextItem, object clientParam, object uiHostElement,
            Action<Object> callback, Action<Object> resultCallback)
        {
            try
            {
                // The two bools are positional and adjacent, and isReadonly precedes contextItem
                // here even though the docs list them the other way round; swapped arguments still
                // compile.
                Command.GetDetailContent(itemName, openInModalWindow, isReadonly, contextItem, clientParam, uiHostElement,
                    callback, resultCallback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Chiude formalmente un'istanza di dettaglio.
        /// </summary>
        /// <param name="ucDetail">Istanza di dettaglio</param>
        public void CloseDetailContent(object ucDetail, Action<bool, object> callback, Action<Exception> errorCallback)
        {
            try
            {
                Command.CloseDetailContent(ucDetail, callback, errorCallback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Indica se è aperta una finestra modale annidata.
        /// </summary>
        public bool IsNestedModalOpened()
        {
            try
            {
                // Read once into a local so the check and the call use the same instance. Unlike
                // the other members, this one tolerates a null command.
                ListCommandBase command = Command;
                if (command != null)
                {
                    return command.IsNestedModalOpened();
                }
                // With no command, this reports that no nested modal is open rather than throwing.
                return false;
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Annulla apertura dettaglio
        /// </summary>
        /// <param name="content"></param>
        public void CancelRowDetail(IDisposable content, Action callback)
        {
            try
            {
                // content is only handed on; this method neither disposes it nor invokes callback
                // itself.
                Command.CancelRowDetail(content, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Apre la maschera di inserimento dati per il filtro stile 'BETWEEN'.
        /// </summary>
        /// <param name="currentValue"></param>
        /// <param name="definition"></param>
        /// <param name="callback"></param>
        public void OpenBetweenFilterRequest(Object currentValue, AbstractDefinition definition, Action<Tuple<object, object>> callback)
        {
            try
            {
                // The callback receives the two entered values as one Tuple, in Item1 and Item2.
                Command.OpenBetweenFilterRequest(currentValue, definition, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        public void LoadLazyData(ILazyData lazyData)
        {
            try
            {
                Command.LoadLazyData(lazyData);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Carica dati lazy1N in caso di paginazione server
        /// </summary>
        /// <param name="lazyData1N"></param>
        public void LoadLazyData1N(ILazyData1N lazyData1N)
        {
            try
            {
                Command.LoadLazyData1N(lazyData1N);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        public string GetItemName()
        {
            try
            {
                // If the command throws, nothing is returned; the exception leaves after being
                // recorded.
                return Command.GetItemName();
            }
            catch (Exception e)
            {
                iDebug.Add(e);
                throw;
            }
        }

        /// <summary>
        /// Apre un nuovo messaggio di posta elettronica
        /// </summary>
        /// <param name="emailAddress"></param>
        public void OpenMailComposer(string emailAddress)
        {
            try
            {
                Command.OpenMailComposer(emailAddress);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Prepara la windows per l'apertura di una gridDesigner dovuta alla personalizzazione delle colonne della listBinding.
        /// Richiamato contestualmente all'evento onWindowContentRendered prima che venga aperta la window.
        /// </summary>
        /// <param name="listBinding">Binding necessari per l'eventuale monitoraggio di variazione della collection per aggiornare il FinalSql</param>
        /// <param name="callback">Call back con i parametri di apertura del GridDesigner</param>
        public void PrepareWindowForGridDesigner(object listBinding, Action<GrigDesignerOpenParameters> callback)
        {
            try
            {
                // Per the docs, this runs before the designer window opens and
                // NotifyWindowGridDesignerClosed runs when it closes; the two bracket one designer
                // session.
                Command.PrepareWindowForGridDesigner(listBinding, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Notifica la chiusura della GridDesigner.
        /// Richiamato contestualmente all'evento onWindowClosing.
        /// </summary>
        public void NotifyWindowGridDesignerClosed()
        {
            try
            {
                // Takes no arguments, so nothing here identifies which designer window closed.
                Command.NotifyWindowGridDesignerClosed();
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Apre il selettore di colonne.
        /// </summary>
        /// <param name="listBinding">Binding necessari per l'eventuale monitoraggio di variazione della collection per aggiornare il FinalSql</param>
        /// <param name="callback">Call back con il risultato della personalizzazione</param>
        public void OpenColumnSelector(object listBinding, Action<DataListViewCustomizationResult> callback)
        {
            try
            {
                Command.OpenColumnSelector(listBinding, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Salva le impostazioni del utente per la table gestita da questo binding.
        /// Operazione richiamata a seguito dell’inserimento dell’azione modifica della struttura dati comune alle EstroAF.
        /// </summary>
        /// <param name="designerListBinding">List binding del designer</param>
        /// <param name="uiListBinding">List binding di riferimento</param>
        /// <param name="nestedDetails">Indica se salvare anche i dettagli annidati</param>
        /// <param name="userNameList">Lista delle utenze per cui salvare le impostazioni</param>
        /// <param name="callback">Call back alla fine dell'operazione</param>
        /// <param name="exceptionCallback">Call back di eccezione alla fine dell'operazione</param>
        public void SaveUserGridCustomDefinition(object designerListBinding, object uiListBinding, bool nestedDetails, List<string> userNameList, Action callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // Both bindings are typed object and passed on unchecked. userNameList names the
                // users whose settings are saved, and nestedDetails extends the save to nested
                // details.
                Command.SaveUserGridCustomDefinition(designerListBinding, uiListBinding, nestedDetails, userNameList, callback, exceptionCallback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Rimuove la UserGridDefinition selezionata per lo userName specificato.
        /// </summary>
        /// <param name="uiListBinding">ListBinding in cui effettuare l'operazione.</param>
        /// <param name="userName">UserName su cui effettuare l'operazione.</param>
        public void RemoveUserGridCustomDefinition(object uiListBinding, string userName, Action<Boolean> callback)
        {
            try
            {
                // Removes the definition only for the given userName.
                Command.RemoveUserGridCustomDefinition(uiListBinding, userName, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Recupera le customizzazioni utente per il listBinding specificato.
        /// </summary>
        /// <param name="propertyPath">PropertyPath.</param>        
        /// <param name="callback">Call back di ritorno alla fine dell'operazione</param>
        /// <param name="exceptionCallback">Callback in caso di eccezione</param>		
        public void GetUserGridSettings(string propertyPath, Action<Dictionary<string, UserGridDefinitions>> callback, Action<Exception> exceptionCallback)
        {
            try
            {
                // The catch here sees only exceptions thrown synchronously by the call; failures
                // delivered through exceptionCallback bypass it. The result arrives in the
                // callback as a dictionary keyed by string.
                Command.GetUserGridSettings(propertyPath, callback, exceptionCallback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Applica una definizione utente al listBinding specificato.
        /// </summary>
        /// <param name="uiListBinding">ListBinding in cui effettuare l'operazione.</param>
        /// <param name="definitions">Definizioni.</param>
        public void ApplyUserGridDefinition(object uiListBinding, UserGridDefinitions definitions)
        {
            try
            {
                Command.ApplyUserGridDefinition(uiListBinding, definitions);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Apre l'editor di condizionata passando le relative informazioni.
        /// </summary>
        /// <param name="uiListBinding">Binding necessari per l'eventuale monitoraggio di variazione della collection per aggiornare il FinalSql</param>
        /// <param name="alreadyUseAdvancedSql">Indica se è già in uso l'sql avanzato</param>
        /// <param name="callback">Call back con il risultato della personalizzazione</param>
        public void ShowDesignerAdvancedSql(object uiListBinding, bool alreadyUseAdvancedSql, Action<DataListViewCustomizationResult> callback)
        {
            try
            {
                Command.ShowDesignerAdvancedSql(uiListBinding, alreadyUseAdvancedSql, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Mostra/sostituisce la viewpart dell'area del wrapup del dettaglio
        /// </summary>        
        public void ReplaceDetailWrapUpArea()
        {
            try
            {
                Command.ReplaceDetailWrapUpArea();
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        /// <summary>
        /// Apre l'editor di formatttazione condizionale.
        /// </summary>
        /// <param name="listBinding"></param>
        public void ShowConditionalFormattingEditor(object listBinding)
        {
            try
            {
                // this.Command is the same hidden, typed property used by the other members.
                this.Command.ShowConditionalFormattingEditor(listBinding);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }

        public void CalculateRangeConditionBounds(object pagerSource, List<string> conditions, DataParameters filters, Action<List<RangeConditionBound>> callback)
        {
            try
            {
                // pagerSource is typed object and is not checked here; conditions and filters are
                // forwarded as received.
                this.Command.CalculateRangeConditionBounds(pagerSource, conditions, filters, callback);
            }
            catch (Exception ex)
            {
                iDebug.Add(ex);
                throw;
            }
        }
    }
}
