/*
 * Constants are reached by their full path; for example,
 * MetaData.BusinessObjects.ElencoOrdiniFornitoreReport.StatoOrdine.Name gives "StatoOrdine".
 * Because they are const, the values are compiled into every caller, so changing one requires the
 * callers to be rebuilt.
 */
namespace Pellarex.Acquisti
{
    /// <summary>
    /// Member names of the purchasing report entities, one class per entity (named without the
    /// Entity suffix) and one per member. Name is the name of the property: the entities raise
    /// their change notifications and name their report parameters with it.
    /// </summary>
    public static class MetaData
    {
        /// <summary>
        /// The single grouping level above the report classes; every report class sits directly
        /// under it.
        /// </summary>
        public static class BusinessObjects
        {
            /// <summary>
            /// Each report declares its own StatoMagazzino class, so the four copies are separate
            /// constants that happen to share the same text.
            /// </summary>
            public static class ElencoDDTRicevutiDaClienteReport
            {
                public static class StatoMagazzino
                {
                    public const string Name = "StatoMagazzino";
                }
            }

            /// <summary>
            /// SoloDocumentiAperti and SoloRigheAperte appear here and again under
            /// ElencoOrdiniFornitoreReport, with identical values.
            /// </summary>
            public static class ElencoDDTRicevutoReport
            {
                public static class StatoMagazzino
                {
                    public const string Name = "StatoMagazzino";
                }

                public static class SoloDocumentiAperti
                {
                    public const string Name = "SoloDocumentiAperti";
                }

                public static class SoloRigheAperte
                {
                    public const string Name = "SoloRigheAperte";
                }
            }

            /// <summary>
            /// The only report here with no Stato member.
            /// </summary>
            public static class ElencoDocumentiRicevutiReport
            {
                public static class Categoria
                {
                    public const string Name = "Categoria";
                }

                public static class CausaleAnalitica
                {
                    public const string Name = "CausaleAnalitica";
                }

                public static class Commessa
                {
                    public const string Name = "Commessa";
                }

                public static class Sottocommessa
                {
                    public const string Name = "Sottocommessa";
                }
            }

            /// <summary>
            /// ElencoFattureRicevuteReport and ElencoNoteDiCreditoRicevuteReport declare the same
            /// two members with the same values.
            /// </summary>
            public static class ElencoFattureRicevuteReport
            {
                public static class StatoRegistrazione
                {
                    public const string Name = "StatoRegistrazione";
                }

                public static class StatoMagazzino
                {
                    public const string Name = "StatoMagazzino";
                }
            }

            public static class ElencoNoteDiCreditoRicevuteReport
            {
                public static class StatoRegistrazione
                {
                    public const string Name = "StatoRegistrazione";
                }

                public static class StatoMagazzino
                {
                    public const string Name = "StatoMagazzino";
                }
            }

            /// <summary>
            /// The largest group, with five members; StatoEmissione and StatoOrdine appear under no
            /// other report.
            /// </summary>
            public static class ElencoOrdiniFornitoreReport
            {
                public static class StatoEmissione
                {
                    public const string Name = "StatoEmissione";
                }

                public static class StatoRegistrazione
                {
                    public const string Name = "StatoRegistrazione";
                }

                public static class SoloDocumentiAperti
                {
                    public const string Name = "SoloDocumentiAperti";
                }

                public static class SoloRigheAperte
                {
                    public const string Name = "SoloRigheAperte";
                }

                public static class StatoOrdine
                {
                    public const string Name = "StatoOrdine";
                }
            }
        }
    }
}
