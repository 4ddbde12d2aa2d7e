/*
 * Holds a lead record, a kind of registry entry that reports its type as Lead, and adds lead-only
 * data: a string Id, extra data in AltriDati, and child collections of reference contacts, price
 * lists and profiling rows. ImportAnagrafica fills a lead from another registry entry by running
 * the base import and then copying type-specific extra data and, for customers and suppliers,
 * their reference rows. OnIsValid adds warnings to a shared MessageList after the base checks, and
 * GetTrasformazioneLeadsParam packs the identifying fields for a lead conversion.
 */
namespace Pellarex.Anagrafiche
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// KnownType lets the data contract serializer accept AltriDatiLeads as the runtime type when a
    /// lead is sent or received.
    /// </summary>
    [DataContract (Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(AltriDatiLeads))]
    public class AnagraficaLeadsEntity : AnagraficaEntity
    {
        #region Fields
            private String mId;
        #endregion Fields


        /// <summary>
        /// AltriDati and the three collections are not created here; ImportAnagrafica and OnIsValid
        /// use them directly, so they must be assigned before those calls.
        /// </summary>
        public AnagraficaLeadsEntity()
        {
        }


        public override void ImportAnagrafica(AnagraficaEntity anagraficaSelezionata,
            bool FromVerifica)
        {
            // The base import runs first, so the per-type copies below are applied on top of what
            // it set; a source type not listed in the switch gets only the base import.
            base.ImportAnagrafica(anagraficaSelezionata, FromVerifica);
            switch (anagraficaSelezionata.TipoAnagrafica)
            {
                case TipoAnagrafica.Cliente:
                    var cli = anagraficaSelezionata as AnagraficaClientiEntity;
                    // If the source's runtime class does not match its declared TipoAnagrafica,
                    // the cast gives null and this branch copies nothing.
                    if (cli != null)
                    {
                        EntityMapper.Copy(cli.AltriDati, AltriDati);
                        AltriDati.State = EstroAF.EntityState.Modified;
                        foreach (var riga in cli.RigheRiferimenti)
                        {
                            // Each source row becomes a new row: it is created, added to the
                            // collection, then filled and marked Added so it is saved as an
                            // insert; this loop does not clear rows already present.
                            var riferimento = RigheRiferimenti.CreateRow();
                            RigheRiferimenti.Add(riferimento);
                            EntityMapper.Copy(riga, riferimento);
                            riferimento.State = EstroAF.EntityState.Added;
                        }
                    }
                    break;
                case TipoAnagrafica.Fornitore:
                    var fornitore = anagraficaSelezionata as AnagraficaFornitoriEntity;
                    if (fornitore != null)
                    {
                        EntityMapper.Copy(fornitore.AltriDati, AltriDati);
                        AltriDati.State = EstroAF.EntityState.Modified;
                        foreach (var riga in fornitore.RigheRiferimenti)
                        {
                            var riferimento = RigheRiferimenti.CreateRow();
                            RigheRiferimenti.Add(riferimento);
                            EntityMapper.Copy(riga, riferimento);
                            riferimento.State = EstroAF.EntityState.Added;
                        }
                    };
                    break;
                // Agents and carriers bring no reference rows here; only AltriDati is copied.
                case TipoAnagrafica.Agente:
                    var agente = anagraficaSelezionata as AnagraficaAgentiEntity;
                    if (agente != null)
                    {
                        EntityMapper.Copy(agente.AltriDati, AltriDati);
                        AltriDati.State = EstroAF.EntityState.Modified;
                    }
                    break;
                case TipoAnagrafica.Vettore:
                    var vettore = anagraficaSelezionata as AnagraficaVettoriEntity;
                    if (vettore != null)
                    {
                        EntityMapper.Copy(vettore.AltriDati, AltriDati);
                        // Unlike the other branches, the copied extra data is marked Added rather
                        // than Modified.
                        AltriDati.State = EstroAF.EntityState.Added;
                    }
                    break;
            }
        }
        #region overrides 

        public override TipoAnagrafica TipoAnagrafica
        {
            get
            {
                // Always Lead, whatever data the entity holds; GetTrasformazioneLeadsParam passes
                // this value on.
                return TipoAnagrafica.Lead;
            }
        }

        protected override List<string> ProprietaDaIgnorare()
        {
            // Extends the base list of ignored properties with IdAnagrafica, so whatever consumes
            // this list leaves the lead's IdAnagrafica out.
            var result = base.ProprietaDaIgnorare();
            result.Add("IdAnagrafica");
            return result;
        }

        public virtual TrasformazioneLeadsParamEntity GetTrasformazioneLeadsParam()
        {
            // Impostazioni must be set before this call, since its AbilitaGestioneDateValidita
            // flag is read here.
            return new TrasformazioneLeadsParamEntity(
                this.TipoAnagrafica,
                this.IdAnagrafica,
                this.RagioneSociale,
                this.RagioneSociale2,
                this.CodiceFiscale,
                this.PartitaIva,
                this.Impostazioni.AbilitaGestioneDateValidita);
        }
       

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // A blank or whitespace-only currency code only raises a warning.
            if (string.IsNullOrWhiteSpace(Divisa))
                messageList.Add(
                    new MessageItem(
                        "Manca il codice della divisa",
                        -1,
                        "Divisa",
                        MessageType.Warning));

            RowValidations checkList = new RowValidations();
            checkList.Add(new RowValidation<RigaRiferimenti>()
            {
                Predicate = a =>
                {
                    // The non-short-circuit & evaluates every test; the predicate is true, and a
                    // message raised, only when all these contact fields are blank and the birth
                    // date is a null date, so a row with just Nome set passes.
                    return (
                        string.IsNullOrWhiteSpace(a.Cognome) &
                        string.IsNullOrWhiteSpace(a.Nome) &
                        string.IsNullOrWhiteSpace(a.Telefono1) &
                        string.IsNullOrWhiteSpace(a.Telefono2) &
                        string.IsNullOrWhiteSpace(a.Fax) &
                        string.IsNullOrWhiteSpace(a.Cellulare) &
                        DBHelper.IsNullDate(a.DataNascita) &
                        string.IsNullOrWhiteSpace(a.Mail)
                        );
                },
                Message = (a, b) =>
                {
                    // The row's position in RigheRiferimenti, turned to text, goes into the
                    // message so the row can be located; the lambda ignores its second argument.
                    return new MessageItem(
                        "Mancano dati essenziali per l'identificazione del Riferimento",
                        -1,
                    "RiferimentiContatti",
                    RigheRiferimenti.ToList().IndexOf(a).ToString());
                }
            });
            RigheRiferimenti.CheckValidationRules(checkList, messageList);
            
            // Warns when two price-list rows share the same IdListino.
            RigheListini.CheckDuplicatedValueRule("IdListino",
                new MessageItem("Non si possono assegnare più listini uguali alla stessa anagrafica.",
                    -1,
                    MessageType.Warning), messageList);

            // An agent code of 0 is not checked: Agente 5 with Agente2 5 warns, while Agente 0
            // with Agente2 0 does not.
            if (AltriDati.Agente != 0 && AltriDati.Agente2 == AltriDati.Agente)
                messageList.Add(
                    new MessageItem("Non è possibile indicare il Secondo Agente uguale ad Agente",
                    -1,
                    MessageType.Warning));

        }

        #endregion overrides

        #region Public Properties
        /// <summary>
        /// Gets or sets Progressivo della AnagraficaLeads che serve per gestire le Date di Inizio, Fine e Correttiva delle anagrafiche<br></br>
        /// Tipo: String. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [Column(Name = "Id")]
        [DataMember]
        public string Id { get { return mId; } set { if (mId != value) { RaiseNotifyPropertyChanging("Id"); mId = value; RaiseNotifyPropertyChanged("Id"); } } }

        [DataMember]
        public AltriDatiLeads AltriDati { get;  set; }

        [DataMember]
        public ObservableSlave1N<RigaRiferimenti> RigheRiferimenti { get; set; }
        
        [DataMember]
        public ObservableSlave1N<RigaListinoAnagrafica> RigheListini { get;  set; }
        
        [DataMember]
        public ObservableSlave1N<RigaProfilazione> RigheProfilazione { get; set; }
        #endregion Public properties

    }
}
