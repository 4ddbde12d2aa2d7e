/*
 * Runs an editable VAT summary for an operative document, with amounts in the document currency
 * and in the base currency (the VB fields). On load it copies state from the document in
 * ClientParam, computes the totals and hides the columns used only for the passive cycle. Grid
 * edits must first pass GridCastellettoIva_BeforeDataEdit, which requires manual mode and a VAT
 * code. Each accepted change recomputes that row and then the totals. "Cancella" empties the rows,
 * "Rigenera" rebuilds them from a clone of the document, and "Ok" returns the entity itself.
 * mDocumentoOperativoEntity is set on load and read later by AssegnaValoriEntity and
 * RigeneraRigheCastelletto.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Vendite;
using System;
using System.Linq;

namespace Pellarex.Operativi
{
    public class CastellettoIvaManager: UIManagerBase
    {
        /// <summary>
        /// The document received as ClientParam at data load, kept so that regeneration can clone
        /// it later.
        /// </summary>
        private DocumentoOperativoEntity mDocumentoOperativoEntity;
        protected ModalCommand mServerCommand;
        public CastellettoIvaManager()
        {
            // Hooks the edit gate to the grid, so each cell edit is checked by
            // GridCastellettoIva_BeforeDataEdit before it is applied.
            GridCastellettoIva.BeforeDataEdit = GridCastellettoIva_BeforeDataEdit;
        }

        #region Control Layout
        public GridControlDescriptor GridCastellettoIva { get; internal set; }
        public ControlDescriptor CastellettoIvaManuale { get; internal set; }
        public ControlDescriptor TotaliCastellettoIva { get; internal set; }

        #endregion
        public CastellettoIvaEntity Entity { get { return mEntity as CastellettoIvaEntity; } }
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            if (ClientParam != null)
            {
                mDocumentoOperativoEntity = ClientParam as DocumentoOperativoEntity;
            }

            // Must run before the checks below, which read TipoFamiglia and StatoCardDocumento as
            // this call sets them.
            AssegnaValoriEntity();

            RefreshTotali();

            // Active-cycle documents hide the non-deductible and purchase-ceiling columns, since
            // CalcolaRigaIva fills those values only for CicloPassivo.
            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                GridCastellettoIva.HiddenColumns.Add("Indetraibile");
                GridCastellettoIva.HiddenColumns.Add("IndetraibileVB");
                GridCastellettoIva.HiddenColumns.Add("PartecipaAlMonteAcquisti");
            }

            // The manual flag is editable only when the document card is in a state other than
            // None.
            CastellettoIvaManuale.IsReadOnly = Entity.StatoCardDocumento == EstroAF.CardEntityState.None;
            TotaliCastellettoIva.IsReadOnly = true;
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Ok":
                    // Returns the entity itself, so the caller receives the edited rows, the
                    // totals and the manual flag together.
                    Entity.Result = Entity;
                    break;
                case "Cancella":
                    CancellaRigheCastelletto();
                    break;
                case "Rigenera":
                    RigeneraRigheCastelletto();
                    break;
                case "Cancel":
                    break;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // Only the manual flag has its own handler; a change to another property runs only
                // the base handler.
                case "CastellettoIvaManuale":
                    OnDataChanged_CastellettoIvaManuale();
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            RigaCastelletto riga = e.CurrentItem as RigaCastelletto;
            switch (e.Property)
            {
                // A change to any of these row fields recomputes that row and then the totals. The
                // VB columns are not listed, so editing them triggers no recalculation here.
                case "CodIva":
                case "Imponibile":
                case "Imposta":
                case "Indetraibile":
                case "Totale":
                    CalcolaRigaIva(riga, e.Property);
                    RefreshTotali();
                    break;
            }
        }

        /// <summary>
        /// Assigning CancelMessage refuses the edit with that text. Outside manual mode every field
        /// is refused. In manual mode, VB fields are refused outright for base-currency documents.
        /// Otherwise each field, VB or not, is allowed only once the row has a non-blank Iva code.
        /// </summary>
        private void GridCastellettoIva_BeforeDataEdit(BeforeDataEditArg args)
        {
            var riga = args.CurrentItem as RigaCastelletto;
            if (Entity.CastellettoIvaManuale)
            {
                switch (args.Property)
                {
                    case "Imponibile":
                    case "Imposta":
                    case "Indetraibile":
                    case "Totale":
                        if (!String.IsNullOrWhiteSpace(riga.Iva))
                            break;
                        args.CancelMessage = new TextItem("Campo non modificabile. Impostare il Codice Iva.", -1);
                        break;
                    case "ImponibileVB":
                    case "ImpostaVB":
                    case "IndetraibileVB":
                    case "TotaleVB":
                        // For a foreign-currency document the VB amounts are edited separately, so
                        // they follow the same rule as the other fields.
                        if (!Entity.IsValutaBase)
                        {
                            if (!String.IsNullOrWhiteSpace(riga.Iva))
                                break;
                            args.CancelMessage = new TextItem("Campo non modificabile. Impostare il Codice Iva.", -1);
                            break;
                        }
                        args.CancelMessage = new TextItem("Campo non editabile", -1);
                        break;
                    default:
                        if (!String.IsNullOrWhiteSpace(riga.Iva))
                            break;
                        args.CancelMessage = new TextItem("Campo non modificabile. Impostare il Codice Iva.", -1);
                        break;
                }
            }
            else
                args.CancelMessage = new TextItem("Il castelletto non è manuale, la modifica non è consentita", -1);
        }

        /// <summary>
        /// Only switching manual mode off has an effect; switching it on leaves the rows alone.
        /// </summary>
        private void OnDataChanged_CastellettoIvaManuale()
        {
            if (!Entity.CastellettoIvaManuale)
                NoMonteAcquisti();
        }

        #region Funzioni private
        private void AssegnaValoriEntity()
        {
            Entity.StatoCardDocumento = mDocumentoOperativoEntity.EntityState;
            Entity.TipoFamiglia = mDocumentoOperativoEntity.TipoFamiglia;
            // True when the document currency equals the base currency; this locks the VB columns
            // in the edit gate.
            Entity.IsValutaBase = mDocumentoOperativoEntity.Divisa == mDocumentoOperativoEntity.ValutaBase.Divisa;
            Entity.CastellettoIvaManuale = mDocumentoOperativoEntity.CastellettoIvaEDI.CastellettoManuale;
            Entity.CambioDocumento = mDocumentoOperativoEntity.CambioDocumentoEDI;
            Entity.EsenzioneSpeseDiCoda = mDocumentoOperativoEntity.EsenzioneSpeseCoda;
        }

        /// <summary>
        /// Zeroing TotaleImponibileDocumento together with the rows makes every total and
        /// Scostamento come out as 0 after the refresh.
        /// </summary>
        private void CancellaRigheCastelletto()
        {
            Entity.RigheCastelletto.Clear();
            Entity.CastellettoIvaManuale = false;
            Entity.TotaleImponibileDocumento = 0m;
            RefreshTotali();
        }

        /// <summary>
        /// Works on the copy returned by Clone() and forces it to automatic mode. It empties the
        /// copy's summary, then reads the rows that CalcolaTotali(false) leaves in it and puts them
        /// into a new list.
        /// </summary>
        private void RigeneraRigheCastelletto()
        {
            var docClone = mDocumentoOperativoEntity.Clone() as DocumentoOperativoEntity;
            docClone.CastellettoIvaEDI.CastellettoManuale = false;
            docClone.CastellettoIvaEDI.SvuotaCastelletto();
            docClone.CalcolaTotali(false);
            var righeCastelletto = new ObservableList<RigaCastelletto>(docClone.CastellettoIvaEDI.Castelletto);
            foreach (var riga in righeCastelletto)
            {
                // Non-taxable-type rows get their taxable amount zeroed in both currencies, while
                // their Totale is kept.
                if (riga.TipoNonImponibile)
                {
                    riga.Imponibile = 0m;
                    riga.ImponibileVB = 0m;
                }
            }
            Entity.RigheCastelletto = righeCastelletto;
            Entity.CastellettoIvaManuale = false;
            // The clone's taxable total becomes the reference that RefreshTotali compares with the
            // sum of the rows in Scostamento.
            Entity.TotaleImponibileDocumento = docClone.TotaleImponibile;
            RefreshTotali();
        }

        private void NoMonteAcquisti()
        {
            foreach (var riga in Entity.RigheCastelletto)
            {
                riga.PartecipaAlMonteAcquisti = false;
            }
        }

        /// <summary>
        /// Looks up the rate by the row's Iva code; if no rate matches, the row is left untouched.
        /// Base-currency values are reconverted from the document amounts through ControvaloreVB,
        /// not read from the stored VB fields. QuadraImpostaInValuta picks where the tax is
        /// computed. When true, it is computed in the document currency and converted to VB. When
        /// false, it is computed on the VB amount and converted back with Controvalore.
        /// </summary>
        private void CalcolaRigaIva(RigaCastelletto riga, string property)
        {
            var aliquotaIvaCorrente = Entity.AliquoteIva.FirstOrDefault(a => a.Iva == riga.Iva);
            if (aliquotaIvaCorrente != null)
            {

                decimal imponibileMemo = riga.Imponibile;
                decimal impostaMemo = riga.Imposta;
                decimal totaleMemo = riga.Totale;

                var imponibileVBMemo = Entity.CambioDocumento.ControvaloreVB(riga.Imponibile);
                var impostaVBMemo = Entity.CambioDocumento.ControvaloreVB(riga.Imposta);
                var totaleVBMemo = Entity.CambioDocumento.ControvaloreVB(riga.Totale);

                // Non-deductible amounts apply only to CicloPassivo. For other families they stay
                // 0 and are never written to the row, except in the "Indetraibile" case.
                decimal indetraibileMemo = 0m;
                decimal indetraibileVBMemo = 0m;
                if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                {
                    indetraibileMemo = riga.Indetraibile;
                    indetraibileVBMemo = Entity.CambioDocumento.ControvaloreVB(riga.Indetraibile);
                }

                switch (property)
                {
                    case "CodIva":
                    // A new code or taxable amount recomputes the tax (calcolaImposta true).
                    // Example: if CalcolaImposta gives 22 for a taxable 100, Imposta becomes 22
                    // and Totale 122.
                    case "Imponibile":
                        if (Entity.QuadraImpostaInValuta)
                        {
                            DefImpostaValuta(imponibileMemo, ref impostaMemo, ref indetraibileMemo, aliquotaIvaCorrente, true);
                            impostaVBMemo = Entity.CambioDocumento.ControvaloreVB(impostaMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileVBMemo = Entity.CambioDocumento.ControvaloreVB(indetraibileMemo);
                            }
                        }
                        else
                        {
                            DefImposta(imponibileVBMemo, ref impostaVBMemo, ref indetraibileVBMemo, aliquotaIvaCorrente, true);
                            impostaMemo = Entity.CambioDocumento.Controvalore(impostaVBMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileMemo = Entity.CambioDocumento.Controvalore(indetraibileVBMemo);
                            }
                        }
                        riga.Imposta = impostaMemo;
                        // Non-taxable-type rows keep their existing Totale and TotaleVB; only tax
                        // and taxable fields are refreshed.
                        if (!riga.TipoNonImponibile)
                        {
                            riga.Totale = impostaMemo + imponibileMemo;
                        }
                        riga.ImponibileVB =  imponibileVBMemo;
                        riga.ImpostaVB = impostaVBMemo;
                        if (!riga.TipoNonImponibile)
                        {
                            riga.TotaleVB = impostaVBMemo + imponibileVBMemo;
                        }
                        if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                        {
                            riga.Indetraibile = indetraibileMemo;
                            riga.IndetraibileVB = indetraibileVBMemo;
                        }
                        break;
                    // A user-typed tax is kept as entered (calcolaImposta false); only the
                    // non-deductible part is derived from it, and the totals are rebuilt.
                    case "Imposta":
                        if (Entity.QuadraImpostaInValuta)
                        {
                            DefImpostaValuta(imponibileMemo, ref impostaMemo, ref indetraibileMemo, aliquotaIvaCorrente, false);
                            impostaVBMemo = Entity.CambioDocumento.ControvaloreVB(impostaMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileVBMemo = Entity.CambioDocumento.ControvaloreVB(indetraibileMemo);
                            }
                        }
                        else
                        {
                            DefImposta(imponibileVBMemo, ref impostaVBMemo, ref indetraibileVBMemo, aliquotaIvaCorrente, false);
                            impostaMemo = Entity.CambioDocumento.Controvalore(impostaVBMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileMemo = Entity.CambioDocumento.Controvalore(indetraibileVBMemo);
                            }
                        }
                        riga.Imposta = impostaMemo;
                        if (!riga.TipoNonImponibile)
                        {
                            riga.Totale = impostaMemo + imponibileMemo;
                        }
                        riga.ImponibileVB = imponibileVBMemo;
                        riga.ImpostaVB = impostaVBMemo;
                        if (!riga.TipoNonImponibile)
                        {
                            riga.TotaleVB = impostaVBMemo + imponibileVBMemo;
                        }
                        if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                        {
                            riga.Indetraibile = indetraibileMemo;
                            riga.IndetraibileVB = indetraibileVBMemo;
                        }
                        break;
                    // Only converts the typed non-deductible value to VB and rebuilds the totals;
                    // the tax itself is not recomputed.
                    case "Indetraibile":
                        riga.IndetraibileVB = Entity.CambioDocumento.ControvaloreVB(indetraibileMemo);
                        if (!riga.TipoNonImponibile)
                        {
                            riga.Totale = impostaMemo + imponibileMemo;
                            riga.TotaleVB = impostaVBMemo + imponibileVBMemo;
                        }
                        break;
                    // Works backwards from the total: ScorporaImposta extracts the tax, and the
                    // taxable amount is the remainder. Example: a total of 122 from which 22 is
                    // extracted leaves a taxable 100. The non-deductible part is then derived from
                    // that tax.
                    case "Totale":
                        if (Entity.QuadraImpostaInValuta)
                        {
                            impostaMemo = Entity.CambioDocumento.ValutaDocumento.ScorporaImposta(totaleMemo, aliquotaIvaCorrente.Aliquota);
                            imponibileMemo = totaleMemo - impostaMemo;
                            DefImpostaValuta(imponibileMemo, ref impostaMemo, ref indetraibileMemo, aliquotaIvaCorrente, false);
                            impostaVBMemo = Entity.CambioDocumento.ControvaloreVB(impostaMemo);
                            imponibileVBMemo = Entity.CambioDocumento.ControvaloreVB(imponibileMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileVBMemo = Entity.CambioDocumento.ControvaloreVB(indetraibileMemo);
                            }
                        }
                        else
                        {
                            impostaVBMemo = Entity.CambioDocumento.ValutaDocumento.ScorporaImposta(totaleVBMemo, aliquotaIvaCorrente.Aliquota);
                            imponibileVBMemo = totaleVBMemo - impostaVBMemo;
                            DefImposta(imponibileVBMemo, ref impostaVBMemo, ref indetraibileVBMemo, aliquotaIvaCorrente, false);
                            impostaMemo = Entity.CambioDocumento.Controvalore(impostaVBMemo);
                            imponibileMemo = Entity.CambioDocumento.Controvalore(imponibileVBMemo);
                            if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                            {
                                indetraibileMemo = Entity.CambioDocumento.Controvalore(indetraibileVBMemo);
                            }
                        }

                        riga.Imponibile = imponibileMemo;
                        riga.Imposta = impostaMemo;
                        // Unlike the other cases, Totale is rewritten here even for
                        // non-taxable-type rows.
                        riga.Totale = impostaMemo + imponibileMemo;
                        riga.ImponibileVB = imponibileVBMemo;
                        riga.ImpostaVB = impostaVBMemo;
                        riga.TotaleVB = impostaVBMemo + imponibileVBMemo;
                        if (Entity.TipoFamiglia == Enum.TipoFamigliaDocumento.CicloPassivo)
                        {
                            riga.Indetraibile = indetraibileMemo;
                            riga.IndetraibileVB = indetraibileVBMemo;
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Has the same body as DefImpostaValuta; the two differ only in which currency their
        /// caller passes. The non-deductible result is reset to 0 and then computed only for a
        /// non-zero AliquotaIndetraibile, by applying that rate to the tax through the base
        /// currency's CalcolaImposta.
        /// </summary>
        private void DefImposta(decimal imponibileVB, ref decimal impostaVB, ref decimal indetraibileVB, Common.AliquotaIva aliquotaIvaCorrente, bool calcolaImposta)
        {
            indetraibileVB = 0;

            if (calcolaImposta)
                impostaVB = Entity.CambioDocumento.ValutaDocumento.CalcolaImposta(imponibileVB, aliquotaIvaCorrente.Aliquota);

            if (aliquotaIvaCorrente.AliquotaIndetraibile != 0)
            {
                indetraibileVB = Entity.CambioDocumento.ValutaBase.CalcolaImposta(impostaVB, aliquotaIvaCorrente.AliquotaIndetraibile);
            }
        }

        /// <summary>
        /// The tax is recomputed from the taxable amount only when calcolaImposta is true;
        /// otherwise the caller's tax is kept and used as the base for the non-deductible part.
        /// </summary>
        private void DefImpostaValuta(decimal imponibile, ref decimal imposta, ref decimal indetraibile, Common.AliquotaIva aliquotaIvaCorrente, bool calcolaImposta)
        {
            indetraibile = 0;

            if (calcolaImposta)
                imposta = Entity.CambioDocumento.ValutaDocumento.CalcolaImposta(imponibile, aliquotaIvaCorrente.Aliquota);

            if (aliquotaIvaCorrente.AliquotaIndetraibile != 0)
            {
                indetraibile = Entity.CambioDocumento.ValutaBase.CalcolaImposta(imposta, aliquotaIvaCorrente.AliquotaIndetraibile);
            }
        }

        /// <summary>
        /// Sums each column over all rows, so an empty list gives zeros. Scostamento is the
        /// document's taxable total minus the rows' sum. Example: document 300 and rows 100 + 150
        /// give 50.
        /// </summary>
        private void RefreshTotali()
        {
            Entity.TotaleImponibile = Entity.RigheCastelletto.Sum(a => a.Imponibile); 
            Entity.TotaleImposta = Entity.RigheCastelletto.Sum(a => a.Imposta);
            Entity.TotaleDocumento = Entity.RigheCastelletto.Sum(a => a.Totale);
            Entity.TotaleImponibileVB = Entity.RigheCastelletto.Sum(a => a.ImponibileVB);
            Entity.TotaleImpostaVB = Entity.RigheCastelletto.Sum(a => a.ImpostaVB);
            Entity.TotaleDocumentoVB = Entity.RigheCastelletto.Sum(a => a.TotaleVB);
            Entity.Scostamento = Entity.TotaleImponibileDocumento - Entity.TotaleImponibile;
        }

        #endregion


    }
}
