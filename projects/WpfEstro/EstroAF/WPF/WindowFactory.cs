/*
 * Creates item windows after the server confirms that the item may be created. CreateWindowAsync
 * asks a new MenuServiceClient and, on approval, checks the returned configuration: report windows
 * need a form type name, and catalog items of any other type need one too. CreateWindowCore builds
 * the window and hands it to callback. A refusal or any failure in these steps is tagged with the
 * item name and customization state and sent to exceptionCallback.
 */
using System;
using System.Threading;
using System.Windows;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF
{
    internal static class WindowFactory
    {
        internal static void CreateWindowAsync<T>(string itemName, Action<T> callback, Action<Exception> exceptionCallback)
        {
            // A standalone client with no cancellation and a null error handler. Call failures
            // reach exceptionCallback, which is passed straight to CanCreateAsync.
            MenuServiceClient service = new MenuServiceClient(CancellationToken.None, null);
            service.CanCreateAsync(itemName,
                (ok, config) =>
                {
                    try
                    {
                        if (ok)
                        {
                            if (typeof(T) == typeof(WindowReportBase))
                            {
                                //Nel caso di report la form è obbligatoria e deve esserci
                                if (string.IsNullOrEmpty(config.UIQualifiedName))
                                {
                                    // A missing form name throws only for catalog items or visible
                                    // reports. A hidden report from outside the catalog goes on to
                                    // CreateWindowCore.
                                    if (config.IsFromCatalog)
                                    {
                                        throw new Exception(new TextItem("Le informazioni riguardanti la maschera \"{0}\" sono incomplete ! Verificare le personalizzazioni inserite !", -1, config.Description).Text);
                                    }
                                    else if (config.Visible)
                                    {
                                        throw new Exception("Per visualizzare il report è necessario implementare una form che derivi da WindowReportBase");
                                    }
                                }
                            }
                            else if (config.IsFromCatalog && string.IsNullOrEmpty(config.UIQualifiedName))
                            {
                                throw new Exception(new TextItem("Le informazioni riguardanti la maschera \"{0}\" sono incomplete ! Verificare il file di catalogo !", -1, config.Description).Text);
                            }

                            T win = CreateWindowCore<T>(config);
                            callback(win);
                        }
                        else
                        {
                            // The refusal is thrown into the catch below so it gets the same extra
                            // information. The description falls back to the item name when config
                            // is null.
                            throw new CreateItemException(config?.Description ?? itemName, "non può essere creato.\nControllare la licenza oppure i permessi utente");
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.AddInfo("ItemName", itemName);
                        // The customization flag is recorded only when a configuration exists.
                        if (config == null) ex.AddInfo("config", "null");
                        else ex.AddInfo("Personalizzato", config.IsCustomized());
                        exceptionCallback(ex);
                    }
                }, exceptionCallback
            );
        }

        /// <summary>
        /// WindowDataList is constructed directly, and any other type is created from the
        /// configured qualified name and cast to T. Windows implementing IItemWindow are
        /// initialized with the configuration and given the application icon before they are
        /// returned.
        /// </summary>
        private static T CreateWindowCore<T>(MenuItemConfig config)
        {
            object win;

            if (typeof(T) == typeof(WindowDataList))
            {
                win = new WindowDataList();
            }
            else
            {
                win = (T)TypeHelper.Create(config.UIQualifiedName);
            }
            IItemWindow w = win as IItemWindow;
            if (w != null)
            {
                w.Init(config);
                WindowUtility.SetApplicationIcon(w);
            }
            return (T)win;
        }
    }
}
