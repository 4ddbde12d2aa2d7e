/*
 * Drives the card screen for departments. OnInit creates the card command, wires the IVA and
 * RepartiTilby lookups, and gives the IVA browser a filter callback. After each load, and on every
 * FlagTilby change, the read-only state of the controls is recomputed from the entity, so the
 * controls follow the data.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class RepartiManager : UIManagerBase
    {
        #region Protected

        protected CardCommand mCommand = null;

        #endregion

        #region Properties

        public RepartiEntity Entity { get { return this.mEntity as RepartiEntity; } }

        public CodeControlDescriptor CodIva { get; protected set; }
        public ControlDescriptor FlagTilby { get; protected set; }
        public CodeControlDescriptor RepartiTilby { get; protected set; }

        #endregion

        #region Ctor

        public RepartiManager()
            : base()
        {
        }

        #endregion

        #region Methods

        public override void OnInit()
        {
            mCommand = CreateCommand<CardCommand>();

            CodIva.ViewName = "AliquoteIva";
            CodIva.BrowserFilter = CodIva_BrowserFilter;

            RepartiTilby.ViewName = "RepartiTilby";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // FlagTilby is locked once the record has a nonzero IdTilby, and RepartiTilby is
            // editable only while FlagTilby is true.
            FlagTilby.IsReadOnly = Entity.IdTilby != 0;
            RepartiTilby.IsReadOnly = !Entity.FlagTilby;
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only a FlagTilby change updates RepartiTilby. The IdTilby lock on FlagTilby is
            // recomputed only on load.
            if (e.Property == "FlagTilby")
            {
                RepartiTilby.IsReadOnly = !Entity.FlagTilby;
            }
        }

        private void CodIva_BrowserFilter(BrowserFilterArg arg)
        {
            //mostro solamente un codIva valido
            if (Entity.AbilitaDataFineValidita)
            {
                // The two named parameters are joined with OR, so an IVA code is listed if its
                // FineValidita is on or after the user's application date, or is null. When
                // AbilitaDataFineValidita is false, no filter is added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "STDIva", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDIva", DataType.Date, Operator.Equal, null));
            }
        }

        #endregion
    }
}
