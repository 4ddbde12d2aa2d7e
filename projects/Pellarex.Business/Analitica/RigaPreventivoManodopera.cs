namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the members of the labour rows of an estimate (RigaMovimentoAnaliticoPreventivoManodopera)
    /// as the estimate screens compare them with the edited property.
    /// </summary>
    public static class RigaPreventivoManodopera
    {
        public const string RicavoVBProperty = "RicavoVB";
    }
}
