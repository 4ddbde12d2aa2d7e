/*
 * Reads one ticket-activity precompilation from CRMPrecompilazioneAttivitaTicket by
 * CodPrecompilazione and returns it as a PrecompilazioneAttivitaTicket. Besides the stored codes,
 * it reads descriptions from the tables for the activity code, assigned group, assigned operator,
 * ticket state and ticket typology. The result therefore carries both codes and labels in a single
 * query.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Text;

namespace Pellarex.CRM
{
    public class PrecompilazioneAttivitaTicketDataInfoProvider : EntityDataInfoProviderBase
    {
        protected override Type GetEDIType(string EDIName)
        {
            return typeof(PrecompilazioneAttivitaTicket);
        }

        protected override Type GetGenericParameterType(string ediName)
        {
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            DataParameters parameters = Parameters;

            StringBuilder sqlString = new StringBuilder();
            // Columns that also exist in a joined table are qualified with the main table name.
            // Descrizione, IdStatoTicket, CodTipologiaTicket and CodAttivitaTicket would otherwise
            // be ambiguous.
            sqlString.Append("SELECT CodPrecompilazione, CRMPrecompilazioneAttivitaTicket.Descrizione, CodiceGruppoAss, CodOperaioAss, CRMPrecompilazioneAttivitaTicket.IdStatoTicket, ");
            sqlString.Append("CRMPrecompilazioneAttivitaTicket.CodTipologiaTicket, CRMPrecompilazioneAttivitaTicket.CodAttivitaTicket, ");
            sqlString.Append("Note, NoteRisposta, AssegnaAMeStesso, TestoDomandaInAttivita, TestoAttivitaInRisposta, ");
            // Each joined description gets its own alias so the labels land in separate result
            // fields instead of colliding with the main Descrizione.
            sqlString.Append("CRMCodiciAttivitaTicket.Descrizione as DescrizioneCodiceAttivita, ");
            sqlString.Append("GASS.DescrizioneGruppo AS DescrizioneGruppoCRMAss, OASS.Descrizione AS DescrizioneOperatoreAss, ");
            sqlString.Append("CRMStatoTicket.Descrizione AS DescrizioneStatoTicket, CRMTipologiaTicket.Descrizione AS DescrizioneTipologiaTicket  ");
            sqlString.Append("FROM CRMPrecompilazioneAttivitaTicket ");
            // Left outer joins keep the precompilation row even when a code or assignment has no
            // match in the related table; that description then comes back null.
            sqlString.Append("LEFT OUTER JOIN CRMCodiciAttivitaTicket ON CRMPrecompilazioneAttivitaTicket.CodAttivitaTicket = CRMCodiciAttivitaTicket.CodAttivitaTicket ");
            sqlString.Append("LEFT OUTER JOIN PRDOperai OASS ON CRMPrecompilazioneAttivitaTicket.CodOperaioAss = OASS.CodOperaio ");
            sqlString.Append("LEFT OUTER JOIN CRMGruppi GASS ON CRMPrecompilazioneAttivitaTicket.CodiceGruppoAss = GASS.CodiceGruppo ");
            sqlString.Append("LEFT OUTER JOIN CRMStatoTicket ON CRMPrecompilazioneAttivitaTicket.IdStatoTicket = CRMStatoTicket.IdStatoTicket ");
            sqlString.Append("LEFT OUTER JOIN CRMTipologiaTicket ON CRMPrecompilazioneAttivitaTicket.CodTipologiaTicket = CRMTipologiaTicket.CodTipologiaTicket ");
            sqlString.Append("WHERE CodPrecompilazione = @CodPrecompilazione ");

            return DataDBFactory.DBCreate().ExecuteRead<PrecompilazioneAttivitaTicket>(sqlString.ToString(), parameters);
        }
    }
}
