/*
 * Charges the stored percentage on VlrSol plus the already computed TAC, times QtdParc, always
 * with Financia.Integral. TAC must therefore be calculated first. AlterarValorCalculado can
 * replace the result until Calcular runs again.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrFinxQtdParc : ICalcDespesaPolitica
	{
		private IRegraPoliticaDespesa regraPoliticaDespesa;
		private double valorpercent;
		
		protected double valor;
		protected IDadosCalc DadosCalc;
        public IDespesa despesa;
		private double valorFixo;
		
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
		public CalcTxVlrFinxQtdParc(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// Example: VlrSol 900, TAC 100 and QtdParc 10 pass a base of 10000. The parentheses
			// make TAC count QtdParc times.
			valor = Matemati.L_TaxaSobreValor((DadosCalc.VlrSol + DadosCalc.TAC.ValorCalculado) * DadosCalc.QtdParc, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
