using System;
using System.Collections.Generic;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Histórico financeiro de uma liberação.
    /// </summary>
    [Serializable]
    public class HistoricoFinanceiro
    {
        public string Codigo { get; set; }

        public string TipoDocumento { get; set; }
    }

    [Serializable]
    public class HistoricosFinanceiros : List<HistoricoFinanceiro>
    {
    }

    [Serializable]
    public class HistoricoValido
    {
        public HistoricoFinanceiro HistoricoFinanceiro { get; set; }
    }

    [Serializable]
    public class HistoricosValidos : List<HistoricoValido>
    {
    }

    [Serializable]
    public class Contratos : List<string>
    {
    }

    [Serializable]
    public class ItensRegrasLiberacoes : List<string>
    {
    }

    [Serializable]
    public class FaixasCalculoComissao : List<CommissionBand>
    {
    }

    [Serializable]
    public class Beneficiario
    {
        public TipoBeneficiario Tipo { get; set; }
    }

    [Serializable]
    public class Liberacoes : List<LiberacaoCalc>
    {
        /// <summary>
        /// Soma dos valores das liberações.
        /// </summary>
        public double RetornarSomaValorLiberado()
        {
            double soma = 0;
            foreach (LiberacaoCalc liberacao in this)
                soma += liberacao.Valor;
            return soma;
        }
    }
}
