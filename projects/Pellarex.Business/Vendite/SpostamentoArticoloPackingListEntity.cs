/*
 * Holds Quantita and QuantitaSpostamento, the collo fields and the packing-list assignment rows
 * for a modal step, and GeneraResult turns a collo string plus QuantitaSpostamento into a
 * SpostamentoArticoloPackingListResult. Quantita, QuantitaSpostamento and ColliPackingList raise
 * change notifications on a real change; the other properties are plain auto properties.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SpostamentoArticoloPackingListEntity: AbstractModalEntity
    {
        private decimal mQuantita;
        [DataMember]
		public decimal Quantita {
			get {
				return mQuantita; 
			}
			set {
				if (mQuantita != value) {
					RaiseNotifyPropertyChanging("Quantita");
					mQuantita = value; 
					RaiseNotifyPropertyChanged("Quantita");
				} 
			}
		}

        [DataMember]
        public string NumeroCollo { get; set; }

        [DataMember]
        public decimal VolumeOriginale { get; set; }

        /// <summary>
        /// This value, not Quantita, is the quantity GeneraResult copies into the result.
        /// </summary>
        private decimal mQuantitaSpostamento;
        [DataMember]
        public decimal QuantitaSpostamento
        {
            get
            {
                return mQuantitaSpostamento;
            }
            set
            {
                if (mQuantitaSpostamento != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaSpostamento");
                    mQuantitaSpostamento = value;
                    RaiseNotifyPropertyChanged("QuantitaSpostamento");
                }
            }
        }
        ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> mColliPackingList;
        [DataMember]
        public ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> ColliPackingList
        {
            get
            {
                return mColliPackingList;
            }
            set
            {
                if (mColliPackingList != value)
                {
                    RaiseNotifyPropertyChanging("DettagliMovimentazioneDaAssegnare");
                    mColliPackingList = value;
                    RaiseNotifyPropertyChanged("DettagliMovimentazioneDaAssegnare");
                }
            }
        }
        [DataMember]
        public bool ControlloRiempimentoColloSuNumeroConfezioni { get; set; }
        [DataMember]
        public RigaDettaglioMovimentazionePackingListAssegnazione RigaCollo { get; set; }
        [DataMember]
        public string TipologiaConfezione { get; set; }

        /// <summary>
        /// DettagliMovimentazionePacking and ColliPackingList are not created by the constructor
        /// and stay null until assigned.
        /// </summary>
        [DataMember]
        public List<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazionePacking { get; set; }

        public SpostamentoArticoloPackingListEntity() {}

        /// <summary>
        /// Adds no checks; a QuantitaSpostamento above Quantita or below zero is not rejected here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// The collo comes from the caller rather than from NumeroCollo or RigaCollo, so the caller
        /// decides which collo the result names; no other field is copied.
        /// </summary>
        public virtual SpostamentoArticoloPackingListResult GeneraResult(String collo)
        {
            return new SpostamentoArticoloPackingListResult(){ 
                       Collo = collo, 
                       QuantitaSpostamento = this.QuantitaSpostamento
                   };
        }
    }
}
