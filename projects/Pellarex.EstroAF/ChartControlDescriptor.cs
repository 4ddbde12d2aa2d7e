/*
 * Holds the chart settings and user callbacks that a chart control reads. The chart type and the
 * selection flag raise PropertyChanged only when their value really changes. The three callback
 * properties build up a chain of handlers instead of replacing one. Listeners subscribe through
 * the explicit INotifyPropertyChanged event, which is backed by a private field so only
 * RaiseNotifyPropertyChanged can fire it. Dispose drops the callback chains but leaves property
 * values and subscribers in place.
 */
using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Permette di gestire il Chart
    /// </summary>
    public class ChartControlDescriptor : IControlDescriptor
    {
        private ChartType mChartType;
        private bool mIsSelectionEnabled;
		/// <summary>
		/// Each callback field holds the whole chain built by its setter, not only the last handler
		/// assigned.
		/// </summary>
		private Action<UserSelectArg> mUserSelect;
        private Action<CurrentPositionArg> mCurrentPositionChanged;
        private Action<DetailSelectionArg> mDetailUserSelect;

        /// <summary>
        /// Tipo del Chart
        /// </summary>
        public ChartType ChartType
        {
            get { return mChartType; }
            set
            {
                // Because of the equality check, assigning the current value again sends no
                // notification.
                if (mChartType != value)
                {
                    mChartType = value;
                    RaiseNotifyPropertyChanged("ChartType");
                }
            }
        }




        /// <summary>
        /// Abilita la selezione degli oggetti nel chart
        /// </summary>
        public bool IsSelectionEnabled
        {
            get { return mIsSelectionEnabled; }
            set
            {
                if (mIsSelectionEnabled != value)
                {
                    mIsSelectionEnabled = value;
                    RaiseNotifyPropertyChanged("IsSelectionEnabled");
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

                // A non-null value is appended to the chain and null clears it: after UserSelect =
                // A and UserSelect = B, one call runs A then B; setting null and then C leaves
                // only C.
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
                        // The previous chain is copied into a local so the new wrapper closes over
                        // it and not over the field it is about to overwrite, which would make the
                        // wrapper call itself.
                        currentDelegate = mUserSelect;
                        mUserSelect = delegate(UserSelectArg a)
                        {
                            currentDelegate(a);
                            // If the earlier handler throws, the newly added one does not run.
                            value(a);
                        };

                    }
                }
                else
                    mUserSelect = null;

            }
        }

        /// <summary>
        /// Evento sollevato dopo il cambiamento di posizione dell'item corrente
        /// </summary>
        public Action<CurrentPositionArg> CurrentPositionChanged
        {
            get { return mCurrentPositionChanged; }
            set
            {

                // Same chaining as UserSelect; using += would hand in the already combined chain,
                // so the earlier handlers would run twice.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<CurrentPositionArg> currentDelegate = null;
                    if (mCurrentPositionChanged == null)
                    {
                        mCurrentPositionChanged = value;
                    }
                    else
                    {
                        currentDelegate = mCurrentPositionChanged;
                        mCurrentPositionChanged = delegate(CurrentPositionArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mCurrentPositionChanged = null;

            }
        }


        /// <summary>
        /// Evento scatenato alla selezione di un oggetto di una series del chart
        /// </summary>
        public Action<DetailSelectionArg> DetailUserSelect
        {
            get { return mDetailUserSelect; }
            set
            {

                // Same chaining rule; handlers run in the order they were assigned.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<DetailSelectionArg> currentDelegate = null;
                    if (mDetailUserSelect == null)
                    {
                        mDetailUserSelect = value;
                    }
                    else
                    {
                        currentDelegate = mDetailUserSelect;
                        mDetailUserSelect = delegate(DetailSelectionArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mDetailUserSelect = null;

            }
        }

        /// <summary>
        /// Plain auto-property with no notification, hidden from IntelliSense by the attribute.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ManagerPropertyName { get; set; }

        #region Members

        /// <summary>
        /// Private backing delegate for the interface event, so outside code can only subscribe or
        /// unsubscribe and never invoke it.
        /// </summary>
        event PropertyChangedEventHandler mPropertyChanged;

        /// <summary>
        /// Evento scatenato al cambiamento di una proprietà del controller
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }

        #endregion

        /// <summary>
        /// Fires the event from the backing field; with no subscribers the null check makes it a
        /// no-op.
        /// </summary>
        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.mPropertyChanged != null)
                this.mPropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IDisposable Membri di

        /// <summary>
        /// The interface Dispose forwards to the protected virtual one so subclasses can extend the
        /// cleanup by overriding it.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        protected virtual void Dispose()
        {
            // Nulling the callback fields releases the chains and every object their closures
            // capture.
            mUserSelect = null;
            mCurrentPositionChanged = null;
            mDetailUserSelect = null;
        }

        #endregion
    }

    /// <summary>
    /// Evento scatenato alla selezione di un oggetto di una series del chart
    /// </summary>
    public class DetailSelectionArg
    {
        /// <summary>
        /// Oggeto corrente nella series
        /// </summary>
        public object CurrentItem { get; set; }

        /// <summary>
        /// Nome della Serie
        /// </summary>
        public string Name { get; set; }
    }
}
