/*
 * Produces the yearly report of IVA data for final-consumer subjects, with two data paths chosen
 * by the DataCompetenzaIva flag. Without the flag, the report reads the tables directly: it
 * filters by COGNumerazioniIva.Anno and, unless detailed by sezionale, orders by region code. With
 * the flag, GetLocations registers an INSERT built by CreaTabellaTemporanea that fills
 * _RPTTMPDichiarazioneVTDataIVA, and the year filter moves into that SQL. Read sets the year to
 * the application date's year and loads the separate-activities setting from the company
 * accounting parameters.
 */
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Data;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class DatiSoggettiIvaConsumatoriFinaliReportEngine : InvioMailBaseReportEngine
    {
        /// <summary>
        /// Costruttore della classe.
        /// </summary>
        protected DatiSoggettiIvaConsumatoriFinaliReportEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Oggetto della classe.
        /// </summary>
        protected DatiSoggettiIvaConsumatoriFinaliReportEntity Entity
        {
            get { return (DatiSoggettiIvaConsumatoriFinaliReportEntity)mEntity; }
        }

        /// <summary>
        /// Legge dai parametri.
        /// </summary>
        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The year defaults to the application date's year. InizializzaValori then copies the
            // separate-activities flag, so both are set before any header, filter or formula is
            // built.
            base.Read(param);
            this.Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;

            InizializzaValori();

            return Entity;
        }

        /// <summary>
        /// Restituisce i parametri di selezione.
        /// </summary>
        protected override List<TextItem> GetHeaderSelection()
        {
            List<TextItem> selection = base.GetHeaderSelection();

            // Each line is added only when its option is active. Anno 0 is treated as no year, so
            // no year line is printed.
            if (Entity.Anno != 0)
            {
                selection.Add(new TextItem("Anno: " + Entity.Anno.ToString(), -1));
            }
            if (Entity.DettaglioSezionale)
            {
                selection.Add(new TextItem("Dettagliata per sezionale", -1));
            }
            if (Entity.DettaglioRegione)
            {
                selection.Add(new TextItem("Dettagliata per regione", -1));
            }
            if (Entity.DettaglioAnagrafica)
            {
                selection.Add(new TextItem("Dettagliata per anagrafica", -1));
            }
            if (Entity.DataCompetenzaIva)
            {
                selection.Add(new TextItem("Per Data Competenza Iva", -1));
            }

            return selection;
        }

        /// <summary>
        /// Restituisce la selezione dei campi.
        /// </summary>
        protected override DataParameters GetRecordSelections()
        {
            DataParameters parameters = base.GetRecordSelections();
            // In competence-date mode no year selection is added, because the INSERT filters on
            // the DataIva year through @Anno instead. Anno 0 also skips the filter.
            if (!Entity.DataCompetenzaIva && Entity.Anno != 0)
            {
                parameters.Add("Anno", "Anno", "COGNumerazioniIva", DataType.Int, Operator.NoOperator, Entity.Anno);
            }
            return parameters;
        }

        /// <summary>
        /// Restituisce le formule.
        /// </summary>
        protected override DataParameters GetFormulas()
        {
            DataParameters parameters = base.GetFormulas();
            if (!Entity.DataCompetenzaIva)
            {
                // Ordering by region code applies only to the direct-table path when the report is
                // not detailed by sezionale. Every other combination returns the base formulas
                // unchanged.
                if (!Entity.DettaglioSezionale)
                {
                    parameters.Add("Ordinamento", DataType.String, "{STDAnagraficaClienti.CodRegione}");
                }
            }
            return parameters;
        }

        /// <summary>
        /// Inserisce nelle tabelle temporanee, 
        /// inserisce nella tabella temporanea i dati da caricare nella Stampa.
        /// </summary>
        protected override List<Location> GetLocations(DataParameters parameters)
        {
            List<Location> locations = base.GetLocations(parameters);

            // The temporary table is filled only in competence-date mode. Otherwise only the base
            // locations are returned.
            if (Entity.DataCompetenzaIva)
            {
                locations.Add(new Location()
                {
                    ReportTable = "_RPTTMPDichiarazioneVTDataIVA",
                    FillReportTable = () =>
                    {
                        // The SQL text is built when the fill runs and executed with the shared
                        // parameters, which must supply the @Anno, @UserName and @ItemName the
                        // statement uses.
                        DataDBFactory.DBCreate().ExecuteCommand(CreaTabellaTemporanea().ToString(), parameters);
                    }

                });
            }
            return locations;
        }

        /// <summary>
        /// Inizializza tutti i valori parametrici
        /// </summary>
        private void InizializzaValori()
        {
            // Reads the company accounting parameters through AlbeTor and keeps only the
            // separate-activities flag.
            ParametriAziendaContabili parAzi = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            this.Entity.GestioneAttivitaSeparate = parAzi.AttivitaSeparate;
        }

        /// <summary>
        /// Crea la stringa per la creazione tabella temporanea.
        /// </summary>
        /// <returns>
        /// la stringa creata.
        /// </returns>
        private object CreaTabellaTemporanea()
        {
            // Although the joins are LEFT OUTER, the WHERE clause tests STDIva.TipoIVA and
            // COGNumerazioniIva.Anno. Heads without a matching IVA code or numbering row therefore
            // never reach the table.
            StringBuilder builder = new StringBuilder();
            builder.Clear();

            // Each row joins a prime-note head to its IVA lines, causal, customer, numbering and
            // activity. Amounts are multiplied by the causal's SegnoIVA, so an ImponibileVB of 100
            // with SegnoIVA -1 is stored as -100. Provvisoria must be 0 or NULL, TipoRegIva must
            // be 2 or 3, TipoCliFor must be 1 or 3, and the numbering year must match the
            // registration year. A note counts for @Anno by its own DataIva year or, when DataIva
            // is empty, through a linked COGPrimeNoteRiferimenti row whose DataIva falls in @Anno.
            builder.AppendFormat(@"INSERT INTO _RPTTMPDichiarazioneVTDataIVA (IdPrimaNota, IdAnagrafica, CodCausale, DataIva, SezionaleIva,
                                                            ImponibileVB, ImpostaVB, CodAttivita, Descrizione, UserName, ItemName)
                                 SELECT  COGPrimeNoteTeste.IdPrimaNota,COGPrimeNoteTeste.IdAnagrafica, COGCausaliContabili.CodCausale,  
                                         COGPrimeNoteTeste.DataIva, COGPrimeNoteTeste.SezionaleIva,  
                                         ImponibileVB = COGPrimeNoteRIva.ImponibileVB * COGCausaliContabili.SegnoIVA,
                                         ImpostaVB = COGPrimeNoteRIva.ImpostaVB *COGCausaliContabili.SegnoIVA, 
                                         COGParametriIvaAttivitaTeste.CodAttivita, 
                                         COGParametriIvaAttivitaTeste.Descrizione, @UserName, @ItemName
                                         FROM   ((((((COGPrimeNoteTeste COGPrimeNoteTeste 
                                         LEFT OUTER JOIN COGPrimeNoteRIva COGPrimeNoteRIva 
	                                        ON COGPrimeNoteTeste.IdPrimaNota=COGPrimeNoteRIva.IdPrimaNota) 
                                        LEFT OUTER JOIN COGCausaliContabili COGCausaliContabili 
	                                        ON COGPrimeNoteTeste.CodCausale=COGCausaliContabili.CodCausale) 
                                        LEFT OUTER JOIN STDAnagraficaClienti STDAnagraficaClienti 
	                                        ON COGPrimeNoteTeste.IdAnagrafica=STDAnagraficaClienti.IdAnagrafica) 
                                        LEFT OUTER JOIN COGNumerazioniIva COGNumerazioniIva 
	                                        ON (COGPrimeNoteTeste.TipoRegIva=COGNumerazioniIva.TiporegIva) 
	                                        AND (COGPrimeNoteTeste.SezionaleIva=COGNumerazioniIva.SezionaleIva)) 
                                        LEFT OUTER JOIN COGParametriIvaAttivitaRighe COGParametriIvaAttivitaRighe 
	                                        ON (COGNumerazioniIva.CodAttivita=COGParametriIvaAttivitaRighe.CodAttivita) 
	                                        AND (COGNumerazioniIva.Anno=COGParametriIvaAttivitaRighe.Anno)) 
                                        LEFT OUTER JOIN COGParametriIvaAttivitaTeste COGParametriIvaAttivitaTeste 
	                                        ON COGParametriIvaAttivitaRighe.CodAttivita=COGParametriIvaAttivitaTeste.CodAttivita) 
                                        LEFT OUTER JOIN STDIva STDIva ON COGPrimeNoteRIva.CodIva=STDIva.CodIva
                                         WHERE  (COGPrimeNoteTeste.Provvisoria=0 OR COGPrimeNoteTeste.Provvisoria IS  NULL ) 
	                                        AND STDIva.TipoIVA=0 AND COGNumerazioniIva.Anno= YEAR(COGPrimeNoteTeste.DataRegistrazione) 
	                                        AND (COGPrimeNoteTeste.TipoRegIva=2 OR COGPrimeNoteTeste.TipoRegIva=3) 
	                                        AND (COGPrimeNoteTeste.TipoCliFor=1 OR COGPrimeNoteTeste.TipoCliFor=3)
	                                        and (YEAR(COGPrimeNoteTeste.DataIva) = @Anno 
	                                        OR (ISNULL(COGPrimeNoteTeste.DataIva, '') = '' 
	                                        AND EXISTS (SELECT IdLinkPrimanota 
	                                                        FROM COGPrimeNoteRiferimenti
	                                                        WHERE IdLinkPrimaNota = COGPrimeNoteTeste.IdPrimaNota 
	                                                        AND YEAR(COGPrimenoteriferimenti.DataIva)= @Anno 
                                                        AND COGNumerazioniIva.Anno = YEAR(COGPrimenoteriferimenti.DataIva))))");
            
            return builder.ToString();
        }
    }
}
