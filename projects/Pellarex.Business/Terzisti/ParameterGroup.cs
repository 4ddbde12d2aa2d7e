namespace Pellarex.Terzisti
{
    /// <summary>
    /// Groups of the data parameters of the Terzisti wizards.
    /// </summary>
    public static class ParameterGroup
    {
        /// <summary>
        /// The filters read at the Filtri step.
        /// </summary>
        public const string PARAM_GROUP_FILTRI = "Filtri";
    }
}
