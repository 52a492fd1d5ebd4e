/*
 * Serializable configuration for a proposal's calculation rule, nested from Regra down to rates
 * and terms, then due dates, then payroll closing. Each level creates its child objects and lists
 * on first read and keeps them, so a path like
 * TaxaPrazos.Vencimento.FechamentoFolha.FechamentoVariavel never meets null. Three helpers turn
 * stored settings into values: converting the due-date periodicity, expanding grace bands into a
 * list of periods, and looking up the closing day for a month.
 */
using System;
using System.Collections.Generic;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Regra de cálculo da proposta: dados principais, taxas e prazos, despesas e refinanciamento.
    /// </summary>
    [Serializable]
    public class Regra
    {
        /// <summary>
        /// All four sections start null and are filled by their getters on first read. A setter may
        /// put null back, and the next read replaces it with an empty section.
        /// </summary>
        private RegraPrincipal principal;
        private RegraTaxaPrazos taxaPrazos;
        private RegraDespesas despesas;
        private RegraRefinReneg refinReneg;

        public RegraPrincipal Principal
        {
            get
            {
                if (this.principal == null)
                    this.principal = new RegraPrincipal();
                return this.principal;
            }
            set { this.principal = value; }
        }

        public RegraTaxaPrazos TaxaPrazos
        {
            get
            {
                if (this.taxaPrazos == null)
                    this.taxaPrazos = new RegraTaxaPrazos();
                return this.taxaPrazos;
            }
            set { this.taxaPrazos = value; }
        }

        public RegraDespesas Despesas
        {
            get
            {
                if (this.despesas == null)
                    this.despesas = new RegraDespesas();
                return this.despesas;
            }
            set { this.despesas = value; }
        }

        public RegraRefinReneg RefinReneg
        {
            get
            {
                if (this.refinReneg == null)
                    this.refinReneg = new RegraRefinReneg();
                return this.refinReneg;
            }
            set { this.refinReneg = value; }
        }
    }

    /// <summary>
    /// Taxas, prazos, IOF e vencimentos da regra.
    /// </summary>
    [Serializable]
    public class RegraTaxaPrazos
    {
        /// <summary>
        /// These are the backing fields for Iof, Taxas and Vencimento, and each stays null until
        /// its getter runs.
        /// </summary>
        private RegraIOF iof;
        private TaxasRegra taxas;
        private RegraVencimento vencimento;

        /// <summary>
        /// This defaults to NaoDefinido, the first member of TiposMetodoParaCalculo.
        /// </summary>
        private TiposMetodoParaCalculo metodoCalculo;

        public TiposMetodoParaCalculo MetodoCalculo
        {
            get { return metodoCalculo; }
            set { metodoCalculo = value; }
        }

        /// <summary>
        /// This plain count is stored as given, and nothing here ties it to MetodoCalculo.
        /// </summary>
        private int diasPrimeiroVencimentoCarenciaFixa;

        public int DiasPrimeiroVencimentoCarenciaFixa
        {
            get { return diasPrimeiroVencimentoCarenciaFixa; }
            set { diasPrimeiroVencimentoCarenciaFixa = value; }
        }

        private bool taxaJurosContemComissao;

        public bool TaxaJurosContemComissao
        {
            get { return taxaJurosContemComissao; }
            set { taxaJurosContemComissao = value; }
        }

        /// <summary>
        /// Boolean settings default to false, so a new rule has TaxaJurosContemComissao,
        /// UtilizaVendaGarantida and UtilizarPropriaTaxaCL all off until they are set.
        /// </summary>
        private bool utilizaVendaGarantida;

        public bool UtilizaVendaGarantida
        {
            get { return utilizaVendaGarantida; }
            set { utilizaVendaGarantida = value; }
        }

        private bool utilizarPropriaTaxaCL;

        public bool UtilizarPropriaTaxaCL
        {
            get { return utilizarPropriaTaxaCL; }
            set { utilizarPropriaTaxaCL = value; }
        }

        public RegraIOF Iof
        {
            get
            {
                if (this.iof == null)
                    this.iof = new RegraIOF();
                return this.iof;
            }
            set { this.iof = value; }
        }

        public TaxasRegra Taxas
        {
            get
            {
                if (this.taxas == null)
                    this.taxas = new TaxasRegra();
                return this.taxas;
            }
            set { this.taxas = value; }
        }

        public RegraVencimento Vencimento
        {
            get
            {
                if (this.vencimento == null)
                    this.vencimento = new RegraVencimento();
                return this.vencimento;
            }
            set { this.vencimento = value; }
        }
    }

    /// <summary>
    /// Regras de vencimento: periodicidade, carência, meses pulados e fechamento da folha.
    /// </summary>
    [Serializable]
    public class RegraVencimento
    {
        private FaixasCarencia faixaCarenciaFolhaPagamento;
        private List<string> mesPula;
        private RegraFechamentoFolha fechamentoFolha;

        /// <summary>
        /// This defaults to Normal. The enum fields here are never validated against each other, so
        /// a Folha calculation may be paired with any periodicity.
        /// </summary>
        private TiposCalculoParaVencimento calculoParaVencimento;

        public TiposCalculoParaVencimento CalculoParaVencimento
        {
            get { return calculoParaVencimento; }
            set { calculoParaVencimento = value; }
        }

        private TiposPeriodicidadeVencimento periodicidadeVencimento;

        public TiposPeriodicidadeVencimento PeriodicidadeVencimento
        {
            get { return periodicidadeVencimento; }
            set { periodicidadeVencimento = value; }
        }

        /// <summary>
        /// The day is stored as given, with no 1 to 31 check.
        /// </summary>
        private int diaDebito;

        public int DiaDebito
        {
            get { return diaDebito; }
            set { diaDebito = value; }
        }

        /// <summary>
        /// Both values are kept as strings, null until assigned, and nothing here checks their
        /// content.
        /// </summary>
        private string duDcFechamento;

        public string DuDcFechamento
        {
            get { return duDcFechamento; }
            set { duDcFechamento = value; }
        }

        private string duDcFechamentoFolha;

        public string DuDcFechamentoFolha
        {
            get { return duDcFechamentoFolha; }
            set { duDcFechamentoFolha = value; }
        }

        private int numeroDecimais;

        public int NumeroDecimais
        {
            get { return numeroDecimais; }
            set { numeroDecimais = value; }
        }

        /// <summary>
        /// This is created empty on first read, and ListaPeridoCarencia on an empty band list
        /// returns an empty list.
        /// </summary>
        public FaixasCarencia FaixaCarenciaFolhaPagamento
        {
            get
            {
                if (this.faixaCarenciaFolhaPagamento == null)
                    this.faixaCarenciaFolhaPagamento = new FaixasCarencia();
                return this.faixaCarenciaFolhaPagamento;
            }
            set { this.faixaCarenciaFolhaPagamento = value; }
        }

        /// <summary>
        /// Meses (1 a 12) em que não há vencimento.
        /// </summary>
        public List<string> MesPula
        {
            // Months are stored as strings, so lookups must compare text such as "3" rather than
            // the int 3, and "03" is a different entry. Nothing here enforces the 1 to 12 range
            // stated above or removes duplicates.
            get
            {
                if (this.mesPula == null)
                    this.mesPula = new List<string>();
                return this.mesPula;
            }
            set { this.mesPula = value; }
        }

        public RegraFechamentoFolha FechamentoFolha
        {
            get
            {
                if (this.fechamentoFolha == null)
                    this.fechamentoFolha = new RegraFechamentoFolha();
                return this.fechamentoFolha;
            }
            set { this.fechamentoFolha = value; }
        }

        /// <summary>
        /// Periodicidade do cálculo de vencimentos correspondente à da regra.
        /// </summary>
        public static RegParamVcto.ClPeriodo ConvertePeriodoVcto(TiposPeriodicidadeVencimento pPeriodicidade)
        {
            // Bimestral, Trimestral, Semestral, Anual and Dias30 each map to their own period.
            // Mensal, Variavel and any other value fall through to default and give C_Mensal. For
            // example, Trimestral gives C_Trimestral and Variavel gives C_Mensal.
            switch (pPeriodicidade)
            {
                case TiposPeriodicidadeVencimento.Bimestral:
                    return RegParamVcto.ClPeriodo.C_Bimestral;
                case TiposPeriodicidadeVencimento.Trimestral:
                    return RegParamVcto.ClPeriodo.C_Trimestral;
                case TiposPeriodicidadeVencimento.Semestral:
                    return RegParamVcto.ClPeriodo.C_Semestral;
                case TiposPeriodicidadeVencimento.Anual:
                    return RegParamVcto.ClPeriodo.C_Anual;
                case TiposPeriodicidadeVencimento.Dias30:
                    return RegParamVcto.ClPeriodo.C_30Dias;
                default:
                    return RegParamVcto.ClPeriodo.C_Mensal;
            }
        }
    }

    [Serializable]
    public class FaixaCarencia
    {
        /// <summary>
        /// The band limits are doubles, but ListaPeridoCarencia reads them as whole periods.
        /// </summary>
        private double inicial;

        public double Inicial
        {
            get { return inicial; }
            set { inicial = value; }
        }

        private double final;

        public double Final
        {
            get { return final; }
            set { final = value; }
        }
    }

    /// <summary>
    /// Faixas de carência (em períodos) da folha de pagamento.
    /// </summary>
    [Serializable]
    public class FaixasCarencia : List<FaixaCarencia>
    {
        /// <summary>
        /// Cada valor de carência coberto pelas faixas, de Inicial a Final.
        /// </summary>
        public List<int> ListaPeridoCarencia()
        {
            // Results follow band order, then ascending order within each band, and the list is
            // neither sorted nor deduplicated.
            List<int> lista = new List<int>();
            foreach (FaixaCarencia faixa in this)
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so a
                // band from 0.5 to 2.5 yields 0, 1, 2, and bands {1,3} and {6,7} give [1, 2, 3, 6,
                // 7]. A band whose Final is below Inicial adds nothing, overlapping bands add
                // repeated values, and a limit outside the int range throws OverflowException.
                for (int i = Convert.ToInt32(faixa.Inicial); i <= Convert.ToInt32(faixa.Final); i++)
                {
                    lista.Add(i);
                }
            }
            return lista;
        }
    }

    [Serializable]
    public class RegraFechamentoFolha
    {
        private FechamentosVariaveis fechamentoVariavel;

        /// <summary>
        /// This defaults to Fixo. DiaFechamentoFixoFolha and FechamentoVariavel are both kept
        /// whichever mode is set, and nothing here chooses between them.
        /// </summary>
        private TiposFechamentoFolha fechamentoFolha;

        public TiposFechamentoFolha FechamentoFolha
        {
            get { return fechamentoFolha; }
            set { fechamentoFolha = value; }
        }

        private int diaFechamentoFixoFolha;

        public int DiaFechamentoFixoFolha
        {
            get { return diaFechamentoFixoFolha; }
            set { diaFechamentoFixoFolha = value; }
        }

        /// <summary>
        /// This is created on first read, so RetornarDia can be called at once and returns 0 for
        /// every month until entries are added.
        /// </summary>
        public FechamentosVariaveis FechamentoVariavel
        {
            get
            {
                if (this.fechamentoVariavel == null)
                    this.fechamentoVariavel = new FechamentosVariaveis();
                return this.fechamentoVariavel;
            }
            set { this.fechamentoVariavel = value; }
        }
    }

    [Serializable]
    public class FechamentoVariavel
    {
        /// <summary>
        /// Mes and Dia are unchecked ints, and the lookup in FechamentosVariaveis matches Mes
        /// exactly.
        /// </summary>
        private int mes;

        public int Mes
        {
            get { return mes; }
            set { mes = value; }
        }

        private int dia;

        public int Dia
        {
            get { return dia; }
            set { dia = value; }
        }
    }

    /// <summary>
    /// Dia de fechamento da folha para cada mês.
    /// </summary>
    [Serializable]
    public class FechamentosVariaveis : List<FechamentoVariavel>
    {
        /// <summary>
        /// Dia de fechamento do mês; 0 quando o mês não tem fechamento.
        /// </summary>
        public int RetornarDia(int pMes)
        {
            // Find returns the first entry whose Mes equals pMes, so with two entries for month 5
            // the earlier one's Dia wins. With entries {5:25, 6:28}, pMes 6 gives 28 and pMes 7
            // gives 0, and a null element throws.
            FechamentoVariavel fechamento = this.Find(x => x.Mes == pMes);
            return fechamento == null ? 0 : fechamento.Dia;
        }
    }

    /// <summary>
    /// Regra do IOC: financiado e/ou debitado.
    /// </summary>
    [Serializable]
    public class IOC
    {
        /// <summary>
        /// Financia and Debita are independent flags, so both false, both true or either one alone
        /// are all accepted.
        /// </summary>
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

    [Serializable]
    public class RegraTiposOperacao
    {
    }

    [Serializable]
    public class RegraRefinRenegCriterioElegibilidade
    {
    }

    [Serializable]
    public class RegraRefinRenegCriterioCalculo
    {
    }

    [Serializable]
    public class RegraRefinRenegDadosBaixa
    {
    }

    [Serializable]
    public class ParametroRegraSeguro
    {
    }

    [Serializable]
    public class Backoffice
    {
    }
}
