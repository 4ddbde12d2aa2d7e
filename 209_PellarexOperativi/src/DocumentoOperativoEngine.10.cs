using System;
using Enum = Pellarex.Enum;
using System.Data.SqlClient;
using Pellarex.EstroAF;
using Pellarex.Utility.DataBaseManager.EntityEngine;
using Pellarex.OperativiEntity;
using Pellarex.Utility.BillBuilder;
using Pellarex.Utility;
using Pellarex.Utility.DataBaseManager;
using Pellarex.CoreEntity;
using Pellarex.CoreEngine;
using Pellarex.Magazzino.Library;
using Pellarex.Common ;
using Pellarex.MagazzinoEntity;
using Pellarex.CommonEntity;
using Pellarex.TabelleEntity;
using Pellarex.AnagraficheEntity;
using Pellarex.BillBuilder.Entity;
using Pellarex.ServiceInvocation;
using Pellarex.Scadenze;
using Pellarex.ScadenzeEntity;
using Pellarex.SignBook.Library;
using Pellarex.StampaiAM.Library;
using Pellarex.FastReportLibrary;
using Pellarex.Utility.Exceptions;
using Pellarex.BLLProxy.TabelleBLL;
using Pellarex.Utility.BLLProxy.CommonBLL;
using Pellarex.Contabilita;
using Pellarex.Contabilita.Entity;
using Pellarex.Analitica;
using Pellarex.Scadenze.Entity;
using Pellarex.Acquisti;
using Pellarex.Utility.DataMapper;

using Pellarex.Trasporti;
using Pellarex.Trasporti.Library;
using Pellarex.Utility.BLLProxy.TrasportiBLL;
using Pellarex.Common.Interface;
using Pellarex.Common.ReadResultBase;
using Pellarex.CommonEngine;
using Pellarex.Tabelle;
using Pellarex.Utility.Config;
using Pellarex.Anagrafiche;
using Pellarex.CustomerRelationship;
using Pellarex.Crm;
using Pellarex.Crm.Entity;
using Pellarex.ContabilitaDataLayer.ApplicationBusinessLayer;


namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoEngine : Common.DocumentoCommonEngine
    {
        private void DeletePreviousData_DichiarazioneIntento(DataDB db)
        {
            // A zero IdDichiarazione means no declaration is linked. When the invoicing module is
            // licensed, this step is skipped entirely.
            if ((this.Entity.IdDichiarazione != 0) && (!LicenseHelper.IsEnabled(Enum.ModuliGestionali.Fatturazione)))
            {
                // Only edited or deleted documents are processed here; new documents skip this
                // step.
                if ((this.Entity.EntityState == CardEntityState.Modify) || (this.Entity.EntityState == CardEntityState.Delete))
                {
                    bool flag = false;
                    if (this.Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Vendita)
                    {
                        flag = true;
                    }
                    if (this.Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.Acquisto)
                    {
                        // Purchase documents are processed only when the company's account
                        // parameters do not mark it as exempt. Any family other than sales or
                        // purchase leaves the flag false, so nothing is updated.
                        flag = !this.AlbeTor.GetParametriAziendaConti().AziendaEsente;
                    }
                    if (flag)
                    {
                        DichiarazioneIntento dichiarazioneIntento;
                        // A zero IdDichiarazione2 means only one declaration is linked; otherwise
                        // the two-declaration path runs.
                        if (this.Entity.IdDichiarazione2 == 0)
                        {
                            dichiarazioneIntento = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione, this.Entity.DataDocumento);
                            // If the declaration is not valid at the document date, the ceiling is
                            // left unchanged.
                            if (dichiarazioneIntento.IsValid)
                            {
                                // Sales invoices and credit notes pass true as the first flag,
                                // purchase invoices and debit notes pass false. Any other document
                                // type leaves the ceiling unchanged.
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDiVendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Nota_di_Credito_di_Vendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Note_di_accredito)
                                {
                                    AggiornaPlafondDichiarazioneIntenti(db, true, true);
                                }
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDiAcquisto || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Nota_di_Debito_di_Acquisto)
                                {
                                    this.AggiornaPlafondDichiarazioneIntenti(db, false, true);
                                }
                            }
                        }
                        else
                        {
                            dichiarazioneIntento = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione, this.Entity.DataDocumento);
                            DichiarazioneIntento dichiarazioneIntento2 = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione2, this.Entity.DataDocumento);
                            // Both declarations are looked up at the document date, and if either
                            // is not valid then, neither ceiling is updated.
                            if (dichiarazioneIntento.IsValid && dichiarazioneIntento2.IsValid)
                            {
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDiVendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Nota_di_Credito_di_Vendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Note_di_accredito)
                                {
                                    AggiornaPlafondDichiarazioni(db, true, true);
                                }
                                if (this.Entity.TipoDocumento == Enum.TipologiaDocumento.FatturaDiVendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Nota_di_Credito_di_Vendita || this.Entity.TipoDocumento == Enum.TipologiaDocumento.Note_di_accredito)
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
