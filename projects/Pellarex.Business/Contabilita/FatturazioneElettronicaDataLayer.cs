/*
 * Builds the accounting data for an incoming electronic invoice: net amounts and offset accounts
 * (contropartite) for each invoice line, and VAT codes with their nature descriptions for each VAT
 * summary row. GetContropartite and GetNature are the entry points; both resolve values through
 * ordered fallback chains that stop at the first non-blank result. The data comes from the AlbeTor
 * helpers and from direct SQL reads against the TEL and STD tables. GetTipoDocPACollegato and
 * GetCausaleAutofattura choose accounting causali from the document property and the company
 * parameters, based on the VAT sign.
 */
namespace Pellarex.Contabilita
{
    #region Imports
    using Pellarex.Common;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;
    using System.Collections.Generic;
    using System.Data;
    #endregion

    public class FatturazioneElettronicaDataLayer : Pellarex.EstroAF.Engines.DataLayerBase
    {
        /// <summary>
        /// The constructor is protected, so only derived classes can create an instance; item is
        /// passed unchanged to DataLayerBase.
        /// </summary>
        protected FatturazioneElettronicaDataLayer(string item) : base(item)
        {
        }

        /// <summary>
        /// Returns one entry per XML line, in input order, carrying the line number, the article,
        /// the net amount and the offset account. An empty line list gives an empty result, but the
        /// property lookup above the loop still runs.
        /// </summary>
        public List<TELContropartitaEntity> GetContropartite(int idAnagrafica, List<XmlFatturazioneElettronicaRiga> xmlRigheContropartita, string codProprieta, bool forzaScalataProprieta, string tipoDocumento)
        {
            #region Contropartita da propr
            // The property-level account and its description are resolved once, before the loop,
            // and reused for every line that has no article-specific mapping or when
            // forzaScalataProprieta is set.
            ProprietaDocumentoContabile proprietaPrimaNotaEDI = AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, codProprieta);
            string codContropartitaPropr = this.GetContropartita(proprietaPrimaNotaEDI, idAnagrafica);
            string descrizioneContropartitaPropr = AlbeTorCommon.GetPianoDeiContiSemplificato(this.AlbeTor, codContropartitaPropr).Descrizione;
            #endregion

            List<TELContropartitaEntity> contropartite = new List<TELContropartitaEntity>();

            foreach (var riga in xmlRigheContropartita)
            {
                TELContropartitaEntity contropartita = new TELContropartitaEntity();
                contropartita.Articolo = riga.Articolo;

                var tipoDocumentoSempl = UtilityGestionale.IsFatturaElettronicaSemplificata(tipoDocumento);

                // A simplified invoice can carry a VAT rate but no separate tax amount, so the tax
                // is split out of the gross line amount with the rate. In every other case the
                // stated tax is subtracted, for example 122 - 22 = 100.
                if (riga.Imposta == decimal.Zero && riga.AliquotaIva != decimal.Zero && tipoDocumentoSempl)
                {

                    var docCambio = new Cambio(new Valuta(), new Valuta(), decimal.Zero, UserContext.Current.DataApplicazione, false);
                    decimal impScorporata = docCambio.ValutaDocumento.ScorporaImposta(riga.ImportoRiga, riga.AliquotaIva);
                    contropartita.Importo = riga.ImportoRiga - impScorporata;
                }
                else
                {
                    contropartita.Importo = riga.ImportoRiga - riga.Imposta;
                }

                // The lookup runs for every line, even when forzaScalataProprieta makes its result
                // unused.
                var datiConto = GetDatiConto(idAnagrafica, riga.Articolo);

                // When forced, the property account always wins. Otherwise the supplier/article
                // mapping from TELContropartite is used, and the property account is the fallback.
                if (forzaScalataProprieta)
                {
                    contropartita.CodConto = codContropartitaPropr;
                    contropartita.DescrizioneConto = descrizioneContropartitaPropr;
                }
                else
                {
                    if (datiConto != null)
                    {
                        contropartita.CodConto = datiConto["CodContropartita"];
                        contropartita.DescrizioneConto = datiConto["Descrizione"];
                    }
                    else
                    {
                        contropartita.CodConto = codContropartitaPropr;
                        contropartita.DescrizioneConto = descrizioneContropartitaPropr;
                    }
                }

                contropartita.NumeroLinea = riga.NumeroLinea;
                contropartite.Add(contropartita);
            }

