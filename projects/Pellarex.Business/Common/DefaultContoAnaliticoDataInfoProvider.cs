/*
 * Builds a DefaultContoAnalitico from named request parameters by first picking a movement data
 * layer and then running one of three lookups on it. The CentriDiCosto flag selects the
 * cost-centre data layer or the other one. The presence of the IsDocumento, IsPrimaNota or
 * IsManodopera key then decides which lookup runs and which further parameters are read. Every
 * parameter is read by name and cast straight to its expected type.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;

namespace Pellarex.Common
{
  public class DefaultContoAnaliticoDataInfoProvider : EntityDataInfoProviderBase
	{
		#region Specifica provider
        protected override Type GetEDIType(string EDIName)	{
            return typeof(DefaultContoAnalitico);
        }

        protected override Type GetGenericParameterType(string ediName){
            return null;
        }

        protected override EntityDataInfoBase CreateEDI(string entityName)
        {
            // The value must be a boxed bool. A null Value throws on unboxing, and it does so
            // before any data layer is created.
            bool CentriDiCosto = (bool)Parameters["CentriDiCosto"].Value;
            MovimentiAnaliticiDataLayer dataLayer = null;
            DefaultContoAnalitico defaultContoAnalitico = null;
            // Both branches give a MovimentiAnaliticiDataLayer, so the lookups below work the same
            // whichever movement kind was chosen.
            if (CentriDiCosto)
            {
                dataLayer = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
            }
            else
            {
                dataLayer = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
            }
            // The three marker checks are separate ifs, not else-if. Only a key's presence
            // matters, not its value. If several markers are present, every matching lookup runs,
            // and the last one (IsManodopera, then IsPrimaNota, then IsDocumento) gives the
            // result.
            if (Parameters.Contains("IsDocumento"))
            {
                string codContoContabile = (string)Parameters["CodContoContabile"].Value;
                TipoAnagraficaOperativa TipoAnagrafica = (TipoAnagraficaOperativa)Parameters["TipoAnagrafica"].Value;
                TipoRegistro TipoRegistro = (TipoRegistro)Parameters["TipoRegistro"].Value;
                string CodCategoriaCliFor = (string)Parameters["CodCategoriaCliFor"].Value;
                // Unboxing needs an exact int. A boxed long or short throws InvalidCastException,
                // and null throws.
                int IdAnagrafica = (int)Parameters["IdAnagrafica"].Value;
                string CodCategoriaProd = (string)Parameters["CodCategoriaProd"].Value;
                TipoArticolo TipoArticolo = (TipoArticolo)Parameters["TipoArticolo"].Value;
                string CodProd = (string)Parameters["CodProd"].Value;

                // The document lookup keys on the accounting account, the entity and register
                // kind, the customer/supplier category and id, and the product category, type and
                // code.
                defaultContoAnalitico = dataLayer.GetContoAnalitico(codContoContabile, TipoAnagrafica, TipoRegistro, CodCategoriaCliFor, IdAnagrafica,
                                                                                   CodCategoriaProd, TipoArticolo, CodProd);
            }
            if (Parameters.Contains("IsPrimaNota"))
            {
                string CodContoContabile = (string)Parameters["CodContoContabile"].Value;
                TipoAnagraficaOperativa TipoAnagrafica = (TipoAnagraficaOperativa)Parameters["TipoAnagrafica"].Value;
                TipoRegistro TipoRegistro = (TipoRegistro)Parameters["TipoRegistro"].Value;
                int IdAnagrafica = (int)Parameters["IdAnagrafica"].Value;
                string Categoria = (string)Parameters["Categoria"].Value;
                // The prima nota lookup uses one Categoria value in place of the separate
                // customer/supplier and product categories, and it takes no product data.
                defaultContoAnalitico = dataLayer.GetContoAnaliticoPrimaNota(CodContoContabile, TipoAnagrafica, TipoRegistro,
                                                                             IdAnagrafica, Categoria);
            }
            if (Parameters.Contains("IsManodopera"))
            {
                string CentroDiLavoro = (string)Parameters["CentroDiLavoro"].Value;
                // The key is matched exactly as it is written here.
                string CodCateogiraLav = (string)Parameters["CodCateogiraLav"].Value;
                TipoMovimentoAnalitico TipoMovimentoAnalitico = (TipoMovimentoAnalitico)Parameters["TipoMovimentoAnalitico"].Value;
                string CodLav = (string)Parameters["CodLav"].Value;
                string Macchinario = (string)Parameters["Macchinario"].Value;
                string Personale = (string)Parameters["Personale"].Value;
                string Ruolo = (string)Parameters["Ruolo"].Value;
                TipoRipartoAnalitico TipoRipartizione = (TipoRipartoAnalitico)Parameters["TipoRipartizione"].Value;
                // The labour lookup uses the overload keyed on work centre, labour category and
                // code, movement type, machine, staff, role and allocation type.
                defaultContoAnalitico = dataLayer.GetContoAnalitico(CentroDiLavoro, CodCateogiraLav, TipoMovimentoAnalitico,
                                                                              CodLav, Macchinario, Personale, Ruolo, TipoRipartizione);
            }

            // Null is returned when none of the three marker keys is present, even though a data
            // layer was created.
            return defaultContoAnalitico;
        }

        #endregion
    }
}
