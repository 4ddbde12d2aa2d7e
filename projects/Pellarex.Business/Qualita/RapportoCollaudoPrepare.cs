/*
 * Fills a RapportoCollaudoEntity from a RapportoCollaudoGenerazione request. The header fields
 * come mostly from the request's Riga (the source document line), and the warehouse and causale
 * codes come from the request itself. TipoCollaudo and Provenienza are chosen from the
 * counterparty type, the linked document type and the origin type, and the same choice builds a
 * readable Riferimento text. One report row is then appended per movement detail, and each row
 * carries link keys back to the source line. The header step can clear Riga.NumeroDocumento, so
 * the caller's request object is changed as well.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.Qualita
{
    //CLASSE PADRE PER LA PREPARAZIONE DEI RAPPORTI DI COLLAUDO
    public class RapportoCollaudoPrepare : DataLayerBase
    {

        /// <summary>
        /// The constructor is protected, so instances come only from derived classes; itemName is
        /// passed unchanged to DataLayerBase.
        /// </summary>
        protected RapportoCollaudoPrepare(string itemName) : base(itemName)
        { 
        }

        #region MAIN RAPPORTO COLLAUDO PREPARING

        /// <summary>
        /// Fills the header first and then the rows; both steps are virtual so a subclass can
        /// replace either. The rows read only the request, never the header fields, so the order
        /// matters only for the side effect on Riga.NumeroDocumento.
        /// </summary>
        public virtual void FillRapportoCollaudoEntity(RapportoCollaudoEntity rapportoCollaudoEntity, RapportoCollaudoGenerazione rapportoCollaudoGenerazione)
        {
            PrepareTestaRapportoCollaudo(rapportoCollaudoEntity, rapportoCollaudoGenerazione);

            PrepareRigheRapportoCollaudo(rapportoCollaudoEntity, rapportoCollaudoGenerazione);
        }

        /// <summary>
        /// Copies the header fields and classifies the report. TipoCollaudo and Provenienza are set
        /// only inside a matching branch; when no branch matches, the entity keeps whatever values
        /// it already had.
        /// </summary>
        public virtual void PrepareTestaRapportoCollaudo(RapportoCollaudoEntity rapportoCollaudoEntity, RapportoCollaudoGenerazione rapportoCollaudoGenerazione)
        {
            rapportoCollaudoEntity.DataRapporto = rapportoCollaudoGenerazione.DataRegistrazione;

            rapportoCollaudoEntity.CodClasse = rapportoCollaudoGenerazione.CodClasse;

            rapportoCollaudoEntity.Operatore = rapportoCollaudoGenerazione.Riga.Operatore;
            rapportoCollaudoEntity.CodReparto = rapportoCollaudoGenerazione.Riga.Reparto;
            rapportoCollaudoEntity.Articolo = rapportoCollaudoGenerazione.Riga.Articolo;
            rapportoCollaudoEntity.GestitoLotti = rapportoCollaudoGenerazione.Riga.GestitoLotti;
            rapportoCollaudoEntity.GestitoMatricole = rapportoCollaudoGenerazione.Riga.GestitoMatricole;
            rapportoCollaudoEntity.CodUnMis = rapportoCollaudoGenerazione.Riga.UnitaMisura;
            rapportoCollaudoEntity.Quantita = rapportoCollaudoGenerazione.Riga.Quantita;
            rapportoCollaudoEntity.QuantitaBase = rapportoCollaudoGenerazione.Riga.QuantitaBase;

            // Prefix of the reference text; each branch below appends the document label, and if
            // none matches the text stays the bare prefix.
            string riferimentoDoc = "Generato da ";

            // A non-zero IdAnagrafica means there is a counterparty. Only Fornitore and Cliente
            // are handled, so any other type leaves the classification and the prefix unchanged.
            if (rapportoCollaudoGenerazione.Riga.IdAnagrafica != 0)
            {
                if (rapportoCollaudoGenerazione.Riga.TipoAnagrafica == TipoAnagrafica.Fornitore)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.Ingresso;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.FornitoreTerzista;

                    // For suppliers, any linked type other than a warehouse movement or a received
                    // invoice is labelled as a received delivery note.
                    if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino)
                    {
                        riferimentoDoc += "Movimento di Magazzino";
                    }
                    else if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.FatturaPropriaRicevuta)
                    {
                        riferimentoDoc += "Fattura Ricevuta";
                    }
                    else
                    {
                        riferimentoDoc += "D.d.t. Ricevuto";
                    }
                }

                if (rapportoCollaudoGenerazione.Riga.TipoAnagrafica == TipoAnagrafica.Cliente)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.ResoCliente;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.Nessuno;

                    // For customers, anything that is not a received credit note is labelled as a
                    // delivery note received from the customer.
                    if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.NoteCreditoPropriaRicevuta)
                    {
                        riferimentoDoc += "Nota di Credito Ricevuta";
                    }
                    else
                    {
                        riferimentoDoc += "D.d.t. Ricevuto da Cliente";
                    }
                }
            }
            else
            {
                // With no counterparty there are four separate ifs, but each tests a different
                // TipoDocumentoCollegato/TipoOrigine pair, so at most one matches. A linked type
                // outside these leaves the classification unset.
                if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.Ingresso;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.Interna;

                    riferimentoDoc += "Movimento di Magazzino";
                }

                if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.RapportoCollaudo)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.Ingresso;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.Interna;

                    riferimentoDoc += "Rapporto di Collaudo";
                }

                // ArrivoAProduzione is split by TipoOrigine: a production order gives Versamento,
                // and phase feedback (below) gives Produzione.
                if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.ArrivoAProduzione && rapportoCollaudoGenerazione.Riga.TipoOrigine == TipologiaDocumento.OrdineProduzione)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.Versamento;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.Interna;

                    riferimentoDoc += "Movimento di Magazzino";
                }

                if (rapportoCollaudoGenerazione.Riga.TipoDocumentoCollegato == TipologiaDocumento.ArrivoAProduzione && rapportoCollaudoGenerazione.Riga.TipoOrigine == TipologiaDocumento.AvanzamentoFeedBack)
                {
                    rapportoCollaudoEntity.TipoCollaudo = TipoRapportoCollaudo.Produzione;
                    rapportoCollaudoEntity.Provenienza = TipoProvenienzaRapportoCollaudo.Interna;

                    riferimentoDoc += "Avanzamento fase";

                    // Clears the number on the caller's Riga so the reference below takes the
                    // branch without "Nr."; the cleared value stays on the request after this
                    // method returns.
                    rapportoCollaudoGenerazione.Riga.NumeroDocumento = string.Empty;
                }
            }

            // Example: supplier invoice number "123" with a valid DataDocumento gives "Generato da
            // Fattura Ricevuta Nr. 123 del " plus that date. If DBHelper.IsNullDate reports
            // DataDocumento as null, DataRegistrazione is used instead. Dates use the current
            // culture's short date pattern.
            if (!string.IsNullOrWhiteSpace(rapportoCollaudoGenerazione.Riga.NumeroDocumento))
            {
                rapportoCollaudoEntity.Riferimento = riferimentoDoc + " Nr. " + rapportoCollaudoGenerazione.Riga.NumeroDocumento + " del " + (!DBHelper.IsNullDate(rapportoCollaudoGenerazione.Riga.DataDocumento) ? rapportoCollaudoGenerazione.Riga.DataDocumento.ToShortDateString() : rapportoCollaudoGenerazione.Riga.DataRegistrazione.ToShortDateString());
            }
            else
            {
                // Without a number, DataDocumento is formatted directly, with no fallback to
                // DataRegistrazione.
                rapportoCollaudoEntity.Riferimento = riferimentoDoc + " del " + rapportoCollaudoGenerazione.Riga.DataDocumento.ToShortDateString();
            }

            rapportoCollaudoEntity.IdAnagrafica = rapportoCollaudoGenerazione.Riga.IdAnagrafica;

            rapportoCollaudoEntity.DataPrevistaConsegna = rapportoCollaudoGenerazione.Riga.DataPresConsRichiesta;
            rapportoCollaudoEntity.DataConsegnaEffettiva = rapportoCollaudoGenerazione.Riga.DataPresConsConfermata;
            rapportoCollaudoEntity.LivelloIspezione = rapportoCollaudoGenerazione.Riga.LivelloIspezione;
            rapportoCollaudoEntity.IdModuloFornitura = rapportoCollaudoGenerazione.Riga.IdModuloFornitura;
            rapportoCollaudoEntity.IdModuloCampione = rapportoCollaudoGenerazione.Riga.IdModuloCampionatura;

            // The warehouse and causale codes come from the request's settings, not from the
            // source line.
            rapportoCollaudoEntity.CodCausaleScaricoDepQualita = rapportoCollaudoGenerazione.CausaleScaricoDepositoQualita;
            rapportoCollaudoEntity.CodDepQualita = rapportoCollaudoGenerazione.DepositoQualita;
            rapportoCollaudoEntity.CodCausaleCaricoDepOperativo = rapportoCollaudoGenerazione.CausaleCaricoDepositoOperativo;
            rapportoCollaudoEntity.CodDepOperativo = rapportoCollaudoGenerazione.DepositoOperativo;

            rapportoCollaudoEntity.CodCausaleCaricoDepDifettosita = rapportoCollaudoGenerazione.CausaleCaricoDepositoDifettosita;
            rapportoCollaudoEntity.CodDepRicondizionamento = rapportoCollaudoGenerazione.DepositoRicondizionamento;
            rapportoCollaudoEntity.CodCausaleCaricoDepRicondizionamento = rapportoCollaudoGenerazione.CausaleCaricoDepositoRicondizionamento;
            rapportoCollaudoEntity.CodDepDifettosita = rapportoCollaudoGenerazione.DepositoDifettosita;

            // The link back to the source uses TipoOrigine (not TipoDocumentoCollegato), IdMovMag
            // and IdRiga; PrepareRigheRapportoCollaudo copies the same three values onto every
            // row.
            rapportoCollaudoEntity.TipoDocumentoLink = rapportoCollaudoGenerazione.Riga.TipoOrigine;
            rapportoCollaudoEntity.IdDocLink = rapportoCollaudoGenerazione.Riga.IdMovMag;
            rapportoCollaudoEntity.IdRigaLink = rapportoCollaudoGenerazione.Riga.IdRiga;
        }

        /// <summary>
        /// Appends one row per entry in DettagliMovimentazione without clearing the existing
        /// RigheRapporto; an empty list adds nothing. A row from CreateRow becomes part of the
        /// collection only through the Add at the end.
        /// </summary>
        public virtual void PrepareRigheRapportoCollaudo(RapportoCollaudoEntity rapportoCollaudoEntity, RapportoCollaudoGenerazione rapportoCollaudoGenerazione)
        {
            foreach (RigaDettaglioMovimentazioneBase dettaglioMovimentazione in rapportoCollaudoGenerazione.DettagliMovimentazione)
            {
                RigaRapportoCollaudo rigaRapportoCollaudo = rapportoCollaudoEntity.RigheRapporto.CreateRow();

                // Each row takes its sample count from its own detail, not from the header.
                rigaRapportoCollaudo.NrTotaleCampioni = dettaglioMovimentazione.NumeroCampioni;

                rigaRapportoCollaudo.TipoDocumentoLink = rapportoCollaudoGenerazione.Riga.TipoOrigine;
                rigaRapportoCollaudo.IdDocLink = rapportoCollaudoGenerazione.Riga.IdMovMag;
                rigaRapportoCollaudo.IdRigaLink = rapportoCollaudoGenerazione.Riga.IdRiga;
                // The two detail numbers narrow the header link down to the exact detail line of
                // the source movement.
                rigaRapportoCollaudo.NrDettaglioLink = dettaglioMovimentazione.NrDettaglio;
                rigaRapportoCollaudo.NrDettaglioMovLink = dettaglioMovimentazione.NrDettaglioMovimentazione;

                rigaRapportoCollaudo.QtaDettaglio = dettaglioMovimentazione.QtaDettaglio;
                rigaRapportoCollaudo.QtaDettaglioBase = dettaglioMovimentazione.QtaDettaglioBase;

                // Lot and serial are both copied whatever GestitoLotti and GestitoMatricole say in
                // the header.
                rigaRapportoCollaudo.IdLotto = dettaglioMovimentazione.IdLotto;
                rigaRapportoCollaudo.Lotto = dettaglioMovimentazione.Lotto;

                rigaRapportoCollaudo.IdMatricola = dettaglioMovimentazione.IdMatricola;
                rigaRapportoCollaudo.Matricola = dettaglioMovimentazione.Matricola;

                rapportoCollaudoEntity.RigheRapporto.Add(rigaRapportoCollaudo);
            }
        }
        #endregion
    }
}
