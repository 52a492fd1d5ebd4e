/*
 * Builds a loan proposal simulation by configuring the inherited calculation engine objCalcOper
 * through a fixed sequence of parameterization steps, running it, and converting its state into a
 * Simulacao. CalcularInterno drives a loop that runs once, or twice when a maximum-rate commission
 * appears: the first pass records the original requested value, installment, releases and
 * commission, changes the goal, and replaces the engine so the second pass can rescale that
 * commission. For refinancing or renegotiation, a BoIOCCompl365 helper can recompute the IOC, and
 * the engine runs again with that value. After the loop, the installment count can be zeroed when
 * the rate falls outside the validity band, and the result receives a control rate and a
 * late-interest rate. The helpers change the engine, the caller's CondicoesFinanciamento and even
 * the Regra in place, so the order of calls matters.
 */
namespace IXTEREN.Calculos.BLL
{
    using System;
    using System.Collections.Generic;
    using IXTEREN.Clientes;
    using IXTEREN.Util;
    using IXTEREN.Util.VerificadorDeFaixas;
    using DML;

    /// <summary>
    /// Classe para cálculo da proposta de Empréstimo
    /// </summary>
    public class BoCalculoPropostaEmpr : BoCalculoProposta
    {
        /// <summary>
        /// Obtém ou define os parâmetros para cálculo da comissão de taxa máxima.
        /// </summary>
        /// <value>
        /// Os parâmetros para cálculo da comissão de taxa máxima.
        /// </value>
        public ParametrosTaxaControle ParametrosTaxaControle
        {
            // Returns the backing field as it is: null when never set, and CalcularTaxaControle
            // then returns an empty rate instead of computing one.
            get
            {
                if (this.parametrosTaxaControle == null)
                {
                    return null;
                }
                else
                {
                    return this.parametrosTaxaControle;
                }
            }

            set
            {
                // No validation is done here; a value whose Valores list is empty has the same
                // effect as null in CalcularTaxaControle.
                this.parametrosTaxaControle = value;
            }
        }

        /// <summary>
        /// Inicializa uma nova instância da classe <see cref="BoCalculoPropostaEmpr"/>.
        /// </summary>
        public BoCalculoPropostaEmpr() : base()
        {
            // The helper is created once per instance, so operations assigned to it in one call
            // stay on it for later calls on the same object.
            this.boIocCompl365 = new BoIOCCompl365();
        }

        /// <summary>
        /// Gets ou define objeto com informações para cálculo do IOF complementar.
        /// </summary>
        private BoIOCCompl365 boIocCompl365;

        /// <summary>
        /// Gets ou define os parâmetros para taxa máxima.
        /// </summary>
        /// <value>
        /// Os parâmetros para taxa máxima.
        /// </value>
        private ParametrosTaxaControle parametrosTaxaControle;

        /// <summary>
        /// Calcula proposta de Empréstimo.
        /// </summary>
        /// <param name="pValorMeta">Valor que será utilizado para calcular.</param>
        /// <param name="pProduto">Objeto com informações do produto.</param>
        /// <param name="pRegra">Regra.</param>
        /// <param name="pCliente">Objeto com informações do cliente.</param>
        /// <param name="pCondicoesFinanciamento">Condições de financiamento.</param>
        /// <param name="pPoliticaDespesas">Série de despesas e comissões que serão cobradas.</param>
        /// <param name="pLiberacoes">Liberações que serão realizadas.</param>
        /// <param name="pTipoCalculoTxCet">Tipo do cálculo da Taxa de Efetiva.</param>
        /// <param name="pBaseCalcJuros">Base para cálculo dos juros.</param>
        /// <returns>
        /// A simulação.
        /// </returns>
        public Simulacao Calcular(
            ValorMeta pValorMeta,
            Produto pProduto,
            Regra pRegra,
            Cliente pCliente,
            CondicoesFinanciamento pCondicoesFinanciamento,
            PoliticaDespesa pPoliticaDespesas,
            Liberacoes pLiberacoes,
            TiposCalculoTxCetAm pTipoCalculoTxCet,
            ClBaseClcJr pBaseCalcJuros)
        {
            // Pure delegation; every argument is forwarded unchanged to the private
            // implementation.
            return this.CalcularInterno(
                pValorMeta,
                pProduto,
                pRegra,
                pCliente,
                pCondicoesFinanciamento,
                pPoliticaDespesas,
                pLiberacoes,
                pTipoCalculoTxCet,
                pBaseCalcJuros);
        }

