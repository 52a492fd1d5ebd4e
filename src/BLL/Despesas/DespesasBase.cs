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
        private bool recalculoValidacaoTC;

        public bool RecalculoValidacaoTC
        {
            get { return recalculoValidacaoTC; }
            set { recalculoValidacaoTC = value; }
        }

        private bool ignoraDespesaPolitica;

        public bool IgnoraDespesaPolitica
        {
            get { return ignoraDespesaPolitica; }
            set { ignoraDespesaPolitica = value; }
        }

        /// <summary>
        /// Índice da despesa de código e item; -1 quando não há.
        /// </summary>
        public int PesquisaDespesa(int pCodigo, int pItem)
        {
            return this.FindIndex(x => x.Codigo == pCodigo && x.Item == pItem);
        }
    }
}
