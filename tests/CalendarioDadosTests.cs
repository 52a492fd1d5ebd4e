/*
 * Integration tests that run the IOC rate lookup, the business-day date extensions, due-date
 * generation and the data-access layer against a PostgreSQL database reached through the
 * IXTEREN_DB environment variable. xUnit creates a fresh class instance for each test, so the
 * constructor reseeds the database and adds the two holidays before every test. Every assertion
 * about the Monday holiday depends on that order. Dates are built with the D helper. Expected
 * schedules are compared as semicolon-joined yyyy-MM-dd strings, so a wrong row of due dates fails
 * in a single message.
 */
using System;
using System.Linq;
using IXTEREN.Calculos;
using IXTEREN.Dados;
using IXTEREN.Util;
using Npgsql;
using Xunit;

namespace IXTEREN.Calculos.Tests
{
    /// <summary>
    /// Camada de dados (IXTEREN.Dados no PostgreSQL), calendário de dias úteis e vencimentos.
    /// Praça própria "CDT": feriado na segunda-feira 14/04/2031; feriado de todas as praças no
    /// sábado 01/03/2087 (não muda dia útil de ninguém).
    /// </summary>
    public class CalendarioDadosTests
    {
        /// <summary>
        /// Praça code that carries the local holiday. The tests compare calls made with this code
        /// against calls made with no praça, which see only the all-praças holiday.
        /// </summary>
        private const string Praca = "CDT";

        public CalendarioDadosTests()
        {
            // Preparar runs first so that the two holidays are added to freshly prepared data. The
            // empty praça code is what makes the second holiday count for every praça.
            Banco.Preparar();
            Banco.Feriado(new DateTime(2031, 4, 14), Praca);
            Banco.Feriado(new DateTime(2087, 3, 1), "");
        }

        /// <summary>
        /// Parses the ISO-style strings used by the tests. The string "9999-12-31 23:59:59.9999999"
        /// parses to DateTime.MaxValue, which is the open end of the last coded band.
        /// </summary>
        private static DateTime D(string pData) => DateTime.Parse(pData);

        // Linha 2013..2099 gravada por Banco.Preparar (em %): física 0,38 + 0,0082/dia, 3/ano;
        // jurídica 0,38 + 0,0041/dia, 1,5/ano; reduzida 0,00137/dia (x 365 = 0,50005/ano) até 30.000.
        [Theory]
        [InlineData(CalculoIOC.ClFJ.Fisica, 50000.0, "7", 0.000082, 0.03, CalculoIOC.PmEmpr.Normal)]
        [InlineData(CalculoIOC.ClFJ.Juridica, 30000.0, "7", 0.0000137, 0.0050005, CalculoIOC.PmEmpr.MicroEmprPeqEmpr)]
        [InlineData(CalculoIOC.ClFJ.Juridica, 30000.01, "7", 0.000041, 0.015, CalculoIOC.PmEmpr.Normal)]
        [InlineData(CalculoIOC.ClFJ.Juridica, 1000.0, "1", 0.000041, 0.015, CalculoIOC.PmEmpr.Normal)]
        public void ObterAlicotaIOC_LeALinhaDaTabela(CalculoIOC.ClFJ pTipo, double pValor, string pGrupo, double pDia, double pAno, CalculoIOC.PmEmpr pPorte)
        {
            // porte starts as Normal on every row and is passed by ref, so the last assertion
            // shows that the call itself sets it. Only the legal-entity row at 30.000 in group 7,
            // which GrpIocRd lists, comes back as MicroEmprPeqEmpr with the reduced daily rate. At
            // 30.000,01, or in group 1, the normal legal-entity rate is kept.
            var porte = CalculoIOC.PmEmpr.Normal;
            var param = new ParamIoc { GrpIocRd = "3;7;17" };
            AliqIoc aliq = CalculoIOC.ObterAlicotaIOC(pTipo, D("2031-04-15"), pValor, pGrupo, ref porte, param);
            // Flat stays 0,38% on every row, reduced or not. Both validity dates come from the
            // single table row, whatever the amount or group.
            Assert.Equal(0.0038, aliq.Flat, 12);
            Assert.Equal(pDia, aliq.Dia, 12);
            Assert.Equal(pAno, aliq.Ano, 12);
            Assert.Equal(D("2013-01-01"), aliq.DtIni);
            Assert.Equal(D("2099-12-31"), aliq.DtFim);
            Assert.Equal(pPorte, porte);
        }

