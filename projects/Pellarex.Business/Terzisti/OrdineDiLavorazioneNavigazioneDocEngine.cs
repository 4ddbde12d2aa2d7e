/*
 * Builds the previous-documents navigation list for a processing order, adding production orders,
 * MPS plans and client orders to what the purchase-document base engine reads, each branch only
 * when its filter is checked. LeggiDocumentiPrecedenti drives the flow in a fixed order:
 * production orders, then MPS plans, then client orders. The MPS and client-order reads take the
 * list as built so far and anchor on the record at the lowest client-order link level.
 * AggiornaLinkPrecedenti then edits the shared list in place, hanging that anchor under the first
 * production order and cloning it for each other one.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
namespace Pellarex.Terzisti
{
    /// <summary>
    /// Every filter lookup here assumes Entity.Filtri holds an item with that exact text; otherwise
    /// FirstOrDefault yields null and reading IsChecked throws.
    /// </summary>
    public class OrdineDiLavorazioneNavigazioneDocEngine : DocumentoAcquistoNavigazioneDocEngine
    {
        protected OrdineDiLavorazioneNavigazioneDocEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// The direct cast throws if mEntity is not an OrdineDiLavorazioneNavigazioneDocEntity.
        /// </summary>
        protected OrdineDiLavorazioneNavigazioneDocEntity Entity
        {
            get
            {
                return (OrdineDiLavorazioneNavigazioneDocEntity)mEntity;
            }
        }

        protected override List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            List<RecordNavigazioneDocumenti> documenti = base.LeggiDocumentiPrecedenti();

            if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked)
            {
                var documentiP = this.LeggiOrdiniProduzioneCicloMisto(Entity.IdDoc);
                documenti.AddRange(documentiP);
            }

            if (Entity.Filtri.Where(a => a.Text == "Piani MPS").FirstOrDefault().IsChecked)
            {
                documenti.AddRange(this.LeggiImpegniMPS(documenti));
            }

            // This step runs after the MPS step on purpose. LeggiImpegniCliente loops over records
            // of type Mps already in documenti, which can include the ones appended just above.
            if (Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked)
            {
                documenti.AddRange(this.LeggiImpegniCliente(documenti));
            }

            // Re-linking is needed only when one of the three extra branches ran; with just the
            // base records the list is returned unchanged.
            if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked
                || Entity.Filtri.Where(a => a.Text == "Piani MPS").FirstOrDefault().IsChecked
                || Entity.Filtri.Where(a => a.Text == "Ordini Cliente").FirstOrDefault().IsChecked)
            {
                AggiornaLinkPrecedenti(documenti);
            }
            
            return documenti;
        }

        /// <summary>
        /// Returns one record per row of the order idDoc whose IdDocFaseEXT points to a production
        /// order header, so two rows on the same production order give two identical records. Each
        /// record has IdDoc 0 and LivelloLink -1 until AggiornaLinkPrecedenti re-levels it.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiOrdiniProduzioneCicloMisto(int idDoc)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            string sql = @"SELECT 0 As IdDoc, 0 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
                                    t.TipoDocumento As TipoDocumentoLink, 0 As IdRigaLink, t.NumeroDocumento, 
                                    t.DataRegistrazione,
                                    td.Colore, td.Descrizione, -1 As LivelloLink, ItemName = 'OrdineProduzione'
                            FROM PRDDocTeste t
                            INNER JOIN PASDocRighe r ON t.IdDoc = r.IdDocFaseEXT 
                            INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                            WHERE r.IdDoc = @IdDoc ";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);
        }

        /// <summary>
        /// Packing lists are read only when the PackingList module is licensed and the Packing List
        /// filter is checked; otherwise an empty list is returned, not null.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> LeggiPackingListDaOrdineLavorazione(List<RecordNavigazioneDocumenti> documenti)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.PackingList))
            {
                //Leggo i Documenti precedenti quando presente il filtro corretto
                if (Entity.Filtri.Where(a => a.Text == "Packing List").FirstOrDefault().IsChecked)
                {
                    return base.LeggiPackingListDaOrdineLavorazione(documenti);
                }
            }
            return new List<RecordNavigazioneDocumenti>();
        }

        protected virtual List<RecordNavigazioneDocumenti> LeggiImpegniCliente(List<RecordNavigazioneDocumenti> documenti)
        {
            List<RecordNavigazioneDocumenti> documentiPrecedenti = new List<RecordNavigazioneDocumenti>();
            // Takes the lowest LivelloLink among client-order links, then the first record of any
            // type at that level; its IdDocLink is the document whose PASDocLink rows are read.
            // Example: client-order links at -1 and -3 give -3, and the first record with
            // LivelloLink -3 supplies idDoc.
            var minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente).Min(a => a.LivelloLink);

            int idDoc = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault().IdDocLink;

            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            string sql = @"SELECT 0 As IdDoc, 0 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
	                              t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento,
	                              DataDocumento = t.DataDocumento,
	                              td.Colore, td.Descrizione, -1 As LivelloLink,
	                              ItemName = 'OrdiniCliente'                                                 
                            FROM PASDocLink l
                            INNER JOIN ATTDocTeste t ON l.IdDocLink = t.IdDoc AND l.TipoLink = t.TipoDocumento 
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE l.IdDoc = @IdDoc";

            // Client orders linked directly to the anchor document come back at LivelloLink -1.
            documentiPrecedenti.AddRange(DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters));


            // Each MPS record then adds the client orders that the plan covers in
            // PRDMPSDettaglioEvasione, at LivelloLink -2. DISTINCT collapses repeated detail rows
            // for the same order.
            foreach (var doc in documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.Mps))
            {
                minLivelloLink = doc.LivelloLink;

                idDoc = doc.IdDocLink;

                parameters = new DataParameters();
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
                sql = @"SELECT DISTINCT 0 As IdDoc, 0 As TipoDocumento, 0 As Livello, t.IdDoc As IdDocLink, 
	                              t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroDocumento,
	                              DataDocumento = t.DataDocumento,
	                              td.Colore, td.Descrizione, -2 As LivelloLink,
	                              ItemName = 'OrdiniCliente'                                                 
                            FROM PRDMPSDettaglioEvasione DE
                            INNER JOIN ATTDocTeste t ON DE.IdDocumentoLink = t.IdDoc AND DE.TipoDocumentoLink = t.TipoDocumento 
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE DE.IdDoc = @IdDoc";

                documentiPrecedenti.AddRange(DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters));
            }

            return documentiPrecedenti;
        }

        protected virtual List<RecordNavigazioneDocumenti> LeggiImpegniMPS(List<RecordNavigazioneDocumenti> documenti)
        {
            // Uses the same anchor as LeggiImpegniCliente: the first record at the lowest
            // client-order link level.
            var minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente).Min(a => a.LivelloLink);

            int idDoc = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault().IdDocLink;

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDoc));
            // Each row is an MPS plan linked to the anchor, with IdDoc and TipoDocumento set to a
            // document from the plan's detail, at Livello -2. A plan covering three documents
            // therefore yields three records, and DISTINCT removes only exact repeats.
            string sql = @"SELECT DISTINCT de.IdDocumentoLink As IdDoc, de.TipoDocumentoLink As TipoDocumento, -2 As Livello, 
                                    t.IdMPS As IdDocLink, t.TipoDocumento As TipoDocumentoLink, 1 As IdRigaLink, t.NumeroMPS As NumeroDocumento, 
                                    DataDocumento = t.DataRegistrazione,
                                    td.Colore, td.Descrizione, -1 As LivelloLink,
                                    ItemName = 'MPS'                                                 
                            FROM PASDocLink l
                            INNER JOIN PRDMPSTeste t ON l.IdDocLink = t.IdMPS AND l.TipoLink = t.TipoDocumento 
                            INNER JOIN PRDMPSDettaglioEvasione de ON t.IdMPS = de.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE l.IdDoc = @IdDoc";

            return DataDBFactory.DBCreate().ExecuteRead<List<RecordNavigazioneDocumenti>>(sql, parameters);
        }

        /// <summary>
        /// This method must run after all branches have appended, because it reads the whole list.
        /// odpPrecedentiLink holds the same record objects as documenti, so the changes below apply
        /// to documenti.
        /// </summary>
        private void AggiornaLinkPrecedenti(List<RecordNavigazioneDocumenti> documenti)
        {
            // leggo gli ordini produzione da aggiungere
            List<RecordNavigazioneDocumenti> odpPrecedentiLink = documenti.Where(a => a.TipoDocumentoLink == 93 && a.LivelloLink == -1).ToList();
            // leggo il primo ORL
            var minLivelloLink = documenti.Where(a => a.TipoDocumentoLink == (int)TipologiaDocumento.OrdineDaCliente)
                .Min(a => a.LivelloLink);

            // primoORL is re-pointed before any re-leveling or cloning, because the clones copy
            // its new IdDoc and TipoDocumento and the clone filter compares against that IdDoc.
            RecordNavigazioneDocumenti primoORL = documenti.Where(a => a.LivelloLink == minLivelloLink).FirstOrDefault();
            // devo aggiornarne prima il livello
            if (odpPrecedentiLink.Count() > 0)
            {
                primoORL.IdDoc = odpPrecedentiLink.FirstOrDefault().IdDocLink;
                primoORL.TipoDocumento = odpPrecedentiLink.FirstOrDefault().TipoDocumentoLink;
            }
            // Each production-order record moves one level before the anchor. For example, with
            // minLivelloLink -1 they go to -2.
            foreach (var odp in odpPrecedentiLink)
            {
                odp.LivelloLink = minLivelloLink - 1;
            }

            // clona i record precedenti legati al primo ORL (che in questo caso sono il pianodiProduzione) e li attacco ai nuovi odp
            foreach (var odp in odpPrecedentiLink.Where(a => a.IdDocLink != primoORL.IdDoc))
            {
                // The loop skips production orders whose IdDocLink equals the one primoORL now
                // hangs from, including duplicates of the first. Each other order gets its own
                // copy of primoORL pointing at it. Example: orders 10, 11 and 12 leave primoORL
                // under 10 and add clones under 11 and 12.
                var linkPrecedente = ClonaNodo(primoORL);
                linkPrecedente.IdDoc = odp.IdDocLink;
                linkPrecedente.TipoDocumento = odp.TipoDocumentoLink;

                documenti.Add(linkPrecedente);
            }
        }

        /// <summary>
        /// Copies only the listed properties into a new record, so any other property keeps its
        /// default, and edits to the copy leave docCorrente untouched.
        /// </summary>
        private RecordNavigazioneDocumenti ClonaNodo(RecordNavigazioneDocumenti docCorrente)
        {
            return new RecordNavigazioneDocumenti
            {
                IdDoc = docCorrente.IdDoc,
                IdDocLink = docCorrente.IdDocLink,
                TipoDocumento = docCorrente.TipoDocumento,
                TipoDocumentoLink = docCorrente.TipoDocumentoLink,
                ItemName = docCorrente.ItemName,
                Livello = docCorrente.Livello,
                LivelloLink = docCorrente.LivelloLink,
                NumeroDocumento = docCorrente.NumeroDocumento,
                DataDocumento = docCorrente.DataDocumento,
                Descrizione = docCorrente.Descrizione,
                Colore = docCorrente.Colore
            };
        }
    }
}
