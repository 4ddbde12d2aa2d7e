/*
 * Describes one configured filter as a flat set of column-tagged properties, plus two nested enums
 * that type the table choice and the operator. State, from IUpdatableEntity, is the only property
 * without a column attribute.
 */
using System.Data;
using Pellarex.EstroAF;
using System.Data.Common;


namespace Pellarex.Servizi
{
    public class FiltriAvanzatiCatalogoServiziOnline : IUpdatableEntity
    {

        [Column(Name = "CodFiltro")]
        public string CodFiltro { get; set; }

        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
               
        [Column(Name = "CampoFiltroMAGAnagArt")]
        public string CampoFiltroMAGAnagArt { get; set; }

        [Column(Name = "CampoFiltroTabVista")]
        public string CampoFiltroTabVista { get; set; }

        [Column(Name = "NomeTabellaVista")]
        public string NomeTabellaVista { get; set; }

        [Column(Name = "CampoFiltroPers")]
        public string CampoFiltroPers { get; set; }

        /// <summary>
        /// Explicitly set to Nessuno, which is also the default value of this enum because Nessuno
        /// is 0. A new filter therefore names no table until one is assigned, and the same holds
        /// for Operatore below.
        /// </summary>
        [Column(Name = "NomeTabellaFiltroPers")]
        public TabelleFiltriAvanzati NomeTabellaFiltroPers { get; set; } = TabelleFiltriAvanzati.Nessuno;

        [Column(Name = "Operatore")]
        public OperatoreFiltriAvanzatiCatalogo Operatore { get; set; } = OperatoreFiltriAvanzatiCatalogo.Nessuno;

        [Column(Name="TipoCampoFiltroPers")]
        public string TipoCampoFiltroPers { get; set; }

        [Column(Name = "IsDefault")]
        public bool IsDefault { get; set; }


        #region IUpdatableEntity Members

        public EntityState State { get; set; }

        #endregion

        /// <summary>
        /// Members carry explicit values, so reordering or inserting members does not change the
        /// numbers of existing ones, which matters once values are stored.
        /// </summary>
        public enum OperatoreFiltriAvanzatiCatalogo
        {
            Nessuno = 0,
            Uguale = 1,
            NonUguale = 2,
            Maggiore = 3,
            Minore = 4,
            MaggioreUguale = 5,
            MinoreUguale = 6,
            Contiene = 7
        }

        public enum TabelleFiltriAvanzati
        {
            Nessuno = 0,
            MAGAnagraficaArticoli = 1,
            TabellaFiltriAvanzati = 2
        }

    }
}
