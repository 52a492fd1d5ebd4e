using System;
using System.Collections.Generic;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Resultado do cálculo da proposta.
    /// </summary>
    [Serializable]
    public class Simulacao
    {
        private TaxaJuros taxa;
        private SimulacaoIOC ioc;
        private Despesas despesas;
        private Comissoes comissoes;
        private Parcelas parcelas;
        private OperacoesOriginaisRenegociacao operacoesOriginaisRenegociacao;

        public DateTime DataBase { get; set; }

        public int QuantidadeParcelas { get; set; }

        public double TaxaCliente { get; set; }

        public double TaxaTir { get; set; }

        public double TaxaRetorno { get; set; }

        public double ValorFinanciado { get; set; }

        public double ValorEntrada { get; set; }

        public double ValorParcela { get; set; }

        public double ValorPrincipal { get; set; }

        public double ValorBruto { get; set; }

        public double ValorLiquido { get; set; }

        public double FatorPrice { get; set; }

        public DateTime Vencimento1oData { get; set; }

        public string Vencimento1oTipo { get; set; }

        public DateTime VencimentoUltimoData { get; set; }

        public string Periodicidade { get; set; }

        public int Carencia { get; set; }

        public IOCComplementarCalc IOCComplementarCalc { get; set; }

        /// <summary>
        /// Valor do IOC calculado (IOC.Valor).
        /// </summary>
        public double ValorIOC
        {
            get { return this.IOC.Valor; }
        }

        public TaxaJuros Taxa
        {
            get
            {
                if (this.taxa == null)
                    this.taxa = new TaxaJuros();
                return this.taxa;
            }
            set { this.taxa = value; }
        }

        public SimulacaoIOC IOC
        {
            get
            {
                if (this.ioc == null)
                    this.ioc = new SimulacaoIOC();
                return this.ioc;
            }
            set { this.ioc = value; }
        }

        public Despesas Despesas
        {
            get
            {
                if (this.despesas == null)
                    this.despesas = new Despesas();
                return this.despesas;
            }
            set { this.despesas = value; }
        }

        public Comissoes Comissoes
        {
            get
            {
                if (this.comissoes == null)
                    this.comissoes = new Comissoes();
                return this.comissoes;
            }
            set { this.comissoes = value; }
        }

        public Parcelas Parcelas
        {
            get
            {
                if (this.parcelas == null)
                    this.parcelas = new Parcelas();
                return this.parcelas;
            }
            set { this.parcelas = value; }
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
    }

    [Serializable]
    public class SimulacaoIOC
    {
        public double Valor { get; set; }

        public bool Financia { get; set; }

        public bool Debita { get; set; }
    }

    /// <summary>
    /// Parcela da operação.
    /// </summary>
    [Serializable]
    public class Parcela
    {
        public int Numero { get; set; }

        public double ValorIOC { get; set; }

        public DateTime DataVencimento { get; set; }

        public int Prazo { get; set; }

        public double PrincipalParcela { get; set; }

        public double JurosParcela { get; set; }

        public double ValorParcela { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataFim { get; set; }

        public TipoParcela TipoDeParcela { get; set; }

        public JDEnum.TiposFormaRecebimento FormaRecebimento { get; set; }

        public Parcela()
        {
        }

        public Parcela(int pNumero, double pValorIOC, DateTime pDataVencimento, int pPrazo, double pPrincipal, double pJuros, double pValorParcela, DateTime pDataInicio, DateTime pDataFim, TipoParcela pTipo)
            : this(pNumero, pValorIOC, pDataVencimento, pPrazo, pPrincipal, pJuros, pValorParcela, pDataInicio, pDataFim, pTipo, JDEnum.TiposFormaRecebimento.NaoConsiderado)
        {
        }

        public Parcela(int pNumero, double pValorIOC, DateTime pDataVencimento, int pPrazo, double pPrincipal, double pJuros, double pValorParcela, DateTime pDataInicio, DateTime pDataFim, TipoParcela pTipo, JDEnum.TiposFormaRecebimento pFormaRecebimento)
        {
            Numero = pNumero;
            ValorIOC = pValorIOC;
            DataVencimento = pDataVencimento;
            Prazo = pPrazo;
            PrincipalParcela = pPrincipal;
            JurosParcela = pJuros;
            ValorParcela = pValorParcela;
            DataInicio = pDataInicio;
            DataFim = pDataFim;
            TipoDeParcela = pTipo;
            FormaRecebimento = pFormaRecebimento;
        }
    }

    [Serializable]
    public class Parcelas : List<Parcela>
    {
    }

    /// <summary>
    /// Cálculo do IOC complementar 365 sobre o principal total.
    /// </summary>
    [Serializable]
    public class IOCComplementarCalc
    {
        private Parcelas parcelas;

        public DateTime Database { get; set; }

        public double TaxaJurosAP { get; set; }

        public double TaxaJurosCL { get; set; }

        public double ValorSolicitado { get; set; }

        public double ValorPrincipalParcReneg { get; set; }

        public double ValorPrincipalTotal { get; set; }

        public double ValorIocCalc { get; set; }

        public Parcelas Parcelas
        {
            get
            {
                if (this.parcelas == null)
                    this.parcelas = new Parcelas();
                return this.parcelas;
            }
            set { this.parcelas = value; }
        }
    }

    [Serializable]
    public class ParcelaOriginalRenegociacao
    {
        public int NumeroParcela { get; set; }

        public DateTime DataVencimento { get; set; }

        public double ValorParcela { get; set; }

        public double ValorPrincipal { get; set; }
    }

    [Serializable]
    public class ParcelasOriginaisRenegociacao : List<ParcelaOriginalRenegociacao>
    {
        /// <summary>
        /// Índice da parcela pelo número; -1 quando não há.
        /// </summary>
        public int Localizar(int pNumeroParcela)
        {
            return this.FindIndex(x => x.NumeroParcela == pNumeroParcela);
        }
    }

    /// <summary>
    /// Operação original liquidada por um refinanciamento ou renegociação.
    /// </summary>
    [Serializable]
    public class OperacaoOriginalRenegociacao
    {
        private ParcelasOriginaisRenegociacao parcelas;

        public string NumeroOperacao { get; set; }

        public DateTime Database { get; set; }

        public int QuantidadeParcelas { get; set; }

        public double ValorIocComplementar365 { get; set; }

        public string CodigoBackoffice { get; set; }

        public string CodigoInstalacao { get; set; }

        public ParcelasOriginaisRenegociacao Parcelas
        {
            get
            {
                if (this.parcelas == null)
                    this.parcelas = new ParcelasOriginaisRenegociacao();
                return this.parcelas;
            }
            set { this.parcelas = value; }
        }
    }

    [Serializable]
    public class OperacoesOriginaisRenegociacao : List<OperacaoOriginalRenegociacao>
    {
        /// <summary>
        /// Índice da operação pelo número; -1 quando não há.
        /// </summary>
        public int Localizar(string pNumeroOperacao)
        {
            return this.FindIndex(x => x.NumeroOperacao == pNumeroOperacao);
        }

        /// <summary>
        /// Soma do principal de todas as parcelas renegociadas.
        /// </summary>
        public double SomarValorPrincipalParcelas()
        {
            double soma = 0;
            foreach (OperacaoOriginalRenegociacao operacao in this)
                foreach (ParcelaOriginalRenegociacao parcela in operacao.Parcelas)
                    soma += parcela.ValorPrincipal;
            return soma;
        }

        /// <summary>
        /// Soma do IOC complementar 365 das operações.
        /// </summary>
        public double SomarIocComplementar365()
        {
            double soma = 0;
            foreach (OperacaoOriginalRenegociacao operacao in this)
                soma += operacao.ValorIocComplementar365;
            return soma;
        }
    }
}
