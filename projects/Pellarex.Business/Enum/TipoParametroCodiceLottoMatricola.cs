/*
 * Int codes 0 to 10 with no gaps; Nessuno (0) is the default. Each value is explicit, so inserting
 * a member renumbers nothing.
 */
namespace Pellarex.Enum
{
    public enum TipoParametroCodiceLottoMatricola
    {
        Nessuno = 0,

        Anno = 1,

        CodiceArticolo = 2,

        DataApplicazione = 3,

        DataCarico = 4,

        Progressivo = 5,
        ParametroDetailArticolo = 6,
        DataInserimento = 7,
        DataRegistrazione = 8,
        Documento = 9,
        NumeroLottoMatricolaProposta = 10,
    }
}
