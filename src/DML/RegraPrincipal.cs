using IXTEREN.Util.DML;
using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe que guarda os campos Abas principais da Regra
    /// </summary>
    public class RegraPrincipal
    {
        private string codigoModulo;
        private string codigoConvenio;
        private TipoRegra tipoRegra;
        private string descricao;
        private RegraTiposOperacao tipoOperacao;
        private TipoRegraFiltroOrigens tipoFiltroOrigem;
        private string uf;
        private string profissaoPadrao;
        private IXTEREN.Util.DML.TipoPessoa tipoPessoa;
        private bool criticaCadastroAv1;
        private TipoRecebimento tipoRecebimento;
        private IXTEREN.Util.DML.JDEnum.TiposFormaRecebimento tipoFormaRecebimento;
        private TiposConsistenciaIdade tipoConsistenciaIdade;
        private RegraMaximoFinanciamentos maximoFinanciamento;
        private string rubricaConvenio;
        private string produtoSolsaLia;
        private int tempoMinimodeEmpresaFuncionario;
        private string codigoGrupoFuncionario;
        private int diasAtraso;
        private TiposAcaoDiasAtraso tipoDiasAtraso;
        private IXTEREN.Util.DML.TiposRegraCalculo tipoCalculo;
        private TiposDatabase tipoDatabase;
        private List<int> faixaDiasDatabase;
        private int diasDataBase;
        private byte diaDatabaseFixa;
        private int quantidadeMaxContratosCPF;
        private int diasReestabLimite;
        private TipoStatusRegra status;
        private TiposStatusCanalWeb statusCanalWeb;
        private TipoValidaRiscoMaximo tipoValidaRiscoMaximo;
        private string descricaoConvenio;
        private RegraDadosDatas dadosDatas;
        private bool permitirPropostaCartao;
        private Produto produtoCartao;

        /// <summary>
        /// Código Módulo
        /// </summary>
        public string CodigoModulo
        {
            get { return this.codigoModulo; }
            set { this.codigoModulo = value; }
        }

        /// <summary>
        /// Código Convênio
        /// </summary>
        public string CodigoConvenio
        {
            get { return this.codigoConvenio; }
            set { this.codigoConvenio = value; }
        }

        /// <summary>
        /// Tipo Regra
        /// </summary>
        public TipoRegra TipoRegra
        {
            get { return this.tipoRegra; }
            set { this.tipoRegra = value; }
        }

        /// <summary>
        /// Descrição Regra
        /// </summary>
        public string Descricao
        {
            get { return this.descricao; }
            set { this.descricao = value; }
        }

        /// <summary>
        /// Tipo de Operação.
        /// </summary>
        public RegraTiposOperacao TipoOperacao
        {
            get
            {

                // Created on first read, so the operation types are never returned as null.
                if (this.tipoOperacao == null)
                    this.tipoOperacao = new RegraTiposOperacao();
                return this.tipoOperacao;

            }
            set { this.tipoOperacao = value; }
        }

        /// <summary>
        /// Todas as Origens ou Selecionadas.
        /// </summary>
        public TipoRegraFiltroOrigens TipoFiltroOrigem
        {
            get
            {
                return this.tipoFiltroOrigem;
            }
            set { this.tipoFiltroOrigem = value; }
        }

        /// <summary>
        /// UF
        /// </summary>
        public string Uf
        {
            get
            {
                return this.uf;
            }
            set
            {
                // Null is ignored and keeps the previous value.
                if (value == null)
                    return;

                // IsDefined checks the string against the TipoUF member names, exactly and
                // case-sensitively. An unknown code is stored as an empty string instead of being
                // rejected.
                if (Enum.IsDefined(typeof(TipoUF), value))
                    this.uf = value;
                else
                    this.uf = string.Empty;
            }
        }

        /// <summary>
        /// Profissão Padrão
        /// </summary>
        public string ProfissaoPadrao
        {
            get { return this.profissaoPadrao; }
            set { this.profissaoPadrao = value; }
        }

        /// <summary>
        /// Tipo Pessoa
        /// </summary>
        public IXTEREN.Util.DML.TipoPessoa TipoPessoa
        {
            get { return this.tipoPessoa; }
            set { this.tipoPessoa = value; }
        }

        /// <summary>
        /// Critica Cadastro AV1 
        /// </summary>
        public bool CriticaCadastroAv1
        {
            get { return this.criticaCadastroAv1; }
            set { this.criticaCadastroAv1 = value; }
        }

        /// <summary>
        /// Tipo de Recebimento Por INSS/Fechamento de folha/Manual
        /// </summary>
        public TipoRecebimento TipoRecebimento
        {
            get { return this.tipoRecebimento; }
            set { this.tipoRecebimento = value; }
        }

        /// <summary>
        /// Forma de Recebimento
        /// </summary>
        public IXTEREN.Util.DML.JDEnum.TiposFormaRecebimento TipoFormaRecebimento
        {
            get { return this.tipoFormaRecebimento; }
            set { this.tipoFormaRecebimento = value; }
        }

        /// <summary>
        /// Tipo Consistencia Idade
        /// </summary>
        public TiposConsistenciaIdade TipoConsistenciaIdade
        {
            get { return this.tipoConsistenciaIdade; }
            set { this.tipoConsistenciaIdade = value; }
        }

        /// <summary>
        /// Máximo Financiamento
        /// </summary>
        public RegraMaximoFinanciamentos MaximoFinanciamento
        {
            get
            {
                // Created on first read, so callers can add age rules directly.
                if (this.maximoFinanciamento == null)
                    this.maximoFinanciamento = new RegraMaximoFinanciamentos();
                return this.maximoFinanciamento;
            }
            set { this.maximoFinanciamento = value; }
        }

        /// <summary>
        /// Rubrica INSS
        /// </summary>
        public string RubricaConvenio
        {
            get { return this.rubricaConvenio; }
            set { this.rubricaConvenio = value; }
        }

        /// <summary>
        /// Produto
        /// </summary>
        public string ProdutoSolsaLia
        {
            get { return this.produtoSolsaLia; }
            set { this.produtoSolsaLia = value; }
        }

        /// <summary>
        /// Grupo a que pertence o Funcionario.
        /// </summary>
        public string CodigoGrupoFuncionario
        {
            get { return this.codigoGrupoFuncionario; }
            set { this.codigoGrupoFuncionario = value; }
        }

        /// <summary>
        /// Dias de Atraso
        /// </summary>
        public int DiasAtraso
        {
            get { return this.diasAtraso; }
            set { this.diasAtraso = value; }
        }

        /// <summary>
        /// Tipo de dias a ser considerado se corridos ou uteis
        /// </summary>
        public TiposAcaoDiasAtraso TipoDiasAtraso
        {
            get { return this.tipoDiasAtraso; }
            set { this.tipoDiasAtraso = value; }
        }

        /// <summary>
        /// Tipo de Calculo
        /// </summary>
        public IXTEREN.Util.DML.TiposRegraCalculo TipoCalculo
        {
            get { return this.tipoCalculo; }
            set { this.tipoCalculo = value; }
        }

        /// <summary>
        /// Tipo database
        /// </summary>
        public TiposDatabase TipoDatabase
        {
            get { return this.tipoDatabase; }
            set { this.tipoDatabase = value; }
        }

        /// <summary>
        /// Dias Data Base em Faixa (15 a 20 dias)
        /// </summary>
        public List<int> FaixaDiasDatabase
        {
            get
            {
                // Created on first read. The list itself does not limit the range of days it
                // holds.
                if (this.faixaDiasDatabase == null)
                    this.faixaDiasDatabase = new List<int>();
                return this.faixaDiasDatabase;
            }
            set { this.faixaDiasDatabase = value; }
        }

        /// <summary>
        /// Dia da Data Base fixa do mês 
        /// </summary>
        public byte DiaDatabaseFixa
        {
            get { return this.diaDatabaseFixa; }
            set { this.diaDatabaseFixa = value; }
        }

        /// <summary>
        /// Dias Data Base
        /// </summary>
        public int DiasDataBase
        {
            get { return this.diasDataBase; }
            set { this.diasDataBase = value; }
        }

        /// <summary>
        /// Quantidade Máxima de Contratos CPF
        /// </summary>
        public int QuantidadeMaxContratosCPF
        {
            get { return this.quantidadeMaxContratosCPF; }
            set { this.quantidadeMaxContratosCPF = value; }
        }

        /// <summary>
        /// Dias para restabelecimento de limite
        /// </summary>
        public int DiasReestabLimite
        {
            get { return this.diasReestabLimite; }
            set { this.diasReestabLimite = value; }
        }

        /// <summary>
        /// Status da Regra.
        /// </summary>
        public TipoStatusRegra Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Status Canal WEb da Regra
        /// </summary>
        public TiposStatusCanalWeb StatusCanalWeb
        {
            get { return this.statusCanalWeb; }
            set { this.statusCanalWeb = value; }
        }

        /// <summary>
        /// Tipo Valida Risco Máximo
        /// </summary>
        public TipoValidaRiscoMaximo TipoValidaRiscoMaximo
        {
            get { return this.tipoValidaRiscoMaximo; }
            set { this.tipoValidaRiscoMaximo = value; }
        }

        /// <summary>
        /// Descrição convênio
        /// </summary>
        public string DescricaoConvenio
        {
            get { return this.descricaoConvenio; }
            set { this.descricaoConvenio = value; }
        }

        /// <summary>
        /// Tempo Mínimo de Empresa Funcionario.
        /// </summary>
        public int TempoMinimodeEmpresaFuncionario
        {
            get { return this.tempoMinimodeEmpresaFuncionario; }
            set { this.tempoMinimodeEmpresaFuncionario = value; }
        }

        /// <summary>
        /// Dados Datas
        /// </summary>
        public RegraDadosDatas DadosDatas
        {
            get
            {
                // Created on first read, so the dates are reachable without a null check.
                if (this.dadosDatas == null)
                    this.dadosDatas = new RegraDadosDatas();
                return this.dadosDatas;
            }
            set { this.dadosDatas = value; }
        }

        /// <summary>
        /// Produto associado a regra de proposta de cartao
        /// </summary>
        public Produto ProdutoCartao
        {
            get
            {
                // Created on first read, even when PermitirPropostaCartao is false.
                if (this.produtoCartao == null)
                    this.produtoCartao = new Produto();
                return this.produtoCartao;

            }
            set { this.produtoCartao = value; }
        }

        /// <summary>
        /// Permitir gerar proposta de cartao.
        /// </summary>
        public bool PermitirPropostaCartao
        {
            get { return this.permitirPropostaCartao; }
            set { this.permitirPropostaCartao = value; }
        }
    }
}
