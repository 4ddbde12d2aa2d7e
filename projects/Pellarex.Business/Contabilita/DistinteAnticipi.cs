/*
 * Models the header of an advance slip as a data-contract entity: bank, number, date, state,
 * presentation type, totals and the rows taken from documents to be advanced. Every field-backed
 * property raises a changing notification, stores the value and then raises a changed
 * notification, and does nothing when the new value equals the current one. Callers load company
 * accounting parameters with SetParametriAzienda and the bank and fiscal year with SetBancaDitta
 * and SetEsercizioDataDistinta, fill rows through SetRigheDistinta and recompute totals with
 * CalcolaTotaliDistinta. OnIsValid then checks the header against those settings, so the row
 * collection must be assigned first, and the bank too whenever a presentation flag is on.
 */
#region Using Directives

using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;


#endregion

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe che gestisce la testata della distinta anticipi
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]

    public class DistinteAnticipiEntity : AbstractCardEntity
    {
        #region internal field

        /// <summary>
        /// Bank availability and credit-line figures; unlike the mapped header properties they
        /// carry no ColumnAttribute, so they travel only through the data contract.
        /// </summary>
        private decimal mDisponibileBanca;
        private decimal mDisponibileLineaCredito;
        private decimal mCastellettoLineaCredito;
        private decimal mCastellettoBanca;
        private int mIdDistinta;
        /// <summary>
        /// Holds the bank id; OnIsValid treats 0 as no bank chosen.
        /// </summary>
        private int mBancaDitta;
        /// <summary>
        /// Required only when NumerazioneAutomatica is false; with automatic numbering OnIsValid
        /// asks for Classe instead.
        /// </summary>
        private string mNumeroDistinta;
        private DateTime mDataDistinta;
        private StatoDistinteAnticipi mStatoDistinta;
        private DateTime mDataPresentazione;
        private TipoPresentazioneAnticipi mTipoPresentazione;
        private string mClasse;
        private int mIdPrimaNota;
        /// <summary>
        /// Sum of the rows' ImportoAnticipato, written by CalcolaTotaliDistinta; OnIsValid rejects
        /// a negative value.
        /// </summary>
        private decimal mTotaleAnticipato;
        private bool mAggiornaDataEstinzione;
        private string mSezionaleRegistrazioni;
        private string mCausaleRegistrazioni;
        private bool mNumeraDocumento;
        private bool mPresentazioneTransitoria;
        private bool mPresentazioneDefinitiva;
        private bool mStampaDocumento;
        /// <summary>
        /// Sum of the rows' Saldo, written by CalcolaSaldoDistinta; it has no column mapping.
        /// </summary>
        private decimal mTotaleSaldo;

        #region Alt Dati PrimaNota
        /// <summary>
        /// Extra data for the linked journal entry, exposed through the properties in the Aggiunta
        /// Dati Prima Nota region.
        /// </summary>
        private DateTime mDataCompetenzaPrimaNota;
        private DateTime mDataRegistrazionePrimaNota;
        private DateTime mDataDocumentoPrimaNota;
        private string mCommentoPrimaNota;
        private string mRiferimento;
        private string mProprieta;
        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// Leaves RigheDistintaAnticipi null, so the row collection must be assigned before
        /// OnIsValid or either totals method reads it.
        /// </summary>
        public DistinteAnticipiEntity()
        {

        }
        #endregion

        #region public property

        [DataMemberAttribute]
        public decimal DisponibileBanca
        {
            get { return mDisponibileBanca; }
            // The setter compares first so that assigning the same value raises neither
            // notification; every field-backed property of this class repeats this pattern.
            set
            {
                if (mDisponibileBanca != value)
                {
                    // Changing is raised before the field is written and Changed after it, so
                    // listeners can observe the old value and then the new one.
                    RaiseNotifyPropertyChanging("DisponibileBanca");
                    mDisponibileBanca = value;
                    RaiseNotifyPropertyChanged("DisponibileBanca");
                }
            }
        }

        [DataMemberAttribute]
        public decimal DisponibileLineaCredito
        {
            get { return mDisponibileLineaCredito; }
            set
            {
                if (mDisponibileLineaCredito != value)
                {
                    RaiseNotifyPropertyChanging("DisponibileLineaCredito");
                    mDisponibileLineaCredito = value;
                    RaiseNotifyPropertyChanged("DisponibileLineaCredito");
                }
            }
        }

        [DataMemberAttribute]
        public decimal CastellettoLineaCredito
        {
            get { return mCastellettoLineaCredito; }
            set
            {
                if (mCastellettoLineaCredito != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoLineaCredito");
                    mCastellettoLineaCredito = value;
                    RaiseNotifyPropertyChanged("CastellettoLineaCredito");
                }
            }
        }

        [DataMemberAttribute]
        public decimal CastellettoBanca
        {
            get { return mCastellettoBanca; }
            set
            {
                if (mCastellettoBanca != value)
                {
                    RaiseNotifyPropertyChanging("CastellettoBanca");
                    mCastellettoBanca = value;
                    RaiseNotifyPropertyChanged("CastellettoBanca");
                }
            }
        }


        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return mIdDistinta; }
            set
            {
                if (mIdDistinta != value)
                {
                    RaiseNotifyPropertyChanging("IdDistinta");
                    mIdDistinta = value;
                    RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Zero is the unset value: besides the required attribute, OnIsValid adds a message bound
        /// to this property when it is 0.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdBancaDitta")]
        [RequiredAttribute]
        public int BancaDitta
        {
            get { return mBancaDitta; }
            set
            {
                if (mBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancaDitta");
                    mBancaDitta = value;
                    RaiseNotifyPropertyChanged("BancaDitta");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "NumeroDistinta")]
        public string NumeroDistinta
        {
            get { return mNumeroDistinta; }
            set
            {
                if (mNumeroDistinta != value)
                {
                    RaiseNotifyPropertyChanging("NumeroDistinta");
                    mNumeroDistinta = value;
                    RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "DataDistinta")]
        [RequiredAttribute(Title = "Data Distinta")]
        public DateTime DataDistinta
        {
            get { return mDataDistinta; }
            set
            {
                if (mDataDistinta != value)
                {
                    RaiseNotifyPropertyChanging("DataDistinta");
                    mDataDistinta = value;
                    RaiseNotifyPropertyChanged("DataDistinta");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "StatoDistinta")]
        public StatoDistinteAnticipi StatoDistinta
        {
            get { return mStatoDistinta; }
            set
            {
                if (mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }


        [DataMemberAttribute]
        [ColumnAttribute(Name = "DataPresentazione")]
        public DateTime DataPresentazione
        {
            get { return mDataPresentazione; }
            set
            {
                if (mDataPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("DataPresentazione");
                    mDataPresentazione = value;
                    RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }

        /// <summary>
        /// Kept apart from BancheDittaEDI.TipoPresentazione, which is the value OnIsValid reads for
        /// the commission-account check.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "TipoPresentazione")]
        [RequiredAttribute]
        public TipoPresentazioneAnticipi TipoPresentazione
        {
            get { return mTipoPresentazione; }
            set
            {
                if (mTipoPresentazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoPresentazione");
                    mTipoPresentazione = value;
                    RaiseNotifyPropertyChanged("TipoPresentazione");
                }
            }
        }

        /// <summary>
        /// Numbering class stored in column CodClasse; OnIsValid requires it only when
        /// NumerazioneAutomatica is true.
        /// </summary>
        [DataMemberAttribute]
        [ColumnAttribute(Name = "CodClasse")]
        public string Classe
        {
            get { return mClasse; }
            set
            {
                if (mClasse != value)
                {
                    RaiseNotifyPropertyChanging("Classe");
                    mClasse = value;
                    RaiseNotifyPropertyChanged("Classe");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "IdPNPresentazione")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMemberAttribute]
        [ColumnAttribute(Name = "TotaleVB")]
        public decimal TotaleAnticipato
        {
            get { return mTotaleAnticipato; }
            set
            {
                if (mTotaleAnticipato != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAnticipato");
                    mTotaleAnticipato = value;
                    RaiseNotifyPropertyChanged("TotaleAnticipato");
                }
            }
        }

        #region  Non mappati In BD, Usate solo lato Business
        /// <summary>
        /// The properties in this region have no ColumnAttribute; they carry options for the
        /// presentation step and travel only through the data contract.
        /// </summary>
        [DataMemberAttribute]
        public bool AggiornaDataEstinzione
        {
            get { return mAggiornaDataEstinzione; }
            set
            {
                if (mAggiornaDataEstinzione != value)
                {
                    RaiseNotifyPropertyChanging("AggiornaDataEstinzione");
                    mAggiornaDataEstinzione = value;
                    RaiseNotifyPropertyChanged("AggiornaDataEstinzione");
                }
            }
        }

        [DataMemberAttribute]
        public string SezionaleRegistrazioni
        {
            get { return mSezionaleRegistrazioni; }
            set
            {
                if (mSezionaleRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleRegistrazioni");
                    mSezionaleRegistrazioni = value;
                    RaiseNotifyPropertyChanged("SezionaleRegistrazioni");
                }
            }
        }

        [DataMemberAttribute]
        public string CausaleRegistrazioni
        {
            get { return mCausaleRegistrazioni; }
            set
            {
                if (mCausaleRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging("CausaleRegistrazioni");
                    mCausaleRegistrazioni = value;
                    RaiseNotifyPropertyChanged("CausaleRegistrazioni");
                }
            }
        }
        
        [DataMemberAttribute]
        public bool NumeraDocumento
        {
            get { return mNumeraDocumento; }
            set
            {
                if (mNumeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("NumeraDocumento");
                    mNumeraDocumento = value;
                    RaiseNotifyPropertyChanged("NumeraDocumento");
                }
            }
        }

        /// <summary>
        /// Either this flag or PresentazioneDefinitiva turns on the bank account checks in
        /// OnIsValid.
        /// </summary>
        [DataMemberAttribute]
        public bool PresentazioneTransitoria
        {
            get { return mPresentazioneTransitoria; }
            set
            {
                if (mPresentazioneTransitoria != value)
                {
                    RaiseNotifyPropertyChanging("PresentazioneTransitoria");
                    mPresentazioneTransitoria = value;
                    RaiseNotifyPropertyChanged("PresentazioneTransitoria");
                }
            }
        }

        [DataMemberAttribute]
        public bool PresentazioneDefinitiva
        {
            get { return mPresentazioneDefinitiva; }
            set
            {
                if (mPresentazioneDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("PresentazioneDefinitiva");
                    mPresentazioneDefinitiva = value;
                    RaiseNotifyPropertyChanged("PresentazioneDefinitiva");
                }
            }
        }

        [DataMemberAttribute]
        public bool StampaDocumento
        {
            get { return mStampaDocumento; }
            set
            {
                if (mStampaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("StampaDocumento");
                    mStampaDocumento = value;
                    RaiseNotifyPropertyChanged("StampaDocumento");
                }
            }
        }

        /// <summary>
        /// Recomputed by CalcolaSaldoDistinta, both when called on its own and at the end of
        /// CalcolaTotaliDistinta.
        /// </summary>
        [DataMemberAttribute]
        public decimal TotaleSaldo
        {
            get { return mTotaleSaldo; }
            set
            {
                if (mTotaleSaldo != value)
                {
                    RaiseNotifyPropertyChanging("TotaleSaldo");
                    mTotaleSaldo = value;
                    RaiseNotifyPropertyChanged("TotaleSaldo");
                }
            }
        }
        #endregion
        #endregion

        #region Slave

        /// <summary>
        /// Rows of the slip: summed by the totals methods and grouped by IdAnagrafica in OnIsValid.
        /// Nothing in this class creates the collection.
        /// </summary>
        [DataMemberAttribute]
        public ObservableSlave1N<RigaDistintaAnticipi> RigheDistintaAnticipi { get; set; }

        /// <summary>
        /// The setter is protected, so outside callers assign it through SetEsercizioDataDistinta.
        /// </summary>
        [DataMemberAttribute]
        public Esercizio EsercizioDistintaEDI { get; protected set; }

        /// <summary>
        /// Serialized under the contract name T80 instead of the property name, so renaming the
        /// property leaves the wire name unchanged. Outside callers assign it via SetBancaDitta,
        /// and OnIsValid dereferences it when a presentation flag is set.
        /// </summary>
        [DataMemberAttribute(Name = "T80")]
        public BancaDitta BancheDittaEDI { get; protected set; }

        /// <summary>
        /// Separate carrier for journal-entry extras; this class copies nothing between it and the
        /// DataCompetenzaPrimaNota group of properties.
        /// </summary>
        [DataMemberAttribute]
        public AltriDatiPrimaNotaCollegata AltriDatiPrimaNotaCollegata { get; set; }
        #endregion

        #region Aggiunta Dati Prima Nota

        /// <summary>
        /// These values are kept on the header itself rather than in AltriDatiPrimaNotaCollegata,
        /// and each raises change notifications like the other field-backed properties.
        /// </summary>
        [DataMemberAttribute]
        public DateTime DataCompetenzaPrimaNota
        {
            get { return mDataCompetenzaPrimaNota; }
            set
            {
                if (mDataCompetenzaPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenzaPrimaNota");
                    mDataCompetenzaPrimaNota = value;
                    RaiseNotifyPropertyChanged("DataCompetenzaPrimaNota");
                }
            }
        }

        [DataMemberAttribute]
        public DateTime DataRegistrazionePrimaNota
        {
            get { return mDataRegistrazionePrimaNota; }
            set
            {
                if (mDataRegistrazionePrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazionePrimaNota");
                    mDataRegistrazionePrimaNota = value;
                    RaiseNotifyPropertyChanged("DataRegistrazionePrimaNota");
                }
            }
        }

        [DataMemberAttribute]
        public DateTime DataDocumentoPrimaNota
        {
            get { return mDataDocumentoPrimaNota; }
            set
            {
                if (mDataDocumentoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("DataDocumentoPrimaNota");
                    mDataDocumentoPrimaNota = value;
                    RaiseNotifyPropertyChanged("DataDocumentoPrimaNota");
                }
            }
        }

        [DataMemberAttribute]
        public string CommentoPrimaNota
        {
            get { return mCommentoPrimaNota; }
            set
            {
                if (mCommentoPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("CommentoPrimaNota");
                    mCommentoPrimaNota = value;
                    RaiseNotifyPropertyChanged("CommentoPrimaNota");
                }
            }
        }

        [DataMemberAttribute]
        public string Riferimento
        {
            get { return mRiferimento; }
            set
            {
                if (mRiferimento != value)
                {
                    RaiseNotifyPropertyChanging("Riferimento");
                    mRiferimento = value;
                    RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        [DataMemberAttribute]
        public string Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }
        #endregion

        /// <summary>
        /// The auto-properties from here on raise no change notifications, unlike the field-backed
        /// ones.
        /// </summary>
        [DataMemberAttribute]
        public DatiPercipienti DatiPercipienti { get; set; }

        /// <summary>
        /// Filled from ParametriAziendaContabili by SetParametriAzienda, together with the next
        /// four properties.
        /// </summary>
        [DataMemberAttribute]
        public string CausaleContabile { get; set; }

        [DataMemberAttribute]
        public string ClasseNumerazioneDaParametri { get; set; }

        [DataMemberAttribute]
        public string SezionaleContabile { get; set; }

        /// <summary>
        /// Chooses which numbering rule OnIsValid applies: true requires Classe, false requires
        /// NumeroDistinta.
        /// </summary>
        [DataMemberAttribute]
        public bool NumerazioneAutomatica { get; set; }

        [DataMemberAttribute]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMemberAttribute]
        public bool ResultModalePresentazioneTransitoria { get; set; }

        [DataMemberAttribute]
        public bool ResultModalePresentazioneDefinitiva { get; set; }
        /// <summary>
        /// Always returns DistintaAnticipi; it has no setter, no backing field and no
        /// DataMemberAttribute, so it is not part of the serialized contract.
        /// </summary>
        public TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.DistintaAnticipi;
            }
        }
        #region methods
        /// <summary>
        /// Copies the advance-specific settings from the company parameters and reads members of
        /// parametriAzienda directly, so the argument must not be null. Run it before OnIsValid,
        /// whose numbering checks depend on NumerazioneAutomatica.
        /// </summary>
        public void SetParametriAzienda(ParametriAziendaContabili parametriAzienda)
        {
            CausaleContabile = parametriAzienda.CausaleContabileAnticipi;
            ClasseNumerazioneDaParametri = parametriAzienda.ClasseNumerazioneAnticipi;
            SezionaleContabile = parametriAzienda.SezionaleAnticipi;
            NumerazioneAutomatica = parametriAzienda.NumerazioneDistinteAnticipiAutomatica;
            AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
        }

        /// <summary>
        /// Only stores the reference; no method of this class reads EsercizioDistintaEDI.
        /// </summary>
        public void SetEsercizioDataDistinta(Esercizio esercizio)
        {
            this.EsercizioDistintaEDI = esercizio;
        }

        /// <summary>
        /// Only stores the reference; OnIsValid reads its account codes when a presentation flag is
        /// set.
        /// </summary>
        public void SetBancaDitta(BancaDitta bancaDitta)
        {
            this.BancheDittaEDI = bancaDitta;
        }

        /// <summary>
        /// Collects every failing check into messageList instead of stopping at the first one, so
        /// several messages can come back together. Messages built with a property name are tied to
        /// that field, while the bank-account errors carry MessageType.Error and no field.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (BancaDitta == 0)
            {
                messageList.Add(new MessageItem("Impostare la banca", -1, "BancaDitta"));
            }
            // With manual numbering the number must be typed in; with automatic numbering the
            // Classe check further down applies instead.
            if (!NumerazioneAutomatica && string.IsNullOrWhiteSpace(NumeroDistinta))
            {
                messageList.Add(new MessageItem("Impostare il numero della Distinta", -1, "NumeroDistinta"));
            }

            // Account checks run only when the slip is being presented, and BancheDittaEDI must be
            // set by then.
            if (PresentazioneTransitoria || PresentazioneDefinitiva)
            {
                if (string.IsNullOrWhiteSpace(BancheDittaEDI.CodiceContoContabile))
                {
                    messageList.Add(new MessageItem("La banca " + BancheDittaEDI.Descrizione + " non ha il codice conto contabile", -1, MessageType.Error));
                }

                // The transitory account is demanded only for banks flagged to use one.
                if (BancheDittaEDI.UsaContoTransitorio && string.IsNullOrWhiteSpace(BancheDittaEDI.CodContoTransitorio))
                {
                    messageList.Add(new MessageItem("La banca " + BancheDittaEDI.Descrizione + " non ha il codice conto Transitorio", -1, MessageType.Error));
                }

                // A commission account is needed only when the bank's presentation type is
                // BancaSconta and its commission percentage is non-zero; a zero percentage skips
                // this check.
                if (BancheDittaEDI.TipoPresentazione == TipoPresentazioneAnticipi.BancaSconta && BancheDittaEDI.PercentualeCommissione != decimal.Zero && string.IsNullOrWhiteSpace(BancheDittaEDI.CodContoCommissioni))
                {
                    messageList.Add(new MessageItem("La banca " + BancheDittaEDI.Descrizione + " non ha il codice conto commissioni", -1, MessageType.Error));
                }
            }

            if (NumerazioneAutomatica && string.IsNullOrWhiteSpace(Classe))
            {
                messageList.Add(new MessageItem("Impostare la Classe Numerazione", -1, "Classe"));
            }

            // An empty slip is rejected; RigheDistintaAnticipi must not be null at this point.
            if (RigheDistintaAnticipi.Count == 0)
            {
                messageList.Add(new MessageItem("Non sono presenti righe", -1));
            }

            // TotaleAnticipato is not recomputed here; it matches the rows only if
            // CalcolaTotaliDistinta ran after the last row change.
            if (TotaleAnticipato < decimal.Zero)
            {
                messageList.Add(new MessageItem("Il totale anticipato è negativo", -1));
            }
            else if (RigheDistintaAnticipi.GroupBy(t => t.IdAnagrafica).Select(t => new { Value = t.Sum(u => u.ImportoAnticipato) }).Where(a => a.Value < decimal.Zero).Count() != 0)
            {
                // Reached only when the total is not negative: the rows are grouped by
                // IdAnagrafica and each group's ImportoAnticipato is summed. Example: customer A
                // with 100 and -150 gives -50, customer B with 200 gives 200; the total of 150
                // passes the first check, but A's group is negative, so this message is added.
                messageList.Add(new MessageItem("Sono presenti clienti per cui le fatture non compensano le note di credito", -1));
            }
        }

        /// <summary>
        /// Copies the fields of a selected document row into newRiga one by one. It does not add
        /// newRiga to RigheDistintaAnticipi or refresh the totals; both are left to the caller.
        /// </summary>
        public void SetRigheDistinta(RigaDistintaAnticipi newRiga, RigaDocumentiDaAnticipare rigaSelezionata)
        {
            newRiga.IdPrimaNota = rigaSelezionata.IdPrimaNota;
            newRiga.IdAnagrafica = rigaSelezionata.IdAnagrafica;
            newRiga.ImportoAnticipato = rigaSelezionata.ImportoAnticipato;
            newRiga.Causale = rigaSelezionata.Causale;
            newRiga.DataDocumento = rigaSelezionata.DataDocumento;
            newRiga.DataEstinzione = rigaSelezionata.DataEstinzione;
            newRiga.DataScadenza = rigaSelezionata.DataScadenza;
            newRiga.NumeroDocumento = rigaSelezionata.NumeroDocumento;
            newRiga.Partita = rigaSelezionata.Partita;
            newRiga.RagioneSociale = rigaSelezionata.RagioneSociale;
            newRiga.Riferimento = rigaSelezionata.Riferimento;
            newRiga.Saldo = rigaSelezionata.Saldo;
            newRiga.Segno = rigaSelezionata.Segno;
            newRiga.TipoRegistroIVA = rigaSelezionata.TipoRegistroIVA;
            newRiga.IdDocumento = rigaSelezionata.IdDocumento;
            newRiga.TipoDocumento = rigaSelezionata.TipoDocumento;
            newRiga.IdScadenza = rigaSelezionata.IdScadenza;
        }

        /// <summary>
        /// Sets TotaleAnticipato to the sum of the rows' ImportoAnticipato and then refreshes
        /// TotaleSaldo; for example, rows of 100 and 250 give 350. An empty collection gives 0, and
        /// the setter raises notifications only if the total actually changed.
        /// </summary>
        public void CalcolaTotaliDistinta()
        {
            this.TotaleAnticipato = this.RigheDistintaAnticipi.Sum(r => r.ImportoAnticipato);
            CalcolaSaldoDistinta();
        }

        /// <summary>
        /// Sums the rows' Saldo into TotaleSaldo without touching TotaleAnticipato.
        /// </summary>
        public void CalcolaSaldoDistinta()
        {
            this.TotaleSaldo = this.RigheDistintaAnticipi.Sum(r => r.Saldo);
        }
        #endregion
    }

    /// <summary>
    /// Plain data-contract holder for the dates, comment, property and reference of a linked
    /// journal entry; its auto-properties raise no notifications.
    /// </summary>
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class AltriDatiPrimaNotaCollegata
    {
        [DataMemberAttribute]
        public DateTime DataCompetenza { get; set; }

        [DataMemberAttribute]
        public DateTime DataRegistrazione { get; set; }

        [DataMemberAttribute]
        public DateTime DataDocumento { get; set; }

        [DataMemberAttribute]
        public string Commento { get; set; }

        [DataMemberAttribute]
        public string Proprieta { get; set; }

        [DataMemberAttribute]
        public string Riferimento { get; set; }
    }
}
