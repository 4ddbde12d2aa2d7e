/*
 * Holds one general supply condition: code, description, call and travel-expense settings,
 * free-of-charge and duration flags, and three row lists for activity, article and service
 * categories. The constructor starts each list empty. The lists can be replaced only through the
 * three Set methods, which store the caller's list reference as given. Rows can still be added to
 * the exposed lists directly, because only the property setters are protected.
 */
namespace Pellarex.Common
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Collections.Generic;

    [System.Runtime.Serialization.DataContract(Namespace="http://www.pellarex.it/entity"), EDICachable(CardItemNames=new string[] { "CondizioniGeneraliFornitura" })]
    public class CondizioneGeneraleFornitura : EntityDataInfoBase
    {
        // DataContractSerializer skips constructors, so a payload without a row member leaves that
        // list null despite this initialization.
        public CondizioneGeneraleFornitura()
        {
            RigheAttivita = new List<CondizioneGeneraleFornituraRigheAttivita>();
            RigheArticoli = new List<CondizioneGeneraleFornituraRigheArticoli>();
            RigheServizi = new List<CondizioneGeneraleFornituraRigheServizi>();
        }

        [System.Runtime.Serialization.DataMember, Column(Name="CodFornitura")]
        public string CodCondizioneGeneraleFornitura { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="Descrizione")]
        public string Descrizione { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="DirittoChiamata")]
        public bool DirittoChiamata { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="TipoSpeseViaggio")]
        public TipoSpeseViaggio TipoSpeseViaggio { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="CostoUnitarioSpeseViaggio")]
        public decimal CostoUnitarioSpeseViaggio { get; set; }

        // The three free-of-charge flags carry a Column mapping and a DataMember, so they are
        // serialized with the rest of the condition.
        [System.Runtime.Serialization.DataMember, Column(Name="AttivitaGratuite")]
        public bool AttivitaGratuite { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ArticoliGratuiti")]
        public bool ArticoliGratuiti { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="ServiziGratuiti")]
        public bool ServiziGratuiti { get; set; }

        [System.Runtime.Serialization.DataMember, Column(Name="DurataIntervento")]
        public bool DurataIntervento { get; set; }

        // The row lists carry no Column attribute, so they are not filled from this entity's
        // columns and come in separately, for example through the Set methods.
        [System.Runtime.Serialization.DataMember]
        public List<CondizioneGeneraleFornituraRigheAttivita> RigheAttivita { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        public List<CondizioneGeneraleFornituraRigheArticoli> RigheArticoli { get; protected set; }

        [System.Runtime.Serialization.DataMember]
        public List<CondizioneGeneraleFornituraRigheServizi> RigheServizi { get; protected set; }

        // The list itself is stored, not copied, so the caller's later changes show up here, and
        // passing null leaves RigheAttivita null.
        public void SetRigheAttivita(List<CondizioneGeneraleFornituraRigheAttivita> righe)
        {
            RigheAttivita = righe;
        }

        public void SetRigheArticoli(List<CondizioneGeneraleFornituraRigheArticoli> righe)
        {
            RigheArticoli = righe;
        }

        public void SetRigheServizi(List<CondizioneGeneraleFornituraRigheServizi> righe)
        {
            RigheServizi = righe;
        }
    }
}
