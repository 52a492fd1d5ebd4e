/*
 * xUnit tests for the calculation routines: IRR, leveled and variable flows, the price factor,
 * principal splits, per-installment IOC, expense calculators with their ranges and limits, CPMF,
 * return codes and the CalcSelic rate choice. Every schedule is built from the one Base date
 * through Vctos. Most expense tests start from Operacao(), a hand-set operation whose round
 * amounts make each expected value a simple multiple. The constructor prepares Banco before each
 * test, and CalculaTaxaDesagSelic adds its own quotes on top of that.
 */
using System;
using System.Linq;
using IXTEREN.Util;
using IXTEREN.Util.DML;
using Xunit;

namespace IXTEREN.Calculos.Tests
{
    public class CalculosFinanceirosTests
    {
        /// <summary>
        /// Due dates and quotes in these tests are offsets from this one date. The day counts
        /// between the due dates, and so the expected rates and IOC values, depend on where it
        /// falls in the calendar.
        /// </summary>
        private static readonly DateTime Base = new DateTime(2030, 1, 15);

        public CalculosFinanceirosTests()
        {
            // xUnit creates a new instance of the class for every test, so Banco.Preparar runs
            // before each test rather than once for the class.
            Banco.Preparar();
        }

        private static DateTime[] Vctos(params int[] pDias)
        {
            // Each offset in days is added to Base, in the order given. For example, Vctos(30, 60)
            // yields the dates 30 and 60 days after Base.
            return pDias.Select(d => Base.AddDays(d)).ToArray();
        }

        private static Juros Mensal()
        {
            // These are the interest settings handed to L_PrinsParc: C_360 base, C_PorDentro form,
            // monthly period and Simples.
            return new Juros() { BaseClc = ClBaseClcJr.C_360, FmJuros = ClFmJuros.C_PorDentro, TpPer = ClPerJr.C_JrMensal, TpSC = TpJrSC.Simples };
        }

        // 1.000 contra 12 parcelas de 94,56 a 30, 60 ... 360 dias, base de 30 dias; Simples
        // (T_COMPOSTO) resolve por juros compostos, Composto (T_SIMPLES) por juros simples.
        [Theory]
        [InlineData(TpJrSC.Simples, ClFmJuros.C_PorDentro, 2.00007, 1000.004, 94.5596)]
        [InlineData(TpJrSC.Composto, ClFmJuros.C_PorDentro, 2.14702, 1007.951, 93.8141)]
        [InlineData(TpJrSC.Composto, ClFmJuros.C_PorFora, 2.14702, 987.206, 93.8141)]
        public void Calc_Irr_TaxaValorPresenteEParcelaNivelada(TpJrSC pTpSC, ClFmJuros pFmJuros, double pTaxa, double pValorPresente, double pParcela)
        {
            // Twelve due dates 30 days apart match the period of 30 passed to every Calc_Irr call
            // below.
            DateTime[] vctos = Vctos(30, 60, 90, 120, 150, 180, 210, 240, 270, 300, 330, 360);
            double[] parcelas = Enumerable.Repeat(94.56, 12).ToArray();
            var dc = CalculoIRR.DayCountBasis.CalendarDays;

            // With the amount 1000 and the installments filled, mode 0 yields the rate. The last
            // argument of Assert.Equal is the number of decimals both values are rounded to before
            // they are compared.
            Assert.Equal(pTaxa, CalculoIRR.Calc_Irr(pTpSC, pFmJuros, 1000, Base, parcelas, vctos, 0, 30, dc, ""), 4);
            // Mode 2 with amount 0 and the installments filled yields the present value of the
            // 94.56 flow.
            Assert.Equal(pValorPresente, CalculoIRR.Calc_Irr(pTpSC, pFmJuros, 0, Base, parcelas, vctos, 2, 30, dc, ""), 3);
            // Mode 2 again, now with amount 1000 and an all-zero installment array, yields the one
            // leveled installment. The Simples row expects 94.5596 against the 94.56 used above
            // and 1000.004 against 1000, so the three calls agree with one another.
            Assert.Equal(pParcela, CalculoIRR.Calc_Irr(pTpSC, pFmJuros, 1000, Base, new double[12], vctos, 2, 30, dc, ""), 3);
        }

        [Theory]
        [InlineData(TpJrSC.Simples)]
        [InlineData(TpJrSC.Composto)]
        public void Calc_Irr_SemRaiz_GeraErro105(TpJrSC pTpSC)
        {
            // 100 a 30 dias e -50 a 60 dias valem no máximo 50 a qualquer taxa: nunca 55.
            var erro = Assert.Throws<ErroAutException>(() => CalculoIRR.Calc_Irr(pTpSC, ClFmJuros.C_PorDentro, 55, Base, new double[] { 100, -50 }, Vctos(30, 60), 0, 30, CalculoIRR.DayCountBasis.CalendarDays, ""));
            // Only the error code is checked. Both interest kinds must raise ErroAutException with
            // code 105 for an amount the flow can never reach.
            Assert.Equal(105, erro.Codigo);
        }

