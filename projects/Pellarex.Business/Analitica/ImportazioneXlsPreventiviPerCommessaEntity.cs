/*
 * Adds a MaxIdRigaSal value to the shared spreadsheet import entity, and KnownType lets the
 * serializer accept PreventiviPerCommessaEntity objects in its data.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]      
    [KnownType(typeof(PreventiviPerCommessaEntity))]
    public class ImportazioneXlsPreventiviPerCommessaEntity: Pellarex.Common.ImportazioneXlsEntity 
    {
         [DataMember]
         public int MaxIdRigaSal { set; get; }

        #region Costructor
        public ImportazioneXlsPreventiviPerCommessaEntity() { }

        #endregion
    }
}
