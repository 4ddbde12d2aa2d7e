using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
	/// <summary>
	/// NumeroLinea and Importo carry no Column attribute, so they are not mapped to the table.
	/// NumeroLinea only links the XML line to the stored row.
	/// </summary>
	public class TELContropartitaEntity : AbstractUpdatableEntity
	{
        #region Properties
        /// <summary>
        /// Rappresenta l'identificativo dell'anagrafica sul database
        /// </summary>
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        /// <summary>
		/// Rappresenta il numero di riga che stiamo analizzando
		/// </summary>
		/// <remarks>Questo campo serve non salvarlo su database, ma a fare la ponticella
		/// tra la riga estratta dall'XML e la riga presente sul database</remarks>
		public int NumeroLinea { get; set; }

		/// <summary>
		/// Rappresenta l'articolo per il quale si vuole definire la contropartita specifica per il 
		/// codice IVA e per il codice del fornitore
		/// </summary>
        [Column(Name = "CodArticolo")]
        public string Articolo { get; set; }

        /// <summary>
        /// Rappresenta il codice del conto da utilizzare
        /// </summary>
        [Column(Name = "CodContropartita")]
        public string CodConto { get; set; }

        /// <summary>
        /// Rappresenta la descrizione del conto
        /// </summary>
        [Column(Name = "Descrizione")]
        public string DescrizioneConto { get; set; }
        /// <summary>
        /// Definisce l'importo da utilizzare per le partite doppie (per il momento se differente, non si gestisce)
        /// </summary>
        public decimal Importo { get; set; }
        #endregion Properties
    }

    public static class TELContropartitaExt
    {
        /// <summary>
        /// First throws InvalidOperationException when no entry has the line's NumeroLinea. With
        /// duplicate line numbers, the earliest entry in list order wins. A null list throws
        /// ArgumentNullException.
        /// </summary>
        public static string GetConto(this List<TELContropartitaEntity> instance, XmlFatturazioneElettronicaRiga xmlRiga)
        {
            return instance.First(a => a.NumeroLinea == xmlRiga.NumeroLinea).CodConto;
        }

        /// <summary>
        /// The lookup rules of GetConto apply here too, so the account code and description come
        /// from the same entry.
        /// </summary>
        public static string GetDescrizioneConto(this List<TELContropartitaEntity> instance, XmlFatturazioneElettronicaRiga xmlRiga)
        {
            return instance.First(a => a.NumeroLinea == xmlRiga.NumeroLinea).DescrizioneConto;
        }
    }
}
