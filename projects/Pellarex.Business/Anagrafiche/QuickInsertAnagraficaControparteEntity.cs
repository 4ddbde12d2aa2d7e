/*
 * Holds the data for a quick entry of one counterparty record: company names, tax codes, address,
 * phone and mail contacts, and deposit codes, plus the IQuickInsertResult members. Every data
 * property uses the same setter. When the new value differs, it raises a changing notification
 * with nameof the property, stores the value, then raises a changed notification. The class has no
 * other logic: OnIsValid is empty, and limits on the fields appear only as Required, StringLen and
 * Column attributes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    public class QuickInsertAnagraficaControparteEntity : AbstractModalEntity, IQuickInsertResult
    {
        /// <summary>
        /// There is one backing field per notifying property. Until a setter runs, each holds null,
        /// 0, false or the enum's zero value.
        /// </summary>
        string mTemplateName;
        int mIdAnagrafica;
        TipoAnagrafica mTipoAnagrafica;
        string mRagioneSociale;
        string mRagioneSociale2;
        string mPartitaIva;
        string mCodiceFiscale;
        string mIndirizzo;
        string mCap;
        string mCitta;
        string mProvincia;
        string mNazione;
        string mTelefono;
        string mTelefono2;
        bool mUtilizzaFormattazioneCampiTelefonici;
        string mPortatile;
        string mFax;
        string mInternet;
        string mE_mail;
        string mE_mailPec;
        string mE_mailPecFatturazioneEl;
        bool mEscludiDaInvioMail;
        bool mTerzista;
        string mDepositoTerzista;
        string mDepositoAzienda;

        /// <summary>
        /// The override is empty and does not call base.OnIsValid, so this override itself reports
        /// nothing for required or length-limited fields.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        [DataMember]
        public string TemplateName
        {
            get
            {
                return mTemplateName;
            }
            set
            {
                // Assigning TemplateName the value it already holds raises no events. Changing it
                // from "A" to "B" raises changing, stores "B", then raises changed, and listeners
                // rely on that order.
                if (mTemplateName != value)
                {
                    // nameof keeps the notified name in step with the property when it is renamed,
                    // unlike the string literals in InformazioniAggiuntiveRubricaAziendaleEntity.
                    RaiseNotifyPropertyChanging(nameof(TemplateName));
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged(nameof(TemplateName));
                }
            }
        }

        [DataMember]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // The field starts at 0, so assigning 0 to a new entity raises no notification.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                // Enum values are compared by their underlying number, so assigning the enum's
                // zero value to a fresh entity raises nothing.
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoAnagrafica));
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(TipoAnagrafica));
                }
            }
        }

        /// <summary>
        /// RagioneSociale is the only property here marked Required, and its StringLen of 80 is the
        /// largest limit declared in the class.
        /// </summary>
        [DataMember, Required, StringLen(80)]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale));
                }
            }
        }

        /// <summary>
        /// TemplateName, IdAnagrafica, TipoAnagrafica, RagioneSociale and RagioneSociale2 have no
        /// Column attribute, while every property from PartitaIva to DepositoAzienda has one.
        /// </summary>
        [DataMember]
        public string RagioneSociale2
        {
            get
            {
                return mRagioneSociale2;
            }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RagioneSociale2));
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged(nameof(RagioneSociale2));
                }
            }
        }

        /// <summary>
        /// Only PartitaIva, CodiceFiscale, Indirizzo, Cap, Citta, Provincia, E_mail and
        /// RagioneSociale declare StringLen: 11, 16, 60, 10, 60, 3, 60 and 80. The other string
        /// properties declare no length.
        /// </summary>
        [DataMember, Column(Name = "PartitaIva"), StringLen(11)]
        public string PartitaIva
        {
            get
            {
                return mPartitaIva;
            }
            set
            {
                if (mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(PartitaIva));
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged(nameof(PartitaIva));
                }
            }
        }

        [DataMember, Column(Name = "CodiceFiscale"), StringLen(16)]
        public string CodiceFiscale
        {
            get
            {
                return mCodiceFiscale;
            }
            set
            {
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodiceFiscale));
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged(nameof(CodiceFiscale));
                }
            }
        }

        [DataMember, Column(Name = "Indirizzo"), StringLen(60)]
        public string Indirizzo
        {
            get
            {
                return mIndirizzo;
            }
            set
            {
                if (mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Indirizzo));
                    mIndirizzo = value;
                    RaiseNotifyPropertyChanged(nameof(Indirizzo));
                }
            }
        }

        [DataMember, Column(Name = "Cap"), StringLen(10)]
        public string Cap
        {
            get
            {
                return mCap;
            }
            set
            {
                if (mCap != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Cap));
                    mCap = value;
                    RaiseNotifyPropertyChanged(nameof(Cap));
                }
            }
        }

        [DataMember, Column(Name = "Citta"), StringLen(60)]
        public string Citta
        {
            get
            {
                return mCitta;
            }
            set
            {
                if (mCitta != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Citta));
                    mCitta = value;
                    RaiseNotifyPropertyChanged(nameof(Citta));
                }
            }
        }

        [DataMember, Column(Name = "Provincia"), StringLen(3)]
        public string Provincia
        {
            get
            {
                return mProvincia;
            }
            set
            {
                if (mProvincia != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Provincia));
                    mProvincia = value;
                    RaiseNotifyPropertyChanged(nameof(Provincia));
                }
            }
        }

        /// <summary>
        /// The Column name CodNazione differs from the property name Nazione. Renaming the property
        /// leaves the Column name as it is.
        /// </summary>
        [DataMember, Column(Name = "CodNazione")]
        public string Nazione
        {
            get
            {
                return mNazione;
            }
            set
            {
                if (mNazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Nazione));
                    mNazione = value;
                    RaiseNotifyPropertyChanged(nameof(Nazione));
                }
            }
        }

        [DataMember, Column(Name = "Telefono")]
        public string Telefono
        {
            get
            {
                return mTelefono;
            }
            set
            {
                if (mTelefono != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Telefono));
                    mTelefono = value;
                    RaiseNotifyPropertyChanged(nameof(Telefono));
                }
            }
        }

        [DataMember, Column(Name = "Telefono2")]
        public string Telefono2
        {
            get
            {
                return mTelefono2;
            }
            set
            {
                if (mTelefono2 != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Telefono2));
                    mTelefono2 = value;
                    RaiseNotifyPropertyChanged(nameof(Telefono2));
                }
            }
        }

        /// <summary>
        /// This flag is stored next to the phone fields, but nothing in this class formats
        /// Telefono, Telefono2, Portatile or Fax with it.
        /// </summary>
        [DataMember, Column(Name = "UtilizzaFormattazioneCampiTelefonici")]
        public bool UtilizzaFormattazioneCampiTelefonici
        {
            get
            {
                return mUtilizzaFormattazioneCampiTelefonici;
            }
            set
            {
                // Going from false to true raises each event once, and assigning true again raises
                // none.
                if (mUtilizzaFormattazioneCampiTelefonici != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UtilizzaFormattazioneCampiTelefonici));
                    mUtilizzaFormattazioneCampiTelefonici = value;
                    RaiseNotifyPropertyChanged(nameof(UtilizzaFormattazioneCampiTelefonici));
                }
            }
        }

        [DataMember, Column(Name = "Portatile")]
        public string Portatile
        {
            get
            {
                return mPortatile;
            }
            set
            {
                if (mPortatile != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Portatile));
                    mPortatile = value;
                    RaiseNotifyPropertyChanged(nameof(Portatile));
                }
            }
        }

        [DataMember, Column(Name = "Fax")]
        public string Fax
        {
            get
            {
                return mFax;
            }
            set
            {
                if (mFax != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Fax));
                    mFax = value;
                    RaiseNotifyPropertyChanged(nameof(Fax));
                }
            }
        }

        [DataMember, Column(Name = "Internet")]
        public string Internet
        {
            get
            {
                return mInternet;
            }
            set
            {
                if (mInternet != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Internet));
                    mInternet = value;
                    RaiseNotifyPropertyChanged(nameof(Internet));
                }
            }
        }

        [DataMember, Column(Name = "E_mail"), StringLen(60)]
        public string E_mail
        {
            get
            {
                return mE_mail;
            }
            set
            {
                if (mE_mail != value)
                {
                    RaiseNotifyPropertyChanging(nameof(E_mail));
                    mE_mail = value;
                    RaiseNotifyPropertyChanged(nameof(E_mail));
                }
            }
        }

        [DataMember, Column(Name = "E_mailPec")]
        public string E_mailPec
        {
            get
            {
                return mE_mailPec;
            }
            set
            {
                if (mE_mailPec != value)
                {
                    RaiseNotifyPropertyChanging(nameof(E_mailPec));
                    mE_mailPec = value;
                    RaiseNotifyPropertyChanged(nameof(E_mailPec));
                }
            }
        }

        /// <summary>
        /// The Column name EmailPecFatturazioneEl has no underscore, unlike the property name
        /// E_mailPecFatturazioneEl, so a search by one name will not find the other.
        /// </summary>
        [DataMember, Column(Name = "EmailPecFatturazioneEl")]
        public string E_mailPecFatturazioneEl
        {
            get
            {
                return mE_mailPecFatturazioneEl;
            }
            set
            {
                if (mE_mailPecFatturazioneEl != value)
                {
                    RaiseNotifyPropertyChanging(nameof(E_mailPecFatturazioneEl));
                    mE_mailPecFatturazioneEl = value;
                    RaiseNotifyPropertyChanged(nameof(E_mailPecFatturazioneEl));
                }
            }
        }

        [DataMember, Column(Name = "EscludiDaInvioMail")]
        public bool EscludiDaInvioMail
        {
            get
            {
                return mEscludiDaInvioMail;
            }
            set
            {
                if (mEscludiDaInvioMail != value)
                {
                    RaiseNotifyPropertyChanging(nameof(EscludiDaInvioMail));
                    mEscludiDaInvioMail = value;
                    RaiseNotifyPropertyChanged(nameof(EscludiDaInvioMail));
                }
            }
        }

        /// <summary>
        /// Nothing here ties Terzista to DepositoTerzista or DepositoAzienda, so either deposit
        /// code can be set whatever the flag holds.
        /// </summary>
        [DataMember, Column(Name = "Terzista")]
        public bool Terzista
        {
            get
            {
                return mTerzista;
            }
            set
            {
                if (mTerzista != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Terzista));
                    mTerzista = value;
                    RaiseNotifyPropertyChanged(nameof(Terzista));
                }
            }
        }

        /// <summary>
        /// The Column name CodDepTerzista differs from the property name DepositoTerzista, just as
        /// CodDepAzienda differs from DepositoAzienda below.
        /// </summary>
        [DataMember, Column(Name = "CodDepTerzista")]
        public string DepositoTerzista
        {
            get
            {
                return mDepositoTerzista;
            }
            set
            {
                if (mDepositoTerzista != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DepositoTerzista));
                    mDepositoTerzista = value;
                    RaiseNotifyPropertyChanged(nameof(DepositoTerzista));
                }
            }
        }

        [DataMember, Column(Name = "CodDepAzienda")]
        public string DepositoAzienda
        {
            get
            {
                return mDepositoAzienda;
            }
            set
            {
                if (mDepositoAzienda != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DepositoAzienda));
                    mDepositoAzienda = value;
                    RaiseNotifyPropertyChanged(nameof(DepositoAzienda));
                }
            }
        }

        /// <summary>
        /// PkValue, EditValue and LabelValue are plain auto-properties with no notification,
        /// DataMember or Column, and nothing in this class assigns them.
        /// </summary>
        public object PkValue { get; set; }

        public string EditValue { get; set; }

        public string LabelValue { get; set; }

        /// <summary>
        /// IsReadOnly has DataMember but no backing field or notification. No setter in this class
        /// checks it, so every property can still be assigned while it is true.
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }
    }
}
