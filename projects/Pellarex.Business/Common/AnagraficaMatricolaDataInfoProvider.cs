/*
 * Loads one serial-number record from MAGAnagraficaMatricole, choosing the WHERE clause from the
 * parameters the caller supplied. An internal IdMatricola comes first. Failing that, an article,
 * supplier and external serial number are used. Otherwise the code uses the article and serial
 * number, plus the year when NumerazionePerAnno finds the article's numbering class is numbered
 * per year. That lookup runs as a separate query before the main read.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class AnagraficaMatricolaDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaMatricola);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT * FROM MAGAnagraficaMatricole WHERE ");

            // The checks run in a fixed priority order. For example, if the caller supplies both
            // IdMatricola and IdFornitore, only @IdMatricola filters the query.
            if (this.Parameters.Contains("IdMatricola"))
            {
                sb.Append("IdMatricola = @IdMatricola");
            }
            else if (this.Parameters.Contains("IdFornitore"))
            {
                // This branch also needs @Articolo and @MatricolaEsterna in Parameters, not only
                // the IdFornitore that selected it.
                sb.Append("CodArt = @Articolo AND IdAnagrafica = @IdFornitore AND CodMatricolaEsterna = @MatricolaEsterna");
            }
            else
            {
                // Reaching this branch requires an Articolo parameter, and its value is cast to
                // string before the class lookup.
                if (NumerazionePerAnno((string)this.Parameters["Articolo"].Value))
                {
                    // When the class numbers per year, @Anno must also be supplied, and it is
                    // added to article and serial number as a key.
                    sb.Append("CodArt = @Articolo AND CodMatricola = @Matricola AND Anno = @Anno");
                }
                else
                {
                    sb.Append("CodArt = @Articolo AND CodMatricola = @Matricola");
                }
            }
			
            return DataDBFactory.DBCreate().ExecuteRead<AnagraficaMatricola>(sb.ToString(), this.Parameters);
		}
        /// <summary>
        /// Finds the article in MAGAnagraficaArticoli and reads the NumerazionePerAnno flag of its
        /// numbering class from MAGParametriMatricole. The result is false when the article row is
        /// not found.
        /// </summary>
        private bool NumerazionePerAnno(string articolo)
        {
            DataTable dtClasse = new DataTable();
            StringBuilder sb = new StringBuilder();

            DataParameter allegatoParameter = new DataParameter("Articolo", DataType.String, articolo);

            // The LEFT JOIN keeps the article row even when its CodClasseNumerazioneMatricole
            // matches no class.
            sb.Append("SELECT NumerazionePerAnno FROM MAGAnagraficaArticoli A LEFT JOIN MAGParametriMatricole PM ON A.CodClasseNumerazioneMatricole = PM.CodClasse WHERE A.CodArt = @Articolo");

            DataDBFactory.DBCreate().ExecuteRead(dtClasse, sb.ToString(), allegatoParameter);

            return (dtClasse.Rows.Count > 0) ? dtClasse.Rows[0].GetField<bool>("NumerazionePerAnno") : false;
        }
	}
}
