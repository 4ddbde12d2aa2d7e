/*
 * Builds this commessa budget's analytic rows from a preventivo type template, linking every new
 * row to one SAL row, and sets up document numbering and company defaults. SetTipologiaPreventivo
 * goes through sixteen row categories, eight cost and eight revenue. For each template row it
 * creates a row in the matching collection and copies the template into it, leaving out a fixed
 * set of members. It then stamps the SAL data and calls the category's Set... override. Each
 * override runs the base logic first and then writes this entity's Commessa and a fallback
 * sottocommessa. GeneraAnalitica and GestioneDettagliataRicavi are read on every pass, so they
 * must be set before the call.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaEntity : PreventivazioneEntityBase
    {
        /// <summary>
        /// Appends rows and never clears the target collections, so calling it twice with the same
        /// template duplicates every row. tipologiaPreventivoResult must be non-null, and each
        /// collection read from it must be non-null, because Count is read directly. rigaSAL is
        /// only read inside the loops: if every category is empty, or only revenue categories have
        /// rows and GestioneDettagliataRicavi is false, a null rigaSAL causes no error.
        /// </summary>
        public virtual void SetTipologiaPreventivo(TipologiaPreventivoResult tipologiaPreventivoResult, RigaPreventivoSAL rigaSAL)
        {
            // Names of members that EntityMapper.Copy must not carry from the template row to the
            // new row. The new row keeps its own values for these, and one list is shared by every
            // copy in the method.
            List<string> mapToExclude = new List<string>();
            mapToExclude.Add("mIdMovimentoAnalitico");
            mapToExclude.Add("IdRiga");
            mapToExclude.Add("NrRiga");
            mapToExclude.Add("State");
            mapToExclude.Add("State");
            // With GeneraAnalitica off, the analytic account code and description are also left
            // out of the copy, so the new rows keep whatever CreateRow gave them rather than the
            // template's values.
            if (!this.GeneraAnalitica)
            {
                mapToExclude.Add("CodContoAnalitico");
                mapToExclude.Add("DescrizioneContoAnalitico");
            }

            // Cost categories are copied whatever the value of GestioneDettagliataRicavi. The
            // matching revenue blocks below are gated on that flag.
            if (tipologiaPreventivoResult.RighePreventivoGenericoCosto.Count > 0)
            {
                // Each template row yields exactly one new row, so three template rows add three
                // rows to RighePreventivoGenericoCosto.
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto tipPreventivoGenCosto in tipologiaPreventivoResult.RighePreventivoGenericoCosto)
                {
                    // The row is created by the collection and added to it before any values are
                    // copied. Every later assignment therefore changes a row that is already in
                    // the collection.
                    RigaMovimentoAnaliticoPreventivoGenericoCosto newRow = RighePreventivoGenericoCosto.CreateRow();
                    RighePreventivoGenericoCosto.Add(newRow);
                    // Copies the template's members except those in mapToExclude. CodSottocommessa
                    // is not excluded, so it arrives from the template and is only replaced below
                    // when GeneraAnalitica is on.
                    EntityMapper.Copy(tipPreventivoGenCosto, newRow, mapToExclude);
                    // The SAL link is set after the copy, so it always overrides any same-named
                    // value the template may carry.
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    // With GeneraAnalitica on, the SAL's sottocommessa replaces the copied one
                    // even when it is blank. The override then fills a blank value with
                    // SottoCommessaDefault. Example: rigaSAL.CodSottocommessa = "" becomes "" here
                    // and then SottoCommessaDefault.
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    // Every row created in this call gets the same Rettifica flag of the entity.
                    newRow.RigaRettifica = this.Rettifica;                    
                    // The category hook runs last, so CodCommessa and the sottocommessa fallback
                    // see the values set just above.
                    this.SetRighePreventivoGenericoCosto(newRow);
                }
            }

            // Revenue rows are only produced when detailed revenue management is on. When it is
            // off, the && stops evaluation early and RighePreventivoGenericoRicavo is never read,
            // so a null collection there causes no error.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoGenericoRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo tipPreventivoGenRicavo in tipologiaPreventivoResult.RighePreventivoGenericoRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoGenericoRicavo newRow = RighePreventivoGenericoRicavo.CreateRow();
                    RighePreventivoGenericoRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoGenRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica; 
                    this.SetRighePreventivoGenericoRicavo(newRow);
                }
            }

            // Labour cost rows are always copied. They follow the same create, add, copy, SAL
            // stamp and hook sequence as the generic cost rows.
            if (tipologiaPreventivoResult.RighePreventivoManodopera.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoManodopera tipPreventivoManodopera in tipologiaPreventivoResult.RighePreventivoManodopera)
                {
                    RigaMovimentoAnaliticoPreventivoManodopera newRow = RighePreventivoManodopera.CreateRow();
                    RighePreventivoManodopera.Add(newRow);
                    EntityMapper.Copy(tipPreventivoManodopera, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoManodopera(newRow);
                }
            }

            // Labour revenue rows go into RighePreventivoManodoperaRic, whose name is shorter than
            // the template collection's, and only when GestioneDettagliataRicavi is on.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoManodoperaRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo tipPreventivoManodoperaRicavo in tipologiaPreventivoResult.RighePreventivoManodoperaRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoManodoperaRicavo newRow = RighePreventivoManodoperaRic.CreateRow();
                    RighePreventivoManodoperaRic.Add(newRow);
                    EntityMapper.Copy(tipPreventivoManodoperaRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoManodoperaRicavo(newRow);
                }
            }

            // External labour cost rows land in RighePreventivoManodEsterna and are finished by
            // SetRighePreventivoManodoperaEsterna.
            if (tipologiaPreventivoResult.RighePreventivoManodoperaEsterna.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna tipPreventivoManodoperaEsterna in tipologiaPreventivoResult.RighePreventivoManodoperaEsterna)
                {
                    RigaMovimentoAnaliticoPreventivoManodoperaEsterna newRow = RighePreventivoManodEsterna.CreateRow();
                    RighePreventivoManodEsterna.Add(newRow);
                    EntityMapper.Copy(tipPreventivoManodoperaEsterna, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoManodoperaEsterna(newRow);
                }
            }

            // External labour revenue rows land in RighePreventivoManodEsternaRic, gated on
            // GestioneDettagliataRicavi like every revenue block.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoManodoperaEsternaRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo tipPreventivoManodoperaEsterna in tipologiaPreventivoResult.RighePreventivoManodoperaEsternaRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo newRow = RighePreventivoManodEsternaRic.CreateRow();
                    RighePreventivoManodEsternaRic.Add(newRow);
                    EntityMapper.Copy(tipPreventivoManodoperaEsterna, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica; 
                    this.SetRighePreventivoManodoperaEsternaRicavo(newRow);
                }
            }

            // Material cost rows are always copied and are finished by
            // SetRighePreventivoMaterialiCosto.
            if (tipologiaPreventivoResult.RighePreventivoMaterialiCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto tipPreventivoMatCosto in tipologiaPreventivoResult.RighePreventivoMaterialiCosto)
                {
                    RigaMovimentoAnaliticoPreventivoMaterialiCosto newRow = RighePreventivoMaterialiCosto.CreateRow();
                    RighePreventivoMaterialiCosto.Add(newRow);
                    EntityMapper.Copy(tipPreventivoMatCosto, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica; 
                    this.SetRighePreventivoMaterialiCosto(newRow);
                }
            }

            // Material revenue rows are produced only under detailed revenue management.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoMaterialiRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo tipPreventivoMatRicavo in tipologiaPreventivoResult.RighePreventivoMaterialiRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoMaterialiRicavo newRow = RighePreventivoMaterialiRicavo.CreateRow();
                    RighePreventivoMaterialiRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoMatRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoMaterialiRicavo(newRow);
                }
            }

            // Detected-material cost rows go into RighePreventivoMatRilevCosto with the same SAL
            // stamping as every other category.
            if (tipologiaPreventivoResult.RighePreventivoMaterialiRilevatiCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto tipPreventivoMatRilevCosto in tipologiaPreventivoResult.RighePreventivoMaterialiRilevatiCosto)
                {
                    RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto newRow = RighePreventivoMatRilevCosto.CreateRow();
                    RighePreventivoMatRilevCosto.Add(newRow);
                    EntityMapper.Copy(tipPreventivoMatRilevCosto, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoMaterialiRilevatiCosto(newRow);
                }
            }

            // Detected-material revenue rows go into RighePreventivoMatRilevRicavo and are gated
            // on GestioneDettagliataRicavi.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoMaterialiRilevatiRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo tipPreventivoMatRilevRicavo in tipologiaPreventivoResult.RighePreventivoMaterialiRilevatiRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo newRow = RighePreventivoMatRilevRicavo.CreateRow();
                    RighePreventivoMatRilevRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoMatRilevRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica; 
                    this.SetRighePreventivoMaterialiRilevatiRicavo(newRow);
                }
            }

            // Service cost rows are always copied and are finished by
            // SetRighePreventivoServiziCosto.
            if (tipologiaPreventivoResult.RighePreventivoServiziCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoServiziCosto tipPreventivoSerCosto in tipologiaPreventivoResult.RighePreventivoServiziCosto)
                {
                    RigaMovimentoAnaliticoPreventivoServiziCosto newRow = RighePreventivoServiziCosto.CreateRow();
                    RighePreventivoServiziCosto.Add(newRow);
                    EntityMapper.Copy(tipPreventivoSerCosto, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoServiziCosto(newRow);
                }
            }

            // Service revenue rows are produced only when GestioneDettagliataRicavi is on.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoServiziRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoServiziRicavo tipPreventivoSerRicavo in tipologiaPreventivoResult.RighePreventivoServiziRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoServiziRicavo newRow = RighePreventivoServiziRicavo.CreateRow();
                    RighePreventivoServiziRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoSerRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRighePreventivoServiziRicavo(newRow);
                }
            }


            // Internal work cost rows are finished by SetRigheRighePreventivoLavIntCosto, whose
            // override applies the commessa only when GeneraAnalitica is on.
            if (tipologiaPreventivoResult.RighePreventivoLavIntCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto tipPreventivoLavInternaCosto in tipologiaPreventivoResult.RighePreventivoLavIntCosto)
                {
                    RigaMovimentoAnaliticoPreventivoLavInterneCosto newRow = RighePreventivoLavIntCosto.CreateRow();
                    RighePreventivoLavIntCosto.Add(newRow);
                    EntityMapper.Copy(tipPreventivoLavInternaCosto, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRigheRighePreventivoLavIntCosto(newRow);
                }
            }

            // Internal work revenue rows are gated on GestioneDettagliataRicavi. Their hook,
            // SetRigheRighePreventivoLavIntRicavo, sets CodCommessa without checking
            // GeneraAnalitica.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoLavIntRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo tipPreventivoLavInternaRicavo in tipologiaPreventivoResult.RighePreventivoLavIntRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoLavInterneRicavo newRow = RighePreventivoLavIntRicavo.CreateRow();
                    RighePreventivoLavIntRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoLavInternaRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRigheRighePreventivoLavIntRicavo(newRow);
                }
            }


            // External work cost rows go into RighePreventivoLavEstCosto, and their hook checks
            // GeneraAnalitica before writing the commessa.
            if (tipologiaPreventivoResult.RighePreventivoLavEstCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto tipPreventivoLavEsternaCosto in tipologiaPreventivoResult.RighePreventivoLavEstCosto)
                {
                    RigaMovimentoAnaliticoPreventivoLavEsterneCosto newRow = RighePreventivoLavEstCosto.CreateRow();
                    RighePreventivoLavEstCosto.Add(newRow);
                    EntityMapper.Copy(tipPreventivoLavEsternaCosto, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRigheRighePreventivoLavEstCosto(newRow);
                }
            }

            // External work revenue rows are the last category. Their hook,
            // SetRigheRighePreventivoLavEstRicavo, writes the commessa whatever the value of
            // GeneraAnalitica.
            if (this.GestioneDettagliataRicavi && tipologiaPreventivoResult.RighePreventivoLavEstRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo tipPreventivoLavEsternaRicavo in tipologiaPreventivoResult.RighePreventivoLavEstRicavo)
                {
                    RigaMovimentoAnaliticoPreventivoLavEsterneRicavo newRow = RighePreventivoLavEstRicavo.CreateRow();
                    RighePreventivoLavEstRicavo.Add(newRow);
                    EntityMapper.Copy(tipPreventivoLavEsternaRicavo, newRow, mapToExclude);
                    newRow.IdSAL = rigaSAL.IdRiga;
                    newRow.DescrizioneSAL = rigaSAL.Descrizione;
                    if (this.GeneraAnalitica)
                    {
                        newRow.CodSottocommessa = rigaSAL.CodSottocommessa;
                    }
                    newRow.RigaRettifica = this.Rettifica;
                    this.SetRigheRighePreventivoLavEstRicavo(newRow);
                }
            }
        }

        /// <summary>
        /// Applies the base handling and then, under GeneraAnalitica, ties the row to this entity's
        /// Commessa. The same pattern repeats in every override below.
        /// </summary>
        public override void SetRighePreventivoGenericoCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            // The base runs first, so any CodCommessa or CodSottocommessa it sets is overwritten
            // or completed afterwards when GeneraAnalitica is on.
            base.SetRighePreventivoGenericoCosto(currentRow);

            // With GeneraAnalitica off, the row keeps whatever CodCommessa and CodSottocommessa it
            // already had after the base call.
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                // Blank covers null, empty and whitespace-only values. A row with sottocommessa "
                // " gets SottoCommessaDefault, while a row with a real code keeps it.
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }


        /// <summary>
        /// Generic revenue rows get the same commessa and fallback sottocommessa as cost rows, but
        /// only when GeneraAnalitica is on.
        /// </summary>
        public override void SetRighePreventivoGenericoRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoGenericoRicavo(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Labour cost rows follow the base call with the commessa assignment, gated on
        /// GeneraAnalitica.
        /// </summary>
        public override void SetRighePreventivoManodopera(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoManodopera(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Labour revenue rows follow the same gated commessa assignment after the base call.
        /// </summary>
        public override void SetRighePreventivoManodoperaRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoManodoperaRicavo(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Material cost rows get this.Commessa and a default sottocommessa when blank, under
        /// GeneraAnalitica.
        /// </summary>
        public override void SetRighePreventivoMaterialiCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoMaterialiCosto(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Material revenue rows follow the same gated assignment.
        /// </summary>
        public override void SetRighePreventivoMaterialiRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoMaterialiRicavo(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Detected-material cost rows get the commessa after the base call when GeneraAnalitica is
        /// on.
        /// </summary>
        public override void SetRighePreventivoMaterialiRilevatiCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoMaterialiRilevatiCosto(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Detected-material revenue rows follow the same gated pattern.
        /// </summary>
        public override void SetRighePreventivoMaterialiRilevatiRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoMaterialiRilevatiRicavo(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Service cost rows get the commessa and sottocommessa fallback under GeneraAnalitica.
        /// </summary>
        public override void SetRighePreventivoServiziCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoServiziCosto(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Service revenue rows follow the same gated pattern.
        /// </summary>
        public override void SetRighePreventivoServiziRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRighePreventivoServiziRicavo(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Internal work cost rows get the commessa only when GeneraAnalitica is on, matching the
        /// other cost overrides.
        /// </summary>
        public override void SetRigheRighePreventivoLavIntCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRigheRighePreventivoLavIntCosto(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Sets CodCommessa and the sottocommessa fallback whatever the value of GeneraAnalitica.
        /// Such a row therefore always ends up with this.Commessa, even when the analytic fields
        /// were left out of the copy.
        /// </summary>
        public override void SetRigheRighePreventivoLavIntRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRigheRighePreventivoLavIntRicavo(currentRow);

            // Assigned whatever GeneraAnalitica is. Example: with GeneraAnalitica false and a
            // blank copied sottocommessa, the row still receives Commessa and
            // SottoCommessaDefault.
            currentRow.CodCommessa = this.Commessa;
            if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                currentRow.CodSottocommessa = SottoCommessaDefault;
        }

        /// <summary>
        /// External work cost rows get the commessa only under GeneraAnalitica.
        /// </summary>
        public override void SetRigheRighePreventivoLavEstCosto(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRigheRighePreventivoLavEstCosto(currentRow);
            if (this.GeneraAnalitica)
            {
                currentRow.CodCommessa = this.Commessa;
                if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                    currentRow.CodSottocommessa = SottoCommessaDefault;
            }
        }

        /// <summary>
        /// Like the internal work revenue override, it writes CodCommessa and fills a blank
        /// sottocommessa with no GeneraAnalitica check.
        /// </summary>
        public override void SetRigheRighePreventivoLavEstRicavo(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            base.SetRigheRighePreventivoLavEstRicavo(currentRow);

            // A blank sottocommessa falls back to SottoCommessaDefault here whatever
            // GeneraAnalitica is.
            currentRow.CodCommessa = this.Commessa;
            if (String.IsNullOrWhiteSpace(currentRow.CodSottocommessa))
                currentRow.CodSottocommessa = SottoCommessaDefault;
        }
        /// <summary>
        /// Stores the numbering used for this document and works out the proposed number. When the
        /// numbering is usable and automatic, it also sets the document's own number.
        /// </summary>
        public void SetNumerazioneDocumento(Common.NumerazioneDocumento numerazione, bool assegnaNumeroDocumento)
        {
            // A null or invalid numbering clears NumerazioneDocumentoEDI and returns at once.
            // NumeroPreventivo and NumeroDocumentoProposto keep their previous values in that
            // case.
            if (numerazione == null || !numerazione.IsValid)
            {
                this.NumerazioneDocumentoEDI = null;
                return;
            }
            this.NumerazioneDocumentoEDI = numerazione;
            // NumeroPreventivo is only overwritten when the caller asks for it and the numbering
            // is not manual. Example: assegnaNumeroDocumento true with NumerazioneManuale true
            // leaves NumeroPreventivo as it was.
            if (assegnaNumeroDocumento && !this.NumerazioneDocumentoEDI.NumerazioneManuale)
            {
                this.NumeroPreventivo = this.NumerazioneDocumentoEDI.NumeroCompleto;
            }
            // The proposed number is set on every valid numbering, including manual ones and calls
            // with assegnaNumeroDocumento false.
            this.NumeroDocumentoProposto = this.NumerazioneDocumentoEDI.NumeroCompleto;
        }

        /// <summary>
        /// Extends the base company analytic parameters with a default preventivo class.
        /// </summary>
        public override void SetParametriAziendaAnaliticaEDI(Common.ParametriAziendaAnalitica parametriAnalitica, bool applicaDefault)
        {
            // The base call runs first, so a ClassePreventivo set there is replaced below when
            // applicaDefault is true.
            base.SetParametriAziendaAnaliticaEDI(parametriAnalitica, applicaDefault);
            // parametriAnalitica is only read here when applicaDefault is true. With
            // applicaDefault false, ClassePreventivo keeps its value after the base call.
            if (applicaDefault)
            {
                this.ClassePreventivo = parametriAnalitica.ClassePreventivoDefault;
            }
        }

    }
}
