/*
 * End-to-end tests of the loan proposal calculation: expense policies, TC and TAC rules, release
 * distribution, and the complementary 365-day IOC on renegotiations. Most tests go through
 * Calcular, which builds an individual-person product and the default rule, then runs
 * BoCalculoPropostaEmpr.Calcular. The nested Calculadora subclass exposes the protected operation
 * state and lets a test rerun parametrization or result filling after a full calculation.
 * Assertions read back the Simulacao's expense list, principal and net amount, or the releases the
 * calculation writes into the operation. The constructor resets the database before every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IXTEREN.Calculos.BLL;
using IXTEREN.Calculos.BLL.Despesas;
using IXTEREN.Calculos.DML;
using IXTEREN.Util;
using IXTEREN.Util.DML;
using Xunit;
using TC = IXTEREN.Util.DML.JDEnum.TipoCalculoDespesa;

namespace IXTEREN.Calculos.Tests
{
    /// <summary>
    /// Despesas, TC/TAC, liberações e IOC complementar 365. Base: 01/03/2024, 12 parcelas, 10.000 a
    /// 2% a.m., IOC 2219 financiado (física: 0,38% + 0,0082% ao dia).
    /// </summary>
    public class DespesasRenegociacaoTests
    {
        /// <summary>
        /// Daily IOC rate for individuals, as a fraction, used to rebuild the expected IOC per
        /// installment.
        /// </summary>
        private const double Dia = 0.000082;

        public DespesasRenegociacaoTests() { Banco.Preparar(); }

        /// <summary>
        /// Exposes the protected objCalcOper and two protected steps. Before using Operacao or
        /// Resultado, a test must pass this instance as pBo to Calcular, because both work on the
        /// state that calculation leaves behind.
        /// </summary>
        private class Calculadora : BoCalculoPropostaEmpr
        {
            public CalculoOperacao Operacao { get { return objCalcOper; } }

            public void Despesas(PoliticaDespesa pPolitica, ParametrosRegraTac pRegraTac)
            {
                // Only the policy and the TAC rule vary here. The error test relies on passing no
                // TAC rule together with a ConformeRegraTACValor item.
                ParametrizarDespesas(pPolitica, new Produto(), new TabelaFinanciamento(), null, new DespesasBase(), null, pRegraTac, 0);
            }

            public Simulacao Resultado(CondicoesFinanciamento pCondicoes, TabelaFinanciamento pTabela)
            {
                return PreencheResultado(objCalcOper, pCondicoes, pTabela, null);
            }
        }

        private static Regra NovaRegra()
        {
            Regra regra = new Regra();
            // The IOC is financed, so it is added to the principal. The single 2% band covers
            // installments 1 to 48, so every 12-installment case uses 2%.
            regra.TaxaPrazos.Iof.Tipo = TipoIOC.Regulamentar2219;
            regra.TaxaPrazos.Iof.IocRegra.Financia = true;
            regra.TaxaPrazos.MetodoCalculo = TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa;
            TaxaRegra faixa = new TaxaRegra { TaxaTabelao = 2 };
            faixa.FaixaParcela.Add(new FaixaParcela { Inicial = 1, Final = 48 });
            regra.TaxaPrazos.Taxas.Add(faixa);
            return regra;
        }

        private static CondicoesFinanciamento NovasCondicoes(double pValor = 10000)
        {
            // 2% a month matches the rule band. The base date is where every IOC term in these
            // tests starts.
            return new CondicoesFinanciamento { DataBase = new DateTime(2024, 3, 1), QuantidadeParcelas = 12, ValorFinanciado = pValor, TaxaCliente = 2, Carencia = 30 };
        }

        private static ItemPoliticaDespesa Item(int pItem, TC pTipo, double pValor, bool pFinancia = true, bool pDebita = true, double pLimiteIni = 0, double pLimiteFim = 0)
        {
            // Financia and Debita default to true. Limits of 0 and 0 still let the item apply, as
            // the percentage items with no band show.
            return new ItemPoliticaDespesa { Item = pItem, TipoCalculo = pTipo, Valor = pValor, Financia = pFinancia, Debita = pDebita, ValorLimitadoInicial = pLimiteIni, ValorLimitadoFinal = pLimiteFim };
        }

        private static PoliticaDespesa Politica(params ItemPoliticaDespesa[] pItens)
        {
            // Every item shares policy code 7, which the tests check on each resulting expense.
            return new PoliticaDespesa { Codigo = 7, Itens = pItens.ToList() };
        }

        private static LiberacaoCalc Liberacao(string pCodigo, string pDocumento, double pValor, TipoBeneficiario pTipo = TipoBeneficiario.Cliente)
        {
            return new LiberacaoCalc { Valor = pValor, HistoricoFinanceiro = new HistoricoFinanceiro { Codigo = pCodigo, TipoDocumento = pDocumento }, Beneficiario = new Beneficiario { Tipo = pTipo } };
        }

        private static Simulacao Calcular(PoliticaDespesa pPolitica, CondicoesFinanciamento pCondicoes = null, Regra pRegra = null, Produto pProduto = null, Liberacoes pLiberacoes = null, BoCalculoPropostaEmpr pBo = null)
        {
            // The product passed in is mutated: TipoPessoa is forced to F, so every simulation
            // here is for an individual.
            Produto produto = pProduto ?? new Produto();
            produto.Condicoes.TipoPessoa = TipoPessoa.F;
            // The target is the installment value. Base365 and C_360 are the same for every test,
            // and pLiberacoes is passed through as given.
            return (pBo ?? new BoCalculoPropostaEmpr()).Calcular(ValorMeta.ValorParcela, produto, pRegra ?? NovaRegra(), null, pCondicoes ?? NovasCondicoes(), pPolitica, pLiberacoes, TiposCalculoTxCetAm.Base365, ClBaseClcJr.C_360);
        }

        // Valores das despesas, principal sem o IOC e líquido.
        private static void AssertDespesas(Simulacao pSimulacao, double pPrincipalSemIoc, double pLiquido, params double[] pValores)
        {
            // Expense values must match the policy item order exactly. The principal check
            // subtracts the financed IOC, so expected amounts can be written without it, to the
            // cent.
            Assert.Equal(pValores, pSimulacao.Despesas.Select(x => x.Valor).ToArray());
            Assert.Equal(pPrincipalSemIoc, pSimulacao.ValorPrincipal - pSimulacao.ValorIOC, 2);
            Assert.Equal(pLiquido, pSimulacao.ValorLiquido, 2);
        }

        [Fact]
        public void PoliticaDeDespesas_FinanciadasNoPrincipalDebitadasForaDoLiquido()
        {
            // Item 1 is financed and debited, so it raises the principal but leaves the net amount
            // alone. Item 2 is only debited, item 3 only financed, items 4 and 5 apply within
            // bands of the financed amount, and item 6 is exempt.
            PoliticaDespesa politica = Politica(
                Item(1, TC.ValorFixo, 500, true, true, 0, 1e9),
                Item(2, TC.PercentualVlrFinanciado, 1.5, false, true),
                Item(3, TC.ValorFixo_x_QtdParcelas, 15, true, false),
                Item(4, TC.ValorFixo, 80, false, true, 5000, 20000),
                Item(5, TC.ValorFixo, 90, false, true, 20000.01, 50000),
                Item(6, TC.Isento, 0, false, true));
            // Itens keeps the order given to Politica, so index 1 is item 2 and index 2 is item 3.
            politica.Itens[1].ValorMinimo = 200;
            politica.Itens[2].ValorMaximo = 120;

            Simulacao simulacao = Calcular(politica);

            // 150 sobe ao mínimo 200; 15 × 12 = 180 desce ao máximo 120; 10.000 fora da faixa do 5.
            AssertDespesas(simulacao, 10000 + 500 + 120, 10000 - 200 - 80, 500, 200, 120, 80, 0, 0);
            // Sequence numbers follow the policy order, Item keeps each policy number, and
            // Financia and Debita are copied item by item.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, simulacao.Despesas.Select(x => x.Sequencia));
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, simulacao.Despesas.Select(x => x.Item));
            Assert.All(simulacao.Despesas, x => Assert.Equal(7, x.Codigo));
            Assert.Equal(new[] { true, false, true, false, false, false }, simulacao.Despesas.Select(x => x.Financia));
            Assert.Equal(new[] { true, true, false, true, true, true }, simulacao.Despesas.Select(x => x.Debita));
        }

        [Fact]
        public void TaxaSobreOBrutoPorPrazo()
        {
            // 0,1% do bruto (12 × 965,50 = 11.586,00) × 12 parcelas, debitada do líquido.
            Simulacao simulacao = Calcular(Politica(Item(1, TC.TxVlrBrutoPrazo, 0.1, false, true)));

            // The fee is not financed, so the principal stays at 10.000 and only the net amount
            // drops.
            AssertDespesas(simulacao, 10000, 10000 - 139.03, 139.03);
        }

        [Fact]
        public void LeasingComFluxoMenorQueAsParcelas()
        {
            // Só a 1ª parcela no fluxo informado, digitada; as outras 11 ficam calculadas.
            CondicoesFinanciamento condicoes = NovasCondicoes();
            Calculadora calculadora = new Calculadora();
            // This first run fills the operation with 12 installments. The single typed
            // installment is added afterwards, so only PreencheResultado sees the shorter flow.
            Calcular(new PoliticaDespesa(), condicoes, pBo: calculadora);
            condicoes.FluxoParcelas.Add(new Parcela { Numero = 1, TipoDeParcela = TipoParcela.Digitada });

            // With a leasing table, the installments missing from the one-entry flow are filled in
            // as calculated, which keeps the count at 12.
            Simulacao simulacao = calculadora.Resultado(condicoes, new TabelaFinanciamento { TipoCalculo = TipoCalculoTabFin.Leasing });

            Assert.Equal(12, simulacao.Parcelas.Count);
            Assert.Equal(TipoParcela.Digitada, simulacao.Parcelas[0].TipoDeParcela);
            Assert.All(simulacao.Parcelas.Skip(1), x => Assert.Equal(TipoParcela.Calculada, x.TipoDeParcela));
        }

        [Theory]
        [InlineData(TiposTAC.ValorInformado_tpPessoaDif, 300, 300)]
        [InlineData(TiposTAC.Percentual_tpPessoaDif, 10, 909.09)]
        [InlineData(TiposTAC.Percentual_Financiamento, 3, 300)]
        [InlineData(TiposTAC.FaixaDeValor_tpPessoaDif_Fixo, 300, 0)]
        [InlineData(TiposTAC.FaixaDeValor_tpPessoaDif_ValorPercentual, 0, 200)]
        public void TacPorcentual_ConformeTipoDoProduto(TiposTAC pTipo, double pValorTac, double pEsperado)
        {
            Produto produto = new Produto();
            // ValorInformado passes the 300 through, and Percentual_Financiamento takes 3% of
            // 10.000. The band-with-percentage type picks the 2% band for 10.000, which gives 200.
            produto.Condicoes.TipoTAC = pTipo;
            produto.Condicoes.ValorTAC = pValorTac;
            produto.Condicoes.FaixaValores.Add(new FaixaValorTAC { ValorFaixa = 5000, ValorTAC = 100, Tipo = TiposValorPercentual.Valor });
            produto.Condicoes.FaixaValores.Add(new FaixaValorTAC { ValorFaixa = 20000, ValorTAC = 2, Tipo = TiposValorPercentual.Porcentagem });
            produto.Condicoes.FaixaValores.Add(new FaixaValorTAC { ValorFaixa = 1e9, ValorTAC = 900, Tipo = TiposValorPercentual.Valor });

            // 10 / 110 × 100 = 9,0909%; a tabela do Calcular é nova (TAC zero); 10.000 na faixa de 2%.
            Simulacao simulacao = Calcular(Politica(Item(1, TC.ConformeRegraTACPorcentual, 0)), pProduto: produto);

            // The item defaults to financed and debited, so the TAC lands on the principal and the
            // net amount stays at 10.000.
            AssertDespesas(simulacao, 10000 + pEsperado, 10000, pEsperado);
        }

        [Theory]
        [InlineData(4000, 120)]
        [InlineData(10000, 130)]
        [InlineData(30000, 0)]
        public void TacValor_PelasFaixasDaRegra(double pValorFinanciado, double pEsperado)
        {
            Regra regra = NovaRegra();
            // Bands are chosen by the requested amount. Up to 5.000 the TAC is a fixed 120. Up to
            // 20.000 it is a percentage capped by ValorTacMax. Above that it is a typed value that
            // is not taken from ValorTac.
            regra.Despesas.Tac.Add(new ParametroRegraTac { Tipo = TiposTac.Valor, ValorTac = 120, ValorSolicitadoInicial = 0, ValorSolicitadoFinal = 5000 });
            regra.Despesas.Tac.Add(new ParametroRegraTac { Tipo = TiposTac.Percentual, ValorTac = 1.5, ValorTacMax = 130, ValorSolicitadoInicial = 5000.01, ValorSolicitadoFinal = 20000 });
            regra.Despesas.Tac.Add(new ParametroRegraTac { Tipo = TiposTac.Digitado, ValorTac = 999, ValorSolicitadoInicial = 20000.01, ValorSolicitadoFinal = 1e9 });

            // 1,5% de 10.000 = 150, limitado ao máximo 130 da faixa; a digitada fica em zero.
            Simulacao simulacao = Calcular(Politica(Item(1, TC.ConformeRegraTACValor, 0, false, true)), NovasCondicoes(pValorFinanciado), regra);

            // Debited but not financed, so the principal equals the financed amount and the net
            // amount loses the TAC.
            AssertDespesas(simulacao, pValorFinanciado, pValorFinanciado - pEsperado, pEsperado);
        }

        [Fact]
        public void Erros_SemRegraDeTacETipoDeCalculoDesconhecido()
        {
            // Raised during parametrization, before any calculation, when a rule-based TAC item
            // has no TAC rule.
            ErroAutException semRegra = Assert.Throws<ErroAutException>(() => new Calculadora().Despesas(Politica(Item(1, TC.ConformeRegraTACValor, 0)), null));
            Assert.Equal(90500435, semRegra.Codigo);

            // An expense type the calculation does not handle fails with its numeric enum value as
            // the first error parameter.
            ErroAutException desconhecido = Assert.Throws<ErroAutException>(() => Calcular(Politica(Item(1, TC.TCSDPorBruto, 10))));
            Assert.Equal(90500089, desconhecido.Codigo);
            Assert.Equal(((int)TC.TCSDPorBruto).ToString(), desconhecido.Parametros[0]);
        }

        [Fact]
        public void DespesaInformada_SubstituiAPoliticaOuIgnoraTodaAPolitica()
        {
            PoliticaDespesa politica = Politica(Item(2, TC.PercentualVlrFinanciado, 1.5, true, true, 0, 1e9), Item(3, TC.ValorFixo_x_QtdParcelas, 10));
            CondicoesFinanciamento condicoes = NovasCondicoes();
            // Informed expenses are matched to policy items by code and item number.
            condicoes.Despesas.Add(new DespesaPadrao { Codigo = 7, Item = 2, Valor = 99 });
            condicoes.Despesas.Add(new DespesaPadrao { Codigo = 7, Item = 3, Valor = 1, Isentar = true });

            // A informada troca 150 por 99 (valor fixo); a isenta mantém os 10 × 12 da política,
            // mas não entra no principal.
            Simulacao simulacao = Calcular(politica, condicoes);
            AssertDespesas(simulacao, 10000 + 99, 10000, 99, 120);
            // The replacement is written into the caller's policy object: the item turns into a
            // fixed value of 99.
            Assert.Equal(TC.ValorFixo, politica.Itens[0].TipoCalculo);
            Assert.Equal(99, politica.Itens[0].Valor);
            Assert.Equal(new[] { false, true }, simulacao.Despesas.Select(x => x.Isentar));

            condicoes = NovasCondicoes();
            // With IgnoraDespesaPolitica, the policy item is dropped and only the informed expense
            // remains. It keeps its own code, item, flags and both calculation types.
            condicoes.Despesas.IgnoraDespesaPolitica = true;
            condicoes.Despesas.Add(new DespesaPadrao { Codigo = 9, Item = 4, Valor = 250, Financia = false, Debita = true, TipoCalculo = TC.ValorFixo, TipoCalculoOriginal = TC.PercentualBruto });
            simulacao = Calcular(Politica(Item(2, TC.ValorFixo_x_QtdParcelas, 10)), condicoes);
            AssertDespesas(simulacao, 10000, 10000 - 250, 250);
            Assert.Equal(new[] { 9, 4 }, new[] { simulacao.Despesas[0].Codigo, simulacao.Despesas[0].Item });
            Assert.Equal(new[] { TC.ValorFixo, TC.PercentualBruto }, new[] { simulacao.Despesas[0].TipoCalculo, simulacao.Despesas[0].TipoCalculoOriginal });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RecalculoValidacaoTC_DevolveOuIncluiATC(bool pComTC)
        {
            Produto produto = new Produto();
            produto.Condicoes.TipoTAC = TiposTAC.ValorInformado_tpPessoaDif;
            produto.Condicoes.ValorTAC = 300;
            CondicoesFinanciamento condicoes = NovasCondicoes();
            // The informed item 1 replaces the policy's 500 with 100 in both rows.
            condicoes.Despesas.RecalculoValidacaoTC = true;
            condicoes.Despesas.Add(new DespesaPadrao { Codigo = 7, Item = 1, Valor = 100, Financia = true, TipoCalculo = TC.ValorFixo });
            if (pComTC)
            {
                condicoes.Despesas.Add(new DespesaPadrao { Codigo = 7, Item = 2, Valor = 250, Financia = true, TipoCalculo = TC.ConformeRegraTACPorcentual });
            }

            Simulacao simulacao = Calcular(Politica(Item(1, TC.ValorFixo, 500, true, true, 0, 1e9), Item(2, TC.ConformeRegraTACPorcentual, 0)), condicoes, pProduto: produto);

            // A TC informada vai a zero, 250 a devolver; sem ela, a da política (300) entra no fim.
            if (pComTC)
            {
                AssertDespesas(simulacao, 10100, 10000, 100, 0);
            }
            else
            {
                AssertDespesas(simulacao, 10400, 10000, 100, 300);
            }

            // The indices point into simulacao.Despesas, where 1 is the TC position, and -1 means
            // no such change. Each run sets only one of altered or included.
            Assert.Equal(pComTC ? 1 : -1, simulacao.Despesas.IndiceDespesaTCAlterada);
            Assert.Equal(pComTC ? -1 : 1, simulacao.Despesas.IndiceDespesaTCIncluida);
            Assert.Equal(pComTC ? 250 : 0, simulacao.Despesas.ValorTCASerDevolvido);
        }

        [Theory]
        [InlineData(TipoRegraOperacao.Normal, null)]
        [InlineData(TipoRegraOperacao.Refinancimento, "BC")]
        public void LiberacaoDocumento_ELiberacoesDaOperacao(TipoRegraOperacao pTipo, string pBeneficiario)
        {
            PoliticaDespesa politica = Politica(Item(5, TC.LibDocumento, 40), Item(6, TC.LibDocumento, 40), Item(7, TC.LibDocumento, 40));
            // Items 5 and 6 are tied to the TED and BOL release types; item 7 has no eligibility.
            politica.Itens[0].Elegibilidade = new Elegibilidade { UtilizaTipoLiberacao = true, Liberacao = "TED" };
            politica.Itens[1].Elegibilidade = new Elegibilidade { UtilizaTipoLiberacao = true, Liberacao = "BOL" };
            Liberacoes liberacoes = new Liberacoes { Liberacao("H1", "TED", 6000), Liberacao("H2", "BOL", 3000, TipoBeneficiario.Terceiro), Liberacao("H3", "TED", 1000, TipoBeneficiario.Outros) };
            CondicoesFinanciamento condicoes = NovasCondicoes();
            condicoes.TipoRegraOperacao = pTipo;
            Calculadora calculadora = new Calculadora();

            Simulacao simulacao = Calcular(politica, condicoes, pLiberacoes: liberacoes, pBo: calculadora);

            // Despesas de documento em zero (a sem tipo de liberação também, sem cálculo).
            AssertDespesas(simulacao, 10000, 10000, 0, 0, 0);
            Assert.Equal(new[] { 5, 6, 7 }, simulacao.Despesas.Select(x => x.Item));
            // The operation holds its own copy of the releases, in input order, with the history
            // code as CodMov and the value as VlrLib.
            Liberacao[] liberadas = calculadora.Operacao.Liberacoes;
            Assert.Equal(new[] { "H1", "H2", "H3" }, liberadas.Select(x => x.CodMov));
            Assert.Equal(new double[] { 6000, 3000, 1000 }, liberadas.Select(x => x.VlrLib));
            // TpBene is set only in the refinancing row and only for the client release.
            // Third-party and other beneficiaries stay null.
            Assert.Equal(new[] { pBeneficiario, null, null }, liberadas.Select(x => x.TpBene));
        }

        [Fact]
        public void TaxaContemComissao_DistribuiOLiquidoNasLiberacoes()
        {
            Regra regra = NovaRegra();
            // With the commission included in the rate and PossuiComissaoHistoricoFinanceiro set,
            // the net amount is spread over the releases, and the client rate is still reported as
            // 2.
            regra.TaxaPrazos.TaxaJurosContemComissao = true;
            PoliticaDespesa politica = Politica(Item(1, TC.PercentualVlrFinanciado, 1.5, false, true));
            politica.PossuiComissaoHistoricoFinanceiro = true;
            Liberacoes liberacoes = new Liberacoes { Liberacao("H1", "TED", 5000), Liberacao("H2", "TED", 0, TipoBeneficiario.Outros), Liberacao("H3", "TED", 0, TipoBeneficiario.Terceiro) };
            Calculadora calculadora = new Calculadora();

            Simulacao simulacao = Calcular(politica, pRegra: regra, pLiberacoes: liberacoes, pBo: calculadora);

            // Líquido 9.850: os 4.850 que faltam vão à primeira zerada que não é de Outros.
            AssertDespesas(simulacao, 10000, 9850, 150);
            // The caller's release list is updated in place, and the operation's copy matches it.
            Assert.Equal(new double[] { 5000, 0, 4850 }, liberacoes.Select(x => x.Valor));
            Assert.Equal(new double[] { 5000, 0, 4850 }, calculadora.Operacao.Liberacoes.Select(x => x.VlrLib));
            Assert.Equal(2, simulacao.TaxaCliente);
        }

        [Theory]
        [InlineData(new double[] { 7000, 3000 }, new[] { 0, 1 }, new double[] { 7000, 2850 })]
        [InlineData(new double[] { 12000, 500 }, new[] { 0, 1 }, new double[] { 9350, 500 })]
        [InlineData(new double[] { 5000, 3000, 500 }, new[] { 0, 1, 2 }, new double[] { 5000, 4350, 500 })]
        [InlineData(new double[] { 5000, 4850 }, new[] { 0, 1 }, new double[] { 5000, 4850 })]
        // Sobra maior que a liberação acima do total: ela zera e o resto sai do fim.
        [InlineData(new double[] { 10000, 7000, 7000, 7000 }, new[] { 0, 1, 1, 1 }, new double[] { 0, 7000, 2850, 0 })]
        // Duas acima do total: uma por vez.
        [InlineData(new double[] { 10000, 12000 }, new[] { 0, 1 }, new double[] { 0, 9850 })]
        public async Task DistribuirValores_SobraEFalta(double[] pValores, int[] pTipos, double[] pEsperados)
        {
            Liberacoes liberacoes = new Liberacoes();
            // Each entry's beneficiary type is the value from pTipos cast to TipoBeneficiario.
            for (int i = 0; i < pValores.Length; i++)
            {
                liberacoes.Add(Liberacao("H", "TED", pValores[i], (TipoBeneficiario)pTipos[i]));
            }

            // Sobra: sai do fim, ou a que passa do total fica em valor − sobra (no mínimo zero).
            // Falta: à última positiva que não é de Outros.
            bool ajustado = false;
            // Runs on a worker thread and waits at most 10 seconds, so a distribution that never
            // finishes fails the test instead of blocking the run.
            Task distribuir = Task.Run(() => new BoLiberacao().DistribuirValores(liberacoes, 9850, out ajustado));
            Assert.Same(distribuir, await Task.WhenAny(distribuir, Task.Delay(10000)));

            // Traces against 9.850: 7.000 + 3.000 is 150 over, taken from the last, leaving 2.850.
            // 12.000 alone passes the total, so it becomes 12.000 − 2.650 = 9.350. 8.500 is 1.350
            // short, and the shortfall goes to the 3.000 because the third entry's type is
            // skipped. 10.000 + 21.000 is 21.150 over: the 10.000 goes to zero, and the remaining
            // 11.150 clears the last 7.000 and cuts the next one to 2.850.
            Assert.Equal(pEsperados, liberacoes.Select(x => x.Valor));
            // ajustado is true in exactly the rows whose input sum differs from 9.850.
            Assert.Equal(pValores.Sum() != 9850, ajustado);
        }

        [Fact]
        public void DistribuirValores_SobraSoNasLiberacoesLivres()
        {
            Liberacoes liberacoes = new Liberacoes { Liberacao("H1", "TED", 7000), Liberacao("H2", "TED", 3000), Liberacao("H3", "TED", 100) };
            // Numero is set to 1, 2 and 3 because the type dictionary is keyed by release number,
            // not by position.
            liberacoes.ForEach(x => x.Numero = liberacoes.IndexOf(x) + 1);
            Dictionary<int, TipoLiberacaoRefinReneg> tipos = new Dictionary<int, TipoLiberacaoRefinReneg> { { 1, TipoLiberacaoRefinReneg.Compra }, { 2, TipoLiberacaoRefinReneg.Refinanciamento } };

            // A única livre (100) não cobre a sobra de 250.
            bool ajustado;
            // The overload with the type dictionary throws instead of taking the surplus from
            // releases marked as purchase or refinancing.
            ErroAutException erro = Assert.Throws<ErroAutException>(() => new BoLiberacao().DistribuirValores(liberacoes, 9850, tipos, out ajustado));
            Assert.Equal(90500642, erro.Codigo);

            // Livre a primeira (7.000): a sobra sai dela, não das de compra e refinanciamento do fim.
            tipos = new Dictionary<int, TipoLiberacaoRefinReneg> { { 2, TipoLiberacaoRefinReneg.Compra }, { 3, TipoLiberacaoRefinReneg.Refinanciamento } };
            // The list from the failed call is reused. The expected 6.750 = 7.000 − 250 holds only
            // if the failed call left the amounts as they were.
            new BoLiberacao().DistribuirValores(liberacoes, 9850, tipos, out ajustado);
            Assert.Equal(new double[] { 6750, 3000, 100 }, liberacoes.Select(x => x.Valor));
        }

        [Fact]
        public void Renegociacao_IocComplementar365()
        {
            CondicoesFinanciamento condicoes = NovasCondicoes();
            condicoes.TipoRegraOperacao = TipoRegraOperacao.Renegociacao;
            Regra regra = NovaRegra();
            // Turns on the 365-day complement for this renegotiation.
            regra.RefinReneg.FuncionamentoRotina.CalcIocComplementar365RenegRefin = true;
            BoIOCCompl365 originais = new BoIOCCompl365();
            // The last argument is the installment principal (1.000 and 400), and only it enters
            // the IOC arithmetic. Each operation's terms count from its own base date.
            originais.Adicionar("OP1", new DateTime(2023, 9, 1), 7, new DateTime(2024, 3, 10), 1100, 1000);
            originais.Adicionar("OP1", new DateTime(2023, 9, 1), 8, new DateTime(2024, 4, 10), 1100, 1000);
            originais.Adicionar("OP1", new DateTime(2023, 9, 1), 9, new DateTime(2024, 9, 10), 1100, 1000);
            originais.Adicionar("OP2", new DateTime(2024, 1, 15), 1, new DateTime(2024, 2, 15), 450, 400);
            condicoes.OperacoesOriginaisRenegociacao = originais.RetornarOperacoes();

            Simulacao simulacao = Calcular(new PoliticaDespesa(), condicoes, regra);

            // OP1: prazos 191 e 222 dias (a de 375 não conta): 1.000 × 0,0082% × (174 + 143) =
            // 25,99. OP2: 31 dias: 400 × 0,0082% × 334 = 10,95.
            Assert.Equal(new[] { "OP1", "OP2" }, simulacao.OperacoesOriginaisRenegociacao.Select(x => x.NumeroOperacao));
            // An installment due 365 days or more after its base date adds nothing. Each remaining
            // installment pays the daily rate on the days left up to 365.
            Assert.Equal(new[] { 25.99, 10.95 }, simulacao.OperacoesOriginaisRenegociacao.Select(x => Math.Round(x.ValorIocComplementar365, 2)));
            Assert.Equal(new[] { 3, 1 }, simulacao.OperacoesOriginaisRenegociacao.Select(x => x.Parcelas.Count));

            // IOC do principal sem a renegociação menos os 3.400 renegociados: 0,38% + o diário.
            IOCComplementarCalc complementar = simulacao.IOCComplementarCalc;
            // Compared with a separate run without the renegotiation, so it equals the ordinary
            // principal for the same conditions. The 3.400 is OP1's three installments of 1.000
            // plus OP2's 400, including the installment beyond 365 days.
            Assert.Equal(Calcular(new PoliticaDespesa()).ValorPrincipal, complementar.ValorPrincipalTotal, 2);
            Assert.Equal(3400, complementar.ValorPrincipalParcReneg);
            Assert.Equal(complementar.ValorPrincipalTotal - 3400, complementar.ValorSolicitado, 2);
            Assert.Equal(12, complementar.Parcelas.Count);
            // Each of the 12 installments pays principal × daily rate × term, within about a cent
            // of rounding.
            Assert.All(complementar.Parcelas, x => Assert.Equal(x.PrincipalParcela * Dia * x.Prazo, x.ValorIOC, 0.011));
            Assert.Equal(Math.Round(complementar.ValorSolicitado * 0.0038 + complementar.Parcelas.Sum(x => x.ValorIOC), 2), complementar.ValorIocCalc, 2);

            // The simulation's IOC is the originals' complements plus the new calculation, and it
            // is also written back into the caller's conditions. Because it is financed, it sits
            // on top of the 10.000.
            Assert.Equal(25.99 + 10.95 + complementar.ValorIocCalc, simulacao.ValorIOC, 2);
            Assert.Equal(simulacao.ValorIOC, condicoes.ValorIOC, 2);
            Assert.Equal(10000 + simulacao.ValorIOC, simulacao.ValorPrincipal, 2);
        }

        [Fact]
        public void BoIOCCompl365_PorSiSo()
        {
            DateTime database = new DateTime(2024, 1, 1);
            // TipoIOC, TipoPessoa and TaxaJuros feed both the complement and the principal-total
            // calculation.
            BoIOCCompl365 bo = new BoIOCCompl365 { TipoIOC = TipoIOC.Regulamentar2219, TipoPessoa = TipoPessoa.F, TaxaJuros = 2 };
            bo.Adicionar("A", new DateTime(2023, 6, 1), 1, database.AddDays(5), 50, 999);
            // Adding installment 1 of A again replaces the first entry. Its amount and its older
            // base date are gone, as the checks on Database and ValorPrincipal show.
            bo.Adicionar("A", database, 1, database.AddDays(1), 110, 1000);
            bo.Adicionar("A", database, 2, database.AddDays(364), 110, 2000);
            bo.Adicionar("A", database, 3, database.AddDays(365), 110, 3000);
            bo.Adicionar("A", database, 4, database, 110, 4000);
            // B's only installment is due before its base date, so its term is negative.
            bo.Adicionar("B", database, 1, database.AddDays(-10), 110, 500);

            OperacoesOriginaisRenegociacao operacoes = bo.RetornarOperacoes();
            Assert.Equal(new[] { 4, 1 }, operacoes.Select(x => x.Parcelas.Count));
            Assert.Equal(database, operacoes[0].Database);
            Assert.Equal(new double[] { 1000, 2000, 3000, 4000 }, operacoes[0].Parcelas.Select(x => x.ValorPrincipal));

            // Só os prazos de 1 e 364 dias: 1.000 × 0,0082% × 364 + 2.000 × 0,0082% × 1 = 30,01.
            bo.CalcularIOCComplementar();
            // Only terms strictly between 0 and 365 days get an entry. Installment 3 (365 days)
            // and installment 4 (0 days) drop out, and B gets none.
            Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 2, 364 } }, bo.Prazos["A"]);
            // IOC over the actual term: 1.000 × 0,000082 × 1 = 0,08 and 2.000 × 0,000082 × 364 =
            // 59,70. The 365-day values are 1.000 × 0,000082 × 365 = 29,93 and 59,86.
            Assert.Equal(new Dictionary<int, double> { { 1, 0.08 }, { 2, 59.70 } }, bo.ValoresIocPrazo["A"]);
            Assert.Equal(new Dictionary<int, double> { { 1, 29.93 }, { 2, 59.86 } }, bo.ValoresIoc365["A"]);
            Assert.False(bo.ValoresIocPrazo.ContainsKey("B"));
            // ValoresPrincipais keeps every installment, including those that produce no IOC.
            Assert.Equal(new[] { 4, 1 }, new[] { bo.ValoresPrincipais["A"].Count, bo.ValoresPrincipais["B"].Count });
            // The complement is the 365-day value minus the term value: (29,93 − 0,08) + (59,86 −
            // 59,70) = 30,01. B gets 0.
            Assert.Equal(new[] { 30.01, 0 }, operacoes.Select(x => Math.Round(x.ValorIocComplementar365, 2)));

            // Until CalcularIOCPrincipalTotal runs, the result has no installments and no
            // requested amount.
            Assert.Empty(bo.ObterResultadoIocComplCalculo().Parcelas);
            Assert.Equal(0, bo.ObterResultadoIocComplCalculo().ValorSolicitado);

            CalculoOperacao operacao = new CalculoOperacao { DtBase = database, QtdParc = 3, VlrSol = 777, VlrParc = 55, TxJurosCL = 9 };
            operacao.IOC.TpIoc = ClIoc.Ioc2219;
            operacao.IOC.PrIsentoIoc = 5;
            operacao.IOC.PrIsentoIocAdic = 6;
            // The operation is only borrowed. Afterwards its amount, installment value and
            // exemption percentages are back to their earlier values, but TxJurosCL is left at the
            // bo's TaxaJuros of 2.
            bo.CalcularIOCPrincipalTotal(15000, operacao);

            Assert.Equal(new double[] { 777, 55, 5, 6, 2 }, new[] { operacao.VlrSol, operacao.VlrParc, operacao.IOC.PrIsentoIoc, operacao.IOC.PrIsentoIocAdic, operacao.TxJurosCL });
            // 15.000 − 10.500 renegociados = 4.500 a 2% a.m. em 31, 60 e 91 dias: parcela 1.561,08,
            // amortizações 1.468,05, 1.502,48 e 1.529,47; IOC 17,10 + 3,73 + 7,39 + 11,42.
            IOCComplementarCalc resultado = bo.ObterResultadoIocComplCalculo();
            Assert.Equal(database, resultado.Database);
            // 10.500 is every stored principal, including B's 500 and the 0- and 365-day
            // installments. The remaining 4.500 is spread over the operation's 3 installments.
            Assert.Equal(new double[] { 4500, 10500, 15000 }, new[] { resultado.ValorSolicitado, resultado.ValorPrincipalParcReneg, resultado.ValorPrincipalTotal });
            // Terms run from the base date to monthly due dates: 31, 60 and 91 days, in a leap
            // year.
            Assert.Equal(new[] { 31, 60, 91 }, resultado.Parcelas.Select(x => x.Prazo));
            Assert.Equal(new[] { 3.73, 7.39, 11.42 }, resultado.Parcelas.Select(x => x.ValorIOC));
            Assert.Equal(39.64, resultado.ValorIocCalc, 2);
            // ObterValorIOC adds the originals' 365-day complement to the new calculation's IOC.
            Assert.Equal(30.01 + 39.64, bo.ObterValorIOC(), 2);
        }
    }
}
