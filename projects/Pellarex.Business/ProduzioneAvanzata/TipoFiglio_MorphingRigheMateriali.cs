namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Child kinds of the material rows morphed from the orders to subcontractors and suppliers
    /// that the production progress check compares with the rows' TipoFiglio (in order first met).
    /// </summary>
    public enum TipoFiglio_MorphingRigheMateriali
    {
        DistintaFigli,
        DistintaFigliMistiAObico,
        DistintaFigliMistiEObico,
        DistintaFigliRifRigheUtilizzo
    }
}
