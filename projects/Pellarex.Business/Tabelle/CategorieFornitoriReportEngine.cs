/*
 * Filters a supplier category report by a code range on STDCategorieFornitori.CodCatFornitore and
 * shows that range in the header. Record selection adds to the base parameters, but the header is
 * built from scratch. Read is overridden to hand back the mEntity field.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Tabelle
{
    public class CategorieFornitoriReportEngine : InvioMailBaseReportEngine
    {
		#region Constructor

		protected CategorieFornitoriReportEngine(string itemName) : base(itemName)
        {             
        }

        #endregion Constructor

        #region Private Properties
        protected CategorieFornitoriReportEntity Entity
        {
            get
            {
                return mEntity as CategorieFornitoriReportEntity;
            }
        }

		#endregion Private Properties

		#region Protected Method

		/// <summary>
		/// Runs the base read and then returns the mEntity field itself, not the base's return
		/// value.
		/// </summary>
		protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return mEntity;
        }

        /// <summary>
        /// The code length passed to CodBetween comes from the attribute on DalCodice. An empty
        /// result adds no condition.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters listaParam = base.GetRecordSelections();

            var intervallo = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
                .CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, "DalCodice"), false, "STDCategorieFornitori", "CodCatFornitore");

            if (intervallo.Count > 0)
            {
                listaParam.Add(new DataParameter("CodCatFornitore", "CodCatFornitore", "STDCategorieFornitori", DataType.String, Operator.In, intervallo));
            }
            return listaParam;
        }

        /// <summary>
        /// This starts from a new empty list instead of the base header, so only the Dal and Al
        /// code lines appear. Whitespace-only bounds are skipped.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> listaFiltriUtente = new List<TextItem>();

            if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
            {
                listaFiltriUtente.Add(new TextItem("Dal Codice: {0}", -1, Entity.DalCodice));
            }

            if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
            {
                listaFiltriUtente.Add(new TextItem("Al Codice: {0}", -1, Entity.AlCodice));
            }

            return listaFiltriUtente;
        }

        #endregion Protected Method
    }
}