        /// <summary>
        /// Runs the parameterize-and-calculate pass once, or twice when a maximum-rate commission
        /// is found on the first pass, then post-processes the engine state into the returned
        /// simulation. It mutates pCondicoesFinanciamento (TaxaCliente, DataBase, ValorIOC,
        /// ValorParcela, VariacaoComissao) and can mutate pRegra, so callers see those changes
        /// after it returns.
        /// </summary>
        private Simulacao CalcularInterno(
            ValorMeta pValorMeta,
            Produto pProduto,
            Regra pRegra,
            Cliente pCliente,
            CondicoesFinanciamento pCondicoesFinanciamento,
            PoliticaDespesa pPoliticaDespesas,
            Liberacoes pLiberacoes,
            TiposCalculoTxCetAm pTipoCalculoTxCet,
            ClBaseClcJr pBaseCalcJuros)
        {
            // The product's person type is the default; whenever a client object is supplied, the
            // person type used for IOC is forced to F regardless of the product.
            var vTipoPessoa = pProduto.Condicoes.TipoPessoa;
            if (pCliente != null)
            {
                vTipoPessoa = IXTEREN.Util.DML.TipoPessoa.F;
            }

            // i is the 1-based pass counter and nLoop the last pass to run; nLoop becomes 2 only
            // on the first pass when a maximum-rate commission is present.
            Int32 i = 1;
            Int32 nLoop = 1;
            
            // All three must hold: the rule switch, a positive additional exempt IOC and a
            // positive IOC. For example, ValorIOC 50 with ValorIocIsentoAdicional 0 gives false.
            // The flag is later passed as pCalcPriceSemIOC to the calculation-form helpers.
            bool vCalcIocRenegRefin365 = pRegra.RefinReneg.FuncionamentoRotina.CalcIocRenegRefin365 && pCondicoesFinanciamento.ValorIocIsentoAdicional > 0 && pCondicoesFinanciamento.ValorIOC > 0;
            bool vCalcIocComplementar365RenegRefin = false;

            // Complementary IOC applies only to refinancing or renegotiation, with the rule switch
            // on and an IOF type other than Nenhum; the original operations are handed to the
            // helper once, before any pass.
            if ((pCondicoesFinanciamento.TipoRegraOperacao == TipoRegraOperacao.Refinancimento || pCondicoesFinanciamento.TipoRegraOperacao == TipoRegraOperacao.Renegociacao) && (pRegra.RefinReneg.FuncionamentoRotina.CalcIocComplementar365RenegRefin && pRegra.TaxaPrazos.Iof.Tipo != IXTEREN.Util.DML.TipoIOC.Nenhum))
            {
                this.boIocCompl365.AtribuirOperacoes(pCondicoesFinanciamento.OperacoesOriginaisRenegociacao);
                vCalcIocComplementar365RenegRefin = true;                
            }
            do
            {
                // Every pass re-parameterizes from scratch, which the second pass needs because it
                // works on a freshly created CalculoOperacao.
                this.ParametrizarCondicoesFinanciamento(pCondicoesFinanciamento);
                // The interest form is fixed to "por dentro", simple and monthly; only the base
                // comes from the caller.
                this.objCalcOper.TpJr = this.ParametrizarTipoJuros(
                    pBaseCalcJuros,
                    ClFmJuros.C_PorDentro,
                    IXTEREN.Util.TpJrSC.Simples,
                    ClPerJr.C_JrMensal);

                // IOC is set up from the values currently in the conditions; on the complementary
                // path it is set up again later with the recomputed ValorIOC.
                this.ParametrizarIOC(pRegra.TaxaPrazos.Iof, vTipoPessoa, pCondicoesFinanciamento.ValorIOC, pCondicoesFinanciamento.ValorIocIsento, pCondicoesFinanciamento.ValorIocIsentoAdicional);
                // Can fill TaxaCliente and DataBase in the conditions and switch the rule's
                // MetodoCalculo, so it must run before the price factor, which reads TaxaCliente.
                this.ParametrizarRegraFinanciamento(pValorMeta, pRegra, pCondicoesFinanciamento);
                this.ParametrizarCET(pTipoCalculoTxCet);
                // A new table is created for each pass and reused by the second expense setup
                // within the same pass.
                TabelaFinanciamento vTabela = new TabelaFinanciamento();
                this.ParametrizarDespesas(pPoliticaDespesas, pProduto, vTabela, pLiberacoes, pCondicoesFinanciamento.Despesas, pCliente, pRegra.Despesas.Tac, 0);                
                this.ParametrizarLiberacoes(pLiberacoes, pCondicoesFinanciamento.TipoRegraOperacao == TipoRegraOperacao.Refinancimento);
                
                // The flag is cleared only on the first pass, after the first expense setup. On
                // pass one it can only be true by the time of the end-of-pass check if a later
                // step sets it; on pass two the value from pass one is kept.
                if (i == 1)
                {
                    pCondicoesFinanciamento.VariacaoComissao.PossuiComissaoTaxaMaxima = false;
                }

                List<Int32> QtdPeriodos;

                // Due-date parameters replace the engine's ParamVcto before the price factor is
                // computed, because CalcularFatorPrice reads ParamVcto.
                this.objCalcOper.ParamVcto = this.ParametrizarVencimentos(pRegra, pCondicoesFinanciamento.DataBase, out QtdPeriodos, pCondicoesFinanciamento);
                // Chooses the calculation form for the current goal and, for the price form,
                // computes the price factor from the TaxaCliente resolved just above.
                this.parametrizarFormaDeCalculoCalcularFatorPrice(pValorMeta, pRegra, pCondicoesFinanciamento, vCalcIocRenegRefin365);
                // For the rate goal, the engine runs twice: first with the period forced to 30
                // days, then with the real period. The customer rate finally kept is the AP rate
                // of the 30-day run, while the other outputs come from the second run.
                if (pValorMeta == ValorMeta.Taxa)
                {
                    RegParamVcto.ClPeriodo tpPerBackUp = this.objCalcOper.ParamVcto.TpPer;

                    // Calculando com data_base no 30 dias para pegar taxa 30 dias
                    this.objCalcOper.ParamVcto.TpPer = RegParamVcto.ClPeriodo.C_30Dias;
                    this.objCalcOper.Calcular();
                    // The period is restored before the second run so that only the captured rate
                    // reflects the 30-day setting.
                    this.objCalcOper.ParamVcto.TpPer = tpPerBackUp;

                    var txJurosAP30Dias = this.objCalcOper.TxJurosAP;
                    this.objCalcOper.Calcular();
                    this.objCalcOper.TxJurosCL = txJurosAP30Dias;
                }
                else
                {
                    this.objCalcOper.Calcular();
                }
                
                // IOC complementar 365
                if (vCalcIocComplementar365RenegRefin && this.boIocCompl365 != null)
                {
                    // The helper receives the IOF type, the person type and the CL rate of the run
                    // that just finished, so it must be filled after Calcular.
                    this.boIocCompl365.TipoIOC = pRegra.TaxaPrazos.Iof.Tipo;
                    this.boIocCompl365.TipoPessoa = vTipoPessoa;
                    this.boIocCompl365.TaxaJuros = this.objCalcOper.TxJurosCL;                    
                    this.boIocCompl365.CalcularIOCComplementar();

                    // The principal total for the complementary IOC is computed with an
                    // installment-value setup. The goal-specific setup is restored below before
                    // recalculating with the new IOC value.
                    this.parametrizarFormaDeCalculoCalcularFatorPrice(ValorMeta.ValorParcela, pRegra, pCondicoesFinanciamento, vCalcIocRenegRefin365);
                    // The principal total is derived from the engine's VlrOpcz and the engine
                    // itself, after the installment-value setup above.
                    this.boIocCompl365.CalcularIOCPrincipalTotal(this.objCalcOper.VlrOpcz, this.objCalcOper);
                    // This overwrites the caller's ValorIOC, so the value also carries into a
                    // second pass and back to the caller.
                    pCondicoesFinanciamento.ValorIOC = this.boIocCompl365.ObterValorIOC();
                    // IOC is parameterized again with the value returned by boIocCompl365, so the
                    // recalculation below uses the complementary amount instead of the one
                    // received in pCondicoesFinanciamento.
                    this.ParametrizarIOC(pRegra.TaxaPrazos.Iof, vTipoPessoa, pCondicoesFinanciamento.ValorIOC, pCondicoesFinanciamento.ValorIocIsento, pCondicoesFinanciamento.ValorIocIsentoAdicional);
                    this.parametrizarFormaDeCalculoCalcularFatorPrice(pValorMeta, pRegra, pCondicoesFinanciamento, vCalcIocRenegRefin365);
                    // Rerun with the restored goal setup and the complementary IOC in place.
                    this.objCalcOper.Calcular();
                }

                // When the interest rate contains the commission, expenses, releases and
                // commissions are recomputed on top of the calculated operation, and the rate is
                // then solved again.
                if (pRegra.TaxaPrazos.TaxaJurosContemComissao)
                {
                    // Same arguments as the first expense setup, but now applied to an engine that
                    // already holds calculated values.
                    ParametrizarDespesas(
                        pPoliticaDespesas,
                        pProduto,
                        vTabela,
                        pLiberacoes,
                        pCondicoesFinanciamento.Despesas,
                        pCliente,
                        pRegra.Despesas.Tac,
                        0);

                    // Release redistribution happens only for commissions on financial history,
                    // and only with a positive net value.
                    if (pPoliticaDespesas.PossuiComissaoHistoricoFinanceiro)
                    {
                        BoLiberacao vBoLiber = new BoLiberacao();

                        // Values are distributed over the releases only when the net value is
                        // positive. The adjusted-value flag returned is not used here.
                        if (this.objCalcOper.VlrLiq > 0)
                        {
                            Boolean vValorAjustado;
                            vBoLiber.DistribuirValores(
                                pLiberacoes,
                                this.objCalcOper.VlrLiq,
                                out vValorAjustado);
                        }
                    }

                    // Releases are reloaded into the engine after any redistribution so the later
                    // runs use them.
                    ParametrizarLiberacoes(
                        pLiberacoes,
                        (pCondicoesFinanciamento.TipoRegraOperacao == TipoRegraOperacao.Refinancimento));

                    // Only on the second pass: a positive auxiliary installment together with a CL
                    // rate below the default rate marks the commission as varying. The flag may
                    // also already be true from the caller.
                    if (i == 2 && pCondicoesFinanciamento.VariacaoComissao.PossuiComissaoTaxaMaxima)
                    {
                        if ((pCondicoesFinanciamento.VariacaoComissao.ValorParcelaAuxiliar > 0) &&
                            (this.objCalcOper.TxJurosCL < pCondicoesFinanciamento.VariacaoComissao.ValorTaxaDefault))
                        {
                            pCondicoesFinanciamento.VariacaoComissao.VariacaoValorComissao = true;
                        }

                        if (pCondicoesFinanciamento.VariacaoComissao.VariacaoValorComissao)
                        {
                            // The current commission value is computed first, and the commission
                            // percentages on the engine are then scaled by the ratio of current to
                            // original commission.
                            this.CalcularComissaoTaxaMaxima(pValorMeta, pCondicoesFinanciamento.VariacaoComissao);
                            this.AjustarPercentualComissaoTaxaMaxima(this.objCalcOper, pCondicoesFinanciamento.VariacaoComissao, pValorMeta);
                        }
                    }

                    // Solves the rate again as an IRR with the adjusted commissions, keeping a
                    // previously nonzero CL rate.
                    this.CalculaComissaoNaTaxa(pRegra, vCalcIocRenegRefin365);
                }

                // For the two fixed-rate methods, the CL rate is forced back to the customer rate
                // after all runs, overriding any solved value.
                if (pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaFixa_TaxaFixa)
                {
                    this.objCalcOper.TxJurosCL = pCondicoesFinanciamento.TaxaCliente;
                }

                // On the first pass with a maximum-rate commission, a second pass is set up, and
                // this captures the original requested value, installment, releases and
                // commission that CalcularComissaoTaxaMaxima later scales against.
                if (i == 1 && pCondicoesFinanciamento.VariacaoComissao.PossuiComissaoTaxaMaxima)
                {
                    // Requests a second pass; the values captured below are the originals that
                    // CalcularComissaoTaxaMaxima scales against.
                    nLoop = 2;
                    pCondicoesFinanciamento.VariacaoComissao.ValorSolicitadoOriginal = this.objCalcOper.VlrSol;
                    pCondicoesFinanciamento.VariacaoComissao.ValorParcelaOriginal = this.objCalcOper.VlrParc;

                    // The array is sized to the engine's releases but filled only for the
                    // ValorSolicitado method; otherwise every entry stays 0.
                    pCondicoesFinanciamento.VariacaoComissao.ValoresLiberacoesOriginais = new Double[this.objCalcOper.Liberacoes.Length];

                    if (pCondicoesFinanciamento.VariacaoComissao.MetodoCalculo == ValorMeta.ValorSolicitado)
                    {
                        for (int j = 0; j < this.objCalcOper.Liberacoes.Length; j++)
                        {
                            pCondicoesFinanciamento.VariacaoComissao.ValoresLiberacoesOriginais[j] = this.objCalcOper.Liberacoes[j].VlrLibLiq;
                        }
                    }

                    // Sum of the calculated maximum-rate commissions from this pass.
                    pCondicoesFinanciamento.VariacaoComissao.ValorComissaoOriginal = this.ValorComissaoTaxaMaxima(this.objCalcOper);
                    pCondicoesFinanciamento.VariacaoComissao.ValorComissaoAtual = pCondicoesFinanciamento.VariacaoComissao.ValorComissaoOriginal;
                    // The current commission rate starts equal to the original rate.
                    pCondicoesFinanciamento.VariacaoComissao.ValorTaxaComissaoAtual = pCondicoesFinanciamento.VariacaoComissao.ValorTaxaComissaoOriginal;
                    
                    // A positive auxiliary installment takes priority: the goal becomes Taxa, with
                    // that installment fixed and TaxaCliente zeroed so the rate is solved.
                    // Otherwise, a positive auxiliary rate replaces TaxaCliente. pValorMeta is a
                    // parameter copy, so the goal change affects only this call.
                    if (pCondicoesFinanciamento.VariacaoComissao.ValorParcelaAuxiliar > 0)
                    {
                        pValorMeta = ValorMeta.Taxa;
                        pCondicoesFinanciamento.ValorParcela = pCondicoesFinanciamento.VariacaoComissao.ValorParcelaAuxiliar;
                        pCondicoesFinanciamento.TaxaCliente = 0;
                    }
                    else if (pCondicoesFinanciamento.VariacaoComissao.ValorTaxaAuxiliar > 0)
                    {
                        pCondicoesFinanciamento.TaxaCliente = pCondicoesFinanciamento.VariacaoComissao.ValorTaxaAuxiliar;
                    }

                    if (nLoop > 1)
                    {
                        // Always reached here, since nLoop was just set to 2; the discarded engine
                        // forces the second pass to rebuild every parameter.
                        this.objCalcOper = new CalculoOperacao();
                    }
                }

                // With no maximum-rate commission the loop ends after one pass; with one it ends
                // after two.
                i++;
            }
            while (i <= nLoop);

            // For variable-rate methods, if the installment count falls in a band but the AP rate
            // is outside that band's validity on the base date, QtdParc is zeroed before the
            // result is built. A band index of -1 skips the check.
            if (pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel)
            {
                Int32 vIndiceFaixa = pRegra.TaxaPrazos.Taxas.RetornarIndiceFaixa(pCondicoesFinanciamento.QuantidadeParcelas);

                if (vIndiceFaixa >= 0 &&
                    !pRegra.TaxaPrazos.Taxas.FaixasValidade.VerificaTaxaDentroFaixa(pCondicoesFinanciamento.DataBase,
                        vIndiceFaixa, pRegra.TaxaPrazos.MetodoCalculo, this.objCalcOper.TxJurosAP))
                {
                    this.objCalcOper.QtdParc = 0;
                }
            }

            // The result is built from the engine state left by the last run.
            Simulacao vSimulacao = this.PreencheResultado(this.objCalcOper, pCondicoesFinanciamento);
            // With variable periodicity the filled installment can be 0, so the first value of the
            // installment vector is used when the vector is non-empty.
            if (pRegra.TaxaPrazos.Vencimento.PeriodicidadeVencimento == TiposPeriodicidadeVencimento.Variavel)
            {
                if (vSimulacao.ValorParcela == 0 && this.objCalcOper.VtVlrParc.Length > 0)
                {
                    vSimulacao.ValorParcela = this.objCalcOper.VtVlrParc[0];
                }
            }

            // The control rate is computed from the result's amounts and the engine's installment
            // and due-date vectors.
            vSimulacao.Taxa.Controle = this.CalcularTaxaControle(
                    vSimulacao.ValorFinanciado,
                    vSimulacao.ValorLiquido,
                    vSimulacao.ValorIOC,
                    vSimulacao.Despesas,
                    vSimulacao.Comissoes,
                    vSimulacao.DataBase,
                    this.objCalcOper.VtVlrParc,
                    this.objCalcOper.VtDtVcto);

            // Late interest is derived from the product conditions and the annual AP and CL rates
            // of the result.
            vSimulacao.Taxa.JurosMora = this.CalcularTaxaJuroMora(pProduto.Condicoes, vSimulacao.Taxa.Ap.Ano, vSimulacao.Taxa.Cl.Ano);

            // Calculo do IOC complementar 365
            if (vCalcIocComplementar365RenegRefin && this.boIocCompl365 != null)
            {
                // The helper's result is attached only when the complementary path was active.
                vSimulacao.IOCComplementarCalc = this.boIocCompl365.ObterResultadoIocComplCalculo();
            }

            return vSimulacao;
        }

