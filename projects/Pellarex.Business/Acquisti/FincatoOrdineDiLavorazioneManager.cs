/*
 * Sets up the form layout for work orders sent to subcontractors. It uses the work-order numbering
 * classes and properties. The counterparty browser lists only suppliers flagged as Terzista. After
 * each load, AbilitaControlli runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Acquisti
{
    public class FincatoOrdineDiLavorazioneManager : FincatoDocumentiAcquistoManager
    {
        protected override string mTabellaNumerazione { get { return "STDClassiOrdiniLavorazione"; } }
        protected override string mViewNumerazione { get { return "NumerazioneOrdiniLavorazione"; } }
        protected override string mViewProprieta { get { return "ProprietaOrdiniDiLavorazione"; } }

        #region Metodi AF
        public FincatoOrdineDiLavorazioneEntity Entity { get { return mEntity as FincatoOrdineDiLavorazioneEntity; } }

        public override void OnInit()
        {
            base.OnInit();

            // The base OnInit must run first so IdAnagrafica is already bound to the supplier view
            // this filter narrows.
            IdAnagrafica.BrowserFilter = IdAnagrafica_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
        }

        #endregion

        #region eventi

        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            // Added every time the browser opens and not tied to entity data: only rows of
            // STDAnagraficaFornitori with Terzista equal to true are listed.
            arg.Filters.Add(new DataParameter("Terzista", "Terzista", "STDAnagraficaFornitori", EstroAF.DataType.Boolean, Operator.Equal, true));
        }

        #endregion

    }
}
