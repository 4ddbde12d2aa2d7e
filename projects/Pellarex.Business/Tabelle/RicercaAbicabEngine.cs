/*
 * Loads the paged bank list for the RicercaBanche modal, optionally narrowed to a city taken from
 * the caller's parameters.
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Motore per modale RicercaBanche.
    /// </summary>
    public class RicercaAbicabEngine : ModalEngineBase
    {
		#region Constructor

		protected RicercaAbicabEngine(string name) : base(name) { }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// Entita'
        /// </summary>
        public RicercaAbicabEntity Entity
        {
            get { return mEntity as RicercaAbicabEntity; }
        }

        #endregion Public Properties

        #region Protected Method
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base result is stored in mEntity first because the Entity property reads that
            // field. param must be a RicercaAbicabParamEntity; any other type makes the as-cast
            // null, and the Citta check then throws. A blank Citta loads RicercaBanche with no
            // parameters; otherwise one Equal condition on STDABICAB.Citta is applied.
            mEntity = base.Read(param);

            var abicabParamEntity = param as RicercaAbicabParamEntity;

            if (string.IsNullOrWhiteSpace(abicabParamEntity.Citta))
            {
                Entity.RicercaBanche = CreatePagedData<RigaRicercaAbicabEntity>("RicercaBanche", new DataParameters());
            }
            else
            {
                Entity.RicercaBanche = CreatePagedData<RigaRicercaAbicabEntity>(
                                            "RicercaBanche",
                                            new DataParameter("Citta", "Citta", "STDABICAB", DataType.String, Operator.Equal, abicabParamEntity.Citta)
                                            );
            }
            return Entity;
        }
		#endregion Protected Method
	}
}
