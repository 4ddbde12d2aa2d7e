/*
 * Carries a list of document ids and a document family as parameters for a document-notes request;
 * the id list is not created by the constructor and stays null until assigned.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class NoteDocumentiParamEntity: GenericParamEntity
    {
        public NoteDocumentiParamEntity()
        {
        }
        [DataMember]
        public List<int> IdDocumentoList { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia {get; set;}
      
    }
}
