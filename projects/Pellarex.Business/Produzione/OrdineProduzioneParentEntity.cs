/*
 * Defines two serializable types used when generating production orders, plus a list helper.
 * GeneraOrdineProdizione is a flat record whose properties bind to result columns through Column
 * attributes. It carries an item's level, sequence and parent and child codes, depot and unit
 * settings, and lot and serial-number options, and two flags are computed from these.
 * OperazioniOrdineProduzione holds document operation flags and a list of property names to
 * present as read-only. Its Imposta method updates the flags and that list together when one
 * option changes, so related options stay consistent. OneItemList keeps the name lists free of
 * duplicates, so one Remove undoes any number of Adds.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Record populated by column name. Because it is a data contract, only DataMember properties
    /// are serialized, which leaves out the two computed flags at the end.
    /// </summary>
    [DataContract(Namespace = "http://www.entity.example/entity")]
    public class GeneraOrdineProdizione : EntityDataInfoBase
    {
        public GeneraOrdineProdizione()
        {
        }


        [DataMember]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento { get; set; }

        [DataMember]
        [Column(Name = "Livello")]
        public int Livello { get; set; }

        [DataMember]
        [Column(Name = "Sequenza")]
        public int Sequenza { get; set; }

        [DataMember]
        [Column(Name = "CodFiglio")]
        public string CodiceFiglio { get; set; }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }

        /// <summary>
        /// CodicePadre and CodiceFiglio bind to the columns CodPadre and CodFiglio, and IdDoc binds
        /// to the property IdDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "CodPadre")]
        public string CodicePadre { get; set; }

        [DataMember]
        [Column(Name = "IdRevisione")]
        public int IdRevisione { get; set; }

        [DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione { get; set; }

        [DataMember]
        [Column(Name = "Deposito")]
        public string Deposito { get; set; }

        /// <summary>
        /// The three Deposito_ values are depot settings carried on every row.
        /// GestitoDettagliOrUbicazioni reads Deposito_GestisceUbicazioni.
        /// </summary>
        [DataMember]
        [Column(Name = "Deposito_GestisceUbicazioni")]
        public bool Deposito_GestisceUbicazioni { get; set; }

        [DataMember]
        [Column(Name = "Deposito_NumeroCoordinate")]
        public short Deposito_NumeroCoordinate { get; set; }

        [DataMember]
        [Column(Name = "Deposito_UbicazioniFacoltative")]
        public bool Deposito_UbicazioniFacoltative { get; set; }

        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura { get; set; }

        [DataMember]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisuraBase { get; set; }

        [DataMember]
        [Column(Name = "IdDistintaSL")]
        public int IdDistintaSemilavorato { get; set; }

        [DataMember]
        [Column(Name = "IdRevisioneSL")]
        public int IdRevisioneSemilavorato { get; set; }

        [DataMember]
        [Column(Name = "TipoProvenienza")]
        public TipoProvenienza TipoProvenienza { get; set; }

        [DataMember]
        [Column(Name = "DataPresuntaConsegna")]
        public DateTime DataPresuntaConsegna { get; set; }

        [DataMember]
        [Column(Name = "DataInizioApprovvigionamento")]
        public DateTime DataInizioApprovvigionamento { get; set; }

        [DataMember]
        [Column(Name = "QuantitaProposta")]
        public decimal QuantitaProposta { get; set; }

        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione { get; set; }

        [DataMember]
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink { get; set; }

        /// <summary>
        /// Lot options; GestitoLotti feeds GestitoDettagli below.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoLotti")]
        public bool GestitoLotti { get; set; }

        [DataMember]
        [Column(Name = "LottiAutomatici")]
        public bool LottiAutomatici { get; set; }

        [DataMember]
        [Column(Name = "LottiCaricoAutomatico")]
        public bool LottiCaricoAutomatico { get; set; }

        [DataMember]
        [Column(Name = "LottiScaricoAutomatico")]
        public bool LottiScaricoAutomatico { get; set; }

        [DataMember]
        [Column(Name = "GeneraCodiceLottoPreSalvataggio")]
        public bool GeneraCodiceLottoPreSalvataggio { get; set; }

        [DataMember]
        [Column(Name = "ClasseNumerazioneLotti")]
        public string ClasseNumerazioneLotti { get; set; }

        /// <summary>
        /// Serial-number options; GestitoMatricole feeds GestitoDettagli below.
        /// </summary>
        [DataMember]
        [Column(Name = "GestitoMatricole")]
        public bool GestitoMatricole { get; set; }

        [DataMember]
        [Column(Name = "MatricoleAutomatiche")]
        public bool MatricoleAutomatiche { get; set; }

        [DataMember]
        [Column(Name = "MatricoleCaricoAutomatico")]
        public bool MatricoleCaricoAutomatico { get; set; }

        [DataMember]
        [Column(Name = "MatricoleScaricoAutomatico")]
        public bool MatricoleScaricoAutomatico { get; set; }

        [DataMember]
        [Column(Name = "GeneraCodiceMatricolaPreSalvataggio")]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }

        [DataMember]
        [Column(Name = "ClasseNumerazioneMatricole")]
        public string ClasseNumerazioneMatricole { get; set; }

        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public bool MatricolaEsterna { get; set; }

        [DataMember]
        [Column(Name = "MatricolaEsternaObbligatoria")]
        public bool MatricolaEsternaObbligatoria { get; set; }

        [DataMember]
        [Column(Name = "DettagliMovimentazioneObbligatori")]
        public bool DettagliMovimentazioneObbligatori { get; set; }

        [DataMember]
        [Column(Name = "CaricaDettagliAutomatici")]
        public bool CaricaDettagliAutomatici { get; set; }

        [DataMember]
        [Column(Name = "GestitoVarianti")]
        public bool GestitoVarianti { get; set; }

        [DataMember]
        [Column(Name = "NumeroVarianti")]
        public short NumeroVarianti { get; set; }

        [DataMember]
        [Column(Name = "CausaleAnalitica")]
        public string CausaleAnalitica { get; set; }

        [DataMember]
        [Column(Name = "Commessa")]
        public string Commessa { get; set; }

        [DataMember]
        [Column(Name = "SottoCommessa")]
        public string SottoCommessa { get; set; }

        [DataMember]
        [Column(Name = "TipoValorizzazioneProdottoFinito")]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneProdottoFinito { get; set; }

        [DataMember]
        [Column(Name = "Semilavorati")]
        public bool Semilavorati { get; set; }

        [DataMember]
        [Column(Name = "MateriePrime")]
        public bool MateriePrime { get; set; }

        [DataMember]
        [Column(Name = "Costi")]
        public bool Costi { get; set; }

        [DataMember]
        [Column(Name = "Note")]
        public bool Note { get; set; }

        [DataMember]
        [Column(Name = "Fasi")]
        public bool Fasi { get; set; }

        [DataMember]
        [Column(Name = "ValorizzaProdottoFinito")]
        public bool ValorizzaProdottoFinito { get; set; }

        [DataMember]
        [Column(Name = "NonStampa")]
        public bool NonStampa { get; set; }

        [DataMember]
        [Column(Name = "ConsideraPercentualiDiScarto")]
        public bool ConsideraPercentualiDiScarto { get; set; }

        [DataMember]
        [Column(Name = "ConsideraDateValidita")]
        public bool ConsideraDateValidita { get; set; }

        [DataMember]
        [Column(Name = "DataElaborazione")]
        public DateTime DataElaborazione { get; set; }

        /// <summary>
        /// Recomputed on each read from the two flags. For example, lots false and serials true
        /// gives true, and both false gives false.
        /// </summary>
        public bool GestitoDettagli => GestitoLotti || GestitoMatricole;
        /// <summary>
        /// Widens GestitoDettagli with depot locations. For example, no lots, no serials and a
        /// depot that manages locations gives true.
        /// </summary>
        public bool GestitoDettagliOrUbicazioni
        {
            get { return GestitoDettagli || Deposito_GestisceUbicazioni; }
        }
    }

    /// <summary>
    /// Holds the document operation options and UI state. ReadOnlyValues holds property names of
    /// this class as plain strings, so renaming a property also means updating those strings.
    /// </summary>
    [DataContract(Namespace = "http://www.entity.example/entity")]
    public class OperazioniOrdineProduzione : EntityDataInfoBase
    {
        [DataMember]
        public OneItemList<string> ReadOnlyValues { get; set; }
        [DataMember]
        public OneItemList<string> HiddenValues { get; set; }

        [DataMember]
        public bool NumeraDocumento { get; set; }
        [DataMember]
        public bool RegistraDocumento { get;  set; }
        [DataMember]
        public bool StampaDocumento { get; set; }
        [DataMember]
        public bool ForzaStatoInCorso { get; set; }
        /// <summary>
        /// This attribute applies to ForzaStatoChiuso below; the blank line does not detach it.
        /// </summary>
        [DataMember]

        public bool ForzaStatoChiuso { get; set; }

        /// <summary>
        /// Creates both lists up front, so Add, Remove and Clear never meet a null list. IsValid
        /// comes from the base class and starts as true.
        /// </summary>
        public OperazioniOrdineProduzione()
        {
            ReadOnlyValues = new OneItemList<string>();
            HiddenValues = new OneItemList<string>();
            IsValid = true;
        }

        /// <summary>
        /// Copies the five flags from the parameters and then applies the Default rules. Read-only
        /// locks from earlier calls are not cleared here.
        /// </summary>
        public virtual void FillOperazioniDocumenti(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            NumeraDocumento = paramEntity.NumeraDocumento;
            RegistraDocumento = paramEntity.RegistraDocumento;
            StampaDocumento = paramEntity.StampaDocumento;
            ForzaStatoInCorso = paramEntity.ForzaStatoInCorso;
            ForzaStatoChiuso = paramEntity.ForzaStatoChiuso;

            Imposta(paramEntity, TipoDataChanged.Default);
        }

        /// <summary>
        /// Dispatches on which option changed. Values not listed fall to the default branch and
        /// leave the flags and lists as they are.
        /// </summary>
        public virtual void Imposta(OperazioniOrdineProduzioneParamEntity paramEntity, TipoDataChanged tipoOperazione)
        {
            switch (tipoOperazione)
            {
                // After the copy, RegistraDocumento is forced false whatever the parameters held.
                // A change to numbering therefore always resets registering.
                case TipoDataChanged.NumeraDocumento:
                    ImpostaNumeraDocumento(paramEntity);
                    RegistraDocumento = false;
                    break;
                case TipoDataChanged.RegistraDocumento:
                    ImpostaRegistraDocumento(paramEntity);
                    break;
                case TipoDataChanged.Default:
                    ImpostaFlag(paramEntity);
                    break;
                case TipoDataChanged.ForzaOrdineInCorso:
                    ImpostaOrdineInCorso(paramEntity);
                    break;
                case TipoDataChanged.ForzaOrdineChiuso:
                    ImpostaOrdineChiuso(paramEntity);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Makes the two force options exclusive. For example, ForzaStatoInCorso true locks
        /// ForzaStatoChiuso and clears it, and false unlocks it.
        /// </summary>
        private void ImpostaOrdineInCorso(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            if (paramEntity.ForzaStatoInCorso)
            {
                ReadOnlyValues.Add("ForzaStatoChiuso");
                ForzaStatoChiuso = false;
            }
            else
            {
                ReadOnlyValues.Remove("ForzaStatoChiuso");
            }
        }

        /// <summary>
        /// Mirrors ImpostaOrdineInCorso. For example, ForzaStatoChiuso true adds ForzaStatoInCorso
        /// to the read-only list and sets it false.
        /// </summary>
        private void ImpostaOrdineChiuso(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            if (paramEntity.ForzaStatoChiuso)
            {
                ReadOnlyValues.Add("ForzaStatoInCorso");
                ForzaStatoInCorso = false;
            }
            else
            {
                ReadOnlyValues.Remove("ForzaStatoInCorso");
            }
        }

        /// <summary>
        /// Only adds locks: an emitted document locks NumeraDocumento and a registered one locks
        /// RegistraDocumento. Nothing here removes a lock.
        /// </summary>
        private void ImpostaFlag(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            if (paramEntity.DocumentoEmesso)
            {
                ReadOnlyValues.Add("NumeraDocumento");
            }

            if (paramEntity.DocumentoRegistrato)
            {
                ReadOnlyValues.Add("RegistraDocumento");
            }
        }

        /// <summary>
        /// Registering is editable only while numbering is on. With NumeraDocumento false,
        /// RegistraDocumento becomes read-only, and Imposta then sets it false.
        /// </summary>
        private void ImpostaNumeraDocumento(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            // Pulls the parameter values onto this object before deciding the locks, so the checks
            // below read the parameters directly.
            EntityMapper.Copy(paramEntity, this);

            if (paramEntity.NumeraDocumento)
            {
                ReadOnlyValues.Remove("RegistraDocumento");
            }
            else
            {
                ReadOnlyValues.Add("RegistraDocumento");
            }
        }

        /// <summary>
        /// With registering on, NumeraDocumento is locked; with registering off, the lock is
        /// removed.
        /// </summary>
        private void ImpostaRegistraDocumento(OperazioniOrdineProduzioneParamEntity paramEntity)
        {
            EntityMapper.Copy(paramEntity, this);

            if (paramEntity.RegistraDocumento)
            {
                ReadOnlyValues.Add("NumeraDocumento");
            }
            else
            {
                ReadOnlyValues.Remove("NumeraDocumento");
            }

            // Covers numbering off with registering on by adding the lock again. Add ignores a
            // name that is already present.
            if (!paramEntity.NumeraDocumento)
            {
                if (paramEntity.RegistraDocumento)
                {
                    ReadOnlyValues.Add("NumeraDocumento");
                }
            }
        }

        /// <summary>
        /// Empties both name lists, removing every read-only and hidden entry at once.
        /// </summary>
        private void PulisciCollezioni()
        {
            ReadOnlyValues.Clear();
            HiddenValues.Clear();
        }
    }

    /// <summary>
    /// List that refuses duplicates on Add, so a single Remove always clears a name.
    /// </summary>
    public class OneItemList<T> : List<T>
    {
        /// <summary>
        /// Hides List&lt;T&gt;.Add rather than overriding it. The duplicate check runs only when
        /// the call goes through a OneItemList-typed reference, as with the properties above.
        /// </summary>
        new public void Add(T item)
        {
            if (!Contains(item))
            {
                base.Add(item);
            }
        }
    }

}
