/*
 * Abstract base for sales-document filter entities, adding print, state, language and counterparty
 * fields on top of FincatoDocumentoOperativoEntity. Every property except TipologiaControparte
 * uses the same setter pattern. The setter compares the new value with the backing field and, only
 * when they differ, raises the changing notification, stores the value, then raises the changed
 * notification, so listeners see both events around the actual assignment. DataMember marks what
 * goes into the data contract, while DataParameter and MapInputProperty tag properties for code
 * outside this class to read.
 */
using Pellarex.Operativi;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class FincatoDocumentiVenditaEntity : FincatoDocumentoOperativoEntity
    {
        /// <summary>
        /// Backing fields start at the language defaults of false, 0 and null, so a new instance
        /// reports those values until a setter runs.
        /// </summary>
        bool mStampaSchedaTrasporto;
        int mStatoRegistrazione;
        int mStatoEmissione;
        int mStatoChiusura;
        string mLingua;
        bool mAbilitaPelderoInLingua;

        public FincatoDocumentiVenditaEntity()
            : base()
        {

        }

        [DataMember]
        public bool StampaSchedaTrasporto
        {
            get { return mStampaSchedaTrasporto; }
            set
            {
                // Assigning the current value again does nothing and raises no notification.
                if (mStampaSchedaTrasporto != value)
                {
                    RaiseNotifyPropertyChanging("StampaSchedaTrasporto");
                    mStampaSchedaTrasporto = value;
                    RaiseNotifyPropertyChanged("StampaSchedaTrasporto");
                }
            }
        }
        /// <summary>
        /// Tagged with the explicit parameter name StatoRegistrazione in the LocationParameters
        /// group, so renaming the property does not change that tag.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "LocationParameters", Name = "StatoRegistrazione")]
        public int StatoRegistrazione
        {
            get { return mStatoRegistrazione; }
            set
            {
                if (mStatoRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("StatoRegistrazione");
                    mStatoRegistrazione = value;
                    RaiseNotifyPropertyChanged("StatoRegistrazione");
                }
            }
        }
        [DataMember]
        [MapInputProperty]
        [DataParameter(Group = "LocationParameters", Name = "StatoEmissione")]
        public int StatoEmissione
        {
            get { return mStatoEmissione; }
            set
            {
                if (mStatoEmissione != value)
                {
                    RaiseNotifyPropertyChanging("StatoEmissione");
                    mStatoEmissione = value;
                    RaiseNotifyPropertyChanged("StatoEmissione");
                }
            }
        }
        [DataMember]
        [MapInputProperty]
        public int StatoChiusura
        {
            get { return mStatoChiusura; }
            set
            {
                if (mStatoChiusura != value)
                {
                    RaiseNotifyPropertyChanging("StatoChiusura");
                    mStatoChiusura = value;
                    RaiseNotifyPropertyChanged("StatoChiusura");
                }
            }
        }
        [DataMember]
        [MapInputProperty]
        public string Lingua 
        { 
            get { return mLingua; } 
            set 
            { 
                // String inequality compares contents, so assigning an equal string from another
                // instance raises nothing, and null compared with null counts as equal.
                if (mLingua != value) 
                { 
                    RaiseNotifyPropertyChanging("Lingua"); 
                    mLingua = value; 
                    RaiseNotifyPropertyChanged("Lingua"); 
                } 
            } 
        }
        [DataMember]
        public bool AbilitaPelderoInLingua 
        { 
            get { return mAbilitaPelderoInLingua; } 
            set 
            {
                if (mAbilitaPelderoInLingua != value) 
                { 
                    RaiseNotifyPropertyChanging("AbilitaPelderoInLingua"); 
                    mAbilitaPelderoInLingua = value; 
                    RaiseNotifyPropertyChanged("AbilitaPelderoInLingua"); 
                } 
            } 
        }
        /// <summary>
        /// Auto-property without change notification, so listeners are not told when it changes.
        /// </summary>
        [DataMember]
        [MapInputProperty]
        public TipoAnagraficaOperativa TipologiaControparte { get; set; }
    }
}
