/*
 * A parameter set for generating deducted rows from prepaid services, together with the row type
 * it carries. The header values identify the document, registry entry, dates, currency and type.
 * Two lists of RigaPrepagato hold the prepaid rows and the deducted ones.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GeneraRigheDetrattoParamEntity : GenericParamEntity
    {
        public GeneraRigheDetrattoParamEntity()
        {
            // Both lists start empty so rows can be added at once. The dates stay at
            // DateTime.MinValue and the IDs at 0 until they are set.
            RighePrepagatiDetratto = new List<RigaPrepagato>();
            RighePrepagati = new List<RigaPrepagato>();
        }



        #region Properties
        [DataMember] public TipoOrdinePrepagati TipoDocumentoPrepagati { get; set; }
        [DataMember] public int IdDocumento { get; set; }
        [DataMember] public int IdAnagrafica { get; set; }
        [DataMember] public DateTime DataDocumento { get; set; }
        [DataMember] public DateTime DataRegistrazione { get; set; }
        [DataMember] public string Divisa { get; set; }
        [DataMember] public TipologiaDocumento TipoDocumento { get; set; }
        [DataMember] public string Proprieta { get; set; }
        [DataMember] public List<RigaPrepagato> RighePrepagatiDetratto { get; set; }
        [DataMember] public List<RigaPrepagato> RighePrepagati { get; set; }

        #endregion

    }

    /// <summary>
    /// One prepaid-service row holding two decimal amounts. Its auto-properties raise no change
    /// hooks, and the class keeps no rule linking Importo to ImportoVB.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPrepagato : AbstractUpdatableEntity
    {
        [DataMember]
        public string ServizioPrepagato { get; set; }
        [DataMember]
        public decimal Importo { get; set; }
        [DataMember]
        public decimal ImportoVB { get; set; }
    }

}
