namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Pairs a command for the card with its report template.
    /// </summary>
    public class CardClientParam
    {
        /// <summary>
        /// Comando da eseguire sulla scheda
        /// </summary>
        public CardAction CardAction { get; set; }

        /// <summary>
        /// Nome del report da usare
        /// </summary>
        public string TemplateName { get; set; }
    }
}
