/*
 * Holds the per-company settings for several external integrations as one serializable,
 * column-mapped entity. It covers company identity data, the AGO export parameters and last-export
 * dates, credentials for conservazione sostitutiva and SignBook, and the Tilby and Fluida
 * connection values. Each property wraps a private field; its setter raises the changing
 * notification, stores the value and raises the changed notification, but only when the new value
 * differs from the stored one. Properties with both DataMember and Column are serialized and
 * mapped to a named column, while those with only DataMember are serialized without a column
 * mapping. OnIsValid fills the supplied message list when the AGO fields are filled inconsistently
 * or, with the Fluida module licensed, when the Fluida address or activity type is missing.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;
using Pellarex.Anagrafiche;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Data contract serialization includes only members marked DataMember. The contract namespace
    /// given here becomes part of the serialized names, so changing it breaks compatibility with
    /// data or peers that use the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriIntegrazioniEntity : AbstractCardEntity
    {
        /// <summary>
        /// Every backing field in this class is read and written only through its matching
        /// property, so assigning a field directly would skip both change notifications.
        /// </summary>
        private int mIdParametri;
        private string mRagioneSociale;

        /// <summary>
        /// String fields start as null. The setters' inequality test treats null and an empty
        /// string as different values, so replacing one with the other still raises notifications.
        /// </summary>
        private string mCodiceFiscale;
        private string mRagioneSociale2;
        private string mPartitaIva;

        /// <summary>
        /// AGO export settings. OnIsValid checks CodiceSoggettoAGO, AppRegistrataAGO and
        /// NomeFileAGO together, and it applies no rule to the interchange path or the ledger
        /// account.
        /// </summary>
        private string mCodiceSoggettoAGO;
        private string mAppRegistrataAGO;
        private string mPathInterscambioAGO;
        private string mNomeFileAGO;
        private string mContoContabileAGO;
        /// <summary>
        /// A short, so it holds at most 32767, the same range as its Int16 property.
        /// </summary>
        private short mNrUltimoTrasfAGO;
        /// <summary>
        /// Per-data-set last-export timestamps. Until they are assigned they hold
        /// DateTime.MinValue, the default for the struct.
        /// </summary>
        private DateTime mDataUltimaExpClientiAGO;
        private DateTime mDataUltimaExpFornitoriAGO;
        private DateTime mDataUltimaExpFattureAGO;
        private DateTime mDataUltimaExpCorrispettiviAGO;
        private DateTime mDataUltimaExpPrimeNoteAGO;

        /// <summary>
        /// Each credential has a Visualizzata companion with its own property and no Column
        /// attribute. The two values are stored and notified independently, and nothing in this
        /// class keeps them in sync.
        /// </summary>
        private string mUserNameConservazioneSostitutiva;
        private string mPasswordConservazioneSostitutiva;
        private string mPasswordConservazioneSostitutivaVisualizzata;

        /// <summary>
        /// SignBook settings follow the same credential-plus-Visualizzata pairing as the
        /// conservazione fields above.
        /// </summary>
        private string mCodiceAziendaSignBook;
        private string mUserNameSignBook;
        private string mPasswordSignBook;
        private string mPasswordSignBookVisualizzata;

        #region Tilby

        /// <summary>
        /// The token pairs with a Visualizzata field in the same way as the passwords. Neither that
        /// companion nor IdListinoTilbyOld is column-mapped.
        /// </summary>
        private string mBearerTokenTilby;
        private string mBearerTokenTilbyVisualizzata;
        private int mIdListinoTilby;
        /// <summary>
        /// This class never copies IdListinoTilby into this field, so any comparison between the
        /// two depends on code outside this class setting it.
        /// </summary>
        private int mIdListinoTilbyOld;
        /// <summary>
        /// Exposed through the DepositoTilby property but mapped to the column named CodDepTilby.
        /// </summary>
        private string mDepositoTilby;

        #endregion

        private string mIndirizzoURLFluida;
        private string mCompanyIdFluida;
        /// <summary>
        /// The Visualizzata fields for company id and API key mirror the credential pairing above
        /// and are serialized without a column mapping.
        /// </summary>
        private string mCompanyIdFluidaVisualizzata;
        private string mApiKeyFluida;
        private string mApiKeyFluidaVisualizzata;
        /// <summary>
        /// The date and a separate Int32 for the hour of the last sync are kept apart. This class
        /// neither combines them nor validates either one.
        /// </summary>
        private DateTime mUltimaSincronizzazioneFluida;
        private int mOraUltimaSincronizzazioneFluida;
        /// <summary>
        /// When the Fluida module is licensed, OnIsValid treats the Qualunque member as not set.
        /// </summary>
        private TipoAttivitaFluida mTipoAttivitaFluida;
        private bool mSincronizzaLavorazioniFluida;

        #region Proprietà

        /// <summary>
        /// Shared pattern for every property below: the getter returns the backing field. The
        /// setter compares first and does nothing on an equal value; otherwise it calls
        /// RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged,
        /// passing the property name as a literal string.
        /// </summary>
        [DataMember, Column(Name = "IdParametri")]
        public Int32 IdParametri
        {
            get { return mIdParametri; }
            set
            {
                // The guard prevents redundant notifications. Setting 5 when the field already
                // holds 5 does nothing, while changing 5 to 6 fires both events in order.
                if (mIdParametri != value)
                {
                    // Changing is raised before the store, so listeners still read the old value;
                    // changed is raised after it, so they read the new one. The string must match
                    // the property name, or listeners receive the wrong name.
                    RaiseNotifyPropertyChanging("IdParametri");
                    mIdParametri = value;
                    RaiseNotifyPropertyChanged("IdParametri");
                }
            }
        }

        [DataMember, Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // The string != operator compares content, not reference, so a new instance with
                // the same characters counts as unchanged and raises nothing.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember, Column(Name = "CodiceFiscale")]
        public String CodiceFiscale
        {
            get { return mCodiceFiscale; }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember, Column(Name = "RagioneSociale2")]
        public String RagioneSociale2
        {
            get { return mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember, Column(Name = "PartitaIva")]
        public String PartitaIva
        {
            get { return mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember, Column(Name = "CodiceSoggettoAGO")]
        public String CodiceSoggettoAGO
        {
            get { return mCodiceSoggettoAGO; }
            set
            {
                if (mCodiceSoggettoAGO != value)
                {
                    RaiseNotifyPropertyChanging("CodiceSoggettoAGO");
                    mCodiceSoggettoAGO = value;
                    RaiseNotifyPropertyChanged("CodiceSoggettoAGO");
                }
            }
        }

        [DataMember, Column(Name = "AppRegistrataAGO")]
        public String AppRegistrataAGO
        {
            get { return mAppRegistrataAGO; }
            set
            {
                if (mAppRegistrataAGO != value)
                {
                    RaiseNotifyPropertyChanging("AppRegistrataAGO");
                    mAppRegistrataAGO = value;
                    RaiseNotifyPropertyChanged("AppRegistrataAGO");
                }
            }
        }

        [DataMember, Column(Name = "PathInterscambioAGO")]
        public String PathInterscambioAGO
        {
            get { return mPathInterscambioAGO; }
            set
            {
                if (mPathInterscambioAGO != value)
                {
                    RaiseNotifyPropertyChanging("PathInterscambioAGO");
                    mPathInterscambioAGO = value;
                    RaiseNotifyPropertyChanged("PathInterscambioAGO");
                }
            }
        }

        [DataMember, Column(Name = "NomeFileAGO")]
        public String NomeFileAGO
        {
            get { return mNomeFileAGO; }
            set
            {
                if (mNomeFileAGO != value)
                {
                    RaiseNotifyPropertyChanging("NomeFileAGO");
                    mNomeFileAGO = value;
                    RaiseNotifyPropertyChanged("NomeFileAGO");
                }
            }
        }

        [DataMember, Column(Name = "ContoContabileAGO")]
        public String ContoContabileAGO
        {
            get { return mContoContabileAGO; }
            set
            {
                if (mContoContabileAGO != value)
                {
                    RaiseNotifyPropertyChanging("ContoContabileAGO");
                    mContoContabileAGO = value;
                    RaiseNotifyPropertyChanged("ContoContabileAGO");
                }
            }
        }

        /// <summary>
        /// Typed Int16 like its field, so values above 32767 cannot be assigned without an explicit
        /// cast by the caller.
        /// </summary>
        [DataMember, Column(Name = "NrUltimoTrasfAGO")]
        public Int16 NrUltimoTrasfAGO
        {
            get { return mNrUltimoTrasfAGO; }
            set
            {
                if (mNrUltimoTrasfAGO != value)
                {
                    RaiseNotifyPropertyChanging("NrUltimoTrasfAGO");
                    mNrUltimoTrasfAGO = value;
                    RaiseNotifyPropertyChanged("NrUltimoTrasfAGO");
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only. Assigning the same instant with a different
        /// Kind therefore counts as no change and raises no notification.
        /// </summary>
        [DataMember, Column(Name = "DataUltimaExpClientiAGO")]
        public DateTime DataUltimaExpClientiAGO
        {
            get { return mDataUltimaExpClientiAGO; }
            set
            {
                // The same tick-based comparison applies to each of the other AGO export dates
                // below.
                if (mDataUltimaExpClientiAGO != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpClientiAGO");
                    mDataUltimaExpClientiAGO = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpClientiAGO");
                }
            }
        }

        [DataMember, Column(Name = "DataUltimaExpFornitoriAGO")]
        public DateTime DataUltimaExpFornitoriAGO
        {
            get { return mDataUltimaExpFornitoriAGO; }
            set
            {
                if (mDataUltimaExpFornitoriAGO != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpFornitoriAGO");
                    mDataUltimaExpFornitoriAGO = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpFornitoriAGO");
                }
            }
        }

        [DataMember, Column(Name = "DataUltimaExpFattureAGO")]
        public DateTime DataUltimaExpFattureAGO
        {
            get { return mDataUltimaExpFattureAGO; }
            set
            {
                if (mDataUltimaExpFattureAGO != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpFattureAGO");
                    mDataUltimaExpFattureAGO = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpFattureAGO");
                }
            }
        }

        [DataMember, Column(Name = "DataUltimaExpCorrispettiviAGO")]
        public DateTime DataUltimaExpCorrispettiviAGO
        {
            get { return mDataUltimaExpCorrispettiviAGO; }
            set
            {
                if (mDataUltimaExpCorrispettiviAGO != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpCorrispettiviAGO");
                    mDataUltimaExpCorrispettiviAGO = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpCorrispettiviAGO");
                }
            }
        }

        [DataMember, Column(Name = "DataUltimaExpPrimeNoteAGO")]
        public DateTime DataUltimaExpPrimeNoteAGO
        {
            get { return mDataUltimaExpPrimeNoteAGO; }
            set
            {
                if (mDataUltimaExpPrimeNoteAGO != value)
                {
                    RaiseNotifyPropertyChanging("DataUltimaExpPrimeNoteAGO");
                    mDataUltimaExpPrimeNoteAGO = value;
                    RaiseNotifyPropertyChanged("DataUltimaExpPrimeNoteAGO");
                }
            }
        }

        [DataMember, Column(Name = "UserNameConservazioneSostitutiva")]
        public String UserNameConservazioneSostitutiva
        {
            get { return mUserNameConservazioneSostitutiva; }
            set
            {
                if (mUserNameConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging("UserNameConservazioneSostitutiva");
                    mUserNameConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged("UserNameConservazioneSostitutiva");
                }
            }
        }

        [DataMember, Column(Name = "PasswordConservazioneSostitutiva")]
        public String PasswordConservazioneSostitutiva
        {
            get { return mPasswordConservazioneSostitutiva; }
            set
            {
                if (mPasswordConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging("PasswordConservazioneSostitutiva");
                    mPasswordConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged("PasswordConservazioneSostitutiva");
                }
            }
        }

        /// <summary>
        /// Marked only DataMember, with no Column, so it travels with the serialized entity but is
        /// not column-mapped. It is never derived from PasswordConservazioneSostitutiva inside this
        /// class.
        /// </summary>
        [DataMember]
        public String PasswordConservazioneSostitutivaVisualizzata
        {
            get { return mPasswordConservazioneSostitutivaVisualizzata; }
            set
            {
                if (mPasswordConservazioneSostitutivaVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("PasswordConservazioneSostitutivaVisualizzata");
                    mPasswordConservazioneSostitutivaVisualizzata = value;
                    RaiseNotifyPropertyChanged("PasswordConservazioneSostitutivaVisualizzata");
                }
            }
        }

        [DataMember, Column(Name = "CodiceAziendaSignBook")]
        public String CodiceAziendaSignBook
        {
            get { return mCodiceAziendaSignBook; }
            set
            {
                if (mCodiceAziendaSignBook != value)
                {
                    RaiseNotifyPropertyChanging("CodiceAziendaSignBook");
                    mCodiceAziendaSignBook = value;
                    RaiseNotifyPropertyChanged("CodiceAziendaSignBook");
                }
            }
        }

        [DataMember, Column(Name = "UserNameSignBook")]
        public String UserNameSignBook
        {
            get { return mUserNameSignBook; }
            set
            {
                if (mUserNameSignBook != value)
                {
                    RaiseNotifyPropertyChanging("UserNameSignBook");
                    mUserNameSignBook = value;
                    RaiseNotifyPropertyChanged("UserNameSignBook");
                }
            }
        }

        [DataMember, Column(Name = "PasswordSignBook")]
        public String PasswordSignBook
        {
            get { return mPasswordSignBook; }
            set
            {
                if (mPasswordSignBook != value)
                {
                    RaiseNotifyPropertyChanging("PasswordSignBook");
                    mPasswordSignBook = value;
                    RaiseNotifyPropertyChanged("PasswordSignBook");
                }
            }
        }

        /// <summary>
        /// Serialized without a column mapping and independent of PasswordSignBook within this
        /// class.
        /// </summary>
        [DataMember]
        public String PasswordSignBookVisualizzata
        {
            get { return mPasswordSignBookVisualizzata; }
            set
            {
                if (mPasswordSignBookVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("PasswordSignBookVisualizzata");
                    mPasswordSignBookVisualizzata = value;
                    RaiseNotifyPropertyChanged("PasswordSignBookVisualizzata");
                }
            }
        }

        #region Tilby

        [DataMember, Column(Name = "BearerTokenTilby")]
        public String BearerTokenTilby
        {
            get { return mBearerTokenTilby; }
            set
            {
                if (mBearerTokenTilby != value)
                {
                    RaiseNotifyPropertyChanging("BearerTokenTilby");
                    mBearerTokenTilby = value;
                    RaiseNotifyPropertyChanged("BearerTokenTilby");
                }
            }
        }

        /// <summary>
        /// Like the password companions, it is serialized without a column mapping and is set
        /// separately from BearerTokenTilby.
        /// </summary>
        [DataMember]
        public String BearerTokenTilbyVisualizzata
        {
            get { return mBearerTokenTilbyVisualizzata; }
            set 
            {
                if (mBearerTokenTilbyVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("BearerTokenTilbyVisualizzata");
                    mBearerTokenTilbyVisualizzata = value;
                    RaiseNotifyPropertyChanged("BearerTokenTilbyVisualizzata");
                }
            }
        }

        [DataMember, Column(Name = "IdListinoTilby")]
        public Int32 IdListinoTilby
        {
            get { return mIdListinoTilby; }
            set
            {
                if (mIdListinoTilby != value)
                {
                    RaiseNotifyPropertyChanging("IdListinoTilby");
                    mIdListinoTilby = value;
                    RaiseNotifyPropertyChanged("IdListinoTilby");
                }
            }
        }

        /// <summary>
        /// Serialized without a column mapping. After a serialization round trip it keeps whatever
        /// value the sender held.
        /// </summary>
        [DataMember]
        public Int32 IdListinoTilbyOld
        {
            get { return mIdListinoTilbyOld; }
            set
            {
                if (mIdListinoTilbyOld != value)
                {
                    RaiseNotifyPropertyChanging("IdListinoTilbyOld");
                    mIdListinoTilbyOld = value;
                    RaiseNotifyPropertyChanged("IdListinoTilbyOld");
                }
            }
        }

        /// <summary>
        /// The Column name CodDepTilby differs from the property name, while the notifications use
        /// the name DepositoTilby.
        /// </summary>
        [DataMember, Column(Name = "CodDepTilby")]
        public String DepositoTilby
        {
            get { return mDepositoTilby; }
            set
            {
                if (mDepositoTilby != value)
                {
                    RaiseNotifyPropertyChanging("DepositoTilby");
                    mDepositoTilby = value;
                    RaiseNotifyPropertyChanged("DepositoTilby");
                }
            }
        }

        #endregion

        #region Fluida

        [DataMember, Column(Name = "IndirizzoURLFluida")]
        public String IndirizzoURLFluida
        {
            get { return mIndirizzoURLFluida; }
            set
            {
                if (mIndirizzoURLFluida != value)
                {
                    RaiseNotifyPropertyChanging("IndirizzoURLFluida");
                    mIndirizzoURLFluida = value;
                    RaiseNotifyPropertyChanged("IndirizzoURLFluida");
                }
            }
        }

        [DataMember, Column(Name = "CompanyIdFluida")]
        public String CompanyIdFluida
        {
            get { return mCompanyIdFluida; }
            set
            {
                if (mCompanyIdFluida != value)
                {
                    RaiseNotifyPropertyChanging("CompanyIdFluida");
                    mCompanyIdFluida = value;
                    RaiseNotifyPropertyChanged("CompanyIdFluida");
                }
            }
        }

        [DataMember]
        public String CompanyIdFluidaVisualizzata
        {
            get { return mCompanyIdFluidaVisualizzata; }
            set
            {
                if (mCompanyIdFluidaVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("CompanyIdFluidaVisualizzata");
                    mCompanyIdFluidaVisualizzata = value;
                    RaiseNotifyPropertyChanged("CompanyIdFluidaVisualizzata");
                }
            }
        }

        [DataMember, Column(Name = "ApiKeyFluida")]
        public String ApiKeyFluida
        {
            get { return mApiKeyFluida; }
            set
            {
                if (mApiKeyFluida != value)
                {
                    RaiseNotifyPropertyChanging("ApiKeyFluida");
                    mApiKeyFluida = value;
                    RaiseNotifyPropertyChanged("ApiKeyFluida");
                }
            }
        }

        [DataMember]
        public String ApiKeyFluidaVisualizzata
        {
            get { return mApiKeyFluidaVisualizzata; }
            set
            {
                if (mApiKeyFluidaVisualizzata != value)
                {
                    RaiseNotifyPropertyChanging("ApiKeyFluidaVisualizzata");
                    mApiKeyFluidaVisualizzata = value;
                    RaiseNotifyPropertyChanged("ApiKeyFluidaVisualizzata");
                }
            }
        }

        /// <summary>
        /// The date of the last Fluida sync. The matching hour is held separately in
        /// OraUltimaSincronizzazioneFluida.
        /// </summary>
        [DataMember, Column(Name = "UltimaSincronizzazioneFluida")]
        public DateTime UltimaSincronizzazioneFluida
        {
            get { return mUltimaSincronizzazioneFluida; }
            set
            {
                if (mUltimaSincronizzazioneFluida != value)
                {
                    RaiseNotifyPropertyChanging("UltimaSincronizzazioneFluida");
                    mUltimaSincronizzazioneFluida = value;
                    RaiseNotifyPropertyChanged("UltimaSincronizzazioneFluida");
                }
            }
        }

        /// <summary>
        /// A plain Int32 with no range check in this class, so any integer is accepted.
        /// </summary>
        [DataMember, Column(Name = "OraUltimaSincronizzazioneFluida")]
        public Int32 OraUltimaSincronizzazioneFluida
        {
            get { return mOraUltimaSincronizzazioneFluida; }
            set
            {
                if (mOraUltimaSincronizzazioneFluida != value)
                {
                    RaiseNotifyPropertyChanging("OraUltimaSincronizzazioneFluida");
                    mOraUltimaSincronizzazioneFluida = value;
                    RaiseNotifyPropertyChanged("OraUltimaSincronizzazioneFluida");
                }
            }
        }

        /// <summary>
        /// The property shares its type's name. Inside this class, TipoAttivitaFluida.Qualunque
        /// therefore resolves to the enum member through the C# rule for a member named like its
        /// type.
        /// </summary>
        [DataMember, Column(Name = "TipoAttivitaFluida")]
        public TipoAttivitaFluida TipoAttivitaFluida
        {
            get { return mTipoAttivitaFluida; }
            set
            {
                if (mTipoAttivitaFluida != value)
                {
                    RaiseNotifyPropertyChanging("TipoAttivitaFluida");
                    mTipoAttivitaFluida = value;
                    RaiseNotifyPropertyChanged("TipoAttivitaFluida");
                }
            }
        }

        /// <summary>
        /// Serialized without a column mapping, unlike the other Fluida settings.
        /// </summary>
        [DataMember]
        public bool SincronizzaLavorazioniFluida
        {
            get { return mSincronizzaLavorazioniFluida; }
            set
            {
                if (mSincronizzaLavorazioniFluida != value)
                {
                    RaiseNotifyPropertyChanging("SincronizzaLavorazioniFluida");
                    mSincronizzaLavorazioniFluida = value;
                    RaiseNotifyPropertyChanged("SincronizzaLavorazioniFluida");
                }
            }
        }

        #endregion

        #endregion

        #region OnIsValid
        /// <summary>
        /// Adds one MessageItem per problem found and returns nothing, so the caller judges
        /// validity from the list contents. The AGO rules run first, then the Fluida rules, and
        /// both groups can add messages in the same call.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Comparing the two IsNullOrEmpty results flags the case where exactly one field is
            // filled. With Codice set and App empty the test is false != true, so the message is
            // added. When both are filled or both empty, this branch adds nothing.
            if (string.IsNullOrEmpty(CodiceSoggettoAGO) != string.IsNullOrEmpty(AppRegistrataAGO))
            {
                // The trailing arguments are the two current field values, not their names. Every
                // message in this method passes -1 as the second argument.
                messageList.Add(new MessageItem("I campi Codice Soggetto e Applicazione Registrata devono essere entrambi compilati o vuoti", -1, CodiceSoggettoAGO, AppRegistrataAGO));
            }
            else if (!string.IsNullOrEmpty(CodiceSoggettoAGO) && !string.IsNullOrEmpty(AppRegistrataAGO) && string.IsNullOrEmpty(NomeFileAGO))
            {
                // Reached only when both fields are filled or both are empty, and added only when
                // both are filled and NomeFileAGO is empty. IsNullOrEmpty is used for all three,
                // so a value made of spaces counts as filled.
                messageList.Add(new MessageItem("Il campo Nome file di scambio deve essere compilato", -1, NomeFileAGO));
            }

            #region Controlli modalità Fluida
            // The Fluida rules apply only when the license check reports the module enabled.
            // Otherwise empty Fluida fields pass validation.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Fluida))
            {
                // IsNullOrWhiteSpace, unlike the AGO checks, also rejects a value made only of
                // spaces. The format of the address is not checked.
                if (string.IsNullOrWhiteSpace(IndirizzoURLFluida))
                {
                    // Here the trailing argument is the property name as a string rather than the
                    // field's value.
                    messageList.Add(new MessageItem("Il campo Indirizzo URL di Fluida deve essere valorizzato, utilizzare l'indirizzo 'https://api.fluida.io/' se in produzione", -1, "IndirizzoURLFluida"));
                }

                // The two Fluida checks are independent, so both messages can be added in the same
                // call.
                if (TipoAttivitaFluida == TipoAttivitaFluida.Qualunque)
                {
                    // As with the URL message, the property name is passed instead of the current
                    // value.
                    messageList.Add(new MessageItem("Il campo Tipo Attività di Fluida deve essere valorizzato", -1, "TipoAttivitaFluida"));
                }
            }
            #endregion
        }
        #endregion
    }
}
