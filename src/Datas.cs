using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Cálculos de datas: vencimentos, meses, carência e fim de mês.
    /// </summary>
    public static class Datas
    {
        private static int MesesDoPeriodo(RegParamVcto.ClPeriodo pPeriodo)
        {
            switch (pPeriodo)
            {
                case RegParamVcto.ClPeriodo.C_Bimestral:
                    return 2;
                case RegParamVcto.ClPeriodo.C_Trimestral:
                    return 3;
                case RegParamVcto.ClPeriodo.C_Semestral:
                    return 6;
                case RegParamVcto.ClPeriodo.C_Anual:
                    return 12;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Data pPassos períodos após pData.
        /// </summary>
        private static DateTime SomarPeriodos(DateTime pData, RegParamVcto pParam, int pPassos)
        {
            if (pParam.TpPer == RegParamVcto.ClPeriodo.C_30Dias)
                return pData.AddDays(30 * pPassos);
            return pData.AddMonths(MesesDoPeriodo(pParam.TpPer) * pPassos);
        }

        /// <summary>
        /// Fechamento da folha no mês da data: o DiaFF-ésimo dia do mês ou, com DiaFechamentoDUCU
        /// em C_DU, o DiaFF-ésimo dia útil da praça.
        /// </summary>
        private static DateTime Fechamento(DateTime pData, RegParamVcto pParam)
        {
            DateTime inicioMes = new DateTime(pData.Year, pData.Month, 1);
            if (pParam.DiaFechamentoDUCU == RegParamVcto.ClDUDC.C_DU)
                return DiaUtil.L_SomaDUC(inicioMes.AddDays(-1), pParam.DiaFF, pParam.CodPrc);
            return inicioMes.AddDays(Math.Min(pParam.DiaFF, DateTime.DaysInMonth(pData.Year, pData.Month)) - 1);
        }

        /// <summary>
        /// Vencimentos a partir da data base: o primeiro é pDt1Vcto quando informado, senão a data
        /// base mais os dias (QtddPer) ou meses (NMesCar) de carência, ou mais um período, no dia
        /// DiaDF quando dado, e um período depois quando a data base passa do fechamento da folha
        /// (DiaFF); os demais a cada PerPeriod períodos. Meses em MesesPular são saltados
        /// e, com AjustDU, um vencimento fora de dia útil vai para o próximo (ou o anterior) dia
        /// útil da praça. Vencimentos digitados (C_VctoVari) ficam como estão.
        /// </summary>
        public static void Dt_ClcVctos(DateTime pDtBase, RegParamVcto pParam, int pQtdParc, ref DateTime pDt1Vcto, ref DateTime[] pVtVctos)
        {
            if (pVtVctos == null || pVtVctos.Length != pQtdParc)
                Array.Resize(ref pVtVctos, pQtdParc);
            if (pQtdParc <= 0)
                return;

            if (pParam.TpVctos == RegParamVcto.ClVcto.C_VctoVari && pVtVctos[0] != DateTime.MinValue)
            {
                pDt1Vcto = pVtVctos[0];
                return;
            }

            DateTime primeiro;
            // Dia do mês que os vencimentos por meses mantêm (um mês mais curto não o muda).
            int dia = pDtBase.Day;
            if (pDt1Vcto > pDtBase)
                primeiro = pDt1Vcto.Date;
            else if (pParam.QtddPer > 0)
                primeiro = pDtBase.Date.AddDays(pParam.QtddPer);
            else if (pParam.NMesCar > 0 && pParam.NMesCar < 999)
                primeiro = pDtBase.Date.AddMonths(pParam.NMesCar);
            else
                primeiro = SomarPeriodos(pDtBase.Date, pParam, 1);
            if (pDt1Vcto <= pDtBase && pParam.DiaFF > 0 && pDtBase.Date > Fechamento(pDtBase, pParam))
                primeiro = SomarPeriodos(primeiro, pParam, 1);
            if (pDt1Vcto > pDtBase || pParam.QtddPer > 0)
                dia = primeiro.Day;

            if (pParam.DiaDF > 0 && pParam.TpPer != RegParamVcto.ClPeriodo.C_30Dias)
            {
                DateTime noDia = new DateTime(primeiro.Year, primeiro.Month, Math.Min(pParam.DiaDF, DateTime.DaysInMonth(primeiro.Year, primeiro.Month)));
                primeiro = noDia < primeiro ? noDia.AddMonths(1) : noDia;
                dia = pParam.DiaDF;
            }

            List<int> mesesPular = new List<int>();
            foreach (string mes in (pParam.MesesPular ?? String.Empty).Split(';'))
            {
                int numero;
                if (int.TryParse(mes.Trim(), out numero))
                    mesesPular.Add(numero);
            }

            int passo = pParam.PerPeriod;
            int k = 0;
            for (int i = 0; i < pQtdParc; k++)
            {
                DateTime vencimento = SomarPeriodos(primeiro, pParam, k * passo);
                if (pParam.TpPer != RegParamVcto.ClPeriodo.C_30Dias)
                    vencimento = new DateTime(vencimento.Year, vencimento.Month, Math.Min(dia, DateTime.DaysInMonth(vencimento.Year, vencimento.Month)));
                if (mesesPular.Contains(vencimento.Month))
                    continue;
                if (pParam.AjustDU == RegParamVcto.ClAjustDU.C_AjustaPU)
                    vencimento = DiaUtil.L_PUC(vencimento, pParam.CodPrc);
                else if (pParam.AjustDU == RegParamVcto.ClAjustDU.C_AjustaAU)
                    vencimento = DiaUtil.L_AUC(vencimento, pParam.CodPrc);
                pVtVctos[i++] = vencimento;
            }
            pDt1Vcto = pVtVctos[0];
        }

        /// <summary>
        /// Meses completos de pDtIni a pDtFim.
        /// </summary>
        public static int Dt_ClcMeses(DateTime pDtIni, DateTime pDtFim)
        {
            int meses = (pDtFim.Year - pDtIni.Year) * 12 + pDtFim.Month - pDtIni.Month;
            if (pDtFim.Day < pDtIni.Day)
                meses--;
            return meses;
        }

        /// <summary>
        /// Dias da data base ao primeiro vencimento: corridos, ou úteis com pDiasUteis; com
        /// pAniversario, só os que passam dos 30 do primeiro período.
        /// </summary>
        public static int Dt_ClcCarencia(DateTime pDtBase, DateTime pDt1Vcto, bool pDiasUteis, bool pAniversario)
        {
            int dias = pDiasUteis ? DiaUtil.L_DUC(pDtBase, pDt1Vcto) : (pDt1Vcto.Date - pDtBase.Date).Days;
            if (pAniversario)
                dias = Math.Max(dias - 30, 0);
            return dias;
        }

        /// <summary>
        /// Último dia do mês de pData deslocado de pNumeroMeses meses.
        /// </summary>
        public static DateTime Dt_Mes(DateTime pData, int pNumeroMeses)
        {
            DateTime dt = pData.AddMonths(pNumeroMeses);
            return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month));
        }
    }
}
