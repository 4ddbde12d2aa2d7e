using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Common
{
	/// <summary>
	/// Riga del cruscotto della fatturazione elettronica
	/// </summary>
	public class RigaCruscottoFattElettronicaDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Metodo utilizzato per intercettare il tipo di dato
		/// </summary>
		/// <param name="EDIName">Tipo da creare</param>
		/// <returns>Tipo dell'oggetto</returns>
		protected override Type GetEDIType(string EDIName)
		{      
			// Every entity name maps to the same row type.
			return typeof(RigaCruscottoFattElettronica);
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
			// Reads one electronic-invoice file row by its key. The caller must supply @idFile in
			// Parameters, which are passed through unchanged.
			string commandText = @"SELECT IdFile, Attachment, Contenuto
                            FROM TELFattElettronicaPAS 
                            WHERE IdFile = @idFile";

			return DataDBFactory.DBCreate().ExecuteRead<RigaCruscottoFattElettronica>(commandText, this.Parameters);
		}
		
	}
}
