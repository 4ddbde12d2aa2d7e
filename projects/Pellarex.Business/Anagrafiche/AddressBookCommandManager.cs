/*
 * Opens a modal card of extra address-book details for a record and copies the returned contact
 * fields back into the given address-book entity. Records of type "Utenti" are skipped entirely.
 * If the modal returns no entity, nothing is copied.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Anagrafiche
{
	public class AddressBookCommandManager : IAddressBookCommand
	{
		public void Show(string tipoAnagrafica, AddressBookEntity entity, ClientCommand clientCommand)
		{
			if (tipoAnagrafica != "Utenti")
			{
				var anagraficaLoaderParams = new InformazioniAggiuntiveRubricaAziendaleParamEntity { TipoAnagrafica = tipoAnagrafica, IdAnagrafica = entity.PkValue, IdRiferimento = entity.PkRefValue,IsReadOnly = entity.IsReadOnly };
				string cardName = string.Empty;
				// The card depends on the record type: "Agenti" and "Liberi" each have their own
				// card, and every other type uses the generic one.
				if (tipoAnagrafica == "Agenti")
					cardName = "InformazioniAggiuntiveRubricaAziendaleAgenti";
				else if (tipoAnagrafica == "Liberi")
					cardName = "InformazioniAggiuntiveRubricaAziendaleLibere";
				else
					cardName = "InformazioniAggiuntiveRubricaAziendale";
				var anagrafica = clientCommand.ShowModal<InformazioniAggiuntiveRubricaAziendaleEntity>(cardName , null, null, anagraficaLoaderParams, false) as InformazioniAggiuntiveRubricaAziendaleEntity;
				if (anagrafica != null)
				{
					entity.Cognome = anagrafica.Cognome;
					if (tipoAnagrafica == "Agenti")
					{
						// For agents the business name goes into Nome. Only "Liberi" records also
						// receive RagioneSociale.
						entity.Nome = anagrafica.RagioneSociale;
					}
					else
					{
						entity.Nome = anagrafica.Nome;
						if (tipoAnagrafica == "Liberi")
						{
							entity.RagioneSociale = anagrafica.RagioneSociale;
						}
					}
					entity.Telefono = anagrafica.Telefono1;
					entity.Telefono2 = anagrafica.Telefono2;
					entity.Portatile = anagrafica.Cellulare;
					entity.Mail = anagrafica.Mail;
				}
			}
		}
	}


}
