/*
 * Prepares the card screen for article natures: OnInit creates the card command and points the
 * CodClasse code lookup at the "ClasseArticoli" view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class NaturaArticoliManager : UIManagerBase
    {
        #region Protected

        /// <summary>
        /// Holds the command returned by CreateCommand; it stays null until OnInit runs.
        /// </summary>
        protected CardCommand mCommand = null;

        #endregion

        #region Properties

        public NaturaArticoliEntity Entity {get {return this.mEntity as NaturaArticoliEntity;}}

        public CodeControlDescriptor CodClasse { get; protected set; }

        #endregion

        #region Ctor

        public NaturaArticoliManager()
            : base()
        {
        }

        #endregion

        #region Methods

        public override void OnInit()
        {
            this.mCommand = this.CreateCommand<CardCommand>();

            // CodClasse must already be assigned when OnInit runs, because it is dereferenced
            // here.
            CodClasse.ViewName = "ClasseArticoli"; 
        }

        #endregion
    }
}
