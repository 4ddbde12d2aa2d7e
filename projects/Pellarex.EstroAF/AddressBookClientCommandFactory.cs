using Pellarex.EstroAF.Core;
using System;
using System.Runtime.ExceptionServices;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Factory per l'invoker della rubrica
	/// </summary>
	public static class AddressBookClientCommandFactory
	{
		/// <summary>
		/// Riferimento all'invoker per la rubrica
		/// </summary>
		/// <returns></returns>
		public static IAddressBookCommand Create()
		{
			try
			{
				// The type is loaded by name. A type that does not implement IAddressBookCommand
				// yields null, not an exception.
				return TypeHelper.Create("Pellarex.Anagrafiche.AddressBookCommandManager, AnagraficheManager") as IAddressBookCommand;
			}
			catch (Exception ex)
			{
				// Any failure to create it is rethrown with the cause kept as the inner exception.
				throw new Exception("L'AddressBookCommand per la creazione della Rubrica non esiste.", ex);
			}
		}
	}
}