        // 1.000 a 2% em 6 parcelas mensais; a 3ª digitada (300) e a 6ª digitada com zero. Em
        // juros simples (T_SIMPLES) a parcela nivelada só cobre os vencimentos que não são digitados.
        [Theory]
        [InlineData(ClParcela.FluxoVarSEmb, TpJrSC.T_COMPOSTO, new double[] { 190.21, 190.21, 300, 190.21, 190.21, 0 })]
        [InlineData(ClParcela.FluxoVarCEmb, TpJrSC.T_COMPOSTO, new double[] { 128.06, 128.06, 428.06, 128.06, 128.06, 128.06 })]
        [InlineData(ClParcela.FluxoVarSEmb, TpJrSC.T_SIMPLES, new double[] { 189.83, 189.83, 300, 189.83, 189.83, 0 })]
        public void Calc_FluxoVar_MantemDigitadasEPreencheAsDemais(ClParcela pTpClcParc, TpJrSC pTpSC, double[] pEsperado)
        {
            var op = new CalculoOperacao() { DtBase = Base, QtdParc = 6, VlrOpcz = 1000, TxJurosAP = 2 };
            op.TpJr.TpSC = pTpSC;
            op.VtDtVcto = Vctos(30, 60, 90, 120, 150, 180);
            // Zeros mark installments to be filled. Every row keeps the 300 in the third slot; the
            // FluxoVarCEmb row also adds the leveled value to it, 300 + 128.06 = 428.06.
            op.VtVlrParc = new double[] { 0, 0, 300, 0, 0, 0 };
            // A new array holds the enum's default in every slot. Only the sixth is set to
            // Digitado, which is why its zero survives in the FluxoVarSEmb rows while the
            // FluxoVarCEmb row fills it with 128.06.
            op.VtTipoParc = new TipoCalcParcela[6];
            op.VtTipoParc[5] = TipoCalcParcela.Digitado;
            var forma = new FormaDaExecucaoDoCalculo() { TpClcParc = pTpClcParc };

            // Array equality is exact, so the installments must come back already rounded to
            // cents.
            Assert.Equal(pEsperado, CalculoIRR.Calc_FluxoVar(forma, op, CalculoIRR.DayCountBasis.CalendarDays, ""));
        }

        [Fact]
        public void CalcPrice_FatorComIocFinanciado()
        {
            // Fator puro 0,0945596; IOC de 20.528,64 sobre 1.000.000 (3.800 fixo + diário sobre
            // os principais nos vencimentos mensais de 15/02/2030 a 15/01/2031).
            double fator = new ClcPrice().CalcPrice(12, 0, 999, 2, Base, ClBaseClcJr.C_360);

            // The expected factor grosses the pure factor up by the financed IOC: 0.0945595966 ×
            // (1 + 20528.64 / 979471.36), compared to 7 decimals.
            Assert.Equal(0.0945595966 * (1 + 20528.64 / (1000000 - 20528.64)), fator, 7);
        }

        [Fact]
        public void L_PrinsParc_SomaOValorDaOperacao()
        {
            // pr is reassigned by each out call below, and every expected array sums to the 1000
            // operation value.
            double[] pr;
            // Cada parcela descontada a 2% até a data base; o resíduo vai para a última.
            CalcUtil.L_PrinsParc(ClPrincParc.PrincOperLimit, ClParcela.ProprioVtParc, 1000, 3, Base, new double[] { 346.75, 346.75, 346.75 }, Mensal(), 2, Vctos(30, 60, 90), out pr);
            // Here 339.95 + 333.29 + 326.76 = 1000.00.
            Assert.Equal(new double[] { 339.95, 333.29, 326.76 }, pr);

            CalcUtil.L_PrinsParc(ClPrincParc.SaldoDevedor, ClParcela.PrincipalFinal, 1000, 3, Base, new double[] { 20, 20, 1020 }, Mensal(), 2, Vctos(30, 60, 90), out pr);
            // With PrincipalFinal the whole 1000 lands on the last installment, so the two
            // installments of 20 carry no principal.
            Assert.Equal(new double[] { 0, 0, 1000 }, pr);

            // Primeiro vencimento a 45 dias: saldo 1.000 × 1,02^1,5 = 1.030,15, menos 340.
            CalcUtil.L_PrinsParc(ClPrincParc.VRG_Jr_Igual, ClParcela.ParcelaVRGFinal, 1000, 3, Base, new double[] { 340, 340, 371.23 }, Mensal(), 2, Vctos(45, 75, 105), out pr);
            // Here 309.85 + 326.20 + 363.95 = 1000.00, with a 45-day first period.
            Assert.Equal(new double[] { 309.85, 326.20, 363.95 }, pr);

            // Carência na 1ª parcela: o saldo devedor adia os juros (20) e os cobra na 2ª; com
            // juros de carência o principal da 1ª fica negativo.
            double[] carencia = { 0, 520, 530.81 };
            CalcUtil.L_PrinsParc(ClPrincParc.SaldoDevedor, ClParcela.ProprioVtParc, 1000, 3, Base, carencia, Mensal(), 2, Vctos(30, 60, 90), out pr);
            // Both grace-period variants share the installments and the last principal of 520.40.
            // They differ only in where the first period's 20 lands: 0 and 479.60 here, or -20 and
            // 499.60 below.
            Assert.Equal(new double[] { 0, 479.60, 520.40 }, pr);
            CalcUtil.L_PrinsParc(ClPrincParc.SldDevInclJrCar, ClParcela.ProprioVtParc, 1000, 3, Base, carencia, Mensal(), 2, Vctos(30, 60, 90), out pr);
            Assert.Equal(new double[] { -20, 499.60, 520.40 }, pr);
        }

