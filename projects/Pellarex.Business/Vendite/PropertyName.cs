namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the intervention and ticket members of the sales entities. Each value is used both
    /// as the column name of the Column attribute and as the property name of the change
    /// notifications, so it is the name of the property it stands for; where the column differs
    /// from the property (CODCLASSE, GRUPPO, DATAINIZIO ...) the value is the column name.
    /// </summary>
    public static class PropertyName
    {
        public const string IDDOCUMENTO = "IdDocumento";
        public const string CLASSEINTERVENTO = "ClasseIntervento";
        public const string CODCLASSE = "CodClasse";
        public const string CODFORNITURA = "CodFornitura";
        public const string DIRITTOCHIAMATA = "DirittoChiamata";
        public const string TIPOSPESEVIAGGIO = "TipoSpeseViaggio";
        public const string DATAINIZIOANDATA = "DataInizioAndata";
        public const string DATAFINEANDATA = "DataFineAndata";
        public const string OREANDATADAFATTURARE = "OreAndataDaFatturare";
        public const string KMANDATADAFATTURARE = "KMAndataDaFatturare";
        public const string DATAINIZIORITORNO = "DataInizioRitorno";
        public const string DATAFINERITORNO = "DataFineRitorno";
        public const string OreRitornoDaFatturare = "OreRitornoDaFatturare";
        public const string KMRitornoDaFatturare = "KMRitornoDaFatturare";
        public const string DURATAINTERVENTO = "DurataIntervento";
        public const string DATAINIZIODURATAINTERVENTO = "DataInizioDurataIntervento";
        public const string DATAFINEDURATAINTERVENTO = "DataFineDurataIntervento";
        public const string OREDURATAINTERVENTODAFATTURARE = "OreDurataInterventoDaFatturare";
        public const string ORA_INIZIO_ANDATA = "OraInizioAndata";
        public const string ORA_FINE_ANDATA = "OraFineAndata";
        public const string ORA_INIZIO_RITORNO = "OraInizioRitorno";
        public const string ORA_FINE_RITORNO = "OraFineRitorno";
        public const string ORA_INIZIO_DURATA_INTERVENTO = "OraInizioDurataIntervento";
        public const string ORA_FINE_DURATA_INTERVENTO = "OraFineDurataIntervento";

        public const string TIPOSERVIZIO = "TipoServizio";
        public const string LINKIDTICKET = "LinkIdTicket";

        public const string IDRIGA = "IdRiga";
        public const string NR_RIGA = "NrRiga";
        public const string ID_TICKET = "IdTicket";
        public const string DATA_INSERIMENTO = "DataInserimento";
        public const string TITOLO = "Titolo";
        public const string OPERATORE = "Operatore";
        public const string GRUPPO = "Gruppo";
        public const string GRUPPOCRM = "GruppoCRM";
        public const string STATOTICKET = "StatoTicket";
        public const string TIPOLOGIATICKET = "TipologiaTicket";
        public const string DATAINIZIO = "DataInizio";
        public const string DATAFINE = "DataFine";
        public const string ORAINIZIO = "OraInizio";
        public const string ORAFINE = "OraFine";
        public const string OREDURATATICKET = "OreDurataTicket";

        public const string PROTOCOLLO = "Protocollo";
        public const string TIPO_ANAGRAFICA = "TipoAnagrafica";
        public const string SEZIONALEIVA = "SezionaleIva";
        public const string AGENTI = "DettaglioAgentiEDI";
    }
}
