/*
 * Imports an estimate of costs and revenues for a job, read from an XLS file and handed over as
 * JSON, into the estimate card already open in the engine's entity. RiempiCardEntity first rejects
 * a card whose TipoAnagrafica differs from the open one. It then copies the header fields the
 * sheet filled and moves the SAL rows and sixteen detail row collections onto the open card,
 * restoring only the columns the sheet actually filled. Each detail row passes through
 * OnDataSlaveChanged_IdSAL, which links it to its SAL and fills defaults. When only one of unit
 * value and amount is set, the private helpers derive the other from Quantita or Ore and recompute
 * the card totals. The state shared by all steps is the card reached through Entity.CardEntity and
 * the lists of filled column names per sheet in mProprietaValorizzateExcel, and the SAL rows must
 * be added before any detail row.
 */
namespace Pellarex.Analitica
{
    #region Using Directives

    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Enum;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Engine di base per la gestione dell'importazione di documenti da FileXLS.
    /// </summary>
    public class ImportazioneXlsPreventiviPerCommessaEngine : ImportazioneXlsEngine
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ImportazioneXlsPreventiviPerCommessaEngine" /> class.
        /// </summary>
        /// <param name="itemName">Descrizione univoca dell’elemento</param>
        protected ImportazioneXlsPreventiviPerCommessaEngine(string itemName)
            : base(itemName)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the scheda dati master.
        /// </summary>
        private PreventiviPerCommessaEntity CardEntity
        {
            // Casts with as, so it yields null when the card held by the entity is not a
            // PreventiviPerCommessaEntity; every method below dereferences it without a check.
            get { return Entity.CardEntity as PreventiviPerCommessaEntity; }
        }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        protected ImportazioneXlsPreventiviPerCommessaEntity Entity
        {
            // Reads the base-class mEntity field through an as cast, giving null for any other
            // entity type; RiempiCardEntity and the helpers reach the card only through this
            // property and CardEntity.
            get { return this.mEntity as ImportazioneXlsPreventiviPerCommessaEntity; }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Aggiorna la scheda dati.
        /// </summary>
        /// <param name="json">Json scheda dati</param>
        /// <param name="resultEntity">Risultato operazione</param>
        protected override void RiempiCardEntity(string json, ResultEntity resultEntity)
        {
            // The deserialized card is only a source: its header values are copied and its row
            // objects are moved into the open card, which itself is never replaced.
            var cardEntityImportata = JsonHelper.Deserialize<PreventiviPerCommessaEntity>(json);

            // A mismatch stops the import before anything is copied, leaving the open card
            // untouched and reporting the reason in resultEntity.MessageList; in this case no
            // serialized card is added to resultEntity.Data.
            if (CardEntity.TipoAnagrafica != cardEntityImportata.TipoAnagrafica)
            {
                resultEntity.MessageList.Add(new MessageItem("Il tipo anagrafica presente sul file non corrisponde al tipo anagrafica impostato sulla maschera."));
                return;
            }

            // IdPreventivo is dropped from the header columns the sheet filled, so the copy below
            // keeps the identifier of the estimate already open instead of the one in the file.
            // The name is removed from the list stored in the dictionary itself, so later readers
            // of mProprietaValorizzateExcel see the change too.
            this.mProprietaValorizzateExcel["Testa"].Remove("IdPreventivo");

            // Only the header properties named in the Testa list go from the imported card onto
            // the open one; fields the sheet left empty keep the values already on the mask.
            UtilityGestionale.CopyProperties(cardEntityImportata, CardEntity, this.mProprietaValorizzateExcel["Testa"]);

            // Each list starts empty so that a sheet absent from the file still gives
            // CopyProperties an empty set of columns and the Remove calls below have a list to act
            // on; when the sheet was read, the variable is rebound to the list held in the
            // dictionary.
            var righeSal = new List<string>();
            var righeGenericoCosto = new List<string>();
            var righeGenericoRic = new List<string>();
            var righeManodopera = new List<string>();
            var righeMandodoperaRic = new List<string>();
            var righeManoOpEsterna = new List<string>();
            var righeManoOpEsternaRic = new List<string>();
            var righeMaterialiCosto = new List<string>();
            var righeMaterialiRic = new List<string>();
            var righeMateriRilCosto = new List<string>();
            var righeMateriRilRic = new List<string>();
            var righeServiziCosto = new List<string>();
            var righeServiziRic = new List<string>();
            var righeLavInCosto = new List<string>();
            var righeLavInRic = new List<string>();
            var righeLavEstCosto = new List<string>();
            var righeLavEstRic = new List<string>();


            // The same pair of steps repeats for every collection: take the filled-column list if
            // the sheet was read, and replace a null collection on the imported card with an empty
            // one so the matching foreach loop below simply does nothing.
            if (this.mProprietaValorizzateExcel.ContainsKey("RigheSAL"))
            {
                righeSal = this.mProprietaValorizzateExcel["RigheSAL"];               
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoGenericoCosto"))
            {
                righeGenericoCosto = this.mProprietaValorizzateExcel["RighePreventivoGenericoCosto"];
            }
            if (cardEntityImportata.RighePreventivoGenericoCosto == null)
            {
                cardEntityImportata.RighePreventivoGenericoCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoGenericoRicavo"))
            {
                righeGenericoRic = this.mProprietaValorizzateExcel["RighePreventivoGenericoRicavo"];
            }
            if (cardEntityImportata.RighePreventivoGenericoRicavo == null)
            {
                cardEntityImportata.RighePreventivoGenericoRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoGenericoRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoManodopera"))
            {
                righeManodopera = this.mProprietaValorizzateExcel["RighePreventivoManodopera"];
            }
            if (cardEntityImportata.RighePreventivoManodopera == null)
            {
                cardEntityImportata.RighePreventivoManodopera = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodopera>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoManodoperaRic"))
            {
                righeMandodoperaRic = this.mProprietaValorizzateExcel["RighePreventivoManodoperaRic"];
            }
            if (cardEntityImportata.RighePreventivoManodoperaRic == null)
            {
                cardEntityImportata.RighePreventivoManodoperaRic = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoManodEsterna"))
            {
                righeManoOpEsterna = this.mProprietaValorizzateExcel["RighePreventivoManodEsterna"];
            }
            if (cardEntityImportata.RighePreventivoManodEsterna == null)
            {
                cardEntityImportata.RighePreventivoManodEsterna = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsterna>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoManodEsternaRic"))
            {
                righeManoOpEsternaRic = this.mProprietaValorizzateExcel["RighePreventivoManodEsternaRic"];
            }
            if (cardEntityImportata.RighePreventivoManodEsternaRic == null)
            {
                cardEntityImportata.RighePreventivoManodEsternaRic = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoMaterialiCosto"))
            {
                righeMaterialiCosto = this.mProprietaValorizzateExcel["RighePreventivoMaterialiCosto"];
            }
            if (cardEntityImportata.RighePreventivoMaterialiCosto == null)
            {
                cardEntityImportata.RighePreventivoMaterialiCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoMaterialiRicavo"))
            {
                righeMaterialiRic = this.mProprietaValorizzateExcel["RighePreventivoMaterialiRicavo"];
            }
            if (cardEntityImportata.RighePreventivoMaterialiRicavo == null)
            {
                cardEntityImportata.RighePreventivoMaterialiRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoMatRilevCosto"))
            {
                righeMateriRilCosto = this.mProprietaValorizzateExcel["RighePreventivoMatRilevCosto"];
            }
            if (cardEntityImportata.RighePreventivoMatRilevCosto == null)
            {
                cardEntityImportata.RighePreventivoMatRilevCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoMatRilevRicavo"))
            {
                righeMateriRilRic = this.mProprietaValorizzateExcel["RighePreventivoMatRilevRicavo"];
            }
            if (cardEntityImportata.RighePreventivoMatRilevRicavo == null)
            {
                cardEntityImportata.RighePreventivoMatRilevRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoServiziCosto"))
            {
                righeServiziCosto = this.mProprietaValorizzateExcel["RighePreventivoServiziCosto"];
            }
            if (cardEntityImportata.RighePreventivoServiziCosto == null)
            {
                cardEntityImportata.RighePreventivoServiziCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoServiziRicavo"))
            {
                righeServiziRic = this.mProprietaValorizzateExcel["RighePreventivoServiziRicavo"];
            }
            if (cardEntityImportata.RighePreventivoServiziRicavo == null)
            {
                cardEntityImportata.RighePreventivoServiziRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoServiziRicavo>();
            }

            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoLavIntCosto"))
            {
                righeLavInCosto = this.mProprietaValorizzateExcel["RighePreventivoLavIntCosto"];
            }
            if (cardEntityImportata.RighePreventivoLavIntCosto == null)
            {
                cardEntityImportata.RighePreventivoLavIntCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoLavIntRicavo"))
            {
                righeLavInRic = this.mProprietaValorizzateExcel["RighePreventivoLavIntRicavo"];
            }
            if (cardEntityImportata.RighePreventivoLavIntRicavo == null)
            {
                cardEntityImportata.RighePreventivoLavIntRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavInterneRicavo>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoLavEstCosto"))
            {
                righeLavEstCosto = this.mProprietaValorizzateExcel["RighePreventivoLavEstCosto"];
            }
            if (cardEntityImportata.RighePreventivoLavEstCosto == null)
            {
                cardEntityImportata.RighePreventivoLavEstCosto = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneCosto>();
            }
            if (this.mProprietaValorizzateExcel.ContainsKey("RighePreventivoLavEstRicavo"))
            {
                righeLavEstRic = this.mProprietaValorizzateExcel["RighePreventivoLavEstRicavo"];
            }
            if (cardEntityImportata.RighePreventivoLavEstRicavo == null)
            {
                cardEntityImportata.RighePreventivoLavEstRicavo = new ObservableSlave1N<RigaMovimentoAnaliticoPreventivoLavEsterneRicavo>();
            }

            // The estimate identifier is never restored from the file on any row. Where a variable
            // is bound to a dictionary entry this also changes that entry; removing a name that is
            // not present leaves the list as it is.
            righeSal.Remove("IdPreventivo");
            righeGenericoCosto.Remove("IdPreventivo");
            righeGenericoRic.Remove("IdPreventivo");
            righeManodopera.Remove("IdPreventivo");
            righeMandodoperaRic.Remove("IdPreventivo");
            righeManoOpEsterna.Remove("IdPreventivo");
            righeManoOpEsternaRic.Remove("IdPreventivo");
            righeMaterialiCosto.Remove("IdPreventivo");
            righeMaterialiRic.Remove("IdPreventivo");
            righeMateriRilCosto.Remove("IdPreventivo");
            righeMateriRilRic.Remove("IdPreventivo");
            righeServiziCosto.Remove("IdPreventivo");
            righeServiziRic.Remove("IdPreventivo");
            righeLavInCosto.Remove("IdPreventivo");
            righeLavInRic.Remove("IdPreventivo");
            righeLavEstCosto.Remove("IdPreventivo");
            righeLavEstRic.Remove("IdPreventivo");

            // Offset for new SAL identifiers, added to Entity.MaxIdRigaSal; it rises once per SAL
            // row with a valid tipologia, whether or not that row needed a new IdRiga.
            var idRigaSAL = 1;

            // SAL rows are handled first and added to CardEntity.RigheSAL, because the detail rows
            // processed later look their SAL up there by IdRiga for description, sottocommessa
            // and, in ApplicaImposta, the VAT rate.
            foreach (var rigaSal in cardEntityImportata.RigheSAL)
            {
                // Reset before cloning, so both the row and its snapshot carry no link to the
                // estimate of the file.
                rigaSal.IdPreventivo = 0;

                // Snapshot of the row as read from the sheet, taken before SetRigheSAL and the
                // tipologia step can change it; CopyProperties later uses it to put back the
                // columns the sheet filled.
                var sal = rigaSal.Clone() as RigaPreventivoSAL;

                // Whatever SetRigheSAL sets on the row stays only for columns the sheet did not
                // fill, since the restore step comes after it.
                CardEntity.SetRigheSAL(rigaSal);

                // On a Rettifica card every imported row is flagged as an adjustment row; the same
                // rule repeats in each detail loop.
                if (CardEntity.Rettifica)
                    rigaSal.RigaRettifica = true;

                // The tipologia code decides description, finished product and default cost and
                // revenue causals; an invalid result skips all of that, including the assignment
                // of a new IdRiga and the advance of the counter.
                var tipologia = AlbeTorAnalitica.GetTipologiaPreventivoResult(AlbeTor, rigaSal.CodTipologiaPreventivo);

                if (tipologia.IsValid)
                {
                    rigaSal.Descrizione = tipologia.DescrizioneTipologia;
                    rigaSal.Prodotto = tipologia.ProdottoFinito;
                    // A row that names a finished product is set to quantity one, unless the sheet
                    // filled the quantity column and the restore step puts the file value back.
                    if (!string.IsNullOrWhiteSpace(rigaSal.Prodotto))
                        rigaSal.Quantita = 1;

                    // Causals are filled only while empty, so the first SAL row with a valid
                    // tipologia sets them and later rows cannot change them; a causal already on
                    // the card is kept.
                    if (string.IsNullOrWhiteSpace(CardEntity.CodCausaleCommessaCosto))
                        CardEntity.CodCausaleCommessaCosto = tipologia.CodCausaleCosto;

                    if (string.IsNullOrWhiteSpace(CardEntity.CodCausaleCommessaRicavo))
                        CardEntity.CodCausaleCommessaRicavo = tipologia.CodCausaleRicavo;

                    // New identifiers continue after the highest existing SAL id. Example:
                    // MaxIdRigaSal 10 and three valid rows with IdRiga 0, 5 and 0 give 11, keep 5,
                    // and give 13, because the counter also advanced on the row that kept its own
                    // id.
                    if (rigaSal.IdRiga == 0)
                        rigaSal.IdRiga = Entity.MaxIdRigaSal + idRigaSAL;

                    idRigaSAL = idRigaSAL + 1;

                    CardEntity.SetTipologiaPreventivo(tipologia, rigaSal);
                }

                // Runs after the tipologia step, so a description or quantity the SAL sheet filled
                // wins over the one derived from the tipologia.
                UtilityGestionale.CopyProperties(sal, rigaSal, righeSal);

                // The imported row object itself is added to the open card, not a copy of it.
                CardEntity.RigheSAL.Add(rigaSal);
            }

            // Every detail loop follows the same order: snapshot, the card's SetRighe method,
            // rettifica flag, restore of the sheet's columns, SAL link and defaults, derivation of
            // the missing value, and only then the add to the card collection.
            foreach (var rigaManoCosto in cardEntityImportata.RighePreventivoGenericoCosto)
            {
                var manodoperaCosto = rigaManoCosto.Clone() as RigaMovimentoAnaliticoPreventivoGenericoCosto;

                CardEntity.SetRighePreventivoGenericoCosto(rigaManoCosto);

                if (CardEntity.Rettifica)
                    rigaManoCosto.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manodoperaCosto, rigaManoCosto, righeGenericoCosto);
                // Runs after the restore, so the SAL link and defaults are checked on the row's
                // final values; it also makes Quantita or Ore non-zero, which the derivations just
                // below depend on.
                this.OnDataSlaveChanged_IdSAL(rigaManoCosto);

                // Only a unit value without an amount leads to a computed amount, and only an
                // amount without a unit value leads to a computed unit value; when both or neither
                // are set, the file's values are left as they are.
                if (rigaManoCosto.CostoUnitario > 0 && rigaManoCosto.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoCosto);
                }
                // Example on a quantity-based row with RicavoVB 0: CostoUnitario 0, CostoVB 120
                // and Quantita 4 give a CostoUnitario of 30.
                if (rigaManoCosto.CostoUnitario == 0 && rigaManoCosto.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoCosto);
                }

                // The row joins the card collection only after its values are derived, so the
                // ApplicaImposta lookup above cannot find the row itself.
                CardEntity.RighePreventivoGenericoCosto.Add(rigaManoCosto);
            }
            // Same steps as the cost loop, applied to the generic revenue rows.
            foreach (var rigaManoOp in cardEntityImportata.RighePreventivoGenericoRicavo)
            {
                var manodoperaRic = rigaManoOp.Clone() as RigaMovimentoAnaliticoPreventivoGenericoRicavo;

                CardEntity.SetRighePreventivoGenericoRicavo(rigaManoOp);

                if (CardEntity.Rettifica)
                    rigaManoOp.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manodoperaRic, rigaManoOp, righeGenericoRic);
                this.OnDataSlaveChanged_IdSAL(rigaManoOp);

                if (rigaManoOp.CostoUnitario > 0 && rigaManoOp.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoOp);
                }
                if (rigaManoOp.CostoUnitario == 0 && rigaManoOp.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoOp);
                }

                CardEntity.RighePreventivoGenericoRicavo.Add(rigaManoOp);
            }
            // Labour cost rows; besides the common steps, OnDataSlaveChanged_IdSAL moves the
            // automatic revenue row linked to each of them onto the same SAL when that option is
            // on.
            foreach (var rigaManoOp in cardEntityImportata.RighePreventivoManodopera)
            {
                var manodoperaCosto = rigaManoOp.Clone() as RigaMovimentoAnaliticoPreventivoManodopera;

                CardEntity.SetRighePreventivoManodopera(rigaManoOp);

                if (CardEntity.Rettifica)
                    rigaManoOp.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manodoperaCosto, rigaManoOp, righeManodopera);
                this.OnDataSlaveChanged_IdSAL(rigaManoOp);

                if (rigaManoOp.CostoUnitario > 0 && rigaManoOp.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoOp);
                }
                if (rigaManoOp.CostoUnitario == 0 && rigaManoOp.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoOp);
                }

                CardEntity.RighePreventivoManodopera.Add(rigaManoOp);
            }
            foreach (var rigaManoOp in cardEntityImportata.RighePreventivoManodoperaRic)
            {
                var manodoperaRic = rigaManoOp.Clone() as RigaMovimentoAnaliticoPreventivoManodoperaRicavo;

                CardEntity.SetRighePreventivoManodoperaRicavo(rigaManoOp);

                if (CardEntity.Rettifica)
                    rigaManoOp.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manodoperaRic, rigaManoOp, righeMandodoperaRic);
                this.OnDataSlaveChanged_IdSAL(rigaManoOp);

                if (rigaManoOp.CostoUnitario > 0 && rigaManoOp.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoOp);
                }
                if (rigaManoOp.CostoUnitario == 0 && rigaManoOp.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoOp);
                }

                CardEntity.RighePreventivoManodoperaRic.Add(rigaManoOp);
            }
            // External labour rows: an amount derived from a unit value goes by Quantita, while a
            // unit value derived from an amount goes by Ore.
            foreach (var rigaManoOp in cardEntityImportata.RighePreventivoManodEsterna)
            {
                var manoOpEsternaCosto = rigaManoOp.Clone() as RigaMovimentoAnaliticoPreventivoManodoperaEsterna;

                CardEntity.SetRighePreventivoManodoperaEsterna(rigaManoOp);

                if (CardEntity.Rettifica)
                    rigaManoOp.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manoOpEsternaCosto, rigaManoOp, righeManoOpEsterna);
                this.OnDataSlaveChanged_IdSAL(rigaManoOp);

                if (rigaManoOp.CostoUnitario > 0 && rigaManoOp.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoOp);
                }
                if (rigaManoOp.CostoUnitario == 0 && rigaManoOp.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoOp);
                }

                CardEntity.RighePreventivoManodEsterna.Add(rigaManoOp);
            }
            foreach (var rigaManoOp in cardEntityImportata.RighePreventivoManodEsternaRic)
            {
                var manoOpEsternaRic = rigaManoOp.Clone() as RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo;

                CardEntity.SetRighePreventivoManodoperaEsternaRicavo(rigaManoOp);

                if (CardEntity.Rettifica)
                    rigaManoOp.RigaRettifica = true;

                UtilityGestionale.CopyProperties(manoOpEsternaRic, rigaManoOp, righeManoOpEsternaRic);
                this.OnDataSlaveChanged_IdSAL(rigaManoOp);

                if (rigaManoOp.CostoUnitario > 0 && rigaManoOp.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaManoOp);
                }
                if (rigaManoOp.CostoUnitario == 0 && rigaManoOp.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaManoOp);
                }

