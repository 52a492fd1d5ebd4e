/*
 * Checks CalcUtil.CalcularValorPresente for twelve periods at 1% with 100 each, using exact
 * equality with a two-decimal result.
 */
using IXTEREN.Calculos;
using Xunit;

namespace IXTEREN.Calculos.Tests
{
    public class CalcUtilTests
    {
        [Fact]
        public void CalcularValorPresente_DozeParcelasAUmPorCento()
        {
            // 1% over 12 periods at 100 gives 1125.51.
            Assert.Equal(1125.51, CalcUtil.CalcularValorPresente(1, 12, 100));
        }
    }
}
