/*
 * Extends RigaDocumentoOperativoParamEntity with sales row parameters, all of them data members:
 * IdAgente and IdAgente2, a TipoProvvigioneAgente for each, TipoDocumentoPrepagati, two IdCapoArea
 * values and GestioneAgentiinTesta.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDocumentoVenditeParamEntity : Pellarex.Operativi.RigaDocumentoOperativoParamEntity
    {
        #region Provvigioni

        [DataMember]
        public int IdAgente { get; set; }
        [DataMember]
        public TipoProvvigioneAgente TipoProvvigioneAgente1 { get; set; }
        [DataMember]
        public TipoProvvigioneAgente TipoProvvigioneAgente2 { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoOrdinePrepagati TipoDocumentoPrepagati { get; set; }


        [DataMember]
        public bool SoggettoARitenutaAccontoAttiva { get; set; }


        #endregion

        /// <summary>
        /// Sits outside the Provvigioni region while TipoProvvigioneAgente2 sits inside it; regions
        /// only group source and have no effect on serialization.
        /// </summary>
        [DataMember]
        public int IdAgente2 { get; set; }

        #region Provvigioni in Intestazione
        [DataMember]
        public int IdCapoArea1 { get; set; }
        [DataMember]
        public int IdCapoArea2 { get; set; }
        #endregion

        #region Nuova Gestione Provvigioni in Testata
        [DataMember]
        public bool GestioneAgentiinTesta { get; set; }
        #endregion
    }
}