                CardEntity.RighePreventivoManodEsternaRic.Add(rigaManoOp);
            }

            // Material rows go through the common steps; a zero Quantita becomes 1 only if the
            // row's TipologiaMovimento is one of the quantity-based types tested in
            // OnDataSlaveChanged_IdSAL.
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoMaterialiCosto)
            {
                var materialeCosto = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoMaterialiCosto;

                CardEntity.SetRighePreventivoMaterialiCosto(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materialeCosto, rigaMateriale, righeMaterialiCosto);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoMaterialiCosto.Add(rigaMateriale);
            }
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoMaterialiRicavo)
            {
                var materialeRic = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoMaterialiRicavo;

                CardEntity.SetRighePreventivoMaterialiRicavo(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materialeRic, rigaMateriale, righeMaterialiRic);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoMaterialiRicavo.Add(rigaMateriale);
            }
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoMatRilevCosto)
            {
                var materiale = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto;

                CardEntity.SetRighePreventivoMaterialiRilevatiCosto(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materiale, rigaMateriale, righeMateriRilCosto);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoMatRilevCosto.Add(rigaMateriale);
            }
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoMatRilevRicavo)
            {
                var materiale = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo;

                CardEntity.SetRighePreventivoMaterialiRilevatiRicavo(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materiale, rigaMateriale, righeMateriRilRic);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoMatRilevRicavo.Add(rigaMateriale);
            }

            // Services rows follow the same steps as the material rows above.
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoServiziCosto)
            {
                var materialeCosto = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoServiziCosto;

                CardEntity.SetRighePreventivoServiziCosto(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materialeCosto, rigaMateriale, righeServiziCosto);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoServiziCosto.Add(rigaMateriale);
            }
            foreach (var rigaMateriale in cardEntityImportata.RighePreventivoServiziRicavo)
            {
                var materialeRic = rigaMateriale.Clone() as RigaMovimentoAnaliticoPreventivoServiziRicavo;

                CardEntity.SetRighePreventivoServiziRicavo(rigaMateriale);

                if (CardEntity.Rettifica)
                    rigaMateriale.RigaRettifica = true;

                UtilityGestionale.CopyProperties(materialeRic, rigaMateriale, righeServiziRic);
                this.OnDataSlaveChanged_IdSAL(rigaMateriale);

                if (rigaMateriale.CostoUnitario > 0 && rigaMateriale.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaMateriale);
                }
                if (rigaMateriale.CostoUnitario == 0 && rigaMateriale.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaMateriale);
                }

                CardEntity.RighePreventivoServiziRicavo.Add(rigaMateriale);
            }

            // Internal and external work rows follow the same steps, using the card's
            // SetRigheRighe setters.
            foreach (var rigaLavoro in cardEntityImportata.RighePreventivoLavIntCosto)
            {
                var lavoroCosto = rigaLavoro.Clone() as RigaMovimentoAnaliticoPreventivoLavInterneCosto;

                CardEntity.SetRigheRighePreventivoLavIntCosto(rigaLavoro);

                if (CardEntity.Rettifica)
                    rigaLavoro.RigaRettifica = true;

                UtilityGestionale.CopyProperties(lavoroCosto, rigaLavoro, righeLavInCosto);
                this.OnDataSlaveChanged_IdSAL(rigaLavoro);

                if (rigaLavoro.CostoUnitario > 0 && rigaLavoro.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaLavoro);
                }
                if (rigaLavoro.CostoUnitario == 0 && rigaLavoro.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaLavoro);
                }

                CardEntity.RighePreventivoLavIntCosto.Add(rigaLavoro);
            }
            foreach (var rigaLavoro in cardEntityImportata.RighePreventivoLavIntRicavo)
            {
                var lavoroRicavo = rigaLavoro.Clone() as RigaMovimentoAnaliticoPreventivoLavInterneRicavo;

                CardEntity.SetRigheRighePreventivoLavIntRicavo(rigaLavoro);

                if (CardEntity.Rettifica)
                    rigaLavoro.RigaRettifica = true;

                UtilityGestionale.CopyProperties(lavoroRicavo, rigaLavoro, righeLavInRic);
                this.OnDataSlaveChanged_IdSAL(rigaLavoro);

                // This loop tests RicavoVB rather than CostoVB, so a revenue amount entered
                // without a unit value is what drives the unit value back from the amount here.
                if (rigaLavoro.CostoUnitario > (decimal)0.0 && rigaLavoro.RicavoVB == (decimal)0.0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaLavoro);
                }
                if (rigaLavoro.CostoUnitario == (decimal)0.0 && rigaLavoro.RicavoVB > (decimal)0.0)
                {
                    this.OnDataSlaveChanged_Importo(rigaLavoro);
                }

                CardEntity.RighePreventivoLavIntRicavo.Add(rigaLavoro);
            }
            foreach (var rigaLavoro in cardEntityImportata.RighePreventivoLavEstCosto)
            {
                var lavoroCosto = rigaLavoro.Clone() as RigaMovimentoAnaliticoPreventivoLavEsterneCosto;

                CardEntity.SetRigheRighePreventivoLavEstCosto(rigaLavoro);

                if (CardEntity.Rettifica)
                    rigaLavoro.RigaRettifica = true;

                UtilityGestionale.CopyProperties(lavoroCosto, rigaLavoro, righeLavEstCosto);
                this.OnDataSlaveChanged_IdSAL(rigaLavoro);

                if (rigaLavoro.CostoUnitario > 0 && rigaLavoro.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaLavoro);
                }
                if (rigaLavoro.CostoUnitario == 0 && rigaLavoro.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaLavoro);
                }

                CardEntity.RighePreventivoLavEstCosto.Add(rigaLavoro);
            }
            foreach (var rigaLavoro in cardEntityImportata.RighePreventivoLavEstRicavo)
            {
                var lavoroRicavo = rigaLavoro.Clone() as RigaMovimentoAnaliticoPreventivoLavEsterneRicavo;

                CardEntity.SetRigheRighePreventivoLavEstRicavo(rigaLavoro);

                if (CardEntity.Rettifica)
                    rigaLavoro.RigaRettifica = true;

                UtilityGestionale.CopyProperties(lavoroRicavo, rigaLavoro, righeLavEstRic);
                this.OnDataSlaveChanged_IdSAL(rigaLavoro);

                if (rigaLavoro.CostoUnitario > 0 && rigaLavoro.CostoVB == 0)
                {
                    this.OnDataSlaveChanged_CostoUnitario(rigaLavoro);
                }
                if (rigaLavoro.CostoUnitario == 0 && rigaLavoro.CostoVB > 0)
                {
                    this.OnDataSlaveChanged_Importo(rigaLavoro);
                }

                CardEntity.RighePreventivoLavEstRicavo.Add(rigaLavoro);
            }

            // The whole updated card is serialized, passed through Base64Helper.Encrypt and put
            // into resultEntity.Data under JsonCardEntityEncrypted, which is how the caller
            // receives the imported data; this is reached only when the TipoAnagrafica check
            // passed.
            resultEntity.Data.Add("JsonCardEntityEncrypted", Base64Helper.Encrypt(JsonHelper.Serialize(Entity.CardEntity)));
        }

        /// <summary>
        /// Called when [data slave changed identifier SAL].
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void OnDataSlaveChanged_IdSAL(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Matches the row's IdSAL against the IdRiga of the SAL rows already on the card; with
            // no match the description is left as it is.
            var riga = CardEntity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault();

            if (riga != null)
                currentRow.DescrizioneSAL = riga.Descrizione;

            var salCollegato = CardEntity.RigheSAL.FirstOrDefault(a => a.IdRiga == currentRow.IdSAL);

            // The SAL's sottocommessa is inherited only when the SAL has one and the row has none,
            // so a value read from the sheet is kept.
            if (salCollegato != null && !string.IsNullOrWhiteSpace(salCollegato.CodSottocommessa) && string.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
            {
                currentRow.CodSottocommessa = CardEntity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault().CodSottocommessa;
            }

            // Totals are recomputed here and again after each value derivation, so the card is
            // updated after every row.
            CardEntity.CalcolaTotali();

            var rigamanodopera = currentRow as RigaMovimentoAnaliticoPreventivoManodopera;

            // Only when the CostiPrevisionali module is licensed, the card generates revenue from
            // labour, and the row is a labour row: the automatic revenue row linked to it through
            // IdRigaManodoperaLink follows it to the same SAL. In RiempiCardEntity the generic
            // revenue rows are added before the labour rows are handled.
            if (LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali) && CardEntity.GeneraRigaRicavoAutoDaManodopera && rigamanodopera != null)
            {
                var riga_ricavo = CardEntity.RighePreventivoGenericoRicavo.FirstOrDefault(a => a.IdRigaManodoperaLink == currentRow.IdRiga && a.RigaAutomatica);
                if (riga_ricavo != null)
                    riga_ricavo.IdSAL = currentRow.IdSAL;
            }

            // Rows with a defined movement type take the default product line from the analytics
            // parameters when line management is on and the row has none.
            if (currentRow.TipologiaMovimento != TipoMovimentoAnalitico.NonDefinito
                && CardEntity.ParametriAnaliticaEDI.GestisciLineaProdotto
                && string.IsNullOrWhiteSpace(currentRow.CodLineaProdotto))
            {
                currentRow.CodLineaProdotto = CardEntity.ParametriAnaliticaEDI.CodLineaProdotto;
            }

            // These five types are measured by quantity and get Quantita 1 when it is zero; all
            // others, NonDefinito included, are measured by time.
            if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavInterneCosto
                        || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavInterneRicavo
                        || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavEsterneCosto
                        || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavEsterneRicavo
                        || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoMateriali)
            {
                if (currentRow.Quantita == 0)
                    currentRow.Quantita = 1;
            }
            else
            {
                // The amount and unit-value formulas divide Ore by 3600, so this default counts as
                // one whole unit of the hourly rate.
                if (currentRow.Ore == 0)
                    currentRow.Ore = 3600;
            }
        }

        /// <summary>
        /// Called when [DataSlave changed costo unitario].
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void OnDataSlaveChanged_CostoUnitario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Both CostoUnitario and RicavoOrario go in as TipoArticolo.Manodopera, so the lookup
            // searches the labour cost rows for the row's IdRiga; during import the current row is
            // not yet in any card collection, so only a row already there can match.
            currentRow.CostoUnitario = this.ApplicaImposta(currentRow.CostoUnitario, TipoArticolo.Manodopera, currentRow.IdRiga);
            currentRow.RicavoOrario = this.ApplicaImposta(currentRow.RicavoOrario, TipoArticolo.Manodopera, currentRow.IdRiga);

            // The amount is rebuilt from the unit value after tax has been applied to it.
            this.AggiornaImportoDaValoreUnitario(currentRow);
            CardEntity.CalcolaTotali();
        }
         /// <summary>
        /// Aggiunge al valore unitario l'ivato della riga manodopera di riferimento
        /// </summary>
        /// <param name="valoreUnitario">The valore unitario.</param>
        /// <param name="tipoArticolo">The tipo articolo.</param>
        /// <param name="idRiga">The identifier riga.</param>
        /// <returns>valore unitario</returns>
        private decimal ApplicaImposta(decimal valoreUnitario, TipoArticolo tipoArticolo, decimal idRiga)
        {
            // Without PreventivoIvato the value is returned unchanged.
            if (CardEntity.PreventivoIvato)
            {
                List<RigaMovimentoAnaliticoPreventivo> righe = null;

                // The article type chooses which cost collection of the card is searched for the
                // row.
                switch (tipoArticolo)
                {
                    case TipoArticolo.Articolo:
                        righe = CardEntity.RighePreventivoMaterialiCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                    case TipoArticolo.Servizio:
                        righe = CardEntity.RighePreventivoServiziCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                    case TipoArticolo.LavorazioneInterna:
                        righe = CardEntity.RighePreventivoLavIntCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                    case TipoArticolo.LavorazioneEsterna:
                        righe = CardEntity.RighePreventivoLavEstCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                    case TipoArticolo.Manodopera:
                        righe = CardEntity.RighePreventivoManodopera.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                    default:
                        break;
                }

                decimal aliquotaIva = 0;

                // With no row of this id in the chosen collection, no tax is added.
                var riga = righe.Where(a => (decimal)a.IdRiga == idRiga).FirstOrDefault();

                // A CriterioValorizzazione of 1 also leaves the value untaxed.
                if (riga != null && riga.CriterioValorizzazione != 1)
                {
                    // The rate comes from the SAL the found row points to; with no such SAL,
                    // aliquotaIva stays 0 and CalcolaImposta is still called with that rate.
                    var sal = CardEntity.RigheSAL.Where(a => a.IdRiga == riga.IdSAL).FirstOrDefault();

                    if (sal != null)
                    {
                        aliquotaIva = sal.AliquotaIva;
                    }

                    // The tax for the rate is added to the value: if CalcolaImposta returns 22 on
                    // a value of 100, 122 is returned.
                    valoreUnitario = valoreUnitario + CardEntity.CambioEDI.ValutaBase.CalcolaImposta(valoreUnitario, aliquotaIva);
                }
            }

            // Nothing on any row changes here; the caller writes the result back.
            return valoreUnitario;
        }

        /// <summary>
        /// Aggiornas the importo da valore unitario.
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void AggiornaImportoDaValoreUnitario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Labour cost and revenue rows are priced by time; every other type, ManodoperaEsterna
            // included, by quantity.
            if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoManodopera
                || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodopera)
            {
                this.AggiornaImportoDaOre(currentRow);
            }
            else
            {
                this.AggiornaImportoDaQuantita(currentRow);
            }
        }

        /// <summary>
        /// Aggiornas the importo da quantita.
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void AggiornaImportoDaQuantita(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Example: CostoUnitario 12.5 and Quantita 4 give 50, rounded by the base currency's
            // Arrotonda before it is stored.
            this.AggiornaImporto(currentRow, CardEntity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * currentRow.Quantita));
        }

        /// <summary>
        /// Aggiornas the importo da ore.
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void AggiornaImportoDaOre(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Example: CostoUnitario 25 and Ore 5400 give 25 × 5400 / 3600 = 37.5, then rounded by
            // the base currency.
            this.AggiornaImporto(currentRow, CardEntity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * currentRow.Ore / 3600));
        }

        /// <summary>
        /// Aggiorna gli Importi
        /// </summary>
        /// <param name="currentRow">Riga Costi e Ricavi</param>
        /// <param name="importo">Importo</param>
        private void AggiornaImporto(RigaMovimentoAnaliticoPreventivo currentRow, decimal importo)
        {
            // TipoRipartizione decides whether CostoVB or RicavoVB receives the amount; only one
            // of them is written, and the other keeps its value.
            if (currentRow.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                currentRow.CostoVB = importo;
            }
            else
            {
                currentRow.RicavoVB = importo;
            }

            CardEntity.CalcolaTotali();
        }

        /// <summary>
        /// Called when [DataSlave changed importo].
        /// </summary>
        /// <param name="currentRow">The current row.</param>
        private void OnDataSlaveChanged_Importo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Derives the unit value from the amount, the reverse of
            // OnDataSlaveChanged_CostoUnitario; no VAT is applied on this path.
            this.AggiornaValoreUnitario(currentRow);
            CardEntity.CalcolaTotali();
        }

          /// <summary>
        /// Aggiorna il campo Valore Unitario
        /// </summary>
        /// <param name="currentRow">Riga Costi e Ricavi</param>
        protected void AggiornaValoreUnitario(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // Cost and revenue amounts are summed, so the unit value covers whichever side the row
            // carries.
            decimal importoBase = currentRow.CostoVB + currentRow.RicavoVB;

            // When called from RiempiCardEntity, OnDataSlaveChanged_IdSAL has already made
            // Quantita or Ore non-zero, so the fallback branch below is not taken there.
            if (currentRow.Quantita != 0 || currentRow.Ore != 0)
            {
                // Labour types, ManodoperaEsterna included, divide by Ore over 3600: Ore 5400
                // gives 1.5, so an amount of 90 gives a unit value of 60. With Ore 0 but Quantita
                // set, the unit value is left unchanged.
                if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoManodopera
                    || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna
                    || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodopera)
                {
                    if (currentRow.Ore != 0)
                    {
                        currentRow.CostoUnitario = importoBase / ((decimal)currentRow.Ore / 3600);
                    }
                }
                else
                {
                    // Other types divide by quantity: 100 over Quantita 3 gives 33.33…, with no
                    // rounding here. With Quantita 0 but Ore set, the unit value is left
                    // unchanged.
                    if (currentRow.Quantita != 0)
                    {
                       currentRow.CostoUnitario = importoBase / currentRow.Quantita;
                    }
                }
            }
            else
            {
                // With neither quantity nor time, the whole amount becomes the unit value and the
                // measure is set to one unit, Ore 3600 or Quantita 1, so unit times measure equals
                // the amount again.
                currentRow.CostoUnitario = currentRow.CostoVB + currentRow.RicavoVB;

                if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.CostoManodopera
                    || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna
                    || currentRow.TipologiaMovimento == TipoMovimentoAnalitico.RicavoManodopera)
                {
                    currentRow.Ore = 3600;
                }
                else
                {
                    currentRow.Quantita = 1;
                }
            }
        }
       
        #endregion
    }
}
