namespace Pellarex.Vendite
{
    /// <summary>
    /// Short serialization names (DataMember Name) of the intervention members: C for
    /// CodaInterventi, II for ImpostazioniIntervento, RVI for RigaDocumentoIntervento, T for
    /// RigaInterventiTicket. Each value is the name itself, so it is unique within its class.
    /// </summary>
    public static class PropertyDataMember
    {
        public const string C1 = "C1";
        public const string C2 = "C2";

        public const string II01 = "II01";
        public const string II02 = "II02";
        public const string II03 = "II03";
        public const string II04 = "II04";
        public const string II05 = "II05";
        public const string II06 = "II06";
        public const string II07 = "II07";

        public const string RVI01 = "RVI01";
        public const string RVI03 = "RVI03";

        public const string T1 = "T1";
        public const string T2 = "T2";
        public const string T3 = "T3";
        public const string T4 = "T4";
    }
}