        [Fact]
        public void ObterAlicotaIOC_BNDESSemAliquotasNaoMudaAComum()
        {
            // The same porte variable serves both calls. The later call with the default operation
            // type still returns the full individual rates, so the BNDES call with an empty
            // ParamIoc yields zeros without changing anything the common call reads.
            var porte = CalculoIOC.PmEmpr.Normal;
            AliqIoc bndes = CalculoIOC.ObterAlicotaIOC(CalculoIOC.ClFJ.Fisica, D("2031-04-15"), 1000, "", ref porte, new ParamIoc(), CalculoIOC.ClTpOper.BNDES);
            AliqIoc comum = CalculoIOC.ObterAlicotaIOC(CalculoIOC.ClFJ.Fisica, D("2031-04-15"), 1000, "", ref porte, new ParamIoc());

            Assert.Equal(new[] { 0.0, 0.0, 0.0 }, new[] { bndes.Flat, bndes.Dia, bndes.Ano });
            Assert.Equal(0.0038, comum.Flat, 12);
            Assert.Equal(0.000082, comum.Dia, 12);
            Assert.Equal(0.03, comum.Ano, 12);
        }

        // Sem linha para a data: faixas do código.
        [Theory]
        [InlineData(CalculoIOC.ClFJ.Fisica, "2010-06-01", 0.000041, 0.014965, "2008-12-11", "2011-04-08", CalculoIOC.PmEmpr.Normal)]
        [InlineData(CalculoIOC.ClFJ.Fisica, "2012-01-15", 0.000068, 0.02482, "2011-12-02", "2012-05-22", CalculoIOC.PmEmpr.Normal)]
        [InlineData(CalculoIOC.ClFJ.Juridica, "2011-06-01", 0.0000137, 0.0050005, "2011-04-09", "2011-12-01", CalculoIOC.PmEmpr.MicroEmprPeqEmpr)]
        [InlineData(CalculoIOC.ClFJ.Fisica, "2012-12-31", 0.000082, 0.02993, "2012-05-23", "9999-12-31 23:59:59.9999999", CalculoIOC.PmEmpr.Normal)]
        public void ObterAlicotaIOC_SemLinhaUsaAsFaixasDoCodigo(CalculoIOC.ClFJ pTipo, string pData, double pDia, double pAno, string pIni, string pFim, CalculoIOC.PmEmpr pPorte)
        {
            // Every query date falls before the table row begins, so the rates come from bands in
            // the code. Their annual figure is the daily rate × 365 (0,000068 × 365 = 0,02482),
            // unlike the table's 3% a year, and the last band runs up to DateTime.MaxValue. Group
            // 7 is listed in GrpIocRd, which is why the legal-entity row gets the reduced rate.
            var porte = CalculoIOC.PmEmpr.Normal;
            AliqIoc aliq = CalculoIOC.ObterAlicotaIOC(pTipo, D(pData), 10000, "7", ref porte, new ParamIoc { GrpIocRd = "7" });
            Assert.Equal(0.0038, aliq.Flat, 12);
            Assert.Equal(pDia, aliq.Dia, 12);
            Assert.Equal(pAno, aliq.Ano, 12);
            Assert.Equal(D(pIni), aliq.DtIni);
            Assert.Equal(D(pFim), aliq.DtFim);
            Assert.Equal(pPorte, porte);
        }

