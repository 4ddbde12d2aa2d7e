/*
 * Loads and saves periodic VAT-liquidation records and, when automatic postings are enabled,
 * generates a linked accounting entry for the VAT transfer. Both Read overloads fill the entity
 * with company and VAT parameters, and the keyed read also decodes the period, resolves variation
 * natures and sets default dates. GenerateLinkedEntity builds or reloads the linked entry and
 * keeps it in mPrimaNotaGirocontoIva. Update later reads that entry's IdDocumento, so generation
 * has to run before Update. For a December credit result, Update also writes the carried credit
 * into next year's COGParametriIva row.
 */
using Pellarex.Common;
using Pellarex.Enum;
using System.Collections.Generic;
using System;
using System.Data;
using System.Text;

namespace Pellarex.Contabilita
{
	public class LiquidazioneIvaPeriodicaEngine : LiquidazioneIvaEngine
	{
		/// <summary>
		/// Assigned only in GenerateLinkedEntity_PrimaNotaContGirocontoIva; UpdateLinkedId
		/// dereferences it, so it stays null until that generation has run.
		/// </summary>
		private PrimaNotaContabileEntity mPrimaNotaGirocontoIva;
		protected LiquidazioneIvaPeriodicaEngine(string item) : base(item)
		{
		}
		protected LiquidazioneIvaPeriodicaEntity Entity => (LiquidazioneIvaPeriodicaEntity) this.mBusinessEntity;

		protected override Pellarex.EstroAF.AbstractCardEntity Read()
		{
			base.Read();

			// A new record takes its year from the application date; EsistonoParametriIvaAnnoSucc
			// then records whether valid VAT parameters exist for the following year, which gates
			// the credit carry-over in Update.
			this.Entity.Anno = (System.Int16) Pellarex.EstroAF.UserContext.Current.DataApplicazione.Year;
			this.Entity.EsistonoParametriIvaAnnoSucc = this.AlbeTor.GetParametriIva((System.Int16) (this.Entity.Anno + 1)).IsValid;

			RiempiIvaTrimestrale();
            var parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.RegAutomaticheAbilitate = parametriAzienda.AbilitaRegAutomatiche;
            this.Entity.CodContoStornoIvaBeniUsatiVuoto = string.IsNullOrEmpty(parametriAzienda.CodContoStornoIvaBeniUsati);
            // True only when this year's VAT parameters use the global margin regime.
            this.Entity.RegimeIvaAlMargineGlobale = Pellarex.Common.AlbeTorCommon
                .GetParametriIva(this.AlbeTor, this.Entity.Anno)
                .RegimeIvaMargine == Pellarex.Enum.RegimeIvaMargine.Globale;

			return Entity;
		}

		protected override Pellarex.EstroAF.AbstractCardEntity Read(System.Object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);			
			RiempiIvaTrimestrale();
			//Imposta il periodo tabellato
			if (this.Entity.TipoLiquidazioneIva == TipoLiquidazioneIva.Periodica)
			{
				this.Entity.PeriodoTabellato = Pellarex.Common.UtilityGestionale.DecodificaPeriodo(this.Entity.Trimestrale, this.Entity.Periodo);
			}

			// Keeps CreditoAnnoPrecedenteUsato as loaded, apart from the editable value.
			this.Entity.CreditoAnnoPrecUtilizzatoSalvato = this.Entity.CreditoAnnoPrecedenteUsato;

			foreach (VariazioniIvaRiga r in this.Entity.VariazioniIvaRighe)
			{
				// Each variation row's Natura is looked up from its CodiceVariazione and
				// overwrites whatever the row carried.
				r.Natura = (Enum.TipoNaturaVariazione) this.AlbeTor.GetVariazioni(r.CodiceVariazione).Natura;
			}

			this.Entity.EsistonoParametriIvaAnnoSucc = this.AlbeTor.GetParametriIva((System.Int16) (this.Entity.Anno + 1)).IsValid;
			// Periods 12 and 32 get the recalculation check, and only for Anno 2017 onward;
			// BloccoRicalcoloDati is true when CheckAutorizzazioneRicalcoloDati finds a qualifying
			// posting.
			if (this.Entity.Periodo == 12 || this.Entity.Periodo == 32)
			{
				if (this.Entity.Anno >= 2017)
				{
					this.Entity.BloccoRicalcoloDati = this.CheckAutorizzazioneRicalcoloDati();
				}
			}
			var parametriAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.RegAutomaticheAbilitate = parametriAzienda.AbilitaRegAutomatiche;
            this.Entity.CodContoStornoIvaBeniUsatiVuoto = string.IsNullOrEmpty(parametriAzienda.CodContoStornoIvaBeniUsati);
			this.Entity.RegimeIvaAlMargineGlobale = Pellarex.Common.AlbeTorCommon
                .GetParametriIva(this.AlbeTor, this.Entity.Anno)
                .RegimeIvaMargine == Pellarex.Enum.RegimeIvaMargine.Globale;
			// Default dates are set only on the keyed read.
			this.SetDateDefault(parametriAzienda.ChiusuraIva);

