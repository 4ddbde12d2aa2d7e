namespace Pellarex.Enum
{
    /// <summary>
    /// Porta seriale della cassa. Il nome del membro è il nome della porta passato al driver
    /// della stampante fiscale (GestioneCassaRCH: ECRPortCOM = portaCOMCassa.ToString()).
    /// </summary>
    public enum PortaCOMCassa
    {
        Nessuna = 0,

        COM1 = 1,

        COM2 = 2,

        COM3 = 3,

        COM4 = 4
    }
}
