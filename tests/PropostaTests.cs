using System;
using System.Collections.Generic;
using System.Linq;
using IXTEREN.Calculos.BLL;
using IXTEREN.Calculos.DML;
using IXTEREN.Util;
using IXTEREN.Util.DML;
using Xunit;

namespace IXTEREN.Calculos.Tests
{
    /// <summary>
    /// Propostas de empréstimo por BoCalculoPropostaEmpr.Calcular: 10.000,00 a 2% ao mês em 12
    /// parcelas mensais a partir de 01/03/2024, IOC regulamentar (física 0,38% + 0,0082% ao dia).
    /// Os valores esperados vêm de um cálculo à parte (python): fator price de 30 em 30 dias, parcela
    /// = principal × fator, taxa do cliente = TIR do principal nos vencimentos reais, principal de
    /// cada parcela pelo saldo devedor, IOC = 0,38% do liberado + principal × 0,0082% × dias.
    /// </summary>
    public class PropostaTests
    {
        private static readonly DateTime DataBase = new DateTime(2024, 3, 1);

        public PropostaTests()
        {
            Banco.Preparar();
        }

        private static Regra NovaRegra(TiposMetodoParaCalculo pMetodo)
        {
            Regra regra = new Regra();
            regra.TaxaPrazos.MetodoCalculo = pMetodo;
            regra.TaxaPrazos.Iof.Tipo = TipoIOC.Regulamentar2219;
            regra.TaxaPrazos.Iof.IocRegra.Financia = true;
            TaxaRegra faixa = new TaxaRegra() { TaxaTabelao = 2 };
            faixa.FaixaParcela.Add(new FaixaParcela() { Inicial = 1, Final = 48 });
            regra.TaxaPrazos.Taxas.Add(faixa);
            return regra;
        }

        private static CondicoesFinanciamento Condicoes(double pSolicitado, double pParcela, double pTaxa)
        {
            return new CondicoesFinanciamento() { DataBase = DataBase, QuantidadeParcelas = 12, ValorFinanciado = pSolicitado, ValorParcela = pParcela, TaxaCliente = pTaxa, Carencia = 30 };
        }

        private static Simulacao Calcular(ValorMeta pMeta, Regra pRegra, CondicoesFinanciamento pCondicoes, Produto pProduto = null, Cliente pCliente = null, BoCalculoPropostaEmpr pBo = null)
        {
            if (pProduto == null)
            {
                pProduto = new Produto();
                pProduto.Condicoes.TipoPessoa = TipoPessoa.F;
            }
            return (pBo ?? new BoCalculoPropostaEmpr()).Calcular(pMeta, pProduto, pRegra, pCliente, pCondicoes, new PoliticaDespesa(), new Liberacoes(), TiposCalculoTxCetAm.Base365, ClBaseClcJr.C_360);
        }

        private static Simulacao PropostaMetaParcelaPadrao()
        {
            return Calcular(ValorMeta.ValorParcela, NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa), Condicoes(10000, 0, 2));
        }

