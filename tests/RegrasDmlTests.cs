/*
 * These tests cover the rule collections and converters of the DML layer. They check index lookup
 * by installment count and rate, the extreme and minimum valid installment counts, and sorting and
 * searching by validity date. They also check per-age financing limits, history selection derived
 * from valid histories, and commission, periodicity, state-code and expense-group conversions.
 * Each test builds its own data, apart from the shared two-rule fixture from Taxas(). Tests that
 * read DataTable text run inside EmPtBr, which sets Brazilian formatting and then restores the
 * previous culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IXTEREN.Calculos.DML;
using IXTEREN.Util.DML;
using Xunit;
using static IXTEREN.Util.DML.JDEnum;

namespace IXTEREN.Calculos.Tests
{
    public class RegrasDmlTests
    {
        // Regra 0: 6 a 12 parcelas, taxas de 1,0 a 2,0; regra 1: 3 a 5 e 24 parcelas, taxas de 2,5 a 3,5.
        private static TaxasRegra Taxas()
        {
            // The order of the rules matters, because RetornarIndiceFaixa returns each rule's
            // position in the list. Rule 1 has two installment ranges, so a count of 24 lands in
            // its second range, at index 1.
            var regra0 = new TaxaRegra();
            regra0.FaixaParcela.Add(new FaixaParcela { Inicial = 6, Final = 12 });
            regra0.FaixaTaxas.Add(new FaixaTaxa { Inicial = 1.0, Final = 2.0 });
            var regra1 = new TaxaRegra();
            regra1.FaixaParcela.Add(new FaixaParcela { Inicial = 3, Final = 5 });
            regra1.FaixaParcela.Add(new FaixaParcela { Inicial = 24, Final = 24 });
            regra1.FaixaTaxas.Add(new FaixaTaxa { Inicial = 2.5, Final = 3.5 });
            return new TaxasRegra { regra0, regra1 };
        }

        // Os textos das tabelas seguem a cultura corrente; o sistema roda em pt-BR.
        private static void EmPtBr(Action acao)
        {
            // The previous culture is saved so the finally block can restore it even when an
            // assertion inside the action throws. CurrentCulture is per thread, so other tests are
            // not affected.
            CultureInfo anterior = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try { acao(); }
            finally { CultureInfo.CurrentCulture = anterior; }
        }

        [Fact]
        public void TaxasRegra_RetornarIndiceFaixa_PorParcelaPorTaxaEPorAmbas()
        {
            TaxasRegra taxas = Taxas();

            // A count of 4 falls in rule 1's range 3..5. A count of 13 falls in the gap between 12
            // and 24, which belongs to no rule.
            Assert.Equal(1, taxas.RetornarIndiceFaixa(4));
            Assert.Equal(-1, taxas.RetornarIndiceFaixa(13));
            // The out parameter gives the range's position inside the matched rule, here the
            // second range of rule 1. When nothing matches, both results are -1.
            Assert.Equal(1, taxas.RetornarIndiceFaixa(24, out int indiceParcela));
            Assert.Equal(1, indiceParcela);
            Assert.Equal(-1, taxas.RetornarIndiceFaixa(20, out indiceParcela));
            Assert.Equal(-1, indiceParcela);

            // A rate of 2.0 equals rule 0's upper bound, so the bound is inclusive. A rate of 2.2
            // lies between the two rules' rate ranges and matches neither.
            Assert.Equal(0, taxas.RetornarIndiceFaixa(2.0));
            Assert.Equal(-1, taxas.RetornarIndiceFaixa(2.2));
            Assert.Equal(1, taxas.RetornarIndiceFaixa(3.0, out int indiceTaxa));
            Assert.Equal(0, indiceTaxa);

            // With both arguments, the installment range and the rate range must belong to the
            // same rule.
            Assert.Equal(0, taxas.RetornarIndiceFaixa(10, 1.5));
            // 10 parcelas são da regra 0, cuja faixa de taxas não tem 3,0.
            Assert.Equal(-1, taxas.RetornarIndiceFaixa(10, 3.0));
        }

        [Fact]
        public void TaxasRegra_MaiorEMenorParcelaDeTodasAsRegras()
        {
            TaxasRegra taxas = Taxas();

            // The maximum, 24, comes from rule 1's single-value range and not from the first rule.
            Assert.Equal(24, taxas.RetornarMaiorParcela());
            // A primeira regra começa em 6; a segunda, em 3.
            Assert.Equal(3, taxas.RetornarMenorParcela());
            // On an empty collection these calls return fixed values, 0 for the maximum and 1 for
            // the minimum, rather than throwing.
            Assert.Equal(0, new TaxasRegra().RetornarMaiorParcela());
            Assert.Equal(1, new TaxasRegra().RetornarMenorParcela());
        }

        /// <summary>
        /// For a requested 13, no range contains it, so the result is the start of the nearest
        /// range above, 24..24. Past the top range there is nothing to round up to, so the result
        /// is -1.
        /// </summary>
        [Theory]
        [InlineData(1, 3)]     // abaixo de todas: início da faixa mais baixa
        [InlineData(8, 8)]     // dentro de uma faixa: a própria quantidade
        [InlineData(13, 24)]   // entre faixas: a faixa de valor único acima
        [InlineData(24, 24)]   // a própria faixa de valor único
        [InlineData(30, -1)]   // acima de todas
        public void TaxasRegra_RetornarQtdMinimaParcelaPossivel(int pedida, int esperada)
        {
            Assert.Equal(esperada, Taxas().RetornarQtdMinimaParcelaPossivel(pedida));
        }

        [Fact]
        public void TaxasPorValidade_OrdenarLocalizarEConverterEmTabela()
        {
            // The entries are added out of date order on purpose. The first lookup then shows that
            // the index is a position in the current list order.
            var taxas = new TaxasPorValidade
            {
                new TaxaPorValidade { Validade = new DateTime(2024, 3, 1), Taxa = 2.5, FaixaTaxa = "13 a 24" },
                new TaxaPorValidade { Validade = new DateTime(2024, 1, 1), Taxa = 1.99, FaixaTaxa = "1 a 12" },
                new TaxaPorValidade { Validade = new DateTime(2024, 2, 1), Taxa = 2.1, FaixaTaxa = "1 a 12" }
            };

            Assert.Equal(0, taxas.RetornaIndiceDataValidade(new DateTime(2024, 3, 1)));
            // The assertions after this call show that Ordenar sorts ascending by Validade.
            taxas.Ordenar();
            Assert.Equal(0, taxas.RetornaIndiceDataValidade(new DateTime(2024, 1, 1)));
            Assert.Equal(1, taxas.RetornaIndiceDataValidade(new DateTime(2024, 2, 1)));
            Assert.Equal(2, taxas.RetornaIndiceDataValidade(new DateTime(2024, 3, 1)));
            Assert.Equal(-1, taxas.RetornaIndiceDataValidade(new DateTime(2024, 4, 1)));

            EmPtBr(() =>
            {
                // Each row is joined with '|' so the column order (date, range, rate) and the
                // pt-BR formatting can be checked together. The formatting gives a day/month/year
                // date and a comma as the decimal separator.
                var linhas = taxas.ToDataTable().Rows.Cast<System.Data.DataRow>()
                    .Select(l => string.Join("|", l.ItemArray)).ToArray();
                Assert.Equal(new[] { "01/01/2024|1 a 12|1,99", "01/02/2024|1 a 12|2,1", "01/03/2024|13 a 24|2,5" }, linhas);
            });
        }

        private static RegraMaximoFinanciamento Maximo(int idade, double valor)
        {
            // Prazo and RiscoMaximo are fixed, so only age and amount vary between the rules.
            return new RegraMaximoFinanciamento { Idade = idade, ValorMaximo = valor, Prazo = 24, RiscoMaximo = 1234.5 };
        }

        [Fact]
        public void RegraMaximoFinanciamentos_RetornarPorIdadeRemoverRepetidasETabela()
        {
            var regras = new RegraMaximoFinanciamentos
            {
                Maximo(40, 1000), Maximo(30, 2000), Maximo(40, 3000), Maximo(40, 4000), Maximo(50, 5000)
            };

            // Idade repetida: vale a última da lista; idade ausente: regra vazia, não null.
            Assert.Equal(4000, regras.RetornarRegraFinanciamentoPorIdade(40).ValorMaximo);
            // An absent age yields an empty rule whose ValorMaximo is 0, so callers need no null
            // check.
            Assert.Equal(0, regras.RetornarRegraFinanciamentoPorIdade(45).ValorMaximo);

            // All three age-40 entries are removed, not only the first one, which leaves the ages
            // 30 and 50.
            regras.RemoverRegraFinanciamentoPorIdade(40);
            Assert.Equal(new[] { 30, 50 }, regras.Select(r => r.Idade).ToArray());

            EmPtBr(() =>
            {
                var linha = regras.ToDataTable().Rows[0].ItemArray;
                // Cells come out as preformatted strings. In pt-BR, 2000 becomes 2.000,00 and
                // 1234.5 becomes 1.234,50.
                Assert.Equal(new object[] { "30", "2.000,00", "24", "1.234,50" }, linha);
            });
        }

        [Fact]
        public void RegraLiberacoes_HistoricosSelecionadosRefeitosDosValidos()
        {
            var regra = new RegraLiberacoes();
            // The list is assigned while HistoricosValidos is still empty, which is the only case
            // where the assigned value is returned as-is.
            regra.HistoricosSelecionados = new List<string> { "999" };
            // Sem históricos válidos, a lista informada é mantida.
            Assert.Equal(new[] { "999" }, regra.HistoricosSelecionados);

            // Once valid histories exist, the getter rebuilds the selection from their codes and
            // drops the earlier "999".
            regra.HistoricosValidos.Add(new HistoricoValido { HistoricoFinanceiro = new HistoricoFinanceiro { Codigo = "101" } });
            regra.HistoricosValidos.Add(new HistoricoValido { HistoricoFinanceiro = new HistoricoFinanceiro { Codigo = "205" } });
            Assert.Equal(new[] { "101", "205" }, regra.HistoricosSelecionados);

            // Removing a valid history changes the next read, so the selection is recomputed on
            // each read rather than cached.
            regra.HistoricosValidos.RemoveAt(0);
            Assert.Equal(new[] { "205" }, regra.HistoricosSelecionados);
        }

        /// <summary>
        /// Index 3 resolves on both the three-entry and the four-entry strings. An index past the
        /// last entry yields SemFiltro instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("P;T;F;L", 3, TipoFiltroComissao.ValorFinanciado)]
        [InlineData("P;Q;F", 2, TipoFiltroComissao.SemFiltro)]
        [InlineData("P;T;F", 3, TipoFiltroComissao.ValorFinanciado)]
        [InlineData("P;T;F", 4, TipoFiltroComissao.SemFiltro)]
        public void RegraComissao_RetornarTipoFiltroComissao(string filtro, int indice, TipoFiltroComissao esperado)
        {
            Assert.Equal(esperado, RegraComissao.RetornarTipoFiltroComissao(filtro, indice));
        }

        /// <summary>
        /// An unrecognized code such as "Z" maps to NaoDefinido rather than failing.
        /// </summary>
        [Theory]
        [InlineData("H", TipoValorBaseCalculoComissao.HistoricoFinanceiro)]
        [InlineData("S", TipoValorBaseCalculoComissao.Isento)]
        [InlineData("Z", TipoValorBaseCalculoComissao.NaoDefinido)]
        public void RegraComissao_RetornarTipoValorBaseCalculoComissao(string codigo, TipoValorBaseCalculoComissao esperado)
        {
            Assert.Equal(esperado, RegraComissao.RetornarTipoValorBaseCalculoComissao(codigo));
        }

        /// <summary>
        /// Each case converts a proposal type to its letter code and the code back to a commission
        /// type.
        /// </summary>
        [Theory]
        [InlineData(TipoDeOperacaoProposta.OpCICad, "N", TipoOperacaoComissao.Normal)]
        [InlineData(TipoDeOperacaoProposta.OpTCCad, "F", TipoOperacaoComissao.Refinanciamento)]
        [InlineData(TipoDeOperacaoProposta.OpTCReneg, "G", TipoOperacaoComissao.Renegociacao)]
        public void RegraComissao_TipoOperacaoIdaEVolta(TipoDeOperacaoProposta proposta, string codigo, TipoOperacaoComissao tipo)
        {
            Assert.Equal(codigo, RegraComissao.RetornarTipoOperacaoComissao(proposta));
            Assert.Equal(tipo, RegraComissao.RetornarTipoOperacaoComissao(codigo));
        }

        /// <summary>
        /// Each rule operation type maps to one proposal operation type.
        /// </summary>
        [Theory]
        [InlineData(TipoRegraOperacao.Refinancimento, TipoDeOperacaoProposta.OpTCRefin)]
        [InlineData(TipoRegraOperacao.Renegociacao, TipoDeOperacaoProposta.OpTCReneg)]
        [InlineData(TipoRegraOperacao.Normal, TipoDeOperacaoProposta.OpNormal)]
        public void RegraComissao_RetornarTiposDeOperacaoComissao(TipoRegraOperacao regra, TipoDeOperacaoProposta esperado)
        {
            Assert.Equal(esperado, RegraComissao.RetornarTiposDeOperacaoComissao(regra));
        }

        /// <summary>
        /// Every periodicity must survive the round trip both ways. NaoDefinido pairs with the
        /// empty string.
        /// </summary>
        [Theory]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.Anual, "A")]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.Bimestral, "B")]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.Mensal, "M")]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.Semestral, "S")]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.Trimestral, "T")]
        [InlineData(TabelaFinanciamento.TipoPeriodicidade.NaoDefinido, "")]
        public void TabelaFinanciamento_ConverterTipoPeriodicidadeNosDoisSentidos(TabelaFinanciamento.TipoPeriodicidade tipo, string letra)
        {
            Assert.Equal(letra, TabelaFinanciamento.ConverterTipoPeriodicidade(tipo));
            Assert.Equal(tipo, TabelaFinanciamento.ConverterTipoPeriodicidade(letra));
        }

        [Theory]
        [InlineData("SP", "SP")]
        [InlineData("XX", "")]
        [InlineData(null, "RJ")]
        public void RegraPrincipal_UfConhecidaDesconhecidaENula(string informada, string esperada)
        {
            // Uf starts as "RJ", so the null case shows that assigning null keeps the old value.
            // An unknown code such as "XX" instead clears the value to an empty string.
            var regra = new RegraPrincipal { Uf = "RJ" };
            regra.Uf = informada;
            Assert.Equal(esperada, regra.Uf);
        }

        [Fact]
        public void TipoDespesa_DescricaoECodigoDoGrupo()
        {
            // Only GrupoDespesa is set. Both the description and the numeric code are derived from
            // it.
            var tipo = new TipoDespesa { GrupoDespesa = TipoGrupoDespesa.Comissao };
            Assert.Equal("Comissão", tipo.DescrGrupoDespesa);
            Assert.Equal("2", tipo.CodigoGrupoDespesa);
        }
    }
}
