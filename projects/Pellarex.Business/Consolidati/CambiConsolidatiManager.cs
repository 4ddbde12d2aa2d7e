/*
 * Drives a card for consolidation exchange rates between two currencies in a balance period. After
 * load, and whenever Fixing or either currency changes, the entity refreshes its currency info.
 * Modify is refused for entries marked Fisso. After a Modify action the period and both currencies
 * become read-only, and any other action makes them editable again.
 */
using System;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    public class CambiConsolidatiManager : UIManagerBase
    {
        protected CardCommand mServerCommand;

        #region Control Descriptors

        public CodeControlDescriptor Periodo { get; protected set; }

        public CodeControlDescriptor Divisa1 { get; protected set; }

        public CodeControlDescriptor Divisa2 { get; protected set; }
        #endregion

        #region Constructor

        public CambiConsolidatiManager()
        { }

        #endregion

        #region Public Properties

        public CambiConsolidatiEntity Entity
        {
            get { return mEntity as CambiConsolidatiEntity; }
        }

        #endregion

        #region Control Save & Load Methods
        #endregion

        #region Public Methods

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            Divisa1.ViewName = "Divise";
            Divisa1.BrowserFilter = Browser_Filter;
            Divisa2.ViewName = "Divise";
            Divisa2.BrowserFilter = Browser_Filter2;
            Periodo.ViewName = "PeriodiBilanci";

        }

        #endregion

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            Entity.SettaInfoDivisa();
        }

        /// <summary>
        /// Only Modify on an entry with Fisso set is refused. Every other case returns true without
        /// consulting the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == Actions.Modify)
            {
                if (Entity.Fisso)
                    return false;
            }

            return true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string property = e.Property;

            switch (property)
            {
                case "Fixing":
                case "Divisa1":
                case "Divisa2":
                    Entity.SettaInfoDivisa();
                    break;
            }

        }

        /// <summary>
        /// Locking the key fields while modifying keeps the period and currency pair of the edited
        /// rate unchanged. Any later action, whatever its name, unlocks them.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == Actions.Modify)
            {
                Periodo.IsReadOnly = true;
                Divisa1.IsReadOnly = true;
                Divisa2.IsReadOnly = true;
            }
            else
            {
                Periodo.IsReadOnly = false;
                Divisa1.IsReadOnly = false;
                Divisa2.IsReadOnly = false;
            }

        }


        /// <summary>
        /// The first currency picker lists only currencies flagged TassoDiretto; the second,
        /// through Browser_Filter2, lists only those flagged TassoInverso.
        /// </summary>
        private void Browser_Filter(BrowserFilterArg args)
        {
            args.Filters.Add(new DataParameter("TassoDiretto", "TassoDiretto", null, DataType.Boolean, Operator.Equal, true));
        }
        private void Browser_Filter2(BrowserFilterArg args)
        {
            args.Filters.Add(new DataParameter("TassoInverso", "TassoInverso", null, DataType.Boolean, Operator.Equal, true));
        }
    }
}
