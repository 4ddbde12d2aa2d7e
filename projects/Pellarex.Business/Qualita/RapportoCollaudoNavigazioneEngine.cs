/*
 * Builds the document-navigation chain around one test report, identified by Entity.IdDoc, with
 * its header rows read from the table named by Entity.TabellaTeste. The "Read" action concatenates
 * earlier documents, the report itself and later documents into one list of
 * RecordNavigazioneDocumenti. Earlier documents are the warehouse movements and phase-progress
 * feedbacks the report links to, plus the delivery notes and production orders behind them. Later
 * documents are warehouse movements generated from the report. LivelloLink places each record in
 * the chain: -2 for sources of linked documents, -1 for directly linked ones, 0 for the report and
 * 1 for movements it produced. The checkboxes in Entity.Filtri, looked up by their display text,
 * decide which optional branches are read.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Qualita
{
    public class RapportoCollaudoNavigazioneEngine : DocumentoCommonNavigazioneDocEngine
    {
        protected RapportoCollaudoNavigazioneEngine(string itemName) : base(itemName){}

        protected RapportoCollaudoNavigazioneEntity Entity => (RapportoCollaudoNavigazioneEntity)this.mEntity;

        /// <summary>
        /// Only "Read" and "ReadDocumentDetail" are handled here; every other action name gets the
        /// base engine's result in place of the empty ResultEntity created below.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Read":
                    {
                        List<RecordNavigazioneDocumenti> listaRecordNavigazione = EseguiLettura();
                        // The whole chain goes out under a single key, so callers get earlier,
                        // current and later records in one list.
                        result.Data.Add("NavigazioneDocumenti", listaRecordNavigazione);

                        break;
                    }
                case "ReadDocumentDetail":
                    {
                        // Detail reading is left to LeggiDettagliDocumenti on the base class; this
                        // engine only chooses the key the details are returned under.
                        List<DettaglioDocumentoNavigazione> dettaglioDocumentoNavigazione = LeggiDettagliDocumenti();
                        result.Data.Add("DettaglioDocumentoCorrente", dettaglioDocumentoNavigazione);

                        break;
                    }
                default:
                    {
                        result = base.Action(actionName);
                        break;
                    }
            }
            return result;
        }


        /// <summary>
        /// The order of the three AddRange calls decides the list order: earlier documents first,
        /// then the report, then later documents.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> EseguiLettura()
        {
            List<RecordNavigazioneDocumenti> listaLivelli = new List<RecordNavigazioneDocumenti>();

            listaLivelli.AddRange(LeggiDocumentiPrecedenti());

            listaLivelli.AddRange(AggiungiDocumentoCorrente(Entity.IdDoc));

            listaLivelli.AddRange(LeggiDocumentiSuccessivi());

            return listaLivelli;
        }

        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiPrecedenti()
        {
            List<RecordNavigazioneDocumenti> listaPrecedenti = new List<RecordNavigazioneDocumenti>();

            // The warehouse branch needs both the "Movimenti Magazzino" checkbox and an enabled
            // Magazzino license module; phase-progress records below are added with no such check.
            if (Entity.Filtri.Where(a => a.Text == "Movimenti Magazzino").FirstOrDefault().IsChecked && LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.Magazzino))
            {
                listaPrecedenti.AddRange(LeggiMovimentiMagazzinoPrecedenti());
            }

            listaPrecedenti.AddRange(LeggiAvanzamentoFasiPrecedenti());

            return listaPrecedenti;
        }

        /// <summary>
        /// Later documents are read with no filter or license check, so movements generated from
        /// the report always appear.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiDocumentiSuccessivi()
        {
            List<RecordNavigazioneDocumenti> listaSuccessivi = new List<RecordNavigazioneDocumenti>();

            listaSuccessivi.AddRange(LeggiMovimentiMagazzinoSuccessivi());

            return listaSuccessivi;
        }

        /// <summary>
        /// Returns warehouse movements linked from the report at level -1, followed by the
        /// documents they came from and then any related production orders at level -2.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzinoPrecedenti()
        {
            List<RecordNavigazioneDocumenti> listaDocumenti = new List<RecordNavigazioneDocumenti>();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();

            dp.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            // Aliases built with nameof keep the column names in step with
            // RecordNavigazioneDocumenti properties, and the enum casts put the numeric document
            // types straight into the SQL text. The INNER JOIN on TipoDocumentoLink keeps only
            // link rows that point at warehouse movements, and IdDocLink of each result carries
            // the IdMovMag used by the next two loops.
            string q = $@"SELECT   t.IdDoc, t.TipoDocumento, 0 As {nameof(RecordNavigazioneDocumenti.Livello)}, t.IdMovMag As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 
									 {(short)TipologiaDocumento.MovimentoDiMagazzino}  As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, NumeroDocumento = t.NumDoc, 
									DataDocumento = t.DataReg,
									td.Colore, td.Descrizione, -1 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
									{nameof(RecordNavigazioneDocumenti.ItemName)} = '{ItemName.MovimentoDiMagazzino}'                                                
                                FROM {Entity.TabellaTeste} a
                                INNER JOIN MAGMovTeste t ON a.IdDocLink = t.IdMovMag AND a.TipoDocumentoLink = {(short)TipologiaDocumento.MovimentoDiMagazzino}
								INNER JOIN STDTipologieDocumento td on td.TipoDocumento = {(short)TipologiaDocumento.MovimentoDiMagazzino}
                                WHERE a.IdRapporto = @IdDoc";

            List<RecordNavigazioneDocumenti> listaMovimentiMagazzino = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, dp);

            List<RecordNavigazioneDocumenti> documentiTestate = new List<RecordNavigazioneDocumenti>();

            // Runs one query per movement to find the passive document it came from in
            // PASDocTeste; the join needs both IdDoc and TipoDocumento to match.
            foreach (RecordNavigazioneDocumenti recordNavigazioneDocumento in listaMovimentiMagazzino)
            {
                DataParameters parametri = new DataParameters();
                parametri.Add(new DataParameter("@IdMovMag", DataType.Int, recordNavigazioneDocumento.IdDocLink));

                q = $@"      SELECT   t.IdDoc As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 
						            t.TipoDocumento As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, t.NumeroDocumento, 
						            DataDocumento = t.DataRegistrazione,
						            td.Colore, td.Descrizione, -2 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
						            ItemName = CASE WHEN t.TipoDocumento = {(short)TipologiaDocumento.DDTRicevuto} THEN '{ItemName.DDTRicevuto}'
                                                    WHEN t.TipoDocumento = {(short)TipologiaDocumento.DDTRicevutoDaCliente} THEN '{ItemName.DDTRicevutoDaCliente}'
                                                    ELSE ''
                                                END
                            FROM MAGMovTeste a
                            INNER JOIN PASDocTeste t ON a.IdDoc = t.IdDoc AND a.TipoDocumento = t.TipoDocumento
						    INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                            WHERE a.IdMovMag = @IdMovMag";

                documentiTestate.AddRange(db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, parametri));
            }

            List<RecordNavigazioneDocumenti> ordiniProduzione = new List<RecordNavigazioneDocumenti>();

            // Production orders are found through the same movements, but only when the "Ordini
            // Produzione" checkbox is ticked; otherwise this list stays empty.
            if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked)
            {
                foreach (RecordNavigazioneDocumenti recordNavigazioneDocumento in listaMovimentiMagazzino)
                {
                    DataParameters parametri = new DataParameters();
                    parametri.Add(new DataParameter("@IdMovMag", DataType.Int, recordNavigazioneDocumento.IdDocLink));

                    q = $@"      SELECT   t.IdDoc As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 
						            t.TipoDocumento As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, t.NumeroDocumento, 
						            DataDocumento = t.DataRegistrazione,
						            td.Colore, td.Descrizione, -2 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
						            ItemName = '{ItemName.OrdineProduzione}'
                            FROM MAGMovTeste a
                            INNER JOIN PRDDocTeste t ON a.IdDoc = t.IdDoc AND a.TipoDocumento = t.TipoDocumento
                            INNER JOIN STDTipologieDocumento td on t.TipoDocumento = td.TipoDocumento
                            WHERE t.TipoDocumento = {(short)TipologiaDocumento.OrdineProduzione} AND a.IdMovMag = @IdMovMag";

                    ordiniProduzione.AddRange(db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, parametri));
                }
            }

            // Records are grouped by kind rather than kept next to the movement they belong to:
            // with movements M1 and M2 each having note N1 and N2, the result is M1, M2, N1, N2,
            // then any orders.
            listaDocumenti.AddRange(listaMovimentiMagazzino);
            listaDocumenti.AddRange(documentiTestate);
            listaDocumenti.AddRange(ordiniProduzione);

            return listaDocumenti;
        }

        /// <summary>
        /// Returns phase-progress feedbacks linked from the report at level -1, followed by their
        /// production orders at level -2 when the "Ordini Produzione" checkbox is ticked.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiAvanzamentoFasiPrecedenti()
        {
            List<RecordNavigazioneDocumenti> listaDocumenti = new List<RecordNavigazioneDocumenti>();

            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();

            dp.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            // IdDoc of each feedback record is the feedback's IdDocLink, paired with the
            // production-order document type, and IdDocLink carries the IdFeedback that the loop
            // below binds. NumeroDocumento is forced to an empty string, and ItemName is the
            // literal 'AvanzamentoFasi'.
            string q = $@"SELECT   t.IdDocLink As {nameof(RecordNavigazioneDocumenti.IdDoc)}, {(short)TipologiaDocumento.OrdineProduzione} As {nameof(RecordNavigazioneDocumenti.TipoDocumento)}, 0 As {nameof(RecordNavigazioneDocumenti.Livello)}, t.IdFeedback As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 
									{(short)TipologiaDocumento.AvanzamentoFeedBack} As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, '' As {nameof(RecordNavigazioneDocumenti.NumeroDocumento)}, 
									DataDocumento = t.DataReg,
									td.Colore, td.Descrizione, -1 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
									{nameof(RecordNavigazioneDocumenti.ItemName)} = 'AvanzamentoFasi'                                                 
                                FROM {Entity.TabellaTeste} a
                                INNER JOIN PRDDocAvanzamentoFasi t ON a.IdDocLink = t.IdFeedback AND a.TipoDocumentoLink = {(short)TipologiaDocumento.AvanzamentoFeedBack}
                                INNER JOIN STDTipologieDocumento td on td.TipoDocumento = {(short)TipologiaDocumento.AvanzamentoFeedBack}
                                WHERE a.IdRapporto = @IdDoc";

            List<RecordNavigazioneDocumenti> listaAvanzamentoFasi = db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, dp);
            List<RecordNavigazioneDocumenti> listaOrdineProduzione = new List<RecordNavigazioneDocumenti>();


            if (Entity.Filtri.Where(a => a.Text == "Ordini Produzione").FirstOrDefault().IsChecked)
            {
                // One query per feedback; PRDDocTeste is joined on IdDoc alone, and td takes its
                // colour and description from the order's own TipoDocumento.
                foreach (RecordNavigazioneDocumenti recordNavigazioneDocumento in listaAvanzamentoFasi)
                {
                    DataParameters param = new DataParameters();
                    param.Add(new DataParameter("@IdFeedback", DataType.Int, recordNavigazioneDocumento.IdDocLink));

                    q = $@"SELECT     t.IdDoc As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 
						            t.TipoDocumento As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, t.NumeroDocumento, 
						            DataDocumento = t.DataRegistrazione,
						            td.Colore, td.Descrizione, -2 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
						            ItemName = '{ItemName.OrdineProduzione}'                                                   
                            FROM PRDDocAvanzamentoFasi a
                            INNER JOIN PRDDocTeste t ON a.IdDocLink = t.IdDoc
                            INNER JOIN STDTipologieDocumento td ON td.TipoDocumento =  t.TipoDocumento
                            WHERE a.IdFeedback = @IdFeedback";

                    listaOrdineProduzione.AddRange(db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, param));
                }
            }

            // As with warehouse movements, all feedbacks come before all production orders in the
            // returned list.
            listaDocumenti.AddRange(listaAvanzamentoFasi);
            listaDocumenti.AddRange(listaOrdineProduzione);

            return listaDocumenti;
        }

        /// <summary>
        /// Finds movements whose source document is this report: MAGMovTeste rows with IdDoc equal
        /// to the report id and TipoDocumento set to RapportoCollaudo. They are returned at level
        /// 1.
        /// </summary>
        protected virtual List<RecordNavigazioneDocumenti> LeggiMovimentiMagazzinoSuccessivi()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters dp = new DataParameters();

            dp.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDoc));

            // Here IdDoc and TipoDocumento are the movement's own source columns, so every row
            // points back at the report, while IdDocLink is the movement's IdMovMag.
            string q = $@"SELECT a.IdMovMag As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, {(short)TipologiaDocumento.MovimentoDiMagazzino} As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)},
                                   a.IdDoc, a.TipoDocumento, 
		                           NumeroDocumento = a.NumDoc, 
		                           DataDocumento = a.DataReg,
		                           td.Colore, td.Descrizione, 1 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
		                           {nameof(RecordNavigazioneDocumenti.ItemName)} = '{ItemName.MovimentoDiMagazzino}'                                                
                                FROM MAGMovTeste a
	                            INNER JOIN STDTipologieDocumento td on td.TipoDocumento = {(short)TipologiaDocumento.MovimentoDiMagazzino}
                                WHERE a.IdDoc = @IdDoc AND a.TipoDocumento = {(short)TipologiaDocumento.RapportoCollaudo}";

            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, dp);
        }

        /// <summary>
        /// Builds the level-0 record for the report read from Entity.TabellaTeste, with idDoc
        /// matched against IdRapporto.
        /// </summary>
        protected override List<RecordNavigazioneDocumenti> AggiungiDocumentoCorrente(int idDoc)
        {
            DataParameters dp = new DataParameters();
            dp.Add(new DataParameter("IdDoc", DataType.Int, idDoc));

            string q = $@"SELECT t.IdRapporto As {nameof(RecordNavigazioneDocumenti.IdDocLink)}, {(short)TipologiaDocumento.RapportoCollaudo} As {nameof(RecordNavigazioneDocumenti.TipoDocumentoLink)}, 1 As {nameof(RecordNavigazioneDocumenti.IdRigaLink)}, NumeroRapporto As {nameof(RecordNavigazioneDocumenti.NumeroDocumento)}, t.DataRapporto As {nameof(RecordNavigazioneDocumenti.DataDocumento)}, td.Colore, td.Descrizione, 0 As {nameof(RecordNavigazioneDocumenti.LivelloLink)},
                                   {nameof(RecordNavigazioneDocumenti.ItemName)} = 'RapportoCollaudo', 
                                   {nameof(RecordNavigazioneDocumenti.IdDoc)} = t.IdDocLink, {nameof(RecordNavigazioneDocumenti.TipoDocumento)} = t.TipoDocumentoLink
                            FROM  {Entity.TabellaTeste} t
                            INNER JOIN STDTipologieDocumento td on td.TipoDocumento = {(short)TipologiaDocumento.RapportoCollaudo}
                            WHERE t.IdRapporto = @IdDoc ";

            DataDB db = DataDBFactory.DBCreate();
            return db.ExecuteRead<List<RecordNavigazioneDocumenti>>(q, dp);
        }
    }
}