        /// <summary>
        /// Friday the 11th and Tuesday the 15th straddle a weekend plus the Monday holiday that
        /// belongs only to CDT, so each extension is checked once with the praça and once without.
        /// The results are dates only: hours added to the starting value never reach the returned
        /// date.
        /// </summary>
        [Fact]
        public void ExtensoesCalc_AtravessamFimDeSemanaEFeriadoDaPraca()
        {
            DateTime sexta = D("2031-04-11"), sabado = D("2031-04-12"), segunda = D("2031-04-14"), terca = D("2031-04-15");
            Assert.Equal(terca, sexta.AddHours(10).ProximoDiaUtil(Praca));
            Assert.Equal(segunda, sexta.ProximoDiaUtil());          // o feriado é só da praça CDT
            Assert.Equal(sexta, terca.DiaUtilAnterior(Praca));
            Assert.False(segunda.EDiaUtil(Praca));
            Assert.True(segunda.EDiaUtil());
            Assert.False(sabado.EDiaUtil(Praca));
            Assert.True(terca.EDiaUtil(Praca));
            Assert.True(segunda.EFeriado(Praca));
            Assert.False(segunda.EFeriado());
            Assert.False(sabado.EFeriado(Praca));
            Assert.True(D("2087-03-01").EFeriado(Praca));           // feriado de todas as praças
            // Dias úteis depois de sexta 11 até sexta 18: 15, 16, 17, 18.
            Assert.Equal(4, sexta.QuantidadeDeDiasUteis(D("2031-04-18"), Praca));
            // Swapping the start and end gives the same count here. Without the praça the Monday
            // counts as well, which gives 5.
            Assert.Equal(4, D("2031-04-18").QuantidadeDeDiasUteis(sexta, Praca));
            Assert.Equal(5, sexta.QuantidadeDeDiasUteis(D("2031-04-18")));
            // Adding 2 business days from Friday skips the weekend and the holiday Monday, landing
            // on Tuesday and then Wednesday. A negative count walks back the same way to Friday.
            Assert.Equal(D("2031-04-16"), sexta.SomaDiasUteis(2, Praca));
            Assert.Equal(sexta, D("2031-04-16").SomaDiasUteis(-2, Praca));
            Assert.Equal(D("2031-04-07"), D("2031-04-09").SomaDiasUteis(-2));   // quarta - 2 = segunda
            // UltimoDiaDoMes(n) and PrimeiroDiaDoMes(n) move n months first. One month on from 31
            // January clamps to 28 February, and -4 from April crosses back into the previous
            // year.
            Assert.Equal(D("2031-02-28"), D("2031-01-31").UltimoDiaDoMes(1));
            Assert.Equal(D("2031-04-30"), terca.AddHours(15).UltimoDiaDoMes());
            Assert.Equal(D("2030-12-01"), terca.PrimeiroDiaDoMes(-4));
        }

