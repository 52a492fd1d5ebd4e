/*
 * Two band-gated calculators that differ only in their base: one tests DadosCalc.VlrBruto and the
 * other DadosCalc.VlrSol. Calcular charges the stored percentage through Matemati.L_TaxaSobreValor
 * when the base lies inside the band given to the constructor, and sets 0 otherwise. The financing
 * mode is read from Despesa, so Despesa must be assigned before Calcular.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcPercFaixaVlrBrtOP : ICalcDespesa
	{
		private double valorlimiteFim;
		private double valorlimiteIni;
		
		protected double valor;
		protected IDadosCalc DadosCalc;
        public IDespesa despesa;
		private double valorperc;
		
		public IDespesa Despesa
		{
			get
			{
				return despesa;
			}
			set
			{
				despesa = value;
			}
		}
		public double ValorCalculado
		{
			get
			{
				return valor;
			}
		}
		public CalcPercFaixaVlrBrtOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorLimiteIni, double pValorLimiteFim)
		{
			valorperc = pValorPerc;
			DadosCalc = pDadosCalc;
			valorlimiteFim = pValorLimiteFim;
			valorlimiteIni = pValorLimiteIni;
		}
		public void Calcular()
		{
			// Both ends of the band are inclusive: with a band of 1000 to 5000, a VlrBruto of 5000
			// is charged while 5000.01 yields 0.
			if (valorlimiteIni <= DadosCalc.VlrBruto && DadosCalc.VlrBruto <= valorlimiteFim)
			{
				valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrBruto, valorperc, this.Despesa.Financiar);
			}
			else
			{
				valor = 0;
			}
		}
	}

	public class CalcPercFaixaVlrLibOP : ICalcDespesa
	{
		private double valorlimiteFim;
		private double valorlimiteIni;
		
		protected double valor;
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;
		private double valorperc;
		
		public IDespesa Despesa
		{
			get
			{
				return despesa;
			}
			set
			{
				despesa = value;
			}
		}
		public double ValorCalculado
		{
			get
			{
				return valor;
			}
		}
		public CalcPercFaixaVlrLibOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorLimiteIni, double pValorLimiteFim)
		{
			valorperc = pValorPerc;
			DadosCalc = pDadosCalc;
			valorlimiteIni = pValorLimiteIni;
			valorlimiteFim = pValorLimiteFim;
		}
		public void Calcular()
		{
			// Same inclusive band test, applied to VlrSol instead of VlrBruto.
			if (valorlimiteIni <= DadosCalc.VlrSol && DadosCalc.VlrSol <= valorlimiteFim)
			{
				valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrSol, valorperc, this.Despesa.Financiar);
			}
			else
			{
				valor = 0;
			}
		}
	}
}
