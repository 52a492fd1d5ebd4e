/*
 * Models an expense as an ordered list of calculation components whose current values are summed
 * into its total. Components are added through addCalcDesp, which links each one back to its
 * owning expense; adding a policy component also records its rule on the expense. Calcular walks
 * the list in order. Plain components compute themselves. Policy components may be given a fixed
 * value, are zeroed or computed depending on whether a limiter value falls in the rule's range,
 * and are then clamped to the rule's minimum and maximum, which can be percentages turned into
 * amounts first. DespesaCPMF builds an expense whose first component is a CPMF calculator and
 * exposes that component's rate and base.
 */
using System.Collections.Generic;
using IXTEREN.Dados;
using IXTEREN.Util;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Representa uma despesa
    /// </summary>
    public class Despesa : IDespesa
    {
        #region ATRIBUTOS
        private IXTEREN.Util.Financia financia;
        private bool isentar;
        /// <summary>
        /// Insertion order is calculation order. The indexer and CountCalcDesp expose this list,
        /// and DespesaCPMF relies on its element 0.
        /// </summary>
        protected List<ICalcDespesa> ListCalc = new List<ICalcDespesa>();
        #endregion

        /// <summary>
        /// Set once by the constructor. Policy components read it back through Despesa.DadosCalc to
        /// fetch the limiter value.
        /// </summary>
        internal readonly IDadosCalc calc;
        public IDadosCalc DadosCalc
        {
            get { return this.calc; }
        }

        #region PROPRIEDADES


        public int CountCalcDesp
        {
            get { return this.ListCalc.Count; }
        }

        public ICalcDespesa this[int indice]
        {
            get { return this.ListCalc[indice]; }
        }

        private Debita debita;
        public Debita Debitar
        {
            get
            {
                return this.debita;
            }
            set
            {
                this.debita = value;
            }
        }
        public IXTEREN.Util.Financia Financiar
        {
            get { return this.financia; }
            set { this.financia = value; }
        }
        public bool Isentar
        {
            get { return this.isentar; }
            set { this.isentar = value; }
        }
        /// <summary>
        /// Sums each component's stored value without recalculating it, so it is only fresh after
        /// Calcular. An empty list gives 0.
        /// </summary>
        public double ValorCalculado
        {
            get
            {
                double vlrCalc = 0;
                foreach (ICalcDespesa c in this.ListCalc)
                    vlrCalc += c.ValorCalculado;

                return vlrCalc;
            }
        }

        private IRegraPoliticaDespesa regraPolitica;
        public IRegraPoliticaDespesa RegraPolitica
        {
            get { return this.regraPolitica; }
            set { this.regraPolitica = value; }
        }

        /// <summary>
        /// When above zero, Calcular writes this amount into each policy component and skips that
        /// component's own calculation; min/max clamping still applies.
        /// </summary>
        private double valorFixo;
        public double ValorFixo
        {
            get { return this.valorFixo; }
            set { this.valorFixo = value; }
        }

        #endregion

        #region MÉTODOS

        /// <summary>
        /// Construtor.
        /// </summary>
        /// <param name="pCalc">Dados de cálculos.</param>
        public Despesa(IDadosCalc pCalc, Debita pDebita, IXTEREN.Util.Financia pFinancia)
        {
            this.calc = pCalc;
            this.debita = pDebita;
            this.financia = pFinancia;
        }

        /// <summary>
        /// Adiciona uma modalidade de cálculo de despesa
        /// </summary>
        /// <param name="Calc">Modalidade de cálculos para aplicar na despesa.</param>
        public void addCalcDesp(ICalcDespesa Calc)
        {
            // The owner link must be set before calculation, because components reach ValorFixo
            // and DadosCalc through it.
            Calc.Despesa = this;
            this.ListCalc.Add(Calc);
        }

        /// <summary>
        /// Chosen when the argument's static type is ICalcDespesaPolitica. Each call overwrites
        /// regraPolitica, so the property holds the rule of the last policy component added.
        /// </summary>
        public void addCalcDesp(ICalcDespesaPolitica Calc)
        {
            Calc.Despesa = this;
            this.regraPolitica = Calc.RegraPoliticaDespesa;
            this.ListCalc.Add(Calc);
        }

        /// <summary>
        /// Limpa a colecao de calculos de despesa
        /// </summary>
        public void Clear()
        {
            // Only the component list is emptied; the rule, debit, financing and fixed value stay
            // as they were.
            this.ListCalc.Clear();
        }

        /// <summary>
        /// Calcula o valor da despesa.
        /// </summary>
        public void Calcular()
        {
            // Each component is handled independently and in list order, so one component's result
            // does not feed another here.
            for (int i = 0; i < this.ListCalc.Count; i++)
            {
                if (this.ListCalc[i] is ICalcDespesaPolitica)
                {
                    var calcDespesaPolitica = this.ListCalc[i] as ICalcDespesaPolitica;

                    if(calcDespesaPolitica != null)
                    {
                        // The fixed value is written first, so the range check and clamping below
                        // work on it instead of a computed value.
                        if (calcDespesaPolitica.Despesa.ValorFixo > 0)
                        {
                            calcDespesaPolitica.AlterarValorCalculado(this.ValorFixo);
                        }

                        if(calcDespesaPolitica.RegraPoliticaDespesa != null)
                        {
                            // A positive upper bound turns on the range check; zero means no range
                            // and goes straight to calculation.
                            if (calcDespesaPolitica.RegraPoliticaDespesa.ValorLimitadoFinal > 0)
                            {

                                var valorLimitador = CalcUtil.RecuperaValorCalc(calcDespesaPolitica.RegraPoliticaDespesa.LimitadoA, calcDespesaPolitica.Despesa.DadosCalc);

                                // Both ends are inclusive. For example, with a range of 1000 to
                                // 5000, a limiter value of 5000 computes and clamps, while 6000
                                // zeroes the component.
                                if (valorLimitador >= calcDespesaPolitica.RegraPoliticaDespesa.ValorLimitadoInicial && valorLimitador <= calcDespesaPolitica.RegraPoliticaDespesa.ValorLimitadoFinal)
                                {
                                    this.ExecutarCalculoComValidacaoMinimoMaximo(this.ListCalc[i]);
                                }
                                else
                                {
                                    calcDespesaPolitica.AlterarValorCalculado(0);
                                }
                            }
                            else
                            {
                                // No range configured, so the component is always computed and
                                // clamped.
                                this.ExecutarCalculoComValidacaoMinimoMaximo(this.ListCalc[i]);
                            }
                        }
                        
                    }

                }
                else
                {
                    // Components without a policy compute with no fixed value, range or limits.
                    this.ListCalc[i].Calcular();
                }
            }
        }

        /// <summary>
        /// Callers pass only policy components whose rule is non-null; the cast and rule access
        /// below depend on that.
        /// </summary>
        private void ExecutarCalculoComValidacaoMinimoMaximo(ICalcDespesa pDespesa)
        {
            var calcDespesaPolitica = (ICalcDespesaPolitica)(pDespesa);

            // With a fixed value, the amount already written is kept and only clamped.
            if (calcDespesaPolitica.Despesa.ValorFixo <= 0)
            {
                pDespesa.Calcular();
            }

            var valorMaximoCalculado = calcDespesaPolitica.RegraPoliticaDespesa.ValorMaximo;

            var valorMinimoCalculado = calcDespesaPolitica.RegraPoliticaDespesa.ValorMinimo;

            // Limits are read as percentages only for percentage-policy components or
            // CalcValorFixoLimitadoA whose rule marks its interval type as Percentual; otherwise
            // they are absolute amounts.
            var calculaPercentual = (pDespesa is ICalcDespesaPoliticaPercentual || pDespesa is CalcValorFixoLimitadoA) && (calcDespesaPolitica.RegraPoliticaDespesa.TipoIntervaloMinMax == CalcUtil.TipoIntervaloDespesa.Percentual);

            if (calculaPercentual)
            {
                valorMinimoCalculado = this.CalcularLimitador(valorMinimoCalculado, pDespesa);

                valorMaximoCalculado = this.CalcularLimitador(valorMaximoCalculado, pDespesa);
            }

            var edicaoPercentual = calcDespesaPolitica.RegraPoliticaDespesa.TipoEdicaoVlrTela == CalcUtil.TipoIntervaloDespesa.Percentual;

            // A maximum of zero means no cap. The minimum has no such guard, so a zero minimum
            // only lifts negative values to zero.
            if (valorMaximoCalculado != 0 && pDespesa.ValorCalculado > valorMaximoCalculado)
            {
                if (edicaoPercentual)
                {
                    // The percentage is recomputed before AlterarValorCalculado, because it
                    // divides by the value before clamping.
                    calcDespesaPolitica.RegraPoliticaDespesa.PercentualAplicado = this.RetornarPercentualAplicado(calculaPercentual, edicaoPercentual, valorMaximoCalculado, pDespesa);
                }

                calcDespesaPolitica.AlterarValorCalculado(valorMaximoCalculado);
            }
            else if (pDespesa.ValorCalculado < valorMinimoCalculado)
            {
                // A computed value of zero gives no percentage to scale, so the rule keeps its own.
                if (edicaoPercentual && pDespesa.ValorCalculado != 0)
                {
                    calcDespesaPolitica.RegraPoliticaDespesa.PercentualAplicado = this.RetornarPercentualAplicado(calculaPercentual, edicaoPercentual, valorMinimoCalculado, pDespesa);
                }

                calcDespesaPolitica.AlterarValorCalculado(valorMinimoCalculado);
            }

        }

        /// <summary>
        /// Picks the amount that a percentage limit applies to, then evaluates it with a temporary
        /// CalcValorPercentualSobre that shares the same owner. The temporary is never added to
        /// ListCalc, so it does not affect the expense total.
        /// </summary>
        private double CalcularLimitador(double pPercentualLimite, ICalcDespesa pDespesa)
        {
            var tipoLimitador = CalcUtil.ComponentesCalc.RequestedValue;

            if (pDespesa is ICalcDespesaPoliticaPercentual)
            {
                // Percentage components name their own base.
                tipoLimitador = ((ICalcDespesaPoliticaPercentual)pDespesa).EmQualValor;
            }
            else if (pDespesa is ICalcDespesaPolitica)
            {
                // Other policy components derive the base from the rule's original calculation
                // type. Types not listed keep the RequestedValue default.
                switch (JDEnum.ConverterTipoCalculo(((ICalcDespesaPolitica)pDespesa).RegraPoliticaDespesa.TipoCalculoOriginal))
                {
                    case JDEnum.TipoCalculoDespesa.TCSDPorBruto:
                    case JDEnum.TipoCalculoDespesa.TCSDPorVlrOper:
                        tipoLimitador = CalcUtil.ComponentesCalc.VlrBruto;
                        break;
                    case JDEnum.TipoCalculoDespesa.TCSDPorGirUpFront:
                        tipoLimitador = CalcUtil.ComponentesCalc.OptionalCharge;
                        break;
                    case JDEnum.TipoCalculoDespesa.TCSDPorVlrTela:
                        tipoLimitador = CalcUtil.ComponentesCalc.RequestedValue;
                        break;
                    case JDEnum.TipoCalculoDespesa.TCSDPraticadaEmRelacao:
                        tipoLimitador = CalcUtil.ComponentesCalc.RequestedValue;
                        break;
                }
            }

            // This cast holds because both callers pass policy components only.
            var limitadorCalc = new CalcValorPercentualSobre(pPercentualLimite, tipoLimitador, ((ICalcDespesaPolitica)pDespesa).RegraPoliticaDespesa)
            {
                Despesa = pDespesa.Despesa
            };

            limitadorCalc.Calcular();

            return limitadorCalc.ValorCalculado;
        }

        private double RetornarPercentualAplicado(bool pCalculaPercentual, bool pEdicaoPercentual, double pValor, ICalcDespesa pDespesa)
        {
            // For components that are not percentage-based, the factor of 1 turns the result into
            // a plain ratio. For example, a value of 50 capped at 30 gives 30 * 1 / 50 = 0.6.
            double vlrTotalPercentPolitica = 1;
            if (pDespesa is ICalcDespesaPoliticaPercentual)
            {
                vlrTotalPercentPolitica = ((ICalcDespesaPoliticaPercentual)pDespesa).ValorPercent;
            }

            double vlrPercentualAplicado = 0;

            if (pCalculaPercentual && !pEdicaoPercentual)
            {
                vlrPercentualAplicado = pValor;
            }
            else if (pEdicaoPercentual)
            {
                // This recomputes the percentage from the clamp limit and the value before
                // clamping. For example, a 2% rule that computed 50 and is capped at 30 gives 30 *
                // 2 / 50 = 1.2. This runs before AlterarValorCalculado, because it needs the
                // unclamped value, and is not called when that value is zero.
                vlrPercentualAplicado = Matemati.L_Round((pValor * vlrTotalPercentPolitica) / pDespesa.ValorCalculado, 2);
            }

            return vlrPercentualAplicado;
        }
        #endregion
    }

    /// <summary>
    /// Representa a Despesa de CPMF
    /// </summary>
    public class DespesaCPMF : Despesa, IDespesaCPMF
    {
        /// <summary>
        /// Reads through element 0 as a CpmfValueCalculator. After Clear, the indexer throws; if
        /// another component type is first, the cast fails.
        /// </summary>
        public double ValorPercent
        {
            get { return ((CpmfValueCalculator)this[0]).ValorPercent; }
            set { ((CpmfValueCalculator)this[0]).ValorPercent = value; }
        }

        public double VlrBaseCPMF
        {
            get { return ((CpmfValueCalculator)this[0]).BaseCPMF; }
            set { ((CpmfValueCalculator)this[0]).BaseCPMF = value; }
        }

        /// <summary>
        /// Construtor da Despesa de CPMF
        /// </summary>
        /// <param name="pBaseCPMF">Base de cálculos.</param>
        /// <param name="pAlicota">Alícota de CPMF</param>
        public DespesaCPMF(IDadosCalc pCalc, Debita pDebita, IXTEREN.Util.Financia pFinancia, double pBaseCPMF, double pAlicota) : base(pCalc, pDebita, pFinancia)
        {
            // Added as the first component so that ValorPercent and VlrBaseCPMF find it at index
            // 0.
            this.addCalcDesp(new CpmfValueCalculator(pBaseCPMF, pAlicota));
        }
    }
}
