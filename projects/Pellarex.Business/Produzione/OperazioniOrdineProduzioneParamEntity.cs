using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Every flag defaults to false, so a new instance asks for no numbering, registration,
    /// printing or forced state.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class OperazioniOrdineProduzioneParamEntity : GenericParamEntity
    {

        [DataMember]
        public Boolean DocumentoEmesso
        {
            get;
            set;
        }

        // indica se il documento risulta registrato
        [DataMember]
        public Boolean DocumentoRegistrato
        {
            get;
            set;
        }

        // indica se il documento dovra numerato
        [DataMember]
        public Boolean NumeraDocumento
        {
            get;
            set;
        }

        // indica se il documento dovra registrato
        [DataMember]
        public Boolean RegistraDocumento
        {
            get;
            set;
        }

        // indica se il documento dovra stampato
        [DataMember]
        public Boolean StampaDocumento
        {
            get;
            set;
        }

        // indica se il documento dovra forzato in stato in corso
        [DataMember]
        public Boolean ForzaStatoInCorso
        {
            get;
            set;
        }

        // indica se il documento dovra forzato in stato chiuso.
        [DataMember]
        public Boolean ForzaStatoChiuso
        {
            get;
            set;
        }

    }
}
