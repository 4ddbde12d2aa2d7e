/*
 * Imports a job cost estimate from a spreadsheet through a modal dialog and merges the result into
 * the current Entity. The current entity is cloned with all of its row collections emptied. The
 * clone goes to the dialog along with the highest SAL row id already in use. The dialog returns
 * the imported estimate as JSON, together with the header properties the sheet filled. Header
 * values are copied over and SAL rows are appended. The cost and revenue rows pointing to each SAL
 * are relinked to the id that SAL row holds after being appended, and only then are those rows
 * appended too. Revenue rows are taken only when detailed revenue handling is on, and totals are
 * recomputed at the end.
 */
using System;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        /// <summary>
        /// Nothing on Entity changes unless the dialog returns a result, so cancelling leaves the
        /// estimate as it was. The order of the steps matters: the header comes first because it
        /// can set values read later, then SAL rows with relinking, then the analytic rows, then
        /// the generated revenue rows and the totals.
        /// </summary>
        private void ImportaPreventiviPerCommessaDaXls()
        {
            // The import entity is obtained by name from the server command, and the same name
            // opens the modal below.
            var mImportazioneXlsEntity = mServerCommand.GetEntity<ImportazioneXlsPreventiviPerCommessaEntity>("ImportazioneXlsPreventiviPerCommessa");

            // The dialog works on a clone, so edits made while importing do not touch Entity
            // directly. The clone carries only the header, because every row collection on it is
            // replaced with an empty one just below.
            mImportazioneXlsEntity.CardEntity = Entity.Clone() as PreventiviPerCommessaEntity;

            // Max would throw on an empty sequence, so with no SAL rows MaxIdRigaSal keeps
            // whatever the import entity already holds. Example: SAL rows with IdRiga 1, 4 and 2
            // give 4, which hands the dialog the highest id already in use.
            if (Entity.RigheSAL.Any())
            {
                mImportazioneXlsEntity.MaxIdRigaSal = Entity.RigheSAL.Max(a => a.IdRiga);
            }

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RigheSAL = new ObservableSlave1N<RigaPreventivoSAL>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoGenericoCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoGenericoRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoManodopera = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodopera>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoManodoperaRic = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoManodEsterna = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsterna>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoManodEsternaRic = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoMaterialiCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoMaterialiRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoMatRilevCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoMatRilevRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoServiziCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoServiziRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoLavIntCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoLavIntRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneRicavo>();

            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoLavEstCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneCosto>();
            ((PreventiviPerCommessaEntity)mImportazioneXlsEntity.CardEntity).RighePreventivoLavEstRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo>();

            // Blocks until the dialog closes. A null result is treated as a cancel and skips the
            // whole merge.
            ImportazioneXlsModalResult modalResult = ClientCommand.ShowModal<ImportazioneXlsModalResult>("ImportazioneXlsPreventiviPerCommessa", mImportazioneXlsEntity);

            if (modalResult != null)
            {
                // The imported estimate is a separate object graph, and its row objects are later
                // added to Entity as they are rather than copied.
                var preventivo = JsonHelper.Deserialize<PreventiviPerCommessaEntity>(modalResult.JsonResult);

                // Only the header properties listed under the "Testa" key are copied, so header
                // fields the sheet left out keep their current values. This runs before the checks
                // below, so ClassePreventivo, GestioneDettagliataRicavi and GeneraAnalitica may
                // already hold values from the sheet when they are read.
                UtilityGestionale.CopyProperties(preventivo, Entity, modalResult.ProprietaValorizzateExcel["Testa"]);

                // A document number is drawn only when a class is set, possibly one just imported.
                // With an empty class the existing number is kept.
                if (!String.IsNullOrEmpty(Entity.ClassePreventivo))
                {
                    Entity.NumeroPreventivo = GetNumeroDocumento();
                }

                // These carry the id mapping for the current SAL row into the relinking calls
                // below.
                int mOldIdSal = 0;
                int mNewIdSal = 0;

                // Each SAL row is appended and its linked rows are relinked before the next SAL
                // row is read, so the mapping is applied one SAL at a time in import order.
                foreach (var mRigaSAL in preventivo.RigheSAL)
                {
                    // This is the id the row had in the imported data, which the imported cost and
                    // revenue rows hold in their IdSAL.
                    mOldIdSal = mRigaSAL.IdRiga;

                    // NrRiga is saved before Add and written back after it when positive, so a row
                    // number taken from the sheet survives whatever Add assigns. When it is 0, the
                    // number set by Add is kept. Every collection below follows the same pattern.
                    int mRigaXls = mRigaSAL.NrRiga;

                    Entity.RigheSAL.Add(mRigaSAL);

                    if (mOldIdSal > 0)
                    {
                        // IdRiga is read again after Add, so an id given on insert is the one the
                        // linked rows receive. Example: a row imported with id 2 that leaves Add
                        // with 9 makes rows with IdSAL 2 point to 9. If Add keeps 2, the relinking
                        // changes nothing.
                        mNewIdSal = mRigaSAL.IdRiga;
                    }

                    if (mRigaXls > 0)
                    {
                        mRigaSAL.NrRiga = mRigaXls;
                    }

                    // Each call rewrites, in place, the IdSAL of the imported rows that point to
                    // the old milestone id, for one cost or revenue collection. The costs and
                    // revenues of every category are covered, in pairs.
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoGenericoCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoGenericoRicavo);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoManodopera);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoManodoperaRic);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoManodEsterna);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoManodEsternaRic);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoMaterialiCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoMaterialiRicavo);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoMatRilevCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoMatRilevRicavo);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoServiziCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoServiziRicavo);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoLavIntCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoLavIntRicavo);

                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoLavEstCosto);
                    RinumerazioneLinkIdSal(mNewIdSal, mOldIdSal, preventivo.RighePreventivoLavEstRicavo);

                }

                // The analytic rows are appended only after every SAL row has been processed, so
                // their IdSAL values are already relinked when they reach Entity. Cost rows of
                // each category are always taken.
                foreach (var mRigaAnalitica in preventivo.RighePreventivoGenericoCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoGenericoCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                // With detailed revenue handling off, the imported revenue rows are dropped, even
                // though they were relinked above. The same rule holds for every revenue
                // collection below.
                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoGenericoRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoGenericoRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoManodopera)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoManodopera.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoManodoperaRic)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoManodoperaRic.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoManodEsterna)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoManodEsterna.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoManodEsternaRic)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoManodEsternaRic.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoMaterialiCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoMaterialiCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoMaterialiRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoMaterialiRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoMatRilevCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoMatRilevCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoMatRilevRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoMatRilevRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoServiziCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoServiziCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoServiziRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoServiziRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoLavIntCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoLavIntCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoLavIntRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoLavIntRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                foreach (var mRigaAnalitica in preventivo.RighePreventivoLavEstCosto)
                {
                    int mRigaXls = mRigaAnalitica.NrRiga;
                    Entity.RighePreventivoLavEstCosto.Add(mRigaAnalitica);
                    if (mRigaXls > 0)
                    {
                        mRigaAnalitica.NrRiga = mRigaXls;
                    }
                }

                if (Entity.GestioneDettagliataRicavi)
                {
                    foreach (var mRigaAnalitica in preventivo.RighePreventivoLavEstRicavo)
                    {
                        int mRigaXls = mRigaAnalitica.NrRiga;
                        Entity.RighePreventivoLavEstRicavo.Add(mRigaAnalitica);
                        if (mRigaXls > 0)
                        {
                            mRigaAnalitica.NrRiga = mRigaXls;
                        }
                    }
                }

                // These are the same SAL objects that Entity.RigheSAL now holds. A generic revenue
                // row is added for each one with a positive markup. Totals are recalculated right
                // before each addition, so they are current when AggiungiRigaGenericaRicavo runs,
                // including rows added in earlier iterations.
                foreach (var riga in preventivo.RigheSAL)
                {
                    if (riga.PercentualeRicarico > 0)
                    {
                        Entity.CalcolaTotali();
                        RunWithoutNotification(() =>
                        {
                            Entity.AggiungiRigaGenericaRicavo(riga);
                        });
                    }
                }

                // Field and column enabling for GeneraAnalitica is refreshed only after the header
                // copy, which may have changed the flag.
                if (Entity.GeneraAnalitica)
                {
                    AbilitazioneCampiColonneGeneraAnalitica();
                }

                // The loop above recalculates only before each added revenue row. Without this
                // call, the last added row would be left out of the totals, and so would all
                // imported rows when no SAL has a markup.
                Entity.CalcolaTotali();
            }
        }

        /// <summary>
        /// Relinks, in place, the rows of one analytic collection from one SAL id to another. The
        /// constraint to RigaMovimentoAnaliticoPreventivo gives access to IdSAL, so one method
        /// serves every cost and revenue collection. Example: with old 3 and new 7, rows with IdSAL
        /// 3, 3 and 5 become 7, 7 and 5. When no row matches, nothing changes.
        /// </summary>
        private void RinumerazioneLinkIdSal<T>(int newIdSal, int oldIdSal, ObservableSlave1N<T> slave) where T : RigaMovimentoAnaliticoPreventivo
        {
            // Matches are copied into a list before any IdSAL is changed, so the assignments below
            // work on a fixed set of rows.
            var mList = slave.Where(a => a.IdSAL == oldIdSal).ToList();

            if (mList != null && mList.Count() > 0)
            {
                mList.ForEach(a => a.IdSAL = newIdSal);
            }

        }
    }
}