            // Any non-zero IdVersamento marks the VAT as paid; zero leaves IvaVersata unchanged.
            if (this.Entity.IdVersamento != 0)
            {
                this.Entity.IvaVersata = true;
            }

			return Entity;
		}

		protected override void UpdateDataBag(Pellarex.EstroAF.DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);
			dataBag.Add("IdDocumentoCollegato", Entity.IdDocumentoCollegato);
		}

		protected override void Update(Pellarex.EstroAF.DataDB db)
		{
            // Copies the linked entry's id onto the record before base.Update writes it, so the
            // stored record points at the generated entry.
            if (this.Entity.RegAutomaticheAbilitate && this.Entity.ValoriDefinitivi && this.Entity.Genera)
            {
                this.UpdateLinkedId();
            }

			base.Update(db);
			// The carry-over into next year's parameters happens only after the base save, and
			// only for period 12 with definitive values, a credit result and valid next-year
			// parameters.
			if (this.Entity.Periodo == 12 && this.Entity.ValoriDefinitivi && this.Entity.LiquidazioneACredito && this.Entity.EsistonoParametriIvaAnnoSucc)
			    this.AggiornaCreditoPrecedenteParametriIva(db);
		}

		private void UpdateLinkedId()
		{
            this.Entity.IdDocumentoCollegato = this.mPrimaNotaGirocontoIva.IdDocumento;
		}

		protected override List<Pellarex.EstroAF.Engines.CardEngineBase> GenerateLinkedEntity()
		{
            var vLogger = Common.Logger.StartTime(null, mItemName);
            // A null list from the base becomes an empty one so the linked entry engine can always
            // be appended.
            var vLinkedEntities = base.GenerateLinkedEntity() ?? new List<Pellarex.EstroAF.Engines.CardEngineBase>();
            if (this.CheckGenerazione())
            {
                this.GenerateLinkedEntity_PrimaNotaContGirocontoIva(vLinkedEntities);
            }

            Common.Logger.StopTime(vLogger);
            return vLinkedEntities;
		}

        private bool CheckGenerazione()
        {
            // Because && binds tighter than ||, this is (Genera, RegAutomaticheAbilitate, Added or
            // Modified, ValoriDefinitivi all true) OR (CancellaRegistrazione with a non-zero
            // link); e.g. Genera false, CancellaRegistrazione true and IdDocumentoCollegato 57
            // still returns true.
            return this.Entity.Genera && this.Entity.RegAutomaticheAbilitate &&
                   ((this.Entity.EntityState == Pellarex.EstroAF.CardEntityState.Added || this.Entity.EntityState == Pellarex.EstroAF.CardEntityState.Modified) && 
                   this.Entity.ValoriDefinitivi) || (this.Entity.CancellaRegistrazione && this.Entity.IdDocumentoCollegato != 0);
        }

        private void GenerateLinkedEntity_PrimaNotaContGirocontoIva(List<Pellarex.EstroAF.Engines.CardEngineBase> linkedEntities)
        {
            var vLogger = Common.Logger.StartTime(null, mItemName);
            PrimeNoteContabiliEngine pnEngine = null;
            pnEngine = this.CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
            // A positive link id reloads that entry for regeneration; otherwise the parameterless
            // ExecuteRead supplies the entry.
            if (this.Entity.IdDocumentoCollegato > 0)
            {
                this.mPrimaNotaGirocontoIva = pnEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(this.Entity.IdDocumentoCollegato);
            }
            else
            {
                this.mPrimaNotaGirocontoIva = pnEngine.ExecuteRead<PrimaNotaContabileEntity>();
            }

            // On cancellation a second reload of the linked entry is reset with SetValoriOriginari
            // and marked Deleted, and this record's link id becomes 0; the engine is still added
            // to the list below.
            if (this.Entity.CancellaRegistrazione && this.Entity.IdDocumentoCollegato != 0)
            {
                var prima = pnEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(this.Entity.IdDocumentoCollegato);
                prima.SetValoriOriginari();
                prima.EntityState = Pellarex.EstroAF.CardEntityState.Deleted;
                this.Entity.IdDocumentoCollegato = 0;
            }
            else
            {
                // Otherwise the prepare layer fills the entry from this liquidation's values.
                this.CreateDataLayer<PrimaNotaGirocontoIvaPrepare>("PrimaNotaGirocontoIvaPrepare")
                    .FillLiquidazione(this.Entity, this.mPrimaNotaGirocontoIva);
            }

            linkedEntities.Add(pnEngine);
            Common.Logger.StopTime(vLogger);
        }

		private void RiempiIvaTrimestrale()
		{
			// Adds each year's IvaTrimestrale flag from the simplified VAT parameters; years
			// already in the dictionary keep their value, so repeated reads never add a duplicate
			// key.
			foreach (var i in this.AlbeTor.GetParametriIvaSemplificatoArray())
			{
				if (!this.Entity.ParametriIvaTrimestrali.ContainsKey(i.Anno))
					this.Entity.ParametriIvaTrimestrali.Add(i.Anno, i.IvaTrimestrale);
			}
		}

        private void AggiornaCreditoPrecedenteParametriIva(Pellarex.EstroAF.DataDB db)
        {
			var parameters = new Pellarex.EstroAF.DataParameters();
			var query = new StringBuilder();
			parameters = new Pellarex.EstroAF.DataParameters();
			// Targets next year's row: for Anno 2023 the update hits Anno 2024.
			parameters.Add(new Pellarex.EstroAF.DataParameter("@Anno", Pellarex.EstroAF.DataType.Int, this.Entity.Anno + 1));

			// Carried credit is TotaleVisualizzato less the refund and the compensated amount;
			// e.g. 1000 - 300 - 200 = 500.
			parameters.Add(new Pellarex.EstroAF.DataParameter("@CreditoPrec", Pellarex.EstroAF.DataType.Decimal,this.Entity.TotaleVisualizzato - this.Entity.ImportoRimborso - this.Entity.ImportoCompensato));
			parameters.Add(new Pellarex.EstroAF.DataParameter("@CreditoMargineBeniUsati", Pellarex.EstroAF.DataType.Decimal, this.Entity.CreditoMargine));

			query.Append("UPDATE COGParametriIva ");
			query.Append("SET CreditoAnnoPrec = @CreditoPrec ");

			// CreditoMargineBeniUsati is written only when the IvaMargine module is licensed and
			// separate activities are not managed.
			if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.IvaMargine) 
                     && !this.Entity.GestioneAttivitaSeparate)
			{
				query.Append(", CreditoMargineBeniUsati = @CreditoMargineBeniUsati ");
			}                             

			query.Append("WHERE Anno = @Anno ");

			db.ExecuteCommand(query.ToString(), parameters);
            // Drops the ParametriIva cache entry after the write.
            this.ClearEDICache("ParametriIva");
        }

		private bool CheckAutorizzazioneRicalcoloDati()
		{
			var q = new System.Text.StringBuilder();
			// Creates its own DB instance from the factory, since Read has no db passed in.
			var db = Pellarex.EstroAF.DataDBFactory.DBCreate();
			var p = new Pellarex.EstroAF.DataParameters();
			// Counts postings not in suspension with TipoRegIva 1, registered from 17 January to
			// 30 April of the next year (BETWEEN includes both ends) with a VAT date on or before
			// 31 December of Anno; for Anno 2023 the window is 17 Jan to 30 Apr 2024.
			p.Add(new Pellarex.EstroAF.DataParameter("@Data1", Pellarex.EstroAF.DataType.Date, new System.DateTime(this.Entity.Anno + 1, 1, 17)));
			p.Add(new Pellarex.EstroAF.DataParameter("@Data2", Pellarex.EstroAF.DataType.Date, new System.DateTime(this.Entity.Anno + 1, 4, 30)));
			p.Add(new Pellarex.EstroAF.DataParameter("@Data3", Pellarex.EstroAF.DataType.Date, new System.DateTime(this.Entity.Anno, 12, 31)));
			q.Append("SELECT COUNT (*) as num ");
			q.Append("FROM (SELECT IdPrimaNota from COGPrimeNoteTeste WHERE InSospensione = 0 AND DataRegistrazione BETWEEN @Data1 AND @Data2 AND DataIva <= @Data3 AND TipoRegIva = 1) AS num ");
			var vDt = new System.Data.DataTable();
			db.ExecuteRead(vDt, q.ToString(), p);
			// COUNT(*) always yields one row, so Rows[0] exists; any count above zero returns
			// true.
			var vValue = Pellarex.EstroAF.DataTableHelper.GetField<System.Int32>(vDt.Rows[0], "num");
			return vValue > 0;
		}

		private void SetDateDefault(Pellarex.Enum.ChiusuraIva chiusuraIva)
		{
            if (this.Entity.RegAutomaticheAbilitate)
            {
                // NoChiusuraDefinitiva puts the application date in both fields; any other closing
                // mode uses UltimoGiornoMese for Periodo and Anno.
                if (chiusuraIva == Enum.ChiusuraIva.NoChiusuraDefinitiva)
                {
                    this.Entity.DataRegistrazione = Pellarex.EstroAF.UserContext.Current.DataApplicazione;
                    this.Entity.DataCompetenzaContabile = Pellarex.EstroAF.UserContext.Current.DataApplicazione;
                }
                else
                {
                    this.Entity.DataRegistrazione = DateUtility.UltimoGiornoMese(this.Entity.Periodo, this.Entity.Anno);
                    this.Entity.DataCompetenzaContabile = DateUtility.UltimoGiornoMese(this.Entity.Periodo, this.Entity.Anno); 
                }
            }
		}
	}
}
