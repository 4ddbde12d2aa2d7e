/*
 * Serializable parameter set with an operation type, an operator, a document family and an insert
 * flag. It also holds a list of selected rows and a single row, all as plain auto-properties with
 * no checks.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaAutorizzazioneParamEntity: GenericParamEntity
    {
        [DataMember]
        public Pellarex.Enum.TipoOperazioneAutorizzazione TipoOperazione { get; set; }

        [DataMember]
        public string Operatore { get; set; }

        [DataMember]
        public Pellarex.Enum.TipoFamigliaDocumento TipoFamiglia { get; set; }

        [DataMember]
        public bool InserimentoNota { get; set; }

        /// <summary>
        /// Can be left null, because nothing in this class creates the list.
        /// </summary>
        [DataMember]
        public ObservableList<RigaDocumentoDaAutorizzare> DocumentiSelezionatiDaAutorizzare { get; set; }

        [DataMember]
        public RigaDocumentoDaAutorizzare RigaDocdaAutorizzare { get; set; }
    }
}