        // Base 15/01/2030: pessoa física 0,38% fixo + 0,0082% ao dia, 3% ao ano após 365 dias.
        [Theory]
        [InlineData(ClIoc.IocIsento, 'A', "", 0, new double[] { 0, 0, 0 })]
        // 3,80 fixo + 2,4641 + 4,92492 + 11,976 (ano), arredondando com o resto levado adiante.
        [InlineData(ClIoc.Ioc2219, 'A', "", 23.17, new[] { 2.46, 4.93, 11.98 })]
        // Fixo sobre o principal 1.050: 3,99.
        [InlineData(ClIoc.Ioc2219SaldoDevedorOpPrice, 'A', "", 23.36, new[] { 2.46, 4.93, 11.98 })]
        [InlineData(ClIoc.Ioc6655, 'A', "", 3.99, new double[] { 0, 0, 0 })]
        // Principais refeitos das parcelas a 2% com juros de carência: -20; 499,60; 520,40.
        [InlineData(ClIoc.Ioc2219SaldoDevedorIncluindoJurosCarencia, 'C', "", 10.05, new[] { -0.05, 2.46, 3.84 })]
        // Principais 309,85; 326,20; 363,95 a 45, 75 e 105 dias: diário 6,28 vira 0,632% do valor,
        // 3,80 + 6,32 = 10,12, levado 15 dias a 2% ao mês.
        [InlineData(ClIoc.IocMeuCashCard, 'D', "", 10.22, new[] { 1.14, 2.01, 3.13 })]
        [InlineData(ClIoc.Ioc2219, 'A', "Leasing", 0, new double[] { 0, 0, 0 })]
        // Fixo só sobre 1.000 - 400.
        [InlineData(ClIoc.Ioc2219, 'A', "IsentoAdic", 21.65, new[] { 2.46, 4.93, 11.98 })]
        // 400 isentos: parcelas de 346,75 × 600/1.000 = 208,05, com principais sobre 600.
        [InlineData(ClIoc.Ioc2219, 'B', "Isento", 6.73, new[] { 0.5, 0.99, 1.44 })]
        // Contados da base original (60 dias antes), 26,12 com o fixo; descontado o IOC original
        // de 5, cada parcela fica com 21,12/26,12 do seu IOC diário, sem o fixo.
        [InlineData(ClIoc.Ioc2219, 'A', "Orig", 18.05, new[] { 3.19, 5.17, 9.69 })]
        // Principal original 800 (da base original, menos o IOC original 5) e o que o principal
        // passa do saldo residual de 700 (da base).
        [InlineData(ClIoc.Ioc2219, 'B', "OrigPrinc", 6.03, new[] { 1.41, 1.98, 2.64 })]
        public void CalculoIOC_Calcular(ClIoc pTpIoc, char pCronograma, string pCaso, double pTotal, double[] pVtIoc)
        {
            // VlrSol 1000 and VlrOpcz 1050 give the cases two different bases. TxJurosCL 2 is the
            // rate for schedules whose principals must be rebuilt.
            var op = new CalculoOperacao() { DtBase = Base, QtdParc = 3, VlrSol = 1000, VlrOpcz = 1050, TxJurosCL = 2 };
            // Schedule 'A' spans more than a year with principals given, and 'B' is monthly with
            // principals given. 'C' has a zero first installment and no principals, and any other
            // letter, 'D' in the rows, starts 45 days out without principals.
            switch (pCronograma)
            {
                case 'A': op.VtDtVcto = Vctos(100, 200, 400); op.VtVlrParc = new double[] { 310, 320, 420 }; op.VtVlrPrincParc = new[] { 300.5, 300.3, 399.2 }; break;
                case 'B': op.VtDtVcto = Vctos(30, 60, 90); op.VtVlrParc = new[] { 346.75, 346.75, 346.75 }; op.VtVlrPrincParc = new[] { 339.95, 333.29, 326.76 }; break;
                case 'C': op.VtDtVcto = Vctos(30, 60, 90); op.VtVlrParc = new[] { 0, 520, 530.81 }; break;
                default: op.VtDtVcto = Vctos(45, 75, 105); op.VtVlrParc = new double[] { 340, 340, 371.23 }; break;
            }
            op.IOC.TpIoc = pTpIoc;
            // The first element of op.IOC is cast to CalculoIOC to reach the fields the cases set:
            // TpSist, DtBaseOrig, IocOrig, PrincOrig and SldResid.
            var ioc = (CalculoIOC)op.IOC[0];
            // An empty pCaso matches no case and leaves every default in place.
            switch (pCaso)
            {
                case "Leasing": ioc.TpSist = ClSis.SisLeasing; break;
                case "IsentoAdic": op.IOC.PrIsentoIocAdic = 400; break;
                case "Isento": op.IOC.PrIsentoIoc = 400; break;
                case "Orig": ioc.DtBaseOrig = Base.AddDays(-60); ioc.IocOrig = 5; break;
                case "OrigPrinc": ioc.DtBaseOrig = Base.AddDays(-60); ioc.IocOrig = 5; ioc.PrincOrig = 800; ioc.SldResid = 700; break;
            }
            // One call fills both the total and VtIoc, which are read afterwards.
            op.IOC.Calcular();

            // Each total is the VtIoc sum plus a fixed part. For 'A', 19.37 + 3.80 = 23.17;
            // IsentoAdic gives 19.37 + 2.28, which is 0.38% of 600; and Isento on 'B' gives 2.93 +
            // 3.80 = 6.73. The Orig rows have no fixed part, so their totals equal the sums.
            Assert.Equal(pTotal, op.IOC.ValorCalculado, 2);
            // VtIoc is compared exactly, so each entry comes back rounded to cents. In schedule
            // 'C' the first entry is negative, -0.05, alongside that schedule's -20 first
            // principal.
            Assert.Equal(pVtIoc, op.IOC.VtIoc);
        }