        // pDt1 "" = não informado. Dia 31 continua 31 depois de fevereiro; MesesPular salta julho.
        [Theory]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-01-31", "", 0, 0, 0, 1, "", "2031-02-28;2031-03-31;2031-04-30")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-01-10", "", 0, 3, 0, 1, "", "2031-04-10;2031-05-10;2031-06-10")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-01-10", "", 0, 999, 0, 1, "", "2031-02-10;2031-03-10;2031-04-10")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-01-20", "", 0, 0, 10, 1, "", "2031-03-10;2031-04-10;2031-05-10")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-01-20", "", 0, 0, 31, 1, "", "2031-02-28;2031-03-31;2031-04-30")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-05-10", "", 0, 0, 0, 1, "7", "2031-06-10;2031-08-10;2031-09-10")]
        [InlineData(RegParamVcto.ClPeriodo.C_Mensal, "2031-05-10", "2031-05-25", 0, 0, 0, 1, "7;8", "2031-05-25;2031-06-25;2031-09-25")]
        [InlineData(RegParamVcto.ClPeriodo.C_30Dias, "2031-01-15", "", 45, 0, 0, 1, "", "2031-03-01;2031-03-31;2031-04-30")]
        [InlineData(RegParamVcto.ClPeriodo.C_30Dias, "2031-01-15", "2031-02-14", 0, 0, 0, 3, "", "2031-02-14;2031-05-15;2031-08-13")]
        [InlineData(RegParamVcto.ClPeriodo.C_Trimestral, "2031-01-31", "", 0, 0, 0, 1, "", "2031-04-30;2031-07-31;2031-10-31")]
        public void Dt_ClcVctos_MontaOsVencimentos(RegParamVcto.ClPeriodo pPeriodo, string pBase, string pDt1, int pQtddPer, int pNMesCar, int pDiaDF, int pPerPeriod, string pMesesPular, string pEsperado)
        {
            // The theory's values go in as QtddPer, DiaDF, a fixed 0, PerPeriod, NMesCar and
            // MesesPular. C_NaoAjusta leaves weekend dates where they fall, as the 30-day row's
            // first due date on a Saturday shows.
            var param = new RegParamVcto(RegParamVcto.ClVcto.C_Vari1Vcto, pPeriodo, RegParamVcto.ClDUDC.C_DC, RegParamVcto.ClAjustDU.C_NaoAjusta, "", pQtddPer, pDiaDF, 0, pPerPeriod, pNMesCar, pMesesPular);
            // MinValue means no first due date was given. When one is given, the schedule starts
            // on it and keeps its day, as the rows on the 25th show.
            DateTime dt1 = pDt1 == "" ? DateTime.MinValue : D(pDt1);
            // Preallocated with three slots and passed by ref. The 30-day rows trace as base +
            // QtddPer (15/01 + 45 = 01/03) and then +30 days each time. With PerPeriod 3, each
            // date is the previous one + 90 days (14/02 → 15/05 → 13/08).
            DateTime[] vctos = new DateTime[3];
            // NMesCar 3 moves the first monthly date three months past the base, while 999 yields
            // the same dates as 0. DiaDF 10 on a base of the 20th starts on the 10th two months
            // later. DiaDF 31 follows each month's last day.
            Datas.Dt_ClcVctos(D(pBase), param, 3, ref dt1, ref vctos);
            Assert.Equal(pEsperado, string.Join(";", vctos.Select(v => v.ToString("yyyy-MM-dd"))));
        }

        // 30 dias de 15/03/2031: 14/04 (feriado da praça), 14/05, 13/06, 13/07 (domingo).
        [Theory]
        [InlineData(RegParamVcto.ClAjustDU.C_AjustaPU, "2031-04-15;2031-05-14;2031-06-13;2031-07-14")]
        [InlineData(RegParamVcto.ClAjustDU.C_AjustaAU, "2031-04-11;2031-05-14;2031-06-13;2031-07-11")]
        public void Dt_ClcVctos_AjustaParaDiaUtilDaPraca(RegParamVcto.ClAjustDU pAjuste, string pEsperado)
        {
            // C_DU with the CDT praça makes the 30-day steps respect that praça's holiday. The
            // adjustment moves the holiday and the Sunday forward to the next business day (PU) or
            // back to the previous Friday (AU), and the other dates stay put.
            var param = new RegParamVcto { TpPer = RegParamVcto.ClPeriodo.C_30Dias, DUDC = RegParamVcto.ClDUDC.C_DU, AjustDU = pAjuste, CodPrc = Praca };
            DateTime dt1 = DateTime.MinValue;
            // Passing null shows that Dt_ClcVctos allocates the array itself, sized by the count
            // of 4.
            DateTime[] vctos = null;
            // Steps are counted from the unadjusted dates: 14/05 is 30 days after 14/04, not after
            // the adjusted 15/04 or 11/04.
            Datas.Dt_ClcVctos(D("2031-03-15"), param, 4, ref dt1, ref vctos);
            Assert.Equal(pEsperado, string.Join(";", vctos.Select(v => v.ToString("yyyy-MM-dd"))));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Dados_RotinaInexistenteLevantaErroComONome(bool pComando)
        {
            // Both the command path and the data-set path must surface a missing routine as an
            // InvalidOperationException whose message carries the routine name.
            IDALDados dal = FactoryDados.CreateDALDados(Ambiente.SistemaPadrao);
            object[] p = { 1, "X" };
            var erro = Assert.Throws<InvalidOperationException>(() =>
            {
                if (pComando)
                    dal.ExecuteCmd("JD_SP_CDT_NAO_EXISTE", ref p);
                else
                    dal.GetDataSet("JD_SP_CDT_NAO_EXISTE", ref p);
            });
            Assert.Contains("JD_SP_CDT_NAO_EXISTE", erro.Message);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Dados_ConexaoQueFalhaLevantaErro(bool pPortaErrada)
        {
            // IXTEREN_DB is process-wide, so its value is captured here and restored in finally
            // even when an assertion fails.
            string original = Environment.GetEnvironmentVariable("IXTEREN_DB");
            try
            {
                // Port 1 with a 5-second timeout keeps the refused connection short, and the other
                // row clears the variable entirely. Both cases must end in an
                // InvalidOperationException naming the variable, raised through EDiaUtil, which
                // reads the holiday data.
                var conexao = new NpgsqlConnectionStringBuilder(original) { Port = 1, Timeout = 5 };
                Environment.SetEnvironmentVariable("IXTEREN_DB", pPortaErrada ? conexao.ConnectionString : null);
                var erro = Assert.Throws<InvalidOperationException>(() => D("2031-04-15").EDiaUtil(Praca));
                Assert.Contains("IXTEREN_DB", erro.Message);
            }
            finally
            {
                Environment.SetEnvironmentVariable("IXTEREN_DB", original);
            }
        }
    }
}
