/*
 * Gathers the bulk-update column names as string constants, so code that reads or writes a
 * replicated value can name a column through a compile-checked identifier instead of a literal.
 * Each constant's value equals its identifier, so renaming a grid column means changing the string
 * here and not the identifier. Because the members are const, other assemblies compile the strings
 * into themselves and must be rebuilt to see a change.
 */
namespace Pellarex.Servizi
{
    /// <summary>
    /// Column names of ProdottidaModificare, the rows of the bulk product update, as the grid names
    /// the column of a replicated value (IsSelected is the selection column every temp table has).
    /// </summary>
    public static class ColumnModificheMassive
    {
        public const string GestitoMatricole = "GestitoMatricole";
        public const string ProdottoMovimentato = "ProdottoMovimentato";
        public const string IsSelected = "IsSelected";
        public const string RagioneSocialeFornitore = "RagioneSocialeFornitore";
        public const string IdFornitore = "IdFornitore";
        /// <summary>
        /// Lead-time names are spread through the list: UnitaMisuraFattoreCorrezioneLeadTime here,
        /// then UnitaMisuraLeadTime, MoltiplicaFabbisognoPerLeadTime, LeadTimeProduzione and
        /// CorrezioneLT further down. The order carries no meaning, so a new name can be added
        /// anywhere.
        /// </summary>
        public const string UnitaMisuraFattoreCorrezioneLeadTime = "UnitaMisuraFattoreCorrezioneLeadTime";
        public const string Provenienza = "Provenienza";
        /// <summary>
        /// TipoFabbisogno comes in three parallel names, one each for Acquisto, Terzista and
        /// Produzione. They match the three QuantitaLottoStandard names further down.
        /// </summary>
        public const string TipoFabbisognoAcquisto = "TipoFabbisognoAcquisto";
        public const string TipoFabbisognoTerzista = "TipoFabbisognoTerzista";
        public const string TipoArticoloProduzione = "TipoArticoloProduzione";
        public const string TipoFabbisognoProduzione = "TipoFabbisognoProduzione";
        public const string UnitaMisuraLeadTime = "UnitaMisuraLeadTime";
        public const string SoggettoConai = "SoggettoConai";
        public const string NonGenerareDatiIntrastat = "NonGenerareDatiIntrastat";
        /// <summary>
        /// The Acq and Ven codes are separate columns from IvaAlMargine itself, so each needs its
        /// own constant.
        /// </summary>
        public const string CodIvaAlMargineAcq = "CodIvaAlMargineAcq";
        public const string CodIvaAlMargineVen = "CodIvaAlMargineVen";
        public const string MaterialeConai = "MaterialeConai";
        /// <summary>
        /// SottocentroCosto and CentroCosto each come as an Acquisti name and a Vendite name, and
        /// the two pairs are listed apart from each other.
        /// </summary>
        public const string SottocentroCostoAcquisti = "SottocentroCostoAcquisti";
        public const string SottocentroCostoVendite = "SottocentroCostoVendite";
        public const string UnitaMisuraVendite = "UnitaMisuraVendite";
        public const string UnitaMisuraAcquisto = "UnitaMisuraAcquisto";
        public const string NonStampareNoteEsplose = "NonStampareNoteEsplose";
        public const string QuantitaLottoStandardAcquisto = "QuantitaLottoStandardAcquisto";
        public const string QuantitaLottoStandardProduzione = "QuantitaLottoStandardProduzione";
        public const string QuantitaLottoStandardTerzista = "QuantitaLottoStandardTerzista";
        public const string CodServizioCPA = "CodServizioCPA";
        public const string RapportoPesoKGMassaNetta = "RapportoPesoKGMassaNetta";
        /// <summary>
        /// ProvOrigine, CodNomenclatura, CodPaeseOrigine and CodUnMisSupp are four separate
        /// columns. Each must match its grid column name exactly, including case.
        /// </summary>
        public const string ProvOrigine = "ProvOrigine";
        public const string CodNomenclatura = "CodNomenclatura";
        public const string CodPaeseOrigine = "CodPaeseOrigine";
        public const string CodUnMisSupp = "CodUnMisSupp";
        public const string CodCatServizi = "CodCatServizi";
        public const string Famiglia = "Famiglia";
        public const string Classe = "Classe";
        public const string Natura = "Natura";
        public const string Marca = "Marca";
        public const string Modello = "Modello";
        public const string CatMerc = "CatMerc";
        public const string CatVal = "CatVal";
        public const string Reparto = "Reparto";
        public const string DepositoProvenienza = "DepositoProvenienza";
        public const string IvaAlMargine = "IvaAlMargine";
        public const string CentroCostoAcquisti = "CentroCostoAcquisti";
        public const string CentroCostoVendite = "CentroCostoVendite";
        public const string MoltiplicaFabbisognoPerLeadTime = "MoltiplicaFabbisognoPerLeadTime";
        public const string LeadTimeProduzione = "LeadTimeProduzione";
        public const string CorrezioneLT = "CorrezioneLT";
        public const string CostoAcquisto = "CostoAcquisto";
        public const string CostoStandard = "CostoStandard";
        public const string EsplodiNoteInAutomatico = "EsplodiNoteInAutomatico";
        /// <summary>
        /// PesoNetto and PesoLordo, like PercentualeScarto and PercentualeSfrido, are separate
        /// columns interleaved in the list rather than grouped.
        /// </summary>
        public const string PesoNetto = "PesoNetto";
        public const string PercentualeScarto = "PercentualeScarto";
        public const string PesoLordo = "PesoLordo";
        public const string PercentualeSfrido = "PercentualeSfrido";
        /// <summary>
        /// The four Cat names close the list, while CatMerc and CatVal appear above; all six are
        /// distinct columns.
        /// </summary>
        public const string CatStat = "CatStat";
        public const string CatProvv = "CatProvv";
        public const string CatScontoCliente = "CatScontoCliente";
        public const string CatScontoFornitore = "CatScontoFornitore";
    }
}
