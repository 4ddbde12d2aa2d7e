/*
 * Describes a kind of element as a data-contract entity: many mostly boolean flags named for lot
 * and serial-number handling, units of measure, default warehouse, ownership and deletion, plus
 * the list of its detail rows. Every column-mapped property has a protected setter, so outside
 * code can only read it. Two members have no Column attribute and are filled separately: the
 * public Righe field, a list of TipoElementoRighe, and ParametriLottiAutomaticiEDI, whose only
 * public way in is SetParametriLottiAutomatici.
 */
#region using directives

using System;

using System.Runtime.Serialization;
using System.Collections.Generic;
using Pellarex.EstroAF;

#endregion
namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipoElemento : EntityDataInfoBase
    {
        #region Properties

        [DataMember]
        [Column(Name = "Aspetto")]
        public  string Aspetto{ get; protected set; }

        [DataMember]
        [Column(Name = "ClasseNumerazioneLotto")]
        public  string ClasseNumerazioneLotto{ get; protected set; }

        [DataMember]
        [Column(Name = "Codice")]
        public  string Codice{ get; protected set; }

        [DataMember]
        [Column(Name = "CodiceLottoLibero")]
        public  bool CodiceLottoLibero{ get; protected set; }

        [DataMember]
        [Column(Name = "CodiceMatricolaLibero")]
        public  bool CodiceMatricolaLibero{ get; protected set; }

        /// <summary>
        /// Property and column names differ here (UnitaMisuraBase pairs with CodUnMisBase), as they
        /// do for FlagUnitaMisuraS with FlagUMS; search by the Column name when tracing where a
        /// value comes from.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public  string UnitaMisuraBase{ get; protected set; }

        [DataMember]
        [Column(Name = "DataMovimentazione")]
        public  bool DataMovimentazione{ get; protected set; }

        [DataMember]
        [Column(Name = "DepositoDefault")]
        public  string DepositoDefault{ get; protected set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public  string Descrizione{ get; protected set; }

        [DataMember]
        [Column(Name = "FlagUMS")]
        public  bool FlagUnitaMisuraS{ get; protected set; }

        /// <summary>
        /// A public field rather than a property, with no initializer in this class and no Column
        /// attribute, so code reading it should expect null until it is assigned; any caller can
        /// also replace the list or change its contents.
        /// </summary>
        [DataMember]
        public List<TipoElementoRighe> Righe;

        [DataMember]
        [Column(Name = "Fornitore")]
        public  bool Fornitore{ get; protected set; }

        /// <summary>
        /// The column GeneraCodiceLotto pairs with a longer property name, and the next property
        /// does the same with GeneraCodiceMatricola.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraCodiceLotto")]
        public  bool GeneraCodiceLottoPrimaDelSalvataggio { get; protected set; }

        [DataMember]
        [Column(Name = "GeneraCodiceMatricola")]
        public  bool GeneraCodiceMatricolaPrimaDelSalvataggio { get; protected set; }

        [DataMember]
        [Column(Name = "GestioneAccorpamento")]
        public  bool GestioneAccorpamento{ get; protected set; }

        [DataMember]
        [Column(Name = "GestioneCodiceHost")]
        public  bool GestioneCodiceHost{ get; protected set; }

        [DataMember]
        [Column(Name = "IdMemoNote")]
        public  int IdMemoNote{ get; protected set; }

        [DataMember]
        [Column(Name = "Lotto")]
        public  bool Lotto{ get; protected set; }

        [DataMember]
        [Column(Name = "LottoAnagrafico")]
        public  bool LottoAnagrafico{ get; protected set; }

        [DataMember]
        [Column(Name = "LottoAutomatico")]
        public  bool LottoAutomatico{ get; protected set; }

        [DataMember]
        [Column(Name = "Matricola")]
        public  bool Matricola{ get; protected set; }

        [DataMember]
        [Column(Name = "MatricolaAnagrafica")]
        public  bool MatricolaAnagrafica{ get; protected set; }

        [DataMember]
        [Column(Name = "MatricolaCliente")]
        public  bool MatricolaCliente{ get; protected set; }

        [DataMember]
        [Column(Name = "MatricolaClienteObbligatoria")]
        public  bool MatricolaClienteObbligatoria{ get; protected set; }

        [DataMember]
        [Column(Name = "MatricolaScaricoParziale")]
        public  bool MatricolaScaricoParziale{ get; protected set; }

        [DataMember]
        [Column(Name = "MatricoleUnitarie")]
        public  bool MatricoleUnitarie{ get; protected set; }

        [DataMember]
        [Column(Name = "NoCanc")]
        public  bool NoCanc{ get; protected set; }

        [DataMember]
        [Column(Name = "NoDettagli")]
        public  bool NoDettagli{ get; protected set; }

        [DataMember]
        [Column(Name = "Predefinito")]
        public  bool  Predefinito{ get; protected set; }

        [DataMember]
        [Column(Name = "PrenotazioneLotti")]
        public  bool PrenotazioneLotti{ get; protected set; }

        [DataMember]
        [Column(Name = "PrenotazioneMatricole")]
        public  bool PrenotazioneMatricole{ get; protected set; }

        [DataMember]
        [Column(Name = "Proprietario")]
        public  bool Proprietario{ get; protected set; }

        [DataMember]
        [Column(Name = "SimileElemento")]
        public  string SimileElemento{ get; protected set; }

        /// <summary>
        /// Kept as a short, like the numeric fields of TipoElementoRighe, while IdMemoNote above is
        /// an int.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoArticoloDefault")]
        public  short TipoArticoloDefault{ get; protected set; }

        [DataMember]
        [Column(Name = "TipologiaSupportoDefault")]
        public  string TipologiaSupportoDefault{ get; protected set; }

        [DataMember]
        [Column(Name = "Ubicazione")]
        public  bool Ubicazione{ get; protected set; }

        [DataMember]
        [Column(Name = "UltimaModifica")]
        public  DateTime UltimaModifica{ get; protected set; }

        [DataMember]
        [Column(Name = "Utente")]
        public  string Utente{ get; protected set; }

        /// <summary>
        /// Has no Column attribute, so it is not among the column-mapped values and stays unset
        /// until SetParametriLottiAutomatici is called.
        /// </summary>
        [DataMember]
        public ParametriLotti ParametriLottiAutomaticiEDI { get; protected set; }

        #endregion
        /// <summary>
        /// A plain assignment with no validation; because the setter is protected, this method is
        /// the only way for outside code to set the parameters.
        /// </summary>
        public void SetParametriLottiAutomatici(ParametriLotti parametriLottiAutomatici)
        {
            ParametriLottiAutomaticiEDI = parametriLottiAutomatici;
        }
    }
}
