/*
 * Maps a budget header row to Budget through Column attributes, and adds an extension method that
 * loads one budget by id from a factory instance.
 */
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Statistiche
{
    [DataContract]
    public partial class Budget : EntityDataInfoBase
    {
        public Budget()
        {
        }

        [DataMember, Column(Name = "IdBudget")]
        public int IdBudget { get; set; }
        [DataMember, Column(Name = "IdCriterio")]
        public int IdCriterio { get; set; }
        /// <summary>
        /// Each level has both a TipoValoreCriterioBudget id and a name string;
        /// AnalisiDinamicheBudgetEntity.SetBudget copies only the two ids.
        /// </summary>
        [DataMember, Column(Name = "IdCampoPrimoLivello")]
        public TipoValoreCriterioBudget IdCampoPrimoLivello { get; set; }
        [DataMember, Column(Name = "CampoPrimoLivello")]
        public string CampoPrimoLivello { get; set; }
        [DataMember, Column(Name = "IdCampoSecondoLivello")]
        public TipoValoreCriterioBudget IdCampoSecondoLivello { get; set; }
        [DataMember, Column(Name = "CampoSecondoLivello")]
        public string CampoSecondoLivello { get; set; }
        [DataMember, Column(Name = "Anno")]
        public int Anno { get; set; }
        [DataMember, Column(Name = "CodBudget")]
        public string CodBudget { get; set; }
        [DataMember, Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
    }

    public static class AlbeTorStatistiche
    {
        /// <summary>
        /// Extension method, callable as instance.GetBudget(id) on any EDIAbstractFactoryBase. It
        /// builds a single Int parameter named IdBudget from idBudget, passes it with the name
        /// "Budget" to GetEntityDataInfo&lt;Budget&gt;, and returns whatever that call returns.
        /// </summary>
        public static Budget GetBudget(this EDIAbstractFactoryBase instance, int idBudget)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdBudget", DataType.Int, idBudget));
            return instance.GetEntityDataInfo<Budget>("Budget", parameters);
        }
    }
}