        /// <summary>
        /// Parametriza formular de cálculo para o calcular fator price
        /// </summary>
        /// <param name="pValorMeta">Valor que será utilizado para calcular.</param>
        /// <param name="pRegra">Regra.</param>
        /// <param name="pCondicoesFinanciamento">Condições de financiamento.</param>
        /// <param name="pCalcPriceSemIOC">por padrão fica false, e controla o fator price caso seja refin/reneg true.</param>
        private void parametrizarFormaDeCalculoCalcularFatorPrice(ValorMeta pValorMeta, Regra pRegra, CondicoesFinanciamento pCondicoesFinanciamento, Boolean pCalcPriceSemIOC) {
            // Utilizada para calcular o fator price calculado
            Int32 vPrimeiroVencimentoCarencia = pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaFixa_TaxaFixa || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.TaxaJurosObtidaSistExtCarenciaFixa ? pRegra.TaxaPrazos.DiasPrimeiroVencimentoCarenciaFixa : pCondicoesFinanciamento.Carencia;

            // The first-due-date offset computed above comes from the rule for the two
            // fixed-carência methods and from the conditions' Carencia otherwise. The form then
            // defaults to price; variable periodicity selects the variable flow first, and
            // otherwise the Taxa goal or a TIR rule selects IRR.
            TipoCalculo tipoCalculo = TipoCalculo.TIPO_CALCULO_CALCPRICE;

            if (pRegra.TaxaPrazos.Vencimento.PeriodicidadeVencimento == TiposPeriodicidadeVencimento.Variavel)
            {
                tipoCalculo = TipoCalculo.TIPO_CALCULO_FLUXOVARIAVEL;
            }
            else if (pValorMeta == ValorMeta.Taxa || pRegra.Principal.TipoCalculo == IXTEREN.Util.DML.TiposRegraCalculo.Tir)
            {
                tipoCalculo = TipoCalculo.TIPO_CALCULO_IRR;
            }

            // The engine's TpCalculo object is passed and changed in place.
            this.parametrizarFormaDeCalculo(pValorMeta, tipoCalculo, this.objCalcOper.TpCalculo, pCalcPriceSemIOC, pRegra.TaxaPrazos.UtilizarPropriaTaxaCL);
            
            // The price factor is computed only for the price form; IRR and variable flow clear it
            // inside parametrizarFormaDeCalculo.
            if (tipoCalculo != TipoCalculo.TIPO_CALCULO_IRR && tipoCalculo != TipoCalculo.TIPO_CALCULO_FLUXOVARIAVEL)
            {
                Double vTxAux = 0;

                // When the rate contains IOC or the IOC 365 flag is set, the IOC type is switched
                // to exempt only for the factor computation and then restored. The factor
                // therefore excludes IOC, while the engine keeps its original IOC type. vTxAux
                // receives a rate by ref.
                if (pRegra.TaxaPrazos.Taxas.TaxaContemIoc || pCalcPriceSemIOC)
                {
                    ClIoc vTpIoc = this.objCalcOper.IOC.TpIoc;
                    this.objCalcOper.IOC.TpIoc = ClIoc.IocIsento;
                    this.objCalcOper.Price.price = BoCalculoProposta.CalcularFatorPrice(
                        this.objCalcOper.TpJr.BaseClc,
                        this.objCalcOper.QtdParc,
                        vPrimeiroVencimentoCarencia,
                        1,
                        pCondicoesFinanciamento.DataBase,
                        pCondicoesFinanciamento.TaxaCliente,
                        this.objCalcOper.ParamVcto,
                        this.objCalcOper.IOC,
                        pRegra.TaxaPrazos.Vencimento.NumeroDecimais,
                        true,
                        ref vTxAux);
                    this.objCalcOper.IOC.TpIoc = vTpIoc;
                }
                else
                {
                    this.objCalcOper.Price.price = BoCalculoProposta.CalcularFatorPrice(
                        this.objCalcOper.TpJr.BaseClc,
                        this.objCalcOper.QtdParc,
                        vPrimeiroVencimentoCarencia,
                        1,
                        pCondicoesFinanciamento.DataBase,
                        pCondicoesFinanciamento.TaxaCliente,
                        this.objCalcOper.ParamVcto,
                        this.objCalcOper.IOC,
                        pRegra.TaxaPrazos.Vencimento.NumeroDecimais,
                        true,
                        ref vTxAux);
                }

                // The band check runs only when the conditions ask for it, under the
                // fixed-carência fixed-rate method, with a positive first-due-date offset; if no
                // band matches the installment count and vTxAux, an error carrying vTxAux is
                // raised.
                if (pCondicoesFinanciamento.CriticaTaxaApCalculoPrice &&
                    pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaFixa_TaxaFixa &&
                    pRegra.TaxaPrazos.DiasPrimeiroVencimentoCarenciaFixa > 0 &&
                    pRegra.TaxaPrazos.Taxas.RetornarIndiceFaixa(pCondicoesFinanciamento.QuantidadeParcelas, vTxAux) == -1)
                {
                    ErroAut.GerarErroAut(90500402, new String[] { vTxAux.ToString() });
                }
            }
            else
            {
                // For IRR or variable flow with a goal other than Taxa, the CL rate is fixed to
                // TaxaCliente; under the Taxa goal it is left to be solved.
                if (pValorMeta != ValorMeta.Taxa)
                {
                    this.objCalcOper.TxJurosCL = pCondicoesFinanciamento.TaxaCliente;
                }
            }
        }

