/*
 * Holds the shared financial helpers and the expense calculators that plug into them. CalcUtil's
 * static methods read a chosen input from IDadosCalc, give the day length of an interest period,
 * split installments into principal, and give a present value. Each calculator class takes its
 * parameters in the constructor and computes ValorCalculado when Calcular runs. Most calculators
 * read their inputs through Despesa.DadosCalc, so Despesa must be assigned before Calcular is
 * called. The calculators that implement AlterarValorCalculado let a caller overwrite the result
 * afterwards.
 */
using IXTEREN.Util;
using System;
using Excel.FinancialFunctions;

namespace IXTEREN.Calculos
{
    public class CalcUtil
    {
        /// <summary>
        /// Names the inputs a calculator can use as a percentage base or as the value checked
        /// against a range; RecuperaValorCalc maps each member to one IDadosCalc value.
        /// </summary>
        public enum ComponentesCalc
        {
            OptionalCharge,
            InstallmentValue,
            RequestedValue,
            InstallmentCount,
            VlrBruto,
            IocCharge,
            TacCharge,
            VlrSeguro,
            CpmfValue,
            ExpenseThreeValue,
            ExpenseFourValue,
        }

        public enum TipoIntervaloDespesa
        {
            NaoDefinido,
            Valor,
            Percentual
        }

        /// <summary>
        /// Maps a component to its current value in pDadosCalc. The five plain members read a
        /// direct property, and the charge members read ValorCalculado from the matching expense
        /// object. The value is read at call time, so the result depends on how far the other
        /// expenses have already been calculated.
        /// </summary>
        public static double RecuperaValorCalc(ComponentesCalc pEmqualvalor, IDadosCalc pDadosCalc)
        {
            switch (pEmqualvalor)
            {
                case ComponentesCalc.OptionalCharge:
                    {
                        return pDadosCalc.VlrOpcz;
                    }
                case ComponentesCalc.InstallmentValue:
                    {
                        return pDadosCalc.VlrParc;
                    }
                case ComponentesCalc.RequestedValue:
                    {
                        return pDadosCalc.VlrSol;
                    }
                case ComponentesCalc.InstallmentCount:
                    {
                        return pDadosCalc.QtdParc;
                    }
                case ComponentesCalc.VlrBruto:
                    {
                        return pDadosCalc.VlrBruto;
                    }
                case ComponentesCalc.IocCharge:
                    {
                        return pDadosCalc.IOC.ValorCalculado;
                    }
                case ComponentesCalc.TacCharge:
                    {
                        return pDadosCalc.TAC.ValorCalculado;
                    }
                case ComponentesCalc.VlrSeguro:
                    {
                        return pDadosCalc.Seguro.ValorCalculado;
                    }
                case ComponentesCalc.CpmfValue:
                    {
                        return pDadosCalc.CPMF.ValorCalculado;
                    }
                case ComponentesCalc.ExpenseThreeValue:
                    {
                        return pDadosCalc.Despesa3.ValorCalculado;
                    }
                case ComponentesCalc.ExpenseFourValue:
                    {
                        return pDadosCalc.Despesa4.ValorCalculado;
                    }
                // Only reached by a value cast outside the declared members, which then falls back
                // to the requested value.
                default:
                    {
                        return pDadosCalc.VlrSol;
                    }
            }

        }

        /// <summary>
        /// Returns the number of days in one rate period, used to divide elapsed days into periods.
        /// An annual period is 365 on base C_365 and 360 on any other base. A monthly period is
        /// 365/12 rounded to 8 places (30.41666667) on C_365 and 30 otherwise. Any other period
        /// type gives 1, so elapsed days count directly as periods.
        /// </summary>
        public static double GetPeriodDays(ClBaseClcJr pBaseCalcJuros, ClPerJr TpPer)
        {
            if (TpPer == ClPerJr.C_JrAnual)
                if (pBaseCalcJuros == ClBaseClcJr.C_365)
                    return 365.0;
                else
                    return 360.0;
            else if (TpPer == ClPerJr.C_JrMensal)
                if (pBaseCalcJuros == ClBaseClcJr.C_365)
                    return Math.Round(365.0 / 12.0, 8);
                else
                    return 30.0;
            else
                return 1.0;
        }

