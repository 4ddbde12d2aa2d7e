using System;
using System.Runtime.Serialization;
using System.Security.Principal;
using System.Xml.Serialization;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Restituisce un testo che può o meno essere tradotto a seconda del messaggio impostato.
    /// E' possibile anche impostare degli argomenti per il messaggio.
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract()]
    public class TextItem 
    {
        [System.Runtime.Serialization.DataMember()]
        protected string mMessage;
        [System.Runtime.Serialization.DataMember()]
        protected string[] mArgs;
        [System.Runtime.Serialization.DataMember()]
        protected int mIdMessage;
        [System.Runtime.Serialization.DataMember()]
        protected bool mTranslated;
        [System.Runtime.Serialization.DataMember()]
        protected TextItemStyle mStyle;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="idMessage">Id del messaggio</param>
        /// <param name="args">Argomenti</param>
        public TextItem(string message, int idMessage, params string[] args)
        {
            // Rejects both null and empty messages.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException("message");
            }
            this.mMessage = message;
            this.mIdMessage = idMessage;
            this.mArgs = args;
        }

        /// <summary>
        /// Messaggio senza id (-1)
        /// </summary>
        public TextItem(string message) : this(message, -1)
        {}

        /// <summary>
        /// Un testo passato dove si attende un TextItem è un messaggio senza id (-1).
        /// </summary>
        public static implicit operator TextItem(string message)
        {
            return new TextItem(message);
        }

        /// <summary>
        /// Messaggio senza id (-1) con argomenti
        /// </summary>
        public TextItem(string message, params string[] args) : this(message, -1, args)
        {}

        /// <summary>
        /// Messaggio senza id (-1) con lo stile con cui il testo va mostrato
        /// </summary>
        /// <param name="message">Messaggio</param>
        /// <param name="style">Stile del testo</param>
        /// <param name="args">Argomenti</param>
        public TextItem(string message, TextItemStyle style, params string[] args) : this(message, -1, args)
        {
            this.mStyle = style;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="message">Messaggio predefinito</param>
        /// <param name="idMessage">Id del messaggio</param>
        public TextItem(string message, int idMessage):
            this(message, idMessage, new string[0])
        {}

        /// <summary>
        /// Ottiene il testo da utilizzare tenendo conto del messaggio utilizzato,  dell'id univoco e degli argomenti.
        /// </summary>
        public string Text
        {
            get
            {
                // Translation is attempted at most once. mTranslated is serialized, so a
                // deserialized item keeps its state.
                if (!mTranslated)
                {
                    if (IsToTranslate())
                    {
                        mMessage = TranslateMessage(this.mIdMessage);
                    }

                    mTranslated = true;
                }

                // With no arguments the message is returned as is, so braces in it need no
                // escaping.
                if ((this.mArgs == null) || (this.mArgs.Length == 0))
                {
                    return this.mMessage;
                }
                else
                {
                    // With arguments, the message is a composite format string. For example, "Riga
                    // {0} di {1}" with "3" and "10" gives "Riga 3 di 10".
                    return string.Format(this.mMessage, this.mArgs);
                }
            }
        }

        public int IdMessage
        {
            get
            {
                return this.mIdMessage;
            }
        }

        private string TranslateMessage(int idMessage)
        {
            return "";
        }

        protected bool IsToTranslate()
        {
            return false;
        }

        public override string ToString()
        {
            return this.Text;
        }

    }
}
