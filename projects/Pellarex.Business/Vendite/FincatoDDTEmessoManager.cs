/*
 * Specialises the sales fincato print manager for transport documents, using the bollettari table
 * and the sales bollettari view for numbering. The counterpart registry and the property view
 * switch to their supplier variants whenever the document type is anything other than DDTEmesso.
 */
using Pellarex;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class FincatoDDTEmessoManager : FincatoDocumentiVenditaManager
    {
        protected override string mViewAnagrafica
        { get
            {
                // Overrides the customer-only default of the parent class; for example, any type
                // other than DDTEmesso browses the supplier registry.
                if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
                    return ViewNames.AnagraficaFornitori;
                else
                    return ViewNames.AnagraficaClienti;
            }
        }
        protected override string mTabellaNumerazione => DatabaseTableName.STDBollettari;
        protected override string mViewNumerazione => ViewNames.CodBollettariVendita;
        protected override string mViewProprieta
        { get
            {
                if (Entity.TipoDocumento != TipologiaDocumento.DDTEmesso)
                    return ViewNames.ProprietaDdtEmessiAFornitore;
                else
                    return ViewNames.ProprietaDdtEmessi;
            }   
        }
        public FincatoDDTEmessoEntity Entity
        {
            get
            {
                return mEntity as FincatoDDTEmessoEntity;
            }
        }

        #region Constructor
        public FincatoDDTEmessoManager()
        { }
        #endregion Constructor

        #region Methods
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Runs after the base load, so its read-only settings are applied last; a document
            // already saved (IdDocumento non-zero) ends with the accompanying flag and the
            // language locked.
            AbilitaControlli();
        }

 

      
        #endregion Methods

    }
}
