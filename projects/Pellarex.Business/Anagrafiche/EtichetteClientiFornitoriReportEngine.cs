/*
 * Label-print engines for customers and suppliers, built as a three-level chain. The shared base
 * seeds defaults on Read and adds a stored-procedure fill for the label table. The customer and
 * supplier engines call the base and then set the registry type and the cycle flag. The
 * from-document variants call those engines and then clear DaAnagrafica. Because each Read calls
 * its base first, the assignment in the most derived class wins.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Common;
    using System.Collections.Generic;

    public class EtichetteFornitoriDaDocumentoReportEngine : EtichetteFornitoriReportEngine
    {
        protected EtichetteFornitoriDaDocumentoReportEngine(string itemName) : base(itemName) { }
        private EtichetteFornitoriDaDocumentoReportEntity Entity => mEntity as EtichetteFornitoriDaDocumentoReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // This overrides the true that EtichetteFornitoriReportEngine.Read set, since
            // base.Read has just run it.
            Entity.DaAnagrafica = false;

            return mEntity;
        }
    }
    public class EtichetteClientiDaDocumentoReportEngine : EtichetteClientiReportEngine
    {
        protected EtichetteClientiDaDocumentoReportEngine(string itemName) : base(itemName) { }
        private EtichetteClientiDaDocumentoReportEntity Entity => mEntity as EtichetteClientiDaDocumentoReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The customer variant follows the same pattern: DaAnagrafica ends up false even
            // though EtichetteClientiReportEngine.Read sets it to true.
            Entity.DaAnagrafica = false;

            return mEntity;
        }
    }

    public class EtichetteFornitoriReportEngine : EtichetteClientiFornitoriReportEngine
    {
        protected EtichetteFornitoriReportEngine(string itemName) : base(itemName) { }
        private EtichetteFornitoriReportEntity Entity => mEntity as EtichetteFornitoriReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Supplier labels use registry type Fornitore with CicloAttivo false, the opposite of
            // the customer engine.
            Entity.TipoAnagrafica = TipoAnagrafica.Fornitore;
            Entity.DaAnagrafica = true;
            Entity.CicloAttivo = false;


            return Entity;
        }
    }
    public class EtichetteClientiReportEngine : EtichetteClientiFornitoriReportEngine
    {
        protected EtichetteClientiReportEngine(string itemName) : base(itemName) { }
        private EtichetteClientiReportEntity Entity => mEntity as EtichetteClientiReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
            Entity.DaAnagrafica = true;
            Entity.CicloAttivo = true;

            return Entity;
        }
    }

    public class EtichetteClientiFornitoriReportEngine : InvioMailBaseReportEngine
    {
        protected EtichetteClientiFornitoriReportEngine(string itemName) : base(itemName) { }
        private EtichetteClientiFornitoriReportEntity Entity => mEntity as EtichetteClientiFornitoriReportEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Defaults are the user's application date as reference date, NumeroEtichette 1 and
            // EtichettePerLinea 4. The leading zeros in 01 and 04 do not change the values.
            Entity.DataRiferimento = UserContext.Current.DataApplicazione;
            Entity.NumeroEtichette = 01;
            Entity.EtichettePerLinea = 04;

            // The validity-date switch is copied from the company parameters, so the report
            // follows the company setting.
            var ParametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
            Entity.AbilitaGestioneDateValidita = ParametriAzienda.AbilitaGestioneDateValidita;

            return mEntity;
        }

        protected override List<Location> GetLocations(DataParameters parameters)
        {
            var result = base.GetLocations(parameters);

            // Unlike the other range lookups, this one passes true and targets NumeroDocumento of
            // PASDocTeste. The code then reads elements 0 and 1, so the result must hold at least
            // two entries.
            var numeri = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.NumeroDocumentoDa, Entity.NumeroDocumentoA, Entity.GetStringLenFromAttribute("NumeroDocumentoDa"), true, "PASDocTeste", "NumeroDocumento");

            // Both values are appended to the caller's parameters collection, the same object the
            // fill lambda captures, so the stored procedure receives them.
            parameters.Add(new DataParameter("NumeroDocumentoDa", DataType.String, numeri[0]));
            parameters.Add(new DataParameter("NumeroDocumentoA", DataType.String, numeri[1]));

            // The fill is deferred: STDStampa_Etichette runs only when FillReportTable is invoked
            // for _RPTTMPEtichetteCliFornDoc.
            result.Add(new Location() { ReportTable = "_RPTTMPEtichetteCliFornDoc", FillReportTable = () => DataDBFactory.DBCreate().ExecuteStoredProc("STDStampa_Etichette", parameters) });

            return result;
        }
    }
}
