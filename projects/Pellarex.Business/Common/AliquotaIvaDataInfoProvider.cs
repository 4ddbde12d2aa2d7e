using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;

namespace Pellarex.Common
{
	/// <summary>
	/// Riepilogo Aliquota Iva
	/// </summary>
	public class AliquotaIvaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Metodo utilizzato per intercettare il tipo di dato
		/// </summary>
		/// <param name="EDIName">Tipo da creare</param>
		/// <returns>Tipo dell'oggetto</returns>
		protected override Type GetEDIType(string EDIName)
		{      
			return typeof(AliquotaIva);
		}

		/// <summary>
		/// Metodo che definisce il tipo di parametro generico.
		/// </summary>
		/// <param name="ediName">Nome del tipo di oggetto che verrà poi trasformato in generico</param>
		/// <returns></returns>
		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Metodo che crea l'oggetto datainfo
		/// </summary>
		/// <param name="entityName">Nome del tipo di oggetto da creare</param>
		/// <returns></returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			// The caller supplies @codIva. The rate comes back with its nature, reverse-charge,
			// pro-rata and stamp-duty settings.
			string commandText = @"SELECT CodIva, Descrizione, PercIva, PercIndetraibile, TipoIva, VolumeAffari, PlafondAcquisti, ProRata, PercIvaACosto, 
                            TipoAliquotaBL, CodIvaAutoFtReverse, Natura, ApplicaBolli, CodIvaScorporoBeniUsati  
                            FROM STDIva 
                            WHERE CodIva = @codIva";

			return DataDBFactory.DBCreate().ExecuteRead<AliquotaIva>(commandText, this.Parameters);
		}

		/// <summary>
		/// Metodo che restituisce un array di oggetti del tipo richiesto
		/// </summary>
		/// <param name="entityName"></param>
		/// <returns></returns>
		protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
		{
		  // Ignores Parameters and reads every VAT rate with all columns of STDIva, so the shape
		  // follows the table rather than a fixed column list.
		  EntityDataInfoBase[] itemsFound = DataDBFactory.DBCreate().ExecuteRead<List<AliquotaIva>>("SELECT * FROM STDIva").ToArray();

			return itemsFound;
		}
	}
}
