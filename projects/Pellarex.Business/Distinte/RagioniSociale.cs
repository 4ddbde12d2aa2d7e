/*
 * Holds four string values, aRagSoc1 through aRagSoc4, in a class visible only within its
 * assembly.
 */
namespace Pellarex.Distinte
{
    class RagioniSociale
    {
        public string aRagSoc1 { get; set; }
        public string aRagSoc2 { get; set; }
        public string aRagSoc3 { get; set; }
        public string aRagSoc4 { get; set; }

        /// <summary>
        /// Starts all four at string.Empty, so a new instance holds no null until a caller assigns
        /// one.
        /// </summary>
        public RagioniSociale()
        {
            aRagSoc1 = string.Empty;
            aRagSoc2 = string.Empty;
            aRagSoc3 = string.Empty;
            aRagSoc4 = string.Empty;
        }
    }
}
