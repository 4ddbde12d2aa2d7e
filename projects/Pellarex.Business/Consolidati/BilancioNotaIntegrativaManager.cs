/*
 * Extends the balance export screen with a period picker bound to the PeriodiBilanci view. It
 * creates its own action command alongside the one the base creates in OnInit.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
	public class BilancioNotaIntegrativaManager : BilancioManager
	{

		#region Constructor
        public BilancioNotaIntegrativaManager()
        {
        }
		#endregion

		#region Public Properties

		public CodeControlDescriptor Periodo { get; protected set; }

		public BilancioNotaIntegrativaEntity Entity
		{
			get { return mEntity as BilancioNotaIntegrativaEntity; }
		}

		#endregion


		#region Public Methods & Override Methods

		public override void OnInit()
		{
			base.OnInit();
			mServerCommand = CreateCommand<ActionViewCommand>();
            Periodo.ViewName = "PeriodiBilanci";

        }
		#endregion

		#region Private Variables

		protected ActionViewCommand mServerCommand;

		#endregion
	}
}
