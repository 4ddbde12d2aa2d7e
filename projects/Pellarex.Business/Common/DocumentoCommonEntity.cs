/*
 * Keeps a document's warehouse movement details and fulfillment links next to its rows, and checks
 * the two against each other. GetRigheDettagliate left-joins the rows from a derived class's
 * GetRigheDocumento with DettagliMovimentazione into flat RigaDocumentoDettagliata records.
 * OnIsValid and CheckCongruenzaDettagli build rule sets over those records, and
 * CheckValidationRules turns every match into a warning in a MessageList. The Set methods copy
 * causale, deposit and price data from lookup results onto a row. AggiungiDettagli,
 * AggiornaDettagli and RinumeraDettagliInScarico create, replace and renumber the details that
 * DettaglioEvasione entries point to. Impostazioni and both detail lists are shared by all of
 * these, so they must be non-null before any of them runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;

namespace Pellarex.Common
{
    /// <summary>
    /// Serialized as a data contract, where each member's Name is its wire name. Renaming a C#
    /// property keeps the contract, but changing a Name changes what earlier serialized data maps
    /// to. Derived classes supply the abstract header properties and the rows returned by
    /// GetRigheDocumento.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class DocumentoCommonEntity : DocumentoEntityBase
    {
        #region Variables
        /// <summary>
        /// Set by OnIsValid to the detailed records whose QuantitaDettaglio is above zero,
        /// replacing any earlier content on every validation run.
        /// </summary>
        protected List<RigaDocumentoDettagliata> righeDettagliate;
        protected List<RigaDocumentoDettagliata> righeDettagliateTesta;
        private string mCommento;
        private Boolean mDaConversione;
        /// <summary>
        /// The serialization attribute is on this field, not on the DettagliMovimentazione
        /// property. Entries are keyed by IdRiga, NrDettaglio and NrDettaglioMovimentazione.
        /// NrDettaglio 1 (or 0) is the Deposito1 side and 2 is the Deposito2 side, as the message
        /// texts and AzzeraCoordinate select them.
        /// </summary>
        [DataMember(Name = "TC7")]
        private List<RigaDettaglioMovimentazioneBase> mDettagliMovimentazione;
        #endregion

        #region Properties

        /// <summary>
        /// Header causale code. CompilaRigaParamEntity passes it as Causale1 of every row
        /// parameter, while its flags come from CausaleMagazzinoEDI.
        /// </summary>
        [DataMember(Name = "TC1")]
        public abstract string CausaleMagazzino
        {
            get;
            set;
        }

        /// <summary>
        /// Header deposit code. CompilaRigaParamEntity always passes it as the row parameter's
        /// Deposito1.
        /// </summary>
        [DataMember(Name = "TC2")]
        public abstract string Deposito
        {
            get;
            set;
        }

        /// <summary>
        /// When not blank, CompilaRigaParamEntity uses this as Causale2 together with the flags of
        /// CausaleMagazzino2EDI. When blank, it falls back to the header causale's own second
        /// causale.
        /// </summary>
        [DataMember(Name = "TC11")]
        public abstract string CausaleMagazzino2
        {
            get;
            set;
        }

        /// <summary>
        /// When not blank, this takes precedence over CausaleMagazzinoEDI.Deposito2 as the row
        /// parameter's Deposito2 in CompilaRigaParamEntity.
        /// </summary>
        [DataMember(Name = "TC12")]
        public abstract string Deposito2
        {
            get;
            set;
        }

        /// <summary>
        /// Read by the unit-quantity serial rule in OnIsValid. When it is DocumentoInterno, details
        /// with IdMatricola -1 are exempt from that rule.
        /// </summary>
        [DataMember(Name = "TC4")]
        public abstract TipologiaDocumento TipoDocumentoCollegato
        {
            get;
            set;
        }

        [DataMember(Name = "TC5")]
        public abstract int IdDocumentoCollegato
        {
            get;
            set;
        }

        /// <summary>
        /// Copied to TipoControparte by GeneraParametriRigaMovimentoResultList.
        /// </summary>
        [DataMember(Name = "TC10")]
        public abstract TipoAnagraficaOperativa TipologiaControparte
        {
            get;
            set;
        }

        /// <summary>
        /// The setter raises the changing and changed notifications only when the value really
        /// differs, so assigning the current value notifies nobody.
        /// </summary>
        [DataMember(Name = "TC3")]
        [Column(Name = "Commento")]
        public string Commento
        {
            get
            {
                return mCommento;
            }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid skips the rule requiring a serial-managed detail to have a base
        /// quantity between 0 and 1.
        /// </summary>
        [DataMember(Name = "TC14")]
        [Column(Name = "DaConversione")]
        [NoTemplate]
        public Boolean DaConversione
        {
            get
            {
                return mDaConversione;
            }
            set
            {
                if (mDaConversione != value)
                {
                    RaiseNotifyPropertyChanging("DaConversione");
                    mDaConversione = value;
                    RaiseNotifyPropertyChanged("DaConversione");
                }
            }
        }

        /// <summary>
        /// True only for the five DDT types listed in the array. This set differs from the DDT
        /// lists tested in OnIsValid and DettagliFacoltativiCompleti: it includes DDTForzato and
        /// leaves out DDTNonValorizzato.
        /// </summary>
        public bool Provvisoria
        {
            get
            {
                TipologiaDocumento[] ddtArray = { TipologiaDocumento.DDTRicevutiProvvisorio, TipologiaDocumento.DDTRicevutiForzato, TipologiaDocumento.DDTForzato, TipologiaDocumento.DDTEmessiProvvisorio, TipologiaDocumento.DDTEmessiForzato };
                if (Array.Exists(ddtArray, v => v == TipoDocumento))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Serialized under its property name, since the attribute gives no Name.
        /// </summary>
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli
        {
            get;
            set;
        }

        /// <summary>
        /// Campo da passare in import/export
        /// </summary>
        [DataMember(Name = "TC6")]
        public CausaliMagazzino CausaleMagazzinoEDI
        {
            get;
            // Assigned in this class only by SetCausaleMagazzinoTesta. While it is null,
            // SetRigaDocumento copies no causale or deposit data and CompilaRigaParamEntity fills
            // neutral causale flags.
            protected set;
        }

        /// <summary>
        /// Campo da passare in import/export
        /// </summary>
        [DataMember(Name = "TC13")]
        public CausaliMagazzino CausaleMagazzino2EDI
        {
            get;
            // Set together with CausaleMagazzinoEDI from its CausaleMagazzino2.
            // CompilaRigaParamEntity reads it only when the header CausaleMagazzino2 is not blank.
            protected set;
        }

        /// <summary>
        /// The setter stores the given reference as it is; the inequality test on a List compares
        /// references only. Callers must not assign null, because nearly every method here
        /// enumerates this list or adds to it.
        /// </summary>
        public List<RigaDettaglioMovimentazioneBase> DettagliMovimentazione
        {
            get
            {
                return mDettagliMovimentazione;
            }
            set
            {
                if (mDettagliMovimentazione != value)
                {
                    mDettagliMovimentazione = value;
                }
            }
        }

        /// <summary>
        /// Fulfillment entries linked to movement details by IdRiga, NrDettaglio and
        /// NrDettaglioMovimentazione. RinumeraDettagliInScarico and AggiornaDettagli rewrite these
        /// numbers when details change.
        /// </summary>
        [DataMember(Name = "TC8")]
        public List<RigaDettaglioEvasioneCommon> DettaglioEvasione
        {
            get;
            protected set;
        }

        [DataMember(Name = "TC9")]
        protected ImpostazioniBase mImpostazioni;
        public ImpostazioniBase Impostazioni
        {
            get
            {
                return mImpostazioni;
            }
            protected set
            {
                mImpostazioni = value;
            }
        }

        /// <summary>
        /// Maps the document family and type to the table holding its rows, and returns an empty
        /// string for any family not listed. Magazzino splits on Scontrini and PackingList, and
        /// Produzione splits on Mps. The two table-name properties below and Pk follow the same
        /// split, so a new case must be added to all four. For example, Magazzino with PackingList
        /// gives "ATTPackingRighe".
        /// </summary>
        [EstroJsonIgnore]
        public string TableNameRighe
        {
            get
            {
                switch (TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloPassivo:
                        return "PASDocRighe";
                    case TipoFamigliaDocumento.Magazzino:
                        if (TipoDocumento == TipologiaDocumento.Scontrini)
                        {
                            return "MAGScontriniRighe";
                        }
                        else if (TipoDocumento == TipologiaDocumento.PackingList)
                        {
                            return "ATTPackingRighe";
                        }
                        else
                        {
                            return "MAGMovRighe";
                        }
                    case TipoFamigliaDocumento.Produzione:
                        if (TipoDocumento == TipologiaDocumento.Mps)
                        {
                            return "PRDMPSRighe";
                        }
                        else
                        {
                            return "PRDDocRighe";
                        }
                    case TipoFamigliaDocumento.Attivita:
                    case TipoFamigliaDocumento.Amministrativi:
                        return "ATTDocRighe";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same family and type split as TableNameRighe, for the table of row details. For example,
        /// Produzione with Mps gives "PRDMPSDettaglioRighe", and any other Produzione type gives
        /// "PRDDocDettaglioRighe".
        /// </summary>
        [EstroJsonIgnore]
        public string TableNameDettagliRighe
        {
            get
            {
                switch (TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloPassivo:
                        return "PASDocDettaglioRighe";
                    case TipoFamigliaDocumento.Magazzino:
                        if (TipoDocumento == TipologiaDocumento.Scontrini)
                        {
                            return "MAGScontriniDettaglioRighe";
                        }
                        else if (TipoDocumento == TipologiaDocumento.PackingList)
                        {
                            return "ATTPackingDettaglioRighe";
                        }
                        else
                        {
                            return "MAGMovDettaglioRighe";
                        }
                    case TipoFamigliaDocumento.Produzione:
                        if (TipoDocumento == TipologiaDocumento.Mps)
                        {
                            return "PRDMPSDettaglioRighe";
                        }
                        else
                        {
                            return "PRDDocDettaglioRighe";
                        }
                    case TipoFamigliaDocumento.Attivita:
                    case TipoFamigliaDocumento.Amministrativi:
                        return "ATTDocDettaglioRighe";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Same split again, for the movement-detail table. For example, CicloPassivo gives
        /// "PASDocDettaglioMovimentazione" whatever the document type, and an unknown family gives
        /// an empty string.
        /// </summary>
        [EstroJsonIgnore]
        public string TableNameDettagliMovimentazione
        {
            get
            {
                switch (TipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloPassivo:
                        return "PASDocDettaglioMovimentazione";
                    case TipoFamigliaDocumento.Magazzino:
                        if (TipoDocumento == TipologiaDocumento.Scontrini)
                        {
                            return "MAGScontriniDettaglioMovimentazione";
                        }
                        else if (TipoDocumento == TipologiaDocumento.PackingList)
                        {
                            return "ATTPackingDettaglioMovimentazione";
                        }
                        else
                        {
                            return "MAGMovDettaglioMovimentazione";
                        }
                    case TipoFamigliaDocumento.Produzione:
                        if (TipoDocumento == TipologiaDocumento.Mps)
                        {
                            return "PRDMPSDettaglioMovimentazione";
                        }
                        else
                        {
                            return "PRDDocDettaglioMovimentazione";
                        }
                    case TipoFamigliaDocumento.Attivita:
                    case TipoFamigliaDocumento.Amministrativi:
                        return "ATTDocDettaglioMovimentazione";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Key column name for the tables above. IdMovMag is used only for Magazzino types other
        /// than Scontrini and PackingList, IdMPS only for Mps, IdDoc for every other listed family,
        /// and an empty string for an unknown family.
        /// </summary>
        [EstroJsonIgnore]
        public string Pk
        {
            get
            {
                switch (TipoFamiglia)
                {
                    case TipoFamigliaDocumento.Magazzino:
                        if (TipoDocumento == TipologiaDocumento.Scontrini || TipoDocumento == TipologiaDocumento.PackingList)
                        {
                            return "IdDoc";
                        }
                        else
                        {
                            return "IdMovMag";
                        }
                    case TipoFamigliaDocumento.Produzione:
                        if (TipoDocumento == TipologiaDocumento.Mps)
                        {
                            return "IdMPS";
                        }
                        else
                        {
                            return "IdDoc";
                        }
                    case TipoFamigliaDocumento.CicloPassivo:
                    case TipoFamigliaDocumento.Attivita:
                    case TipoFamigliaDocumento.Amministrativi:
                        return "IdDoc";
                    default:
                        return "";
                }
            }
        }
        #endregion

        public DocumentoCommonEntity()
        {
            // Both lists start empty, so Add and Where calls work on a new document.
            // SetDettagliMovimentazione and SetDettaglioEvasione can later replace them with
            // loaded lists.
            DettagliMovimentazione = new List<RigaDettaglioMovimentazioneBase>();
            DettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
        }

        #region Virtual methods
        /// <summary>
        /// Runs the base validation, then the detail rules, the quantity congruence check and the
        /// duplicate-serial check, all as warnings in messageList. The rules accumulate in rows,
        /// and every CheckValidationRules call evaluates the whole set added so far. The rules
        /// depending on DettagliMovimentazioneObbligatori apply only when that setting is on; the
        /// serial unit-quantity and MovimentoDiMagazzino rules apply in every case.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            RowValidationsDettagli rows = null;
            // A row without details comes out of GetRigheDettagliate with QuantitaDettaglio 0. The
            // filter therefore drops such rows, as well as details with zero or negative quantity,
            // from every check below, including CheckCongruenzaDettagli.
            righeDettagliate = GetRigheDettagliate().Where(a => { return (a.QuantitaDettaglio > 0); }).ToList();

            rows = new RowValidationsDettagli();

            // This is an empty hook in this class. An override runs here before the
            // DettagliMovimentazioneObbligatori flag is read just below.
            SetDettagliMovimentazioneObbligatori();

            //CONTROLLI COMMON
            if (Impostazioni.DettagliMovimentazioneObbligatori)
            {
                // For document types other than the five DDT types named, a row needs causale and
                // deposit when it manages details or variants, or when either deposit has
                // mandatory locations. For those DDT types, only details or variants count, and
                // DaFatturare must be false. The base GetRigheDettagliate always sets DaFatturare
                // to false.
                if (TipoDocumento != TipologiaDocumento.DDTNonValorizzato && TipoDocumento != TipologiaDocumento.DDTRicevutiProvvisorio && TipoDocumento != TipologiaDocumento.DDTRicevutiForzato && TipoDocumento != TipologiaDocumento.DDTEmessiProvvisorio && TipoDocumento != TipologiaDocumento.DDTEmessiForzato)
                {
                    // Example: a row with GestitoVarianti true and a blank Deposito1 matches, and
                    // produces the warning asking to set causale and deposit on that row's
                    // NumeroRiga.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return (String.IsNullOrWhiteSpace(a.Causale1) || String.IsNullOrWhiteSpace(a.Deposito1)) && (a.GestitoDettagli || a.GestitoVarianti || (a.Deposito1_GestisceUbicazioni && !a.Deposito1_UbicazioniFacoltative) || (a.Deposito2_GestisceUbicazioni && !a.Deposito2_UbicazioniFacoltative)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} causale e deposito", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });
                }
                else
                {
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return (String.IsNullOrWhiteSpace(a.Causale1) || String.IsNullOrWhiteSpace(a.Deposito1)) && (a.GestitoDettagli || a.GestitoVarianti) && a.DaFatturare == false; },
                        Message = row => new MessageItem("Impostare sulla riga {0} causale e deposito", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });
                }

                // Evaluates the causale and deposit rule once per detailed record, so a row with
                // three details and a blank causale yields three identical warnings.
                CheckValidationRules(rows, messageList, righeDettagliate);

                // Any message already in the list, including those from base.OnIsValid, keeps the
                // more detailed rules below from being added at all. Detail content is checked
                // only after every earlier check has passed.
                if (messageList.IsEmpty)
                {
                    // Matches a row that manages details and whose causale moves value, but which
                    // has no detail number yet (NrDettaglioMovimentazione 0, as for a row without
                    // details).
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoDettagli && a.NrDettaglioMovimentazione == 0 && a.DaFatturare == false && a.Causale1_MovimentoAValore; },
                        Message = row => new MessageItem("Impostare sulla riga {0} i dettagli", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });

                    // Deposit-to-deposit rows with managed details and no lot and serial chosen.
                    // In the serial part, && binds tighter than ||: it reads (IdMatricola 0 and
                    // Matricola empty) or Matricola is the placeholder. For example, Matricola
                    // "<Da Assegnare>" with IdMatricola 5 still satisfies it.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.Causale1_MovimentoDaDepositoADeposito && a.GestitoDettagli && a.DaFatturare == false && a.IdLotto == 0 && (String.IsNullOrEmpty(a.Lotto) || a.Lotto == "<Da Assegnare>") && (a.IdMatricola == 0 && String.IsNullOrEmpty(a.Matricola) || a.Matricola == "<Da Assegnare>"); },
                        Message = row => new MessageItem("Impostare sulla riga {0} i dettagli", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });

                    // Lot rows without details match only when lots are not automatic for the
                    // causale's direction. Example: a Negativo causale with LottiScaricoAutomatico
                    // true gives no warning, while the same causale with it false does.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoLotti && a.NrDettaglioMovimentazione == 0 && a.DaFatturare == false && ((a.LottiCaricoAutomatico == false && a.Causale1_FlagQtaDisponibile == Segno.Positivo) || (a.LottiScaricoAutomatico == false && a.Causale1_FlagQtaDisponibile == Segno.Negativo)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} i dettagli", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });

                    // Same rule as the lot one above, applied to serials with the
                    // MatricoleCaricoAutomatico and MatricoleScaricoAutomatico flags.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoMatricole && a.NrDettaglioMovimentazione == 0 && a.DaFatturare == false && ((a.MatricoleCaricoAutomatico == false && a.Causale1_FlagQtaDisponibile == Segno.Positivo) || (a.MatricoleScaricoAutomatico == false && a.Causale1_FlagQtaDisponibile == Segno.Negativo)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} i dettagli", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });

                    // Details that exist but carry neither IdLotto nor lot text, on a side whose
                    // lots are not automatic. The message names the detail's side deposit:
                    // Deposito1 for NrDettaglio 0 or 1, Deposito2 otherwise.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoLotti && a.NrDettaglioMovimentazione != 0 && a.DaFatturare == false && ((a.LottiCaricoAutomatico == false && a.IdLotto == 0 && String.IsNullOrWhiteSpace(a.Lotto) && a.Causale1_FlagQtaDisponibile == Segno.Positivo) || (a.LottiScaricoAutomatico == false && a.IdLotto == 0 && String.IsNullOrWhiteSpace(a.Lotto) && a.Causale1_FlagQtaDisponibile == Segno.Negativo)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} il lotto dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                    });

                    // Same check as the lot one above, for the serial id and text of an existing
                    // detail.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoMatricole && a.NrDettaglioMovimentazione != 0 && a.DaFatturare == false && ((a.MatricoleCaricoAutomatico == false && a.IdMatricola == 0 && String.IsNullOrWhiteSpace(a.Matricola) && a.Causale1_FlagQtaDisponibile == Segno.Positivo) || (a.MatricoleScaricoAutomatico == false && a.IdMatricola == 0 && String.IsNullOrWhiteSpace(a.Matricola) && a.Causale1_FlagQtaDisponibile == Segno.Negativo)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} la matricola dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                    });

                    // Rows without managed details or any detail, whose causale does not move
                    // value, but where one deposit requires locations. These are asked for
                    // coordinates instead of details.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoDettagli == false && a.NrDettaglioMovimentazione == 0 && a.Causale1_MovimentoAValore == false && a.DaFatturare == false && ((a.Deposito1_GestisceUbicazioni && !a.Deposito1_UbicazioniFacoltative) || (a.Deposito2_GestisceUbicazioni && !a.Deposito2_UbicazioniFacoltative)); },
                        Message = row => new MessageItem("Impostare sulla riga {0} le coordinate", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });

                    // Row numbers of records whose Causale1_FlagQtaDisponibile has underlying
                    // value -1, when ScaricaDettagliAutomatici is on and lots or serials unload
                    // automatically. These are exempt from the variant rule. The query is
                    // deferred, so it is run again inside each predicate call to Contains.
                    var nrRigaRigheDaEscludere = righeDettagliate.Where(a => { return (int)a.Causale1_FlagQtaDisponibile == -1 && Impostazioni.ScaricaDettagliAutomatici && (a.LottiScaricoAutomatico || a.MatricoleScaricoAutomatico); }).Select(a => { return a.NumeroRiga; });

                    // For NumeroVarianti n from 1 to 5, requires IdVariante1 through IdVarianten
                    // to be non-zero. Example: NumeroVarianti 2 with IdVariante1 4 and IdVariante2
                    // 0 warns. NumeroVarianti 0 or above 5 never matches.
                    rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                    {
                        Predicate = a => { return a.GestitoVarianti && ((a.NumeroVarianti == 1 && a.IdVariante1 == 0) || (a.NumeroVarianti == 2 && (a.IdVariante1 == 0 || a.IdVariante2 == 0)) || (a.NumeroVarianti == 3 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0)) || (a.NumeroVarianti == 4 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0 || a.IdVariante4 == 0)) || (a.NumeroVarianti == 5 && (a.IdVariante1 == 0 || a.IdVariante2 == 0 || a.IdVariante3 == 0 || a.IdVariante4 == 0 || a.IdVariante5 == 0))) && nrRigaRigheDaEscludere.Contains(a.NumeroRiga) == false; },
                        Message = row => new MessageItem("Impostare sulla riga {0} le varianti", -1, MessageType.Warning, row.NumeroRiga.ToString())
                    });
                }
            }

            // A serial-managed detail must have a base quantity from 0 to 1: 1 or 0 passes, 2 or
            // -1 warns. A detail with IdMatricola -1 is exempt when TipoDocumentoCollegato is
            // DocumentoInterno, and every detail is exempt when DaConversione is true.
            rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
            {
                Predicate = a => { return (a.GestitoMatricole && (a.QuantitaDettaglioBase < 0 || a.QuantitaDettaglioBase > 1) && a.NrDettaglioMovimentazione != 0 && (TipoDocumentoCollegato != TipologiaDocumento.DocumentoInterno || a.IdMatricola != -1) && DaConversione == false); },
                Message = row => new MessageItem("La quantità base della matricola {0} al deposito {1} dell'articolo {2} relative al dettaglio {3} alla riga {4} non è unitaria", -1, MessageType.Warning, row.Matricola, row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NumeroRiga.ToString())
            });

            // Only these two types require, for lot or serial rows, Causale1, plus Causale2 when
            // Causale1 moves between deposits.
            if (TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino || TipoDocumento == TipologiaDocumento.BollaSostituzione)
            {
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return (a.GestitoMatricole || a.GestitoLotti) && (String.IsNullOrWhiteSpace(a.Causale1) || (a.Causale1_MovimentoDaDepositoADeposito && String.IsNullOrWhiteSpace(a.Causale2))); },
                    Message = row => new MessageItem("L'articolo {0} è gestito a dettagli: impostare causale e deposito sulla riga {1}", -1, MessageType.Warning, row.Articolo, row.NumeroRiga.ToString())
                });
            }

            // Evaluates every rule added to rows so far against the filtered records, including
            // rules already evaluated inside the settings block.
            CheckValidationRules(rows, messageList, righeDettagliate);

            // Passing true selects the pre-save congruence rule between row quantity and detail
            // totals; see CheckCongruenzaDettagli.
            CheckCongruenzaDettagli(righeDettagliate, messageList, true);

            // Side-1 details with a serial and non-zero quantity are grouped by row and serial,
            // and their quantities summed. Example: two details on one row both with IdMatricola
            // 42 and quantity 1 sum to 2 and are reported. The key includes IdRiga, so the same
            // serial on two different rows is not compared here, and negative serial ids are
            // excluded.
            IEnumerable<RigaDocumentoDettagliata> duplicateLista = righeDettagliate.Where(a => a.NrDettaglio == 1 && a.IdMatricola != 0 && a.QuantitaDettaglio != 0).GroupBy(a => (a.IdRiga, a.IdMatricola)).Select(b => new RigaDocumentoDettagliata()
            {
                Articolo = b.First().Articolo,
                IdMatricola = b.First().IdMatricola,
                Matricola = b.First().Matricola,
                QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio)
            }).Where(d => d.QuantitaDettaglio > 1 && d.IdMatricola > -1);

            foreach (var item in duplicateLista)
            {
                messageList.Add(new MessageItem("La matricola {0} dell'articolo {1} è duplicata", -1, MessageType.Warning, item.Matricola, item.Articolo));
            }

            // Same duplicate check for side-2 details (NrDettaglio 2).
            IEnumerable<RigaDocumentoDettagliata> duplicateListaDestinazione = righeDettagliate.Where(a => a.NrDettaglio == 2 && a.IdMatricola != 0 && a.QuantitaDettaglio != 0).GroupBy(a => (a.IdRiga, a.IdMatricola)).Select(b => new RigaDocumentoDettagliata()
            {
                Articolo = b.First().Articolo,
                IdMatricola = b.First().IdMatricola,
                Matricola = b.First().Matricola,
                QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio)
            }).Where(d => d.QuantitaDettaglio > 1 && d.IdMatricola > -1);

            foreach (var item in duplicateListaDestinazione)
            {
                messageList.Add(new MessageItem("La matricola {0} dell'articolo {1} è duplicata", -1, MessageType.Warning, item.Matricola, item.Articolo));
            }
        }

        /// <summary>
        /// Picks the date used for warehouse index calculation from
        /// Impostazioni.TipoDataCalcoloIndiciMagazzino. DataDocumento uses dataDocumento unless
        /// DBHelper reports it as a null date, in which case it uses dataRegistrazione.
        /// DataRegistrazione always uses dataRegistrazione. Any other setting value keeps the
        /// application date from UserContext.
        /// </summary>
        public DateTime DeterminaDataCalcolo(DateTime dataDocumento, DateTime dataRegistrazione)
        {
            DateTime dataCalcolo = UserContext.Current.DataApplicazione;
            switch (Impostazioni.TipoDataCalcoloIndiciMagazzino)
            {
                case TipoDataCalcoloIndiciMagazzino.DataDocumento:
                    dataCalcolo = DBHelper.IsNullDate(dataDocumento) ? dataRegistrazione : dataDocumento;
                    break;
                case TipoDataCalcoloIndiciMagazzino.DataRegistrazione:
                    dataCalcolo = dataRegistrazione;
                    break;
            }

            return dataCalcolo;
        }

        public void CheckDettagliFacoltativiIncompleti(MessageList messageList)
        {
            // Uses the unfiltered records, so rows without details are checked as well. A row with
            // several incomplete details yields one warning per detail, all with the same row
            // number.
            var righeDettagliateIncompleti = GetRigheDettagliate().Where(righe => DettagliFacoltativiCompleti(righe) == false).Select(righe => righe.NumeroRiga);
            foreach (int item in righeDettagliateIncompleti)
            {
                messageList.Add(new MessageItem("I dettagli sulla riga {0} non sono completi", -1, MessageType.Warning, item.ToString()));
            }
        }

        /// <summary>
        /// Restituisce righe documento con i rispettivi dettagli movimentazione.
        /// Vengono presi in considerazione solo le tipologie di righe prodotto, omaggio, collo e collo di destinazione.
        /// Sono stati esclusi i totali parziali e le righe descrittive.
        /// </summary>
        /// <returns></returns>
        public virtual List<RigaDocumentoDettagliata> GetRigheDettagliate()
        {
            // A group join followed by DefaultIfEmpty is a left join. Each row of the four listed
            // types yields one record per detail, or a single record with zero or empty detail
            // fields when it has none. Example: a row with three details gives three records that
            // share the row's values. A row with none gives one record with NrDettaglio 0 and
            // QuantitaDettaglio 0.
            var qRigheDettagliate =
                from a in GetRigheDocumento<RigaDocumentoBase>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.Collo || a.TipoRiga == TipoRigaDocumento.ColloDestinazione)
                join dettagli in DettagliMovimentazione on a.IdRiga equals dettagli.IdRiga into dettagliJoin
                from dettagli in dettagliJoin.DefaultIfEmpty()
                select new RigaDocumentoDettagliata
                {
                    // Row-level values repeat on every record of the row. State comes from the
                    // document row, not the detail, and CheckCongruenzaDettagli uses it to skip
                    // deleted rows.
                    IdRiga = a.IdRiga,
                    NumeroRiga = a.NumeroRiga,
                    Articolo = a.Articolo,
                    Deposito1 = a.Deposito1,
                    Deposito2 = a.Deposito2,
                    Causale1 = a.Causale1,
                    Causale2 = a.Causale2,
                    Causale1_MovimentoDaDepositoADeposito = a.Causale1_MovimentoDaDepositoADeposito,
                    Causale2_MovimentoDaDepositoADeposito = a.Causale2_MovimentoDaDepositoADeposito,
                    Causale1_FlagQtaDisponibile = a.Causale1_FlagQtaDisponibile,
                    Causale2_FlagQtaDisponibile = a.Causale2_FlagQtaDisponibile,
                    Deposito1_GestisceUbicazioni = a.Deposito1_GestisceUbicazioni,
                    Deposito2_GestisceUbicazioni = a.Deposito2_GestisceUbicazioni,
                    Deposito1_UbicazioniFacoltative = a.Deposito1_UbicazioniFacoltative,
                    Deposito2_UbicazioniFacoltative = a.Deposito2_UbicazioniFacoltative,
                    Deposito1_NumeroCoordinate = a.Deposito1_NumeroCoordinate,
                    Deposito2_NumeroCoordinate = a.Deposito2_NumeroCoordinate,
                    Causale1_MovimentoAValore = a.Causale1_MovimentoAValore,
                    GestisceUbicazioni = a.GestisceUbicazioni,
                    GestitoMatricole = a.GestitoMatricole,
                    MatricoleAutomatiche = a.MatricoleAutomatiche,
                    MatricolaEsternaObbligatoria = a.MatricolaEsternaObbligatoria,
                    GestitoLotti = a.GestitoLotti,
                    LottiAutomatici = a.LottiAutomatici,
                    LottiCaricoAutomatico = a.LottiCaricoAutomatico,
                    LottiScaricoAutomatico = a.LottiScaricoAutomatico,
                    MatricoleCaricoAutomatico = a.MatricoleCaricoAutomatico,
                    MatricoleScaricoAutomatico = a.MatricoleScaricoAutomatico,
                    GestitoVarianti = a.GestitoVarianti,
                    NumeroVarianti = a.NumeroVarianti,
                    UnitaMisura = a.UnitaMisura,
                    QuantitaRiga = a.Quantita,
                    QuantitaRigaBase = a.QuantitaBase,
                    RigaImportata = a.RigaImportata,
                    NrDettaglio = dettagli != null ? dettagli.NrDettaglio : 0,
                    NrDettaglioMovimentazione = dettagli != null ? dettagli.NrDettaglioMovimentazione : 0,
                    IdLotto = dettagli != null ? dettagli.IdLotto : 0,
                    Lotto = dettagli != null ? dettagli.Lotto : String.Empty,
                    IdMatricola = dettagli != null ? dettagli.IdMatricola : 0,
                    Matricola = dettagli != null ? dettagli.Matricola : String.Empty,
                    MatricolaEsterna = dettagli != null ? dettagli.MatricolaEsterna : String.Empty,
                    Anno = dettagli != null ? dettagli.Anno : 0,
                    IdVariante1 = dettagli != null ? dettagli.IdVariante1 : 0,
                    IdVariante2 = dettagli != null ? dettagli.IdVariante2 : 0,
                    IdVariante3 = dettagli != null ? dettagli.IdVariante3 : 0,
                    IdVariante4 = dettagli != null ? dettagli.IdVariante4 : 0,
                    IdVariante5 = dettagli != null ? dettagli.IdVariante5 : 0,
                    IdCoordinataX = dettagli != null ? dettagli.IdCoordinataX : 0,
                    IdCoordinataZ = dettagli != null ? dettagli.IdCoordinataZ : 0,
                    IdCoordinataY = dettagli != null ? dettagli.IdCoordinataY : 0,
                    IdCoordinataW = dettagli != null ? dettagli.IdCoordinataW : 0,
                    Attributo = dettagli != null ? dettagli.Attributo : "",
                    Commessa = dettagli != null ? dettagli.Commessa : "",
                    SottoCommessa = dettagli != null ? dettagli.SottoCommessa : "",
                    QuantitaDettaglio = dettagli != null ? dettagli.QtaDettaglio : 0,
                    QuantitaDettaglioBase = dettagli != null ? dettagli.QtaDettaglioBase : 0,
                    RigaSostituita = dettagli != null ? dettagli.RigaSostituita : false,
                    State = a.State,
                    DaFatturare = false,
                };

            // Materializes new record objects, so changing a record never changes a detail, and
            // later changes to DettagliMovimentazione do not reach a list already returned.
            return qRigheDettagliate.ToList<RigaDocumentoDettagliata>();
        }

        /// <summary>
        /// Compares each row side's total detail quantity with the row quantity. When
        /// checkOnIsValid is true, it covers only non-deleted details with a number, on rows
        /// managing details or variants, and uses a single combined rule. When false, it keeps
        /// every record and uses the rules on automatic loading and unloading outcomes. The
        /// mandatory lot and serial rules at the end then look at ungrouped records.
        /// </summary>
        public void CheckCongruenzaDettagli(List<RigaDocumentoDettagliata> righeDettagliate, MessageList messageList, bool checkOnIsValid)
        {
            // The where clause parses as (checkOnIsValid and the detail conditions) or
            // checkOnIsValid false. Records are then grouped per row and side with summed
            // quantities. Example: a row of 10 whose side-1 details hold 4 and 5 becomes one
            // record with QuantitaDettaglio 9 and QuantitaRiga 10.
            var mList =
                    (
                        from a in righeDettagliate
                        where checkOnIsValid == true && a.NrDettaglioMovimentazione != 0 && a.State != EstroAF.EntityState.Deleted &&
                        (
                            (!Impostazioni.DettagliMovimentazioneObbligatori
                             && (a.GestitoDettagliOrUbicazioni || a.GestitoVarianti))
                            || (Impostazioni.DettagliMovimentazioneObbligatori
                                && (a.GestitoDettagli || a.GestitoVarianti))
                            || (TipoDocumento == TipologiaDocumento.Preventivo
                                && String.IsNullOrWhiteSpace(a.Deposito2)
                                && (a.GestitoDettagliOrUbicazioni || a.GestitoVarianti))
                        ) || checkOnIsValid == false
                        group a by new { a.IdRiga, a.NrDettaglio } into b
                        select new RigaDocumentoDettagliata
                        {
                            // Row-level values are taken from the first record of each group,
                            // since they are the same for every detail of a row.
                            IdRiga = b.First().IdRiga,
                            NumeroRiga = b.First().NumeroRiga,
                            Articolo = b.First().Articolo,
                            Deposito1 = b.First().Deposito1,
                            Deposito2 = b.First().Deposito2,
                            Causale1 = b.First().Causale1,
                            Causale2 = b.First().Causale2,
                            Causale1_MovimentoDaDepositoADeposito = b.First().Causale1_MovimentoDaDepositoADeposito,
                            Causale2_MovimentoDaDepositoADeposito = b.First().Causale2_MovimentoDaDepositoADeposito,
                            Causale1_FlagQtaDisponibile = b.First().Causale1_FlagQtaDisponibile,
                            Causale2_FlagQtaDisponibile = b.First().Causale2_FlagQtaDisponibile,
                            Deposito1_GestisceUbicazioni = b.First().Deposito1_GestisceUbicazioni,
                            Deposito2_GestisceUbicazioni = b.First().Deposito2_GestisceUbicazioni,
                            Deposito1_UbicazioniFacoltative = b.First().Deposito1_UbicazioniFacoltative,
                            Deposito2_UbicazioniFacoltative = b.First().Deposito2_UbicazioniFacoltative,
                            Deposito1_NumeroCoordinate = b.First().Deposito1_NumeroCoordinate,
                            Deposito2_NumeroCoordinate = b.First().Deposito1_NumeroCoordinate,
                            Causale1_MovimentoAValore = b.First().Causale1_MovimentoAValore,
                            GestitoMatricole = b.First().GestitoMatricole,
                            MatricoleAutomatiche = b.First().MatricoleAutomatiche,
                            GestitoLotti = b.First().GestitoLotti,
                            LottiAutomatici = b.First().LottiAutomatici,
                            LottiCaricoAutomatico = b.First().LottiCaricoAutomatico,
                            LottiScaricoAutomatico = b.First().LottiScaricoAutomatico,
                            MatricoleCaricoAutomatico = b.First().MatricoleCaricoAutomatico,
                            MatricoleScaricoAutomatico = b.First().MatricoleScaricoAutomatico,
                            GestitoVarianti = b.First().GestitoVarianti,
                            NumeroVarianti = b.First().NumeroVarianti,
                            NrDettaglio = b.First().NrDettaglio,
                            NrDettaglioMovimentazione = b.First().NrDettaglioMovimentazione,
                            UnitaMisura = b.First().UnitaMisura,
                            QuantitaRiga = b.First().QuantitaRiga,
                            QuantitaRigaBase = b.First().QuantitaRigaBase,
                            QuantitaDettaglio = b.Sum(c => c.QuantitaDettaglio),
                            QuantitaDettaglioBase = b.Sum(c => c.QuantitaDettaglioBase),
                            SoloDettagliFittizi = (b.Sum(c => c.IdLotto) + b.Sum(c => c.IdMatricola) + b.Sum(c => c.IdVariante1) + b.Sum(c => c.IdVariante2) + b.Sum(c => c.IdVariante3) + b.Sum(c => c.IdVariante4) + b.Sum(c => c.IdVariante5) + b.Sum(c => c.IdCoordinataW) + b.Sum(c => c.IdCoordinataX) + b.Sum(c => c.IdCoordinataY) + b.Sum(c => c.IdCoordinataZ) + b.Sum(c => !String.IsNullOrWhiteSpace(c.Attributo) ? 1 : 0) + b.Sum(c => !String.IsNullOrWhiteSpace(c.Commessa) ? 1 : 0) + b.Sum(c => !String.IsNullOrWhiteSpace(c.SottoCommessa) ? 1 : 0)) == 0,
                            RigaImportata = b.First().RigaImportata,
                        }).ToList();

            RowValidationsDettagli rows = new RowValidationsDettagli();

            // Quantities in the messages below are formatted with the user's format named
            // "Numerico".
            FormatInfo formatNumber = UserContext.Current.FormatInfoList["Numerico"];

            rows = new RowValidationsDettagli();
            if (checkOnIsValid)
            {
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a =>
                    {
                        // caso1 holds when unloading (underlying value -1) with neither serials
                        // nor lots unloaded automatically, or when loading (Positivo) with neither
                        // loaded automatically, in each case only for a non-imported row. It also
                        // holds when the row quantity exceeds the detail total.
                        bool caso1 = (((!a.MatricoleScaricoAutomatico
                                       && !a.LottiScaricoAutomatico
                                       && (int)a.Causale1_FlagQtaDisponibile == -1
                                       && !a.RigaImportata)
                                       || ((!a.MatricoleCaricoAutomatico
                                                       && !a.LottiCaricoAutomatico
                                                       && a.Causale1_FlagQtaDisponibile == Segno.Positivo
                                                       && !a.RigaImportata)
                                           || a.QuantitaRiga > a.QuantitaDettaglio)));

                        // The quantities must also differ, and the group must have real details.
                        // Example: LottiCaricoAutomatico true on a Positivo causale, row 10
                        // against details 12, gives caso1 false and no warning. Against details 8,
                        // 10 is greater than 8, so it warns.
                        return ((caso1) && (!a.SoloDettagliFittizi && a.QuantitaRiga != a.QuantitaDettaglio));
                    },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });
            }
            else
            {
                // Reports automatic unloading that fell short on the Causale1 side. GestitoLotti
                // decides whether the message speaks of lots or of serials.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return (a.MatricoleScaricoAutomatico || a.LottiScaricoAutomatico) && (int)a.Causale1_FlagQtaDisponibile == -1 && a.QuantitaRiga != a.QuantitaDettaglio; },
                    Message = row => new MessageItem("Non è stato possibile scaricare automaticamente {0} per mancanza di disponibilità alla riga {1} per il deposito {2}", -1, MessageType.Warning, row.GestitoLotti ? "i lotti" : "le matricole", row.NumeroRiga.ToString(), row.Deposito1)
                });

                // Same shortfall check, driven by the Causale2 sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return (a.MatricoleScaricoAutomatico || a.LottiScaricoAutomatico) && (int)a.Causale2_FlagQtaDisponibile == -1 && a.QuantitaRiga != a.QuantitaDettaglio; },
                    Message = row => new MessageItem("Non è stato possibile scaricare automaticamente {0} per mancanza di disponibilità alla riga {1} per il deposito {2}", -1, MessageType.Warning, row.GestitoLotti ? "i lotti" : "le matricole", row.NumeroRiga.ToString(), row.Deposito1)
                });

                // Automatic loading whose detail total differs from the row quantity, checked for
                // the Causale1 sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return (a.MatricoleCaricoAutomatico || a.LottiCaricoAutomatico) && a.Causale1_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio; },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });

                // Same automatic loading check for the Causale2 sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return (a.MatricoleCaricoAutomatico || a.LottiCaricoAutomatico) && a.Causale2_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio; },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });

                // With ||, this matches when either lots or serials are not unloaded
                // automatically. Example: MatricoleScaricoAutomatico false and
                // LottiScaricoAutomatico true still matches, given a -1 sign and differing
                // quantities.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.MatricoleScaricoAutomatico == false || a.LottiScaricoAutomatico == false) && (int)a.Causale1_FlagQtaDisponibile == -1 && a.QuantitaRiga != a.QuantitaDettaglio); },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });

                // Same non-automatic unloading check for the Causale2 sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.MatricoleScaricoAutomatico == false || a.LottiScaricoAutomatico == false) && (int)a.Causale2_FlagQtaDisponibile == -1 && a.QuantitaRiga != a.QuantitaDettaglio); },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });

                // Non-automatic loading with differing quantities, for the Causale1 Positivo sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.MatricoleCaricoAutomatico == false || a.LottiCaricoAutomatico == false) && a.Causale1_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio); },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });

                // Same non-automatic loading check for the Causale2 Positivo sign.
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.MatricoleCaricoAutomatico == false || a.LottiCaricoAutomatico == false) && a.Causale2_FlagQtaDisponibile == Segno.Positivo && a.QuantitaRiga != a.QuantitaDettaglio); },
                    Message = row => new MessageItem("La quantità della riga {0} per il deposito {1} è diversa dalla quantità dei dettagli: la quantità di riga è {2} {4} mentre quella dei dettagli è {3} {4}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2, row.QuantitaRiga.ToString(formatNumber), row.QuantitaDettaglio.ToString(formatNumber), row.UnitaMisura)
                });
            }

            // Evaluated against the grouped records, so each row side yields at most one message
            // per rule.
            CheckValidationRules(rows, messageList, mList);

            rows = new RowValidationsDettagli();

            // These rules run only after the automatic step (checkOnIsValid false) and only when
            // details are mandatory. A lot or serial counts as missing when its id is 0 and its
            // text is blank or the "<Da Assegnare>" placeholder.
            if (!checkOnIsValid && Impostazioni.DettagliMovimentazioneObbligatori)
            {
                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.GestitoLotti && a.IdLotto == 0 && (String.IsNullOrWhiteSpace(a.Lotto) || a.Lotto == "<Da Assegnare>") && (int)a.Causale1_FlagQtaDisponibile == -1)); },
                    Message = row => new MessageItem("Impostare sulla riga {0} il lotto dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });

                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.GestitoLotti && a.IdLotto == 0 && (String.IsNullOrWhiteSpace(a.Lotto) || a.Lotto == "<Da Assegnare>") && (int)a.Causale2_FlagQtaDisponibile == -1)); },
                    Message = row => new MessageItem("Impostare sulla riga {0} il lotto dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });

                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.GestitoMatricole && a.IdMatricola == 0 && (String.IsNullOrWhiteSpace(a.Matricola) || a.Matricola == "<Da Assegnare>") && (int)a.Causale1_FlagQtaDisponibile == -1)); },
                    Message = row => new MessageItem("Impostare sulla riga {0} la matricola dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });

                rows.Add(new RowValidationDettagli<RigaDocumentoDettagliata>()
                {
                    Predicate = a => { return ((a.GestitoMatricole && a.IdMatricola == 0 && (String.IsNullOrWhiteSpace(a.Matricola) || a.Matricola == "<Da Assegnare>") && (int)a.Causale2_FlagQtaDisponibile == -1)); },
                    Message = row => new MessageItem("Impostare sulla riga {0} la matricola dell'articolo {1} relativo al dettaglio {2} nel deposito {3}", -1, MessageType.Warning, row.NumeroRiga.ToString(), row.Articolo, row.NrDettaglioMovimentazione == 0 ? 1.ToString() : row.NrDettaglioMovimentazione.ToString(), row.NrDettaglio == 1 || row.NrDettaglio == 0 ? row.Deposito1 : row.Deposito2)
                });
            }

            // Evaluated against the ungrouped righeDettagliate parameter, so every detail that
            // lacks its lot or serial gets its own warning.
            CheckValidationRules(rows, messageList, righeDettagliate);
        }

        /// <summary>
        /// Copies article, quantity, conversion, lot, serial and unit data from the lookup result
        /// onto the row. Causale and deposit data are copied only for non-note rows once
        /// CausaleMagazzinoEDI is set. The header causale goes first, and non-blank causali from
        /// the result then replace it. The result's Deposito1 is assigned after
        /// SetCausale1Magazzino, so it replaces any deposit that call filled in, even with an empty
        /// value.
        /// </summary>
        public virtual void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            rigaBase.Articolo = rigaDocumentoBaseResult.Articolo;
            rigaBase.TipoArticoloProduzione = rigaDocumentoBaseResult.TipoArticoloProduzione;
            rigaBase.Quantita = rigaDocumentoBaseResult.Quantita;
            rigaBase.QuantitaBase = rigaDocumentoBaseResult.QuantitaBase;
            rigaBase.FattoreConversione = rigaDocumentoBaseResult.FattoreConversione;
            rigaBase.FattoreConversioneVariabile = rigaDocumentoBaseResult.FattoreConversioneVariabile;

            //LOTTI
            rigaBase.GestitoLotti = rigaDocumentoBaseResult.GestitoLotti;
            rigaBase.LottiAutomatici = rigaDocumentoBaseResult.LottiAutomatici;
            rigaBase.LottiCaricoAutomatico = rigaDocumentoBaseResult.LottiCaricoAutomatico;
            rigaBase.LottiScaricoAutomatico = rigaDocumentoBaseResult.LottiScaricoAutomatico;
            rigaBase.GeneraCodiceLottoPreSalvataggio = rigaDocumentoBaseResult.GeneraCodiceLottoPreSalvataggio;
            rigaBase.ClasseNumerazioneLotti = rigaDocumentoBaseResult.ClasseNumerazioneLotti;

            //MATRICOLE
            rigaBase.GestitoMatricole = rigaDocumentoBaseResult.GestitoMatricole;
            rigaBase.MatricoleAutomatiche = rigaDocumentoBaseResult.MatricoleAutomatiche;
            rigaBase.MatricoleCaricoAutomatico = rigaDocumentoBaseResult.MatricoleCaricoAutomatico;
            rigaBase.MatricoleScaricoAutomatico = rigaDocumentoBaseResult.MatricoleScaricoAutomatico;
            rigaBase.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBaseResult.GeneraCodiceMatricolaPreSalvataggio;
            rigaBase.ClasseNumerazioneMatricole = rigaDocumentoBaseResult.ClasseNumerazioneMatricole;

            //MATRICOLA ESTERNA
            rigaBase.MatricolaEsterna = rigaDocumentoBaseResult.MatricolaEsterna;
            rigaBase.MatricolaEsternaObbligatoria = rigaDocumentoBaseResult.MatricolaEsternaObbligatoria;

            rigaBase.UnitaMisura = rigaDocumentoBaseResult.UnitaMisura;
            rigaBase.UnitaMisuraBase = rigaDocumentoBaseResult.UnitaMisuraBase;

            rigaBase.RigaCollegata = rigaDocumentoBaseResult.RigaCollegata;

            // ElementoDiKit and ElementoDiBundle are only ever switched on here: once true on the
            // row, a false result leaves them true.
            if (rigaBase.ElementoDiKit == false)
            {
                rigaBase.ElementoDiKit = rigaDocumentoBaseResult.ElementoDiKit;
            }

            if (rigaBase.ElementoDiBundle == false)
            {
                rigaBase.ElementoDiBundle = rigaDocumentoBaseResult.ElementoDiBundle;
            }

            rigaBase.IsRigaDiMagazzino = rigaDocumentoBaseResult.IsRigaDiMagazzino;

            if (rigaBase.TipoRiga != TipoRigaDocumento.Nota && CausaleMagazzinoEDI != null)
            {
                SetCausale1Magazzino(rigaBase, CausaleMagazzinoEDI);
                rigaBase.Deposito1 = rigaDocumentoBaseResult.Deposito1;
                rigaBase.Deposito1_GestisceUbicazioni = rigaDocumentoBaseResult.Deposito1_GestisceUbicazioni;
                rigaBase.Deposito1_NumeroCoordinate = rigaDocumentoBaseResult.Deposito1_NumeroCoordinate;
                rigaBase.Deposito1_UbicazioniFacoltative = rigaDocumentoBaseResult.Deposito1_UbicazioniFacoltative;
                rigaBase.Deposito1_TipoDepositoQualita = rigaDocumentoBaseResult.Deposito1_TipoDepositoQualita;

                // Second causale and deposit come from the header causale only when it moves
                // between deposits. Otherwise the row's existing side-2 values stay.
                if (CausaleMagazzinoEDI.MovimentoDaDepositoADeposito)
                {
                    SetCausale2Magazzino(rigaBase, CausaleMagazzinoEDI.CausaleMagazzino2);
                    rigaBase.Deposito2 = rigaDocumentoBaseResult.Deposito2;
                    rigaBase.Deposito2_GestisceUbicazioni = rigaDocumentoBaseResult.Deposito2_GestisceUbicazioni;
                    rigaBase.Deposito2_NumeroCoordinate = rigaDocumentoBaseResult.Deposito2_NumeroCoordinate;
                    rigaBase.Deposito2_UbicazioniFacoltative = rigaDocumentoBaseResult.Deposito2_UbicazioniFacoltative;
                    rigaBase.Deposito2_TipoDepositoQualita = rigaDocumentoBaseResult.Deposito2_TipoDepositoQualita;
                }

                if (!String.IsNullOrWhiteSpace(rigaDocumentoBaseResult.Causale1))
                {
                    rigaBase.Causale1 = rigaDocumentoBaseResult.Causale1;
                    rigaBase.Causale1_FlagQtaDisponibile = rigaDocumentoBaseResult.Causale1_FlagQtaDisponibile;
                    rigaBase.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBaseResult.Causale1_MovimentoDaDepositoADeposito;
                    rigaBase.Causale1_MovimentoAValore = rigaDocumentoBaseResult.Causale1_MovimentoAValore;
                }

                if (!String.IsNullOrWhiteSpace(rigaDocumentoBaseResult.Causale2))
                {
                    rigaBase.Causale2 = rigaDocumentoBaseResult.Causale2;
                    rigaBase.Causale2_FlagQtaDisponibile = rigaDocumentoBaseResult.Causale2_FlagQtaDisponibile;
                    rigaBase.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBaseResult.Causale2_MovimentoDaDepositoADeposito;
                }
            }

            rigaBase.GestitoMatricole = rigaDocumentoBaseResult.GestitoMatricole;
            rigaBase.GestitoLotti = rigaDocumentoBaseResult.GestitoLotti;

            rigaBase.GestitoVarianti = rigaDocumentoBaseResult.GestitoVarianti;
            rigaBase.NumeroVarianti = rigaDocumentoBaseResult.NumeroVarianti;

            rigaBase.IsDistintaBase = rigaDocumentoBaseResult.IsDistinaBase;
            rigaBase.TipoDistinta = rigaDocumentoBaseResult.TipoDistinta;

            // Prices are applied only when both the result and its PrezziProdotto are valid.
            // Otherwise the row keeps its current price and discounts.
            if (rigaDocumentoBaseResult.IsValid)
            {
                if (rigaDocumentoBaseResult.PrezziProdotto.IsValid)
                {
                    SetPrezziArticolo(rigaBase, rigaDocumentoBaseResult.PrezziProdotto);
                }
            }

            // The quality class is copied only when a header causale exists and does not ignore
            // quality.
            if (CausaleMagazzinoEDI != null && CausaleMagazzinoEDI.IgnoraQualita == false)
            {
                rigaBase.IdClasseCollaudo = rigaDocumentoBaseResult.IdClasseCollaudo;
            }
        }

        /// <summary>
        /// The base ignores numeroRigaCorrente and delegates. Overrides can use the counter.
        /// </summary>
        public virtual void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        /// <summary>
        /// Does nothing for an invalid price set. For an Omaggio row with NoScontoSuOmaggio, all
        /// five discounts are zeroed, while the unit value and price list are still copied.
        /// </summary>
        public virtual void SetPrezziArticolo(RigaDocumentoBase riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
        {
            if (prezziScontiProdottoRigaDocumento.IsValid)
            {
                riga.ValoreUnitario = prezziScontiProdottoRigaDocumento.ValoreUnitario;

                if (riga.TipoRiga == TipoRigaDocumento.Omaggio && Impostazioni.NoScontoSuOmaggio)
                {
                    riga.Sconto1 = 0;
                    riga.Sconto2 = 0;
                    riga.Sconto3 = 0;
                    riga.Sconto4 = 0;
                    riga.ScontoAValore = 0;
                }
                else
                {
                    riga.Sconto1 = prezziScontiProdottoRigaDocumento.Sconto1;
                    riga.Sconto2 = prezziScontiProdottoRigaDocumento.Sconto2;
                    riga.Sconto3 = prezziScontiProdottoRigaDocumento.Sconto3;
                    riga.Sconto4 = prezziScontiProdottoRigaDocumento.Sconto4;
                    riga.ScontoAValore = prezziScontiProdottoRigaDocumento.ScontoAValore;
                }

                riga.IdListino = prezziScontiProdottoRigaDocumento.IdListino;
                riga.DescrizioneListino = prezziScontiProdottoRigaDocumento.DescrizioneListino;
                riga.TipoListino = prezziScontiProdottoRigaDocumento.TipoListino;
            }
        }

        public virtual void SetCausaleMagazzinoTesta(CausaleMagazzinoResult causaleMagazzinoResult, Boolean applicaDefault)
        {
            SetCausaleMagazzinoTesta(causaleMagazzinoResult.CausaleMagazzino, applicaDefault);
        }

        /// <summary>
        /// Stores the header causale and its second causale, then lets Impostazioni adapt to the
        /// causale. causaleMagazzino must not be null, since its CausaleMagazzino2 is read
        /// directly.
        /// </summary>
        public virtual void SetCausaleMagazzinoTesta(CausaliMagazzino causaleMagazzino, Boolean applicaDefault)
        {
            CausaleMagazzinoEDI = causaleMagazzino;
            CausaleMagazzino2EDI = causaleMagazzino.CausaleMagazzino2;

            Impostazioni.SetTipoCausale(causaleMagazzino);
        }

        /// <summary>
        /// Applies the causale, then clears Deposito1 when the quality class switches between zero
        /// and non-zero. Example: class 0 to 3 resets the deposit, while 2 to 3 keeps it. Deposits
        /// and the second causale from the result fill only blank fields, and the side-2 ones only
        /// for deposit-to-deposit causali.
        /// </summary>
        public virtual void SetCausale1DepositoRiga(RigaDocumentoBase riga, CausaleMagazzinoResult causaleMagazzinoResult)
        {
            SetCausale1Magazzino(riga, causaleMagazzinoResult.CausaleMagazzino);
            if (riga.IdClasseCollaudo != causaleMagazzinoResult.IdClasseCollaudo)
            {
                if ((riga.IdClasseCollaudo == 0 && causaleMagazzinoResult.IdClasseCollaudo != 0) || (riga.IdClasseCollaudo != 0 && causaleMagazzinoResult.IdClasseCollaudo == 0))
                {
                    riga.Deposito1 = string.Empty;
                    SetDeposito1(riga, new Deposito());
                }
            }
            riga.IdClasseCollaudo = causaleMagazzinoResult.IdClasseCollaudo;

            if (String.IsNullOrWhiteSpace(riga.Deposito1) && causaleMagazzinoResult.Deposito1 != null)
            {
                SetDeposito1(riga, causaleMagazzinoResult.Deposito1);
            }

            if (causaleMagazzinoResult.CausaleMagazzino.MovimentoDaDepositoADeposito)
            {
                if (String.IsNullOrWhiteSpace(riga.Causale2) && causaleMagazzinoResult.CausaleMagazzino.CausaleMagazzino2 != null)
                {
                    SetCausale2Magazzino(riga, causaleMagazzinoResult.CausaleMagazzino.CausaleMagazzino2);
                }

                if (String.IsNullOrWhiteSpace(riga.Deposito2) && causaleMagazzinoResult.Deposito2 != null)
                {
                    SetDeposito2(riga, causaleMagazzinoResult.Deposito2);
                }
            }
        }

        /// <summary>
        /// The result describes this causale by itself, so its Deposito1 becomes the row's
        /// Deposito2. When the result has no deposit, Deposito2 keeps whatever SetCausale2Magazzino
        /// left.
        /// </summary>
        public virtual void SetCausale2DepositoRiga(RigaDocumentoBase riga, CausaleMagazzinoResult causaleMagazzinoResult)
        {
            SetCausale2Magazzino(riga, causaleMagazzinoResult.CausaleMagazzino);
            if (causaleMagazzinoResult.Deposito1 != null)
            {
                SetDeposito2(riga, causaleMagazzinoResult.Deposito1);
            }
        }

        /// <summary>
        /// A null causale clears the causale fields and Deposito1 and sets the sign to Nessuno. The
        /// hook runs before the fallback, so a deposit set by an override is kept, and the
        /// causale's default Deposito1 fills only a blank deposit.
        /// </summary>
        public virtual void SetCausale1Magazzino(RigaDocumentoBase riga, CausaliMagazzino causaleMagazzino1)
        {
            if (causaleMagazzino1 != null)
            {
                riga.Causale1 = causaleMagazzino1.Causale;
                riga.Causale1_FlagQtaDisponibile = causaleMagazzino1.FlagQtaDisponibile;
                riga.Causale1_MovimentoDaDepositoADeposito = causaleMagazzino1.MovimentoDaDepositoADeposito;
                riga.Causale1_MovimentoAValore = causaleMagazzino1.MovimentoAValore;
                SetCausale1Magazzino_SetDeposito1(riga, causaleMagazzino1);
                if (String.IsNullOrWhiteSpace(riga.Deposito1))
                {
                    riga.Deposito1 = causaleMagazzino1.Deposito1;
                }
            }
            else
            {
                riga.Causale1 = string.Empty;
                riga.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                riga.Causale1_MovimentoDaDepositoADeposito = false;
                riga.Causale1_MovimentoAValore = false;
                riga.Deposito1 = string.Empty;
            }
        }


        /// <summary>
        /// Empty in this class. It runs inside SetCausale1Magazzino after the causale flags are
        /// set.
        /// </summary>
        public virtual void SetCausale1Magazzino_SetDeposito1(RigaDocumentoBase riga, CausaliMagazzino causaleMagazzino1)
        {
        }

        /// <summary>
        /// Side-2 deposit-to-deposit is always false, whatever the causale says. The causale's
        /// default deposit fills a blank Deposito2 only when the Logistica module is not licensed.
        /// Null clears the side-2 fields.
        /// </summary>
        public virtual void SetCausale2Magazzino(RigaDocumentoBase riga, CausaliMagazzino causaleMagazzino2)
        {
            if (causaleMagazzino2 != null)
            {
                riga.Causale2 = causaleMagazzino2.Causale;
                riga.Causale2_FlagQtaDisponibile = causaleMagazzino2.FlagQtaDisponibile;
                riga.Causale2_MovimentoDaDepositoADeposito = false;
                if (LicenseHelper.IsEnabled(ModuliGestionali.Logistica) == false && String.IsNullOrWhiteSpace(riga.Deposito2))
                {
                    riga.Deposito2 = causaleMagazzino2.Deposito1;
                }
            }
            else
            {
                riga.Causale2 = string.Empty;
                riga.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                riga.Causale2_MovimentoDaDepositoADeposito = false;
                riga.Deposito2 = string.Empty;
            }
        }

        /// <summary>
        /// Copies the deposit's code, location settings and quality type onto side 1 of the row.
        /// </summary>
        public virtual void SetDeposito1(RigaDocumentoBase riga, Deposito deposito)
        {
            riga.Deposito1 = deposito.CodiceDeposito;
            riga.Deposito1_GestisceUbicazioni = deposito.GestisceUbicazioni;
            riga.Deposito1_NumeroCoordinate = deposito.NumeroCoordinate;
            riga.Deposito1_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
            riga.Deposito1_TipoDepositoQualita = deposito.TipologiaDepositoQualita;
        }

        /// <summary>
        /// Copies the deposit's code, location settings and quality type onto side 2 of the row.
        /// </summary>
        public virtual void SetDeposito2(RigaDocumentoBase riga, Deposito deposito)
        {
            riga.Deposito2 = deposito.CodiceDeposito;
            riga.Deposito2 = deposito.CodiceDeposito;
            riga.Deposito2_GestisceUbicazioni = deposito.GestisceUbicazioni;
            riga.Deposito2_NumeroCoordinate = deposito.NumeroCoordinate;
            riga.Deposito2_UbicazioniFacoltative = deposito.UbicazioniFacoltative;
            riga.Deposito2_TipoDepositoQualita = deposito.TipologiaDepositoQualita;
        }

        /// <summary>
        /// Genera parametri per effettuare la chiamata a SRV_ESPLOSIONE_DISTINTA_BASE
        /// </summary>
        /// <param name="rigaDocumentoBase"></param>
        /// <returns></returns>
        public virtual RigaDocumentoEsplosioneDistintaBaseParamEntity GeneraParametriEsplosioneDistinta(RigaDocumentoBase rigaDocumentoBase)
        {
            // Only RigaNuova is filled in this class: it is true when the row has no article yet.
            var rigaParamEntity = new RigaDocumentoEsplosioneDistintaBaseParamEntity();

            if (string.IsNullOrWhiteSpace(rigaDocumentoBase.Articolo))
            {
                rigaParamEntity.RigaNuova = true;
            }

            return rigaParamEntity;
        }

        /// <summary>
        /// Genera parametri per effettuare la chiamata SRV_GESTIONE_DETTAGLI
        /// </summary>
        /// <param name="rigaDocumentoBase"></param>
        /// <returns></returns>
        public virtual ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase)
        {
            return GeneraParametriDettagli(rigaDocumentoBase, false);
        }

        /// <summary>
        /// Genera parametri per effettuare la chiamata SRV_GESTIONE_DETTAGLI
        /// </summary>
        /// <param name="rigaDocumentoBase"></param>
        /// <param name="fromImportazione"></param>
        /// <returns></returns>
        public virtual ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase, bool fromImportazione)
        {
            // Packs the document settings and the row's fields into the parameters for detail
            // management. The document's detail and fulfillment lists are handed over as
            // references.
            var param = new ParametriDettagli();

            param.DettagliMovimentazione = DettagliMovimentazione;
            param.DettagliEvasione = DettaglioEvasione;
            param.DettagliMovimentazioneObbligatori = Impostazioni.DettagliMovimentazioneObbligatori;
            param.ScaricaDettagliAutomatici = Impostazioni.ScaricaDettagliAutomatici;
            param.CaricaDettagliAutomatici = Impostazioni.CaricaDettagliAutomatici;
            param.VisualizzaDisponibile = Impostazioni.VisualizzaDisponibile;
            param.VisualizzaPresuntoDisponibile = Impostazioni.VisualizzaPresuntoDisponibile;
            param.VisualizzaVendibile = Impostazioni.VisualizzaVendibile;
            param.TipoIndiceScaricoAutomatico = Impostazioni.TipoIndiceScaricoAutomatico;

            // A row counts as imported when any of its details has Importato set.
            var righeImportate = DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumentoBase.IdRiga && a.Importato);
            param.IsRigaDocumentoImportata = righeImportate != null && righeImportate.Count() != 0;

            // Read-only when the document has EntityState None, or when the row is imported,
            // unless the document is a BollaSostituzione.
            param.IsReadOnly = EntityState == CardEntityState.None || (param.IsRigaDocumentoImportata && (TipoDocumento != TipologiaDocumento.BollaSostituzione));
            param.TipoFamiglia = TipoFamiglia;
            param.TipoDocumento = TipoDocumento;
            param.FromMorphing = false;
            param.FromImportazione = fromImportazione;
            param.IdDocumento = rigaDocumentoBase.IdDocumento;

            param.DataRegistrazione = DataRegistrazione;
            param.DataDocumento = DataDocumento;
            // Always six months after the application date. For example, an application date at
            // the start of January gives the start of July.
            param.DataPresuntaConsegna = UserContext.Current.DataApplicazione.AddMonths(6);

            param.IdRiga = rigaDocumentoBase.IdRiga;
            param.Articolo = rigaDocumentoBase.Articolo;
            param.Quantita = rigaDocumentoBase.Quantita;
            param.QuantitaBase = rigaDocumentoBase.QuantitaBase;
            param.FattoreConversione = rigaDocumentoBase.FattoreConversione;
            param.FattoreConversioneVariabile = rigaDocumentoBase.FattoreConversioneVariabile;
            param.UnitaMisura = rigaDocumentoBase.UnitaMisura;
            param.UnitaMisuraBase = rigaDocumentoBase.UnitaMisuraBase;
            param.ValoreUnitario = rigaDocumentoBase.ValoreUnitario;

            param.Causale1 = rigaDocumentoBase.Causale1;
            param.Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito;
            param.Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale1_FlagQtaDisponibile;
            param.Causale1_MovimentoAValore = rigaDocumentoBase.Causale1_MovimentoAValore;
            param.Deposito1 = rigaDocumentoBase.Deposito1;
            param.Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni;
            param.Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate;
            param.Causale2 = rigaDocumentoBase.Causale2;
            param.Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito;
            param.Causale2_FlagQtaDisponibile = rigaDocumentoBase.Causale2_FlagQtaDisponibile;
            param.Deposito2 = rigaDocumentoBase.Deposito2;
            param.Deposito2_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni;
            param.Deposito2_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate;

            param.GestitoLotti = rigaDocumentoBase.GestitoLotti;
            // A causale that moves value switches every automatic lot and serial flag off.
            // Example: LottiAutomatici true with Causale1_MovimentoAValore true gives false.
            // GestitoLotti and GestitoMatricole still pass unchanged.
            param.LottiAutomatici = rigaDocumentoBase.LottiAutomatici && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.LottiCaricoAutomatico = rigaDocumentoBase.LottiCaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.LottiScaricoAutomatico = rigaDocumentoBase.LottiScaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.GeneraCodiceLottoPreSalvataggio = rigaDocumentoBase.GeneraCodiceLottoPreSalvataggio && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.ClasseNumerazioneLotti = rigaDocumentoBase.ClasseNumerazioneLotti;

            param.GestitoMatricole = rigaDocumentoBase.GestitoMatricole;
            param.MatricoleAutomatiche = rigaDocumentoBase.MatricoleAutomatiche && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.MatricoleCaricoAutomatico = rigaDocumentoBase.MatricoleCaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.MatricoleScaricoAutomatico = rigaDocumentoBase.MatricoleScaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio && !rigaDocumentoBase.Causale1_MovimentoAValore;
            param.ClasseNumerazioneMatricole = rigaDocumentoBase.ClasseNumerazioneMatricole;
            param.MatricolaEsterna = rigaDocumentoBase.MatricolaEsterna;
            param.MatricolaEsternaObbligatoria = rigaDocumentoBase.MatricolaEsternaObbligatoria;

            param.GestitoVarianti = rigaDocumentoBase.GestitoVarianti;
            param.NumeroVarianti = rigaDocumentoBase.NumeroVarianti;

            param.IdAnagrafica = IdAnagrafica;

            return param;
        }

        /// <summary>
        /// The master list goes through the list overload, which first removes the row's old
        /// details. Only then are all unfiltered slave details marked Added, stamped with this
        /// document's id and appended, without the quantity filter the list overload applies.
        /// </summary>
        public virtual bool AggiornaDettagli(RigaDocumentoBase riga, ObservableList1N<RigaDettaglioMovimentazioneBase, RigaDettaglioMovimentazioneBase> dettagliNuovi, bool aggiornaQuantitaRiga)
        {
            bool retVal = AggiornaDettagli(riga, dettagliNuovi.Master.ToList(), aggiornaQuantitaRiga);
            if (dettagliNuovi.Slave != null)
            {
                List<RigaDettaglioMovimentazioneBase> dettagliNuovoTotali = dettagliNuovi.UnfilteredSlave.ToList();
                dettagliNuovoTotali.ForEach(a => { a.State = EstroAF.EntityState.Added; a.IdDocumento = IdDocumento; });
                DettagliMovimentazione.AddRange(dettagliNuovoTotali);
            }
            return retVal;
        }

        /// <summary>
        /// Replaces one row's details and rebuilds its fulfillment entries, optionally
        /// recalculating the row quantity from the new details. Returns true when the row quantity
        /// changed or QuantitaNonFatturataModificata reports a change. The base hooks return 0 and
        /// false, so there only the quantity counts.
        /// </summary>
        public virtual bool AggiornaDettagli(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> dettagliNuovi, bool aggiornaQuantitaRiga)
        {
            // The fulfillment entries are captured before CancellaDettagliMovimentazione removes
            // them, because their links are copied onto the rebuilt entries below.
            var originaliJoinConvertiti = DettaglioEvasione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList();
            List<RigaDettaglioMovimentazioneBase> originaliCachati = null;
            if (TipoDocumento == TipologiaDocumento.PackingList)
            {
                // For packing lists, the old details are kept so their ColloFiglio and ColloPadre
                // values can be carried over to the new details.
                originaliCachati = DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList();
            }

            CancellaDettagliMovimentazione(riga);

            // Captures the row quantity before any recalculation, so the return value can compare
            // against it.
            decimal qtaTotaleRigaBase = riga.Quantita;
            decimal qtaNonEvasaOld = GetQuantitaNonFatturata(riga);
            if (aggiornaQuantitaRiga)
            {
                if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                {
                    // For deposit-to-deposit movements, only Negativo details are summed, so goods
                    // moved count once and not once per side. Example: moving 5 gives a Negativo
                    // side of 5 and a Positivo side of 5, so Quantita becomes 5, not 10.
                    if (riga.Causale1_MovimentoDaDepositoADeposito)
                    {
                        riga.QuantitaBase = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglioBase);
                        riga.Quantita = dettagliNuovi.Where(a => a.FlagQtaDisponibile == Segno.Negativo).Sum(a => a.QtaDettaglio);
                    }
                    else
                    {
                        riga.QuantitaBase = dettagliNuovi.Sum(a => a.QtaDettaglioBase);
                        riga.Quantita = dettagliNuovi.Sum(a => a.QtaDettaglio);
                    }


                    // Empty in this class. It runs only when the quantity was recalculated.
                    AggiornaQuantitaNonFatturata(riga, dettagliNuovi);
                }
            }

            List<RigaDettaglioMovimentazioneBase> dettagliNuoviToSave = null;
            // For an unloading causale (underlying value -1), empty details are dropped unless
            // they replace a row or carry an original movement number. Example: details of 3, 0
            // and 0 with no flags keep only the first. Other causali keep every detail, zeros
            // included.
            if ((int)riga.Causale1_FlagQtaDisponibile == -1)
            {
                dettagliNuoviToSave = dettagliNuovi.Where(a => a.QtaDettaglio > 0 || a.QtaDettaglioBase > 0 || a.RigaSostituita || a.NrDettaglioMovOriginale != 0).ToList();
            }
            else
            {
                dettagliNuoviToSave = dettagliNuovi.ToList();
            }

            // Every kept detail becomes Added with this document's id, whatever state it had
            // before.
            dettagliNuoviToSave.ForEach(a => { a.State = EstroAF.EntityState.Added; a.IdDocumento = IdDocumento; });


            if (TipoDocumento == TipologiaDocumento.PackingList && originaliCachati != null)
            {
                foreach (var item in dettagliNuoviToSave)
                {
                    // Matched by row, side and detail number. Only blank collo values on the new
                    // detail are filled, so values already set on it win.
                    var origRiga = originaliCachati.FirstOrDefault(a => a.IdRiga == item.IdRiga
                                                                        && a.NrDettaglio == item.NrDettaglio
                                                                        && a.NrDettaglioMovimentazione == item.NrDettaglioMovimentazione);
                    if (origRiga != null)
                    {
                        if (!String.IsNullOrWhiteSpace(origRiga.ColloFiglio) && String.IsNullOrWhiteSpace(item.ColloFiglio))
                        {
                            item.ColloFiglio = origRiga.ColloFiglio;
                        }
                        if (!String.IsNullOrWhiteSpace(origRiga.ColloPadre) && String.IsNullOrWhiteSpace(item.ColloPadre))
                        {
                            item.ColloPadre = origRiga.ColloPadre;
                        }
                    }
                }
            }


            DettagliMovimentazione.AddRange(dettagliNuoviToSave);


            // Rebuilds each old fulfillment entry whose side matches a new detail, and whose
            // detail number equals GetNrDettaglioMovimentazione for that detail. The detail number
            // and quantities come from the new detail; links and fulfilled quantities come from
            // the old entry. Example: old entry 2 with QtaEvasa 1 and a new unloading detail
            // numbered 1 with original number 2 and quantity 3 give entry 1 with QtaDettaglio 3
            // and QtaEvasa 1. Old entries with no match are not recreated.
            IEnumerable<RigaDettaglioEvasioneCommon> dettaglioEvasione = from dettagliMovimentazioneEvasione in originaliJoinConvertiti
                                                                         join dettagliMovimentazione in DettagliMovimentazione on dettagliMovimentazioneEvasione.IdRiga equals dettagliMovimentazione.IdRiga
                                                                         where dettagliMovimentazioneEvasione.NrDettaglio == dettagliMovimentazione.NrDettaglio &&
                                                                               dettagliMovimentazioneEvasione.NrDettaglioMovimentazione == GetNrDettaglioMovimentazione(riga, dettagliMovimentazione)
                                                                         select new RigaDettaglioEvasioneCommon
                                                                         {
                                                                             IdDocumento = dettagliMovimentazioneEvasione.IdDocumento,
                                                                             IdRiga = dettagliMovimentazioneEvasione.IdRiga,
                                                                             NrDettaglio = dettagliMovimentazioneEvasione.NrDettaglio,
                                                                             NrDettaglioMovimentazione = dettagliMovimentazione.NrDettaglioMovimentazione,
                                                                             NrDettaglioEvasione = dettagliMovimentazioneEvasione.NrDettaglioEvasione,
                                                                             TipoDocumentoCollegato = dettagliMovimentazioneEvasione.TipoDocumentoCollegato,
                                                                             IdDocumentoCollegato = dettagliMovimentazioneEvasione.IdDocumentoCollegato,
                                                                             IdRigaDocumentoCollegato = dettagliMovimentazioneEvasione.IdRigaDocumentoCollegato,
                                                                             NrDettaglioDocumentoCollegato = dettagliMovimentazioneEvasione.NrDettaglioDocumentoCollegato,
                                                                             NrDettaglioMovimentazioneDocumentoCollegato = dettagliMovimentazioneEvasione.NrDettaglioMovimentazioneDocumentoCollegato,
                                                                             NrDettaglioEvasioneDocumentoCollegato = dettagliMovimentazioneEvasione.NrDettaglioEvasioneDocumentoCollegato,
                                                                             QtaDettaglio = dettagliMovimentazione.QtaDettaglio,
                                                                             QtaDettaglioBase = dettagliMovimentazione.QtaDettaglioBase,
                                                                             QtaEvasa = dettagliMovimentazioneEvasione.QtaEvasa,
                                                                             QtaEvasaBase = dettagliMovimentazioneEvasione.QtaEvasaBase,
                                                                             QtaCrossAreaEvasa = dettagliMovimentazioneEvasione.QtaCrossAreaEvasa,
                                                                             QtaCrossAreaEvasaBase = dettagliMovimentazioneEvasione.QtaCrossAreaEvasaBase,
                                                                             Chiusa = dettagliMovimentazioneEvasione.Chiusa,
                                                                         };

            DettaglioEvasione.AddRange(dettaglioEvasione.ToList<RigaDettaglioEvasioneCommon>());

            bool qtaNonEvasaModificata = QuantitaNonFatturataModificata(qtaNonEvasaOld, dettagliNuovi);

            if (qtaTotaleRigaBase != riga.Quantita || qtaNonEvasaModificata)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Empty in this class. AggiornaDettagli calls it after recalculating the row quantity.
        /// </summary>
        public virtual void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
        }

        /// <summary>
        /// Generazione e aggiunta alla lista dei nuovi Dettagli di movimentazione.
        /// </summary>
        /// <param name="riga"></param>
        public virtual void AggiungiDettagli(RigaDocumentoBase riga)
        {
            // Notes get no details. A serial row gets one detail per whole unit of QuantitaBase,
            // numbered from 1. Example: 3 gives details 1 to 3, 2.5 gives 1 and 2, and 0 gives
            // none. Any other row gets detail 1 carrying the whole quantity.
            if (riga.TipoRiga != TipoRigaDocumento.Nota)
            {
                if (riga.GestitoMatricole)
                {
                    for (int i = 1; i <= riga.QuantitaBase; i++)
                    {
                        SetDettaglioMovimentazione(riga, i);
                    }
                }
                else
                {
                    SetDettaglioMovimentazione(riga, 1);
                }
            }
        }

        /// <summary>
        /// Renumbers the unloading-side details of one row from 1 upward, in list order, for rows
        /// managing details or variants that move between deposits or unload. The matching
        /// fulfillment entry and the loading detail linked to the old number are looked up before
        /// each renumbering, then moved to the new number. Example: unloading numbers 3 and 5
        /// become 1 and 2, and the loading detail linked to 5 gets link 2.
        /// </summary>
        public void RinumeraDettagliInScarico(RigaDocumentoBase riga)
        {
            int nrDettMovimentazione = 0;
            int nrDettaglioScarico;
            int nrDettaglioCarico = 0;
            nrDettaglioScarico = 1;

            RigaDettaglioEvasioneCommon dettaglioEvasione = null;
            if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
            {
                if (riga.Causale1_MovimentoDaDepositoADeposito || riga.Causale2_MovimentoDaDepositoADeposito || (int)riga.Causale1_FlagQtaDisponibile == -1)
                {
                    // Deposit-to-deposit movements pick the unloading side from the Causale1 sign:
                    // -1 makes side 1 the unloading side and side 2 the loading side, otherwise
                    // the reverse. Other rows unload on side 1.
                    if (riga.Causale1_MovimentoDaDepositoADeposito || riga.Causale2_MovimentoDaDepositoADeposito)
                    {
                        if ((int)riga.Causale1_FlagQtaDisponibile == -1)
                        {
                            nrDettaglioCarico = 2;
                            nrDettaglioScarico = 1;
                        }
                        else
                        {
                            nrDettaglioCarico = 1;
                            nrDettaglioScarico = 2;
                        }
                    }


                    foreach (var dettaglio in DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == riga.IdDocumento) && a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglioScarico && a.State != EstroAF.EntityState.Deleted))
                    {
                        if (DettaglioEvasione != null)
                        {
                            dettaglioEvasione = DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglioScarico && a.NrDettaglioMovimentazione == dettaglio.NrDettaglioMovimentazione).FirstOrDefault();
                        }

                        if (riga.Causale1_MovimentoDaDepositoADeposito || riga.Causale2_MovimentoDaDepositoADeposito)
                        {
                            RigaDettaglioMovimentazioneBase dettaglioLink = DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == nrDettaglioCarico && a.NrDettaglioMovimentazioneLink == dettaglio.NrDettaglioMovimentazione && a.State != EstroAF.EntityState.Deleted).FirstOrDefault();
                            dettaglio.NrDettaglioMovimentazione = nrDettMovimentazione + 1;
                            if (dettaglioLink != null)
                            {
                                dettaglioLink.NrDettaglioMovimentazioneLink = dettaglio.NrDettaglioMovimentazione;
                            }
                        }
                        else
                        {
                            dettaglio.NrDettaglioMovimentazione = nrDettMovimentazione + 1;
                        }

                        if (dettaglioEvasione != null)
                        {
                            dettaglioEvasione.NrDettaglioMovimentazione = dettaglio.NrDettaglioMovimentazione;
                        }
                        nrDettMovimentazione++;
                    }
                    nrDettMovimentazione = 0;
                }
            }
        }

        public virtual void SetDettagliMovimentazione(List<RigaDettaglioMovimentazioneBase> dettagliMovimentazione)
        {
            // Replaces the list reference directly. Unlike SetDettaglioEvasione, null is not
            // turned into an empty list.
            DettagliMovimentazione = dettagliMovimentazione;
        }

        public virtual void CancellaDettagliMovimentazione(RigaDocumentoBase riga)
        {
            // Only details with IdDocumento 0 or this document's id are removed. The ToList copy
            // is needed because removing from a List while enumerating it would throw.
            var dettagliToRemove = DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList<RigaDettaglioMovimentazioneBase>();
            foreach (var item in dettagliToRemove)
            {
                DettagliMovimentazione.Remove(item);
            }

            var dettagliEvasioneToRemove = DettaglioEvasione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList<RigaDettaglioEvasioneCommon>();
            foreach (var item in dettagliEvasioneToRemove)
            {
                DettaglioEvasione.Remove(item);
            }
        }

        /// <summary>
        /// Empty in this class. OnIsValid calls it before reading
        /// DettagliMovimentazioneObbligatori.
        /// </summary>
        public virtual void SetDettagliMovimentazioneObbligatori()
        {
        }

        /// <summary>
        /// Chooses the side whose deposit code equals the given one. When both deposits match, the
        /// side-2 query runs last and wins. Clears all four coordinate ids and texts of that side's
        /// details; a code matching neither side changes nothing.
        /// </summary>
        public void AzzeraCoordinate(RigaDocumentoBase riga, string deposito)
        {
            List<RigaDettaglioMovimentazioneBase> dettaglioCorrenteLista = null;
            if (riga.Deposito1 == deposito)
            {
                dettaglioCorrenteLista = DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1).ToList();
            }

            if (riga.Deposito2 == deposito)
            {
                dettaglioCorrenteLista = DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 2).ToList();
            }

            if (dettaglioCorrenteLista != null && dettaglioCorrenteLista.Count > 0)
            {
                foreach (var dettagliCorrente in dettaglioCorrenteLista)
                {
                    dettagliCorrente.IdCoordinataX = 0;
                    dettagliCorrente.CoordinataX = String.Empty;
                    dettagliCorrente.IdCoordinataY = 0;
                    dettagliCorrente.CoordinataY = String.Empty;
                    dettagliCorrente.IdCoordinataW = 0;
                    dettagliCorrente.CoordinataW = String.Empty;
                    dettagliCorrente.IdCoordinataZ = 0;
                    dettagliCorrente.CoordinataZ = String.Empty;
                }
            }
        }

        /// <summary>
        /// Evaluates each rule on each record in order, so messages are grouped by record and
        /// follow rule order within it. A record matching several rules yields several messages,
        /// and an empty list yields none.
        /// </summary>
        public void CheckValidationRules(RowValidationsDettagli rules, MessageList messageList, List<RigaDocumentoDettagliata> mList)
        {
            foreach (var riga in mList)
            {
                foreach (IRowValidationDettagli r in rules.List)
                {
                    if (r.Evaluate(riga))
                    {
                        messageList.Add(r.GetMessage(riga));
                    }
                }
            }
        }

        /// <summary>
        /// Builds one fresh fulfillment entry, numbered 1 and with no links and nothing fulfilled,
        /// from a movement detail's keys and quantities. It returns the entry in a new list without
        /// adding it to DettaglioEvasione.
        /// </summary>
        public List<RigaDettaglioEvasioneCommon> SetDettaglioEvasione(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
        {
            List<RigaDettaglioEvasioneCommon> retVal = new List<RigaDettaglioEvasioneCommon>();

            RigaDettaglioEvasioneCommon dettaglioEvasione = new RigaDettaglioEvasioneCommon();

            dettaglioEvasione.State = EstroAF.EntityState.Added;
            dettaglioEvasione.IdDocumento = IdDocumento;
            dettaglioEvasione.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            dettaglioEvasione.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            dettaglioEvasione.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
            dettaglioEvasione.NrDettaglioEvasione = 1;
            dettaglioEvasione.GestioneMatricola = rigaDettaglioMovimentazione.GestioneMatricola;
            dettaglioEvasione.TipoDocumentoCollegato = 0;
            dettaglioEvasione.IdDocumentoCollegato = 0;
            dettaglioEvasione.IdRigaDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = 0;
            dettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 0;
            dettaglioEvasione.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            dettaglioEvasione.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
            dettaglioEvasione.QtaEvasa = 0;
            dettaglioEvasione.QtaEvasaBase = 0;
            dettaglioEvasione.QtaCrossAreaEvasa = 0;
            dettaglioEvasione.QtaCrossAreaEvasaBase = 0;

            retVal.Add(dettaglioEvasione);

            return retVal;
        }

        public void SetDettaglioEvasione(List<RigaDettaglioEvasioneCommon> dettaglioEvasione)
        {
            // Null becomes an empty list, so later Where and AddRange calls on DettaglioEvasione
            // keep working.
            if (dettaglioEvasione == null)
            {
                DettaglioEvasione = new List<RigaDettaglioEvasioneCommon>();
            }
            else
            {
                DettaglioEvasione = dettaglioEvasione;
            }
        }

        /// <summary>
        /// Fills the common fields through CompilaRigaParamEntity, then adds the counterpart type,
        /// the row's price list and a unit value without VAT.
        /// </summary>
        public RigaMovimentoParamEntity GeneraParametriRigaMovimentoResultList(RigaDocumentoBase rigaDocumentoBase)
        {
            var rigaParamEntity = new RigaMovimentoParamEntity();

            CompilaRigaParamEntity(rigaDocumentoBase, rigaParamEntity);

            rigaParamEntity.TipoControparte = TipologiaControparte;
            rigaParamEntity.IdListino = rigaDocumentoBase.IdListino;
            rigaParamEntity.ValoreUnitarioIvato = false;

            return rigaParamEntity;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns null in this class. A derived class must override it, because
        /// GetRigheDocumento&lt;T&gt;, GetRigheDettagliate and every validation built on them cast
        /// its result.
        /// </summary>
        public virtual IList GetRigheDocumento()
        {
            return null;
        }

        public IEnumerable<T> GetRigheDocumento<T>()
        {
            return GetRigheDocumento().Cast<T>();
        }

        /// <summary>
        /// Unlike SetDettaglioMovimentazione, the new side-1 detail is only returned and not added
        /// to DettagliMovimentazione.
        /// </summary>
        public RigaDettaglioMovimentazioneBase GetNuovoDettaglioMovimentazione(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            return GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);
        }

        /// <summary>
        /// Adds the side-1 detail from the factory and, for deposit-to-deposit causali, a side-2
        /// detail with the same number built here. An override of
        /// GetNuovaRigaDettaglioMovimentazione therefore changes side 1 only. Side 2 gets its link
        /// and NrRigaDettaglioFiltrato 1 only when Causale2 loads (Positivo). A serial row gets
        /// quantity 1 per detail, and other rows the whole quantity.
        /// </summary>
        private void SetDettaglioMovimentazione(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase newRigaDettagliMovimentazione = GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);

            DettagliMovimentazione.Add(newRigaDettagliMovimentazione);

            if (riga.Causale1_MovimentoDaDepositoADeposito)
            {
                newRigaDettagliMovimentazione = new RigaDettaglioMovimentazioneBase();
                newRigaDettagliMovimentazione.State = EstroAF.EntityState.Added;
                newRigaDettagliMovimentazione.IdDocumento = IdDocumento;
                newRigaDettagliMovimentazione.IdRiga = riga.IdRiga;
                newRigaDettagliMovimentazione.NrDettaglio = 2;
                newRigaDettagliMovimentazione.NrDettaglioMovimentazione = numeroDettaglioMovimentazione;

                if (riga.Causale2_FlagQtaDisponibile == Segno.Positivo)
                {
                    newRigaDettagliMovimentazione.NrRigaDettaglioFiltrato = 1;
                }

                newRigaDettagliMovimentazione.FattoreConversione = riga.FattoreConversione;
                if (riga.GestitoMatricole)
                {
                    newRigaDettagliMovimentazione.QtaDettaglio = 1;
                    newRigaDettagliMovimentazione.QtaDettaglioBase = 1;
                }
                else
                {
                    newRigaDettagliMovimentazione.QtaDettaglio = riga.Quantita;
                    newRigaDettagliMovimentazione.QtaDettaglioBase = riga.QuantitaBase;
                }

                if (riga.Causale2_FlagQtaDisponibile == Segno.Positivo)
                {
                    newRigaDettagliMovimentazione.NrDettaglioMovimentazioneLink = numeroDettaglioMovimentazione;
                }

                DettagliMovimentazione.Add(newRigaDettagliMovimentazione);
            }
        }

        /// <summary>
        /// Gives the number a fulfillment entry must carry to match this detail. Unloading details
        /// that are not fictitious use NrDettaglioMovOriginale when positive, otherwise -1.
        /// Fictitious details and other rows use the current number. For deposit-to-deposit
        /// movements, a side whose causale is Positivo always uses the current number. Example: a
        /// real unloading detail with original number 0 gives -1.
        /// </summary>
        private int GetNrDettaglioMovimentazione(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase dettagliMovimentazione)
        {
            int nr = 0;
            if (!riga.Causale1_MovimentoDaDepositoADeposito)
            {
                if ((int)riga.Causale1_FlagQtaDisponibile == -1 && !dettagliMovimentazione.IsDettaglioFittizio)
                {
                    nr = dettagliMovimentazione.NrDettaglioMovOriginale > 0 ? dettagliMovimentazione.NrDettaglioMovOriginale : -1;
                }
                else
                {
                    nr = dettagliMovimentazione.NrDettaglioMovimentazione;
                }

            }
            else
            {
                if (((int)riga.Causale1_FlagQtaDisponibile == -1 && dettagliMovimentazione.NrDettaglio == 1)
                    || ((int)riga.Causale2_FlagQtaDisponibile == -1 && dettagliMovimentazione.NrDettaglio == 2))
                {
                    if (!dettagliMovimentazione.IsDettaglioFittizio)
                    {
                        nr = dettagliMovimentazione.NrDettaglioMovOriginale > 0 ? dettagliMovimentazione.NrDettaglioMovOriginale : -1;
                    }
                    else
                    {
                        nr = dettagliMovimentazione.NrDettaglioMovimentazione;
                    }
                }
                else
                {
                    nr = dettagliMovimentazione.NrDettaglioMovimentazione;
                }

                if (((riga.Causale1_FlagQtaDisponibile == Segno.Positivo && dettagliMovimentazione.NrDettaglio == 1)
                || (riga.Causale2_FlagQtaDisponibile == Segno.Positivo && dettagliMovimentazione.NrDettaglio == 2)))
                {
                    nr = dettagliMovimentazione.NrDettaglioMovimentazione;
                }
            }

            return nr;
        }

        /// <summary>
        /// Builds a side-1 detail with quantity 1 for serials, or the whole row quantity otherwise.
        /// A loading causale either links the detail to itself (deposit-to-deposit) or gets
        /// placeholder codes through ApplicaCodiceDaAssegnare.
        /// </summary>
        protected virtual RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazione(RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            RigaDettaglioMovimentazioneBase newRigaDettagliMovimentazione = null;

            newRigaDettagliMovimentazione = new RigaDettaglioMovimentazioneBase();
            newRigaDettagliMovimentazione.State = EstroAF.EntityState.Added;
            newRigaDettagliMovimentazione.IdDocumento = IdDocumento;
            newRigaDettagliMovimentazione.IdRiga = riga.IdRiga;
            newRigaDettagliMovimentazione.NrDettaglio = 1;
            newRigaDettagliMovimentazione.NrDettaglioMovimentazione = numeroDettaglioMovimentazione;

            if (riga.Causale1_MovimentoDaDepositoADeposito && riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                newRigaDettagliMovimentazione.NrRigaDettaglioFiltrato = 1;
            }

            newRigaDettagliMovimentazione.FattoreConversione = riga.FattoreConversione;
            if (riga.GestitoMatricole)
            {
                newRigaDettagliMovimentazione.QtaDettaglio = 1;
                newRigaDettagliMovimentazione.QtaDettaglioBase = 1;
            }
            else
            {
                newRigaDettagliMovimentazione.QtaDettaglio = riga.Quantita;
                newRigaDettagliMovimentazione.QtaDettaglioBase = riga.QuantitaBase;
            }

            if (riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                if (riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    newRigaDettagliMovimentazione.NrDettaglioMovimentazioneLink = numeroDettaglioMovimentazione;
                }
                else
                {
                    ApplicaCodiceDaAssegnare(riga, newRigaDettagliMovimentazione);
                }
            }

            return newRigaDettagliMovimentazione;
        }

        /// <summary>
        /// Writes the "&lt;Da Assegnare&gt;" placeholder when lots or serials load automatically
        /// and CaricaDettagliAutomatici is on. DettagliFacoltativiCompleti accepts this placeholder
        /// as a code for a Positivo sign, while the mandatory lot and serial rules and the
        /// unloading checks treat it as missing.
        /// </summary>
        protected virtual void ApplicaCodiceDaAssegnare(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase nuovaRigaDettagliMovimentazione)
        {

            if (riga.LottiCaricoAutomatico && Impostazioni.CaricaDettagliAutomatici)
            {
                nuovaRigaDettagliMovimentazione.Lotto = "<Da Assegnare>";
            }
            if (riga.MatricoleCaricoAutomatico && Impostazioni.CaricaDettagliAutomatici)
            {
                nuovaRigaDettagliMovimentazione.Matricola = "<Da Assegnare>";
            }

        }

        /// <summary>
        /// Fills the row parameter from the header. Causale1 and Deposito1 always come from
        /// CausaleMagazzino and Deposito. The flags come from CausaleMagazzinoEDI, or are neutral
        /// when it is null, in which case the Causale2 flags are not set at all. A non-blank header
        /// CausaleMagazzino2 or Deposito2 takes precedence over the causale's own second causale
        /// and deposit.
        /// </summary>
        protected virtual void CompilaRigaParamEntity(RigaDocumentoBase rigaDocumentoBase, RigaDocumentoCommonParamEntity rigaParamEntity)
        {
            rigaParamEntity.Articolo = rigaDocumentoBase.Articolo;
            rigaParamEntity.NumeroRiga = rigaDocumentoBase.NumeroRiga;
            rigaParamEntity.IdRiga = rigaDocumentoBase.IdRiga;
            rigaParamEntity.DataRegistrazione = DataRegistrazione;
            rigaParamEntity.DataDocumento = DataDocumento;

            rigaParamEntity.Causale1 = CausaleMagazzino;

            if (CausaleMagazzinoEDI == null)
            {
                rigaParamEntity.Causale1_MovimentoDaDepositoADeposito = false;
                rigaParamEntity.Causale1_FlagQtaDisponibile = Segno.Nessuno;
                rigaParamEntity.Causale1_MovimentoAValore = false;
                rigaParamEntity.Causale2 = String.Empty;
                rigaParamEntity.Deposito2 = String.Empty;
            }
            else
            {
                rigaParamEntity.Causale1_MovimentoDaDepositoADeposito = CausaleMagazzinoEDI.MovimentoDaDepositoADeposito;
                if (TipoDocumento == TipologiaDocumento.MovimentoDiMagazzino) // 31 non cambia mai il segno di riscontro del documento
                {
                    rigaParamEntity.Causale1_FlagQtaDisponibile = CausaleMagazzinoEDI.FlagQtaDisponibile;
                }
                else
                {
                    rigaParamEntity.Causale1_FlagQtaDisponibile = CausaleMagazzinoEDI.FlagQtaDisponibile;
                }
                rigaParamEntity.Causale1_MovimentoAValore = CausaleMagazzinoEDI.MovimentoAValore;

                if (!String.IsNullOrWhiteSpace(Deposito2))
                {
                    rigaParamEntity.Deposito2 = Deposito2;
                }
                else
                {
                    rigaParamEntity.Deposito2 = CausaleMagazzinoEDI.Deposito2;
                }

                if (!String.IsNullOrWhiteSpace(CausaleMagazzino2))
                {
                    rigaParamEntity.Causale2 = CausaleMagazzino2;
                    if (CausaleMagazzino2EDI == null)
                    {
                        rigaParamEntity.Causale2_MovimentoDaDepositoADeposito = false;
                        rigaParamEntity.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                    }
                    else
                    {
                        rigaParamEntity.Causale2_MovimentoDaDepositoADeposito = CausaleMagazzino2EDI.MovimentoDaDepositoADeposito;
                        rigaParamEntity.Causale2_FlagQtaDisponibile = CausaleMagazzino2EDI.FlagQtaDisponibile;
                    }
                }
                else
                {
                    rigaParamEntity.Causale2 = CausaleMagazzinoEDI.Causale2;
                    if (CausaleMagazzinoEDI.CausaleMagazzino2 == null)
                    {
                        rigaParamEntity.Causale2_MovimentoDaDepositoADeposito = false;
                        rigaParamEntity.Causale2_FlagQtaDisponibile = Segno.Nessuno;
                    }
                    else
                    {
                        rigaParamEntity.Causale2_MovimentoDaDepositoADeposito = CausaleMagazzinoEDI.CausaleMagazzino2.MovimentoDaDepositoADeposito;
                        rigaParamEntity.Causale2_FlagQtaDisponibile = CausaleMagazzinoEDI.CausaleMagazzino2.FlagQtaDisponibile;
                    }
                }
            }

            rigaParamEntity.Deposito1 = Deposito;
            rigaParamEntity.NumeroSconti = Impostazioni.NumeroSconti;
            rigaParamEntity.IdAnagrafica = IdAnagrafica;
        }

        /// <summary>
        /// Returns 0 in this class. AggiornaDettagli reads it before changing the details and
        /// passes it to QuantitaNonFatturataModificata.
        /// </summary>
        protected virtual decimal GetQuantitaNonFatturata(RigaDocumentoBase rigaDocumentoBase)
        {
            return 0;
        }

        /// <summary>
        /// Verifica se è stata cambiata la quantita non fatturata
        /// </summary>
        /// <param name="qtaNonFatturata"></param>
        /// <param name="dettagliNuovi"></param>
        /// <returns></returns>
        protected virtual bool QuantitaNonFatturataModificata(decimal qtaNonFatturata, List<RigaDettaglioMovimentazioneBase> dettagliNuovi)
        {
            return false;
        }

        /// <summary>
        /// The sign DettagliFacoltativiCompleti judges a detail by. This class uses Causale1's
        /// sign.
        /// </summary>
        protected virtual Segno DeterminaSegnoCausaleControlloDettagli(RigaDocumentoDettagliata riga)
        {
            return riga.Causale1_FlagQtaDisponibile;
        }


        /// <summary>
        /// Verifica se i dettagli facoltativi sono completi
        /// </summary>
        /// <param name="riga"></param>
        /// <returns></returns>
        protected bool DettagliFacoltativiCompleti(RigaDocumentoDettagliata riga)
        {
            if (riga.Causale1_MovimentoAValore)
            {
                return true;
            }

            Segno segno = DeterminaSegnoCausaleControlloDettagli(riga);
            //Controlli valori minimi solo su dettagli non fittizi oppure su dettagli fittizi in cui non è prevista l'inserimento successivo
            //(ad esempio i lotti/matricole non in progetto di carico/scarico automatico)
            if (!riga.IsDettaglioFittizio || ((riga.LottiCaricoAutomatico || riga.MatricoleCaricoAutomatico) && segno == Segno.Positivo))
            {
                bool lottoValido = !riga.GestitoLotti;
                bool matricolaValida = !riga.GestitoMatricole;
                bool variantiValide = !riga.GestitoVarianti;
                if (riga.GestitoLotti)
                {
                    // With a Positivo sign, a lot id, automatic loading on a fictitious detail, or
                    // any typed code (the placeholder included) is enough. With sign -1, an id is
                    // needed, or, for deposit-to-deposit causali, a typed code other than the
                    // placeholder. Example: unloading with IdLotto 0 and Lotto "<Da Assegnare>" is
                    // not valid.
                    if ((riga.IdLotto != 0 || ((riga.LottiCaricoAutomatico && riga.IsDettaglioFittizio) || (riga.IdLotto == 0 && !String.IsNullOrWhiteSpace(riga.Lotto))))
                    && segno == Segno.Positivo
                    ||
                     (riga.IdLotto != 0 && (int)segno == -1)
                     || (riga.IdLotto == 0 && !String.IsNullOrWhiteSpace(riga.Lotto) && riga.Lotto != "<Da Assegnare>" && (int)segno == -1 && riga.Causale1_MovimentoDaDepositoADeposito))
                    {
                        lottoValido = true;
                    }
                }
                if (riga.GestitoMatricole)
                {
                    // Same rules as for the lot, applied to the serial id and code.
                    if ((riga.IdMatricola != 0 || ((riga.MatricoleCaricoAutomatico && riga.IsDettaglioFittizio) || (riga.IdMatricola == 0 && !String.IsNullOrWhiteSpace(riga.Matricola))))
                        && segno == Segno.Positivo
                        ||
                        (riga.IdMatricola != 0 && (int)segno == -1)
                        || (riga.IdMatricola == 0 && !String.IsNullOrWhiteSpace(riga.Matricola) && riga.Matricola != "<Da Assegnare>" && (int)segno == -1 && riga.Causale1_MovimentoDaDepositoADeposito))
                    {
                        matricolaValida = true;
                    }
                }

                if (((riga.LottiCaricoAutomatico && segno == Segno.Positivo && riga.IsDettaglioFittizio) ||
                    (riga.MatricoleCaricoAutomatico && segno == Segno.Positivo && riga.IsDettaglioFittizio)))
                {
                    // Those five DDT types and BollaSostituzione pass without coordinates. Any
                    // other type needs the coordinates required by the side's deposit.
                    if (TipoDocumento == TipologiaDocumento.DDTNonValorizzato
                        || TipoDocumento == TipologiaDocumento.DDTRicevutiProvvisorio
                        || TipoDocumento == TipologiaDocumento.DDTRicevutiForzato
                        || TipoDocumento == TipologiaDocumento.DDTEmessiProvvisorio
                        || TipoDocumento == TipologiaDocumento.DDTEmessiForzato
                        || TipoDocumento == TipologiaDocumento.BollaSostituzione
                        || CheckPresenzaCoordinate(riga))
                    {
                        return true;
                    }
                    return false;
                }

                if (riga.GestitoVarianti)
                {
                    int variantiMemorizzate = 0;
                    // Counts the non-zero ids among the first NumeroVarianti variants; at most
                    // five can be counted. Example: NumeroVarianti 3 with ids 5, 0 and 2 counts 2,
                    // not 3, so variants are invalid.
                    for (int i = 0; i < riga.NumeroVarianti; i++)
                    {
                        if (i == 0 && riga.IdVariante1 != 0)
                        {
                            variantiMemorizzate++;
                        }

                        if (i == 1 && riga.IdVariante2 != 0)
                        {
                            variantiMemorizzate++;
                        }

                        if (i == 2 && riga.IdVariante3 != 0)
                        {
                            variantiMemorizzate++;
                        }

                        if (i == 3 && riga.IdVariante4 != 0)
                        {
                            variantiMemorizzate++;
                        }

                        if (i == 4 && riga.IdVariante5 != 0)
                        {
                            variantiMemorizzate++;
                        }
                    }

                    if (riga.NumeroVarianti == variantiMemorizzate)
                    {
                        variantiValide = true;
                    }
                }

                return lottoValido && matricolaValida && variantiValide && CheckPresenzaCoordinate(riga);

            }
            else
            {
                // dettaglio fittizio corrispondente a riga di documento che aggiorna il disponibile
                if (TipoDocumento == TipologiaDocumento.DDTNonValorizzato
                    || TipoDocumento == TipologiaDocumento.DDTRicevutiProvvisorio
                    || TipoDocumento == TipologiaDocumento.DDTRicevutiForzato
                    || TipoDocumento == TipologiaDocumento.DDTEmessiProvvisorio
                    || TipoDocumento == TipologiaDocumento.DDTEmessiForzato
                    || TipoDocumento == TipologiaDocumento.BollaSostituzione
                    || CheckPresenzaCoordinate(riga))
                {
                    return true;
                }
                return false;
            }

        }

        /// <summary>
        /// A row not managing locations passes. Side 2 (NrDettaglio 2) uses Deposito2's settings,
        /// while 0 or 1 uses Deposito1's. Optional locations pass. Otherwise the first
        /// numeroCoordinate ids, in the order X, Y, Z, W, must all be non-zero. Example: 2
        /// coordinates with X 4 and Y 0 count 1, so it fails, while 0 coordinates always pass.
        /// </summary>
        protected virtual bool CheckPresenzaCoordinate(RigaDocumentoDettagliata riga)
        {
            bool returnValue = !riga.GestisceUbicazioni;
            if (riga.GestisceUbicazioni)
            {
                int numeroCoordinate = riga.Deposito1_NumeroCoordinate;
                bool ubicazioniFacoltative = riga.Deposito1_UbicazioniFacoltative;
                if (riga.NrDettaglio == 2)
                {
                    numeroCoordinate = riga.Deposito2_NumeroCoordinate;
                    ubicazioniFacoltative = riga.Deposito2_UbicazioniFacoltative;
                }

                if (ubicazioniFacoltative)
                {
                    returnValue = true;
                }
                else
                {
                    int coordinateCompilate = 0;

                    for (int i = 0; i < numeroCoordinate; i++)
                    {
                        if (i == 0 && riga.IdCoordinataX != 0)
                        {
                            coordinateCompilate++;
                        }

                        if (i == 1 && riga.IdCoordinataY != 0)
                        {
                            coordinateCompilate++;
                        }

                        if (i == 2 && riga.IdCoordinataZ != 0)
                        {
                            coordinateCompilate++;
                        }

                        if (i == 3 && riga.IdCoordinataW != 0)
                        {
                            coordinateCompilate++;
                        }
                    }

                    if (numeroCoordinate == coordinateCompilate)
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }
        #endregion
    }
}
