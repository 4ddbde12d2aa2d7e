/*
 * Holds a company's fixed-asset settings as an extension of ParametriAzienda, with one property
 * per stored column and no logic of its own. Each property carries DataMember, so it travels with
 * the data contract. Each also has a Column attribute whose Name is the column it is read from,
 * and that name often differs from the property name. Setters are protected, so outside code can
 * read the values but only this class, derived classes or the serializer and mapping layer can
 * fill them. The class is also marked with an EDICachable attribute that lists the card item name
 * PianoDeiConti.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// The DataContract namespace becomes part of the serialized element names, so changing it
    /// breaks compatibility with any client that shares the current contract.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [Pellarex.EstroAF.EDICachable(CardItemNames = new[] { "PianoDeiConti" })]
    public class ParametriAziendaCespiti : ParametriAzienda
    {
        #region Properties
        // Column names here are abbreviated and differ from the property names. A property can be
        // renamed freely, but each Name string must match its stored column exactly.
        [DataMember]
        [Column(Name = "TipoGestMatrCespiti")]
        public TipoGenerazioneMatricola TipoGestioneMatricolaCespiti { get; protected set; }

        [DataMember]
        [Column(Name = "DismAutomaticaMatr")]
        public bool DismissioneAutomaticaMatricole { get; protected set; }

        [DataMember]
        [Column(Name = "ImportoAmmtoImmediato")]
        public decimal ImportoAmmtoIntegrale { get; protected set; }

        [DataMember]
        [Column(Name = "NumMatricoleGenerale")]
        public bool NumeroMatricoleGenerale { get; protected set; }

        // Declared int, so the stored last serial number must fit the 32-bit signed range.
        [DataMember]
        [Column(Name = "UltimoNrSerie")]
        public int UltimoNumeroSerieCespiti { get; protected set; }

        [DataMember]
        [Column(Name = "DataAcquisizioneDaDoc")]
        public bool DataAcquisizioneCespiteDaDocumento { get; protected set; }

        // Unlike the other flags and codes, this limit and the amount above are decimals, so they
        // keep their stored scale and precision instead of being rounded to a binary floating
        // value.
        [DataMember]
        [Column(Name = "LimitePercSpese")]
        public decimal LimitePercSpeseManutenzioneStraordinaria { get; protected set; }

        [DataMember]
        [Column(Name = "SiglaMatricola")]
        public bool SiglaMatricolaCespiti { get; protected set; }

        [DataMember]
        [Column(Name = "ClasseDefaultCespiti")]
        public string ClasseDefaultCespiti { get;  protected set; }

        [DataMember]
        [Column(Name = "SospensioneEsSucc")]
        public bool SospensioneEsercizioSuccessivo { get; protected set; }

        // These three accounts hold codes as strings, read from columns with a Cod prefix. The
        // GeneraCdc flags, GeneraCom flags and SezioneBilancio values below repeat the same Plus,
        // Minus and Insussistenze triple, so a change to one member of the triple usually needs
        // matching changes in the others.
        [DataMember]
        [Column(Name = "CodContoPlusvalenze")]
        public string ContoPlusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoMinusvalenze")]
        public string ContoMinusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoInsussPassive")]
        public string ContoInsussistenzePassive { get; protected set; }

        [DataMember]
        [Column(Name = "ContoPlusGeneraCdc")]
        public bool ContoPlusvalenzeGeneraCdc { get; protected set; }

        [DataMember]
        [Column(Name = "ContoMinusGeneraCdc")]
        public bool ContoMinusvalenzeGeneraCdc { get; protected set; }

        [DataMember]
        [Column(Name = "ContoInssGeneraCdc")]
        public bool ContoInsussistenzePassiveGeneraCdc { get; protected set; }

        [DataMember]
        [Column(Name = "ContoPlusGeneraCom")]
        public bool ContoPlusvalenzeGeneraCom { get; protected set; }

        [DataMember]
        [Column(Name = "ContoMinusGeneraCom")]
        public bool ContoMinusvalenzeGeneraCom { get; protected set; }

        [DataMember]
        [Column(Name = "ContoInssGeneraCom")]
        public bool ContoInsussistenzePassiveGeneraCom { get; protected set; }

        [DataMember]
        [Column(Name = "SezioneBilancioPluss")]
        public SezioneBilancio SezioneBilancioPlusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "SezioneBilancioMinus")]
        public SezioneBilancio SezioneBilancioMinusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "SezioneBilancioInss")]
        public SezioneBilancio SezioneBilancioInsussistenze { get; protected set; }

        // In these six analytic account properties the column names match the property names one
        // to one, unlike most of the class.
        [DataMember]
        [Column(Name = "ContoANACdcPlusvalenze")]
        public string ContoANACdcPlusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "ContoANACdcMinusvalenze")]
        public string ContoANACdcMinusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "ContoANACdcInsussistenze")]
        public string ContoANACdcInsussistenze { get; protected set; }

        [DataMember]
        [Column(Name = "ContoANAComPlusvalenze")]
        public string ContoANAComPlusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "ContoANAComMinusvalenze")]
        public string ContoANAComMinusvalenze { get; protected set; }

        [DataMember]
        [Column(Name = "ContoANAComInsussistenze")]
        public string ContoANAComInsussistenze { get; protected set; }

        // Declared short, so the configured maximum number of movement rows cannot exceed 32767.
        [DataMember]
        [Column(Name = "NrMaxRigheMovimento")]
        public short NrMaxRigheMovimentoCespiti { get; protected set; }
        #endregion
    }
}
