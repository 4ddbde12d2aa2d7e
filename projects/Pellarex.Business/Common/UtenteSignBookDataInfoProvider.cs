/*
 * Reads the signing-service profile fields of one operator from PRDOperai, as an UtenteSignBook,
 * looking the operator up by login name or by operator code.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.Common
{
    /// <summary>	
    /// Classe per parametri di tipo UtenteSignbook.
    /// </summary>
    public class UtenteSignBookDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(UtenteSignBook);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlToExecute = new StringBuilder();
			// The login lookup wins whenever UtenteLogin is present. Otherwise the caller must
			// supply @Operatore, which is compared with CodOperaio.
			if (parameters.Contains("UtenteLogin"))
			{
                sqlToExecute.Append(@"SELECT CodOperaio, TipoUtenteSignBook, CodiceFiscaleSignBook, NomeSignBook, CognomeSignBook, EmailSignBook, CellulareSignBook,
                                RagioneSocialeSignBook, PartitaIvaSignBook, InviaMailCompletamentoSignBook, PermettiDownloadDocumentiSignBook
                             FROM PRDOperai
                             WHERE UtenteLogin = @UtenteLogin");
            }
			else
			{
                sqlToExecute.Append(@"SELECT CodOperaio, TipoUtenteSignBook, CodiceFiscaleSignBook, NomeSignBook, CognomeSignBook, EmailSignBook, CellulareSignBook,
                                RagioneSocialeSignBook, PartitaIvaSignBook, InviaMailCompletamentoSignBook, PermettiDownloadDocumentiSignBook
                         FROM PRDOperai
                         WHERE CodOperaio = @Operatore");
            }


            // The caller's Parameters go to the query as they stand, so their names must match the
            // placeholders of the chosen branch.
            return dataDB.ExecuteRead<UtenteSignBook>(sqlToExecute.ToString(), parameters) ;
        }
    }
}
