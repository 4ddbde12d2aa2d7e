/*
 * Holds one row of data as an entity whose properties all carry DataMember and, except for
 * DaSalvare, a Column attribute naming their column. Every property except DaSalvare is backed by
 * a private field and follows one setter pattern. The setter compares the incoming value with the
 * stored one and acts only when they differ: it raises the base class's property-changing
 * notification, writes the field, then raises property-changed, passing the property's name as a
 * string literal. No setter validates, rounds or derives a value, and no property reads another,
 * so amounts, dates, codes and states are kept exactly as assigned.
 */
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class RigaEstrattoContoBanca : AbstractUpdatableEntity
    {
        /// <summary>
        /// Each backing field is assigned only inside its own setter here, so any write routed
        /// around the property would bypass both notifications and the inequality guard.
        /// </summary>
        private int mIdEstratto;
        private int mIdRiga;
        private TempTableColumnIsSelected mIsSelected;
        private bool mEsclusa;
        /// <summary>
        /// Until assigned, DateTime fields hold DateTime.MinValue, decimals, ints and shorts hold
        /// 0, and strings hold null. The setters accept any of these back without checks.
        /// </summary>
        private DateTime mDataValuta;
        private DateTime mDataRegistrazione;
        /// <summary>
        /// Debit and credit amounts live in separate fields, and nothing in this class keeps one of
        /// them at zero or computes a balance from the two.
        /// </summary>
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private StatoRigaEstratto mStato;
        private string mCodCausaleCBI;
        private string mDescrizioneCBI;
        private string mCausaleContabileAssociazioneCBI;
        private TipoCausaleCBIEffetto mTipoCausaleEffetto;
        private string mDescrizioneEstesa;
        private short mNrRiga;
        /// <summary>
        /// ImportoDaRiconciliare and ImportoDaRiconciliareVideo are independent, so setting one
        /// never touches the other and a caller that needs them in step must assign both.
        /// </summary>
        private decimal mImportoDaRiconciliare;
        private decimal mImportoDaRiconciliareVideo;
        private string mIbanOrdinante;
        private string mCodificaFiscaleOrdinante;
        private string mClienteOrdinante;
        private string mCodCausalePN;
        private int mProtocolloPN;
        private DateTime mDataRegistrazionePN;
        private int mIdPrimaNota;

        /// <summary>
        /// IdEstratto (Column mapped)
        /// </summary>
        [DataMember]
        [Column(Name = "IdEstratto")]
        public int IdEstratto
        {
            get { return this.mIdEstratto; }
            set
            {
                // With 5 stored, assigning 5 fails this test and neither event fires. Assigning 6
                // raises changing while the field still reads 5, then raises changed once it reads
                // 6.
                if (this.mIdEstratto != value)
                {
                    // The literal must stay equal to the property name; a rename that left it
                    // behind would make listeners receive a name matching no property.
                    this.RaiseNotifyPropertyChanging("IdEstratto");
                    this.mIdEstratto = value;
                    this.RaiseNotifyPropertyChanged("IdEstratto");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            // IdRiga and IdEstratto are plain ints with no check that they are non-zero or unique,
            // so duplicates across rows are accepted here.
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "IsSelected")]
        public TempTableColumnIsSelected IsSelected
        {
            get { return this.mIsSelected; }
            set
            {
                if (this.mIsSelected != value)
                {
                    this.RaiseNotifyPropertyChanging("IsSelected");
                    this.mIsSelected = value;
                    this.RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        [DataMember]
        [Column(Name = "Esclusa")]
        public bool Esclusa
        {
            get { return this.mEsclusa; }
            set
            {
                // Esclusa has no link to Stato: setting it does not change the row's state, and
                // changing the state does not set it.
                if (this.mEsclusa != value)
                {
                    this.RaiseNotifyPropertyChanging("Esclusa");
                    this.mEsclusa = value;
                    this.RaiseNotifyPropertyChanged("Esclusa");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataValuta")]
        public DateTime DataValuta
        {
            get { return this.mDataValuta; }
            set
            {
                // DateTime equality compares ticks only, so the same instant assigned with a
                // different DateTimeKind counts as unchanged and the stored Kind is kept.
                if (this.mDataValuta != value)
                {
                    this.RaiseNotifyPropertyChanging("DataValuta");
                    this.mDataValuta = value;
                    this.RaiseNotifyPropertyChanged("DataValuta");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get { return this.mDataRegistrazione; }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get { return this.mImportoDare; }
            set
            {
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
                // so no event fires and the stored value keeps its single decimal place.
                if (this.mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get { return this.mImportoAvere; }
            set
            {
                if (this.mImportoAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        [DataMember]
        [Column(Name = "Stato")]
        public StatoRigaEstratto Stato
        {
            get { return this.mStato; }
            set
            {
                // The guard compares enum values, so a number cast to StatoRigaEstratto with no
                // named member is still stored and raises the events if it differs.
                if (this.mStato != value)
                {
                    this.RaiseNotifyPropertyChanging("Stato");
                    this.mStato = value;
                    this.RaiseNotifyPropertyChanged("Stato");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodCausaleCBI")]
        public string CodCausaleCBI
        {
            get { return this.mCodCausaleCBI; }
            set
            {
                // String inequality compares contents, so a different instance with the same
                // characters is not a change, while null and an empty string differ and do raise
                // both events.
                if (this.mCodCausaleCBI != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleCBI");
                    this.mCodCausaleCBI = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleCBI");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCBI")]
        public string DescrizioneCBI
        {
            get { return this.mDescrizioneCBI; }
            set
            {
                if (this.mDescrizioneCBI != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCBI");
                    this.mDescrizioneCBI = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCBI");
                }
            }
        }

        [DataMember]
        [Column(Name = "CausaleContabileAssociazioneCBI")]
        public string CausaleContabileAssociazioneCBI
        {
            get { return this.mCausaleContabileAssociazioneCBI; }
            set
            {
                if (this.mCausaleContabileAssociazioneCBI != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleContabileAssociazioneCBI");
                    this.mCausaleContabileAssociazioneCBI = value;
                    this.RaiseNotifyPropertyChanged("CausaleContabileAssociazioneCBI");
                }
            }
        }

        /// <summary>
        /// The column is named TipoEffetto, while the property and the name passed in its events
        /// are TipoCausaleEffetto, so lookups by column name and by property name need different
        /// strings.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoEffetto")]
        public TipoCausaleCBIEffetto TipoCausaleEffetto
        {
            get { return this.mTipoCausaleEffetto; }
            set
            {
                if (this.mTipoCausaleEffetto != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoCausaleEffetto");
                    this.mTipoCausaleEffetto = value;
                    this.RaiseNotifyPropertyChanged("TipoCausaleEffetto");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneEstesa")]
        public string DescrizioneEstesa
        {
            get { return this.mDescrizioneEstesa; }
            set
            {
                if (this.mDescrizioneEstesa != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneEstesa");
                    this.mDescrizioneEstesa = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneEstesa");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public short NrRiga
        {
            get { return this.mNrRiga; }
            set
            {
                // Stored as a short, so only values from -32768 to 32767 fit, and a caller holding
                // an int must convert it explicitly before assigning.
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoDaRiconciliare")]
        public decimal ImportoDaRiconciliare
        {
            get { return this.mImportoDaRiconciliare; }
            set
            {
                if (this.mImportoDaRiconciliare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaRiconciliare");
                    this.mImportoDaRiconciliare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaRiconciliare");
                }
            }
        }

        [DataMember]
        [Column(Name = "ImportoDaRiconciliareVideo")]
        public decimal ImportoDaRiconciliareVideo
        {
            get { return this.mImportoDaRiconciliareVideo; }
            set
            {
                // Any decimal is accepted here, including negatives and values larger than
                // ImportoDaRiconciliare; no range is enforced.
                if (this.mImportoDaRiconciliareVideo != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDaRiconciliareVideo");
                    this.mImportoDaRiconciliareVideo = value;
                    this.RaiseNotifyPropertyChanged("ImportoDaRiconciliareVideo");
                }
            }
        }

        /// <summary>
        /// Column IBANOrdinante and property IbanOrdinante differ only in letter case; the events
        /// use the property spelling.
        /// </summary>
        [DataMember]
        [Column(Name = "IBANOrdinante")]
        public string IbanOrdinante
        {
            get { return this.mIbanOrdinante; }
            set
            {
                // No format or length check is made on the text, so null, empty and any length are
                // stored as given.
                if (this.mIbanOrdinante != value)
                {
                    this.RaiseNotifyPropertyChanging("IbanOrdinante");
                    this.mIbanOrdinante = value;
                    this.RaiseNotifyPropertyChanged("IbanOrdinante");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodificaFiscaleOrdinante")]
        public string CodificaFiscaleOrdinante
        {
            get { return this.mCodificaFiscaleOrdinante; }
            set
            {
                if (this.mCodificaFiscaleOrdinante != value)
                {
                    this.RaiseNotifyPropertyChanging("CodificaFiscaleOrdinante");
                    this.mCodificaFiscaleOrdinante = value;
                    this.RaiseNotifyPropertyChanged("CodificaFiscaleOrdinante");
                }
            }
        }

        [DataMember]
        [Column(Name = "ClienteOrdinante")]
        public string ClienteOrdinante
        {
            get { return this.mClienteOrdinante; }
            set
            {
                if (this.mClienteOrdinante != value)
                {
                    this.RaiseNotifyPropertyChanging("ClienteOrdinante");
                    this.mClienteOrdinante = value;
                    this.RaiseNotifyPropertyChanged("ClienteOrdinante");
                }
            }
        }

        /// <summary>
        /// CodCausalePN, ProtocolloPN, DataRegistrazionePN and IdPrimaNota are set one by one, and
        /// none of their setters reads or updates the others.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausalePN")]
        public string CodCausalePN
        {
            get { return this.mCodCausalePN; }
            set
            {
                if (this.mCodCausalePN != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausalePN");
                    this.mCodCausalePN = value;
                    this.RaiseNotifyPropertyChanged("CodCausalePN");
                }
            }
        }

        [DataMember]
        [Column(Name = "ProtocolloPN")]
        public int ProtocolloPN
        {
            get { return this.mProtocolloPN; }
            set
            {
                if (this.mProtocolloPN != value)
                {
                    this.RaiseNotifyPropertyChanging("ProtocolloPN");
                    this.mProtocolloPN = value;
                    this.RaiseNotifyPropertyChanged("ProtocolloPN");
                }
            }
        }

        [DataMember]
        [Column(Name = "DataRegistrazionePN")]
        public DateTime DataRegistrazionePN
        {
            get { return this.mDataRegistrazionePN; }
            set
            {
                // DataRegistrazionePN is separate from DataRegistrazione; assigning one leaves the
                // other at its previous value, which is DateTime.MinValue if never set.
                if (this.mDataRegistrazionePN != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazionePN");
                    this.mDataRegistrazionePN = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazionePN");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return this.mIdPrimaNota; }
            set
            {
                // Zero is both the default and an accepted value, so an unset IdPrimaNota and one
                // explicitly set to 0 cannot be told apart.
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// Unlike every other property, DaSalvare has no backing field, no Column attribute and no
        /// notifications, so changing it is silent. It is still part of the data contract through
        /// DataMember.
        /// </summary>
        [DataMember]
        public bool DaSalvare { get; set; }
    }
}