        /// <summary>
        /// Função que faz as parametrizações do formato de cálculo.
        /// </summary>
        ///<param name="pValorMeta">Tipo valor meta.</param>
        ///<param name="tipoCalculo">Tipo do cálculo.</param>
        ///<param name="pFormaExecucao">Tipo da forma de execução do cálculo.</param>
        ///<param name="pCalcPriceSemIOC">Calcula o price antes da inclusão do IOC</param>
        ///<param name="pUtilizarPropriaTXCL">Utilizar a própria taxa a Cliente</param>
        protected void parametrizarFormaDeCalculo(ValorMeta pValorMeta, TipoCalculo tipoCalculo, FormaDaExecucaoDoCalculo pFormaExecucao, Boolean pCalcPriceSemIOC, Boolean pUtilizarPropriaTXCL)
        {            
            // Defaults are written first, then overridden by the calculation-type block, then by
            // the goal block, so goal settings win over type settings. The order strings are
            // passed to the engine as they are. A type that matches no block leaves TpClcParc and
            // TpVlrPr as they were on the passed object.
            pFormaExecucao.OrdemClc = "T1234OPRJI1234DLCBXYZ";
            pFormaExecucao.TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
            pFormaExecucao.TpClcTaxa = ClTaxa.C_ClcIRR;
            pFormaExecucao.TpMeta = ClVlrMeta.C_MtPrincipalOP;
            pFormaExecucao.PrincParc = ClPrincParc.Amortizacao;
            pFormaExecucao.TpClcLib = ClLiberado.C_ProprioLiberado;

            if (tipoCalculo == TipoCalculo.TIPO_CALCULO_FLUXOVARIAVEL)
            {
                pFormaExecucao.OrdemClc = "TOPRJI1234DLCBXYZ";
                pFormaExecucao.TpClcParc = ClParcela.FluxoVarSEmb;
                pFormaExecucao.TpClcTaxa = ClTaxa.C_PropriaTx;
                // The variable flow does not use a price factor, so it is cleared.
                this.objCalcOper.Price.price = 0;                
                pFormaExecucao.TpVlrPr = ClTpValor.C_PrincipalOp;
                pFormaExecucao.TpClcLib = ClLiberado.C_PrincipalMenosDespesaEmbutir;
            }
            else if (tipoCalculo == TipoCalculo.TIPO_CALCULO_IRR)
            {
                // The IRR form uses its own calculation order and the fixed-rate IRR installment
                // mode, and clears the price factor.
                pFormaExecucao.OrdemClc = "PORJILBT1234DLCBXYZ";
                pFormaExecucao.TpClcParc = ClParcela.TxFixa_ClcIRR;
                pFormaExecucao.TpClcTaxa = ClTaxa.C_PropriaTx;
                this.objCalcOper.Price.price = 0;                
                pFormaExecucao.TpVlrPr = ClTpValor.C_PrincipalOp;
            }
            else if (tipoCalculo == TipoCalculo.TIPO_CALCULO_CALCPRICE || tipoCalculo == TipoCalculo.TIPO_CALCULO_CALCPRICE_30)
            {                
                pFormaExecucao.OrdemClc = "LTOPRJI1234DCBXYZ";
                pFormaExecucao.TpClcParc = ClParcela.FatorPricePreDef;
                
                // UtilizarPropriaTaxaCL keeps the supplied rate; otherwise the rate is solved as
                // an IRR.
                if (pUtilizarPropriaTXCL)
                {
                    pFormaExecucao.TpClcTaxa = ClTaxa.C_PropriaTx;
                }
                else
                {
                    pFormaExecucao.TpClcTaxa = ClTaxa.C_ClcIRR;
                }
                
                // When the price is computed without IOC, the price is applied to the released
                // value instead of the operation principal.
                pFormaExecucao.TpVlrPr = !pCalcPriceSemIOC ? ClTpValor.C_PrincipalOp : ClTpValor.C_Liberado;
            }            
            else if (tipoCalculo == TipoCalculo.TIPO_CALCULO_CALCPRICE_MUTL)
            {                
                // The multi-installment price variant keeps the default calculation order, applies
                // a price factor to each installment and always solves the rate as an IRR.
                pFormaExecucao.TpClcParc = ClParcela.FatorPriceCadaParcela;
                pFormaExecucao.TpClcTaxa = ClTaxa.C_ClcIRR;
                pFormaExecucao.TpVlrPr = !pCalcPriceSemIOC ? ClTpValor.C_PrincipalOp : ClTpValor.C_Liberado;
            }

            // For the requested-value goal, the installment is taken as given and the released
            // value is the base. The principal and release modes then depend on the form: IRR and
            // variable flow use the 360-base IRR principal; price uses the predefined-factor
            // release, with or without subtracting IOC depending on pCalcPriceSemIOC.
            if (pValorMeta == ValorMeta.ValorSolicitado)
            {
                pFormaExecucao.TpClcParc = ClParcela.ProprioVlrPar;
                pFormaExecucao.TpVlrPr = ClTpValor.C_Liberado;
                if (tipoCalculo == TipoCalculo.TIPO_CALCULO_IRR)
                {
                    pFormaExecucao.TpClcOpCz = ClPrincipal.C_IRRBase360;
                    pFormaExecucao.TpClcLib = ClLiberado.C_PrincipalMenosDespesaEmbutir;
                }
                else if (tipoCalculo == TipoCalculo.TIPO_CALCULO_FLUXOVARIAVEL)
                {
                    pFormaExecucao.TpClcParc = ClParcela.ProprioVtParc;
                    pFormaExecucao.TpClcOpCz = ClPrincipal.C_IRRBase360;
                }
                else if (pCalcPriceSemIOC)
                {
                    pFormaExecucao.TpClcLib = ClLiberado.C_FatorPricePreDefOpCz;
                }
                else
                {
                    pFormaExecucao.TpClcLib = ClLiberado.C_FatorPricePreDefOpCzMenosIoc;
                }
            }
            else if (pValorMeta == ValorMeta.Taxa)
            {
                // For the rate goal, the rate is always solved as an IRR, even when
                // UtilizarPropriaTaxaCL chose the customer's own rate in the type block.
                pFormaExecucao.TpClcParc = ClParcela.ProprioVlrPar;
                pFormaExecucao.TpVlrPr = ClTpValor.C_PrincipalOp;
                pFormaExecucao.TpClcTaxa = ClTaxa.C_ClcIRR;
                pFormaExecucao.TpClcLib = ClLiberado.C_ProprioLiberado;
            }
            else if (pValorMeta == ValorMeta.ValorParcela)
            {
                // The installment goal replaces the calculation order; the further overrides apply
                // only when the configured client abbreviation equals Clientes.MP.
                pFormaExecucao.OrdemClc = "TOPRJI1234DLCBXYZ";

                if (Sigla.Cliente == Clientes.Sigla.Clientes.MP)
                {
                    pFormaExecucao.TpClcLib = ClLiberado.C_ProprioLiberado;
                    pFormaExecucao.TpClcOpCz = ClPrincipal.C_LiberadoCarenciadoMaisDespesasEmbutir;
                    pFormaExecucao.TpClcParc = ClParcela.ParcelaVRGFinal;
                    pFormaExecucao.PrincParc = ClPrincParc.VRG_Jr_Igual;
                }
            }
        }

