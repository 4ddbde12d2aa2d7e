/*
 * Holds the inputs for a delay-analysis detail request as a serializable contract: IdAnagrafica,
 * Mese, Anno, a TipoAnalisiRitardo, a table name and a decimal rate. There is no logic or
 * validation. Callers either use the empty constructor and set the properties, or pass all six
 * values at once.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiRitardiDettaglioParamEntity : GenericParamEntity
    {
        public AnalisiRitardiDettaglioParamEntity()
        {

        }

        /// <summary>
        /// The tassoPassivo argument is stored in PercTassoPassivo, and dettaglioTableName in
        /// DettaglioTableName; nothing checks Mese or Anno ranges here.
        /// </summary>
        public AnalisiRitardiDettaglioParamEntity(int idAnagrafica, int mese, int anno, TipoAnalisiRitardo tipoAnalisi, string dettaglioTableName, decimal tassoPassivo)
        {
            IdAnagrafica = idAnagrafica;
            Mese = mese;
            Anno = anno;
            TipoAnalisi = tipoAnalisi;
            DettaglioTableName = dettaglioTableName;
            PercTassoPassivo = tassoPassivo;
        }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int Mese { get; set; }

        [DataMember]
        public int Anno { get; set; }

        [DataMember]
        public TipoAnalisiRitardo TipoAnalisi { get; set; }

        [DataMember]
        public decimal PercTassoPassivo { get; set; }

        [DataMember]
        public string DettaglioTableName { get; set; }

    }
}
