/*
 * Charges the stored percentage on VlrOpcz times QtdParc with Financia.Integral, ignoring
 * Despesa's own mode. AlterarValorCalculado replaces the result until Calcular runs again.
 * ValorFixo and RegraPoliticaDespesa are only stored for callers.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrOpCzxQtdParc : ICalcDespesaPolitica
	{
		private double valorpercent;
		private IRegraPoliticaDespesa regraPoliticaDespesa;
		private double valorFixo;
		
		protected double valor;
		protected IDadosCalc DadosCalc;
        public IDespesa despesa;
		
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
		public IRegraPoliticaDespesa RegraPoliticaDespesa
		{
			get
			{
				return regraPoliticaDespesa;
			}
			set
			{
				regraPoliticaDespesa = value;
			}
		}
		public double ValorCalculado
		{
			get
			{
				return valor;
			}
		}
		public double ValorFixo
		{
			get
			{
				return valorFixo;
			}
			set
			{
				valorFixo = value;
			}
		}
		public CalcTxVlrOpCzxQtdParc(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// Example: VlrOpcz 2000 and QtdParc 3 pass a base of 6000, and QtdParc 0 passes a base
			// of 0.
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrOpcz * DadosCalc.QtdParc, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
