/*
 * Extends an IVA declaration report entity with a period, a flag for pro-rata adjustment detail
 * and a LiquidazioneIva object. The LiquidazioneIva can be assigned from outside only through
 * SetLiquidazioneIva, because the property setter is protected. That method writes the field
 * directly and raises no change notifications. TipoStampaIvaAnnuale is overridden to return
 * DatiDichiarazioneAnnuale in every case.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class DichiarazioneIvaAnnualeEntity : DichiarazioneIvaReportEntity
    {
        private Int16 mPeriodo;
        private Boolean mDettaglioConguaglioProRata;

        /// <summary>
        /// Not initialized by the constructor, so it stays null until SetLiquidazioneIva or a
        /// derived class assigns it.
        /// </summary>
        private LiquidazioneIva mLiquidazioneIvaEDI;

        public DichiarazioneIvaAnnualeEntity()
        {

        }

        [DataMember()]
        public Int16 Periodo
        {
            get
            {
                return mPeriodo;
            }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember()]
        public Boolean DettaglioConguaglioProRata
        {
            get
            {
                return mDettaglioConguaglioProRata;
            }
            set
            {
                if (mDettaglioConguaglioProRata != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioConguaglioProRata");
                    mDettaglioConguaglioProRata = value;
                    RaiseNotifyPropertyChanged("DettaglioConguaglioProRata");
                }
            }
        }

        /// <summary>
        /// Marked with MapInputProperty naming LiquidazioneIvaEDI as its source property. The
        /// protected setter keeps outside code from replacing the object through the property.
        /// </summary>
        [DataMember()]
        [MapInputProperty(SourcePropertyName = "LiquidazioneIvaEDI")]
        public LiquidazioneIva LiquidazioneIvaEDI
        {
            get { return mLiquidazioneIvaEDI; }
            protected set { mLiquidazioneIvaEDI = value; }
        }

        public override TipoStampaIva TipoStampaIvaAnnuale
        {
            get
            {
                return TipoStampaIva.DatiDichiarazioneAnnuale;
            }
        }

        public void SetLiquidazioneIva(LiquidazioneIva liquidazioneIvaEDI)
        {
            // Assigns the field directly, so no property-changing or changed notification is
            // raised for this object.
            this.mLiquidazioneIvaEDI = liquidazioneIvaEDI;
        }
    }
}
