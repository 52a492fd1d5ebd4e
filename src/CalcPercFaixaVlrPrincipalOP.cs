/*
 * Charges the stored percentage on DadosCalc.VlrOpcz through Matemati.L_TaxaSobreValor only when
 * VlrOpcz lies within the band from the constructor, and sets 0 outside it.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcPercFaixaVlrPrincipalOP : ICalcDespesa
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
		public CalcPercFaixaVlrPrincipalOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorLimiteIni, double pValorLimiteFim)
		{
			valorperc = pValorPerc;
			DadosCalc = pDadosCalc;
			valorlimiteIni = pValorLimiteIni;
			valorlimiteFim = pValorLimiteFim;
		}
		public void Calcular()
		{
			// Both limits count as inside the band. The financing mode comes from Despesa, which
			// must be assigned before Calcular.
			if (valorlimiteIni <= DadosCalc.VlrOpcz && DadosCalc.VlrOpcz <= valorlimiteFim)
			{
				valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrOpcz, valorperc, this.Despesa.Financiar);
			}
			else
			{
				valor = 0;
			}
		}
	}
}
