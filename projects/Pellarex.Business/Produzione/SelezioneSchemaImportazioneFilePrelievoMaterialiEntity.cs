/*
 * Adds a calculation date and three TempTable references to the inherited
 * com.SelezioneSchemaImportazioneFileEntity contract. Only DataCalcolo and OrdiniProduzione raise
 * change notifications. SelezioneSchemaImportazionePrelievoMaterialiOutput is a plain holder for
 * the same three tables, the ArticoliNonImportati messages and two row lists.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using com = Pellarex.Common;
namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SelezioneSchemaImportazioneFilePrelievoMaterialiEntity : com.SelezioneSchemaImportazioneFileEntity
    {
        private DateTime mDataCalcolo;
        [DataMember]
        [Column(Name = "DataCalcolo")]
        public DateTime DataCalcolo
        {
            get { return this.mDataCalcolo; }
            set
            {
                if (this.mDataCalcolo != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCalcolo");
                    this.mDataCalcolo = value;
                    this.RaiseNotifyPropertyChanged("DataCalcolo");
                }
            }
        }

        private TempTable mOrdiniProduzione;
        [DataMember]
        public TempTable OrdiniProduzione
        {
            get { return this.mOrdiniProduzione; }
            set
            {
                if (this.mOrdiniProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("OrdiniProduzione");
                    this.mOrdiniProduzione = value;
                    this.RaiseNotifyPropertyChanged("OrdiniProduzione");
                }
            }
        }

        /// <summary>
        /// Auto-properties, so replacing these tables raises no notification, unlike
        /// OrdiniProduzione.
        /// </summary>
        [DataMember]
        public TempTable TabellaDettagliMovimentazione { get; set; }

        [DataMember]
        public TempTable TabellaDettagliMovimentazioneWIP { get; set; }
    }

    /// <summary>
    /// Has no DataContract attribute and initializes nothing, so every property is null until a
    /// caller assigns it.
    /// </summary>
    public class SelezioneSchemaImportazionePrelievoMaterialiOutput
    {
        public TempTable OrdiniProduzione { get; set; }
        public TempTable TabellaDettagliMovimentazione { get; set; }
        public TempTable TabellaDettagliMovimentazioneWIP { get; set; }
        public MessageList ArticoliNonImportati { get; set; }
        public List<RigaDocumentoSelezioniPrelievoMateriali> RigheSelezionate { get; set; }

        public List<com.RigaDettaglioMovimentazioneBase> RigheDettagliMovimentazione { get; set; }
    }
}
