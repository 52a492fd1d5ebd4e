/*
 * Charges the stored percentage on DadosCalc.Despesa4's ValorCalculado, with the financing mode
 * taken from Despesa. Despesa4 must be calculated before this runs, and Despesa must be assigned.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrDesp4 : ICalcDespesa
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
		public CalcTxVlrDesp4(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			valor = Matemati.L_TaxaSobreValor(DadosCalc.Despesa4.ValorCalculado, valorpercent, this.Despesa.Financiar);
		}
	}
}
