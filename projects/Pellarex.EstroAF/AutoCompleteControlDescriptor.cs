using Pellarex.EstroAF;
using System;
using System.ComponentModel;
using System.Data;
namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del editor AutoCompleteControl
    /// </summary>
    public class AutoCompleteControlDescriptor : ControlDescriptor
    {
        private string mQueryName;
        private Action<AutoCompleteBrowserFilterArg> mBrowserFilter;

        internal AutoCompleteControlDescriptor()
        {
            
        }

        /// <summary>
        /// Nome della query a cui l'editor è legato.
        /// </summary>
        public string QueryName
        {
            get { return mQueryName; }
            set
            {
                // The equality check keeps a repeated assignment from recording a script change or
                // raising PropertyChanged.
                if (mQueryName != value)
                {
                    mQueryName = value;
                    mScriptChangedProperties["QueryName"] = value;
                    RaiseNotifyPropertyChanged("QueryName");
                }
            }
        }

        /// <summary>
        /// Permette di aggiungere un filtro aggiuntivo da gestire nella DataView legata
        /// </summary>
        public Action<AutoCompleteBrowserFilterArg> BrowserFilter
        {
            get { return mBrowserFilter; }
            set
            {

                // A non-null value is appended to the existing chain instead of replacing it; only
                // null clears every handler.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<AutoCompleteBrowserFilterArg> currentDelegate = null;
                    if (mBrowserFilter == null)
                    {
                        mBrowserFilter = value;
                    }
                    else
                    {
                        currentDelegate = mBrowserFilter;
                        // Earlier handlers run first, then the new one, all with the same
                        // argument. If one throws, the later ones do not run.
                        mBrowserFilter = delegate(AutoCompleteBrowserFilterArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mBrowserFilter = null;

            }
        }
    }

    /// <summary>
    /// Argomento del evento inviato al richiamo dell'evento BrowserStart
    /// </summary>
    public class AutoCompleteBrowserFilterArg
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        public AutoCompleteBrowserFilterArg()
        {
        }

        /// <summary>
        /// Filtro
        /// </summary>
        public DataParameters Filters { get; set; }
    }
}
