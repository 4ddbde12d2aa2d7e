/*
 * Holds the filters, posting settings and working lists of a bank-statement reconciliation, and
 * builds the accounting rows and installment data for its journal entries. The notifying
 * properties carry the date range, bank, section and posting options. The list properties hold
 * statement rows, ledger rows, effects and a header-to-rows set of entries to post;
 * InizializzaListe recreates all of them together. ImpostaRighePagamento walks the IRPEF,
 * ENASARCO, INPS and INAIL totals of a payment and, for each one, either updates a matching row
 * through AggiornaRigaContabilePercipienti or writes one through the
 * AggiungiRigaContabilePercipienti overloads. The installment methods build opening parameters
 * from a row, merge new installments into a header and then link a row to the installment that
 * carries its IdRiga.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using System.Linq;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Data-contract entity: only members marked DataMember are serialized with it, so every list
    /// except RigheEffettiFiltered and every auto-property travels with the entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RiconciliazioneEstrattiContoBancaEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Calls InizializzaListe so every list property starts as an empty, non-null collection
        /// rather than null.
        /// </summary>
        public RiconciliazioneEstrattiContoBancaEntity() 
            : base()
        {
            InizializzaListe();
        }

        private DateTime mDallaData;
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfLastMonth)]
        public DateTime DallaData
        {
            get { return mDallaData; }
            // Raises Changing, stores the value, then raises Changed, and does nothing when the
            // value is equal, so reassigning the same value fires no notifications; every
            // backing-field property in this class follows this pattern.
            set
            {
                // DateTime inequality compares ticks, so two values on the same day but at
                // different times count as a change and notify.
                if (mDallaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DallaData));
                    mDallaData = value;
                    RaiseNotifyPropertyChanged(nameof(DallaData));
                }
            }
        }

        private DateTime mAllaData;
        [DataMember]
        [Required]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime AllaData
        {
            get { return mAllaData; }
            set
            {
                if (mAllaData != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AllaData));
                    mAllaData = value;
                    RaiseNotifyPropertyChanged(nameof(AllaData));
                }
            }
        }

        /// <summary>
        /// GeneraParametriScadenzeApertura copies this value into every ParametriScadenzeApertura
        /// as IdBancaDitta and sets AggiornaBancaScadenzeDitta to true alongside it.
        /// </summary>
        private int mIdBancaDitta;

        [Required]
        [DataMember]
        public int IdBancaDitta
        {
            get { return mIdBancaDitta; }
            set
            {
                if (mIdBancaDitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdBancaDitta));
                    mIdBancaDitta = value;
                    RaiseNotifyPropertyChanged(nameof(IdBancaDitta));
                }
            }
        }

        private bool mSoloEsclusi;
        [DataMember]
        public bool SoloEsclusi
        {
            get { return mSoloEsclusi; }
            set
            {
                if (mSoloEsclusi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoloEsclusi));
                    mSoloEsclusi = value;
                    RaiseNotifyPropertyChanged(nameof(SoloEsclusi));
                }
            }
        }

        private DateTime mDataRegistrazione;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        private string mCodProprieta;
        [DataMember]
        public string CodProprieta
        {
            get { return mCodProprieta; }
            set
            {
                // String inequality is an ordinal value comparison, so a switch between null and
                // empty counts as a change and raises both notifications.
                if (mCodProprieta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodProprieta));
                    mCodProprieta = value;
                    RaiseNotifyPropertyChanged(nameof(CodProprieta));
                }
            }
        }

        private string mSezionale;
        [DataMember]
        public string Sezionale
        {
            get { return mSezionale; }
            set
            {
                if (mSezionale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sezionale));
                    mSezionale = value;
                    RaiseNotifyPropertyChanged(nameof(Sezionale));
                }
            }
        }

        private StatoRigaEstratto mStato;
        [DataMember]
        public StatoRigaEstratto Stato
        {
            get { return mStato; }
            set
            {
                if (mStato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Stato));
                    mStato = value;
                    RaiseNotifyPropertyChanged(nameof(Stato));
                }
            }
        }

        private short mGiorniTolleranza;
        [DataMember]
        public short GiorniTolleranza
        {
            get { return mGiorniTolleranza; }
            set
            {
                if (mGiorniTolleranza != value)
                {
                    RaiseNotifyPropertyChanging(nameof(GiorniTolleranza));
                    mGiorniTolleranza = value;
                    RaiseNotifyPropertyChanged(nameof(GiorniTolleranza));
                }
            }
        }

        private string mCausaleContabile;
        [DataMember]
        public string CausaleContabile
        {
            get { return mCausaleContabile; }
            set
            {
                if (mCausaleContabile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CausaleContabile));
                    mCausaleContabile = value;
                    RaiseNotifyPropertyChanged(nameof(CausaleContabile));
                }
            }
        }
        /// <summary>
        /// When this is not null or empty, GeneraParametriScadenzeApertura passes it as
        /// CodicePagamento and sets RigeneraRighe; when it is null or empty, the method leaves both
        /// parameters untouched.
        /// </summary>
        private string mCondizionePagamento;
        [DataMember]
        public string CondizionePagamento
        {
            get { return mCondizionePagamento; }
            set
            {
                if(mCondizionePagamento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CondizionePagamento));
                    mCondizionePagamento = value;
                    RaiseNotifyPropertyChanged(nameof(CondizionePagamento));
                }
            }
        }

        private bool mForzaDataRegDaRigaEstratto;
        [DataMember]
        public bool ForzaDataRegDaRigaEstratto
        {
            get { return mForzaDataRegDaRigaEstratto; }
            set
            {
                if (mForzaDataRegDaRigaEstratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ForzaDataRegDaRigaEstratto));
                    mForzaDataRegDaRigaEstratto = value;
                    RaiseNotifyPropertyChanged(nameof(ForzaDataRegDaRigaEstratto));
                }
            }
        }

        private bool mForzaDataCompDaValutaRigaEstratto;
        [DataMember]
        public bool ForzaDataCompDaValutaRigaEstratto
        {
            get { return mForzaDataCompDaValutaRigaEstratto; }
            set
            {
                if (mForzaDataCompDaValutaRigaEstratto != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ForzaDataCompDaValutaRigaEstratto));
                    mForzaDataCompDaValutaRigaEstratto = value;
                    RaiseNotifyPropertyChanged(nameof(ForzaDataCompDaValutaRigaEstratto));
                }
            }
        }

        private bool mWarningBloccanti;
        [DataMember]
        public bool WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(WarningBloccanti));
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged(nameof(WarningBloccanti));
                }
            }
        }

        /// <summary>
        /// This property and the four that follow are auto-properties: they are serialized but
        /// raise no change notifications, unlike the backing-field properties.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember]
        public bool AziendaSplitPayment { get; set; }

        [DataMember]
        public DateTime DataInizioSplitPayment { get; set; }

        /// <summary>
        /// This and the next property hold the account codes that ImpostaRigheRitenutaAccontoAttiva
        /// reads when it is called; each one goes onto one of the two rows that method adds.
        /// </summary>
        [DataMember]
        public string CodRitenutaAccontoAttivaDaAccertare { get; set; }

        [DataMember]
        public string CodRitenutaAccontoAttivaAccertata { get; set; }

        private ObservableList<RigaEstrattoContoBanca> mRigheEstrattoContoBancaFiltered;
        [NoTemplate]
        [DataMember]
        public ObservableList<RigaEstrattoContoBanca> RigheEstrattoContoBancaFiltered
        {
            get { return mRigheEstrattoContoBancaFiltered; }
            set
            {
                if (mRigheEstrattoContoBancaFiltered != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheEstrattoContoBancaFiltered));
                    mRigheEstrattoContoBancaFiltered = value;
                    RaiseNotifyPropertyChanged(nameof(RigheEstrattoContoBancaFiltered));
                }
            }
        }

        private ObservableList<RigaEstrattoContoBanca> mRigheEstrattoContoBanca;
        [NoTemplate]
        [DataMember]
        public ObservableList<RigaEstrattoContoBanca> RigheEstrattoContoBanca
        {
            get { return mRigheEstrattoContoBanca; }
            set
            {
                if (mRigheEstrattoContoBanca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheEstrattoContoBanca));
                    mRigheEstrattoContoBanca = value;
                    RaiseNotifyPropertyChanged(nameof(RigheEstrattoContoBanca));
                }
            }
        }

        private ObservableList<RigaSchedaContabileBanca> mRigheSchedaContabileBanca;
        [NoTemplate]
        [DataMember]
        public ObservableList<RigaSchedaContabileBanca> RigheSchedaContabileBanca
        {
            get { return mRigheSchedaContabileBanca; }
            set
            {
                if (mRigheSchedaContabileBanca != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheSchedaContabileBanca));
                    mRigheSchedaContabileBanca = value;
                    RaiseNotifyPropertyChanged(nameof(RigheSchedaContabileBanca));
                }
            }
        }

        private ObservableList<RigaEffetti> mRigheEffettiTotale;
        [NoTemplate]
        [DataMember]
        public ObservableList<RigaEffetti> RigheEffettiTotale
        {
            get { return mRigheEffettiTotale; }
            set
            {
                if (mRigheEffettiTotale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheEffettiTotale));
                    mRigheEffettiTotale = value;
                    RaiseNotifyPropertyChanged(nameof(RigheEffettiTotale));
                }
            }
        }

        /// <summary>
        /// Has no DataMember attribute, so unlike the other lists it is not serialized with the
        /// entity; InizializzaListe still gives it an empty list.
        /// </summary>
        private ObservableList<RigaEffetti> mRigheEffettiFiltered;
        [NoTemplate]
        public ObservableList<RigaEffetti> RigheEffettiFiltered
        {
            get { return mRigheEffettiFiltered; }
            set
            {
                if (mRigheEffettiFiltered != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheEffettiFiltered));
                    mRigheEffettiFiltered = value;
                    RaiseNotifyPropertyChanged(nameof(RigheEffettiFiltered));
                }
            }
        }

        /// <summary>
        /// Header and row collections joined through the PropertyRelation built in
        /// InizializzaListe.
        /// </summary>
        private ObservableList1N<TestaPrimaNotaDaContabilizzare, RigaContabilePrimeNoteDaContabilizzare> mRigheRiconciliazionePrimeNote;
        [NoTemplate]
        [DataMember]
        public ObservableList1N<TestaPrimaNotaDaContabilizzare, RigaContabilePrimeNoteDaContabilizzare> RigheRiconciliazionePrimeNote
        {
            get { return mRigheRiconciliazionePrimeNote; }
            set
            {
                if (mRigheRiconciliazionePrimeNote != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheRiconciliazionePrimeNote));
                    mRigheRiconciliazionePrimeNote = value;
                    RaiseNotifyPropertyChanged(nameof(RigheRiconciliazionePrimeNote));
                }
            }
        }

        [DataMember]
        public TipoOperazioneRiconciliazione TipoOperazione { get; set; }

        [DataMember]
        public Pellarex.Common.Esercizio EsercizioEDI { get; set; }

        [DataMember]
        public bool RegistrazioniRaggruppate { get; set; }

        /// <summary>
        /// Assigns new empty collections to all six list properties, so any reference kept to a
        /// previous list no longer reflects the entity's state.
        /// </summary>
        public void InizializzaListe()
        {
            //Liste nuove ad ogni chiamata del Ricalcola
            RigheEstrattoContoBanca = new ObservableList<RigaEstrattoContoBanca>();
            RigheEstrattoContoBancaFiltered = new ObservableList<RigaEstrattoContoBanca>();
            RigheSchedaContabileBanca = new ObservableList<RigaSchedaContabileBanca>();
            RigheEffettiTotale = new ObservableList<RigaEffetti>();
            RigheEffettiFiltered = new ObservableList<RigaEffetti>();
            // The relation uses IdPrimaNota, typed as int, on both sides; this ties each
            // TestaPrimaNotaDaContabilizzare to its RigaContabilePrimeNoteDaContabilizzare rows.
            RigheRiconciliazionePrimeNote = new ObservableList1N<TestaPrimaNotaDaContabilizzare, RigaContabilePrimeNoteDaContabilizzare>(new List<TestaPrimaNotaDaContabilizzare>(), new List<RigaContabilePrimeNoteDaContabilizzare>(),
                                                                                                                                            new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));
            
        }

        /// <summary>
        /// For each group with a nonzero total, adds or updates rows in righe: one account per
        /// entry of totaleChiusureIrpef, the first and an optional second ENASARCO entry, and the
        /// INPS and INAIL accounts, each with an optional cost-account row. When sezioneContabile
        /// is Dare, each total goes on the Avere side and the company contribution on the Dare
        /// side; with any other section the sides swap. The caller's righe is changed in place, and
        /// a new list holding the same rows is returned.
        /// </summary>
        public List<RigaContabilePrimeNoteDaContabilizzare> ImpostaRighePagamento(TestaPrimaNotaDaContabilizzare testa, List<RigaContabilePrimeNoteDaContabilizzare> righe, 
                                                                                  TipoSezioneContabile sezioneContabile, decimal totaleIrpef, decimal totaleIrpefVB,
                                                                                  decimal totaleEnasarco, decimal totaleEnasarcoVB, decimal totaleInps, decimal totaleInpsVB, 
                                                                                  decimal totaleInail, decimal totaleInailVB, List<TotaliChiusuraPercipienti> totaleChiusureIrpef,
                                                                                  List<TotaliChiusuraPercipienti> totaleChiusureEnasarco, decimal contributiInpsAzienda, decimal contributiInpsAziendaVB,
                                                                                  decimal contributiInailAzienda, decimal contributiInailAziendaVB, string codiceDivisa, Cambio cambioEDI, int idAnagrafica, int idScadenzaRiga, string partita,
                                                                                  string commento, bool registrazioniRitenuteDettagliate, string contoInps, string contoCostoInps, string contoInail, string contoCostoInail)
        {
            // True when more than one closing installment of testa has IdScadenza equal to
            // idScadenzaRiga and a nonzero IRPEF, INPS, INAIL or ENASARCO VB amount; for example,
            // two such closings give true and one gives false. It narrows the row searches below
            // and is passed to AggiornaRigaContabilePercipienti as chiusuraFornitoreStessaRiga.
            bool scadenzaUnificata = testa.ScadenzeChiusura.Where(a => a.IdScadenza == idScadenzaRiga
                                                                     && (a.ImportoIrpefVB != decimal.Zero || a.ImportoInpsVB != decimal.Zero
                                                                        || a.ImportoInailVB != decimal.Zero || a.ImportoEnasarcoVB != decimal.Zero)).Count() > 1;
           
            RigaContabilePrimeNoteDaContabilizzare rigaDaAggiornare;
            // Skipped when both IRPEF totals are zero; otherwise each entry of totaleChiusureIrpef
            // is written to its own account.
            if (totaleIrpef != decimal.Zero || totaleIrpefVB != decimal.Zero) 
            {
                //Mapping generico da valorizzare il conto da eventualmente sostituire
                foreach(TotaliChiusuraPercipienti totaleChiusura in totaleChiusureIrpef)
                {
                    // With detailed registrations on a unified installment, only rows whose IdRiga
                    // exceeds Math.Abs(idScadenzaRiga) are candidates; for example, idScadenzaRiga
                    // -12 limits the search to IdRiga 13 and up.
                    if(registrazioniRitenuteDettagliate && scadenzaUnificata)
                    {
                        rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusura.Conto && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();  
                    }
                    else 
                    {
                        // Otherwise the first row in righe with the same account is taken,
                        // whatever its IdRiga.
                        rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusura.Conto).FirstOrDefault();  
                    }
                    if (sezioneContabile == TipoSezioneContabile.Dare)
                    {
                        // The condition reduces to a found row with either non-detailed
                        // registrations or a unified installment. With detailed registrations on a
                        // non-unified installment, the call always goes to
                        // AggiungiRigaContabilePercipienti. That method reuses a row only when it
                        // has the same account and a nonzero amount on the same side.
                        if(rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            // In the Dare section the IRPEF amount goes on the Avere side: only
                            // TotaleVB is passed, and it is passed as the Avere argument.
                            AggiornaRigaContabilePercipienti(decimal.Zero, totaleChiusura.TotaleVB, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            // Totale and TotaleVB are passed as Avere amounts, and the side is
                            // decided by Totale's sign: a negative Totale ends up on the Dare side
                            // as the absolute value of TotaleVB.
                            AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, totaleChiusura.Totale, totaleChiusura.TotaleVB, TipoRigaPrimaNota.CliFor, totaleChiusura.Conto, commento, codiceDivisa, cambioEDI, partita,
                                                              righe, testa.IdPrimaNota);
                        }
                    }
                    else
                    {
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(totaleChiusura.TotaleVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            // Outside the Dare section the same IRPEF totals go on the Dare side
                            // of the row.
                            AggiungiRigaContabilePercipienti(totaleChiusura.Totale, totaleChiusura.TotaleVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor, totaleChiusura.Conto, commento, codiceDivisa, cambioEDI, partita, 
                                                              righe, testa.IdPrimaNota);
                        }
                    }
                }
            }
            
            // This block reads totaleChiusureEnasarco[0] without a check, so the list needs at
            // least one entry whenever either ENASARCO total is nonzero.
            if (totaleEnasarco != decimal.Zero || totaleEnasarcoVB != decimal.Zero) 
            {
                // The first ENASARCO entry uses the same IdRiga bound as IRPEF.
                if(registrazioniRitenuteDettagliate && scadenzaUnificata) 
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusureEnasarco[0].Conto && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                }
                else
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusureEnasarco[0].Conto).FirstOrDefault();
                }
                if (sezioneContabile == TipoSezioneContabile.Dare)
                {
                    if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(decimal.Zero, totaleChiusureEnasarco[0].TotaleVB, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        // Only the first ENASARCO entry passes idAnagrafica and ContoEnasarco, so
                        // only its row can become a supplier row that generates installments.
                        // IRPEF, INPS, INAIL and the second ENASARCO entry always get rows without
                        // an anagrafica.
                        AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, totaleChiusureEnasarco[0].Totale, totaleChiusureEnasarco[0].TotaleVB, TipoRigaPrimaNota.CliFor,
                                                          totaleChiusureEnasarco[0].Conto, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota, idAnagrafica, totaleChiusureEnasarco[0].ContoEnasarco);
                    }
                    // Any count other than one reads a second entry and places it on the side
                    // opposite the first; entries past index 1 are never read.
                    if (totaleChiusureEnasarco.Count != 1)
                    {
                        // This lookup for the second entry has no IdRiga bound, even with detailed
                        // registrations on a unified installment.
                        rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusureEnasarco[1].Conto).FirstOrDefault();
                        if(rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(totaleChiusureEnasarco[1].TotaleVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(totaleChiusureEnasarco[1].Totale,
                                                                                             totaleChiusureEnasarco[1].TotaleVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                                                             totaleChiusureEnasarco[1].Conto, commento,
                                                                                            codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
                else
                {
                    // Outside the Dare section the first ENASARCO entry goes on the Dare side and
                    // the second entry on the Avere side.
                    if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(totaleChiusureEnasarco[0].TotaleVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        AggiungiRigaContabilePercipienti(totaleChiusureEnasarco[0].Totale, totaleChiusureEnasarco[0].TotaleVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                          totaleChiusureEnasarco[0].Conto, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota, idAnagrafica, totaleChiusureEnasarco[0].ContoEnasarco);
                    }
                    if (totaleChiusureEnasarco.Count != 1)
                    {
                        rigaDaAggiornare = righe.Where(r => r.CodiceConto == totaleChiusureEnasarco[1].Conto).FirstOrDefault();
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(decimal.Zero, totaleChiusureEnasarco[1].TotaleVB, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, totaleChiusureEnasarco[1].Totale,
                                                                                             totaleChiusureEnasarco[1].TotaleVB, TipoRigaPrimaNota.CliFor,
                                                                                             totaleChiusureEnasarco[1].Conto, commento,
                                                                                            codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
            }
            
            // INPS writes its main row on contoInps and the company contribution row on
            // contoCostoInps, both taken from the caller.
            if (totaleInps != decimal.Zero || totaleInpsVB != decimal.Zero) 
            {
                if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoInps && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                }
                else
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoInps).FirstOrDefault();
                }
                if (sezioneContabile == TipoSezioneContabile.Dare)
                {
                    if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(decimal.Zero, totaleInpsVB, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, totaleInps, totaleInpsVB, TipoRigaPrimaNota.CliFor,
                                                          contoInps, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                    }
                    // The contribution row is written only when totaleInps differs from
                    // contributiInpsAzienda, comparing the non-VB amounts. For example, in the
                    // Dare section with equal VB amounts, totaleInps 100 and contributiInpsAzienda
                    // 60 give contoInps Avere 100 and contoCostoInps Dare 60; 60 and 60 give only
                    // the contoInps row.
                    if (totaleInps != contributiInpsAzienda)
                    {
                        //Mapping generico da valorizzare il conto da eventualmente sostituire
                        if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInps && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                        }
                        else
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInps).FirstOrDefault();
                        }
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(contributiInpsAziendaVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(contributiInpsAzienda, contributiInpsAziendaVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                              contoCostoInps, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
                else
                {
                    if (rigaDaAggiornare!=null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(totaleInpsVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        AggiungiRigaContabilePercipienti(totaleInps, totaleInpsVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                          contoInps, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                    }
                    // Mirrors the Dare case: contoInps goes on Dare and contoCostoInps on Avere.
                    if (totaleInps != contributiInpsAzienda)
                    {
                        //Mapping generico da valorizzare il conto da eventualmente sostituire
                        if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInps && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                        }
                        else
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInps).FirstOrDefault();
                        }
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(decimal.Zero, contributiInpsAziendaVB, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, contributiInpsAzienda, contributiInpsAziendaVB, TipoRigaPrimaNota.CliFor,
                                                              contoCostoInps, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
            }
            
            // INAIL repeats the INPS logic with contoInail, contoCostoInail and the INAIL company
            // contributions.
            if (totaleInail != decimal.Zero || totaleInailVB != decimal.Zero) 
            {
                if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoInail && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                }
                else
                {
                    rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoInail).FirstOrDefault();
                }
                if (sezioneContabile == TipoSezioneContabile.Dare)
                {
                    if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(decimal.Zero, totaleInailVB, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, totaleInail, totaleInailVB, TipoRigaPrimaNota.CliFor,
                                                          contoInail, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                    }
                    if (totaleInail != contributiInailAzienda)
                    {
                        //Mapping generico da valorizzare il conto da eventualmente sostituire
                        if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInail && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                        }
                        else
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInail).FirstOrDefault();
                        }
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(contributiInailAziendaVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(contributiInailAzienda, contributiInailAziendaVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                              contoCostoInail, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
                else
                {
                    if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                    {
                        AggiornaRigaContabilePercipienti(totaleInailVB, decimal.Zero, rigaDaAggiornare, righe, scadenzaUnificata);
                    }
                    else
                    {
                        AggiungiRigaContabilePercipienti(totaleInail, totaleInailVB, decimal.Zero, decimal.Zero, TipoRigaPrimaNota.CliFor,
                                                          contoInail, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                    }
                    if (totaleInail != contributiInailAzienda)
                    {
                        //Mapping generico da valorizzare il conto da eventualmente sostituire
                        if (registrazioniRitenuteDettagliate && scadenzaUnificata)
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInail && r.IdRiga > Math.Abs(idScadenzaRiga)).FirstOrDefault();
                        }
                        else
                        {
                            rigaDaAggiornare = righe.Where(r => r.CodiceConto == contoCostoInail).FirstOrDefault();
                        }
                        if (rigaDaAggiornare != null && (!registrazioniRitenuteDettagliate || registrazioniRitenuteDettagliate && scadenzaUnificata))
                        {
                            AggiornaRigaContabilePercipienti(decimal.Zero, contributiInailAziendaVB, rigaDaAggiornare, righe, scadenzaUnificata);
                        }
                        else
                        {
                            AggiungiRigaContabilePercipienti(decimal.Zero, decimal.Zero, contributiInailAzienda, contributiInailAziendaVB, TipoRigaPrimaNota.CliFor,
                                                              contoCostoInail, commento, codiceDivisa, cambioEDI, partita, righe, testa.IdPrimaNota);
                        }
                    }
                }
            }
            // ToList makes a shallow copy, so the result is a new list over the same row objects,
            // and righe itself has already been changed by the calls above.
            return righe.ToList();  
        }

        /// <summary>
        /// Copies the account, description, split-payment flag and customer bank onto the row and
        /// sets GeneraScadenze to true, whatever the row held before.
        /// </summary>
        public void AssegnaInformazioniAnagrafica(RigaContabilePrimeNoteDaContabilizzare rigaSimulazioneCBI,
                                                    string conto, string ragioneSociale, bool soggettoSplitPayment, int idBancaCliente)
        {
            rigaSimulazioneCBI.CodiceConto = conto;
            rigaSimulazioneCBI.Descrizione = ragioneSociale;
            rigaSimulazioneCBI.SoggettoSplitPayment = soggettoSplitPayment;
            rigaSimulazioneCBI.GeneraScadenze = true;
            rigaSimulazioneCBI.IdBancaCliente = idBancaCliente;
        }

        /// <summary>
        /// Builds installment-opening parameters for one row and its header. Totale, TotaleVB and
        /// both to-pay totals all take the same VB amount of the row, and Imposta stays zero.
        /// </summary>
        public ParametriScadenzeApertura GeneraParametriScadenzeApertura(RigaContabilePrimeNoteDaContabilizzare riga, TestaPrimaNotaDaContabilizzare testa, Cambio cambio)
        {
            ParametriScadenzeApertura parametri = new ParametriScadenzeApertura();
            decimal imposta = decimal.Zero;
            decimal totale = decimal.Zero;
            decimal totaleVB = decimal.Zero;
            TipoSezioneContabile sezione = TipoSezioneContabile.Nessuna;
            // The section comes from the VB amounts: both zero gives Nessuna with zero totals; a
            // nonzero Dare wins even if Avere is also nonzero; otherwise the section is Avere. For
            // example, Dare 0 and Avere 250 give Avere with Totale 250.
            if (riga.ImportoDareVB == 0 && riga.ImportoAvereVB == 0)
            {
                sezione = TipoSezioneContabile.Nessuna;
            }
            else if (riga.ImportoDareVB != 0)
            {
                sezione = TipoSezioneContabile.Dare;
                totale = riga.ImportoDareVB;
                totaleVB = riga.ImportoDareVB;
            }
            else
            {
                sezione = TipoSezioneContabile.Avere;
                totale = riga.ImportoAvereVB;
                totaleVB = riga.ImportoAvereVB;
            }
            // The anagrafica, installment and row ids come straight from the row, so a row linked
            // by CollegaScadenzeARighe passes its IdScadenza on here.
            parametri.TipoAnagrafica = riga.TipoAnagrafica;
            parametri.IdAnagrafica = riga.IdAnagrafica;
            parametri.IdScadenza = riga.IdScadenza;
            parametri.IdDocumento = testa.IdPrimaNota;
            parametri.IdRiga = riga.IdRiga;
            // Both the customer bank taken from the row and the company bank IdBancaDitta are
            // flagged for update on the installments.
            parametri.AggiornaBancaScadenzeAnagrafica = true;
            parametri.IdBancaCliente = riga.IdBancaCliente;
            if(!string.IsNullOrEmpty(CondizionePagamento))
            {
                parametri.CodicePagamento=CondizionePagamento;
                parametri.RigeneraRighe = true;
            }
            parametri.AggiornaBancaScadenzeDitta = true;
            parametri.IdBancaDitta = IdBancaDitta;
            parametri.SezioneContabile = sezione;
            // The document currency is fixed to EUR for every row; the exchange rate travels
            // separately in CambioEDI.
            parametri.CodiceValutaDoc = "EUR";
            parametri.Partita = riga.Partita;
            parametri.NumeroDocumento = testa.NumeroDocumento;
            // The annotation is built from the header's causale, dates and number, using the same
            // reconciliation document type that is set on TipoDocumento.
            parametri.AnnotazioneAutomatica = UtilityScadenze.GeneraAnnotazioneAutomatica(TipologiaDocumento.RiconciliazioneEstratti, testa.CausaleContabile,
                                                                                            testa.DataDocumento, testa.DataRegistrazione, testa.NumeroDocumento);
            parametri.TipoDocumento = TipologiaDocumento.RiconciliazioneEstratti;
            // Falls back to the registration date when DBHelper.IsNullDate reports the document
            // date as unset.
            parametri.DataDocumento = DBHelper.IsNullDate(testa.DataDocumento) ? testa.DataRegistrazione : testa.DataDocumento; 
            parametri.Totale = totale;
            parametri.TotaleVB = totaleVB;
            parametri.TotaleDaPagare = totale;
            parametri.TotaleDaPagareVB = totaleVB;
            parametri.Imposta = imposta;
            parametri.OnlyBrowsing = false;
            parametri.RigeneraRataZero = false;
            parametri.CodConto = riga.CodiceConto;
            parametri.CambioEDI = cambio;
            return parametri;
        }

        /// <summary>
        /// Merges the new installments into the header first, and only then links the row, because
        /// CollegaScadenzeARighe searches the header lists that the merge has just updated.
        /// </summary>
        public void SetScadenze(Scadenze scadenzeEDI, RigaContabilePrimeNoteDaContabilizzare current, TestaPrimaNotaDaContabilizzare testa)
        {
            SetScadenze(scadenzeEDI, testa);
            CollegaScadenzeARighe(current, testa);
          
        }

        /// <summary>
        /// Searches opening installments before closing ones, so an IdRiga present in both lists
        /// links to the opening installment. With no match in either list, the row keeps its
        /// previous IdScadenza and TipoScadenzaCollegata.
        /// </summary>
        public void CollegaScadenzeARighe(RigaContabilePrimeNoteDaContabilizzare current, TestaPrimaNotaDaContabilizzare testa)
        {
            RigaScadenza riga = testa.ScadenzeApertura.FirstOrDefault(a => a.IdRiga == current.IdRiga);
            if (riga == null)
            {
                riga = testa.ScadenzeChiusura.FirstOrDefault(a => a.IdRiga == current.IdRiga);
                if (riga != null)
                {
                    current.IdScadenza = riga.IdScadenza;
                    current.TipoScadenzaCollegata = TipoRata.Chiusura;
                }
                return;
            }
            current.IdScadenza = riga.IdScadenza;
            current.TipoScadenzaCollegata = TipoRata.Apertura;
        }

        /// <summary>
        /// If either new list is null, both header lists are replaced by empty lists, dropping any
        /// installments held before, even when the other new list had entries. Otherwise each side
        /// is merged through AggiungiNuovaScadenza.
        /// </summary>
        public void SetScadenze(Scadenze scadenzeEDI, TestaPrimaNotaDaContabilizzare testa)
        {
            if(scadenzeEDI.Aperture == null || scadenzeEDI.Chiusure == null)
            {
                testa.ScadenzeApertura = new List<RigaScadenza>();
                testa.ScadenzeChiusura = new List<RigaScadenza>();
                return;
            }
            if (scadenzeEDI.Aperture != null)
            {
                AggiungiNuovaScadenza(scadenzeEDI.Aperture, testa.ScadenzeApertura);
            }
            if (scadenzeEDI.Chiusure != null)
            {
                AggiungiNuovaScadenza(scadenzeEDI.Chiusure, testa.ScadenzeChiusura);
            }
        }

        /// <summary>
        /// In the present list, removes the entries that share the IdScadenza of the first new
        /// entry, then appends all new entries at the end. For example, present ids {5, 5, 7} and
        /// new ids {5, 5, 5} give {7, 5, 5, 5}. Entries with any other id stay, and an empty new
        /// list changes nothing.
        /// </summary>
        public void AggiungiNuovaScadenza(List<RigaScadenza> scadenzeNuove, List<RigaScadenza> scadenzeGiaPresenti)
        {
            if(scadenzeNuove.Count() == 0) { return; }
            int idScadenza = scadenzeNuove[0].IdScadenza;
            scadenzeGiaPresenti.RemoveAll(a => a.IdScadenza == idScadenza);
            foreach (RigaScadenza riga in scadenzeNuove)
            {
                scadenzeGiaPresenti.Add(riga);
            }
        }

        /// <summary>
        /// Aggiunge una riga relativa ai percipienti
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, 
                                                      TipoRigaPrimaNota tipoRiga, string conto, string commento, string divisa, Cambio cambioEDI,
                                                      string partita, List<RigaContabilePrimeNoteDaContabilizzare> righe, int idPrimaNota)
        {
            // Delegates with idAnagrafica 0, so the resulting row never gets an anagrafica,
            // whatever the new PianoDeiContiSemplificato carries.
            AggiungiRigaContabilePercipienti(importoDare, importoDareVB, importoAvere, importoAvereVB, tipoRiga, conto, commento, divisa, cambioEDI,
                                            partita, righe, idPrimaNota, 0, new PianoDeiContiSemplificato());
        }

        /// <summary>
        /// Reduces the ENASARCO account to its TipoAnagrafica; together with idAnagrafica, this
        /// decides whether the row becomes a supplier row.
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB, 
                                                       TipoRigaPrimaNota tipoRiga, string conto, string commento, string divisa, Cambio cambioEDI,
                                                       string partita, List<RigaContabilePrimeNoteDaContabilizzare> righe, int idPrimaNota, 
                                                       int idAnagrafica, PianoDeiContiSemplificato contoEnasarco)
        {
            AggiungiRigaContabilePercipienti(importoDare, importoDareVB, importoAvere, importoAvereVB, tipoRiga, conto, commento, divisa, cambioEDI,
                                            partita, righe, idPrimaNota, idAnagrafica, contoEnasarco.TipoAnagrafica);
        }

        /// <summary>
        /// Looks for the first row on this account that already has a nonzero VB amount on the same
        /// side as the incoming one; if none exists, it appends a new row. It then overwrites that
        /// row's amounts rather than adding to them.
        /// </summary>
        private void AggiungiRigaContabilePercipienti(decimal importoDare, decimal importoDareVB, decimal importoAvere, decimal importoAvereVB,
                                                       TipoRigaPrimaNota tipoRiga, string conto, string commento, string divisa, Cambio cambioEDI,
                                                       string partita, List<RigaContabilePrimeNoteDaContabilizzare> righe, int idPrimaNota,
                                                       int idAnagrafica, TipoAnagraficaOperativa contoEnasarcoTipoAnagrafica)
        {
            // A non-Iva call with all four amounts zero adds nothing; Iva rows pass even when
            // every amount is zero.
            if (tipoRiga != TipoRigaPrimaNota.Iva 
                    &&
                    importoDare == decimal.Zero
                    && importoAvere == decimal.Zero
                    && importoDareVB == decimal.Zero
                    && importoAvereVB == decimal.Zero)
            {
                return;
            }
            // A match needs the same side: an existing Dare row is reused only for an incoming
            // nonzero importoDareVB, and likewise for Avere, so Dare and Avere amounts on one
            // account stay in separate rows.
            RigaContabilePrimeNoteDaContabilizzare rigaContabile = righe.Where(a => a.CodiceConto == conto &&
                                                       (a.ImportoDareVB != decimal.Zero && importoDareVB != decimal.Zero || 
                                                        a.ImportoAvereVB != decimal.Zero && importoAvereVB != decimal.Zero)).FirstOrDefault();
            if (rigaContabile == null)
            {                
                rigaContabile = new RigaContabilePrimeNoteDaContabilizzare();
                righe.Add(rigaContabile);
            }

            rigaContabile.IdPrimaNota = idPrimaNota;
            // A nonzero idAnagrafica with a TipoAnagrafica other than Nessuna makes the row a
            // supplier row that generates installments. In every other case the row's IdAnagrafica
            // and TipoAnagrafica are reset, even on a reused row that had them.
            if (idAnagrafica != 0 && contoEnasarcoTipoAnagrafica != TipoAnagraficaOperativa.Nessuna)
            {
                rigaContabile.IdAnagrafica = idAnagrafica;
                rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                rigaContabile.GeneraScadenze = true;
            }
            else
            {
                rigaContabile.IdAnagrafica = 0;
                rigaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            }
            rigaContabile.CodiceConto = conto;

            // The side is chosen from the signs of the non-VB amounts, checked in order, and the
            // stored value is the VB amount. The order is: positive Dare, then positive Avere,
            // then negative Dare moved to Avere as an absolute value, else the absolute Avere VB
            // on Dare. For example, importoDare -30 with VB -30 gives Avere 30 and Dare 0.
            if (importoDare > decimal.Zero)
            {
                rigaContabile.ImportoDareVB = importoDareVB;
                rigaContabile.ImportoAvereVB = decimal.Zero;
            }
            else if (importoAvere > decimal.Zero)
            {
                rigaContabile.ImportoDareVB = decimal.Zero;
                rigaContabile.ImportoAvereVB = importoAvereVB;
            }
            else if(importoDare < decimal.Zero)
            {
                rigaContabile.ImportoDareVB = decimal.Zero;
                rigaContabile.ImportoAvereVB = Math.Abs(importoDareVB);
            }
            else
            {
                rigaContabile.ImportoDareVB = Math.Abs(importoAvereVB);
                rigaContabile.ImportoAvereVB = decimal.Zero;
            }
            rigaContabile.Partita = partita;
            // A blank comment keeps whatever comment a reused row already had.
            if (!string.IsNullOrWhiteSpace(commento))
            {
                rigaContabile.Commento = commento;
            }
        }

        //Aggiorna la riga relativa a INPS, INAIL, IRPEF, ENASARCO quando sono presenti chiusure multiple per tipologia percipienti (es. INAIL + INAIL)
        private void AggiornaRigaContabilePercipienti(decimal importoDareVB, decimal importoAvereVB, 
                                                      RigaContabilePrimeNoteDaContabilizzare rigacontabile,
                                                      List<RigaContabilePrimeNoteDaContabilizzare> righe, bool chiusuraFornitoreStessaRiga = false)
        {
            //se il numero di righe relative ad ENASARCO è maggiore di uno vuol dire che bisogna
            //aggiornare i totali delle altre righe
            //non si aggiorna lo stesso rigo se non nel caso di Enasarco
            //ciò potrebbe avvenire quando si dovrebbe aggiornare lo stesso conto della condizione al 17,15% con la condizione al 39% di uno stesso fornitore
            //questo perchè ho in tale caso due righe ENASARCO da valorizzare!
            if (righe.Where(r => r.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore).Count() > 1 && !chiusuraFornitoreStessaRiga)
            {
                // Netting happens only when righe holds more than one Fornitore row and
                // chiusuraFornitoreStessaRiga is false; ImpostaRighePagamento sets that flag from
                // scadenzaUnificata. Same-side amounts are then summed; for example, a row with
                // Dare 100 receiving importoDareVB 40 ends with Dare 140.
                if ((importoDareVB != decimal.Zero && rigacontabile.ImportoDareVB != decimal.Zero) ||
                    (importoAvereVB != decimal.Zero && rigacontabile.ImportoAvereVB != decimal.Zero))
                {
                    rigacontabile.ImportoDareVB += importoDareVB;
                    rigacontabile.ImportoAvereVB += importoAvereVB;
                }
                else if (rigacontabile.ImportoAvereVB > importoDareVB || 
                            (rigacontabile.ImportoAvereVB == importoDareVB && rigacontabile.ImportoAvereVB != decimal.Zero))
                {
                    // An incoming Dare amount is netted against the row's Avere: Avere 100
                    // receiving Dare 30 becomes Avere 70 with Dare 0. Equal nonzero amounts leave
                    // both sides zero, which removes the row at the end.
                    rigacontabile.ImportoDareVB = decimal.Zero;
                    rigacontabile.ImportoAvereVB -= importoDareVB;
                }
                else if (rigacontabile.ImportoDareVB < importoAvereVB || 
                            (rigacontabile.ImportoDareVB == importoAvereVB && rigacontabile.ImportoDareVB != decimal.Zero))
                {
                    // Sets Avere to the incoming Avere minus the row's Dare; for example, a row
                    // with Dare 30 receiving Avere 100 gives Avere 70, and a row with Dare 0 takes
                    // the incoming Avere as it is.
                    rigacontabile.ImportoAvereVB = importoAvereVB - rigacontabile.ImportoDareVB;
                    rigacontabile.ImportoDareVB = decimal.Zero;
                }
                else if (importoDareVB > rigacontabile.ImportoAvereVB)
                {
                    // When the incoming Dare is larger than the row's Avere, the difference stays
                    // on Dare; for example, Avere 20 receiving Dare 50 gives Dare 30.
                    rigacontabile.ImportoDareVB = importoDareVB - rigacontabile.ImportoAvereVB;
                    rigacontabile.ImportoAvereVB = decimal.Zero;
                }
                else if (rigacontabile.ImportoDareVB > importoAvereVB)
                {
                    // When the row's Dare is larger than the incoming Avere, the remainder stays
                    // on Dare; for example, Dare 100 receiving Avere 40 gives Dare 60.
                    rigacontabile.ImportoDareVB -= importoAvereVB;
                    rigacontabile.ImportoAvereVB = decimal.Zero;
                }
            }
            else
            {
                //se c'è solamente una condizione di pagamento ENASARCO non serve sommare i vecchi
                //addebiti o accrediti perchè tanto non ci sono!
                rigacontabile.ImportoDareVB = importoDareVB;
                // In this branch both sides are overwritten with the incoming pair, so an earlier
                // amount on the other side is cleared.
                rigacontabile.ImportoAvereVB = importoAvereVB;
            } 
            // A row left with both sides zero is removed from righe, so netting that cancels out
            // leaves no empty row behind.
            if (rigacontabile.ImportoDareVB == decimal.Zero && rigacontabile.ImportoAvereVB == decimal.Zero)
            {
                righe.Remove(rigacontabile);
            }
        }

        /// <summary>
        /// Always appends two new rows without looking for existing ones: one on
        /// CodRitenutaAccontoAttivaDaAccertare and one on CodRitenutaAccontoAttivaAccertata, on
        /// opposite sides, even when totaleIrpefVB is zero. For example, the Avere section with 20
        /// gives DaAccertare Avere 20 and Accertata Dare 20.
        /// </summary>
        public List<RigaContabilePrimeNoteDaContabilizzare> ImpostaRigheRitenutaAccontoAttiva(int idPrimaNota, decimal totaleIrpefVB, TipoSezioneContabile sezioneContabile, List<RigaContabilePrimeNoteDaContabilizzare> righe)
        {
            //Riga della Ritenuta da Accertare
            string codConto = CodRitenutaAccontoAttivaDaAccertare;
            RigaContabilePrimeNoteDaContabilizzare rigaContabileIrpefDaAccertare = new RigaContabilePrimeNoteDaContabilizzare();
            rigaContabileIrpefDaAccertare.IdPrimaNota = idPrimaNota;
            rigaContabileIrpefDaAccertare.CodiceConto = codConto;
            rigaContabileIrpefDaAccertare.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabileIrpefDaAccertare.IdAnagrafica = 0;
            if (sezioneContabile == TipoSezioneContabile.Avere)
            {
                rigaContabileIrpefDaAccertare.ImportoDareVB = decimal.Zero;
                rigaContabileIrpefDaAccertare.ImportoAvereVB = totaleIrpefVB;
            }
            else
            {
                // In the Dare section the amount is negated before it is stored, so a
                // totaleIrpefVB of -20 becomes Dare 20 here and Avere 20 on the second row.
                rigaContabileIrpefDaAccertare.ImportoDareVB = totaleIrpefVB * decimal.MinusOne;
                rigaContabileIrpefDaAccertare.ImportoAvereVB = decimal.Zero;
            }
            rigaContabileIrpefDaAccertare.Commento = "Giroconto Ritenuta d'Acconto da Accertare";
            // Both rows carry an empty partita and no anagrafica.
            rigaContabileIrpefDaAccertare.Partita = string.Empty;
            righe.Add(rigaContabileIrpefDaAccertare);

            RigaContabilePrimeNoteDaContabilizzare rigaContabileIrpefAccertata = new RigaContabilePrimeNoteDaContabilizzare();
            string codContoAccertata = CodRitenutaAccontoAttivaAccertata;
            rigaContabileIrpefAccertata.IdPrimaNota = idPrimaNota;
            rigaContabileIrpefAccertata.CodiceConto = codContoAccertata;
            rigaContabileIrpefAccertata.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
            rigaContabileIrpefAccertata.IdAnagrafica = 0;
            if (sezioneContabile == TipoSezioneContabile.Dare)
            {
                rigaContabileIrpefAccertata.ImportoDareVB = decimal.Zero;
                rigaContabileIrpefAccertata.ImportoAvereVB = totaleIrpefVB * decimal.MinusOne;
            }
            else
            {
                rigaContabileIrpefAccertata.ImportoDareVB = totaleIrpefVB;
                rigaContabileIrpefAccertata.ImportoAvereVB = decimal.Zero;
            }
            rigaContabileIrpefAccertata.Commento = "Giroconto Ritenuta d'Acconto Accertata";
            rigaContabileIrpefAccertata.Partita = string.Empty;
            righe.Add(rigaContabileIrpefAccertata);

            // As in ImpostaRighePagamento, righe is changed in place and a copy is returned.
            return righe.ToList();
        }
    }
}