        [Theory]
        [InlineData(ClBaseClcJr.C_365, ClPerJr.C_JrAnual, 365)]
        [InlineData(ClBaseClcJr.C_252, ClPerJr.C_JrAnual, 360)]
        [InlineData(ClBaseClcJr.C_365, ClPerJr.C_JrMensal, 30.41666667)]
        [InlineData(ClBaseClcJr.C_360, ClPerJr.C_JrMensal, 30)]
        public void GetPeriodDays_DiasDoPeriodo(ClBaseClcJr pBase, ClPerJr pPer, double pDias)
        {
            // Monthly with C_365 expects 365 / 12 days. Annual expects 365 for C_365 but 360 for
            // C_252.
            Assert.Equal(pDias, CalcUtil.GetPeriodDays(pBase, pPer));
        }

        [Fact]
        public void RecuperaValorCalc_LeCadaComponente()
        {
            CalculoOperacao op = Operacao();
            // OptionalCharge reads 1100 and VlrBruto 1300 from the fixture. The cast of 99, a
            // value outside the enumeration, is expected to give the requested 1000.
            var esperado = new (CalcUtil.ComponentesCalc, double)[]
            {
                (CalcUtil.ComponentesCalc.OptionalCharge, 1100), (CalcUtil.ComponentesCalc.InstallmentValue, 108.33),
                (CalcUtil.ComponentesCalc.RequestedValue, 1000), (CalcUtil.ComponentesCalc.InstallmentCount, 12),
                (CalcUtil.ComponentesCalc.VlrBruto, 1300), (CalcUtil.ComponentesCalc.IocCharge, 20),
                (CalcUtil.ComponentesCalc.TacCharge, 50), (CalcUtil.ComponentesCalc.VlrSeguro, 30),
                (CalcUtil.ComponentesCalc.CpmfValue, 4), (CalcUtil.ComponentesCalc.ExpenseThreeValue, 10),
                (CalcUtil.ComponentesCalc.ExpenseFourValue, 8), ((CalcUtil.ComponentesCalc)99, 1000)
            };
            // Tuple deconstruction drives the loop, and the first mismatching component stops the
            // test.
            foreach (var (componente, valor) in esperado)
                Assert.Equal(valor, CalcUtil.RecuperaValorCalc(componente, op));
        }

