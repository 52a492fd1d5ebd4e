using static IXTEREN.Util.DML.JDEnum;
namespace IXTEREN.Calculos.DML
{

    /// <summary>
    /// Classe Responsável pelo Funcionamento da Rotina
    /// </summary>
    public class RegraFuncionamentoRotina
    {
        #region Variáveis privadas

        private bool habilitaBtnOpComOutrosBancos;
        private bool habilitaBtnAlteraDadosCliente;
        private bool obrigaAtualizacaoDadosCadastraisCliente;
        private bool habilitaEdicaoTxPagAntecipado;

        private bool inibeSaldoOpParc;
        /// <summary>
        /// The IOC flags below are independent booleans. This class enforces nothing between them,
        /// so any combination can be set.
        /// </summary>
        private bool calcIocRenegRefinDecreto6391;
        private bool calcIocRenegRefin365;

        /// <summary>
        /// Code string is stored as given, with no validation here.
        /// </summary>
        private string codigoHistoricoFinanceiro;
        private bool alteraHistoricoFinanceiroPadrao;

        private bool calcIocComplementaLibRenegRefin;

        private bool calcIocComplementar365RenegRefin;
        #endregion

        #region Propriedades Públicas

        public bool HabilitaBtnOpComOutrosBancos
        {
            get { return this.habilitaBtnOpComOutrosBancos; }
            set { this.habilitaBtnOpComOutrosBancos = value; }
        }

        /// <summary>
        /// Habilita Alterar Dados Cliente
        /// </summary>
        public bool HabilitaBtnAlteraDadosCliente
        {
            get { return this.habilitaBtnAlteraDadosCliente; }
            set { this.habilitaBtnAlteraDadosCliente = value; }
        }

        /// <summary>
        /// Obriga Atualizar Dados Cadastrais;
        /// </summary>
        public bool ObrigaAtualizacaoDadosCadastraisCliente
        {
            get { return this.obrigaAtualizacaoDadosCadastraisCliente; }
            set { this.obrigaAtualizacaoDadosCadastraisCliente = value; }
        }

        /// <summary>
        ///  Habilita Edição da Taxa Pagamento Antecipado
        /// </summary>
        public bool HabilitaEdicaoTxPagAntecipado
        {
            get { return this.habilitaEdicaoTxPagAntecipado; }
            set { this.habilitaEdicaoTxPagAntecipado = value; }
        }

        /// <summary>
        /// Inibe Saldo Op Parceiro
        /// </summary>
        public bool InibeSaldoOpParc
        {
            get { return this.inibeSaldoOpParc; }
            set { this.inibeSaldoOpParc = value; }
        }

        /// <summary>
        /// Calc. Ioc em reneg/refin. de acordo com o decreto 6391
        /// </summary>
        public bool CalcIocRenegRefinDecreto6391
        {
            get { return this.calcIocRenegRefinDecreto6391; }
            set { this.calcIocRenegRefinDecreto6391 = value; }
        }

        /// <summary>
        /// Calc. Ioc em reneg/refin. no parcelamento de 365 dias
        /// </summary>
        public bool CalcIocRenegRefin365
        {
            get { return this.calcIocRenegRefin365; }
            set { this.calcIocRenegRefin365 = value; }
        }

        /// <summary>
        /// Codigo Historico Financeiro
        /// </summary>
        public string CodigoHistoricoFinanceiro
        {
            get { return this.codigoHistoricoFinanceiro; }
            set { this.codigoHistoricoFinanceiro = value; }
        }

        /// <summary>
        /// Alterar Historico Financeiro
        /// </summary>
        public bool AlteraHistoricoFinanceiroPadrao
        {
            get { return this.alteraHistoricoFinanceiroPadrao; }
            set { this.alteraHistoricoFinanceiroPadrao = value; }
        }

        /// <summary>
        /// Referencia usada no cálculo da Margem Disponível.
        /// </summary>
        public TiposReferenciaCalculoMargemDisponivel TipoRefCalcMargemDisp { get; set; }


        /// <summary>
        /// Calcula IOC para liberação ao cliente
        /// </summary>
        public bool CalcIocComplementaLibRenegRefin
        {
            get { return this.calcIocComplementaLibRenegRefin; }
            set { this.calcIocComplementaLibRenegRefin = value; }
        }

        /// <summary>
        /// Calcula IOC Complementar
        /// </summary>
        public bool CalcIocComplementar365RenegRefin
        {
            get { return this.calcIocComplementar365RenegRefin; }
            set { this.calcIocComplementar365RenegRefin = value; }
        }
        #endregion
    }
}
