/*
 * Gathers every parameter that the movement-detail handling receives for a single document row.
 * These cover the document identity and family, the article, quantities and units of measure, two
 * causale/deposito pairs, lot and serial-number options, variants, origin flags and
 * availability-display options. Three computed properties combine the lot, serial-number and
 * location flags. GetTableNameDettaglioRighe and Pk turn TipoFamiglia, plus TipoDocumento for
 * Magazzino, into a detail table name and the matching key column name. Both return an empty
 * string for families they do not handle, so callers must check for that.
 */
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDettagliGenerazioneRapportiCollaudo : ParametriDettagli
    {
        /// <summary>
        /// Three separate lists hold the movement details, the fulfilment details and the
        /// replacement movement details.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set; }
        [DataMember]
        public List<RigaDettaglioEvasioneCommon> DettagliEvasione { get; set; }
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneSostituzione { get; set; }
        [DataMember]
        public bool IsReadOnly { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }
        [DataMember]
        public int IdDocumentoCollegato { get; set; }
        [DataMember]
        public int IdRigaDocumentoCollegata { get; set; }
        [DataMember]
        public TipologiaDocumento TipoDocumentoCollegato { get; set; }
        [DataMember]
        public int IdDocumento { get; set; }
        [DataMember]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        public DateTime DataDocumento { get; set; }
        [DataMember]
        public DateTime DataPresuntaConsegna { get; set; }
        [DataMember]
        public int IdRiga { get; set; }
        [DataMember]
        public string Articolo { get; set; }
        [DataMember]
        public bool FattoreConversioneVariabile { get; set; }
        /// <summary>
        /// Quantita is paired with UnitaMisura, and QuantitaBase with UnitaMisuraBase.
        /// </summary>
        [DataMember]
        public decimal FattoreConversione { get; set; }
        [DataMember]
        public decimal Quantita { get; set; }

        [DataMember]
        public decimal QuantitaBase { get; set; }
        [DataMember]
        public string UnitaMisura { get; set; }
        [DataMember]
        public string UnitaMisuraBase { get; set; }
        [DataMember]
        public decimal ValoreUnitario { get; set; }
        [DataMember]
        public string Causale1 { get; set; }
        /// <summary>
        /// The flags prefixed Causale1_ and Deposito1_ describe the first causale and deposito. The
        /// Causale2_/Deposito2_ group below mirrors them for the second pair, but has no
        /// MovimentoAValore or ResoCliente flag.
        /// </summary>
        [DataMember]
        public bool Causale1_MovimentoDaDepositoADeposito { get; set; }
        [DataMember]
        public Segno Causale1_FlagQtaDisponibile { get; set; }
        [DataMember]
        public bool Causale1_MovimentoAValore { get; set; }
        [DataMember]
        public bool Causale1_ResoCliente { get; set; }

        [DataMember]
        public string Deposito1 { get; set; }
        [DataMember]
        public bool Deposito1_GestisceUbicazioni { get; set; }
        [DataMember]
        public short Deposito1_NumeroCoordinate { get; set; }
        [DataMember]
        public bool Deposito1_UbicazioniFacoltative { get; set; }
        
        [DataMember]
        public string Causale2 { get; set; }
        [DataMember]
        public bool Causale2_MovimentoDaDepositoADeposito { get; set; }
        [DataMember]
        public Segno Causale2_FlagQtaDisponibile { get; set; }

        [DataMember]
        public string Deposito2 { get; set; }
        [DataMember]
        public bool Deposito2_GestisceUbicazioni { get; set; }
        [DataMember]
        public short Deposito2_NumeroCoordinate { get; set; }
        [DataMember]
        public bool Deposito2_UbicazioniFacoltative { get; set; }
        
        /// <summary>
        /// Lot options. GestitoLotti is one of the two inputs to GestitoDettagli.
        /// </summary>
        [DataMember]
        public bool GestitoLotti { get; set; }
        [DataMember]
        public bool LottiAutomatici { get; set; }
        [DataMember]
        public bool LottiCaricoAutomatico { get; set; }
        [DataMember]
        public bool LottiScaricoAutomatico { get; set; }
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio { get; set; }
        [DataMember]
        public string ClasseNumerazioneLotti { get; set; }
        
        /// <summary>
        /// Serial-number options. GestitoMatricole is the other input to GestitoDettagli.
        /// </summary>
        [DataMember]
        public bool GestitoMatricole { get; set; }
        [DataMember]
        public bool MatricoleAutomatiche { get; set; }
        [DataMember]
        public bool MatricoleCaricoAutomatico { get; set; }
        [DataMember]
        public bool MatricoleScaricoAutomatico { get; set; }
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }
        [DataMember]
        public string ClasseNumerazioneMatricole { get; set; }
        [DataMember]
        public bool MatricolaEsterna { get; set; }
        [DataMember]
        public bool MatricolaEsternaObbligatoria { get; set; }

        [DataMember]
        public bool GestitoVarianti { get; set; }
        [DataMember]
        public short NumeroVarianti { get; set; }

        /// <summary>
        /// These flags record where the call came from.
        /// </summary>
        [DataMember]
        public bool FromMorphing { get; set; }
        [DataMember]
        public bool FromMorphingGenerazioneOrdini { get; set; }
        [DataMember]
        public bool FromMorphingTerzistaProduzione { get; set; }
        [DataMember]
        public bool FromMRP { get; set; }
        [DataMember]
        public bool ConsideraDepositoPresso { get; set; }
        [DataMember]
        public decimal QtaUtilizzataTerzista { get; set; }

        [DataMember]
        public bool FromImportazione { get; set; }

        [DataMember]
        public bool DettagliMovimentazioneObbligatori { get; set; }
        [DataMember]
        public bool ScaricaDettagliAutomatici { get; set; }
        [DataMember]
        public bool CaricaDettagliAutomatici { get; set; }
        [DataMember]
        public bool DettaglioFittizio { get; set; }

        [DataMember]
        public int IdFabbisognoProposta { get; set; }

        /// <summary>
        /// True when either lots or serial numbers are managed. For example, GestitoLotti = false
        /// and GestitoMatricole = true give true.
        /// </summary>
        public bool GestitoDettagli => this.GestitoLotti || this.GestitoMatricole;

        /// <summary>
        /// True when either of the two deposits manages locations.
        /// </summary>
        public bool GestisceUbicazioni => this.Deposito1_GestisceUbicazioni || this.Deposito2_GestisceUbicazioni;

        /// <summary>
        /// Combines the two properties above. It is false only when lots, serial numbers and both
        /// deposits' locations are all off.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni => this.GestitoDettagli || this.GestisceUbicazioni;

        /// <summary>
        /// The dettagliDiTesta argument matters only for Produzione, where it picks the head-level
        /// table over the row-level one. The method does not read the DettagliDiTesta property, so
        /// the caller passes the flag.
        /// </summary>
        public string GetTableNameDettaglioRighe(bool dettagliDiTesta)
        {
            switch (this.TipoFamiglia)
            {
                // Offerta and DocumentoGenerico share the same table.
                case TipoFamigliaDocumento.Offerta:
                    return "ATTDocDettaglioMovimentazione";
                case TipoFamigliaDocumento.Ordine:
                    return "PASDocDettaglioMovimentazione";
                // Within Magazzino, Scontrini and PackingList each have their own table, and every
                // other document type uses the general movement table. Example: Magazzino +
                // PackingList gives ATTPackingDettaglioMovimentazione, and Pk then gives IdMovMag.
                case TipoFamigliaDocumento.Magazzino:
                    if (this.TipoDocumento == TipologiaDocumento.Scontrini)
                        return "MAGScontriniDettaglioMovimentazione";
                    else if (this.TipoDocumento == TipologiaDocumento.PackingList)
                        return "ATTPackingDettaglioMovimentazione";
                    return "MAGMovDettaglioMovimentazione";
                case TipoFamigliaDocumento.Produzione:
                    if (dettagliDiTesta)
                        return "PRDDocTesteDettaglioMovimentazione";
                    else
                        return "PRDDocDettaglioMovimentazione";
                // Consegna, Fattura and any unlisted family fall through to the empty-string
                // result.
                case TipoFamigliaDocumento.Consegna:
                    break;
                case TipoFamigliaDocumento.Fattura:
                    break;
                case TipoFamigliaDocumento.DocumentoGenerico:
                    return "ATTDocDettaglioMovimentazione";
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Key column name used with the tables above. Families not listed here, including
        /// Consegna and Fattura, give an empty string.
        /// </summary>
        public string Pk
        {
            // Only Magazzino looks at TipoDocumento here. Scontrini gives IdDoc, and every other
            // Magazzino type, PackingList included, gives IdMovMag.
            get
            {
                switch (this.TipoFamiglia)
                {
                    case TipoFamigliaDocumento.Offerta:
                    case TipoFamigliaDocumento.Ordine:
                    case TipoFamigliaDocumento.Produzione:
                    case TipoFamigliaDocumento.DocumentoGenerico:
                        return "IdDoc";
                    case TipoFamigliaDocumento.Magazzino:
                        return this.TipoDocumento == TipologiaDocumento.Scontrini ? "IdDoc" : "IdMovMag";
                    default:
                        return "";
                }
            }
        }

        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public bool DettagliConfermati { get; set; }
        [DataMember]
        public bool DettagliDiTesta { get; set; }
        [DataMember]
        public bool VisualizzaDisponibile { get; set; }
        [DataMember]
        public bool VisualizzaPresuntoDisponibile { get; set; }
        [DataMember]
        public bool VisualizzaVendibile { get; set; }
        /// <summary>
        /// Chooses the kind of availability check used for automatic unloading.
        /// </summary>
        [DataMember]
        public TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set; }

        /// <summary>
        /// DettagliEvadibili and TabellaDettagliEvadibili are set separately, so the flag and the
        /// table name are not kept in step by this class.
        /// </summary>
        [DataMember]
        public bool DettagliDisponibili { get; set; }
        [DataMember]
        public string TabellaDettagliEvadibili { get; set; }
        [DataMember]
        public bool DettagliEvadibili { get; set; }
        [DataMember]
        public DateTime DataCalcoloDisponibile { get; set; }
        [DataMember]
        public bool FromSalvataggioDocumento { get; set; }
    }
}
