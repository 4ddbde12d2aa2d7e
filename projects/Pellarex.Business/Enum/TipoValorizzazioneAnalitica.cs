/*
 * Analytic valuation methods, numbered 0 to 8 without gaps; Nessuno, value 0, is the default.
 */
using System;

namespace Pellarex.Enum
{
    public enum TipoValorizzazioneAnalitica
    {
        Nessuno = 0,
        MateriePrimeCosti = 1,
        MateriePrimeSemilavoratiCosti = 2,
        ProvenienzaRiga = 3,
        ComponentiPadri = 4,
        ComponentiPadriCicli = 5,
        Costo = 6,
        ListaElementaryLavorazioni = 7,
        ValoreDistinta = 8,
    }
}
