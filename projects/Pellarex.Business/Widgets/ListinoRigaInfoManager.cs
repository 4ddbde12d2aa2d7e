/*
 * Widget manager for price-list row info. It asks the server to reload its entity whenever one of
 * its key properties changes, and its "ShowDetail" action fetches a detail entity and opens it in
 * a modal. Both paths use the WidgetCommand created in OnInit, so OnInit must run before any data
 * change or action. Load errors are shown to the user.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex;
using Pellarex.Listini;

namespace Pellarex.Widgets
{
    public class ListinoRigaInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public ListinoRigaInfoEntity Entity
        {
            get
            {
                return (ListinoRigaInfoEntity)this.mEntity;
            }
        }

        protected override void OnInit()
        {
            mServerCommand = this.CreateCommand<WidgetCommand>();
        }

        /// <summary>
        /// "ShowDetail" is enabled only when a price list id or a promotion id is non-zero; any
        /// other action is decided by the base class.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            if (action == "ShowDetail")
            {
                return Entity.IdListino != 0 || Entity.IdPromozione != 0;
            }
            return base.OnAllowAction(action);
        }

        /// <summary>
        /// Each listed property triggers a reload; changes to other properties are ignored, and the
        /// base handler is not called.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(ListinoRigaInfoEntity.IdRiga):
                case nameof(ListinoRigaInfoEntity.Prodotto):
                case nameof(ListinoRigaInfoEntity.IdListino):
                case nameof(ListinoRigaInfoEntity.IdListinoAcquisto):
                case nameof(ListinoRigaInfoEntity.IdPromozione):
                case nameof(ListinoRigaInfoEntity.IdAnagrafica):
                case nameof(ListinoRigaInfoEntity.DataDocumento):
                    ReadData();
                    break;

            }
        }

        protected override void OnAction(string action)
        {
            if (action == "ShowDetail")
            {
                GenericParamEntity param = new GenericParamEntity();

                // A customer price type sends the entity's anagrafica id with a zero
                // IdListinoAcquisto; any other type sends a zero anagrafica id and the entity's
                // IdListinoAcquisto.
                if (Entity.TipoPrezzoListino == TipoPrezzoListino.Cliente)
                {
                    param.Parameters.Add(new DataParameter("idAnagrafica", DataType.Int, Entity.IdAnagrafica));
                    param.Parameters.Add(new DataParameter("idListinoAcquisto", DataType.Int, 0));
                }
                else
                {
                    param.Parameters.Add(new DataParameter("idAnagrafica", DataType.Int, 0));
                    param.Parameters.Add(new DataParameter("idListinoAcquisto", DataType.Int, Entity.IdListinoAcquisto));

                }
                param.Parameters.Add(new DataParameter("prodotto", DataType.String, Entity.Prodotto));
                param.Parameters.Add(new DataParameter("descrizione", DataType.String, Entity.Descrizione));
                param.Parameters.Add(new DataParameter("dataListino", DataType.Date, Entity.DataListino));
                param.Parameters.Add(new DataParameter("idPromozione", DataType.Int, Entity.IdPromozione));
                param.Parameters.Add(new DataParameter("tipoPrezzoListino", DataType.Int, Entity.TipoPrezzoListino));
                param.Parameters.Add(new DataParameter("FromWidget", DataType.Boolean, true));
                param.Parameters.Add(new DataParameter("codunmis", DataType.String, Entity.UnMis));

                // GetEntity returns the detail entity directly, and that entity is then passed to
                // the modal of the same name.
                ListinoRigaInfoDettaglioEntity entity = mServerCommand.GetEntity<ListinoRigaInfoDettaglioEntity>("ListinoRigaInfoDettaglio", param);
                ClientCommand.ShowModal("ListinoRigaInfoDettaglio", entity);

            }
            else
            {
                base.OnAction(action);
            }
        }

        private void ReadData()
        {
            // Skips the server call when row, product, list, anagrafica and promotion are all
            // empty or zero. IdListinoAcquisto and DataDocumento can trigger ReadData but do not
            // count here, so a change where only IdListinoAcquisto is set reads nothing.
            if (Entity.IdRiga != 0 || !string.IsNullOrWhiteSpace(Entity.Prodotto) || Entity.IdListino != 0 || Entity.IdAnagrafica != 0 || Entity.IdPromozione != 0)
            {
                mServerCommand.ExecuteAction("ReadData", Entity,
                result =>
                {
                    // Only errors are reported; warnings in the result are not shown.
                    if (result.MessageList.HasErrors == true)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Widget Riga Listino"), result.MessageList);
                    }
                });
            }
        }
    }
}
