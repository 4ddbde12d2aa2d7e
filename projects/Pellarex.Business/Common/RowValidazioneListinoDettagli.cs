using System;

namespace Pellarex.Common
{

    /// <summary>
    /// Classe di dettaglio della singola regola di validazione, con
    /// predicato e messaggio.
    /// </summary>
    public class RowValidationDettagli<T> : IRowValidationDettagli
    {
        /// <summary>
        /// Predicato di verifica.
        /// </summary>
        public Predicate<T> Predicate { get; set; }

        /// <summary>
        /// Messaggio di verifica.
        /// </summary>
        public Func<T, Pellarex.EstroAF.MessageItem> Message { get; set; }

        bool IRowValidationDettagli.Evaluate(RigaDocumentoDettagliata row)
        {
            // The row is cast through object to T, so a row that is not a T throws
            // InvalidCastException; a rule only fits rows of its own type.
            return this.Predicate((T)(object)row);
        }

        Pellarex.EstroAF.MessageItem IRowValidationDettagli.GetMessage(RigaDocumentoDettagliata row)
        {
            return this.Message((T)(object)row);
        }
    }

    /// <summary>
    /// Classe di gestione delle regole
    /// di validazione di una riga Documento dettagliata.
    /// </summary>
    public class RowValidationsDettagli
    {
        private System.Collections.Generic.List<IRowValidationDettagli> mList = new System.Collections.Generic.List<IRowValidationDettagli>();

        /// <summary>
        /// Returns the held list itself, not a copy, so changes made through it change the rules
        /// held here.
        /// </summary>
        internal System.Collections.Generic.IList<IRowValidationDettagli> List { get { return this.mList; } }

        /// <summary>
        /// Metodo di aggiunta di una regola di validazione.
        /// </summary>
        public void Add(IRowValidationDettagli rule)
        {
            // No null or duplicate check: the same rule added twice is kept twice.
            mList.Add(rule);
        }
    }
}
