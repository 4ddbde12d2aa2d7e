using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// An unset value is Nessuno and leaves the movement out of valuation. UltimoCosto is 2 here
    /// but 4 in TipoValorizzazioneMateriePrime, so never cast between them.
    /// </summary>
    public enum TipoValorizzazioneMagazzino
    {
        /// <summary>
        /// Il movimento di magazzino non sarà considerato
        /// nella gestione della valorizzazione dei movimenti
        /// </summary>
        Nessuno = 0,

        /// <summary>
        /// Verrà estrapolato il costo standard dall'articolo e verrà
        /// registrato sul movimento
        /// </summary>
        CostoStandard = 1,

        /// <summary>
        /// Verrà estrapolato l'ultimo costo dall'articolo e verrà
        /// registrato sul movimento
        /// </summary>
        UltimoCosto = 2,

        /// <summary>
        /// Verrà estrapolato il costo medio dall'articolo e verrà
        /// registrato sul movimento
        /// </summary>
        CostoMedio = 3,

        /// <summary>
        /// Non più utilizzabile (Deprecata)
        /// </summary>
        Lifo = 4,

        /// <summary>
        /// Non più utilizzabile (Deprecata)
        /// </summary>
        UsaCategoriaValorizzazione = 5,
        PerDepositoArticolo = 6,
        ValoreCategorieVariabili = 7
    }
}
