namespace Pellarex.Enum
{
    /// <summary>
    /// Origin of a bill of materials (PRDDistintaTesta.Provenienza).
    /// </summary>
    public enum ProvenienzaProduttiva
    {
        EMS = 0,

        Distinta = 1,
    }
}
