/*
 * Charges the stored percentage on VlrSol plus the already computed TAC, always with
 * Financia.Integral. For example, VlrSol 900 with TAC 100 passes a base of 1000, so TAC must be
 * calculated first.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrLibOpTac : ICalcDespesa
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
		public CalcTxVlrLibOpTac(IDadosCalc pDadosCalc, double pValorPercent)
		{	
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrSol + DadosCalc.TAC.ValorCalculado, valorpercent, Financia.Integral);
		}
	}
}
