/*
 * Runs the user VBScript configured for the current menu item inside a ClearScript VBScriptEngine
 * on one dedicated worker thread. On construction it asks the UI command invoker for the menu item
 * and checks that scripting is enabled, the item type is supported and script content exists. It
 * then builds the engine with host proxies on the worker and executes the user script together
 * with the embedded Global.vbs and any modules. It also records the declared Sub/Function names
 * and the window width. Afterwards Execute calls only procedures whose names were recorded, and
 * script failures become UI messages through command keys. RunOnScriptThread hands each action to
 * the worker through two manual-reset wait handles and blocks the caller until it ends; Dispose
 * stops that loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.ClearScript;
using Microsoft.ClearScript.Windows;
using System.Threading;
using System.Text.RegularExpressions;
using System.IO;
using Pellarex.EstroAF.VBScript;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Core
{
    public class VBScriptEngineWrapper : IDisposable
    {
        /// <summary>
        /// Set by the worker after an action ends, also when it throws, releasing the caller
        /// blocked in RunOnScriptThread.
        /// </summary>
        EventWaitHandle mEwh = new EventWaitHandle(false, EventResetMode.ManualReset);
        /// <summary>
        /// Set by the caller after placing a new action in mAction, waking the worker loop.
        /// </summary>
        EventWaitHandle mEwhThread = new EventWaitHandle(false, EventResetMode.ManualReset);
        Thread mScriptThread;
        /// <summary>
        /// Single hand-off slot read by the worker; it holds one pending action and is cleared
        /// after running.
        /// </summary>
        Action mAction;
        Action<Exception> mExceptionCallback;
        bool mStop;
        /// <summary>
        /// Names of Sub/Function procedures found in the loaded script plus SetScriptParams;
        /// Execute(string) invokes nothing whose name is missing here.
        /// </summary>
        List<string> mPropertyChangedScripts = new List<string>();
        UICommandInvoker mUICommandInvoker;
        private VBScriptEngine mScriptEngine;
        private bool mActive;
        private int mWindowWidth;
        private int mUIThreadId;
        private IUIManager mManager;

        /// <summary>
        /// The invoker is created before InitScriptEngine because loading the menu item
        /// configuration already goes through it.
        /// </summary>
        public VBScriptEngineWrapper(UIManagerBase manager, ClientCommand clientCommand)
        {
            this.mManager = manager;
            mUIThreadId = ((IUIManager)manager).UIThreadId;
            mUICommandInvoker = UICommandInvokerFactory.Create(((IUIManager)manager).CommandReceiver);
            InitScriptEngine(manager, clientCommand);
        }

        public bool IsActive
        {
            get { return mActive; }
        }

        public int WindowWidth
        {
            get { return mWindowWidth; }
        }

        /// <summary>
        /// mActive decides whether Execute runs anything. If the invoker returns no menu item,
        /// mActive is left as it was. A disabled configuration, an unsupported item type, an empty
        /// script or a manager with scripting off all leave it false.
        /// </summary>
        void InitScriptEngine(UIManagerBase manager, ClientCommand clientCommand)
        {
            GetFolder();
            MenuItemConfig menuItem = GetMenuItemConfig();
            if (menuItem != null)
            {
                ScriptEditorDefinition userDefinition = ScriptEditorDefinition.LoadFromClient(menuItem.Name);
                if (!userDefinition.Config.Enabled)
                {
                    mActive = false;
                    return;
                }
                if (isItemTypeEnabled(menuItem.Type))
                {
                    if (!string.IsNullOrEmpty(userDefinition.ScriptContent) && ((IUIManager)manager).ScriptEnabled)
                    {
                        menuItem.IsFromScript = true;
                        // Set before Execute, since Execute drops actions while inactive.
                        mActive = true;
                        // Runs on the script thread. An init failure sets mActive back to false
                        // and rethrows, and the Execute error callback turns that into a UI
                        // message, so the constructor's caller gets no exception.
                        Execute(() =>
                        {
                            try
                            {
                                // Cleared first, so after a failed load the list stays empty and
                                // Execute(string) invokes nothing.
                                mPropertyChangedScripts.Clear();
                                string script = userDefinition.ScriptContent;
                                mScriptEngine = InitScriptEngineAndExecute(script, userDefinition.Config.Modules, manager, clientCommand);
                                mPropertyChangedScripts = GetSubOrFunctions(script);

                                //determino a larghezza della finestra dello script #WindowWidth
                                mWindowWidth = GetWindowWidth(script);
                                #region InitScriptControl
                                InitCDForXamlPanels(manager, menuItem);//#InitScriptControl
                                #endregion
                            }
                            catch
                            {
                                mActive = false;
                                throw;
                            }
                        });



                        return;
                    }
                }
                mActive = false;
            }
        }

        /// <summary>
        /// Reloads the definition and adds one auto control descriptor per script control
        /// descriptor whose name is not already present, using the name as ManagerPropertyName;
        /// existing entries are left untouched.
        /// </summary>
        private static void InitCDForXamlPanels(UIManagerBase manager, MenuItemConfig menuItem)
        {
            ScriptEditorDefinition userDefinition = ScriptEditorDefinition.LoadFromClient(menuItem.Name);
            if (userDefinition.Config.ScriptControlDescriptors != null)
            {
                foreach (var item in userDefinition.Config.ScriptControlDescriptors)
                {
                    if (!manager.AutoControlDescriptors.Contains(item.Name))
                    {
                        var cd = manager.AutoControlDescriptors.Add(item.Name, item.ControlType);
                        cd.ManagerPropertyName = item.Name;
                    }
                }
            }
        }


        /// <summary>
        /// Only these five item types may carry a script; any other type leaves the wrapper
        /// inactive.
        /// </summary>
        bool isItemTypeEnabled(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Card:
                case ItemType.CardOneRow:
                case ItemType.Report:
                case ItemType.DataView:
                case ItemType.Wizard:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects procedure names line by line, case-insensitively. A line matches when it has
        /// the word Sub or Function followed later by "(". The name is the trimmed text between the
        /// keyword and the last "(" on the line, so "Public Sub OnLoad(x)" yields "OnLoad". "End
        /// Sub" lines have no "(" and do not match. Lines whose text before the keyword contains an
        /// apostrophe, such as "' Sub Old()", count as commented out and are skipped. Duplicates
        /// are kept.
        /// </summary>
        private List<string> GetSubOrFunctions(string script)
        {
            List<string> l = new List<string>();
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnoreCase;
            MatchCollection mc = Regex.Matches(script, @"^(?<first>.*\b)(Sub)\b(?<method>.*)\(.*$|^(?<first>.*\b)(Function)\b(?<method>.*)\(.*$", options);
            foreach (Match m in mc)
            {
                if (!m.Groups["first"].Value.Contains("'"))
                    l.Add(m.Groups["method"].Value.Trim());
            }
            l.Add("SetScriptParams");//SetScriptParams è il metodo del template basic da esegure sempre, indipendentemente se esiste nello script utente
            return l;
        }

        /// <summary>
        /// Reads a line starting exactly with "'#WindowWidth", e.g. "'#WindowWidth = 640" gives
        /// 640. Only the first such line counts; an empty script, no such line or digits too large
        /// for int all give 0.
        /// </summary>
        internal static int GetWindowWidth(string script)
        {
            if (string.IsNullOrEmpty(script)) return 0;
            RegexOptions options = RegexOptions.Multiline | RegexOptions.IgnoreCase;
            Match m = Regex.Match(script, @"^'#WindowWidth\s*=\s*(?<size>\d+)", options);
            if (m.Success)
            {
                int size;
                if (int.TryParse(m.Groups["size"].Value, out size))
                    return size;
            }
            return 0;
        }

        /// <summary>
        /// Returns a new engine owned by the caller. Host objects are registered before Execute so
        /// top-level script code can already use them. The user script, the embedded Global.vbs and
        /// the module texts are joined with newlines and run as one source, so top-level statements
        /// in any of them run now.
        /// </summary>
        private VBScriptEngine InitScriptEngineAndExecute(string script, List<string> modules, UIManagerBase manager, ClientCommand clientCommand)
        {
            VBScriptEngine engine = new VBScriptEngine();
            engine.AllowReflection = true;
            engine.EnableNullResultWrapping = true;
            engine.DisableTypeRestriction = true;
            engine.UseReflectionBindFallback = true;
            engine.AddHostObject("MessageBox", new MessageBoxProxy(manager, clientCommand));
            engine.AddHostObject("Console", new ConsoleProxy(manager, mUICommandInvoker));
            engine.AddHostObject("Property", new PropertyProxy(manager, mUICommandInvoker));
            engine.AddHostObject("Messages", new MessagesProxy());
            engine.AddHostObject("GlobalProxy", new GlobalProxy(manager, mUICommandInvoker));
            engine.AddHostObject("DataDB", new DataDBProxy(manager, mUICommandInvoker));
            engine.AddHostType("CardAction", typeof(CardAction));
            engine.AddHostObject("net", new HostFunctions());
            engine.AddHostObject("mscorlib", new HostTypeCollection("mscorlib", "System.Core"));
            engine.AddHostObject("Base64", new Base64Proxy());

            var proxyScript = EmbeddedResourceHelper.GetStringResource("Pellarex.EstroAF.VBScript.Global.vbs", this.GetType().Assembly);

            var modulesString = string.Join(Environment.NewLine, new List<string>() { ReadModules(modules) });
            engine.Execute(script + Environment.NewLine + proxyScript + Environment.NewLine + modulesString);
            return engine;
        }

        private MenuItemConfig GetMenuItemConfig()
        {
            // Resolved by the UI command receiver under this key; the result is cast, so anything
            // other than a MenuItemConfig or null throws.
            return (MenuItemConfig)mUICommandInvoker.Execute(new UICommand { Key = "Script_GetMenuItemConfig", Params = null });
        }

        /// <summary>
        /// Checks code by building a throwaway engine that runs it and is then disposed; unlike
        /// Execute it runs even while the wrapper is inactive, but after Dispose it runs nothing
        /// and returns null. Otherwise it returns null on success, or an error MessageItem with the
        /// script error details or the exception message. The caller blocks until the script thread
        /// finishes, so returnMessage is final by then.
        /// </summary>
        public MessageItem Evaluate(string code, List<string> modules, UIManagerBase manager, ClientCommand clientCommand)
        {
            MessageItem returnMessage = null;
            RunOnScriptThread(() =>
            {
                using (VBScriptEngine engine = InitScriptEngineAndExecute(code, modules, manager, clientCommand))
                {
                }
            },
            (ex) =>
            {
                var se = ex as ScriptEngineException;
                if (se != null)
                {
                    returnMessage = new MessageItem("Errore: {0}", -1, MessageType.Error, se.ErrorDetails);
                }
                else
                {
                    returnMessage = new MessageItem("Errore: {0}", -1, MessageType.Error, ex.Message);
                }
            });

            return returnMessage;
        }

        /// <summary>
        /// Runs on the calling thread, not the script thread, with its own engine. It proceeds only
        /// if a recorded procedure name contains "oninitgrid" in any case. For each slave in the
        /// card configuration it calls OnInitGrid with the slave key and three empty lists for the
        /// script to fill. It stamps each entry with that key and appends the column infos as
        /// ScriptEntityExtension entries to the definition passed in.
        /// </summary>
        public void SimulateOnScriptInitSlave(CardConfig cardConfig, ScriptEditorDefinition userDefinition, UIManagerBase manager, ClientCommand clientCommand)
        {
            if (GetSubOrFunctions(userDefinition.ScriptContent).FirstOrDefault(a => a.ToLower().Contains("oninitgrid")) != null)
            {
                VBScriptEngine engine = InitScriptEngineAndExecute(userDefinition.ScriptContent, userDefinition.Config.Modules, manager, clientCommand);
                foreach (var item in cardConfig.Slaves)
                {
                    var columnsInfoList = new List<Pellarex.EstroAF.ScriptColumnsInfo>();
                    List<ScriptAction> scriptActionBefore = new List<ScriptAction>();
                    List<ScriptAction> scriptActionEndInsert = new List<ScriptAction>();
                    engine.Invoke("OnInitGrid", item.Key, columnsInfoList, scriptActionEndInsert, scriptActionBefore);
                    columnsInfoList.ForEach(a => a.SlaveName = item.Key);
                    scriptActionBefore.ForEach(a => a.SlaveName = item.Key);
                    scriptActionEndInsert.ForEach(a => a.SlaveName = item.Key);
                    userDefinition.Config.ScriptEntityExtensions.AddRange(columnsInfoList.Select(a => new ScriptEntityExtension() { SlaveName = a.SlaveName, Property = a.Property, DataType = a.DataType }));
                }
                engine.Dispose();
            }
        }

        /// <summary>
        /// Runs the action on the script thread only while active; otherwise it is dropped
        /// silently. Engine errors are shown as script errors; other exceptions get the script
        /// stack trace attached when an engine exists and are shown as a user message.
        /// </summary>
        public void Execute(Action action)
        {
            if (mActive)
            {
                RunOnScriptThread(action, (ex) =>
                {
                    var sEx = ex as ScriptEngineException;
                    if (sEx != null)
                    {
                        ShowScriptError(sEx);
                    }
                    else
                    {
                        ex.AddInfo("ScriptStackTrace", mScriptEngine?.GetStackTrace());
                        ex.AddInfo("Personalizzato", true);
                        ShowMessage(ex);
                    }
                });
            }
        }

        /// <summary>
        /// Returns null when inactive, when the method is not among the recorded names (compared
        /// case-insensitively), when the call fails, or when the script returns Undefined.
        /// </summary>
        public object Execute(string method, params object[] pars)
        {
            object retValue = null;
            if (mActive)
            {
                RunOnScriptThread(() =>
                {
                    if (mPropertyChangedScripts.FirstOrDefault(a => a.ToLower() == method.ToLower()) != null)
                    {
                        var previousEnableNotification = mManager.EnableNotification;
                        // The prefix check is case-sensitive. For these action hooks notification
                        // is forced on during the call, and the finally restores the previous
                        // value even if the script throws.
                        if (method.StartsWith("BeforeAction") || method.StartsWith("AfterAction"))
                        {
                            /// NB: **ATTENZIONE** in fase di Nuova apertura scheda la notifica delle azioni by design sarà disabilitata
                            mManager.EnableNotification = true;
                        }
                        try
                        {
                            retValue = mScriptEngine.Invoke(method, pars);
                        }
                        finally
                        {
                            mManager.EnableNotification = previousEnableNotification;
                        }
                    }
                    if (retValue is Undefined)
                        retValue = null;
                },
                (ex) =>
                {
                    var sEx = ex as ScriptEngineException;
                    if (sEx != null)
                    {
                        ShowScriptError(sEx);
                    }
                    else
                    {
                        ex.AddInfo("ScriptMethod", method);
                        ex.AddInfo("ScriptStackTrace", mScriptEngine.GetStackTrace());
                        ex.AddInfo("Personalizzato", true);
                        ShowMessage(ex);
                    }
                });
            }
            return retValue;
        }

        /// <summary>
        /// Builds one text from the exception chain, one line each: details of each
        /// ScriptEngineException, nothing for TargetInvocationException wrappers, the helper's
        /// formatting for a ServerException, and the plain message for anything else.
        /// </summary>
        private string CreateErrorMessage(ScriptEngineException scriptException)
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine(scriptException.ErrorDetails);
            Exception e = scriptException.InnerException;
            while (e != null)
            {
                var sEx = e as ScriptEngineException;
                if (sEx != null)
                {
                    s.AppendLine(sEx.ErrorDetails);
                }
                else if (e is System.Reflection.TargetInvocationException)
                {
                }
                else
                {
                    var serverEx = e as ServerException;
                    if (serverEx != null)
                    {
                        s.AppendLine(ExceptionHelper.ToString(serverEx));
                    }
                    else
                    {
                        s.AppendLine(e.Message);
                    }
                }
                e = e.InnerException;
            }
            return s.ToString();
        }

        /// <summary>
        /// For a value type T, any null result (inactive, unknown method, failure, Undefined) makes
        /// the unboxing cast throw.
        /// </summary>
        public T Execute<T>(string method, params object[] pars)
        {
            return (T)Execute(method, pars);
        }

        void ShowMessage(Exception exception)
        {
            // The exception object itself is passed to the UI command receiver under this key.
            mUICommandInvoker.Execute(new UICommand() { Key = "ShowUserMessage7", Params = new object[] { exception } });
        }


        void ShowMessage(string message)
        {
            mUICommandInvoker.Execute(new UICommand() { Key = "ShowUserMessage4", Params = new object[] { new TextItem(message, -1) } });
        }

        /// <summary>
        /// Wraps the engine error so the user sees the script's own message plus the full chain
        /// text from CreateErrorMessage, keeping the original inner exception.
        /// </summary>
        private void ShowScriptError(ScriptEngineException error)
        {

            VBScriptException ex = new VBScriptException("VBScript: errore nell'esecuzione dello script", error.InnerException)
            {
                ScriptErrorMessage = error.Message,
                ErrorDetails = CreateErrorMessage(error)
            };
            ex.AddInfo("Personalizzato", true);
            mUICommandInvoker.Execute(new UICommand() { Key = "ShowUserMessage7", Params = new object[] { ex } });
        }

        /// <summary>
        /// After Dispose nothing runs. The first call creates and starts the worker thread. A call
        /// made on the worker itself runs inline, because handing it off would make the worker wait
        /// on itself. Otherwise the action goes into the slot, the worker is woken, and the caller
        /// blocks on mEwh, then resets it for the next call.
        /// </summary>
        void RunOnScriptThread(Action action, Action<Exception> exceptionCallback)
        {
            if (mStop)
                return;

            if (mScriptThread == null)
            {
                mScriptThread = new Thread(DoAction);
                mScriptThread.Start();
            }
            else if (mScriptThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    exceptionCallback(ex);
                }
                return;
            }
            mAction = action;
            mExceptionCallback = exceptionCallback;
            mEwhThread.Set();
            mEwh.WaitOne();
            mEwh.Reset();
        }

        /// <summary>
        /// Worker loop. The first action can already be in the slot before the loop starts, so
        /// mAction is checked before waiting. mEwhThread is reset after each wake, so each new
        /// action needs a fresh Set. The finally clears the slot and signals the caller even when
        /// the action throws. Once mStop is seen, the loop ends and disposes its wake handle.
        /// </summary>
        void DoAction()
        {
            while (!mStop)
            {
                if (mAction != null)
                {
                    try
                    {
                        mAction();
                    }
                    catch (Exception ex)
                    {
                        mExceptionCallback(ex);
                    }
                    finally
                    {
                        mAction = null;
                        mEwh.Set();
                    }
                }
                mEwhThread.WaitOne();
                mEwhThread.Reset();
            }
            mEwhThread.Dispose();
            mEwhThread = null;
        }

        string GetFolder()
        {
            return ScriptEditorDefinition.GetVBSFolderClientPath();
        }

        internal static string GetVBScriptTemplate()
        {
            return EmbeddedResourceHelper.GetStringResource("Pellarex.EstroAF.VBScript.VBScriptTemplate.vbs", typeof(VBScriptEngineWrapper).Assembly);
        }

        /// <summary>
        /// A null or empty list gives an empty string; otherwise each module file's text, in list
        /// order, joined by newlines.
        /// </summary>
        private string ReadModules(List<string> modules)
        {
            if (modules == null || modules.Count == 0)
                return string.Empty;
            List<string> sl = new List<string>();
            foreach (string m in modules)
            {
                sl.Add(ScriptEditorDefinition.ReadModuleFile(m));
            }
            return string.Join(Environment.NewLine, sl.ToArray());
        }

        /// <summary>
        /// Saves first so InitScriptEngine, which reloads the definition by menu item name, picks
        /// up the new content; a successful load replaces mScriptEngine.
        /// </summary>
        internal void UpdateScriptAndReload(ScriptEditorDefinition userDefinition, UIManagerBase manager, ClientCommand clientCommand)
        {
            ScriptEditorDefinition.SaveScriptOnClient(userDefinition);
            InitScriptEngine(manager, clientCommand);
        }

        /// <summary>
        /// Setting mStop and then signaling mEwhThread lets the worker leave its loop; signaling
        /// mEwh releases any caller still blocked in RunOnScriptThread. The null-conditional calls
        /// cover the worker having already cleared mEwhThread.
        /// </summary>
        public void Dispose()
        {
            mManager = null;
            mUICommandInvoker = null;
            mStop = true;
            mEwhThread?.Set();
            mEwh?.Set();
        }
    }
}
