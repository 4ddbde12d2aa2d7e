using System;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.CommandPattern;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del ListViewControl
    /// </summary>    
    public class ListViewControlDescriptor : ListControlDescriptorBase
    {
        /// <summary>
        /// Both flags start false, so the filter bar and the selection column are hidden until a
        /// script enables them.
        /// </summary>
        private bool mAllowFilterBar;
        private bool mAllowSelection;
        private Action<UserSelectArg> mUserSelect;
        private Action mAfterSelectAll;
        private Action mAfterUnselectAll;

        /// <summary>
        /// Permette di mostrare o meno la FilterBar nel controllo
        /// </summary>
        public bool AllowFilterBar
        {
            get { return mAllowFilterBar; }
            set
            {
                // Only a real change is recorded as a script change and announced.
                if (mAllowFilterBar != value)
                {
                    mAllowFilterBar = value;
                    mScriptChangedProperties["AllowFilterBar"] = value;
                    RaiseNotifyPropertyChanged("AllowFilterBar");
                }
            }
        }
        /// <summary>
        /// Permette di mostrare o meno la colonna di selezione degli item
        /// </summary>
        public bool AllowSelection
        {
            get { return mAllowSelection; }
            set
            {
                if (mAllowSelection != value)
                {
                    mAllowSelection = value;
                    mScriptChangedProperties["AllowSelection"] = value;
                    RaiseNotifyPropertyChanged("AllowSelection");
                }
            }
        }

        /// <summary>
        /// Evento scatenato alla selezione di un oggetto
        /// </summary>
        public Action<UserSelectArg> UserSelect
        {
            get { return mUserSelect; }
            set
            {

                // A non-null value is appended to the chain; only null clears every handler.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<UserSelectArg> currentDelegate = null;
                    if (mUserSelect == null)
                    {
                        mUserSelect = value;
                    }
                    else
                    {
                        currentDelegate = mUserSelect;
                        // The earlier chain runs before the new handler, and if it throws, the new
                        // one does not run.
                        mUserSelect = delegate(UserSelectArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mUserSelect = null;

            }
        }

        /// <summary>
        /// Evento notificato dopo che tutti gli item sono stati selezionati
        /// </summary>
        [Obsolete("Utilizzare OnDataSlaveChanged nel Manager", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action AfterSelectAll
        {
            get { return mAfterSelectAll; }
            set
            {

                // The error-level Obsolete attribute blocks compiled C# use, but the setter still
                // chains handlers like the others.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action currentDelegate = null;
                    if (mAfterSelectAll == null)
                    {
                        mAfterSelectAll = value;
                    }
                    else
                    {
                        currentDelegate = mAfterSelectAll;
                        // The same ordering applies to these parameterless handlers: existing
                        // chain first, new handler last.
                        mAfterSelectAll = delegate()
                        {
                            currentDelegate();
                            value();
                        };

                    }
                }
                else
                    mAfterSelectAll = null;

            }
        }

        /// <summary>
        /// Evento notificato dopo che tutti gli item sono stati deselezionati
        /// </summary>
        [Obsolete("Utilizzare OnDataSlaveChanged nel Manager", true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Action AfterUnselectAll
        {
            get { return mAfterUnselectAll; }
            set
            {

                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action currentDelegate = null;
                    if (mAfterUnselectAll == null)
                    {
                        mAfterUnselectAll = value;
                    }
                    else
                    {
                        currentDelegate = mAfterUnselectAll;
                        mAfterUnselectAll = delegate()
                        {
                            currentDelegate();
                            value();
                        };

                    }
                }
                else
                    mAfterUnselectAll = null;

            }
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Base cleanup runs first, and then null clears the UserSelect chain. The two obsolete
            // chains are not touched here.
            UserSelect = null;
        }
    }

    /// <summary>
    /// Argomento evento della selezione di un item della lista
    /// </summary>
    public class UserSelectArg : Slave1NArgBase
    {
        /// <summary>
        /// Quando l'utente ha selezionato un elemento, e tale property è impostata a True, la maschera corrente viene chiusa
        /// </summary>
        public bool CloseWindow { get; set; }
    }
}