            return contropartite;
        }

        /// <summary>
        /// Returns null when TELContropartite has no row for this supplier and article; otherwise
        /// only the first row is used. Because the join is a LEFT JOIN, a code that is missing from
        /// the chart of accounts gives an empty description, since DBNull converts to an empty
        /// string.
        /// </summary>
        private Dictionary<string, string> GetDatiConto(int idAnagrafica, string codArt)
        {
            var db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();

            parameters.Add(new DataParameter("@idAnagrafica", DataType.String, idAnagrafica));
            parameters.Add(new DataParameter("@codArticolo", DataType.String, codArt));

            DataTable dt = new DataTable();

            db.ExecuteRead(dt,
                @"Select CodContropartita, STDPianoDeiConti.Descrizione 
                from TELContropartite
                Left Join STDPianoDeiConti ON TELContropartite.CodContropartita = STDPianoDeiConti.CodConto 
                WHERE(IdAnagrafica = @idAnagrafica AND CodArticolo = @codArticolo)", parameters);

            return dt.Rows.Count == 0 ?
                null :
                new Dictionary<string, string>()
                {
                    { "CodContropartita", dt.Rows[0]["CodContropartita"].ToString() },
                    { "Descrizione", dt.Rows[0]["Descrizione"].ToString() }

                };
        }

        /// <summary>
        /// Tries the property's first, second and third default source in that order and keeps the
        /// first non-blank account code. If all three are blank, the third result is returned as
        /// is.
        /// </summary>
        private string GetContropartita(ProprietaDocumentoContabile proprietaPrimaNotaEDI, int idAnagrafica)
        {
            string codConto = DefaultContropartita(proprietaPrimaNotaEDI.PrimoDefaultContropartita, idAnagrafica, proprietaPrimaNotaEDI.Contropartita);
            if (string.IsNullOrWhiteSpace(codConto))
            {
                codConto = DefaultContropartita(proprietaPrimaNotaEDI.SecondoDefaultContropartita, idAnagrafica, proprietaPrimaNotaEDI.Contropartita);
            }
            if (string.IsNullOrWhiteSpace(codConto))
            {
                codConto = DefaultContropartita(proprietaPrimaNotaEDI.TerzoDefaultContropartita, idAnagrafica, proprietaPrimaNotaEDI.Contropartita);
            }

            return codConto;
        }

        /// <summary>
        /// Maps one default source to an account code: the supplier's own account, the company's
        /// supplier account, or the account set on the property. Any other enum value gives an
        /// empty string.
        /// </summary>
        private string DefaultContropartita(TipoDefaultContropartitaContabile tipoDefaultContropartita, int idAnagrafica, string ContropartitaProprietà)
        {
            string codConto = string.Empty;

            switch (tipoDefaultContropartita)
            {
                case TipoDefaultContropartitaContabile.FornitoreCliente:
                    AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaFornitore(this.AlbeTor, idAnagrafica);
                    codConto = anagrafica.Contropartita;
                    break;
                case TipoDefaultContropartitaContabile.Azienda:
                    ParametriAziendaConti parAzienda = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
                    codConto = parAzienda.ContropartitaFornitori;
                    break;
                case TipoDefaultContropartitaContabile.Proprieta:
                    codConto = ContropartitaProprietà;
                    break;
            }

            return codConto;
        }

        /// <summary>
        /// Produces one result per VAT row, in input order. Each row's Natura is overwritten on the
        /// caller's object with the normalized value, so that value is both searched and copied
        /// into the result.
        /// </summary>
        public List<AssegnaNaturaFattElRiga> GetNature(List<XmlFatturazioneElettronicaRigaIva> righeIva, int idAnagrafica, DateTime dataRegistrazione)
        {
            List<AssegnaNaturaFattElRiga> natureList = new List<AssegnaNaturaFattElRiga>();
            foreach (var iva in righeIva)
            {
                var db = DataDBFactory.DBCreate();

                string codIva = String.Empty;
                // With a non-zero rate, the nature is replaced by the rate's integer part, for
                // example 22.00 becomes "22". The later lookups then receive a percentage string
                // instead of an N code.
                iva.Natura = this.CheckNaturaPercentuale(iva.PercIva, iva.Natura);

                // The description is empty when STDNaturaIva has no matching code, which includes
                // the percentage strings produced above.
                string naturaDescrizione = this.GetDescrizioneNatura(iva.Natura);

                codIva = GetNatura(idAnagrafica, iva.PercIva, iva.Natura, dataRegistrazione);

                this.AssegnaLista(codIva, naturaDescrizione, iva, natureList);
            }
            return natureList;
        }

        private string GetDescrizioneNatura(string natura)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@natura", DataType.String, natura));
            db.ExecuteRead(dt, "SELECT Descrizione FROM STDNAturaIva WHERE Codice = @natura", parametri);

            return dt.Rows.Count == 0 ? string.Empty : dt.Rows[0]["Descrizione"].ToString();
        }

