namespace Pellarex.Acquisti
{
    /// <summary>
    /// Fields of the purchasing report views that the reports filter on. A field with suffix 1
    /// holds the upper bound of the range its twin opens.
    /// </summary>
    public static class DbFields
    {
        public static readonly DbField Agente2 = new DbField("Agente2");

        public static readonly DbField Anno = new DbField("Anno");

        public static readonly DbField AreaManager = new DbField("AreaManager");

        public static readonly DbField Articolo = new DbField("Articolo");

        public static readonly DbField DataConsegna = new DbField("DataConsegna");

        public static readonly DbField DataDocumento = new DbField("DataDocumento");

        public static readonly DbField DataRegistrazione = new DbField("DataRegistrazione");

        public static readonly DbField DataScadenza = new DbField("DataScadenza");

        public static readonly DbField DataUltimaConsegna = new DbField("DataUltimaConsegna");

        public static readonly DbField Esercizio = new DbField("Esercizio");

        public static readonly DbField Famiglia = new DbField("Famiglia");

        public static readonly DbField Famiglia1 = new DbField("Famiglia1");

        public static readonly DbField FlRiservato = new DbField("FlRiservato");

        public static readonly DbField Flag = new DbField("Flag");

        public static readonly DbField Gruppo = new DbField("Gruppo");

        public static readonly DbField Gruppo1 = new DbField("Gruppo1");

        public static readonly DbField IdAnagrafica = new DbField("IdAnagrafica");

        public static readonly DbField IdAnagrafica1 = new DbField("IdAnagrafica1");

        public static readonly DbField IdData = new DbField("IdData");

        public static readonly DbField IdData1 = new DbField("IdData1");

        public static readonly DbField IdLingua = new DbField("IdLingua");

        public static readonly DbField IdLingua1 = new DbField("IdLingua1");

        public static readonly DbField IdStatoOrdinePrevisionale = new DbField("IdStatoOrdinePrevisionale");

        public static readonly DbField IdValuta = new DbField("IdValuta");

        public static readonly DbField IdValuta1 = new DbField("IdValuta1");

        public static readonly DbField IdZonaCommerciale = new DbField("IdZonaCommerciale");

        public static readonly DbField IdZonaCommerciale1 = new DbField("IdZonaCommerciale1");

        public static readonly DbField IdZonaGeografica = new DbField("IdZonaGeografica");

        public static readonly DbField IdZonaGeografica1 = new DbField("IdZonaGeografica1");

        public static readonly DbField Marca = new DbField("Marca");

        public static readonly DbField Marca1 = new DbField("Marca1");

        public static readonly DbField NumeroDocumento = new DbField("NumeroDocumento");

        public static readonly DbField NumeroDocumento1 = new DbField("NumeroDocumento1");

        public static readonly DbField NumeroSeriale = new DbField("NumeroSeriale");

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

        public static readonly DbField SerialeFornitore = new DbField("SerialeFornitore");

        public static readonly DbField SottoGruppo = new DbField("SottoGruppo");

        public static readonly DbField SottoGruppo1 = new DbField("SottoGruppo1");

        public static readonly DbField StatoOrdine = new DbField("StatoOrdine");

        public static readonly DbField StatoRiga = new DbField("StatoRiga");

        public static readonly DbField StatoRiordino = new DbField("StatoRiordino");

        public static readonly DbField TipoOrdine = new DbField("TipoOrdine");

        public static readonly DbField TipoOrdine1 = new DbField("TipoOrdine1");

        public static readonly DbField Uguale = new DbField("Uguale");
    }
}
