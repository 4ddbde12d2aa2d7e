/*
 * Configures accounting-numbering reports for two module names. The constructor maps itemName to a
 * TipoPrimaNota, and Read and ReadFromTemplate copy that value onto the entity.
 * GetRecordSelections uses it to choose which table the exercise and sezionale filters refer to.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    public class NumerazioniContabiliReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Assigned only for RptNumerazioniContabili or RptNumerazioniProvvisorie. Any other
        /// itemName leaves the enum's default value.
        /// </summary>
        private TipoPrimaNota mTipoNumerazione;
        #region Contructor

        /// <summary>
        /// Inizializza la classe <see cref="NumerazioniContabiliReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected NumerazioniContabiliReportEngine(string itemName) : base(itemName) 
        {
            if (itemName == "RptNumerazioniContabili")
            {
                mTipoNumerazione = TipoPrimaNota.Contabilità;
            }
            else if (itemName == "RptNumerazioniProvvisorie")
            {
                mTipoNumerazione = TipoPrimaNota.Extra;
            }
        }
        #endregion
        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected NumerazioniContabiliReportEntity Entity { get { return mEntity as NumerazioniContabiliReportEntity; } }

        #endregion

        #region method override

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoNumerazione = mTipoNumerazione;

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Applied again after template loading, so the module's numbering type overrides the
            // one in the template.
            Entity.TipoNumerazione = mTipoNumerazione;

            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters records = base.GetRecordSelections();
            string anagFrom;
            // Contabilità targets COGNumerazioniContabili. Every other value, Extra included,
            // targets COGNumerazioniExtra.
            if (Entity.TipoNumerazione == TipoPrimaNota.Contabilità)
            {
                anagFrom = "COGNumerazioniContabili";
            }
            else
            {
                anagFrom = "COGNumerazioniExtra";
            }
            // The exercise filter is added only when CodiciDaA returns at least one code.
            List<short> codEsersizi = UtilityGestionale.CodiciDaA(Entity.EsercizioDa, Entity.EsercizioA, false);
            if (codEsersizi.Count > 0)
                records.Add(new DataParameter("CodEsercizio", "CodEsercizio", anagFrom, DataType.Int, Operator.Between, codEsersizi));

            // This CodiciDaA overload also takes the string length read from the SezionaleA
            // attribute. The list is built without the data layer, and an empty list adds no
            // sezionale filter.
            List<string> sezionaliIva = UtilityGestionale.CodiciDaA(Entity.SezionaleDa, Entity.SezionaleA, Entity.GetStringLenFromAttribute("SezionaleA"), false);
            if (sezionaliIva.Count > 0)
                records.Add(new DataParameter("Sezionale", "Sezionale", anagFrom, DataType.String, Operator.Between, sezionaliIva));
            
            return records;
        }
        #endregion
    }
}