        /// <summary>
        /// Parametriza aspectos de regra do financiamento
        /// </summary>
        /// <param name="pValorMeta">Valor alvo na simulação.</param>
        /// <param name="pRegra">Regra a ser usada.</param>
        /// <param name="pCondicoesFinanciamento">Condições do financiamento.</param>
        private void ParametrizarRegraFinanciamento(ValorMeta pValorMeta, Regra pRegra, CondicoesFinanciamento pCondicoesFinanciamento)
        {
            // For these five methods, a zero customer rate is filled with the table's default
            // rate.
            if (pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa
                || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaFixa_TaxaFixa
                || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.TaxaJurosObtidaComCarenciaVariavel
                || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.TaxaJurosObtidaSistExtCarenciaFixa
                || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CalculoBNC)
            {
                if (pCondicoesFinanciamento.TaxaCliente == 0)
                {
                    pCondicoesFinanciamento.TaxaCliente = pRegra.TaxaPrazos.Taxas.TaxaPadrao;
                }
            }

            // An unset base date is replaced by a business-day shift of DiasDataBase from today,
            // adjusted to a business day.
            if (pCondicoesFinanciamento.DataBase == DateTime.MinValue)
            {
                pCondicoesFinanciamento.DataBase = DiaUtil.L_SomaDUC(DiaUtil.L_PUC(DateTime.Today), pRegra.Principal.DiasDataBase);
                // The engine's base date is updated only when the date was generated here.
                this.objCalcOper.DtBase = pCondicoesFinanciamento.DataBase;
            }

            Int32 i;
            // A zero installment count forces the rule's method to variable-rate on the shared
            // Regra, and that change persists after this call. A band default is used only when a
            // band is found and the customer rate is still zero; a band default of 0 falls back to
            // the table default.
            if (pCondicoesFinanciamento.QuantidadeParcelas == 0 || pRegra.TaxaPrazos.MetodoCalculo == TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel)
            {
                pRegra.TaxaPrazos.MetodoCalculo = TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel;
                i = pRegra.TaxaPrazos.Taxas.RetornarIndiceFaixa(pCondicoesFinanciamento.QuantidadeParcelas);
                if (i >= 0 && pCondicoesFinanciamento.TaxaCliente == 0)
                {
                    if (pRegra.TaxaPrazos.Taxas[i].TaxaPadrao == 0)
                    {
                        pCondicoesFinanciamento.TaxaCliente = pRegra.TaxaPrazos.Taxas.TaxaPadrao;
                    }
                    else
                    {
                        pCondicoesFinanciamento.TaxaCliente = pRegra.TaxaPrazos.Taxas[i].TaxaPadrao;
                    }
                }
            }

            // Methods outside the five fixed-rate ones return here, including any rule just
            // switched to variable-rate above.
            if (pRegra.TaxaPrazos.MetodoCalculo != TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa
                && pRegra.TaxaPrazos.MetodoCalculo != TiposMetodoParaCalculo.CarenciaFixa_TaxaFixa
                && pRegra.TaxaPrazos.MetodoCalculo != TiposMetodoParaCalculo.TaxaJurosObtidaComCarenciaVariavel
                && pRegra.TaxaPrazos.MetodoCalculo != TiposMetodoParaCalculo.TaxaJurosObtidaSistExtCarenciaFixa
                && pRegra.TaxaPrazos.MetodoCalculo != TiposMetodoParaCalculo.CalculoBNC)
            {
                return;
            }

            // When a band is found, the customer rate is replaced by the band's TaxaTabelao, even
            // if one was supplied, except under the Taxa goal or guaranteed sale. When no band is
            // found, an error is raised.
            i = pRegra.TaxaPrazos.Taxas.RetornarIndiceFaixa(pCondicoesFinanciamento.QuantidadeParcelas);
            if (i >= 0)
            {
                if (pValorMeta == ValorMeta.Taxa || pRegra.TaxaPrazos.UtilizaVendaGarantida)
                {
                    return;
                }

                pCondicoesFinanciamento.TaxaCliente = pRegra.TaxaPrazos.Taxas[i].TaxaTabelao;
            }
            else
            {
                ErroAut.GerarErroAut(90599999, new String[] { "Não foi localizado taxa para parcela." });
            }
        }
        
