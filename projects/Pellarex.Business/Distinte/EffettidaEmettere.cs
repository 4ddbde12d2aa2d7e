namespace Pellarex.Distinte
{
    /// <summary>
    /// Which bills the effects reports consider (ConsideraEffetti), by whether they are already
    /// assigned to a bill list (distinta). It is sent to the report as a location parameter.
    /// </summary>
    public enum EffettidaEmettere
    {
        /// <summary>
        /// Every bill, assigned or not (the default, sent as 0).
        /// </summary>
        None = 0,

        /// <summary>
        /// Only the bills not yet assigned to a bill list.
        /// </summary>
        NonHaCreatoDistinta = 1,

        /// <summary>
        /// Only the bills already assigned to a bill list.
        /// </summary>
        HaCreatoDistinta = 2,

        SoloEffetti = 3,

        EscludiEffetti = 4,

        TuttoIlPortafoglioEffetti = 5,
    }
}
