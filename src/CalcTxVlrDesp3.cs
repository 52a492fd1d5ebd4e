/*
 * Charges the stored percentage on the value already held by DadosCalc.Despesa3, with the
 * financing mode taken from Despesa. Only Despesa3's ValorCalculado is read, so it has to be
 * calculated first.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrDesp3 : ICalcDespesa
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
		public CalcTxVlrDesp3(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			valor = Matemati.L_TaxaSobreValor(DadosCalc.Despesa3.ValorCalculado, valorpercent, this.Despesa.Financiar);
		}
	}
}
