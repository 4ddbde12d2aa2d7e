/*
 * Configures numerazioni distinte reports for three module names, each tied to one document type.
 * The constructor picks the type from itemName, and both Read and ReadFromTemplate stamp it onto
 * the entity. GetRecordSelections filters COGNumerazioniDistinte by exercise and by numbering
 * class.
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
    public class NumerazioneDistinteReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Set only in the constructor. An itemName that matches none of the three names leaves it
        /// at the enum's default value.
        /// </summary>
        private TipologiaDocumento mTipoDocumento;

        #region Contructor
        /// <summary>
        /// Inizializza la classe <see cref="NumerazioneDistinteReportEngine"/>.
        /// </summary>
        /// <param name="itemName">Nome del modulo.</param>
        protected NumerazioneDistinteReportEngine(string itemName) : base(itemName) 
        {
            if (itemName == "RptNumerazioneDistinteEffetti")
                mTipoDocumento = TipologiaDocumento.DistintaEffetti;
            else if (itemName == "RptNumerazioneDistintePagamenti")
                mTipoDocumento = TipologiaDocumento.DistintaPagamenti;
            else if (itemName == "RptNumerazioneDistinteIncassi")
                mTipoDocumento = TipologiaDocumento.DistintaIncassi;
        }

        #endregion

        #region Property

        /// <summary>
        /// Recupera l'entità associata al modulo.
        /// </summary>
        protected NumerazioneDistinteReportEntity Entity { get { return (NumerazioneDistinteReportEntity)mEntity; } }

        #endregion
       
        #region Override method

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            Entity.TipoDocumento = mTipoDocumento;

            return Entity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            // Reapplied after a template is loaded, so a saved template cannot change the document
            // type tied to the module.
            Entity.TipoDocumento = mTipoDocumento;

            return Entity;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters records = base.GetRecordSelections();
            // Exercise codes come from CodiciDaA, and a Between filter on CodEsercizio is added
            // only if that list is non-empty.
            List<short> codEsercizi = UtilityGestionale.CodiciDaA(Entity.EsercizioDa, Entity.EsercizioA, false);
            if (codEsercizi.Count > 0)
                records.Add(new DataParameter("CodEsercizio", "CodEsercizio", "COGNumerazioniDistinte", DataType.Int, Operator.Between, codEsercizi));

            // Class codes come from the data layer's CodBetween over
            // COGNumerazioniDistinte.ClasseNumerazione, using the string length taken from the
            // ClasseA attribute. An empty result adds no filter.
            List<string> classi = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.ClasseDa, Entity.ClasseA, Entity.GetStringLenFromAttribute("ClasseA"), false, "COGNumerazioniDistinte", "ClasseNumerazione");
            if (classi.Count > 0)
                records.Add(new DataParameter("ClasseNumerazione", "ClasseNumerazione", "COGNumerazioniDistinte", DataType.String, Operator.Between, classi));

            return records;
        }
        #endregion
    }
}
