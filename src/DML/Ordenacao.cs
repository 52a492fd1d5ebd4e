/*
 * A reflection-based comparer for sorting lists of T by a property named at construction, in
 * ascending or descending order.
 */
using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    public enum OrdemOrdenacao
    {
        Crescente,
        Decrescente
    }

    /// <summary>
    /// Compara dois objetos pelo valor de uma propriedade, em ordem crescente ou decrescente.
    /// </summary>
    public class Ordenacao<T> : IComparer<T>
    {
        private readonly OrdemOrdenacao ordem;
        private readonly string propriedade;

        public Ordenacao(OrdemOrdenacao pOrdem, string pPropriedade)
        {
            ordem = pOrdem;
            propriedade = pPropriedade;
        }

        public int Compare(T x, T y)
        {
            // propriedade must name a public property of T, or info is null and the call throws.
            // Values are compared through Comparer<object>.Default, which places null first, and
            // descending order negates the result.
            var info = typeof(T).GetProperty(propriedade);
            int resultado = Comparer<object>.Default.Compare(info.GetValue(x), info.GetValue(y));
            return ordem == OrdemOrdenacao.Crescente ? resultado : -resultado;
        }
    }
}