        /// <summary>
        /// Resolves the VAT code in five steps: the supplier's nature mapping, the supplier's
        /// default EDI rate, the global nature/rate table, the company default, and finally the
        /// STDIva table. The first non-blank value is returned. The last step can still return an
        /// empty string.
        /// </summary>
        public string GetNatura(int idAnagrafica, decimal percIva, string natura, DateTime dataRegistrazione)
        {
            string codIva = this.GetNaturaFornitore(idAnagrafica, natura);

            if (!string.IsNullOrWhiteSpace(codIva))
            {
                return codIva;
            }

            codIva = this.GetAliquotaAnagrafica(idAnagrafica, natura, percIva, dataRegistrazione);

            if (!string.IsNullOrWhiteSpace(codIva))
            {
                return codIva;
            }

            codIva = this.GetNaturaAliquota(natura);

            if (!string.IsNullOrWhiteSpace(codIva))
            {
                return codIva;
            }

            codIva = this.GetAliquotaParametriAzienda(percIva, natura);

            if (!string.IsNullOrWhiteSpace(codIva))
            {
                return codIva;
            }

            codIva = this.GetAliquota(natura, dataRegistrazione);

            return codIva;
        }

        /// <summary>
        /// Gives an empty string when no integration entry is requested. Otherwise it returns the
        /// integration document type of the chosen causale.
        /// </summary>
        public string GetTipoDocPACollegato(bool generaPrimaNotaIntegrazione, Segno segnoIVA, ProprietaDocumentoContabile proprietaPrimaNotaEDI)
        {
            string tipoDocumento = this.GetCausaleContabileTipoDocumentoCollegato(generaPrimaNotaIntegrazione, segnoIVA, proprietaPrimaNotaEDI);
            return !string.IsNullOrEmpty(tipoDocumento) ? AlbeTorCommon.GetCausaliContabili(this.AlbeTor, tipoDocumento).TipoDocumentoIntegrazione : string.Empty;
        }

        /// <summary>
        /// GetCausaleIntegrazione never returns blank because of its literal fallbacks, so when
        /// generaPrimaNotaIntegrazione is true the caller always gets a causale to look up.
        /// </summary>
        private string GetCausaleContabileTipoDocumentoCollegato(bool generaPrimaNotaIntegrazione, Segno segnoIVA, ProprietaDocumentoContabile proprietaPrimaNotaEDI)
        {
            return (generaPrimaNotaIntegrazione) ? this.GetCausaleIntegrazione(segnoIVA, proprietaPrimaNotaEDI) : string.Empty;
        }

