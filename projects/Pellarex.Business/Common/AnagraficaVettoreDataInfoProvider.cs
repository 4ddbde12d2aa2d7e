/*
 * Loads one carrier record by joining STDAnagraficaVettori with the shared master-data table, then
 * fills in its category from TRAVettoriAssociati. Both queries run on the same DataDB instance
 * with the same Parameters, so @idAnagrafica must be present. The category step writes to the
 * entity only when it finds a non-zero category.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Common
{
	public class AnagraficaVettoreDataInfoProvider : EntityDataInfoProviderBase
	{
		protected override Type GetEDIType(string EDIName)
		{
			return typeof(AnagraficaVettore);
		}

		protected override Type GetGenericParameterType(string ediName)
		{
			return null;
		}

		protected override EntityDataInfoBase CreateEDI(string entityName)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append("SELECT  Anag.IdAnagrafica, Anag.RagioneSociale, Anag.RagioneSociale2, Anag.Indirizzo, Anag.Citta, Anag.Localita, Anag.Cap, Anag.Provincia, Anag.CodNazione, ");
			sb.Append("Anag.PartitaIva, Anag.CodiceFiscale, Anag.Telefono, Anag.Telefono2, Anag.Portatile, Anag.Fax, Anag.E_mail, Anag.Internet, Anag.CodDivisa, Anag.CodLingua, ");
			sb.Append("Anag.Cliente, Anag.Fornitore, Anag.Agente, Anag.Vettore, Leads = 0, Anag.CassaCorrispettivi, AnagV.SpeseTrasporto, AnagV.FineValidita, ");
			sb.Append("AnagV.VecchioCodice, STDNazioni.TipoNazione ");
			sb.Append("FROM STDAnagraficaVettori AS AnagV INNER JOIN STDAnagrafiche AS Anag ON AnagV.IdAnagrafica = Anag.idAnagrafica ");
			sb.Append("LEFT JOIN STDNazioni ON Anag.CodNazione = STDNazioni.CodNazione ");
			sb.Append("WHERE AnagV.IdAnagrafica = @idAnagrafica ");

			// One DataDB is created and reused for both reads.
			DataDB DB = DataDBFactory.DBCreate();
			// The entity is read first because the category lookup that follows writes into it.
			AnagraficaVettore anagraficaVettore = DB.ExecuteRead<AnagraficaVettore>(sb.ToString(), this.Parameters);

			sb = new StringBuilder();
			// Only the first row returned is read, even if the carrier has several associations.
			sb.Append("SELECT TOP 1 * FROM TRAVettoriAssociati WHERE IdAnagrafica = @idAnagrafica");

            DataTable dtCategoriaVettori = new DataTable();
            DB.ExecuteRead(dtCategoriaVettori, sb.ToString(), this.Parameters);

            if (dtCategoriaVettori.Rows.Count > 0)
            {
                int idCategoria = dtCategoriaVettori.Rows[0].GetField<int>("IdCategoriaVettori");
                // A zero category leaves IdCategoriaVettore as ExecuteRead set it. For example, a
                // row with IdCategoriaVettori = 0 changes nothing, while a row with 5 sets the
                // property to 5.
                if (idCategoria != 0)
                {
                    anagraficaVettore.IdCategoriaVettore = idCategoria;
                }
            }

            return anagraficaVettore;
		}
	}
}
