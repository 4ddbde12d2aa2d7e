/*
 * Sets up the form layout for received DDTs. The counterparty registry and the property view
 * depend on the entity's TipoDocumento: DDTRicevuto uses the supplier views, and any other type
 * uses the customer-side views. Numbering comes from the purchase delivery books. After each load,
 * the base AbilitaControlli runs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Acquisti
{
    public class FincatoDDTRicevutoManager : FincatoDocumentiAcquistoManager
    {
        protected override string mViewAnagrafica
        {
            get
            {
                // These getters read Entity, so they can only be evaluated once a
                // FincatoDDTRicevutoEntity is loaded.
                if (Entity.TipoDocumento == Enum.TipologiaDocumento.DDTRicevuto)
                    return "AnagraficaFornitori";
                else
                    return "AnagraficaClienti";
            }
        }
        protected override string mTabellaNumerazione { get { return "STDBollettari"; } }
        protected override string mViewNumerazione { get { return "CodBollettariAcquisto"; } }
        protected override string mViewProprieta
        {
            get
            {
                // Follows the same test as mViewAnagrafica, so the registry and the property view
                // always switch together.
                if (Entity.TipoDocumento == Enum.TipologiaDocumento.DDTRicevuto)
                    return "ProprietaDdtRicevuti";
                else
                    return "ProprietaDdtRicevutiDaCliente";
            }
        }

        public FincatoDDTRicevutoEntity Entity { get { return mEntity as FincatoDDTRicevutoEntity; } }

        #region Metodi

        public FincatoDDTRicevutoManager() : base()
        {
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            AbilitaControlli();
        }

        #endregion

    }
}
