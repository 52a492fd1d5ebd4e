using System;
using System.Collections.Generic;
using IXTEREN.Calculos.BLL.Despesas;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Condições informadas para o financiamento.
    /// </summary>
    [Serializable]
    public class CondicoesFinanciamento
    {
        private DespesasBase despesas;
        private Parcelas fluxoParcelas;
        private OperacoesOriginaisRenegociacao operacoesOriginaisRenegociacao;
        private VariacaoComissao variacaoComissao;

        public DateTime DataBase { get; set; }

        public DateTime Vencimento1oData { get; set; }

        public string Vencimento1oTipo { get; set; }

        public string Periodicidade { get; set; }

        public int Carencia { get; set; }

        public int QuantidadeParcelas { get; set; }

        public double ValorFinanciado { get; set; }

        public double ValorEntrada { get; set; }

        public double ValorParcela { get; set; }

        public double TaxaCliente { get; set; }

        public double TaxaRetorno { get; set; }

        public double ValorIOC { get; set; }

        public double ValorIocIsento { get; set; }

        public double ValorIocIsentoAdicional { get; set; }

        public bool CriticaTaxaApCalculoPrice { get; set; }

        public bool Recalculo { get; set; }

        public TipoFluxoLeasing TipoFluxoParcela { get; set; }

        public TipoRegraOperacao TipoRegraOperacao { get; set; }

        public DespesasBase Despesas
        {
            get
            {
                if (this.despesas == null)
                    this.despesas = new DespesasBase();
                return this.despesas;
            }
            set { this.despesas = value; }
        }

        public Parcelas FluxoParcelas
        {
            get
            {
                if (this.fluxoParcelas == null)
                    this.fluxoParcelas = new Parcelas();
                return this.fluxoParcelas;
            }
            set { this.fluxoParcelas = value; }
        }

        public OperacoesOriginaisRenegociacao OperacoesOriginaisRenegociacao
        {
            get
            {
                if (this.operacoesOriginaisRenegociacao == null)
                    this.operacoesOriginaisRenegociacao = new OperacoesOriginaisRenegociacao();
                return this.operacoesOriginaisRenegociacao;
            }
            set { this.operacoesOriginaisRenegociacao = value; }
        }

        public VariacaoComissao VariacaoComissao
        {
            get
            {
                if (this.variacaoComissao == null)
                    this.variacaoComissao = new VariacaoComissao();
                return this.variacaoComissao;
            }
            set { this.variacaoComissao = value; }
        }
    }

    /// <summary>
    /// Variação da comissão de taxa máxima entre os passos do cálculo.
    /// </summary>
    [Serializable]
    public class VariacaoComissao
    {
        public bool PossuiComissaoTaxaMaxima { get; set; }

        public bool VariacaoValorComissao { get; set; }

        public ValorMeta MetodoCalculo { get; set; }

        public double ValorParcelaAuxiliar { get; set; }

        public double ValorTaxaAuxiliar { get; set; }

        public double ValorTaxaDefault { get; set; }

        public double ValorSolicitadoOriginal { get; set; }

        public double ValorParcelaOriginal { get; set; }

        public double[] ValoresLiberacoesOriginais { get; set; }

        public double ValorComissaoOriginal { get; set; }

        public double ValorComissaoAtual { get; set; }

        public double ValorTaxaComissaoOriginal { get; set; }

        public double ValorTaxaComissaoAtual { get; set; }
    }

    /// <summary>
    /// Valores que compõem a base da taxa de controle.
    /// </summary>
    [Serializable]
    public class ParametrosTaxaControle
    {
        public enum TiposValores
        {
            Solicitado,
            Liberacao,
            IOF,
            Despesa
        }

        public enum TiposFinanciaDebita
        {
            Nenhum,
            Financia,
            Debita
        }

        [Serializable]
        public class Valor
        {
            public TiposValores TipoValor { get; set; }

            public TiposFinanciaDebita Tipo { get; set; }

            public int item { get; set; }
        }

        private List<Valor> valores;

        public List<Valor> Valores
        {
            get
            {
                if (this.valores == null)
                    this.valores = new List<Valor>();
                return this.valores;
            }
            set { this.valores = value; }
        }
    }

    /// <summary>
    /// Produto financiado: condições e forma de recebimento.
    /// </summary>
    [Serializable]
    public class Produto
    {
        private ProdutoCondicoes condicoes;
        private ProdutoRecebimento recebimento;

        public ProdutoCondicoes Condicoes
        {
            get
            {
                if (this.condicoes == null)
                    this.condicoes = new ProdutoCondicoes();
                return this.condicoes;
            }
            set { this.condicoes = value; }
        }

        public ProdutoRecebimento Recebimento
        {
            get
            {
                if (this.recebimento == null)
                    this.recebimento = new ProdutoRecebimento();
                return this.recebimento;
            }
            set { this.recebimento = value; }
        }
    }

    [Serializable]
    public class ProdutoRecebimento
    {
        public JDEnum.TiposFormaRecebimento FormaRecebimento { get; set; }
    }

    /// <summary>
    /// Condições do produto: pessoa, TAC e juros de mora.
    /// </summary>
    [Serializable]
    public class ProdutoCondicoes
    {
        private List<FaixaValorTAC> faixaValores;

        public TipoPessoa TipoPessoa { get; set; }

        public TiposTAC TipoTAC { get; set; }

        public double ValorTAC { get; set; }

        public TiposMoraProduto MoraTipo { get; set; }

        public TipoSimplesComposto MoraTipoTaxa { get; set; }

        public double MoraTaxaJurosAM { get; set; }

        /// <summary>
        /// Faixas de TAC por valor, em ordem crescente do teto.
        /// </summary>
        public List<FaixaValorTAC> FaixaValores
        {
            get
            {
                if (this.faixaValores == null)
                    this.faixaValores = new List<FaixaValorTAC>();
                return this.faixaValores;
            }
            set { this.faixaValores = value; }
        }
    }

    [Serializable]
    public class FaixaValorTAC
    {
        public double ValorFaixa { get; set; }

        public double ValorTAC { get; set; }

        public TiposValorPercentual Tipo { get; set; }
    }

    [Serializable]
    public class Cliente
    {
        private CpfCnpj cpfCnpj;

        public CpfCnpj CpfCnpj
        {
            get
            {
                if (this.cpfCnpj == null)
                    this.cpfCnpj = new CpfCnpj();
                return this.cpfCnpj;
            }
            set { this.cpfCnpj = value; }
        }
    }

    [Serializable]
    public class CpfCnpj
    {
        public string Numero { get; set; }
    }
}
