/*
 * Obtains a NumerazioneDocumento for a defect report by delegating to
 * NumerazioneSegnalazioneDifettiDataLayer. It passes the report date and the numbering code taken
 * from the provider parameters, and builds no SQL of its own.
 */
using Microsoft.VisualBasic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
    public class NumerazioneSegnalazioneDifettiDataInfoProvider : Pellarex.EstroAF.Engines.EntityDataInfoProviderBase
    {
        
        protected override System.Type GetEDIType(string EDIName)
        {
            return typeof(NumerazioneDocumento);
        }
        
        protected override System.Type GetGenericParameterType(string ediName)
        {
            return null;
        }
        
        protected override Pellarex.EstroAF.EntityDataInfoBase CreateEDI(string entityName)
        {
            DateTime dateProtocollo; string codNumerazione;
            // Both values are cast directly. DataSegnalazione must hold a DateTime, since a null
            // would fail the unboxing, and CodiceNumerazione must be a string or null.
            dateProtocollo = (DateTime)Parameters["DataSegnalazione"].Value;
            codNumerazione = (string)Parameters["CodiceNumerazione"].Value;
            Pellarex.Qualita.NumerazioneSegnalazioneDifettiDataLayer dataLayer = this.CreateDataLayer<Pellarex.Qualita.NumerazioneSegnalazioneDifettiDataLayer>("NumerazioneSegnalazioneDifettiDataLayer");
            
            return dataLayer.GetNumerazioneDocumento(dateProtocollo, codNumerazione, false);
        }
    }
}
