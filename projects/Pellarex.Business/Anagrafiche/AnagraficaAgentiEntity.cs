/*
 * Agent master record: extends the generic registry entity with agent-only data in AltriDati plus
 * mandate, quota, deposit and catalogue-visibility rows, all serialized as data members.
 * ImportAnagrafica builds an agent from a customer, lead or carrier record by running the base
 * import and then copying the matching AltriDati. AggiornaDettagli replaces the quota rows
 * wholesale, and OnIsValid adds agent rules to the base checks.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Qualita;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(AltriDatiAgente))]
    public class AnagraficaAgentiEntity : AnagraficaEntity
    {
        /// <summary>
        /// Every new instance gets IsAgente set to true. DettaglioQuoteMandati starts as an empty
        /// list so AggiornaDettagli can Clear it; the other collections and AltriDati are not
        /// created here.
        /// </summary>
        public AnagraficaAgentiEntity()
        {
            IsAgente = true;
            DettaglioQuoteMandati = new List<RigaQuoteMandati>();
        }


        [DataMember]
        public AltriDatiAgente AltriDati { get; set; }
        [DataMember]
        public ObservableSlave1N<RigaValiditaMandati> RigheValiditaMandati { get; set; }

        [DataMember]
        public List<RigaQuoteMandati> DettaglioQuoteMandati { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaDepositiAgenti> RigheDepositi { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaVisibilitaCatalogo> RigheVisibilitaCatalogo { get; set; }

        /// <summary>
        /// The base import runs first. Then, only when the source's runtime type matches its
        /// declared TipoAnagrafica, its AltriDati are copied into this agent's AltriDati and marked
        /// Added. A mismatched source, or any other TipoAnagrafica, brings no AltriDati.
        /// </summary>
        public override void ImportAnagrafica(AnagraficaEntity anagraficaSelezionata, bool FromVerifica)
        {
            base.ImportAnagrafica(anagraficaSelezionata, FromVerifica);

            switch (anagraficaSelezionata.TipoAnagrafica)
            {
                case TipoAnagrafica.Cam:
                case TipoAnagrafica.Cliente:
                    if (anagraficaSelezionata is AnagraficaOperativaEntity anagraficaOperativaEntity)
                    {
                        EntityMapper.Copy(anagraficaOperativaEntity.AltriDati, this.AltriDati);
                        this.AltriDati.State = EstroAF.EntityState.Added;
                    }
                    break;
                case TipoAnagrafica.Lead:
                    if (anagraficaSelezionata is AnagraficaLeadsEntity anagraficaLeadsEntity)
                    {
                        EntityMapper.Copy(anagraficaLeadsEntity.AltriDati, this.AltriDati);
                        this.AltriDati.State = EstroAF.EntityState.Added;
                    }
                    break;
                case TipoAnagrafica.Vettore:
                    if (anagraficaSelezionata is AnagraficaVettoriEntity anagraficaVettoriEntity)
                    {
                        EntityMapper.Copy(anagraficaVettoriEntity.AltriDati, this.AltriDati);
                        this.AltriDati.State = EstroAF.EntityState.Added;
                    }
                    break;
            }

        }

        protected override List<string> ProprietaDaIgnorare()
        {
            var ret = base.ProprietaDaIgnorare();
            ret.Add(nameof(IsAgente));
            return ret;
        }

        public override TipoAnagrafica TipoAnagrafica
        {
            get
            {
                return TipoAnagrafica.Agente;
            }
        }

        public void AggiornaDettagli(List<RigaQuoteMandati> dettagliNuovi)
        {
            // The new rows are projected through Clone() and materialised by ToList before
            // DettaglioQuoteMandati is cleared, so passing DettaglioQuoteMandati itself as
            // dettagliNuovi still yields the rows. Each result is marked Added and stamped with
            // this agent's IdAnagrafica.
            var tmpLista = dettagliNuovi.Select(a => a.Clone() as RigaQuoteMandati).ToList();
            tmpLista.ForEach(a => { a.State = EstroAF.EntityState.Added; a.IdAnagrafica = IdAnagrafica; });
            DettaglioQuoteMandati.Clear();
            DettaglioQuoteMandati.AddRange(tmpLista);
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            if (IdAnagrafica == AltriDati.CapoArea)
                messageList.Add(new MessageItem("Non è possibile inserire il Capo Area uguale alla Ragione Sociale dell'agente", -1, nameof(AltriDati) + "." + nameof(AltriDati.CapoArea), MessageType.Error));

            // Bounds are inclusive: -100 and 100 pass, while 101 or -101 adds an error tied to the
            // AltriDati.ProvvigioneStandard path.
            if (AltriDati.ProvvigioneStandard < -100 || AltriDati.ProvvigioneStandard > 100)
                messageList.Add(new MessageItem("Impostare una percentuale di provvigione compresa tra -100 e 100", -1, nameof(AltriDati) + "." + nameof(AltriDati.ProvvigioneStandard), MessageType.Error));

            if (AltriDati.ProvvigioneCapoArea < -100 || AltriDati.ProvvigioneCapoArea > 100)
                messageList.Add(new MessageItem("Impostare una percentuale di provvigione del Capo Area compresa tra -100 e 100", -1, nameof(AltriDati) + "." + nameof(AltriDati.ProvvigioneCapoArea), MessageType.Error));

            // These checks run only when the Provvigioni module is licensed. A mandate row missing
            // both dates adds two separate messages.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Provvigioni))
            {
                if (IdAnagrafica == AltriDati.IdAgenteConsolidamento)
                    messageList.Add(new MessageItem("L'agente di Consolidamento deve essere diverso dall'agente attuale", -1));

                foreach (var d in RigheValiditaMandati)
                {
                    if (DBHelper.IsNullDate(d.DaData))
                        messageList.Add(new MessageItem("Inserire la data di inizio mandato", -1));

                    if (DBHelper.IsNullDate(d.AData))
                        messageList.Add(new MessageItem("Inserire la data di fine mandato", -1));
                }
            }

            // indice is the 1-based position of the current row, passed as the {0} argument of the
            // missing-value message.
            var indice = 1;

            foreach (RigaVisibilitaCatalogo riga in RigheVisibilitaCatalogo)
            {
                if (string.IsNullOrWhiteSpace(riga.Valore))
                {
                    messageList.Add(new MessageItem("Visibilità Catalogo Servizi Online - Riga: {0} - Manca il Valore della categoria ", -1, MessageType.Error, indice.ToString()));
                }
                else
                {
                    // Values are compared with string equality, so "A" and "a" count as different.
                    // With rows "A", "B", "A", the first row already counts 2, one duplicate
                    // message is added and the loop stops, so later blank rows go unreported.
                    int cont = RigheVisibilitaCatalogo.Where(a => a.Valore == riga.Valore).Count();

                    if (cont > 1)
                    {
                        messageList.Add((new MessageItem("Visibilità Catalogo Servizi Online - Valore della categoria duplicato", -1, MessageType.Error)));
                        break;
                    }
                }

                indice++;
            }
        }
    }
}
