/*
 * Drives the edit card for a daily exchange record between two codes picked from the "Divise"
 * view, and keeps a readable description in step with the entity. OnInit creates the card command
 * and gives each code picker its own browser filter. OnDataLoaded, and OnDataChanged when Fixing
 * or either code changes, rebuild DescrizioneCambio through SettaInfoDivisa. OnAllowAction refuses
 * Modify on records marked Fisso, and OnAfterAction locks the date and both codes during Modify
 * and unlocks them after any other action.
 */
using System;
using System.Text;

using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CambiGiornalieriManager : UIManagerBase
    {
        #region Protected members

        protected CardCommand mServerCommand;

        #endregion

        #region Public
        #region Properties

        public CambiGiornalieriEntity Entity => this.mEntity as CambiGiornalieriEntity;
        public CodeControlDescriptor Divisa1 { get; protected set; }
        public CodeControlDescriptor Divisa2 { get; protected set; }
        public ControlDescriptor DataFixing { get; protected set; }

        #endregion
        #region Construction

        public CambiGiornalieriManager()
        {

        }

        #endregion

        #region Override

        /// <summary>
        /// Dereferences the Divisa1 and Divisa2 descriptors, so both must already be set when this
        /// runs.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.Divisa1.ViewName = "Divise";
            this.Divisa1.BrowserFilter = this.Browser_Filter;

            this.Divisa2.ViewName = "Divise";
            this.Divisa2.BrowserFilter = this.Browser_Filter2;
        }

        #endregion
        #endregion
        #region Protected

        #region Member-functions

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.SettaInfoDivisa();
        }

        #endregion

        #endregion
        #region Private

        #region Member-functions

        /// <summary>
        /// Limits Divisa1's browser to rows whose TassoDiretto flag equals true; Browser_Filter2
        /// does the same for Divisa2 with TassoInverso.
        /// </summary>
        private void Browser_Filter(BrowserFilterArg args)
        {
            args.Filters.Add(new DataParameter(
                "TassoDiretto",
                "TassoDiretto",
                null,
                DataType.Boolean,
                Operator.Equal,
                true));
        }

        private void Browser_Filter2(BrowserFilterArg args)
        {
            args.Filters.Add(new DataParameter(
                "TassoInverso",
                "TassoInverso",
                null,
                DataType.Boolean,
                Operator.Equal,
                true));
        }

        /// <summary>
        /// Clears the description when any input is missing: Fixing equal to 0, or either code
        /// null, empty or whitespace. Otherwise, with Divisa1 "AAA", Fixing 2.5 and Divisa2 "BBB",
        /// the text becomes "1 AAA = 2.5 BBB", with the number formatted by the user's Fixing
        /// format info.
        /// </summary>
        private void SettaInfoDivisa()
        {
            if (this.Entity.Fixing == 0 || string.IsNullOrWhiteSpace(this.Entity.Divisa1) || string.IsNullOrWhiteSpace(this.Entity.Divisa2))
            {
                this.Entity.DescrizioneCambio = string.Empty;
                return;
            }

            var formatInfo = CurrentUserContext.Fixing(UserContext.Current);
            var sb = new StringBuilder();
            this.Entity.DescrizioneCambio = sb.AppendFormat("1 {0} = {1} {2}", this.Entity.Divisa1, this.Entity.Fixing.ToString(formatInfo), this.Entity.Divisa2).ToString();
        }

        #endregion

        #region Override

        /// <summary>
        /// Only Modify can be refused, and only when Fisso is set; every other action is allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "Modify" && this.Entity.Fisso)
            {
                return false;
            }
            return true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            var property = e.Property;
            if (property == nameof(this.Entity.Fixing) || property == nameof(this.Entity.Divisa1) || property == nameof(this.Entity.Divisa2))
            {
                this.SettaInfoDivisa();
            }
        }

        /// <summary>
        /// After Modify the date and both codes are read-only, so an existing record keeps these
        /// fields; any other action makes them editable again.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            if (action == "Modify")
            {
                this.DataFixing.IsReadOnly = true;
                this.Divisa1.IsReadOnly = true;
                this.Divisa2.IsReadOnly = true;
                return;
            }

            this.DataFixing.IsReadOnly = false;
            this.Divisa1.IsReadOnly = false;
            this.Divisa2.IsReadOnly = false;
        }

        #endregion
        #endregion
    }
}
