/*
 * Int codes 0 to 12, each explicit and consecutive; Nessuno is 0 and therefore the default.
 * Because each number is written out, inserting a member between two others renumbers nothing.
 */
namespace Pellarex.Enum
{
    public enum TipoCorrispettivoAGO
    {
        Nessuno = 0,

        CorrispettivoNormale = 1,

        Scontrino = 2,

        RicevutaFiscale = 3,

        FatturaNormale = 4,

        FatturaFiscale = 5,

        FatturaScontrino = 6,
        SenzaDispositivo = 7,
        RegistratoreTelematico = 8,
        ServizioApettobolloAGE = 9,
        RegistratoreAutomatico = 10,
        RegistratoreDiCassa = 11,
        AltriDispositivi = 12
    }
}
