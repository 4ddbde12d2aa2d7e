/*
 * Holds one document row broken down to a single detail: quantities, the Id and text values of
 * lot, serial, coordinates and variants, and a row of generic attribute slots. It is a plain
 * property bag and does no loading, saving or checking of its own. The only logic is in three
 * read-only properties. GestitoDettagli and GestitoDettagliOrUbicazioni combine the management
 * flags, and IsDettaglioFittizio decides from the ids and a few strings whether the detail carries
 * any real identifying value. Callers fill the properties and read these derived values.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Common
{
    public class RigaDocumentoDettagliata
    {
        #region property
        /// <summary>
        /// These four integer keys are only stored here; nothing in this class reads them, so what
        /// they refer to depends on the code that fills them.
        /// </summary>
        public int IdRiga { get; set; }
        public int RigaCollegata { get; set; }
        public int NrDettaglio { get; set; }
        public int NrDettaglioMovimentazione { get; set; }

        public int NumeroRiga { get; set; }
        public string Articolo { get; set; }
        public string UnitaMisura { get; set; }
        public string Causale1 { get; set; }
        public string Causale2 { get; set; }
        public Segno Causale1_FlagQtaDisponibile { get; set; }
        public Segno Causale2_FlagQtaDisponibile { get; set; }
        /// <summary>
        /// Se la causale è Movimento</br>
        ///    definisce se il movimento è da deposito a deposito</br>
        ///    oppure da deposito3 a deposito</br>
        ///    Si userà il dep2 se TRUE, altrimenti il dep 3
        /// </summary>
        public bool Causale1_MovimentoDaDepositoADeposito { get; set; }
        /// <summary>
        /// Same setting as Causale1_MovimentoDaDepositoADeposito, kept separately for Causale2; the
        /// two flags are independent and neither is derived from the other.
        /// </summary>
        public bool Causale2_MovimentoDaDepositoADeposito { get; set; }
        public bool Causale1_MovimentoAValore { get; set; }

        public string Deposito1 { get; set; }
        public string Deposito2 { get; set; }
        /// <summary>
        /// Row and detail quantities, plain and Base, are stored independently; nothing here
        /// converts between them or keeps them consistent.
        /// </summary>
        public decimal QuantitaRiga { get; set; }
        public decimal QuantitaRigaBase { get; set; }
        public decimal QuantitaDettaglio { get; set; }
        public decimal QuantitaDettaglioBase { get; set; }
        /// <summary>
        /// For every Id field below, zero is read as "not set" by IsDettaglioFittizio.
        /// </summary>
        public int IdLotto { get; set; }
        public int IdMatricola { get; set; }
        public int IdCoordinataX { get; set; }
        public int IdCoordinataY { get; set; }
        public int IdCoordinataZ { get; set; }
        public int IdCoordinataW { get; set; }
        public int IdVariante1 { get; set; }
        public int IdVariante2 { get; set; }
        public int IdVariante3 { get; set; }
        public int IdVariante4 { get; set; }
        public int IdVariante5 { get; set; }

        /// <summary>
        /// Of these text values IsDettaglioFittizio checks only Lotto and Matricola;
        /// MatricolaEsterna, Anno, the Coordinata strings and the Variante strings never affect it.
        /// </summary>
        public string Lotto { get; set; }
        public string Matricola { get; set; }
        public string MatricolaEsterna { get; set; }
        public int Anno { get; set; }

        public string CoordinataX { get; set; }
        public string CoordinataY { get; set; }
        public string CoordinataZ { get; set; }
        public string CoordinataW { get; set; }

        public string Variante1 { get; set; }
        public string Variante2 { get; set; }
        public string Variante3 { get; set; }
        public string Variante4 { get; set; }
        public string Variante5 { get; set; }

        /// <summary>
        /// These three are checked by IsDettaglioFittizio with IsNullOrWhiteSpace, so a value of
        /// only spaces counts as empty.
        /// </summary>
        public string Attributo { get; set; }
        public string Commessa { get; set; }
        public string SottoCommessa { get; set; }

        /// <summary>
        /// Each flag is set on its own; nothing here enforces any link between them, for example
        /// between LottiAutomatici and GestitoLotti.
        /// </summary>
        public bool GestitoLotti { get; set; }
        public bool MatricoleAutomatiche { get; set; }
        public bool MatricoleCaricoAutomatico { get; set; }
        public bool MatricoleScaricoAutomatico { get; set; }
        public bool MatricolaEsternaObbligatoria { get; set; }
        public bool GestitoMatricole { get; set; }
        public bool LottiAutomatici { get; set; }
        public bool LottiCaricoAutomatico { get; set; }
        public bool LottiScaricoAutomatico { get; set; }

        public bool GestitoVarianti { get; set; }
        public int NumeroVarianti { get; set; }
        /// <summary>
        /// Derived and read-only: true when either lot or serial management is on, e.g.
        /// GestitoLotti false and GestitoMatricole true gives true.
        /// </summary>
        public bool GestitoDettagli { get { return GestitoLotti || GestitoMatricole; } }

        public bool GestisceUbicazioni { get; set; }
        /// <summary>
        /// Builds on GestitoDettagli, so row-level GestisceUbicazioni alone is enough to make it
        /// true; the per-depot Deposito1_/Deposito2_ flags are not consulted.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni { get { return GestitoDettagli || GestisceUbicazioni; } }

        public int NumeroCoordinate { get; set; }

        /// <summary>
        /// Per-depot location settings, stored apart from the row-level GestisceUbicazioni and
        /// NumeroCoordinate; nothing keeps the two levels in step.
        /// </summary>
        public bool Deposito1_GestisceUbicazioni { get; set; }
        public bool Deposito2_GestisceUbicazioni { get; set; }
        public bool Deposito1_UbicazioniFacoltative { get; set; }
        public bool Deposito2_UbicazioniFacoltative { get; set; }

        public short Deposito1_NumeroCoordinate { get; set; }
        public short Deposito2_NumeroCoordinate { get; set; }

        /// <summary>
        /// Serve per capire se la riga è una riga sostituita da una nuova riga (su tutte le righe diverse dalla prima)
        /// </summary>
        public bool RigaSostituita { get; set; }
        /// <summary>
        /// Serve per capire se la riga documento è stata importata
        /// </summary>
        public bool RigaImportata { get; set; }

        /// <summary>
        /// Definisce se il dettaglio è un dettaglio fittizio
        /// </summary>
        public bool IsDettaglioFittizio
        {
            // Recomputed on every read, so the result follows the current values of the fields it
            // checks.
            get
            {
                // All eleven Id fields must be zero and Lotto, Matricola, Attributo, Commessa and
                // SottoCommessa must be null or blank; e.g. every id 0 but Commessa "C1" gives
                // false. Quantities, Articolo and the Attributo* slots are ignored.
                if (IdLotto == 0 &&
                    IdMatricola == 0 &&
                    IdCoordinataW == 0 &&
                    IdCoordinataX == 0 &&
                    IdCoordinataY == 0 &&
                    IdCoordinataZ == 0 &&
                    IdVariante1 == 0 &&
                    IdVariante2 == 0 &&
                    IdVariante3 == 0 &&
                    IdVariante4 == 0 &&
                    IdVariante5 == 0 &&
                    string.IsNullOrWhiteSpace(Lotto) &&
                    string.IsNullOrWhiteSpace(Matricola) &&
                    string.IsNullOrWhiteSpace(Attributo) &&
                    string.IsNullOrWhiteSpace(Commessa) &&
                    string.IsNullOrWhiteSpace(SottoCommessa))
                    return true;

                // Any non-zero id or non-blank checked string makes the detail real;
                // SoloDettagliFittizi is a separate stored flag and is not computed from this
                // property.
                return false;
            }
        }

        /// <summary>
        /// Serve per definire se ci sono solo dettagli fittizzi su quella riga (da usarsi alla fine)
        /// </summary>
        public bool SoloDettagliFittizi { get; set; }

        /// <summary>
        /// Serve per definire se sulla riga si sono eseguite operazioni (per gestire un'ottimizzazione sulla utility)
        /// </summary>
        public EntityState State { get; set; }

        /// <summary>
        /// Definisce se la riga è da fatturare; servirebbe a sbloccare operazioni out da out sui PDC
        /// </summary>
        public bool DaFatturare { get; set; }

        //Attributi
        public string AttributoText1 { get; set; }
        public string AttributoText2 { get; set; }
        public string AttributoText3 { get; set; }
        public string AttributoText4 { get; set; }
        public string AttributoText5 { get; set; }
        public string AttributoText6 { get; set; }
        public string AttributoText7 { get; set; }
        public string AttributoText8 { get; set; }
        public string AttributoText9 { get; set; }
        public string AttributoText10 { get; set; }
        /// <summary>
        /// Numeric attribute slots start at 0 when never assigned.
        /// </summary>
        public decimal AttributoNum1 { get; set; }
        public decimal AttributoNum2 { get; set; }
        public decimal AttributoNum3 { get; set; }
        public decimal AttributoNum4 { get; set; }
        public decimal AttributoNum5 { get; set; }
        /// <summary>
        /// Date slots are structs, so an unassigned one holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AttributoDate1 { get; set; }
        public DateTime AttributoDate2 { get; set; }
        public DateTime AttributoDate3 { get; set; }
        public DateTime AttributoDate4 { get; set; }
        public DateTime AttributoDate5 { get; set; }
        /// <summary>
        /// Boolean slots start false when never assigned.
        /// </summary>
        public bool AttributoBool1 { get; set; }
        public bool AttributoBool2 { get; set; }
        public bool AttributoBool3 { get; set; }
        public bool AttributoBool4 { get; set; }
        public bool AttributoBool5 { get; set; }
        public bool AttributoBool6 { get; set; }
        public bool AttributoBool7 { get; set; }
        public bool AttributoBool8 { get; set; }
        public bool AttributoBool9 { get; set; }
        public bool AttributoBool10 { get; set; }
        #endregion property

        #region Metodi
        /// <summary>
        /// Sets nothing, so every property starts at its default (0, null, false,
        /// DateTime.MinValue); a fresh instance therefore reports IsDettaglioFittizio true until an
        /// id or checked string is filled.
        /// </summary>
        public RigaDocumentoDettagliata()
        {

        }
        #endregion Metodi
    }
}
