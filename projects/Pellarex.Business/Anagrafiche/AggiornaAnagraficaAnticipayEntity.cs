/*
 * Carries the values for updating one anagrafica's Anticipay settings, together with a separate
 * parameter object. AggiornaAnagraficaAnticipayEntity keeps each value in a private field. Its
 * setter checks the new value first. Only when the value differs does it call
 * RaiseNotifyPropertyChanging, store the value and then call RaiseNotifyPropertyChanged with the
 * property name. ParametriAnagraficaAnticipay repeats a subset of the same values as plain
 * auto-properties that raise no notifications. Both classes expose their values through DataMember
 * for serialization.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Serialized under the shared entity namespace. With DataContract, member names default to the
    /// property names, so renaming a property changes the serialized contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AggiornaAnagraficaAnticipayEntity : AbstractModalEntity
    {
        /// <summary>
        /// The shown code writes these fields only through their property setters. Assigning a
        /// field directly would skip both change notifications.
        /// </summary>
        private int mIdAnagrafica;
        private string mRagioneSociale;
        private string mEmailInvioCreditReport;
        private string mPathCreditCheck;
        private TipoOperazioneAnticipay mTipoOperazione;
        private TipoAnagrafica mTipoAnagrafica;
        private string mPartitaIva;
        private string mCodiceFiscale;

        /// <summary>
        /// Every field keeps its default value: 0 for the id, null for the strings and the zero
        /// value for each enum.
        /// </summary>
        public AggiornaAnagraficaAnticipayEntity()
        {

        }

        #region Proprietà
        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // The guard makes assigning an equal value a no-op. For strings, != compares
                // contents, so a different string instance with the same text raises nothing.
                // RaiseNotifyPropertyChanging runs before the assignment, so the field still holds
                // the old value at that point. RaiseNotifyPropertyChanged runs after the
                // assignment, when the field holds the new value.
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        public string RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        public string EmailInvioCreditReport
        {
            get { return mEmailInvioCreditReport; }
            set
            {
                if (mEmailInvioCreditReport != value)
                {
                    RaiseNotifyPropertyChanging("EmailInvioCreditReport");
                    mEmailInvioCreditReport = value;
                    RaiseNotifyPropertyChanged("EmailInvioCreditReport");
                }
            }
        }

        [DataMember]
        public string PathCreditCheck
        {
            get { return mPathCreditCheck; }
            set
            {
                if (mPathCreditCheck != value)
                {
                    RaiseNotifyPropertyChanging("PathCreditCheck");
                    mPathCreditCheck = value;
                    RaiseNotifyPropertyChanged("PathCreditCheck");
                }
            }
        }

        [DataMember]
        public TipoOperazioneAnticipay TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                // Enums compare by their underlying number. Any differing number counts as a
                // change, even one that matches no named member.
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoOperazione");
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged("TipoOperazione");
                }
            }
        }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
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

        [DataMember]
        public string PartitaIva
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

        [DataMember]
        public string CodiceFiscale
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

        /// <summary>
        /// Unlike the other properties, this is an auto-property, so setting it raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public TextItem LabelAvvertimentoAnticipay { get; set; }

        #endregion
    }

    /// <summary>
    /// A plain parameter carrier. Its auto-properties are unchecked, and it has no email or path
    /// values, only the ones that identify the anagrafica and the operation.
    /// </summary>
    public class ParametriAnagraficaAnticipay : GenericParamEntity
    {
        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public string RagioneSociale { get; set; }

        [DataMember]
        public string PartitaIva { get; set; }

        [DataMember]
        public string CodiceFiscale { get; set; }

        [DataMember]
        public TipoOperazioneAnticipay TipoOperazione { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }
    }
}