        // Regras a 2% sobre a operação de Operacao().
        [Theory]
        [InlineData("FixoForaDaFaixa", 0)]
        [InlineData("BrtOP", 26)]
        [InlineData("LibOP", 20)]
        [InlineData("PrincipalOP", 22)]
        [InlineData("LibOpTac", 21)]
        [InlineData("Seguro", 0.6)]
        [InlineData("Cpmf", 0.08)]
        [InlineData("Desp3", 0.2)]
        [InlineData("Desp4", 0.16)]
        [InlineData("JurosOp", 4)]
        [InlineData("OpczMenosDesp", 19.56)]
        [InlineData("BrtxPrazo", 7904)]
        [InlineData("BrutoxQtdParc", 312)]
        [InlineData("LibxQtdParc", 240)]
        [InlineData("OpCzxQtdParc", 264)]
        [InlineData("FinxQtdParc", 252)]
        [InlineData("FinxMeses", 210)]
        [InlineData("FaixaBrt", 26)]
        [InlineData("FaixaLib", 0)]
        [InlineData("FaixaPrincipal", 22)]
        [InlineData("PercentualForaDaFaixa", 0)]
        [InlineData("MaximoDe", 15)]
        [InlineData("PorParcela", 60)]
        [InlineData("QtdFixa", 15)]
        public void Despesa_CalculaCadaModalidade(string pCalculadora, double pValor)
        {
            CalculoOperacao op = Operacao();
            var regra = new RegraPoliticaDespesa();
            // RequestedValue, 1000 in the fixture, is the component that the range and cap
            // calculators test against.
            var c = CalcUtil.ComponentesCalc.RequestedValue;
            // Worked values at 2%: 26 of 1300 bruto, 20 of 1000 requested, 22 of 1100 principal,
            // 21 of 1050 (1000 plus TAC 50), 4 of the 200 between bruto and principal, and 19.56
            // of 1100 less the 122 of fixture expenses. The time variants multiply 26 by 304 days
            // (7904) or by 12 installments (312), multiply 20, 22 and 21 by 12, and multiply 21 by
            // 10 months.
            ICalcDespesa calc = pCalculadora switch
            {
                "FixoForaDaFaixa" => new CalcValorFixoLimitadoA(50, c, 1000.01, 2000, regra),
                "BrtOP" => new CalcTxVlrBrtOP(op, 2, regra),
                "LibOP" => new CalcTxVlrLibOP(op, 2, regra),
                "PrincipalOP" => new CalcTxVlrPrincipalOP(op, 2),
                "LibOpTac" => new CalcTxVlrLibOpTac(op, 2),
                "Seguro" => new CalcTxVlrSeguro(op, 2),
                "Cpmf" => new CalcTxVlrCpmf(op, 2),
                "Desp3" => new CalcTxVlrDesp3(op, 2),
                "Desp4" => new CalcTxVlrDesp4(op, 2),
                "JurosOp" => new CalcTxVlrJurosOp(op, 2),
                "OpczMenosDesp" => new CalcTxVlrOpczMenosDesp(op, 2),
                "BrtxPrazo" => new CalcTxVlrBrtxPrazo(op, 2, regra),
                "BrutoxQtdParc" => new CalcTxVlrBrutoxQtdParc(op, 2, regra),
                "LibxQtdParc" => new CalcTxVlrLibxQtdParc(op, 2, regra),
                "OpCzxQtdParc" => new CalcTxVlrOpCzxQtdParc(op, 2, regra),
                "FinxQtdParc" => new CalcTxVlrFinxQtdParc(op, 2, regra),
                "FinxMeses" => new CalcTxVlrFinxMeses(2),
                "FaixaBrt" => new CalcPercFaixaVlrBrtOP(op, 2, 1000, 1300),
                "FaixaLib" => new CalcPercFaixaVlrLibOP(op, 2, 1000.01, 2000),
                "FaixaPrincipal" => new CalcPercFaixaVlrPrincipalOP(op, 2, 1100, 1200),
                "PercentualForaDaFaixa" => new CalcValorPercentualSobreLimitadoA(2, c, CalcUtil.ComponentesCalc.InstallmentCount, 13, 24, regra),
                "MaximoDe" => new CalcValorPercentualSobreMaximoDe(2, c, regra, 15),
                "PorParcela" => new FixedValueTimesInstallmentsCalculator(op, 5, regra),
                _ => new FixedValueTimesFixedCountCalculator(5, 3, regra)
            };

            // The zeros come from ranges: the requested 1000 lies in 1000..1300 and 1100..1200 but
            // not in 1000.01..2000, and 12 installments lie outside 13..24. MaximoDe caps 20 at
            // 15, and the fixed 5 is multiplied by 12 installments or by 3.
            Assert.Equal(pValor, Calcular(op, calc));
        }

