/*
 * Explosion entity of the DistintaBaseBundle kind that adds two flags to the shared base and
 * copies them, with two inherited members, between itself and a ParametriEsplosioneDistintaBase
 * object. AssegnaParametriEsplosione loads the entity from the parameters, and
 * AggiornaParametriEsplosione writes the same four values back, so together they make a round
 * trip. Each flag setter raises change notifications only when the value actually differs.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.DistintaBase
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class EsplosioneDistintaBaseBundleEntity : EsplosioneDistintaBaseEntityBase
    {
        #region Proprietà Private
        private Boolean mRipartisciPrezzoProdottoFinito;
        private Boolean mTrasformaArticoloInNota;
        #endregion
        #region Proprietà Pubbliche
        [DataMember]
        [Column(Name = "TipoDistinta")]
        public override TipoDistintaBase TipoDistintaBase {
            get
            {
                return TipoDistintaBase.DistintaBaseBundle;
            } 
        }

        [DataMember]
        [Column(Name = "RipartisciPrezzoPF")]
        public Boolean RipartisciPrezzoProdottoFinito
        {
            get
            {
                return this.mRipartisciPrezzoProdottoFinito;
            }
            set
            {
                // Equal values are skipped, so reassigning the flag unchanged (for example false
                // onto false) raises no changing/changed pair.
                if (this.mRipartisciPrezzoProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("RipartisciPrezzoProdottoFinito");
                    this.mRipartisciPrezzoProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("RipartisciPrezzoProdottoFinito");
                }
            }
        }
        [DataMember]
        [Column(Name = "TrasformaArticoloInNota")]
        public Boolean TrasformaArticoloInNota
        {
            get
            {
                return this.mTrasformaArticoloInNota;
            }
            set
            {
                // This uses the same guard as RipartisciPrezzoProdottoFinito, so notifications
                // fire only on a real change.
                if (this.mTrasformaArticoloInNota != value)
                {
                    this.RaiseNotifyPropertyChanging("TrasformaArticoloInNota");
                    this.mTrasformaArticoloInNota = value;
                    this.RaiseNotifyPropertyChanged("TrasformaArticoloInNota");
                }
            }
        }
        #endregion
        #region API
        public override void AssegnaParametriEsplosione(Pellarex.Common.ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            // The base call runs first, so if it also sets any of the members below, the values
            // assigned here are the ones kept.
            base.AssegnaParametriEsplosione(parametriEsplosioneDistintaBase);
            // Parameter names differ from member names here: ConsideraDateValiditaKit feeds
            // ConsideraDateValidita, and NonStampaElementiBundle feeds NonStampa.
            this.ConsideraDateValidita = parametriEsplosioneDistintaBase.ConsideraDateValiditaKit;
            this.TrasformaArticoloInNota = parametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota;
            this.RipartisciPrezzoProdottoFinito = parametriEsplosioneDistintaBase.RipartisciPrezzoProdottoFinito;
            this.NonStampa = parametriEsplosioneDistintaBase.NonStampaElementiBundle;
        }

        public override void AggiornaParametriEsplosione(Pellarex.Common.ParametriEsplosioneDistintaBase parametriEsplosioneDistintaBase)
        {
            base.AggiornaParametriEsplosione(parametriEsplosioneDistintaBase);
            // This mirrors AssegnaParametriEsplosione, writing each member back to the same
            // parameter it was read from.
            parametriEsplosioneDistintaBase.ConsideraDateValiditaKit = this.ConsideraDateValidita;
            parametriEsplosioneDistintaBase.TrasformaProdottoFinitoComeNota = this.TrasformaArticoloInNota;
            parametriEsplosioneDistintaBase.RipartisciPrezzoProdottoFinito = this.RipartisciPrezzoProdottoFinito;
            parametriEsplosioneDistintaBase.NonStampaElementiBundle = this.NonStampa;
        }
        #endregion
    }
}
