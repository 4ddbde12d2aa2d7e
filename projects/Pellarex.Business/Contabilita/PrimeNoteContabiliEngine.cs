/*
 * Extends the prima nota engine for accounting entries, loading extra link flags when an entry is
 * read and applying extra rules when it is checked, saved or deleted. Read, ReadFromTemplate and
 * ReadFromEntity first run the base load, then refresh row exchange rates and the reconciliation
 * flag. The flags set on Entity at read time (effect slip, advance slip, free transfer,
 * reconciled) later decide which side steps Update and DeletePreviousData run. On delete, linked
 * advance slip extinctions, fiscal receipts and reconciliation rows are undone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
public class PrimeNoteContabiliEngine : PrimaNotaEngine
{
    #region Constructors and Destructors

    /// <summary>
    /// Protected, so it can only be built from within this class or a derived class; item is passed
    /// unchanged to the base engine.
    /// </summary>
    protected PrimeNoteContabiliEngine(string item)
        : base(item) 
	{ 
	}
    #endregion
    #region Properties

    /// <summary>
    /// Typed view of the base business entity; the cast throws if mBusinessEntity holds any other
    /// entity type.
    /// </summary>
    protected PrimaNotaContabileEntity Entity
	{
		get
		{
			return (PrimaNotaContabileEntity)this.mBusinessEntity;
		}
	}
    #endregion
     
    #region Methods

    #region Protected Methods

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			// The base read must run first, because every flag below queries by Entity.IdPrimaNota
			// and uses the loaded rows and due dates.
			base.Read(pkValue, onlyBrowsing);
            base.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            // True when a document of type DistintaEffetti is linked to this entry;
            // DistintaCollegata keeps the same value.
            Entity.DaPresentazioneEffetti = EsisteDistintaCollegata();
            Entity.DistintaCollegata = Entity.DaPresentazioneEffetti;

            Entity.ChiusureCollegate = UtilityScadenze.ChiusureCollegate(Entity.ScadenzeApertura, Entity.ScadenzeChiusura);

			ContabilitaDataLayer contabilitaDL = base.CreateDataLayer<ContabilitaDataLayer>("ContabilitaDataLayer");
            Entity.PrimaNotaDaOrdine = contabilitaDL.EsisteOrdineClienteCollegato(Entity.IdPrimaNota);
            Entity.DistintaAnticipiCollegata = contabilitaDL.EsisteDistintaAnticipiCollegata(Entity.IdPrimaNota);
            Entity.PNGenerataDaBonificiLiberi = contabilitaDL.EsisteBonificoLiberoCollegato(Entity.IdPrimaNota);

			// Exchange rates are refreshed only after the rows exist, since AggiornaCambioRighe
			// walks the loaded accounting rows.
			this.AggiornaCambioRighe();
            Entity.Riconciliata = this.EsistePrimaNotaRiconciliata(Entity.IdPrimaNota);

			return Entity;
		}

    protected override AbstractCardEntity ReadFromTemplate(string templateName)
    {
        // Entries built from a template or another entity skip the link flags loaded by Read and
        // only refresh rates and the reconciliation flag.
        base.ReadFromTemplate(templateName);
        this.AggiornaCambioRighe();
        Entity.Riconciliata = this.EsistePrimaNotaRiconciliata(Entity.IdPrimaNota);
        return Entity;
    }

    protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
    {
        base.ReadFromEntity(entity);
        this.AggiornaCambioRighe();
        Entity.Riconciliata = this.EsistePrimaNotaRiconciliata(Entity.IdPrimaNota);
        return Entity;
    }

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
            // Unless a collection or payment slip is linked, the effect flag is recalculated from
            // the closing due dates; Update and DeletePreviousDataPrimaNota read it afterwards.
            if (!Entity.DistintaIncPagCollegata)
            {
                ScadenzeDataLayer scadenziarioDL = base.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                Entity.DaPresentazioneEffetti = scadenziarioDL.DaPresentazioneEffetti(Entity.ScadenzeChiusura);
            }

		}

    protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
    {
        base.DeletePreviousData(db, primaryKeyValue);
        // Runs after the base cleanup so the entry's own reversals use the entity as still loaded.
        DeletePreviousDataPrimaNota(db);
    }

    protected override void Update(DataDB db)
    {
        // Comments longer than 50 characters are cut to their first 50 before any save path runs;
        // null or empty comments are left as they are.
        foreach (PrimaNotaRigaContabileBase row in Entity.GetRigheContabili<PrimaNotaRigaContabileBase>()) 
		{
			if (!String.IsNullOrEmpty(row.Commento) && row.Commento.Length > 50)
				row.Commento = row.Commento.Substring(0, 50);
		}

        switch (Entity.EntityState)
        {
            case CardEntityState.Modified:
            case CardEntityState.UpdatedStatic:
            case CardEntityState.UpdatedTemplate:
                base.Update(db);
                // Suspended collections are saved only after the base update, and only when
                // instalments are closed in suspension and the entry does not come from effect
                // presentation.
                if (Entity.ChiusuraRateInSospensione && !Entity.DaPresentazioneEffetti)
                    SaveIncassiInSospensione(db, Entity.IdPrimaNota);
                break;
            case CardEntityState.Deleted:
                base.Update(db);
                // Delete side effects run after base.Update, in order: advance slip extinctions,
                // fiscal receipts when that module is licensed, then reconciliation.
                UpdateEstinzioniCollegate();
                if (LicenseHelper.IsEnabled(ModuliGestionali.ScontrinoFiscale))
                    this.UpdateScontriniCollegati(db);
                if (Entity.Riconciliata)
                    this.EliminaRiconciliazione(db);
                break;
            default:
                // Any other state prepares the facilitated taxation data before the base update.
                PrepareUpdatePrimaNota_FiscalitaAgevolata();
                base.Update(db);
                break;
        }
    }

    /// <summary>
    /// Detaches every receipt head that pointed to this entry by setting its IdPrimaNota to 0,
    /// using the caller's database object.
    /// </summary>
    protected virtual void UpdateScontriniCollegati(DataDB db)
    {
        StringBuilder sqlCmd = new StringBuilder();
        DataParameter param = new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota);

        sqlCmd.Append("UPDATE MAGScontriniTeste SET IdPrimaNota = 0 ");
        sqlCmd.Append("WHERE IdPrimaNota = @IdPrimaNota ");

        db.ExecuteCommand(sqlCmd.ToString(), param);
    }

		protected override void CheckUpdatePrimaNota(MessageList messageList)
		{
			base.CheckUpdatePrimaNota(messageList);
            CheckUpdatePrimaNota_FiscalitaAgevolata(messageList);

            // The fixing check applies only when fixing is kept per row, no collection or payment
            // slip is linked and RiferimentoDF is empty.
            if (Entity.Impostazioni.FixingSuRighe && !Entity.DistintaIncPagCollegata && String.IsNullOrEmpty(Entity.RiferimentoDF))
            {
                foreach (PrimaNotaRigaContabile row in Entity.GetRigheContabili<PrimaNotaRigaContabile>())
                {
                    // For each row, looks for any other row with the same currency but a different
                    // fixing, e.g. two EUR rows with fixing 1 and 1.1.
                    if (Entity.GetRigheContabili<PrimaNotaRigaContabile>().Where(
                    a => a.Fixing != row.Fixing &&
                    a.CodiceDivisa == row.CodiceDivisa).
                    ToList().Count > 0)
                    {
                        messageList.Add(new MessageItem("Esistono righe con uguale divisa ma fixing diverso.", -1, MessageType.Warning));
                        // A single warning is enough, so the method returns here and the
                        // customer/supplier check below is skipped for this call.
                        return;
                    }
                }
            }

            // When the causal requires detail by registry accounts, every customer or supplier row
            // with IdAnagrafica 0 adds its own error, so several rows give several messages.
            if (Common.AlbeTorCommon.GetCausaliContabili(this.AlbeTor, Entity.CausaleContabile).DettaglioContiAnagrafici)
            {
                foreach (PrimaNotaRigaContabile row in Entity.GetRigheContabili<PrimaNotaRigaContabile>())
                {
                    if (row.TipoAnagrafica == TipoAnagraficaOperativa.Cliente || row.TipoAnagrafica == TipoAnagraficaOperativa.Fornitore)
                    {
                        if (row.IdAnagrafica == 0)
                            messageList.Add(new MessageItem(string.Format("La riga {0} è di tipo {1}, ma ha Id Anagrafica {2}. Inserire l'Anagrafica per continuare.", row.NumeroRiga, row.TipoAnagrafica, row.IdAnagrafica), -1, MessageType.Error));

                    }

                }
            }

        }

    protected override void CheckUpdatePrimaNota_FiscalitaAgevolata(MessageList messageList)
    {
        base.CheckUpdatePrimaNota_FiscalitaAgevolata(messageList);
    }

    /// <summary>
    /// Removes the reconciliation rows on the caller's database object, so it runs as part of the
    /// same delete update.
    /// </summary>
    private void EliminaRiconciliazione(DataDB db)
    {
        DataParameters parametersRic = new DataParameters { new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota) };
        StringBuilder sqlCmdDelPNR = new StringBuilder();
        sqlCmdDelPNR.Append("DELETE FROM COGPrimeNoteRiconciliate WHERE IdPrimaNota = @IdPrimaNota ");
        db.ExecuteCommand(sqlCmdDelPNR.ToString(), parametersRic);
    }

    /// <summary>
    /// Only definitive entries are looked up; provisional ones always return false. The query opens
    /// its own database object through the factory and checks only for the presence of rows.
    /// </summary>
    public bool EsistePrimaNotaRiconciliata(int idPrimaNota)
    {
        if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.Definitiva)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parametersPNR = new DataParameters { new DataParameter("@IdPrimaNota", DataType.Int, idPrimaNota) };
            StringBuilder sqlCmdPNR = new StringBuilder();
            sqlCmdPNR.Append("SELECT * ");
            sqlCmdPNR.Append("FROM COGPrimeNoteRiconciliate ");
            sqlCmdPNR.Append("WHERE IdPrimaNota = @IdPrimaNota ");
            db.ExecuteRead(dt, sqlCmdPNR.ToString(), parametersPNR);
            return dt.Rows.Count != 0;

        }
        return false;
    }

    /// <summary>
    /// Reads the (IdDistinta, IdRiga) pairs whose extinction was made by this entry; the two lists
    /// are filled only when at least one row is found, and the return value says whether any was.
    /// </summary>
    private bool CheckEsistenzaEstionzioniAnticipi(List<int> listaDistinte, List<int> listaRighe)
    {
        DataParameters parameters = new DataParameters();
        parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
        StringBuilder sqlCmd = new StringBuilder();
        DataDB db = DataDBFactory.DBCreate();
        sqlCmd.Append("SELECT IdDistinta, IdRiga FROM COGEstinzioniDistinta WHERE IdPrimaNotaEstinzione = @IdPrimaNota");
        DataTable dt = new DataTable();
        db.ExecuteRead(dt, sqlCmd.ToString(), parameters);
        if (dt.Rows.Count > 0)
        {
            RiempiListeDistinteAnticipi(listaDistinte, listaRighe, dt);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Order matters: the pairs are captured first, the extinction rows are then deleted, so that
    /// the head state check counts only extinctions left by other entries.
    /// </summary>
    private void UpdateEstinzioniCollegate()
    {
        List<int> listaIdDistinte = new List<int>();
        List<int> listaIdRighe = new List<int>();

        if (CheckEsistenzaEstionzioniAnticipi(listaIdDistinte, listaIdRighe))
        {
            DeleteEstinzioni();
            UpdateStatoEstinzioneRighe(listaIdDistinte, listaIdRighe);
            UpdateStatoTestaDistinta(listaIdDistinte);
        }
    }

    /// <summary>
    /// Distinct makes each slip head update once, e.g. [10, 10, 12] gives two updates. Each head
    /// gets state 4 when extinction rows for it still exist after the delete, otherwise 3.
    /// </summary>
    private static void UpdateStatoTestaDistinta(List<int> listaDistinte)
    {
        foreach (int idDistinta in listaDistinte.Select(o => o).Distinct().ToList())
        {
            int nuovoStatoDistinta = 0;
            StringBuilder sqlCmd = new StringBuilder();
            sqlCmd.Append(string.Format("SELECT IdDistinta FROM COGEstinzioniDistinta WHERE IdDistinta = {0} ", idDistinta));
            DataDB db = DataDBFactory.DBCreate();
            DataTable result = new DataTable();
            db.ExecuteRead(result, sqlCmd.ToString());
            sqlCmd.Clear();
            DataDB dbWrite = DataDBFactory.DBCreate();
            if (result.Rows.Count > 0)
            {
                nuovoStatoDistinta = 4;
            }
            else
            {
                nuovoStatoDistinta = 3;
            }

            sqlCmd.Append(string.Format("UPDATe COGDistinteAnticipiTeste SET StatoDistinta = {0} WHERE IdDistinta = {1} ", nuovoStatoDistinta, idDistinta));
            dbWrite.ExecuteCommand(sqlCmd.ToString());
        }
    }

    /// <summary>
    /// The two lists are parallel: index i pairs a slip with one of its rows, e.g. (10,1) and
    /// (10,2) give two updates that set Estinto back to 0.
    /// </summary>
    private static void UpdateStatoEstinzioneRighe(List<int> listaDistinte, List<int> listaRighe)
    {
        for (int i = 0; i < listaDistinte.Count; i++)
        {
            StringBuilder sqlCmd = new StringBuilder();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDistinta", DataType.Int, listaDistinte[i]));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, listaRighe[i]));

            DataDB db = DataDBFactory.DBCreate();
            sqlCmd.Append("UPDATE COGDistinteAnticipiRighe SET Estinto = 0 WHERE IdDistinta = @IdDistinta AND IdRiga = @IdRiga");
            db.ExecuteCommand(sqlCmd.ToString(), parameters);
        }
    }

    /// <summary>
    /// Deletes every extinction row recorded against this entry; each statement uses a new database
    /// object from the factory, not the one passed to Update.
    /// </summary>
    private void DeleteEstinzioni()
    {
        DataParameters parameters = new DataParameters();
        parameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdPrimaNota));
        StringBuilder sqlCmd = new StringBuilder();
        DataDB db = DataDBFactory.DBCreate();
        sqlCmd.Append("DELETE FROM COGEstinzioniDistinta WHERE IdPrimaNotaEstinzione = @IdPrimaNota");
        db.ExecuteCommand(sqlCmd.ToString(), parameters);
    }

    /// <summary>
    /// Adds IdDistinta and IdRiga from the same data row at the same index of the two lists, which
    /// UpdateStatoEstinzioneRighe relies on.
    /// </summary>
    private void RiempiListeDistinteAnticipi(List<int> listaDistinte, List<int> listaRighe, DataTable dt)
    {
        foreach(DataRow row in dt.Rows)
        {
            listaDistinte.Add(row.Field<int>("IdDistinta"));
            listaRighe.Add(row.Field<int>("IdRiga"));
        }
    }

    /// <summary>
    /// Only the row count is used; the selected description and slip number columns are not read.
    /// </summary>
    private bool EsisteDistintaCollegata()
    {
        StringBuilder sqlCmd = new StringBuilder();
        sqlCmd.Append("SELECT STDTipologieDocumento.Descrizione, NumeroDistinta ");
        sqlCmd.Append("FROM COGDistinte ");
        sqlCmd.Append("INNER JOIN STDTipologieDocumento ");
        sqlCmd.Append("ON COGDistinte.TipoDocumento = STDTipologieDocumento.TipoDocumento ");
        sqlCmd.Append("WHERE IdPrimaNota = @idPrimaNotaDaCancellare AND COGDistinte.TipoDocumento = @distintaEffetti ");

        DataTable dt = new DataTable();
        DataDB db = DataDBFactory.DBCreate();
        DataParameters parameters = new DataParameters { new DataParameter("@idPrimaNotaDaCancellare",
                                DataType.Int, Entity.IdPrimaNota), new DataParameter("@distintaEffetti", DataType.Int, TipologiaDocumento.DistintaEffetti) };
        db.ExecuteRead(dt, sqlCmd.ToString(), parameters);

        return dt.Rows.Count != 0;
    }

    private void DeletePreviousDataPrimaNota(DataDB db)
    {
        // Only saved entries (IdPrimaNota above 0) have previous data to undo; for new entries
        // nothing runs.
        if (Entity.IdPrimaNota > 0)
        {
            if (!Entity.DaPresentazioneEffetti)
            {
                // The suspended collections are reversed by IdDocumento, while the transfer status
                // update below is keyed by IdPrimaNota.
                StornaIncassiInSospensione(db, Entity.IdDocumento);
            }
            if (Entity.PNGenerataDaBonificiLiberi)
            {
                AggiornaStatoBonifico(db, Entity.IdPrimaNota);
            }
        }
    }

	private void AggiornaCambioRighe()
    {
        // Rates are per row only when currency is kept per row; otherwise the rows are left
        // untouched.
        if (!Entity.Impostazioni.DivisaSuRighe)
            return;

        foreach (PrimaNotaRigaContabile row in Entity.GetRigheContabili<PrimaNotaRigaContabile>()) 
        {
            // Each row gets the rate for its own currency at the date from GetDataCambio, then the
            // row's stored fixing is applied over it.
            row.CambioEDI = AlbeTorCommon.GetCambio(base.AlbeTor, row.CodiceDivisa, this.GetDataCambio());
            row.CambioEDI.SetFixing(row.Fixing, row.CodiceDivisa);
        }
    }
	#endregion

	#endregion

}
}
