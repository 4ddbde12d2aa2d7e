namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; code parameters run 1 to 5, with Progressivo last.
    /// </summary>
    public enum TipoParametroCodiceLottoMatricola
    {
        Nessuno = 0,

        Anno = 1,

        CodiceArticolo = 2,

        DataApplicazione = 3,

        DataCarico = 4,

        Progressivo = 5,
        DataAttuale = 6,
        ParametroDetailArticolo = 7,
        DataInserimento = 8,
        DataRegistrazione = 9,
        Documento = 10,
        NumeroLottoMatricolaProposta = 11,
    }
}
