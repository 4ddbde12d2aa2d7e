/*
 * Carries, as DataContract members, the data needed to handle the movement details of one document
 * row. It holds the detail lists, the row's document and quantity data, the flags of two causali
 * and two deposits, and the lot, serial, variant, From and inspection settings. Three read-only
 * properties are not serialized; they combine the lot, serial and location flags.
 * GetTableNameDettaglioRighe and Pk derive a table name and its key column from TipoFamiglia, and
 * for Magazzino from TipoDocumento too, so set those before reading either. No constructor is
 * declared, so every list declared here starts null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDettaglioMovimentazioneBase))]
    public class ParametriDettagli : GenericParamEntity
    {
        /// <summary>
        /// DettagliMovimentazione and DettagliMovimentazioneSostituzione share one element type,
        /// which the KnownType attribute also names. DettagliEvasione uses
        /// RigaDettaglioEvasioneCommon instead.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione { get; set;}

        [DataMember]
        public List<RigaDettaglioEvasioneCommon> DettagliEvasione { get; set;}

        [DataMember]
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazioneSostituzione { get; set; }

        [DataMember]
        public bool IsRigaDocumentoImportata { get; set;}

        [DataMember]
        public bool IsReadOnly { get; set;}

        #region Riporti riga documento

        /// <summary>
        /// TipoFamiglia picks the branch in GetTableNameDettaglioRighe and Pk. Within both,
        /// TipoDocumento is read only for Magazzino.
        /// </summary>
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set;}

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set;}

        [DataMember]
        public int IdDocumentoCollegato { get; set;}

        [DataMember]
        public int IdRigaDocumentoCollegata { get; set;}

        [DataMember]
        public TipologiaDocumento TipoDocumentoCollegato { get; set;}

        [DataMember]
        public int IdDocumento { get; set;}

        [DataMember]
        public DateTime DataRegistrazione { get; set;}

        [DataMember]
        public DateTime DataDocumento { get; set;}

        [DataMember]
        public DateTime DataPresuntaConsegna { get; set;}

        [DataMember]
        public int IdRiga { get; set;}

        [DataMember]
        public string Articolo { get; set;}

        /// <summary>
        /// FattoreConversione, the two quantities and the two units are stored side by side.
        /// Nothing here derives QuantitaBase from Quantita or checks one against the others.
        /// </summary>
        [DataMember]
        public bool FattoreConversioneVariabile { get; set;}

        [DataMember]
        public decimal FattoreConversione { get; set;}

        [DataMember]
        public decimal Quantita { get; set;}

        [DataMember]
        public decimal QuantitaBase { get; set;}

        [DataMember]
        public string UnitaMisura { get; set;}

        [DataMember]
        public string UnitaMisuraBase { get; set;}

        [DataMember]
        public decimal ValoreUnitario { get; set;}

        #region Causale 1

        /// <summary>
        /// The Causale1_ fields sit beside the Causale1 code, and the deposit and Causale2 groups
        /// below follow the same pattern. This class does not keep those fields in step with their
        /// codes.
        /// </summary>
        [DataMember]
        public string Causale1 { get; set;}

        [DataMember]
        public bool Causale1_MovimentoDaDepositoADeposito { get; set;}

        [DataMember]
        public Segno Causale1_FlagQtaDisponibile { get; set;}

        [DataMember]
        public bool Causale1_MovimentoAValore { get; set;}
        
        /// <summary>
        /// Se true si tratta di un reso cliente
        /// </summary>
        [DataMember]
        public bool Causale1_ResoCliente { get; set;}

        #endregion

        #region Deposito 1

        [DataMember]
        public string Deposito1 { get; set;}

        /// <summary>
        /// Read by GestisceUbicazioni together with Deposito2_GestisceUbicazioni.
        /// </summary>
        [DataMember]
        public bool Deposito1_GestisceUbicazioni { get; set;}

        [DataMember]
        public short Deposito1_NumeroCoordinate { get; set;}

        [DataMember]
        public bool Deposito1_UbicazioniFacoltative { get; set;}

        #endregion

        #region Causale 2

        /// <summary>
        /// The Causale2 group has only the deposit-to-deposit and available-quantity flags, not the
        /// MovimentoAValore or ResoCliente flags of Causale1.
        /// </summary>
        [DataMember]
        public string Causale2 { get; set;}

        [DataMember]
        public bool Causale2_MovimentoDaDepositoADeposito { get; set;}

        [DataMember]
        public Segno Causale2_FlagQtaDisponibile { get; set;}

        #endregion

        #region Deposito 2

        [DataMember]
        public string Deposito2 { get; set;}

        /// <summary>
        /// Second input of GestisceUbicazioni; true here alone is enough to make that property
        /// true.
        /// </summary>
        [DataMember]
        public bool Deposito2_GestisceUbicazioni { get; set;}

        [DataMember]
        public short Deposito2_NumeroCoordinate { get; set;}

        [DataMember]
        public bool Deposito2_UbicazioniFacoltative { get; set;}

        #endregion

        /// <summary>
        /// GestitoLotti and GestitoMatricole below are the two inputs of GestitoDettagli.
        /// </summary>
        [DataMember]
        public bool GestitoLotti { get; set;}

        [DataMember]
        public bool LottiAutomatici { get; set;}

        [DataMember]
        public bool LottiCaricoAutomatico { get; set;}

        [DataMember]
        public bool LottiScaricoAutomatico { get; set;}

        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio { get; set;}

        [DataMember]
        public string ClasseNumerazioneLotti { get; set;}

        [DataMember]
        public bool GestitoMatricole { get; set;}

        [DataMember]
        public bool MatricoleAutomatiche { get; set;}

        [DataMember]
        public bool MatricoleCaricoAutomatico { get; set;}

        [DataMember]
        public bool MatricoleScaricoAutomatico { get; set;}

        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set;}

        [DataMember]
        public string ClasseNumerazioneMatricole { get; set;}

        [DataMember]
        public bool MatricolaEsterna { get; set;}

        [DataMember]
        public bool MatricolaEsternaObbligatoria { get; set;}

        [DataMember]
        public bool GestitoVarianti { get; set;}

        [DataMember]
        public short NumeroVarianti { get; set;}

        /// <summary>
        /// The From flags are independent booleans, and nothing in this class stops several from
        /// being true together.
        /// </summary>
        [DataMember]
        public bool FromMorphing { get; set;}

        [DataMember]
        public bool FromMorphingGenerazioneOrdini { get; set;}

        [DataMember]
        public bool FromMorphingTerzistaProduzione { get; set;}

        [DataMember]
        public bool FromVersamentoProduzione { get; set;}

        [DataMember]
        public bool FromMRP { get; set;}

        [DataMember]
        public bool ConsideraDepositoPresso { get; set; }

        [DataMember]
        public decimal QtaUtilizzataTerzista { get; set; }

        [DataMember]
        public bool FromImportazione { get; set; }

        [DataMember]
        public bool FromRiordinoSottoScorta { get; set; }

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

        [DataMember]
        public int NrDettaglio { get; set; }

        [DataMember]
        public int NrDettaglioMov { get; set; }

        /// <summary>
        /// The LivelloIspezione_ fields sit beside the LivelloIspezione code. Percentages are
        /// decimals and counts are ints, with no range check here.
        /// </summary>
        [DataMember]
        public string LivelloIspezione { get; set; }

        [DataMember]
        public int LivelloIspezione_GradoSeverita { get; set; }

        [DataMember]
        public TipoCampionamento LivelloIspezione_TipoCampionamento { get; set; }

        [DataMember]
        public decimal LivelloIspezione_PercCampionamento { get; set; }

        [DataMember]
        public int LivelloIspezione_NumeroCampioni { get; set; }

        [DataMember]
        public string LivelloIspezione_UnitaMisisuraUnita { get; set; }

        [DataMember]
        public decimal LivelloIspezione_QuantitaUnita { get; set; }

        [DataMember]
        public decimal LivelloIspezione_PercDifettiRifiuto { get; set; }

        [DataMember]
        public decimal LivelloIspezione_PercDifettiAccettazione { get; set; }

        [DataMember]
        public TipoQuantitaApplicazioneRegole LivelloIspezione_TipoQuantitaApplicazioneRegole { get; set; }

        [DataMember]
        public bool Rilavorazione { get; set; }

        /// <summary>
        /// Computed and not a DataMember, so it is not serialized; a receiver works it out again
        /// from the received flags. Example: GestitoLotti false and GestitoMatricole true gives
        /// true.
        /// </summary>
        public bool GestitoDettagli
        {
            get
            {
                return this.GestitoLotti || this.GestitoMatricole;
            }
        }

        /// <summary>
        /// True when either deposit manages locations. Example: Deposito1 false and Deposito2 true
        /// gives true. Like GestitoDettagli, it is not serialized.
        /// </summary>
        public bool GestisceUbicazioni
        {
            get
            {
                return this.Deposito1_GestisceUbicazioni
                    || this.Deposito2_GestisceUbicazioni;
            }
        }

        /// <summary>
        /// True when any of GestitoLotti, GestitoMatricole, Deposito1_GestisceUbicazioni and
        /// Deposito2_GestisceUbicazioni is true; false only when all four are false.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            get
            {
                return this.GestitoDettagli || this.GestisceUbicazioni;
            }
        }

        /// <summary>
        /// Picks the detail-movement table from TipoFamiglia. The dettagliDiTesta argument is read
        /// only for Produzione, and the DettagliDiTesta property is never read here, so callers
        /// pass the value they want. CicloAttivo and DocumentiTrading yield the same ATT table.
        /// </summary>
        public string GetTableNameDettaglioRighe(bool dettagliDiTesta)
        {
            // Reached only for a TipoFamiglia value with no case, which therefore gets an empty
            // name.
            string result = "";
            switch (this.TipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloPassivo:
                    return "PASDocDettaglioMovimentazione";
                case TipoFamigliaDocumento.DocumentiTrading:
                    return "ATTDocDettaglioMovimentazione";
                case TipoFamigliaDocumento.Magazzino:
                    // Example: Magazzino with Scontrini gives MAGScontriniDettaglioMovimentazione,
                    // with PackingList ATTPackingDettaglioMovimentazione, and with any other
                    // TipoDocumento MAGMovDettaglioMovimentazione.
                    if (this.TipoDocumento == TipologiaDocumento.Scontrini)
                        return "MAGScontriniDettaglioMovimentazione";
                    else if (this.TipoDocumento == TipologiaDocumento.PackingList)
                        return "ATTPackingDettaglioMovimentazione";
                    else
                        return "MAGMovDettaglioMovimentazione";
                case TipoFamigliaDocumento.Produzione:
                    // With dettagliDiTesta true the result is PRDDocTesteDettaglioMovimentazione,
                    // otherwise PRDDocDettaglioMovimentazione.
                    if (dettagliDiTesta)
                        return "PRDDocTesteDettaglioMovimentazione";
                    else
                        return "PRDDocDettaglioMovimentazione";
                case TipoFamigliaDocumento.CicloAttivo:
                    return "ATTDocDettaglioMovimentazione";
            }

            return result;
        }

        /// <summary>
        /// The key column name follows TipoFamiglia, not the table chosen above. DocumentiTrading
        /// shares the ATT table, and its key, with CicloAttivo. Unlisted families return the empty
        /// string.
        /// </summary>
        public string Pk
        {
            get
            {
                switch (this.TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloPassivo:
                        return "IdDoc";
                    case TipoFamigliaDocumento.Magazzino:
                        // Within Magazzino only Scontrini yields IdDoc; every other type,
                        // PackingList included, yields IdMovMag.
                        if (this.TipoDocumento == TipologiaDocumento.Scontrini)
                            return "IdDoc";
                        else
                            return "IdMovMag";
                    case TipoFamigliaDocumento.Produzione:
                        return "IdDoc";
                    case TipoFamigliaDocumento.CicloAttivo:
                    case TipoFamigliaDocumento.DocumentiTrading:
                        return "IdDoc";
                }

                return "";
            }
        }

        [DataMember]
        public int IdAnagrafica { get; set;}

        [DataMember]
        public bool DettagliConfermati { get; set;}

        [DataMember]
        public bool DettagliDiTesta { get; set;}

        /// <summary>
        /// VisualizzaDisponibile, VisualizzaPresuntoDisponibile and VisualizzaVendibile are
        /// independent switches, and none of them is read elsewhere in this class.
        /// </summary>
        [DataMember]
        public bool VisualizzaDisponibile { get; set;}

        [DataMember]
        public bool VisualizzaPresuntoDisponibile { get; set;}

        [DataMember]
        public bool VisualizzaVendibile { get; set;}

        [DataMember]
        public TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set;}

        [DataMember]
        public bool DettagliDisponibili { get; set;}

        /// <summary>
        /// A table name set by the caller, separate from the one GetTableNameDettaglioRighe
        /// computes.
        /// </summary>
        [DataMember]
        public string TabellaDettagliEvadibili { get; set;}

        [DataMember]
        public bool DettagliEvadibili { get; set;}

        [DataMember]
        public DateTime DataCalcoloDisponibile { get; set;}

        [DataMember]
        public bool FromSalvataggioDocumento { get; set;}

        [DataMember]
        public bool VisualizzaDettagliArticolo { get; set;}

        #endregion
    }
}
