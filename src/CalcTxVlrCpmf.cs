/*
 * Charges the stored percentage on the value already held by DadosCalc.CPMF, using Despesa's
 * financing mode. CPMF must therefore be calculated before this Calcular, and Despesa must be
 * assigned.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrCpmf : ICalcDespesa
	{
		
		protected double valor;
		protected IDadosCalc DadosCalc;
        public IDespesa despesa;
		private double valorpercent;
		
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
		public CalcTxVlrCpmf(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			valor = Matemati.L_TaxaSobreValor(DadosCalc.CPMF.ValorCalculado, valorpercent, this.Despesa.Financiar);
		}
	}
}