        /// <summary>
        /// Obtém valor da comissão de taxa máxima.
        /// </summary>
        /// <param name="pCalcOper">Cálculo da operação.</param>
        /// <returns>
        /// O valor da comissão de taxa máxima.
        /// </returns>
        private Double ValorComissaoTaxaMaxima(CalculoOperacao pCalcOper)
        {
            // Sums ValorCalculado over calculated commissions marked TipoPercVlrLibConfTxMax; a
            // null engine or commission list gives 0.
            Double valor = 0;

            if (pCalcOper != null && pCalcOper.Comissao != null)
            {
                for (int i = 0; i < pCalcOper.Comissao.CountCalcDesp; i++)
                {
                    TpDspCms comissao = (TpDspCms)pCalcOper.Comissao[i];
                    if (comissao.Calculado && comissao.RegDesp.TipoPercVlrLibConfTxMax)
                    {
                        valor += comissao.ValorCalculado;
                    }
                }
            }

            return valor;
        }

        /// <summary>
        /// Parametriza aspectos praticos de vencimento.
        /// </summary>
        /// <param name="pRegra">Regra a ser verificada</param>
        /// <param name="pDataReferencia">Data que será utilizada para data de referência, caso seja necessário </param>
        /// <param name="QtdPeriodos">Quantidade de períodos até o próximo vencimento informado</param>
        /// <param name="pCondicoesFinanciamento">Condições para o financiamento.</param>
        /// <returns>Objeto de parametrização dos vencimentos</returns>
        private RegParamVcto ParametrizarVencimentos(Regra pRegra, DateTime pDataReferencia, out List<Int32> QtdPeriodos, CondicoesFinanciamento pCondicoesFinanciamento)
        {
            // Builds a fresh due-date parameter object and period list; each branch below fills
            // only the fields it needs, and the rest keep their defaults.
            RegParamVcto vRetorno = new RegParamVcto();
            QtdPeriodos = new List<Int32>();


            // Typed due dates with variable periodicity copy one date per installment into the
            // engine's VtDtVcto, so FluxoParcelas and VtDtVcto must each have at least
            // QuantidadeParcelas entries.
            if (pRegra.TaxaPrazos.Vencimento.CalculoParaVencimento == TiposCalculoParaVencimento.VencimentoDigitado && pRegra.TaxaPrazos.Vencimento.PeriodicidadeVencimento == TiposPeriodicidadeVencimento.Variavel)
            {
                vRetorno.TpVctos = RegParamVcto.ClVcto.C_VctoVari;

                for (int i = 0; i < pCondicoesFinanciamento.QuantidadeParcelas; i++)
                {
                    this.objCalcOper.VtDtVcto[i] = pCondicoesFinanciamento.FluxoParcelas[i].DataVencimento;
                }
            }
            else if (pRegra.TaxaPrazos.Vencimento.CalculoParaVencimento == TiposCalculoParaVencimento.Folha)
            {
                ValorMaxMin[] vVetFaixasDigitada = new ValorMaxMin[] { }; 
                vRetorno = new RegParamVcto();
                QtdPeriodos = new List<Int32>();

                if (pRegra.TaxaPrazos.Vencimento.FaixaCarenciaFolhaPagamento.Count > 0)
                {
                    vRetorno.QtddPer = Convert.ToInt32(pRegra.TaxaPrazos.Vencimento.FaixaCarenciaFolhaPagamento[0].Inicial);
                    if (vVetFaixasDigitada.Length == 0)
                    {
                        QtdPeriodos.Add(vRetorno.QtddPer);
                    }
                }

                for (int i = 0; i < vVetFaixasDigitada.Length; i++)
                {
                    Int32 j = Convert.ToInt32(vVetFaixasDigitada[i].mim);
                    for (; i <= Convert.ToInt32(vVetFaixasDigitada[i].max); i++)
                    {
                        QtdPeriodos.Add(j);
                    }
                }
            }
            else
            {
                if (pRegra.TaxaPrazos.Vencimento.FaixaCarenciaFolhaPagamento.Count > 0)
                {
                    // QtddPer comes from the first carência band when one exists; the period list
                    // comes from the band collection either way.
                    vRetorno.QtddPer = Convert.ToInt32(pRegra.TaxaPrazos.Vencimento.FaixaCarenciaFolhaPagamento[0].Inicial);
                }

                QtdPeriodos = pRegra.TaxaPrazos.Vencimento.FaixaCarenciaFolhaPagamento.ListaPeridoCarencia();

                // Only the exact string "DU" selects business days; any other value, including
                // empty, selects calendar days.
                vRetorno.DUDC = pRegra.TaxaPrazos.Vencimento.DuDcFechamento == "DU" ? RegParamVcto.ClDUDC.C_DU : RegParamVcto.ClDUDC.C_DC;
                // Skipped months are joined with ';', so a list holding 1 and 7 becomes "1;7".
                vRetorno.MesesPular = String.Join(";", pRegra.TaxaPrazos.Vencimento.MesPula.ToArray());
                vRetorno.TpPer = RegraVencimento.ConvertePeriodoVcto(pRegra.TaxaPrazos.Vencimento.PeriodicidadeVencimento);
                vRetorno.DiaDF = pRegra.TaxaPrazos.Vencimento.DiaDebito;

                // Variable payroll closing looks up the day for the month of the reference date. A
                // missing list, or a day that is not positive, raises the same error.
                if (pRegra.TaxaPrazos.Vencimento.FechamentoFolha.FechamentoFolha == TiposFechamentoFolha.Variavel)
                {
                    if (pRegra.TaxaPrazos.Vencimento.FechamentoFolha.FechamentoVariavel.Count > 0)
                    {
                        Int32 i = pRegra.TaxaPrazos.Vencimento.FechamentoFolha.FechamentoVariavel.RetornarDia(pDataReferencia.Month);

                        if (i > 0)
                        {
                            vRetorno.DiaFF = i;    
                        }
                        else
                        {
                            ErroAut.GerarErroAut(90500401);
                        }
                    }
                    else
                    {
                        ErroAut.GerarErroAut(90500401);
                    }
                }
                else
                {
                    vRetorno.DiaFF = pRegra.TaxaPrazos.Vencimento.FechamentoFolha.DiaFechamentoFixoFolha;
                }

                vRetorno.DiaFechamentoDUCU = pRegra.TaxaPrazos.Vencimento.DuDcFechamentoFolha == "DU" ? RegParamVcto.ClDUDC.C_DU : RegParamVcto.ClDUDC.C_DC;
            }

            // Applies to every branch: a 30-day period counted in business days also gets the
            // adjustment to the next business day.
            if (vRetorno.TpPer == RegParamVcto.ClPeriodo.C_30Dias && vRetorno.DUDC == RegParamVcto.ClDUDC.C_DU)
            {
                vRetorno.AjustDU = RegParamVcto.ClAjustDU.C_AjustaPU;
            }

            // The process code is always cleared before returning.
            vRetorno.CodPrc = String.Empty;
            return vRetorno;
        }

