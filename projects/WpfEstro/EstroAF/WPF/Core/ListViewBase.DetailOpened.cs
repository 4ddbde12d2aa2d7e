using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : ListView, IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        private void DetailOpened(object contextItem, OpenDetailArg arg, ListItem item, Action<object> callback)
        {
            // The caller's callback always runs first. The lock and the scroll hook are added only
            // when details are not shown in a modal window.
            Action<object> actionCallback = x =>
            {
                callback(x);
                // se il nuovo "modo" per visualizzare i dettagli prevede
                // che i dettagli non possano essere chiusi se non dall'utente
                // (magari perché l'inserimento in questo caso avviene tramite una form di inserimento rapido in cui la
                // presenza del lookup è necessaria per aggiungere relazioni tra le tabelle)
                // allora non disabilito l'editing della lista centrale e non aggiungo la protezione collegata
                // ai comandi per evitare la navigazione sui record.
                if (!OpenDetailInModalWindow)
                {
                    // The opened item, the input lock and the scroll subscription are set through
                    // the control's Dispatcher, with the control's CancellationToken.
                    DispatcherExt.SafeInvoke(Dispatcher, () =>
                    {
                        mContextOfItemWithDetailOpened = contextItem;
                        LockInputOnWindow();
                        // Without a main scroll viewer, input is still locked but no scroll
                        // handler is attached.
                        if (mMainScrollViewer != null)
                        {
                            mMainScrollViewer.ScrollChanged += DetailOpenedMainScrollViewer_ScrollChanged;
                        }
                    }, CancellationToken);
                }
            };
            GetDetailContent(arg.InputEntity, arg.ClientParam, item, actionCallback, ShowMessage);
        }
    }
}
