/*
 * Holds one company's settings record as a DataContract entity. Each setting is a property over a
 * private field, and most carry a Column attribute naming the stored column. Each setter raises a
 * changing notification, writes the field, then raises a changed notification, and does nothing
 * when the value is equal. A few auto-properties hold state flags that have no notification and no
 * mapping. MostraEsempioCodiceMatricolaCespiti reads two serial settings and writes a sample text
 * into EsempioCodiceMatricolaCespiti. OnIsValid overrides the base entity's hook: it checks
 * combinations of these settings, the related AltriDatiParametriAzienda object and the
 * alternative-address rows, adds messages to the list it receives, then calls two private
 * checkers, so AltriDatiParametriAzienda must be assigned first.
 */
using System;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;
using System.IO;
using System.Text.RegularExpressions;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// ParametriAziendaEntity
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(AltriDatiParametriAzienda))]
    [KnownType(typeof(ParametriDistintaBase))]
    [KnownType(typeof(ParametriTerzisti))]
    [KnownType(typeof(ParametriProduzione))]
    [KnownType(typeof(ParametriAnalitica))]
    [KnownType(typeof(ParametriPrepagati))]
    [KnownType(typeof(ParametriResi))]

    public class ParametriAziendaEntity : AbstractCardEntity
    {
        #region Relazioni
        /// <summary>
        /// This must be non-null before OnIsValid runs, because validation reads its fields with no
        /// null test.
        /// </summary>
        [DataMember]
        public AltriDatiParametriAzienda AltriDatiParametriAzienda { get; set; }

        /// <summary>
        /// Elenco delle righe degli Indirizzi Alternativi dell'Azienda per il calcolo delle aliquote IVA automatiche in funzione dell'indirizzo alternativo di riferimento
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaIndirizziAlternativi> RigheIndirizziAlternativi { get; set; }
        #endregion

        #region Proprietà
        /// <summary>
        /// These auto-properties have neither change notification nor a Column mapping, unlike the
        /// settings that follow.
        /// </summary>
        [DataMember]
        public bool MaskContoModificato { get; set; }
        /// <summary>
        /// This class neither reads nor sets this flag. As a DataMember it is still carried when
        /// the entity is serialized, so its value travels with the record.
        /// </summary>
        [DataMember]
        public bool EsistonoStoricizzazioni { get; set; }
        /// <summary>
        /// This flag is not read or written anywhere in this class either. Only serialization
        /// carries it, and no setter here raises a notification when it changes.
        /// </summary>
        [DataMember]
        public bool UserContextModificato { get; set; }
        /// <summary>
        /// Serve per tenere traccia dell'esercizio, per le info sul prezzo
        /// </summary>
        [DataMember]
        public short CodiceEsercizio { get; set; }

        /// <summary>
        /// MostraEsempioCodiceMatricolaCespiti fills this value; it has no Column mapping.
        /// </summary>
        private EstroAF.TextItem mEsempioCodiceMatricolaCespiti;
        /// <summary>
        /// This is a DataMember, so a sample built on one side is carried with the entity, unlike
        /// EsempioRif. MostraEsempioCodiceMatricolaCespiti replaces it on every call, so a value
        /// assigned directly lasts only until the next call.
        /// </summary>
        [DataMember]
        public EstroAF.TextItem EsempioCodiceMatricolaCespiti
        {
            get { return mEsempioCodiceMatricolaCespiti; }
            set
            {
                // Every setter in this class follows this pattern: nothing is raised when the
                // value is unchanged, PropertyChanging fires before the field is written, and
                // PropertyChanged fires after it.
                if (mEsempioCodiceMatricolaCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => EsempioCodiceMatricolaCespiti);
                    mEsempioCodiceMatricolaCespiti = value;
                    RaiseNotifyPropertyChanged(() => EsempioCodiceMatricolaCespiti);
                }
            }
        }

        /// <summary>
        /// This is kept separate from UltimoNumeroSerieCespiti. Nothing in this class copies values
        /// between the two.
        /// </summary>
        private int mUltimoNumeroSerieCespitiVisualizzato;
        /// <summary>
        /// This setting raises change notifications like the mapped settings, but it has no Column
        /// attribute. As an int it starts at 0 on a new entity.
        /// </summary>
        [DataMember]
        public int UltimoNumeroSerieCespitiVisualizzato
        {
            get { return mUltimoNumeroSerieCespitiVisualizzato; }
            set
            {
                if (mUltimoNumeroSerieCespitiVisualizzato != value)
                {
                    RaiseNotifyPropertyChanging(() => UltimoNumeroSerieCespitiVisualizzato);
                    mUltimoNumeroSerieCespitiVisualizzato = value;
                    RaiseNotifyPropertyChanged(() => UltimoNumeroSerieCespitiVisualizzato);
                }
            }
        }

        /// <summary>
        /// These flags are plain auto-properties, so changing them raises no notification. None has
        /// a Column mapping.
        /// </summary>
        [DataMember]
        public bool EsisteMatricolaCespiti { get; set; }

        /// <summary>
        /// This class never copies NumerazioneMatricoleCespitiGenerale into this flag. The two hold
        /// separate values until other code assigns them.
        /// </summary>
        [DataMember]
        public bool OldNumerazioneMatricoleCespitiGenerale { get; set; }

        /// <summary>
        /// This class never updates the value itself, whatever UltimoNumeroSerieCespiti does.
        /// </summary>
        [DataMember]
        public int OldUltimoNumeroSerieCespiti { get; set; }

        /// <summary>
        /// This TextItem raises notifications but has no Column attribute, and no method in this
        /// class assigns it. The setter compares with the != operator on TextItem, so what counts
        /// as a change depends on that type.
        /// </summary>
        private EstroAF.TextItem mCaratteriMask;
        [DataMember]
        public EstroAF.TextItem CaratteriMask
        {
            get { return mCaratteriMask; }
            set
            {
                if (mCaratteriMask != value)
                {
                    RaiseNotifyPropertyChanging(() => CaratteriMask);
                    mCaratteriMask = value;
                    RaiseNotifyPropertyChanged(() => CaratteriMask);
                }
            }
        }

        /// <summary>
        /// These are plain auto-properties with no notification and no Column mapping.
        /// </summary>
        [DataMember]
        public bool EsisteAnagraficaCliFor { get; set; }

        /// <summary>
        /// This class never reads or sets this flag. It has no notification, so bound views are not
        /// told when it changes.
        /// </summary>
        [DataMember]
        public bool TemplateFound { get; set; }

        /// <summary>
        /// This is a plain serialized flag. Validation does not read it, and no method here sets
        /// it.
        /// </summary>
        [DataMember]
        public bool EsisteMovimentoAnaliticoCDCDettagli { get; set; }

        /// <summary>
        /// This maps to column TassoPassivo, not to the property name.
        /// </summary>
        private decimal mPercentualeTassoPassivo;
        /// <summary>
        /// The setter accepts any decimal, including negative values, because neither the setter
        /// nor OnIsValid checks a range. A new entity starts at 0.
        /// </summary>
        [DataMember]
        [Column(Name = "TassoPassivo")]
        public decimal PercentualeTassoPassivo
        {
            get { return mPercentualeTassoPassivo; }
            set
            {
                // Decimal equality ignores trailing zeros, so assigning 1.00m over 1.0m raises no
                // notification and keeps the stored scale.
                if (mPercentualeTassoPassivo != value)
                {
                    RaiseNotifyPropertyChanging(() => PercentualeTassoPassivo);
                    mPercentualeTassoPassivo = value;
                    RaiseNotifyPropertyChanged(() => PercentualeTassoPassivo);
                }
            }
        }

        private string mTokenRicercaPartitaIVA;
        /// <summary>
        /// Se != null, vuol dire che la ricerca su Partita IVA vuole che indico il token per la ricerca e non sia fatta esclusivamente sull'intero campo.
        /// </summary>
        [DataMember]
        [Column(Name = "TokenRicercaPartitaIVA")]
        public string TokenRicercaPartitaIVA
        {
            get { return mTokenRicercaPartitaIVA; }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing. Changing
                // null to "" counts as a change.
                if (mTokenRicercaPartitaIVA != value)
                {
                    RaiseNotifyPropertyChanging(() => TokenRicercaPartitaIVA);
                    mTokenRicercaPartitaIVA = value;
                    RaiseNotifyPropertyChanged(() => TokenRicercaPartitaIVA);
                }
            }
        }

        /// <summary>
        /// This flag notifies on change but has no Column attribute. Assigning PartitaIva does not
        /// set it, so it moves only when it is assigned directly.
        /// </summary>
        private bool mPartitaIvaCambiata;
        [DataMember]
        public bool PartitaIvaCambiata
        {
            get { return mPartitaIvaCambiata; }
            set
            {
                if (mPartitaIvaCambiata != value)
                {
                    RaiseNotifyPropertyChanging(() => PartitaIvaCambiata);
                    mPartitaIvaCambiata = value;
                    RaiseNotifyPropertyChanged(() => PartitaIvaCambiata);
                }
            }
        }

        /// <summary>
        /// This flag is the gate read by OnIsValid_RegistrazioniAutomatiche. Switching it on fills
        /// none of the nine codes that method requires, so a record with empty codes starts drawing
        /// warnings only from the next validation.
        /// </summary>
        private bool mAbilitaRegAutomatiche;
        [DataMember]
        [Column(Name = "AbilitaRegAutomatiche")]
        public bool AbilitaRegAutomatiche
        {
            get { return mAbilitaRegAutomatiche; }
            set
            {
                if (mAbilitaRegAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaRegAutomatiche);
                    mAbilitaRegAutomatiche = value;
                    RaiseNotifyPropertyChanged(() => AbilitaRegAutomatiche);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag. Neither validation nor the sample routine reads it.
        /// </summary>
        private bool mGestioneDelta;
        [DataMember]
        [Column(Name = "GestioneDelta")]
        public bool GestioneDelta
        {
            get { return mGestioneDelta; }
            set
            {
                if (mGestioneDelta != value)
                {
                    RaiseNotifyPropertyChanging(() => GestioneDelta);
                    mGestioneDelta = value;
                    RaiseNotifyPropertyChanged(() => GestioneDelta);
                }
            }
        }

        /// <summary>
        /// This carries a StringLen limit of 50 but, unlike the other automatic-entry settings, no
        /// Column mapping.
        /// </summary>
        private string mCommentoRegAutomatica;
        /// <summary>
        /// The setter does not enforce the StringLen limit: a 60-character comment is stored and
        /// notified like any other value. Any limit is applied by whatever code reads the
        /// attribute, and OnIsValid_RegistrazioniAutomatiche does not check this comment.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string CommentoRegAutomatica
        {
            get { return mCommentoRegAutomatica; }
            set
            {
                if (mCommentoRegAutomatica != value)
                {
                    RaiseNotifyPropertyChanging(() => CommentoRegAutomatica);
                    mCommentoRegAutomatica = value;
                    RaiseNotifyPropertyChanged(() => CommentoRegAutomatica);
                }
            }
        }

        /// <summary>
        /// The column name is the plural CausaleRegAutomatiche; renaming the property does not
        /// change it.
        /// </summary>
        private string mCausaleRegAutomatica;
        [DataMember]
        [Column(Name = "CausaleRegAutomatiche")]
        public string CausaleRegAutomatica
        {
            get { return mCausaleRegAutomatica; }
            set
            {
                if (mCausaleRegAutomatica != value)
                {
                    RaiseNotifyPropertyChanging(() => CausaleRegAutomatica);
                    mCausaleRegAutomatica = value;
                    RaiseNotifyPropertyChanged(() => CausaleRegAutomatica);
                }
            }
        }

        /// <summary>
        /// This maps to column CodContoErarioIva. It is required when automatic entries are
        /// enabled.
        /// </summary>
        private string mCodContoErario;
        [DataMember]
        [Column(Name = "CodContoErarioIva")]
        public string CodContoErario
        {
            get { return mCodContoErario; }
            set
            {
                if (mCodContoErario != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoErario);
                    mCodContoErario = value;
                    RaiseNotifyPropertyChanged(() => CodContoErario);
                }
            }
        }

        /// <summary>
        /// This is required when automatic entries are enabled, as are the other Erario, Rimborso,
        /// Credito, Sezionale and Proprieta codes that follow.
        /// </summary>
        private string mCodContoInteressi;
        [DataMember]
        [Column(Name = "CodContoInteressi")]
        public string CodContoInteressi
        {
            get { return mCodContoInteressi; }
            set
            {
                if (mCodContoInteressi != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoInteressi);
                    mCodContoInteressi = value;
                    RaiseNotifyPropertyChanged(() => CodContoInteressi);
                }
            }
        }

        /// <summary>
        /// OnIsValid_RegistrazioniAutomatiche also requires this code when automatic entries are
        /// on. Its warning is third among the nine, after the two Erario codes.
        /// </summary>
        private string mCodContoImposteDiverse;
        [DataMember]
        [Column(Name = "CodContoImposteDiverse")]
        public string CodContoImposteDiverse
        {
            get { return mCodContoImposteDiverse; }
            set
            {
                if (mCodContoImposteDiverse != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoImposteDiverse);
                    mCodContoImposteDiverse = value;
                    RaiseNotifyPropertyChanged(() => CodContoImposteDiverse);
                }
            }
        }

        /// <summary>
        /// This code is required only while AbilitaRegAutomatiche is true. A code made only of
        /// spaces passes that check because the test there is IsNullOrEmpty.
        /// </summary>
        private string mCodContoRimborso;
        [DataMember]
        [Column(Name = "CodContoRimborso")]
        public string CodContoRimborso
        {
            get { return mCodContoRimborso; }
            set
            {
                if (mCodContoRimborso != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoRimborso);
                    mCodContoRimborso = value;
                    RaiseNotifyPropertyChanged(() => CodContoRimborso);
                }
            }
        }

        /// <summary>
        /// The column name matches the property name here, unlike CodContoErario, which maps to
        /// CodContoErarioIva.
        /// </summary>
        private string mCodContoErarioAcconto;
        [DataMember]
        [Column(Name = "CodContoErarioAcconto")]
        public string CodContoErarioAcconto
        {
            get { return mCodContoErarioAcconto; }
            set
            {
                if (mCodContoErarioAcconto != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoErarioAcconto);
                    mCodContoErarioAcconto = value;
                    RaiseNotifyPropertyChanged(() => CodContoErarioAcconto);
                }
            }
        }

        /// <summary>
        /// With automatic entries on, an empty value adds the Credito Anno Precedente warning,
        /// which is sixth in the order the checks run.
        /// </summary>
        private string mCodContoCreditoAnnoPrec;
        [DataMember]
        [Column(Name = "CodContoCreditoAnnoPrec")]
        public string CodContoCreditoAnnoPrec
        {
            get { return mCodContoCreditoAnnoPrec; }
            set
            {
                if (mCodContoCreditoAnnoPrec != value)
                {
                    RaiseNotifyPropertyChanging(() => CodContoCreditoAnnoPrec);
                    mCodContoCreditoAnnoPrec = value;
                    RaiseNotifyPropertyChanged(() => CodContoCreditoAnnoPrec);
                }
            }
        }

        /// <summary>
        /// This sectional code is also required under automatic entries. It is a separate setting
        /// from SezionaleAutofatture and SezionaleIvaVenditePerRiepilogoIva, and nothing here links
        /// them.
        /// </summary>
        private string mSezionaleRegistrazioni;
        [DataMember]
        [Column(Name = "SezionaleRegistrazioni")]
        public string SezionaleRegistrazioni
        {
            get { return mSezionaleRegistrazioni; }
            set
            {
                if (mSezionaleRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging(() => SezionaleRegistrazioni);
                    mSezionaleRegistrazioni = value;
                    RaiseNotifyPropertyChanged(() => SezionaleRegistrazioni);
                }
            }
        }

        /// <summary>
        /// A null or empty value adds the Proprietà Prima Nota warning when automatic entries are
        /// enabled. Otherwise it is not checked.
        /// </summary>
        private string mCodProprietaRegistrazioni;
        [DataMember]
        [Column(Name = "CodProprietaRegistrazioni")]
        public string CodProprietaRegistrazioni
        {
            get { return mCodProprietaRegistrazioni; }
            set
            {
                if (mCodProprietaRegistrazioni != value)
                {
                    RaiseNotifyPropertyChanging(() => CodProprietaRegistrazioni);
                    mCodProprietaRegistrazioni = value;
                    RaiseNotifyPropertyChanged(() => CodProprietaRegistrazioni);
                }
            }
        }        

		/// <summary>
		/// The property and its type share the name ChiusuraIva, which C# allows. Inside the
		/// setter, value has that type and the equality test uses that type's != operator.
		/// Validation does not look at it.
		/// </summary>
		private ChiusuraIva mChiusuraIva;
		[DataMember]
		[Column(Name="ChiusuraIva")]
		public ChiusuraIva ChiusuraIva
		{
			get { return mChiusuraIva; }
			set
			{
				if(mChiusuraIva != value)
				{
					RaiseNotifyPropertyChanging(() => ChiusuraIva);
					mChiusuraIva = value;
					RaiseNotifyPropertyChanged(() => ChiusuraIva);
				}
			}
		}


        /// <summary>
        /// This int maps to column IdParametri and starts at 0. The setter raises notifications
        /// like any other setting, and nothing here protects it from being changed after load.
        /// </summary>
        private int mIdParametri;
        [DataMember]
        [Column(Name = "IdParametri")]
        public int IdParametri
        {
            get { return mIdParametri; }
            set
            {
                if (mIdParametri != value)
                {
                    RaiseNotifyPropertyChanging(() => IdParametri);
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged(() => IdParametri);
                }
            }
        }
        /// <summary>
        /// This is marked Required. OnIsValid does not test it itself.
        /// </summary>
        private string mRagioneSociale;
        [DataMember]
        [Required]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(() => RagioneSociale);
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(() => RagioneSociale);
                }
            }
        }

        /// <summary>
        /// Unlike RagioneSociale, this second name line is not marked Required. A null value is
        /// stored as given.
        /// </summary>
        private string mRagioneSociale2;
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging(() => RagioneSociale2);
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged(() => RagioneSociale2);
                }
            }
        }

        /// <summary>
        /// None of the address and contact strings from here down to Internet is tested by
        /// OnIsValid. Any text, including null, is stored as assigned.
        /// </summary>
        private string mIndirizzo;
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return mIndirizzo; }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging(() => Indirizzo);
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged(() => Indirizzo);
                }
            }
        }

        private string mCitta;
        [DataMember]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return mCitta; }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging(() => Citta);
                    mCitta = value;
                    RaiseNotifyPropertyChanged(() => Citta);
                }
            }
        }

        /// <summary>
        /// The postal code is kept as a string, so a code such as "00100" keeps its leading zeros.
        /// </summary>
        private string mCap;
        [DataMember]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return mCap; }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging(() => Cap);
                    mCap = value;
                    RaiseNotifyPropertyChanged(() => Cap);
                }
            }
        }

        private string mProvincia;
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging(() => Provincia);
                    mProvincia = value;
                    RaiseNotifyPropertyChanged(() => Provincia);
                }
            }
        }

        /// <summary>
        /// Assigning a new VAT number does not set PartitaIvaCambiata. Validation does not check
        /// its format.
        /// </summary>
        private string mPartitaIva;
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging(() => PartitaIva);
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged(() => PartitaIva);
                }
            }
        }

        /// <summary>
        /// OnIsValid does not check this code. ControlloCodiceFiscaleBloccante is not read anywhere
        /// in this class.
        /// </summary>
        private string mCodiceFiscale;
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging(() => CodiceFiscale);
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged(() => CodiceFiscale);
                }
            }
        }

        private string mTelefono;
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return mTelefono; }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging(() => Telefono);
                    mTelefono = value;
                    RaiseNotifyPropertyChanged(() => Telefono);
                }
            }
        }

        private string mTelefono2;
        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2
        {
            get { return mTelefono2; }
            set
            {
                if (mTelefono2 != value)
                {
                    RaiseNotifyPropertyChanging(() => Telefono2);
                    mTelefono2 = value;
                    RaiseNotifyPropertyChanged(() => Telefono2);
                }
            }
        }

        private string mFax;
        [DataMember]
        [Column(Name = "Fax")]
        public string Fax
        {
            get { return mFax; }
            set
            {
                if (mFax != value)
                {
                    RaiseNotifyPropertyChanging(() => Fax);
                    mFax = value;
                    RaiseNotifyPropertyChanged(() => Fax);
                }
            }
        }

        /// <summary>
        /// The underscore in the property name matches the stored column E_mail exactly.
        /// </summary>
        private string mE_mail;
        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail
        {
            get { return mE_mail; }
            set
            {
                if (mE_mail != value)
                {
                    RaiseNotifyPropertyChanging(() => E_mail);
                    mE_mail = value;
                    RaiseNotifyPropertyChanged(() => E_mail);
                }
            }
        }

        private string mInternet;
        [DataMember]
        [Column(Name = "Internet")]
        public string Internet
        {
            get { return mInternet; }
            set
            {
                if (mInternet != value)
                {
                    RaiseNotifyPropertyChanging(() => Internet);
                    mInternet = value;
                    RaiseNotifyPropertyChanged(() => Internet);
                }
            }
        }

        /// <summary>
        /// Neither SessoRadio nor Sesso is cleared or blocked when this flag is false. The two are
        /// independent in this class.
        /// </summary>
        private bool mPersonaFisica;
        [DataMember]
        [Column(Name = "PersonaFisica")]
        public bool PersonaFisica
        {
            get { return mPersonaFisica; }
            set
            {
                if (mPersonaFisica != value)
                {
                    RaiseNotifyPropertyChanging(() => PersonaFisica);
                    mPersonaFisica = value;
                    RaiseNotifyPropertyChanged(() => PersonaFisica);
                }
            }
        }

        /// <summary>
        /// The radio value starts at 0 while mSesso starts null. On a fresh entity, setting
        /// SessoRadio to 0 changes nothing, because the outer test sees an equal value, so Sesso
        /// stays null instead of "".
        /// </summary>
        private int mSessoRadio;
        [DataMember]
        [Column(Name = "SessoRadio")]
        public int SessoRadio
        {
            get { return mSessoRadio; }
            set
            {
                if (mSessoRadio != value)
                {
                    // Only 0, 1 and 2 are acted on: 0 gives Sesso "" (not null), 1 gives "M" and 2
                    // gives "F". Any other value is dropped with no error and leaves both
                    // properties as they were. Sesso is assigned before mSessoRadio, so Sesso's
                    // own notifications fire inside the SessoRadio changing/changed pair.
                    if (value == 0)
                    {
                        RaiseNotifyPropertyChanging(() => SessoRadio);
                        // Sesso is written through its own setter, so its notifications fire only
                        // if its value really changes. If Sesso was set directly to "X" while
                        // SessoRadio already holds 1, assigning 1 again is skipped by the outer
                        // test and "M" is not restored.
                        Sesso = "";
                        mSessoRadio = 0;
                        RaiseNotifyPropertyChanged(() => SessoRadio);
                    }
                    if (value == 1)
                    {
                        RaiseNotifyPropertyChanging(() => SessoRadio);
                        Sesso = "M";
                        mSessoRadio = 1;
                        RaiseNotifyPropertyChanged(() => SessoRadio);
                    }
                    if (value == 2)
                    {
                        RaiseNotifyPropertyChanging(() => SessoRadio);
                        Sesso = "F";
                        mSessoRadio = 2;
                        RaiseNotifyPropertyChanged(() => SessoRadio);
                    }
                }
            }
        }

        /// <summary>
        /// SessoRadio writes this value. Writing Sesso directly does not move SessoRadio, so set
        /// SessoRadio to keep the two in step.
        /// </summary>
        private string mSesso;
        [DataMember]
        [Column(Name = "Sesso")]
        public string Sesso
        {
            get { return mSesso; }
            set
            {
                if (mSesso != value)
                {
                    RaiseNotifyPropertyChanging(() => Sesso);
                    mSesso = value;
                    RaiseNotifyPropertyChanged(() => Sesso);
                }
            }
        }

        private string mLuogoNascita;
        [DataMember]
        [Column(Name = "LuogoNascita")]
        public string LuogoNascita
        {
            get { return mLuogoNascita; }
            set
            {
                if (mLuogoNascita != value)
                {
                    RaiseNotifyPropertyChanging(() => LuogoNascita);
                    mLuogoNascita = value;
                    RaiseNotifyPropertyChanged(() => LuogoNascita);
                }
            }
        }

        /// <summary>
        /// The property maps to the shortened column ProvNascita.
        /// </summary>
        private string mProvinciaNascita;
        [DataMember]
        [Column(Name = "ProvNascita")]
        public string ProvinciaNascita
        {
            get { return mProvinciaNascita; }
            set
            {
                if (mProvinciaNascita != value)
                {
                    RaiseNotifyPropertyChanging(() => ProvinciaNascita);
                    mProvinciaNascita = value;
                    RaiseNotifyPropertyChanged(() => ProvinciaNascita);
                }
            }
        }

        /// <summary>
        /// An unset date stays at DateTime.MinValue.
        /// </summary>
        private DateTime mDataNascita;
        [DataMember]
        [Column(Name = "DataNascita")]
        public DateTime DataNascita
        {
            get { return mDataNascita; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // raises no notification and is not stored.
                if (mDataNascita != value)
                {
                    RaiseNotifyPropertyChanging(() => DataNascita);
                    mDataNascita = value;
                    RaiseNotifyPropertyChanged(() => DataNascita);
                }
            }
        }

        /// <summary>
        /// Despite the "Id" prefix, this is a bool flag and not a key value.
        /// </summary>
        private bool mIdAnagraficaManuale;
        [DataMember]
        [Column(Name = "IdAnagraficaManuale")]
        public bool IdAnagraficaManuale
        {
            get { return mIdAnagraficaManuale; }
            set
            {
                if (mIdAnagraficaManuale != value)
                {
                    RaiseNotifyPropertyChanging(() => IdAnagraficaManuale);
                    mIdAnagraficaManuale = value;
                    RaiseNotifyPropertyChanged(() => IdAnagraficaManuale);
                }
            }
        }

        /// <summary>
        /// The mask may contain only 'A', '#' and '.'. Its last dot also sets the length required
        /// of ContoClienti and ContoFornitori when the chart of accounts is created automatically.
        /// </summary>
        private string mMaskConto;
        [DataMember]
        [Column(Name = "MaskConto")]
        public string MaskConto
        {
            get { return mMaskConto; }
            set
            {
                if (mMaskConto != value)
                {
                    RaiseNotifyPropertyChanging(() => MaskConto);
                    mMaskConto = value;
                    RaiseNotifyPropertyChanged(() => MaskConto);
                }
            }
        }

        /// <summary>
        /// When CreaAutomaticamentePianoConti is on, a non-blank code must be exactly as long as
        /// MaskConto up to its last dot.
        /// </summary>
        private string mContoClienti;
        [DataMember]
        [Column(Name = "CodContoClienti")]
        public string ContoClienti
        {
            get { return mContoClienti; }
            set
            {
                if (mContoClienti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoClienti);
                    mContoClienti = value;
                    RaiseNotifyPropertyChanged(() => ContoClienti);
                }
            }
        }

        /// <summary>
        /// This follows the same length rule as ContoClienti.
        /// </summary>
        private string mContoFornitori;
        [DataMember]
        [Column(Name = "CodContoFornitori")]
        public string ContoFornitori
        {
            get { return mContoFornitori; }
            set
            {
                if (mContoFornitori != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoFornitori);
                    mContoFornitori = value;
                    RaiseNotifyPropertyChanged(() => ContoFornitori);
                }
            }
        }

        /// <summary>
        /// This is marked Required and maps to CodDivisaBase. OnIsValid does not test it itself.
        /// </summary>
        private string mDivisaBase;
        [DataMember]
        [Required]
        [Column(Name = "CodDivisaBase")]
        public string DivisaBase
        {
            get { return mDivisaBase; }
            set
            {
                if (mDivisaBase != value)
                {
                    RaiseNotifyPropertyChanging(() => DivisaBase);
                    mDivisaBase = value;
                    RaiseNotifyPropertyChanged(() => DivisaBase);
                }
            }
        }

        /// <summary>
        /// This account code, like the others in this block, is a free string. No validation rule
        /// here requires it.
        /// </summary>
        private string mContoIvaCredito;
        [DataMember]
        [Column(Name = "CodContoIvaCredito")]
        public string ContoIvaCredito
        {
            get { return mContoIvaCredito; }
            set
            {
                if (mContoIvaCredito != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIvaCredito);
                    mContoIvaCredito = value;
                    RaiseNotifyPropertyChanged(() => ContoIvaCredito);
                }
            }
        }

        private string mContoIvaDebito;
        [DataMember]
        [Column(Name = "CodContoIvaDebito")]
        public string ContoIvaDebito
        {
            get { return mContoIvaDebito; }
            set
            {
                if (mContoIvaDebito != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIvaDebito);
                    mContoIvaDebito = value;
                    RaiseNotifyPropertyChanged(() => ContoIvaDebito);
                }
            }
        }

        private string mContoIvaCorrispettivi;
        [DataMember]
        [Column(Name = "CodContoIvaCorrispettivi")]
        public string ContoIvaCorrispettivi
        {
            get { return mContoIvaCorrispettivi; }
            set
            {
                if (mContoIvaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIvaCorrispettivi);
                    mContoIvaCorrispettivi = value;
                    RaiseNotifyPropertyChanged(() => ContoIvaCorrispettivi);
                }
            }
        }

        /// <summary>
        /// The column name shortens Fornitore to "For", and the customer counterpart below uses
        /// "Cli".
        /// </summary>
        private string mContropartitaFornitore;
        [DataMember]
        [Column(Name = "CodContropartitaFor")]
        public string ContropartitaFornitore
        {
            get { return mContropartitaFornitore; }
            set
            {
                if (mContropartitaFornitore != value)
                {
                    RaiseNotifyPropertyChanging(() => ContropartitaFornitore);
                    mContropartitaFornitore = value;
                    RaiseNotifyPropertyChanged(() => ContropartitaFornitore);
                }
            }
        }

        /// <summary>
        /// This maps to CodContropartitaCli. Nothing checks it against ContoClienti or the mask.
        /// </summary>
        private string mContropartitaCliente;
        [DataMember]
        [Column(Name = "CodContropartitaCli")]
        public string ContropartitaCliente
        {
            get { return mContropartitaCliente; }
            set
            {
                if (mContropartitaCliente != value)
                {
                    RaiseNotifyPropertyChanging(() => ContropartitaCliente);
                    mContropartitaCliente = value;
                    RaiseNotifyPropertyChanged(() => ContropartitaCliente);
                }
            }
        }

        /// <summary>
        /// This is a plain account code. It is not required by any rule in OnIsValid.
        /// </summary>
        private string mContoCassa;
        [DataMember]
        [Column(Name = "CodContoCassa")]
        public string ContoCassa
        {
            get { return mContoCassa; }
            set
            {
                if (mContoCassa != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoCassa);
                    mContoCassa = value;
                    RaiseNotifyPropertyChanged(() => ContoCassa);
                }
            }
        }

        private string mContropartitaCorrispettivi;
        [DataMember]
        [Column(Name = "CodContropartitaCorrispettivi")]
        public string ContropartitaCorrispettivi
        {
            get { return mContropartitaCorrispettivi; }
            set
            {
                if (mContropartitaCorrispettivi != value)
                {
                    RaiseNotifyPropertyChanging(() => ContropartitaCorrispettivi);
                    mContropartitaCorrispettivi = value;
                    RaiseNotifyPropertyChanged(() => ContropartitaCorrispettivi);
                }
            }
        }

        /// <summary>
        /// The column drops the "Data" prefix of the property and is named CompetenzaDaDocumento.
        /// </summary>
        private bool mDataCompetenzaDaDocumento;
        [DataMember]
        [Column(Name = "CompetenzaDaDocumento")]
        public bool DataCompetenzaDaDocumento
        {
            get { return mDataCompetenzaDaDocumento; }
            set
            {
                if (mDataCompetenzaDaDocumento != value)
                {
                    RaiseNotifyPropertyChanging(() => DataCompetenzaDaDocumento);
                    mDataCompetenzaDaDocumento = value;
                    RaiseNotifyPropertyChanged(() => DataCompetenzaDaDocumento);
                }
            }
        }

        /// <summary>
        /// This flag is separate from DataCompetenzaDaDocumento. Neither one sets the other.
        /// </summary>
        private bool mDataCompetenzaIvaDaDocumento;
        [DataMember]
        [Column(Name = "CompetenzaIvaDaDocumento")]
        public bool DataCompetenzaIvaDaDocumento
        {
            get { return mDataCompetenzaIvaDaDocumento; }
            set
            {
                if (mDataCompetenzaIvaDaDocumento != value)
                {
                    RaiseNotifyPropertyChanging(() => DataCompetenzaIvaDaDocumento);
                    mDataCompetenzaIvaDaDocumento = value;
                    RaiseNotifyPropertyChanged(() => DataCompetenzaIvaDaDocumento);
                }
            }
        }

        /// <summary>
        /// This maps to the abbreviated column PartitaDaNrDocumento.
        /// </summary>
        private bool mPartitaDaNumeroDocumento;
        [DataMember]
        [Column(Name = "PartitaDaNrDocumento")]
        public bool PartitaDaNumeroDocumento
        {
            get { return mPartitaDaNumeroDocumento; }
            set
            {
                if (mPartitaDaNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging(() => PartitaDaNumeroDocumento);
                    mPartitaDaNumeroDocumento = value;
                    RaiseNotifyPropertyChanged(() => PartitaDaNumeroDocumento);
                }
            }
        }

        /// <summary>
        /// This sectional code is stored as given. It is not validated, even when
        /// AbilitaRegAutomatiche is on.
        /// </summary>
        private string mSezionaleAutofatture;
        [DataMember]
        [Column(Name = "SezionaleAutofatture")]
        public string SezionaleAutofatture
        {
            get { return mSezionaleAutofatture; }
            set
            {
                if (mSezionaleAutofatture != value)
                {
                    RaiseNotifyPropertyChanging(() => SezionaleAutofatture);
                    mSezionaleAutofatture = value;
                    RaiseNotifyPropertyChanged(() => SezionaleAutofatture);
                }
            }
        }


        /// <summary>
        /// The sales-side columns carry no prefix, while the purchase-side columns below start with
        /// "Acq".
        /// </summary>
        private string mIvaBolliVendite;
        [DataMember]
        [Column(Name = "CodIvaBolli")]
        public string IvaBolliVendite
        {
            get { return mIvaBolliVendite; }
            set
            {
                if (mIvaBolliVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaBolliVendite);
                    mIvaBolliVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaBolliVendite);
                }
            }
        }

        /// <summary>
        /// Like IvaBolliVendite, the sales-side column has no suffix and is named CodIvaIncasso.
        /// </summary>
        private string mIvaIncassoVendite;
        [DataMember]
        [Column(Name = "CodIvaIncasso")]
        public string IvaIncassoVendite
        {
            get { return mIvaIncassoVendite; }
            set
            {
                if (mIvaIncassoVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaIncassoVendite);
                    mIvaIncassoVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaIncassoVendite);
                }
            }
        }

        /// <summary>
        /// The column shortens Spedizione to "Sped". The purchase counterpart is AcqCodIvaSped.
        /// </summary>
        private string mIvaSpeseSpedizioneVendite;
        [DataMember]
        [Column(Name = "CodIvaSped")]
        public string IvaSpeseSpedizioneVendite
        {
            get { return mIvaSpeseSpedizioneVendite; }
            set
            {
                if (mIvaSpeseSpedizioneVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaSpeseSpedizioneVendite);
                    mIvaSpeseSpedizioneVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaSpeseSpedizioneVendite);
                }
            }
        }

        private string mIvaImballoVendite;
        [DataMember]
        [Column(Name = "CodIvaImballo")]
        public string IvaImballoVendite
        {
            get { return mIvaImballoVendite; }
            set
            {
                if (mIvaImballoVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaImballoVendite);
                    mIvaImballoVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaImballoVendite);
                }
            }
        }

        /// <summary>
        /// The column name is CodIvaAcc. "Acc" is also the suffix of CodContoAcc, which stores
        /// ContoAccontoVendite, so the two must not be confused when reading columns.
        /// </summary>
        private string mIvaAccessorieVendite;
        [DataMember]
        [Column(Name = "CodIvaAcc")]
        public string IvaAccessorieVendite
        {
            get { return mIvaAccessorieVendite; }
            set
            {
                if (mIvaAccessorieVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaAccessorieVendite);
                    mIvaAccessorieVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaAccessorieVendite);
                }
            }
        }

        /// <summary>
        /// This maps to CodIvaVarie. Its purchase twin is IvaVarieAcquisti under AcqCodIvaVarie.
        /// </summary>
        private string mIvaVarieVendite;
        [DataMember]
        [Column(Name = "CodIvaVarie")]
        public string IvaVarieVendite
        {
            get { return mIvaVarieVendite; }
            set
            {
                if (mIvaVarieVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaVarieVendite);
                    mIvaVarieVendite = value;
                    RaiseNotifyPropertyChanged(() => IvaVarieVendite);
                }
            }
        }

        /// <summary>
        /// The column has no "Vendite" suffix and is named UsaCassaValoriBollati.
        /// </summary>
        private bool mUsaCassaValoriBollatiVendite;
        [DataMember]
        [Column(Name = "UsaCassaValoriBollati")]
        public bool UsaCassaValoriBollatiVendite
        {
            get { return mUsaCassaValoriBollatiVendite; }
            set
            {
                if (mUsaCassaValoriBollatiVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => UsaCassaValoriBollatiVendite);
                    mUsaCassaValoriBollatiVendite = value;
                    RaiseNotifyPropertyChanged(() => UsaCassaValoriBollatiVendite);
                }
            }
        }

        /// <summary>
        /// This account is kept whatever UsaCassaValoriBollatiVendite holds. Nothing here clears it
        /// when that flag is off.
        /// </summary>
        private string mContoValoriBollatiVendite;
        [DataMember]
        [Column(Name = "CodContoValoriBollati")]
        public string ContoValoriBollatiVendite
        {
            get { return mContoValoriBollatiVendite; }
            set
            {
                if (mContoValoriBollatiVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoValoriBollatiVendite);
                    mContoValoriBollatiVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoValoriBollatiVendite);
                }
            }
        }

        /// <summary>
        /// Here the sales side carries the suffix (CodContoCostoBolliVen), the reverse of the
        /// Acq-prefix pattern used by most purchase columns.
        /// </summary>
        private string mContoBolliVendite;
        [DataMember]
        [Column(Name = "CodContoCostoBolliVen")]
        public string ContoBolliVendite
        {
            get { return mContoBolliVendite; }
            set
            {
                if (mContoBolliVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoBolliVendite);
                    mContoBolliVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoBolliVendite);
                }
            }
        }

        /// <summary>
        /// The purchase-side column is CodContoCostoBolli, with no Acq prefix, so its name reads
        /// like a sales-side column.
        /// </summary>
        private string mContoBolliAcquisti;
        [DataMember]
        [Column(Name = "CodContoCostoBolli")]
        public string ContoBolliAcquisti
        {
            get { return mContoBolliAcquisti; }
            set
            {
                if (mContoBolliAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoBolliAcquisti);
                    mContoBolliAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoBolliAcquisti);
                }
            }
        }

        /// <summary>
        /// This has no Column mapping, unlike ContoBolliAcquisti above.
        /// </summary>
        private string mContoBolliAcquistiPercipienti;
        [DataMember]
        public string ContoBolliAcquistiPercipienti
        {
            get { return mContoBolliAcquistiPercipienti; }
            set
            {
                if (mContoBolliAcquistiPercipienti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoBolliAcquistiPercipienti);
                    mContoBolliAcquistiPercipienti = value;
                    RaiseNotifyPropertyChanged(() => ContoBolliAcquistiPercipienti);
                }
            }
        }

        /// <summary>
        /// This maps to CodContoIncasso. The purchase twin is AcqCodContoIncasso.
        /// </summary>
        private string mContoIncassoVendite;
        [DataMember]
        [Column(Name = "CodContoIncasso")]
        public string ContoIncassoVendite
        {
            get { return mContoIncassoVendite; }
            set
            {
                if (mContoIncassoVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIncassoVendite);
                    mContoIncassoVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoIncassoVendite);
                }
            }
        }

        private string mContoSpeseSpedizioneVendite;
        [DataMember]
        [Column(Name = "CodContoSped")]
        public string ContoSpeseSpedizioneVendite
        {
            get { return mContoSpeseSpedizioneVendite; }
            set
            {
                if (mContoSpeseSpedizioneVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoSpeseSpedizioneVendite);
                    mContoSpeseSpedizioneVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoSpeseSpedizioneVendite);
                }
            }
        }

        private string mContoImballoVendite;
        [DataMember]
        [Column(Name = "CodContoImballo")]
        public string ContoImballoVendite
        {
            get { return mContoImballoVendite; }
            set
            {
                if (mContoImballoVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoImballoVendite);
                    mContoImballoVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoImballoVendite);
                }
            }
        }

        /// <summary>
        /// CodContoAcc stores this account. CodIvaAcc stores IvaAccessorieVendite.
        /// </summary>
        private string mContoAccontoVendite;
        [DataMember]
        [Column(Name = "CodContoAcc")]
        public string ContoAccontoVendite
        {
            get { return mContoAccontoVendite; }
            set
            {
                if (mContoAccontoVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoAccontoVendite);
                    mContoAccontoVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoAccontoVendite);
                }
            }
        }

        private string mContoVarieVendite;
        [DataMember]
        [Column(Name = "CodContoVarie")]
        public string ContoVarieVendite
        {
            get { return mContoVarieVendite; }
            set
            {
                if (mContoVarieVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoVarieVendite);
                    mContoVarieVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoVarieVendite);
                }
            }
        }

        /// <summary>
        /// This is a free account code for sales gifts. Validation does not require it.
        /// </summary>
        private string mContoOmaggiVendite;
        [DataMember]
        [Column(Name = "CodContoOmaggi")]
        public string ContoOmaggiVendite
        {
            get { return mContoOmaggiVendite; }
            set
            {
                if (mContoOmaggiVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoOmaggiVendite);
                    mContoOmaggiVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoOmaggiVendite);
                }
            }
        }

        private string mContoAbbuoniVendite;
        [DataMember]
        [Column(Name = "CodContoAbbuoni")]
        public string ContoAbbuoniVendite
        {
            get { return mContoAbbuoniVendite; }
            set
            {
                if (mContoAbbuoniVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoAbbuoniVendite);
                    mContoAbbuoniVendite = value;
                    RaiseNotifyPropertyChanged(() => ContoAbbuoniVendite);
                }
            }
        }

        /// <summary>
        /// Decimal values here and below are not range checked, so a negative amount is stored as
        /// given. A new entity starts at 0.
        /// </summary>
        private decimal mBolloEsente;
        [DataMember]
        [Column(Name = "BolloEsente")]
        public decimal BolloEsente
        {
            get { return mBolloEsente; }
            set
            {
                if (mBolloEsente != value)
                {
                    RaiseNotifyPropertyChanging(() => BolloEsente);
                    mBolloEsente = value;
                    RaiseNotifyPropertyChanged(() => BolloEsente);
                }
            }
        }

        /// <summary>
        /// SogliaBollo and BolloEsente are separate amounts. No rule in OnIsValid compares them.
        /// </summary>
        private decimal mSogliaBollo;
        [DataMember]
        [Column(Name = "SogliaBollo")]
        public decimal SogliaBollo
        {
            get { return mSogliaBollo; }
            set
            {
                if (mSogliaBollo != value)
                {
                    RaiseNotifyPropertyChanging(() => SogliaBollo);
                    mSogliaBollo = value;
                    RaiseNotifyPropertyChanged(() => SogliaBollo);
                }
            }
        }

        /// <summary>
        /// This maps to ImportoLiqMinIVA and has no range check.
        /// </summary>
        private decimal mImportoMinimoLiquidazioneIVA;
        [DataMember]
        [Column(Name = "ImportoLiqMinIVA")]
        public decimal ImportoMinimoLiquidazioneIVA
        {
            get { return mImportoMinimoLiquidazioneIVA; }
            set
            {
                if (mImportoMinimoLiquidazioneIVA != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportoMinimoLiquidazioneIVA);
                    mImportoMinimoLiquidazioneIVA = value;
                    RaiseNotifyPropertyChanged(() => ImportoMinimoLiquidazioneIVA);
                }
            }
        }

        /// <summary>
        /// The decimal type keeps an entered rate such as 1.25 exactly, without binary rounding.
        /// Any value, including over 100, is stored.
        /// </summary>
        private decimal mPercentualeMaggiorazioneIVATrimestrale;
        [DataMember]
        [Column(Name = "PercMaggiorazIVATrim")]
        public decimal PercentualeMaggiorazioneIVATrimestrale
        {
            get { return mPercentualeMaggiorazioneIVATrimestrale; }
            set
            {
                if (mPercentualeMaggiorazioneIVATrimestrale != value)
                {
                    RaiseNotifyPropertyChanging(() => PercentualeMaggiorazioneIVATrimestrale);
                    mPercentualeMaggiorazioneIVATrimestrale = value;
                    RaiseNotifyPropertyChanged(() => PercentualeMaggiorazioneIVATrimestrale);
                }
            }
        }

        /// <summary>
        /// This maps to CodUnMisDefault. Nothing here checks that the code exists.
        /// </summary>
        private string mUnitaMisuraDefault;
        [DataMember]
        [Column(Name = "CodUnMisDefault")]
        public string UnitaMisuraDefault
        {
            get { return mUnitaMisuraDefault; }
            set
            {
                if (mUnitaMisuraDefault != value)
                {
                    RaiseNotifyPropertyChanging(() => UnitaMisuraDefault);
                    mUnitaMisuraDefault = value;
                    RaiseNotifyPropertyChanged(() => UnitaMisuraDefault);
                }
            }
        }

        /// <summary>
        /// When this is true, OnIsValid requires MaskConto and applies the length rule to
        /// ContoClienti and ContoFornitori. When it is false, none of those three checks runs.
        /// </summary>
        private bool mCreaAutomaticamentePianoConti;
        [DataMember]
        [Column(Name = "CreaAutomPC")]
        public bool CreaAutomaticamentePianoConti
        {
            get { return mCreaAutomaticamentePianoConti; }
            set
            {
                if (mCreaAutomaticamentePianoConti != value)
                {
                    RaiseNotifyPropertyChanging(() => CreaAutomaticamentePianoConti);
                    mCreaAutomaticamentePianoConti = value;
                    RaiseNotifyPropertyChanged(() => CreaAutomaticamentePianoConti);
                }
            }
        }

        /// <summary>
        /// This is the purchase-side counterpart of IvaBolliVendite, stored under the Acq-prefixed
        /// column.
        /// </summary>
        private string mIvaBolliAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaBolli")]
        public string IvaBolliAcquisti
        {
            get { return mIvaBolliAcquisti; }
            set
            {
                if (mIvaBolliAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaBolliAcquisti);
                    mIvaBolliAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaBolliAcquisti);
                }
            }
        }

        /// <summary>
        /// This has no Column mapping, unlike IvaBolliAcquisti above.
        /// </summary>
        private string mIvaBolliAcquistiPercipienti;
        [DataMember]
        public string IvaBolliAcquistiPercipienti
        {
            get { return mIvaBolliAcquistiPercipienti; }
            set
            {
                if (mIvaBolliAcquistiPercipienti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaBolliAcquistiPercipienti);
                    mIvaBolliAcquistiPercipienti = value;
                    RaiseNotifyPropertyChanged(() => IvaBolliAcquistiPercipienti);
                }
            }
        }

        /// <summary>
        /// Purchase-side IVA codes from here on map to Acq-prefixed columns. None of them is
        /// validated.
        /// </summary>
        private string mIvaIncassoAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaIncasso")]
        public string IvaIncassoAcquisti
        {
            get { return mIvaIncassoAcquisti; }
            set
            {
                if (mIvaIncassoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaIncassoAcquisti);
                    mIvaIncassoAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaIncassoAcquisti);
                }
            }
        }

        private string mIvaSpeseSpedizioneAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaSped")]
        public string IvaSpeseSpedizioneAcquisti
        {
            get { return mIvaSpeseSpedizioneAcquisti; }
            set
            {
                if (mIvaSpeseSpedizioneAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaSpeseSpedizioneAcquisti);
                    mIvaSpeseSpedizioneAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaSpeseSpedizioneAcquisti);
                }
            }
        }

        private string mIvaImballoAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaImballo")]
        public string IvaImballoAcquisti
        {
            get { return mIvaImballoAcquisti; }
            set
            {
                if (mIvaImballoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaImballoAcquisti);
                    mIvaImballoAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaImballoAcquisti);
                }
            }
        }

        private string mIvaAccessorieAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaAcc")]
        public string IvaAccessorieAcquisti
        {
            get { return mIvaAccessorieAcquisti; }
            set
            {
                if (mIvaAccessorieAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaAccessorieAcquisti);
                    mIvaAccessorieAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaAccessorieAcquisti);
                }
            }
        }

        private string mIvaVarieAcquisti;
        [DataMember]
        [Column(Name = "AcqCodIvaVarie")]
        public string IvaVarieAcquisti
        {
            get { return mIvaVarieAcquisti; }
            set
            {
                if (mIvaVarieAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaVarieAcquisti);
                    mIvaVarieAcquisti = value;
                    RaiseNotifyPropertyChanged(() => IvaVarieAcquisti);
                }
            }
        }

        /// <summary>
        /// This maps to AcqCodContoIncasso. Like the sales account, it is free text.
        /// </summary>
        private string mContoIncassoAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoIncasso")]
        public string ContoIncassoAcquisti
        {
            get { return mContoIncassoAcquisti; }
            set
            {
                if (mContoIncassoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIncassoAcquisti);
                    mContoIncassoAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoIncassoAcquisti);
                }
            }
        }

        private string mContoSpeseSpedizioneAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoSped")]
        public string ContoSpeseSpedizioneAcquisti
        {
            get { return mContoSpeseSpedizioneAcquisti; }
            set
            {
                if (mContoSpeseSpedizioneAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoSpeseSpedizioneAcquisti);
                    mContoSpeseSpedizioneAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoSpeseSpedizioneAcquisti);
                }
            }
        }

        private string mContoImballoAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoImballo")]
        public string ContoImballoAcquisti
        {
            get { return mContoImballoAcquisti; }
            set
            {
                if (mContoImballoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoImballoAcquisti);
                    mContoImballoAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoImballoAcquisti);
                }
            }
        }

        /// <summary>
        /// The Acq column AcqCodContoAcc mirrors CodContoAcc on the sales side.
        /// </summary>
        private string mContoAccontoAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoAcc")]
        public string ContoAccontoAcquisti
        {
            get { return mContoAccontoAcquisti; }
            set
            {
                if (mContoAccontoAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoAccontoAcquisti);
                    mContoAccontoAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoAccontoAcquisti);
                }
            }
        }

        private string mContoVarieAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoVarie")]
        public string ContoVarieAcquisti
        {
            get { return mContoVarieAcquisti; }
            set
            {
                if (mContoVarieAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoVarieAcquisti);
                    mContoVarieAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoVarieAcquisti);
                }
            }
        }

        private string mContoOmaggiAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoOmaggi")]
        public string ContoOmaggiAcquisti
        {
            get { return mContoOmaggiAcquisti; }
            set
            {
                if (mContoOmaggiAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoOmaggiAcquisti);
                    mContoOmaggiAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoOmaggiAcquisti);
                }
            }
        }

        private string mContoAbbuoniAcquisti;
        [DataMember]
        [Column(Name = "AcqCodContoAbbuoni")]
        public string ContoAbbuoniAcquisti
        {
            get { return mContoAbbuoniAcquisti; }
            set
            {
                if (mContoAbbuoniAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoAbbuoniAcquisti);
                    mContoAbbuoniAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ContoAbbuoniAcquisti);
                }
            }
        }

        /// <summary>
        /// When this is true, IvaEsente should be filled in, or validation warns.
        /// </summary>
        private bool mAziendaEsente;
        [DataMember]
        [Column(Name = "AziendaEsente")]
        public bool AziendaEsente
        {
            get { return mAziendaEsente; }
            set
            {
                if (mAziendaEsente != value)
                {
                    RaiseNotifyPropertyChanging(() => AziendaEsente);
                    mAziendaEsente = value;
                    RaiseNotifyPropertyChanged(() => AziendaEsente);
                }
            }
        }

        /// <summary>
        /// This code is checked only while AziendaEsente is true. A code set while AziendaEsente is
        /// false raises no message.
        /// </summary>
        private string mIvaEsente;
        [DataMember]
        [Column(Name = "CodIvaEsente")]
        public string IvaEsente
        {
            get { return mIvaEsente; }
            set
            {
                if (mIvaEsente != value)
                {
                    RaiseNotifyPropertyChanging(() => IvaEsente);
                    mIvaEsente = value;
                    RaiseNotifyPropertyChanged(() => IvaEsente);
                }
            }
        }

        /// <summary>
        /// This flag and the later NumerazioneProgressivaMagazzino and NumerazioneProgressivaIva
        /// flags are separate. Setting one does not change the others.
        /// </summary>
        private bool mNumerazioneProgressiva;
        [DataMember]
        [Column(Name = "NumProgressiva")]
        public bool NumerazioneProgressiva
        {
            get { return mNumerazioneProgressiva; }
            set
            {
                if (mNumerazioneProgressiva != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneProgressiva);
                    mNumerazioneProgressiva = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneProgressiva);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag that validation does not read.
        /// </summary>
        private bool mPlafondSuProvvisorie;
        [DataMember]
        [Column(Name = "PlafondSuProvvisorie")]
        public bool PlafondSuProvvisorie
        {
            get { return mPlafondSuProvvisorie; }
            set
            {
                if (mPlafondSuProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging(() => PlafondSuProvvisorie);
                    mPlafondSuProvvisorie = value;
                    RaiseNotifyPropertyChanged(() => PlafondSuProvvisorie);
                }
            }
        }

        /// <summary>
        /// The year-end accounts from here to ContoPerditaEsercizioPrecedente are free strings.
        /// OnIsValid requires none of them.
        /// </summary>
        private string mContoProfittiPerdite;
        [DataMember]
        [Column(Name = "CodContoProfittiPerdite")]
        public string ContoProfittiPerdite
        {
            get { return mContoProfittiPerdite; }
            set
            {
                if (mContoProfittiPerdite != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoProfittiPerdite);
                    mContoProfittiPerdite = value;
                    RaiseNotifyPropertyChanged(() => ContoProfittiPerdite);
                }
            }
        }

        private string mContoBilancioApertura;
        [DataMember]
        [Column(Name = "CodContoBilApertura")]
        public string ContoBilancioApertura
        {
            get { return mContoBilancioApertura; }
            set
            {
                if (mContoBilancioApertura != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoBilancioApertura);
                    mContoBilancioApertura = value;
                    RaiseNotifyPropertyChanged(() => ContoBilancioApertura);
                }
            }
        }

        private string mContoBilancioChiusura;
        [DataMember]
        [Column(Name = "CodContoBilChiusura")]
        public string ContoBilancioChiusura
        {
            get { return mContoBilancioChiusura; }
            set
            {
                if (mContoBilancioChiusura != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoBilancioChiusura);
                    mContoBilancioChiusura = value;
                    RaiseNotifyPropertyChanged(() => ContoBilancioChiusura);
                }
            }
        }

        private string mContoUtile;
        [DataMember]
        [Column(Name = "CodContoUtile")]
        public string ContoUtile
        {
            get { return mContoUtile; }
            set
            {
                if (mContoUtile != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoUtile);
                    mContoUtile = value;
                    RaiseNotifyPropertyChanged(() => ContoUtile);
                }
            }
        }

        private string mContoPerdita;
        [DataMember]
        [Column(Name = "CodContoPerdita")]
        public string ContoPerdita
        {
            get { return mContoPerdita; }
            set
            {
                if (mContoPerdita != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoPerdita);
                    mContoPerdita = value;
                    RaiseNotifyPropertyChanged(() => ContoPerdita);
                }
            }
        }

        /// <summary>
        /// The column drops "Esercizio" and is named CodContoUtilePrecedente. The loss counterpart
        /// uses CodContoPerditaPrecedente.
        /// </summary>
        private string mContoUtileEsercizioPrecedente;
        [DataMember]
        [Column(Name = "CodContoUtilePrecedente")]
        public string ContoUtileEsercizioPrecedente
        {
            get { return mContoUtileEsercizioPrecedente; }
            set
            {
                if (mContoUtileEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoUtileEsercizioPrecedente);
                    mContoUtileEsercizioPrecedente = value;
                    RaiseNotifyPropertyChanged(() => ContoUtileEsercizioPrecedente);
                }
            }
        }

        private string mContoPerditaEsercizioPrecedente;
        [DataMember]
        [Column(Name = "CodContoPerditaPrecedente")]
        public string ContoPerditaEsercizioPrecedente
        {
            get { return mContoPerditaEsercizioPrecedente; }
            set
            {
                if (mContoPerditaEsercizioPrecedente != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoPerditaEsercizioPrecedente);
                    mContoPerditaEsercizioPrecedente = value;
                    RaiseNotifyPropertyChanged(() => ContoPerditaEsercizioPrecedente);
                }
            }
        }

        /// <summary>
        /// When this is true, TipoValorizzazione must be something other than Nessuno, or
        /// validation adds a message.
        /// </summary>
        private bool mValorizzaMagazzino;
        [DataMember]
        [Column(Name = "ValorizzaMagazzino")]
        public bool ValorizzaMagazzino
        {
            get { return mValorizzaMagazzino; }
            set
            {
                if (mValorizzaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(() => ValorizzaMagazzino);
                    mValorizzaMagazzino = value;
                    RaiseNotifyPropertyChanged(() => ValorizzaMagazzino);
                }
            }
        }

        /// <summary>
        /// Validation compares this with TipoValorizzazioneMagazzino.Nessuno only while
        /// ValorizzaMagazzino is true. With the flag off, any value passes.
        /// </summary>
        private TipoValorizzazioneMagazzino mTipoValorizzazione;
        [DataMember]
        [Column(Name = "TipoValorizzazione")]
        public TipoValorizzazioneMagazzino TipoValorizzazione
        {
            get { return mTipoValorizzazione; }
            set
            {
                if (mTipoValorizzazione != value)
                {
                    RaiseNotifyPropertyChanging(() => TipoValorizzazione);
                    mTipoValorizzazione = value;
                    RaiseNotifyPropertyChanged(() => TipoValorizzazione);
                }
            }
        }

        /// <summary>
        /// This is a plain flag that this class does not read.
        /// </summary>
        private bool mGestisceArticoliVarianti;
        [DataMember]
        [Column(Name = "GestisceArticoliVarianti")]
        public bool GestisceArticoliVarianti
        {
            get { return mGestisceArticoliVarianti; }
            set
            {
                if (mGestisceArticoliVarianti != value)
                {
                    RaiseNotifyPropertyChanging(() => GestisceArticoliVarianti);
                    mGestisceArticoliVarianti = value;
                    RaiseNotifyPropertyChanged(() => GestisceArticoliVarianti);
                }
            }
        }

        private string mContoInps;
        [DataMember]
        [Column(Name = "CodContoInps")]
        public string ContoInps
        {
            get { return mContoInps; }
            set
            {
                if (mContoInps != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoInps);
                    mContoInps = value;
                    RaiseNotifyPropertyChanged(() => ContoInps);
                }
            }
        }

        /// <summary>
        /// The column for the company INPS contribution account is just CodContoContributi. The
        /// INAIL one adds "Inail".
        /// </summary>
        private string mContoContributiInpsAzienda;
        [DataMember]
        [Column(Name = "CodContoContributi")]
        public string ContoContributiInpsAzienda
        {
            get { return mContoContributiInpsAzienda; }
            set
            {
                if (mContoContributiInpsAzienda != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoContributiInpsAzienda);
                    mContoContributiInpsAzienda = value;
                    RaiseNotifyPropertyChanged(() => ContoContributiInpsAzienda);
                }
            }
        }

        private string mContoInail;
        [DataMember]
        [Column(Name = "CodContoInail")]
        public string ContoInail
        {
            get { return mContoInail; }
            set
            {
                if (mContoInail != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoInail);
                    mContoInail = value;
                    RaiseNotifyPropertyChanged(() => ContoInail);
                }
            }
        }

        private string mContoContributiInailAzienda;
        [DataMember]
        [Column(Name = "CodContoContributiInail")]
        public string ContoContributiInailAzienda
        {
            get { return mContoContributiInailAzienda; }
            set
            {
                if (mContoContributiInailAzienda != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoContributiInailAzienda);
                    mContoContributiInailAzienda = value;
                    RaiseNotifyPropertyChanged(() => ContoContributiInailAzienda);
                }
            }
        }

        /// <summary>
        /// The column names for this one and ContoDifferenzaCambiPassiva are shortened to
        /// CodContDiffCambi.
        /// </summary>
        private string mContoDifferenzaCambiAttiva;
        [DataMember]
        [Column(Name = "CodContDiffCambiAttiva")]
        public string ContoDifferenzaCambiAttiva
        {
            get { return mContoDifferenzaCambiAttiva; }
            set
            {
                if (mContoDifferenzaCambiAttiva != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoDifferenzaCambiAttiva);
                    mContoDifferenzaCambiAttiva = value;
                    RaiseNotifyPropertyChanged(() => ContoDifferenzaCambiAttiva);
                }
            }
        }

        private string mContoDifferenzaCambiPassiva;
        [DataMember]
        [Column(Name = "CodContDiffCambiPassiva")]
        public string ContoDifferenzaCambiPassiva
        {
            get { return mContoDifferenzaCambiPassiva; }
            set
            {
                if (mContoDifferenzaCambiPassiva != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoDifferenzaCambiPassiva);
                    mContoDifferenzaCambiPassiva = value;
                    RaiseNotifyPropertyChanged(() => ContoDifferenzaCambiPassiva);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag with no validation.
        /// </summary>
        private bool mQuadraImpostaInValuta;
        [DataMember]
        [Column(Name = "QuadraImpostaInValuta")]
        public bool QuadraImpostaInValuta
        {
            get { return mQuadraImpostaInValuta; }
            set
            {
                if (mQuadraImpostaInValuta != value)
                {
                    RaiseNotifyPropertyChanging(() => QuadraImpostaInValuta);
                    mQuadraImpostaInValuta = value;
                    RaiseNotifyPropertyChanged(() => QuadraImpostaInValuta);
                }
            }
        }

        /// <summary>
        /// The percentages from here to LimitePercentualeSpese have no range check. A value such as
        /// 150 or -5 is stored and notified like any other.
        /// </summary>
        private decimal mPercentualeRiduzioneMinima;
        [DataMember]
        [Column(Name = "PercRiduzioneMinima")]
        public decimal PercentualeRiduzioneMinima
        {
            get { return mPercentualeRiduzioneMinima; }
            set
            {
                if (mPercentualeRiduzioneMinima != value)
                {
                    RaiseNotifyPropertyChanging(() => PercentualeRiduzioneMinima);
                    mPercentualeRiduzioneMinima = value;
                    RaiseNotifyPropertyChanged(() => PercentualeRiduzioneMinima);
                }
            }
        }

        private decimal mPercentualeRiduzionePrimoEsercizio;
        [DataMember]
        [Column(Name = "PercRiduzionePrimoEser")]
        public decimal PercentualeRiduzionePrimoEsercizio
        {
            get { return mPercentualeRiduzionePrimoEsercizio; }
            set
            {
                if (mPercentualeRiduzionePrimoEsercizio != value)
                {
                    RaiseNotifyPropertyChanging(() => PercentualeRiduzionePrimoEsercizio);
                    mPercentualeRiduzionePrimoEsercizio = value;
                    RaiseNotifyPropertyChanged(() => PercentualeRiduzionePrimoEsercizio);
                }
            }
        }

        private decimal mPercentualeIncrementoAnticipato;
        [DataMember]
        [Column(Name = "PercIncrementoAnticipato")]
        public decimal PercentualeIncrementoAnticipato
        {
            get { return mPercentualeIncrementoAnticipato; }
            set
            {
                if (mPercentualeIncrementoAnticipato != value)
                {
                    RaiseNotifyPropertyChanging(() => PercentualeIncrementoAnticipato);
                    mPercentualeIncrementoAnticipato = value;
                    RaiseNotifyPropertyChanged(() => PercentualeIncrementoAnticipato);
                }
            }
        }

        /// <summary>
        /// As a short, this accepts values up to 32767. Larger values cannot be assigned without an
        /// explicit cast.
        /// </summary>
        private short mNumeroEserciziAnticipato;
        [DataMember]
        [Column(Name = "NrEserAnticipato")]
        public short NumeroEserciziAnticipato
        {
            get { return mNumeroEserciziAnticipato; }
            set
            {
                if (mNumeroEserciziAnticipato != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroEserciziAnticipato);
                    mNumeroEserciziAnticipato = value;
                    RaiseNotifyPropertyChanged(() => NumeroEserciziAnticipato);
                }
            }
        }

        /// <summary>
        /// This maps to NrEserAntBeniUsati. Nothing relates it to NumeroEserciziAnticipato.
        /// </summary>
        private short mNumeroEserciziAnticipatoBeniUsati;
        [DataMember]
        [Column(Name = "NrEserAntBeniUsati")]
        public short NumeroEserciziAnticipatoBeniUsati
        {
            get { return mNumeroEserciziAnticipatoBeniUsati; }
            set
            {
                if (mNumeroEserciziAnticipatoBeniUsati != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroEserciziAnticipatoBeniUsati);
                    mNumeroEserciziAnticipatoBeniUsati = value;
                    RaiseNotifyPropertyChanged(() => NumeroEserciziAnticipatoBeniUsati);
                }
            }
        }

        private decimal mLimitePercentualeSpese;
        [DataMember]
        [Column(Name = "LimitePercSpese")]
        public decimal LimitePercentualeSpese
        {
            get { return mLimitePercentualeSpese; }
            set
            {
                if (mLimitePercentualeSpese != value)
                {
                    RaiseNotifyPropertyChanging(() => LimitePercentualeSpese);
                    mLimitePercentualeSpese = value;
                    RaiseNotifyPropertyChanged(() => LimitePercentualeSpese);
                }
            }
        }

        /// <summary>
        /// The gain and loss accounts for assets are not validated.
        /// </summary>
        private string mContoPlusvalenze;
        [DataMember]
        [Column(Name = "CodContoPlusvalenze")]
        public string ContoPlusvalenze
        {
            get { return mContoPlusvalenze; }
            set
            {
                if (mContoPlusvalenze != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoPlusvalenze);
                    mContoPlusvalenze = value;
                    RaiseNotifyPropertyChanged(() => ContoPlusvalenze);
                }
            }
        }

        private string mContoMinusvalenze;
        [DataMember]
        [Column(Name = "CodContoMinusvalenze")]
        public string ContoMinusvalenze
        {
            get { return mContoMinusvalenze; }
            set
            {
                if (mContoMinusvalenze != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoMinusvalenze);
                    mContoMinusvalenze = value;
                    RaiseNotifyPropertyChanged(() => ContoMinusvalenze);
                }
            }
        }

        /// <summary>
        /// This maps to column CodContoInsussPassive.
        /// </summary>
        private string mContoInsufficienzePassive;
        [DataMember]
        [Column(Name = "CodContoInsussPassive")]
        public string ContoInsufficienzePassive
        {
            get { return mContoInsufficienzePassive; }
            set
            {
                if (mContoInsufficienzePassive != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoInsufficienzePassive);
                    mContoInsufficienzePassive = value;
                    RaiseNotifyPropertyChanged(() => ContoInsufficienzePassive);
                }
            }
        }

        /// <summary>
        /// This maps to the shortened column ImportoAmmtoImmediato. Any decimal is accepted.
        /// </summary>
        private decimal mImportoAmmortamentoImmediato;
        [DataMember]
        [Column(Name = "ImportoAmmtoImmediato")]
        public decimal ImportoAmmortamentoImmediato
        {
            get { return mImportoAmmortamentoImmediato; }
            set
            {
                if (mImportoAmmortamentoImmediato != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportoAmmortamentoImmediato);
                    mImportoAmmortamentoImmediato = value;
                    RaiseNotifyPropertyChanged(() => ImportoAmmortamentoImmediato);
                }
            }
        }

        /// <summary>
        /// The three credit limits are not compared with each other, so an orders limit above the
        /// overall limit is stored without warning.
        /// </summary>
        private decimal mImportoMassimoFido;
        [DataMember]
        [Column(Name = "ImpMassimoFido")]
        public decimal ImportoMassimoFido
        {
            get { return mImportoMassimoFido; }
            set
            {
                if (mImportoMassimoFido != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportoMassimoFido);
                    mImportoMassimoFido = value;
                    RaiseNotifyPropertyChanged(() => ImportoMassimoFido);
                }
            }
        }

        private decimal mImportoMassimoOrdiniFido;
        [DataMember]
        [Column(Name = "ImpMassimoOrdiniFido")]
        public decimal ImportoMassimoOrdiniFido
        {
            get { return mImportoMassimoOrdiniFido; }
            set
            {
                if (mImportoMassimoOrdiniFido != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportoMassimoOrdiniFido);
                    mImportoMassimoOrdiniFido = value;
                    RaiseNotifyPropertyChanged(() => ImportoMassimoOrdiniFido);
                }
            }
        }

        private decimal mImportoMassimoFattureFido;
        [DataMember]
        [Column(Name = "ImpMassimoFattureFido")]
        public decimal ImportoMassimoFattureFido
        {
            get { return mImportoMassimoFattureFido; }
            set
            {
                if (mImportoMassimoFattureFido != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportoMassimoFattureFido);
                    mImportoMassimoFattureFido = value;
                    RaiseNotifyPropertyChanged(() => ImportoMassimoFattureFido);
                }
            }
        }

        /// <summary>
        /// The Includi...Fido flags map to columns that start with "Si" instead of "Includi". The
        /// column of IncludiDTTSoloSegueFattura is spelled differently.
        /// </summary>
        private bool mIncludiEffettiScadutiFido;
        [DataMember]
        [Column(Name = "SiEffettiScadutiFido")]
        public bool IncludiEffettiScadutiFido
        {
            get { return mIncludiEffettiScadutiFido; }
            set
            {
                if (mIncludiEffettiScadutiFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiEffettiScadutiFido);
                    mIncludiEffettiScadutiFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiEffettiScadutiFido);
                }
            }
        }

        private bool mIncludiEffettiEmessiFido;
        [DataMember]
        [Column(Name = "SiEffettiEmessiFido")]
        public bool IncludiEffettiEmessiFido
        {
            get { return mIncludiEffettiEmessiFido; }
            set
            {
                if (mIncludiEffettiEmessiFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiEffettiEmessiFido);
                    mIncludiEffettiEmessiFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiEffettiEmessiFido);
                }
            }
        }

        private bool mIncludiEffettiDaEmettereFido;
        [DataMember]
        [Column(Name = "SiEffettiDaEmettereFido")]
        public bool IncludiEffettiDaEmettereFido
        {
            get { return mIncludiEffettiDaEmettereFido; }
            set
            {
                if (mIncludiEffettiDaEmettereFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiEffettiDaEmettereFido);
                    mIncludiEffettiDaEmettereFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiEffettiDaEmettereFido);
                }
            }
        }

        /// <summary>
        /// This maps to SiFattureDaRegistrareFido. Each Fido flag is stored independently.
        /// </summary>
        private bool mIncludiFattureDaRegistrareFido;
        [DataMember]
        [Column(Name = "SiFattureDaRegistrareFido")]
        public bool IncludiFattureDaRegistrareFido
        {
            get { return mIncludiFattureDaRegistrareFido; }
            set
            {
                if (mIncludiFattureDaRegistrareFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiFattureDaRegistrareFido);
                    mIncludiFattureDaRegistrareFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiFattureDaRegistrareFido);
                }
            }
        }

        private bool mIncludiDdtDaFatturareFido;
        [DataMember]
        [Column(Name = "SiDdtDaFatturareFido")]
        public bool IncludiDdtDaFatturareFido
        {
            get { return mIncludiDdtDaFatturareFido; }
            set
            {
                if (mIncludiDdtDaFatturareFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiDdtDaFatturareFido);
                    mIncludiDdtDaFatturareFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiDdtDaFatturareFido);
                }
            }
        }

        /// <summary>
        /// This maps to column SIDTTSoloSegueFattura.
        /// </summary>
        private bool mIncludiDTTSoloSegueFattura;
        [DataMember]
        [Column(Name = "SIDTTSoloSegueFattura")]
        public bool IncludiDTTSoloSegueFattura
        {
            get { return mIncludiDTTSoloSegueFattura; }
            set
            {
                if (mIncludiDTTSoloSegueFattura != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiDTTSoloSegueFattura);
                    mIncludiDTTSoloSegueFattura = value;
                    RaiseNotifyPropertyChanged(() => IncludiDTTSoloSegueFattura);
                }
            }
        }

        private bool mIncludiOrdiniDaEvadereFido;
        [DataMember]
        [Column(Name = "SiOrdiniDaEvadereFido")]
        public bool IncludiOrdiniDaEvadereFido
        {
            get { return mIncludiOrdiniDaEvadereFido; }
            set
            {
                if (mIncludiOrdiniDaEvadereFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiOrdiniDaEvadereFido);
                    mIncludiOrdiniDaEvadereFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiOrdiniDaEvadereFido);
                }
            }
        }

        /// <summary>
        /// This maps to SiScopertoRateFido.
        /// </summary>
        private bool mIncludiScopertoRateFido;
        [DataMember]
        [Column(Name = "SiScopertoRateFido")]
        public bool IncludiScopertoRateFido
        {
            get { return mIncludiScopertoRateFido; }
            set
            {
                if (mIncludiScopertoRateFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiScopertoRateFido);
                    mIncludiScopertoRateFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiScopertoRateFido);
                }
            }
        }

        private bool mIncludiEffettiIncassatiARischioFido;
        [DataMember]
        [Column(Name = "SiEffettiIncassatiARischioFido")]
        public bool IncludiEffettiIncassatiARischioFido
        {
            get { return mIncludiEffettiIncassatiARischioFido; }
            set
            {
                if (mIncludiEffettiIncassatiARischioFido != value)
                {
                    RaiseNotifyPropertyChanging(() => IncludiEffettiIncassatiARischioFido);
                    mIncludiEffettiIncassatiARischioFido = value;
                    RaiseNotifyPropertyChanged(() => IncludiEffettiIncassatiARischioFido);
                }
            }
        }

        /// <summary>
        /// The words of the column name are reversed: BloccanteFido.
        /// </summary>
        private bool mFidoBloccante;
        [DataMember]
        [Column(Name = "BloccanteFido")]
        public bool FidoBloccante
        {
            get { return mFidoBloccante; }
            set
            {
                if (mFidoBloccante != value)
                {
                    RaiseNotifyPropertyChanging(() => FidoBloccante);
                    mFidoBloccante = value;
                    RaiseNotifyPropertyChanged(() => FidoBloccante);
                }
            }
        }

        /// <summary>
        /// This maps to column AggValMagDaFR.
        /// </summary>
        private bool mAggiornaValoreMagazzinoDaFattura;
        [DataMember]
        [Column(Name = "AggValMagDaFR")]
        public bool AggiornaValoreMagazzinoDaFattura
        {
            get { return mAggiornaValoreMagazzinoDaFattura; }
            set
            {
                if (mAggiornaValoreMagazzinoDaFattura != value)
                {
                    RaiseNotifyPropertyChanging(() => AggiornaValoreMagazzinoDaFattura);
                    mAggiornaValoreMagazzinoDaFattura = value;
                    RaiseNotifyPropertyChanged(() => AggiornaValoreMagazzinoDaFattura);
                }
            }
        }

        /// <summary>
        /// The Conai account is not required by validation, even when the license check on
        /// RapportoPesoKG applies.
        /// </summary>
        private string mContoConai;
        [DataMember]
        [Column(Name = "CodContoConai")]
        public string ContoConai
        {
            get { return mContoConai; }
            set
            {
                if (mContoConai != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoConai);
                    mContoConai = value;
                    RaiseNotifyPropertyChanged(() => ContoConai);
                }
            }
        }

        /// <summary>
        /// This maps to CodMaterialeConaiDefault and is not validated.
        /// </summary>
        private string mMaterialeConaiDefault;
        [DataMember]
        [Column(Name = "CodMaterialeConaiDefault")]
        public string MaterialeConaiDefault
        {
            get { return mMaterialeConaiDefault; }
            set
            {
                if (mMaterialeConaiDefault != value)
                {
                    RaiseNotifyPropertyChanging(() => MaterialeConaiDefault);
                    mMaterialeConaiDefault = value;
                    RaiseNotifyPropertyChanged(() => MaterialeConaiDefault);
                }
            }
        }

        /// <summary>
        /// This must be non-zero while the ModuloAppaltoServizi module is licensed.
        /// </summary>
        private decimal mRapportoPesoKG;
        [DataMember]
        [Column(Name = "RapportoPesoKG")]
        public decimal RapportoPesoKG
        {
            get { return mRapportoPesoKG; }
            set
            {
                if (mRapportoPesoKG != value)
                {
                    RaiseNotifyPropertyChanging(() => RapportoPesoKG);
                    mRapportoPesoKG = value;
                    RaiseNotifyPropertyChanged(() => RapportoPesoKG);
                }
            }
        }

        /// <summary>
        /// Sales uses the prefix "Ven" here (VenNumeroSconti) and purchases use "Acq". As a short,
        /// the count has no range check.
        /// </summary>
        private short mNumeroScontiVendite;
        [DataMember]
        [Column(Name = "VenNumeroSconti")]
        public short NumeroScontiVendite
        {
            get { return mNumeroScontiVendite; }
            set
            {
                if (mNumeroScontiVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroScontiVendite);
                    mNumeroScontiVendite = value;
                    RaiseNotifyPropertyChanged(() => NumeroScontiVendite);
                }
            }
        }

        private short mNumeroScontiAcquisti;
        [DataMember]
        [Column(Name = "AcqNumeroSconti")]
        public short NumeroScontiAcquisti
        {
            get { return mNumeroScontiAcquisti; }
            set
            {
                if (mNumeroScontiAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroScontiAcquisti);
                    mNumeroScontiAcquisti = value;
                    RaiseNotifyPropertyChanged(() => NumeroScontiAcquisti);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mControlliMagazzinoConferma;
        [DataMember]
        [Column(Name = "ControlliMagazzinoConferma")]
        public bool ControlliMagazzinoConferma
        {
            get { return mControlliMagazzinoConferma; }
            set
            {
                if (mControlliMagazzinoConferma != value)
                {
                    RaiseNotifyPropertyChanging(() => ControlliMagazzinoConferma);
                    mControlliMagazzinoConferma = value;
                    RaiseNotifyPropertyChanged(() => ControlliMagazzinoConferma);
                }
            }
        }

        /// <summary>
        /// This must not be greater than AltriDatiParametriAzienda.PrecisioneQtaMagazzino.
        /// </summary>
        private short mPrecisioneQta;
        [DataMember]
        [Column(Name = "PrecQta")]
        public short PrecisioneQta
        {
            get { return mPrecisioneQta; }
            set
            {
                if (mPrecisioneQta != value)
                {
                    RaiseNotifyPropertyChanging(() => PrecisioneQta);
                    mPrecisioneQta = value;
                    RaiseNotifyPropertyChanged(() => PrecisioneQta);
                }
            }
        }

        /// <summary>
        /// Unlike PrecisioneQta, this precision is not compared with any other value during
        /// validation.
        /// </summary>
        private short mPrecisioneValoriMagazzino;
        [DataMember]
        [Column(Name = "PrecValoriMagazzino")]
        public short PrecisioneValoriMagazzino
        {
            get { return mPrecisioneValoriMagazzino; }
            set
            {
                if (mPrecisioneValoriMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(() => PrecisioneValoriMagazzino);
                    mPrecisioneValoriMagazzino = value;
                    RaiseNotifyPropertyChanged(() => PrecisioneValoriMagazzino);
                }
            }
        }

        /// <summary>
        /// This sets which sample pattern MostraEsempioCodiceMatricolaCespiti shows: UnWord,
        /// DueWord, TreeWord, or any other value.
        /// </summary>
        private TipoGenerazioneMatricola mTipoGestioneMatricolaCespiti;
        [DataMember]
        [Column(Name = "TipoGestMatrCespiti")]
        public TipoGenerazioneMatricola TipoGestioneMatricolaCespiti
        {
            get { return mTipoGestioneMatricolaCespiti; }
            set
            {
                if (mTipoGestioneMatricolaCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => TipoGestioneMatricolaCespiti);
                    mTipoGestioneMatricolaCespiti = value;
                    RaiseNotifyPropertyChanged(() => TipoGestioneMatricolaCespiti);
                }
            }
        }

        /// <summary>
        /// When this is true, the sample serial gets an "S" before the number.
        /// </summary>
        private bool mSiglaMatricolaCespiti;
        [DataMember]
        [Column(Name = "SiglaMatricola")]
        public bool SiglaMatricolaCespiti
        {
            get { return mSiglaMatricolaCespiti; }
            set
            {
                if (mSiglaMatricolaCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => SiglaMatricolaCespiti);
                    mSiglaMatricolaCespiti = value;
                    RaiseNotifyPropertyChanged(() => SiglaMatricolaCespiti);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mCheckDigitBarCodeManuale;
        [DataMember]
        [Column(Name = "CheckDigitBarCodeManuale")]
        public bool CheckDigitBarCodeManuale
        {
            get { return mCheckDigitBarCodeManuale; }
            set
            {
                if (mCheckDigitBarCodeManuale != value)
                {
                    RaiseNotifyPropertyChanging(() => CheckDigitBarCodeManuale);
                    mCheckDigitBarCodeManuale = value;
                    RaiseNotifyPropertyChanged(() => CheckDigitBarCodeManuale);
                }
            }
        }

        /// <summary>
        /// This maps to DismAutomaticaMatr and is not read here.
        /// </summary>
        private bool mDismissioneAutomaticaMatricoleCespiti;
        [DataMember]
        [Column(Name = "DismAutomaticaMatr")]
        public bool DismissioneAutomaticaMatricoleCespiti
        {
            get { return mDismissioneAutomaticaMatricoleCespiti; }
            set
            {
                if (mDismissioneAutomaticaMatricoleCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => DismissioneAutomaticaMatricoleCespiti);
                    mDismissioneAutomaticaMatricoleCespiti = value;
                    RaiseNotifyPropertyChanged(() => DismissioneAutomaticaMatricoleCespiti);
                }
            }
        }

        /// <summary>
        /// This maps to NumMatricoleGenerale. OldNumerazioneMatricoleCespitiGenerale is a separate
        /// auto-property.
        /// </summary>
        private bool mNumerazioneMatricoleCespitiGenerale;
        [DataMember]
        [Column(Name = "NumMatricoleGenerale")]
        public bool NumerazioneMatricoleCespitiGenerale
        {
            get { return mNumerazioneMatricoleCespitiGenerale; }
            set
            {
                if (mNumerazioneMatricoleCespitiGenerale != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneMatricoleCespitiGenerale);
                    mNumerazioneMatricoleCespitiGenerale = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneMatricoleCespitiGenerale);
                }
            }
        }

        /// <summary>
        /// This maps to column UltimoNrSerie. Setting it changes neither
        /// OldUltimoNumeroSerieCespiti nor UltimoNumeroSerieCespitiVisualizzato.
        /// </summary>
        private int mUltimoNumeroSerieCespiti;
        [DataMember]
        [Column(Name = "UltimoNrSerie")]
        public int UltimoNumeroSerieCespiti
        {
            get { return mUltimoNumeroSerieCespiti; }
            set
            {
                if (mUltimoNumeroSerieCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => UltimoNumeroSerieCespiti);
                    mUltimoNumeroSerieCespiti = value;
                    RaiseNotifyPropertyChanged(() => UltimoNumeroSerieCespiti);
                }
            }
        }

        /// <summary>
        /// This limit is an int, while the similar limit for accruals,
        /// NumeroMassimoRigheRegistrazioneRatei, is a short.
        /// </summary>
        private int mNumeroMassimoRigheRegistrazioneCespiti;
        [DataMember]
        [Column(Name = "NrMaxRigheMovimento")]
        public int NumeroMassimoRigheRegistrazioneCespiti
        {
            get { return mNumeroMassimoRigheRegistrazioneCespiti; }
            set
            {
                if (mNumeroMassimoRigheRegistrazioneCespiti != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroMassimoRigheRegistrazioneCespiti);
                    mNumeroMassimoRigheRegistrazioneCespiti = value;
                    RaiseNotifyPropertyChanged(() => NumeroMassimoRigheRegistrazioneCespiti);
                }
            }
        }

        /// <summary>
        /// The three automatic-numbering flags map to columns ending in EFFAuto, INCAuto and
        /// PAGAuto.
        /// </summary>
        private bool mNumerazioneDistinteEffettiAutomatico;
        [DataMember]
        [Column(Name = "FlagNumerazioneDistinteEFFAuto")]
        public bool NumerazioneDistinteEffettiAutomatico
        {
            get { return mNumerazioneDistinteEffettiAutomatico; }
            set
            {
                if (mNumerazioneDistinteEffettiAutomatico != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneDistinteEffettiAutomatico);
                    mNumerazioneDistinteEffettiAutomatico = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneDistinteEffettiAutomatico);
                }
            }
        }

        private bool mNumerazioneDistinteIncassiAutomatico;
        [DataMember]
        [Column(Name = "FlagNumerazioneDistinteINCAuto")]
        public bool NumerazioneDistinteIncassiAutomatico
        {
            get { return mNumerazioneDistinteIncassiAutomatico; }
            set
            {
                if (mNumerazioneDistinteIncassiAutomatico != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneDistinteIncassiAutomatico);
                    mNumerazioneDistinteIncassiAutomatico = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneDistinteIncassiAutomatico);
                }
            }
        }

        private bool mNumerazioneDistintePagamentiAutomatico;
        [DataMember]
        [Column(Name = "FlagNumerazioneDistintePAGAuto")]
        public bool NumerazioneDistintePagamentiAutomatico
        {
            get { return mNumerazioneDistintePagamentiAutomatico; }
            set
            {
                if (mNumerazioneDistintePagamentiAutomatico != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneDistintePagamentiAutomatico);
                    mNumerazioneDistintePagamentiAutomatico = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneDistintePagamentiAutomatico);
                }
            }
        }

        /// <summary>
        /// This stores the default warehouse code as free text. It is not validated.
        /// </summary>
        private string mDepositoDefault;
        [DataMember]
        [Column(Name = "DepositoDefault")]
        public string DepositoDefault
        {
            get { return mDepositoDefault; }
            set
            {
                if (mDepositoDefault != value)
                {
                    RaiseNotifyPropertyChanging(() => DepositoDefault);
                    mDepositoDefault = value;
                    RaiseNotifyPropertyChanged(() => DepositoDefault);
                }
            }
        }

        /// <summary>
        /// This is a short, not an enum, so any number in the short range can be stored.
        /// </summary>
        private short mTipoArticoloDefault;
        [DataMember]
        [Column(Name = "TipoArticoloDefault")]
        public short TipoArticoloDefault
        {
            get { return mTipoArticoloDefault; }
            set
            {
                if (mTipoArticoloDefault != value)
                {
                    RaiseNotifyPropertyChanging(() => TipoArticoloDefault);
                    mTipoArticoloDefault = value;
                    RaiseNotifyPropertyChanged(() => TipoArticoloDefault);
                }
            }
        }

        /// <summary>
        /// The incoming-payment and outgoing-payment flags map to columns ending in INC and PAG.
        /// </summary>
        private bool mUsaContoCassaDefaultIncassi;
        [DataMember]
        [Column(Name = "UsaContoCassaDefaultINC")]
        public bool UsaContoCassaDefaultIncassi
        {
            get { return mUsaContoCassaDefaultIncassi; }
            set
            {
                if (mUsaContoCassaDefaultIncassi != value)
                {
                    RaiseNotifyPropertyChanging(() => UsaContoCassaDefaultIncassi);
                    mUsaContoCassaDefaultIncassi = value;
                    RaiseNotifyPropertyChanged(() => UsaContoCassaDefaultIncassi);
                }
            }
        }

        private bool mUsaContoCassaDefaultPagamenti;
        [DataMember]
        [Column(Name = "UsaContoCassaDefaultPAG")]
        public bool UsaContoCassaDefaultPagamenti
        {
            get { return mUsaContoCassaDefaultPagamenti; }
            set
            {
                if (mUsaContoCassaDefaultPagamenti != value)
                {
                    RaiseNotifyPropertyChanging(() => UsaContoCassaDefaultPagamenti);
                    mUsaContoCassaDefaultPagamenti = value;
                    RaiseNotifyPropertyChanged(() => UsaContoCassaDefaultPagamenti);
                }
            }
        }

        /// <summary>
        /// This holds an id, as the column name DefaultIDTipolPagamentoInsoluto shows, not a count.
        /// </summary>
        private int mDefaultTipologiaPagamentoInsoluto;
        [DataMember]
        [Column(Name = "DefaultIDTipolPagamentoInsoluto")]
        public int DefaultTipologiaPagamentoInsoluto
        {
            get { return mDefaultTipologiaPagamentoInsoluto; }
            set
            {
                if (mDefaultTipologiaPagamentoInsoluto != value)
                {
                    RaiseNotifyPropertyChanging(() => DefaultTipologiaPagamentoInsoluto);
                    mDefaultTipologiaPagamentoInsoluto = value;
                    RaiseNotifyPropertyChanged(() => DefaultTipologiaPagamentoInsoluto);
                }
            }
        }

        /// <summary>
        /// This is independent of NumerazioneProgressiva and NumerazioneProgressivaIva.
        /// </summary>
        private bool mNumerazioneProgressivaMagazzino;
        [DataMember]
        [Column(Name = "NumProgressivaMagazzino")]
        public bool NumerazioneProgressivaMagazzino
        {
            get { return mNumerazioneProgressivaMagazzino; }
            set
            {
                if (mNumerazioneProgressivaMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneProgressivaMagazzino);
                    mNumerazioneProgressivaMagazzino = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneProgressivaMagazzino);
                }
            }
        }

        private bool mNumerazioneProgressivaIva;
        [DataMember]
        [Column(Name = "NumProgressivaIva")]
        public bool NumerazioneProgressivaIva
        {
            get { return mNumerazioneProgressivaIva; }
            set
            {
                if (mNumerazioneProgressivaIva != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneProgressivaIva);
                    mNumerazioneProgressivaIva = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneProgressivaIva);
                }
            }
        }

        /// <summary>
        /// This maps to the shortened column CompetenzaIntraDaDataReg.
        /// </summary>
        private bool mCompetenzaIntrastatDaDataRegistrazione;
        [DataMember]
        [Column(Name = "CompetenzaIntraDaDataReg")]
        public bool CompetenzaIntrastatDaDataRegistrazione
        {
            get { return mCompetenzaIntrastatDaDataRegistrazione; }
            set
            {
                if (mCompetenzaIntrastatDaDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(() => CompetenzaIntrastatDaDataRegistrazione);
                    mCompetenzaIntrastatDaDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(() => CompetenzaIntrastatDaDataRegistrazione);
                }
            }
        }

        /// <summary>
        /// This maps to DefaultDep1PerArticolo.
        /// </summary>
        private bool mDefaultDeposito1PerArticolo;
        [DataMember]
        [Column(Name = "DefaultDep1PerArticolo")]
        public bool DefaultDeposito1PerArticolo
        {
            get { return mDefaultDeposito1PerArticolo; }
            set
            {
                if (mDefaultDeposito1PerArticolo != value)
                {
                    RaiseNotifyPropertyChanging(() => DefaultDeposito1PerArticolo);
                    mDefaultDeposito1PerArticolo = value;
                    RaiseNotifyPropertyChanged(() => DefaultDeposito1PerArticolo);
                }
            }
        }

        /// <summary>
        /// The Bollato name, VAT number and tax code are separate from RagioneSociale, PartitaIva
        /// and CodiceFiscale. This class never copies one into the other.
        /// </summary>
        private string mRagioneSocialeBollato;
        [DataMember]
        [Column(Name = "RagSocBollato")]
        public string RagioneSocialeBollato
        {
            get { return mRagioneSocialeBollato; }
            set
            {
                if (mRagioneSocialeBollato != value)
                {
                    RaiseNotifyPropertyChanging(() => RagioneSocialeBollato);
                    mRagioneSocialeBollato = value;
                    RaiseNotifyPropertyChanged(() => RagioneSocialeBollato);
                }
            }
        }

        private string mPartitaIvaBollato;
        [DataMember]
        [Column(Name = "PartitaIvaBollato")]
        public string PartitaIvaBollato
        {
            get { return mPartitaIvaBollato; }
            set
            {
                if (mPartitaIvaBollato != value)
                {
                    RaiseNotifyPropertyChanging(() => PartitaIvaBollato);
                    mPartitaIvaBollato = value;
                    RaiseNotifyPropertyChanged(() => PartitaIvaBollato);
                }
            }
        }

        private string mCodiceFiscaleBollato;
        [DataMember]
        [Column(Name = "CodiceFiscaleBollato")]
        public string CodiceFiscaleBollato
        {
            get { return mCodiceFiscaleBollato; }
            set
            {
                if (mCodiceFiscaleBollato != value)
                {
                    RaiseNotifyPropertyChanging(() => CodiceFiscaleBollato);
                    mCodiceFiscaleBollato = value;
                    RaiseNotifyPropertyChanged(() => CodiceFiscaleBollato);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag. Nothing here checks how many records have it set.
        /// </summary>
        private bool mPredefinito;
        [DataMember]
        [Column(Name = "Predefinito")]
        public bool Predefinito
        {
            get { return mPredefinito; }
            set
            {
                if (mPredefinito != value)
                {
                    RaiseNotifyPropertyChanging(() => Predefinito);
                    mPredefinito = value;
                    RaiseNotifyPropertyChanged(() => Predefinito);
                }
            }
        }

        /// <summary>
        /// This maps to DateCompAutomatiche and is not read here.
        /// </summary>
        private bool mDateCompetenzaAutomatiche;
        [DataMember]
        [Column(Name = "DateCompAutomatiche")]
        public bool DateCompetenzaAutomatiche
        {
            get { return mDateCompetenzaAutomatiche; }
            set
            {
                if (mDateCompetenzaAutomatiche != value)
                {
                    RaiseNotifyPropertyChanging(() => DateCompetenzaAutomatiche);
                    mDateCompetenzaAutomatiche = value;
                    RaiseNotifyPropertyChanged(() => DateCompetenzaAutomatiche);
                }
            }
        }

        private bool mGestisceGerarchiaArticoli;
        [DataMember]
        [Column(Name = "GestisceGerarchiaArticoli")]
        public bool GestisceGerarchiaArticoli
        {
            get { return mGestisceGerarchiaArticoli; }
            set
            {
                if (mGestisceGerarchiaArticoli != value)
                {
                    RaiseNotifyPropertyChanging(() => GestisceGerarchiaArticoli);
                    mGestisceGerarchiaArticoli = value;
                    RaiseNotifyPropertyChanged(() => GestisceGerarchiaArticoli);
                }
            }
        }

        /// <summary>
        /// No rule here requires SezionaleIvaVenditePerRiepilogoIva when this flag is true.
        /// </summary>
        private bool mRiepilogoIvaInIvaVendite;
        [DataMember]
        [Column(Name = "RiepilogoIvaInIvaVendite")]
        public bool RiepilogoIvaInIvaVendite
        {
            get { return mRiepilogoIvaInIvaVendite; }
            set
            {
                if (mRiepilogoIvaInIvaVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => RiepilogoIvaInIvaVendite);
                    mRiepilogoIvaInIvaVendite = value;
                    RaiseNotifyPropertyChanged(() => RiepilogoIvaInIvaVendite);
                }
            }
        }

        /// <summary>
        /// This maps to SezionaleIvaVenPerRiepilogoIva and is free text.
        /// </summary>
        private string mSezionaleIvaVenditePerRiepilogoIva;
        [DataMember]
        [Column(Name = "SezionaleIvaVenPerRiepilogoIva")]
        public string SezionaleIvaVenditePerRiepilogoIva
        {
            get { return mSezionaleIvaVenditePerRiepilogoIva; }
            set
            {
                if (mSezionaleIvaVenditePerRiepilogoIva != value)
                {
                    RaiseNotifyPropertyChanging(() => SezionaleIvaVenditePerRiepilogoIva);
                    mSezionaleIvaVenditePerRiepilogoIva = value;
                    RaiseNotifyPropertyChanged(() => SezionaleIvaVenditePerRiepilogoIva);
                }
            }
        }

        /// <summary>
        /// The column name is spelled "Dettegliate" and must match the stored column as written.
        /// </summary>
        private bool mRegistrazioniRateiDettagliate;
        [DataMember]
        [Column(Name = "RegistrazioniRateiDettegliate")]
        public bool RegistrazioniRateiDettagliate
        {
            get { return mRegistrazioniRateiDettagliate; }
            set
            {
                if (mRegistrazioniRateiDettagliate != value)
                {
                    RaiseNotifyPropertyChanging(() => RegistrazioniRateiDettagliate);
                    mRegistrazioniRateiDettagliate = value;
                    RaiseNotifyPropertyChanged(() => RegistrazioniRateiDettagliate);
                }
            }
        }

        /// <summary>
        /// As a short, this limit is capped at 32767 by its type.
        /// </summary>
        private short mNumeroMassimoRigheRegistrazioneRatei;
        [DataMember]
        [Column(Name = "NrMaxRigheRegRatei")]
        public short NumeroMassimoRigheRegistrazioneRatei
        {
            get { return mNumeroMassimoRigheRegistrazioneRatei; }
            set
            {
                if (mNumeroMassimoRigheRegistrazioneRatei != value)
                {
                    RaiseNotifyPropertyChanging(() => NumeroMassimoRigheRegistrazioneRatei);
                    mNumeroMassimoRigheRegistrazioneRatei = value;
                    RaiseNotifyPropertyChanged(() => NumeroMassimoRigheRegistrazioneRatei);
                }
            }
        }

        /// <summary>
        /// Unlike RapportoPesoKG, this ratio is never checked for zero during validation.
        /// </summary>
        private decimal mRapportoPesoKGMassaNetta;
        [DataMember]
        [Column(Name = "RapportoPesoKGMassaNetta")]
        public decimal RapportoPesoKGMassaNetta
        {
            get { return mRapportoPesoKGMassaNetta; }
            set
            {
                if (mRapportoPesoKGMassaNetta != value)
                {
                    RaiseNotifyPropertyChanging(() => RapportoPesoKGMassaNetta);
                    mRapportoPesoKGMassaNetta = value;
                    RaiseNotifyPropertyChanged(() => RapportoPesoKGMassaNetta);
                }
            }
        }

        /// <summary>
        /// This holds an id, stored in IdTipolPagamentoEffettoInPN.
        /// </summary>
        private int mTipologiaPagamentoEffettoInPrimaNota;
        [DataMember]
        [Column(Name = "IdTipolPagamentoEffettoInPN")]
        public int TipologiaPagamentoEffettoInPrimaNota
        {
            get { return mTipologiaPagamentoEffettoInPrimaNota; }
            set
            {
                if (mTipologiaPagamentoEffettoInPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging(() => TipologiaPagamentoEffettoInPrimaNota);
                    mTipologiaPagamentoEffettoInPrimaNota = value;
                    RaiseNotifyPropertyChanged(() => TipologiaPagamentoEffettoInPrimaNota);
                }
            }
        }

        /// <summary>
        /// This is a bool despite the "Codice" prefix of its column name.
        /// </summary>
        private bool mNumerazioneInRiferimento;
        [DataMember]
        [Column(Name = "CodiceNumerazioneInRiferimento")]
        public bool NumerazioneInRiferimento
        {
            get { return mNumerazioneInRiferimento; }
            set
            {
                if (mNumerazioneInRiferimento != value)
                {
                    RaiseNotifyPropertyChanging(() => NumerazioneInRiferimento);
                    mNumerazioneInRiferimento = value;
                    RaiseNotifyPropertyChanged(() => NumerazioneInRiferimento);
                }
            }
        }

        /// <summary>
        /// This flag is independent of NumerazioneInRiferimento.
        /// </summary>
        private bool mDataDocumentoInRiferimento;
        [DataMember]
        [Column(Name = "DataDocumentoInRiferimento")]
        public bool DataDocumentoInRiferimento
        {
            get { return mDataDocumentoInRiferimento; }
            set
            {
                if (mDataDocumentoInRiferimento != value)
                {
                    RaiseNotifyPropertyChanging(() => DataDocumentoInRiferimento);
                    mDataDocumentoInRiferimento = value;
                    RaiseNotifyPropertyChanged(() => DataDocumentoInRiferimento);
                }
            }
        }

        /// <summary>
        /// This field is private and not a DataMember, so DataContract serialization does not carry
        /// it.
        /// </summary>
        EstroAF.TextItem mEsempioRif;
        /// <summary>
        /// This class never assigns EsempioRif. A value only arrives from whoever sets the
        /// property.
        /// </summary>
        public EstroAF.TextItem EsempioRif
        {
            get { return mEsempioRif; }
            set
            {
                if (mEsempioRif != value)
                {
                    RaiseNotifyPropertyChanging(() => EsempioRif);
                    mEsempioRif = value;
                    RaiseNotifyPropertyChanged(() => EsempioRif);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mAbilitaGestioneDateValidita;
        [DataMember]
        [Column(Name = "AbilitaGestioneDateValidita")]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaGestioneDateValidita);
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged(() => AbilitaGestioneDateValidita);
                }
            }
        }

        /// <summary>
        /// This is a DataMember with no Column mapping, as is AbilitaDivisaBase below.
        /// </summary>
        private bool mAbilitaMaskConto;
        [DataMember]
        public bool AbilitaMaskConto
        {
            get { return mAbilitaMaskConto; }
            set
            {
                if (mAbilitaMaskConto != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaMaskConto);
                    mAbilitaMaskConto = value;
                    RaiseNotifyPropertyChanged(() => AbilitaMaskConto);
                }
            }
        }

        /// <summary>
        /// Like AbilitaMaskConto, this has no Column attribute and is read nowhere in this class.
        /// </summary>
        private bool mAbilitaDivisaBase;
        [DataMember]
        public bool AbilitaDivisaBase
        {
            get { return mAbilitaDivisaBase; }
            set
            {
                if (mAbilitaDivisaBase != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaDivisaBase);
                    mAbilitaDivisaBase = value;
                    RaiseNotifyPropertyChanged(() => AbilitaDivisaBase);
                }
            }
        }

        /// <summary>
        /// The three assigned-quantity settings are independent. Nothing here forces
        /// AvvertimentoQtaAssegnata on when UtilizzaQtaAssegnata is true.
        /// </summary>
        private bool mUtilizzaQtaAssegnata;
        [DataMember]
        [Column(Name = "UtilizzaQtaAssegnata")]
        public bool UtilizzaQtaAssegnata
        {
            get { return mUtilizzaQtaAssegnata; }
            set
            {
                if (mUtilizzaQtaAssegnata != value)
                {
                    RaiseNotifyPropertyChanging(() => UtilizzaQtaAssegnata);
                    mUtilizzaQtaAssegnata = value;
                    RaiseNotifyPropertyChanged(() => UtilizzaQtaAssegnata);
                }
            }
        }

        private bool mAvvertimentoQtaAssegnata;
        [DataMember]
        [Column(Name = "AvvertimentoQtaAssegnata")]
        public bool AvvertimentoQtaAssegnata
        {
            get { return mAvvertimentoQtaAssegnata; }
            set
            {
                if (mAvvertimentoQtaAssegnata != value)
                {
                    RaiseNotifyPropertyChanging(() => AvvertimentoQtaAssegnata);
                    mAvvertimentoQtaAssegnata = value;
                    RaiseNotifyPropertyChanged(() => AvvertimentoQtaAssegnata);
                }
            }
        }

        /// <summary>
        /// This maps to AvvertimentoQtaAssegnataBloccante; the property name uses "Warning"
        /// instead.
        /// </summary>
        private bool mWarningQtaAssegnataBloccante;
        [DataMember]
        [Column(Name = "AvvertimentoQtaAssegnataBloccante")]
        public bool WarningQtaAssegnataBloccante
        {
            get { return mWarningQtaAssegnataBloccante; }
            set
            {
                if (mWarningQtaAssegnataBloccante != value)
                {
                    RaiseNotifyPropertyChanging(() => WarningQtaAssegnataBloccante);
                    mWarningQtaAssegnataBloccante = value;
                    RaiseNotifyPropertyChanged(() => WarningQtaAssegnataBloccante);
                }
            }
        }

        private bool mConsideraDataPresuntaConsegnaFido;
        [DataMember]
        [Column(Name = "ConsideraDataPresConsFido")]
        public bool ConsideraDataPresuntaConsegnaFido
        {
            get { return mConsideraDataPresuntaConsegnaFido; }
            set
            {
                if (mConsideraDataPresuntaConsegnaFido != value)
                {
                    RaiseNotifyPropertyChanging(() => ConsideraDataPresuntaConsegnaFido);
                    mConsideraDataPresuntaConsegnaFido = value;
                    RaiseNotifyPropertyChanged(() => ConsideraDataPresuntaConsegnaFido);
                }
            }
        }

        /// <summary>
        /// The number of days is an int with no range check. Zero or a negative number is stored as
        /// given.
        /// </summary>
        private int mGiorniDataPresuntaConsegnaFido;
        [DataMember]
        [Column(Name = "GGDataPresConsFido")]
        public int GiorniDataPresuntaConsegnaFido
        {
            get { return mGiorniDataPresuntaConsegnaFido; }
            set
            {
                if (mGiorniDataPresuntaConsegnaFido != value)
                {
                    RaiseNotifyPropertyChanging(() => GiorniDataPresuntaConsegnaFido);
                    mGiorniDataPresuntaConsegnaFido = value;
                    RaiseNotifyPropertyChanged(() => GiorniDataPresuntaConsegnaFido);
                }
            }
        }

        /// <summary>
        /// This maps to CodContoIvaOmaggi and is not validated.
        /// </summary>
        private string mContoIvaOmaggi;
        [DataMember]
        [Column(Name = "CodContoIvaOmaggi")]
        public string ContoIvaOmaggi
        {
            get { return mContoIvaOmaggi; }
            set
            {
                if (mContoIvaOmaggi != value)
                {
                    RaiseNotifyPropertyChanging(() => ContoIvaOmaggi);
                    mContoIvaOmaggi = value;
                    RaiseNotifyPropertyChanged(() => ContoIvaOmaggi);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag. SoloLottiNonEvasi is stored separately.
        /// </summary>
        private bool mCalcolaImpegnatoLotti;
        [DataMember]
        [Column(Name = "CalcolaImpegnatoLotti")]
        public bool CalcolaImpegnatoLotti
        {
            get { return mCalcolaImpegnatoLotti; }
            set
            {
                if (mCalcolaImpegnatoLotti != value)
                {
                    RaiseNotifyPropertyChanging(() => CalcolaImpegnatoLotti);
                    mCalcolaImpegnatoLotti = value;
                    RaiseNotifyPropertyChanged(() => CalcolaImpegnatoLotti);
                }
            }
        }

        private bool mSoloLottiNonEvasi;
        [DataMember]
        [Column(Name = "SoloLottiNonEvasi")]
        public bool SoloLottiNonEvasi
        {
            get { return mSoloLottiNonEvasi; }
            set
            {
                if (mSoloLottiNonEvasi != value)
                {
                    RaiseNotifyPropertyChanging(() => SoloLottiNonEvasi);
                    mSoloLottiNonEvasi = value;
                    RaiseNotifyPropertyChanged(() => SoloLottiNonEvasi);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mCalcolaCostoFIFO;
        [DataMember]
        [Column(Name = "CalcolaCostoFIFO")]
        public bool CalcolaCostoFIFO
        {
            get { return mCalcolaCostoFIFO; }
            set
            {
                if (mCalcolaCostoFIFO != value)
                {
                    RaiseNotifyPropertyChanging(() => CalcolaCostoFIFO);
                    mCalcolaCostoFIFO = value;
                    RaiseNotifyPropertyChanged(() => CalcolaCostoFIFO);
                }
            }
        }

        private bool mEliminaRaggruppamentoUnaRiga;
        [DataMember]
        [Column(Name = "EliminaRaggruppamentoUnaRiga")]
        public bool EliminaRaggruppamentoUnaRiga
        {
            get { return mEliminaRaggruppamentoUnaRiga; }
            set
            {
                if (mEliminaRaggruppamentoUnaRiga != value)
                {
                    RaiseNotifyPropertyChanging(() => EliminaRaggruppamentoUnaRiga);
                    mEliminaRaggruppamentoUnaRiga = value;
                    RaiseNotifyPropertyChanged(() => EliminaRaggruppamentoUnaRiga);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mAbilitaQtaRiga;
        [DataMember]
        [Column(Name = "AbilitaQtaRiga")]
        public bool AbilitaQtaRiga
        {
            get { return mAbilitaQtaRiga; }
            set
            {
                if (mAbilitaQtaRiga != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaQtaRiga);
                    mAbilitaQtaRiga = value;
                    RaiseNotifyPropertyChanged(() => AbilitaQtaRiga);
                }
            }
        }

        /// <summary>
        /// This maps to column NoDataDepCruscottoDaDoc, which shares no wording with the property.
        /// </summary>
        private bool mNoPrecompilazioneCruscottoArticoli;
        [DataMember]
        [Column(Name = "NoDataDepCruscottoDaDoc")]
        public bool NoPrecompilazioneCruscottoArticoli
        {
            get { return mNoPrecompilazioneCruscottoArticoli; }
            set
            {
                if (mNoPrecompilazioneCruscottoArticoli != value)
                {
                    RaiseNotifyPropertyChanging(() => NoPrecompilazioneCruscottoArticoli);
                    mNoPrecompilazioneCruscottoArticoli = value;
                    RaiseNotifyPropertyChanged(() => NoPrecompilazioneCruscottoArticoli);
                }
            }
        }

        /// <summary>
        /// This is a short position value with no range check.
        /// </summary>
        private short mPosizioneQtaDettagli;
        [DataMember]
        [Column(Name = "PosizioneQtaDettagli")]
        public short PosizioneQtaDettagli
        {
            get { return mPosizioneQtaDettagli; }
            set
            {
                if (mPosizioneQtaDettagli != value)
                {
                    RaiseNotifyPropertyChanging(() => PosizioneQtaDettagli);
                    mPosizioneQtaDettagli = value;
                    RaiseNotifyPropertyChanged(() => PosizioneQtaDettagli);
                }
            }
        }

        private bool mVisualizzaMatricola;
        [DataMember]
        [Column(Name = "VisualizzaMatricola")]
        public bool VisualizzaMatricola
        {
            get { return mVisualizzaMatricola; }
            set
            {
                if (mVisualizzaMatricola != value)
                {
                    RaiseNotifyPropertyChanging(() => VisualizzaMatricola);
                    mVisualizzaMatricola = value;
                    RaiseNotifyPropertyChanged(() => VisualizzaMatricola);
                }
            }
        }

        /// <summary>
        /// This flag and the two AperturaAutomaticaDettagli flags further down map to three
        /// separate columns.
        /// </summary>
        private bool mAperturaAutomaticaDettagli;
        [DataMember]
        [Column(Name = "AperturaAutomaticaDettagli")]
        public bool AperturaAutomaticaDettagli
        {
            get { return mAperturaAutomaticaDettagli; }
            set
            {
                if (mAperturaAutomaticaDettagli != value)
                {
                    RaiseNotifyPropertyChanging(() => AperturaAutomaticaDettagli);
                    mAperturaAutomaticaDettagli = value;
                    RaiseNotifyPropertyChanged(() => AperturaAutomaticaDettagli);
                }
            }
        }

        private bool mWarningCancellazioneDettagli;
        [DataMember]
        [Column(Name = "WarningCancellazioneDettagli")]
        public bool WarningCancellazioneDettagli
        {
            get { return mWarningCancellazioneDettagli; }
            set
            {
                if (mWarningCancellazioneDettagli != value)
                {
                    RaiseNotifyPropertyChanging(() => WarningCancellazioneDettagli);
                    mWarningCancellazioneDettagli = value;
                    RaiseNotifyPropertyChanged(() => WarningCancellazioneDettagli);
                }
            }
        }

        /// <summary>
        /// This maps to AbilitaImpPropNote. The purchase-side counterpart uses
        /// AcqAbilitaImpPropNote.
        /// </summary>
        private bool mImportaFlagNoStampaNoteVendite;
        [DataMember]
        [Column(Name = "AbilitaImpPropNote")]
        public bool ImportaFlagNoStampaNoteVendite
        {
            get { return mImportaFlagNoStampaNoteVendite; }
            set
            {
                if (mImportaFlagNoStampaNoteVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportaFlagNoStampaNoteVendite);
                    mImportaFlagNoStampaNoteVendite = value;
                    RaiseNotifyPropertyChanged(() => ImportaFlagNoStampaNoteVendite);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mAbilitaPrenotazione;
        [DataMember]
        [Column(Name = "AbilitaPrenotazione")]
        public bool AbilitaPrenotazione
        {
            get { return mAbilitaPrenotazione; }
            set
            {
                if (mAbilitaPrenotazione != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaPrenotazione);
                    mAbilitaPrenotazione = value;
                    RaiseNotifyPropertyChanged(() => AbilitaPrenotazione);
                }
            }
        }

        private bool mImportaQtaAssegnata;
        [DataMember]
        [Column(Name = "ImportaQtaAssegnata")]
        public bool ImportaQtaAssegnata
        {
            get { return mImportaQtaAssegnata; }
            set
            {
                if (mImportaQtaAssegnata != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportaQtaAssegnata);
                    mImportaQtaAssegnata = value;
                    RaiseNotifyPropertyChanged(() => ImportaQtaAssegnata);
                }
            }
        }

        /// <summary>
        /// The three inventory causal codes are free strings. No rule checks that the load and
        /// unload codes differ.
        /// </summary>
        private string mCausaleTestaMovimentoInventario;
        [DataMember]
        [Column(Name = "CodCauTestaMovInventario")]
        public string CausaleTestaMovimentoInventario
        {
            get { return mCausaleTestaMovimentoInventario; }
            set
            {
                if (mCausaleTestaMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging(() => CausaleTestaMovimentoInventario);
                    mCausaleTestaMovimentoInventario = value;
                    RaiseNotifyPropertyChanged(() => CausaleTestaMovimentoInventario);
                }
            }
        }

        private string mCausaleCaricoRigheMovimentoInventario;
        [DataMember]
        [Column(Name = "CodCauCaricoRigheMovInventario")]
        public string CausaleCaricoRigheMovimentoInventario
        {
            get { return mCausaleCaricoRigheMovimentoInventario; }
            set
            {
                if (mCausaleCaricoRigheMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging(() => CausaleCaricoRigheMovimentoInventario);
                    mCausaleCaricoRigheMovimentoInventario = value;
                    RaiseNotifyPropertyChanged(() => CausaleCaricoRigheMovimentoInventario);
                }
            }
        }

        private string mCausaleScaricoRigheMovimentoInventario;
        [DataMember]
        [Column(Name = "CodCauScaricoRigheMovInventario")]
        public string CausaleScaricoRigheMovimentoInventario
        {
            get { return mCausaleScaricoRigheMovimentoInventario; }
            set
            {
                if (mCausaleScaricoRigheMovimentoInventario != value)
                {
                    RaiseNotifyPropertyChanging(() => CausaleScaricoRigheMovimentoInventario);
                    mCausaleScaricoRigheMovimentoInventario = value;
                    RaiseNotifyPropertyChanged(() => CausaleScaricoRigheMovimentoInventario);
                }
            }
        }

        /// <summary>
        /// This flag is stored on its own. The RDA/RDO check in OnIsValid reads flags on
        /// AltriDatiParametriAzienda, not this one.
        /// </summary>
        private bool mCalcolaPresuntoDisponibile;
        [DataMember]
        [Column(Name = "CalcolaPresuntoDisponibile")]
        public bool CalcolaPresuntoDisponibile
        {
            get { return mCalcolaPresuntoDisponibile; }
            set
            {
                if (mCalcolaPresuntoDisponibile != value)
                {
                    RaiseNotifyPropertyChanging(() => CalcolaPresuntoDisponibile);
                    mCalcolaPresuntoDisponibile = value;
                    RaiseNotifyPropertyChanged(() => CalcolaPresuntoDisponibile);
                }
            }
        }

        private bool mAperturaAutomaticaDettagliArticolo;
        [DataMember]
        [Column(Name = "AperturaAutomaticaDettagliArticolo")]
        public bool AperturaAutomaticaDettagliArticolo
        {
            get { return mAperturaAutomaticaDettagliArticolo; }
            set
            {
                if (mAperturaAutomaticaDettagliArticolo != value)
                {
                    RaiseNotifyPropertyChanging(() => AperturaAutomaticaDettagliArticolo);
                    mAperturaAutomaticaDettagliArticolo = value;
                    RaiseNotifyPropertyChanged(() => AperturaAutomaticaDettagliArticolo);
                }
            }
        }

        private bool mAperturaAutomaticaDettagliQuantita;
        [DataMember]
        [Column(Name = "AperturaAutomaticaDettagliQuantita")]
        public bool AperturaAutomaticaDettagliQuantita
        {
            get { return mAperturaAutomaticaDettagliQuantita; }
            set
            {
                if (mAperturaAutomaticaDettagliQuantita != value)
                {
                    RaiseNotifyPropertyChanging(() => AperturaAutomaticaDettagliQuantita);
                    mAperturaAutomaticaDettagliQuantita = value;
                    RaiseNotifyPropertyChanged(() => AperturaAutomaticaDettagliQuantita);
                }
            }
        }

        /// <summary>
        /// This maps to the purchase column AcqAbilitaImpPropNote.
        /// </summary>
        private bool mImportaFlagNoStampaNoteAcquisti;
        [DataMember]
        [Column(Name = "AcqAbilitaImpPropNote")]
        public bool ImportaFlagNoStampaNoteAcquisti
        {
            get { return mImportaFlagNoStampaNoteAcquisti; }
            set
            {
                if (mImportaFlagNoStampaNoteAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportaFlagNoStampaNoteAcquisti);
                    mImportaFlagNoStampaNoteAcquisti = value;
                    RaiseNotifyPropertyChanged(() => ImportaFlagNoStampaNoteAcquisti);
                }
            }
        }

        /// <summary>
        /// The sales and purchase flags use the columns AbilitaChiusuraRigheNota and
        /// AcqAbilitaChiusuraRigheNota.
        /// </summary>
        private bool mAbilitaChiusuraRigheNotaVendite;
        [DataMember]
        [Column(Name = "AbilitaChiusuraRigheNota")]
        public bool AbilitaChiusuraRigheNotaVendite
        {
            get { return mAbilitaChiusuraRigheNotaVendite; }
            set
            {
                if (mAbilitaChiusuraRigheNotaVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaChiusuraRigheNotaVendite);
                    mAbilitaChiusuraRigheNotaVendite = value;
                    RaiseNotifyPropertyChanged(() => AbilitaChiusuraRigheNotaVendite);
                }
            }
        }

        /// <summary>
        /// This maps to AcqAbilitaChiusuraRigheNota.
        /// </summary>
        private bool mAbilitaChiusuraRigheNotaAcquisti;
        [DataMember]
        [Column(Name = "AcqAbilitaChiusuraRigheNota")]
        public bool AbilitaChiusuraRigheNotaAcquisti
        {
            get { return mAbilitaChiusuraRigheNotaAcquisti; }
            set
            {
                if (mAbilitaChiusuraRigheNotaAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => AbilitaChiusuraRigheNotaAcquisti);
                    mAbilitaChiusuraRigheNotaAcquisti = value;
                    RaiseNotifyPropertyChanged(() => AbilitaChiusuraRigheNotaAcquisti);
                }
            }
        }

        /// <summary>
        /// This maps to the shortened column AbbuonoSegueRotturaCli.
        /// </summary>
        private bool mAbbuonoSegueRotturaCliente;
        [DataMember]
        [Column(Name = "AbbuonoSegueRotturaCli")]
        public bool AbbuonoSegueRotturaCliente
        {
            get { return mAbbuonoSegueRotturaCliente; }
            set
            {
                if (mAbbuonoSegueRotturaCliente != value)
                {
                    RaiseNotifyPropertyChanging(() => AbbuonoSegueRotturaCliente);
                    mAbbuonoSegueRotturaCliente = value;
                    RaiseNotifyPropertyChanged(() => AbbuonoSegueRotturaCliente);
                }
            }
        }

        /// <summary>
        /// The column spells "Incosto" with a lower-case c, unlike the property's "InCosto". The
        /// Column attribute carries the exact spelling.
        /// </summary>
        private bool mNoFiltroDepositoInCostoMedioUltimo;
        [DataMember]
        [Column(Name = "NoFiltroDepositoIncostoMedioUltimo")]
        public bool NoFiltroDepositoInCostoMedioUltimo
        {
            get { return mNoFiltroDepositoInCostoMedioUltimo; }
            set
            {
                if (mNoFiltroDepositoInCostoMedioUltimo != value)
                {
                    RaiseNotifyPropertyChanging(() => NoFiltroDepositoInCostoMedioUltimo);
                    mNoFiltroDepositoInCostoMedioUltimo = value;
                    RaiseNotifyPropertyChanged(() => NoFiltroDepositoInCostoMedioUltimo);
                }
            }
        }

        /// <summary>
        /// This maps to EscludiDepNoFiscali.
        /// </summary>
        private bool mEscludiDepositiNonFiscali;
        [DataMember]
        [Column(Name = "EscludiDepNoFiscali")]
        public bool EscludiDepositiNonFiscali
        {
            get { return mEscludiDepositiNonFiscali; }
            set
            {
                if (mEscludiDepositiNonFiscali != value)
                {
                    RaiseNotifyPropertyChanging(() => EscludiDepositiNonFiscali);
                    mEscludiDepositiNonFiscali = value;
                    RaiseNotifyPropertyChanged(() => EscludiDepositiNonFiscali);
                }
            }
        }

        /// <summary>
        /// This maps to the shortened column ControlliFattoConv.
        /// </summary>
        private bool mControlliEsistenzaFattoreConversione;
        [DataMember]
        [Column(Name = "ControlliFattoConv")]
        public bool ControlliEsistenzaFattoreConversione
        {
            get { return mControlliEsistenzaFattoreConversione; }
            set
            {
                if (mControlliEsistenzaFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging(() => ControlliEsistenzaFattoreConversione);
                    mControlliEsistenzaFattoreConversione = value;
                    RaiseNotifyPropertyChanged(() => ControlliEsistenzaFattoreConversione);
                }
            }
        }

        /// <summary>
        /// This maps to ControlliValUnitRigaMinoreZero.
        /// </summary>
        private bool mControlliValoreUnitarioRigaMinoreZero;
        [DataMember]
        [Column(Name = "ControlliValUnitRigaMinoreZero")]
        public bool ControlliValoreUnitarioRigaMinoreZero
        {
            get { return mControlliValoreUnitarioRigaMinoreZero; }
            set
            {
                if (mControlliValoreUnitarioRigaMinoreZero != value)
                {
                    RaiseNotifyPropertyChanging(() => ControlliValoreUnitarioRigaMinoreZero);
                    mControlliValoreUnitarioRigaMinoreZero = value;
                    RaiseNotifyPropertyChanged(() => ControlliValoreUnitarioRigaMinoreZero);
                }
            }
        }

        /// <summary>
        /// This maps to ControlloCFBloccante. OnIsValid does not read it.
        /// </summary>
        private bool mControlloCodiceFiscaleBloccante;
        [DataMember]
        [Column(Name = "ControlloCFBloccante")]
        public bool ControlloCodiceFiscaleBloccante
        {
            get { return mControlloCodiceFiscaleBloccante; }
            set
            {
                if (mControlloCodiceFiscaleBloccante != value)
                {
                    RaiseNotifyPropertyChanging(() => ControlloCodiceFiscaleBloccante);
                    mControlloCodiceFiscaleBloccante = value;
                    RaiseNotifyPropertyChanged(() => ControlloCodiceFiscaleBloccante);
                }
            }
        }

        private bool mPrecompilaDataTrasporto;
        [DataMember]
        [Column(Name = "PrecompilaDataTrasp")]
        public bool PrecompilaDataTrasporto
        {
            get { return mPrecompilaDataTrasporto; }
            set
            {
                if (mPrecompilaDataTrasporto != value)
                {
                    RaiseNotifyPropertyChanging(() => PrecompilaDataTrasporto);
                    mPrecompilaDataTrasporto = value;
                    RaiseNotifyPropertyChanged(() => PrecompilaDataTrasporto);
                }
            }
        }

        /// <summary>
        /// The sales column has no suffix (NoScontoSuOmaggio), while the purchase column ends in
        /// Acquisti.
        /// </summary>
        private bool mNoScontoSuOmaggioVendite;
        [DataMember]
        [Column(Name = "NoScontoSuOmaggio")]
        public bool NoScontoSuOmaggioVendite
        {
            get { return mNoScontoSuOmaggioVendite; }
            set
            {
                if (mNoScontoSuOmaggioVendite != value)
                {
                    RaiseNotifyPropertyChanging(() => NoScontoSuOmaggioVendite);
                    mNoScontoSuOmaggioVendite = value;
                    RaiseNotifyPropertyChanged(() => NoScontoSuOmaggioVendite);
                }
            }
        }

        private bool mNoScontoSuOmaggioAcquisti;
        [DataMember]
        [Column(Name = "NoScontoSuOmaggioAcquisti")]
        public bool NoScontoSuOmaggioAcquisti
        {
            get { return mNoScontoSuOmaggioAcquisti; }
            set
            {
                if (mNoScontoSuOmaggioAcquisti != value)
                {
                    RaiseNotifyPropertyChanging(() => NoScontoSuOmaggioAcquisti);
                    mNoScontoSuOmaggioAcquisti = value;
                    RaiseNotifyPropertyChanged(() => NoScontoSuOmaggioAcquisti);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mVisualizzaCastellettoIva;
        [DataMember]
        [Column(Name = "VisualizzaCastellettoIva")]
        public bool VisualizzaCastellettoIva
        {
            get { return mVisualizzaCastellettoIva; }
            set
            {
                if (mVisualizzaCastellettoIva != value)
                {
                    RaiseNotifyPropertyChanging(() => VisualizzaCastellettoIva);
                    mVisualizzaCastellettoIva = value;
                    RaiseNotifyPropertyChanged(() => VisualizzaCastellettoIva);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mBudgetDettagliato;
        [DataMember]
        [Column(Name = "BudgetDettagliato")]
        public bool BudgetDettagliato
        {
            get { return mBudgetDettagliato; }
            set
            {
                if (mBudgetDettagliato != value)
                {
                    RaiseNotifyPropertyChanging(() => BudgetDettagliato);
                    mBudgetDettagliato = value;
                    RaiseNotifyPropertyChanged(() => BudgetDettagliato);
                }
            }
        }

        /// <summary>
        /// This is a plain mapped flag.
        /// </summary>
        private bool mImportaNoteCollegate;
        [DataMember]
        [Column(Name = "ImportaNoteCollegate")]
        public bool ImportaNoteCollegate
        {
            get { return mImportaNoteCollegate; }
            set
            {
                if (mImportaNoteCollegate != value)
                {
                    RaiseNotifyPropertyChanging(() => ImportaNoteCollegate);
                    mImportaNoteCollegate = value;
                    RaiseNotifyPropertyChanged(() => ImportaNoteCollegate);
                }
            }
        }

        /// <summary>
        /// An unset filter date stays at DateTime.MinValue.
        /// </summary>
        private DateTime mDataFiltroDocumentiNonChiusi;
        [DataMember]
        [Column(Name = "DataFiltroDocNonChiusi")]
        public DateTime DataFiltroDocumentiNonChiusi
        {
            get { return mDataFiltroDocumentiNonChiusi; }
            set
            {
                if (mDataFiltroDocumentiNonChiusi != value)
                {
                    RaiseNotifyPropertyChanging(() => DataFiltroDocumentiNonChiusi);
                    mDataFiltroDocumentiNonChiusi = value;
                    RaiseNotifyPropertyChanged(() => DataFiltroDocumentiNonChiusi);
                }
            }
        }
        #endregion


        #region Routines

        /// <summary>
        /// Builds the sample asset serial shown to the user from TipoGestioneMatricolaCespiti and
        /// SiglaMatricolaCespiti. Example: with the flag on and DueWord, the result is "Es:
        /// Cespite.Classe.S00001"; with the flag off and UnWord, it is "Es: Cespite.00001".
        /// </summary>
        public void MostraEsempioCodiceMatricolaCespiti()
        {
            // Both branches of the if below assign sigla, so this starting value is not what ends
            // up in the result.
            string sigla = string.Empty;
            // If no case assigned strCodice, it would stay empty. Every branch of the switch,
            // including default, assigns it.
            string strCodice = string.Empty;

            // The flag only adds or leaves out the "S" prefix. The rest of the sample does not
            // depend on it.
            if (SiglaMatricolaCespiti)
            {
                // With the flag on, the sample number becomes "S00001".
                sigla = "S";
            }
            else
            {
                // With the flag off, no prefix is added, so the number follows the last dot
                // directly, as in "Cespite.00001".
                sigla = string.Empty;
            }

            // The sample number is always "00001". It does not use UltimoNumeroSerieCespiti.
            sigla += "00001";

            // Each named case adds one more dotted segment before the number. The default case
            // leaves out the number entirely.
            switch (TipoGestioneMatricolaCespiti)
            {
                case TipoGenerazioneMatricola.Cespite:
                    // Flag off gives "Es: Cespite.00001", and flag on gives "Es: Cespite.S00001".
                    strCodice = "Es: Cespite." + sigla;
                    break;

                case TipoGenerazioneMatricola.CespiteClasse:
                    // Flag off gives "Es: Cespite.Classe.00001".
                    strCodice = "Es: Cespite.Classe." + sigla;
                    break;

                case TipoGenerazioneMatricola.CespiteClasseSottoClasse:
                    // Flag on gives "Es: Cespite.Classe.Sottoclasse.S00001". This is the longest
                    // sample the method builds.
                    strCodice = "Es: Cespite.Classe.Sottoclasse." + sigla;
                    break;

                // Any value not listed above, including an enum number with no name, yields the
                // bare "Es:".
                default:
                    // sigla is not appended here, so SiglaMatricolaCespiti has no visible effect
                    // for these values.
                    strCodice = "Es:";
                    break;
            }

            // The value is assigned through the property setter so that change notifications are
            // raised when the item differs.
            EsempioCodiceMatricolaCespiti = new EstroAF.TextItem(strCodice, -1);
        }

        #endregion

        #region Validazione

        /// <summary>
        /// Adds one message for each broken rule and returns nothing. Callers read the outcome from
        /// messageList.
        /// </summary>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // Turning on warehouse valuation needs a valuation type other than Nessuno. This
            // message and the next one name a property and pass no MessageType, unlike the
            // warnings further down.
            if (ValorizzaMagazzino == true && TipoValorizzazione == TipoValorizzazioneMagazzino.Nessuno)
            {
                // When ValorizzaMagazzino is false, this check is skipped whatever
                // TipoValorizzazione holds. The comparison with true is the same as reading the
                // bool.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare una tipologia di valorizzazione", -1, "TipoValorizzazione"));
            }

            // This is enforced only while the ModuloAppaltoServizi module is licensed. Only an
            // exact zero fails (0m and 0.00m compare equal); any other value, including a negative
            // one, passes.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Conai) == true && RapportoPesoKG == 0)
            {
                // The check runs only when LicenseHelper.IsEnabled returns true for
                // ModuliGestionali.Conai. When it returns false, a zero ratio is accepted with no
                // message.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Il rapporto di Peso del Conai non può essere a zero", -1, "RapportoPesoKG"));
            }

            // IsNullOrEmpty treats a code made only of whitespace as set.
            if (AziendaEsente == true && string.IsNullOrEmpty(IvaEsente))
            {
                // When AziendaEsente is false, nothing is added, even if IvaEsente is empty.
                messageList.Add(new MessageItem("Impostare il Codice Iva Esente", -1, MessageType.Warning));
            }

            // AltriDatiParametriAzienda is read here and in every later check without a null test.
            // It must be loaded before validation runs. Example: PrecisioneQta 3 with a warehouse
            // precision of 2 warns; equal values pass.
            if (AltriDatiParametriAzienda.PrecisioneQtaMagazzino < this.PrecisioneQta)
            {
                // Both values are shorts and are compared exactly. A PrecisioneQta of 0 can fire
                // only if the warehouse precision is negative.
                messageList.Add(new MessageItem("La Precisione della Quantità di Magazzino non può essere inferiore alla Precisione della Quantità", -1, MessageType.Warning));
            }

            // Only 'A', '#' and '.' may appear in the mask, and the test is case-sensitive.
            // "AA.###" passes, while "aa.###" or "AA-###" draws the warning. A null or blank mask
            // is not checked here.
            if (string.IsNullOrWhiteSpace(MaskConto) == false && new Regex("[^A#\\.]").IsMatch(MaskConto))
            {
                // IsMatch stops at the first disallowed character, so one warning covers the whole
                // mask. "aa-##" adds one message, not three.
                messageList.Add(new MessageItem("Impossibile inserire caratteri diversi da A o #", -1, "MaskConto", MessageType.Warning));
            }

            // With CreaAutomaticamentePianoConti false, neither the presence of MaskConto nor the
            // group-code lengths are checked. The character check above still runs on any
            // non-blank mask.
            if (CreaAutomaticamentePianoConti == true)
            {
                // MaskConto must be set whenever CreaAutomaticamentePianoConti is true.
                // A missing mask adds a warning and is then treated as empty. A mask that is
                // only whitespace gets past the character check above but is still used here.
                if (string.IsNullOrEmpty(MaskConto))
                {
                    // The method goes on after this warning. With a null mask and ContoClienti
                    // "01", the length check below also fails, so two warnings appear.
                    messageList.Add(new MessageItem("Impostare la maschera del conto per creare automaticamente il piano dei conti", -1, "MaskConto", MessageType.Warning));
                }
                // Indexes start at zero, so Posizione equals the number of characters before the
                // last dot. A mask that starts with its only dot, such as ".###", gives 0, which
                // no non-blank code can match.
                int Posizione = (MaskConto ?? string.Empty).LastIndexOf(".");
                // A group code must be as long as the mask up to its last dot. With MaskConto
                // "AA.##.###" the last dot is at index 5, so ContoClienti must have exactly 5
                // characters, such as "01.02". A mask with no dot gives -1, and then every
                // non-empty code draws the warning. A blank code is skipped.
                if (string.IsNullOrWhiteSpace(ContoClienti) == false && ContoClienti.Length != Posizione)
                {
                    // Only the length is compared, not the characters. With mask "AA.##.###",
                    // "ABCDE" passes just as "01.02" does, while "01.02.003" (9 characters) warns.
                    messageList.Add(new MessageItem("Per generare il Conto Clienti è necessario impostare un gruppo di ultimo livello", -1, "ContoClienti", MessageType.Warning));
                }
                // This is the same length rule as for ContoClienti, using the same Posizione. Both
                // warnings can appear together.
                if (string.IsNullOrWhiteSpace(ContoFornitori) == false && ContoFornitori.Length != Posizione)
                {
                    // With mask "AA.###", Posizione is 2, so ContoFornitori "04" passes and
                    // "04.001" warns.
                    messageList.Add(new MessageItem("Per generare il Conto Fornitori è necessario impostare un gruppo di ultimo livello", -1, "ContoFornitori", MessageType.Warning));
                }
            }

            // A null collection skips both checks. Each address type may have at most one default
            // row; a second default of the same type warns. Types other than DatiSede and
            // IndirizzoSpedizioneMerce are not limited here.
            if (RigheIndirizziAlternativi != null)
            {
                // Count() walks the whole collection, and the warning needs two or more default
                // rows of this type. One default row passes, and three add a single message.
                if (RigheIndirizziAlternativi.Where(a => a.TipoIndirizzo == Pellarex.Enum.TipoIndirizzo.SedeAmministrativa && a.IndirizzoDefault).Count() > 1)
                {
                    // The message is added once, however many extra default rows there are, and it
                    // names no specific row.
                    messageList.Add(new MessageItem("Impostare al massimo un indirizzo di Tipo Sede Amministrativa di default", -1, MessageType.Warning));
                }

                // Only rows flagged IndirizzoDefault are counted, so any number of non-default
                // shipping rows is allowed.
                if (RigheIndirizziAlternativi.Where(a => a.TipoIndirizzo == Pellarex.Enum.TipoIndirizzo.SpedizioneMerce && a.IndirizzoDefault).Count() > 1)
                {
                    // This is one message no matter how many shipping rows are marked default.
                    messageList.Add(new MessageItem("Impostare al massimo un indirizzo di Tipo Spedizione Merce di default", -1, MessageType.Warning));
                }
            }

            // When active withholding tax applies, both the "to be assessed" account and the
            // "assessed" account are required. Each missing account adds its own warning.
            if (AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva && string.IsNullOrWhiteSpace(AltriDatiParametriAzienda.CodRitenutaAccontoAttivaDaAccertare))
            {
                // nameof keeps only the last member name, so the message names
                // CodRitenutaAccontoAttivaDaAccertare without the AltriDatiParametriAzienda
                // prefix. Here IsNullOrWhiteSpace is used, so a code of spaces counts as missing.
                messageList.Add(new MessageItem("Impostare il conto specifico per le ritenute d'acconto da accertare", -1, nameof(AltriDatiParametriAzienda.CodRitenutaAccontoAttivaDaAccertare), MessageType.Warning));
            }

            // This is checked separately from the previous rule. With
            // SoggettoARitenutaAccontoAttiva true and both codes blank, two warnings are added.
            if (AltriDatiParametriAzienda.SoggettoARitenutaAccontoAttiva && string.IsNullOrWhiteSpace(AltriDatiParametriAzienda.CodRitenutaAccontoAttivaAccertata))
            {
                // The property name passed is CodRitenutaAccontoAttivaAccertata, again without its
                // owner's prefix.
                messageList.Add(new MessageItem("Impostare il conto specifico per le ritenute d'acconto accertata", -1, nameof(AltriDatiParametriAzienda.CodRitenutaAccontoAttivaAccertata), MessageType.Warning));
            }

            // A split-payment company needs both a passive transfer type other than Nessuno and
            // the passive VAT account. Each one is checked on its own.
            if (AltriDatiParametriAzienda.AziendaSplitPayment && AltriDatiParametriAzienda.GestioneSplitPaymentPassivo == TipoGestioneSplitPayment.Nessuna)
            {
                // The passive transfer type is compared with TipoGestioneSplitPayment.Nessuna.
                // While AziendaSplitPayment is false, neither split-payment rule runs.
                messageList.Add(new MessageItem("Impostare il tipo giroconto split payment del ciclo passivo", -1, nameof(AltriDatiParametriAzienda.GestioneSplitPaymentPassivo), MessageType.Warning));
            }

            // A blank or whitespace-only account counts as missing here, because this check uses
            // IsNullOrWhiteSpace.
            if (AltriDatiParametriAzienda.AziendaSplitPayment && string.IsNullOrWhiteSpace(AltriDatiParametriAzienda.ContoDebitoFornitoreSplitPayment))
            {
                // The message names ContoDebitoFornitoreSplitPayment through nameof. The check
                // adds it whatever GestioneSplitPaymentPassivo holds.
                messageList.Add(new MessageItem("Impostare il conto iva split payment del ciclo passivo", -1, nameof(AltriDatiParametriAzienda.ContoDebitoFornitoreSplitPayment), MessageType.Warning));
            }

            // An empty separator is allowed. A non-empty one must pass
            // EntityHelper.CheckPrimaryKey, and its value is passed into the message.
            if (string.IsNullOrWhiteSpace(AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1) == false && EntityHelper.CheckPrimaryKey(AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1) == false)
            {
                // The decision rests entirely on the bool that EntityHelper.CheckPrimaryKey
                // returns for the separator text. The separator is passed in the message's
                // argument array.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Il Primo Separatore della Generazione Codici Articoli contiene caratteri non ammessi", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.GenerazioneArticoliSeparatore1 }));
            }

            // RDA and RDO cannot both count toward the presumed available quantity; at most one
            // may be on.
            if (AltriDatiParametriAzienda.ConsideraRDA && AltriDatiParametriAzienda.ConsideraRDO)
            {
                // The message names ConsideraRDA only, although both flags must be true for it to
                // appear. Either one alone passes.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Non è possibile considerare nel calcolo del presunto disponibile sia Richieste di Acquisto Fornitore sia Richieste di Offerta da Fornitore", -1, nameof(AltriDatiParametriAzienda.ConsideraRDA), Pellarex.EstroAF.MessageType.Warning));
            }

            // These run after the checks above and add to the same list, so their warnings come
            // last. No check stops validation, so every rule that fails adds its own message.
            OnIsValid_RegistrazioniAutomatiche(messageList);
            // OnIsValid_DocFinance reads AltriDatiParametriAzienda too, so it has the same need
            // for that object to be non-null.
            OnIsValid_DocFinance(messageList);

        }

        /// <summary>
        /// Checks the three exchange file names and the exchange folder path held in
        /// AltriDatiParametriAzienda. It only adds warnings and never changes the values.
        /// </summary>
        private void OnIsValid_DocFinance(EstroAF.MessageList messageList)
        {
            // EndsWith here is case-sensitive and uses the current culture, so "anagrafiche.TXT"
            // draws the warning. Blank names are skipped.
            if (String.IsNullOrWhiteSpace(this.AltriDatiParametriAzienda.NomeFileAnagraficheDF) == false && AltriDatiParametriAzienda.NomeFileAnagraficheDF.EndsWith(".txt") == false)
            {
                // "anag.txt" passes, while "anag.csv", "anag" and "anag.txt " with a trailing
                // space each warn, because EndsWith compares the exact end of the string.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file scambio Anagrafiche/Piano dei conti deve terminare con .txt", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileAnagraficheDF }));
            }
            // This applies the same extension rule to the due-dates exchange file. Each file gets
            // its own message.
            if (String.IsNullOrWhiteSpace(this.AltriDatiParametriAzienda.NomeFileScadenziarioDF) == false && AltriDatiParametriAzienda.NomeFileScadenziarioDF.EndsWith(".txt") == false)
            {
                // The name is passed as the message argument, so the warning can show the rejected
                // text.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file scambio Scadenziario deve terminare con .txt", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileScadenziarioDF }));
            }
            // This applies the same extension rule to the imported movements file.
            if (String.IsNullOrWhiteSpace(this.AltriDatiParametriAzienda.NomeFileMovimentiDF) == false && AltriDatiParametriAzienda.NomeFileMovimentiDF.EndsWith(".txt") == false)
            {
                // One name can draw both this warning and the invalid-character warning below.
                // "a/b.csv" draws both.
                messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file Movimenti da importare deve terminare con .txt", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileMovimentiDF }));
            }
            // This test uses IsNullOrEmpty, unlike the extension test above, so a name made only
            // of spaces reaches it. A space is a valid file-name character, so such a name draws
            // no warning here.
            if (String.IsNullOrEmpty(this.AltriDatiParametriAzienda.NomeFileAnagraficheDF) == false)
            {
                // IndexOfAny returns the position of the first reported character, or -1 if there
                // is none. A name such as "dir/anag.txt" fails, because '/' is in
                // GetInvalidFileNameChars on both Windows and Unix-like systems.
                if (this.AltriDatiParametriAzienda.NomeFileAnagraficheDF.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    // At most one warning is added per name, however many bad characters it holds.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file scambio Anagrafiche/Piano dei conti contiene caratteri non consentiti in un nome file", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileAnagraficheDF }));
                }
            }
            // This is the same character check applied to the due-dates file name.
            if (String.IsNullOrEmpty(this.AltriDatiParametriAzienda.NomeFileScadenziarioDF) == false)
            {
                // The set of characters reported by GetInvalidFileNameChars depends on the
                // operating system where validation runs, so the same name may pass on one system
                // and fail on another.
                if (this.AltriDatiParametriAzienda.NomeFileScadenziarioDF.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    // The rejected name is passed as the message argument.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file scambio Scadenziario contiene caratteri non consentiti in un nome file", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileScadenziarioDF }));
                }
            }
            // This is the same character check applied to the movements file name.
            if (String.IsNullOrEmpty(this.AltriDatiParametriAzienda.NomeFileMovimentiDF) == false)
            {
                // A name made only of spaces reaches this test and passes it.
                if (this.AltriDatiParametriAzienda.NomeFileMovimentiDF.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                {
                    // This warning is independent of the extension warning for the same file.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Nome file scambio Movimenti da importare contiene caratteri non consentiti in un nome file", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.NomeFileMovimentiDF }));
                }
            }
            // Only a trailing backslash is rejected. A path ending in '/' passes this check.
            if (String.IsNullOrEmpty(this.AltriDatiParametriAzienda.PathInterscambioDF) == false)
            {
                // "C:\Scambio\" warns and "C:\Scambio" passes. The path is not otherwise checked
                // for invalid characters or existence.
                if (this.AltriDatiParametriAzienda.PathInterscambioDF.EndsWith(@"\"))
                {
                    // The path is passed as the argument, so the message can show the value as
                    // entered.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Il percorso alla cartella di interscambio non può terminare con il carattere '\\'", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { AltriDatiParametriAzienda.PathInterscambioDF }));
                }


            }

        }


        /// <summary>
        /// None of these fields are checked while AbilitaRegAutomatiche is off, even if they are
        /// empty. When it is on, each missing code adds its own warning, so up to nine can appear
        /// at once.
        /// </summary>
        private void OnIsValid_RegistrazioniAutomatiche(Pellarex.EstroAF.MessageList messageList)
        {
            // With the flag off, the method adds nothing and returns, so filled-in but unrelated
            // codes are not looked at either.
            if (this.AbilitaRegAutomatiche == true) // Eseguo i controlli solo se le registrazioni automatiche sono abilitate
            {
                // Controllo per il codice del conto Erario
                if (String.IsNullOrEmpty(this.CodContoErario) == true)
                {
                    // IsNullOrEmpty is used throughout this block, so a code made only of
                    // whitespace counts as filled in. The argument passed with each message is the
                    // empty value itself.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo all'Erario", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoErario }));
                }

                // Controllo per il codice del conto Erario acconto
                if (String.IsNullOrEmpty(this.CodContoErarioAcconto) == true)
                {
                    // Its column, CodContoErarioAcconto, matches the property name, unlike
                    // CodContoErario's CodContoErarioIva. This warning is second in order.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo all'Erario Acconto", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoErarioAcconto }));
                }

                // Controllo per il codice del conto Imposte diverse
                if (String.IsNullOrEmpty(this.CodContoImposteDiverse) == true)
                {
                    // With every code empty, this Imposte Diverse warning is third, after the two
                    // Erario warnings.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo alle Imposte Diverse", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoImposteDiverse }));
                }

                // Controllo per il codice del conto Interessi trimestrali
                if (String.IsNullOrEmpty(this.CodContoInteressi) == true)
                {
                    // Interessi is checked fourth, after Imposte Diverse, although its property is
                    // declared before that one.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo agli Interessi Trimestrali", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoInteressi }));
                }

                // Controllo per il codice del conto Rimborso
                if (String.IsNullOrEmpty(this.CodContoRimborso) == true)
                {
                    // The Rimborso warning is fifth. Like the others, it is independent of the
                    // checks before it.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo al Rimborso", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoRimborso }));
                }

                // Controllo per il codice del conto Credito anno precedente
                if (String.IsNullOrEmpty(this.CodContoCreditoAnnoPrec) == true)
                {
                    // The Credito Anno Precedente warning is sixth in the order the checks run.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Conto relativo al Credito Anno Precedente", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodContoCreditoAnnoPrec }));
                }

                // Controllo per il Sezionale delle registrazioni
                if (String.IsNullOrEmpty(this.SezionaleRegistrazioni) == true)
                {
                    // The sectional code is checked seventh. It is the only non-account string
                    // among the first seven.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stato valorizzato il Sezionale per le registrazioni automatiche", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.SezionaleRegistrazioni }));
                }

                // Controllo per la Proprietà primanota di default
                if (String.IsNullOrEmpty(this.CodProprietaRegistrazioni) == true)
                {
                    // The Proprietà Prima Nota code is checked eighth.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stata compilata la Proprietà Prima Nota di default per le registrazioni automatiche", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CodProprietaRegistrazioni }));
                }

                // Proprietà causale di default
                if (String.IsNullOrEmpty(this.CausaleRegAutomatica) == true)
                {
                    // This is the ninth and last check, on the value stored in column
                    // CausaleRegAutomatiche. When it is empty, its warning is the last one added.
                    messageList.Add(new Pellarex.EstroAF.MessageItem("Non è stata compilata la Causale Prima Nota di default per le registrazioni automatiche", -1, Pellarex.EstroAF.MessageType.Warning, new string[] { this.CausaleRegAutomatica }));
                }
            }
        }

        #endregion
    }
}
