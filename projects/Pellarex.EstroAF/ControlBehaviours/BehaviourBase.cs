using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.ControlBehaviours.Core;
using System;
using System.ComponentModel;

namespace Pellarex.EstroAF.ControlBehaviours
{
    /// <summary>
    /// Classe di base per i comportamenti relativi ai testi.
    /// </summary>
    public class BehaviourBase : GenericBehaviour, INotifyPropertyChanged
    {

        #region Campi

        /// <summary>
        /// Indica se la mascheratura in uso è bloccata.
        /// </summary>
        protected bool mMaskLocked;

        /// <summary>
        /// Maschera di edit.
        /// </summary>
        protected string mEditMask = String.Empty;

        #endregion

        #region Eventi

        /// <summary>
        /// Evento invocato quando la maschera di edit cambia.
        /// </summary>
        public event FormatTextHandler FormatText;

        #endregion

        #region Propriet&

        /// <summary>
        /// Ottiene o imposta se la mascheratura in uso è bloccata.
        /// </summary>
        public virtual bool MaskIsLocked
        {
            get { return mMaskLocked; }
            set { mMaskLocked = value; }
        }

        /// <summary>
        /// Ottiene o imposta la maschera di edit.
        /// </summary>
        public virtual string EditMask
        {
            // Starts as an empty string, not null, until a caller assigns a value.
            get { return mEditMask; }
            set { mEditMask = value; }
        }

        /// <summary>
        /// Indica se il testo deve essere abilitato.
        /// Una textbox disabilitata non può ricevere il focus.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Indica se il testo o la selezione deve essere read-only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Ottiene o imposta il testo della UI.
        /// </summary>
        public virtual String Text { get; set; }

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore.
        /// </summary>
        internal BehaviourBase()
        {
            // Behaviours start enabled and editable. The constructor is internal, so only this
            // assembly can derive from this class.
            this.Enabled = true;
            this.ReadOnly = false;
        }
        #endregion

        /// <summary>
        /// The default accepts every value and calls the callback synchronously; overrides may
        /// answer later, but the result always goes through the callback.
        /// </summary>
        public virtual void Validate(string value, Action<bool> callback)
        {
            callback(true);
        }

		#region Routine

		/// <summary>
		/// Format value
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected virtual string FormatValue(string value)
        {
            // Identity by default; subclasses override it to apply their own formatting.
            return value;
        }


        /// <summary>
        /// Reagisce alla pressione di un tasto di spostamento o eliminazione.
        /// </summary>
        public virtual void ReactToSpecialKey(SpecialKey key, int selectionStart, int selectionLenght, string actualText)
        {
        }

        /// <summary>
        /// Resetta la mascheratura (e il testo contestualmente).
        /// </summary>
        protected virtual void ResetMask(int selectionStart, int selectionLenght, string actualText)
        {
        }

        /// <summary>
        /// Reagisce alla pressione di un tasto.
        /// </summary>
        public virtual void ReactToKey(char charCode, int selectionStart, int selectionLength, string actualValue)
        {
        }

        /// <summary>
        /// Modifica il comportamento in base al tasto premuto.
        /// </summary>
        /// <param name="charCode">carattere associato alla pressione del tasto.</param>
        /// <param name="actualValue">Maschera attuale.</param>
        /// <param name="caretPosition">Posizione del carattere.</param>
        /// <param name="selectionLenght">Lunghezza della selezione corrente.</param>
        /// <returns>Vero se la pressione del tasto viene accettata.</returns>
        protected virtual bool SetKeyStroke(char charCode, string actualValue, int caretPosition, int selectionLenght)
        {
            // The arguments carry the current edit mask as the returned mask and mark the key
            // accepted.
            FormatTextHandlerArgs se = new FormatTextHandlerArgs(caretPosition, charCode, mEditMask, true);
            OnFormatText(se);
            // This base version returns true whatever the FormatText handlers do with the
            // arguments.
            return true;
        }

        /// <summary>
        /// Invoca l'evento FormatText.
        /// </summary>
        /// <param name="e">Argomenti dell'evento.</param>
        protected virtual void OnFormatText(FormatTextHandlerArgs e)
        {
            // With no subscribers the event is simply not raised.
            if (this.FormatText != null)
            {
                this.FormatText(this, e);
            }
        }

        /// <summary>
        /// Restituisce la prima posizione dove è possibile inserire un carattere.
        /// </summary>
        /// <returns>Prima posizione editabile.</returns>
        public virtual int GetFirstEditingPosition()
        {
            // The base treats position 0 as editable; subclasses override it to return a later
            // position.
            return 0;
        }
        #endregion


		#region Notify property changed

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raised only when someone is subscribed; propertyName must match the property's name for
		/// bindings to refresh.
		/// </summary>
		protected void RaiseNotifiyPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
