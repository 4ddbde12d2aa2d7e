/*
 * Modal entity that carries a TipoAnagrafica, an IdAnagrafica, two company-name lines, partita
 * IVA, codice fiscale and a validity-date flag, each with change notifications. String lengths are
 * declared through StringLen attributes derived from one constant, and the class itself performs
 * no validation.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// DataContract has no namespace argument, so the serializer uses its default contract
    /// namespace instead of the explicit one set on the parameter entities.
    /// </summary>
    [DataContract()]
    public class TrasformazioneLeadsEntity : AbstractModalEntity
    {
        /// <summary>
        /// All length limits derive from this value: RagioneSociale and RagioneSociale2 get 10 * 8
        /// = 80, PartitaIva gets 10 + 1 = 11, and CodiceFiscale gets 10 * 2 - 4 = 16. Changing the
        /// constant moves all four together.
        /// </summary>
        private const int LUNGHEZZA_CAMPO = 10;

        #region Metodi

        /// <summary>
        /// Adds no messages and does not call the base OnIsValid. The StringLen limits are only
        /// declared on the properties and are not checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion

        #region Proprietà

        private TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        ///   TipoAnagrafica
        /// </summary>
        [DataMember()]
        public TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return mTipoAnagrafica;
            }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        private int mIdAnagrafica;

        /// <summary>
        ///   IdAnagrafica
        /// </summary>
        [DataMember()]
        public int IdAnagrafica
        {
            get
            {
                return mIdAnagrafica;
            }
            set
            {
                // IdAnagrafica starts at 0, and nothing here requires a positive value.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        private string mRagioneSociale;

        /// <summary>
        ///   RagioneSociale
        /// </summary>
        [DataMember()]
        [StringLen(LUNGHEZZA_CAMPO * 8)]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                // String != compares contents, so reassigning an equal string raises no
                // notification. A value longer than 80 characters is still stored, since the
                // setter does not look at StringLen.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        private string mRagioneSociale2;

        /// <summary>
        ///   RagioneSociale2
        /// </summary>
        [DataMember()]
        [StringLen(LUNGHEZZA_CAMPO * 8)]
        public string RagioneSociale2
        {
            get
            {
                return mRagioneSociale2;
            }
            set
            {
                // RagioneSociale2 is independent of RagioneSociale and may stay null while the
                // first is set.
                if (mRagioneSociale2 != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale2");
                    mRagioneSociale2 = value;
                    RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        private string mPartitaIva;

        /// <summary>
        ///   PartitaIva
        /// </summary>
        [DataMember()]
        [StringLen(LUNGHEZZA_CAMPO + 1)]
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
                    RaiseNotifyPropertyChanging("PartitaIva");
                    mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        private string mCodiceFiscale;

        /// <summary>
        ///   CodiceFiscale
        /// </summary>
        [DataMember()]
        [StringLen(LUNGHEZZA_CAMPO * 2 - 4)]
        public string CodiceFiscale
        {
            get
            {
                return mCodiceFiscale;
            }
            set
            {
                // Codice fiscale and partita IVA are stored as given; no format, checksum or
                // cross-field check happens in this class.
                if (mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        private bool mAbilitaGestioneDateValidita;

        /// <summary>
        ///   AbilitaGestioneDateValidita
        /// </summary>
        [DataMember()]
        public bool AbilitaGestioneDateValidita
        {
            get
            {
                return mAbilitaGestioneDateValidita;
            }
            set
            {
                // Defaults to false until set.
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaGestioneDateValidita");
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged("AbilitaGestioneDateValidita");
                }
            }
        }

        #endregion
    }
}
