/*
 * Gives one shared spelling for every property name the manager reacts to, so a test against a
 * name here cannot drift from a hand-typed literal. The values are const, so their text is baked
 * into each consuming assembly when it compiles, and changing one means rebuilding those
 * assemblies too. The constants are kept in ordinal alphabetical order, and nothing in this class
 * checks that a name matches an existing property.
 */
namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle proprietà dell'entità e delle righe del movimento confrontati con e.Property negli eventi del manager. Ogni costante vale il proprio nome.
        /// </summary>
        public static class PropertyNames
        {
            public const string Anno = "Anno";
            public const string Articolo = "Articolo";
            public const string Attributo = "Attributo";
            public const string BaseVariante = "BaseVariante";
            public const string Bollettario = "Bollettario";
            /// <summary>
            /// Causale1 and Causale2 are separate strings, and so are CausaleMagazzino and
            /// CausaleMagazzino2. A comparison against one name of a pair never matches the other.
            /// </summary>
            public const string Causale1 = "Causale1";
            public const string Causale2 = "Causale2";
            public const string CausaleAnalitica = "CausaleAnalitica";
            public const string CausaleAnaliticaCommessa = "CausaleAnaliticaCommessa";
            public const string CausaleMagazzino = "CausaleMagazzino";
            public const string CausaleMagazzino2 = "CausaleMagazzino2";
            public const string Chiusa = "Chiusa";
            /// <summary>
            /// CodCommessa and Commessa are two distinct names. A comparison with one is not
            /// satisfied by a value equal to the other, so code that must react to both has to test
            /// both.
            /// </summary>
            public const string CodCommessa = "CodCommessa";
            public const string CodDivisa = "CodDivisa";
            public const string Commento = "Commento";
            public const string Commessa = "Commessa";
            public const string ContoAnalitico = "ContoAnalitico";
            public const string ContoAnaliticoCOM = "ContoAnaliticoCOM";
            /// <summary>
            /// The four coordinate names are listed as W, X, Y, Z only because of the alphabetical
            /// order of the class.
            /// </summary>
            public const string CoordinataW = "CoordinataW";
            public const string CoordinataX = "CoordinataX";
            public const string CoordinataY = "CoordinataY";
            public const string CoordinataZ = "CoordinataZ";
            public const string DataDocumento = "DataDocumento";
            public const string DataRegistrazione = "DataRegistrazione";
            /// <summary>
            /// Deposito, Deposito1 and Deposito2 are three distinct strings, so matching Deposito
            /// does not cover the numbered ones.
            /// </summary>
            public const string Deposito = "Deposito";
            public const string Deposito1 = "Deposito1";
            public const string Deposito2 = "Deposito2";
            public const string DescrizioneListino = "DescrizioneListino";
            public const string DescrizioneListinoAcquisto = "DescrizioneListinoAcquisto";
            public const string FattoreConversione = "FattoreConversione";
            public const string FineValidita = "FineValidita";
            public const string GeneraMovCdc = "GeneraMovCdc";
            public const string GeneraMovCom = "GeneraMovCom";
            public const string IdAnagrafica = "IdAnagrafica";
            public const string IdDocumento = "IdDocumento";
            /// <summary>
            /// Each listino name has an Acquisto twin: IdListino with IdListinoAcquisto, and
            /// DescrizioneListino with DescrizioneListinoAcquisto. The two names of a pair are
            /// different strings and must be matched separately.
            /// </summary>
            public const string IdListino = "IdListino";
            public const string IdListinoAcquisto = "IdListinoAcquisto";
            public const string IdRiga = "IdRiga";
            public const string ImportoSconto = "ImportoSconto";
            public const string InizioValidita = "InizioValidita";
            public const string Ivato = "Ivato";
            public const string LineaProdotto = "LineaProdotto";
            public const string Lotto = "Lotto";
            public const string Matricola = "Matricola";
            public const string NoMagazzino = "NoMagazzino";
            public const string NrDettaglio = "NrDettaglio";
            public const string NrDettaglioMovimentazione = "NrDettaglioMovimentazione";
            public const string NumeroDocumento = "NumeroDocumento";
            public const string NumeroRiga = "NumeroRiga";
            public const string QtaDettaglio = "QtaDettaglio";
            public const string Quantita = "Quantita";
            public const string QuantitaBase = "QuantitaBase";
            public const string QuantitaNonFatturata = "QuantitaNonFatturata";
            public const string RagioneSociale = "RagioneSociale";
            /// <summary>
            /// Sconto1 to Sconto4 are four numbered names, next to the separate ScontoAValore and
            /// ImportoSconto. None of these strings is a prefix match for another in an equality
            /// test.
            /// </summary>
            public const string Sconto1 = "Sconto1";
            public const string Sconto2 = "Sconto2";
            public const string Sconto3 = "Sconto3";
            public const string Sconto4 = "Sconto4";
            public const string ScontoAValore = "ScontoAValore";
            public const string SottoCommessa = "SottoCommessa";
            /// <summary>
            /// State is the one English name in the list, and it holds exactly the text State,
            /// capital S included.
            /// </summary>
            public const string State = "State";
            public const string TipoListino = "TipoListino";
            public const string TipoRipartizione = "TipoRipartizione";
            public const string TipoRiparto = "TipoRiparto";
            public const string TipologiaAnagrafica = "TipologiaAnagrafica";
            public const string TipologiaDepositoQualita = "TipologiaDepositoQualita";
            public const string UnitaBusiness = "UnitaBusiness";
            public const string UnitaMisura = "UnitaMisura";
            public const string ValoreUnitario = "ValoreUnitario";
            public const string Valuta = "Valuta";
            /// <summary>
            /// Variante1 to Variante5 give five separate names, one per variant slot. No name here
            /// exists for a sixth slot.
            /// </summary>
            public const string Variante1 = "Variante1";
            public const string Variante2 = "Variante2";
            public const string Variante3 = "Variante3";
            public const string Variante4 = "Variante4";
            public const string Variante5 = "Variante5";
        }
    }
}
