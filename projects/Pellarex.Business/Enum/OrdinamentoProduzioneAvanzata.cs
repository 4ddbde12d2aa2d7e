namespace Pellarex.Enum
{
    /// <summary>
    /// Sort orders the cost-centre dashboard does not offer (values in the order the code first names
    /// them: no stored number found).
    /// </summary>
    public enum OrdinamentoProduzioneAvanzata
    {
        CodiceArticolo = 0,
        Modello = 1,
    }
}
