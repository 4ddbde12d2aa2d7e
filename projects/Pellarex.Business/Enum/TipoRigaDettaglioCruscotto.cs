/*
 * Defines the row types of a dashboard detail as consecutive integers from 0 to 31, so each value
 * in that range names exactly one member.
 */
using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values 0 to 12 are contiguous; an unset row type reads as Disponibile.
    /// </summary>
    public enum TipoRigaDettaglioCruscotto
    {
        Disponibile = 0,
        ImpegnoCliente = 1,
        ImpegnoProduzione = 2,
        ImpegnoTerzista = 3,
        ImpegnoPressoTerzista = 4,
        ImpegnoPressoProduzione = 5,
        OrdineFornitore = 6,
        OrdineTerzista = 7,
        OrdineProduzione = 8,
        MovimentoMagazzino = 9,
        Giacenza = 10,
        RDA = 11,
        RDO = 12,
        OrdineRDO = 13,
        OrdineCLorFO = 14,
        OrdineStoricoCLorFO = 15,
        ObbligatorioNoConsolidato = 16,
        ConsegnaTerzista = 17,
        OrdineTrasportoStoricoCLorFO = 18,
        MovimentoTrasporto = 19,
        DocumentoVendita = 20,
        SpedizioneRientro = 21,
        OrdineRDA = 22,
        PackingListVenConf = 23,
        AcquistoEvaso = 24,
        PackingListAcqConf = 25,
        VenditaConfermata = 26,
        DocDoganaleAcqAgg = 27,
        VenditaEvasa = 28,
        Ddt = 29,
        AcquistoConfermato = 30,
        /// <summary>
        /// DocDoganaVenAgg 31 is the highest member; an integer outside 0 to 31 still casts to this
        /// enum but matches no name.
        /// </summary>
        DocDoganaVenAgg = 31
    }
}
