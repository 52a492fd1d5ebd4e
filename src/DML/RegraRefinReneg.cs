/*
 * Serializable definition of a refinancing or renegotiation rule. It holds an id and description,
 * two flags about keeping the original product code and origins, a release history code, and four
 * nested rule objects: CriterioElegibilidade, CriterioCalculo, DadosBaixa and FuncionamentoRotina.
 * Each nested object is created on first read, so callers can fill it through the property without
 * constructing it.
 */
using System;
using static IXTEREN.Util.DML.JDEnum;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Campos que guarda os parametros da regra de parcelamento
    /// </summary>
    [Serializable]
    public class RegraRefinReneg
    {
        private int id;
        private string codigoProdutoOriginal;
        private string descricao;
        /// <summary>
        /// Only a flag. This class does not apply it to CodigoProdutoOriginal, which is stored
        /// separately.
        /// </summary>
        private bool manterCodigoProdutoOriginal;
        private bool manterOrigensOriginais;
        private RegraRefinRenegCriterioElegibilidade criterioElegibilidade;
        private RegraRefinRenegCriterioCalculo criterioCalculo;
        private RegraRefinRenegDadosBaixa dadosBaixa;
        /// <summary>
        /// Stored separately from FuncionamentoRotina.CodigoHistoricoFinanceiro. Nothing here keeps
        /// the two history codes in step.
        /// </summary>
        private string codigoHistFinLiberacao;
        private RegraFuncionamentoRotina funcionamentoRotina;

        /// <summary>
        /// Id
        /// </summary>
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
        /// <summary>
        /// Descrição
        /// </summary>
        public string Descricao
        {
            get { return this.descricao; }
            set { this.descricao = value; }
        }

        /// <summary>
        /// Critérios de Elegibilidade
        /// </summary>
        public RegraRefinRenegCriterioElegibilidade CriterioElegibilidade
        {
            get
            {
                // Because of this lazy creation the getter never returns null. Assigning null
                // discards the previous settings and leaves a fresh default object to be created
                // on the next read.
                if (this.criterioElegibilidade == null)
                    this.criterioElegibilidade = new RegraRefinRenegCriterioElegibilidade();
                return this.criterioElegibilidade;
            }
            set { this.criterioElegibilidade = value; }
        }
        /// <summary>
        /// Critérios de Cálculo
        /// </summary>
        public RegraRefinRenegCriterioCalculo CriterioCalculo
        {
            get
            {
                if (this.criterioCalculo == null)
                    this.criterioCalculo = new RegraRefinRenegCriterioCalculo();
                return this.criterioCalculo;
            }
            set { this.criterioCalculo = value; }
        }
        /// <summary>
        /// Código do Produto Original
        /// </summary>
        public string CodigoProdutoOriginal
        {
            get { return this.codigoProdutoOriginal; }
            set { this.codigoProdutoOriginal = value; }
        }
        /// <summary>
        /// Origens Originais
        /// </summary>
        public bool ManterOrigensOriginais
        {
            get { return this.manterOrigensOriginais; }
            set { this.manterOrigensOriginais = value; }
        }
        /// <summary>
        /// Manter Código Produto Original
        /// </summary>
        public bool ManterCodigoProdutoOriginal
        {
            get { return this.manterCodigoProdutoOriginal; }
            set { this.manterCodigoProdutoOriginal = value; }
        }
        /// <summary>
        /// Dados da Baixa
        /// </summary>
        public RegraRefinRenegDadosBaixa DadosBaixa
        {
            get
            {
                if (this.dadosBaixa == null)
                    this.dadosBaixa = new RegraRefinRenegDadosBaixa();
                return this.dadosBaixa;
            }
            set { this.dadosBaixa = value; }
        }
        /// <summary>
        /// Funcionamento da Rotina
        /// </summary>
        public RegraFuncionamentoRotina FuncionamentoRotina
        {
            get
            {
                // A fresh RegraFuncionamentoRotina has every boolean flag false and a null history
                // code until set.
                if (this.funcionamentoRotina == null)
                    this.funcionamentoRotina = new RegraFuncionamentoRotina();
                return this.funcionamentoRotina;
            }
            set { this.funcionamentoRotina = value; }
        }
        /// <summary>
        /// Código Historico Financeiro da Liberação
        /// </summary>
        public string CodigoHistFinLiberacao
        {
            get { return this.codigoHistFinLiberacao; }
            set { this.codigoHistFinLiberacao = value; }
        }
    }
}