        /// <summary>
        /// Adds the calculator to a debited and financed Despesa, runs Calcular once and returns
        /// the computed value.
        /// </summary>
        private static double Calcular(CalculoOperacao pOp, ICalcDespesa pCalc)
        {
            var despesa = new Despesa(pOp, Debita.Sim, Financia.Sim);
            // Overloads are chosen at compile time, so this pattern match is what routes a
            // politica calculator to the ICalcDespesaPolitica overload of addCalcDesp.
            if (pCalc is ICalcDespesaPolitica politica)
                despesa.addCalcDesp(politica);
            else
                despesa.addCalcDesp(pCalc);
            despesa.Calcular();
            return despesa.ValorCalculado;
        }

        // 950 líquido a 0,38%; debitada e financiada, a CPMF soma o próprio valor na segunda vez.
        [Theory]
        [InlineData(Debita.Sim, Financia.Sim, 0, 3.62)]
        [InlineData(Debita.Sim, Financia.Nao, 0, 3.61)]
        [InlineData(Debita.Nao, Financia.Sim, 2000, 7.60)]
        public void DespesaCPMF_SobreOLiquidoOuABase(Debita pDebita, Financia pFinancia, double pBase, double pValor)
        {
            // A base of 0 makes the fixture's 950 net value the base. 950 × 0.38% = 3.61 and 2000
            // × 0.38% = 7.60, while the debited and financed row ends at 3.62 after the second
            // call.
            var cpmf = new DespesaCPMF(Operacao(), pDebita, pFinancia, pBase, 0.38);
            cpmf.Calcular();
            cpmf.Calcular();

            Assert.Equal(pValor, cpmf.ValorCalculado);
        }

        /// <summary>
        /// Builds a Despesa whose only calculator is a fixed value, with Isentar false unless
        /// asked.
        /// </summary>
        private static Despesa Fixa(CalculoOperacao pOp, double pValor, Debita pDebita, Financia pFinancia, bool pIsentar = false)
        {
            var despesa = new Despesa(pOp, pDebita, pFinancia) { Isentar = pIsentar };
            despesa.addCalcDesp(new CalcValorFixo(pValor, new RegraPoliticaDespesa()));
            return despesa;
        }

        // 3.000 de 01/03/2024 em 5 parcelas a 3% a.m., sem IOC, num só Calcular. A CPMF tem o
        // líquido 2.940 (Despesa4 de 60 debitada; as isentas não contam): 11,17. A despesa de 2%
        // sobre o principal 3.045 menos as despesas, ela inclusive, firma em 57,06.
        [Fact]
        public void CalculoOperacao_DespesasFirmesNoPrimeiroCalcular()
        {
            var op = new CalculoOperacao() { DtBase = new DateTime(2024, 3, 1), QtdParc = 5, VlrSol = 3000, TxJurosCL = 3 };
            op.IOC.TpIoc = ClIoc.IocIsento;
            // Despesa4 is debited but not financed, so VlrLiq becomes 3000 - 60 = 2940 and VlrOpcz
            // stays 3000. Despesax is also debited, but Isentar keeps its 70 out of the net.
            op.Despesa4 = Fixa(op, 60, Debita.Sim, Financia.Nao);
            op.Despesax = Fixa(op, 70, Debita.Sim, Financia.Nao, true);
            // The CPMF at 0.38% of 2940 is 11.172, and the test expects 11.17 exactly.
            op.CPMF = new DespesaCPMF(op, Debita.Nao, Financia.Nao, 0, 0.38);
            op.Calcular();
            Assert.Equal(new[] { 11.17, 2940, 3000 }, new[] { op.CPMF.ValorCalculado, op.VlrLiq, op.VlrOpcz });

            op = new CalculoOperacao() { DtBase = new DateTime(2024, 3, 1), QtdParc = 5, VlrSol = 3000, TxJurosCL = 3 };
            op.IOC.TpIoc = ClIoc.IocIsento;
            op.TAC = Fixa(op, 90, Debita.Nao, Financia.Nao);
            op.Seguro = Fixa(op, 45, Debita.Nao, Financia.Sim);
            op.Despesa3 = new Despesa(op, Debita.Nao, Financia.Nao);
            // Only Seguro is financed, giving a principal of 3045. Solving x = 2% × (3045 - 90 -
            // 45 - x) gives x = 58.2 / 1.02 = 57.06.
            op.Despesa3.addCalcDesp(new CalcTxVlrOpczMenosDesp(op, 2));
            op.Calcular();
            Assert.Equal(57.06, op.Despesa3.ValorCalculado);
            // A second Calcular must give the same 57.06, so repeated runs do not drift.
            op.Calcular();
            Assert.Equal(57.06, op.Despesa3.ValorCalculado);
        }

