/*
 * Builds the selection header and the record filter for a report over transformation criteria,
 * taking its bounds from the typed report entity. GetHeaderSelection adds to the base header
 * lines: the from and to criterion descriptions, and the names of any origin and destination
 * document types that were set. GetRecordSelections adds to the base filters an IN condition on
 * each of three columns of STDCriteriTrasformazioneTeste. Each condition is added only when the
 * code list built from its pair of bounds is non-empty.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Collections.Generic;

namespace Pellarex.Tabelle
{
    public class CriteriTrasformazioneReportEngine : InvioMailBaseReportEngine
    {
        protected CriteriTrasformazioneReportEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the shared mEntity. The as cast yields null when mEntity is another type,
        /// and every member access below would then throw.
        /// </summary>
        protected CriteriTrasformazioneReportEntity Entity => mEntity as CriteriTrasformazioneReportEntity;

        protected override List<TextItem> GetHeaderSelection()
        {
            var listaStampe = base.GetHeaderSelection();
            // The from criterion is looked up by id so the header can show its description. It is
            // listed only when the lookup reports it valid and the description has text.
            CriteriTrasformazione oCriterio = AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.DalCriterio);
            if (oCriterio.IsValid && !string.IsNullOrWhiteSpace(oCriterio.Descrizione))
                listaStampe.Add(new TextItem("Dal Criterio: {0}", -1, oCriterio.Descrizione));
            CriteriTrasformazione oCriterioA = AlbeTorCommon.GetCriteriTrasformazione(AlbeTor, Entity.AlCriterio);
            if (!string.IsNullOrWhiteSpace(oCriterioA.Descrizione))
                listaStampe.Add(new TextItem("Al Criterio: {0}", -1, oCriterioA.Descrizione));
            // A document type bound counts as set only when it is greater than zero. It is shown
            // by its descriptive name, not its number.
            if (Entity.DalDocumentoOrigine > 0)
                listaStampe.Add(new TextItem("Dal Documento Origine: {0}", -1, UtilityGestionale.DescrizioneTipologiaDocumento(Entity.DalDocumentoOrigine, true)));
            if (Entity.AlDocumentoOrigine > 0)
                listaStampe.Add(new TextItem("Al Documento Origine: {0}", -1, UtilityGestionale.DescrizioneTipologiaDocumento(Entity.AlDocumentoOrigine, true)));
            if (Entity.DalDocumentoDestinazione > 0)
                listaStampe.Add(new TextItem("Dal Documento Destinazione: {0}", -1, UtilityGestionale.DescrizioneTipologiaDocumento(Entity.DalDocumentoDestinazione, true)));
            if (Entity.AlDocumentoDestinazione > 0)
                listaStampe.Add(new TextItem("Al Documento Destinazione: {0}", -1, UtilityGestionale.DescrizioneTipologiaDocumento(Entity.AlDocumentoDestinazione, true)));
            return listaStampe;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters returnValue = base.GetRecordSelections();
            // Each integer pair of bounds is turned into an explicit code list. An empty list adds
            // no condition, so that column is left unfiltered.
            List<int> codiciBetween = UtilityGestionale.CodiciDaA(Entity.DalCriterio, Entity.AlCriterio, false);
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("IdParametri", "IdParametri", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.In, codiciBetween));
            // The document type bounds are cast to int so they use the same integer CodiciDaA call
            // as the criterion ids. The same list variable is reused for each pair.
            codiciBetween = UtilityGestionale.CodiciDaA((int)Entity.DalDocumentoOrigine, (int)Entity.AlDocumentoOrigine, false);
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("TipoDocumentoOrigine", "TipoDocumentoOrigine", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.In, codiciBetween));
            codiciBetween = UtilityGestionale.CodiciDaA((int)Entity.DalDocumentoDestinazione, (int)Entity.AlDocumentoDestinazione, false);
            if (codiciBetween.Count > 0)
                returnValue.Add(new DataParameter("TipoDocumentoDestinazione", "TipoDocumentoDestinazione", "STDCriteriTrasformazioneTeste", DataType.Int, Operator.In, codiciBetween));
            return returnValue;
        }
    }
}
