/*
 * Builds, reads and deletes commessa analytic movements for the documents that feed them:
 * accounting entries, operational and sales documents, warehouse movements, quotes, timesheets,
 * expense notes and production progress records. Read paths query the ANAMovCommessaTeste and
 * ANAMovCommessaRighe tables and join the results into a MovimentoAnaliticoCom made of one head
 * plus rows. Most Prepare_* paths run a head step and then a rows step, because the rows copy the
 * head's IdDocumento and competence date. Most head steps share one numbering rule: when the
 * entity still needs a number, a class is chosen, with a company parameter as fallback, and the
 * last number of that class is read. GeneraMovimentoAnalitico uses the parameter entity to decide
 * whether an existing movement is kept, re-signed and rebalanced, or regenerated from default
 * rows, and lookups of causali, accounts, personnel and machines go through the AlbeTor property
 * inherited from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Common
{
    /// <summary>
    /// Commessa layer over MovimentiAnaliticiCDCDefaultDataLayer; besides commessa movements it
    /// also fills MovimentiCentriDiCostoScollegatiEntity objects, the cost-centre movements built
    /// from timesheets and expense notes.
    /// </summary>
    public class MovimentiAnaliticiComDataLayer : MovimentiAnaliticiCDCDefaultDataLayer
    {
        /// <summary>
        /// Protected, so only derived types can construct it; itemName goes unchanged to the base
        /// constructor.
        /// </summary>
        protected MovimentiAnaliticiComDataLayer(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Overrides the base property so that this layer reports Commessa as its kind of analytic
        /// movement.
        /// </summary>
        protected override Enum.TipoMovimentazioneAnalitica TipoMovimentazioneAnalitica
        {
            get
            {
                return Enum.TipoMovimentazioneAnalitica.Commessa;
            }
        }

        #region Public Methods
        /// <summary>
        /// Reads the head and the rows linked to an accounting entry with two separate queries and
        /// joins them through Read. A missing head gives null. Because Read_PrimaNota_Testa
        /// inner-joins the rows table, an entry whose movement has no rows also gives null.
        /// </summary>
        public MovimentoAnaliticoCom Read_PrimaNota(int idPrimaNota)
        {
            TestaMovimentoAnaliticoComCollegatoEntity testa = this.Read_PrimaNota_Testa(idPrimaNota);
            System.Collections.Generic.List<RigaMovimentoAnaliticoComCollegatoEntity> righe = this.Read_PrimaNota_Righe(idPrimaNota);
            return this.Read(testa, righe);
        }

        /// <summary>
        /// Copies the movement already attached to the accounting entry into the linked commessa
        /// entity. The head goes first because Prepare_Righe stamps every row with the IdDocumento
        /// that Prepare_Testa sets. The class comes from the entry's accounting property through
        /// the two-argument GetClasseDefaultMovimentoCom.
        /// </summary>
        public void Prepare_PrimaNota(Contabilita.PrimaNotaEntity primaNotaEntity, Analitica.MovimentoCommessaCollegatoEntity movimentoCommessaCollegatoEntity)
        {
            Prepare_Testa(movimentoCommessaCollegatoEntity, primaNotaEntity.GetMovimentoAnaliticoCom().Testa, primaNotaEntity.IdPrimaNota, primaNotaEntity.DataRegistrazione, primaNotaEntity.DataCompetenzaContabile, primaNotaEntity.TipoDocumento, this.GetClasseDefaultMovimentoCom(TipoFamigliaDocumento.Contabile, primaNotaEntity.Proprieta));
            Prepare_Righe(movimentoCommessaCollegatoEntity, primaNotaEntity.GetMovimentoAnaliticoCom().Righe);
        }
        #endregion

        /// <summary>
        /// Lists type, allocation, SAL and movement id for every commessa head generated from one
        /// quote. It matches on both the quote id and the Preventivo document type, so heads of
        /// other document kinds that happen to share the id are not returned.
        /// </summary>
        public System.Collections.Generic.List<Analitica.MovimentiAnaliticiGeneratiPreventivi> Read_Movimenti_Preventivo(int idPreventivo)
        {
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();

            // Both values are sent as parameters; the enum value is passed as an Int parameter.
            parameters.Add(new EstroAF.DataParameter("@IdDoc", EstroAF.DataType.Int, idPreventivo));
            parameters.Add(new EstroAF.DataParameter("@TipoDocumento", EstroAF.DataType.Int, TipologiaDocumento.Preventivo));

            sqlString.Append(@"SELECT TipoMovimento, TipoRipartizione, IdSAL, IdMovCommessa FROM ANAMovCommessaTeste WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDocumento");

            return db.ExecuteRead<System.Collections.Generic.List<Analitica.MovimentiAnaliticiGeneratiPreventivi>>(sqlString.ToString(), parameters);
        }


        /// <summary>
        /// Builds the same head-plus-rows result as Read_PrimaNota, but keyed by the movement id
        /// itself. tipoFamiglia only shapes the rows query, meaning its joins and the spese union.
        /// </summary>
        public MovimentoAnaliticoCom Read_Documento(int idMovCommessa, TipoFamigliaDocumento tipoFamiglia)
        {
            TestaMovimentoAnaliticoComCollegatoEntity testa = Read_Documento_Testa(idMovCommessa);
            System.Collections.Generic.List<RigaMovimentoAnaliticoComCollegatoEntity> righe = Read_Documento_Righe(idMovCommessa, tipoFamiglia);
            return Read(testa, righe);
        }

        /// <summary>
        /// Operational-document counterpart of Prepare_PrimaNota. The class is first taken from
        /// ClasseDefaultMovimentiCom in the document settings and, when that is blank, from the
        /// property code of the document family.
        /// </summary>
        public void Prepare_Documento(Operativi.DocumentoOperativoEntity documentoOperativoEntity, Analitica.MovimentoCommessaCollegatoEntity movimentoCommessaCollegatoEntity)
        {
            Prepare_Testa(movimentoCommessaCollegatoEntity, documentoOperativoEntity.GetMovimentoAnaliticoCom().Testa, documentoOperativoEntity.IdDocumento, documentoOperativoEntity.DataRegistrazione, documentoOperativoEntity.DataCompetenza, documentoOperativoEntity.TipoDocumento, this.GetClasseDefaultMovimentoCom(documentoOperativoEntity.TipoFamiglia, documentoOperativoEntity.Impostazioni.ClasseDefaultMovimentiCom, documentoOperativoEntity.CodiceProprieta));
            Prepare_Righe(movimentoCommessaCollegatoEntity, documentoOperativoEntity.GetMovimentoAnaliticoCom().Righe);
        }

        /// <summary>
        /// Builds a standalone cost movement from the purchase values of a sales document. Only
        /// rows flagged to generate a commessa movement and with a non-zero ValoreAcquistoVB are
        /// passed on, so a document without such rows gets a head and no rows. Head and rows use
        /// the same CausaleMovimentoCostoAcquisto from the EDI sales properties.
        /// </summary>
        public void Prepare_MovimentoCostoAcquisto(Vendite.DocumentoVenditaEntity documentoVenditaEntity, Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaCostoAcquistoEntity)
        {
            Prepare_TestaMovimentoCostoAcquisto(movimentoCommessaCostoAcquistoEntity, documentoVenditaEntity, this.GetClasseDefaultMovimentoCom(documentoVenditaEntity.TipoFamiglia, documentoVenditaEntity.Impostazioni.ClasseDefaultMovimentiCom, documentoVenditaEntity.CodiceProprieta));
            Prepare_RigheMovimentoCostoAcquisto(movimentoCommessaCostoAcquistoEntity, documentoVenditaEntity.GetRigheDocumento<Vendite.RigaDocumentoVendita>().Where(a => a.GeneraMovimentoAnaliticoCom && a.ValoreAcquistoVB != decimal.Zero).ToList(), documentoVenditaEntity.ProprietaVenditaEDI.CausaleMovimentoCostoAcquisto);
        }

        private void Prepare_RigheMovimentoCostoAcquisto(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaCostoAcquistoEntity, System.Collections.Generic.List<Vendite.RigaDocumentoVendita> righeDocumentoVendita, string causaleMovimentoCostoAcquisto)
        {

            // Row ids are numbered from 1 in the order of the filtered sales rows, so three rows
            // get IdRiga 1, 2 and 3. LinkIdRiga keeps the id of the sales row each one came from.
            int nr = 0;

            foreach (Vendite.RigaDocumentoVendita rigaVendita in righeDocumentoVendita)
            {
                Analitica.RigaMovimentoAnaliticoCommessa rigaMovimentoAnaliticoCommessa = new Analitica.RigaMovimentoAnaliticoCommessa();

                // Each row points to the movement through the movement's current IdDocumento,
                // which this method does not assign.
                rigaMovimentoAnaliticoCommessa.IdMovimentoAnalitico = movimentoCommessaCostoAcquistoEntity.IdDocumento;
                rigaMovimentoAnaliticoCommessa.IdRiga = ++nr;
                rigaMovimentoAnaliticoCommessa.LinkIdRiga = rigaVendita.IdRiga;
                rigaMovimentoAnaliticoCommessa.Articolo = rigaVendita.Articolo;
                rigaMovimentoAnaliticoCommessa.CodContoAnalitico = rigaVendita.ContoAnaliticoCOM;
                // CostoVB and CostoUnitario both receive ValoreAcquistoVB. Quantita is copied on
                // its own and is not used to work out either value.
                rigaMovimentoAnaliticoCommessa.CostoVB = rigaVendita.ValoreAcquistoVB;
                rigaMovimentoAnaliticoCommessa.Quantita = rigaVendita.Quantita;
                rigaMovimentoAnaliticoCommessa.CostoUnitario = rigaVendita.ValoreAcquistoVB;
                rigaMovimentoAnaliticoCommessa.CodCausaleAnalitica = causaleMovimentoCostoAcquisto;
                rigaMovimentoAnaliticoCommessa.CodCommessa = rigaVendita.Commessa;
                rigaMovimentoAnaliticoCommessa.CodSottocommessa = rigaVendita.Sottocommessa;
                // The competence date is read from the head, which
                // Prepare_TestaMovimentoCostoAcquisto has already filled from the sales document,
                // so the head step has to run first.
                rigaMovimentoAnaliticoCommessa.DataCompetenza = movimentoCommessaCostoAcquistoEntity.DataCompetenza;
                rigaMovimentoAnaliticoCommessa.CategoriaMerceologica = rigaVendita.CategoriaMerceologica;
                rigaMovimentoAnaliticoCommessa.CodUnitaMisura = rigaVendita.UnitaMisura;
                rigaMovimentoAnaliticoCommessa.CodLineaProdotto = rigaVendita.LineaProdotto;
                rigaMovimentoAnaliticoCommessa.CodUnitaBusiness = rigaVendita.UnitaBusiness;
                // Every row is typed Costo, which matches the Costo allocation and tipologia set
                // on the head.
                rigaMovimentoAnaliticoCommessa.TipoMovimento = Enum.TipoMovimentoAnalitico.Costo;

                movimentoCommessaCostoAcquistoEntity.RigheMovimentoAnalitico.Add(rigaMovimentoAnaliticoCommessa);
            }

        }

        /// <summary>
        /// Fills the head of the purchase-cost movement from the sales document.
        /// IdMovimentoCostoAcquisto holds the sales document id. Unlike the other head steps in
        /// this class, it assigns no registration number.
        /// </summary>
        private void Prepare_TestaMovimentoCostoAcquisto(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaExtracontabileEntity, Vendite.DocumentoVenditaEntity documentoVenditaEntity, string classeDefaultMovimentoCom)
        {

            movimentoCommessaExtracontabileEntity.IdMovimentoCostoAcquisto = documentoVenditaEntity.IdDocumento;
            movimentoCommessaExtracontabileEntity.CodCausale = documentoVenditaEntity.ProprietaVenditaEDI.CausaleMovimentoCostoAcquisto;
            movimentoCommessaExtracontabileEntity.TipoRipartizione = Enum.TipoRipartoAnalitico.Costo;
            movimentoCommessaExtracontabileEntity.DataRegistrazione = documentoVenditaEntity.DataRegistrazione;
            movimentoCommessaExtracontabileEntity.DataCompetenza = documentoVenditaEntity.DataCompetenza;

            // A blank class from the document settings falls back to the company-wide analytic
            // default.
            if (string.IsNullOrWhiteSpace(classeDefaultMovimentoCom))
            {
                movimentoCommessaExtracontabileEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCom;
            }
            else
            {
                movimentoCommessaExtracontabileEntity.Classe = classeDefaultMovimentoCom;
            }

            movimentoCommessaExtracontabileEntity.TipologiaMovimento = Enum.TipoMovimentoAnalitico.Costo;
            movimentoCommessaExtracontabileEntity.CodCommessa = documentoVenditaEntity.Commessa;
            movimentoCommessaExtracontabileEntity.CodSottocommessa = documentoVenditaEntity.Sottocommessa;

        }

        /// <summary>
        /// Turns a warehouse movement into one or two commessa movements. The main movement copies
        /// the head and the rows; when the linked document is a production order, its rows are
        /// filtered against the warehouse rows and it is flagged manual. A second, cost movement is
        /// built only when four conditions hold: the movement is detailed, the linked document is a
        /// production order, the caller supplied movimentoCommessaCostiEntity, and
        /// EsistonoCostiInOrdineProduzione finds matching order rows.
        /// </summary>
        public void Prepare_Analitica_Da_Magazzino(Magazzino.MovimentiMagazzinoEntity movimentoMagazzinoEntity, Analitica.MovimentoAnaliticoCommessaEntity movimentoCommessaEntity, Analitica.MovimentoAnaliticoCommessaEntity movimentoCommessaCostiEntity)
        {
            // These fields must be set before the steps below run. Prepare_Righe reads both of
            // them, and Prepare_Testa reads IdDocOrdineProduzione when it builds a cost movement.
            movimentoCommessaEntity.MovimentoAnaliticoDettagliato = movimentoMagazzinoEntity.MovimentoAnaliticoDettagliato;
            movimentoCommessaEntity.IdDocOrdineProduzione = movimentoMagazzinoEntity.IdDocumentoCollegato;

            // The warehouse registration date is used as both registration and competence date.
            // The class lookup passes the linked document's property and family, because a
            // warehouse family with no class of its own is resolved through the linked document.
            Prepare_Testa(movimentoCommessaEntity, movimentoMagazzinoEntity.GetMovimentoAnaliticoCom().Testa, movimentoMagazzinoEntity.IdDocumento, movimentoMagazzinoEntity.DataRegistrazione, movimentoMagazzinoEntity.DataRegistrazione, movimentoMagazzinoEntity.TipoDocumento, this.GetClasseDefaultMovimentoCom(TipoFamigliaDocumento.Magazzino, null, movimentoMagazzinoEntity.ProprietaDocumentoCollegato, movimentoMagazzinoEntity.TipoFamigliaDocumentoCollegato), false, movimentoMagazzinoEntity.TipoRegistro);

            // Prepare_Testa has just copied MovimentoManuale from the stored head, so for
            // production orders this line turns the flag on whatever value was stored.
            if (movimentoMagazzinoEntity.TipoDocumentoCollegato == TipologiaDocumento.OrdineProduzione)
                movimentoCommessaEntity.MovimentoManuale = true;

            if (movimentoMagazzinoEntity.TipoDocumentoCollegato == TipologiaDocumento.OrdineProduzione)
            {
                // The four-argument overload filters the stored rows against the warehouse
                // document rows. Other warehouse movements copy every stored row unchanged.
                Prepare_Righe(movimentoCommessaEntity, movimentoMagazzinoEntity.GetMovimentoAnaliticoCom().Righe, movimentoMagazzinoEntity.GetRigheDocumento<Magazzino.RigaDocumento>().ToList(), movimentoMagazzinoEntity.TipoDocumento);
            }
            else
            {
                Prepare_Righe(movimentoCommessaEntity, movimentoMagazzinoEntity.GetMovimentoAnaliticoCom().Righe);
            }

            if (movimentoMagazzinoEntity.TipoDocumentoCollegato == TipologiaDocumento.OrdineProduzione)
            {

                if (movimentoMagazzinoEntity.MovimentoAnaliticoDettagliato && movimentoCommessaCostiEntity != null)
                {

                    // A database check on the production order decides whether the second movement
                    // is built at all.
                    if (EsistonoCostiInOrdineProduzione(movimentoMagazzinoEntity.IdDocumentoCollegato))
                    {
                        movimentoCommessaCostiEntity.MovimentoAnaliticoDettagliato = movimentoMagazzinoEntity.MovimentoAnaliticoDettagliato;
                        movimentoCommessaCostiEntity.IdDocOrdineProduzione = movimentoMagazzinoEntity.IdDocumentoCollegato;

                        // The cost head is linked to the production order instead of the warehouse
                        // document: costi = true makes Prepare_Testa use IdDocOrdineProduzione and
                        // OrdineProduzione, and number the head one past the last number. The
                        // class lookup passes no property, so for the warehouse family it returns
                        // an empty string and Prepare_Testa falls back to the company default.
                        Prepare_Testa(movimentoCommessaCostiEntity, movimentoMagazzinoEntity.GetMovimentoAnaliticoCom().Testa, movimentoMagazzinoEntity.IdDocumentoCollegato, movimentoMagazzinoEntity.DataRegistrazione, movimentoMagazzinoEntity.DataRegistrazione, movimentoMagazzinoEntity.TipoDocumentoCollegato, this.GetClasseDefaultMovimentoCom(TipoFamigliaDocumento.Magazzino, null, null), true, movimentoMagazzinoEntity.TipoRegistro);

                        movimentoCommessaCostiEntity.MovimentoManuale = true;

                        // Null row lists are acceptable only on this path. Here costi is true and
                        // the movement is detailed, so Prepare_Righe rebuilds the rows from the
                        // production order and never reads either list.
                        Prepare_Righe(movimentoCommessaCostiEntity, null, null, movimentoMagazzinoEntity.TipoDocumento, true);
                    }

                }

            }
        }

        /// <summary>
        /// Builds a standalone movement from quote rows. The first row supplies the movement type,
        /// allocation and SAL for the whole head, and those fields of later rows are not consulted.
        /// The list must therefore hold at least one row, otherwise the index access throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Prepare_Analitica_Da_Preventivo(DateTime dataRegistrazione,
                                                    DateTime dataCompetenza,
                                                    string codCausaleAnalitica,
                                                    int idPreventivo,
                                                    List<Analitica.RigaMovimentoAnaliticoPreventivo> righeMovimento,
                                                    string numeroPreventivo,
                                                    Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaEntity,
                                                    string codCommessa)
        {

            // The entity's own IdDocumento is passed back in as idMovCom, so the head keeps the id
            // it already had.
            Prepare_Testa(movimentoCommessaEntity, codCausaleAnalitica, movimentoCommessaEntity.IdDocumento, idPreventivo, dataRegistrazione, dataCompetenza, righeMovimento[0].TipologiaMovimento, righeMovimento[0].TipoRipartizione, numeroPreventivo, righeMovimento[0].IdSAL, codCommessa);
            Prepare_Righe(movimentoCommessaEntity, righeMovimento, righeMovimento[0].TipologiaMovimento, codCausaleAnalitica);
        }

        /// <summary>
        /// Turns timesheet hours into a commessa cost movement. The movement type is worked out
        /// from the worker's personnel type, once for the head and again for every row in
        /// Prepare_Righe_Commessa_TimeSheet. The causale is passed down to the rows as well as to
        /// the head.
        /// </summary>
        public virtual void Prepare_Analitica_Commessa_Da_TimeSheet(string codOperaio, string codCausale, int idTimeSheet, DateTime dataRegistrazione, List<TimeSheet.RigaTimeSheet> righeMovimento, Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaEntity)
        {

            Prepare_Testa_Commessa_DaTimeSheet(movimentoCommessaEntity, codCausale, movimentoCommessaEntity.IdDocumento, idTimeSheet, GetTipologiaMovimento(TipologiaDocumento.TimeSheet, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio), dataRegistrazione);
            Prepare_Righe_Commessa_TimeSheet(movimentoCommessaEntity, righeMovimento, codOperaio, codCausale);

        }

        /// <summary>
        /// Expense-note counterpart of the timesheet method, with the same head-then-rows flow. The
        /// rows take ImportoVB as their cost. The idTimeSheet argument ends up in IdDocCollegato,
        /// with NotaSpese as the linked document type.
        /// </summary>
        public virtual void Prepare_Analitica_Commessa_Da_NotaSpese(string codOperaio, string codCausale, int idTimeSheet, DateTime dataRegistrazione, List<TimeSheet.RigaNotaSpesa> righeMovimento, Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaEntity)
        {

            Prepare_Testa_Commessa_DaNotaSpese(movimentoCommessaEntity, codCausale, movimentoCommessaEntity.IdDocumento, idTimeSheet, GetTipologiaMovimento(TipologiaDocumento.NotaSpese, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio), dataRegistrazione);
            Prepare_Righe_Commessa_NotaSpese(movimentoCommessaEntity, righeMovimento, codOperaio, codCausale);

        }

        /// <summary>
        /// Cost-centre counterpart of the timesheet method. It writes into a
        /// MovimentiCentriDiCostoScollegatiEntity, and its rows carry a cost centre and sub-centre
        /// instead of job codes.
        /// </summary>
        public virtual void Prepare_Analitica_Cdc_Da_TimeSheet(string codOperaio, int idTimeSheet, string codCausale, TipoRipartoAnalitico tipoRipartoAnalitico, DateTime dataRegistrazione, List<TimeSheet.RigaTimeSheet> righeMovimento, Analitica.MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity)
        {

            Prepare_Testa_Cdc_DaTimeSheet(movimentoCdcEntity, codCausale, tipoRipartoAnalitico, movimentoCdcEntity.IdDocumento, idTimeSheet, GetTipologiaMovimento(TipologiaDocumento.TimeSheet, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio), dataRegistrazione);
            Prepare_Righe_CdC_TimeSheet(movimentoCdcEntity, righeMovimento, codOperaio, codCausale);

        }

        /// <summary>
        /// Cost-centre counterpart of the expense-note method, using the same head and row steps as
        /// the timesheet one.
        /// </summary>
        public virtual void Prepare_Analitica_Cdc_Da_NotaSpese(string codOperaio, int idTimeSheet, string codCausale, TipoRipartoAnalitico tipoRipartoAnalitico, DateTime dataRegistrazione, List<TimeSheet.RigaNotaSpesa> righeMovimento, Analitica.MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity)
        {
            Prepare_Testa_Cdc_DaNotaSpese(movimentoCdcEntity, codCausale, tipoRipartoAnalitico, movimentoCdcEntity.IdDocumento, idTimeSheet, GetTipologiaMovimento(TipologiaDocumento.NotaSpese, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio), dataRegistrazione);
            Prepare_Righe_CdC_NotaSpese(movimentoCdcEntity, righeMovimento, codOperaio, codCausale);
        }

        /// <summary>
        /// Builds a one-row cost movement from a production progress record. The movement id is
        /// chosen by movement type from one of three ids stored on the progress record, so each
        /// type is tied to its own id.
        /// </summary>
        public void Prepare_Produzione(Produzione.AvanzamentoFasiEntity avanzamentoFasiEntity, Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, Produzione.RigaFaseOrdineProduzione rigaFaseOrdineProduzione, Produzione.OrdineProduzioneEntity ordineProduzioneEntity, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico)
        {
            int idMovCom = 0;

            switch (tipoMovimentoAnalitico)
            {

                // Manodopera and RimanenzaCostoManodopera share the labour id and
                // LavorazioneInterna uses the internal id. Every other type, LavorazioneEsterna
                // included, falls to the external id.
                case Enum.TipoMovimentoAnalitico.Manodopera:
                case Enum.TipoMovimentoAnalitico.RimanenzaCostoManodopera:
                    idMovCom = avanzamentoFasiEntity.IdMovComManodopera;
                    break;
                case Enum.TipoMovimentoAnalitico.LavorazioneInterna:
                    idMovCom = avanzamentoFasiEntity.IdMovComLavInterna;
                    break;
                default:
                    idMovCom = avanzamentoFasiEntity.IdMovComLavEsterna;
                    break;
            }

            // The causale comes from the production order, and the feedback id becomes the linked
            // document.
            Prepare_Testa(movimentoCommessaScollegatoEntity, ordineProduzioneEntity.CausaleAnaliticaCommessa, idMovCom, avanzamentoFasiEntity.IdFeedback, tipoMovimentoAnalitico, avanzamentoFasiEntity.DataReg);

            Prepare_Riga(movimentoCommessaScollegatoEntity, avanzamentoFasiEntity, rigaFaseOrdineProduzione, ordineProduzioneEntity, tipoMovimentoAnalitico);
        }

        /// <summary>
        /// Deletes every commessa movement head linked to the given document id and type. It runs
        /// on the DataDB passed by the caller rather than opening its own, so the command executes
        /// on the caller's connection. The statement only targets ANAMovCommessaTeste.
        /// </summary>
        public void DeleteMovimentoAnaliticoCollegato(EstroAF.DataDB db, int idDoc, Enum.TipologiaDocumento tipoDocumento)
        {
            EstroAF.DataParameters parameters = new EstroAF.DataParameters();

            parameters.Add(new EstroAF.DataParameter("@idDoc", EstroAF.DataType.Int, idDoc));
            parameters.Add(new EstroAF.DataParameter("@tipoDocumento", EstroAF.DataType.Int, tipoDocumento));

            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append("DELETE TMovCom ");
            sqlString.Append("FROM ANAMovCommessaTeste TMovCom ");
            sqlString.Append("WHERE TMovCom.IdDoc = @idDoc AND TMovCom.TipoDocumento = @tipoDocumento ");

            db.ExecuteCommand(sqlString.ToString(), parameters);

        }

        /// <summary>
        /// Decides which commessa movement a document should carry. Some document types, a blank
        /// causale, or parameters with no default rows and an empty spese list give null. With
        /// prepare false, or with prepare true and a non-zero TotaleIndetraibileVB, every default
        /// and spese row is completed and a new movement is generated. Otherwise the rows still to
        /// add decide: with none, the existing movement is returned, possibly re-signed and
        /// rebalanced; with some, generation goes ahead using only those rows.
        /// </summary>
        public virtual MovimentoAnaliticoCom GeneraMovimentoAnalitico(ParametriMovimentiAnaliticiComEntity parametri, bool prepare = false)
        {

            // Scontrini, ReceiptCommercio and DocTraspBancoNegozio documents get no commessa
            // movement from this method.
            if (parametri.TipoDocumento == TipologiaDocumento.Scontrini || parametri.TipoDocumento == TipologiaDocumento.ReceiptCommercio || parametri.TipoDocumento == TipologiaDocumento.DocTraspBancoNegozio)
                return null;

            // Without a head causale there is nothing to take a sign or an allocation from, so
            // null is returned.
            if (string.IsNullOrWhiteSpace(parametri.CodCausaleCommessa)) return null;

            // Se sono senza righe e senza righe spese esco
            if (parametri.DefaultRighe.Count() == 0 && parametri.DefaultRigheSpese != null && parametri.DefaultRigheSpese.Count() == 0) return null;

            List<ParametriDefaultRigaPerCom> righeDaAggiungere = null;
            List<ParametriDefaultRigaPerCom> righeSpeseDaAggiungere = null;

            // prepare selects the incremental path, which compares the current movement with the
            // document before deciding whether to regenerate.
            if (prepare)
            {
                // Se non è indetraibile, controllo le righe dovute
                if (parametri.TotaleIndetraibileVB == decimal.Zero)
                {
                    // The rows to add are materialised once, so the count test and the later
                    // completion work on the same list.
                    righeDaAggiungere = parametri.GetRigheDaAggiungere().ToList();

                    // Se non spezza esco
                    if (righeDaAggiungere.Count == 0)
                    {
                        // For a PFEBill document with no rows to add, the existing movement is
                        // returned untouched, even when ConsideraSpese is set.
                        if (parametri.TipoDocumento == TipologiaDocumento.PFEBill)
                            return parametri.MovimentoAnaliticoCom;

                        // When spese are considered, the movement is kept only if no spese rows
                        // need adding either. Otherwise control drops to the completion step with
                        // righeDaAggiungere empty and the spese list filled.
                        if (parametri.ConsideraSpese)
                        {
                            righeSpeseDaAggiungere = parametri.GetRigheSpeseDaAggiungere().ToList();

                            if (righeSpeseDaAggiungere.Count == 0)
                            {
                                return parametri.MovimentoAnaliticoCom;
                            }
                        }
                        else
                        {
                            // Without spese, the existing movement is re-signed and its head total
                            // is recomputed from the default rows. A null movement is simply
                            // returned as null.
                            if (parametri.MovimentoAnaliticoCom != null)
                            {
                                decimal totaleImporto = decimal.Zero;

                                if (parametri.TipoDocumento != TipologiaDocumento.PFEBill)
                                {
                                    // Each default row's amount is replaced by its signed value,
                                    // worked out from balance section, balance, and the accounting
                                    // causale's register and VAT sign; Nessuno is used for both
                                    // when there is no causale. The amount is then negated if the
                                    // row's analytic causale sign differs from the head's. The
                                    // adjusted value is written back into the parameter row.
                                    foreach (ParametriDefaultRigaPerCom riga in parametri.DefaultRighe)
                                    {
                                        riga.Importo = UtilityGestionale.AggiustaSegnoImporto(riga.SezioneBilancio, riga.Importo, riga.Saldo, parametri.CausaleContabile != null ? parametri.CausaleContabile.TipoRegistro : TipoRegistro.Nessuno, parametri.CausaleContabile != null ? parametri.CausaleContabile.SegnoIVA : Segno.Nessuno, parametri.MovimentoAnaliticoCom.Testa.TipoRipartizione);
                                        this.AggiustaSegnoDaCausaleRiga(parametri, riga);
                                        totaleImporto += riga.Importo;
                                    }
                                }
                                else
                                {
                                    totaleImporto = parametri.DefaultRighe.Sum(r => r.Importo);
                                }

                                // The summed amount is multiplied by the integer value of the
                                // head's Segno enum. CalcoloTotaleMovimento is then called, and
                                // ScostamentoVB is read after it.
                                parametri.MovimentoAnaliticoCom.Testa.TotaleImportoVB = totaleImporto * (int)parametri.MovimentoAnaliticoCom.Testa.Segno;

                                parametri.MovimentoAnaliticoCom.CalcoloTotaleMovimento();

                                // A manual movement keeps its rows as entered. An automatic one
                                // absorbs any ScostamentoVB into its last row: for a Costo
                                // movement with a ScostamentoVB of 0.01 and a last row costing
                                // 33.33, that row becomes 33.34. The totals are then computed
                                // again so the head reflects the change.
                                if (!parametri.MovimentoAnaliticoCom.Testa.MovimentoManuale)
                                {
                                    if (parametri.MovimentoAnaliticoCom.Testa.ScostamentoVB != 0)
                                    {
                                        RigaMovimentoAnaliticoComCollegatoEntity riga = parametri.MovimentoAnaliticoCom.Righe.Last();

                                        if (riga != null)
                                        {
                                            // Only Costo and Ricavo allocations correct the last
                                            // row; any other allocation leaves the rows as they
                                            // are.
                                            switch (parametri.MovimentoAnaliticoCom.Testa.TipoRipartizione)
                                            {
                                                case TipoRipartoAnalitico.Costo:
                                                    riga.CostoVB = riga.CostoVB + parametri.MovimentoAnaliticoCom.Testa.ScostamentoVB;
                                                    break;
                                                case TipoRipartoAnalitico.Ricavo:
                                                    riga.RicavoVB = riga.RicavoVB + parametri.MovimentoAnaliticoCom.Testa.ScostamentoVB;
                                                    break;
                                            }

                                        }
                                    }

                                    parametri.MovimentoAnaliticoCom.CalcoloTotaleMovimento();
                                }

                            }

                            return parametri.MovimentoAnaliticoCom;

                        }
                    }
                    else
                    {
                        // Only default rows that still lack a causale sign get one here; the other
                        // rows keep the sign they arrived with.
                        foreach (ParametriDefaultRigaPerCom riga in parametri.DefaultRighe.Where(r => r.SegnoCausaleAnaliticaRiga == Segno.Nessuno))
                        {
                            SetSegnoCausaleAnaliticaRiga(riga);
                        }

                        if (parametri.ConsideraSpese)
                        {
                            righeSpeseDaAggiungere = parametri.GetRigheSpeseDaAggiungere().ToList();
                        }
                    }
                }
                else
                {
                    // When a non-deductible total is present, every default row and every spese
                    // row is regenerated, not only the changed ones.
                    righeDaAggiungere = parametri.DefaultRighe;
                    righeSpeseDaAggiungere = parametri.DefaultRigheSpese;
                }
            }
            else
            {
                // Without prepare nothing is compared, and all default rows and spese rows go to
                // completion.
                righeDaAggiungere = parametri.DefaultRighe;
                righeSpeseDaAggiungere = parametri.DefaultRigheSpese;
            }

            // CompletaParametri always copies the head causale's sign and allocation into the
            // parameters before it looks at any rows.
            CompletaParametri(parametri, righeDaAggiungere);

            // Spese rows get their account information only when ConsideraSpese is set.
            if (parametri.ConsideraSpese)
                CompletaParametriSpese(parametri, righeSpeseDaAggiungere);

            // The parameter entity builds the final movement from the rows completed above.
            return parametri.GeneraMovimentoAnalitico(true);
        }

        /// <summary>
        /// Convenience overload that records the row with the Default movement type.
        /// </summary>
        public void AddMovimentoAnaliticoCom(Contabilita.PrimaNotaContabileEntity primaNotaEntity, decimal quota, string conto, string commessa, string sottocommessa, string contoAnaliticoCom, string causaleAnalitica, string lineaProdotto, string lineaBusiness, int idRiga, Enum.SezioneBilancio sezioneBilancio, int idMovCommessa)
        {
            this.AddMovimentoAnaliticoCom(primaNotaEntity, quota, conto, commessa, sottocommessa, contoAnaliticoCom, causaleAnalitica, lineaProdotto, lineaBusiness, idRiga, sezioneBilancio, idMovCommessa, Enum.TipoMovimentoAnalitico.Default);
        }

        /// <summary>
        /// Adds one row to the commessa movement of an accounting entry. If the entry has no
        /// movement yet, the head is created first, because CreaRigaMovimentoCom reads the
        /// allocation and sign from that head.
        /// </summary>
        public void AddMovimentoAnaliticoCom(Contabilita.PrimaNotaContabileEntity primaNotaEntity, decimal quota, string conto, string commessa, string sottocommessa, string contoAnaliticoCom, string causaleAnalitica, string lineaProdotto, string lineaBusiness, int idRiga, Enum.SezioneBilancio sezioneBilancio, int idMovCommessa, Enum.TipoMovimentoAnalitico tipoMovimento)
        {
            if (primaNotaEntity.GetMovimentoAnaliticoCom() == null)
            {
                this.CreaTestaMovimentoCom(primaNotaEntity, idMovCommessa);
            }

            RigaMovimentoAnaliticoComCollegatoEntity riga = this.CreaRigaMovimentoCom(primaNotaEntity, quota, commessa, sottocommessa, contoAnaliticoCom, causaleAnalitica, lineaProdotto, lineaBusiness, idRiga, sezioneBilancio, idMovCommessa, tipoMovimento);
            primaNotaEntity.GetMovimentoAnaliticoCom().Righe.Add(riga);
        }

        /// <summary>
        /// Finds the commessa row linked to the accounting row of a given customer or supplier
        /// within an entry. The WHERE clause on RC removes rows the left joins left unmatched, so
        /// only linked rows come back. The three values are formatted into the query text as
        /// integers, and the result maps to a single entity.
        /// </summary>
        public RigaMovimentoAnaliticoComCollegatoEntity GetInfoAnaliticaRigaApertura(int idPrimaNota, TipoAnagraficaOperativa tipoAnagrafica, int idAnagrafica)
        {
            string commandText = string.Format(@"SELECT R.* FROM ANAMovCommessaRighe R LEFT JOIN ANAMovCommessaTeste T ON R.IdMovCommessa = T.IdMovCommessa  
                            LEFT JOIN COGPrimeNoteRCont RC ON RC.IdPrimaNota = T.IdDoc AND R.LinkIdRigaPrimaNota = RC.IdRiga 
                            AND RC.TipoClifor = {0} AND RC.IdCliFor = {1} 
                            WHERE RC.IdPrimaNota = {2} ", (int)tipoAnagrafica, idAnagrafica, idPrimaNota);

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<RigaMovimentoAnaliticoComCollegatoEntity>(commandText);
        }

        /// <summary>
        /// Same lookup as the overload above, but reached through COGScadenze and keyed by due-date
        /// id and instalment number.
        /// </summary>
        public RigaMovimentoAnaliticoComCollegatoEntity GetInfoAnaliticaRigaApertura(int idScadenza, int nrRata)
        {
            string commandText = string.Format(@"SELECT R.* FROM ANAMovCommessaRighe R LEFT JOIN ANAMovCommessaTeste T ON R.IdMovCommessa = T.IdMovCommessa  
                            LEFT JOIN COGPrimeNoteRCont RC ON RC.IdPrimaNota = T.IdDoc AND R.LinkIdRigaPrimaNota = RC.IdRiga 
                            LEFT JOIN COGScadenze S ON S.IdScadenza = RC.IdScadenza
                            WHERE S.IdScadenza = {0} AND S.NrRata = {1} ", idScadenza, nrRata);

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<RigaMovimentoAnaliticoComCollegatoEntity>(commandText);
        }

        /// <summary>
        /// Builds one row for an accounting entry. The entry must already carry a movement, which
        /// the public AddMovimentoAnaliticoCom makes sure of before calling.
        /// </summary>
        private RigaMovimentoAnaliticoComCollegatoEntity CreaRigaMovimentoCom(Contabilita.PrimaNotaContabileEntity primaNotaEntity, decimal quota, string commessa, string sottocommessa, string contoAnaliticoCom, string causaleAnalitica, string lineaProdotto, string lineaBusiness, int idRiga, Enum.SezioneBilancio sezioneBilancio, int idMovCommessa, Enum.TipoMovimentoAnalitico tipoMovimento)
        {
            // LinkIdRiga and LinkIdRigaPrimaNota both receive the same accounting row id.
            RigaMovimentoAnaliticoComCollegatoEntity riga = new RigaMovimentoAnaliticoComCollegatoEntity
            {
                IdMovCommessa = idMovCommessa,
                CodCommessa = commessa,
                CodSottoCommessa = sottocommessa,
                CausaleAnalitica = causaleAnalitica,
                CodLineaProdotto = lineaProdotto,
                CodUnitaBusiness = lineaBusiness,
                ContoAnalitico = contoAnaliticoCom,
                LinkIdRiga = idRiga,
                LinkIdRigaPrimaNota = idRiga,
                TipoMovimento = tipoMovimento
            };

            MovimentoAnaliticoCom movimento = primaNotaEntity.GetMovimentoAnaliticoCom();

            // The quota is passed as both amount and balance, with no register and a positive VAT
            // sign. Only the balance section and the head's allocation change from one call to the
            // next.
            decimal importo = UtilityGestionale.AggiustaSegnoImporto(sezioneBilancio, quota, quota, TipoRegistro.Nessuno, Segno.Positivo, movimento.Testa.TipoRipartizione);

            // The signed amount, multiplied by the integer value of the head's Segno, goes into
            // CostoVB for Costo movements and into RicavoVB for every other allocation.
            if (movimento.Testa.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                riga.CostoVB = importo * (int)movimento.Testa.Segno;
            }
            else
            {
                riga.RicavoVB = importo * (int)movimento.Testa.Segno;
            }

            // The row's competence date is the entry's accounting competence date, not the head's.
            riga.DataCompetenza = primaNotaEntity.DataCompetenzaContabile;

            return riga;
        }

        /// <summary>
        /// Creates a head for an accounting entry and attaches it to the entry. The dates, id and
        /// document type come from the entry, and the causale is the entry's CodCausaleCommessa.
        /// </summary>
        public void CreaTestaMovimentoCom(Contabilita.PrimaNotaEntity primaNotaEntity, int idMovCommessa)
        {
            MovimentoAnaliticoCom movimento = new MovimentoAnaliticoCom();

            movimento.Testa.DataRegistrazione = primaNotaEntity.DataRegistrazione;
            movimento.Testa.DataCompetenza = primaNotaEntity.DataCompetenzaContabile;
            movimento.Testa.IdDoc = primaNotaEntity.IdPrimaNota;
            movimento.Testa.TipoDocumento = primaNotaEntity.TipoDocumento;
            movimento.Testa.IdMovCommessa = idMovCommessa;
            movimento.Testa.CodCausale = primaNotaEntity.CodCausaleCommessa;

            // The allocation and sign of the new head are read from the causale found for
            // CodCausaleCommessa.
            Analitica.CausaleMovimentoAnalitico causale = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, primaNotaEntity.CodCausaleCommessa);

            movimento.Testa.TipoRipartizione = causale.TipoRipartizione;
            movimento.Testa.Segno = causale.Segno;

            primaNotaEntity.SetMovimentoAnaliticoCom(movimento);
        }

        /// <summary>
        /// Reads the movement head linked to an accounting entry, taking its sign from the
        /// causale's SegnoPrecompilazione. The inner join to the rows means a head without rows is
        /// not returned. The method is virtual, so a derived layer can replace the query.
        /// </summary>
        protected virtual TestaMovimentoAnaliticoComCollegatoEntity Read_PrimaNota_Testa(int idPrimaNota)
        {
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("@idDoc", EstroAF.DataType.Int, idPrimaNota);

            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append("SELECT TMovCom.IdMovCommessa, TMovCom.CodCausale, TMovCom.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCom.DataComp, ");
            sqlString.Append("TMovCom.DataReg, TMovCom.NrReg, TMovCom.Commento, TMovCom.TipoDocumento, TMovCom.IdDoc, TMovCom.Classe, TMovCom.MovimentoManuale, ");
            // The total is the summed cost when that sum is non-zero, otherwise the summed
            // revenue. Rows costing 40 and 60 give 100; rows with no cost and 25 of revenue give
            // 25.
            sqlString.Append("TotaleImportoVB = CASE WHEN SUM(RMovCom.CostoVB) <> 0 then SUM(RMovCom.CostoVB) ELSE SUM(RMovCom.RicavoVB) END ");
            sqlString.Append("FROM ANAMovCommessaTeste TMovCom ");
            sqlString.Append("INNER JOIN ANAMovCommessaRighe RMovCom on TMovCom.IdMovCommessa = RMovCom.IdMovCommessa ");
            // The head is matched to the entry on both the entry id and the entry's document type.
            sqlString.Append("INNER JOIN COGPrimeNoteTeste PN ON (TMovCom.IdDoc = PN.IdPrimaNota AND TMovCom.TipoDocumento = PN.TipoDocumentoPrimaNota) ");
            sqlString.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCom.CodCausale = CM.CodCausale) ");
            sqlString.Append("WHERE PN.IdPrimaNota = @idDoc ");
            sqlString.Append("GROUP BY TMovCom.IdMovCommessa, TMovCom.CodCausale, TMovCom.TipoRipartizione, CM.SegnoPrecompilazione, TMovCom.DataComp, ");
            sqlString.Append("TMovCom.DataReg, TMovCom.NrReg, TMovCom.Commento, TMovCom.TipoDocumento, TMovCom.IdDoc, TMovCom.Classe, TMovCom.MovimentoManuale");

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<TestaMovimentoAnaliticoComCollegatoEntity>(sqlString.ToString(), parameter);
        }

        /// <summary>
        /// Reads the rows of the movement linked to an accounting entry, ordered by IdRiga. The
        /// accounting row number is returned as LinkNrRigaPrimaNota, and the row causale's
        /// SegnoPrecompilazione as the original sign.
        /// </summary>
        protected virtual List<RigaMovimentoAnaliticoComCollegatoEntity> Read_PrimaNota_Righe(int idPrimaNota)
        {
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("@idDoc", EstroAF.DataType.Int, idPrimaNota);

            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append("SELECT RMovCom.IdMovCommessa, RMovCom.IdRiga, RMovCom.NrRiga, RMovCom.LinkIdRigaPrimaNota, LinkNrRigaPrimaNota = PNRC.NumeroRiga, RMovCom.LinkIdRiga, ");
            sqlString.Append("RMovCom.CodCommessa, RMovCom.CodSottocommessa, RMovCom.CodContoAnalitico, PDCA.Descrizione, RMovCom.CostoVB, RMovCom.RicavoVB, ");
            sqlString.Append("RMovCom.Commento, RMovCom.CodUnitaBusiness, RMovCom.CodLineaProdotto, RMovCom.CodUnitaMisura, RMovCom.Qta, RMovCom.CodArt, ");
            sqlString.Append("RMovCom.CodOperaio, RMovCom.CodRuolo, RMovCom.CodMacchina, RMovCom.CodLavInterna, RMovCom.CodLavEsterna, RMovCom.CostoUnitario, ");
            sqlString.Append("RMovCom.Ore, RMovCom.CodMerc, RMovCom.DataCompetenza, RMovCom.CodCausaleAnalitica, SegnoCausaleAnaliticaRigaOriginale = CM.SegnoPrecompilazione, RMovCom.TipoMovimento ");
            sqlString.Append("FROM ANAMovCommessaTeste TMovCom ");
            sqlString.Append("INNER JOIN ANAMovCommessaRighe RMovCom ON (TMovCom.IdMovCommessa = RMovCom.IdMovCommessa) ");
            sqlString.Append("INNER JOIN COGPrimeNoteTeste PNT ON (TMovCom.IdDoc = PNT.IdPrimaNota AND TMovCom.TipoDocumento = PNT.TipoDocumentoPrimaNota) ");
            // Rows whose LinkIdRigaPrimaNota matches no accounting row are dropped by this inner
            // join. A missing analytic account or causale, handled by the left joins below, only
            // leaves the description or the sign empty.
            sqlString.Append("INNER JOIN COGPrimeNoteRCont PNRC ON (PNRC.IdPrimaNota = PNT.IdPrimaNota AND RMovCom.LinkIdRigaPrimaNota = PNRC.IdRiga) ");
            sqlString.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCom.CodContoAnalitico = PDCA.CodConto) ");
            sqlString.Append("LEFT JOIN ANACausaliMovimenti CM ON CM.CodCausale = RMovCom.CodCausaleAnalitica ");
            sqlString.Append("WHERE TMovCom.IdDoc = @idDoc ORDER BY RMovCom.IdRiga");

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoComCollegatoEntity>>(sqlString.ToString(), parameter);
        }

        /// <summary>
        /// Reads a head by its movement id. It inner-joins the head causale, so a head whose
        /// causale has no match is not returned.
        /// </summary>
        protected virtual TestaMovimentoAnaliticoComCollegatoEntity Read_Documento_Testa(int idMovCommessa)
        {
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("@idMovCommessa", EstroAF.DataType.Int, idMovCommessa);

            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append("SELECT TMovCom.IdMovCommessa, TMovCom.CodCausale, TMovCom.TipoRipartizione, Segno = CM.SegnoPrecompilazione, TMovCom.DataComp, ");
            sqlString.Append("TMovCom.DataReg, TMovCom.NrReg, TMovCom.Commento, TMovCom.TipoDocumento, TMovCom.IdDoc, TMovCom.Classe, TMovCom.MovimentoManuale, ");
            // Unlike the accounting variant, the total here is cost plus revenue over all rows, so
            // rows with 40 of cost and 10 of revenue give 50. IsNull turns a head with no rows
            // into a total of 0 rather than dropping it.
            sqlString.Append("TotaleImportoVB = (SELECT IsNull(SUM( RMovCom.CostoVB + RMovCom.RicavoVB), 0) FROM ANAMovCommessaRighe RMovCom WHERE RMovCom.IdMovCommessa = TMovCom.IdMovCommessa) ");
            sqlString.Append("FROM ANAMovCommessaTeste TMovCom ");
            sqlString.Append("INNER JOIN ANACausaliMovimenti CM ON (TMovCom.CodCausale = CM.CodCausale) ");
            sqlString.Append("WHERE TMovCom.IdMovCommessa = @idMovCommessa ");

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<TestaMovimentoAnaliticoComCollegatoEntity>(sqlString.ToString(), parameter);
        }

        /// <summary>
        /// For the CicloAttivo, CicloPassivo and Parcelle families, document rows and spese rows
        /// come from two queries joined by UNION. Any other family reads a single query without the
        /// spese filter.
        /// </summary>
        protected virtual List<RigaMovimentoAnaliticoComCollegatoEntity> Read_Documento_Righe(int idMovCommessa, TipoFamigliaDocumento tipoFamiglia)
        {
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.CicloPassivo || tipoFamiglia == TipoFamigliaDocumento.Parcelle)
            {
                // Both halves add DescrizioneLinkIdRiga for these families, so their column lists
                // stay the same length, as UNION requires. UNION also drops rows that are
                // identical in every column.
                sqlString.Append(GetSql(tipoFamiglia, false, idMovCommessa));
                sqlString.Append("UNION ");
                sqlString.Append(GetSql(tipoFamiglia, true, idMovCommessa));
            }
            else
            {
                sqlString.Append(GetSql(tipoFamiglia, false, idMovCommessa));
            }

            return EstroAF.DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoComCollegatoEntity>>(sqlString.ToString());
        }

        /// <summary>
        /// Builds the SELECT for the rows of one movement. Document rows of the CicloAttivo,
        /// CicloPassivo and Parcelle families are joined to their document tables to get the line
        /// number. Spese rows skip those joins and are restricted to the spese link ids instead.
        /// </summary>
        private string GetSql(TipoFamigliaDocumento tipoFamiglia, bool spese, int idMovCommessa)
        {
            System.Text.StringBuilder sqlString = new System.Text.StringBuilder();

            sqlString.Append("SELECT RMovCom.IdMovCommessa, RMovCom.IdRiga, RMovCom.NrRiga, RMovCom.LinkIdRigaPrimaNota, RMovCom.LinkIdRiga, ");

            // Spese rows and warehouse rows have no document line to point to, so LinkNrRiga is
            // fixed at 0 for them.
            if (spese || tipoFamiglia == TipoFamigliaDocumento.Magazzino)
            {
                sqlString.Append("LinkNrRiga = 0, ");
            }
            else
            {
                sqlString.Append("LinkNrRiga = R.NrRiga, ");
            }

            sqlString.Append("RMovCom.CodCommessa, RMovCom.CodSottocommessa, RMovCom.CodContoAnalitico, PDCA.Descrizione, RMovCom.CostoVB, RMovCom.RicavoVB, ");
            sqlString.Append("RMovCom.Commento, RMovCom.CodUnitaBusiness, RMovCom.CodLineaProdotto, RMovCom.CodUnitaMisura, RMovCom.Qta, RMovCom.CodArt, ");
            sqlString.Append("RMovCom.CodOperaio, RMovCom.CodRuolo, RMovCom.CodMacchina, RMovCom.CodLavInterna, RMovCom.CodLavEsterna, RMovCom.CostoUnitario, ");
            sqlString.Append("RMovCom.Ore, RMovCom.CodMerc, RMovCom.DataCompetenza, RMovCom.CodCausaleAnalitica, SegnoCausaleAnaliticaRigaOriginale = CM.SegnoPrecompilazione, RMovCom.TipoMovimento ");

            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.CicloPassivo || tipoFamiglia == TipoFamigliaDocumento.Parcelle)
            {
                if (spese)
                {
                    // Spese rows get a fixed label picked by their negative LinkIdRiga, from -1 to
                    // -6; any other id gets an empty label.
                    sqlString.Append(", DescrizioneLinkIdRiga = CASE LinkIdRiga WHEN -1 THEN 'Spese Bolli' WHEN -2 THEN 'Spese Incasso' WHEN -3 THEN 'Spese Spedizione' WHEN -4 THEN 'Spese Imballo' WHEN -5 THEN 'Spese Accessorie' WHEN -6 THEN 'Spese Varie' ELSE    '' END ");
                }
                else
                {
                    // Document rows are labelled with their line number from the joined document
                    // row.
                    sqlString.Append(", DescrizioneLinkIdRiga = 'Riga Nr. ' + CAST(R.NrRiga as varchar(3)) ");
                }
            }

            sqlString.Append("FROM ANAMovCommessaTeste TMovCom ");
            sqlString.Append("INNER JOIN ANAMovCommessaRighe RMovCom ON (TMovCom.IdMovCommessa = RMovCom.IdMovCommessa) ");
            sqlString.Append("LEFT JOIN ANACausaliMovimenti CM ON CM.CodCausale = RMovCom.CodCausaleAnalitica ");

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                case TipoFamigliaDocumento.Parcelle:
                    if (!spese)
                    {
                        // The document head is found through its LinkMovimentoANACommesse, and the
                        // document row through LinkIdRiga. A movement row not tied to a document
                        // row therefore drops out of this half.
                        sqlString.Append("INNER JOIN ATTDocTeste T ON (TMovCom.IdMovCommessa = T.LinkMovimentoANACommesse) ");
                        sqlString.Append("INNER JOIN ATTDocRighe R ON (T.IdDoc = R.IdDoc AND RMovCom.LinkIdRiga = R.IdRiga) ");
                    }
                    break;

                case TipoFamigliaDocumento.CicloPassivo:
                    if (!spese)
                    {
                        sqlString.Append("INNER JOIN PASDocTeste T ON (TMovCom.IdMovCommessa = T.LinkMovimentoANACommesse) ");
                        sqlString.Append("INNER JOIN PASDocRighe R ON (T.IdDoc = R.IdDoc AND RMovCom.LinkIdRiga = R.IdRiga) ");
                    }
                    break;
            }

            sqlString.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCom.CodContoAnalitico = PDCA.CodConto) ");
            // The movement id is formatted into the query text as an integer.
            sqlString.AppendFormat("WHERE TMovCom.IdMovCommessa = {0} ", idMovCommessa);

            if (spese)
            {
                // Spese rows are those whose LinkIdRiga equals one of the integer values of
                // TipoSpesaAnalitica, written as a comma-separated list inside IN (...).
                sqlString.AppendFormat("AND RMovCom.LinkIdRiga IN ({0}) ", string.Join(", ", System.Enum.GetValues(typeof(Enum.TipoSpesaAnalitica)).Cast<int>().ToList()));
            }

            return sqlString.ToString();
        }

        /// <summary>
        /// Wraps head and rows into a MovimentoAnaliticoCom, putting the rows into a new
        /// ObservableList. A null head gives null whatever the rows.
        /// </summary>
        private MovimentoAnaliticoCom Read(TestaMovimentoAnaliticoComCollegatoEntity testa, List<RigaMovimentoAnaliticoComCollegatoEntity> righe)
        {
            if (testa == null)
                return null;

            return new MovimentoAnaliticoCom
            {
                Testa = testa,
                Righe = new EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>(righe)
            };
        }

        /// <summary>
        /// Completes the parameters before generation. For accounting-entry types, each row's
        /// general account is cached and the row sign is set. For other documents, each row gets an
        /// analytic account and a description and its sign, the linked rows of an automatic
        /// movement are removed, and non-deductible rounding is reconciled.
        /// </summary>
        private void CompletaParametri(ParametriMovimentiAnaliticiComEntity parametri, List<ParametriDefaultRigaPerCom> righeDaAggiungere)
        {
            Analitica.CausaleMovimentoAnalitico causale = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, parametri.CodCausaleCommessa);

            // Sign and allocation come from the head causale, and they are set even when there are
            // no rows to complete.
            parametri.Segno = causale.Segno;
            parametri.TipoRipartizione = causale.TipoRipartizione;

            if (righeDaAggiungere == null)
                return;

            // Accounting-entry types need only the general account details, because their analytic
            // account is not resolved here.
            if (parametri.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || parametri.TipoDocumento == TipologiaDocumento.PrimaNotaIva || parametri.TipoDocumento == TipologiaDocumento.PrimaNotaApertura)
            {
                foreach (ParametriDefaultRigaPerCom riga in righeDaAggiungere)
                {
                    // ContiInformazioni works as a cache keyed by account code, so an account
                    // shared by several rows is looked up only once.
                    if (!parametri.ContiInformazioni.ContainsKey(riga.CodConto))
                    {
                        parametri.ContiInformazioni.Add(riga.CodConto, AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, riga.CodConto));
                    }

                    SetSegnoCausaleAnaliticaRiga(riga);
                }
            }
            else
            {
                foreach (ParametriDefaultRigaPerCom riga in righeDaAggiungere)
                {
                    // A blank analytic account is resolved from the general account, the party
                    // type, register, customer or supplier category, party id, goods category,
                    // article type, article and warehouse causale. When an account is already
                    // given, only its description is fetched.
                    if (string.IsNullOrWhiteSpace(riga.CodContoAnalitico))
                    {
                        DefaultContoAnalitico contoAnalitico = GetContoAnalitico(riga.CodConto, parametri.TipoAnagrafica, parametri.TipoRegistro, parametri.CategoriaCliFor, parametri.IdAnagrafica, riga.CategoriaMerceologica, riga.TipoArticolo, riga.Codarticolo, riga.CodCausaleMagazzino);
                        riga.CodContoAnalitico = contoAnalitico.Conto;
                        riga.DescrizioneContoAnalitico = contoAnalitico.Descrizione;
                    }
                    else
                    {
                        riga.DescrizioneContoAnalitico = AlbeTorCommon.GetPianoDeiContiAnalitico(base.AlbeTor, riga.CodContoAnalitico).Descrizione;
                    }

                    SetSegnoCausaleAnaliticaRiga(riga);
                }

                // Rounding gap between the document's non-deductible total and the sum across its
                // rows, for example 30.00 - 29.99 = 0.01.
                decimal differenzaIndetraibile = parametri.TotaleIndetraibileVB - parametri.TotaleIndetraibileVBRigheDocumento;

                // For an existing automatic movement, the rows linked to default rows with a
                // non-deductible part are removed so that they are generated again; manual
                // movements keep them. ToList takes a snapshot, so Remove does not change the
                // collection being enumerated.
                if (parametri.MovimentoAnaliticoCom != null && parametri.MovimentoAnaliticoCom.Testa != null && !parametri.MovimentoAnaliticoCom.Testa.MovimentoManuale)
                {
                    foreach (ParametriDefaultRigaPerCom rigaIndetraibile in righeDaAggiungere.Where(r => r.Indetraibile != decimal.Zero))
                    {
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento in parametri.MovimentoAnaliticoCom.Righe.Where(r => r.LinkIdRiga == rigaIndetraibile.IdRiga).ToList())
                        {
                            parametri.MovimentoAnaliticoCom.Righe.Remove(rigaMovimento);
                        }
                    }
                }

                // The gap is added to the last row with a non-deductible part, so 0.01 on a row of
                // 12.49 makes it 12.50. When no such row exists, the gap is not applied anywhere.
                if (differenzaIndetraibile != decimal.Zero)
                {
                    ParametriDefaultRigaPerCom ultimaRigaIndetraibile = righeDaAggiungere.Where(r => r.Indetraibile != decimal.Zero).LastOrDefault();

                    if (ultimaRigaIndetraibile != null)
                    {
                        ultimaRigaIndetraibile.Importo += differenzaIndetraibile;
                    }
                }
            }
        }

        /// <summary>
        /// The row sign comes from the row's own analytic causale; a row without one counts as
        /// Positivo.
        /// </summary>
        private void SetSegnoCausaleAnaliticaRiga(ParametriDefaultRigaPerCom riga)
        {
            if (!string.IsNullOrWhiteSpace(riga.CodCausaleAnalitica))
            {
                riga.SegnoCausaleAnaliticaRiga = Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(base.AlbeTor, riga.CodCausaleAnalitica).Segno;
            }
            else
            {
                riga.SegnoCausaleAnaliticaRiga = Segno.Positivo;
            }
        }

        /// <summary>
        /// Sets the row's sign, then negates the amount when that sign differs from the head's.
        /// With a Positivo head and a Negativo row, 50 becomes -50; equal signs leave 50 as it is.
        /// </summary>
        private void AggiustaSegnoDaCausaleRiga(ParametriMovimentiAnaliticiComEntity parametri, ParametriDefaultRigaPerCom riga)
        {
            SetSegnoCausaleAnaliticaRiga(riga);

            riga.Importo = parametri.MovimentoAnaliticoCom.Testa.Segno == riga.SegnoCausaleAnaliticaRiga ? riga.Importo : riga.Importo * decimal.MinusOne;
        }

        /// <summary>
        /// Caches the general account of every spese row that has an account code, then fetches the
        /// description of ContoSpeseSpecifico when one is set.
        /// </summary>
        private void CompletaParametriSpese(ParametriMovimentiAnaliticiComEntity parametri, List<ParametriDefaultRigaPerCom> righeSpeseDaAggiungere)
        {
            foreach (ParametriDefaultRigaPerCom riga in righeSpeseDaAggiungere)
            {
                if (!string.IsNullOrWhiteSpace(riga.CodConto) && !parametri.ContiInformazioni.ContainsKey(riga.CodConto))
                {
                    parametri.ContiInformazioni.Add(riga.CodConto, AlbeTorCommon.GetPianoDeiConti(base.AlbeTor, riga.CodConto));
                }
            }

            if (!string.IsNullOrWhiteSpace(parametri.ContoSpeseSpecifico))
            {
                parametri.DescrizioneContoSpeseSpecifico = AlbeTorCommon.GetPianoDeiContiAnalitico(base.AlbeTor, parametri.ContoSpeseSpecifico).Descrizione;
            }
        }

        #region Metodi Privati

        /// <summary>
        /// Fills the head of a quote movement. The linked document is the quote and the SAL is
        /// kept. The comment joins movement type, allocation and quote number, so Default, Costo
        /// and 12 give "Mov. Preventivo Default Costo - Nr. 12".
        /// </summary>
        private void Prepare_Testa(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, string codCausale, int idMovCom, int idPreventivo, DateTime data, DateTime dataCompetenza, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, Enum.TipoRipartoAnalitico tipoRiparto, string numeroPreventivo, int idSAL, string codCommessa)
        {
            movimentoCommessaScollegatoEntity.IdDocumento = idMovCom;
            movimentoCommessaScollegatoEntity.IdDocCollegato = idPreventivo;
            movimentoCommessaScollegatoEntity.IdSAL = idSAL;
            movimentoCommessaScollegatoEntity.CodCausale = codCausale;
            movimentoCommessaScollegatoEntity.CodCommessa = codCommessa;
            movimentoCommessaScollegatoEntity.TipoDocumentoCollegato = TipologiaDocumento.Preventivo;
            movimentoCommessaScollegatoEntity.DataRegistrazione = data;
            movimentoCommessaScollegatoEntity.DataCompetenza = dataCompetenza;
            movimentoCommessaScollegatoEntity.TipoRipartizione = tipoRiparto;
            movimentoCommessaScollegatoEntity.Commento = "Mov. Preventivo " + tipoMovimentoAnalitico.ToString() + " " + tipoRiparto.ToString() + " - Nr. " + numeroPreventivo;
            movimentoCommessaScollegatoEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            // A number is assigned only to a head that has no class and still needs numbering. The
            // class becomes the company default, and if that is set, the last number for this
            // document type, date, family, register and class is taken when valid. A head that
            // already has a class keeps its number.
            if (string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe) && movimentoCommessaScollegatoEntity.NumerazioneDaAssegnare)
            {
                movimentoCommessaScollegatoEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCom;

                if (!string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoCommessaScollegatoEntity.TipoDocumento, movimentoCommessaScollegatoEntity.DataRegistrazione, movimentoCommessaScollegatoEntity.TipoFamiglia, movimentoCommessaScollegatoEntity.TipoRegistro, movimentoCommessaScollegatoEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentoCommessaScollegatoEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Head for a production progress movement. It is linked to the feedback record, has a
        /// Costo allocation and uses the progress date for both dates. Numbering follows the same
        /// rule as the quote head.
        /// </summary>
        private void Prepare_Testa(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, string codCausale, int idMovCom, int idFeedBack, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentoCommessaScollegatoEntity.IdDocumento = idMovCom;
            movimentoCommessaScollegatoEntity.IdDocCollegato = idFeedBack;
            movimentoCommessaScollegatoEntity.CodCausale = codCausale;
            movimentoCommessaScollegatoEntity.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
            movimentoCommessaScollegatoEntity.DataRegistrazione = data;
            movimentoCommessaScollegatoEntity.DataCompetenza = data;
            movimentoCommessaScollegatoEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentoCommessaScollegatoEntity.Commento = "Movimento Analitico da Avanzamento Fasi";
            movimentoCommessaScollegatoEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe) && movimentoCommessaScollegatoEntity.NumerazioneDaAssegnare)
            {
                movimentoCommessaScollegatoEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCom;

                if (!string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoCommessaScollegatoEntity.TipoDocumento, movimentoCommessaScollegatoEntity.DataRegistrazione, movimentoCommessaScollegatoEntity.TipoFamiglia, movimentoCommessaScollegatoEntity.TipoRegistro, movimentoCommessaScollegatoEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentoCommessaScollegatoEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Timesheet head. Numbering follows the quote head's rule, except that the fallback class
        /// is the timesheet default from ParametriAziendaTimeSheet.
        /// </summary>
        protected virtual void Prepare_Testa_Commessa_DaTimeSheet(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, string codCausale, int idMovCom, int idTimeSheet, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentoCommessaScollegatoEntity.IdDocumento = idMovCom;
            movimentoCommessaScollegatoEntity.IdDocCollegato = idTimeSheet;
            movimentoCommessaScollegatoEntity.CodCausale = codCausale;
            movimentoCommessaScollegatoEntity.TipoDocumentoCollegato = TipologiaDocumento.TimeSheet;
            movimentoCommessaScollegatoEntity.DataRegistrazione = data;
            movimentoCommessaScollegatoEntity.DataCompetenza = data;
            movimentoCommessaScollegatoEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentoCommessaScollegatoEntity.Commento = "Movimento Analitico da TimeSheet";
            movimentoCommessaScollegatoEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe) && movimentoCommessaScollegatoEntity.NumerazioneDaAssegnare)
            {
                movimentoCommessaScollegatoEntity.Classe = ParametriAziendaTimeSheet.ClasseDefaultMovimentiComTimeSheet;

                if (!string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoCommessaScollegatoEntity.TipoDocumento, movimentoCommessaScollegatoEntity.DataRegistrazione, movimentoCommessaScollegatoEntity.TipoFamiglia, movimentoCommessaScollegatoEntity.TipoRegistro, movimentoCommessaScollegatoEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentoCommessaScollegatoEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Expense-note head. idNotaSpesa goes into IdDocCollegato, and the fallback class is the
        /// timesheet default, as it is for timesheets.
        /// </summary>
        protected virtual void Prepare_Testa_Commessa_DaNotaSpese(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, string codCausale, int idMovCom, int idNotaSpesa, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentoCommessaScollegatoEntity.IdDocumento = idMovCom;
            movimentoCommessaScollegatoEntity.IdDocCollegato = idNotaSpesa;
            movimentoCommessaScollegatoEntity.CodCausale = codCausale;
            movimentoCommessaScollegatoEntity.TipoDocumentoCollegato = TipologiaDocumento.NotaSpese;
            movimentoCommessaScollegatoEntity.DataRegistrazione = data;
            movimentoCommessaScollegatoEntity.DataCompetenza = data;
            movimentoCommessaScollegatoEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentoCommessaScollegatoEntity.Commento = "Movimento Analitico da Nota Spesa";
            movimentoCommessaScollegatoEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe) && movimentoCommessaScollegatoEntity.NumerazioneDaAssegnare)
            {
                movimentoCommessaScollegatoEntity.Classe = ParametriAziendaTimeSheet.ClasseDefaultMovimentiComTimeSheet;

                if (!string.IsNullOrWhiteSpace(movimentoCommessaScollegatoEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoCommessaScollegatoEntity.TipoDocumento, movimentoCommessaScollegatoEntity.DataRegistrazione, movimentoCommessaScollegatoEntity.TipoFamiglia, movimentoCommessaScollegatoEntity.TipoRegistro, movimentoCommessaScollegatoEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentoCommessaScollegatoEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Cost-centre head for a timesheet. The causale is stored in CausaleAnalitica rather than
        /// CodCausale, and the fallback class is the timesheet default.
        /// </summary>
        protected virtual void Prepare_Testa_Cdc_DaTimeSheet(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, string codCausale, TipoRipartoAnalitico tipoRipartoAnalitico, int idMovCdc, int idTimeSheet, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentiCentriDiCostoScollegatiEntity.IdDocumento = idMovCdc;
            movimentiCentriDiCostoScollegatiEntity.IdDocCollegato = idTimeSheet;
            movimentiCentriDiCostoScollegatiEntity.CausaleAnalitica = codCausale;
            movimentiCentriDiCostoScollegatiEntity.TipoRipartizione = tipoRipartoAnalitico;
            movimentiCentriDiCostoScollegatiEntity.TipoDocumentoCollegato = TipologiaDocumento.TimeSheet;
            movimentiCentriDiCostoScollegatiEntity.DataRegistrazione = data;
            movimentiCentriDiCostoScollegatiEntity.DataCompetenza = data;
            movimentiCentriDiCostoScollegatiEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentiCentriDiCostoScollegatiEntity.Commento = "Movimento Analitico da TimeSheet";
            movimentiCentriDiCostoScollegatiEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe) && movimentiCentriDiCostoScollegatiEntity.NumerazioneDaAssegnare)
            {
                movimentiCentriDiCostoScollegatiEntity.Classe = ParametriAziendaTimeSheet.ClasseDefaultMovimentiComTimeSheet;

                if (!string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentiCentriDiCostoScollegatiEntity.TipoDocumento, movimentiCentriDiCostoScollegatiEntity.DataRegistrazione, movimentiCentriDiCostoScollegatiEntity.TipoFamiglia, movimentiCentriDiCostoScollegatiEntity.TipoRegistro, movimentiCentriDiCostoScollegatiEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentiCentriDiCostoScollegatiEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Cost-centre head for an expense note, filled the same way as the cost-centre timesheet
        /// head but linked with NotaSpese.
        /// </summary>
        protected virtual void Prepare_Testa_Cdc_DaNotaSpese(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, string codCausale, TipoRipartoAnalitico tipoRipartoAnalitico, int idMovCdc, int idTimeSheet, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentiCentriDiCostoScollegatiEntity.IdDocumento = idMovCdc;
            movimentiCentriDiCostoScollegatiEntity.IdDocCollegato = idTimeSheet;
            movimentiCentriDiCostoScollegatiEntity.CausaleAnalitica = codCausale;
            movimentiCentriDiCostoScollegatiEntity.TipoRipartizione = tipoRipartoAnalitico;
            movimentiCentriDiCostoScollegatiEntity.TipoDocumentoCollegato = TipologiaDocumento.NotaSpese;
            movimentiCentriDiCostoScollegatiEntity.DataRegistrazione = data;
            movimentiCentriDiCostoScollegatiEntity.DataCompetenza = data;
            movimentiCentriDiCostoScollegatiEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentiCentriDiCostoScollegatiEntity.Commento = "Movimento Analitico da Nota Spese";
            movimentiCentriDiCostoScollegatiEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe) && movimentiCentriDiCostoScollegatiEntity.NumerazioneDaAssegnare)
            {
                movimentiCentriDiCostoScollegatiEntity.Classe = ParametriAziendaTimeSheet.ClasseDefaultMovimentiComTimeSheet;

                if (!string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentiCentriDiCostoScollegatiEntity.TipoDocumento, movimentiCentriDiCostoScollegatiEntity.DataRegistrazione, movimentiCentriDiCostoScollegatiEntity.TipoFamiglia, movimentiCentriDiCostoScollegatiEntity.TipoRegistro, movimentiCentriDiCostoScollegatiEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentiCentriDiCostoScollegatiEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Copies quote rows into commessa rows, giving all of them the same causale and movement
        /// type. The competence date is taken from the head, so the head must be filled first.
        /// </summary>
        private void Prepare_Righe(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, List<Analitica.RigaMovimentoAnaliticoPreventivo> righeMovimento, Enum.TipoMovimentoAnalitico tipoMovimento, string codCausaleAnalitica)
        {
            foreach (Analitica.RigaMovimentoAnaliticoPreventivo riga in righeMovimento)
            {
                // Each row is added to the collection right after CreateRow, before its fields are
                // filled, so it is already part of the movement while the values are set.
                Analitica.RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.CreateRow();

                movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.Add(rigaMovimento);

                rigaMovimento.IdMovimentoAnalitico = movimentoCommessaScollegatoEntity.IdDocumento;
                rigaMovimento.CodCausaleAnalitica = codCausaleAnalitica;
                rigaMovimento.CodCommessa = riga.CodCommessa;
                rigaMovimento.CodSottocommessa = riga.CodSottocommessa;

                // A blank job code replaces both job and sub-job with the company defaults, even
                // when a sub-job was given.
                if (string.IsNullOrWhiteSpace(rigaMovimento.CodCommessa))
                {
                    rigaMovimento.CodCommessa = ParametriAziendaAnalitica.CodCommessaDefault;
                    rigaMovimento.CodSottocommessa = ParametriAziendaAnalitica.CodSottoCommessaDefault;
                }

                rigaMovimento.Ore = riga.Ore;
                rigaMovimento.Quantita = riga.Quantita;
                rigaMovimento.CodUnitaMisura = riga.CodUnitaMisura;
                rigaMovimento.CodLineaProdotto = riga.CodLineaProdotto;
                rigaMovimento.CodUnitaBusiness = riga.CodUnitaBusiness;

                // Product line and business unit fall back to the company defaults separately,
                // each only when it is blank.
                if (string.IsNullOrWhiteSpace(rigaMovimento.CodLineaProdotto))
                {
                    rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
                }

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodUnitaBusiness))
                {
                    rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
                }

                rigaMovimento.AnagraficaLavorazioni = riga.AnagraficaLavorazioni;
                rigaMovimento.CentroLavoro = riga.CentroLavoro;
                rigaMovimento.LavorazioneInterna = riga.LavorazioneInterna;
                rigaMovimento.LavorazioneEsterna = riga.LavorazioneEsterna;
                rigaMovimento.Macchina = riga.Macchina;
                rigaMovimento.Operaio = riga.Operaio;
                rigaMovimento.CostoUnitario = riga.CostoUnitario;
                rigaMovimento.Ruolo = riga.Ruolo;
                rigaMovimento.CostoVB = riga.CostoVB;
                rigaMovimento.RicavoVB = riga.RicavoVB;
                rigaMovimento.CodContoAnalitico = riga.CodContoAnalitico;
                rigaMovimento.Articolo = riga.Articolo;
                rigaMovimento.CategoriaMerceologica = riga.CategoriaMerceologica;
                rigaMovimento.CodUnitaMisura = riga.CodUnitaMisura;
                rigaMovimento.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                rigaMovimento.Commento = riga.Commento;
                rigaMovimento.DataCompetenza = movimentoCommessaScollegatoEntity.DataCompetenza;
                rigaMovimento.TipoMovimento = tipoMovimento;
            }
        }

        /// <summary>
        /// Overload that passes an empty causale, so the rows get no causale from this method.
        /// </summary>
        private void Prepare_Righe_Commessa_TimeSheet(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaEntity, System.Collections.Generic.List<TimeSheet.RigaTimeSheet> righeMovimento, string codOperaio)
        {
            Prepare_Righe_Commessa_TimeSheet(movimentoCommessaEntity, righeMovimento, codOperaio, string.Empty);
        }

        /// <summary>
        /// Turns timesheet rows into commessa cost rows for one worker. The worker code is written
        /// on every row, and competence comes from the head.
        /// </summary>
        protected virtual void Prepare_Righe_Commessa_TimeSheet(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, System.Collections.Generic.List<TimeSheet.RigaTimeSheet> righeMovimento, string codOperaio, string causaleAnalitica)
        {
            foreach (TimeSheet.RigaTimeSheet riga in righeMovimento)
            {
                Analitica.RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.CreateRow();

                movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.Add(rigaMovimento);

                rigaMovimento.IdMovimentoAnalitico = movimentoCommessaScollegatoEntity.IdDocumento;

                // The causale is written only when it is non-blank; otherwise this method does not
                // assign the row causale.
                if (!string.IsNullOrWhiteSpace(causaleAnalitica))
                {
                    rigaMovimento.CodCausaleAnalitica = causaleAnalitica;
                }

                rigaMovimento.CodCommessa = riga.Commessa;
                rigaMovimento.CodSottocommessa = riga.SottoCommessa;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodCommessa))
                {
                    rigaMovimento.CodCommessa = ParametriAziendaAnalitica.CodCommessaDefault;
                    rigaMovimento.CodSottocommessa = ParametriAziendaAnalitica.CodSottoCommessaDefault;
                }

                rigaMovimento.Ore = riga.Ore;
                rigaMovimento.Quantita = 1; //non rilevante, ma non può mai essere vuoto
                rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimento.CodUnitaBusiness = riga.UnitaBusiness;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodLineaProdotto))
                {
                    rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
                }

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodUnitaBusiness))
                {
                    rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
                }

                rigaMovimento.AnagraficaLavorazioni = riga.AnagraficaLavorazioni;
                rigaMovimento.LavorazioneInterna = riga.LavorazioneInterna;

                rigaMovimento.Operaio = codOperaio;
                rigaMovimento.CostoUnitario = riga.CostoUnitario;
                rigaMovimento.Ruolo = riga.Ruolo;
                rigaMovimento.CostoVB = riga.CostoVB;
                rigaMovimento.CodContoAnalitico = riga.ContoAnaliticoCommessa;

                rigaMovimento.DataCompetenza = movimentoCommessaScollegatoEntity.DataCompetenza;
                // The movement type is recomputed for every row with a personnel lookup, and gives
                // the same value as the head's.
                rigaMovimento.TipoMovimento = this.GetTipologiaMovimento(TipologiaDocumento.TimeSheet, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio);
                rigaMovimento.Commento = riga.Commento;
            }
        }

        private void Prepare_Righe_Commessa_NotaSpese(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaEntity, System.Collections.Generic.List<TimeSheet.RigaNotaSpesa> righeMovimento, string codOperaio)
        {
            Prepare_Righe_Commessa_NotaSpese(movimentoCommessaEntity, righeMovimento, codOperaio, string.Empty);
        }

        /// <summary>
        /// Builds expense-note rows: cost is ImportoVB, there are no hours and no unit cost, and
        /// the processing code is empty.
        /// </summary>
        protected virtual void Prepare_Righe_Commessa_NotaSpese(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, System.Collections.Generic.List<TimeSheet.RigaNotaSpesa> righeMovimento, string codOperaio, string causaleAnalitica)
        {
            foreach (TimeSheet.RigaNotaSpesa riga in righeMovimento)
            {
                Analitica.RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.CreateRow();

                movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.Add(rigaMovimento);

                rigaMovimento.IdMovimentoAnalitico = movimentoCommessaScollegatoEntity.IdDocumento;

                if (!string.IsNullOrWhiteSpace(causaleAnalitica))
                {
                    rigaMovimento.CodCausaleAnalitica = causaleAnalitica;
                }
               
                rigaMovimento.CodCommessa = riga.Commessa;
                rigaMovimento.CodSottocommessa = riga.SottoCommessa;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodCommessa))
                {
                    rigaMovimento.CodCommessa = ParametriAziendaAnalitica.CodCommessaDefault;
                    rigaMovimento.CodSottocommessa = ParametriAziendaAnalitica.CodSottoCommessaDefault;
                }

                rigaMovimento.Quantita = 1; //non rilevante, ma non può mai essere vuoto
                rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimento.CodUnitaBusiness = riga.UnitaBusiness;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodLineaProdotto))
                {
                    rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
                }

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodUnitaBusiness))
                {
                    rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
                }
                rigaMovimento.AnagraficaLavorazioni = string.Empty;
                rigaMovimento.Operaio = codOperaio;
                // The expense amount becomes the row cost directly.
                rigaMovimento.CostoVB = riga.ImportoVB;
                rigaMovimento.CodContoAnalitico = riga.ContoAnaliticoCommessa;

                rigaMovimento.DataCompetenza = movimentoCommessaScollegatoEntity.DataCompetenza;
                rigaMovimento.TipoMovimento = this.GetTipologiaMovimento(TipologiaDocumento.NotaSpese, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno, codOperaio);

            }
        }

        protected virtual void Prepare_Righe_CdC_TimeSheet(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, System.Collections.Generic.List<TimeSheet.RigaTimeSheet> righeMovimento, string codOperaio)
        {
            Prepare_Righe_CdC_TimeSheet(movimentiCentriDiCostoScollegatiEntity, righeMovimento, codOperaio, string.Empty);
        }

        /// <summary>
        /// Cost-centre rows from a timesheet. They carry hours, unit cost and role like the
        /// commessa version, but no movement type is set on them.
        /// </summary>
        protected virtual void Prepare_Righe_CdC_TimeSheet(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, System.Collections.Generic.List<TimeSheet.RigaTimeSheet> righeMovimento, string codOperaio, string causaleAnalitica)
        {
            foreach (TimeSheet.RigaTimeSheet riga in righeMovimento)
            {
                Analitica.RigaMovimentoAnaliticoCentroDiCosto rigaMovimento = movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.CreateRow();

                movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.Add(rigaMovimento);

                rigaMovimento.IdMovimentoAnalitico = movimentiCentriDiCostoScollegatiEntity.IdDocumento;

                if (!string.IsNullOrWhiteSpace(causaleAnalitica))
                {
                    rigaMovimento.CodCausaleAnalitica = causaleAnalitica;
                }

                rigaMovimento.CodiceCDC = riga.CentroDiCosto;
                rigaMovimento.SottoCDC = riga.SottoCentroDiCosto;

                // A blank cost centre replaces both centre and sub-centre with the company
                // defaults.
                if (string.IsNullOrWhiteSpace(rigaMovimento.CodiceCDC))
                {
                    rigaMovimento.CodiceCDC = ParametriAziendaAnalitica.CodCDCDefault;
                    rigaMovimento.SottoCDC = ParametriAziendaAnalitica.CodSottoCdcDefault;
                }

                rigaMovimento.Ore = riga.Ore;
                rigaMovimento.Quantita = 1; //non rilevante, ma non può mai essere vuoto
                rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimento.CodUnitaBusiness = riga.UnitaBusiness;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodLineaProdotto))
                {
                    rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
                }

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodUnitaBusiness))
                {
                    rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
                }
                
                rigaMovimento.AnagraficaLavorazioni = string.Empty;
                rigaMovimento.LavorazioneInterna = riga.LavorazioneInterna;

                rigaMovimento.Operaio = codOperaio;
                rigaMovimento.CostoUnitario = riga.CostoUnitario;
                rigaMovimento.Ruolo = riga.Ruolo;
                rigaMovimento.CostoVB = riga.CostoVB;
                rigaMovimento.CodContoAnalitico = riga.ContoAnaliticoCdc;

                rigaMovimento.DataCompetenza = movimentiCentriDiCostoScollegatiEntity.DataCompetenza;
            }
        }

        protected virtual void Prepare_Righe_CdC_NotaSpese(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, System.Collections.Generic.List<TimeSheet.RigaNotaSpesa> righeMovimento, string codOperaio)
        {
            Prepare_Righe_CdC_NotaSpese(movimentiCentriDiCostoScollegatiEntity, righeMovimento, codOperaio, string.Empty);
        }

        /// <summary>
        /// Cost-centre rows from an expense note: the cost is ImportoVB, and the account is the
        /// cost-centre account of the expense row.
        /// </summary>
        protected virtual void Prepare_Righe_CdC_NotaSpese(Analitica.MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, System.Collections.Generic.List<TimeSheet.RigaNotaSpesa> righeMovimento, string codOperaio, string causaleAnalitica)
        {
            foreach (TimeSheet.RigaNotaSpesa riga in righeMovimento)
            {
                Analitica.RigaMovimentoAnaliticoCentroDiCosto rigaMovimento = movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.CreateRow();

                movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.Add(rigaMovimento);

                rigaMovimento.IdMovimentoAnalitico = movimentiCentriDiCostoScollegatiEntity.IdDocumento;

                if (!string.IsNullOrWhiteSpace(causaleAnalitica))
                {
                    rigaMovimento.CodCausaleAnalitica = causaleAnalitica;
                }

                rigaMovimento.CodiceCDC = riga.CentroDiCosto;
                rigaMovimento.SottoCDC = riga.SottoCentroDiCosto;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodiceCDC))
                {
                    rigaMovimento.CodiceCDC = ParametriAziendaAnalitica.CodCDCDefault;
                    rigaMovimento.SottoCDC = ParametriAziendaAnalitica.CodSottoCdcDefault;
                }

                rigaMovimento.Quantita = 1; //non rilevante, ma non può mai essere vuoto
                rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
                rigaMovimento.CodUnitaBusiness = riga.UnitaBusiness;

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodLineaProdotto))
                {
                    rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
                }

                if (string.IsNullOrWhiteSpace(rigaMovimento.CodUnitaBusiness))
                {
                    rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
                }
                rigaMovimento.AnagraficaLavorazioni = string.Empty;
                rigaMovimento.Operaio = codOperaio;
                rigaMovimento.CostoVB = riga.ImportoVB;
                rigaMovimento.CodContoAnalitico = riga.ContoAnaliticoCentroDiCosto;
                rigaMovimento.DataCompetenza = movimentiCentriDiCostoScollegatiEntity.DataCompetenza;
            }
        }

        /// <summary>
        /// Builds the single row of a production progress movement, numbered 1 for both IdRiga and
        /// NrRiga. The phase code from the order row drives the lookups, and the cost depends on
        /// the movement type. The row is added to the movement only at the end, after its analytic
        /// account is resolved.
        /// </summary>
        private void Prepare_Riga(Analitica.MovimentoCommessaScollegatoEntity movimentoCommessaScollegatoEntity, Produzione.AvanzamentoFasiEntity avanzamentoFasiEntity, Produzione.RigaFaseOrdineProduzione rigaFaseOrdineProduzione, Produzione.OrdineProduzioneEntity ordineProduzioneEntity, Enum.TipoMovimentoAnalitico tipoMovimentoAnalitico)
        {
            Analitica.RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.CreateRow();
            rigaMovimento.IdMovimentoAnalitico = movimentoCommessaScollegatoEntity.IdDocumento;
            rigaMovimento.IdRiga = 1;
            rigaMovimento.NrRiga = 1;

            rigaMovimento.AnagraficaLavorazioni = rigaFaseOrdineProduzione.CodiceFase;
            rigaMovimento.CodCausaleAnalitica = movimentoCommessaScollegatoEntity.CodCausale;

            rigaMovimento.CodCommessa = ordineProduzioneEntity.Commessa;
            rigaMovimento.CodSottocommessa = ordineProduzioneEntity.SottoCommessa;

            if (string.IsNullOrWhiteSpace(rigaMovimento.CodCommessa))
            {
                rigaMovimento.CodCommessa = ParametriAziendaAnalitica.CodCommessaDefault;
                rigaMovimento.CodSottocommessa = ParametriAziendaAnalitica.CodSottoCommessaDefault;
            }

            rigaMovimento.Ore = avanzamentoFasiEntity.TempoLavorazione;
            rigaMovimento.Quantita = avanzamentoFasiEntity.Qta;
            rigaMovimento.CodUnitaMisura = rigaFaseOrdineProduzione.UnitaMisura;

            // Unlike the other row builders, product line and business unit come straight from the
            // company parameters, and only when the matching feature is enabled.
            if (ParametriAziendaAnalitica.GestisciLineaProdotto)
            {
                rigaMovimento.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
            }

            if (ParametriAziendaAnalitica.GestisciUnitaBusiness)
            {
                rigaMovimento.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
            }

            Anagrafiche.AnagraficaFasiInterne anagraficaFasiInterne = null;

            // Movement types outside the three cases below leave the cost, unit cost and
            // processing fields unset.
            switch (tipoMovimentoAnalitico)
            {

                case Enum.TipoMovimentoAnalitico.LavorazioneInterna:

                    anagraficaFasiInterne = Anagrafiche.AlbeTorAnagrafica.GetAnagraficaFasiInterne(base.AlbeTor, rigaMovimento.AnagraficaLavorazioni);

                    rigaMovimento.CentroLavoro = avanzamentoFasiEntity.CodCentro;
                    // Internal phases use the internal processing code and cost flag; any other
                    // TipoRiga uses the set-up ones.
                    rigaMovimento.LavorazioneInterna = rigaFaseOrdineProduzione.TipoRiga == Enum.TipoFaseProduzione.Interna ? anagraficaFasiInterne.LavorazioneInterna : anagraficaFasiInterne.LavorazioneInternaAttrezzaggio;
                    rigaMovimento.Macchina = avanzamentoFasiEntity.CodMacchina;
                    Tabelle.Macchinario macchina = Tabelle.AlbeTorTabelle.GetMacchinario(base.AlbeTor, avanzamentoFasiEntity.CodMacchina);
                    rigaMovimento.CostoUnitario = macchina.CostoLavorazione;

                    // CostoUnitario stays the machine's processing cost even for set-up phases,
                    // whose CostoVB uses the set-up cost instead.
                    bool costiOrari = rigaFaseOrdineProduzione.TipoRiga == Enum.TipoFaseProduzione.Interna ? anagraficaFasiInterne.CostiOrari : anagraficaFasiInterne.CostiOrariAttrezzaggio;

                    decimal costi = rigaFaseOrdineProduzione.TipoRiga == Enum.TipoFaseProduzione.Interna ? macchina.CostoLavorazione : macchina.CostoAttrezzaggio;

                    // When costs are hourly, the cost is scaled by TempoLavorazione / 3600, so a
                    // cost of 40 with 5400 gives 40 * 1.5 = 60. Otherwise the cost is taken as a
                    // flat amount.
                    if (costiOrari)
                    {
                        rigaMovimento.CostoVB = costi * ((decimal)avanzamentoFasiEntity.TempoLavorazione / 3600);
                    }
                    else
                    {
                        rigaMovimento.CostoVB = costi;
                    }

                    break;

                case Enum.TipoMovimentoAnalitico.Manodopera:
                case Enum.TipoMovimentoAnalitico.RimanenzaCostoManodopera:

                    anagraficaFasiInterne = Anagrafiche.AlbeTorAnagrafica.GetAnagraficaFasiInterne(base.AlbeTor, rigaMovimento.AnagraficaLavorazioni);

                    rigaMovimento.CentroLavoro = avanzamentoFasiEntity.CodCentro;
                    rigaMovimento.LavorazioneInterna = rigaFaseOrdineProduzione.TipoRiga == Enum.TipoFaseProduzione.Interna ? anagraficaFasiInterne.LavorazioneInterna : anagraficaFasiInterne.LavorazioneInternaAttrezzaggio;
                    rigaMovimento.Operaio = avanzamentoFasiEntity.CodOperaio;
                    Anagrafiche.Personale personale = Anagrafiche.AlbeTorAnagrafica.GetPersonale(base.AlbeTor, avanzamentoFasiEntity.CodOperaio);
                    rigaMovimento.CostoUnitario = personale.CostoManodopera;
                    rigaMovimento.Ruolo = personale.Ruolo;

                    bool costoOrarioPersonale = rigaFaseOrdineProduzione.TipoRiga == Enum.TipoFaseProduzione.Interna ? anagraficaFasiInterne.CostiOrari : anagraficaFasiInterne.CostiOrariAttrezzaggio;

                    if (costoOrarioPersonale)
                    {
                        // Labour is scaled the same way: a cost of 30 with 1800 gives 30 * 0.5 =
                        // 15.
                        rigaMovimento.CostoVB = personale.CostoManodopera * ((decimal)avanzamentoFasiEntity.TempoLavorazione / 3600);
                    }
                    else
                    {
                        rigaMovimento.CostoVB = personale.CostoManodopera;
                    }

                    break;

                case Enum.TipoMovimentoAnalitico.LavorazioneEsterna:

                    Anagrafiche.AnagraficaFasi anagraficaFasi = Anagrafiche.AlbeTorAnagrafica.GetAnagraficaFasi(base.AlbeTor, rigaMovimento.AnagraficaLavorazioni);

                    // External processing is priced by quantity, so a unit cost of 2.50 times 8
                    // units gives 20.
                    rigaMovimento.CostoVB = rigaFaseOrdineProduzione.CostoUnitario * avanzamentoFasiEntity.Qta;
                    rigaMovimento.LavorazioneEsterna = anagraficaFasi.LavorazioneEsterna;
                    rigaMovimento.CostoUnitario = rigaFaseOrdineProduzione.CostoUnitario;

                    break;
            }

            // The analytic account is resolved from the centre, the external or internal
            // processing code depending on the type, the phase, machine, worker and role, with a
            // Costo allocation.
            var contoAnalitico = GetContoAnalitico(rigaMovimento.CentroLavoro, tipoMovimentoAnalitico == Enum.TipoMovimentoAnalitico.LavorazioneEsterna ? rigaMovimento.LavorazioneEsterna : rigaMovimento.LavorazioneInterna, tipoMovimentoAnalitico, rigaMovimento.AnagraficaLavorazioni, rigaMovimento.Macchina, rigaMovimento.Operaio, rigaMovimento.Ruolo, TipoRipartoAnalitico.Costo);
            rigaMovimento.CodContoAnalitico = contoAnalitico.Conto;

            rigaMovimento.DataCompetenza = movimentoCommessaScollegatoEntity.DataCompetenza;
            rigaMovimento.TipoMovimento = tipoMovimentoAnalitico;

            movimentoCommessaScollegatoEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
        }

        #region Metodi Privati

        /// <summary>
        /// Copies a stored head into a linked commessa entity, whose id is always the stored
        /// IdMovCommessa. The stored dates are used only for a manual movement with a non-null
        /// stored date; otherwise the document dates passed in are used. costi redirects the link
        /// to the production order and bumps the number by one.
        /// </summary>
        private void Prepare_Testa(Analitica.MovimentoAnaliticoCommessaEntity movimentoAnaliticoCommessaEntity, TestaMovimentoAnaliticoComCollegatoEntity testa, int idDoc, DateTime dataRegistrazione, DateTime dataCompetenza, TipologiaDocumento tipoDocumento, string classeDefaultMovimentoCom, bool costi = false, TipoRegistro tipoRegistro = TipoRegistro.Nessuno)
        {
            movimentoAnaliticoCommessaEntity.IdDocumento = testa.IdMovCommessa;

            // An accounting-entry head tied to a PFEBill document keeps its link to the stored
            // entry. Every other case links to the document passed in, or to the production order
            // when costi is set.
            if (testa.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || testa.TipoDocumento == TipologiaDocumento.PrimaNotaIva)
            {
                if (tipoDocumento == TipologiaDocumento.PFEBill)
                {
                    movimentoAnaliticoCommessaEntity.IdDocCollegato = testa.IdDoc;
                    movimentoAnaliticoCommessaEntity.TipoDocumentoCollegato = testa.TipoDocumento;
                }
                else
                {
                    movimentoAnaliticoCommessaEntity.IdDocCollegato = costi ? movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione : idDoc;
                    movimentoAnaliticoCommessaEntity.TipoDocumentoCollegato = costi ? TipologiaDocumento.OrdineProduzione : tipoDocumento;
                }
            }
            else
            {
                movimentoAnaliticoCommessaEntity.IdDocCollegato = costi ? movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione : idDoc;
                movimentoAnaliticoCommessaEntity.TipoDocumentoCollegato = costi ? TipologiaDocumento.OrdineProduzione : tipoDocumento;
            }

            // IsNullDate treats the stored date as missing, and the passed date is used instead.
            if (EstroAF.DBHelper.IsNullDate(testa.DataRegistrazione))
            {
                movimentoAnaliticoCommessaEntity.DataRegistrazione = dataRegistrazione;
            }
            else
            {
                if (testa.MovimentoManuale)
                {
                    movimentoAnaliticoCommessaEntity.DataRegistrazione = testa.DataRegistrazione;
                }
                else
                {
                    movimentoAnaliticoCommessaEntity.DataRegistrazione = dataRegistrazione;
                }
            }

            if (EstroAF.DBHelper.IsNullDate(testa.DataCompetenza))
            {
                movimentoAnaliticoCommessaEntity.DataCompetenza = dataCompetenza;
            }
            else
            {
                if (testa.MovimentoManuale)
                {
                    movimentoAnaliticoCommessaEntity.DataCompetenza = testa.DataCompetenza;
                }
                else
                {
                    movimentoAnaliticoCommessaEntity.DataCompetenza = dataCompetenza;
                }
            }

            movimentoAnaliticoCommessaEntity.TipoRipartizione = testa.TipoRipartizione;
            movimentoAnaliticoCommessaEntity.Commento = testa.Commento;
            // The movement type is derived from the document type, register and stored allocation,
            // not copied from the stored head.
            movimentoAnaliticoCommessaEntity.TipologiaMovimento = GetTipologiaMovimento(tipoDocumento, tipoRegistro, testa.TipoRipartizione);
            movimentoAnaliticoCommessaEntity.MovimentoManuale = testa.MovimentoManuale;

            movimentoAnaliticoCommessaEntity.CodCausale = testa.CodCausale;
            // Unlike the standalone heads, the class here is set whenever numbering is still
            // needed, even if the entity already has one.
            if (movimentoAnaliticoCommessaEntity.NumerazioneDaAssegnare)
            {
                if (string.IsNullOrWhiteSpace(classeDefaultMovimentoCom))
                {
                    movimentoAnaliticoCommessaEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCom;
                }
                else
                {
                    movimentoAnaliticoCommessaEntity.Classe = classeDefaultMovimentoCom;
                }

                if (!string.IsNullOrWhiteSpace(movimentoAnaliticoCommessaEntity.Classe))
                {
                    NumerazioneDocumento contaNumeri = AlbeTorCommon.GetNumerazioneDocumento(base.AlbeTor, movimentoAnaliticoCommessaEntity.TipoDocumento, movimentoAnaliticoCommessaEntity.DataRegistrazione, movimentoAnaliticoCommessaEntity.TipoFamiglia, movimentoAnaliticoCommessaEntity.TipoRegistro, movimentoAnaliticoCommessaEntity.Classe);

                    if (contaNumeri.IsValid)
                    {
                        movimentoAnaliticoCommessaEntity.NumeroRegistrazione = contaNumeri.UltimoNumero;
                    }

                    // The cost movement takes the number after the main one: with UltimoNumero 41
                    // it gets 42.
                    if (costi)
                    {
                        movimentoAnaliticoCommessaEntity.NumeroRegistrazione = movimentoAnaliticoCommessaEntity.NumeroRegistrazione + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a document type to a movement type. PFEBill with register Omaggio or Nessuno and a
        /// Costo allocation gives Riparto, and any other PFEBill gives Rimanenza. Production orders
        /// give Rimanenza. Timesheets and expense notes give RimanenzaCostoManodopera for Esterno
        /// staff and Manodopera otherwise, unknown workers included. Any other document type gives
        /// Default.
        /// </summary>
        private Enum.TipoMovimentoAnalitico GetTipologiaMovimento(TipologiaDocumento tipoDocumento, TipoRegistro tipoRegistro = TipoRegistro.Nessuno, TipoRipartoAnalitico tipoRipartoCausale = TipoRipartoAnalitico.Nessuno, string codOperaio = "")
        {

            switch (tipoDocumento)
            {
                case TipologiaDocumento.PFEBill:
                    if (tipoRegistro == TipoRegistro.Omaggio || tipoRegistro == TipoRegistro.Nessuno)
                    {
                        if (tipoRipartoCausale == TipoRipartoAnalitico.Costo)
                        {
                            return Enum.TipoMovimentoAnalitico.Riparto;
                        }
                    }

                    return Enum.TipoMovimentoAnalitico.Rimanenza;

                case TipologiaDocumento.OrdineProduzione:

                    return Enum.TipoMovimentoAnalitico.Rimanenza;

                case TipologiaDocumento.NotaSpese:
                case TipologiaDocumento.TimeSheet:

                    Anagrafiche.Personale personale = Anagrafiche.AlbeTorAnagrafica.GetPersonale(base.AlbeTor, codOperaio);

                    if (personale.IsValid)
                    {
                        switch (personale.TipoPersonale)
                        {
                            case Enum.TipoPersonale.Interno:
                                return Enum.TipoMovimentoAnalitico.Manodopera;

                            case Enum.TipoPersonale.Esterno:
                                return Enum.TipoMovimentoAnalitico.RimanenzaCostoManodopera;

                            default:
                                return Enum.TipoMovimentoAnalitico.Manodopera;
                        }
                    }
                    else
                    {
                        return Enum.TipoMovimentoAnalitico.Manodopera;
                    }

                default:

                    return Enum.TipoMovimentoAnalitico.Default;
            }
        }

        /// <summary>
        /// Copies every stored row one-to-one into the linked entity and points each copy at the
        /// entity's IdDocumento. The causale and movement type are kept as stored.
        /// </summary>
        private void Prepare_Righe(Analitica.MovimentoAnaliticoCommessaEntity movimentoAnaliticoCommessaEntity, EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> righeMovimentoAnaliticoComCollegato)
        {

            foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in righeMovimentoAnaliticoComCollegato)
            {
                Analitica.RigaMovimentoAnaliticoCommessa r = movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.CreateRow();
                r.Articolo = riga.Articolo;
                r.CategoriaMerceologica = riga.CategoriaMerceologica;
                r.CodCommessa = riga.CodCommessa;
                r.CodContoAnalitico = riga.ContoAnalitico;
                r.CodLineaProdotto = riga.CodLineaProdotto;
                r.CodSottocommessa = riga.CodSottoCommessa;
                r.CodUnitaBusiness = riga.CodUnitaBusiness;
                r.CodUnitaMisura = riga.CodUnitaMisura;
                r.Commento = riga.Commento;
                r.CostoUnitario = riga.CostoUnitario;
                r.CostoVB = riga.CostoVB;
                r.IdMovimentoAnalitico = movimentoAnaliticoCommessaEntity.IdDocumento;
                r.LavorazioneEsterna = riga.LavorazioneEsterna;
                r.LavorazioneInterna = riga.LavorazioneInterna;
                r.LinkIdRigaPrimaNota = riga.LinkIdRigaPrimaNota;
                r.Macchina = riga.Macchina;
                r.NrRiga = riga.NrRiga;
                r.Operaio = riga.Operaio;
                r.Ore = riga.Ore;
                r.Quantita = riga.Quantita;
                r.RicavoVB = riga.RicavoVB;
                r.Ruolo = riga.Ruolo;
                r.LinkIdRiga = riga.LinkIdRiga;
                r.DataCompetenza = riga.DataCompetenza;
                r.CodCausaleAnalitica = riga.CausaleAnalitica;
                r.TipoMovimento = riga.TipoMovimento;

                movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.Add(r);
            }
        }

        /// <summary>
        /// Reports whether the production order has any row with TipoRiga 5, the same row type
        /// GetRigheCostiMovimentoAnalitico reads cost rows from.
        /// </summary>
        private bool EsistonoCostiInOrdineProduzione(int idDoc)
        {
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            string commandText = @"SELECT IdDoc FROM PRDDocRighe WHERE IdDoc = @IdDoc AND TipoRiga = 5";

            System.Data.DataTable dataTable = new System.Data.DataTable();

            EstroAF.DataParameter parameter = new EstroAF.DataParameter("IdDoc", EstroAF.DataType.Int, idDoc);

            db.ExecuteRead(dataTable, commandText, parameter);

            return dataTable.Rows.Count > 0;
        }

        /// <summary>
        /// Ids of production order rows with TipoRiga 2 or 3 and a Provenienza other than 6. The
        /// MateriePrimeSemilavoratiCosti mode keeps only warehouse rows linked to them.
        /// </summary>
        private List<int> ElencoRigheMPSLOrdineProduzione(int idDoc)
        {
            List<int> lista = new System.Collections.Generic.List<int>();

            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            System.Data.DataTable dataTable = new System.Data.DataTable();
            string commandText = @"SELECT IdRiga FROM PRDDocRighe WHERE IdDoc = @IdDoc AND TipoRiga IN (2,3) AND Provenienza <> 6";
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("IdDoc", EstroAF.DataType.Int, idDoc);

            db.ExecuteRead(dataTable, commandText, parameter);

            foreach (System.Data.DataRow dr in dataTable.Rows)
                lista.Add(EstroAF.DataTableHelper.GetField<int>(dr, "IdRiga"));


            return lista;
        }

        /// <summary>
        /// Reads the order's analytic valuation mode.
        /// </summary>
        private Enum.TipoValorizzazioneAnalitica GetTipoValorizzazioneAnalitica(int idDoc)
        {
            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dataTable = new System.Data.DataTable();
            string commandText = @"SELECT TipoValorizzazioneAnalitica FROM PRDDocTeste WHERE IdDoc = @IdDoc";
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("IdDoc", EstroAF.DataType.Int, idDoc);
            db.ExecuteRead(dataTable, commandText, parameter);

            // An order that is not found counts as MateriePrimeCosti.
            Enum.TipoValorizzazioneAnalitica tipoValorizzazioneAnalitica = Enum.TipoValorizzazioneAnalitica.MateriePrimeCosti;
            if (dataTable.Rows.Count > 0)
                tipoValorizzazioneAnalitica = EstroAF.DataTableHelper.GetField<Enum.TipoValorizzazioneAnalitica>(dataTable.Rows[0], "TipoValorizzazioneAnalitica");

            return tipoValorizzazioneAnalitica;
        }

        /// <summary>
        /// Ids of order rows with TipoRiga 2, which the ListaElementaryLavorazioni mode excludes.
        /// </summary>
        private List<int> ElencoRigheSemilavorati(int idDoc)
        {
            List<int> lista = new System.Collections.Generic.List<int>();

            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            System.Data.DataTable dataTable = new System.Data.DataTable();
            string commandText = @"SELECT IdRiga FROM PRDDocRighe WHERE IdDoc = @IdDoc AND TipoRiga = 2";
            EstroAF.DataParameter parameter = new EstroAF.DataParameter("IdDoc", EstroAF.DataType.Int, idDoc);

            db.ExecuteRead(dataTable, commandText, parameter);

            foreach (System.Data.DataRow dr in dataTable.Rows)
                lista.Add(EstroAF.DataTableHelper.GetField<int>(dr, "IdRiga"));

            return lista;
        }

        /// <summary>
        /// Builds cost rows straight from the order's TipoRiga 5 rows. Cost is unit cost times
        /// quantity, so 4.00 * 3 gives 12.00; the account is the article's default purchase
        /// commessa account; competence is the order's registration date. Only articles found in
        /// the article master appear. ROW_NUMBER is partitioned by IdRiga, so each row gets NrRiga
        /// 1 unless an IdRiga repeats.
        /// </summary>
        private List<RigaMovimentoAnaliticoComCollegatoEntity> GetRigheCostiMovimentoAnalitico(int idDoc)
        {

            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();

            string commandText = @"SELECT R.CodArt, T.CodCommessa, T.CodSottocommessa,  A.CodContoANAAcqComDefault AS CodContoAnalitico, 
                                  A.CodLineaProdotto, R.CodUnMis AS CodUnitaMisura, R.CostoUnitario, R.CostoUnitario * R.Qta AS CostoVB,
	                              ROW_NUMBER() OVER(PARTITION BY R.IdRiga ORDER BY R.IdRiga) AS NrRiga, R.Qta, R.IdRiga AS LinkIdRiga,
	                              T.DataRegistrazione AS DataCompetenza, T.CodCausaleAnaCom  AS CodCausaleAnalitica
                            FROM PRDDocTeste T
                            INNER JOIN PRDDocRighe R
	                            ON T.IdDoc = R.IdDoc
                            INNER JOIN MAGAnagraficaArticoli A
	                            ON R.CodArt = A.CodArt
                            WHERE R.IdDoc = @IdDoc AND R.TipoRiga = 5";

            return db.ExecuteRead<List<RigaMovimentoAnaliticoComCollegatoEntity>>(commandText, new EstroAF.DataParameter("IdDoc", EstroAF.DataType.Int, idDoc));

        }

        /// <summary>
        /// Chooses which stored rows go into a warehouse movement linked to a production order. A
        /// detailed movement either rebuilds cost rows from the order (costi) or keeps the rows
        /// linked to warehouse rows with a Negativo availability flag, filtered by the order's
        /// valuation mode. A non-detailed movement keeps only the rows linked to the first Positivo
        /// warehouse row.
        /// </summary>
        private void Prepare_Righe(Analitica.MovimentoAnaliticoCommessaEntity movimentoAnaliticoCommessaEntity, EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> righeMovimentoAnaliticoComCollegato, List<Magazzino.RigaDocumento> righeMovimentoMagazzino, TipologiaDocumento tipoDocumento, bool costi = false)
        {

            EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> righeDaConsiderare = new EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>();

            if (movimentoAnaliticoCommessaEntity.MovimentoAnaliticoDettagliato)
            {

                if (costi) //movimento analitico costi
                {
                    // The existing rows are cleared so that regenerating replaces them instead of
                    // appending to them.
                    movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.Clear();

                    List<RigaMovimentoAnaliticoComCollegatoEntity> righeCostiMovimentoAnalitico = GetRigheCostiMovimentoAnalitico(movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione);

                    foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in righeCostiMovimentoAnalitico)
                    {
                        Analitica.RigaMovimentoAnaliticoCommessa r = movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.CreateRow();
                        r.Articolo = riga.Articolo;
                        r.CodCommessa = riga.CodCommessa;
                        r.CodSottocommessa = riga.CodSottoCommessa;
                        r.CodContoAnalitico = riga.ContoAnalitico;
                        r.CodLineaProdotto = riga.CodLineaProdotto;
                        r.CodUnitaMisura = riga.CodUnitaMisura;
                        r.CostoUnitario = riga.CostoUnitario;
                        r.CostoVB = riga.CostoVB;
                        r.IdMovimentoAnalitico = movimentoAnaliticoCommessaEntity.IdDocumento;

                        r.NrRiga = riga.NrRiga;
                        r.Quantita = riga.Quantita;
                        r.LinkIdRiga = riga.LinkIdRiga;
                        r.DataCompetenza = riga.DataCompetenza;
                        r.CodCausaleAnalitica = riga.CausaleAnalitica;
                        r.TipoMovimento = riga.TipoMovimento;


                        movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.Add(r);
                    }
                }
                else //movimento analitico o istruttoria
                {

                    IEnumerable<Magazzino.RigaDocumento> righeMPOElencoLavorazioni;

                    Enum.TipoValorizzazioneAnalitica tipoValorizzazioneAnalitica = GetTipoValorizzazioneAnalitica(movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione);

                    // MateriePrimeSemilavoratiCosti keeps Negativo rows linked to the order rows
                    // listed by ElencoRigheMPSLOrdineProduzione. ListaElementaryLavorazioni keeps
                    // Negativo rows not linked to TipoRiga 2 order rows. Any other mode keeps
                    // every Negativo row.
                    if (tipoValorizzazioneAnalitica == Enum.TipoValorizzazioneAnalitica.MateriePrimeSemilavoratiCosti)
                    {
                        List<int> listIdRigaMPSL = ElencoRigheMPSLOrdineProduzione(movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione);
                        righeMPOElencoLavorazioni = righeMovimentoMagazzino.Where(a => a.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo && listIdRigaMPSL.Contains(a.IdRigaDocumentoCollegato));
                    }
                    else
                    {
                        if (tipoValorizzazioneAnalitica == Enum.TipoValorizzazioneAnalitica.ListaElementaryLavorazioni)
                        {
                            List<int> listIdRigaSemilavorati = ElencoRigheSemilavorati(movimentoAnaliticoCommessaEntity.IdDocOrdineProduzione);
                            righeMPOElencoLavorazioni = righeMovimentoMagazzino.Where(a => a.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo && !listIdRigaSemilavorati.Contains(a.IdRigaDocumentoCollegato));
                        }
                        else
                        {
                            righeMPOElencoLavorazioni = righeMovimentoMagazzino.Where(a => a.Causale1_FlagQtaDisponibile == Enum.Segno.Negativo);
                        }
                    }

                    foreach (Magazzino.RigaDocumento rigaMPSL in righeMPOElencoLavorazioni)
                    {
                        // For each warehouse row only the first stored row with a matching
                        // LinkIdRiga is taken, and warehouse rows without a stored analytic row
                        // are skipped.
                        RigaMovimentoAnaliticoComCollegatoEntity rigaScelta = righeMovimentoAnaliticoComCollegato.FirstOrDefault(a => a.LinkIdRiga == rigaMPSL.IdRiga);
                        if (rigaScelta != null)
                        {
                            righeDaConsiderare.Add(rigaScelta);
                        }
                    }
                }

            }
            else
            {
                // First throws InvalidOperationException when no warehouse row has a Positivo
                // flag.
                Magazzino.RigaDocumento prodottoFinito = righeMovimentoMagazzino.First(a => a.Causale1_FlagQtaDisponibile == Enum.Segno.Positivo);
                righeDaConsiderare = new EstroAF.ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>(righeMovimentoAnaliticoComCollegato.Where(a => a.LinkIdRiga == prodottoFinito.IdRiga));
            }

            foreach (RigaMovimentoAnaliticoComCollegatoEntity riga in righeDaConsiderare)
            {
                Analitica.RigaMovimentoAnaliticoCommessa r = movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.CreateRow();
                r.Articolo = riga.Articolo;
                r.CategoriaMerceologica = riga.CategoriaMerceologica;
                r.CodCommessa = riga.CodCommessa;
                r.CodContoAnalitico = riga.ContoAnalitico;
                r.CodLineaProdotto = riga.CodLineaProdotto;
                r.CodSottocommessa = riga.CodSottoCommessa;
                r.CodUnitaBusiness = riga.CodUnitaBusiness;
                r.CodUnitaMisura = riga.CodUnitaMisura;
                r.Commento = riga.Commento;
                r.CostoUnitario = riga.CostoUnitario;
                r.CostoVB = riga.CostoVB;
                r.IdMovimentoAnalitico = movimentoAnaliticoCommessaEntity.IdDocumento;
                r.LavorazioneEsterna = riga.LavorazioneEsterna;
                r.LavorazioneInterna = riga.LavorazioneInterna;
                r.LinkIdRigaPrimaNota = riga.LinkIdRigaPrimaNota;
                r.Macchina = riga.Macchina;
                r.NrRiga = riga.NrRiga;
                r.Operaio = riga.Operaio;
                r.Ore = riga.Ore;
                r.Quantita = riga.Quantita;
                r.RicavoVB = riga.RicavoVB;
                r.Ruolo = riga.Ruolo;
                r.LinkIdRiga = riga.LinkIdRiga;
                r.DataCompetenza = riga.DataCompetenza;
                r.CodCausaleAnalitica = riga.CausaleAnalitica;
                // No register or allocation is passed, so OrdineProduzione and PFEBill documents
                // get Rimanenza, while most other document types get Default.
                r.TipoMovimento = this.GetTipologiaMovimento(tipoDocumento, TipoRegistro.Nessuno, TipoRipartoAnalitico.Nessuno);

                movimentoAnaliticoCommessaEntity.RigheMovimentoAnalitico.Add(r);
            }
        }

        #endregion Metodi Privati

        #endregion Metodi Privati

        /// <summary>
        /// Reports whether any movement head already exists for the linked document.
        /// </summary>
        public bool CheckMovimentiGenerati(int idDocumentoCollegato, TipologiaDocumento tipoDocumentoCollegato, TipoMovimentazioneAnalitica tipoMovAnalitica)
        {
            // CDC reads IdMovCdc from ANAMovCdcTesta; every other kind reads IdMovCommessa from
            // ANAMovCommessaTeste.
            string commandText = string.Format("SELECT {0} FROM {1} WHERE IdDoc = @IdDoc and TipoDocumento = @TipoDocumento", tipoMovAnalitica == Enum.TipoMovimentazioneAnalitica.CDC ? "IdMovCdc" : "IdMovCommessa", tipoMovAnalitica == Enum.TipoMovimentazioneAnalitica.CDC ? "ANAMovCdcTesta" : "ANAMovCommessaTeste");

            EstroAF.DataParameters parameters = new EstroAF.DataParameters();

            parameters.Add(new EstroAF.DataParameter("@IdDoc", EstroAF.DataType.Int, idDocumentoCollegato));
            parameters.Add(new EstroAF.DataParameter("@TipoDocumento", EstroAF.DataType.Int, tipoDocumentoCollegato));

            EstroAF.DataDB db = EstroAF.DataDBFactory.DBCreate();
            System.Data.DataTable dataTable = new System.Data.DataTable();

            db.ExecuteRead(dataTable, commandText, parameters);

            return dataTable.Rows.Count > 0;
        }

        #region Private Helper methods
        /// <summary>
        /// Takes the class from the accounting property's own setting, then passes it to the
        /// overload below, so a blank value falls through to the family lookup there.
        /// </summary>
        private string GetClasseDefaultMovimentoCom(Enum.TipoFamigliaDocumento tipoFamiglia, string proprieta)
        {
            string classeDefaultMovimentiCom = AlbeTorCommon.GetProprietaDocumentoContabile(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;

            return GetClasseDefaultMovimentoCom(tipoFamiglia, classeDefaultMovimentiCom, proprieta);
        }

        /// <summary>
        /// Returns the given class when it is non-blank. Otherwise the class is read from the
        /// property of the matching family: sales for CicloAttivo and Parcelle, purchase for
        /// CicloPassivo, and accounting for Contabile and any other family.
        /// </summary>
        private string GetClasseDefaultMovimentoCom(Enum.TipoFamigliaDocumento tipoFamiglia, string classeDefaultMovimentiCom, string proprieta, Enum.TipoFamigliaDocumento tipoFamigliaDocumentoCollegato = Enum.TipoFamigliaDocumento.Nessuno)
        {
            if (string.IsNullOrWhiteSpace(classeDefaultMovimentiCom))
            {

                switch (tipoFamiglia)
                {
                    case Enum.TipoFamigliaDocumento.CicloAttivo:
                    case Enum.TipoFamigliaDocumento.Parcelle:
                        return AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;

                    case Enum.TipoFamigliaDocumento.CicloPassivo:
                        return AlbeTorCommon.GetProprietaDocumentoAcquisto(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;

                    // Warehouse documents borrow the class of the linked document's family. An
                    // empty string is returned when there is no property, or when the linked
                    // family is neither sales nor purchase.
                    case Enum.TipoFamigliaDocumento.Magazzino:
                        if (!string.IsNullOrWhiteSpace(proprieta))
                        {
                            switch (tipoFamigliaDocumentoCollegato)
                            {
                                case Enum.TipoFamigliaDocumento.CicloAttivo:
                                case Enum.TipoFamigliaDocumento.Parcelle:
                                    return AlbeTorCommon.GetProprietaDocumentoVendita(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;
                                case Enum.TipoFamigliaDocumento.CicloPassivo:
                                    AlbeTorCommon.GetProprietaDocumentoAcquisto(base.AlbeTor, proprieta);

                                    return AlbeTorCommon.GetProprietaDocumentoAcquisto(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;
                            }
                        }

                        return string.Empty;

                    case Enum.TipoFamigliaDocumento.Contabile:

                        return AlbeTorCommon.GetProprietaDocumentoContabile(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;

                    default:
                        return AlbeTorCommon.GetProprietaDocumentoContabile(base.AlbeTor, proprieta).ClasseDefaultMovimentiCom;
                }
            }
            else
            {
                return classeDefaultMovimentiCom;
            }
        }
        #endregion
    }
}
