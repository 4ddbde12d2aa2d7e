/*
 * Edit card for client categories with two analytic-account pickers and two combos. OnInit gives
 * both pickers the same mask, browser start and filter, and they differ only in view. OnDataLoaded
 * hides the 0 option of both combos and hides UsaScaglioni when the ElasticCube module is not
 * licensed, and OnDataChanged repeats that hiding after AddebitaSpeseTrasporto changes. The shared
 * browser filter reads the entity each time a browser opens, so it follows the current
 * AbilitaGestioneDateValidita value.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    public class CategorieClientiManager : UIManagerBase
    {
        #region Protected members

        protected CardCommand mCommand;

        #endregion

        #region Public
        #region Properties

        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
        public ComboControlDescriptor UsaScaglioni { get; protected set; }
        public ComboControlDescriptor AddebitaSpese { get; protected set; }

        public CategorieClientiEntity Entity => mEntity as CategorieClientiEntity;

        #endregion
        #region Construction

        public CategorieClientiManager()
        {
        }

        #endregion
        #region Override

        public override void OnInit()
        {

            this.mCommand = CreateCommand<CardCommand>();

            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessa.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessa.BrowserFilter = ContoAnalitico_BrowserFilter;

            ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdc.Mask = Common.CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdc.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            this.AddebitaSpese.HiddenValues.Add(0);
            this.UsaScaglioni.HiddenValues.Add(0);
            // Runs on every load; nothing in this class ever sets IsVisible back to true, so with
            // the license the combo keeps whatever visibility it already has.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.ElasticCube))
            {
                this.UsaScaglioni.IsVisible = false;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // Only a change to AddebitaSpeseTrasporto triggers the check; other property changes
            // leave UsaScaglioni as it is.
            if (e.Property == "AddebitaSpeseTrasporto" && !LicenseHelper.IsEnabled(ModuliGestionali.ElasticCube))
            {
                this.UsaScaglioni.IsVisible = false;
            }
        }
        #endregion

        #endregion
        #region Private

        #region Event handlers
        /// <summary>
        /// With validity dates enabled, the two parameters on ANAPianoConti.FineValidita are joined
        /// by the forced OR pattern. The browser then shows accounts whose end date is on or after
        /// the user's DataApplicazione, or is null. With the flag off no filter is added and the
        /// whole view is listed.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter(
                    "DataFineValidita",
                    "FineValidita",
                    "ANAPianoConti",
                    DataType.Date,
                    Operator.GreatEqual,
                    UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter(
                    "DataFineValiditaNulla",
                    "FineValidita",
                    "ANAPianoConti",
                    DataType.Date,
                    Operator.Equal,
                    null));
            }
        }
        #endregion

        #endregion
    }
}
