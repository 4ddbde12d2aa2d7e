/*
 * Minimal card screen for units of measure: OnInit only creates the card command, and Entity
 * exposes mEntity as a UnitaMisuraEntity, or null if it is another type.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Magazzino
{
    public class UnitaMisuraManager : UIManagerBase
    {
        #region Protected

        protected CardCommand mCommand = null;

        #endregion

        #region Properties

        public UnitaMisuraEntity Entity { get { return this.mEntity as UnitaMisuraEntity; } }
        #endregion

        #region Ctor

        public UnitaMisuraManager()
            : base()
        {
        }

        #endregion

        #region Methods

		public override void OnInit()
		{
            this.mCommand = this.CreateCommand<CardCommand>();
        }

		#endregion
   }
}
