/*
 * Builds the list of records for navigating from a prima nota to its linked documents.
 * EseguiLettura first calls LeggiPNDocPrecedente, which finds the opening prime note whose
 * scadenze the current one closes, or falls back to the current document's own links. It then
 * expands previous documents, analytic movements, auto-invoice/split prime note entries and
 * scadenze, each gated by a filter flag and, where checked, a license. Most readers take the list
 * built so far as input, so the order of the calls decides what each one can see.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using System;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Engine base per la navigazione tra i documenti commerciali.
    /// </summary>
    public class PrimaNotaContabileNavigazioneDocEngine : PrimaNotaNavigazioneDocEngine
    {
        /// <summary>
        /// Costruttore.
        /// </summary>
        protected PrimaNotaContabileNavigazioneDocEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Lettura dei dati del documento commerciale.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            // Records at LivelloLink -1 are opening prime note found through closed scadenze. With
            // no opening found, the list holds only the current document's own links.
            List<RecordNavigazioneDocumenti> retVal = this.LeggiPNDocPrecedente();
            List<RecordNavigazioneDocumenti> newList = new List<RecordNavigazioneDocumenti>();

            // When an opening prime note exists, previous documents are searched from every record
            // one level further back (-2). Otherwise they are searched from the current document
            // at -1.
            if (retVal.Any(r => r.LivelloLink == -1))
            {
                newList.AddRange(retVal);
                if (this.Entity.Filtri[2].IsChecked)
                {
                    foreach (RecordNavigazioneDocumenti rec in retVal)
                    {
                        // The loop covers every record in retVal, including the clones and
                        // current-document links added by LeggiPNDocPrecedente.
                        newList.AddRange(this.LeggiDocumentiPrecedenti(rec.IdDocLink, -2));
                    }
                }
            }
            else
            {
                newList.AddRange(retVal);
                if (this.Entity.Filtri[2].IsChecked)
                    newList.AddRange(this.LeggiDocumentiPrecedenti(this.Entity.IdDoc, -1));
            }

            // Analytic movements need both filter 0 and the Analitica license. They are read from
            // the list as built so far, so they include links found through previous documents.
            if (this.Entity.Filtri[0].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                newList.AddRange(this.LeggiMovimentiAnaliticiCommessa(newList));
                newList.AddRange(this.LeggiMovimentiAnaliticiCdC(newList));
            }

            // The current document's links are added here only as a fallback, when neither the
            // auto-invoice/split reader nor the earlier steps produced anything.
            List<RecordNavigazioneDocumenti> autoFattura = this.LeggiPrimeNoteAutoFattSplit(newList);
            if(autoFattura.Count() == 0 && newList.Count() == 0)
            {
                newList.AddRange(LeggiLinkDocumentoCorrente(this.Entity.IdDoc));
            }
            else
            {
                newList.AddRange(autoFattura);
            }
            
            // Scadenze are read last, so they are searched across every record gathered above.
            if (this.Entity.Filtri[1].IsChecked && LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
            {
                newList.AddRange(this.LeggiScadenze(newList));
            }

            return newList;
        }

        /// <summary>
        /// Legge la Prima nota data
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiPNDocPrecedente()
        {
            DataParameters parameters = new DataParameters();
            DataDB dbEngine = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("IdDoc", DataType.Int, this.Entity.IdDoc));
            // Every row returned gets the constant -1 as LivelloLink, one level back from the
            // current document.
            parameters.Add(new DataParameter("Livello", DataType.Int, -1));

            // The joins go from the current prima nota (TChiusura) through its account rows to the
            // closing scadenze. They follow LinkApertura and RataApertura to the opening scadenza
            // and rata, then back through rows to the opening prima nota header. Only types 21 and
            // 22 get an ItemName; any other type yields NULL. Self-links are excluded.
            string query = @"SELECT       
							DISTINCT TApertura.TipoDocumentoPrimaNota As TipoDocumentoLink, TApertura.IdPrimaNota As IdDocLink, RApertura.IdRiga As IdRigaLink, @Livello As LivelloLink,
														td.Descrizione, TApertura.NumeroDocumento, TApertura.DataDocumento, td.Colore,
                            ItemName =  CASE WHEN td.TipoDocumento = 21 THEN 
							                            (CASE WHEN TApertura.TipoRegIva = 0 THEN 'PrimeNoteContabili' ELSE 'PrimeNoteDocumenti' END)
			                            ELSE
                                            (CASE WHEN td.TipoDocumento = 22 THEN 
														        CASE WHEN TApertura.TipoRegIva = 0 THEN 'PrimeNoteContabiliProvv' ELSE 'PrimeNoteDocumentiProvv' END END)
			                            END 
							FROM COGPrimeNoteTeste TChiusura
							INNER JOIN COGPrimeNoteRCont RChiusura
									ON TChiusura.IdPrimaNota = RChiusura.IdPrimaNota
							INNER JOIN COGScadenze SChiusura
									ON RChiusura.IdScadenza = SChiusura.IdScadenza
							INNER JOIN COGScadenze SApertura
									on SChiusura.LinkApertura = SApertura.IdScadenza
									and SChiusura.RataApertura = SApertura.NrRata
							INNER JOIN COGPrimeNoteRCont RApertura
									ON SApertura.IdScadenza = RApertura.IdScadenza
							INNER JOIN COGPrimeNoteTeste TApertura
									ON RApertura.IdPrimaNota = TApertura.IdPrimaNota
                            INNER JOIN STDTipologieDocumento td on TApertura.TipoDocumentoPrimaNota = td.TipoDocumento

							WHERE SChiusura.LinkApertura <> 0
							    AND TChiusura.IdPrimaNota <> TApertura.IdPrimaNota
							    AND TChiusura.IdPrimaNota = @IdDoc";

            List<RecordNavigazioneDocumenti> retVal = dbEngine.ExecuteRead<List<RecordNavigazioneDocumenti>>(query, parameters);

            if (retVal.Count() > 0)
            {
                // The first link record of the current document acts as a template; if there is
                // none, only the query rows are returned.
                RecordNavigazioneDocumenti reg = LeggiLinkDocumentoCorrente(this.Entity.IdDoc).FirstOrDefault();
                if (reg != null)
                {
                    List<RecordNavigazioneDocumenti> lista = new List<RecordNavigazioneDocumenti>();
                    // Every query row carries LivelloLink -1, so each one gets a clone. The
                    // template's data is kept, but TipoDocumento, IdDoc and Livello are taken from
                    // the opening prima nota. For example, two opening prime note yield four
                    // records in total.
                    foreach (var ele in retVal.Where(a => a.LivelloLink != 0))
                    {
                        RecordNavigazioneDocumenti rec = ClonaDocumento(reg);
                        rec.TipoDocumento = ele.TipoDocumentoLink;
                        rec.IdDoc = ele.IdDocLink;
                        rec.Livello = ele.LivelloLink;

                        lista.Add(rec);
                    }
                    retVal.AddRange(lista);
                }
            }
            else
            {
                retVal.AddRange(LeggiLinkDocumentoCorrente(this.Entity.IdDoc));
            }

            return retVal;
        }

        /// <summary>
        /// Makes a shallow copy by reflection. Every instance field reported for the source's
        /// runtime type is set on a new instance, so reference-typed fields are shared between copy
        /// and source.
        /// </summary>
        private RecordNavigazioneDocumenti ClonaDocumento(RecordNavigazioneDocumenti doc)
        {
            RecordNavigazioneDocumenti newDoc = new RecordNavigazioneDocumenti();
            foreach (var f in doc.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                f.SetValue(newDoc, f.GetValue(doc));
            }
            return newDoc;
        }

    }
}
