/*
 * Turns proposal data into the settings of one shared CalculoOperacao, objCalcOper, and turns a
 * calculated operation back into a Simulacao. The Parametrizar methods each fill one part of
 * objCalcOper: financing conditions, IOC, CET base, releases, interest type and expenses with
 * their calculators. ParametrizarIOC reads objCalcOper.DtBase, so
 * ParametrizarCondicoesFinanciamento has to run first. PreencheResultado reads the operation it is
 * given, but it takes expense dates and the three TC tracking fields from this instance, which
 * only the recalculation path of the expense setup writes. CalcularFatorPrice and
 * CalcularIOCParcelas build their own calculators and do not touch objCalcOper.
 */
using System;
using System.Collections.Generic; 
using IXTEREN.Calculos.DML;
using IXTEREN.Util.DML;

using IXTEREN.Calculos.BLL.Bibliotecas;
using IXTEREN.Calculos.BLL.Despesas;
using IXTEREN.Util;

namespace IXTEREN.Calculos.BLL
{
    /// <summary>
    /// Base for proposal calculations. It holds the operation being configured and the TC
    /// bookkeeping that a recalculation leaves behind for the result.
    /// </summary>
    public class BoCalculoProposta
    {
        /// <summary>
        /// The value of a TC-type expense that was charged as zero during a recalculation. It goes
        /// to the result as ValorTCASerDevolvido. It is reset to 0 only by
        /// ParametrizarDespesasRecalculoValidacaoTC, so other paths leave the last value in place
        /// on a reused instance.
        /// </summary>
        private double valorTCASerDevolvido;
        /// <summary>
        /// Position in objCalcOper.Despesa of the TC expense whose charge a recalculation changed.
        /// -1 means none. It is reset only at the start of
        /// ParametrizarDespesasRecalculoValidacaoTC.
        /// </summary>
        private int indiceDespesaTCAlterada = -1;
        /// <summary>
        /// Position in objCalcOper.Despesa of a TC expense that a recalculation appended from the
        /// policy because the input had no TC expense. -1 means none. It has the same reset rule as
        /// the other TC fields.
        /// </summary>
        private int indiceDespesaTCIncluida = -1;
        /// <summary>
        /// The operation every Parametrizar method writes into. One instance is reused across
        /// calls, so values a method skips (an unset first due date, an empty release list) keep
        /// whatever the previous call left.
        /// </summary>
        protected CalculoOperacao objCalcOper = new CalculoOperacao();

        /// <summary>
        /// Passed as the last argument of Datas.Dt_ClcCarencia when the grace period for the result
        /// is computed. It is false unless a subclass changes it.
        /// </summary>
        protected bool R_3060ANIV;

        public BoCalculoProposta()
        {
            R_3060ANIV = false;
        }


        /// <summary>
        /// Copies base date, installment count, financed value, installment value and client rate
        /// into objCalcOper. ParametrizarIOC needs the base date set here for its aliquot lookup.
        /// </summary>
        protected void ParametrizarCondicoesFinanciamento(CondicoesFinanciamento pCondicoesFinanciamento)
        {

            objCalcOper.DtBase = pCondicoesFinanciamento.DataBase;
            // DateTime.MinValue means no first due date was given. In that case Dt1Vcto is left as
            // it was on objCalcOper, not cleared.
            if (pCondicoesFinanciamento.Vencimento1oData != DateTime.MinValue)
            {
                objCalcOper.Dt1Vcto = pCondicoesFinanciamento.Vencimento1oData;
            }

            objCalcOper.QtdParc = pCondicoesFinanciamento.QuantidadeParcelas;
            objCalcOper.VlrSol = pCondicoesFinanciamento.ValorFinanciado;

            // For a variable flow the per-installment values are copied by position. FluxoParcelas
            // must hold at least QuantidadeParcelas entries, or indexing past its end fails.
            if (pCondicoesFinanciamento.TipoFluxoParcela == TipoFluxoLeasing.Variavel)
            {
                objCalcOper.VtVlrParc = new double[pCondicoesFinanciamento.QuantidadeParcelas];
                for (int i = 0; i < objCalcOper.VtVlrParc.Length; i++)
                {
                    objCalcOper.VtVlrParc[i] = pCondicoesFinanciamento.FluxoParcelas[i].ValorParcela;
                }
            }

            // VlrParc is set for both flow types, so a variable flow also carries the single
            // installment value given in the conditions.
            objCalcOper.VlrParc = pCondicoesFinanciamento.ValorParcela;

            objCalcOper.TxJurosCL = pCondicoesFinanciamento.TaxaCliente;
        }

        /// <summary>
        /// Configures objCalcOper.IOC: financing and debit flags, exemption percentages, IOC
        /// calculation type and the aliquot for the person type. It must run after the base date is
        /// set, since the aliquot is looked up for objCalcOper.DtBase.
        /// </summary>
        protected void ParametrizarIOC(RegraIOF pRegraIoc, TipoPessoa pTpPessoa, double pValorFixo, double pPrIsentoIoc, double pPrIsentoIocAdic)
        {
            objCalcOper.IOC.Financiar = pRegraIoc.IocRegra.Financia ? Financia.Sim : Financia.Nao;
            objCalcOper.IOC.PrIsentoIoc = pPrIsentoIoc;
            objCalcOper.IOC.PrIsentoIocAdic = pPrIsentoIocAdic;
            // IOC that is financed is always marked as debited. The rule's own debit flag is
            // consulted only when the IOC is not financed.
            if (objCalcOper.IOC.Financiar == Financia.Sim)
            {
                objCalcOper.IOC.Debitar = Debita.Sim;
            }
            else
            {
                objCalcOper.IOC.Debitar = pRegraIoc.IocRegra.Debita ? Debita.Sim : Debita.Nao;
            }

            ((CalculoIOC)objCalcOper.IOC[0]).TpSist = ClSis.SisCDC;

            // A positive fixed value wins over the rule type. The IOC becomes IocValorFixo with
            // that amount, and pRegraIoc.Tipo is ignored. Zero or a negative value falls through
            // to the rule type.
            if (pValorFixo > 0)
            {
                objCalcOper.IOC.TpIoc = ClIoc.IocValorFixo;
                objCalcOper.IOC.AtribuirValorIOC(pValorFixo);
            }
            else
            {
                // Maps the rule's IOC type to the calculator type. This switch also accepts
                // IocMeuCashCard, which ConverterTipoIOCFICalcStatic does not map. Any unlisted
                // type reports error 90500044.
                switch (pRegraIoc.Tipo)
                {
                    case TipoIOC.Isento:
                        objCalcOper.IOC.TpIoc = ClIoc.IocIsento;
                        break;
                    case TipoIOC.SaldoDevedor:
                        objCalcOper.IOC.TpIoc = ClIoc.Ioc2219SaldoDevedor;
                        break;
                    case TipoIOC.Regulamentar2219:
                        objCalcOper.IOC.TpIoc = ClIoc.Ioc2219;
                        break;
                    case TipoIOC.PeriodosRegulamentar2219:
                        objCalcOper.IOC.TpIoc = ClIoc.Ioc2219PeriodosRegul;
                        break;
                    case TipoIOC.SaldoDevedorOpcaoPrice:
                        objCalcOper.IOC.TpIoc = ClIoc.Ioc2219SaldoDevedorOpPrice;
                        break;
                    case TipoIOC.SaldoDevedorIncluindoJurosCarencia:
                        objCalcOper.IOC.TpIoc = ClIoc.Ioc2219SaldoDevedorIncluindoJurosCarencia;
                        break;
                    case TipoIOC.ValorFixo:
                        objCalcOper.IOC.TpIoc = ClIoc.IocValorFixo;
                        break;
                    case TipoIOC.IocMeuCashCard:
                        objCalcOper.IOC.TpIoc = ClIoc.IocMeuCashCard;
                        break;
                    default:
                        ErroAut.GerarErroAut(90500044);
                        break;
                }
            }

            // Passed by ref into the aliquot lookup. Its value after the call is not stored
            // anywhere in this method.
            CalculoIOC.PmEmpr TpPmEmpr = CalculoIOC.PmEmpr.Normal;
            // The aliquot is stored in AliqF for individuals and in AliqJ for companies, matching
            // TpFJ. Any other person type reports error 90500064 and sets neither aliquot.
            if (pTpPessoa == TipoPessoa.FISICA)
            {
                objCalcOper.IOC.TpFJ = CalculoIOC.ClFJ.Fisica;
                objCalcOper.IOC.ParamIoc.AliqF = CalculoIOC.ObterAlicotaIOC(objCalcOper.IOC.TpFJ, objCalcOper.DtBase, 0, "", ref TpPmEmpr, objCalcOper.IOC.ParamIoc);
            }
            else if (pTpPessoa == TipoPessoa.JURIDICA)
            {
                objCalcOper.IOC.TpFJ = CalculoIOC.ClFJ.Juridica;
                objCalcOper.IOC.ParamIoc.AliqJ = CalculoIOC.ObterAlicotaIOC(objCalcOper.IOC.TpFJ, objCalcOper.DtBase, 0, "", ref TpPmEmpr, objCalcOper.IOC.ParamIoc);
            }
            else
            {
                ErroAut.GerarErroAut(90500064);
            }
        }

        /// <summary>
        /// Chooses the day-count base that PreencheResultado uses to annualize the CET rate. Only
        /// Base360 gives C_360; every other value gives C_365.
        /// </summary>
        protected void ParametrizarCET(TiposCalculoTxCetAm pTiposCalculoTxCetAm)
        {
            if (pTiposCalculoTxCetAm == TiposCalculoTxCetAm.Base360)
            {
                objCalcOper.BaseClcCET = ClBaseClcJr.C_360;
            }
            else 
            {
                objCalcOper.BaseClcCET = ClBaseClcJr.C_365;
            }
        }

        /// <summary>
        /// Same as the two-argument overload with pRefinanciamento false, so no release gets the
        /// refinancing beneficiary mark.
        /// </summary>
        protected void ParametrizarLiberacoes(Liberacoes pLiberacoes)
        {
            ParametrizarLiberacoes(pLiberacoes, false);
        }

