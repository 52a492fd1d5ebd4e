/*
 * Business-day and month helpers added to DateTime in the System namespace, so they are visible
 * wherever System is imported. All drop the time of day, and most delegate to DiaUtil or Datas
 * with the optional praca passed through.
 */
using System;
using IXTEREN.Calculos;

namespace System
{
    public static class ExtensoesCalc
    {
        /// <summary>
        /// Searches from the day after pData, not from pData itself.
        /// </summary>
        public static DateTime ProximoDiaUtil(this DateTime pData, string pPraca = "")
        {
            return DiaUtil.L_PUC(pData.Date.AddDays(1), pPraca);
        }

        public static DateTime DiaUtilAnterior(this DateTime pData, string pPraca = "")
        {
            return DiaUtil.L_AUC(pData.Date.AddDays(-1), pPraca);
        }

        public static bool EDiaUtil(this DateTime pData, string pPraca = "")
        {
            // A date counts as a business day when L_PUC, searching from that date, returns it
            // unchanged.
            if (DiaUtil.L_PUC(pData.Date, pPraca) == pData.Date)
                return true;
            else
                return false;
        }

        public static bool EFeriado(this DateTime pData, string pPraca = "")
        {
            if (DiaUtil.L_ContaFeri(pData.Date, pData.Date, pPraca) > 0)
                return true;
            else
                return false;
        }

        public static int QuantidadeDeDiasUteis(this DateTime pData, DateTime pDataFutura, string pPraca = "")
        {
            // The earlier date is always passed first, so the argument order does not change the
            // result.
            if (pData.Date > pDataFutura.Date)
                return DiaUtil.L_DUC(pDataFutura.Date, pData.Date, pPraca);
            else
                return DiaUtil.L_DUC(pData.Date, pDataFutura.Date, pPraca);
        }

        public static DateTime SomaDiasUteis(this DateTime pData, int pQuantidadeDias, string pPraca = "")
        {
            if (pQuantidadeDias >= 0)
                return DiaUtil.L_SomaDUC(pData.Date, pQuantidadeDias, pPraca);
            else
            {
                // Negative counts step back one business day at a time until L_DUC from the
                // candidate to pData equals the absolute count. For example, -2 tries the previous
                // business day, then the one before it.
                var lDtUtil = DiaUtilAnterior(pData.Date, pPraca);
                while (DiaUtil.L_DUC(lDtUtil, pData.Date, pPraca) != Math.Abs(pQuantidadeDias))
                {
                    lDtUtil = DiaUtilAnterior(lDtUtil, pPraca);
                }
                return lDtUtil;
            }
        }

        public static DateTime UltimoDiaDoMes(this DateTime pData, int pNumeroMeses = 0)
        {
            return Datas.Dt_Mes(pData.Date, pNumeroMeses);
        }

        public static DateTime PrimeiroDiaDoMes(this DateTime pData, int pNumeroMeses = 0)
        {
            // Only the year and month of the shifted date are kept, so AddMonths clamping a day-31
            // input does not matter; the result is day 1 with no time.
            var dt = pData.Date.AddMonths(pNumeroMeses);

            return new DateTime(dt.Year, dt.Month, 1);
        }
    }
}
