/*
 * String keys for the actions of the asset managers. Each value equals its constant's name. Const
 * values are copied into callers at compile time, so changing one takes effect only in code that
 * is rebuilt.
 */
namespace Pellarex.Cespiti
{
    /// <summary>
    /// Nomi delle azioni dei gestori dei cespiti.
    /// </summary>
    public static class ActionKey
    {
        /// <summary>
        /// The three CM keys differ only in their last word.
        /// </summary>
        public const string CMModificaRigaFiscale = "CMModificaRigaFiscale";

        public const string CMModificaRigaFinanziaria = "CMModificaRigaFinanziaria";

        public const string CMModificaRigaCivilistiche = "CMModificaRigaCivilistiche";

        public const string Esaurisci = "Esaurisci";

        public const string Integrale = "Integrale";

        public const string AzzeraQuote = "AzzeraQuote";

        public const string Save = "Save";

        public const string Copia = "Copia";

        public const string Sospendi = "Sospendi";

        public const string Refresh = "Refresh";

        public const string Cancel = "Cancel";

        public const string Clean = "Clean";

        public const string ContabilizzaQuote = "ContabilizzaQuote";
    }
}
