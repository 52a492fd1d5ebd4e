using static IXTEREN.Util.DML.JDEnum;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe Serializavel, guarda dados da comissão
    /// </summary>
    [System.Serializable]
    public class RegraComissao
    {
        #region Constantes
        /// <summary>
        /// Normal
        /// </summary>
        public const string C_COMISSAO_TIPO_OPERACAO_NORMAL = "N";
        /// <summary>
        /// Refin
        /// </summary>
        public const string C_COMISSAO_TIPO_OPERACAO_REFIN = "F";
        /// <summary>
        /// Reneg
        /// </summary>
        public const string C_COMISSAO_TIPO_OPERACAO_RENEG = "G";
        #endregion

        #region Variáveis privadas

        private int codigoComissionado;
        private int codigoRegra;
        private int seqRegra;
        private int seqTipoCalculo;
        private double valorBaseCalculo;
        private IXTEREN.Util.DML.JDEnum.TiposCalculoComissao tipoCalculo;
        /// <summary>
        /// Not serialized, so it is null after deserialization. The Backoffice getter then returns
        /// a new, empty instance rather than the one held before.
        /// </summary>
        [System.NonSerialized]
        private Backoffice backoffice;
        private TipoValorBaseCalculoComissao tipoValorBaseCalculo;
        private string codigoMovimentacao;
        private double valorDeducao;
        private double valorPercParaCalculo;
        private FaixasCalculoComissao faixas;
        private double valorCalc;
        private bool calculado;
        private bool possuiComissaoHistFin;
        private bool tipoPercVlrLibConfTxMax;

        #endregion

        #region Propriedades Públicas

        /// <summary>
        /// Código Comissionado
        /// </summary>
        public int CodigoComissionado
        {
            get { return this.codigoComissionado; }
            set { this.codigoComissionado = value; }
        }

        /// <summary>
        /// Código Regra
        /// </summary>
        public int CodigoRegra
        {
            get { return this.codigoRegra; }
            set { this.codigoRegra = value; }
        }

        /// <summary>
        /// Sequencial Regra
        /// </summary>
        public int SeqRegra
        {
            get { return this.seqRegra; }
            set { this.seqRegra = value; }
        }

        /// <summary>
        /// Sequencial Tipo de Calculo
        /// </summary>
        public int SeqTipoCalculo
        {
            get { return this.seqTipoCalculo; }
            set { this.seqTipoCalculo = value; }
        }

        /// <summary>
        /// Valor Base Uilizado para Calcular
        /// </summary>
        public double ValorBaseCalculo
        {
            get { return this.valorBaseCalculo; }
            set { this.valorBaseCalculo = value; }
        }

        /// <summary>
        /// Tipo de Calculo da Comissão
        /// </summary>
        public IXTEREN.Util.DML.JDEnum.TiposCalculoComissao TipoCalculo
        {
            get { return this.tipoCalculo; }
            set { this.tipoCalculo = value; }
        }

        /// <summary>
        /// Backoffice
        /// </summary>
        public Backoffice Backoffice
        {
            // Creates the instance on first read, so callers never get null. Setting null only
            // resets it to a fresh instance on the next read.
            get
            {
                if (this.backoffice == null)
                    this.backoffice = new Backoffice();
                return this.backoffice;
            }
            set { this.backoffice = value; }
        }

        /// <summary>
        /// Enum TipoValorBaseCalculoComissao
        /// </summary>
        public TipoValorBaseCalculoComissao TipoValorBaseCalculo
        {
            get { return this.tipoValorBaseCalculo; }
            set { this.tipoValorBaseCalculo = value; }
        }

        /// <summary>
        /// Código Movimentação
        /// </summary>
        public string CodigoMovimentacao
        {
            get { return this.codigoMovimentacao; }
            set { this.codigoMovimentacao = value; }
        }

        /// <summary>
        /// Valor a ser deduzido do Valor Financiado
        /// </summary>
        public double ValorDeducao
        {
            get { return this.valorDeducao; }
            set { this.valorDeducao = value; }
        }

        /// <summary>
        /// Usado quando o tipo de calculo for percentual - Valor do percentual a ser usado no calculo das comissões.
        /// </summary>
        public double ValorPercParaCalculo
        {
            get { return this.valorPercParaCalculo; }
            set { this.valorPercParaCalculo = value; }
        }

        /// <summary>
        /// Faixas de Calculo
        /// </summary>
        public FaixasCalculoComissao Faixas
        {
            get
            {
                // Creates an empty set of ranges on first read, so callers can add to it without a
                // null check.
                if (this.faixas == null)
                    this.faixas = new FaixasCalculoComissao();
                return this.faixas;
            }
            set { this.faixas = value; }
        }

        /// <summary>
        /// Valor Final da Comissão
        /// </summary>
        public double Valorcalc
        {
            get
            {
                return this.valorCalc;
            }
            set
            {
                this.valorCalc = value;
            }
        }

        /// <summary>
        /// Se verdadeiro, a comissão já foi calculada, não calcula novamente
        /// </summary>
        public bool Calculado
        {
            get { return this.calculado; }
            set { this.calculado = value; }
        }

        /// <summary>
        /// Se verdadeiro, a comissão está utilizando o historico financeito 187.
        /// </summary>
        public bool PossuiComissaoHistFin
        {
            get { return this.possuiComissaoHistFin; }
            set { this.possuiComissaoHistFin = value; }
        }

        public bool TipoPercVlrLibConfTxMax
        {
            get { return this.tipoPercVlrLibConfTxMax; }
            set { this.tipoPercVlrLibConfTxMax = value; }
        }

        #endregion


        #region Retorna o Tipo do Filtro Comissao


        /// <summary>
        /// Decodes one entry of a ';'-separated filter code. indexfaixa counts from 1, so entry 1
        /// is filtrofaixa[0]. Index 0 or lower throws, and a null code throws on Split. When the
        /// range check fails, SemFiltro is returned.
        /// </summary>
        public static TipoFiltroComissao RetornarTipoFiltroComissao(string tipofiltrocomissao, int indexfaixa)
        {
            string[] filtrofaixa = tipofiltrocomissao.Split(';');

            // Example: for "P;T;F", index 2 passes (3 >= 2) and reads "T", giving ValorTac. Index 4
            // fails the check and gives SemFiltro.
            if (filtrofaixa.Length >= (indexfaixa))
            {
                // Matching is exact and case-sensitive. Any unlisted or empty entry falls to
                // SemFiltro.
                switch (filtrofaixa[indexfaixa - 1])
                {
                    case "P":
                        return TipoFiltroComissao.Plano;
                    case "T":
                        return TipoFiltroComissao.ValorTac;
                    case "F":
                        return TipoFiltroComissao.ValorFinanciado;
                    case "L":
                        return TipoFiltroComissao.ValorLiberadoTotal;
                    case "M":
                        return TipoFiltroComissao.ValorLiberadoNovo;
                    case "X":
                        return TipoFiltroComissao.TaxaCL;
                    case "S":
                        return TipoFiltroComissao.PercentualSaldo;
                    case "O":
                        return TipoFiltroComissao.ValorTaxaOriginal;
                    default:
                        return TipoFiltroComissao.SemFiltro;

                }
            }
            else
                return TipoFiltroComissao.SemFiltro;

        }

        #endregion

        #region Retorna o Tipo do Valor Base de Calculo da Comissao

        /// <summary>
        /// Retorna o Tipo do Valor Base de Calculo da Comissao
        /// </summary>
        /// <param name="tipovalorbase">I = Isento;T=ValorTac;F=ValorFinanciado;  L=ValorLiberadoTotal; M=Valor Liberado- Novo; V=ValorFixo; H-HistoricoFinanceiro; S=Isento</param>
        /// <returns>TipoValorBaseCalculoComissao</returns>
        public static TipoValorBaseCalculoComissao RetornarTipoValorBaseCalculoComissao(string tipovalorbase)
        {
            // "I" and "S" both map to Isento. Any other code, including null, gives NaoDefinido
            // rather than an error.
            switch (tipovalorbase)
            {
                case "I":
                    return TipoValorBaseCalculoComissao.Isento;
                case "T":
                    return TipoValorBaseCalculoComissao.ValorTac;
                case "F":
                    return TipoValorBaseCalculoComissao.ValorFinanciado;
                case "L":
                    return TipoValorBaseCalculoComissao.ValorLiberadoTotal;
                case "M":
                    return TipoValorBaseCalculoComissao.ValorLiberadoNovo;
                case "V":
                    return TipoValorBaseCalculoComissao.ValorFixo;
                case "H":
                    return TipoValorBaseCalculoComissao.HistoricoFinanceiro;
                case "S":
                    return TipoValorBaseCalculoComissao.Isento;
                default:
                    return TipoValorBaseCalculoComissao.NaoDefinido;

            }
        }
        #endregion


        /// <summary>
        /// Retorna o tipo da operação.
        /// </summary>
        /// <param name="tipooperacao">N=Normal;F=Refinanciamento;G=Renegociação</param>
        /// <returns>TipoOperacaoComissao</returns>
        public static TipoOperacaoComissao RetornarTipoOperacaoComissao(string tipooperacao)
        {
            // Unknown or null codes give NaoDefinido, so callers must check for it.
            switch (tipooperacao)
            {
                case RegraComissao.C_COMISSAO_TIPO_OPERACAO_NORMAL:
                    return TipoOperacaoComissao.Normal;
                case RegraComissao.C_COMISSAO_TIPO_OPERACAO_REFIN:
                    return TipoOperacaoComissao.Refinanciamento;
                case RegraComissao.C_COMISSAO_TIPO_OPERACAO_RENEG:
                    return TipoOperacaoComissao.Renegociacao;
                default:
                    return TipoOperacaoComissao.NaoDefinido;

            }
        }
        /// <summary>
        /// Retorna o código do tipo da operação.
        /// </summary>
        /// <param name="pTipoOperacao">tipo de operação da proposta</param>
        /// <returns>N=Normal;F=Refinanciamento;G=Renegociação</returns>
        public static string RetornarTipoOperacaoComissao(Util.DML.TipoDeOperacaoProposta pTipoOperacao)
        {
            // Several proposal types share one commission code. OpCICad counts as Normal, and
            // OpTACRefin, OpTCCad and OpTCRefin count as "F". Unmapped types give an empty string.
            switch (pTipoOperacao)
            {
                case Util.DML.TipoDeOperacaoProposta.OpNormal:
                case Util.DML.TipoDeOperacaoProposta.OpCICad:
                    return RegraComissao.C_COMISSAO_TIPO_OPERACAO_NORMAL;
                case Util.DML.TipoDeOperacaoProposta.OpTACRefin:
                case Util.DML.TipoDeOperacaoProposta.OpTCCad:
                case Util.DML.TipoDeOperacaoProposta.OpTCRefin:
                    return RegraComissao.C_COMISSAO_TIPO_OPERACAO_REFIN;
                case Util.DML.TipoDeOperacaoProposta.OpTCReneg:
                    return RegraComissao.C_COMISSAO_TIPO_OPERACAO_RENEG;
                default:
                    return string.Empty;

            }
        }
        /// <summary>
        /// Retorna o tipo da operação de acordo com o tipo de regra de operação De->Para.
        /// </summary>
        /// <param name="pTipoRegraOperacao">tipo de regra de operação: TipoRegraOperacao</param>
        /// <returns>TipoDeOperacaoProposta</returns>
        public static Util.DML.TipoDeOperacaoProposta RetornarTiposDeOperacaoComissao(TipoRegraOperacao pTipoRegraOperacao)
        {
            // Anything that is neither refinancing nor renegotiation is treated as OpNormal.
            switch (pTipoRegraOperacao)
            {
                case TipoRegraOperacao.Refinancimento:
                    return Util.DML.TipoDeOperacaoProposta.OpTCRefin;
                case TipoRegraOperacao.Renegociacao:
                    return Util.DML.TipoDeOperacaoProposta.OpTCReneg;
                default:
                    return Util.DML.TipoDeOperacaoProposta.OpNormal;
            }
        }


    }
}
