/*
 * Extends the common document-row parameters with TipoControparte for movement rows;
 * RigaScontrinoParamEntity builds on this class and adds Iva, IvaDefault and TipoRiga.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaMovimentoParamEntity : Pellarex.Common.RigaDocumentoCommonParamEntity
    {
        #region Controparte
        /// <summary>
        ///Tipologia della Controparte del documento
        /// </summary>
        [DataMember]
        public Pellarex.Enum.TipoAnagraficaOperativa TipoControparte { get; set; }
        #endregion
    }
}
