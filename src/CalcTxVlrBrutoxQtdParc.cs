/*
 * Charges the stored percentage on VlrBruto times QtdParc, always with Financia.Integral
 * regardless of Despesa. AlterarValorCalculado can replace the result, which the next Calcular
 * recomputes. ValorFixo and RegraPoliticaDespesa are only held for callers.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrBrutoxQtdParc : ICalcDespesaPolitica
	{
		private IRegraPoliticaDespesa regraPoliticaDespesa;
		private double valorpercent;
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
		public CalcTxVlrBrutoxQtdParc(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// Example: VlrBruto 1000 with QtdParc 12 passes a base of 12000, and QtdParc 0 passes
			// a base of 0.
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrBruto * DadosCalc.QtdParc, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
