/*
 * Base for the customer-order print screens. On init it points the class, order-status, customer
 * and article lookups at the active-order views and restricts the sub-project browser to the
 * chosen project. Sub-project stays locked while Commessa is blank; when Commessa changes,
 * OnDataChanged_Commessa re-evaluates the lock and refills Sottocommessa with the project's
 * default or with an empty value.
 */
using System;
using Pellarex;
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Magazzino;
using Pellarex.EstroAF.Factories;
using System.Windows.Controls;

namespace Pellarex.Vendite
{
    public class StampeOrdiniClientiManager : StampeOrdiniOperativiManager
    {
        public StampeOrdiniClientiManager()
        {

        }

        public StampeOrdiniClientiEntity Entity
        {
            get
            {
                return mEntity as StampeOrdiniClientiEntity;
            }
        }

        #region CodeControlDescriptor
        public CodeControlDescriptor Codici { get; protected set; }
        #endregion

        public override void OnInit()
        {
            base.OnInit();
            CodClasse.ViewName = ViewNames.CodClasseOrdiniAttivi;
            StatoOrdine.ViewName = Common.ViewNames.StatoOrdineATT;
            IdAnagrafica.ViewName = ViewNames.AnagraficaClienti;
            IdAnagrafica.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
            Codici.ViewName = ViewNames.AnagraficaArticoliServiziLav;
				SottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {            
				
            // Only the lock is set on load and the loaded Sottocommessa is kept, unlike a later
            // Commessa change, which overwrites it.
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Commessa":
                    OnDataChanged_Commessa();
                    break;
            }
        }

        private void OnDataChanged_Commessa()
        {
				// Lock state and value are updated together, so a locked field never keeps a
				// sub-project belonging to the previous project.
				SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // Reads the project by code to take its default sub-project; a project without one
                // leaves Sottocommessa empty rather than carrying the old value.
                Pellarex.Analitica.Commessa MyCommessa = (Pellarex.Analitica.Commessa)AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!string.IsNullOrWhiteSpace(MyCommessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = MyCommessa.SottoCommessaDefault;

                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
        }

        private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // Matches CodCommessa in the project matrix table; a blank Commessa adds no
                // condition.
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", DatabaseTableName.ANAMatriceCommesse, DataType.String, Operator.Equal, Entity.Commessa));
            }
        }


    }
}
