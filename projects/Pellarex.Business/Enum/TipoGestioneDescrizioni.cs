/*
 * The first five members take implicit values 0 to 4; Lingua and SoloLinguaPredefinita continue
 * explicitly at 5 and 6.
 */
namespace Pellarex.Enum
{
    public enum TipoGestioneDescrizioni
    {
        Nessuno,

        PelderoInAggiunta,

        PelderoInSostituzione,

        DocumentiInAggiunta,

        /// <summary>
        /// A member inserted above this one would push this member to 5, the same value as Lingua.
        /// </summary>
        DocumentiInSostituzione,
        Lingua = 5,
        SoloLinguaPredefinita = 6,
    }
}
