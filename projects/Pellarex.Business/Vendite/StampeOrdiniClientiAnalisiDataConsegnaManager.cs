/*
 * Adds a row-state combo and a year-bound class filter to the customer-order print parameters for
 * the delivery-date analysis. The row state is usable only while StatoDocumento is 0; any other
 * document state locks it and resets it to 0. The class browser is limited to the year of
 * DataDocumentoDa.
 */
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiAnalisiDataConsegnaManager : StampeOrdiniClientiManager
    {
		#region ComboControlDescriptor
		public ComboControlDescriptor StatoRigaOrdine { get; protected set; }
		#endregion

		 #region Methods

		 public StampeOrdiniClientiAnalisiDataConsegnaManager()
		 {

		 }

		 public StampeOrdiniClientiAnalisiDataConsegnaEntity Entity
		 {
			 get
			 {
				 return mEntity as StampeOrdiniClientiAnalisiDataConsegnaEntity;
			 }
		 }

        public override void OnInit()
        {
            base.OnInit();
            CodClasse.BrowserFilter = CodClasse_BrowserFilter;

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Same rule as the StatoDocumento change handler, applied to the loaded values but
            // without resetting StatoRigaOrdine.
            StatoRigaOrdine.IsReadOnly = Entity.StatoDocumento != 0;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "StatoDocumento":
                    if (Entity.StatoDocumento == 0)
                    {
                        StatoRigaOrdine.IsReadOnly = false;
                    }
                    else
                    {
                        StatoRigaOrdine.IsReadOnly = true;
                        Entity.StatoRigaOrdine = 0;
                    }

                    break;
            }
        }

        private void CodClasse_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg filters)
        {
            if (Entity != null)
            {
                // Only the year of the start date is used, so a range spanning two years still
                // browses the classes of the first year only.
                filters.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, Entity.DataDocumentoDa.Year));
            }
        }
        #endregion Methods

    }
}
