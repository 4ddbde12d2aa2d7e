/*
 * Prints property prime notes. The constructor reads the item name to decide whether this is the
 * document variant, and both read paths copy that flag onto the entity once the base has loaded
 * it. The header lists the entered property code bounds. Record selection limits
 * `COGPrimeNoteProprieta` rows to the `CodProprieta` values that `CodBetween` returns for that
 * range.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class ProprietaPrimeNoteReportEngine : InvioMailBaseReportEngine
    {
        #region Membri
        /// <summary>
        /// Assigned only in the constructor and later copied onto the entity by `Read` and
        /// `ReadFromTemplate`.
        /// </summary>
        private bool mPrimaNotaDocumento;
        #endregion

        #region Costruttori
        protected ProprietaPrimeNoteReportEngine(string itemName)
            : base(itemName)
        {
            // Only these two item names are mapped; any other name leaves the field at its default
            // of false.
            switch (itemName)
            {
                case "RptPrimeNoteProprieta": mPrimaNotaDocumento = false; break;
                case "RptPrimeNoteProprietaDoc": mPrimaNotaDocumento = true; break;
            } 
        }
        #endregion

        #region Proprieta
        protected ProprietaPrimeNoteReportEntity Entity => mEntity as ProprietaPrimeNoteReportEntity;

        #endregion

        #region Metodi AbstractPrintEngine

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {            
            base.Read(param);
            // Set after `base.Read` so the flag from the item name is what the entity carries,
            // whatever the base loaded.
            Entity.PrimaNotaDocumento = mPrimaNotaDocumento;
            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {            
            base.ReadFromTemplate(templateName);
            // Same ordering as in `Read`, for the template path.
            Entity.PrimaNotaDocumento = mPrimaNotaDocumento;
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> retVal = base.GetHeaderSelection();
            // Each bound adds a line only when it has non-whitespace text, so an open range shows
            // one line or none.
            if (!string.IsNullOrWhiteSpace(Entity.CodiceProprietaDa))
            {
                retVal.Add(new TextItem("Dal Codice: " + Entity.CodiceProprietaDa));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodiceProprietaA))
            {
                retVal.Add(new TextItem("Al Codice: " + Entity.CodiceProprietaA));
            }

            return retVal;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            UtilityGestionaleDataLayer udl = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // The code length passed is read from the attribute on `CodiceProprietaA` and applies
            // to both bounds.
            List<string> codiciOrfani = udl.CodBetween(Entity.CodiceProprietaDa, Entity.CodiceProprietaA, Entity.GetStringLenFromAttribute(nameof(Entity.CodiceProprietaA)), false, "COGPrimeNoteProprieta", "CodProprieta");
            // An empty list adds no filter, so the report is then not narrowed by property code.
            if (codiciOrfani.Count > 0)
                parameters.Add(new DataParameter("CodProprieta", "CodProprieta", "COGPrimeNoteProprieta", DataType.String, Operator.In, codiciOrfani));

            return parameters;
        }
        #endregion
    }
}
