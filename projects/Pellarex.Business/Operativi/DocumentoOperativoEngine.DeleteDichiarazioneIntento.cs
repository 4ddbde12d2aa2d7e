/*
 * Undoes a document's effect on the plafond of its DichiarazioneIntento records before its earlier
 * data is overwritten or removed. It acts only when the document references a declaration, the
 * Contabilita module is not licensed and the entity is Modified or Deleted. It then loads the one
 * or two referenced declarations as of the document date and, if they are valid, calls the plafond
 * update that matches the document type on the supplied database connection.
 */
using System;
using Enum = Pellarex.Enum;
using System.Data.SqlClient;
using Pellarex.EstroAF;
using Pellarex.Common ;
using Pellarex.Contabilita;
using Pellarex.Analitica;
using Pellarex.Acquisti;

using Pellarex.Trasporti;
using Pellarex.Tabelle;
using Pellarex.Anagrafiche;


namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : Common.DocumentoCommonEngine
    {
        /// <summary>
        /// Runs inside the caller's DataDB, so the plafond updates share its connection.
        /// </summary>
        private void DeletePreviousData_DichiarazioneIntento(DataDB db)
        {
            // An IdDichiarazione of 0 means no declaration is linked, so there is nothing to undo.
            if ((this.Entity.IdDichiarazione != 0) && (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Contabilita)))
            {
                // Added entities have no earlier data, so only Modified or Deleted ones are
                // processed.
                if ((this.Entity.EntityState == CardEntityState.Modified) || (this.Entity.EntityState == CardEntityState.Deleted))
                {
                    bool flag = false;
                    if (this.Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo)
                    {
                        flag = true;
                    }
                    if (this.Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                    {
                        // A CicloPassivo document is processed only when the company is not
                        // AziendaEsente; other families leave flag false and are skipped.
                        flag = !this.AlbeTor.GetParametriAziendaConti().AziendaEsente;
                    }
                    if (flag)
                    {
                        DichiarazioneIntento dichiarazioneIntento;
                        // A zero IdDichiarazione2 means a single declaration, handled by
                        // AggiornaPlafondDichiarazioneIntenti.
                        if (this.Entity.IdDichiarazione2 == 0)
                        {
                            dichiarazioneIntento = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione, this.Entity.DataDocumento);
                            // An invalid declaration at the document date leaves the plafond
                            // untouched.
                            if (dichiarazioneIntento.IsValid)
                            {
                                // Sales and credit-note types pass true as the first argument,
                                // while received invoices and NotaDebitoAcquisto pass false. Any
                                // other type changes nothing.
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCredito)
                                {
                                    AggiornaPlafondDichiarazioneIntenti(db, true, true);
                                }
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaRicevuta || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDebitoAcquisto)
                                {
                                    this.AggiornaPlafondDichiarazioneIntenti(db, false, true);
                                }
                            }
                        }
                        else
                        {
                            dichiarazioneIntento = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione, this.Entity.DataDocumento);
                            DichiarazioneIntento dichiarazioneIntento2 = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione2, this.Entity.DataDocumento);
                            // With two declarations, both must be valid at the document date or no
                            // update runs.
                            if (dichiarazioneIntento.IsValid && dichiarazioneIntento2.IsValid)
                            {
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCredito)
                                {
                                    AggiornaPlafondDichiarazioni(db, true, true);
                                }
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == Enum.TipologiaDocumento.NotaDiCredito)
                                {
                                    this.AggiornaPlafondDichiarazioni(db, false, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