        /// <summary>
        /// Passing null for the base makes the balance branch count calendar days rather than
        /// DiaUtil.L_DUC days.
        /// </summary>
        public static void L_PrinsParc(ClPrincParc Pp_TpPrinc, ClParcela Ct_TpClcParc, double Pp_VlrOper, int Pp_QtddParc, DateTime Pp_DtBase, double[] Pp_VtParc, Juros Pp_Juros, double Pp_TxJuros, DateTime[] Pp_DtVcto, out double[] Pp_VtPrinc)
        {
            L_PrinsParc(Pp_TpPrinc, Ct_TpClcParc, Pp_VlrOper, Pp_QtddParc, Pp_DtBase, Pp_VtParc, Pp_Juros, Pp_TxJuros, Pp_DtVcto, out Pp_VtPrinc, null);
        }
        /// <summary>
        /// Fills Pp_VtPrinc with the principal part of each installment in Pp_VtParc, with one
        /// entry per installment. Pp_VtParc and Pp_DtVcto must hold at least Pp_QtddParc entries.
        /// The branch is chosen in a fixed order: PrincOperLimit on Pp_TpPrinc first, then
        /// PrincipalFinal and ParcelaVRGFinal on Ct_TpClcParc, then the two balance types on
        /// Pp_TpPrinc. If no branch matches, every entry stays zero from the allocation.
        /// </summary>
        public static void L_PrinsParc(ClPrincParc Pp_TpPrinc, ClParcela Ct_TpClcParc, double Pp_VlrOper, int Pp_QtddParc, DateTime Pp_DtBase, double[] Pp_VtParc, Juros Pp_Juros, double Pp_TxJuros, DateTime[] Pp_DtVcto, out double[] Pp_VtPrinc, ClBaseClcJr? pBaseClc)
        {
            int i;
            double lr_VlrPrinc;
            double ld_VlrPerJrs;

            Pp_VtPrinc = new double[Pp_QtddParc];
            // The period length comes from Pp_Juros, not from pBaseClc, so the optional base only
            // changes how days are counted in the balance branch.
            ld_VlrPerJrs = GetPeriodDays(Pp_Juros.BaseClc, Pp_Juros.TpPer);
            // Discounts each installment back to the base date by the L_Fin factor for its own
            // elapsed periods. The rounding drift is then pushed into one installment, so the
            // principals add up to Pp_VlrOper.
            if (Pp_TpPrinc == ClPrincParc.PrincOperLimit)
            {
                lr_VlrPrinc = 0;
                for (i = 0; i < Pp_QtddParc; i++)
                {
                    // Simple interest charged up front multiplies by 2 minus the factor instead of
                    // dividing by it. For example, with a factor of 1.05 a payment of 100 gives
                    // 95.00 here and 95.24 by division.
                    if ((Pp_Juros.FmJuros != ClFmJuros.C_PorFora) || (Pp_Juros.TpSC != TpJrSC.Simples))
                        Pp_VtPrinc[i] = Matemati.L_Round(Pp_VtParc[i] / Matemati.L_Fin(Pp_TxJuros,
                                        Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial,
                                        Pp_DtVcto[i].Subtract(Pp_DtBase).TotalDays / ld_VlrPerJrs), 2);
                    else                                                        // Juros por fora, multiplica o pagamento pelo Fator
                        Pp_VtPrinc[i] = Matemati.L_Round(Pp_VtParc[i] * (2 - Matemati.L_Fin(Pp_TxJuros,
                                        Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial,
                                        Pp_DtVcto[i].Subtract(Pp_DtBase).TotalDays / ld_VlrPerJrs)), 2);

                    lr_VlrPrinc += (Pp_VtPrinc[i]);
                }

                // The comparison is exact. Any residue left after rounding, even 0.01, triggers
                // the adjustment.
                double ldif = (Pp_VlrOper - lr_VlrPrinc);
                if (ldif == 0) return;
                else
                {
                    // Última par. c/ pag. diferente de 0.
                    for (i = (Pp_QtddParc - 1); i >= 0; i--)
                        if (Matemati.L_Round(Pp_VtParc[i]) != 0)
                        {
                            // The difference goes to the last installment with a non-zero rounded
                            // payment, so an installment that pays nothing never receives
                            // principal. If every payment rounds to zero, nothing is adjusted and
                            // the sum may differ from Pp_VlrOper.
                            Pp_VtPrinc[i] = Matemati.L_Round(Pp_VtPrinc[i] + ldif);
                            return;
                        }
                    return;
                }
            }
            else if (Ct_TpClcParc == ClParcela.PrincipalFinal)
            {
                // All principal falls due in the last installment. Pp_QtddParc must be at least 1,
                // or the index below it is -1.
                for (i = 0; i < Pp_QtddParc; i++)
                {
                    Pp_VtPrinc[i] = 0;
                }
                Pp_VtPrinc[Pp_QtddParc - 1] = Matemati.L_Round(Pp_VlrOper);
            }
            else if (Ct_TpClcParc == ClParcela.ParcelaVRGFinal)
            {
                // Walks a running balance. The corrected balance is the previous balance grown by
                // one period's factor, and the outstanding balance is that amount minus the
                // installment. The principal is the drop in outstanding balance, and ldRmParc
                // holds the remainder of the installment.
                double[] ldSldCorr = new double[Pp_QtddParc];
                double[] ldSldDev = new double[Pp_QtddParc];
                double[] ldRmParc = new double[Pp_QtddParc];

                // Extra days before the first due date beyond 30, floored at zero. For example, a
                // first due date 45 days out gives 15, so the first period exponent becomes (15 +
                // 30) / 30 = 1.5.
                double ld_DiaPrim = Pp_DtVcto[0].Subtract(Pp_DtBase).TotalDays - 30;
                if (ld_DiaPrim < 0) ld_DiaPrim = 0;

                for (i = 0; i < Pp_VtPrinc.Length; i++)
                {
                    if (i > 0) ld_DiaPrim = 0;

                    // L_Pot combines the one-period factor with the exponent. Only the first entry
                    // keeps this value, because for i greater than 0 the line in the else branch
                    // overwrites it from the previous balance.
                    ldSldCorr[i] = Math.Round(Pp_VlrOper * Matemati.L_Pot(Matemati.L_Fin(Pp_TxJuros, Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial, 1), (ld_DiaPrim + 30) / 30), 2);

                    if (i == 0)
                    {
                        // For the first installment, the principal works out to Pp_VlrOper minus
                        // the new balance, because ldRmParc is the installment minus that drop.
                        ldSldCorr[i] = Math.Round(ldSldCorr[i] - Pp_VtParc[i], 2);
                        ldSldDev[i] = ldSldCorr[i];
                        ldRmParc[i] = Math.Round(Pp_VtParc[i] - (Pp_VlrOper - ldSldDev[i]), 2);
                        Pp_VtPrinc[i] = Math.Round(Pp_VtParc[i] - ldRmParc[i], 2);
                    }
                    else
                    {
                        // Later installments grow the previous outstanding balance by exactly one
                        // period, whatever their dates. The principal equals ldSldDev[i-1] minus
                        // ldSldDev[i].
                        ldSldCorr[i] = Math.Round((ldSldDev[i - 1] * Matemati.L_Fin(Pp_TxJuros, Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial, 1)), 2);
                        ldSldDev[i] = Math.Round(ldSldCorr[i] - Pp_VtParc[i], 2);
                        ldRmParc[i] = Math.Round(Pp_VtParc[i] - (ldSldDev[i - 1] - ldSldDev[i]), 2);
                        Pp_VtPrinc[i] = Math.Round(Pp_VtParc[i] - ldRmParc[i], 2);

                    }

                }
            }
            else if ((Pp_TpPrinc == ClPrincParc.SaldoDevedor) || (Pp_TpPrinc == ClPrincParc.SldDevInclJrCar))
            {
                double lr_VlrJuro;
                double vlrJurosAmortizados;

                // The outstanding balance is Pp_VlrOper plus deferred interest minus the principal
                // repaid so far. Each period's interest is that balance times the factor minus 1,
                // over the days since the previous due date. When pBaseClc is C_252 the day count
                // comes from DiaUtil.L_DUC, and otherwise calendar days are used.
                lr_VlrPrinc = 0;
                vlrJurosAmortizados = 0;
                DateTime DtIni = Pp_DtBase;
                for (i = 0; i < Pp_QtddParc; i++)
                {
                    //calculo do juros
                    if (pBaseClc != null && pBaseClc == ClBaseClcJr.C_252)
                        lr_VlrJuro = Matemati.L_Round((Pp_VlrOper + vlrJurosAmortizados - lr_VlrPrinc) * (Matemati.L_Fin(Pp_TxJuros, Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial, DiaUtil.L_DUC(DtIni, Pp_DtVcto[i]) / ld_VlrPerJrs) - 1), 2);
                    else
                        lr_VlrJuro = Matemati.L_Round((Pp_VlrOper + vlrJurosAmortizados - lr_VlrPrinc) * (Matemati.L_Fin(Pp_TxJuros, Matemati.TpRetFin.VlrFinanc, Pp_Juros.TpSC, Matemati.TpRetFin.Exponencial, Pp_DtVcto[i].Subtract(DtIni).TotalDays / ld_VlrPerJrs) - 1), 2);
                    //calculo do restante da amortização
                    if (Pp_TpPrinc == ClPrincParc.SaldoDevedor)
                    {
                        //verificação se foi antecipado
                        if (lr_VlrJuro > Pp_VtParc[i])
                        {
                            // Under SaldoDevedor, interest above the payment is capped at the
                            // payment, so the principal is 0. The excess is added to the balance.
                            // For example, interest 120 on a payment of 100 defers 20.
                            vlrJurosAmortizados = vlrJurosAmortizados + (lr_VlrJuro - Pp_VtParc[i]);
                            lr_VlrJuro = Pp_VtParc[i];
                        }
                        //pagamento atual menor que valor das parcelas acumuladas.
                        else if (vlrJurosAmortizados > 0)
                        {
                            // Whatever the payment leaves after interest repays deferred interest,
                            // up to the amount owed. Continuing the example, interest 50 on a
                            // payment of 100 gives amor = min(50, 20) = 20, so the interest
                            // becomes 70, the deferred amount 0 and the principal 30.
                            double amor = Pp_VtParc[i] - lr_VlrJuro < vlrJurosAmortizados ? Pp_VtParc[i] - lr_VlrJuro : vlrJurosAmortizados;

                            lr_VlrJuro += amor;
                            vlrJurosAmortizados -= amor;
                        }
                    }
                    // Under SldDevInclJrCar nothing is capped, so a payment smaller than its
                    // interest yields a negative principal.
                    Pp_VtPrinc[i] = Matemati.L_Round(Pp_VtParc[i] - lr_VlrJuro, 2);
                    lr_VlrPrinc += Pp_VtPrinc[i];
                    // The next period's interest runs from this due date.
                    DtIni = Pp_DtVcto[i];
                }
                // The last installment absorbs whatever keeps the principals from summing to
                // Pp_VlrOper, including rounding. Pp_QtddParc must be at least 1.
                Pp_VtPrinc[Pp_QtddParc - 1] = Matemati.L_Round(Pp_VtPrinc[Pp_QtddParc - 1] + Pp_VlrOper - lr_VlrPrinc);
            }

        }
        /// <summary>
        /// função  :   Usado em casos de calculo da parcela com prazos de parcelas e de pagamento
        ///                 diferentes.
        /// </summary>
        public static double CalcularValorPresente(double pTaxa, int pPrazo, double pValorParcela)
        {
            // The rate is a percentage, so 2 means 0.02. The payment is negated to follow the
            // Excel sign convention and return a positive value. For example, rate 2, 12 periods
            // and a payment of 100 give 1057.53.
            return Math.Round(Financial.Pv(pTaxa / 100, pPrazo, pValorParcela * -1, 0, PaymentDue.EndOfPeriod), 2);
        }
    }

