/*
 * Specialises the barcode label printing engine for labels taken from documents. Read presets the
 * print type to DOC, no document typology and fixed default states. Before the base method reads
 * the articles, the requested document number range is resolved against the header table of the
 * chosen document family and added as parameters. MAGEtichetteBarCodeDocumenti is returned as the
 * stored procedure name.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    public class StampaEtichetteBarCodeDocumentiEngine : StampaEtichetteBarCodeEngine
    {
        #region Constructor

        protected StampaEtichetteBarCodeDocumentiEngine(string itemName) : base(itemName) { }

        #endregion

        #region Private Properties

        protected StampaEtichetteBarCodeDocumentiEntity Entity => this.mEntity as StampaEtichetteBarCodeDocumentiEntity;

        #endregion

        #region Override Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipoStampaEtichetteBarCode = Enum.TipoStampaEtichetteBarCode.DOC;
            Entity.TipologiaDocumento = Enum.TipologiaDocumento.Nessuno;
            Entity.StatoDocumento = 4;
            Entity.StatoPackingList = -1;

            return Entity;
        }

        /// <summary>
        /// The header table depends on the family: the passive cycle uses ATTPackingTeste for
        /// packing lists and ATTDocTeste otherwise, the active cycle uses PASDocTeste, and
        /// warehouse movements use MAGMovTeste; any other family leaves the name empty. Quotes
        /// (Preventivo) match on the NumDoc column instead of NumeroDocumento.
        /// </summary>
        protected override void LeggiArticoliBarCode(ResultEntity result)
        {
            Pellarex.Common.UtilityGestionaleDataLayer ugDataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            String tableName = "";
            switch (Entity.TipoFamiglia)
            {
                case Enum.TipoFamigliaDocumento.CicloPassivo:
                    if (Entity.TipologiaDocumento != Enum.TipologiaDocumento.PackingList)
                        tableName = "ATTDocTeste";
                    else
                        tableName = "ATTPackingTeste";
                    break;
                case Enum.TipoFamigliaDocumento.CicloAttivo:
                    tableName = "PASDocTeste";
                    break;
                case Enum.TipoFamigliaDocumento.Magazzino:
                    tableName = "MAGMovTeste";
                    break;
            }

            List<String> numeriDocumento = ugDataLayer.CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true,
                                                                  tableName, Entity.TipologiaDocumento == Enum.TipologiaDocumento.Preventivo ? "NumDoc" : "NumeroDocumento");

            // The first two values from CodBetween become the from and to bounds, added to
            // mParametri before the base call so they are present when the base method runs.
            if (numeriDocumento.Count > 0)
            {
                mParametri.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, numeriDocumento[0]));
                mParametri.Add(new DataParameter("@NumeroDocumentoA", DataType.String, numeriDocumento[1]));
            }

            base.LeggiArticoliBarCode(result);
        }

        protected override String SPEtichetteBarCode()
        {
            return "MAGEtichetteBarCodeDocumenti";
        }

        #endregion
    }
}
