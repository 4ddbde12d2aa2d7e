using Pellarex.Enum;
#region ==========> Using <==========

using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;

#endregion

namespace Pellarex.Common
{
    /// <summary>
    /// Engine dei dati anagrafici dei dettagli di movimentazione
    /// </summary>
    public class DettagliMovimentazioneDatiAnagraficiEngine : ModalEngineBase
    {
        #region ==========> Constructor <==========

        /// <summary>
        /// Costruttore standard del motore del modale DettagliMovimnetazioneDatiAnagrafici
        /// </summary>
        /// <param name="itemName">Nome Item Property</param>
        protected DettagliMovimentazioneDatiAnagraficiEngine(string itemName)
            : base(itemName) { }

        #endregion

        /// <summary>
        /// Espone la tipizzazione del modal entity DettagliMovimentazioneDatiAnagrafici
        /// </summary>
        private DettagliMovimentazioneDatiAnagraficiEntity Entity
        {
            // The cast assumes mEntity is a DettagliMovimentazioneDatiAnagraficiEntity.
            get { return (DettagliMovimentazioneDatiAnagraficiEntity)this.mEntity; }
            // The setter lets the master-data branch replace the whole entity with the one read
            // from the database.
            set { this.mEntity = value; }
        }

        /// <summary>
        /// Metodo sovrascritto del motore ModalEngineBase per la lettura dei
        /// dati a modal entity.
        /// Estrae in ogni caso le informazioni parent tramite metodo ReadParent.
        /// Specifico unicamente delle operazioni di pullita sui dati per far in
        /// modo che il modal entity tipizzato DettagliMovimentazioneDatiAnagrafici
        /// si presenti mappato e verificato (con l'utilizzo dei metodi AttribtueValidator)
        /// </summary>
        /// <param name="param">GenericParameterEntity che mappe i dati di ricerca</param>
        /// <returns>Modal entity DettagliMovimnetazioneDatiAnagrafici specifico</returns>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // Pulitura e reset dati
            base.Read(param);

            // The parameter must be a ParametriDettagliDatiAnagrafici with a non-null
            // RigaDettaglio. Otherwise the next lines throw.
            ParametriDettagliDatiAnagrafici paramDatiAnagrafici = param as ParametriDettagliDatiAnagrafici;
            RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione = paramDatiAnagrafici.RigaDettaglio;
            // Movements from one warehouse to another open read-only.
            Entity.IsReadOnly = paramDatiAnagrafici.MovimentoDaDepADep;

            //Reperimento dati anagrafici
            if (paramDatiAnagrafici.IdDettaglio == 0
                || (paramDatiAnagrafici.IdDettaglio > 0
                && !string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.DescrizioneLottoMatricola) || (rigaDettaglioMovimentazione.IdFornitoreLottoMatricola > 0 || !DBHelper.IsNullDate(rigaDettaglioMovimentazione.DataScadenza) || !DBHelper.IsNullDate(rigaDettaglioMovimentazione.DataProduzione))))
            {
                // The row's own values are used when the detail is new (IdDettaglio 0) or when the
                // row carries a description, supplier, expiry or production date. By operator
                // precedence, IdDettaglio > 0 guards only the description check; a supplier or a
                // date alone is enough. In every other case master data is read.
                if (!string.IsNullOrWhiteSpace(rigaDettaglioMovimentazione.DescrizioneLottoMatricola))
                {
                    Entity.Descrizione = rigaDettaglioMovimentazione.DescrizioneLottoMatricola;
                }

                if (rigaDettaglioMovimentazione.IdFornitoreLottoMatricola > 0)
                {
                    // The row's supplier wins. On a loading movement without one, the document's
                    // counterparty is used; otherwise the supplier is not set here.
                    Entity.IdFornitore = rigaDettaglioMovimentazione.IdFornitoreLottoMatricola;
                }
                else if (paramDatiAnagrafici.IsCarico)
                {
                    Entity.IdFornitore = paramDatiAnagrafici.IdAnagrafica;
                }

                if (!DBHelper.IsNullDate(rigaDettaglioMovimentazione.DataScadenza))
                {
                    Entity.DataScadenza = rigaDettaglioMovimentazione.DataScadenza;
                }

                if (!DBHelper.IsNullDate(rigaDettaglioMovimentazione.DataProduzione))
                {
                    Entity.DataProduzione = rigaDettaglioMovimentazione.DataProduzione;
                }

                // The load date and quality state always come from the parameter, never from the
                // row.
                Entity.DataCarico = paramDatiAnagrafici.DataCarico;
                Entity.StatoQualita = paramDatiAnagrafici.StatoQualita;
            }
            else
            {
                DataDB db = DataDBFactory.DBCreate();
                StringBuilder sql = new StringBuilder();
                DataParameters dp = new DataParameters();

                dp.Add(new DataParameter("Articolo", DataType.String, paramDatiAnagrafici.Articolo));
                dp.Add(new DataParameter("IdDettaglio", DataType.String, paramDatiAnagrafici.IdDettaglio));

                // LottoEsterno reads the lots table. Every other TipoDettaglio reads the serials
                // table.
                if (paramDatiAnagrafici.TipoDettaglio == TipoDettaglio.LottoEsterno)
                {
                    sql.Append(@"SELECT Descrizione, DataProduzione, DataScadenza, IdAnagrafica, DataCarico, StatoQualita   
                             FROM MAGAnagraficaLotti WHERE CodArt = @Articolo AND IdLotto = @IdDettaglio");
                }
                else
                {
                    sql.Append(@"SELECT Descrizione, DataProduzione, DataScadenza, IdAnagrafica, DataCarico, StatoQualita  
                             FROM MAGAnagraficaMatricole WHERE CodArt = @Articolo AND IdMatricola = @IdDettaglio");
                }

                // CodArt is also filtered, so an id that belongs to another item matches no row.
                Entity = db.ExecuteRead<DettagliMovimentazioneDatiAnagraficiEntity>(sql.ToString(), dp);
                if (Entity != null)
                {
                    Entity.IsReadOnly = paramDatiAnagrafici.MovimentoDaDepADep;
                }
            }

            return Entity;
        }
    }
}