        /// <summary>
        /// Replaces objCalcOper.Liberacoes with one entry per release, carrying its movement code.
        /// Gross and net values are both set to the release value. A null or empty list leaves the
        /// previous releases on objCalcOper untouched.
        /// </summary>
        protected void ParametrizarLiberacoes(Liberacoes pLiberacoes, bool pRefinanciamento)
        {
            if (pLiberacoes != null && pLiberacoes.Count > 0)
            {
                objCalcOper.Liberacoes = new Liberacao[pLiberacoes.Count];
                for (int i = 0; i < pLiberacoes.Count; i++)
                {
                    objCalcOper.Liberacoes[i].CodMov = pLiberacoes[i].HistoricoFinanceiro.Codigo;
                    objCalcOper.Liberacoes[i].VlrLibLiq = pLiberacoes[i].Valor;
                    objCalcOper.Liberacoes[i].VlrLib = pLiberacoes[i].Valor;
                    // In a refinancing only the first release, at index 0, gets TpBene "BC". The
                    // others keep the default.
                    if (pRefinanciamento && i == 0)
                    {
                        objCalcOper.Liberacoes[i].TpBene = "BC";
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the expense list of objCalcOper. Commissions and expenses are cleared first,
        /// then one of three paths runs: the recalculation path for TC validation, a path that
        /// takes input expenses as fixed values, or the policy path. pDespesas must not be null,
        /// because its flags are read before anything else.
        /// </summary>
        protected void ParametrizarDespesas(PoliticaDespesa pPoliticaDespesas, Produto pProduto, TabelaFinanciamento pTabelaFinanciamento, Liberacoes pLiberacoes, DespesasBase pDespesas, Cliente pCliente, ParametrosRegraTac pParamTacRegra, int pQtdBemFin)
        {
            objCalcOper.Despesa.Clear();
            objCalcOper.Comissao.Clear();
            
            // Recalculation for TC validation has its own rules for TC expenses and returns right
            // away, so the policy path below never runs together with it.
            if (pDespesas.RecalculoValidacaoTC)
            {
                ParametrizarDespesasRecalculoValidacaoTC(pPoliticaDespesas, pProduto, pTabelaFinanciamento, pDespesas, pParamTacRegra);
                return;
            }
            
            // When the policy is ignored, each input expense becomes one Despesa with its own
            // debit and financing flags and a fixed calculator for its value. Its identifying
            // fields are then copied onto the expense's rule.
            if (pDespesas.IgnoraDespesaPolitica)
            {
                for (int i = 0; i < pDespesas.Count; i++)
                {
                    RegraPoliticaDespesa regraPoliticaDespesa = new RegraPoliticaDespesa();

                    objCalcOper.Despesa.Add(new Despesa(objCalcOper, pDespesas[i].Debita ? Debita.Sim : Debita.Nao, pDespesas[i].Financia ? Financia.Sim : Financia.Nao));
                    // The new expense is the last one in the list, so Count - 1 is its position.
                    int indice = objCalcOper.Despesa.Count - 1;

                    objCalcOper.Despesa[indice].addCalcDesp(new CalcValorFixo(pDespesas[i].Valor, regraPoliticaDespesa));

                    objCalcOper.Despesa[indice].RegraPolitica.Codigo = pDespesas[i].Codigo;
                    objCalcOper.Despesa[indice].RegraPolitica.Item = pDespesas[i].Item;
                    objCalcOper.Despesa[indice].RegraPolitica.Grupo = pDespesas[i].Grupo;
                    objCalcOper.Despesa[indice].RegraPolitica.ItemControle = pDespesas[i].ItemControle;
                    objCalcOper.Despesa[indice].RegraPolitica.Tipo = pDespesas[i].TipoDespesa.Codigo;
                    objCalcOper.Despesa[indice].RegraPolitica.TipoCalculo = JDEnum.ConverterTipoCalculo(pDespesas[i].TipoCalculo);
                    objCalcOper.Despesa[indice].RegraPolitica.TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pDespesas[i].TipoCalculoOriginal);
                    objCalcOper.Despesa[indice].RegraPolitica.TipoIntervaloCobranca = (int)pDespesas[i].TipoIntervaloCobranca;
                }
            }
            else
            {
                // Item number of the last LibDocumento policy item handled. It persists across the
                // loop, unlike historicosFinanceiros.
                int liberacaoLiquidadaAnterior = 0;
                for (int i = 0; i < pPoliticaDespesas.Itens.Count; i++)
                {
                    HistoricosFinanceiros historicosFinanceiros = new HistoricosFinanceiros();
                    // A policy item is used when there is no client, when the client's CPF/CNPJ
                    // number is empty, or when the item is not a TC type. A client with a filled
                    // number therefore skips every TC-type item here. pCliente.CpfCnpj must be
                    // non-null whenever pCliente is.
                    if (pCliente == null || string.IsNullOrEmpty(pCliente.CpfCnpj.Numero) || ValidarCobrancaDespesa(pPoliticaDespesas.Itens[i].TipoCalculo))
                    {
                        RegraPoliticaDespesa regraPoliticaDespesa = new RegraPoliticaDespesa();

                        // The rule copies the policy item's limits, flags and calculation type.
                        // LimitadoA is always the requested value, so range limits apply to the
                        // financed amount.
                        regraPoliticaDespesa.Codigo = pPoliticaDespesas.Codigo;
                        regraPoliticaDespesa.Tipo = pPoliticaDespesas.Itens[i].TipoDespesa.Codigo;
                        regraPoliticaDespesa.Descricao = pPoliticaDespesas.Itens[i].TipoDespesa.Descricao;
                        regraPoliticaDespesa.Item = pPoliticaDespesas.Itens[i].Item;
                        regraPoliticaDespesa.Grupo = Convert.ToInt32(JDEnum.ConverterTipoGrupoDespesa(pPoliticaDespesas.Itens[i].TipoDespesa.GrupoDespesa));
                        regraPoliticaDespesa.ItemControle = pPoliticaDespesas.Itens[i].Controle;
                        regraPoliticaDespesa.ValorMinimo = pPoliticaDespesas.Itens[i].ValorMinimo;
                        regraPoliticaDespesa.ValorMaximo = pPoliticaDespesas.Itens[i].ValorMaximo;
                        regraPoliticaDespesa.LimitadoA = CalcUtil.ComponentesCalc.RequestedValue;
                        regraPoliticaDespesa.ValorLimitadoInicial = pPoliticaDespesas.Itens[i].ValorLimitadoInicial;
                        regraPoliticaDespesa.ValorLimitadoFinal = pPoliticaDespesas.Itens[i].ValorLimitadoFinal;
                        regraPoliticaDespesa.TipoCalculo = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[i].TipoCalculo);
                        // TipoCalculoOriginal is set from the policy item before any override from
                        // the input. It keeps the policy's type even when the value is later
                        // fixed.
                        regraPoliticaDespesa.TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[i].TipoCalculo);
                        regraPoliticaDespesa.Exibe = (int)pPoliticaDespesas.Itens[i].Exibe;
                        regraPoliticaDespesa.AlteraDespesa = (char)pPoliticaDespesas.Itens[i].AlteraDespesa;
                        regraPoliticaDespesa.PermiteIsentar = pPoliticaDespesas.Itens[i].PermiteIsentar;
                        regraPoliticaDespesa.TipoIntervaloCobranca = (int)pPoliticaDespesas.Itens[i].TipoIntervaloCobranca;

                        int pesquisaDespesa = -1;
                        if (pDespesas != null)
                        {
                            // Looks for an input expense with the same policy code and item. -1
                            // means none was found.
                            pesquisaDespesa = pDespesas.PesquisaDespesa(regraPoliticaDespesa.Codigo, regraPoliticaDespesa.Item);
                            // A matching expense that is not exempt overrides the policy item
                            // itself. Its Valor becomes the input value and its TipoCalculo
                            // becomes ValorFixo. The caller's policy object is changed, so later
                            // calls that reuse it see the fixed value. The rule built above keeps
                            // the earlier calculation type.
                            if (pesquisaDespesa >= 0 && pDespesas[pesquisaDespesa].Isentar == false)
                            {
                                pPoliticaDespesas.Itens[i].Valor = pDespesas[pesquisaDespesa].Valor;
                                pPoliticaDespesas.Itens[i].TipoCalculo = JDEnum.TipoCalculoDespesa.ValorFixo;
                            }
                        }


                        // Created as debited and financed, but ConfiguraFinanciaDebita below
                        // replaces both flags with the policy item's.
                        objCalcOper.Despesa.Add(new Despesa(objCalcOper, Debita.Sim, Financia.Sim));
                        IDespesa despesa = objCalcOper.Despesa[objCalcOper.Despesa.Count - 1];
                        despesa.RegraPolitica = regraPoliticaDespesa;
                        // The exemption flag is copied from any matching input expense, including
                        // an exempt one, which does not override the value.
                        if (pesquisaDespesa >= 0)
                        {
                            despesa.Isentar = pDespesas[pesquisaDespesa].Isentar;
                        }

                        ConfiguraFinanciaDebita(pPoliticaDespesas.Itens[i], despesa);

                        // Chooses the calculator from the item's calculation type, which may now
                        // be ValorFixo because of the override above. Isento adds none, so the
                        // expense stays in the list with no calculator.
                        switch (pPoliticaDespesas.Itens[i].TipoCalculo)
                        {
                            case JDEnum.TipoCalculoDespesa.Isento:
                                break;
                            // ValorFixo and ValorFixando both use a fixed value limited to the
                            // requested-value range from ValorLimitadoInicial to
                            // ValorLimitadoFinal.
                            case JDEnum.TipoCalculoDespesa.ValorFixo:
                                despesa.addCalcDesp(new CalcValorFixoLimitadoA(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.RequestedValue, regraPoliticaDespesa.ValorLimitadoInicial, regraPoliticaDespesa.ValorLimitadoFinal, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.ValorFixando:
                                despesa.addCalcDesp(new CalcValorFixoLimitadoA(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.RequestedValue, regraPoliticaDespesa.ValorLimitadoInicial, regraPoliticaDespesa.ValorLimitadoFinal, regraPoliticaDespesa));
                                break;
                            // TxVlrBrutoPrazo and Taxa_x_VlrBruto_x_QtdParcelas build the same
                            // calculator type. Both are driven by the expense's DadosCalc.
                            case JDEnum.TipoCalculoDespesa.TxVlrBrutoPrazo:
                                despesa.addCalcDesp(new CalcTxVlrBrutoxQtdParc(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.TxVlrBrtxPrazo:
                                despesa.addCalcDesp(new CalcTxVlrBrtxPrazo(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));

                                break;
                            // The percentage types differ only in their base component.
                            // PercentualBruto and Percentual_Sobre_VlrBruto use the gross value,
                            // PercentualOPCZ uses OptionalCharge, and the others use the requested
                            // value.
                            case JDEnum.TipoCalculoDespesa.PercentualBruto:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.VlrBruto, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Taxa_x_VlrLiberado_x_QtdParcelas:
                                despesa.addCalcDesp(new CalcTxVlrLibxQtdParc(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.PercentualOPCZ:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.OptionalCharge, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.PercentualVlrFinanciado:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.RequestedValue, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Taxa_x_VlrBruto_x_QtdParcelas:
                                despesa.addCalcDesp(new CalcTxVlrBrutoxQtdParc(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Taxa_x_VlrOpcz_x_QtdParcelas:
                                despesa.addCalcDesp(new CalcTxVlrOpCzxQtdParc(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Taxa_x_VlrFinanciado_x_QtdParcelas:
                                despesa.addCalcDesp(new CalcTxVlrFinxQtdParc(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.ValorFixo_x_QtdParcelas:
                                despesa.addCalcDesp(new FixedValueTimesInstallmentsCalculator(despesa.DadosCalc, pPoliticaDespesas.Itens[i].Valor, regraPoliticaDespesa));
                                break;
                            // The five TC types are the set VerificaTipoDespesaTC recognizes.
                            // ConfigurarDespesaTC adds their calculators from the product, the
                            // financing table or the TAC rules.
                            case JDEnum.TipoCalculoDespesa.ConformeRegraTAC:
                            case JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentual:
                            case JDEnum.TipoCalculoDespesa.ConformeRegraTACValor:
                            case JDEnum.TipoCalculoDespesa.ConformeRegraTACValorCCBAdmin:
                            case JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentualCCBAdmin:
                                ConfigurarDespesaTC(pPoliticaDespesas.Itens[i].TipoCalculo, pProduto, pTabelaFinanciamento, regraPoliticaDespesa, pParamTacRegra, despesa, pPoliticaDespesas.Itens[i]);
                                break;
                            case JDEnum.TipoCalculoDespesa.LibDocumento:
                                // Without releases, or when eligibility does not use the release
                                // type, a LibDocumento item adds no calculator.
                                if (pLiberacoes != null && pPoliticaDespesas.Itens[i].Elegibilidade.UtilizaTipoLiberacao)
                                {
                                    // historicosFinanceiros is created anew for each policy item,
                                    // so it is empty here and the releases are always scanned.
                                    if (liberacaoLiquidadaAnterior == 0 || liberacaoLiquidadaAnterior != regraPoliticaDespesa.Item)
                                    {
                                        historicosFinanceiros.Clear();
                                    }

                                    if (historicosFinanceiros.Count == 0)
                                    {
                                        // Collects every release whose document type equals the
                                        // type the item is eligible for.
                                        for (int j = 0; j < pLiberacoes.Count; j++)
                                        {
                                            if (pPoliticaDespesas.Itens[i].Elegibilidade.Liberacao == pLiberacoes[j].HistoricoFinanceiro.TipoDocumento)
                                            {
                                                historicosFinanceiros.Add(pLiberacoes[j].HistoricoFinanceiro);
                                            }
                                        }

                                        // A zero fixed calculator is added whether or not any
                                        // release matched. The collected releases only affect the
                                        // list itself.
                                        despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));

                                        if (historicosFinanceiros.Count > 0)
                                        {
                                            historicosFinanceiros.RemoveAt(0);
                                        }

                                        // Records this item number so that the next LibDocumento
                                        // item with the same number can be compared against it.
                                        liberacaoLiquidadaAnterior = regraPoliticaDespesa.Item;
                                    }
                                    else
                                    {
                                        despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                                    }
                                }

                                break;
                            // PassagemBacen, PassagemBacenFundo, SegurosPararelo and
                            // Trib_Especificos_Subsidio each add a fixed calculator of zero.
                            case JDEnum.TipoCalculoDespesa.PassagemBacen:
                                despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.PassagemBacenFundo:
                                despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.SegurosPararelo:
                                despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Trib_Especificos_Subsidio:
                                despesa.addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                                break;
                            // The item value is multiplied by the count pQtdBemFin. For example, a
                            // value of 150 with 2 items gives 300 for the calculator.
                            case JDEnum.TipoCalculoDespesa.Financiamento_Direto:
                                despesa.addCalcDesp(new FixedValueTimesFixedCountCalculator(pPoliticaDespesas.Itens[i].Valor, pQtdBemFin, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Percentual_Sobre_VlrSol:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.RequestedValue, regraPoliticaDespesa));
                                break;
                            case JDEnum.TipoCalculoDespesa.Percentual_Sobre_VlrBruto:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.VlrBruto, regraPoliticaDespesa));
                                break;

                            // This type is set up here as a plain percentage of the requested
                            // value. ConfigurarDespesaTC adds nothing for it.
                            case JDEnum.TipoCalculoDespesa.Percentual_Sobre_VlrSol_Ou_Percentual_Sobre_Tac:
                                despesa.addCalcDesp(new CalcValorPercentualSobre(pPoliticaDespesas.Itens[i].Valor, CalcUtil.ComponentesCalc.RequestedValue, regraPoliticaDespesa));
                                break;

                            // Any calculation type not listed reports error 90500089, with the
                            // numeric type as its argument.
                            default:
                                ErroAut.GerarErroAut(90500089, new string[] { ((int)pPoliticaDespesas.Itens[i].TipoCalculo).ToString() });
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the expenses from the input for a recalculation that checks the TC charge. It
        /// records in the instance fields which TC expense changed or was added and how much is to
        /// be returned. At most one TC-type input expense gets TC handling.
        /// </summary>
        protected void ParametrizarDespesasRecalculoValidacaoTC(PoliticaDespesa pPoliticaDespesas, Produto pProduto, TabelaFinanciamento pTabelaFinanciamento, DespesasBase pDespesas, ParametrosRegraTac pParamTacRegra)
        {
            // The three TC fields are reset here and nowhere else, so PreencheResultado reports
            // values only from the latest call of this method.
            indiceDespesaTCAlterada = -1;
            indiceDespesaTCIncluida = -1;
            valorTCASerDevolvido = 0;
            int indiceDespesaTC = -1;


            // Finds the first policy item of a TC type. indiceDespesaTC stays -1 if the policy has
            // none.
            for (int indiceTipoDespesaTC = 0; indiceTipoDespesaTC < pPoliticaDespesas.Itens.Count; indiceTipoDespesaTC++)
            {
                if (VerificaTipoDespesaTC(pPoliticaDespesas.Itens[indiceTipoDespesaTC].TipoCalculo))
                {
                    indiceDespesaTC = indiceTipoDespesaTC;
                    break;
                }
            }
            // Set to the position of the first TC-type input expense once it is handled. Later
            // TC-type inputs go through the plain fixed-value branch.
            int ApenasUmaCobrancaTC = -1;

            for (int i = 0; i < pDespesas.Count; i++)
            {
                RegraPoliticaDespesa regraPoliticaDespesa = new RegraPoliticaDespesa();

                // Each input expense is added with its own debit and financing flags before its
                // calculator is chosen.
                objCalcOper.Despesa.Add(new Despesa(objCalcOper, pDespesas[i].Debita ? Debita.Sim : Debita.Nao, pDespesas[i].Financia ? Financia.Sim : Financia.Nao));
                int indice = objCalcOper.Despesa.Count - 1;


                // Only the first TC-type input expense gets into this branch. All others, and all
                // non-TC expenses, keep their input value as a fixed charge.
                if (VerificaTipoDespesaTC(pDespesas[i].TipoCalculo) && ApenasUmaCobrancaTC == -1)
                {

                    if (indiceDespesaTC >= 0)
                    {
                        if (!ValidarCobrancaDespesa(pDespesas[i].TipoCalculo))
                        {
                            // A positive TC value is remembered as the amount to return, and this
                            // expense's position as the changed one. The expense is then charged
                            // zero. A zero input value leaves both fields unchanged.
                            if (pDespesas[i].Valor > 0)
                            {
                                indiceDespesaTCAlterada = indice;
                                valorTCASerDevolvido = pDespesas[i].Valor;
                            }
                            objCalcOper.Despesa[indice].addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                        }
                        else
                        {
                            if (pDespesas[i].Valor > 0)
                            {
                                objCalcOper.Despesa[indice].addCalcDesp(new CalcValorFixo(pDespesas[i].Valor, regraPoliticaDespesa));
                            }
                            else
                            {
                                indiceDespesaTCAlterada = indice;

                                regraPoliticaDespesa.Codigo = pPoliticaDespesas.Codigo;
                                regraPoliticaDespesa.Tipo = pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.Codigo;
                                regraPoliticaDespesa.Descricao = pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.Descricao;
                                regraPoliticaDespesa.Item = pPoliticaDespesas.Itens[indiceDespesaTC].Item;
                                regraPoliticaDespesa.Grupo = Convert.ToInt32(JDEnum.ConverterTipoGrupoDespesa(pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.GrupoDespesa));
                                regraPoliticaDespesa.ItemControle = pPoliticaDespesas.Itens[indiceDespesaTC].Controle;
                                regraPoliticaDespesa.ValorMinimo = pPoliticaDespesas.Itens[indiceDespesaTC].ValorMinimo;
                                regraPoliticaDespesa.ValorMaximo = pPoliticaDespesas.Itens[indiceDespesaTC].ValorMaximo;
                                regraPoliticaDespesa.LimitadoA = CalcUtil.ComponentesCalc.RequestedValue;
                                regraPoliticaDespesa.ValorLimitadoInicial = pPoliticaDespesas.Itens[indiceDespesaTC].ValorLimitadoInicial;
                                regraPoliticaDespesa.ValorLimitadoFinal = pPoliticaDespesas.Itens[indiceDespesaTC].ValorLimitadoFinal;
                                regraPoliticaDespesa.TipoCalculo = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo);
                                regraPoliticaDespesa.TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo);
                                regraPoliticaDespesa.Exibe = (int)pPoliticaDespesas.Itens[indiceDespesaTC].Exibe;
                                regraPoliticaDespesa.AlteraDespesa = (char)pPoliticaDespesas.Itens[indiceDespesaTC].AlteraDespesa;
                                regraPoliticaDespesa.PermiteIsentar = pPoliticaDespesas.Itens[indiceDespesaTC].PermiteIsentar;
                                regraPoliticaDespesa.TipoIntervaloCobranca = (int)pPoliticaDespesas.Itens[indiceDespesaTC].TipoIntervaloCobranca;

                                ConfigurarDespesaTC(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo, pProduto, pTabelaFinanciamento, regraPoliticaDespesa, pParamTacRegra, objCalcOper.Despesa[indice], pPoliticaDespesas.Itens[indiceDespesaTC]);
                            }
                        }
                    }
                    else
                    {
                        // The policy has no TC item, so the input TC charge cannot stand. A
                        // positive value is recorded for return and the expense is charged zero.
                        // For example, inputs TAC 50, fee 10, TAC 30 give charges 0, 10, 30 and an
                        // amount to return of 50.
                        if (pDespesas[i].Valor > 0)
                        {
                            indiceDespesaTCAlterada = indice;
                            valorTCASerDevolvido = pDespesas[i].Valor;
                        }
                        objCalcOper.Despesa[indice].addCalcDesp(new CalcValorFixo(0, regraPoliticaDespesa));
                    }
                    ApenasUmaCobrancaTC = i;
                }
                else
                {
                    objCalcOper.Despesa[indice].addCalcDesp(new CalcValorFixo(pDespesas[i].Valor, regraPoliticaDespesa));
                }


                // Identifying fields come from the input expense for every entry, after its
                // calculator is attached. This holds for the TC expense too, whatever rule was
                // used to build its calculator.
                objCalcOper.Despesa[indice].RegraPolitica.Codigo = pDespesas[i].Codigo;
                objCalcOper.Despesa[indice].RegraPolitica.Item = pDespesas[i].Item;
                objCalcOper.Despesa[indice].RegraPolitica.Grupo = pDespesas[i].Grupo;
                objCalcOper.Despesa[indice].RegraPolitica.ItemControle = pDespesas[i].ItemControle;
                objCalcOper.Despesa[indice].RegraPolitica.Tipo = pDespesas[i].TipoDespesa.Codigo;
                objCalcOper.Despesa[indice].RegraPolitica.TipoCalculo = JDEnum.ConverterTipoCalculo(pDespesas[i].TipoCalculo);
                objCalcOper.Despesa[indice].RegraPolitica.TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pDespesas[i].TipoCalculoOriginal);
                objCalcOper.Despesa[indice].RegraPolitica.TipoIntervaloCobranca = (int)pDespesas[i].TipoIntervaloCobranca;
            }
            // The policy has a TC item, but no input expense was of a TC type, so a new TC expense
            // is appended. It uses the policy item's flags and a rule built from that item. Its
            // position is stored as the included TC expense.
            if (indiceDespesaTC >= 0 && ApenasUmaCobrancaTC == -1)
            {
                objCalcOper.Despesa.Add(new Despesa(objCalcOper, pPoliticaDespesas.Itens[indiceDespesaTC].Debita ? Debita.Sim : Debita.Nao, pPoliticaDespesas.Itens[indiceDespesaTC].Financia ? Financia.Sim : Financia.Nao));
                int indice = objCalcOper.Despesa.Count - 1;

                ConfigurarDespesaTC(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo, pProduto, pTabelaFinanciamento, new RegraPoliticaDespesa
                { Codigo = pPoliticaDespesas.Codigo,
                    Tipo = pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.Codigo,
                    Descricao = pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.Descricao,
                    Item = pPoliticaDespesas.Itens[indiceDespesaTC].Item,
                    Grupo = Convert.ToInt32(JDEnum.ConverterTipoGrupoDespesa(pPoliticaDespesas.Itens[indiceDespesaTC].TipoDespesa.GrupoDespesa)),
                    ItemControle = pPoliticaDespesas.Itens[indiceDespesaTC].Controle,
                    ValorMinimo = pPoliticaDespesas.Itens[indiceDespesaTC].ValorMinimo,
                    ValorMaximo = pPoliticaDespesas.Itens[indiceDespesaTC].ValorMaximo,
                    LimitadoA = CalcUtil.ComponentesCalc.RequestedValue,
                    ValorLimitadoInicial = pPoliticaDespesas.Itens[indiceDespesaTC].ValorLimitadoInicial,
                    ValorLimitadoFinal = pPoliticaDespesas.Itens[indiceDespesaTC].ValorLimitadoFinal,
                    TipoCalculo = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo),
                    TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pPoliticaDespesas.Itens[indiceDespesaTC].TipoCalculo),
                    Exibe = (int)pPoliticaDespesas.Itens[indiceDespesaTC].Exibe,
                    AlteraDespesa = (char)pPoliticaDespesas.Itens[indiceDespesaTC].AlteraDespesa,
                    PermiteIsentar = pPoliticaDespesas.Itens[indiceDespesaTC].PermiteIsentar,
                    TipoIntervaloCobranca = (int)pPoliticaDespesas.Itens[indiceDespesaTC].TipoIntervaloCobranca
                }, pParamTacRegra, objCalcOper.Despesa[indice], pPoliticaDespesas.Itens[indiceDespesaTC]);

                indiceDespesaTCIncluida = indice;
            }
        }

        /// <summary>
        /// Attaches the calculators for one TC-type expense. The kind of calculator, fixed or
        /// percentage, and its limits come from the product's TAC type, the financing table, the
        /// policy item or the TAC rule list. Isento, ValorFixo,
        /// Percentual_Sobre_VlrSol_Ou_Percentual_Sobre_Tac and any type not listed add nothing.
        /// </summary>
        protected void ConfigurarDespesaTC(JDEnum.TipoCalculoDespesa pTipoCalculoDespesa, Produto pProduto, TabelaFinanciamento pTabelaFinanciamento, RegraPoliticaDespesa pRegraPoliticaDespesa, ParametrosRegraTac pParamTacRegra, IDespesa objDespesa, ItemPoliticaDespesa pItemPoliticaDespesa)
        {
            switch (pTipoCalculoDespesa)
            {
                case JDEnum.TipoCalculoDespesa.Isento:
                    break;
                case JDEnum.TipoCalculoDespesa.ValorFixo:
                    break;
                case JDEnum.TipoCalculoDespesa.ConformeRegraTAC:
                    // ConformeRegraTAC starts with a fixed charge of zero.
                    objDespesa.addCalcDesp(new CalcValorFixo(0, pRegraPoliticaDespesa));
                    break;
                case JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentual:
                    // For ConformeRegraTACPorcentual the product's TipoTAC picks the method. A
                    // TipoTAC not covered by these branches adds no calculator.
                    if (pProduto.Condicoes.TipoTAC == TiposTAC.ValorInformado_tpPessoaDif)
                    {
                        objDespesa.addCalcDesp(new CalcValorFixo(pProduto.Condicoes.ValorTAC, pRegraPoliticaDespesa));
                    }
                    else if (pProduto.Condicoes.TipoTAC == TiposTAC.Percentual_tpPessoaDif)
                    {
                        // The rate is rebased so the charge is a share of an amount that already
                        // includes it. ValorTAC 5 gives 5 / 105 * 100 ≈ 4.7619 percent of the
                        // requested value.
                        objDespesa.addCalcDesp(new CalcValorPercentualSobre(pProduto.Condicoes.ValorTAC / (100 + pProduto.Condicoes.ValorTAC) * 100, CalcUtil.ComponentesCalc.RequestedValue, pRegraPoliticaDespesa));
                    }
                    else if (pProduto.Condicoes.TipoTAC == TiposTAC.Percentual_Financiamento)
                    {
                        objDespesa.addCalcDesp(new CalcValorPercentualSobre(pProduto.Condicoes.ValorTAC, CalcUtil.ComponentesCalc.RequestedValue, pRegraPoliticaDespesa));
                    }
                    else if (pProduto.Condicoes.TipoTAC == TiposTAC.FaixaDeValor_tpPessoaDif_Fixo)
                    {
                        objDespesa.addCalcDesp(new CalcValorFixo(pTabelaFinanciamento.ValorTAC, pRegraPoliticaDespesa));
                    }
                    else if (pProduto.Condicoes.TipoTAC == TiposTAC.FaixaDeValor_tpPessoaDif_ValorPercentual)
                    {
                        // Lower bound of the current band. It is 0 for the first band and 0.01
                        // above the previous band's ceiling after that.
                        double valorFaixaAnterior = 0;

                        // Adds one range-limited calculator per band, each tied to the requested
                        // value. With ceilings 1000 and 5000, band 0 covers 0 to 1000 and band 1
                        // covers 1000.01 to 5000. A band whose type is neither Valor nor
                        // Porcentagem adds nothing.
                        for (int i = 0; i < pProduto.Condicoes.FaixaValores.Count; i++)
                        {
                            if (i > 0)
                            {
                                valorFaixaAnterior = pProduto.Condicoes.FaixaValores[i - 1].ValorFaixa + 0.01;
                            }

                            if (pProduto.Condicoes.FaixaValores[i].Tipo == TiposValorPercentual.Valor)
                            {
                                objDespesa.addCalcDesp(new CalcValorFixoLimitadoA(pProduto.Condicoes.FaixaValores[i].ValorTAC, CalcUtil.ComponentesCalc.RequestedValue, valorFaixaAnterior, pProduto.Condicoes.FaixaValores[i].ValorFaixa, pRegraPoliticaDespesa));
                            }
                            else if (pProduto.Condicoes.FaixaValores[i].Tipo == TiposValorPercentual.Porcentagem)
                            {
                                objDespesa.addCalcDesp(new CalcValorPercentualSobreLimitadoA(pProduto.Condicoes.FaixaValores[i].ValorTAC, CalcUtil.ComponentesCalc.RequestedValue, CalcUtil.ComponentesCalc.RequestedValue, valorFaixaAnterior, pProduto.Condicoes.FaixaValores[i].ValorFaixa, pRegraPoliticaDespesa));
                            }
                        }
                    }
                    break;
                case JDEnum.TipoCalculoDespesa.ConformeRegraTACValor:
                    if (pParamTacRegra == null)
                    {
                        ErroAut.GerarErroAut(90500435, new string[] { JDEnum.TipoCalculoDespesa.ConformeRegraTACValor.ToString() });
                    }
                    
                    // Each TAC rule adds one calculator limited to its requested-value range. A
                    // positive minimum or maximum overwrites the shared rule's limit, so the last
                    // rule with a positive value sets it. For example, maxima 0, 80, 120 leave
                    // ValorMaximo at 120.
                    for (int i = 0; i < pParamTacRegra.Count; i++)
                    {
                        if (pParamTacRegra[i].ValorTacMin > 0)
                        {
                            pRegraPoliticaDespesa.ValorMinimo = pParamTacRegra[i].ValorTacMin;
                        }
                        if (pParamTacRegra[i].ValorTacMax > 0)
                        {
                            pRegraPoliticaDespesa.ValorMaximo = pParamTacRegra[i].ValorTacMax;
                        }

                        if (pParamTacRegra[i].Tipo == TiposTac.Valor)
                        {
                            objDespesa.addCalcDesp(new CalcValorFixoLimitadoA(pParamTacRegra[i].ValorTac, CalcUtil.ComponentesCalc.RequestedValue, pParamTacRegra[i].ValorSolicitadoInicial, pParamTacRegra[i].ValorSolicitadoFinal, pRegraPoliticaDespesa));
                        }
                        else if (pParamTacRegra[i].Tipo == TiposTac.Percentual)
                        {
                            objDespesa.addCalcDesp(new CalcValorPercentualSobreLimitadoA(pParamTacRegra[i].ValorTac, CalcUtil.ComponentesCalc.RequestedValue, CalcUtil.ComponentesCalc.RequestedValue, pParamTacRegra[i].ValorSolicitadoInicial, pParamTacRegra[i].ValorSolicitadoFinal, pRegraPoliticaDespesa));
                        }
                        else if (pParamTacRegra[i].Tipo == TiposTac.Digitado)
                        {
                            objDespesa.addCalcDesp(new CalcValorFixoLimitadoA(0, CalcUtil.ComponentesCalc.RequestedValue, pParamTacRegra[i].ValorSolicitadoInicial, pParamTacRegra[i].ValorSolicitadoFinal, pRegraPoliticaDespesa));
                        }
                    }

                    break;
                case JDEnum.TipoCalculoDespesa.ConformeRegraTACValorCCBAdmin:
                    // The CCB admin value comes from the policy item and is limited to the rule's
                    // requested-value range.
                    objDespesa.addCalcDesp(new CalcValorFixoLimitadoA(pItemPoliticaDespesa.Valor, CalcUtil.ComponentesCalc.RequestedValue, pRegraPoliticaDespesa.ValorLimitadoInicial, pRegraPoliticaDespesa.ValorLimitadoFinal, pRegraPoliticaDespesa));
                    break;
                case JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentualCCBAdmin:
                    // The CCB admin percentage is taken from the policy item and applied to
                    // OptionalCharge, not to the requested value.
                    objDespesa.addCalcDesp(new CalcValorPercentualSobre(pItemPoliticaDespesa.Valor, CalcUtil.ComponentesCalc.OptionalCharge, pRegraPoliticaDespesa));
                    break;
                case JDEnum.TipoCalculoDespesa.Percentual_Sobre_VlrSol_Ou_Percentual_Sobre_Tac:
                    {
                        break;
                    }
            }

        }

        /// <summary>
        /// True exactly when the type is not one of the five TC types. Callers use it to decide
        /// whether an expense may be charged as given.
        /// </summary>
        protected bool ValidarCobrancaDespesa(JDEnum.TipoCalculoDespesa pTipoDespesa)
        {
            if (VerificaTipoDespesaTC(pTipoDespesa))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The five types treated as TC. The TC group in ParametrizarDespesas and the TC cases of
        /// ConfigurarDespesaTC use the same set.
        /// </summary>
        protected bool VerificaTipoDespesaTC(JDEnum.TipoCalculoDespesa pTipoDespesa)
        {
            if (pTipoDespesa == JDEnum.TipoCalculoDespesa.ConformeRegraTAC ||
                pTipoDespesa == JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentual ||
                pTipoDespesa == JDEnum.TipoCalculoDespesa.ConformeRegraTACValor ||
                pTipoDespesa == JDEnum.TipoCalculoDespesa.ConformeRegraTACValorCCBAdmin ||
                pTipoDespesa == JDEnum.TipoCalculoDespesa.ConformeRegraTACPorcentualCCBAdmin)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Computes the price factor, the installment per unit of principal, by running a full
        /// calculation on a notional principal. The first pass is IOC-exempt. A second pass runs
        /// only when embedded IOC is asked for, and it also writes the apportionment rate to
        /// pTaxaAp. In every other case pTaxaAp is left untouched.
        /// </summary>
        protected static double CalcularFatorPrice(ClBaseClcJr pBaseCalcJuros, int pQtdeParcelas, int pCarencia, int pPerPeriod, DateTime pDataBase, double pTaxaClcAm, RegParamVcto pParamVcto, DespesaIOC pIOC, int pNumeroDecimais, bool pEmbutIOC, ref double pTaxaAp)
        {
            CalculoOperacao calcOpe = new CalculoOperacao();

            // Due dates are spaced on 30-day periods, pPerPeriod periods apart. The first due date
            // is the base date plus pCarencia days.
            calcOpe.ParamVcto.TpVctos = RegParamVcto.ClVcto.C_Vari1Vcto;
            calcOpe.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_30Dias;
            calcOpe.ParamVcto.PerPeriod = pPerPeriod;

            calcOpe.DtBase = pDataBase;
            calcOpe.QtdParc = pQtdeParcelas;
            calcOpe.Dt1Vcto = calcOpe.DtBase.AddDays(pCarencia);

            DateTime dt1Vcto = calcOpe.Dt1Vcto;

            DateTime[] dtVcto = new DateTime[calcOpe.QtdParc];

            // Fills dtVcto with QtdParc due dates from the base date and the due-date settings.
            // The first due date is passed by ref.
            Datas.Dt_ClcVctos(calcOpe.DtBase, calcOpe.ParamVcto, calcOpe.QtdParc, ref dt1Vcto, ref dtVcto);
            calcOpe.VtDtVcto = dtVcto;

            // The first pass is IOC-exempt, so its factor reflects interest only.
            calcOpe.IOC.TpIoc = ClIoc.IocIsento;
            calcOpe.TpCalculo.TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
            calcOpe.TpCalculo.TpClcLib = ClLiberado.C_ProprioLiberado;
            calcOpe.TpCalculo.TpClcParc = ClParcela.TxFixa_ClcIRR;
            calcOpe.TpCalculo.TpVlrPr = ClTpValor.C_PrincipalOp;
            calcOpe.TpCalculo.TpClcTaxa = ClTaxa.C_ClcIRR;
            calcOpe.TpCalculo.TpMeta = ClVlrMeta.C_MtParcela;
            calcOpe.TpCalculo.OrdemClc = "TOPRJILB";


            // A notional principal of 1e7. Dividing the resulting installment by the same amount
            // gives the factor. An installment of 1,250,000 gives 0.125.
            calcOpe.VlrSol = 1e7;
            calcOpe.TxJurosCL = pTaxaClcAm;
            calcOpe.TpJr = new Juros()
            {
                BaseClc = pBaseCalcJuros,
                FmJuros = ClFmJuros.C_PorDentro,
                TpPer = ClPerJr.C_JrMensal,
                TpSC = TpJrSC.C_Simples
            };
            calcOpe.Calcular();
            double fatorCoeficiente = calcOpe.VlrParc / 1e7;

            // Returns the plain factor when the IOC is not financed or embedding is not asked for.
            // It is rounded only when pNumeroDecimais is positive.
            if (calcOpe.IOC.Financiar == Financia.Nao || pEmbutIOC == false)
            {
                if (pNumeroDecimais > 0)
                {
                    fatorCoeficiente = Matemati.L_Round(fatorCoeficiente, pNumeroDecimais);
                }

                return fatorCoeficiente;
            }
            else
            {
                CalculoOperacao calcOpe2 = new CalculoOperacao();
                calcOpe2.ParamVcto = pParamVcto;
                calcOpe2.ParamVcto.PerPeriod = 1;

                // The period spacing becomes a period type with a step of 1: 2 is bimonthly, 3
                // quarterly, 6 semiannual and 12 annual. Any other value keeps the TpPer that came
                // with pParamVcto.
                switch (pPerPeriod)
                {
                    case 2:
                        calcOpe2.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_Bimestral;
                        break;
                    case 3:
                        calcOpe2.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_Trimestral;
                        break;
                    case 6:
                        calcOpe2.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_Semestral;
                        break;
                    case 12:
                        calcOpe2.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_Anual;
                        break;
                }

                // TAC and CPMF are neither financed nor debited in the second pass, so only the
                // caller's IOC settings change the installment.
                calcOpe2.TAC.Financiar = Financia.Nao;
                calcOpe2.TAC.Debitar = Debita.Nao;

                //Desenquadramento CPMF
                calcOpe2.CPMF.Financiar = Financia.Nao;
                calcOpe2.CPMF.Debitar = Debita.Nao;



                calcOpe2.DtBase = pDataBase;
                calcOpe2.QtdParc = pQtdeParcelas;
                // calcOpe.DtBase equals pDataBase, so both passes start their due dates on the
                // same day.
                calcOpe2.Dt1Vcto = calcOpe.DtBase.AddDays(pCarencia);

                DateTime dt1Vcto2 = calcOpe2.Dt1Vcto;

                DateTime[] dtVcto2 = new DateTime[calcOpe2.QtdParc];

                Datas.Dt_ClcVctos(calcOpe2.DtBase, calcOpe2.ParamVcto, calcOpe2.QtdParc, ref dt1Vcto2, ref dtVcto2);
                calcOpe2.VtDtVcto = dtVcto2;


                calcOpe2.TpCalculo.TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
                calcOpe2.TpCalculo.TpClcLib = ClLiberado.C_ProprioLiberado;
                calcOpe2.TpCalculo.TpClcParc = ClParcela.FatorPricePreDef;
                calcOpe2.TpCalculo.TpVlrPr = ClTpValor.C_PrincipalOp;
                calcOpe2.TpCalculo.TpClcTaxa = ClTaxa.C_ClcIRR;
                calcOpe2.TpCalculo.TpMeta = ClVlrMeta.C_MtParcela;
                calcOpe2.TpCalculo.OrdemClc = "TOPRJILB";

                calcOpe2.VlrSol = 1e7;
                // FatorPricePreDef makes the second pass use the first pass's factor as a fixed
                // input instead of solving for it.
                calcOpe2.Price.price = fatorCoeficiente;

                calcOpe2.IOC.ParamIoc = pIOC.ParamIoc;
                calcOpe2.IOC.TpFJ = pIOC.TpFJ;
                calcOpe2.IOC.TpIoc = pIOC.TpIoc;
                calcOpe2.IOC.Debitar = pIOC.Debitar;
                calcOpe2.IOC.Financiar = pIOC.Financiar;
                calcOpe2.IOC.DtBaseOrig = pIOC.DtBaseOrig;


                calcOpe2.TpJr = new Juros()
                {
                    BaseClc = pBaseCalcJuros,
                    FmJuros = ClFmJuros.C_PorDentro,
                    TpPer = ClPerJr.C_JrMensal,
                    TpSC = TpJrSC.C_Simples
                };
                calcOpe2.Calcular();

                // The apportionment rate and the IOC-inclusive factor both come from the second
                // pass.
                pTaxaAp = calcOpe2.TxJurosAP;
                fatorCoeficiente = calcOpe2.VlrParc / 1e7;

                if (pNumeroDecimais > 0)
                {
                    fatorCoeficiente = Matemati.L_Round(fatorCoeficiente, pNumeroDecimais);
                }

                return fatorCoeficiente;
            }
        }

        /// <summary>
        /// Sets day base 360, interest por dentro and simple interest on objCalcOper. The interest
        /// period type is left as it was.
        /// </summary>
        protected void ParametrizarTipoJuros()
        {
            objCalcOper.TpJr.BaseClc = ClBaseClcJr.C_360;
            objCalcOper.TpJr.FmJuros = ClFmJuros.C_PorDentro;
            objCalcOper.TpJr.TpSC = TpJrSC.C_Simples;
            
        }

        /// <summary>
        /// Builds a new Juros from the given settings. objCalcOper is not changed.
        /// </summary>
        protected Juros ParametrizarTipoJuros(ClBaseClcJr pBaseClc, ClFmJuros pFmJuros, TpJrSC pTpSc, ClPerJr pPerJuros)
        {
            return new Juros() {BaseClc = pBaseClc, FmJuros = pFmJuros, TpSC = pTpSc, TpPer = pPerJuros };
        }

        /// <summary>
        /// Copies the policy item's financing and debit flags onto the expense. Unlike IOC, a
        /// financed expense is not forced to be debited.
        /// </summary>
        protected void ConfiguraFinanciaDebita(ItemPoliticaDespesa pItemPolitica, IDespesa pDespesa)
        {
            pDespesa.Financiar = pItemPolitica.Financia == false ? Financia.Nao : Financia.Sim;

            if (pItemPolitica.Debita)
            {
                pDespesa.Debitar = Debita.Sim;
            }
            else
            {
                pDespesa.Debitar = Debita.Nao;
            }
        }

        /// <summary>
        /// No table, policy or product is given. The result has no rebate rate and no
        /// commissioned-type lookup, and its installments get the NaoConsiderado receipt form.
        /// </summary>
        protected Simulacao PreencheResultado(CalculoOperacao pCalcOper, CondicoesFinanciamento pCondicoesFinanciamento)
        {
            return PreencheResultado(pCalcOper, pCondicoesFinanciamento, null, null);
        }

        /// <summary>
        /// No product is given, so every installment gets the NaoConsiderado receipt form.
        /// </summary>
        protected Simulacao PreencheResultado(CalculoOperacao pCalcOper, CondicoesFinanciamento pCondicoesFinanciamento, TabelaFinanciamento pTabelaFinanciamento, PoliticaDespesa pPoliticaDespesa)
        {
            return PreencheResultado(pCalcOper, pCondicoesFinanciamento, pTabelaFinanciamento, pPoliticaDespesa, null);
        }

        /// <summary>
        /// Builds a Simulacao from a calculated operation: rates per month and year, IOC, amounts
        /// and dates, then commissions, expenses, installments and original renegotiated
        /// operations. Commission and expense dates come from this.objCalcOper.DtBase, not from
        /// pCalcOper. The TC fields come from this instance.
        /// </summary>
        protected Simulacao PreencheResultado(CalculoOperacao pCalcOper, CondicoesFinanciamento pCondicoesFinanciamento, TabelaFinanciamento pTabelaFinanciamento, PoliticaDespesa pPoliticaDespesa, Produto pProduto)
        {
            Simulacao simulacao = new Simulacao();

            simulacao.DataBase = pCalcOper.DtBase;
            simulacao.QuantidadeParcelas = pCalcOper.QtdParc;
            simulacao.TaxaCliente = pCalcOper.TxJurosCL;
            simulacao.ValorFinanciado = pCalcOper.VlrSol;
            simulacao.ValorEntrada = pCondicoesFinanciamento.ValorEntrada;
            simulacao.ValorParcela = pCalcOper.VlrParc;

            simulacao.Taxa.Cl.Mes = pCalcOper.TxJurosCL;
            // The annual rate compounds the monthly rate over 365 / 30 ≈ 12.1667 periods on a
            // 365-day base, and over 12 periods on any other base.
            simulacao.Taxa.Cl.Ano = pCalcOper.TpJr.BaseClc == ClBaseClcJr.C_365 ? Matemati.L_Fin(pCalcOper.TxJurosCL, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 365 / 30.0) : Matemati.L_Fin(pCalcOper.TxJurosCL, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 12);

            simulacao.Taxa.Ap.Mes = pCalcOper.TxJurosAP;
            simulacao.TaxaTir = pCalcOper.TxJurosAP;
            // The apportionment rate is annualized on the same rule as the client rate: 365 / 30
            // periods on a 365-day interest base, 12 on any other.
            simulacao.Taxa.Ap.Ano = pCalcOper.TpJr.BaseClc == ClBaseClcJr.C_365 ? Matemati.L_Fin(pCalcOper.TxJurosAP, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 365 / 30.0) : Matemati.L_Fin(pCalcOper.TxJurosAP, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 12);
            
            simulacao.Taxa.Cet.Mes = pCalcOper.TxJurosCET;
            // The CET is annualized on its own base, BaseClcCET. Only C_360 uses 12 periods; every
            // other base uses 365 / 30 ≈ 12.1667.
            simulacao.Taxa.Cet.Ano = pCalcOper.BaseClcCET == ClBaseClcJr.C_360 ? Matemati.L_Fin(pCalcOper.TxJurosCET, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 12) : Matemati.L_Fin(pCalcOper.TxJurosCET, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 365 / 30.0);

            simulacao.Taxa.Nominal.Mes = pCalcOper.TxJurosNominal;
            // The nominal rate follows the interest base of TpJr, like the client and
            // apportionment rates.
            simulacao.Taxa.Nominal.Ano = pCalcOper.TpJr.BaseClc == ClBaseClcJr.C_365 ? Matemati.L_Fin(pCalcOper.TxJurosNominal, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 365 / 30.0) : Matemati.L_Fin(pCalcOper.TxJurosNominal, Matemati.TpRetFin.Ano, TpJrSC.C_Simples, Matemati.TpRetFin.Ano, 12);

            if (pTabelaFinanciamento != null)
            {
                // For rebate calculation types the rebate rates are copied from the table's client
                // rate, not computed from the operation.
                if (TiposCalculo.VerificaSeTipoCalcRebate(pTabelaFinanciamento.TipoCalculo))
                {
                    simulacao.Taxa.Rebate.Mes = pTabelaFinanciamento.TaxaCliente.Mes;
                    simulacao.Taxa.Rebate.Ano = pTabelaFinanciamento.TaxaCliente.Ano;
                }
            }

            simulacao.IOC.Valor = pCalcOper.IOC.ValorCalculado;
            simulacao.IOC.Financia = pCalcOper.IOC.Financiar == Financia.Sim;
            simulacao.IOC.Debita = pCalcOper.IOC.Debitar == Debita.Sim;
            simulacao.Vencimento1oData = pCalcOper.Dt1Vcto;
            simulacao.VencimentoUltimoData = pCalcOper.DtUVcto;
            simulacao.ValorPrincipal = pCalcOper.VlrOpcz;
            simulacao.ValorBruto = pCalcOper.VlrBruto;
            simulacao.ValorLiquido = pCalcOper.VlrLiq;
            simulacao.FatorPrice = pCalcOper.Price.price;
            simulacao.Vencimento1oTipo = pCondicoesFinanciamento.Vencimento1oTipo;
            simulacao.Periodicidade = pCondicoesFinanciamento.Periodicidade;
            simulacao.TaxaRetorno = pCondicoesFinanciamento.TaxaRetorno;
            // The grace period is derived from the base date and the first due date, with
            // R_3060ANIV passed through.
            simulacao.Carencia = Datas.Dt_ClcCarencia(pCalcOper.DtBase, pCalcOper.Dt1Vcto, false, R_3060ANIV);

            // One sequence number is shared by commissions and expenses. Two calculated
            // commissions and three expenses give commissions 1 and 2 and expenses 3, 4 and 5.
            int indice = 1;

            for (int i = 0; i < pCalcOper.Comissao.CountCalcDesp; i++)
            {
                // Only calculated commissions go into the result. A commission that was not
                // calculated uses no sequence number.
                if (((TpDspCms)pCalcOper.Comissao[i]).Calculado)
                {
                    IXTEREN.Calculos.DML.Comissao comissao = new DML.Comissao();
                    comissao.Codigo = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Codigo;
                    comissao.Grupo = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Grupo;
                    comissao.Item = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Item;
                    comissao.ItemControle = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.ItemControle;
                    comissao.Financia = ((TpDspCms)pCalcOper.Comissao[i]).Despesa.Financiar == Financia.Sim ? true : false;
                    comissao.Debita = ((TpDspCms)pCalcOper.Comissao[i]).Despesa.Debitar == Debita.Sim ? true : false;
                    comissao.Data = this.objCalcOper.DtBase;
                    comissao.Valor = ((TpDspCms)pCalcOper.Comissao[i]).ValorCalculado;
                    // Commissions always report the Isento calculation type. The real method is
                    // carried in TipoCalculoComissao, converted from the register's abbreviation.
                    comissao.TipoCalculo = JDEnum.TipoCalculoDespesa.Isento;
                    comissao.TipoCalculoOriginal = JDEnum.TipoCalculoDespesa.Isento;
                    comissao.Exibe = (JDEnum.TipoExibeDespesa)((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Exibe;
                    comissao.AlteraDespesa = (JDEnum.TipoAlteraDespesa)((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.AlteraDespesa;
                    comissao.ValorMinimo = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.ValorMinimo;
                    comissao.ValorMaximo = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.ValorMaximo;
                    comissao.BaseCalculo = ((TpDspCms)pCalcOper.Comissao[i]).VlrBase;
                    comissao.TipoCalculoComissao = JDEnum.ConverterTipoCalculoComissao(((TpDspCms)pCalcOper.Comissao[i]).RegDesp.SiglaTpClcCms);

                    comissao.CodigoBackoffice = ((TpDspCms)pCalcOper.Comissao[i]).RegDesp.CodigoBackOffice;
                    comissao.TipoDespesa.Codigo = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Tipo;
                    comissao.TipoDespesa.Descricao = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.Descricao;

                    comissao.CodigoComissao = ((TpDspCms)pCalcOper.Comissao[i]).RegDesp.CodCms;
                    comissao.CodigoComissionado = ((TpDspCms)pCalcOper.Comissao[i]).RegDesp.CodCom;
                    comissao.ControleComissao = ((TpDspCms)pCalcOper.Comissao[i]).RegDesp.CtrlCms;
                    comissao.ItemComissao = ((TpDspCms)pCalcOper.Comissao[i]).RegDesp.ItemCms;

                    comissao.Sequencia = indice;
                    comissao.Isentar = ((TpDspCms)pCalcOper.Comissao[i]).Despesa.Isentar;
                    comissao.PermiteIsentar = ((TpDspCms)pCalcOper.Comissao[i]).RegraPoliticaDespesa.PermiteIsentar;
                    indice++;

                    comissao.Valor = ((TpDspCms)pCalcOper.Comissao[i]).ValorCalculado;

                    simulacao.Comissoes.Add(comissao);
                }
            }

            // These values come from the last ParametrizarDespesasRecalculoValidacaoTC call on
            // this instance. Other calls do not reset them.
            simulacao.Despesas.IndiceDespesaTCAlterada = indiceDespesaTCAlterada;
            simulacao.Despesas.IndiceDespesaTCIncluida = indiceDespesaTCIncluida;
            simulacao.Despesas.ValorTCASerDevolvido = valorTCASerDevolvido;

            // Every expense is reported, including those with no calculator attached.
            for (int i = 0; i < pCalcOper.Despesa.Count; i++)
            {
                IXTEREN.Calculos.DML.Despesa despesaCalculada = new IXTEREN.Calculos.DML.Despesa();

                despesaCalculada.Codigo = pCalcOper.Despesa[i].RegraPolitica.Codigo;
                despesaCalculada.Grupo = pCalcOper.Despesa[i].RegraPolitica.Grupo;
                despesaCalculada.Item = pCalcOper.Despesa[i].RegraPolitica.Item;
                despesaCalculada.ItemControle = pCalcOper.Despesa[i].RegraPolitica.ItemControle;
                despesaCalculada.Financia = pCalcOper.Despesa[i].Financiar == Financia.Sim ? true : false;
                despesaCalculada.Debita = pCalcOper.Despesa[i].Debitar == Debita.Sim ? true : false;
                despesaCalculada.Data = objCalcOper.DtBase;
                despesaCalculada.Valor = pCalcOper.Despesa[i].ValorCalculado;
                despesaCalculada.TipoDespesa.Codigo = pCalcOper.Despesa[i].RegraPolitica.Tipo;
                despesaCalculada.TipoDespesa.Descricao = pCalcOper.Despesa[i].RegraPolitica.Descricao;

                despesaCalculada.TipoCalculo = JDEnum.ConverterTipoCalculo(pCalcOper.Despesa[i].RegraPolitica.TipoCalculo);
                despesaCalculada.TipoCalculoOriginal = JDEnum.ConverterTipoCalculo(pCalcOper.Despesa[i].RegraPolitica.TipoCalculoOriginal);

                despesaCalculada.TipoIntervaloCobranca = JDEnum.ConverterTipoIntervaloCobrancaDesp(pCalcOper.Despesa[i].RegraPolitica.TipoIntervaloCobranca);

                despesaCalculada.Exibe = (JDEnum.TipoExibeDespesa)pCalcOper.Despesa[i].RegraPolitica.Exibe;
                despesaCalculada.AlteraDespesa = (JDEnum.TipoAlteraDespesa)pCalcOper.Despesa[i].RegraPolitica.AlteraDespesa;
                despesaCalculada.ValorMinimo = pCalcOper.Despesa[i].RegraPolitica.ValorMinimo;
                despesaCalculada.ValorMaximo = pCalcOper.Despesa[i].RegraPolitica.ValorMaximo;

                // Continues the sequence after the last calculated commission.
                despesaCalculada.Sequencia = indice;

                despesaCalculada.Isentar = pCalcOper.Despesa[i].Isentar;
                despesaCalculada.PermiteIsentar = pCalcOper.Despesa[i].RegraPolitica.PermiteIsentar;


                // The commissioned type is looked up by item number only in a first calculation.
                // In a recalculation it keeps its default.
                if(pPoliticaDespesa != null && despesaCalculada.TipoCalculo == JDEnum.TipoCalculoDespesa.Tipo_Comissionado && pCondicoesFinanciamento.Recalculo == false)
                {
                    // Find returns the first policy item with the same item number. When no item
                    // matches, it returns null.
                    ItemPoliticaDespesa politicaDespesaAtual = pPoliticaDespesa.Itens.Find(x => x.Item == despesaCalculada.Item);
                    despesaCalculada.TipoComissionado = politicaDespesaAtual.TipoComissionado;
                }
                
                indice++;

                simulacao.Despesas.Add(despesaCalculada);
            }

            // For principal-final types each installment's period starts at the previous due date.
            // For every other type each period starts at the base date.
            bool temPrincipalFinal = pCalcOper.TpCalculo.TpClcParc == ClParcela.PrincipalFinal || pCalcOper.TpCalculo.TpClcParc == ClParcela.PrincipalFinalVariavel;

            // Builds one installment per position. The operation's IOC, due-date, principal,
            // interest and installment arrays must hold at least QtdParc entries. The days value
            // is the whole number of days from the base date to the due date.
            for (int i = 0; i < pCalcOper.QtdParc; i++)
            {
                // The first installment always starts its period at the base date. With
                // principal-final, installment 3 starts at installment 2's due date.
                simulacao.Parcelas.Add(new IXTEREN.Calculos.DML.Parcela(i + 1, pCalcOper.IOC.VtIoc[i], pCalcOper.VtDtVcto[i], pCalcOper.VtDtVcto[i].Subtract(pCalcOper.DtBase).Days, pCalcOper.VtVlrPrincParc[i], pCalcOper.VtVlrJurParc[i], pCalcOper.VtVlrParc[i], (temPrincipalFinal == false || i <= 0) ? pCalcOper.DtBase : pCalcOper.VtDtVcto[i - 1], pCalcOper.VtDtVcto[i], TipoParcela.Calculada, pProduto == null ? JDEnum.TiposFormaRecebimento.NaoConsiderado : pProduto.Recebimento.FormaRecebimento));

                // In leasing tables, an installment typed by the user keeps the Digitada type when
                // its number matches the same position in the entered flow. Installments past the
                // end of the entered flow stay Calculada.
                if (pTabelaFinanciamento != null && pTabelaFinanciamento.TipoCalculo == TipoCalculoTabFin.Leasing
                    && (pCondicoesFinanciamento.FluxoParcelas.Count > i)
                    && pCondicoesFinanciamento.FluxoParcelas[i] != null
                    && pCondicoesFinanciamento.FluxoParcelas[i].Numero == simulacao.Parcelas[i].Numero
                    && pCondicoesFinanciamento.FluxoParcelas[i].TipoDeParcela == TipoParcela.Digitada)
                {
                    simulacao.Parcelas[i].TipoDeParcela = TipoParcela.Digitada;
                }
            }

            // Copies each original operation of a renegotiation and its installments into new
            // result objects field by field.
            if (pCondicoesFinanciamento.OperacoesOriginaisRenegociacao.Count > 0)
            {
                for (int i = 0; i < pCondicoesFinanciamento.OperacoesOriginaisRenegociacao.Count; i++)
                {
                    OperacaoOriginalRenegociacao item = new OperacaoOriginalRenegociacao();
                    item.NumeroOperacao = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].NumeroOperacao;
                    item.Database = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Database;
                    item.QuantidadeParcelas = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].QuantidadeParcelas;
                    item.ValorIocComplementar365 = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].ValorIocComplementar365;
                    item.CodigoBackoffice = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].CodigoBackoffice;
                    item.CodigoInstalacao = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].CodigoInstalacao;
                    
                    for (int j = 0; j < pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Parcelas.Count; j++)
                    {
                        item.Parcelas.Add(new ParcelaOriginalRenegociacao { DataVencimento = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Parcelas[j].DataVencimento, NumeroParcela = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Parcelas[j].NumeroParcela, ValorParcela = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Parcelas[j].ValorParcela, ValorPrincipal = pCondicoesFinanciamento.OperacoesOriginaisRenegociacao[i].Parcelas[j].ValorPrincipal });     
                    }

                    simulacao.OperacoesOriginaisRenegociacao.Add(item);
                }
            }

            return simulacao;
        }

        /// <summary>
        /// Builds the monthly and annual default-interest rates from the product's mora type.
        /// Depending on that type they come from the apportionment rate, the contract rate and/or
        /// the informed rate. A mora type outside the four handled ones, with no simple/compound
        /// type set, reports error 90500242.
        /// </summary>
        protected TaxaMesAno CalcularTaxaJuroMora(ProdutoCondicoes pCondicoes, double pTaxaAPaa, double pTaxaCLaa)
        {
            if (pCondicoes.MoraTipoTaxa == TipoSimplesComposto.Nenhum &&
                (
                    pCondicoes.MoraTipo != TiposMoraProduto.TaxaJurosContratual &&
                    pCondicoes.MoraTipo != TiposMoraProduto.Isento &&
                    pCondicoes.MoraTipo != TiposMoraProduto.TaxaApropriacao_Mais_TaxaInformada &&
                    pCondicoes.MoraTipo != TiposMoraProduto.TaxaContrato_Mais_TaxaInformada
                )
            )
            {
                ErroAut.GerarErroAut(90500242);
            }

            TaxaMesAno mesAno = new TaxaMesAno();

            // Default calculation mode when MoraTipoTaxa is Nenhum.
            TpJrSC tpJurosClc = TpJrSC.C_Simples;

            if (pCondicoes.MoraTipoTaxa == TipoSimplesComposto.Simples)
            {
                tpJurosClc = TpJrSC.C_Composto;
            }
            else if (pCondicoes.MoraTipoTaxa == TipoSimplesComposto.Composto)
            {
                tpJurosClc = TpJrSC.C_Simples;
            }

            // The two "plus informed rate" types multiply the converted base rate by the converted
            // informed rate, then convert the product to annual and monthly values. They differ
            // only in the base rate, apportionment or contract.
            if (pCondicoes.MoraTipo == TiposMoraProduto.TaxaApropriacao_Mais_TaxaInformada)
            {
                double taxaJuroMoraMes = Matemati.L_Fin(pTaxaAPaa, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Mes, 1 / 12.0)
                    * Matemati.L_Fin(pCondicoes.MoraTaxaJurosAM, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Mes, 1 / 12.0);

                mesAno.Ano = Matemati.L_Fin(taxaJuroMoraMes, Matemati.TpRetFin.Mes, tpJurosClc, Matemati.TpRetFin.Ano, 12);
                mesAno.Mes = Matemati.L_Fin(taxaJuroMoraMes, Matemati.TpRetFin.Mes, tpJurosClc, Matemati.TpRetFin.Ano, 1);
            }
            else if (pCondicoes.MoraTipo == TiposMoraProduto.TaxaContrato_Mais_TaxaInformada)
            {
                double taxaJuroMoraMes = Matemati.L_Fin(pTaxaCLaa, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Mes, 1 / 12.0)
                    * Matemati.L_Fin(pCondicoes.MoraTaxaJurosAM, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Mes, 1 / 12.0);

                mesAno.Ano = Matemati.L_Fin(taxaJuroMoraMes, Matemati.TpRetFin.Mes, tpJurosClc, Matemati.TpRetFin.Ano, 12);
                mesAno.Mes = Matemati.L_Fin(taxaJuroMoraMes, Matemati.TpRetFin.Mes, tpJurosClc, Matemati.TpRetFin.Ano, 1);
            }
            else if (pCondicoes.MoraTipo == TiposMoraProduto.TaxaJurosContratual)
            {
                // The contractual type uses the client annual rate as is and derives the monthly
                // rate over 1/12 of a year.
                mesAno.Ano = pTaxaCLaa;
                mesAno.Mes = Matemati.L_Fin(pTaxaCLaa, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Ano, 1 / 12.0);
            }
            else
            {
                // All other mora types, Isento included, compound the informed rate over 12
                // periods for the year. The monthly value is derived back from that annual value.
                mesAno.Ano = Matemati.L_Fin(pCondicoes.MoraTaxaJurosAM, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Ano, 12);
                mesAno.Mes = Matemati.L_Fin(mesAno.Ano, Matemati.TpRetFin.Ano, tpJurosClc, Matemati.TpRetFin.Ano, 1 / 12.0);
            }

            return mesAno;
        }

        /// <summary>
        /// Uses the base date as the registration date. Since a date cannot be both after and on or
        /// before the reference date, the aliquot-date override in the full overload never applies
        /// from here.
        /// </summary>
        public Dictionary<int, double> CalcularIOCParcelas(IXTEREN.Calculos.DML.Parcelas pParcelas, TipoIOC pTipoIOC, TipoPessoa pTipoPessoa,
            DateTime pDatabase, double pValorPrincipal, double pTaxaCL,
            double pPrIsentoIoc, double pPrIsentoIocAdic, ClBaseClcJr pBaseCalcJuros)
        {
            return CalcularIOCParcelas(pParcelas, pTipoIOC, pTipoPessoa, pDatabase, pValorPrincipal, pTaxaCL, pPrIsentoIoc, pPrIsentoIocAdic, pDatabase, pBaseCalcJuros);
        }

        /// <summary>
        /// Computes IOC per installment for an existing installment list and returns it keyed by
        /// installment number. Nothing on objCalcOper is read or changed. An empty list returns an
        /// empty dictionary.
        /// </summary>
        public Dictionary<int, double> CalcularIOCParcelas(IXTEREN.Calculos.DML.Parcelas pParcelas, TipoIOC pTipoIOC, TipoPessoa pTipoPessoa,
            DateTime pDatabase, double pValorPrincipal, double pTaxaCL,
            double pPrIsentoIoc, double pPrIsentoIocAdic, DateTime pDataCadastro, ClBaseClcJr pBaseCalcJuros)
        {
            Dictionary<int, double> iocParcelas = new Dictionary<int, double>();

            //Se existe parcelas, entao calcular.
            if (pParcelas.Count > 0)
            {
                // The IOC type goes through ConverterTipoIOCFICalc, which has no mapping for
                // IocMeuCashCard. That type reaches the converter's error instead of being
                // calculated.
                CalculoIOC calcIOC = new CalculoIOC(this.ConverterTipoIOCFICalc(pTipoIOC));
                calcIOC.TpSist = ClSis.SisCDC;
                calcIOC.PrIsentoIoc = pPrIsentoIoc;
                calcIOC.PrIsentoIocAdic = pPrIsentoIocAdic;

                CalculoIOC.PmEmpr TpPmEmpr = CalculoIOC.PmEmpr.Normal;
                ParamIoc prIoc = new ParamIoc();
                int i;

                int numeroParcelas = pParcelas.Count;

                DateTime dtRefAliqIoc = new DateTime(2015, 01, 21);

                // The aliquot is looked up for the base date and stored for individuals or
                // companies. Any other person type reports error 90500064.
                if (pTipoPessoa == TipoPessoa.FISICA)
                {
                    calcIOC.TpFJ = CalculoIOC.ClFJ.Fisica;
                    prIoc.AliqF = CalculoIOC.ObterAlicotaIOC(CalculoIOC.ClFJ.Fisica, pDatabase, 0, "", ref TpPmEmpr, prIoc);
                }
                else if (pTipoPessoa == TipoPessoa.JURIDICA)
                {
                    calcIOC.TpFJ = CalculoIOC.ClFJ.Juridica;
                    prIoc.AliqJ = CalculoIOC.ObterAlicotaIOC(CalculoIOC.ClFJ.Juridica, pDatabase, 0, "", ref TpPmEmpr, prIoc);
                }
                else
                {
                    ErroAut.GerarErroAut(90500064);
                }
                // Takes the company-size class that the aliquot lookup wrote back through the ref
                // argument.
                calcIOC.PorteEmpresa = TpPmEmpr;

                // The IOC calculation uses annual interest periods with simple interest por dentro
                // on the given day base.
                Juros jurosCalculo = ParametrizarTipoJuros(pBaseCalcJuros, ClFmJuros.C_PorDentro, TpJrSC.C_Simples, ClPerJr.C_JrAnual);

                
                DateTime[] VtVctos = new DateTime[numeroParcelas];
                Array.Clear(VtVctos, 0, VtVctos.Length);
                double[] VtVlrParc = new double[numeroParcelas];
                Array.Clear(VtVlrParc, 0, VtVlrParc.Length);
                double[] VtVlrPrincParc = new double[numeroParcelas];
                Array.Clear(VtVlrPrincParc, 0, VtVlrPrincParc.Length);

                // Copies due dates, installment values and principal portions by position, so the
                // calculator sees installments in list order.
                for (i = 0; i < numeroParcelas; i++)
                {
                    VtVctos[i] = pParcelas[i].DataVencimento;
                    VtVlrParc[i] = pParcelas[i].ValorParcela;
                    VtVlrPrincParc[i] = pParcelas[i].PrincipalParcela;
                }

                // The registration date becomes the aliquot reference date only when the base date
                // is after the fixed reference date and the registration is on or before it.
                if (pDatabase > dtRefAliqIoc && pDataCadastro <= dtRefAliqIoc)
                {
                    calcIOC.DtRefAliqIoc = pDataCadastro;
                }

                calcIOC.Calcular(pDatabase, numeroParcelas, pValorPrincipal, pTaxaCL, jurosCalculo, VtVctos, VtVlrParc, VtVlrPrincParc);

                // Installment numbers are used as dictionary keys. A list with two installments of
                // the same number makes Dictionary.Add throw ArgumentException.
                for (i = 0; i < numeroParcelas; i++)
                {
                    iocParcelas.Add(pParcelas[i].Numero, calcIOC.VtIoc[i]);
                }
            }

            return iocParcelas;
        }

        /// <summary>
        /// Instance wrapper around the static converter, so subclasses can call it without naming
        /// the static method.
        /// </summary>
        protected ClIoc ConverterTipoIOCFICalc(TipoIOC pTipoIOC)
        {
            return ConverterTipoIOCFICalcStatic(pTipoIOC);
        }

        /// <summary>
        /// Maps IOC types to calculator types the same way the switch in ParametrizarIOC does,
        /// except that IocMeuCashCard is not accepted here. Every unlisted type reports error
        /// 90500044.
        /// </summary>
        protected static ClIoc ConverterTipoIOCFICalcStatic(TipoIOC pTipoIOC)
        {
            switch (pTipoIOC)
            {
                case TipoIOC.Isento:
                    return ClIoc.IocIsento;
                case TipoIOC.SaldoDevedor:
                    return ClIoc.Ioc2219SaldoDevedor;
                case TipoIOC.Regulamentar2219:
                    return ClIoc.Ioc2219;
                case TipoIOC.PeriodosRegulamentar2219:
                    return ClIoc.Ioc2219PeriodosRegul;
                case TipoIOC.SaldoDevedorOpcaoPrice:
                    return ClIoc.Ioc2219SaldoDevedorOpPrice;
                case TipoIOC.SaldoDevedorIncluindoJurosCarencia:
                    return ClIoc.Ioc2219SaldoDevedorIncluindoJurosCarencia;

                case TipoIOC.ValorFixo:

                    return ClIoc.IocValorFixo;
                default:
                    ErroAut.GerarErroAut(90500044);
                    break;
            }
            // Never reached: GerarErroAut always throws. This return only satisfies the compiler.
            return ClIoc.Ioc2219;
        }
    }
}
