/*
 * Five integer-coded options: Nessuno is 0, then Testa and Righe variants for PA and B2B.
 */
namespace Pellarex.Servizi {
    public enum TipoPersonalizzazioneFattElettronica {
        Nessuno =0,
        TestaPA = 1,
        RighePA = 2,
        TestaB2B = 3,
        RigheB2B = 4
    }
}
