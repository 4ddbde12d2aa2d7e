/*
 * Card engine for customer block types. On a new card it fills NumeroBlocco with the next customer
 * block number from AnagraficheDataLayer; all other read paths are left to the base.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Anagrafiche;

namespace Pellarex.Tabelle
{
    public class TipologiaBloccoClientiEngine : CardEngineBase
    {
		#region Constructor

		protected TipologiaBloccoClientiEngine(string item)
            : base(item)
        {
        }

		#endregion Constructor

		#region Private Properties

		/// <summary>
		/// Entita'
		/// </summary>
		protected TipologiaBloccoEntity Entity
        {
            get { return (TipologiaBloccoEntity)mBusinessEntity; }
        }

		#endregion Private Properties

		#region Protected Method

		protected override AbstractCardEntity Read()
        {
            base.Read();

            ImpostaAnagraficaInNuovo();
            
            return Entity;
        }

        #endregion Protected Method

        #region Private Method

        /// <summary>
        /// Runs after base.Read, so the value overwrites whatever the new entity held. It opens its
        /// own connection from DataDBFactory rather than receiving one. The number is a short, as
        /// the data layer returns it.
        /// </summary>
        private void ImpostaAnagraficaInNuovo()
        {
            Entity.NumeroBlocco = ProssimoNumeroBloccoClienti(DataDBFactory.DBCreate());
        }

        private short ProssimoNumeroBloccoClienti(DataDB db)
        {
            var anagraficheDataLayer = CreateDataLayer<AnagraficheDataLayer>("AnagraficheDataLayer");
            return anagraficheDataLayer.ProssimoNumeroBloccoClienti(db);
        }
        #endregion Private Method
    }
}