        /// <summary>
        /// Ajusta comissão.
        /// </summary>
        /// <param name="pValorMeta">Tipo do cálculo.</param>
        /// <param name="pVariacaoComissao">Objeto com informações para cálculo da variação da comissão.</param>
        private void CalcularComissaoTaxaMaxima(ValorMeta pValorMeta, VariacaoComissao pVariacaoComissao)
        {
            // For installment and rate goals, the inner call derives a rate from the original
            // requested value plus commission against the original installment. The outer call
            // applies that rate to the current installment with a zero operation value, and its
            // result is treated as a present value. The current commission is that value minus the
            // original requested value.
            if (pValorMeta == ValorMeta.ValorParcela || pValorMeta == ValorMeta.Taxa)
            {
                Double valorPresente = CalculaIrrComposto(0, this.objCalcOper.VlrParc, CalculaIrrComposto(pVariacaoComissao.ValorSolicitadoOriginal + pVariacaoComissao.ValorComissaoOriginal, pVariacaoComissao.ValorParcelaOriginal, 0, this.objCalcOper.QtdParc, this.objCalcOper.DtBase, Juros.ConverterBaseClcJr(this.objCalcOper.TpJr.BaseClc)), this.objCalcOper.QtdParc, this.objCalcOper.DtBase, Juros.ConverterBaseClcJr(this.objCalcOper.TpJr.BaseClc));
                pVariacaoComissao.ValorComissaoAtual = valorPresente - pVariacaoComissao.ValorSolicitadoOriginal;
            }
            else if (pValorMeta == ValorMeta.ValorSolicitado)
            {
                // For the requested-value goal, the commission absorbs the change in requested
                // value: 10000 + 500 - 10200 gives 300. The engine's commission base and release
                // values are then pinned to the originals captured on the first pass.
                pVariacaoComissao.ValorComissaoAtual = pVariacaoComissao.ValorSolicitadoOriginal + pVariacaoComissao.ValorComissaoOriginal - this.objCalcOper.VlrSol;
                this.objCalcOper.Comissao.DadosCalc.VlrBaseComissaoTxDef = pVariacaoComissao.ValorSolicitadoOriginal;
                this.objCalcOper.Comissao.DadosCalc.ValorLiberacoesComissaoTxDef = pVariacaoComissao.ValoresLiberacoesOriginais;
            }

            // The commission rate scales with the commission value: an original rate of 5 with
            // commission 500 and current commission 300 gives 3. A zero original commission gives
            // 0.
            if (pVariacaoComissao.ValorComissaoOriginal > 0)
            {
                pVariacaoComissao.ValorTaxaComissaoAtual = (pVariacaoComissao.ValorTaxaComissaoOriginal * pVariacaoComissao.ValorComissaoAtual) / pVariacaoComissao.ValorComissaoOriginal;
            }
            else
            {
                pVariacaoComissao.ValorTaxaComissaoAtual = 0;
            }
        }

        /// <summary>
        /// Calcula o Fluxo série e calcula o IRR 
        /// </summary>
        /// <param name="pVlrOpcz">Valor da operação.</param>
        /// <param name="pVlrParc">Valor da parcela</param>
        /// <param name="pTaxa">Taxa</param>
        /// <param name="pQtdParc">quantidade de parcelas</param>
        /// <param name="pDtBase">Data base do cálculo. </param>
        /// <param name="pBaseCalcJuros">Base de cálculo dos juros</param>
        /// <returns>O IRR do cálculo</returns>
        private static Double CalculaIrrComposto(
            Double pVlrOpcz,
            Double pVlrParc,
            Double pTaxa,
            Int32 pQtdParc,
            DateTime pDtBase,
            Double pBaseCalcJuros)
        {
            // Due dates are spaced 30 calendar days apart, starting 30 days after the base date.
            // pQtdParc must be at least 1, because the first element is assigned before the loop.
            DateTime[] vtDtVcto = new DateTime[pQtdParc];
            vtDtVcto[0] = pDtBase.AddDays(30);
            for (int i = 1; i < vtDtVcto.Length; i++)
            {
                vtDtVcto[i] = vtDtVcto[i - 1].AddDays(30);
            }

            // Every installment in the series gets the same value.
            Double[] vtVlrParc = new Double[pQtdParc];
            for (int i = 0; i < vtVlrParc.Length; i++)
            {
                vtVlrParc[i] = pVlrParc;
            }

            // The IRR is computed with simple, "por dentro" interest on calendar days, using the
            // supplied rate and interest base.
            return CalculoIRR.Calc_Irr(IXTEREN.Util.TpJrSC.Simples, ClFmJuros.C_PorDentro, pVlrOpcz, pDtBase, vtVlrParc, vtDtVcto, pTaxa, pBaseCalcJuros, CalculoIRR.DayCountBasis.CalendarDays, String.Empty);
        }

        /// <summary>
        /// Obtém a taxa de controle.
        /// </summary>
        /// <param name="pValorSolicitado">Valor que foi solicitado do financiamento.</param>
        /// <param name="pValorLiberacao">Valor liberado para o cliente.</param>
        /// <param name="pIOF">Valor do IOF.</param>
        /// <param name="pDespesas">Listar de despesas.</param>
        /// <param name="pComissoes">Listas das Comissões.</param>
        /// <param name="pDatabase">Data da Database </param>
        /// <param name="pVtVlrParc">Série de valores das parcelas referentes ao período do fluxo_série.</param>
        /// <param name="pVtDtVcto">Série de datas para ser usada em fluxo-série </param>
        /// <returns>
        /// A taxa de control.
        /// </returns>
        private IXTEREN.Util.DML.TaxaMesAno CalcularTaxaControle(
            Double pValorSolicitado,
            Double pValorLiberacao,
            Double pIOF,
            DML.Despesas pDespesas,
            Comissoes pComissoes,
            DateTime pDatabase,
            Double[] pVtVlrParc,
            DateTime[] pVtDtVcto)
        {
            // Returns an empty rate when there are no control parameters, so the simulation's
            // control rate stays at its defaults.
            IXTEREN.Util.DML.TaxaMesAno vTaxa = new IXTEREN.Util.DML.TaxaMesAno();
            if (this.ParametrosTaxaControle == null || this.ParametrosTaxaControle.Valores.Count <= 0)
            {
                return vTaxa;
            }

            Double vBaseSomada = 0;
                       
            // Each parameter adds or subtracts one amount: the requested value, the net value, or
            // the IOC, which is added for Financia and subtracted for Debita. For example,
            // Solicitado 10000, IOF Debita 300 and an expense Financia 200 give 9900.
            for (Int32 i = 0; i < this.ParametrosTaxaControle.Valores.Count; i++)
            {
                switch (this.ParametrosTaxaControle.Valores[i].TipoValor)
                {
                    case ParametrosTaxaControle.TiposValores.Solicitado:
                        vBaseSomada += pValorSolicitado;
                        // continue skips the expense and commission lookup below for the three
                        // built-in value types.
                        continue;
                    case ParametrosTaxaControle.TiposValores.Liberacao:
                        vBaseSomada += pValorLiberacao;
                        continue;
                    case ParametrosTaxaControle.TiposValores.IOF:
                        if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Financia)
                        {
                            vBaseSomada += pIOF;
                        }
                        else if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Debita)
                        {
                            vBaseSomada -= pIOF;
                        }

                        continue;
                }

