/*
 * Models a master production schedule (MPS) plan: a serializable document header that holds plan
 * rows, numbering data and MPS-specific settings. Header properties with backing fields raise
 * change-notification events only when the new value differs from the stored one.
 * SetNumerazioneDocumento stores a numbering and fills the protocol and document number from it.
 * SetRigaDocumentoMPS copies a computed row result onto a plan row, then applies the header
 * defaults and the settings' causale. OnIsValid checks mandatory header data, and for modified
 * documents it rejects edits to rows locked by forced production closure; GeneraParametriDettagli
 * can make details read-only for rows that are already partly fulfilled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// KnownType lets the data contract serializer accept ImpostazioniMPS instances wherever a
    /// base-typed member expects settings.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ImpostazioniMPS))]
    public class PianoMPSEntity : DocumentoCommonEntity
    {
        #region Inizializzazioni

        /// <summary>
        /// Options and settings are created up front so that SetRigaDocumentoMPS and
        /// GeneraParametriDettagli can read Impostazioni on a new entity without a null check.
        /// </summary>
        public PianoMPSEntity()
        {
            OpzioniDocumento = new OpzioniPianoMPS();
            // The private setter stores the value in the base field mImpostazioni, which the typed
            // getter reads back with an as-cast.
            Impostazioni = new ImpostazioniMPS();
        }

        #endregion

        #region Proprietà base

        /// <summary>
        /// The row collection is not created in the constructor, yet OnIsValid reads its Count
        /// directly, so it must be assigned before validation runs.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDocumentoPianoMPS> RigheDocumento { get; set; }

        /// <summary>
        /// Exposes the typed rows as a non-generic IList so that base-class code can work with the
        /// rows of any document type.
        /// </summary>
        public override IList GetRigheDocumento()
        {
            return RigheDocumento;
        }

        [DataMember(Name = "EE1")]
        public ParametriAziendaDistintaBase ParametriDistintaBase { get; set; }

        /// <summary>
        /// Only SetNumerazioneDocumento or a subclass can change this; it is reset to null whenever
        /// an invalid numbering is supplied.
        /// </summary>
        [DataMember(Name = "EE2")]
        public NumerazioneDocumento NumerazioneDocumentoEDI { get; protected set; }

        #endregion

        #region Proprietà Fisiche

        /// <summary>
        /// Backing field for the document key, which is mapped to the IdMPS column and kept out of
        /// templates and XML output.
        /// </summary>
        private int mIdDocumento;
        [NoTemplate]
        [Column(Name = "IdMPS")]
        [IgnorePropertyInXML]
        public override int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                // Skipping equal values avoids spurious notifications; Changing fires before the
                // assignment, so listeners can still read the old value.
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// These base-class overrides are plain auto-properties with no change notification, and
        /// NoTemplate keeps them out of templates.
        /// </summary>
        [NoTemplate]
        public override string CausaleMagazzino { get; set; }

        [NoTemplate]
        public override string Deposito { get; set; }

        [NoTemplate]
        public override string CausaleMagazzino2 { get; set; }

        [NoTemplate]
        public override string Deposito2 { get; set; }

        [NoTemplate]
        public override int IdDocumentoCollegato { get; set; }

        [NoTemplate]
        public override int IdAnagrafica { get; set; }

        [NoTemplate]
        public override DateTime DataDocumento { get; set; }

        [NoTemplate]
        public override int Protocollo { get; set; }

        [NoTemplate]
        public override TipoAnagraficaOperativa TipologiaControparte { get; set; }

        /// <summary>
        /// The register type is fixed and read-only for every MPS plan.
        /// </summary>
        public override TipoRegistro TipoRegistro
        {
            get { return TipoRegistro.Diverso; }
        }

        /// <summary>
        /// Filled by SetNumerazioneDocumento with the full number even when manual numbering leaves
        /// NumeroDocumento untouched.
        /// </summary>
        [DataMember]
        public string NumeroDocumentoProposto { get; set; }

        /// <summary>
        /// Backing field for the document number, which is mapped to the NumeroMPS column;
        /// OnIsValid rejects a blank value.
        /// </summary>
        private string mNumeroDocumento;
        [NoTemplate]
        [DataMember(Name = "MP01")]
        [Column(Name = "NumeroMPS")]
        public override string NumeroDocumento
        {
            get
            {
                return mNumeroDocumento;
            }
            set
            {
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDocumento");
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }

        private Enum.TipologiaDocumento mTipoDocumentoCollegato;
        [NoTemplate]
        [DataMember(Name = "MP02")]
        public override Enum.TipologiaDocumento TipoDocumentoCollegato
        {
            get
            {
                return mTipoDocumentoCollegato;
            }
            set
            {
                if (mTipoDocumentoCollegato != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumentoCollegato");
                    mTipoDocumentoCollegato = value;
                    RaiseNotifyPropertyChanged("TipoDocumentoCollegato");
                }
            }
        }

        /// <summary>
        /// Besides the Required attribute, OnIsValid reports an error when DBHelper.IsNullDate
        /// considers this date empty.
        /// </summary>
        private DateTime mDataRegistrazione;
        [NoTemplate]
        [DataMember(Name = "MP03")]
        [Column(Name = "DataRegistrazione")]
        [Required]
        public override DateTime DataRegistrazione
        {
            get
            {
                return mDataRegistrazione;
            }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        #endregion

        #region Proprietà Logiche

        /// <summary>
        /// The numbering code is the MPS class, so numbering series are chosen per ClasseMPS; a
        /// null class yields a null code.
        /// </summary>
        public override string CodiceNumerazione
        {
            get
            {
                return ClasseMPS;
            }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return TipoFamigliaDocumento.Documento;
            }
        }

        /// <summary>
        /// Constant type, but still mapped to the TipoDocumento column so that the stored rows
        /// carry the Mps value.
        /// </summary>
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.Mps;
            }
        }

        /// <summary>
        /// The number counts as already assigned exactly when the plan is marked as issued.
        /// </summary>
        public override bool NumerazioneGiaAssegnata
        {
            get
            {
                return Emesso;
            }
        }

        /// <summary>
        /// Only a newly added entity asks for a number; modified or unchanged plans keep the number
        /// they already have.
        /// </summary>
        public override bool NumerazioneDaAssegnare
        {
            get
            {
                if (EntityState == CardEntityState.Added)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Backing field for the required class code, which also supplies CodiceNumerazione.
        /// </summary>
        private string mClasseMPS;
        [DataMember(Name = "MP04")]
        [Column(Name = "CodClasse")]
        [Required]
        public string ClasseMPS
        {
            get
            {
                return mClasseMPS;
            }
            set
            {
                if (mClasseMPS != value)
                {
                    RaiseNotifyPropertyChanging("ClasseMPS");
                    mClasseMPS = value;
                    RaiseNotifyPropertyChanged("ClasseMPS");
                }
            }
        }

        private string mDescrizione;
        [DataMember(Name = "MP05")]
        [Column(Name = "Descrizione")]
        [Required]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        
        /// <summary>
        /// Header default delivery date; SetRigaDocumentoMPS copies it to a row only when it is not
        /// a null date.
        /// </summary>
        private DateTime mDataPresConsegna;
        [NoTemplate]
        [DataMember(Name = "MP06")]
        [Column(Name = "DataPresConsegna")]
        public DateTime DataPresConsegna
        {
            get
            {
                return mDataPresConsegna;
            }
            set
            {
                if (mDataPresConsegna != value)
                {
                    RaiseNotifyPropertyChanging("DataPresConsegna");
                    mDataPresConsegna = value;
                    RaiseNotifyPropertyChanged("DataPresConsegna");
                }
            }
        }

        /// <summary>
        /// Header default priority; rows receive it only when it is greater than zero, so zero or a
        /// negative value leaves the row's priority as it was.
        /// </summary>
        private short mPriorita;
        [DataMember(Name = "MP07")]
        [Column(Name = "Priorita")]
        public short Priorita 
        {
            get
            {
                return mPriorita;
            }
            set
            {
                if (mPriorita != value)
                {
                    RaiseNotifyPropertyChanging("Priorita");
                    mPriorita = value;
                    RaiseNotifyPropertyChanged("Priorita");
                }
            }
        }

        /// <summary>
        /// Header default analytic causale; it is copied to rows only when it is not blank or
        /// whitespace.
        /// </summary>
        private string mCausaleAnalitica;
        [DataMember(Name = "MP15")]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica
        {
            get
            {
                return mCausaleAnalitica;
            }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        /// <summary>
        /// Header default job code; it is copied to rows only when it is not blank, independently
        /// of SottoCommessa.
        /// </summary>
        private string mCommessa;
        [DataMember(Name = "MP08")]
        [Column(Name = "CodCommessa")]
        public string Commessa
        {
            get
            {
                return mCommessa;
            }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        /// <summary>
        /// Header default sub-job code; it is copied on its own, so a row can receive a sub-job
        /// without a job if only this field is filled.
        /// </summary>
        private string mSottoCommessa;
        [DataMember(Name = "MP09")]
        [Column(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get
            {
                return mSottoCommessa;
            }

            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Serialized flag with change notification but with no Column mapping.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        [DataMember(Name = "MP10")]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        [DataMember]
        public string GenerazioneArticoliSeparatore1 { get; set; }

        /// <summary>
        /// Plain auto-property with no notification; NumerazioneGiaAssegnata reads it directly.
        /// </summary>
        [DataMember(Name = "MP11")]
        [NoTemplate]
        public bool Emesso { get; set; }

        [DataMember(Name = "MP14")]
        public bool GestioneRevisioni { get; set; }

        [DataMember(Name = "MP12")]
        public OpzioniPianoMPS OpzioniDocumento { get; set; }

        /// <summary>
        /// Hides the base Impostazioni with a typed view; if the base field holds some other
        /// settings type, the as-cast returns null.
        /// </summary>
        [DataMember(Name = "MP13")]
        public new ImpostazioniMPS Impostazioni
        {
            get
            {
                return mImpostazioni as ImpostazioniMPS;
            }
            private set
            {
                mImpostazioni = value;
            }
        }

        #endregion

        #region Metodi

        /// <summary>
        /// Removes the movement and fulfilment details tied to the given row's IdRiga that belong
        /// to this document or are still unsaved (IdDocumento 0).
        /// </summary>
        public void CancellaDettagliMovimentazione(RigaDocumentoBase riga)
        {
            // ToList takes a snapshot before anything is removed, because removing items while
            // enumerating the live collection would throw. For example, with IdDocumento 57 and
            // row 3, details (0,3) and (57,3) are removed, while (58,3) and (57,4) stay.
            foreach (var dettaglioMovimentazione in DettagliMovimentazione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList())
            {
                DettagliMovimentazione.Remove(dettaglioMovimentazione);
            }

            // Same filter and snapshot, applied to the fulfilment details.
            foreach (var dettaglioEvasione in DettaglioEvasione.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdDocumento) && a.IdRiga == riga.IdRiga).ToList())
            {
                DettaglioEvasione.Remove(dettaglioEvasione);
            }
        }

        /// <summary>
        /// Stores a numbering and, depending on the two flags, copies its last number into
        /// Protocollo and its full number into NumeroDocumento.
        /// </summary>
        public virtual void SetNumerazioneDocumento(NumerazioneDocumento numerazione, bool assegnaNumeroDocumento, bool assegnaProtocollo)
        {
            // A null or invalid numbering clears the stored numbering and returns without touching
            // Protocollo, NumeroDocumento or NumeroDocumentoProposto.
            if (numerazione == null || !numerazione.IsValid)
            {
                NumerazioneDocumentoEDI = null;
                return;
            }

            NumerazioneDocumentoEDI = numerazione;
            if (assegnaProtocollo)
            {
                Protocollo = NumerazioneDocumentoEDI.UltimoNumero;
            }
            // With manual numbering the user types the number, so it is never overwritten here,
            // even when assegnaNumeroDocumento is true.
            if (assegnaNumeroDocumento && !NumerazioneDocumentoEDI.NumerazioneManuale)
            {
                NumeroDocumento = NumerazioneDocumentoEDI.NumeroCompleto;
            }

            // The proposed number is set for every valid numbering, whatever the flags say, so it
            // is still available as a suggestion.
            NumeroDocumentoProposto = NumerazioneDocumentoEDI.NumeroCompleto;
        }

        /// <summary>
        /// Copies quantities, units, descriptions and item management flags from the computed
        /// result onto the row, then overlays header defaults and the settings' causale.
        /// </summary>
        public virtual void SetRigaDocumentoMPS(RigaDocumentoPianoMPS riga, RigaDocumentoMPSResult rigaDocumentoResult)
        {
            riga.Quantita = rigaDocumentoResult.Quantita;
            riga.QuantitaBase = rigaDocumentoResult.QuantitaBase;
            riga.FattoreConversione = rigaDocumentoResult.FattoreConversione;
            riga.FattoreConversioneVariabile = rigaDocumentoResult.FattoreConversioneVariabile;
            riga.UnitaMisura = rigaDocumentoResult.UnitaMisura;
            riga.UnitaMisuraBase = rigaDocumentoResult.UnitaMisura;
            riga.Descrizione = rigaDocumentoResult.Descrizione;
            riga.Provenienza = rigaDocumentoResult.Provenienza;
            // The configuration link is reset to 0 on every row filled from a result.
            riga.IdConfigurazione = 0;

            // Each header default below replaces the row value only when the header holds
            // something; otherwise the row keeps its current value.
            if (Priorita > 0)
            {
                riga.Priorita = Priorita;
            }
            if (!DBHelper.IsNullDate(DataPresConsegna))
            {
                riga.DataPresConsegna = DataPresConsegna;
            }
            if (!string.IsNullOrWhiteSpace(CausaleAnalitica))
            {
                riga.CausaleAnalitica = CausaleAnalitica;
            }
            if (!string.IsNullOrWhiteSpace(Commessa))
            {
                riga.Commessa = Commessa;
            }
            if (!string.IsNullOrWhiteSpace(SottoCommessa))
            {
                riga.SottoCommessa = SottoCommessa;
            }

            riga.IdRevisioneSemilavorato = 1;

            // The movement causale and its flags come from the MPS settings, while the deposit and
            // its location rules come from the per-row result.
            riga.Causale1 = Impostazioni.Causale;
            riga.Causale1_FlagQtaDisponibile = Impostazioni.Causale_FlagQtaDisponibile;
            riga.Causale1_MovimentoAValore = Impostazioni.Causale_MovimentoAValore;
            riga.Causale1_MovimentoDaDepositoADeposito = Impostazioni.Causale_MovimentoDaDepositoADeposito;

            riga.Deposito1 = rigaDocumentoResult.Deposito;
            riga.Deposito1_GestisceUbicazioni = rigaDocumentoResult.Deposito_GestisceUbicazioni;
            riga.Deposito1_NumeroCoordinate = rigaDocumentoResult.Deposito_NumeroCoordinate;
            riga.Deposito1_UbicazioniFacoltative = rigaDocumentoResult.Deposito_UbicazioniFacoltative;

            // Lot and serial-number settings are taken as they stand from the result, so the row
            // follows the item's own configuration.
            riga.GestitoLotti = rigaDocumentoResult.GestitoLotti;
            riga.GestitoVarianti = rigaDocumentoResult.GestitoVarianti;
            riga.NumeroVarianti = rigaDocumentoResult.NumeroVarianti;
            riga.LottiAutomatici = rigaDocumentoResult.LottiAutomatici;
            riga.GeneraCodiceLottoPreSalvataggio = rigaDocumentoResult.GeneraCodiceLottoPreSalvataggio;
            riga.ClasseNumerazioneLotti = rigaDocumentoResult.ClasseNumerazioneLotti;

            riga.GestitoMatricole = rigaDocumentoResult.GestitoMatricole;            
            riga.MatricoleAutomatiche = rigaDocumentoResult.MatricoleAutomatiche;
            riga.GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoResult.GeneraCodiceMatricolaPreSalvataggio;
            riga.ClasseNumerazioneMatricole= rigaDocumentoResult.ClasseNumerazioneMatricole;

            riga.IsDistintaBase = rigaDocumentoResult.IsDistintaBase;
            riga.TipoDistinta = rigaDocumentoResult.TipoDistinta;
            riga.IdClasseCollaudo = rigaDocumentoResult.IdClasseCollaudo;

            riga.IdRevisioneSemilavorato = rigaDocumentoResult.IdRevisioneSemilavorato;

            riga.DepositoDefault = rigaDocumentoResult.DepositoDefault;
        }

        #endregion

        #region Validazione

        /// <summary>
        /// Adds errors to messageList rather than throwing, so all header problems are reported
        /// together.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            CardEntityState State = EntityState;
            // Only added or modified plans are checked; deleted or unchanged ones pass with no
            // messages.
            if (State != CardEntityState.Added && State != CardEntityState.Modified)
            {
                return;
            }

            if (DBHelper.IsNullDate(DataRegistrazione))
                messageList.Add(new MessageItem("La data di registrazione è un dato obbligatorio",
                                            -1,
                                            "DataRegistrazione",
                                            MessageType.Error));

            if (string.IsNullOrWhiteSpace(NumeroDocumento))
                messageList.Add(new MessageItem("Il Numero MPS è un dato obbligatorio",
                                            -1,
                                            "NumeroDocumento",
                                            MessageType.Error));

            // A plan with no rows gets one error with IdDocumento in its {0} placeholder, and
            // validation stops there, so the row rules are skipped.
            if (RigheDocumento.Count == 0)
            {
                const string msg = "Mancano le righe dei Legami (IdDoc = {0})";

                messageList.Add(new MessageItem(msg, -1, MessageType.Error, IdDocumento.ToString()));
                return;
            }

            // Collects the row rules, each a predicate that flags a bad row plus a message built
            // from the row and its position.
            RowValidations validations = new RowValidations();

            // These rules compare each field with its Old value, so they only make sense for
            // modified plans; a new plan has no prior values to protect.
            if (EntityState == CardEntityState.Modified)
            {
                /// impossibilità di modificare la colonna "BloccataDaChiusuraProduzioneOrigine" per i prodotti finiti
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine != a.OldBloccataDaChiusuraProduzioneOrigine,
                    Message = (row, pos) => new MessageItem("Riga: {0} - La proprietà OldBloccataDaChiusuraProduzioneOrigine del prodotto finito {1} non può essere modificata", -1, MessageType.Error, pos, row.Articolo)
                });

                /// impossibilità di modificare il prodotto finito se la proprietà
                /// "BloccataDaChiusuraProduzioneOrigine" della riga relativa al documento di
                /// origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.Articolo != a.OldArticolo,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Il prodotto finito {1} non può essere modificato perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.OldArticolo)
                });

                /// impossibilità di modificare la quantità del prodotto finito se la proprietà
                /// "BloccataDaChiusuraProduzioneOrigine" della riga relativa al documento di
                /// origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.Quantita != a.OldQuantita,
                    Message = (row, pos) => new MessageItem("Riga: {0} - La quantità del prodotto finito {1} non può essere modificata perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.Articolo)
                });

                /// impossibilità di modificare la quantità base del prodotto finito se la
                /// proprietà "BloccataDaChiusuraProduzioneOrigine" della riga relativa al
                /// documento di origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.QuantitaBase != a.OldQuantitaBase,
                    Message = (row, pos) => new MessageItem("Riga: {0} - La quantità base del prodotto finito {1} non può essere modificata perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.Articolo)
                });

                /// impossibilità di modificare il fattore di conversione del prodotto finito se
                /// la proprietà "BloccataDaChiusuraProduzioneOrigine" della riga relativa al
                /// documento di origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.FattoreConversione != a.OldFattoreConversione,
                    Message = (row, pos) => new MessageItem("Riga: {0} - Il fattore di conversione del prodotto finito {1} non può essere modificato perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.Articolo)
                });

                /// impossibilità di modificare l'unità di misura del prodotto finito se la
                /// proprietà "BloccataDaChiusuraProduzioneOrigine" della riga relativa al
                /// documento di origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.UnitaMisura != a.OldUnitaMisura,
                    Message = (row, pos) => new MessageItem("Riga: {0} - L'unità di misura del prodotto finito {1} non può essere modificata perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.Articolo)
                });

                /// impossibilità di modificare l'unità di misura base del prodotto finito se la
                /// proprietà "BloccataDaChiusuraProduzioneOrigine" della riga relativa al
                /// documento di origine è vera
                validations.Add(new RowValidation<RigaDocumentoPianoMPS>()
                {
                    Predicate = a => a.BloccataDaChiusuraProduzioneOrigine && a.UnitaMisuraBase != a.OldUnitaMisuraBase,
                    Message = (row, pos) => new MessageItem("Riga: {0} - L'unità di misura base del prodotto finito {1} non può essere modificata perché alla riga del documento di origine è stata forzata la chiusura in produzione", -1, MessageType.Error, pos, row.Articolo)
                });
            }

            // Passes the rules to the row collection, which reports any failing rows into the same
            // messageList.
            RigheDocumento.CheckValidationRules(validations, messageList);
        }

        #endregion

        #region Generazione ParametriDettagli

        /// <summary>
        /// Extends the base detail parameters with a read-only condition specific to MPS rows.
        /// </summary>
        public override ParametriDettagli GeneraParametriDettagli(RigaDocumentoBase rigaDocumentoBase, bool fromImportazione)
        {
            ParametriDettagli result = base.GeneraParametriDettagli(rigaDocumentoBase, fromImportazione);

            // The && binds tighter than ||, so the result is base read-only OR (fulfilled quantity
            // > 0 AND the block setting). For example, with base false, QuantitaEvasa 5 and the
            // block on, the result is true; with QuantitaEvasa 0 it stays false. The cast runs
            // only when base is false, and it throws if the row is not a RigaDocumentoPianoMPS.
            result.IsReadOnly = result.IsReadOnly ||
               ((RigaDocumentoPianoMPS)rigaDocumentoBase).QuantitaEvasa > 0 &&
                Impostazioni.BloccaModificaRigaOrdineProdotta;

            return result;
        }

        #endregion
    }
}