    /// <summary>
    /// Keeps a fixed amount as the result. Calcular leaves that amount unchanged, so the result is
    /// whatever the constructor or AlterarValorCalculado last stored.
    /// </summary>
    public class CalcValorFixo : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private IDespesa despesa;
        private double valorfixoCalc;
        private double valorFixo;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        /// <summary>
        /// Unlike the other calculators, this result can also be set directly.
        /// </summary>
        public double ValorCalculado { get { return valorfixoCalc; } set { valorfixoCalc = value; } }

        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa { get { return regraPoliticaDespesa; }set { regraPoliticaDespesa = value; } }

        public CalcValorFixo(double pValorFixoCalc)
        {
            valorfixoCalc = pValorFixoCalc;
        }

        /// <summary>
        /// The amount goes into the calculated value, not into ValorFixo.
        /// </summary>
        public CalcValorFixo(double pValorFixo, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            valorfixoCalc = pValorFixo;
            RegraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        public void Calcular()
        {
            return;
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valorfixoCalc = valorDespesa;
        }
    }

    /// <summary>
    /// Charges a fixed amount only while a chosen component lies inside an inclusive range, and
    /// charges 0 otherwise.
    /// </summary>
    public class CalcValorFixoLimitadoA : ICalcDespesaPolitica
    {
        double valor;
        private CalcUtil.ComponentesCalc limitarA;
        private double valorlimiteFim;
        private double valorlimiteIni;
        private double valorFixoCalc;
        private double valorFixo;
        private IDespesa despesa;
        private IRegraPoliticaDespesa regraPoliticaDespesa;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa { get { return regraPoliticaDespesa; } set { regraPoliticaDespesa = value; } }

