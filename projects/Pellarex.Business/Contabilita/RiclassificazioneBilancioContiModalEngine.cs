/*
 * Lets the user pick the accounts to attach to one row of a reclassified balance sheet. Read
 * stores the caller's parameters and fills a temp table with candidate accounts from the
 * COGContiDaVisualizzareInRiclassificazione procedure. The table's IsSelected column carries the
 * user's choices. The actions then work on that column: Ok returns the selected rows, Refresh
 * builds the table again, and Delete clears every selection.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;

namespace Pellarex.Contabilita
{
    internal class RiclassificazioneBilancioContiModalEngine : ModalEngineBase
    {
        protected RiclassificazioneBilancioContiModalEngine(string itemName)
            : base(itemName)
        {
        }

        protected RiclassificazioneBilancioContiEntity Entity => mEntity as RiclassificazioneBilancioContiEntity;

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);

            Entity.Parametri = param as RiclassificazioneBilancioContiParamEntity;
            Entity.TipoConti = this.Entity.Parametri.TipoConti;
            // The first load shows only free accounts; SoloContiLiberi is passed to the procedure
            // each time the table is built.
            this.Entity.SoloContiLiberi = true;
            this.Entity.RigheConti = this.CreateRigheContiTempTable();

            return this.Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            // The base action result is kept and extended; a new ResultEntity is used only when
            // the base returns null.
            var r = base.Action(actionName) ?? new ResultEntity();

            switch (actionName)
            {
                case "Ok":
                    r.Data.Add("RigheRiclassificazioneBilancioConti", this.GetRigheRiclassificazioneBilancioConti());
                    break;
                case "Refresh":
                    // Builds a new temp table from the current parameters, such as a changed
                    // SoloContiLiberi, and returns that table in the result.
                    r.Data.Add(this.CreateRigheContiTempTable());
                    break;
                case "Delete":
                    this.ClearRigheConti();
                    r.Data.Add(this.Entity.RigheConti);
                    break;
            }

            return r;
        }

        /// <summary>
        /// The row, bilancio and account-list values all come from Parametri.RigaCorrente and the
        /// parameters stored by Read, so Read must have run first.
        /// </summary>
        private TempTable CreateRigheContiTempTable()
        {
            var par = new DataParameters();

            par.Add(new DataParameter("IdBilancio", DataType.Int, this.Entity.Parametri.RigaCorrente.IdBilancio));
            par.Add(new DataParameter("IdRigaBilancio", DataType.Int, this.Entity.Parametri.RigaCorrente.IdRiga));
            par.Add(new DataParameter("SommaConti", DataType.Int, this.Entity.Parametri.RigaCorrente.SommaConti));
            par.Add(new DataParameter("SoloContiLiberi", DataType.Boolean, this.Entity.SoloContiLiberi));
            par.Add(new DataParameter("ContiGiaAbbinati", DataType.String, this.Entity.Parametri.ContiGiaAbbinati));
            par.Add(new DataParameter("ContiAbbinatiRigaCorrente", DataType.String, this.Entity.Parametri.ContiAbbinatiRigaCorrente));
            par.Add(new DataParameter("TipoConto", DataType.Int, (int)this.Entity.TipoConti));

            // The ordering clause lists selected accounts first, then orders them by Conto1.
            return this.CreateTempTableSP<RigaRiclassificazioneBilancioConto>("RigheConti", "COGContiDaVisualizzareInRiclassificazione", par, "IsSelected DESC, Conto1");
        }

        private void ClearRigheConti()
        {
            // A single UPDATE on the temp table turns every selected row (1) into unselected (0).
            var sql = string.Format("UPDATE {0} SET IsSelected = @IsNotSelected WHERE IsSelected = @IsSelected ", this.Entity.RigheConti.TableName);
            
            var par = new DataParameters
            {
                new DataParameter("@IsSelected", DataType.Int, (short)1),
                new DataParameter("@IsNotSelected", DataType.Int, (short)0)
            };
        
            DataDBFactory.DBCreate().ExecuteCommand(sql, par);
        
            // Called after the UPDATE has run, so the refresh sees the cleared flags.
            this.Refresh(this.Entity.RigheConti);
        }

        private List<RigaRiclassificazioneBilancioConto> GetRigheRiclassificazioneBilancioConti()
        {
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat(
                    @"SELECT IdBilancio, IdRigaBilancio, NrRiga, 
                                        Conto1, DescrizioneConto1, 
                                        Conto2, DescrizioneConto2, 
                                        Segno, TipoValore, SommaConti 
                                 FROM {0}
                                 WHERE IsSelected = @IsSelected ", Entity.RigheConti.TableName
                                 );

            // Only rows flagged 1 are read, carrying just the columns named in the SELECT.
            var parameters = new DataParameter("@IsSelected", DataType.Int, (short)1);
            return DataDBFactory.DBCreate().ExecuteRead<List<RigaRiclassificazioneBilancioConto>>(sql.ToString(), parameters);
        }

    }
}
