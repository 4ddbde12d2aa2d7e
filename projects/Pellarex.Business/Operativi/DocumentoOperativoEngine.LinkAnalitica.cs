/*
 * Keeps a declaration of intent's plafond and its link rows in step with the document, copies the
 * ids of linked analytic cost-centre, job and detail movements onto the document and its rows,
 * deletes cost-centre movements the document no longer references, and builds the list of
 * fictitious rows. The analytic methods do nothing unless the Analitica module is licensed. The
 * link-copying methods act only when the document does not generate a prima nota or is a credit
 * note. Their ids come from engine fields, and a null field is skipped. SQL runs through the
 * DataDB passed in.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Magazzino;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Operativi {
    public partial class DocumentoOperativoEngine : DocumentoCommonEngine {

        /// <summary>
        /// Adds to or removes from the VENDITA declaration's plafond, and inserts or deletes the
        /// matching STDDichiarazioniIntentoPN row. With the same amount and the same isFattura, a
        /// storna call exactly undoes a non-storna call.
        /// </summary>
        protected virtual void AggiornaPlafondDichiarazioneIntenti(DataDB db, bool isFattura, bool storna) {
            StringBuilder lStringBuilder = new StringBuilder();
            DataParameters lDataParameters = new DataParameters();
            decimal lImportoDichiarazione = 0;

            lDataParameters.Add(new DataParameter("@IdDichiarazione", DataType.Int, Entity.IdDichiarazione));
            lDataParameters.Add(new DataParameter("@TipoDichiarazione", DataType.Int, TipoDichiarazioneIntento.VENDITA));
            // When a Modified or Duplicate document is being reversed, the amount is the stored
            // TotaleDichiarazioneIntento, not the current non-taxable total.
            if ((Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Duplicate) && storna)
                lImportoDichiarazione = Entity.TotaleDichiarazioneIntento;
            // Added or Modified without storna, or Deleted with storna, uses
            // TotaleNonImponibileVB. Any other case keeps 0: for example, Added with storna leaves
            // the UPDATE changing nothing, but the DELETE still runs.
            if (((Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified) && !storna) || (Entity.EntityState == CardEntityState.Deleted && storna))
                lImportoDichiarazione = Entity.TotaleNonImponibileVB;
            lDataParameters.Add(new DataParameter("@Importo", DataType.Decimal, lImportoDichiarazione));
            lDataParameters.Add(new DataParameter("@IdPrimaNota", DataType.Int, Entity.IdDocumento));
            // Positivo for invoices and Negativo otherwise; this is stored in the SegnoIva column
            // of the link row.
            lDataParameters.Add(new DataParameter("@Segno", DataType.Int, isFattura ? Segno.Positivo : Segno.Negativo));

            lStringBuilder.Clear();
            // A reversal moves the plafond the opposite way from the non-storna branch: invoices
            // subtract and other documents add.
            if (storna) {
                if (isFattura)
                    lStringBuilder.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                else
                    lStringBuilder.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                lStringBuilder.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                // Limits the update to sales declarations, so a purchase declaration with the same
                // id is left untouched.
                lStringBuilder.Append("AND TipoDichiarazione = @TipoDichiarazione ");
                db.ExecuteCommand(lStringBuilder.ToString(), lDataParameters);

                lStringBuilder.Clear();
                // Removes this document's link row, which is keyed by IdDocumento passed as
                // @IdPrimaNota.
                lStringBuilder.Append("DELETE FROM STDDichiarazioniIntentoPN ");
                lStringBuilder.Append("WHERE IdDichiarazione = @IdDichiarazione AND IdPrimaNota = @IdPrimaNota ");
                db.ExecuteCommand(lStringBuilder.ToString(), lDataParameters);
            }
            else {
                // Invoices raise ImportoPlafond by @Importo and other documents lower it.
                if (isFattura)
                    lStringBuilder.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond + @Importo ");
                else
                    lStringBuilder.Append("UPDATE STDDichiarazioniIntento SET ImportoPlafond = ImportoPlafond - @Importo ");
                lStringBuilder.Append("WHERE IdDichiarazione = @IdDichiarazione ");
                lStringBuilder.Append("AND TipoDichiarazione = @TipoDichiarazione ");
                db.ExecuteCommand(lStringBuilder.ToString(), lDataParameters);

                lStringBuilder.Clear();
                // Records the amount and sign applied above, so the storna branch can find and
                // delete this row later.
                lStringBuilder.Append("INSERT INTO STDDichiarazioniIntentoPN ([IdDichiarazione], [IdPrimaNota], [SegnoIva] ,[Importo]) ");
                lStringBuilder.Append("VALUES (@IdDichiarazione, @IdPrimaNota, @Segno, @Importo) ");
                db.ExecuteCommand(lStringBuilder.ToString(), lDataParameters);
            }
        }
        /// <summary>
        /// For each linked cost-centre movement, writes its IdDocumento into
        /// LinkMovimentoAnaliticoCdc on every row listed in its IdRigheDoc. First throws if a
        /// listed IdRiga has no row in the document.
        /// </summary>
        private void AggiornaLinkMovANACdc() {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
                // Equivalent to: no prima nota, or a credit note.
                if (!Entity.GeneraPrimaNota || (Entity.GeneraPrimaNota && Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)) {
                    if (mMovimentiAnaliticiCdcCollegatiEntity != null) {
                        foreach (MovimentiCentriDiCostoCollegatiEntity lMovimentoCollegato in mMovimentiAnaliticiCdcCollegatiEntity)
                            foreach (int idRigaDocumento in lMovimentoCollegato.IdRigheDoc)
                                Entity.GetRigheDocumento<RigaDocumentoOperativo>().First(r => r.IdRiga == idRigaDocumento).LinkMovimentoAnaliticoCdc = lMovimentoCollegato.IdDocumento;
                    }
                }
            }
        }
        private void AggiornaLinkMovAnaCdcSpese(DataDB db) {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
                // With a prima nota, the document's expense references are deleted. Otherwise they
                // are updated from the linked expense movements and
                // RiferimentoLinkMovSpeseCdcEntity.
                if (Entity.GeneraPrimaNota)
                    GetMovimentiAnaliticiCdcDAL().DeleteRiferimentiSpese(Entity.IdDocumento, Entity.TipoDocumento, db);
                else {
                    GetMovimentiAnaliticiCdcDAL().UpdateRiferimentiSpese(Entity.IdDocumento, Entity.TipoDocumento, mMovimentiAnaliticiCdcCollegatiSpeseEntity, Entity.RiferimentoLinkMovSpeseCdcEntity, db);
                }
            }
        }
        /// <summary>
        /// Sets the header link to the linked job (commesse) movement.
        /// </summary>
        private void AggiornaLinkMovANACom() {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
                if (!Entity.GeneraPrimaNota || (Entity.GeneraPrimaNota && Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)) {
                    if (mMovimentoAnaliticoComCollegatoEntity != null) {
                        Entity.LinkMovimentoANACommesse = mMovimentoAnaliticoComCollegatoEntity.IdDocumento;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the header link to the linked cost-centre detail movement.
        /// </summary>
        private void AggiornaLinkAnaCdcDettagli() {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
                if (!this.Entity.GeneraPrimaNota || (this.Entity.GeneraPrimaNota && this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCredito)) {
                    if (mMovimentoAnaliticoCdcDettagliEntity != null) {
                        this.Entity.LinkMovimentoANACdcDettagli = mMovimentoAnaliticoCdcDettagliEntity.IdDocumento;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes this document's cost-centre movement headers that no document row and no expense
        /// reference still points to. Movements still linked are kept.
        /// </summary>
        private void DeleteMovimentiAnalitici(DataDB db) {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica)) {
                // Active-cycle and CORRISPETTIVO documents keep their rows in ATTDocRighe; every
                // other family uses PASDocRighe.
                var lTableNameRighe = Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || Entity.TipoFamiglia == TipoFamigliaDocumento.CORRISPETTIVO ? "ATTDocRighe" : "PASDocRighe";
                StringBuilder sbDelete = new StringBuilder();
                sbDelete.Append("DELETE TMovCdc FROM ANAMovCdcTesta TMovCdc ");
                sbDelete.AppendFormat("WHERE NOT EXISTS (SELECT * FROM {0} WHERE LinkMovimentoANACdc = TMovCdc.IdMovCdc) ", lTableNameRighe);
                // A movement counts as referenced if any of the six expense link columns (stamps,
                // collection, shipping, packing, accessory, other) holds its id.
                sbDelete.AppendFormat("AND NOT EXISTS (SELECT * FROM ANARifLinkMovSpeseCdc WHERE LinkMovimentoANASpeseBolliCdc = TMovCdc.IdMovCdc OR LinkMovimentoANASpeseIncassoCdc = TMovCdc.IdMovCdc OR LinkMovimentoANASpeseSpedCdc = TMovCdc.IdMovCdc OR LinkMovimentoANASpeseImballoCdc = TMovCdc.IdMovCdc OR LinkMovimentoANASpeseAccCdc = TMovCdc.IdMovCdc OR LinkMovimentoANASpeseVarieCdc = TMovCdc.IdMovCdc) ");
                if (Entity.GeneraPrimaNota) {
                    // With a prima nota, movements belong to the prima nota ids generated from
                    // this document. Only those with IdRigaContabile <= 0 are removed.
                    sbDelete.Append("AND TMovCdc.IdDoc IN (SELECT IdPrimaNota FROM COGPrimeNoteTeste WHERE IdDoc = @idDoc AND TMovCdc.TipoDocumento = @TipoDocumento) AND TMovCdc.IdRigaContabile <= 0 ");
                }
                else {
                    // Without a prima nota, movements are tied directly to the document id and
                    // type.
                    sbDelete.Append("AND TMovCdc.IdDoc = @idDoc AND TMovCdc.TipoDocumento = @TipoDocumento ");
                }
                DataParameters lParameters = new DataParameters() {
                 new DataParameter("@idDoc",DataType.Int,Entity.IdDocumento),   
                 new DataParameter("@TipoDocumento",DataType.Int,Entity.TipoDocumento)  
                };
                db.ExecuteCommand(sbDelete.ToString(), lParameters);
            }
        }

        /// <summary>
        /// Returns one entry per distinct combination of row, detail and linked document, for
        /// imported article or PRODDISTINTA rows managed by details/locations or variants.
        /// </summary>
        protected override IEnumerable<RigheFittizie> GetRigheFittizie() {
            // The first join matches only movement detail number 1 (NrDettaglio = 1). Neither join
            // uses DefaultIfEmpty, so rows without that detail, or details without an evasion
            // entry, drop out. The filter excludes substitution details and fictitious details.
            // Each linked-document field takes the evasion value unless it is 0 or Nessuno, and
            // then falls back to the detail's value. GroupBy over every projected field, followed
            // by First, removes exact duplicates produced by multiple evasion entries.
            return Entity.GetRigheDocumento<RigaDocumentoBase>()
                .GroupJoin(Entity.DettagliMovimentazione, righeDocumento => new { righeDocumento.IdDocumento, righeDocumento.IdRiga, NrDettaglio = 1 }, dettaglioMovimentazione => new { dettaglioMovimentazione.IdDocumento, dettaglioMovimentazione.IdRiga, dettaglioMovimentazione.NrDettaglio }, (righeDocumento, dettaglioRigheJoin) => new { righeDocumento, dettaglioRigheJoin })
                .SelectMany(r => r.dettaglioRigheJoin, (r, dettaglioRighe) => new { r, dettaglioRighe })
                .GroupJoin(Entity.DettaglioEvasione, a => new { a.dettaglioRighe.IdDocumento, a.dettaglioRighe.IdRiga, a.dettaglioRighe.NrDettaglio, a.dettaglioRighe.NrDettaglioMovimentazione }, dettaglioEvasione => new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione }, (a, dettaglioEvasioneJoin) => new { a, dettaglioEvasioneJoin })
                .SelectMany(a => a.dettaglioEvasioneJoin, (a, dettaglioEvasione) => new { a, dettaglioEvasione })
                .Where(a => a.a.a.r.righeDocumento.RigaImportata && (a.a.a.r.righeDocumento.GestitoDettagliOrUbicazioni || a.a.a.r.righeDocumento.GestitoVarianti) && (a.a.a.r.righeDocumento.TipoRiga == TipoRigaDocumento.Articolo || a.a.a.r.righeDocumento.TipoRiga == TipoRigaDocumento.PRODDISTINTA) && a.a.a.dettaglioRighe.DettaglioSostituzione == 0 && !a.a.a.dettaglioRighe.IsDettaglioFittizio)
                .Select(a => new RigheFittizie() {
                    IdDocumento = a.a.a.r.righeDocumento.IdDocumento,
                    IdRiga = a.a.a.r.righeDocumento.IdRiga,
                    NrDettaglio = a.a.a.dettaglioRighe.NrDettaglio,
                    GestitoMatricole = a.a.a.r.righeDocumento.GestitoMatricole,
                    NrDettaglioMovimentazione = a.a.a.dettaglioRighe.NrDettaglioMovimentazione,
                    IdDocumentoCollegato = a.dettaglioEvasione.IdDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdDocumentoCollegato : a.dettaglioEvasione.IdDocumentoCollegato,
                    IdRigaDocumentoCollegato = a.dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? a.a.a.dettaglioRighe.IdRigaDocumentoCollegata : a.dettaglioEvasione.IdRigaDocumentoCollegato,
                    TipoDocumentoCollegato = a.dettaglioEvasione.TipoDocumentoCollegato == TipologiaDocumento.Nessuno ? a.a.a.dettaglioRighe.TipoDocumentoCollegato : a.dettaglioEvasione.TipoDocumentoCollegato,
                    State = a.a.a.r.righeDocumento.State
                })
                .GroupBy(p => new { p.IdDocumento, p.IdRiga, p.NrDettaglio, p.GestitoMatricole, p.NrDettaglioMovimentazione, p.IdDocumentoCollegato, p.IdRigaDocumentoCollegato, p.TipoDocumentoCollegato, p.State })
                .Select(g => g.First());
        }
    }
}