        /// <summary>
        /// Any sign other than Negativo takes the invoice branch. In each branch the property value
        /// wins when it is non-empty, and the company's integration causale is used otherwise.
        /// </summary>
        public string GetCausaleAutofattura(Segno segnoIva, ProprietaDocumentoContabile proprietaPrimaNotaEDI)
        {
            ParametriAziendaContabili params1 = AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor);
            if (segnoIva != Segno.Negativo)
            {
                if (!string.IsNullOrEmpty(proprietaPrimaNotaEDI.CausaleAutofattura))
                {
                    return proprietaPrimaNotaEDI.CausaleAutofattura;
                }
                return params1.CausaleIntegrazione;
            }
            if (!string.IsNullOrEmpty(proprietaPrimaNotaEDI.CausaleAutofatturaNC))
            {
                return proprietaPrimaNotaEDI.CausaleAutofatturaNC;
            }
            return params1.CausaleIntegrazioneNoteCredito;
        }

        /// <summary>
        /// Positivo selects the reverse-charge invoice causale and any other sign selects the
        /// credit-note one. Blank property values fall back to fixed codes.
        /// </summary>
        private string GetCausaleIntegrazione(Segno segnoIva, ProprietaDocumentoContabile proprietaPrimaNotaEDI)
        {
            string causaleContabile;
            if (segnoIva == Segno.Positivo)
            {
                causaleContabile = proprietaPrimaNotaEDI.CausaleFatturaReverseCharge;
            }
            else
            {
                causaleContabile = proprietaPrimaNotaEDI.CausaleNoteReverseCharge;
            }
            if (String.IsNullOrWhiteSpace(causaleContabile))
            {
                if (segnoIva == Segno.Positivo)
                {
                    causaleContabile = "AUFT";
                }
                else
                {
                    causaleContabile = "AUNC";
                }
            }
            return causaleContabile;
        }

        /// <summary>
        /// The company default VAT code is kept only when it fits the row. With a zero rate, the
        /// nature prefix must match the type: Parziale for N1 and N2, Esente for N3, Esclusa for
        /// N4. With a non-zero rate, the rates must be equal, so 22 against a default of 10 gives
        /// empty.
        /// </summary>
        private string GetAliquotaParametriAzienda(decimal percIva, string natura)
        {
            string codIva = string.Empty;

            ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            // An invalid parameter record leaves the code empty, and then no rate lookup is done.
            if (parametriAzienda.IsValid)
            {
                codIva = parametriAzienda.IvaDefault;
            }

            if (!string.IsNullOrEmpty(codIva))
            {
                AliquotaIva aliquotaIVA = AlbeTorCommon.GetAliquotaIva(this.AlbeTor, codIva);

                if (percIva == decimal.Zero)
                {
                    // Prefixes other than N1 to N4 reject nothing here, so a zero-rate row with
                    // such a nature keeps the default code.
                    if ((natura.Substring(0, 2) == "N1" && aliquotaIVA.TipologiaIva != TipoIva.Parziale) ||
                        (natura.Substring(0, 2) == "N2" && aliquotaIVA.TipologiaIva != TipoIva.Parziale) ||
                        (natura.Substring(0, 2) == "N3" && aliquotaIVA.TipologiaIva != TipoIva.Esente) || (natura.Substring(0, 2) == "N4" && aliquotaIVA.TipologiaIva != TipoIva.Esclusa))
                    {
                        codIva = string.Empty;
                    }
                }
                else
                {
                    if (percIva != aliquotaIVA.Aliquota)
                    {
                        codIva = string.Empty;
                    }
                }
            }

            return codIva;
        }

        /// <summary>
        /// Uses the supplier's default EDI rate only when its percentage equals percIva. For a zero
        /// rate, the nature prefix must also match the type. Unlike the company check, a prefix
        /// outside N1 to N4 returns empty.
        /// </summary>
        private string GetAliquotaAnagrafica(int idAnagrafica, string natura, decimal percIva, DateTime dataRegistrazione)
        {
            ContropartePrimaNotaResult cont = AlbeTorContabilita.GetContropartePrimaNotaResult(this.AlbeTor, TipoAnagraficaOperativa.Fornitore, idAnagrafica, string.Empty, dataRegistrazione, true);

            if (cont.AliquotaIvaEDIDefault.Aliquota == percIva)
            {
                if (percIva == decimal.Zero)
                {
                    if ((natura.Substring(0, 2) == "N1" && cont.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.Parziale) ||
                        (natura.Substring(0, 2) == "N2" && cont.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.Parziale) ||
                        (natura.Substring(0, 2) == "N3" && cont.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.Esente) || (natura.Substring(0, 2) == "N4" && cont.AliquotaIvaEDIDefault.TipologiaIva == TipoIva.Esclusa))
                    {
                        return cont.AliquotaIvaEDIDefault.Iva;
                    }
                    else { return string.Empty; }

                }
                else
                {
                    return cont.AliquotaIvaEDIDefault.Iva;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends one result that copies the row's normalized nature, amounts and VAT
        /// chargeability, together with the resolved code and the description.
        /// </summary>
        private void AssegnaLista(string codIva, string descrizione, XmlFatturazioneElettronicaRigaIva riga, List<AssegnaNaturaFattElRiga> natureLookup)
        {
            natureLookup.Add(new AssegnaNaturaFattElRiga()
            {
                Natura = riga.Natura,
                CodIva = codIva,
                Descrizione = descrizione,
                ImponibileImporto = riga.ImponibileImporto,
                Imposta = riga.Imposta,
                EsigibilitaIva = riga.EsigibilitaIVA
            });
        }

        /// <summary>
        /// decimal.ToInt32 truncates toward zero, so 10.5 gives "10". A zero rate keeps the
        /// original nature text.
        /// </summary>
        private string CheckNaturaPercentuale(decimal percIva, string natura)
        {
            return (percIva != 0) ? decimal.ToInt32(percIva).ToString() : natura;
        }

        /// <summary>
        /// Reads the supplier-specific nature mapping in TELNatureFornitore and returns the CodIva
        /// of the first row, or empty when there is none.
        /// </summary>
        private string GetNaturaFornitore(int idAnagrafica, string natura)
        {
            string codIva = string.Empty;

            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();
            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@natura", DataType.String, natura));
            db.ExecuteRead(dt, string.Format(
                 @"SELECT NF.CodNatura,NF.CodIva,N.Descrizione
                                FROM TELNatureFornitore NF
                                LEFT JOIN STDNaturaIva N ON NF.CodNatura = N.Codice
                                WHERE(NF.IdAnagrafica = {0} AND NF.CodNatura = @natura)", idAnagrafica), parametri);

            return dt.Rows.Count == 0 ? codIva : dt.Rows[0]["CodIva"].ToString();
        }

        /// <summary>
        /// The last fallback reads STDIva. A value starting with "N" is matched against the nature
        /// column, and anything else, such as "22", is matched against the percentage column.
        /// </summary>
        private string GetAliquota(string natura, DateTime dataRegistrazione)
        {
            string codIva = string.Empty;

            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            string sql = @"SELECT I.Natura,I.CodIva,N.Descrizione
                        FROM STDIva I
                        LEFT JOIN STDNaturaIva N ON N.Codice = I.Natura ";

            // Reading the first character needs a natura of at least one character.
            if (natura.Substring(0, 1) == "N")
            {
                sql += "WHERE I.Natura = @natura ";
            }
            else
            {
                sql += "WHERE I.PercIva = @natura ";
            }

            ParametriAzienda parametroAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);

            // With validity dates enabled, only codes with no end date, or one on or after the
            // registration date, qualify. @dataReg is added either way but is referenced only in
            // that case.
            if (parametroAzienda.AbilitaGestioneDateValidita)
            {
                sql += "AND (FineValidita is NULL or FineValidita >= @dataReg)";
            }

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@natura", DataType.String, natura));
            parametri.Add(new DataParameter("@dataReg", DataType.Date, dataRegistrazione));

            db.ExecuteRead(dt, sql, parametri);

            // Only the first returned row is used, and no ORDER BY is applied.
            return dt.Rows.Count == 0 ? codIva : dt.Rows[0]["CodIva"].ToString();
        }

        /// <summary>
        /// Reads the global nature-to-code table, which is not tied to a supplier, and takes the
        /// CodIva of the first matching row.
        /// </summary>
        private string GetNaturaAliquota(string natura)
        {
            string codIva = string.Empty;

            DataDB db = DataDBFactory.DBCreate();

            DataTable dt = new DataTable();

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@natura", DataType.String, natura));

            db.ExecuteRead(dt,
                @"SELECT CodNatura,CodIva,Descrizione
                                FROM TELNaturaAliquota              
                                WHERE CodNatura = @natura", parametri);

            return dt.Rows.Count == 0 ? codIva : dt.Rows[0]["CodIva"].ToString();
        }
    }
}
