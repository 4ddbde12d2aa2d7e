using System;
using System.ComponentModel;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del ModalButtonControl
    /// </summary>
    public class ModalControlDescriptor : ControlDescriptor, ITrustedSetterDescriptor
    {
        /// <summary>
        /// Defaults are an empty ItemName with ModalValidation switched on.
        /// </summary>
        private string mItemName = string.Empty;
        private bool mModalValidation = true;
        private Action<BeforeOpenArg> mBeforeOpen;
        private object mLastModalOutput;

        public ModalControlDescriptor()
        {
        }

        /// <summary>
        /// Permette di impostare un nome specifico per l'item della maschera detail nel quale verranno copiate le property dell'item corrente.
        /// Il trasferimento avviene in due fasi:
        /// Prima del EntityInit del detail, il controgo copia le proprietà dell'item corrente negli item con nome ItemName delle entity di input;
		/// Nella postcancel del detail che reinposta il current item, il controgo copia le proprietà dell'item ItemName 
		/// negli item dell'item corrente.
        /// </summary>
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                // Equal assignments skip both the script-change record and the notification.
                if (mItemName != value)
                {
                    mItemName = value;
                    mScriptChangedProperties["ItemName"] = value;
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        /// <summary>
        /// True se si vuole che il controgo gestisca automaticamente il risultato della modale in modo da modificare
        ///  le proprietà dell'item definito nel ItemName.
        /// </summary>
        public bool ModalValidation
        {
            get { return mModalValidation; }
            set
            {
                if (mModalValidation != value)
                {
                    mModalValidation = value;
                    mScriptChangedProperties["ModalValidation"] = value;
                    RaiseNotifyPropertyChanged("ModalValidation");
                }
            }
        }

        /// <summary>
        /// Evento scatenato prima dell'apertura della maschera detail; da questo evento
        /// è possibile valorizzare la property InputEntity od ottenere il valore della property.
        /// </summary>
        public Action<BeforeOpenArg> BeforeOpen
        {
            get { return mBeforeOpen; }
            set
            {
                // A non-null value is chained after the existing handlers instead of replacing
                // them; null clears the whole chain.
                if (value != null)
                {
                    //concateno i delegati già presenti
                    Action<BeforeOpenArg> currentDelegate = null;
                    if (mBeforeOpen == null)
                    {
                        mBeforeOpen = value;
                    }
                    else
                    {
                        currentDelegate = mBeforeOpen;
                        // The earlier chain runs first with the same argument, and an exception
                        // there stops the new handler.
                        mBeforeOpen = delegate(BeforeOpenArg a)
                        {
                            currentDelegate(a);
                            value(a);
                        };

                    }
                }
                else
                    mBeforeOpen = null;
            }
        }

        /// <summary>
        /// Risultato della maschera detail se questa è stata aperta attraverso la proprietà "ModalEntityInput"
        /// </summary>
        public object LastModalOutput
        {
            // Read-only to scripts; it is filled only through the trusted "LastModalOutput" key.
            get { return mLastModalOutput; }
        }

        #region ITrustedSetterDescriptor Membri di

        internal override object SetTrustedProperty(string key, object par)
        {
            // Stored without a PropertyChanged notification. Any other key goes to the base, and
            // its return value is passed back.
            if (key == "LastModalOutput")
                mLastModalOutput = par;
            else
                return base.SetTrustedProperty(key, par);
            return null;
        }

        #endregion

        protected override void Dispose()
        {
            // Base cleanup runs first. Assigning null through the BeforeOpen setter then clears
            // the whole handler chain, not only the last handler.
            base.Dispose();

            BeforeOpen = null;
            mLastModalOutput = null;
        }
    }

    /// <summary>
    /// Argomento dell'evento BeforeOpen del ModalControl
    /// </summary>
    public class BeforeOpenArg
    {
        /// <summary>
        /// Captured at construction and read-only afterwards. CancelMessage, InputEntity,
        /// ClientParam and Property stay null until a handler sets them.
        /// </summary>
        private object mCurrentItem;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public BeforeOpenArg(object currentItem)
        {

            mCurrentItem = currentItem;
        }

        /// <summary>
        /// Messaggio da visualizzare quando è stata aperta la maschera di dettaglio e l'utente la chiude utilizzando il CANCEL
        /// </summary>
        public TextItem CancelMessage { get; set; }

        /// <summary>
        /// Entità in input che viene passata alla maschera di detail; tale entità viene poi passata allo EntitySetup del detail.
        /// </summary>
        public AbstractModalEntity InputEntity { get; set; }

        /// <summary>
        /// Parametro passato da client al detail. Questa arg viene passata sia allo EntitySetup del
        /// detail, sia al modalInit.
        /// </summary>
        public object ClientParam { get; set; }

        /// <summary>
        /// Property la cui value viene passata al come ClientParam al detail.
        /// Il suo valore può essere utilizzato per handler l'input della maschera: built dynamic type, combo value etc.
        /// </summary>
        public string Property { get; set; }

        /// <summary>
        /// Item corrente. Questa proprietà permette di ripristinare la posizione che di fatto è stata cambiata dalla PostCancel 
		/// del model del detail.
        /// </summary>
        public object CurrentItem
        {
            get { return mCurrentItem; }
        }
    }
}