        [Fact]
        public void MetaParcela_PessoaFisica_IocFinanciado()
        {
            Simulacao s = PropostaMetaParcelaPadrao();

            Assert.Equal(10000, s.ValorFinanciado);
            Assert.Equal(210.45, s.ValorIOC);
            Assert.Equal(10210.45, s.ValorPrincipal);
            Assert.Equal(0.0945596, s.FatorPrice, 1e-7);
            Assert.Equal(965.50, s.ValorParcela);
            Assert.Equal(11586.00, s.ValorBruto);
            Assert.Equal(10000, s.ValorLiquido);
            Assert.Equal(31, s.Carencia);
            Assert.Equal(12, s.Parcelas.Count);
            double[] principais = { 758.45, 780.07, 789.64, 810.86, 822.10, 838.77, 859.35, 873.21, 893.34, 909.03, 927.46, 948.17 };
            double[] iocs = { 1.93, 3.90, 5.96, 8.11, 10.31, 12.66, 15.08, 17.54, 20.15, 22.81, 25.62, 28.38 };
            for (int i = 0; i < 12; i++)
            {
                Parcela p = s.Parcelas[i];
                Assert.Equal(i + 1, p.Numero);
                Assert.Equal(DataBase.AddMonths(i + 1), p.DataVencimento);
                Assert.Equal(965.50, p.ValorParcela);
                Assert.Equal(principais[i], p.PrincipalParcela);
                Assert.Equal(p.ValorParcela, Math.Round(p.PrincipalParcela + p.JurosParcela, 2));
                Assert.Equal(iocs[i], p.ValorIOC);
            }
            Assert.Equal(s.ValorPrincipal, Math.Round(s.Parcelas.Sum(p => p.PrincipalParcela), 2));

            // O IOC é o do CalculoIOC sobre o mesmo cronograma: 0,38% de 10.000 + o de cada parcela.
            CalculoIOC ioc = new CalculoIOC(ClIoc.Ioc2219) { TpFJ = CalculoIOC.ClFJ.Fisica };
            ioc.Calcular(DataBase, 12, 10000, s.ValorPrincipal, s.Taxa.Ap.Mes, new Juros() { BaseClc = ClBaseClcJr.C_360, TpPer = ClPerJr.C_JrMensal, TpSC = TpJrSC.Simples },
                s.Parcelas.Select(p => p.DataVencimento).ToArray(), s.Parcelas.Select(p => p.ValorParcela).ToArray(), principais, 0);
            Assert.Equal(s.ValorIOC, ioc.ValorCalculado);

            // A parcela amortiza o principal à TIR nos vencimentos reais (AP); a taxa informada é a
            // do cliente (método de taxa fixa); o ano compõe 12 meses, o CET 365/30 meses de 365/12 dias.
            Assert.Equal(2, s.Taxa.Cl.Mes);
            Assert.Equal(26.824179, s.Taxa.Cl.Ano, 1e-5);
            Assert.Equal(1.961815, s.Taxa.Ap.Mes, 1e-5);
            Assert.Equal(26.255611, s.Taxa.Ap.Ano, 1e-4);
            Assert.Equal(2.328214, s.Taxa.Cet.Mes, 1e-5);
            Assert.Equal(32.315475, s.Taxa.Cet.Ano, 1e-4);
            Assert.Equal(1.961815, s.Taxa.Nominal.Mes, 1e-5);
            Assert.Equal(26.255611, s.Taxa.Nominal.Ano, 1e-4);
        }

        [Theory]
        [InlineData(TiposMoraProduto.Isento, TipoSimplesComposto.Nenhum, 1.0, 12.682503)]
        [InlineData(TiposMoraProduto.TaxaJurosContratual, TipoSimplesComposto.Nenhum, 2.0, 26.824179)]
        [InlineData(TiposMoraProduto.TaxaInformada, TipoSimplesComposto.Simples, 1.0, 12.0)]
        [InlineData(TiposMoraProduto.TaxaApropriacao_Mais_TaxaInformada, TipoSimplesComposto.Composto, 2.046396, 27.518167)]
        [InlineData(TiposMoraProduto.TaxaContrato_Mais_TaxaInformada, TipoSimplesComposto.Simples, 2.320544, 27.846533)]
        public void MetaParcela_JurosMoraPorTipo(TiposMoraProduto pTipo, TipoSimplesComposto pSC, double pMes, double pAno)
        {
            // Mora informada de 1%; AP 26,255611% a.a. e cliente 26,824179% a.a. (teste acima).
            // Simples é linear: 1% × 12 = 12%; as duas taxas somadas multiplicam os fatores mensais.
            Produto produto = new Produto();
            produto.Condicoes.TipoPessoa = TipoPessoa.F;
            produto.Condicoes.MoraTipo = pTipo;
            produto.Condicoes.MoraTipoTaxa = pSC;
            produto.Condicoes.MoraTaxaJurosAM = 1;

            Simulacao s = Calcular(ValorMeta.ValorParcela, NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa), Condicoes(10000, 0, 2), produto);