        /// <summary>
        /// Reads 0 until Calcular or AlterarValorCalculado has run.
        /// </summary>
        public double ValorCalculado { get { return valor; } }

        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }

        public CalcUtil.ComponentesCalc LimitarA
        {
            get { return limitarA; }
            set { limitarA = value; }
        }

        public CalcValorFixoLimitadoA(double pValorFixoCalc, CalcUtil.ComponentesCalc pLimitarA, double pValorLimiteIni, double pValorLimiteFim, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            limitarA = pLimitarA;
            valorlimiteFim = pValorLimiteFim;
            valorlimiteIni = pValorLimiteIni;
            valorFixoCalc = pValorFixoCalc;
            regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        /// <summary>
        /// Needs Despesa set. For example, with a range of 1000 to 5000, a value of 3000 or exactly
        /// 5000 gives the fixed amount, and 6000 gives 0.
        /// </summary>
        public void Calcular()
        {
            double lr_VlrLimitarA = CalcUtil.RecuperaValorCalc(limitarA, Despesa.DadosCalc);

            if ((valorlimiteIni <= lr_VlrLimitarA) && (lr_VlrLimitarA <= valorlimiteFim))
                valor = valorFixoCalc;
            else valor = 0;
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }

    /// <summary>
    /// Charges a percentage of a chosen component through Matemati.L_TaxaSobreValor. Calcular is
    /// virtual so that range-limited subclasses can gate it.
    /// </summary>
    public class CalcValorPercentualSobre : ICalcDespesaPoliticaPercentual
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private IDespesa despesa;
        private CalcUtil.ComponentesCalc emqualvalor;
        private double valorpercent;
        private double valorFixo;
        protected double valor;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }

