/*
 * Loads, for the year held in the dialog parameters, the paged list of documents behind the
 * plafond detail. The start and end dates and a flag from the company accounting parameters feed
 * the PlafondDettaglioDocumenti data source.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;

namespace Pellarex.Contabilita
{
    public class PlafondDettaglioEngine : ModalEngineBase
    {
        protected PlafondDettaglioEngine(string itemName)
            : base(itemName)
        {
        }

        protected PlafondDettaglioEntity Entity => (PlafondDettaglioEntity)mEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            var par = new DataParameters();

            // A dataPlafond value of 1, or a null param, skips the load and leaves
            // RigheDettaglioPlafond untouched.
            if (param != null && (int)param.Parameters["dataPlafond"].Value != 1)
            {
                // The bounds are built from months 1 and 12 together with the dataPlafond value.
                DateTime dataInizio = DateUtility.PrimoGiornoMese(1, (int)param.Parameters["dataPlafond"].Value);
                DateTime dataFine = DateUtility.UltimoGiornoMese(12, (int)param.Parameters["dataPlafond"].Value);
                var parametriAzienda = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

                par.Add(new DataParameter("@DataInizio", DataType.Date, dataInizio));
                par.Add(new DataParameter("@DataFine", DataType.Date, dataFine));
                // PlafondSuPNProvvisorie from the company settings becomes the @plafProvv flag
                // passed to the data source.
                par.Add(new DataParameter("@plafProvv", DataType.Boolean, parametriAzienda.PlafondSuPNProvvisorie));

                Entity.RigheDettaglioPlafond = CreatePagedData<RigaDettaglioPlafond>("PlafondDettaglioDocumenti", par);
            }
            return mEntity;
        }
    }
}
