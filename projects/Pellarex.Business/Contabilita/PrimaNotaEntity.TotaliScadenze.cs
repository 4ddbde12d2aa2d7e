/*
 * Holds the accounting entry's header state and turns its contabile rows into totals, numbering
 * decisions and scadenza parameters. Totals and many checks read rows through the abstract
 * GetRigheContabili, which derived types implement; each call enumerates the rows again.
 * NumerazioneDaAssegnare decides at save time whether a new number is needed, comparing current
 * values with ValoriOriginari and OldTipoDocumento. GeneraParametriScadenzeApertura and
 * GeneraParametriScadenzeChiusura build one parameter object per row, mixing row data with header
 * data such as currency, dates and causale. Validation runs in a fixed order: row and header
 * clean-up first, then the checks that fill the MessageList.
 */
using CommonEntity;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace Pellarex.Contabilita
{
    public abstract partial class PrimaNotaEntity : DocumentoEntityBase
    {
        /// <summary>
        /// A plain backing-field property: unlike the notifying properties below, assigning it
        /// raises no PropertyChanging or PropertyChanged.
        /// </summary>
        [DataMember(Name = "T140")]
        public string TipoScadenzaCollegataRighe
        {
            get { return mTipoScadenzaCollegataRighe; }
            set
            {
                mTipoScadenzaCollegataRighe = value;
            }
        }

        /// <summary>
        /// Notifications fire only when the value actually changes: PropertyChanging before the
        /// field is written, PropertyChanged after. Setting the same value twice raises nothing.
        /// </summary>
        [DataMember(Name = "T122")]
        public bool DistintaCollegata
        {
            get { return mDistintaCollegata; }
            set
            {
                if (mDistintaCollegata != value)
                {
                    RaiseNotifyPropertyChanging("DistintaCollegata");
                    mDistintaCollegata = value;
                    RaiseNotifyPropertyChanged("DistintaCollegata");
                }
            }
        }
        public bool DaCancellazioneDistinta { get; set; }

        [DataMember(Name = "T123")]
        public string IdFiscalitaRighe
        {
            get { return mIdFiscalitaRighe; }
            set { mIdFiscalitaRighe = value; }
        }
        
        /// <summary>
        /// Closing rows are linked to contabile rows by IdRiga; GeneraParametriScadenzeChiusura
        /// matches both the row id and its negation. The setter is protected, so outside the
        /// hierarchy only the list contents can change, not the instance.
        /// </summary>
        [DataMember(Name = "T77")]
        public List<RigaScadenza> ScadenzeChiusura
        {
            get;
            protected set;
        }

        /// <summary>
        /// Like the other EDI-suffixed properties, this has a protected setter and is assigned
        /// inside the hierarchy. NumerazioneDaAssegnare reads EsercizioRegistrazioneEDI, and
        /// SetCausale falls back to it when this contabile exercise is null.
        /// </summary>
        [DataMember(Name = "T78")]
        public Esercizio EsercizioContabileEDI
        {
            get;
            protected set;
        }
        [DataMember(Name = "T79")]
        public Esercizio EsercizioRegistrazioneEDI
        {
            get;
            protected set;
        }
        [DataMember(Name = "T80")]
        public CausaliContabili CausaleEDI
        {
            get;
            protected set;
        }
        [DataMember(Name = "T81")]
        public NumerazioneDocumento NumerazioneDocumentoEDI
        {
            get;
            protected set;
        }

        /// <summary>
        /// Assigned only inside the hierarchy through the protected setter; serialized with the
        /// rest of the header.
        /// </summary>
        [DataMember(Name = "T82")]
        public List<RigaScadenzaProvvigione> ScadenzaProvvigioniEDI
        {
            get;
            protected set;
        }

        [DataMember(Name = "T141")]
        public List<ContiPercipientiDaScadenze> ContiPercipientiDaScadenzeEDI
        {
            get;
            protected set;
        }

        [DataMember(Name = "T162")]
        public Esercizio EsercizioDataApplicazioneEDI
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read by NumerazioneDaAssegnare: a current type of Provvisoria with this set to
        /// Definitiva means the entry is being moved back to provisional, and then no new number is
        /// assigned.
        /// </summary>
        [DataMember(Name = "T84")]
        [Column(Name = "OldTipoDocumento")]
        public TipologiaDocumento OldTipoDocumento
        {
            get { return mOldTipoDocumento; }
            set
            {
                if (mOldTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("OldTipoDocumento");
                    mOldTipoDocumento = value;
                    RaiseNotifyPropertyChanged("OldTipoDocumento");
                }
            }
        }
        /// <summary>
        /// Written by CalcolaTotaliContabili only when currencies are not set per row. Otherwise it
        /// keeps whatever value it already had.
        /// </summary>
        [DataMember(Name = "T85")]
        [Column(Name = "Dare")]
        public decimal TotaleDare
        {
            get { return mTotaleDare; }
            set
            {
                if (mTotaleDare != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDare");
                    mTotaleDare = value;
                    RaiseNotifyPropertyChanged("TotaleDare");
                }
            }
        }
        [DataMember(Name = "T86")]
        [Column(Name = "Avere")]
        public decimal TotaleAvere
        {
            get { return mTotaleAvere; }
            set
            {
                if (mTotaleAvere != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvere");
                    mTotaleAvere = value;
                    RaiseNotifyPropertyChanged("TotaleAvere");
                }
            }
        }
        /// <summary>
        /// Derived as TotaleDare minus TotaleAvere, so it is zero when the entry balances. For
        /// example, Dare 150 and Avere 120 give 30, and Dare 80 and Avere 100 give -20.
        /// </summary>
        [DataMember(Name = "T87")]
        [Column(Name = "Scostamento")]
        public decimal Scostamento
        {
            get { return mScostamento; }
            set
            {
                if (mScostamento != value)
                {
                    RaiseNotifyPropertyChanging("Scostamento");
                    mScostamento = value;
                    RaiseNotifyPropertyChanged("Scostamento");
                }
            }
        }
        /// <summary>
        /// The VB totals are recomputed on every CalcolaTotaliContabili call, whether or not
        /// currencies are set per row.
        /// </summary>
        [DataMember(Name = "T88")]
        [Column(Name = "DareVB")]
        public decimal TotaleDareVB
        {
            get { return mTotaleDareVB; }
            set
            {
                if (mTotaleDareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDareVB");
                    mTotaleDareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDareVB");
                }
            }
        }
        [DataMember(Name = "T89")]
        [Column(Name = "AvereVB")]
        public decimal TotaleAvereVB
        {
            get { return mTotaleAvereVB; }
            set
            {
                if (mTotaleAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvereVB");
                    mTotaleAvereVB = value;
                    RaiseNotifyPropertyChanged("TotaleAvereVB");
                }
            }
        }
        /// <summary>
        /// TotaleDareVB minus TotaleAvereVB, computed the same way as Scostamento but from the
        /// rows' VB amounts.
        /// </summary>
        [DataMember(Name = "T90")]
        [Column(Name = "ScostamentoVB")]
        public decimal ScostamentoVB
        {
            get { return mScostamentoVB; }
            set
            {
                if (mScostamentoVB != value)
                {
                    RaiseNotifyPropertyChanging("ScostamentoVB");
                    mScostamentoVB = value;
                    RaiseNotifyPropertyChanged("ScostamentoVB");
                }
            }
        }

        [DataMember(Name = "T95")]
        [Column(Name = "TipoPrimaNota")]
        public TipoPrimaNotaContabileDoc TipoPrimaNotaContDoc
        {
            get { return mTipoPrimaNotaContDoc; }
            set
            {
                if (mTipoPrimaNotaContDoc != value)
                {
                    RaiseNotifyPropertyChanging("TipoPrimaNotaContDoc");
                    mTipoPrimaNotaContDoc = value;
                    RaiseNotifyPropertyChanged("TipoPrimaNotaContDoc");
                }
            }
        }

        /// <summary>
        /// For an entry that is not new, this forces a new number in NumerazioneDaAssegnare. That
        /// check is reached only when the document type is provisional.
        /// </summary>
        [DataMember]
        public bool AutofatturaDaProvvisoria { get; set; }

        /// <summary>
        /// Overwrites the scadenza lists only when the template's lists are non-null, so existing
        /// lists survive a template without them. The lists are assigned by reference, so template
        /// and copy then share the same List instances. The source is cast with 'as' and
        /// dereferenced directly, so it must be a PrimaNotaEntity.
        /// </summary>
        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            base.CopyFromTemplate(source);

            PrimaNotaEntity entity = source as PrimaNotaEntity;
            if (entity.ScadenzeApertura != null)
                ScadenzeApertura = entity.ScadenzeApertura;
            if (entity.ScadenzeChiusura != null)
                ScadenzeChiusura = entity.ScadenzeChiusura;
        }       

        /// <summary>
        /// Validation has side effects. EliminaRigheZero and CompletaDatiMancantiTestaDocumento
        /// change the rows and header before any check runs, so the later checks and the balance
        /// check see the cleaned rows and the defaulted header values. Messages accumulate in the
        /// same list across all checks.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            EliminaRigheZero();
            CompletaDatiMancantiTestaDocumento();

            CheckDatiObbligatori(messageList);

            CheckCongruenzaDati(messageList);

            CheckQuadraturaContabile(messageList);

            CheckTipoConto(messageList);

            CheckBloccoCodConto(messageList);

            OnIsValid_CentriDiCosto(messageList);
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return TipoFamigliaDocumento.Contabile;
            }
        }

        /// <summary>
        /// Maps the generic document id of the base class onto IdPrimaNota in both directions, so
        /// setting either one changes the other.
        /// </summary>
        public override int IdDocumento
        {
            get { return IdPrimaNota; }
            set 
            {
                IdPrimaNota = value;
            }
        }


        /// <summary>
        /// Computed with no setter and only three possible results. Definitiva with Rettifica gives
        /// PrimaNotaRettifica, Definitiva without it gives PrimaNotaDefinitiva, and any other
        /// TipoPrimaNotaProvvDefinitiva value gives PrimaNotaProvvisoria.
        /// </summary>
        [DataMember(Name = "T96")]
        [Column(Name = "TipoDocumentoPrimaNota")]
        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                if (TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
                {
                    if (Rettifica)
                    {
                        return TipologiaDocumento.PrimaNotaRettifica;
                    }
                    else
                    {
                        return TipologiaDocumento.PrimaNotaDefinitiva;
                    }
                }
                else
                {
                    return TipologiaDocumento.PrimaNotaProvvisoria;
                }
            }
        }

        /// <summary>
        /// Se true in fase di salvataggio genera il numero documento e aggiorna il salto numero del contatore (piano dei conti,numerazione documento)
        /// </summary>
        public override bool NumerazioneDaAssegnare
        {
            get
            {
                // For a new entry, a number the user typed by hand always wins and no number is
                // generated. Otherwise a number is generated only when the linked document type is
                // one of the six listed prima nota types or Nessuno; every other linked type
                // returns false.
                if (EntityState == CardEntityState.Added)
                {
                    if (NumeroDocumentoModificato)
                        return false;

                    if (TipoDocumentoCollegato == TipologiaDocumento.PrimaNotaProvvisoria ||
                        TipoDocumentoCollegato == TipologiaDocumento.PrimaNotaDefinitiva ||
                        TipoDocumentoCollegato == TipologiaDocumento.Nessuno ||
                        TipoDocumentoCollegato == TipologiaDocumento.PrimaNotaApertura ||
                        TipoDocumentoCollegato == TipologiaDocumento.PrimaNotaDefinitivaAutofattura ||
                        TipoDocumentoCollegato == TipologiaDocumento.PrimaNotaRettifica)
                    {
                        return true;
                    }
                    else
                        return false;

                }
                else
                {
                    //Se il documento definitivo viene riportato in provvisoria non viene assegnato un nuovo numero
                    if (TipoDocumento == TipologiaDocumento.PrimaNotaProvvisoria && OldTipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva)
                    {
                        // The checks below are order-sensitive: moving back to provisional blocks
                        // renumbering even if the sezionale or year also changed. A sezionale
                        // change is only considered when an original sezionale was recorded.
                        return false;
                    }

                    //Se la sezione iva cambia assegna un nuovo numero
                    if (ValoriOriginari.OldSezionale != null && SezionaleIva != ValoriOriginari.OldSezionale)
                        return true;

                    //Se il documento definitivo cambia esercizio assegna un nuovo numero
                    if (TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || TipoDocumento == TipologiaDocumento.PrimaNotaRettifica)
                    {
                        //Se l' esercizio originale  è valorizzato, ha senso confrontare l' esercizio di registrazione con quello originale
                        if (ValoriOriginari.OldCodiceEsercizio != 0)
                        {
                            // Definitiva and Rettifica entries return inside this branch, so they
                            // get a new number only when the registration exercise differs from a
                            // recorded non-zero original. EsercizioRegistrazioneEDI is read
                            // without a null check here. TipoDocumento has only three values, so
                            // everything after this branch runs only for provisional entries.
                            if (EsercizioRegistrazioneEDI.CodiceEsercizio != ValoriOriginari.OldCodiceEsercizio)
                                return true;
                        }
                        return false;
                    }

                    if (AutofatturaDaProvvisoria)
                        return true;

                    //Se l'anno cambia andrà assegnato un nuovo numero
                    if (ValoriOriginari.OldAnnoRegistrazione != 0)
                    {
                        // An original year of 0 means none was recorded, and the check is skipped.
                        // For example, an original year of 2 compared with a registration date in
                        // year 3 returns true.
                        if (DataRegistrazione.Year != ValoriOriginari.OldAnnoRegistrazione)
                            return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Il campo da utilizzare per decidere la numerazione da utilizzare del documento in fase di salvataggio
        /// </summary>
        public override string CodiceNumerazione
        {
            // Numbering is chosen per IVA sezionale, which is why NumerazioneDaAssegnare asks for
            // a new number when the sezionale changes.
            get { return SezionaleIva; }
        }

        public IEnumerable<T> GetRigheContabili<T>()
        {
            // Cast is lazy, so a row that is not of type T throws InvalidCastException only when
            // the sequence is enumerated, not when this method is called.
            return GetRigheContabili().Cast<T>();
        }

        /// <summary>
        /// Called many times within a single operation in this class, such as each Sum and each
        /// parcella lookup. Each call produces a fresh enumeration of the rows.
        /// </summary>
        public abstract IEnumerable<PrimaNotaRigaContabileBase> GetRigheContabili();

        [DataMember(Name = "T97")]
        public ImpostazioniContabili Impostazioni
        {
            get { return this.mImpostazioni; }
            set { this.mImpostazioni = value; }
        }

        [DataMember]
        public bool ParcellaFromProforma { get; set; }

        /// <summary>
        /// Empty hook in this class, like the Set methods that follow; derived entries supply the
        /// behaviour. SetTipoRegistro is called from SetCausale, so its override runs whenever a
        /// causale is applied to an added or modified entry.
        /// </summary>
        public virtual void SetUnitaBusiness(ParametriDefaultRigaPerCom rigaPerCom)
        {
        }

        public virtual void SetLineaBusiness(string lineaBusiness)
        {
        }

        public virtual void SetDatiPrimaNotaDocumento(ParametriDefaultRigaPerCDC rigaPerCDC, PrimaNotaRigaContabileBase rigaContabile)
        {
        }

        public virtual void SetTipoRegistro(TipoRegistro tipoRegistro, bool applicaDefault)
        {
        }

        public virtual void SetSezionale()
        {
        }

        public virtual ParametriScadenzeApertura GeneraParametriScadenzeApertura(PrimaNotaRigaContabileBase riga)
        {
            decimal imposta = decimal.Zero;
            decimal totale = decimal.Zero;
            decimal totaleVB = decimal.Zero;
            int IdParcella = 0;

            TipoSezioneContabile Sezione = TipoSezioneContabile.Nessuna;
            // The section follows the row's amounts. Both zero gives Nessuna with totals of 0. Any
            // non-zero Dare gives Dare, even if Avere is also non-zero. Otherwise the section is
            // Avere, so Dare 0 and Avere 150 give Avere with a total of 150.
            if (riga.ImportoDare == decimal.Zero && riga.ImportoAvere == decimal.Zero)
            {
                Sezione = TipoSezioneContabile.Nessuna;
            }
            else if (riga.ImportoDare != decimal.Zero)
            {
                Sezione = TipoSezioneContabile.Dare;
                totale = riga.ImportoDare;
                totaleVB = riga.ImportoDareVB;
            }
            else
            {
                Sezione = TipoSezioneContabile.Avere;
                totale = riga.ImportoAvere;
                totaleVB = riga.ImportoAvereVB;
            }

            ParametriScadenzeApertura param = new ParametriScadenzeApertura();
            param.TipoAnagrafica = riga.TipoAnagrafica;
            param.IdAnagrafica = riga.IdAnagrafica;
            param.IdScadenza = riga.IdScadenza;
            param.IdDocumento = IdPrimaNota;
            param.IdRiga = riga.IdRiga;
            param.AggiornaBancaScadenzeAnagrafica = true;
            param.IdBancaCliente = riga.InformazioniAnagrafica.IdBancaCliente;
            param.AggiornaBancaScadenzeDitta = true;
            param.IdBancaDitta = riga.InformazioniAnagrafica.IdBancaDitta;
            param.SezioneContabile = Sezione;

            // With currencies set per row, the row's currency code is used; otherwise the document
            // exchange's currency is used.
            if (Impostazioni.DivisaSuRighe)
            {
                param.CodiceValutaDoc = riga.CodiceDivisa;
            }
            else
            {
                param.CodiceValutaDoc = CambioEDI.ValutaDocumento.Divisa;
            }

            // A blank row partita falls back to the header partita. When the document date is the
            // null-date sentinel, the registration date is used instead.
            param.Partita = string.IsNullOrWhiteSpace(riga.Partita) ? Partita : riga.Partita;
            param.NumeroDocumento = NumeroDocumento;
            param.NumeroDocModificato = NumeroDocumentoModificato;
            param.CodicePagamento = CondizionePagamento;
            param.AnnotazioneAutomatica = UtilityScadenze.GeneraAnnotazioneAutomatica(TipoDocumento, CausaleContabile, DataDocumento, DataRegistrazione, NumeroDocumento);

            param.TipoDocumento = TipoDocumento;
            param.DataDocumento = DBHelper.IsNullDate(DataDocumento) ? DataRegistrazione : DataDocumento;

            // A manual start date passes through as is; a null manual date is passed on as the
            // null-date sentinel.
            if (DBHelper.IsNullDate(DataManualeCalcoloScadenze))
            {
                param.DataInizioScadenze = DBHelper.NullDateValue;
            }
            else
            {
                param.DataInizioScadenze = DataManualeCalcoloScadenze;
            }

            // The amount to pay starts equal to the total, and the tax is always zero here.
            // OnlyBrowsing is true only when the entity is neither added nor modified.
            param.Totale = totale;
            param.TotaleVB = totaleVB;
            param.TotaleDaPagare = totale;
            param.TotaleDaPagareVB = totaleVB;
            param.Imposta = imposta;
            param.OnlyBrowsing = (EntityState == CardEntityState.None);
            param.RigeneraRataZero = false;
            param.CodConto = riga.CodiceConto;

            //Serve quando si è in modifica e si sta modificando una scadenza che non è mai stata girata in definitiva
            if (ScadenzeManuali || ScadenzeApertura.Where(a => a.IdScadenza == riga.IdScadenza).Count() != 0)
            {
                // Rows are not regenerated when scadenze are manual, or when opening scadenze
                // already exist for this row's IdScadenza. Otherwise regeneration is the default.
                param.RigeneraRighe = false;
            }
            else
            {
                param.RigeneraRighe = true; //Default
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle))
            {
                // The document's parcella is taken from the first row with a non-zero IdParcella.
                // With no rows, or no such row, it stays 0 and no withholding amounts are copied.
                if (GetRigheContabili().Count() == 0)
                {
                    IdParcella = 0;
                }
                else
                {
                    PrimaNotaRigaContabileBase contiParcella = GetRigheContabili().FirstOrDefault(a => a.IdParcella != 0);

                    if (contiParcella != null)
                    {
                        IdParcella = contiParcella.IdParcella;
                    }
                }

                // Withholding and contribution amounts are copied only when this row belongs to
                // that same parcella and parcella data exist. GetDatiParcelle is called again for
                // each amount.
                if (IdParcella != 0 && riga.IdParcella == IdParcella && GetDatiParcelle() != null)
                {
                    param.ImportoIrpef = GetDatiParcelle().Ritenuta;
                    param.ImportoIrpefVB = GetDatiParcelle().RitenutaVB;
                    param.ImportoEnasarco = GetDatiParcelle().ContributoEnasarcoTotale;
                    param.ImportoEnasarcoVB = GetDatiParcelle().ContributoEnasarcoTotaleVB;
                    param.ImportoInps = GetDatiParcelle().ContributoInps;
                    param.ImportoInpsVB = GetDatiParcelle().ContributoInpsVB;
                    param.ImportoInail = GetDatiParcelle().ContributoInail;
                    param.ImportoInailVB = GetDatiParcelle().ContributoInailVB;
                    param.EnasarcoPercipienti = GetDatiParcelle().EnasarcoPercipienti;
                    param.EnasarcoPercipientiVB = GetDatiParcelle().EnasarcoPercipientiVB;
                    param.EnasarcoAzienda = GetDatiParcelle().EnasarcoAzienda;
                    param.EnasarcoAziendaVB = GetDatiParcelle().EnasarcoAziendaVB;
                    param.ContributoInpsPercipiente = GetDatiParcelle().ContributoInpsPercipiente;
                    param.ContributoInpsPercipienteVB = GetDatiParcelle().ContributoInpsPercipienteVB;
                    param.ContributoInailPercipiente = GetDatiParcelle().ContributoInailPercipiente;
                    param.ContributoInailPercipienteVB = GetDatiParcelle().ContributoInailPercipienteVB;
                }
            }

            // The row's own exchange is used only when currencies are per row and the row actually
            // has one; otherwise the header exchange applies.
            if (Impostazioni.DivisaSuRighe && riga.CambioEDI != null)
            {
                param.CambioEDI = riga.CambioEDI;
            }
            else
            {
                param.CambioEDI = CambioEDI;
            }

            param.DocumentoChiamante = TipoDocumento;
            param.DataRegistrazione = DataRegistrazione;

            param.CausaleContabile = CausaleContabile;
            // CausaleEDI is dereferenced here, so a causale must already be set through
            // SetCausale. The flag is true only when scadenze are manual and the causale's
            // movement type is apertura.
            param.AperturaConScadenzeManuali = ScadenzeManuali && CausaleEDI.TipoMovimento == MOVIMENTO_APERTURA;

            // Authorization fields are filled only when that module is licensed; otherwise they
            // keep the defaults of ParametriScadenzeApertura.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
            {
                param.SogliaAutorizzazioneSingolaRata = SogliaAutorizzazioneSingolaRata;
                param.IsScadenzePregresseAutorizzazioni = IsScadenzePregresseAutorizzazioni;
            }
            return param;
        }

        public virtual ParametriScadenzeChiusura GeneraParametriScadenzeChiusura(PrimaNotaRigaContabileBase riga)
        {
            ParametriScadenzeChiusura param = new ParametriScadenzeChiusura();

            if (Impostazioni.DivisaSuRighe)
            {
                param.CambioEDI = riga.CambioEDI;
            }
            else
            {
                param.CambioEDI = CambioEDI;
            }

            param.IdRiga = riga.IdRiga;
            param.TipoDocumento = TipoDocumento;
            param.IdDocumento = IdDocumento;
            param.IdScadenza = riga.IdScadenza;
            // Signed amount to pay: Dare 200 with Avere 0 gives 200, and Dare 0 with Avere 200
            // gives -200.
            param.TotaleDaPagare = riga.ImportoDare - riga.ImportoAvere;
            param.DataDocumento = DBHelper.IsNullDate(DataDocumento) ? DataRegistrazione : DataDocumento;
            param.IdAnagrafica = riga.IdAnagrafica;
            param.TipoAnagrafica = riga.TipoAnagrafica;
            param.CodiceConto = riga.CodiceConto;
            param.Causale = CausaleContabile;
            // Collects this row's closing entries under both signs of its id; for a row with
            // IdRiga 5, entries with IdRiga 5 or -5 are taken. ToList makes a separate list,
            // though the items are shared.
            param.RigheChiusura = ScadenzeChiusura.Where(a => a.IdRiga == riga.IdRiga || a.IdRiga == -riga.IdRiga).ToList();

            if (Impostazioni.DivisaSuRighe)
                param.Divisa = riga.CodiceDivisa;
            else
                param.Divisa = Divisa;

            // Only closings are handled when the entity is neither added nor modified.
            param.SoloChiusure = (this.EntityState == CardEntityState.None);

            if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                List<RigaScadenza> scadenzeApertura = new List<RigaScadenza>();
                // With the Scadenze module, the opening scadenze come from every row sharing this
                // row's anagrafica type, anagrafica id and conto, and linked as
                // NormaleRegistrazione. This can include the row itself. Without the module, the
                // whole opening list instance is passed unfiltered.
                foreach (PrimaNotaRigaContabileBase rigaContabile in GetRigheContabili().Where(a => a.TipoAnagrafica == riga.TipoAnagrafica &&
                                                                                                    a.IdAnagrafica == riga.IdAnagrafica &&
                                                                                                    a.CodiceConto == riga.CodiceConto &&
                                                                                                    a.TipoScadenzaCollegata == TipoRata.NormaleRegistrazione))
                {
                    scadenzeApertura.AddRange(ScadenzeApertura.Where(a => a.IdRiga == rigaContabile.IdRiga));
                }
                param.ScadenzeApertura = scadenzeApertura;
            }
            else
            {
                param.ScadenzeApertura = ScadenzeApertura;
            }

            // Closings for the same anagrafica that belong to other rows of this document,
            // excluding both signs of this row's id.
            param.ScadenzeChiusuraPerAnagrafica = ScadenzeChiusura.Where(a => a.IdAnagrafica == riga.IdAnagrafica && a.IdRiga != riga.IdRiga && a.IdRiga != -riga.IdRiga).ToList();
            if (GetDatiParcelle() != null)
            {
                param.CausalePercipiente = GetDatiParcelle().Causale;
            }

            param.ConsideraProvvisorie = Impostazioni.ConsideraProvvisorie;
            return param;
        }

        public virtual void CalcolaCambiRighe()
        {
            CalcolaCambiRigheContabili();
        }

        public virtual void CalcolaTotali()
        {
            // Delegates to the overload taking a bool, passing true.
            CalcolaTotali(true);
        }


        public virtual void SetProprieta(ProprietaDocumentoContabile proprietaPN, bool applicaDefault)
        {
            // Property defaults are applied by the settings object, which receives this entity to
            // modify.
            Impostazioni.SetProprieta(this, proprietaPN, applicaDefault);
        }

        public virtual void SetCausale(CausaliContabili causale, bool applicaDefault)
        {
            // The causale object is always stored, but header fields change only for added or
            // modified entities.
            CausaleEDI = causale;

            if (EntityState == CardEntityState.Added || EntityState == CardEntityState.Modified)
            {
                // The competence date comes from the contabile exercise when one is set, otherwise
                // from the registration exercise. It is overwritten only when the causale yields a
                // non-null date.
                CausaleContabile = CausaleEDI.CodiceCausale;

                if (EsercizioContabileEDI == null)
                {
                    if (!DBHelper.IsNullDate(CausaleEDI.DataCompetenza(EsercizioRegistrazioneEDI)))
                    {
                        DataCompetenzaContabile = CausaleEDI.DataCompetenza(EsercizioRegistrazioneEDI);
                    }
                }
                else 
                {
                    if (!DBHelper.IsNullDate(CausaleEDI.DataCompetenza(EsercizioContabileEDI)))
                    {
                        DataCompetenzaContabile = CausaleEDI.DataCompetenza(EsercizioContabileEDI);
                    }
                }

                // The registro type is applied after the dates. The comment is filled from the
                // causale description only when it is blank, so a typed comment is kept.
                SetTipoRegistro(CausaleEDI.TipoRegistro, applicaDefault);

                if (string.IsNullOrWhiteSpace(Commento))
                    Commento = CausaleEDI.Descrizione;
            }
        }

        protected void CalcolaTotaliContabili()
        {
            // With currencies set per row, TotaleDare, TotaleAvere and Scostamento are left
            // unchanged, and only the VB totals are summed. For example, rows with Dare 100 and 50
            // and Avere 150 give Scostamento 0.
            if (!Impostazioni.DivisaSuRighe)
            {
                TotaleDare = GetRigheContabili().Sum(a => { return a.ImportoDare; });
                TotaleAvere = GetRigheContabili().Sum(a => { return a.ImportoAvere; });

                Scostamento = TotaleDare - TotaleAvere;
            }

            TotaleDareVB = GetRigheContabili().Sum(a => { return a.ImportoDareVB; });
            TotaleAvereVB = GetRigheContabili().Sum(a => { return a.ImportoAvereVB; });
            ScostamentoVB = TotaleDareVB - TotaleAvereVB;

            // The script hook runs after the totals are stored, so a script reading or overriding
            // them sees the freshly computed values.
            if (VBScriptWrapper != null)
            {
                VBScriptWrapper.Invoke("CalcolaTotaliContabili", new object[0]);
            }
        }

        protected override List<AccountMethodInfo> GetVBScriptAccountMethods()
        {
            // Extends the base list with the methods this entry exposes to the script wrapper.
            // CalcolaTotaliContabili, invoked by name above, is one of them.
            var metodi = base.GetVBScriptAccountMethods();
            metodi.Add(new AccountMethodInfo("CalcolaCambiRighe", string.Empty, false, "Calcola i cambi delle righe contabili"));
            metodi.Add(new AccountMethodInfo("CalcolaTotali", string.Empty, false, "Calcola i totali del documento"));
            metodi.Add(new AccountMethodInfo("CalcolaCambiScadenzeApertura", string.Empty, false, "Ricalcola i controvalori vb delle scadenze di apertura manuali"));
            metodi.Add(new AccountMethodInfo("CalcolaCambiScadenzeChiusura", string.Empty, false, "Ricalcola i controvalori vb delle scadenze di chiusura"));
            metodi.Add(new AccountMethodInfo("CalcolaCambiRigheContabili", string.Empty, true, "Calcola i cambi delle righe contabili"));
            metodi.Add(new AccountMethodInfo("CalcolaTotaliContabili", string.Empty, true, "Calcola i totali delle righe contabili"));
            metodi.Add(new AccountMethodInfo("CheckDatiObbligatori", "result", true, "Verifica la presenza dei dati obbligatori"));
            metodi.Add(new AccountMethodInfo("CheckCongruenzaDati", "result", true, "Verifica la correttezza dei dati inseriti"));
            metodi.Add(new AccountMethodInfo("CompletaDatiMancantiTestaDocumento", string.Empty, true, "Completa le date non compilate mettendo i default"));
            return metodi;
        }

        private void CheckBloccoCodConto(MessageList messageList)
        {
            // Runs only for provisional entries when BloccoCodConto is enabled. A row is flagged
            // when it has a blocco date and that date is on or after the registration date. Each
            // flagged row adds one message of type Warning with position -1.
            if (TipoDocumento == TipologiaDocumento.PrimaNotaProvvisoria)
            {
                if (Impostazioni.BloccoCodConto)
                {
                    RowValidation<PrimaNotaRigaContabileBase> dataBloccoValidation = new RowValidation<PrimaNotaRigaContabileBase>()
                    {
                        Predicate = (PrimaNotaRigaContabileBase a) =>
                        {
                            return !DBHelper.IsNullDate(a.DataBlocco) && a.DataBlocco >= DataRegistrazione;
                        },
                        Message = (row, pos) =>
                        {
                            return new MessageItem("Il conto " + row.CodiceConto + " " + row.Descrizione + " ha data blocco al " + row.DataBlocco.ToString(CurrentUserContext.Data(UserContext.Current)) + " e il documento non può essere salvato.", -1, MessageType.Warning);
                        }
                    };

                    RowValidations annualeValidazioni = new RowValidations();
                    annualeValidazioni.Add(dataBloccoValidation);

                    GetRigheContabili().CheckValidationRules(annualeValidazioni, messageList);
                }
            }

        }
    }
}