        public double ValorCalculado
        {
            get { return valor; }
        }

        public double ValorFixo
        {
            get
            {
                return valorFixo;
            }
            set
            {
                valorFixo = value;
            }
        }

        public double ValorPercent
        {
            get
            {
                return valorpercent;
            }
            set
            {
                valorpercent = value;
            }
        }

        public CalcUtil.ComponentesCalc EmQualValor
        {
            get { return emqualvalor; }
            set { emqualvalor = value; }
        }

        public CalcValorPercentualSobre(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            valorpercent = pValorPercent;
            emqualvalor = pEmqualvalor;
            regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        /// <summary>
        /// Needs Despesa set, because the base value comes from Despesa.DadosCalc at call time.
        /// </summary>
        public virtual void Calcular()
        {
            valor = Matemati.L_TaxaSobreValor(CalcUtil.RecuperaValorCalc(emqualvalor, Despesa.DadosCalc), valorpercent, Financia.SIM);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }

    /// <summary>
    /// Applies the percentage only while a second component lies inside an inclusive range, and
    /// otherwise stores 0 in the inherited result.
    /// </summary>
    public class CalcValorPercentualSobreLimitadoA : CalcValorPercentualSobre
    {
        private CalcUtil.ComponentesCalc limitarA;
        private double valorlimiteIni;
        private double ValorLimiteFim;

        public CalcValorPercentualSobreLimitadoA(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor, CalcUtil.ComponentesCalc pLimitarA, double pValorLimiteIni, double pValorLimiteFim, RegraPoliticaDespesa pRegraPoliticaDespesa)
            : base(pValorPercent, pEmqualvalor, pRegraPoliticaDespesa)
        {
            limitarA = pLimitarA;
            valorlimiteIni = pValorLimiteIni;
            ValorLimiteFim = pValorLimiteFim;
        }

        /// <summary>
        /// The gating component and the percentage base can differ. For example, the charge can be
        /// a percentage of the gross value, applied only when the installment count is within
        /// range.
        /// </summary>
        public override void Calcular()
        {
            double lr_VlrLimitarA = CalcUtil.RecuperaValorCalc(limitarA, Despesa.DadosCalc);

            if ((valorlimiteIni <= lr_VlrLimitarA) && (lr_VlrLimitarA <= ValorLimiteFim))
                base.Calcular();
            else
                valor = 0;
        }
    }

    /// <summary>
    /// Charges a percentage of a chosen component, capped at a maximum amount.
    /// </summary>
    public class CalcValorPercentualSobreMaximoDe : ICalcDespesaPoliticaPercentual
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private IDespesa despesa;
        private CalcUtil.ComponentesCalc emqualvalor;
        private double valorpercent;
        private double valorMaximo;
        private double valorFixo;
        protected double valor;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }

