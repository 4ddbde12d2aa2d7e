/*
 * Serializable parameter set that carries an Operaio, a DataInizio/DataFine period and the
 * DocumentoNuovo flag; all members are plain auto-properties with no change notification and no
 * validation.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.TimeSheet
{

    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TimeSheetParamEntity : GenericParamEntity
    {

        [DataMember]
        public string Operaio
        {
            get;
            set;
        }

        [DataMember]
        public DateTime DataInizio
        {
            get;
            set;
        }                      

        [DataMember]
        public DateTime DataFine
        {
            get;
            set;
        }

        [DataMember]
        public Boolean DocumentoNuovo
        {
            get;
            set;
        }
    }
}
