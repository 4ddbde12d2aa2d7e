/*
 * Extends BarCodeRigaResult with one serialized member, Riga, an auto-property with no checks that
 * stays null until set; KnownType registers RigaDocumentoAcquistoResult with the data contract
 * serializer.
 */
using Pellarex.Common;
using System.Runtime.Serialization;

namespace Pellarex.Acquisti
{
    [System.Runtime.Serialization.DataContract(Namespace = Pellarex.EstroAF.EntityHelper.NAMESPACE)]
    [KnownType(typeof(RigaDocumentoAcquistoResult))]
    public class BarCodeRigaDocumentoAcquistiResult : BarCodeRigaResult
    {
        #region Proprietà

        /// <summary>
        /// Riga documento di Acquisto riferita al Codice a Barre
        /// </summary>
        [DataMember]
        public RigaDocumentoAcquistoResult Riga
        {
            get;
            set;            
        }
        #endregion Proprietà
    }
}
