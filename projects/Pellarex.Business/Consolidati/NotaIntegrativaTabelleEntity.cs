/*
 * Holds a notes table: its type, a list of rows, and one flat list of account entries linked to
 * rows through IdRiga. SetTabella can rebuild the rows from a table type's template rows, while
 * AggiornaConti and GeneraParametriConti replace or extract the account entries of a single row.
 * Validation adds no messages of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Consolidati;
using Pellarex.EstroAF;
using Pellarex.Entity;

namespace Pellarex.Consolidati
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NotaIntegrativaTabelleEntity : AbstractCardEntity
    {
        private int mIdTabella;
        private string mDescrizione;

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdNITabella")]
        public int IdTabella
        {
            get { return mIdTabella; }
            set
            {
                if (mIdTabella != value)
                {
                    RaiseNotifyPropertyChanging("IdTabella");
                    mIdTabella = value;
                    RaiseNotifyPropertyChanged("IdTabella");
                }
            }
        }

        [DataMember]
        public NotaIntegrativaTipoTabelle NotaIntegrativaTipoTabelleEDI { get; set; }

        /// <summary>
        /// Account entries for every row live in this single list; AggiornaConti and
        /// GeneraParametriConti pick a row's entries by matching IdRiga.
        /// </summary>
        [DataMember]
        public List<RigaNotaIntegrativaTabelleConti> RigheContiNotaIntegrativaTabelle { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaNotaIntegrativaTabelle> RigheNotaIntegrativaTabelle { get; set; }

        private int mTipoTabella;

        [DataMember]
        [Column(Name = "IdNITipoTabella")]
        public int TipoTabella
        {
            get { return mTipoTabella; }
            set
            {
                if (mTipoTabella != value)
                {
                    RaiseNotifyPropertyChanging("TipoTabella");
                    mTipoTabella = value;
                    RaiseNotifyPropertyChanged("TipoTabella");
                }
            }
        }

        #region Methods

        /// <summary>
        /// Replaces the row's account entries with the inserted ones; an empty list leaves the
        /// existing entries as they are, so this cannot clear a row.
        /// </summary>
        public void AggiornaConti(RigaNotaIntegrativaTabelle riga, List<RigaNotaIntegrativaTabelleConti> contiInseriti, bool v)
        {
            if (contiInseriti.Count() != 0)
            {
                RigheContiNotaIntegrativaTabelle.RemoveAll(a => a.IdRiga == riga.IdRiga);

                foreach (var conti in contiInseriti)
                {
                    RigheContiNotaIntegrativaTabelle.Add(conti);
                }
            }
        }

        /// <summary>
        /// The returned list is a new one built by ToList, so adding or removing items in it does
        /// not change RigheContiNotaIntegrativaTabelle, though the entries themselves are shared.
        /// </summary>
        public ParametriNotaIntegrativaDettaglioConti GeneraParametriConti(RigaNotaIntegrativaTabelle riga)
        {
            return new ParametriNotaIntegrativaDettaglioConti()
            {
                IdTabella = IdTabella,
                IdRiga = riga.IdRiga,
                DettagliConti = RigheContiNotaIntegrativaTabelle.Where(a => a.IdRiga == riga.IdRiga).ToList()
            };
        }

        #region Events

        /// <summary>
        /// Adds no messages, so this step reports no entity-specific problems.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        #endregion Events

        #region MethodsImpostatori

        /// <summary>
        /// Always records the table type; only with applicaNuovo are existing rows discarded and
        /// one new row created per template row, carrying just its description.
        /// </summary>
        public void SetTabella(NotaIntegrativaTipoTabelle notaIntegrativaTipoTabelle, bool applicaNuovo)
        {
            NotaIntegrativaTipoTabelleEDI = notaIntegrativaTipoTabelle;

            if (applicaNuovo)
            {
                // Removes from the last index down so each removal leaves the remaining indexes
                // valid.
                for (int i = RigheNotaIntegrativaTabelle.Count() - 1; i >= 0; i--)
                    RigheNotaIntegrativaTabelle.Remove(RigheNotaIntegrativaTabelle[i]);

                foreach (RigaTipoTabelle tabella in notaIntegrativaTipoTabelle.Righe)
                {
                    var nuovaRiga = RigheNotaIntegrativaTabelle.CreateRow();
                    nuovaRiga.Descrizione = tabella.Descrizione;
                    RigheNotaIntegrativaTabelle.Add(nuovaRiga);
                }
            }
        }

        #endregion MethodsImpostatori

        #endregion Methods
    }

}
