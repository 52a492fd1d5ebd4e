/*
 * Groups nested enumerations with static converters between them and the codes stored elsewhere.
 * Every converter is a plain cast. An int becomes a member by number and back, TipoGrupoDespesa
 * becomes its number as text, and a one-letter string picks the TiposCalculoComissao member. No
 * converter checks its input: an int outside an enumeration yields an unnamed enum value rather
 * than an exception, and an unknown letter yields NaoDefinido.
 */
using System;
using System.ComponentModel;

namespace IXTEREN.Util.DML
{
    /// <summary>
    /// Enumeradores do sistema e as conversões entre eles e os códigos gravados.
    /// </summary>
    public static class JDEnum
    {
        /// <summary>
        /// Members take their numbers from position, 0 for Isento up to 32 for Tipo_Comissionado,
        /// and ConverterTipoCalculo uses these numbers as the stored codes. Inserting or reordering
        /// a member therefore changes the code of every member after it. For example,
        /// TCSDPorGirUpFront is 29.
        /// </summary>
        public enum TipoCalculoDespesa
        {
            Isento,
            ValorFixo,
            ValorFixando,
            TxVlrBrutoPrazo,
            TxVlrBrtxPrazo,
            PercentualBruto,
            Taxa_x_VlrLiberado_x_QtdParcelas,
            PercentualOPCZ,
            PercentualVlrFinanciado,
            Taxa_x_VlrBruto_x_QtdParcelas,
            Taxa_x_VlrOpcz_x_QtdParcelas,
            Taxa_x_VlrFinanciado_x_QtdParcelas,
            ValorFixo_x_QtdParcelas,
            ConformeRegraTAC,
            ConformeRegraTACPorcentual,
            ConformeRegraTACValor,
            ConformeRegraTACValorCCBAdmin,
            ConformeRegraTACPorcentualCCBAdmin,
            LibDocumento,
            PassagemBacen,
            PassagemBacenFundo,
            SegurosPararelo,
            Trib_Especificos_Subsidio,
            Financiamento_Direto,
            Percentual_Sobre_VlrSol,
            Percentual_Sobre_VlrBruto,
            Percentual_Sobre_VlrSol_Ou_Percentual_Sobre_Tac,
            TCSDPorBruto,
            TCSDPorVlrOper,
            TCSDPorGirUpFront,
            TCSDPorVlrTela,
            TCSDPraticadaEmRelacao,
            Tipo_Comissionado
        }

        public enum TipoExibeDespesa
        {
            Nao,
            Sim
        }

        public enum TipoAlteraDespesa
        {
            /// <summary>
            /// The values are character codes. Casting to char gives 'N' or 'S', and casting to int
            /// gives their numeric codes.
            /// </summary>
            Nao = 'N',
            Sim = 'S'
        }

        public enum TipoGrupoDespesa
        {
            /// <summary>
            /// The explicit values start at 1, so default(TipoGrupoDespesa) is 0 and names no
            /// member. The Description texts are attributes, reachable only through reflection.
            /// </summary>
            [Description("Despesa")]
            Despesa = 1,
            [Description("Comissão")]
            Comissao = 2,
            [Description("Seguro")]
            Seguro = 3,
            [Description("Tarifa")]
            Tarifa = 4
        }

        public enum TipoIntervaloCobrancaDespesa
        {
            NaoDefinido,
            Unica,
            Parcela
        }

        public enum TiposFormaRecebimento
        {
            NaoConsiderado,
            Boleto,
            DebitoConta,
            Consignado
        }

        public enum TiposCalculoComissao
        {
            NaoDefinido,
            Percentual,
            Valor
        }

        public enum TipoFiltroComissao
        {
            SemFiltro,
            Plano,
            ValorTac,
            ValorFinanciado,
            ValorLiberadoTotal,
            ValorLiberadoNovo,
            TaxaCL,
            PercentualSaldo,
            ValorTaxaOriginal
        }

        public enum TipoValorBaseCalculoComissao
        {
            NaoDefinido,
            Isento,
            ValorTac,
            ValorFinanciado,
            ValorLiberadoTotal,
            ValorLiberadoNovo,
            ValorFixo,
            HistoricoFinanceiro
        }

        public enum TipoOperacaoComissao
        {
            NaoDefinido,
            Normal,
            Refinanciamento,
            Renegociacao
        }

        public enum TiposReferenciaCalculoMargemDisponivel
        {
            NaoDefinido,
            ValorParcela,
            ValorLiberado
        }

        /// <summary>
        /// Código gravado do tipo de cálculo da despesa.
        /// </summary>
        public static int ConverterTipoCalculo(TipoCalculoDespesa pTipo)
        {
            return (int)pTipo;
        }

        /// <summary>
        /// Tipo de cálculo da despesa a partir do código gravado.
        /// </summary>
        public static TipoCalculoDespesa ConverterTipoCalculo(int pCodigo)
        {
            // The cast is not range-checked. ConverterTipoCalculo(40) returns a TipoCalculoDespesa
            // holding 40 with no name, and the int overload above returns whatever number the
            // member has.
            return (TipoCalculoDespesa)pCodigo;
        }

        /// <summary>
        /// Código do grupo da despesa.
        /// </summary>
        public static string ConverterTipoGrupoDespesa(TipoGrupoDespesa pTipo)
        {
            // Returns the number as text, so Comissao becomes "2", not its Description.
            return ((int)pTipo).ToString();
        }

        public static TipoIntervaloCobrancaDespesa ConverterTipoIntervaloCobrancaDesp(int pCodigo)
        {
            // This is the same unchecked cast: 0 gives NaoDefinido, 2 gives Parcela, and 7 gives
            // an unnamed value.
            return (TipoIntervaloCobrancaDespesa)pCodigo;
        }

        /// <summary>
        /// Tipo de cálculo da comissão pela sigla: P percentual, V valor.
        /// </summary>
        public static TiposCalculoComissao ConverterTipoCalculoComissao(string pSigla)
        {
            // The switch matches case-sensitively, so "p", an empty string and null all fall to
            // default and give NaoDefinido.
            switch (pSigla)
            {
                case "P":
                    return TiposCalculoComissao.Percentual;
                case "V":
                    return TiposCalculoComissao.Valor;
                default:
                    return TiposCalculoComissao.NaoDefinido;
            }
        }
    }
}
