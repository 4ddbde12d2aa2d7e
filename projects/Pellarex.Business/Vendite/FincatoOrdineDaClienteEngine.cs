/*
 * Report engine for the customer-order layout. It narrows the base selection by closing state and,
 * after reading, marks the entity for order printing and loads the company sales settings into it.
 */
using System;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public class FincatoOrdineDaClienteEngine : FincatoDocumentoVenditaEngine
    {
        protected FincatoOrdineDaClienteEngine(String itemName)
            : base(itemName)
        {
        }

        protected FincatoOrdineDaClienteEntity Entity
        {
            get { return mEntity as FincatoOrdineDaClienteEntity; }
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters selection = base.GetRecordSelections();
            // An empty StatoChiusuraArray adds no filter, so orders in any closing state are
            // selected.
            if(Entity.StatoChiusuraArray.Length != 0)
                selection.Add(new DataParameter("StatoChiusura", "StatoChiusura", "ATTDocTeste", DataType.Int, Operator.In, Entity.StatoChiusuraArray));
            return selection;
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {            
            // mEntity must be assigned before Entity is used, since Entity only casts that field.
            mEntity = base.Read(param);
            Entity.StatoDocumentoOrdine = StatoChiusuraDocumento.StampaOE;
            Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor));
            
            return mEntity;
        }
    }
}
