/*
 * Serializable data holders for a financing request: the terms entered (dates, instalment count,
 * amounts, rates), the commission variation carried between calculation steps, the
 * ParametrosTaxaControle value list, the product with its TAC bands and late-interest settings,
 * and the client's document number. They hold no calculation logic, and every simple property
 * reads or writes its field directly. Object-valued properties create their object on first read
 * and keep it, so callers can chain into them without null checks. An object created this way
 * stays attached and is serialized with its parent. Arrays, strings and dates are not created this
 * way and start as null or DateTime.MinValue.
 */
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
        /// <summary>
        /// Backing fields for the four nested objects at the end of the class. Each stays null
        /// until its property getter is first read or its setter assigns it.
        /// </summary>
        private DespesasBase despesas;
        private Parcelas fluxoParcelas;
        private OperacoesOriginaisRenegociacao operacoesOriginaisRenegociacao;
        private VariacaoComissao variacaoComissao;

        /// <summary>
        /// Until assigned, this holds DateTime.MinValue, and so does Vencimento1oData, so an unset
        /// date looks the same as an explicit MinValue.
        /// </summary>
        private DateTime dataBase;

        public DateTime DataBase
        {
            get { return dataBase; }
            set { dataBase = value; }
        }

        private DateTime vencimento1oData;

        public DateTime Vencimento1oData
        {
            get { return vencimento1oData; }
            set { vencimento1oData = value; }
        }

        /// <summary>
        /// This is free text rather than an enum such as TiposPeriodicidadeVencimento, so nothing
        /// here checks its value. It is null until assigned, and so is Periodicidade.
        /// </summary>
        private string vencimento1oTipo;

        public string Vencimento1oTipo
        {
            get { return vencimento1oTipo; }
            set { vencimento1oTipo = value; }
        }

        private string periodicidade;

        public string Periodicidade
        {
            get { return periodicidade; }
            set { periodicidade = value; }
        }

        /// <summary>
        /// These are plain integers with no range check, so zero or negative values are stored as
        /// given.
        /// </summary>
        private int carencia;

        public int Carencia
        {
            get { return carencia; }
            set { carencia = value; }
        }

        private int quantidadeParcelas;

        public int QuantidadeParcelas
        {
            get { return quantidadeParcelas; }
            set { quantidadeParcelas = value; }
        }

        /// <summary>
        /// Amounts and rates are binary double values, so any sums or equality tests callers make
        /// on them carry floating-point rounding.
        /// </summary>
        private double valorFinanciado;

        public double ValorFinanciado
        {
            get { return valorFinanciado; }
            set { valorFinanciado = value; }
        }

        private double valorEntrada;

        public double ValorEntrada
        {
            get { return valorEntrada; }
            set { valorEntrada = value; }
        }

        private double valorParcela;

        public double ValorParcela
        {
            get { return valorParcela; }
            set { valorParcela = value; }
        }

        private double taxaCliente;

        public double TaxaCliente
        {
            get { return taxaCliente; }
            set { taxaCliente = value; }
        }

        private double taxaRetorno;

        public double TaxaRetorno
        {
            get { return taxaRetorno; }
            set { taxaRetorno = value; }
        }

        private double valorIOC;

        public double ValorIOC
        {
            get { return valorIOC; }
            set { valorIOC = value; }
        }

        /// <summary>
        /// The two exempt IOC amounts sit beside ValorIOC with no link among them, and setting one
        /// never adjusts the others.
        /// </summary>
        private double valorIocIsento;

        public double ValorIocIsento
        {
            get { return valorIocIsento; }
            set { valorIocIsento = value; }
        }

        private double valorIocIsentoAdicional;

        public double ValorIocIsentoAdicional
        {
            get { return valorIocIsentoAdicional; }
            set { valorIocIsentoAdicional = value; }
        }

        private bool criticaTaxaApCalculoPrice;

        public bool CriticaTaxaApCalculoPrice
        {
            get { return criticaTaxaApCalculoPrice; }
            set { criticaTaxaApCalculoPrice = value; }
        }

        private bool recalculo;

        public bool Recalculo
        {
            get { return recalculo; }
            set { recalculo = value; }
        }

        /// <summary>
        /// Enum fields default to their first declared member, so an unset TipoRegraOperacao reads
        /// as Normal.
        /// </summary>
        private TipoFluxoLeasing tipoFluxoParcela;

        public TipoFluxoLeasing TipoFluxoParcela
        {
            get { return tipoFluxoParcela; }
            set { tipoFluxoParcela = value; }
        }

        private TipoRegraOperacao tipoRegraOperacao;

        public TipoRegraOperacao TipoRegraOperacao
        {
            get { return tipoRegraOperacao; }
            set { tipoRegraOperacao = value; }
        }

        /// <summary>
        /// This getter never returns null. A null field, whether never set or cleared through the
        /// setter, is replaced on read with a new empty DespesasBase, which is then kept for later
        /// reads.
        /// </summary>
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

        /// <summary>
        /// This follows the same pattern as Despesas. Assigning null lasts only until the next
        /// read, which yields a fresh empty Parcelas.
        /// </summary>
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

        /// <summary>
        /// The getter stores the instance it creates, so every caller reading this property sees
        /// and changes the same VariacaoComissao object.
        /// </summary>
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
        /// <summary>
        /// Each Original/Atual pair in this class is two independent fields. Nothing here copies
        /// one into the other or keeps them equal.
        /// </summary>
        private bool possuiComissaoTaxaMaxima;

        public bool PossuiComissaoTaxaMaxima
        {
            get { return possuiComissaoTaxaMaxima; }
            set { possuiComissaoTaxaMaxima = value; }
        }

        private bool variacaoValorComissao;

        public bool VariacaoValorComissao
        {
            get { return variacaoValorComissao; }
            set { variacaoValorComissao = value; }
        }

        /// <summary>
        /// When never assigned, this defaults to ValorMeta.ValorParcela, the enum's first member.
        /// </summary>
        private ValorMeta metodoCalculo;

        public ValorMeta MetodoCalculo
        {
            get { return metodoCalculo; }
            set { metodoCalculo = value; }
        }

        private double valorParcelaAuxiliar;

        public double ValorParcelaAuxiliar
        {
            get { return valorParcelaAuxiliar; }
            set { valorParcelaAuxiliar = value; }
        }

        private double valorTaxaAuxiliar;

        public double ValorTaxaAuxiliar
        {
            get { return valorTaxaAuxiliar; }
            set { valorTaxaAuxiliar = value; }
        }

        private double valorTaxaDefault;

        public double ValorTaxaDefault
        {
            get { return valorTaxaDefault; }
            set { valorTaxaDefault = value; }
        }

        private double valorSolicitadoOriginal;

        public double ValorSolicitadoOriginal
        {
            get { return valorSolicitadoOriginal; }
            set { valorSolicitadoOriginal = value; }
        }

        private double valorParcelaOriginal;

        public double ValorParcelaOriginal
        {
            get { return valorParcelaOriginal; }
            set { valorParcelaOriginal = value; }
        }

        /// <summary>
        /// Unlike the object properties elsewhere, this array is not created on read, so it is null
        /// until assigned. The getter returns the stored array itself, so changes to its elements
        /// affect this object.
        /// </summary>
        private double[] valoresLiberacoesOriginais;

        public double[] ValoresLiberacoesOriginais
        {
            get { return valoresLiberacoesOriginais; }
            set { valoresLiberacoesOriginais = value; }
        }

        private double valorComissaoOriginal;

        public double ValorComissaoOriginal
        {
            get { return valorComissaoOriginal; }
            set { valorComissaoOriginal = value; }
        }

        private double valorComissaoAtual;

        public double ValorComissaoAtual
        {
            get { return valorComissaoAtual; }
            set { valorComissaoAtual = value; }
        }

        private double valorTaxaComissaoOriginal;

        public double ValorTaxaComissaoOriginal
        {
            get { return valorTaxaComissaoOriginal; }
            set { valorTaxaComissaoOriginal = value; }
        }

        private double valorTaxaComissaoAtual;

        public double ValorTaxaComissaoAtual
        {
            get { return valorTaxaComissaoAtual; }
            set { valorTaxaComissaoAtual = value; }
        }
    }

    /// <summary>
    /// Valores que compõem a base da taxa de controle.
    /// </summary>
    [Serializable]
    public class ParametrosTaxaControle
    {
        /// <summary>
        /// Implicit values start at 0 in declaration order, so a new Valor reads as Solicitado and
        /// Nenhum until they are set.
        /// </summary>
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

        /// <summary>
        /// Each entry pairs a value kind with a finance/debit choice and an index exposed through
        /// the lowercase item property. The index is a plain int with no bounds check against any
        /// list.
        /// </summary>
        [Serializable]
        public class Valor
        {
            private TiposValores tipoValor;

            public TiposValores TipoValor
            {
                get { return tipoValor; }
                set { tipoValor = value; }
            }

            private TiposFinanciaDebita tipo;

            public TiposFinanciaDebita Tipo
            {
                get { return tipo; }
                set { tipo = value; }
            }

            /// <summary>
            /// This defaults to 0, which is also a valid first index, so an unset entry cannot be
            /// told apart from one pointing at position 0.
            /// </summary>
            private int indiceItem;

            public int item
            {
                get { return indiceItem; }
                set { indiceItem = value; }
            }
        }

        private List<Valor> valores;

        /// <summary>
        /// The list is created empty on first read, so Add can be called directly. Entries keep
        /// insertion order, and duplicates are accepted.
        /// </summary>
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

        /// <summary>
        /// Both sub-objects are created on demand, so a new Produto reports empty conditions and a
        /// default receiving form rather than null.
        /// </summary>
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
        /// <summary>
        /// Until assigned, this holds the zero value of JDEnum.TiposFormaRecebimento.
        /// </summary>
        private JDEnum.TiposFormaRecebimento formaRecebimento;

        public JDEnum.TiposFormaRecebimento FormaRecebimento
        {
            get { return formaRecebimento; }
            set { formaRecebimento = value; }
        }
    }

    /// <summary>
    /// Condições do produto: pessoa, TAC e juros de mora.
    /// </summary>
    [Serializable]
    public class ProdutoCondicoes
    {
        private List<FaixaValorTAC> faixaValores;

        private TipoPessoa tipoPessoa;

        public TipoPessoa TipoPessoa
        {
            get { return tipoPessoa; }
            set { tipoPessoa = value; }
        }

        private TiposTAC tipoTAC;

        public TiposTAC TipoTAC
        {
            get { return tipoTAC; }
            set { tipoTAC = value; }
        }

        /// <summary>
        /// This amount is stored independently of TipoTAC and of the bands in FaixaValores, and
        /// nothing here picks one over the other.
        /// </summary>
        private double valorTAC;

        public double ValorTAC
        {
            get { return valorTAC; }
            set { valorTAC = value; }
        }

        private TiposMoraProduto moraTipo;

        public TiposMoraProduto MoraTipo
        {
            get { return moraTipo; }
            set { moraTipo = value; }
        }

        private TipoSimplesComposto moraTipoTaxa;

        public TipoSimplesComposto MoraTipoTaxa
        {
            get { return moraTipoTaxa; }
            set { moraTipoTaxa = value; }
        }

        /// <summary>
        /// The late-interest rate is stored as given. MoraTipoTaxa sits beside it, and nothing here
        /// combines the two.
        /// </summary>
        private double moraTaxaJurosAM;

        public double MoraTaxaJurosAM
        {
            get { return moraTaxaJurosAM; }
            set { moraTaxaJurosAM = value; }
        }

        /// <summary>
        /// Faixas de TAC por valor, em ordem crescente do teto.
        /// </summary>
        public List<FaixaValorTAC> FaixaValores
        {
            // The ascending order stated above is not enforced, because neither the getter nor the
            // setter sorts. Whoever fills the list must add bands from the lowest ceiling to the
            // highest.
            get
            {
                if (this.faixaValores == null)
                    this.faixaValores = new List<FaixaValorTAC>();
                return this.faixaValores;
            }
            set { this.faixaValores = value; }
        }
    }

    /// <summary>
    /// The fields of a TAC band are independent and unchecked, so a band with a zero or negative
    /// ValorFaixa is stored as given.
    /// </summary>
    [Serializable]
    public class FaixaValorTAC
    {
        private double valorFaixa;

        public double ValorFaixa
        {
            get { return valorFaixa; }
            set { valorFaixa = value; }
        }

        private double valorTAC;

        public double ValorTAC
        {
            get { return valorTAC; }
            set { valorTAC = value; }
        }

        private TiposValorPercentual tipo;

        public TiposValorPercentual Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }
    }

    /// <summary>
    /// The getter creates an empty CpfCnpj on first read, so reading Cliente.CpfCnpj.Numero gives
    /// null rather than throwing.
    /// </summary>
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
        /// <summary>
        /// This is free text with no format or check-digit validation here, and it is null until
        /// assigned.
        /// </summary>
        private string numero;

        public string Numero
        {
            get { return numero; }
            set { numero = value; }
        }
    }
}