        // Solicitado 1.000, 15 parcelas, taxas 0,5% e 3%.
        [Theory]
        [InlineData("0", 0)]
        [InlineData("1", 60)]
        [InlineData("2", 50)]
        [InlineData("4", 75)]
        [InlineData("F", 5)]
        [InlineData("D", 30)]
        [InlineData("6", 0.5)]
        [InlineData("X", 0)]
        public void CalcVlrRetorno_PorCodigo(string pCodigo, double pValor)
        {
            CalculoOperacao op = Operacao();
            // Fifteen installments replace the fixture's 12 before the calculator reads the count.
            op.QtdParc = 15;

            // Code 'X' matches nothing and expects 0. The expected 5, 30 and 75 equal 0.5% of
            // 1000, 3% of 1000 and 0.5% of 1000 times 15.
            Assert.Equal(pValor, Calcular(op, new CalcVlrRetorno(op, pCodigo, 0.5, 3, 40, 10, 100, new RegraPoliticaDespesa())));
        }

        // Percentual de 2% sobre o bruto (26), fixo limitado (50) e 2% sobre o liberado (20).
        [Theory]
        [InlineData("Percentual", 70, 0, 0, false, 0, 0, 70)]
        [InlineData("Percentual", 70, 0, 50, false, 0, 0, 50)]
        [InlineData("Percentual", 0, 0, 0, false, 500, 999, 0)]
        [InlineData("Percentual", 0, 0, 0, false, 500, 1000, 26)]
        [InlineData("Percentual", 0, 30, 0, false, 0, 0, 30)]
        [InlineData("Percentual", 0, 0, 15, false, 0, 0, 15)]
        [InlineData("Percentual", 0, 3, 0, true, 0, 0, 39)]
        [InlineData("Percentual", 0, 0, 1.5, true, 0, 0, 19.5)]
        // Máximo de 2% do principal (TCSDPorGirUpFront): 22.
        [InlineData("Fixo", 0, 0, 2, true, 0, 0, 22)]
        // Regra que não é percentual: mínimo e máximo em dinheiro.
        [InlineData("Liberado", 0, 0, 15, true, 0, 0, 15)]
        public void Despesa_Calcular_FixoFaixaMinimoEMaximo(string pCalculadora, double pFixo, double pMinimo, double pMaximo, bool pPercentual, double pLimIni, double pLimFim, double pValor)
        {
            CalculoOperacao op = Operacao();
            // A ValorFixo of 70 replaces the 26 and is then capped by a maximum of 50. The range
            // 500..999 excludes the requested 1000 and gives 0, while 500..1000 includes it. A
            // minimum of 30 raises 26 and a maximum of 15 lowers it. With percentage bounds, 3%
            // and 1.5% of 1300 give 39 and 19.5.
            var regra = new RegraPoliticaDespesa()
            {
                ValorMinimo = pMinimo, ValorMaximo = pMaximo, LimitadoA = CalcUtil.ComponentesCalc.RequestedValue,
                ValorLimitadoInicial = pLimIni, ValorLimitadoFinal = pLimFim,
                TipoIntervaloMinMax = pPercentual ? CalcUtil.TipoIntervaloDespesa.Percentual : CalcUtil.TipoIntervaloDespesa.Valor,
                TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(JDEnum.TipoCalculoDespesa.TCSDPorGirUpFront)
            };
            var despesa = new Despesa(op, Debita.Sim, Financia.Sim) { ValorFixo = pFixo };
            if (pCalculadora == "Percentual")
                despesa.addCalcDesp(new CalcValorPercentualSobre(2, CalcUtil.ComponentesCalc.VlrBruto, regra));
            else if (pCalculadora == "Fixo")
                despesa.addCalcDesp(new CalcValorFixoLimitadoA(50, CalcUtil.ComponentesCalc.RequestedValue, 0, 5000, regra));
            else
                despesa.addCalcDesp(new CalcTxVlrLibOP(op, 2, regra));
            despesa.Calcular();

            Assert.Equal(pValor, despesa.ValorCalculado);
        }

        [Fact]
        public void Despesa_Calcular_PercentualAplicadoNoMaximo()
        {
            // 2% de 1.000 = 20, limitado a 15: 15 × 2 / 20 = 1,5%.
            var regra = new RegraPoliticaDespesa() { ValorMaximo = 15, TipoEdicaoVlrTela = CalcUtil.TipoIntervaloDespesa.Percentual };

            Assert.Equal(15, Calcular(Operacao(), new CalcValorPercentualSobre(2, CalcUtil.ComponentesCalc.RequestedValue, regra)));
            // PercentualAplicado is written back into the same regra instance, which is why it is
            // read after Calcular.
            Assert.Equal(1.5, regra.PercentualAplicado);

            // 0% sobe ao mínimo de 10: não há percentual a escalar, fica o da regra.
            regra = new RegraPoliticaDespesa() { ValorMinimo = 10, PercentualAplicado = 0.5, TipoEdicaoVlrTela = CalcUtil.TipoIntervaloDespesa.Percentual };
            Assert.Equal(10, Calcular(Operacao(), new CalcValorPercentualSobre(0, CalcUtil.ComponentesCalc.RequestedValue, regra)));
            Assert.Equal(0.5, regra.PercentualAplicado);
        }

