/*
 * Engines for the Solleciti screens and reports, all built on the framework's card, modal and
 * report base classes. TipologieSollecitiEngine reads a card and then attaches a block type to it.
 * The two modal engines fill temporary tables: one from the COGDettaglioScadenzeSolleciti stored
 * procedure, the other from a grouped SELECT over a slave table. The two report engines extend the
 * base header text, formulas and record selections with filters built from the entity's dates,
 * code ranges and print type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;


namespace Pellarex.Solleciti
{
    #region TIPOLOGIE SOLLECITI
    /// <summary>
    /// Card engine whose two Read overloads both run the base read first and then
    /// ReadParametriAggiuntivi, so the returned entity always carries a resolved block type.
    /// </summary>
    public class TipologieSollecitiEngine : CardEngineBase
    {
        #region METHODS

        protected TipologieSollecitiEngine(String item) : base(item) { }

        /// <summary>
        /// The cast uses as, so this is null when the business entity is not a
        /// TipologieSollecitiEntity, and any member access on it would then throw.
        /// </summary>
        protected new TipologieSollecitiEntity Entity
        {
            get { return base.mBusinessEntity as TipologieSollecitiEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            // The base read must run first because ReadParametriAggiuntivi uses
            // Entity.NumeroBlocco, which that read loads.
            base.Read();
            ReadParametriAggiuntivi();
            return this.Entity;
        }


        protected override AbstractCardEntity Read(Object pkValue, bool onlyBrowsing)
        {
            // onlyBrowsing is passed through unchanged, and the block type is resolved in either
            // mode.
            base.Read(pkValue, onlyBrowsing);
            ReadParametriAggiuntivi();
            return this.Entity;
        }
        private void ReadParametriAggiuntivi()
        {
            // The block type is always resolved against customer records (TipoAnagrafica.Cliente),
            // whatever the reminder type.
            TipoBlocco tipoBlocco = AlbeTorCommon.GetTipoBlocco(this.AlbeTor, TipoAnagrafica.Cliente, Entity.NumeroBlocco);
            // The block type is stored on the entity rather than returned, so callers see it on
            // the entity that Read returns.
            Entity.SetTipoBlocco(tipoBlocco);
        }
        
        #endregion
    }

    #endregion

    #region DETTAGLIO SCADENZE SOLLECITI
    /// <summary>
    /// Modal engine that loads the due-date detail rows for one Solleciti key through the
    /// COGDettaglioScadenzeSolleciti stored procedure.
    /// </summary>
    public class DettaglioScadenzeSollecitiEngine : ModalEngineBase
    {
        #region METHODS

        protected DettaglioScadenzeSollecitiEngine(string itemName) : base(itemName) { }

        protected new DettaglioScadenzeSollecitiEntity Entity
        {
            get { return this.mEntity as DettaglioScadenzeSollecitiEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // mEntity is assigned before the Entity property is used, because Entity reads
            // mEntity.
            this.mEntity = base.Read(param);
            // With the as cast, a parameter of any other type gives null here, and the next lines
            // then throw.
            DettaglioScadenzeSollecitiParamEntity paramSolleciti = param as DettaglioScadenzeSollecitiParamEntity;

            // The names must match the procedure's parameters; three are sent as Decimal and
            // CodDivisa is sent as String.
            DataParameters spparams = new DataParameters();
            spparams.Add(new DataParameter("@IdSollecito", DataType.Decimal, paramSolleciti.IdSollecito));
            spparams.Add(new DataParameter("@IdAnagrafica", DataType.Decimal, paramSolleciti.IdAnagrafica));
            spparams.Add(new DataParameter("@CodDivisa", DataType.String, paramSolleciti.CodDivisa));
            spparams.Add(new DataParameter("@TipoSollecito", DataType.Decimal, paramSolleciti.TipoSollecito));
            
            // The procedure's result lands in a temporary table named DettaglioScadenze, typed as
            // DettaglioScadenze rows.
            this.Entity.DettaglioScadenze = this.CreateTempTableSP<DettaglioScadenze>("DettaglioScadenze", "COGDettaglioScadenzeSolleciti", spparams);

            return this.Entity;
        }
       
        #endregion
    }

    #endregion

    #region  DETTAGLIO GENERAZIONE SOLLECITI

    /// <summary>
    /// Modal engine that sums Saldo per TipoSollecito for one IdAnagrafica, reading from a slave
    /// table whose name arrives in the parameter entity.
    /// </summary>
    public class GenerazioneSollecitiDettaglioEngine : ModalEngineBase
    {
        #region METHODS

        protected GenerazioneSollecitiDettaglioEngine(string itemName) : base(itemName) { }

        protected new GenerazioneSollecitiDettaglioEntity Entity
        {
            get { return this.mEntity as GenerazioneSollecitiDettaglioEntity; }
        }

        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            DataParameters parameters = new DataParameters();
            // The same IdAnagrafica is kept on the entity and also bound as @IdAnagrafica in the
            // query below.
            Entity.IdAnagrafica = ((GenerazioneSollecitiDettaglioParamEntity)param).IdAnagrafica;
            
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Decimal,
                                                                ((GenerazioneSollecitiDettaglioParamEntity)param).IdAnagrafica));

            StringBuilder sqlScadenze = new StringBuilder();
            // Rows are grouped by type and description. For example, type 1 rows with Saldo 10 and
            // 20 plus a type 2 row with Saldo 5 give two rows: 30 and 5. The LEFT JOIN keeps types
            // that have no STDTipiSolleciti row, with a null description.
            sqlScadenze.AppendFormat("SELECT Slave.TipoSollecito, STDTipiSolleciti.Descrizione AS DescrizioneSollecito, SUM(Slave.Saldo) as ImportoSollecitato ");
            // The INTO target is TempTablePlaceHolder rather than a fixed table name.
            sqlScadenze.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // The table name is written into the SQL text, while only IdAnagrafica is passed as a
            // bound parameter.
            sqlScadenze.AppendFormat("FROM {0} Slave ", ((GenerazioneSollecitiDettaglioParamEntity)param).SlaveTableName);
            sqlScadenze.AppendFormat("LEFT JOIN STDTipiSolleciti ON Slave.TipoSollecito = STDTipiSolleciti.TipoSollecito ");
            sqlScadenze.AppendFormat("WHERE Slave.IdAnagrafica = @IdAnagrafica ");
            sqlScadenze.AppendFormat("GROUP BY Slave.TipoSollecito, STDTipiSolleciti.Descrizione ");

            // The already-reminded total is copied from the parameter, not computed by this query.
            Entity.TotaleGiaSollecitato = ((GenerazioneSollecitiDettaglioParamEntity)param).TotaleGiaSollecitato;
            Entity.DettaglioSolleciti = CreateTempTable<RigaDettaglioSolleciti>("DettaglioSolleciti", sqlScadenze.ToString(), parameters);
         
            
            return Entity;
        }        
        
        #endregion
    }

    #endregion
    #region REPORT

    /// <summary>
    /// Report engine for Solleciti prints; its extra behaviour depends on TipoStampa being
    /// LetteraSollecito or ElencoSolleciti.
    /// </summary>
    public class StampeSollecitiReportEngine : InvioMailBaseReportEngine
    {
        #region METHODS

        protected StampeSollecitiReportEngine(string itemName) : base(itemName) { }

        private new StampeSollecitiReportEntity Entity
        {
            get { return this.mEntity as StampeSollecitiReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // City data is added only for letters, and only when the company parameters are valid;
            // otherwise Citta keeps whatever base.Read loaded.
            if (Entity.TipoStampa == TipoStampaSolleciti.LetteraSollecito)
            {
                ParametriAzienda datiAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
                if (datiAzienda.IsValid)
                {
                    // Casting through object lets this compile; at run time it throws
                    // InvalidCastException if the entity is not a LetteraSollecitoReportEntity.
                    LetteraSollecitoReportEntity letteraSollecito = (LetteraSollecitoReportEntity)(object)Entity;
                    letteraSollecito.Citta = datiAzienda.Citta;
                }
            }
            return Entity;
        }

        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> texts = base.GetHeaderSelection();
            // The current user's format settings are used to render the date bounds below.
            FormatInfo formatValues = CurrentUserContext.Data(UserContext.Current);
            // Header text is added only for ElencoSolleciti: first the detail level, then each
            // date bound that is not a null date.
            if (Entity.TipoStampa == TipoStampaSolleciti.ElencoSolleciti)
            {
                if (((ElencoSollecitiReportEntity)Entity).Dettagliata)
                {
                    texts.Add(new TextItem("Dettagliata "));
                }
                else
                {
                    texts.Add(new TextItem("Sintetica "));
                }
                if (!DBHelper.IsNullDate(Entity.DataDa))
                {
                    texts.Add(new TextItem("Dalla Data {0}", -1, Entity.DataDa.ToString(formatValues)));
                }
                if (!DBHelper.IsNullDate(Entity.DataA))
                {
                    texts.Add(new TextItem("Alla Data {0}", -1, Entity.DataA.ToString(formatValues)));
                }
            }
            return texts;
        }

        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            // The PercorsoLogo formula is added only for letters; Path.Combine with a single
            // argument returns ServerSettings.LogoPath as it is.
            if (Entity.TipoStampa == TipoStampaSolleciti.LetteraSollecito)
            {
                parameters.Add(new DataParameter("PercorsoLogo", 
                                                    DataType.String, 
                                                    System.IO.Path.Combine(ServerSettings.LogoPath)));
            }
            return parameters;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            // Each date bound filters COGSollecitiTeste.DataInvio, DataDa with greater-or-equal
            // and DataA with less-or-equal; when both are null dates, no date filter is added.
            if (!DBHelper.IsNullDate(Entity.DataDa))
                parameters.Add(new DataParameter("DataInvioDa", "DataInvio", "COGSollecitiTeste", DataType.Date,
                                                 Operator.GreatEqual, Entity.DataDa));
            if (!DBHelper.IsNullDate(Entity.DataA))
                parameters.Add(new DataParameter("DataInvioA", "DataInvio", "COGSollecitiTeste", DataType.Date,
                                                 Operator.LessEqual, Entity.DataA));
            // The type filter on COGSollecitiRighe is added only when CodiciDaA returns at least
            // one code.
            List<int> values = UtilityGestionale.CodiciDaA(Entity.TipoSollecitoDa, Entity.TipoSollecitoA);
            if (values.Count > 0)
                parameters.Add(new DataParameter("TipoSollecito", "TipoSollecito", "COGSollecitiRighe", DataType.Decimal,
                                                 Operator.Between, values));

            // A zero IdSollecito adds no single-record filter, so letters then follow the other
            // selections alone.
            if (Entity.TipoStampa == TipoStampaSolleciti.LetteraSollecito && Entity.IdSollecito != 0)
                parameters.Add(new DataParameter("IdSollecito", "IdSollecito", "COGSollecitiTeste", DataType.Decimal,
                                                 Operator.Equal, Entity.IdSollecito));

            return parameters;
        }

        #endregion
    }
    #endregion
    /// <summary>
    /// Report engine listing Solleciti types, filtered by a DalSollecito to AlSollecito code range.
    /// </summary>
    public class TipologieSollecitiReportEngine: ReportEngineBase
    {
        #region METHODS
        protected TipologieSollecitiReportEngine(String itemName) : base(itemName) { }
        private new TipologieSollecitiReportEntity Entity
        {
            get { return this.mEntity as TipologieSollecitiReportEntity; }
        }

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            // TipoStampa is forced to Sintetica after the base read, so the Dettagliata header
            // case is reached only if TipoStampa is changed after Read.
            Entity.TipoStampa = TipoStampaSinteticaDettagliata.Sintetica;
            return Entity;
        }


        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> texts = base.GetHeaderSelection();
            // A zero bound counts as unset; for example, DalSollecito 3 with AlSollecito 0 prints
            // only "Dal Sollecito: 3".
            if (Entity.DalSollecito != 0)
            {
                texts.Add(new TextItem("Dal Sollecito: " + Entity.DalSollecito));
            }
            if (Entity.AlSollecito != 0)
            {
                texts.Add(new TextItem("Al Sollecito: " + Entity.AlSollecito));
            }
            switch (Entity.TipoStampa)
            {
                case TipoStampaSinteticaDettagliata.Sintetica: texts.Add(new TextItem("Sintetica")); break;
                case TipoStampaSinteticaDettagliata.Dettagliata: texts.Add(new TextItem("Dettagliata")); break;
            }

            return texts;
        }

        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            // The same range helper is used here, but it filters STDTipiSolleciti.TipoSollecito,
            // and only when it yields codes.
            List<int> values = UtilityGestionale.CodiciDaA(Entity.DalSollecito, Entity.AlSollecito);
            if (values.Count > 0)
                parameters.Add(new DataParameter("TipoSollecito", "TipoSollecito", "STDTipiSolleciti", DataType.Decimal,
                                                 Operator.Between, values));

            return parameters;
        }


        #endregion
    }
}
