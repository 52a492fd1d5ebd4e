using System;

namespace IXTEREN.Util
{
    /// <summary>
    /// Funções de matemática financeira.
    /// </summary>
    public static class Matemati
    {
        /// <summary>
        /// Forma de um valor em L_Fin: taxa em percentual (Ano, DecimalComPercentual, C_RetPMT,
        /// retTaxaPeriodo, VlrFinanc, T_FINFATOR) ou fator de crescimento (Exponencial,
        /// T_FINVALOR, DecimalSemPercentual, retJuros, Mes).
        /// </summary>
        public enum TpRetFin
        {
            Ano,
            DecimalComPercentual,
            C_RetPMT,
            retTaxaPeriodo,
            VlrFinanc,
            T_FINFATOR,
            Exponencial,
            T_FINVALOR,
            DecimalSemPercentual,
            retJuros,
            Mes
        }

        private static bool EFator(TpRetFin pForma)
        {
            return pForma == TpRetFin.Exponencial || pForma == TpRetFin.T_FINVALOR || pForma == TpRetFin.DecimalSemPercentual
                || pForma == TpRetFin.retJuros || pForma == TpRetFin.Mes;
        }

        public static double L_Round(double pValor)
        {
            return L_Round(pValor, 2);
        }

        public static double L_Round(double pValor, int pDecimais)
        {
            return Math.Round(pValor, pDecimais, MidpointRounding.AwayFromZero);
        }

        public static double L_Pot(double pBase, double pExpoente)
        {
            return Math.Pow(pBase, pExpoente);
        }

        /// <summary>
        /// Converte a taxa (ou fator) pValor para pPeriodos períodos: linear (1 + r·n) em T_SIMPLES,
        /// composta ((1 + r)^n) nas demais; devolve o fator ou a taxa em percentual conforme pPara.
        /// </summary>
        public static double L_Fin(double pValor, TpRetFin pDe, TpJrSC pTpSC, TpRetFin pPara, double pPeriodos)
        {
            double taxa = EFator(pDe) ? pValor - 1 : pValor / 100;
            double fator = pTpSC == TpJrSC.T_SIMPLES ? 1 + taxa * pPeriodos : Math.Pow(1 + taxa, pPeriodos);
            return EFator(pPara) ? fator : (fator - 1) * 100;
        }

        /// <summary>
        /// pPercentual por cento de pBase, arredondado ao centavo.
        /// </summary>
        public static double L_TaxaSobreValor(double pBase, double pPercentual, Financia pFinancia)
        {
            return L_Round(pBase * pPercentual / 100, 2);
        }

        /// <summary>
        /// Fator price (parcela constante por unidade financiada) à taxa mensal pTaxa em pQtdParc
        /// parcelas mensais, sendo a primeira após pDias dias (0 vale 30).
        /// </summary>
        public static double L_FtrPrice(double pTaxa, int pQtdParc, int pDias)
        {
            double i = pTaxa / 100;
            double dias = pDias == 0 ? 30 : pDias;
            double soma = 0;
            for (int k = 0; k < pQtdParc; k++)
            {
                soma += 1 / Math.Pow(1 + i, (dias + 30.0 * k) / 30.0);
            }
            return soma == 0 ? 0 : 1 / soma;
        }
    }
}
