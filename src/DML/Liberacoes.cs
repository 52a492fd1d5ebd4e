/*
 * List and record types around releases: financial histories, valid histories, contract and
 * rule-item code lists, commission bands and the beneficiary type. Only Liberacoes adds a member,
 * which totals the released values. The other lists are plain typed List wrappers that keep
 * insertion order.
 */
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
        private string codigo;

        public string Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        private string tipoDocumento;

        public string TipoDocumento
        {
            get { return tipoDocumento; }
            set { tipoDocumento = value; }
        }
    }

    [Serializable]
    public class HistoricosFinanceiros : List<HistoricoFinanceiro>
    {
    }

    [Serializable]
    public class HistoricoValido
    {
        /// <summary>
        /// Unlike the lazy objects elsewhere, this is not created on read and stays null until
        /// assigned.
        /// </summary>
        private HistoricoFinanceiro historicoFinanceiro;

        public HistoricoFinanceiro HistoricoFinanceiro
        {
            get { return historicoFinanceiro; }
            set { historicoFinanceiro = value; }
        }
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
        private TipoBeneficiario tipo;

        public TipoBeneficiario Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }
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
            // Each LiberacaoCalc.Valor is added in list order starting from 0. An empty list
            // returns 0, values [100, 250.5] return 350.5, and a null element throws
            // NullReferenceException.
            foreach (LiberacaoCalc liberacao in this)
                soma += liberacao.Valor;
            return soma;
        }
    }
}
