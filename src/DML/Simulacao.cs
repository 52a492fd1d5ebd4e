/*
 * Holds the result of a proposal calculation as plain serializable data. Simulacao gathers rates,
 * amounts, dates and the collections of installments, expenses, commissions and original
 * renegotiated operations, but computes none of them. Each nested object or list property builds
 * its backing instance the first time it is read, so callers can add to Parcelas or
 * OperacoesOriginaisRenegociacao without a null check. Assigning null is still allowed, and the
 * next read replaces it with a fresh empty instance. The renegotiation lists add lookup by number
 * and totals summed over their children, and IOCComplementarCalc keeps the inputs and outcome of
 * an IOC complementar 365 calculation with its own installment list.
 */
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
        /// <summary>
        /// Backing fields for the lazily created parts below. They start null and are filled only
        /// when the matching property is read, so a Simulacao serialized before a part was read
        /// carries null for that part.
        /// </summary>
        private TaxaJuros taxa;
        private SimulacaoIOC ioc;
        private Despesas despesas;
        private Comissoes comissoes;
        private Parcelas parcelas;
        private OperacoesOriginaisRenegociacao operacoesOriginaisRenegociacao;

        private DateTime dataBase;

        public DateTime DataBase
        {
            get { return dataBase; }
            set { dataBase = value; }
        }

        /// <summary>
        /// Stored as assigned; nothing in this class compares it with Parcelas.Count.
        /// </summary>
        private int quantidadeParcelas;

        public int QuantidadeParcelas
        {
            get { return quantidadeParcelas; }
            set { quantidadeParcelas = value; }
        }

        private double taxaCliente;

        public double TaxaCliente
        {
            get { return taxaCliente; }
            set { taxaCliente = value; }
        }

        private double taxaTir;

        public double TaxaTir
        {
            get { return taxaTir; }
            set { taxaTir = value; }
        }

        private double taxaRetorno;

        public double TaxaRetorno
        {
            get { return taxaRetorno; }
            set { taxaRetorno = value; }
        }

        /// <summary>
        /// The amounts below are independent stored values; this class enforces no relation between
        /// them, such as principal, gross and net adding up.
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

        private double valorPrincipal;

        public double ValorPrincipal
        {
            get { return valorPrincipal; }
            set { valorPrincipal = value; }
        }

        private double valorBruto;

        public double ValorBruto
        {
            get { return valorBruto; }
            set { valorBruto = value; }
        }

        private double valorLiquido;

        public double ValorLiquido
        {
            get { return valorLiquido; }
            set { valorLiquido = value; }
        }

        private double fatorPrice;

        public double FatorPrice
        {
            get { return fatorPrice; }
            set { fatorPrice = value; }
        }

        private DateTime vencimento1oData;

        public DateTime Vencimento1oData
        {
            get { return vencimento1oData; }
            set { vencimento1oData = value; }
        }

        private string vencimento1oTipo;

        public string Vencimento1oTipo
        {
            get { return vencimento1oTipo; }
            set { vencimento1oTipo = value; }
        }

        private DateTime vencimentoUltimoData;

        public DateTime VencimentoUltimoData
        {
            get { return vencimentoUltimoData; }
            set { vencimentoUltimoData = value; }
        }

        private string periodicidade;

        public string Periodicidade
        {
            get { return periodicidade; }
            set { periodicidade = value; }
        }

        private int carencia;

        public int Carencia
        {
            get { return carencia; }
            set { carencia = value; }
        }

        /// <summary>
        /// Unlike the nested objects further down, this one is never created on read and stays null
        /// until a caller assigns it.
        /// </summary>
        private IOCComplementarCalc iocComplementarCalc;

        public IOCComplementarCalc IOCComplementarCalc
        {
            get { return iocComplementarCalc; }
            set { iocComplementarCalc = value; }
        }

        /// <summary>
        /// Valor do IOC calculado (IOC.Valor).
        /// </summary>
        public double ValorIOC
        {
            // Goes through the IOC property, so it never fails on a null ioc field. On a fresh
            // Simulacao it creates an empty SimulacaoIOC, returns its default 0, and leaves that
            // instance attached.
            get { return this.IOC.Valor; }
        }

        /// <summary>
        /// Lazy getter: the first read creates a TaxaJuros and keeps it, so later reads return the
        /// same instance and changes made through it persist. Setting null resets the field, and
        /// the next read builds a new empty object. Despesas, Comissoes, Parcelas and the
        /// renegotiation list below follow the same rule.
        /// </summary>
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

        /// <summary>
        /// Same lazy creation as Taxa; ValorIOC above relies on this getter never returning null.
        /// </summary>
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

        /// <summary>
        /// Installments added to the returned list stay with this Simulacao because every later
        /// read returns the same instance.
        /// </summary>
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

        /// <summary>
        /// On an empty list, Localizar returns -1 and both sums return 0, so callers can use them
        /// before any operation is added.
        /// </summary>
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

    /// <summary>
    /// Groups the IOC amount with two flags. They are stored side by side with no rule linking
    /// them, and Simulacao.ValorIOC reads Valor from here.
    /// </summary>
    [Serializable]
    public class SimulacaoIOC
    {
        private double valor;

        public double Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        private bool financia;

        public bool Financia
        {
            get { return financia; }
            set { financia = value; }
        }

        private bool debita;

        public bool Debita
        {
            get { return debita; }
            set { debita = value; }
        }
    }

    /// <summary>
    /// Parcela da operação.
    /// </summary>
    [Serializable]
    public class Parcela
    {
        private int numero;

        public int Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        private double valorIOC;

        public double ValorIOC
        {
            get { return valorIOC; }
            set { valorIOC = value; }
        }

        private DateTime dataVencimento;

        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set { dataVencimento = value; }
        }

        private int prazo;

        public int Prazo
        {
            get { return prazo; }
            set { prazo = value; }
        }

        private double principalParcela;

        public double PrincipalParcela
        {
            get { return principalParcela; }
            set { principalParcela = value; }
        }

        private double jurosParcela;

        public double JurosParcela
        {
            get { return jurosParcela; }
            set { jurosParcela = value; }
        }

        private double valorParcela;

        public double ValorParcela
        {
            get { return valorParcela; }
            set { valorParcela = value; }
        }

        private DateTime dataInicio;

        public DateTime DataInicio
        {
            get { return dataInicio; }
            set { dataInicio = value; }
        }

        private DateTime dataFim;

        public DateTime DataFim
        {
            get { return dataFim; }
            set { dataFim = value; }
        }

        private TipoParcela tipoDeParcela;

        public TipoParcela TipoDeParcela
        {
            get { return tipoDeParcela; }
            set { tipoDeParcela = value; }
        }

        private JDEnum.TiposFormaRecebimento formaRecebimento;

        public JDEnum.TiposFormaRecebimento FormaRecebimento
        {
            get { return formaRecebimento; }
            set { formaRecebimento = value; }
        }

        /// <summary>
        /// Leaves every field at its type default: 0 for numbers, DateTime.MinValue for dates, and
        /// the zero value of each enum.
        /// </summary>
        public Parcela()
        {
        }

        /// <summary>
        /// Forwards to the full constructor with FormaRecebimento fixed to NaoConsiderado. Callers
        /// of this overload therefore get that member explicitly, whatever the enum's zero value
        /// is.
        /// </summary>
        public Parcela(int pNumero, double pValorIOC, DateTime pDataVencimento, int pPrazo, double pPrincipal, double pJuros, double pValorParcela, DateTime pDataInicio, DateTime pDataFim, TipoParcela pTipo)
            : this(pNumero, pValorIOC, pDataVencimento, pPrazo, pPrincipal, pJuros, pValorParcela, pDataInicio, pDataFim, pTipo, JDEnum.TiposFormaRecebimento.NaoConsiderado)
        {
        }

        /// <summary>
        /// Copies each argument into its property and checks nothing. For example, a principal and
        /// interest that do not add up to pValorParcela are kept exactly as passed.
        /// </summary>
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

    /// <summary>
    /// Named List&lt;Parcela&gt; that keeps insertion order and neither sorts nor renumbers, so
    /// Numero always comes from each Parcela.
    /// </summary>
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
        /// <summary>
        /// Built lazily by the Parcelas property below, in the same way as the nested parts of
        /// Simulacao.
        /// </summary>
        private Parcelas parcelas;

        private DateTime database;

        public DateTime Database
        {
            get { return database; }
            set { database = value; }
        }

        private double taxaJurosAP;

        public double TaxaJurosAP
        {
            get { return taxaJurosAP; }
            set { taxaJurosAP = value; }
        }

        private double taxaJurosCL;

        public double TaxaJurosCL
        {
            get { return taxaJurosCL; }
            set { taxaJurosCL = value; }
        }

        private double valorSolicitado;

        public double ValorSolicitado
        {
            get { return valorSolicitado; }
            set { valorSolicitado = value; }
        }

        private double valorPrincipalParcReneg;

        public double ValorPrincipalParcReneg
        {
            get { return valorPrincipalParcReneg; }
            set { valorPrincipalParcReneg = value; }
        }

        private double valorPrincipalTotal;

        public double ValorPrincipalTotal
        {
            get { return valorPrincipalTotal; }
            set { valorPrincipalTotal = value; }
        }

        private double valorIocCalc;

        public double ValorIocCalc
        {
            get { return valorIocCalc; }
            set { valorIocCalc = value; }
        }

        /// <summary>
        /// Its own list, not shared with Simulacao.Parcelas unless a caller assigns the same
        /// instance to both.
        /// </summary>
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

    /// <summary>
    /// One installment of an original operation. ParcelasOriginaisRenegociacao.Localizar matches on
    /// NumeroParcela, and OperacoesOriginaisRenegociacao.SomarValorPrincipalParcelas adds up
    /// ValorPrincipal.
    /// </summary>
    [Serializable]
    public class ParcelaOriginalRenegociacao
    {
        private int numeroParcela;

        public int NumeroParcela
        {
            get { return numeroParcela; }
            set { numeroParcela = value; }
        }

        private DateTime dataVencimento;

        public DateTime DataVencimento
        {
            get { return dataVencimento; }
            set { dataVencimento = value; }
        }

        private double valorParcela;

        public double ValorParcela
        {
            get { return valorParcela; }
            set { valorParcela = value; }
        }

        private double valorPrincipal;

        public double ValorPrincipal
        {
            get { return valorPrincipal; }
            set { valorPrincipal = value; }
        }
    }

    [Serializable]
    public class ParcelasOriginaisRenegociacao : List<ParcelaOriginalRenegociacao>
    {
        /// <summary>
        /// Índice da parcela pelo número; -1 quando não há.
        /// </summary>
        public int Localizar(int pNumeroParcela)
        {
            // FindIndex scans from the start and returns the first match, so later duplicates are
            // never found. For example, numbers [3, 5, 5] searched for 5 give 1, and an empty list
            // gives -1.
            return this.FindIndex(x => x.NumeroParcela == pNumeroParcela);
        }
    }

    /// <summary>
    /// Operação original liquidada por um refinanciamento ou renegociação.
    /// </summary>
    [Serializable]
    public class OperacaoOriginalRenegociacao
    {
        /// <summary>
        /// Created on first read of Parcelas, like the other lazy lists in this file.
        /// </summary>
        private ParcelasOriginaisRenegociacao parcelas;

        private string numeroOperacao;

        public string NumeroOperacao
        {
            get { return numeroOperacao; }
            set { numeroOperacao = value; }
        }

        private DateTime database;

        public DateTime Database
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Stored count, not derived from Parcelas.Count.
        /// </summary>
        private int quantidadeParcelas;

        public int QuantidadeParcelas
        {
            get { return quantidadeParcelas; }
            set { quantidadeParcelas = value; }
        }

        /// <summary>
        /// Per-operation value that SomarIocComplementar365 totals; nothing in this class derives
        /// it.
        /// </summary>
        private double valorIocComplementar365;

        public double ValorIocComplementar365
        {
            get { return valorIocComplementar365; }
            set { valorIocComplementar365 = value; }
        }

        private string codigoBackoffice;

        public string CodigoBackoffice
        {
            get { return codigoBackoffice; }
            set { codigoBackoffice = value; }
        }

        private string codigoInstalacao;

        public string CodigoInstalacao
        {
            get { return codigoInstalacao; }
            set { codigoInstalacao = value; }
        }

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

    /// <summary>
    /// List of original operations. Its lookup and totals all walk the list as it stands at the
    /// moment of the call.
    /// </summary>
    [Serializable]
    public class OperacoesOriginaisRenegociacao : List<OperacaoOriginalRenegociacao>
    {
        /// <summary>
        /// Índice da operação pelo número; -1 quando não há.
        /// </summary>
        public int Localizar(string pNumeroOperacao)
        {
            // Compares with the string == operator, which is ordinal and case-sensitive. A null
            // pNumeroOperacao matches an operation whose NumeroOperacao is also null.
            return this.FindIndex(x => x.NumeroOperacao == pNumeroOperacao);
        }

        /// <summary>
        /// Soma do principal de todas as parcelas renegociadas.
        /// </summary>
        public double SomarValorPrincipalParcelas()
        {
            // Walks every installment of every operation. Reading operacao.Parcelas attaches an
            // empty list to any operation that had none, and a null entry in this list throws
            // NullReferenceException. For example, principals [100, 50] and [25] give 175.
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
            // Adds each operation's ValorIocComplementar365 without touching its installments. For
            // example, 1.2 and 0.8 give 2.0, up to double rounding.
            double soma = 0;
            foreach (OperacaoOriginalRenegociacao operacao in this)
                soma += operacao.ValorIocComplementar365;
            return soma;
        }
    }
}
