using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using System;

namespace Pellarex.Common
{
	/// <summary>
	/// Classe di gestione del DataInfoProvider per i dati relativi ad una anagrafica banche.
	/// </summary>
	public class AnagraficaBancheDataInfoProvider : EntityDataInfoProviderBase
	{
		/// <summary>
		/// Restituisce il tipo definito
		/// </summary>
		/// <param name="EDIName">Il nome del tipo EDI</param>
		/// <returns></returns>
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaBanche);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		/// <summary>
		/// Metodo che crea un'oggetto del tipo richiesto. Il tipo richiesto è del tipo che 
		/// definisce forzatamente ed obbligatoriamente una dataInfo. Per ogni tipo di dataInfo
		/// richiesta è possibile definire un oggetto DataInfoProvider che estende questo tipo di classe e
		/// che implementi il metodo CreateEDI.
		/// </summary>
		/// <param name="entityName">Nome del tipo di oggetto dataInfo da creare</param>
		/// <returns>L'oggetto di tipo dataInfo</returns>
		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			var DBOperator = DataDBFactory.DBCreate();
      // When the caller omits parameters, the type defaults to Ditta and both ids to 0.
      TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Azienda;
			int idAnagrafica = 0;
			int idBanca = 0;
			string commandText = string.Empty;

			if (this.Parameters.FindByName("TipoAnagrafica") != null)
				tipoAnagrafica = (TipoAnagrafica)this.Parameters["TipoAnagrafica"].Value;

			if (this.Parameters.FindByName("IdAnagrafica") != null)
				idAnagrafica = (int)this.Parameters["IdAnagrafica"].Value;

			if (this.Parameters.FindByName("IdBanca") != null)
				idBanca = (int)this.Parameters["IdBanca"].Value;

			// The registry type picks the bank table. Any type other than the three listed leaves
			// commandText empty.
			switch (tipoAnagrafica)
			{
				case TipoAnagrafica.Azienda:
					// Company banks are found by IdBanca alone. @idAnagrafica is still added
					// below, but this query does not use it.
					commandText = @"SELECT Abi, Cab, Descrizione FROM STDBancheDitta WHERE IdBanca = @idBanca AND IdBanca = @idBanca";
					break;
				case TipoAnagrafica.Cliente:

					// With IdBanca 0, the first bank of the customer is returned. IdBanca is
					// selected so the caller learns which bank that was.
					if (idBanca != 0)
						commandText = @"SELECT STDBancheClienti.CodNazione, Abi, Cab, STDBancheClienti.Descrizione, NumeroCc, CheckDigitIBAN, Iban, CodiceCIN, CodIso, CodicePaeseIBAN 
                                FROM STDBancheClienti 
                                LEFT JOIN STDNazioni ON STDBancheClienti.CodNazione = STDNazioni.CodNazione 
                                WHERE IdAnagrafica = @idAnagrafica AND IdBanca = @idBanca";
					else
						commandText = @"SELECT TOP 1 IdBanca, STDBancheClienti.CodNazione, Abi, Cab, STDBancheClienti.Descrizione, NumeroCc, CheckDigitIBAN, Iban, CodiceCIN, CodIso, CodicePaeseIBAN 
                                FROM STDBancheClienti 
                                LEFT JOIN STDNazioni ON STDBancheClienti.CodNazione = STDNazioni.CodNazione 
                                WHERE IdAnagrafica = @idAnagrafica";
					break;
				case TipoAnagrafica.Fornitore:

					// Suppliers follow the same rule as customers: an explicit IdBanca selects
					// that bank, 0 takes the first one found.
					if (idBanca != 0)
						commandText = @"SELECT STDBancheFornitori.CodNazione, Abi, Cab, STDBancheFornitori.Descrizione, NumeroCc, CheckDigitIBAN, Iban, CodiceCIN, CodIso, CodicePaeseIBAN  
                                FROM STDBancheFornitori 
                                LEFT JOIN STDNazioni ON STDBancheFornitori.CodNazione = STDNazioni.CodNazione 
                                WHERE IdAnagrafica = @idAnagrafica AND IdBanca = @idBanca";
					else
						commandText = @"SELECT TOP 1 IdBanca, STDBancheFornitori.CodNazione, Abi, Cab, STDBancheFornitori.Descrizione, NumeroCc, CheckDigitIBAN, Iban, CodiceCIN, CodIso, CodicePaeseIBAN   
                                FROM STDBancheFornitori 
                                LEFT JOIN STDNazioni ON STDBancheFornitori.CodNazione = STDNazioni.CodNazione 
                                WHERE IdAnagrafica = @idAnagrafica";
					break;
			}

			// Both parameters are always added, whichever query was chosen, so every branch finds
			// the names it uses.
			DataParameters param = new DataParameters();

			param.Add(new DataParameter("@idAnagrafica", DataType.Int, idAnagrafica));
			param.Add(new DataParameter("@idBanca", DataType.Int, idBanca));

			return DBOperator.ExecuteRead<AnagraficaBanche>(commandText , param);
		}
	}
}
