/*
 * Lists the shipping services that apply to a customer on a given date. It combines services tied
 * to the customer, to one of its addresses and to its payment terms. CreateEDIArray grows one SQL
 * statement with UNION parts and adds each SQL parameter only when its part is used. It then
 * returns the rows as an array.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per i servizi di spedizione dell'anagrafica cliente.
    /// </summary>
    public class ServiziSpedizioneAnagraficaClienteDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(ServizioSpedizioneAnagraficaCliente);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase[] CreateEDIArray(string entityName)
        {
            StringBuilder sqlToExecute = new StringBuilder();

            //Recupero parametri
            int idAnagrafica = (int)Parameters["IdAnagrafica"].Value;
            int idIndirizzo = (int)Parameters["IdIndirizzo"].Value; ;
            // Data bounds every service by its validity window, InizioValidita <= Data <=
            // FineValidita, in all three parts.
            DateTime data = (DateTime)Parameters["Data"].Value;
            string codPagamento = "";
			// A null CodPagamento leaves the code empty, which skips the payment-terms part. The
			// parameter itself must still be present.
			if (Parameters["CodPagamento"].Value != null)
			{
                codPagamento = Parameters["CodPagamento"].Value.ToString();
            }

            DataParameters sqlParameters = new DataParameters();
			sqlParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagrafica));
            sqlParameters.Add(new DataParameter("@Data", DataType.Date, data));

            sqlToExecute.Append("SELECT ASS.[CodServizio], ASS.[Descrizione], ASS.[Gratuito], ASS.[Accorpabile], SS.[IdServizio] FROM STDAnagraficheServiziSpedizione ASS ");
            sqlToExecute.Append("INNER JOIN TRAServiziSpedizione SS ON ASS.CodServizio = SS.CodServizio ");
            sqlToExecute.Append("WHERE ASS.IdAnagrafica = @IdAnagrafica AND SS.InizioValidita <= @Data AND SS.FineValidita>= @Data ");

			// Address-level services are added only for a positive address id; with 0 the query
			// has just the customer part.
			if (idIndirizzo > 0)
			{
                sqlParameters.Add(new DataParameter("@IdIndirizzo", DataType.Int, idIndirizzo));

                // UNION, not UNION ALL, drops rows that are identical across parts. A service
                // defined both on the customer and on the address therefore appears once when its
                // description and flags match.
                sqlToExecute.Append("UNION  ");
                sqlToExecute.Append("SELECT ASSI.[CodServizio], ASSI.[Descrizione], ASSI.[Gratuito], ASSI.[Accorpabile], SS.[IdServizio] FROM STDAnagraficheServiziSpedizioneIndirizzi ASSI ");
                sqlToExecute.Append("INNER JOIN TRAServiziSpedizione SS ON ASSI.CodServizio = SS.CodServizio ");
                sqlToExecute.Append("WHERE ASSI.IdAnagrafica = @IdAnagrafica AND ASSI.IdIndirizzo = @IdIndirizzo AND SS.InizioValidita <= @Data AND SS.FineValidita>= @Data ");
            }

			// Whitespace-only codes count as blank. For example, IdIndirizzo 0 and a blank
			// CodPagamento leave one SELECT with just @IdAnagrafica and @Data.
			if (!String.IsNullOrWhiteSpace(codPagamento))
			{
                sqlParameters.Add(new DataParameter("@CodPagamento", DataType.String, codPagamento));

                sqlToExecute.Append("UNION  ");
                // Only payment terms with Contrassegno set contribute a service. That service is
                // always reported as not free (Gratuito 0), with its description and Accorpabile
                // taken from TRAServiziSpedizione.
                sqlToExecute.Append("SELECT SS.[CodServizio], SS.[Descrizione], [Gratuito] = 0, SS.[Accorpabile], CP.[IdServizio] FROM STDCondizioniPagamentoTeste CP ");
                sqlToExecute.Append("INNER JOIN TRAServiziSpedizione SS ON CP.IdServizio = SS.IdServizio ");
                sqlToExecute.Append("WHERE CP.CodPagamento = @CodPagamento AND CP.Contrassegno = 1 AND SS.InizioValidita <= @Data AND SS.FineValidita>= @Data ");
            }

            EntityDataInfoBase[] anagraficaServiziSpedizione = ((List<ServizioSpedizioneAnagraficaCliente>)DataDBFactory.DBCreate().ExecuteRead<List<ServizioSpedizioneAnagraficaCliente>>(sqlToExecute.ToString(), sqlParameters)).ToArray(); ;

            return anagraficaServiziSpedizione;
        }

    }
}
