/*
 * Drives a card whose grid Righe holds rows that each carry a TipoDocumento, and sets the lookup
 * views and filters of its code fields. Five lookups receive fixed views in OnInit. The
 * proprietà-documento and sezionale-IVA views are switched to match the current row's document
 * type whenever the grid position moves, before a cell is edited and after TipoDocumento changes.
 * The browser filters then narrow those lookups by the current row and by the year of the
 * application date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.CRM;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using Pellarex.Trasporti;

namespace Pellarex.Vendite
{
public class ProprietaDocumentiResiManager : UIManagerBase
{
    /// <summary>
    /// Created in OnInit; nothing else in this class uses it.
    /// </summary>
    CardCommand mServerCommand;
    public CodeControlDescriptor CodCausaleMagazzino1{ get; protected set;}
    public CodeControlDescriptor CodDep1{ get; protected set;}
    public CodeControlDescriptor CodCausaleMagazzino2{ get; protected set;}
    public CodeControlDescriptor CodDep2{ get; protected set;}

    public CodeControlDescriptor TipoDocumento{ get; protected set;}

    public CodeControlDescriptor CodProprietaDoc{ get; protected set;}

    public CodeControlDescriptor CodPagamentoNC{ get; protected set;}

    public CodeControlDescriptor SezionaleIva{ get; protected set;}

    public new ProprietaDocumentiResiEntity Entity{ get { return (ProprietaDocumentiResiEntity)mEntity; } }

    public GridControlDescriptor Righe { get; protected set; }

    public override void OnInit()
    {
        base.OnInit();

        mServerCommand = CreateCommand<CardCommand>();

        CodCausaleMagazzino1.ViewName = "CausaliMagazzino";
        CodCausaleMagazzino2.ViewName = "CausaliMagazzino";
        CodDep1.ViewName = "Depositi";
        CodDep2.ViewName = "Depositi";

        TipoDocumento.ViewName = "TipologieDocumento";
        TipoDocumento.BrowserFilter += TipoDocumento_BrowserFilter;

        CodProprietaDoc.ViewName = "ProprietaDocEme";
        CodProprietaDoc.BrowserFilter = CodProprietaDoc_BrowserFilter;
        CodPagamentoNC.ViewName = "CondizioniPagamento";

        // These handlers keep the views of CodProprietaDoc and SezionaleIva aligned with the row
        // being worked on.
        Righe.BeforeDataEdit = Righe_BeforeDataEdit;
        Righe.CurrentPositionChanged = Righe_CurrentPositionChanged;

        SezionaleIva.ViewName = "SezionaliIva";
        SezionaleIva.BrowserFilter = SezionaleIva_BrowserFilter;
    }

    private void Righe_CurrentPositionChanged(CurrentPositionArg arg)
    {
        var riga = Righe.CurrentItem as ProprietaAnomaliaTrasportiEntityRighe_Riga;
        ImpostaViewProprietaDoc(riga);
    }

    /// <summary>
    /// Offers only properties of the current row's document type; credit notes, including
    /// accounting credit notes, issued are further limited to properties where Accompagnatoria is
    /// false. With no current row the lookup is not filtered.
    /// </summary>
    void CodProprietaDoc_BrowserFilter(BrowserFilterArg arg)
    {
        var riga = Righe.CurrentItem as ProprietaAnomaliaTrasportiEntityRighe_Riga;
        if (riga != null)
        {
            arg.Filters.Add(new DataParameter("TipoDocumento", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.Equal, riga.TipoDocumento));
            if (riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa || riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
            {
                arg.Filters.Add(new DataParameter("Accompagnatoria", "Accompagnatoria", "ATTProprieta", DataType.Boolean, Operator.Equal, false));
            }

        }
    }

    /// <summary>
    /// TipoDocumento is the only column editable on a row whose type is still Nessuno; any other
    /// column is blocked with a message until a type is chosen.
    /// </summary>
    void Righe_BeforeDataEdit(BeforeDataEditArg arg)
    {
        var riga = arg.CurrentItem as ProprietaAnomaliaTrasportiEntityRighe_Riga;
        if (riga != null && arg.Property != "TipoDocumento")
        {
            if (riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.Nessuno)
            {
                arg.CancelMessage = new TextItem("Impostare il Tipo Documento", -1);
                return;
            }

            ImpostaViewProprietaDoc(riga);
        }


    }

    /// <summary>
    /// Issued types (invoice, credit note and accounting credit note issued) use the
    /// issued-property view; accounting credit notes use the provisional accounting sezionali, and
    /// the other two use the active IVA sezionali. Every other type uses the received-property view
    /// and the passive IVA sezionali.
    /// </summary>
    private void ImpostaViewProprietaDoc(ProprietaAnomaliaTrasportiEntityRighe_Riga riga)
    {
        if (riga == null)
            return;

        if (riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessa || riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa || riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
        {
            CodProprietaDoc.ViewName = "ProprietaDocEme";
            if(riga.TipoDocumento != (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
                SezionaleIva.ViewName = "SezionaliIvaAttivi";
            else
                SezionaleIva.ViewName = "SezionaliContabiliProvv";
        }
        else
        {
            CodProprietaDoc.ViewName = "ProprietaDocRic";
            SezionaleIva.ViewName = "SezionaliIvaPassivi";
        }
    }

    /// <summary>
    /// Restricts the document type lookup to the four types added below by means of an In
    /// condition.
    /// </summary>
    void TipoDocumento_BrowserFilter(BrowserFilterArg arg)
    {
        List<int> tipiFIltro = new List<int>();
        tipiFIltro.Add((int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoRicevuta);
        tipiFIltro.Add((int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa);
        tipiFIltro.Add((int)Pellarex.Enum.TipologiaDocumento.FatturaEmessa);
        tipiFIltro.Add((int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso);

        arg.Filters.ForceWherePattern = "TipDocFil";
        arg.Filters.Add(new DataParameter("@TipDocFil", "TipoDocumento", "STDTipologieDocumento", DataType.Int, Operator.In, tipiFIltro.ToArray()));
    }

    protected override void OnDataLoaded()
    {
        base.OnDataLoaded();
    }

    /// <summary>
    /// When a row's TipoDocumento changes, the same view mapping as ImpostaViewProprietaDoc is
    /// applied. The row's description is then taken from the last result of the TipoDocumento
    /// lookup.
    /// </summary>
    protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
    {
        base.OnDataSlaveChanged(e);

        if (e.Property == "TipoDocumento")
        {
            var riga = e.CurrentItem as ProprietaAnomaliaTrasportiEntityRighe_Riga;
            if (riga!= null)
            {
                if (riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.FatturaEmessa || riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaDiCreditoEmessa || riga.TipoDocumento == (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
                {
                    CodProprietaDoc.ViewName = "ProprietaDocEme";
                    if (riga.TipoDocumento != (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
                        SezionaleIva.ViewName = "SezionaliIvaAttivi";
                    else
                        SezionaleIva.ViewName = "SezionaliContabiliProvv";
                }
                else
                {
                    CodProprietaDoc.ViewName = "ProprietaDocRic";
                    SezionaleIva.ViewName = "SezionaliIvaPassivi";
                }

                riga.DescrTipoDocumento = TipoDocumento.LastBrowserResult.Description;
            }
        }
    }

    void SezionaleIva_BrowserFilter(BrowserFilterArg arg)
    {
        // Uses the year of the application date, not the current date.
        var anno = UserContext.Current.DataApplicazione.Year;

        // se non NCC EMESSA
        if ((Righe.CurrentItem as ProprietaAnomaliaTrasportiEntityRighe_Riga).TipoDocumento != (int)Pellarex.Enum.TipologiaDocumento.NotaCreditoContabileEmesso)
        {
            // Outside accounting credit notes issued, sezionali must belong to that year and be of
            // purchase or sales register type; the where pattern combines the three parameters by
            // name.
            arg.Filters.Add(new DataParameter("Anno", "Anno", null, DataType.Int, Operator.Equal, anno));
            arg.Filters.Add(new DataParameter("TipoRegIvaAcquisti", "TipoRegIva", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoRegistro.Acquisti));
            arg.Filters.Add(new DataParameter("TipoRegIvaVendite", "TipoRegIva", null, DataType.Int, Operator.Equal, Pellarex.Enum.TipoRegistro.Vendite));
            arg.Filters.ForceWherePattern = "Anno AND (TipoRegIvaAcquisti OR TipoRegIvaVendite)";
        }
        else
        {
           
            // For accounting credit notes issued, only the financial year code is filtered,
            // compared with the same year number.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", null, DataType.Int, Operator.Equal, anno));
        }
    }
}
}
