/*
 * Builds the entity for the modal that assigns ledger counter-accounts to a received electronic
 * invoice. Read runs the base read and then AssegnaContropartite, which loads the stored invoice
 * row by file id, parses its XML and fills discount or surcharge, property code, account rows, VAT
 * nature rows, dates and causale. Every helper writes through Entity, so all of them run only
 * after mEntity has been assigned. If the XML does not parse, the entity keeps the base data plus
 * the exchange rate.
 */
namespace Pellarex.Operativi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pellarex.Common;
    using Pellarex.Contabilita;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;

    /// <summary>
    /// Engine del Modale di assegnazione delle contropartite della fattura elettronica
    /// </summary>
    public class AssegnaContropartiteFattElEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssegnaContropartiteFattElEngine"/> class.
        /// </summary>
        /// <param name="itemName">
        /// Stringa per distinguere i campi di testata degli engine specializzati
        /// </param>
        protected AssegnaContropartiteFattElEngine(string itemName)
             : base(itemName)
        {
        }

        /// <summary>
        /// Gets la entity sotto forma di modifica
        /// </summary>
        public AssegnaContropartiteFattElEntity Entity
        {
            get
            {
                // The `as` cast gives null when mEntity is of another type; every helper below
                // dereferences it without checking.
                return this.mEntity as AssegnaContropartiteFattElEntity;
            }
        }

        /// <summary>
        /// Read della entity
        /// </summary>
        /// <param name="param">Parametri.
        /// </param>
        /// <returns>
        /// L'entity caricata.
        /// </returns>
        protected override Pellarex.EstroAF.AbstractModalEntity Read(Pellarex.EstroAF.GenericParamEntity param)
        {
            // mEntity must be assigned before AssegnaContropartite runs, because that method
            // writes only through Entity.
            this.mEntity = base.Read(param);
            this.AssegnaContropartite(param);
            return this.Entity;
        }

        /// <summary>
        /// Compone il layer dei dati
        /// </summary>
        /// <param name="param">Il parametro standard</param>
        private void AssegnaContropartite(Pellarex.EstroAF.GenericParamEntity param)
        {
            // Company parameters are read once and used twice: for the property-code fallback and
            // for AbilitaGestioneDateValidita.
            Common.ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            // This is set before parsing, so the exchange rate is present even when the method
            // returns early at the null check.
            this.Entity.CambioDocumentoEDI = AlbeTorCommon.GetCambio(this.AlbeTor);
            var myParam = param as AssegnaContropartiteFattElParam;
            DataDB db = DataDBFactory.DBCreate();
            long idFile = Convert.ToInt64(myParam.IdFIle, System.Globalization.CultureInfo.InvariantCulture);
            // The row provides Contenuto, the XML parsed next, and DataRicezione, which later
            // becomes both the registration date and the date for the VAT-nature lookup.
            RigaDocumentiRicevuti riga = db.ExecuteRead<RigaDocumentiRicevuti>("select * from [TELFattElettronicaPAS] where idfile = " + idFile.ToString(System.Globalization.CultureInfo.InvariantCulture));
            XmlFatturazioneElettronica fatturaZE = new XmlFatturaElettronicaPNDal(riga.Contenuto).Read();
            // On a null parse the method stops, and discount, rows, natures, dates and causale
            // keep their values from the base read.
            if (fatturaZE == null)
            {
                return;
            }

            // The total sums every row, including zero-amount rows. It is the base for a
            // percentage when the invoice gives no amount. Example: rows of 100 and 50 with SC at
            // 10% and amount 0 call CalcolaImporto(150, 10, true).
            decimal importoTotaleDocumento = fatturaZE.RigheContropartita.Sum(a => a.ImportoRiga);

            if (!string.IsNullOrEmpty(fatturaZE.TipoScontoMaggiorazione))
            {
                // A code other than SC or MG matches no case and leaves all four discount and
                // surcharge fields as the base read set them.
                switch (fatturaZE.TipoScontoMaggiorazione)
                {
                    case "SC":
                        this.Entity.PercentualeSconto = fatturaZE.PercScontoMaggiorazione;
                        this.Entity.ImportoSconto = fatturaZE.TotScontoMaggiorazione;
                        this.Entity.PercentualeMaggiorazione = 0;
                        this.Entity.ImportoMaggiorazione = 0;
                        // An amount stated in the invoice wins; the amount is computed from the
                        // percentage only when it is zero and the percentage is not.
                        if (this.Entity.ImportoSconto == 0 && this.Entity.PercentualeSconto != 0)
                        {
                            this.CalcolaImporto(importoTotaleDocumento, this.Entity.PercentualeSconto, true);
                        }

                        break;

                    case "MG":
                        this.Entity.PercentualeSconto = 0;
                        this.Entity.ImportoSconto = 0;
                        this.Entity.PercentualeMaggiorazione = fatturaZE.PercScontoMaggiorazione;
                        this.Entity.ImportoMaggiorazione = fatturaZE.TotScontoMaggiorazione;
                        if (this.Entity.ImportoMaggiorazione == 0 && this.Entity.PercentualeMaggiorazione != 0)
                        {
                            this.CalcolaImporto(importoTotaleDocumento, this.Entity.PercentualeMaggiorazione, false);
                        }

                        break;
                }
            }
            else
            {
                this.Entity.PercentualeSconto = 0;
                this.Entity.ImportoSconto = 0;
                this.Entity.PercentualeMaggiorazione = 0;
                this.Entity.ImportoMaggiorazione = 0;
            }

            // Precedence of the property code: the value passed in the parameter, then the company
            // setting, then the fixed DFPI code.
            if (!string.IsNullOrEmpty(myParam.CodProprieta))
            {
                this.Entity.CodProprieta = myParam.CodProprieta;
            }
            else if (!string.IsNullOrWhiteSpace(parametriAzienda.ProprietaPrimaNoteFattElettronica))
            {
                this.Entity.CodProprieta = parametriAzienda.ProprietaPrimaNoteFattElettronica;
            }
            else
            {
                this.Entity.CodProprieta = "DFPI";
            }

            var datalayerFatElettronica = this.CreateDataLayer<FatturazioneElettronicaDataLayer>("FatturazioneElettronicaDataLayer");
            // The filter drops only zero-amount rows that have no article. The same filter is
            // repeated at the loop below, so the looked-up accounts and the output rows cover the
            // same invoice rows.
            List<TELContropartitaEntity> contropartite = datalayerFatElettronica.GetContropartite(myParam.IdAnagrafica, fatturaZE.RigheContropartita.Where(a => a.ImportoRiga != 0 || (a.ImportoRiga == 0 && !string.IsNullOrEmpty(a.Articolo))).ToList(), this.Entity.CodProprieta, myParam.ForzaScalataProprieta, fatturaZE.TipoDocumento);

            // The row list is replaced, not appended to, so a repeated Read does not duplicate
            // rows.
            this.Entity.Righe = new ObservableList<AssegnaContropartiteFattElRiga>();
            foreach (var rigaContropartita in fatturaZE.RigheContropartita.Where(a => a.ImportoRiga != 0 || (a.ImportoRiga == 0 && !string.IsNullOrEmpty(a.Articolo))))
            {
                this.Entity.Righe.Add(
                    new AssegnaContropartiteFattElRiga
                        {
                            Articolo = rigaContropartita.Articolo,
                            CodConto = contropartite.GetConto(rigaContropartita),
                            Descrizione = rigaContropartita.Descrizione,
                            ImportoRiga = rigaContropartita.ImportoRiga,
                            NumeroLinea = rigaContropartita.NumeroLinea,
                            DescrizioneContropartita = contropartite.GetDescrizioneConto(rigaContropartita)
                        });
            }

            // The receipt date, not the document date, is passed as the date for the nature
            // lookup.
            this.AssegnaAliquote(myParam, fatturaZE, datalayerFatElettronica, riga.DataRicezione);

            this.Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            this.Entity.DataDocumento = fatturaZE.DataDocumento;
            // The registration date is the receipt date; the document date comes from the XML.
            this.Entity.DataRegistrazione = riga.DataRicezione;
            this.Entity.IdAnagrafica = myParam.IdAnagrafica;
            this.Entity.PartitaIva = myParam.PartitaIva;
            this.Entity.CodiceFiscale = myParam.CodiceFiscale;

            this.AssegnaCausaleContabile(myParam, db);
        }

        /// <summary>
        /// Takes the causale configured for the parameter's document type. When that is blank, TD04
        /// and TD08 fall back to NR with negative sign and any other type to FR with positive sign.
        /// When it is set, the sign is the SegnoIVA of that causale.
        /// </summary>
        private void AssegnaCausaleContabile(AssegnaContropartiteFattElParam myParam, DataDB db)
        {
            this.Entity.CausaleContabile = AlbeTorCommon.GetTELTipoDocumentoCausale(this.AlbeTor, myParam.TipoDocumento).CodCausale;
            if (string.IsNullOrWhiteSpace(this.Entity.CausaleContabile))
            {
                // Se non c'è un valore allora facciamo la determanazione in base al tipo documento
                switch (myParam.TipoDocumento)
                {
                    case "TD08":
                    case "TD04":
                        this.Entity.CausaleContabile = "NR";
                        this.Entity.SegnoCausale = Pellarex.Enum.Segno.Negativo;
                        break;

                    default:
                        this.Entity.CausaleContabile = "FR";
                        this.Entity.SegnoCausale = Pellarex.Enum.Segno.Positivo;
                        break;
                }
            }
            else
            {
                this.Entity.SegnoCausale = AlbeTorCommon.GetCausaliContabili(this.AlbeTor, this.Entity.CausaleContabile).SegnoIVA;
            }
        }

        /// <summary>
        /// Writes either ImportoSconto or ImportoMaggiorazione, never both, using the document
        /// currency's CalcolaPercentuale on the total and the percentage.
        /// </summary>
        private void CalcolaImporto(decimal importoTotaleDocumento, decimal percImporto, bool isSconto)
        {
            if (isSconto)
            {
                this.Entity.ImportoSconto = this.Entity.ValutaDocumento.CalcolaPercentuale(importoTotaleDocumento, percImporto);
            }
            else
            {
                this.Entity.ImportoMaggiorazione = this.Entity.ValutaDocumento.CalcolaPercentuale(importoTotaleDocumento, percImporto);
            }
        }

        /// <summary>
        /// Produces one nature row per XML VAT row, in XML order. Natura, CodIva and Descrizione
        /// come from the first lookup entry with the same Natura; taxable amount, tax and VAT
        /// chargeability come from the XML row. Two XML rows with the same nature give two rows
        /// that share the same lookup values.
        /// </summary>
        private void AssegnaAliquote(AssegnaContropartiteFattElParam myParam, XmlFatturazioneElettronica xmlFatturazioneElettronica, FatturazioneElettronicaDataLayer LookupDAL, DateTime dataRegistrazione)
        {
            List<XmlFatturazioneElettronicaRigaIva> righe = xmlFatturazioneElettronica.RigheIva;
            this.Entity.RigheNatura = new ObservableList<AssegnaNaturaFattElRiga>();
            List<AssegnaNaturaFattElRiga> nature = LookupDAL.GetNature(righe, myParam.IdAnagrafica, dataRegistrazione);
            foreach (XmlFatturazioneElettronicaRigaIva riga in righe)
            {
                AssegnaNaturaFattElRiga assegnaNatura = nature.FirstOrDefault(a => a.Natura == riga.Natura);
                this.Entity.RigheNatura.Add(
                    new AssegnaNaturaFattElRiga
                        {
                            Natura = assegnaNatura.Natura,
                            CodIva = assegnaNatura.CodIva,
                            Descrizione = assegnaNatura.Descrizione,
                            ImponibileImporto = riga.ImponibileImporto,
                            Imposta = riga.Imposta,
                            EsigibilitaIva = riga.EsigibilitaIVA
                        });
            }
        }
    }
}
