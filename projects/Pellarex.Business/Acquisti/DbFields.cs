/*
 * Named constants for report filters. Each member is one shared DbField built when the class is
 * first used, and its text matches the member name, so renaming a member does not change the field
 * it names.
 */
namespace Pellarex.Acquisti
{
    /// <summary>
    /// Fields of the purchasing report views that the reports filter on. A field with suffix 1
    /// holds the upper bound of the range its twin opens.
    /// </summary>
    public static class DbFields
    {
        /// <summary>
        /// Articolo, Flag, IdStatoOrdinePrevisionale, PrezzoLordo, PrezzoNetto, ProgrSconto,
        /// ScontiPartenza and ScontiSuccessivi have no twin with suffix 1 here.
        /// </summary>
        public static readonly DbField Articolo = new DbField("Articolo");

        public static readonly DbField Flag = new DbField("Flag");

        public static readonly DbField IdAnagrafica = new DbField("IdAnagrafica");

        /// <summary>
        /// Pairs with IdAnagrafica: a range from 100 to 200 puts 100 on IdAnagrafica and 200 on
        /// IdAnagrafica1.
        /// </summary>
        public static readonly DbField IdAnagrafica1 = new DbField("IdAnagrafica1");

        public static readonly DbField IdLingua = new DbField("IdLingua");

        public static readonly DbField IdLingua1 = new DbField("IdLingua1");

        public static readonly DbField IdStatoOrdinePrevisionale = new DbField("IdStatoOrdinePrevisionale");

        public static readonly DbField IdValuta = new DbField("IdValuta");

        public static readonly DbField IdValuta1 = new DbField("IdValuta1");

        public static readonly DbField IdZonaCommerciale = new DbField("IdZonaCommerciale");

        public static readonly DbField IdZonaCommerciale1 = new DbField("IdZonaCommerciale1");

        public static readonly DbField IdZonaGeografica = new DbField("IdZonaGeografica");

        public static readonly DbField IdZonaGeografica1 = new DbField("IdZonaGeografica1");

        public static readonly DbField Prefisso = new DbField("Prefisso");

        public static readonly DbField Prefisso1 = new DbField("Prefisso1");

        public static readonly DbField PrezzoLordo = new DbField("PrezzoLordo");

        public static readonly DbField PrezzoNetto = new DbField("PrezzoNetto");

        public static readonly DbField ProgrSconto = new DbField("ProgrSconto");

        public static readonly DbField Provincia = new DbField("Provincia");

        public static readonly DbField Provincia1 = new DbField("Provincia1");

        public static readonly DbField Regione = new DbField("Regione");

        public static readonly DbField Regione1 = new DbField("Regione1");

        public static readonly DbField ScontiPartenza = new DbField("ScontiPartenza");

        public static readonly DbField ScontiSuccessivi = new DbField("ScontiSuccessivi");

        /// <summary>
        /// The IdLingua, IdValuta, zone, Prefisso, Provincia, Regione and TipoOrdine fields all
        /// pair the same way.
        /// </summary>
        public static readonly DbField TipoOrdine = new DbField("TipoOrdine");

        public static readonly DbField TipoOrdine1 = new DbField("TipoOrdine1");
    }
}