        public double ValorCalculado
        {
            get { return valor; }
        }

        public double ValorFixo
        {
            get
            {
                return valorFixo;
            }
            set
            {
                valorFixo = value;
            }
        }

        public double ValorPercent
        {
            get
            {
                return valorpercent;
            }
            set
            {
                valorpercent = value;
            }
        }

        public CalcUtil.ComponentesCalc EmQualValor
        {
            get { return emqualvalor; }
            set { emqualvalor = value; }
        }

        public CalcValorPercentualSobreMaximoDe(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor, IRegraPoliticaDespesa pRegraPoliticaDespesa, double pValorMaximo)
        {
            valorpercent = pValorPercent;
            emqualvalor = pEmqualvalor;
            regraPoliticaDespesa = pRegraPoliticaDespesa;
            valorMaximo = pValorMaximo;
        }

        public virtual void Calcular()
        {
            valor = Matemati.L_TaxaSobreValor(CalcUtil.RecuperaValorCalc(emqualvalor, Despesa.DadosCalc), valorpercent, Financia.SIM);
            // Only an upper bound applies. For example, 250 against a maximum of 200 becomes 200,
            // and 150 stays 150.
            valor = Math.Min(valor, valorMaximo);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }

    /// <summary>
    /// Computes the CPMF charge as a percentage of either an explicit base or the net value. This
    /// class has no AlterarValorCalculado.
    /// </summary>
    public class CpmfValueCalculator : ICalcDespesa
    {
        protected double basecpmf;
        protected double valor;
        private double valorpercent;
        public IDespesa despesa;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public double BaseCPMF
        {
            get
            {
                return basecpmf;
            }
            set
            {
                basecpmf = value;
            }
        }

