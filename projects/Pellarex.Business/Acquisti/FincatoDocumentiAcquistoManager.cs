/*
 * Sets the defaults shared by every purchase-document form layout. The counterparty is looked up
 * in the supplier registry and numbering in the purchase delivery books, and properties come from
 * ProprietaDdtEmessiAFornitore. Subclasses override the members that differ.
 */
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    public abstract class FincatoDocumentiAcquistoManager : FincatoDocumentiOperativoManager
    {

        protected override string mViewAnagrafica
        {
            get { return "AnagraficaFornitori"; }
        }

        protected override string mTabellaNumerazione { get { return "STDBollettari"; } }
        protected override string mViewNumerazione { get { return "CodBollettariAcquisto"; } }
        protected override string mViewProprieta { get { return "ProprietaDdtEmessiAFornitore"; } }

        #region Metodi AF

        public FincatoDocumentoAcquistoEntity Entity { get { return mEntity as FincatoDocumentoAcquistoEntity; } }
        
        #endregion

    }
}