        [Theory]
        [InlineData(true, 103)]
        [InlineData(false, 104)]
        public void Despesa_ValorNegativo_GeraErro(bool pPrincipal, int pCodigo)
        {
            CalculoOperacao op = Operacao();
            // VlrOpcz and VlrSol are both made negative so that either calculator gets a negative
            // base. The principal route expects code 103 and the other route 104.
            op.VlrOpcz = -1;
            op.VlrSol = -1;
            ICalcDespesa calc = pPrincipal ? new CalcTxVlrPrincipalOP(op, 2) : new CalcTxVlrLibOP(op, 2, new RegraPoliticaDespesa());

            Assert.Equal(pCodigo, Assert.Throws<ErroAutException>(() => Calcular(op, calc)).Codigo);
        }

        // Base 15/01/2030, vencimento 15/01/2031; taxas: AP 15, CET 20; cotações CFT1 10 na base e
        // 12 em 17/06/2030 e em 30/01/2030; CFT2 sem cotação.
        [Theory]
        [InlineData("J", 0, "2030-12-20", "CFT1", 0, 15, "TC")]
        [InlineData("C", 0, "2030-12-20", "CFT1", 0, 20, "TC")]
        [InlineData("J", 1, "2030-12-20", "CFT1", 0, 12, "TN")]
        [InlineData("J", 0, "2030-01-30", "CFT1", 0, 15, "TC")]
        [InlineData("J", 0, "2030-06-17", "CFT1", 0, 17.0909091, "TS")]
        [InlineData("J", 0, "2030-06-17", "CFT2", 0, 15, "TC")]
        [InlineData("J", 0, "2030-06-17", "CFT1", 10, 15.3818182, "TS")]
        public void CalculaTaxaDesagSelic(string pTpTxCalc, double pTxNet, string pDtAmortizacao, string pMoeda, double pRedutor, double pTaxa, string pTpTx)
        {
            // Quotes are registered before CalcSelic is built. CFT2 gets none, so its row covers
            // the case with no quote.
            Banco.Cotacao("CFT1", Base, 10);
            Banco.Cotacao("CFT1", new DateTime(2030, 1, 30), 12);
            Banco.Cotacao("CFT1", new DateTime(2030, 6, 17), 12);
            // The fifth and sixth arguments, 15 and 20, are what the 'TC' rows expect for "J" and
            // "C". A nonzero pTxNet gives 12 with 'TN'.
            var selic = new CalcSelic(new DateTime(2031, 1, 15), Base, pTpTxCalc, 0, 15, 20, pTxNet, DateTime.Parse(pDtAmortizacao), pRedutor, false);
            selic.CalculaTaxaDesagSelic(2, 30, pMoeda);

            // Taxa is compared to 6 decimals. Amortizing on the later quoted day gives 'TS' with
            // 17.0909091, lowered to 15.3818182 by the redutor of 10. Amortizing on the earlier
            // quoted day still gives 'TC' 15.
            Assert.Equal(pTaxa, selic.Taxa, 6);
            Assert.Equal(pTpTx, selic.TpTx);
        }

        /// <summary>
        /// Operação com solicitado 1.000, principal 1.100, bruto 1.300, líquido 950, 12 parcelas
        /// de 108,33, último vencimento 10 meses (304 dias) após a base, e as despesas TAC 50,
        /// IOC 20, seguro 30, CPMF 4, despesa 3 10 e despesa 4 8.
        /// </summary>
        private static CalculoOperacao Operacao()
        {
            // The amounts are assigned directly instead of computed, so each component reads
            // exactly what is set here.
            var op = new CalculoOperacao() { DtBase = Base, DtUVcto = new DateTime(2030, 11, 15), QtdParc = 12, VlrSol = 1000, VlrOpcz = 1100, VlrBruto = 1300, VlrLiq = 950, VlrParc = 108.33 };
            op.TAC.addCalcDesp(new CalcValorFixo(50));
            // IOC gets its value directly, while every other expense gets a fixed-value
            // calculator.
            op.IOC.AtribuirValorIOC(20);
            op.Seguro.addCalcDesp(new CalcValorFixo(30));
            op.CPMF.addCalcDesp(new CalcValorFixo(4));
            op.Despesa3.addCalcDesp(new CalcValorFixo(10));
            op.Despesa4.addCalcDesp(new CalcValorFixo(8));
            return op;
        }
    }
}
