namespace Pellarex.Vendite
{
    /// <summary>
    /// Messages of the document-generating wizards, as the packing list wizard writes them.
    /// </summary>
    public static class StdMessages
    {
        public const string ATTENZIONE = "Attenzione";
        public const string CAMPO_NON_EDITABILE = "Campo non editabile";
        public const string MAGAZZINO_DA_AGGIORNARE = "Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.";
    }
}
