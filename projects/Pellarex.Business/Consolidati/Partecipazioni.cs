/*
 * Two data-contract entities. Partecipazioni is a shareholding header with percentages, dates,
 * company and controlling-company codes with their currencies and fixings, values and an account.
 * PartecipazioniRighe is one detail line with a cause code, an account, a company, debit/credit
 * amounts and a comment. The header receives its lines only through SetRighe, which also sets
 * IsValid; Righe has no initializer, so it stays null until SetRighe runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class Partecipazioni : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "IdPartecipazione")]
        public int IdPartecipazione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "PercConsolidamento")]
        public decimal PercConsolidamento { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "QuotaPN")]
        public decimal QuotaPN { get; set; }

        /// <summary>
        /// DateTime is non-nullable, so a date that is never assigned reads as DateTime.MinValue.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "DataAcquisizione")]
        public DateTime DataAcquisizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "DataConsolidamento")]
        public DateTime DataConsolidamento { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "NomeSocieta")]
        public string NomeSocieta { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodAzienda")]
        public string CodAzienda { get; set; }

        /// <summary>
        /// Several property names drop the column's Cod prefix: Divisa maps CodDivisa,
        /// DivisaControllante maps CodDivisaControllante and ContoPartecipazioni maps
        /// CodContoPartecipazioni, so queries and C# code use different names for the same field.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "CodDivisa")]
        public string Divisa { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Fixing")]
        public decimal Fixing { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodAziendaControllante")]
        public string CodAziendaControllante { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodDivisaControllante")]
        public string DivisaControllante { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "FixingControllante")]
        public decimal FixingControllante { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ValorePartecipazione")]
        public decimal ValorePartecipazione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ValorePartecipazioneVB")]
        public decimal ValorePartecipazioneVB { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodContoPartecipazioni")]
        public string ContoPartecipazioni { get; set; }
        
        /// <summary>
        /// The protected setter means outside code can replace the lines only through SetRighe,
        /// which keeps IsValid in step with the list; unlike the header fields, Righe has no
        /// ColumnAttribute.
        /// </summary>
        [DataMember]
        public List<PartecipazioniRighe> Righe { get; protected set; }
    
        public void SetRighe(List<PartecipazioniRighe> righe)
        {
            Righe = righe;
            // For example, SetRighe with an empty list sets IsValid to false, and with two lines
            // sets it to true; a null list throws on Count after Righe has been assigned.
            IsValid = Righe.Count > 0;
        }
    }
    
    /// <summary>
    /// Unlike Partecipazioni, which uses the default DataContract namespace, this class declares an
    /// explicit one, so the serialized names of the two types fall in different namespaces.
    /// </summary>
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class PartecipazioniRighe : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "CodCausale")]
        public string Causale { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodConto")]
        public string Conto { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CodAzienda")]
        public string Azienda { get; set; }

        /// <summary>
        /// The VB debit/credit pair is stored alongside the plain ImportoDare/ImportoAvere pair as
        /// independent columns; nothing here derives one pair from the other.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "ImportoDareVB")]
        public decimal ImportoDareVB { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ImportoDare")]
        public decimal ImportoDare { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "ImportoAvere")]
        public decimal ImportoAvere { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Commento")]
        public string Commento { get; set; }
    }
}