        public double ValorPercent
        {
            get
            {
                return valorpercent;
            }
            set
            {
                valorpercent = value;
            }
        }

        public double ValorCalculado
        {
            get { return valor; }
        }


        public CpmfValueCalculator(double pBaseCPMF, double pValorPercent)
        {
            valorpercent = pValorPercent;
            basecpmf = pBaseCPMF;
        }

        public void Calcular()
        {
            // A positive base from the constructor is used as is. Zero or a negative base switches
            // to the net value from Despesa.DadosCalc, which then needs Despesa set.
            if (basecpmf > 0)
                valor = Matemati.L_TaxaSobreValor(basecpmf, valorpercent, Financia.SIM);
            else
            {
                double vlrLiquido = Despesa.DadosCalc.VlrLiq;

                // The expense's own ValorCalculado joins the base only when it is debited and
                // financed.
                if ((Despesa.Debitar != Debita.Nao) && (Despesa.Financiar == Financia.SIM))
                    vlrLiquido += Despesa.ValorCalculado;

                valor = Matemati.L_TaxaSobreValor(vlrLiquido, valorpercent, Financia.SIM);
            }
        }
    }

    /// <summary>
    /// Multiplies a fixed unit amount by a fixed count.
    /// </summary>
    public class FixedValueTimesFixedCountCalculator : ICalcDespesaPolitica
    {
        protected double valor;
        private IDespesa despesa;
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorfixoCalc;
        private int qtdFixa;
        private double valorFixo;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa { get { return regraPoliticaDespesa; } set { regraPoliticaDespesa = value; } }

        public double ValorCalculado
        {
            get { return valor; }
        }

        public double ValorFixo
        {
            get
            {
                return valorFixo;
            }
            set
            {
                valorFixo = value;
            }
        }

        public FixedValueTimesFixedCountCalculator(double pValorfixoCalc, int pQtdFixa, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            RegraPoliticaDespesa = pRegraPoliticaDespesa;
            valorfixoCalc = pValorfixoCalc;
            qtdFixa = pQtdFixa;
        }

        public void Calcular()
        {
            // For example, 12.5 times 3 gives 37.50.
            valor = Matemati.L_Round(valorfixoCalc * qtdFixa, 2);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }

    /// <summary>
    /// Multiplies a fixed unit amount by the installment count. It reads the DadosCalc passed to
    /// its constructor, not Despesa.
    /// </summary>
    public class FixedValueTimesInstallmentsCalculator : ICalcDespesaPolitica
    {
        protected double valor;
        protected IDadosCalc DadosCalc;
        private IDespesa despesa;
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorfixoCalc;
        private double valorFixo;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa { get { return regraPoliticaDespesa; } set { regraPoliticaDespesa = value; } }

        public double ValorCalculado
        {
            get { return valor; }
        }

        public double ValorFixo
        {
            get
            {
                return valorFixo;
            }
            set
            {
                valorFixo = value;
            }
        }

        public FixedValueTimesInstallmentsCalculator(IDadosCalc pDadosCalc, double pValorfixoCalc, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            RegraPoliticaDespesa = pRegraPoliticaDespesa;
            valorfixoCalc = pValorfixoCalc;
            DadosCalc = pDadosCalc;
        }

        public void Calcular()
        {
            // QtdParc is read when Calcular runs, not when the object is built. For example, 10
            // installments at 4.99 give 49.90.
            valor = Matemati.L_Round(DadosCalc.QtdParc * valorfixoCalc, 2);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }

