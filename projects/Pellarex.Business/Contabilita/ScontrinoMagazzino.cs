/*
 * Describes one warehouse-movement row held in a temporary table. It carries header data (cause
 * code, deposit, counterpart), line data (article, unit, quantities, unit value, four percentage
 * discounts and a value discount, VAT code, taxable amount), lot, serial, variant and coordinate
 * identifiers, job codes, and a block of per-article flags. Every member is an auto-property with
 * DataMember for serialization and Column naming its column. The setters raise no notifications
 * and do no calculation, unlike the entity classes elsewhere. Several property names differ from
 * their column names, so code that reads the table by column must use the Column names.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Movimento di magazzino
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ScontrinoMagazzino : AbstractTempTableItem
    {
        #region Dati Testata
        /// <summary>
        /// Property Causale maps to column CodCausale. Deposito maps to CodDep in the same way, as
        /// do Articolo to CodArt, UnitaMisura to CodUnMis, Iva to CodIva, Commessa to CodCommessa
        /// and SottoCommessa to CodSottoCommessa.
        /// </summary>
        [DataMember]
        [Column( Name = "CodCausale" )]
        public string Causale { get; set; }

        [DataMember]
        [Column( Name = "CodDep" )]
        public string Deposito { get; set; }

        /// <summary>
        /// An int, so an unset counterpart reads as 0 rather than null; RagioneSociale is a
        /// separate string and is not kept in step with it here.
        /// </summary>
        [DataMember]
        [Column( Name = "IdAnagrafica" )]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Column( Name = "RagioneSociale" )]
        public string RagioneSociale { get; set; }
        #endregion

        #region Dati Riga
        [DataMember]
        [Column( Name = "CodArt" )]
        public string Articolo { get; set; }

        [DataMember]
        [Column( Name = "Descrizione" )]
        public string Descrizione { get; set; }

        [DataMember]
        [Column( Name = "CodUnMis" )]
        public string UnitaMisura { get; set; }

        /// <summary>
        /// Nothing in this class keeps Qta, FattoreConversione and QtaBase consistent; whoever
        /// fills the row sets each one on its own. The same holds for QtaDettaglio and
        /// QtaDettaglioBase.
        /// </summary>
        [DataMember]
        [Column( Name = "FattoreConversione" )]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        [Column( Name = "Qta" )]
        public decimal Qta { get; set; }

        [DataMember]
        [Column( Name = "QtaBase" )]
        public decimal QtaBase { get; set; }

        [DataMember]
        [Column( Name = "ValoreUnitario" )]
        public decimal ValoreUnitario { get; set; }

        /// <summary>
        /// The property drops the Perc prefix of its column, and Sconto2 to Sconto4 follow the same
        /// pattern. ScontoAValore is a separate decimal that is not combined with them here.
        /// </summary>
        [DataMember]
        [Column( Name = "PercSconto1" )]
        public decimal Sconto1 { get; set; }

        [DataMember]
        [Column( Name = "PercSconto2" )]
        public decimal Sconto2 { get; set; }

        [DataMember]
        [Column( Name = "PercSconto3" )]
        public decimal Sconto3 { get; set; }

        [DataMember]
        [Column( Name = "PercSconto4" )]
        public decimal Sconto4 { get; set; }

        [DataMember]
        [Column( Name = "ScontoAValore" )]
        public decimal ScontoAValore { get; set; }

        /// <summary>
        /// Holds a code string, since it maps to CodIva, not a numeric rate.
        /// </summary>
        [DataMember]
        [Column( Name = "CodIva" )]
        public string Iva { get; set; }

        [DataMember]
        [Column( Name = "Imponibile" )]
        public decimal Imponibile { get; set; }

        [DataMember]
        [Column( Name = "QtaDettaglio" )]
        public decimal QtaDettaglio { get; set; }

        [DataMember]
        [Column( Name = "QtaDettaglioBase" )]
        public decimal QtaDettaglioBase { get; set; }
        #endregion

        #region Lotti - Matricole - Varianti
        /// <summary>
        /// The numeric id and the text code of the lot are kept side by side; an unset row has
        /// IdLotto 0 and Lotto null, and the same pairing applies to IdMatricola and Matricola.
        /// </summary>
        [DataMember]
        [Column( Name = "IdLotto" )]
        public int IdLotto { get; set; }

        [DataMember]
        [Column( Name = "Lotto" )]
        public string Lotto { get; set; }

        [DataMember]
        [Column( Name = "IdMatricola" )]
        public int IdMatricola { get; set; }

        [DataMember]
        [Column( Name = "Matricola" )]
        public string Matricola { get; set; }

        /// <summary>
        /// Five fixed variant slots; NrVarianti at the end of the class is a separate count, and
        /// nothing here ties it to how many of these slots are filled.
        /// </summary>
        [DataMember]
        [Column( Name = "IdVariante1" )]
        public int IdVariante1 { get; set; }

        [DataMember]
        [Column( Name = "IdVariante2" )]
        public int IdVariante2 { get; set; }

        [DataMember]
        [Column( Name = "IdVariante3" )]
        public int IdVariante3 { get; set; }

        [DataMember]
        [Column( Name = "IdVariante4" )]
        public int IdVariante4 { get; set; }

        [DataMember]
        [Column( Name = "IdVariante5" )]
        public int IdVariante5 { get; set; }

        /// <summary>
        /// Four coordinate ids, W to Z, all int and defaulting to 0 when not set.
        /// </summary>
        [DataMember]
        [Column( Name = "IdCoordinataW" )]
        public int IdCoordinataW { get; set; }

        [DataMember]
        [Column( Name = "IdCoordinataX" )]
        public int IdCoordinataX { get; set; }

        [DataMember]
        [Column( Name = "IdCoordinataY" )]
        public int IdCoordinataY { get; set; }

        [DataMember]
        [Column( Name = "IdCoordinataZ" )]
        public int IdCoordinataZ { get; set; }

        [DataMember]
        [Column( Name = "Attributo" )]
        public string Attributo { get; set; }
        #endregion

        #region Commesse
        [DataMember]
        [Column( Name = "CodCommessa" )]
        public string Commessa { get; set; }

        [DataMember]
        [Column( Name = "CodSottoCommessa" )]
        public string SottoCommessa { get; set; }
        #endregion

        #region Variabili Temporanee Calcoli
        /// <summary>
        /// These flags are stored on every row next to the movement data; the class applies none of
        /// them itself, and each defaults to false until the row is filled.
        /// </summary>
        [DataMember]
        [Column( Name = "GestitoLotti" )]
        public bool GestitoLotti { get; set; }

        [DataMember]
        [Column( Name = "LottiAutomatici" )]
        public bool LottiAutomatici { get; set; }

        [DataMember]
        [Column( Name = "GeneraCodiceLottoPreSalvataggio" )]
        public bool GeneraCodiceLottoPreSalvataggio { get; set; }

        [DataMember]
        [Column( Name = "CodClasseNumerazioneLotti" )]
        public string CodClasseNumerazioneLotti { get; set; }

        [DataMember]
        [Column( Name = "LottiCaricoAutomatico" )]
        public bool LottiCaricoAutomatico { get; set; }

        [DataMember]
        [Column( Name = "LottiScaricoAutomatico" )]
        public bool LottiScaricoAutomatico { get; set; }

        [DataMember]
        [Column( Name = "GestitoMatricole" )]
        public bool GestitoMatricole { get; set; }

        [DataMember]
        [Column( Name = "MatricoleAutomatiche" )]
        public bool MatricoleAutomatiche { get; set; }

        [DataMember]
        [Column( Name = "GeneraCodiceMatricolaPreSalvataggio" )]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }

        [DataMember]
        [Column( Name = "CodClasseNumerazioneMatricole" )]
        public string CodClasseNumerazioneMatricole { get; set; }

        [DataMember]
        [Column( Name = "MatricolaEsterna" )]
        public bool MatricolaEsterna { get; set; }

        [DataMember]
        [Column( Name = "MatricolaEsternaObbligatoria" )]
        public bool MatricolaEsternaObbligatoria { get; set; }

        [DataMember]
        [Column( Name = "MatricoleCaricoAutomatico" )]
        public bool MatricoleCaricoAutomatico { get; set; }

        [DataMember]
        [Column( Name = "MatricoleScaricoAutomatico" )]
        public bool MatricoleScaricoAutomatico { get; set; }

        [DataMember]
        [Column( Name = "GestitoVarianti" )]
        public bool GestitoVarianti { get; set; }

        /// <summary>
        /// Despite sharing a prefix with ValoreUnitario, this is a bool flag, not an amount.
        /// </summary>
        [DataMember]
        [Column( Name = "ValoreUnitarioIvato" )]
        public bool ValoreUnitarioIvato { get; set; }

        /// <summary>
        /// Declared as short, unlike the int identifiers above, so it cannot hold values above
        /// 32767.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianti")]
        public short NrVarianti {get; set;}
        #endregion
    }
}