                // Other items are looked up in the expenses first and then in the commissions. An
                // item found in neither is ignored, and one found in both counts only the expense.
                Int32 vIndice = pDespesas.RetornarIndiceDoItem(this.ParametrosTaxaControle.Valores[i].item);
                if (vIndice > -1)
                {
                    if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Financia)
                    {
                        vBaseSomada += pDespesas[vIndice].Valor;
                    }
                    else if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Debita)
                    {
                        vBaseSomada -= pDespesas[vIndice].Valor;
                    }
                }
                else
                {
                    Int32 vIndice2 = pComissoes.RetornarIndiceDoItem(this.ParametrosTaxaControle.Valores[i].item);

                    if (vIndice2 > -1)
                    {
                        if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Financia)
                        {
                            vBaseSomada += pComissoes[vIndice2].Valor;
                        }
                        else if (this.ParametrosTaxaControle.Valores[i].Tipo == ParametrosTaxaControle.TiposFinanciaDebita.Debita)
                        {
                            vBaseSomada -= pComissoes[vIndice2].Valor;
                        }
                    }
                }
            }

            // The summed base is discounted against the engine's installment and due-date vectors
            // with calendar days, and the resulting IRR is converted to monthly and annual rates.
            Double vBaseClc = Juros.ConverterBaseClcJr(this.objCalcOper.TpJr.BaseClc);
            Double vIRR = CalculoIRR.Calc_IrrC(vBaseSomada, pDatabase, pVtVlrParc, pVtDtVcto, 0, vBaseClc, CalculoIRR.DayCountBasis.CalendarDays, String.Empty);
            // The two branches use different conversion factors for the 365 base and for every
            // other base.
            if (this.objCalcOper.TpJr.BaseClc == ClBaseClcJr.C_365)
            {
                vTaxa.Mes = Matemati.L_Fin(vIRR, Matemati.TpRetFin.C_RetPMT, TpJrSC.Simples, Matemati.TpRetFin.C_RetPMT, 0.08219178082191782);
                vTaxa.Ano = Matemati.L_Fin(vTaxa.Mes, Matemati.TpRetFin.C_RetPMT, TpJrSC.Simples, Matemati.TpRetFin.C_RetPMT, 12.166666666666666);
            }
            else
            {
                vTaxa.Mes = Matemati.L_Fin(vIRR, Matemati.TpRetFin.C_RetPMT, TpJrSC.Simples, Matemati.TpRetFin.C_RetPMT, 0.08333333333333333);
                vTaxa.Ano = Matemati.L_Fin(vTaxa.Mes, Matemati.TpRetFin.C_RetPMT, TpJrSC.Simples, Matemati.TpRetFin.C_RetPMT, 12);
            }

            // The control rate is always reported as simple.
            vTaxa.TipoCalculo = IXTEREN.Util.DML.TipoSimplesComposto.Simples;

            return vTaxa;
        }

        /// <summary>
        /// Caso a comissão esteja na taxa, deve calcular comissão na taxa
        /// </summary>
        /// <param name="pRegra">Regra para saber se deve calcular</param>
        /// <param name="pCalcIocRenegRefin365">Calcu IOC 365 na renegociação ou refinanciamento?</param>
        private void CalculaComissaoNaTaxa(Regra pRegra, Boolean pCalcIocRenegRefin365)
        {
            // The caller checks the same flag, but this guard keeps the method harmless when
            // called on its own.
            if (!pRegra.TaxaPrazos.TaxaJurosContemComissao)
            {
                return;
            }

            // A nonzero CL rate is saved so it survives the IRR rerun. A zero CL rate is seeded
            // with the AP rate before the run.
            Double vTaxaJurosCL = 0;
            if (this.objCalcOper.TxJurosCL != 0)
            {
                vTaxaJurosCL = this.objCalcOper.TxJurosCL;
            }

            if (this.objCalcOper.TxJurosCL == 0)
            {
                this.objCalcOper.TxJurosCL = this.objCalcOper.TxJurosAP;
            }

            // Forces the rate goal with the IRR form, then runs the engine so the rate reflects
            // the adjusted commissions.
            this.parametrizarFormaDeCalculo(ValorMeta.Taxa, TipoCalculo.TIPO_CALCULO_IRR, this.objCalcOper.TpCalculo, pCalcIocRenegRefin365, pRegra.TaxaPrazos.UtilizarPropriaTaxaCL);
            this.objCalcOper.Calcular();
            // When the CL rate was zero, the rate solved by this run is kept; otherwise the saved
            // rate is restored. For example, a saved 1.8 stays 1.8 whatever the run produced.
            if (vTaxaJurosCL == 0)
            {
                return;
            }

            this.objCalcOper.TxJurosCL = vTaxaJurosCL;
        }

        /// <summary>
        /// Altera o valor do percentual da comissão para taxa máxima.
        /// </summary>
        /// <param name="pCalcOper">Cálculo da operação.</param>
        /// <param name="pVariacaoComissao">Objeto com informações para cálculo da variação da comissão.</param>
        /// <param name="pMeta">Tipo do cálculo.</param>
        private void AjustarPercentualComissaoTaxaMaxima(CalculoOperacao pCalcOper, VariacaoComissao pVariacaoComissao, ValorMeta pMeta)
        {
            // A negative current commission raises an error; a zero original commission leaves the
            // proportion at 0, which zeroes the affected percentages.
            double proporcaoComissao = 0;
            if (pVariacaoComissao.ValorComissaoAtual < 0)
            {
                ErroAut.GerarErroAut(90599999, new String[] { "Valor de Comissão inválido." });
            }

            if (pVariacaoComissao.ValorComissaoOriginal > 0)
            {
                proporcaoComissao = (pVariacaoComissao.ValorComissaoAtual / pVariacaoComissao.ValorComissaoOriginal);
            }

            for (int i = 0; i < pCalcOper.Comissao.CountCalcDesp; i++)
            {
                TpDspCms comissao = (TpDspCms)pCalcOper.Comissao[i];
                // Only maximum-rate commissions whose first band contains the installment count
                // are adjusted; a band of 12 to 48 covers a QtdParc of 24. Commissions with no
                // bands are skipped.
                if (comissao.RegDesp.TipoPercVlrLibConfTxMax && comissao.RegDesp.Faixa.Length != 0 && pCalcOper.QtdParc >= comissao.RegDesp.Faixa[0].FxIni && pCalcOper.QtdParc <= comissao.RegDesp.Faixa[0].FxFim)
                {
                    // The percentage is scaled in place on the rule: 2.0 times a proportion of 0.6
                    // gives 1.2. Because the rule object is changed, the scaled value persists.
                    comissao.RegDesp.VlrPrc *= proporcaoComissao;

                    // For the requested-value goal, the base type also moves: financial history
                    // becomes its new variant, new released value becomes the adjusted variant,
                    // and every other base becomes new released value.
                    if (pMeta == ValorMeta.ValorSolicitado)
                    {
                        switch (comissao.RegDesp.TpBaseClc)
                        {
                            case TTpBaseClcCms.C_BHistFin:
                                comissao.RegDesp.TpBaseClc = TTpBaseClcCms.C_BHistFinNovo;
                                break;
                            case TTpBaseClcCms.C_BVlrLibNovo:
                                comissao.RegDesp.TpBaseClc = TTpBaseClcCms.C_BVlrLibNovoAjustado;
                                break;
                            default:
                                comissao.RegDesp.TpBaseClc = TTpBaseClcCms.C_BVlrLibNovo;
                                break;
                        }
                    }
                }
            }
        }
    }
}