    /// <summary>
    /// Computes a return amount from VlrSol, the installment count and the given rates, following
    /// the code held in tpClcRt.
    /// </summary>
    public class CalcVlrRetorno : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double txRetorno1;
        private double txRetorno2;
        private double vlrMaxComTac;
        private double valorRetencao;
        private double difTac;
        private double vlrTac;
        protected double valor;
        private string tpClcRt = string.Empty;
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get
            {
                return regraPoliticaDespesa;
            }

            set
            {
                regraPoliticaDespesa = value;
            }
        }

        public double ValorCalculado
        {
            get { return valor; }
        }


        public CalcVlrRetorno(IDadosCalc pDadosCalc, string pTpClcRt, double pTxRetorno1, double pTxRetorno2, double pVlrMaxComTac, double pValorRetencao, double pVlrTac, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            tpClcRt = pTpClcRt;
            txRetorno1 = pTxRetorno1;
            txRetorno2 = pTxRetorno2;
            vlrMaxComTac = pVlrMaxComTac;
            valorRetencao = pValorRetencao;
            vlrTac = pVlrTac;
            DadosCalc = pDadosCalc;
            regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        public void Calcular()
        {
            double vlrCalcRetorno = 0;
            // The codes are compared with case-sensitive string equality. Codes 1, 7 and 9 cap the
            // installment count at 12, code 2 caps it at 10, and code 4 does not cap it. Code F
            // applies txRetorno1 to VlrSol alone, and code D does the same with txRetorno2. Code 6
            // takes txRetorno1 itself as the amount. Code 0 and any other string give 0.
            if (tpClcRt == "0")
            { vlrCalcRetorno = 0; }
            else if (tpClcRt == "1")
            {
                int qtdParcelaRetorno = DadosCalc.QtdParc;
                // For example, VlrSol 1000, 18 installments and a rate of 0.5 give 1000 × 12 × 0.5
                // / 100 = 60.00.
                if (DadosCalc.QtdParc > 12) qtdParcelaRetorno = 12;

                vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * qtdParcelaRetorno * txRetorno1 / 100, 2);
            }
            else if (tpClcRt == "2")
            {
                int qtdParcelaRetorno = DadosCalc.QtdParc;
                if (DadosCalc.QtdParc > 10) qtdParcelaRetorno = 10;

                vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * qtdParcelaRetorno * txRetorno1 / 100, 2);
            }
            else if (tpClcRt == "4")
            { vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * DadosCalc.QtdParc * txRetorno1 / 100, 2); }
            else if (tpClcRt == "F")
            { vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * txRetorno1 / 100, 2); }
            else if (tpClcRt == "D")
            { vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * txRetorno2 / 100, 2); }
            else if (tpClcRt == "6")
            { vlrCalcRetorno = Matemati.L_Round(txRetorno1, 2); }
            else if (tpClcRt == "7")
            {
                int qtdParcelaRetorno = DadosCalc.QtdParc;
                if (DadosCalc.QtdParc > 12) qtdParcelaRetorno = 12;

                vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * qtdParcelaRetorno * txRetorno1 / 100, 2);
            }
            else if (tpClcRt == "9")
            {
                int qtdParcelaRetorno = DadosCalc.QtdParc;
                if (DadosCalc.QtdParc > 12) qtdParcelaRetorno = 12;

                vlrCalcRetorno = Matemati.L_Round(DadosCalc.VlrSol * qtdParcelaRetorno * txRetorno1 / 100, 2);
                // difTac is the TAC minus the retention, capped at vlrMaxComTac, and stays 0 when
                // that difference is not positive. It does not enter valor.
                difTac = 0;

                if ((vlrTac - valorRetencao) > vlrMaxComTac)
                    difTac = vlrMaxComTac;
                else if (((vlrTac - valorRetencao) > 0))
                    difTac = vlrTac - valorRetencao;
            }

            // The result is stored even when no code matched, which overwrites any earlier value
            // with 0.
            valor = vlrCalcRetorno;
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            valor = valorDespesa;
        }
    }
}
