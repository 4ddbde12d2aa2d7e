using System;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.ControlBehaviours
{
	/// <summary>
	/// Rappresenta gli argomenti di un evento di modifica del testo.
	/// </summary>
	public class FormatTextHandlerArgs
	{
		#region Campi

		/// <summary>
		/// Mascheratura risultante dopo l'etalonamento dei caratteri.
		/// </summary>
		private string mReturnedMask;

		private char mChar;

		#endregion

		#region Propriet&

		/// <summary>
		/// Ottiene il contenuto mascherato risultante dopo l'etalonamento dei caratteri.
		/// </summary>
		public string ReturnMask
		{
			// ReturnMask and Char are fixed at construction. AcceptedValue, CharPosition and
			// Message can be set only inside this assembly, while ErrorType is a public field.
			get { return mReturnedMask; }
		}

		/// <summary>
		/// Ottiene o imposta un valore indicante se il carattere inserito è accettato.
		/// Il valore inserito nel campo può essere non valido (es. campi dati di testo, codici di testo etc.)
		/// </summary>
		public bool AcceptedValue { get; internal set; }

		/// <summary>
		/// Ottiene la posizione del carattere da etalonare.
		/// </summary>
		public int CharPosition { get; internal set; }

		/// <summary>
		/// Ottiene il carattere da etalonare.
		/// </summary>
		public char Char
		{
			get { return mChar; }
		}

		/// <summary>
		/// Ottiene il messaggio eventuale da mostrare nel caso in cui il carattere non sia valido.
		/// </summary>
		public TextItem Message { get; internal set; }

        /// <summary>
        /// E' il tipo di errore restituito quando il carattere non sia accettato
        /// </summary>
        public eErrorType ErrorType;

		#endregion

		#region Costruttore

		/// <summary>
		/// Costruttore.
		/// </summary>
		/// <param name="charPosition">Posizione del carattere da etalonare.</param>
		/// <param name="character">Carattere da etalonare.</param>
		/// <param name="returnValue">Valore mascherato di ritorno.</param>
		/// <param name="acceptedValue">Indica se il valore è accettato.</param>
		public FormatTextHandlerArgs(int charPosition, char character, string returnValue, bool acceptedValue)
		{
			this.CharPosition = charPosition;
			this.mChar = character;
			this.mReturnedMask = returnValue;
			this.AcceptedValue = acceptedValue;
			// A new instance has no message and no error type; these are filled in when the
			// character is refused.
			this.Message = null;
			this.ErrorType = eErrorType.None;
				
		}
		#endregion
	}
}
