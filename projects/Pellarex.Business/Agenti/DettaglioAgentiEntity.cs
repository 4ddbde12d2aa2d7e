/*
 * Holds one line's amounts and agent settings together with the list of per-agent commission rows
 * for that line. SetProvvigioniAgenti takes a list of ProvvigioneAgente entries, applies the first
 * one to a row passed in, and creates a further row for each remaining entry. It copies the line's
 * ids onto every row and calculates each commission with CambioDocumentoEDI and the line amounts.
 * SetProssimoNumeroRigaAgente numbers new rows from the maxima already in RigheDettaglioAgenti, so
 * that list must be set before either method runs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioAgentiEntity : AbstractModalEntity
    {
        #region fields
        private ObservableList<RigaDettaglioAgenti> mRigheDettaglioAgenti;
        #endregion

        #region properties
        /// <summary>
        /// Only this property raises change notifications, and only when a different list reference
        /// is assigned. The other properties are plain auto-properties that notify nothing.
        /// </summary>
        [DataMember(Name = "A10")]
        public ObservableList<RigaDettaglioAgenti> RigheDettaglioAgenti
        {
            get { return mRigheDettaglioAgenti; }
            set
            {
                if (mRigheDettaglioAgenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RigheDettaglioAgenti));
                    mRigheDettaglioAgenti = value;
                    RaiseNotifyPropertyChanged(nameof(RigheDettaglioAgenti));
                }
            }
        }

        [DataMember(Name = "A11")]
        public int IdDocumento { get; set; }

        [DataMember(Name = "A12")]
        public int IdRiga { get; set; }

        [DataMember(Name = "A13")]
        public string Articolo { get; set; }

        [DataMember(Name = "A14")]
        public decimal ValoreUnitarioNetto { get; set; }

        [DataMember(Name = "A15")]
        public decimal Imponibile { get; set; }

        [DataMember(Name = "A16")]
        public decimal ImponibileVB { get; set; }

        [DataMember(Name = "A17")]
        public decimal ImportoConai { get; set; }

        [DataMember(Name = "A18")]
        public decimal ImportoConaiVB { get; set; }

        [DataMember(Name = "A19")]
        public decimal Quantita { get; set; }

        [DataMember(Name = "A20")]
        public decimal ValoreUnitario { get; set; }

        [DataMember(Name = "A21")]
        public decimal ImportoSconto { get; set; }

        [DataMember(Name = "A22")]
        public bool AbilitaGestioneDateValidita { get; set; }

        [DataMember(Name = "A23")]
        public DateTime DataRegistrazione { get; set; }

        [DataMember(Name = "A24")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }

        [DataMember]
        public string Categoria { get; set; }

        [DataMember(Name = "A25")]
        public TipoProvvigioneAgente TipoProvvigioneAgente1 { get; set; }

        [DataMember(Name = "A26")]
        public TipoProvvigioneAgente TipoProvvigioneAgente2 { get; set; }

        [DataMember(Name = "A27")]
        public decimal PercentualeSconto { get; set; }

        [DataMember(Name = "A28")]
        public Cambio CambioDocumentoEDI { get; set; }

        [DataMember(Name = "A29")]
        public int NumeroRiga { get; set; }

        [DataMember(Name = "A30")]
        public decimal ImportoScontoCliente { get; set; }

        [DataMember(Name = "A31")]
        public bool GestioneAgentiinTesta { get; set; }

        [DataMember(Name = "A32")]
        public int IdAgente2 { get; set; }

        [DataMember(Name = "A33")]
        public int IdCapoArea1 { get; set; }

        [DataMember(Name = "A34")]
        public int IdCapoArea2 { get; set; }
        #endregion

        #region methods
        /// <summary>
        /// Does nothing when provvigioni is empty. Entry 0 sets only the Provvigione of riga, which
        /// this method does not add to RigheDettaglioAgenti. The IdAnagrafica and RagioneSociale of
        /// riga are left as they are.
        /// </summary>
        public virtual void SetProvvigioniAgenti(List<ProvvigioneAgente> provvigioni, RigaDettaglioAgenti riga)
        {
            if (provvigioni.Count > 0)
            {
                // Only a newly added row gets fresh agent-row numbers; an existing row keeps its
                // IdRigaAgente and NumeroRigaAgente.
                if (riga.State == EntityState.Added) SetProssimoNumeroRigaAgente(riga);

                riga.IdDocumento = IdDocumento;
                riga.IdRiga = IdRiga;
                riga.NumeroRiga = NumeroRiga;
                riga.Provvigione = provvigioni[0].PercentualeAgente;
                // The first entry is always calculated on the line's own Imponibile and Conai
                // amounts, whatever its IdLinkAgente.
                riga.CalcolaProvvigione(CambioDocumentoEDI, Imponibile, ImponibileVB, ImportoConai, ImportoConaiVB, true);

                RigaDettaglioAgenti r = null;

                // Entries from index 1 onward each become a new row, so three entries create and
                // append two rows, in order.
                for (var i = 1; i <= provvigioni.Count - 1; i++)
                {
                    r = new RigaDettaglioAgenti();
                    r.IdAnagrafica = provvigioni[i].IdAnagrafica;
                    r.RagioneSociale = provvigioni[i].RagioneSociale;
                    r.Provvigione = provvigioni[i].PercentualeAgente;
                    r.IdDocumento = IdDocumento;
                    r.IdRiga = IdRiga;
                    r.NumeroRiga = NumeroRiga;
                    SetProssimoNumeroRigaAgente(r);

                    // An IdLinkAgente of 0 bases the row's commission on the line amounts. Any
                    // other value bases it on the ImportoProvvigione and ImportoProvvigioneVB of
                    // the first listed row whose IdAnagrafica equals it, with both Conai amounts
                    // passed as 0.
                    if (provvigioni[i].IdLinkAgente == 0)
                        r.CalcolaProvvigione(CambioDocumentoEDI, Imponibile, ImponibileVB, ImportoConai, ImportoConaiVB, true);
                    else
                    {
                        var imponibile = RigheDettaglioAgenti.Where(a => a.IdAnagrafica == provvigioni[i].IdLinkAgente).FirstOrDefault().ImportoProvvigione;
                        var imponibileVB = RigheDettaglioAgenti.Where(a => a.IdAnagrafica == provvigioni[i].IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;
                        r.CalcolaProvvigione(CambioDocumentoEDI, imponibile , imponibileVB, 0, 0, true);
                        r.IdLinkAgente = provvigioni[i].IdLinkAgente;
                    }

                    // Appending before the next iteration lets a later entry link to a row created
                    // earlier in this loop, and lets the next numbering see this row.
                    RigheDettaglioAgenti.Add(r);
                }
            }
        }

        /// <summary>
        /// Each number is its current maximum plus one, computed separately, so the two can differ.
        /// For example, rows with NumeroRigaAgente 1 and 2 and IdRigaAgente 5 and 7 give 3 and 8,
        /// and an empty list gives 1 and 1. The row is not added here, so two calls without an Add
        /// in between yield the same numbers.
        /// </summary>
        private void SetProssimoNumeroRigaAgente(RigaDettaglioAgenti riga)
        {
            short nuovoNumeroRigaAgente;
            int ProssimaRigaId;
            if (RigheDettaglioAgenti.Count == 0)
            {
                nuovoNumeroRigaAgente = 1;
                ProssimaRigaId = 1;
            }
            else
            {
                nuovoNumeroRigaAgente = (short)(RigheDettaglioAgenti.Max(a => a.NumeroRigaAgente) + 1);
                ProssimaRigaId = RigheDettaglioAgenti.Max(a => a.IdRigaAgente) + 1;
            }
            riga.IdRigaAgente = ProssimaRigaId;
            riga.NumeroRigaAgente = nuovoNumeroRigaAgente;
        }
        #endregion
    }
}
