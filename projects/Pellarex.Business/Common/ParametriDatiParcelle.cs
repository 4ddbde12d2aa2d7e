/*
 * Holds the serialisable parameters for a fee note (parcella) and runs its calculations on a
 * DatiParcelle, a CastellettoIva and an ImpostazioniPercipienti that the caller passes in.
 * EseguiCalcoli is the entry point. In automatic mode it first derives rivalsa and cassa, then
 * withholding, Enasarco, INPS and INAIL through the Calcola* helpers. In both modes it then
 * rebuilds the VAT summary per account, for bolli and for rivalsa plus cassa, and writes the
 * results back onto the parcella and the settings. Most methods read CambioEDI for rounding, rates
 * and base-currency conversion, so it must be set before any calculation.
 * GetImponibileAgenteIniziale works separately, on the six numbered row slots.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// Data contract sent across service boundaries. Besides carrying values, it mutates the
    /// DatiParcelle and ImpostazioniPercipienti objects given to its methods instead of returning
    /// new ones.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/entity")]
    public class ParametriDatiParcelle : GenericParamEntity
    {
        [DataMember]
        public Enum.TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public int IdRigaContabile { get; set; }

        /// <summary>
        /// Exchange data for the document currency. CalcolaImposta, CalcolaPercentuale and
        /// Arrotonda are reached through its ValutaDocumento, and ControvaloreVB produces every
        /// base-currency (VB) field, so a null value makes every calculation method fail.
        /// </summary>
        [DataMember]
        public Cambio CambioEDI { get; set; }

        /// <summary>
        /// When true, the VAT amount is added into TotaleDocumento, and in automatic mode the VAT
        /// is taken from the castelletto; when false, the total excludes VAT.
        /// </summary>
        [DataMember]
        public bool PrimaNotaIva { get; set; }

        [DataMember]
        public Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente { get; set; }

        [DataMember]
        public Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente2 { get; set; }

        [DataMember]
        public Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente3 { get; set; }

        [DataMember]
        public Enum.TipoDefaultContropartitaPercipiente TipoContropartitaPercipiente4 { get; set; }
        [DataMember]
        public string ContropartitaPercipienteProprieta { get; set; }

        [DataMember]
        public DatiParcelle Parcella { get; set; }

        [DataMember]
        public string Commessa { get; set; }

        [DataMember]
        public string Sottocommessa { get; set; }

        [DataMember]
        public string CentroDiCosto { get; set; }

        [DataMember]
        public string Sottocentro { get; set; }

        [DataMember]
        public bool DettagliCDC { get; set; }

        [DataMember]
        public string CodCausaleAnalitica { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public string ProprietaDocumento { get; set; }

        [DataMember]
        public DateTime DataDocumento { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public DatiParcellaXML DatiParcellaDaXml { get; set; }

        /// <summary>
        /// The setter is protected, so outside code replaces this collection only through
        /// SetAliquoteIvaEDI.
        /// </summary>
        [DataMember]
        public IEnumerable<AliquotaIva> AliquoteIvaEDI { get; protected set; }

        /// <summary>
        /// Read by CalcolaEnasarco together with ParcellaGenerataDaProforma: either flag turns on
        /// the cap against the Enasarco base already stored on the parcella.
        /// </summary>
        [DataMember]
        public bool FromProformaAgenti { get; set; }

        [DataMember]
        public string TabellaDatiParcelleProforma { get; set; }

        [DataMember]
        public string TabellaRigheDatiParcelleProforma { get; set; }

        [DataMember]
        public int IdRigaPadre { get; set; }

        /// <summary>
        /// Starting amount for GetImponibileAgenteIniziale when MassimaleRaggiunto is true;
        /// BaseDiCalcolo is used instead when it is false.
        /// </summary>
        [DataMember]
        public Decimal CompensoAgente { get; set; }

        [DataMember]
        public Decimal SpeseAnticipate { get; set; }

        [DataMember]
        public Decimal BaseDiCalcolo { get; set; }

        /// <summary>
        /// The six numbered groups (CodConto, TipoRiga, ServizioParcella, Valore) form six parallel
        /// row slots. GetImponibileAgenteIniziale reads only the TipoRiga and Valore slots.
        /// </summary>
        [DataMember]
        public string CodConto1 { get; set; }
        [DataMember]
        public string CodConto2 { get; set; }
        [DataMember]
        public string CodConto3 { get; set; }
        [DataMember]
        public string CodConto4 { get; set; }
        [DataMember]
        public string CodConto5 { get; set; }
        [DataMember]
        public string CodConto6 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga1 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga2 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga3 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga4 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga5 { get; set; }
        [DataMember]
        public Enum.TipoRigaParcella TipoRiga6 { get; set; }
        [DataMember]
        public string ServizioParcella1 { get; set; }
        [DataMember]
        public string ServizioParcella2 { get; set; }
        [DataMember]
        public string ServizioParcella3 { get; set; }
        [DataMember]
        public string ServizioParcella4 { get; set; }
        [DataMember]
        public string ServizioParcella5 { get; set; }
        [DataMember]
        public string ServizioParcella6 { get; set; }
        [DataMember]
        public Decimal Valore1 { get; set; }
        [DataMember]
        public Decimal Valore2 { get; set; }
        [DataMember]
        public Decimal Valore3 { get; set; }
        [DataMember]
        public Decimal Valore4 { get; set; }
        [DataMember]
        public Decimal Valore5 { get; set; }
        [DataMember]
        public Decimal Valore6 { get; set; }


        [DataMember]
        public DateTime DataCompetenza { get; set; }

        [DataMember]
        public int IdAgenteCollegato { get; set; }

        /// <summary>
        /// Changes two calculations: the starting amount in GetImponibileAgenteIniziale, and in
        /// CalcolaEnasarco whether a zero stored Enasarco base still caps the computed one.
        /// </summary>
        [DataMember]
        public bool MassimaleRaggiunto { get; set; }

        [DataMember]
        public Enum.TipoRipartoAnalitico TipoRipartoCausaleAnalitica { get; set; }
        [DataMember]
        public bool CompetenzaDaDataDocumento { get; set; }
        [DataMember]
        public bool ParcellaGenerataDaProforma { get; set; }
        
        /// <summary>
        /// The manual and automatic branches both end with the castelletto and
        /// TotaliIndetrailiConto emptied and ImportoLordoDocumento set. Everything after them is
        /// shared, except the amounts computed into the local accumulators, which only the
        /// automatic path produces.
        /// </summary>
        public void EseguiCalcoli(DatiParcelle parcella, CastellettoIva castellettoIvaEDI, ImpostazioniPercipienti impostazioni)
        {
            // These accumulators start at zero because the Calcola* helpers receive them by ref,
            // and CalcolaContributoInps adds to its incoming values instead of overwriting them.
            Decimal ImportoLordoDocumento = 0;
            Decimal ImportoIvaDocumento = 0;
            Decimal Ritenuta = 0;
            Decimal ContributoInps = 0;
            Decimal ContributoEnasarco = 0;

            Decimal ImportoSoggettoIrpef = 0;
            Decimal ContributoInail = 0;

            Decimal ImportoSoggettoInps = 0;
            Decimal ImportoSoggettoEnasarco = 0;
            Decimal CompensoLordo = 0;
            Decimal CompensoLordoEnasarco = 0;

            // In manual mode the parcella already holds the user's amounts. The code only resets
            // the VAT state, computes a provisional TotaleDocumento (used as the third argument of
            // the castelletto rows below) and converts to base currency. Both conversion steps run
            // again at the end.
            if (parcella.CalcoliManuali)
            {
                castellettoIvaEDI.SvuotaCastelletto();
                impostazioni.TotaliIndetrailiConto.Clear();

                // Gross amount is the sum of six parts. For example, Imponibile 1000,
                // SpeseAnticipate 50, Bolli 2, Rivalsa 40, Cassa 41.6 and NonImponibile 0 give
                // 1133.6.
                ImportoLordoDocumento = parcella.Imponibile + parcella.SpeseAnticipate + parcella.NonImponibile + parcella.Bolli + parcella.Rivalsa + parcella.Cassa;

                ImportoIvaDocumento = parcella.Imposta;

                if (this.PrimaNotaIva)
                    parcella.TotaleDocumento = ImportoLordoDocumento + ImportoIvaDocumento;
                else
                    parcella.TotaleDocumento = ImportoLordoDocumento;

                ImpostaValoriValutaBase(parcella);

                parcella.CalcolaTotaliDocumento(CambioEDI);
            }
            else
            {
                // Must run before the gross sum, because it overwrites parcella.Rivalsa and
                // parcella.Cassa, and both enter ImportoLordoDocumento and the withholding and
                // Enasarco bases.
                CalcolaCassaRivalsa(parcella, impostazioni);

                ImportoLordoDocumento = parcella.Imponibile + parcella.SpeseAnticipate + parcella.NonImponibile + parcella.Bolli + parcella.Rivalsa + parcella.Cassa;

                // Unlike the manual branch, TotaleDocumento is not recomputed here. The
                // castelletto rows added below therefore receive the value it had on entry until
                // the recomputation further down.
                CalcolaRitenuta(parcella, impostazioni, ref ImportoSoggettoIrpef, ref Ritenuta, ref CompensoLordo);

                CalcolaEnasarco(parcella, impostazioni, ref ImportoSoggettoEnasarco, ref ContributoEnasarco, ref CompensoLordoEnasarco);

                CalcolaContributoInps(parcella, impostazioni, ref ImportoSoggettoInps, ref ContributoInps);

                ContributoInail = CalcolaContributoInail(parcella.ImponibileContributoInail, impostazioni.PercentualeRiduzioneInail, impostazioni.PercentualeInail);

                // Emptied after the contributions are computed and before the VAT summary, so each
                // call rebuilds the per-account totals from nothing.
                castellettoIvaEDI.SvuotaCastelletto();
                impostazioni.TotaliIndetrailiConto.Clear();

            }


            #region RIEPILOGO IVA
            // Seeds the current account with the lowest CodiceConto among the VAT-relevant rows.
            // The first group then does not trigger a close in the loop. If no row qualifies, the
            // value stays string.Empty and the single entry added after the loop carries it.
            string codConto = string.Empty;
            RigaParcellaEntity rigaParcella = (from r in parcella.Righe orderby r.CodiceConto select r)
                .Where(r => r.TipoRiga == Enum.TipoRigaParcella.Normale || r.TipoRiga == Enum.TipoRigaParcella.NonImponibileASpese || r.TipoRiga == Enum.TipoRigaParcella.Ritenuta)
                .FirstOrDefault();
            if (rigaParcella != null)
                codConto = rigaParcella.CodiceConto;

            // Rows are grouped by account through the sort. When the account changes, the previous
            // group is closed. The castelletto is not emptied between groups, so each new entry
            // subtracts what earlier entries already recorded. For example, if the indetraibile
            // total reads 10 after account A and 25 after account B, B is stored as 15.
            foreach (RigaParcellaEntity item in (from r in parcella.Righe orderby r.CodiceConto select r)
                .Where(r => r.TipoRiga == Enum.TipoRigaParcella.Normale || r.TipoRiga == Enum.TipoRigaParcella.NonImponibileASpese || r.TipoRiga == Enum.TipoRigaParcella.Ritenuta))
            {
                if (codConto != item.CodiceConto)
                {
                    castellettoIvaEDI.Calcola();
                    impostazioni.TotaliIndetrailiConto.Add(new TotaleIndetraibileConto(codConto,
                            castellettoIvaEDI.TotaleIndetraibile - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibile),
                            castellettoIvaEDI.TotaleIndetraibileVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibileVB),
                            castellettoIvaEDI.ImpostaACosto - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACosto),
                            castellettoIvaEDI.ImpostaACostoVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACostoVB)));
                    codConto = item.CodiceConto;

                    // The row that opens a new group is added only after the previous group has
                    // been recorded. This keeps its amount out of the earlier account's share.
                    castellettoIvaEDI.AggiungiRiga(item.CodIva, item.ValoreUnitario * item.Qta, parcella.TotaleDocumento);
                }
                else
                    castellettoIvaEDI.AggiungiRiga(item.CodIva, item.ValoreUnitario * item.Qta, parcella.TotaleDocumento);
            }

            // Closes the last group, which the loop never closes itself. This entry is added even
            // when the row list is empty.
            castellettoIvaEDI.Calcola();
            impostazioni.TotaliIndetrailiConto.Add(new TotaleIndetraibileConto(codConto,
                            castellettoIvaEDI.TotaleIndetraibile - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibile),
                            castellettoIvaEDI.TotaleIndetraibileVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibileVB),
                            castellettoIvaEDI.ImpostaACosto - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACosto),
                            castellettoIvaEDI.ImpostaACostoVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACostoVB)));

            // The bolli row goes into the same cumulative castelletto. Its share is isolated by
            // subtracting the spese anticipate amounts already stored in impostazioni and all
            // per-account entries.
            castellettoIvaEDI.AggiungiRiga(impostazioni.IvaBolli, parcella.Bolli, parcella.TotaleDocumento);
            castellettoIvaEDI.Calcola();
            impostazioni.TotaleIndetraibileBolli = castellettoIvaEDI.TotaleIndetraibile - impostazioni.TotaleIndetraibileSpeseAnticipate - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibile);
            impostazioni.TotaleIndetraibileBolliVB = castellettoIvaEDI.TotaleIndetraibileVB - impostazioni.TotaleIndetraibileSpeseAnticipateVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibileVB);
            impostazioni.TotaleACostoBolli = castellettoIvaEDI.ImpostaACosto - impostazioni.TotaleACostoSpesenticipate - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACosto);
            impostazioni.TotaleACostoBolliVB = castellettoIvaEDI.ImpostaACostoVB - impostazioni.TotaleACostoSpesenticipateVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACostoVB);

            // Rivalsa and cassa are added together. Their combined share becomes the "conto
            // compensi" totals after subtracting spese anticipate, the bolli share and the account
            // entries.
            castellettoIvaEDI.AggiungiRiga(parcella.CodiceIvaRivalsa, parcella.Rivalsa, parcella.TotaleDocumento);
            string codIvaCassa = GetCodIvaCassa(impostazioni, parcella);
            castellettoIvaEDI.AggiungiRiga(codIvaCassa, parcella.Cassa, parcella.TotaleDocumento);

            castellettoIvaEDI.Calcola();

            impostazioni.TotaleIndetraibileContoCompensi = castellettoIvaEDI.TotaleIndetraibile - impostazioni.TotaleIndetraibileSpeseAnticipate - impostazioni.TotaleIndetraibileBolli - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibile);
            impostazioni.TotaleIndetraibileContoCompensiVB = castellettoIvaEDI.TotaleIndetraibileVB - impostazioni.TotaleIndetraibileSpeseAnticipateVB - impostazioni.TotaleIndetraibileBolliVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleIndetraibileVB);
            impostazioni.TotaleACostoContoCompensi = castellettoIvaEDI.ImpostaACosto - impostazioni.TotaleACostoSpesenticipate - impostazioni.TotaleACostoBolli - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACosto);
            impostazioni.TotaleACostoContoCompensiVB = castellettoIvaEDI.ImpostaACostoVB - impostazioni.TotaleACostoSpesenticipateVB - impostazioni.TotaleACostoBolliVB - impostazioni.TotaliIndetrailiConto.Sum(r => r.TotaleACostoVB);

            // Only automatic mode with PrimaNotaIva takes the VAT from the castelletto. Manual
            // mode keeps the user's Imposta. Automatic mode without PrimaNotaIva leaves the value
            // at zero, which is then written to parcella.Imposta.
            if (this.PrimaNotaIva && parcella.CalcoliManuali == false)
                ImportoIvaDocumento = castellettoIvaEDI.TotaleImposta;
            #endregion

            parcella.Imposta = ImportoIvaDocumento;

            // Final total, now using the VAT just decided. This replaces the provisional value the
            // castelletto rows were given.
            if (this.PrimaNotaIva)
                parcella.TotaleDocumento = ImportoLordoDocumento + ImportoIvaDocumento;
            else
                parcella.TotaleDocumento = ImportoLordoDocumento;

            if (parcella.CalcoliManuali == false)
            {
                // Withholding fields are filled only when the settings say the payee is subject to
                // it and a Causale is present; otherwise all of them are zeroed. The non-subject
                // part is the gross minus the IRPEF base, e.g. 1133.6 − 500 = 633.6.
                if (impostazioni.SoggettoRitenuta && !string.IsNullOrWhiteSpace(parcella.Causale))
                {
                    parcella.CompensoLordo = ImportoLordoDocumento;
                    impostazioni.CompensoLordoIrpef = CompensoLordo;
                    parcella.CompensoNonSoggettoRitenutaAcconto = (ImportoLordoDocumento - ImportoSoggettoIrpef);
                    parcella.CompensoSoggettoRitenutaAcconto = ImportoSoggettoIrpef;
                    parcella.Ritenuta = Ritenuta;
                }
                else
                {
                    parcella.CompensoLordo = 0;
                    impostazioni.CompensoLordoIrpef = 0;
                    parcella.CompensoNonSoggettoRitenutaAcconto = 0;
                    parcella.CompensoSoggettoRitenutaAcconto = 0;
                    parcella.Ritenuta = 0;
                }

                // INPS amounts require both the settings flag and a non-blank Scaglione. The
                // company and payee shares are then split by CalcolaProporzioneContributo.
                if (impostazioni.SoggettoInps && !string.IsNullOrWhiteSpace(parcella.Scaglione))
                {
                    parcella.ImponibileContributo = ImportoSoggettoInps;
                    parcella.ContributoInps = ContributoInps;
                    CalcolaProporzioneContributo(parcella, ContributoInps, true);
                }
                else
                {
                    parcella.ImponibileContributo = 0;
                    parcella.ContributoInps = 0;
                    parcella.ContributoAzienda = 0;
                    parcella.ContributoInpsPercipiente = 0;
                }

                // INAIL keeps the ImponibileContributoInail already on the parcella when it
                // applies, and zeroes it together with the contributions when it does not.
                if (impostazioni.SoggettoInail && !string.IsNullOrWhiteSpace(parcella.CodiceScaglioneInail))
                {
                    parcella.ContributoInail = ContributoInail;
                    CalcolaProporzioneContributo(parcella, ContributoInail, false);
                }
                else
                {
                    parcella.ImponibileContributoInail = 0;
                    parcella.ContributoInail = 0;
                    parcella.ContributoInailAzienda = 0;
                    parcella.ContributoInailPercipiente = 0;
                }

                // Enasarco fields are written unconditionally. When no part is subject, the
                // non-subject amount equals the whole gross.
                impostazioni.CompensoLordoEnasarco = CompensoLordoEnasarco;
                parcella.CompensoNonSoggettoEnasarco = (ImportoLordoDocumento - ImportoSoggettoEnasarco);
                parcella.CompensoSoggettoEnasarco = ImportoSoggettoEnasarco;
                parcella.ContributoEnasarcoTotale = ContributoEnasarco;
                CalcolaProporzioneEnasarco(parcella, impostazioni);
            }
            else
            {
                // In manual mode the user's CompensoLordo and subject amount are kept, and only
                // their difference is derived, e.g. 1000 − 800 = 200.
                parcella.CompensoNonSoggettoRitenutaAcconto = parcella.CompensoLordo - parcella.CompensoSoggettoRitenutaAcconto;
            }

            // Runs last so the base-currency copies reflect the final amounts written above.
            ImpostaValoriValutaBase(parcella);
            parcella.CalcolaTotaliDocumento(CambioEDI);
        }
        /// <summary>
        /// Chooses the VAT code for the cassa row. When cassa is subject to VAT, it looks at
        /// Normale rows: if any row uses parcella.CodiceIvaCassa, the settings' IvaImponibile is
        /// returned, not that row's code. Otherwise the first Normale row's code in list order is
        /// used, and IvaImponibile is used when there are no such rows. When cassa is not subject
        /// to VAT, NonImponibileASpese rows are checked against IvaNonImponibile in the same way.
        /// </summary>
        public String GetCodIvaCassa(ImpostazioniPercipienti impostazioni, DatiParcelle parcella)
        {
            string codIvaCassa = String.Empty;
            if (impostazioni.CassaSoggettaIva == true)
            {
                var valoriParcella = parcella.Righe.Where(r => r.TipoRiga == Enum.TipoRigaParcella.Normale).ToList();
                if (valoriParcella.Count != 0)
                {
                    if (valoriParcella.Where(r => r.CodIva == parcella.CodiceIvaCassa).ToList().Count != 0)
                        codIvaCassa = impostazioni.IvaImponibile;
                    else
                        codIvaCassa = valoriParcella[0].CodIva;
                }
                else
                    codIvaCassa = impostazioni.IvaImponibile;
            }
            else
            {
                var valoriParcella = parcella.Righe.Where(r => r.TipoRiga == Enum.TipoRigaParcella.NonImponibileASpese).ToList();
                if (valoriParcella.Count != 0)
                {
                    if (valoriParcella.Where(r => r.CodIva == impostazioni.IvaNonImponibile).ToList().Count != 0)
                        codIvaCassa = impostazioni.IvaNonImponibile;
                    else
                        codIvaCassa = valoriParcella[0].CodIva;
                }
                else
                    codIvaCassa = impostazioni.IvaNonImponibile;
            }

            return codIvaCassa;
        }
        public void CalcolaRitenuta(DatiParcelle parcella, ImpostazioniPercipienti impostazioni, ref Decimal importoSoggettoIrpef
            , ref Decimal ritenuta, ref Decimal compensoLordo)
        {
            // Combined rate that turns the gross straight into the withholding. For example,
            // PercentualeRitenuta 20 and PercentualeImponibile 50 give 20 / 100 × 50 = 10.
            var aliquotaRitenuta = impostazioni.PercentualeRitenuta / 100 * impostazioni.PercentualeImponibile;

            // The subject gross is assembled by the utility from each component and its "subject
            // to withholding" flag; which component flags live on the parcella and which on the
            // settings is fixed by this argument list.
            compensoLordo = UtilityPercipienti.CalcolaCompensoLordoSoggetto(parcella.ImponibileSoggettoRitenutaAcconto, parcella.Imponibile,
                impostazioni.SpeseSoggetteRitenutaAcconto, parcella.SpeseAnticipate, parcella.NonImponibileSoggettoRitenutaAcconto,
                parcella.NonImponibile, parcella.RivalsaSoggettaRitenutaAcconto, parcella.Rivalsa,
                impostazioni.CassaSoggettaRitenuta, parcella.Cassa, parcella.BolliSoggettiRitenutaAcconto, parcella.Bolli);

            // Both outputs come from the same subject gross: the withholding at the combined rate,
            // and the IRPEF base at PercentualeImponibile alone.
            ritenuta = CambioEDI.ValutaDocumento.CalcolaImposta(compensoLordo, aliquotaRitenuta);
            importoSoggettoIrpef = CambioEDI.ValutaDocumento.CalcolaImposta(compensoLordo, impostazioni.PercentualeImponibile);
        }

        public void CalcolaEnasarco(DatiParcelle parcella, ImpostazioniPercipienti impostazioni, ref Decimal importoSoggettoEnasarco
            , ref Decimal enasarco, ref Decimal compensoLordoEnasarco)
        {
            // Combined Enasarco rate, built like the withholding one. For example, 8.5 / 100 × 100
            // = 8.5 when the whole amount is subject.
            var aliquotaEnasarco = impostazioni.PercentualeEnasarco / 100 * impostazioni.PercentualeImponibileEnasarco;
           
            compensoLordoEnasarco = UtilityPercipienti.CalcolaCompensoLordoSoggetto(parcella.ImponibileSoggettoEnasarco, parcella.Imponibile, impostazioni.SpeseSoggetteEnasarco,
               parcella.SpeseAnticipate, parcella.NonImponibileSoggettoEnasarco, parcella.NonImponibile, parcella.RivalsaSoggettaEnasarco, parcella.Rivalsa,
               impostazioni.CassaSoggettaEnasarco, parcella.Cassa, parcella.BolliSoggettoEnasarco, parcella.Bolli);

            // For notes coming from agent pro formas, the computed base is capped by
            // parcella.CompensoSoggettoEnasarco. For example, computed 1200 and stored 800 give
            // 800. A stored 0 caps only when MassimaleRaggiunto is true, which yields 0; otherwise
            // 1200 is kept.
            if (FromProformaAgenti || ParcellaGenerataDaProforma)
            {
                if (compensoLordoEnasarco > parcella.CompensoSoggettoEnasarco)
                {
                    if (parcella.CompensoSoggettoEnasarco != 0 || this.MassimaleRaggiunto)
                        compensoLordoEnasarco = parcella.CompensoSoggettoEnasarco;
                }
            }

            // Uses the base after any cap, so the contribution and the subject amount stay
            // consistent with each other.
            enasarco = CambioEDI.ValutaDocumento.CalcolaImposta(compensoLordoEnasarco, aliquotaEnasarco);
            importoSoggettoEnasarco = CambioEDI.ValutaDocumento.CalcolaImposta(compensoLordoEnasarco, impostazioni.PercentualeImponibileEnasarco);
        }

        /// <summary>
        /// Adds to the incoming ref values rather than replacing them, so callers must pass zeros.
        /// Spese, rivalsa and cassa never enter this base. The contribution is computed on the full
        /// base, and then both the base and the contribution are taken at (100 −
        /// PercentualeRiduzioneInps); a 5 reduction passes 95.
        /// </summary>
        public void CalcolaContributoInps(DatiParcelle parcella, ImpostazioniPercipienti impostazioni, ref Decimal importoSoggettoInps
            , ref Decimal contributoInps)
        {
            if (parcella.ImponibileSoggettoInps)
                importoSoggettoInps = importoSoggettoInps + parcella.Imponibile;
            if (parcella.NonImponibileSoggettoInps)
                importoSoggettoInps = importoSoggettoInps + parcella.NonImponibile;
            if (parcella.BolliSoggettiInps)
                importoSoggettoInps = importoSoggettoInps + parcella.Bolli;

            contributoInps = contributoInps + CambioEDI.ValutaDocumento.CalcolaImposta(importoSoggettoInps, impostazioni.PercentualeInps);

            importoSoggettoInps = CambioEDI.ValutaDocumento.CalcolaPercentuale(importoSoggettoInps,
                (100 - impostazioni.PercentualeRiduzioneInps));

            contributoInps = CambioEDI.ValutaDocumento.CalcolaPercentuale(contributoInps,
                (100 - impostazioni.PercentualeRiduzioneInps));
        }


        /// <summary>
        /// The reduction is applied to the base first and the rate afterwards. For example, with
        /// riduzione 10 the base is taken at 90 before PercentualeInail is applied.
        /// </summary>
        public Decimal CalcolaContributoInail(Decimal imponibileContributoInail, Decimal percentualeRiduzioneInail
            , Decimal percentualeInail)
        {
            var contributoInail = CambioEDI.ValutaDocumento.CalcolaPercentuale(imponibileContributoInail, (100 - percentualeRiduzioneInail));

            return CambioEDI.ValutaDocumento.CalcolaImposta(contributoInail, percentualeInail);
        }
        /// <summary>
        /// Splits a contribution two thirds to the company and the rest to the payee. The payee
        /// part is the remainder rather than a separately rounded third, so the two always add back
        /// to the total. For example, 100 gives Arrotonda(66.666…) and 100 minus that.
        /// </summary>
        public void CalcolaProporzioneContributo(DatiParcelle parcella, Decimal contributo, bool calcoloInps)
        {
            if (calcoloInps)
            {
                parcella.ContributoAzienda = CambioEDI.ValutaDocumento.Arrotonda((contributo * 2) / 3);
                parcella.ContributoInpsPercipiente = contributo - parcella.ContributoAzienda;
            }
            else
            {
                parcella.ContributoInailAzienda = CambioEDI.ValutaDocumento.Arrotonda((contributo * 2) / 3);
                parcella.ContributoInailPercipiente = contributo - parcella.ContributoInailAzienda;
            }
        }
        /// <summary>
        /// The company share is the Azienda percentage of the total, and the payee share is the
        /// remainder, so rounding never makes the parts differ from the total.
        /// </summary>
        public void CalcolaProporzioneEnasarco(DatiParcelle parcella, ImpostazioniPercipienti impostazioni)
        {
            parcella.EnasarcoAzienda = CambioEDI.ValutaDocumento.CalcolaPercentuale(parcella.ContributoEnasarcoTotale, impostazioni.PercentualeEnasarcoAzienda);
            parcella.EnasarcoPercipienti = parcella.ContributoEnasarcoTotale - parcella.EnasarcoAzienda;
        }
        public void SetAliquoteIvaEDI(IEnumerable<AliquotaIva> aliquotaIvaEDI)
        {
            this.AliquoteIvaEDI = aliquotaIvaEDI;
        }
        /// <summary>
        /// Converts every document-currency amount on the parcella into its VB counterpart. Each
        /// helper writes distinct fields, and ImpostaValoriVBRitenuta also converts the INPS base
        /// ImponibileContributo.
        /// </summary>
        public void ImpostaValoriValutaBase(DatiParcelle Parcella)
        {
            ImpostaValoriVBParcella(Parcella);
            ImpostaValoriVBRitenuta(Parcella);
            ImpostaValoriVBInps(Parcella);
            ImpostaValoriVBInail(Parcella);
            ImpostaValoriVBEnasarco(Parcella);
        }

        public void ImpostaValoriVBEnasarco(DatiParcelle Parcella)
        {
            Parcella.ContributoEnasarcoTotaleVB = CambioEDI.ControvaloreVB(Parcella.ContributoEnasarcoTotale);
            Parcella.EnasarcoAziendaVB = CambioEDI.ControvaloreVB(Parcella.EnasarcoAzienda);
            Parcella.EnasarcoPercipientiVB = CambioEDI.ControvaloreVB(Parcella.EnasarcoPercipienti);
        }

        public void ImpostaValoriVBInail(DatiParcelle Parcella)
        {
            Parcella.ImponibileContributoInailVB = CambioEDI.ControvaloreVB(Parcella.ImponibileContributoInail);
            Parcella.ContributoInailVB = CambioEDI.ControvaloreVB(Parcella.ContributoInail);
            Parcella.ContributoInailAziendaVB = CambioEDI.ControvaloreVB(Parcella.ContributoInailAzienda);
            Parcella.ContributoInailPercipienteVB = CambioEDI.ControvaloreVB(Parcella.ContributoInailPercipiente);
        }

        public void ImpostaValoriVBInps(DatiParcelle Parcella)
        {
            Parcella.ContributoInpsVB = CambioEDI.ControvaloreVB(Parcella.ContributoInps);
            Parcella.ContributoAziendaVB = CambioEDI.ControvaloreVB(Parcella.ContributoAzienda);
            Parcella.ContributoInpsPercipienteVB = CambioEDI.ControvaloreVB(Parcella.ContributoInpsPercipiente);
        }

        public void ImpostaValoriVBRitenuta(DatiParcelle Parcella)
        {
            Parcella.CompensoLordoVB = CambioEDI.ControvaloreVB(Parcella.CompensoLordo);
            Parcella.CompensoNonSoggettoRitenutaAccontoVB = CambioEDI.ControvaloreVB(Parcella.CompensoNonSoggettoRitenutaAcconto);
            Parcella.CompensoSoggettoRitenutaAccontoVB = CambioEDI.ControvaloreVB(Parcella.CompensoSoggettoRitenutaAcconto);
            Parcella.ImponibileContributoVB = CambioEDI.ControvaloreVB(Parcella.ImponibileContributo);
            Parcella.RitenutaVB = CambioEDI.ControvaloreVB(Parcella.Ritenuta);
        }

        public void ImpostaValoriVBParcella(DatiParcelle Parcella)
        {
            Parcella.ImponibileVB = CambioEDI.ControvaloreVB(Parcella.Imponibile);
            Parcella.NonImponibileVB = CambioEDI.ControvaloreVB(Parcella.NonImponibile);
            Parcella.SpeseAnticipateVB = CambioEDI.ControvaloreVB(Parcella.SpeseAnticipate);
            Parcella.CassaVB = CambioEDI.ControvaloreVB(Parcella.Cassa);
            Parcella.RivalsaVB = CambioEDI.ControvaloreVB(Parcella.Rivalsa);
            Parcella.BolliVB = CambioEDI.ControvaloreVB(Parcella.Bolli);
            Parcella.ImpostaVB = CambioEDI.ControvaloreVB(Parcella.Imposta);
            Parcella.TotaleDocumentoVB = CambioEDI.ControvaloreVB(Parcella.TotaleDocumento);
        }
        /// <summary>
        /// Overwrites parcella.Rivalsa and parcella.Cassa from the causale's percentages. Cassa is
        /// computed on a base that can include the new rivalsa and the anticipated expenses. For
        /// example, Imponibile 1000 with both options on and Spese 100 gives a cassa base of 1100 +
        /// Rivalsa.
        /// </summary>
        public void CalcolaCassaRivalsa(DatiParcelle parcella, ImpostazioniPercipienti impostazioni )
        {
            Decimal basedicalcolo = parcella.Imponibile + parcella.NonImponibile;

            parcella.Rivalsa = CambioEDI.ValutaDocumento.CalcolaPercentuale(basedicalcolo
                , impostazioni.CausalePercipientiEDI.PercentualeRivalsaPrevidenziale);

            if (impostazioni.CausalePercipientiEDI.RivalsaInCassaAlbo)
                basedicalcolo = basedicalcolo + parcella.Rivalsa;

            if (impostazioni.SpeseSoggetteCassa)
                basedicalcolo = basedicalcolo + parcella.SpeseAnticipate;

            parcella.Cassa = CambioEDI.ValutaDocumento.CalcolaPercentuale(basedicalcolo
                , impostazioni.CausalePercipientiEDI.PercentualeCassaAlbo);
        }

        /// <summary>
        /// Si ottiene come Compenso - Servizi già addebitati separatamente nel cliente
        /// con lo stesso aggregato da cui deriva la riga Normale considerata
        /// </summary>
        public Decimal GetImponibileAgenteIniziale(bool speseSoggettoEnasarco)
        {
            // Rows of type Ritenuta count as zero when expenses are not subject to Enasarco, while
            // all six values are subtracted when they are. For example, BaseDiCalcolo 1000,
            // Valore1 100 (Ritenuta) and Valore2 50 give 950 in the first case and 850 in the
            // second.
            decimal result = default(decimal);
            if (MassimaleRaggiunto==false)
            {
                if (!speseSoggettoEnasarco)
                {
                    result += this.TipoRiga1 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore1;
                    result += this.TipoRiga2 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore2;
                    result += this.TipoRiga3 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore3;
                    result += this.TipoRiga4 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore4;
                    result += this.TipoRiga5 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore5;
                    result += this.TipoRiga6 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore6;
                    return BaseDiCalcolo - result;
                }
                return BaseDiCalcolo - this.Valore1 - this.Valore2 - this.Valore3 - this.Valore4 - this.Valore5 - this.Valore6;
            }
            // Once the ceiling is reached, the same subtraction starts from CompensoAgente instead
            // of BaseDiCalcolo.
            if (!speseSoggettoEnasarco)
            {
                result += this.TipoRiga1 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore1;
                result += this.TipoRiga2 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore2;
                result += this.TipoRiga3 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore3;
                result += this.TipoRiga4 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore4;
                result += this.TipoRiga5 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore5;
                result += this.TipoRiga6 == Enum.TipoRigaParcella.Ritenuta ? 0 : this.Valore6;
                return CompensoAgente - result;
            }
            return CompensoAgente - this.Valore1 - this.Valore2 - this.Valore3 - this.Valore4 - this.Valore5 - this.Valore6;
        }

    }
}
