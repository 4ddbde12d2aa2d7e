/*
 * Holds one record's identifiers, code, description, type, source deposit, start and end dates and
 * valuation type as change-notifying properties. Each property wraps a private field. Its setter
 * compares the incoming value with the stored one and acts only when they differ: it calls
 * RaiseNotifyPropertyChanging with the property name, stores the value, then calls
 * RaiseNotifyPropertyChanged. Each property also carries a short DataMember name and a Column
 * name, so the serialized name, the column and the property can all differ.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{

    /// <summary>
    /// DataMember names make the serializer emit the short tokens TO1 to T11 instead of the
    /// property names. The serialized form therefore survives a property rename, but breaks if a
    /// token is changed or reused.
    /// </summary>
    [DataContract(Namespace = "http://www.software-house.example/entity")]
    // TestaDistintaBase
	public class TestaDistintaBase : AbstractTempTableItem
    {

        #region Instance Properties
        /// <summary>
        /// Fields start at their defaults (0, null, the zero enum value, DateTime.MinValue). The
        /// first assignment of a different value raises both notifications; assigning the default
        /// again raises none.
        /// </summary>
        private int mIdDistinta;
        /// <summary>
        /// The string passed to both raise methods must match the property name exactly. If the
        /// property is renamed and the string is not, listeners are notified about a name that no
        /// longer exists.
        /// </summary>
        [DataMember(Name = "TO1")]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get { return this.mIdDistinta; }
            set
            {
                if (this.mIdDistinta != value)
                {
                    // Changing is raised before the field is written and Changed after it. With
                    // IdDistinta at 5 and 7 assigned, Changing is raised with the field still 5
                    // and Changed with it at 7. Assigning 7 again raises nothing.
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        } 
		
        private string mCodDistinta;
        [DataMember(Name = "TO2")]
        [Column(Name = "CodDistinta")]
        public string CodDistinta 
        {
            get { return this.mCodDistinta; }
            set
            {
                // String != compares content ordinally, so an equal string built elsewhere raises
                // nothing. Null and the empty string count as different and do notify.
                if (this.mCodDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("CodDistinta");
                    this.mCodDistinta = value;
                    this.RaiseNotifyPropertyChanged("CodDistinta");
                }
            }
        } 

        private int mIdRevisione;
        [DataMember(Name = "TO3")]
        [Column(Name = "IdRevisione")]
        public int IdRevisione
        {
            get { return this.mIdRevisione; }
            set
            {
                if (this.mIdRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRevisione");
                    this.mIdRevisione = value;
                    this.RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
        } 

        private string mDescrizione;
        [DataMember(Name = "TO4")]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            set
            {
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        } 

        private TipoDistintaBase mTipoDistinta;
        [DataMember(Name = "TO5")]
        [Column(Name = "TipoDistinta")]
        public TipoDistintaBase TipoDistinta
        {
            get { return this.mTipoDistinta; }
            set
            {
                // Enum values are compared by their underlying number.
                if (this.mTipoDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDistinta");
                    this.mTipoDistinta = value;
                    this.RaiseNotifyPropertyChanged("TipoDistinta");
                }
            }
        } 
		
		private string mDepositoProvenienza;
        [DataMember(Name = "TO6")]
        [Column(Name = "CodDepProvenienza")]
        public string DepositoProvenienza
        {
            get { return this.mDepositoProvenienza; }
            set
            {
                if (this.mDepositoProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("DepositoProvenienza");
                    this.mDepositoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("DepositoProvenienza");
                }
            }
        } 
		
        private TipoProvenienza mTipoProvenienza;    
        [DataMember(Name = "TO7")]
        [Column(Name = "Provenienza")]
        public TipoProvenienza TipoProvenienza
        {
            get { return this.mTipoProvenienza; }
            set
            {
                if (this.mTipoProvenienza != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoProvenienza");
                    this.mTipoProvenienza = value;
                    this.RaiseNotifyPropertyChanged("TipoProvenienza");
                }
            }
        } 

        private DateTime mDataInizioLegame;
        [DataMember(Name = "TO8")]
        [Column(Name = "DataInizioLegame")]
        public DateTime DataInizioLegame
        {
            get { return this.mDataInizioLegame; }
            set
            {
                // DateTime != compares only ticks and ignores Kind. A value with the same ticks
                // but a different Kind is neither stored nor notified.
                if (this.mDataInizioLegame != value)
                {
                    this.RaiseNotifyPropertyChanging("DataInizioLegame");
                    this.mDataInizioLegame = value;
                    this.RaiseNotifyPropertyChanged("DataInizioLegame");
                }
            }
        } 
		
        private DateTime mDataFineLegame;
        [DataMember(Name = "TO9")]
        [Column(Name = "DataFineLegame")]
        public DateTime DataFineLegame
        {
            get { return this.mDataFineLegame; }
            set
            {
                // No check ties this to DataInizioLegame, so an end earlier than the start is
                // accepted.
                if (this.mDataFineLegame != value)
                {
                    this.RaiseNotifyPropertyChanging("DataFineLegame");
                    this.mDataFineLegame = value;
                    this.RaiseNotifyPropertyChanged("DataFineLegame");
                }
            }
        }

        private TipoValorizzazioneProdottoFinitoSemilavorati mTipoValorizzazioneProdottoFinito;
        /// <summary>
        /// The tokens switch here to T10 and T11. These exact strings are what the serializer
        /// writes, and they must stay distinct from TO1 to TO9.
        /// </summary>
        [DataMember(Name = "T10")]        
        [Column(Name = "TipoValCostoPF")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito
        {
            get
            {
                return mTipoValorizzazioneProdottoFinito;
            }
            set
            {
                if (this.mTipoValorizzazioneProdottoFinito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoValorizzazioneProdottoFinito");
                    this.mTipoValorizzazioneProdottoFinito = value;
                    this.RaiseNotifyPropertyChanged("TipoValorizzazioneProdottoFinito");
                }
            }
        }


		/// <summary>
		/// Writing mDescrizioneRevisione or any other backing field directly skips both raise
		/// calls, so listeners see changes only when they go through the property.
		/// </summary>
		private string mDescrizioneRevisione;
        [DataMember(Name = "T11")]
        [Column(Name = "DescrizioneRevisione")]
        public string DescrizioneRevisione
        {
            get { return this.mDescrizioneRevisione; }
            set
            {
                if (this.mDescrizioneRevisione != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneRevisione");
                    this.mDescrizioneRevisione = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneRevisione");
                }
            }
        }

        #endregion
    }
}
