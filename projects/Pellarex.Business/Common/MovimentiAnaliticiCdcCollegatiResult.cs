/*
 * Result carrying two one-to-many lists of linked analytic movements, each a header with its rows,
 * the second named Spese, plus ids of movements to delete.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class MovimentiAnaliticiCdcCollegatiResult : ResultEntity
    {
        /// <summary>
        /// Only chains to the base constructor, so both lists and IdMovCdcDaCancellare stay null
        /// until assigned.
        /// </summary>
        public MovimentiAnaliticiCdcCollegatiResult()
            : base()
        {

        }

        [DataMember]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCollegati { get; set;}

        [DataMember]
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> MovimentiAnaliticiCollegatiSpese { get; set;}

        [DataMember]
        public List<int> IdMovCdcDaCancellare { get; set; }
    }
}
