using Pellarex.EstroAF;
using System.Data;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Unlike the other parameter entities here, this class has no DataContract attribute and no
    /// DataMember properties. Every property is null after construction.
    /// </summary>
    public class EsportazioneVettoriParamEntity : GenericParamEntity
    {
        #region costruttore

        public EsportazioneVettoriParamEntity() { }


        #endregion

        #region Proprietà

        /// <summary>
        /// Table che contiene il dataset di tutti i documenti da lavorare
        /// </summary>
        public DataTable DocumentiDaInviare { get; set; }

        /// <summary>
        /// Nome della temptable della selezione
        /// </summary>
        public string TempTableSelezione { get; set; }

        /// <summary>
        /// Vettore di riferimento
        /// </summary>
        public CategoriaVettori CategoriaVettori { get; set; }

        /// <summary>
        /// Ragione sociale della ditta, viene usata per l'invio delle email
        /// </summary>
        public string NomeDitta { get; set; }
        #endregion
    }
}
