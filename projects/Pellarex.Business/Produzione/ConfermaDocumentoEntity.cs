/*
 * Holds a modal entity's document type, two status flags and six option flags, along with the
 * operations object they can be seeded from. Serialization is declared on the private fields, not
 * on the properties. Each public property setter follows the guarded pattern: skip equal values,
 * otherwise raise changing, store, and raise changed. SetOperazioniDocumenti stores an operations
 * object and copies five of its flags through those setters, so listeners see each flag that
 * actually changes.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfermaDocumentoEntity : AbstractModalEntity
    {

        #region membri dati
        /// <summary>
        /// Because DataMember sits on the fields, deserialization writes them directly and no
        /// change notifications fire for restored values.
        /// </summary>
        [DataMember] private TipologiaDocumento mTipoDocumento;
        [DataMember] private bool mDocumentoEmesso;
        [DataMember] private bool mDocumentoRegistrato;
        [DataMember] private bool mForzaStatoInCorso;
        [DataMember] private bool mForzaStatoChiuso;
        [DataMember] private bool mNumeraDocumento;
        [DataMember] private bool mRegistraDocumento;
        [DataMember] private bool mRegistraMagazzino;
        [DataMember] private bool mStampaDocumento;
        #endregion

        #region proprietà
        /// <summary>
        /// Only this class or a subclass can replace it, normally through SetOperazioniDocumenti.
        /// The five flags copied from it are independent afterwards: editing the properties here
        /// does not write back to this object.
        /// </summary>
        [DataMember] public OperazioniOrdineProduzione OperazioniDocumento { get; protected set; }


        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Equal assignments return silently; otherwise changing fires with the old value
                // still in place, then changed after the store.
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        public bool DocumentoEmesso
        {
            get { return mDocumentoEmesso; }
            set
            {
                if (mDocumentoEmesso != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoEmesso");
                    mDocumentoEmesso = value;
                    RaiseNotifyPropertyChanged("DocumentoEmesso");
                }
            }
        }

        public bool DocumentoRegistrato
        {
            get { return mDocumentoRegistrato; }
            set
            {
                if (mDocumentoRegistrato != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoRegistrato");
                    mDocumentoRegistrato = value;
                    RaiseNotifyPropertyChanged("DocumentoRegistrato");
                }
            }
        }

        public bool ForzaStatoInCorso
        {
            get { return mForzaStatoInCorso; }
            set
            {
                if (mForzaStatoInCorso != value)
                {
                    RaiseNotifyPropertyChanging("ForzaStatoInCorso");
                    mForzaStatoInCorso = value;
                    RaiseNotifyPropertyChanged("ForzaStatoInCorso");
                }
            }
        }

        public bool ForzaStatoChiuso
        {
            get { return mForzaStatoChiuso; }
            set
            {
                if (mForzaStatoChiuso != value)
                {
                    RaiseNotifyPropertyChanging("ForzaStatoChiuso");
                    mForzaStatoChiuso = value;
                    RaiseNotifyPropertyChanged("ForzaStatoChiuso");
                }
            }
        }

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

        public bool RegistraDocumento
        {
            get { return mRegistraDocumento; }
            set
            {
                if (mRegistraDocumento != value)
                {
                    RaiseNotifyPropertyChanging("RegistraDocumento");
                    mRegistraDocumento = value;
                    RaiseNotifyPropertyChanged("RegistraDocumento");
                }
            }
        }

        public bool RegistraMagazzino
        {
            get { return mRegistraMagazzino; }
            set
            {
                if (mRegistraMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("RegistraMagazzino");
                    mRegistraMagazzino = value;
                    RaiseNotifyPropertyChanged("RegistraMagazzino");
                }
            }
        }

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
        #endregion

        #region metodi
        /// <summary>
        /// Copies NumeraDocumento, RegistraDocumento, StampaDocumento, ForzaStatoChiuso and
        /// ForzaStatoInCorso from the argument. TipoDocumento, DocumentoEmesso, DocumentoRegistrato
        /// and RegistraMagazzino keep their current values. Being virtual, a subclass can extend
        /// the set of copied values.
        /// </summary>
        public virtual void SetOperazioniDocumenti(OperazioniOrdineProduzione operazioniDocumento)
        {
            // Stored first, so listeners reacting to the flag changes below can already read the
            // new object. With a null argument it is stored and the next line throws
            // NullReferenceException.
            OperazioniDocumento = operazioniDocumento;
            // Each assignment goes through its property setter, so only flags whose value differs
            // raise events. If all five already match, the call raises none.
            NumeraDocumento = operazioniDocumento.NumeraDocumento;
            RegistraDocumento = operazioniDocumento.RegistraDocumento;
            StampaDocumento = operazioniDocumento.StampaDocumento;
            ForzaStatoChiuso = operazioniDocumento.ForzaStatoChiuso;
            ForzaStatoInCorso = operazioniDocumento.ForzaStatoInCorso;
        }
        #endregion
    }
}
