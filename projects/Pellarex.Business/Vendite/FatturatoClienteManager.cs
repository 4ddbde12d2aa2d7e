/*
 * Drives a customer turnover filter whose goods-shipping address range depends on the chosen
 * customer. Loading locks the address picker. Each change of Anagrafica clears both address bounds
 * and unlocks the picker only for a non-zero customer. The browse filter then offers only
 * goods-shipping addresses of that customer.
 */
using Pellarex.EstroAF;
using Pellarex.Operativi;
using System;

namespace Pellarex.Vendite
{
    public class FatturatoClienteManager : FatturatoAcquistatoCliForManager
    {
        public FatturatoClienteEntity Entity { get { return (mEntity as FatturatoClienteEntity); } }

        #region Control

        /// <summary>
        /// Indirizzo di spedizione merce.
        /// </summary>
        public CodeControlDescriptor IndirizzoSpedizioneMerce { get; protected set; }

        #endregion

        public override void OnInit()
        {
            base.OnInit();

            IndirizzoSpedizioneMerce.ViewName = "AnagraficaIndirizziClienti";

            // The handler runs whenever the address browser opens, so it reads the customer
            // current at that moment, not the one present at initialisation.
            IndirizzoSpedizioneMerce.BrowserFilter = IndirizzoSpedizioneMerce_BrowserFilter;

            Categoria.ViewName = "CategorieClienti";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Stays locked until a later change sets Anagrafica to a non-zero value.
            IndirizzoSpedizioneMerce.IsReadOnly = true;

        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {

            base.OnDataChanged(e);

            // Both bounds are cleared on any customer change, because the browse filter ties
            // selectable addresses to the current customer.
            if (e.Property == "Anagrafica")
            {
                if (Entity.Anagrafica != 0)
                {
                    Entity.DaIndirizzoSpedizioneMerce = 0;
                    Entity.AIndirizzoSpedizioneMerce = 0;
                    IndirizzoSpedizioneMerce.IsReadOnly = false;
                }
                else
                {
                    Entity.DaIndirizzoSpedizioneMerce = 0;
                    Entity.AIndirizzoSpedizioneMerce = 0;
                    IndirizzoSpedizioneMerce.IsReadOnly = true;

                }
            }
        }

        private void IndirizzoSpedizioneMerce_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "TipoIndirizzo",
                 "TipoIndirizzo",
                 null,
                 DataType.Int,
                 Operator.Equal,
                 Pellarex.Enum.TipoIndirizzo.SpedizioneMerce));
            // With no entity only the address-type filter applies, so goods-shipping addresses of
            // all customers are listed.
            if (Entity != null)
            {
                arg.Filters.Add(new DataParameter(
                        "IdAnagrafica",
                        "IdAnagrafica",
                        null,
                        DataType.Int,
                        Operator.Equal,
                        Entity.Anagrafica));
            }
        }
    }
}
