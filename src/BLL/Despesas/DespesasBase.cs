using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.BLL.Despesas
{
    /// <summary>
    /// Despesa informada na proposta.
    /// </summary>
    [Serializable]
    public class DespesaPadrao : IXTEREN.Calculos.DML.Despesa
    {
    }

    /// <summary>
    /// Despesas informadas na proposta, e como o cálculo as trata.
    /// </summary>
    [Serializable]
    public class DespesasBase : List<DespesaPadrao>
    {
        public bool RecalculoValidacaoTC { get; set; }

        public bool IgnoraDespesaPolitica { get; set; }

        /// <summary>
        /// Índice da despesa de código e item; -1 quando não há.
        /// </summary>
        public int PesquisaDespesa(int pCodigo, int pItem)
        {
            return this.FindIndex(x => x.Codigo == pCodigo && x.Item == pItem);
        }
    }
}
