/*
 * Computes a per-unit installment factor for a Price-style loan that includes IOC. It prices a
 * notional loan of 1,000,000 with monthly due dates and splits each installment into principal at
 * the loan's internal rate. It then computes IOC on that schedule and grosses up the installment
 * so that it corresponds to the amount net of IOC.
 */
using IXTEREN.Util;
using System;

namespace IXTEREN.Calculos
{
    public class ClcPrice
    {
        public double CalcPrice(int Pp_QtddPar, int Pp_DiasCar, int Pp_NMesCar, double Pp_TxClcAM, DateTime Pp_DtBase,
                                     ClBaseClcJr pBaseCalcJuros)
        {
            //*************Parametros PARA CALCULAR IOC*************
            // Pp_QtddPar = prazo em meses
            // Pp_DiasCar = 0
            // Pp_NMesCar = 999*
            // Pp_TxClcAM = taxa ao mês
            // Pp_DtBase  = data atual
            //*****************************************************
            DateTime[] Ct_DtVcto = new DateTime[Pp_QtddPar];
            double[] Cf_VtParc = new double[Pp_QtddPar];         // Valor da parcela
            double[] Cf_VtPrinc;                                 // Valor principal
            double[] Cf_VtIoc = new double[Pp_QtddPar];          // IOC de cada parcela, calculado em IOC_2219 Federal (28/11/02)
            double[] Cf_VtIocFlat = new double[Pp_QtddPar];      // IOC fixo de cada parcela, calculado em IOC_2219 Federal (28/11/02)
            DateTime Cdt_ParDtFim; Cdt_ParDtFim = default(DateTime);                               // Data do último vencimentos
            // Monthly due dates counted in calendar days, built from the base date with the given
            // grace days and months.
            RegParamVcto Ct_Param = new
            RegParamVcto(RegParamVcto.ClVcto.C_Vari1Vcto, RegParamVcto.ClPeriodo.C_Mensal, RegParamVcto.ClDUDC.C_DC, RegParamVcto.ClAjustDU.C_NaoAjusta, "", Pp_DiasCar, 0, 0, 0, Pp_NMesCar, "");
            Datas.Dt_ClcVctos(Pp_DtBase, Ct_Param, Pp_QtddPar, ref Cdt_ParDtFim, ref Ct_DtVcto);
            // A grace of 0 days is treated as a 30-day first period.
            double ld_DiasCar = (Pp_DiasCar != 0) ? Pp_DiasCar : 30;
            // Guarda o PMT
            double Cfl_IndRentPar = 1000000 * Matemati.L_FtrPrice(Pp_TxClcAM, Pp_QtddPar, (int)ld_DiasCar);
            // Every installment is the same Price payment.
            for (int i = 0; i < Pp_QtddPar; i++)
            {
                Cf_VtParc[i] = Cfl_IndRentPar;
            }
            Juros JurosBanco;
            JurosBanco = new Juros();
            JurosBanco.FmJuros = ClFmJuros.C_PorDentro;
            JurosBanco.TpPer = ClPerJr.C_JrAnual;
            JurosBanco.BaseClc = pBaseCalcJuros;
            // The rate used for the principal split is the IRR of the 1,000,000 flow against these
            // installments and dates.
            CalcUtil.L_PrinsParc(ClPrincParc.Amortizacao, ClParcela.ProprioVtParc, 1000000.0, Pp_QtddPar, Pp_DtBase, Cf_VtParc, JurosBanco, CalculoIRR.Calc_IrrC(1000000.0, Pp_DtBase, Cf_VtParc, Ct_DtVcto, 0.0, Juros.ConverterBaseClcJr(JurosBanco.BaseClc), CalculoIRR.DayCountBasis.CalendarDays, ""), Ct_DtVcto, out Cf_VtPrinc);
            CalculoIOC Ct_CalcIOC = new CalculoIOC(ClIoc.Ioc2219);
            CalculoIOC.PmEmpr Cm_TPEmpr = CalculoIOC.PmEmpr.Normal;
            Ct_CalcIOC.aliqIoc = CalculoIOC.ObterAlicotaIOC(CalculoIOC.ClFJ.Fisica, Pp_DtBase, 0.0, "", ref Cm_TPEmpr, Ct_CalcIOC.ParamIoc);
            // The per-installment IOC array must match the installment count and start at zero.
            Array.Resize(ref Ct_CalcIOC.Ci_VtIOC, Pp_QtddPar);
            Array.Clear(Ct_CalcIOC.Ci_VtIOC, 0, Ct_CalcIOC.Ci_VtIOC.Length);
            double Cfl_VlIOC = Ct_CalcIOC.Calc_IocD2219B(1000000, Pp_QtddPar, Pp_DtBase, Ct_DtVcto, Cf_VtPrinc, JurosBanco, Pp_TxClcAM, Cf_VtParc, ClPrincParc.Amortizacao, ref Cf_VtIoc, ref Cf_VtIocFlat);
            // This equals PMT divided by (1,000,000 minus IOC). For example, a PMT of 94,560 and
            // an IOC of 30,000 give about 0.097485.
            return (Cfl_IndRentPar * (1 + (Cfl_VlIOC / (1000000 - Cfl_VlIOC)))) / 1000000;
        }
    }
}