            Assert.Equal(pMes, s.Taxa.JurosMora.Mes, 1e-5);
            Assert.Equal(pAno, s.Taxa.JurosMora.Ano, 1e-4);
        }

        [Fact]
        public void MetaParcela_TaxaControle()
        {
            // Base: solicitado + IOC financiado = 10.210,45, a TIR da operação: 1,961815% a.m.
            BoCalculoPropostaEmpr bo = new BoCalculoPropostaEmpr() { ParametrosTaxaControle = new ParametrosTaxaControle() };
            bo.ParametrosTaxaControle.Valores.Add(new ParametrosTaxaControle.Valor() { TipoValor = ParametrosTaxaControle.TiposValores.Solicitado });
            bo.ParametrosTaxaControle.Valores.Add(new ParametrosTaxaControle.Valor() { TipoValor = ParametrosTaxaControle.TiposValores.IOF, Tipo = ParametrosTaxaControle.TiposFinanciaDebita.Financia });

            Simulacao s = Calcular(ValorMeta.ValorParcela, NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa), Condicoes(10000, 0, 2), pBo: bo);

            Assert.Equal(1.961815, s.Taxa.Controle.Mes, 1e-5);
            Assert.Equal(26.255611, s.Taxa.Controle.Ano, 1e-4);
        }

        [Theory]
        [InlineData(TiposRegraCalculo.Price, 965.50, 10000.04, 10210.49)]
        [InlineData(TiposRegraCalculo.Tir, 967.82, 9999.98, 10210.55)]
        public void MetaValorSolicitado_DevolveOLiberadoDaParcela(TiposRegraCalculo pTipo, double pParcela, double pLiberado, double pPrincipal)
        {
            // Price: principal = parcela / fator price; TIR: principal = valor presente das parcelas
            // a 2%. Liberado = principal − IOC. As parcelas são as da meta parcela de cada tipo.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.Principal.TipoCalculo = pTipo;

            Simulacao s = Calcular(ValorMeta.ValorSolicitado, regra, Condicoes(0, pParcela, 2));

            Assert.Equal(pLiberado, s.ValorFinanciado);
            Assert.Equal(pPrincipal, s.ValorPrincipal);
            Assert.Equal(Math.Round(s.ValorPrincipal - s.ValorIOC, 2), s.ValorFinanciado);
            Assert.Equal(pParcela, s.Parcelas[11].ValorParcela);
        }

        [Fact]
        public void SemDataBase_ContaOsDiasDaDataBaseAPartirDeHoje()
        {
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.Principal.DiasDataBase = 2;
            CondicoesFinanciamento condicoes = Condicoes(10000, 0, 2);
            condicoes.DataBase = DateTime.MinValue;

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, condicoes);

            // Dois dias úteis depois do dia útil de hoje (ou do seguinte).
            Assert.Equal(DiaUtil.L_SomaDUC(DiaUtil.L_PUC(DateTime.Today), 2), condicoes.DataBase);
            Assert.Equal(condicoes.DataBase.AddMonths(1), s.Parcelas[0].DataVencimento);
        }

        [Fact]
        public void MetaTaxa_DevolveATaxaDoCliente()
        {
            // A taxa do cliente é a TIR de 30 em 30 dias (IOC de 207,15 nesse prazo): 2,005331%;
            // o cálculo final volta aos vencimentos reais, de 01/04/2024 em diante.
            Simulacao s = Calcular(ValorMeta.Taxa, NovaRegra(TiposMetodoParaCalculo.NaoDefinido), Condicoes(10000, 965.50, 0));

            Assert.Equal(2.005331, s.Taxa.Cl.Mes, 1e-5);
            Assert.Equal(new DateTime(2024, 4, 1), s.Parcelas[0].DataVencimento);
            Assert.Equal(31, s.Carencia);
            Assert.Equal(10210.45, s.ValorPrincipal);
            Assert.Equal(1.961815, s.Taxa.Ap.Mes, 1e-5);
        }

        [Theory]
        [InlineData(TipoIOC.Regulamentar2219, false, 0, TipoPessoa.F, false, 206.90, 10000, 945.60, 9793.10)]
        [InlineData(TipoIOC.Isento, true, 0, TipoPessoa.F, false, 0, 10000, 945.60, 10000)]
        [InlineData(TipoIOC.Regulamentar2219, true, 150, TipoPessoa.F, false, 150, 10150, 959.78, 10000)]
        [InlineData(TipoIOC.Regulamentar2219, true, 0, TipoPessoa.J, false, 123.49, 10123.49, 957.27, 10000)]
        [InlineData(TipoIOC.Regulamentar2219, true, 0, TipoPessoa.J, true, 210.45, 10210.45, 965.50, 10000)]
        public void MetaParcela_FormasDeIoc(TipoIOC pTipo, bool pFinancia, double pValorFixo, TipoPessoa pPessoa, bool pComCliente, double pIoc, double pPrincipal, double pParcela, double pLiquido)
        {
            // Não financiado e debitado: sai do líquido. Jurídica: 0,0041% ao dia; com cliente a
            // pessoa é física, qualquer que seja a do produto.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.TaxaPrazos.Iof.Tipo = pTipo;
            regra.TaxaPrazos.Iof.IocRegra.Financia = pFinancia;
            regra.TaxaPrazos.Iof.IocRegra.Debita = true;
            CondicoesFinanciamento condicoes = Condicoes(10000, 0, 2);
            condicoes.ValorIOC = pValorFixo;
            Produto produto = new Produto();
            produto.Condicoes.TipoPessoa = pPessoa;

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, condicoes, produto, pComCliente ? new Cliente() : null);

            Assert.Equal(pIoc, s.ValorIOC);
            Assert.Equal(pPrincipal, s.ValorPrincipal);
            Assert.Equal(pParcela, s.ValorParcela);
            Assert.Equal(pLiquido, s.ValorLiquido);
            Assert.Equal(pPrincipal, Math.Round(s.Parcelas.Sum(p => p.PrincipalParcela), 2));
        }

        [Theory]
        [InlineData(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa, 1.5, 2.5, 0, 0.0974871)]
        [InlineData(TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel, 1.5, 3, 2.5, 0.0974871)]
        [InlineData(TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel, 1.5, 3, 0, 0.0916800)]
        public void TaxaDaRegraPelaFaixaDeParcelas(TiposMetodoParaCalculo pMetodo, double pTaxaPadrao, double pTabelao, double pPadraoFaixa, double pFatorPrice)
        {
            // Taxa fixa: o tabelão da faixa; variável: a padrão da faixa, ou a da tabela quando a
            // da faixa é zero. O fator price de 12 parcelas mostra a taxa usada (2,5% ou 1,5%).
            Regra regra = NovaRegra(pMetodo);
            regra.TaxaPrazos.Taxas.TaxaPadrao = pTaxaPadrao;
            regra.TaxaPrazos.Taxas[0].TaxaTabelao = pTabelao;
            regra.TaxaPrazos.Taxas[0].TaxaPadrao = pPadraoFaixa;

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, Condicoes(10000, 0, 0));

            Assert.Equal(pFatorPrice, s.FatorPrice, 1e-7);
        }

        [Theory]
        [InlineData(1.9, 2.0, 1, 12)]
        [InlineData(1.0, 1.9, 1, 0)]
        [InlineData(1.0, 1.9, 6, 12)]
        public void TaxaVariavel_ForaDaValidadeZeraAsParcelas(double pMinima, double pMaxima, int pMesValidade, int pParcelas)
        {
            // A TIR (AP) é 1,961815%; a validade de junho ainda não vale em março.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel);
            regra.TaxaPrazos.Taxas.FaixasValidade.Add(new FaixaValidade() { Validade = new DateTime(2024, pMesValidade, 1), IndiceFaixa = 0, TaxaMinima = pMinima, TaxaMaxima = pMaxima });

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, Condicoes(10000, 0, 2));

            Assert.Equal(pParcelas, s.QuantidadeParcelas);
            Assert.Equal(pParcelas, s.Parcelas.Count);
        }

        [Fact]
        public void TaxaJurosContemComissao_ResolveATaxa()
        {
            // Com a própria taxa do cliente, vinda da regra (2%) depois de a operação a ter lido (0),
            // o primeiro cálculo fica com taxa do cliente 0 (parcela de 963,12); com a comissão na
            // taxa ela é resolvida: a TIR do principal (10.210,33) contra as parcelas.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel);
            regra.TaxaPrazos.Taxas[0].TaxaPadrao = 2;
            regra.TaxaPrazos.UtilizarPropriaTaxaCL = true;
            regra.TaxaPrazos.TaxaJurosContemComissao = true;

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, Condicoes(10000, 0, 0));

            Assert.Equal(963.12, s.ValorParcela);
            Assert.Equal(10210.33, s.ValorPrincipal);
            Assert.Equal(1.922616, s.Taxa.Cl.Mes, 1e-5);
            Assert.Equal(s.Taxa.Ap.Mes, s.Taxa.Cl.Mes, 1e-9);
        }

        [Theory]
        [InlineData(false, 873.13, 209.53, 10209.53)]
        [InlineData(true, 977.98, 222.84, 10222.84)]
        public void PeriodicidadeVariavel(bool pVencimentoDigitado, double pParcela, double pIoc, double pPrincipal)
        {
            // Fluxo: a 6ª parcela dada (2.000,00), as demais iguais a 2% nos vencimentos mensais;
            // digitado: todas iguais nos dias 15 de abril/2024 a março/2025 (a última, a 379 dias,
            // paga IOC de 3% ao ano).
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.TaxaPrazos.Vencimento.PeriodicidadeVencimento = TiposPeriodicidadeVencimento.Variavel;
            CondicoesFinanciamento condicoes = Condicoes(10000, 0, 2);
            if (pVencimentoDigitado)
                regra.TaxaPrazos.Vencimento.CalculoParaVencimento = TiposCalculoParaVencimento.VencimentoDigitado;
            else
                condicoes.TipoFluxoParcela = TipoFluxoLeasing.Variavel;
            for (int i = 0; i < 12; i++)
                condicoes.FluxoParcelas.Add(new Parcela() { Numero = i + 1, ValorParcela = i == 5 ? 2000 : 0, DataVencimento = new DateTime(2024, 4, 15).AddMonths(i) });

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, condicoes);

            for (int i = 0; i < 12; i++)
            {
                Assert.Equal(!pVencimentoDigitado && i == 5 ? 2000 : pParcela, s.Parcelas[i].ValorParcela);
                Assert.Equal(pVencimentoDigitado ? new DateTime(2024, 4, 15).AddMonths(i) : DataBase.AddMonths(i + 1), s.Parcelas[i].DataVencimento);
            }
            Assert.Equal(pIoc, s.ValorIOC);
            Assert.Equal(pPrincipal, s.ValorPrincipal);
            Assert.Equal(pPrincipal, Math.Round(s.Parcelas.Sum(p => p.PrincipalParcela), 2));
            Assert.Equal(2, s.Taxa.Ap.Mes, 1e-4);
        }

        [Theory]
        [InlineData(TipoIOC.Nenhum, TipoPessoa.F, 12, 90500044)]
        [InlineData(TipoIOC.Regulamentar2219, TipoPessoa.NaoDefinido, 12, 90500064)]
        [InlineData(TipoIOC.Regulamentar2219, TipoPessoa.F, 60, 90599999)]
        public void Erros(TipoIOC pTipo, TipoPessoa pPessoa, int pParcelas, int pCodigo)
        {
            // 60 parcelas: nenhuma faixa de taxa (1 a 48) serve.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.TaxaPrazos.Iof.Tipo = pTipo;
            CondicoesFinanciamento condicoes = Condicoes(10000, 0, 2);
            condicoes.QuantidadeParcelas = pParcelas;
            Produto produto = new Produto();
            produto.Condicoes.TipoPessoa = pPessoa;

            ErroAutException erro = Assert.Throws<ErroAutException>(() => Calcular(ValorMeta.ValorParcela, regra, condicoes, produto));

            Assert.Equal(pCodigo, erro.Codigo);
        }

        [Fact]
        public void CalcularIOCParcelas_UmIocPorNumeroDeParcela()
        {
            // IOC de cada parcela: principal × 0,0082% × dias, com o arredondamento levado adiante:
            // 1000 × 31 → 2,542; 1010 × 61 → 5,05202 + 0,002; 990 × 92 → 7,46856 + 0,00402.
            Parcelas parcelas = new Parcelas();
            double[] principais = { 1000, 1010, 990 };
            for (int i = 0; i < 3; i++)
                parcelas.Add(new Parcela() { Numero = i + 4, DataVencimento = DataBase.AddMonths(i + 1), ValorParcela = 1050, PrincipalParcela = principais[i] });
            BoCalculoProposta bo = new BoCalculoProposta();

            Dictionary<int, double> iocs = bo.CalcularIOCParcelas(parcelas, TipoIOC.Regulamentar2219, TipoPessoa.F, DataBase, 3000, 2, 0, 0, ClBaseClcJr.C_360);

            Assert.Equal(new Dictionary<int, double>() { { 4, 2.54 }, { 5, 5.05 }, { 6, 7.47 } }, iocs);
            Assert.Empty(bo.CalcularIOCParcelas(new Parcelas(), TipoIOC.Regulamentar2219, TipoPessoa.F, DataBase, 3000, 2, 0, 0, ClBaseClcJr.C_360));

            // Empresa de porte normal: 0,0041% ao dia, não a reduzida da micro e pequena empresa.
            iocs = bo.CalcularIOCParcelas(parcelas, TipoIOC.Regulamentar2219, TipoPessoa.J, DataBase, 3000, 2, 0, 0, ClBaseClcJr.C_360);
            Assert.Equal(new Dictionary<int, double>() { { 4, 1.27 }, { 5, 2.53 }, { 6, 3.73 } }, iocs);
        }

        [Theory]
        [InlineData(0, "DC", "2024-04-15")]
        [InlineData(15, "DC", "2024-04-15")]
        [InlineData(14, "DC", "2024-05-15")]
        [InlineData(10, "DU", "2024-05-15")]
        [InlineData(11, "DU", "2024-04-15")]
        public void FechamentoDaFolha_PassadoLevaOPrimeiroVencimentoUmMes(int pDiaFechamento, string pDuDc, string pPrimeiro)
        {
            // Base 15/03/2024, depois do dia 14 e do 10º dia útil (14/03), não do 15 nem do 11º dia útil.
            Regra regra = NovaRegra(TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa);
            regra.TaxaPrazos.Vencimento.FechamentoFolha.DiaFechamentoFixoFolha = pDiaFechamento;
            regra.TaxaPrazos.Vencimento.DuDcFechamentoFolha = pDuDc;
            CondicoesFinanciamento condicoes = Condicoes(10000, 0, 2);
            condicoes.DataBase = new DateTime(2024, 3, 15);

            Simulacao s = Calcular(ValorMeta.ValorParcela, regra, condicoes);

            Assert.Equal(DateTime.Parse(pPrimeiro), s.Parcelas[0].DataVencimento);
            Assert.Equal(DateTime.Parse(pPrimeiro).AddMonths(1), s.Parcelas[1].DataVencimento);

            // O primeiro vencimento informado fica como está.
            condicoes.Vencimento1oData = new DateTime(2024, 4, 20);
            Assert.Equal(condicoes.Vencimento1oData, Calcular(ValorMeta.ValorParcela, regra, condicoes).Parcelas[0].DataVencimento);
        }
    }
}
