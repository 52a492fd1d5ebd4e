/*
 * Charges the stored percentage on VlrSol times QtdParc, always with Financia.Integral regardless
 * of Despesa. AlterarValorCalculado can replace the result until the next Calcular. Unlike its
 * siblings, its despesa field is private, so it is reached only through the Despesa property.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrLibxQtdParc : ICalcDespesaPolitica
	{
		private IRegraPoliticaDespesa regraPoliticaDespesa;
        IDespesa despesa;
		private double valorpercent;
		private double valorFixo;
		
		protected double valor;
		protected IDadosCalc DadosCalc;
		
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
		public CalcTxVlrLibxQtdParc(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// Example: VlrSol 500 and QtdParc 4 pass a base of 2000.
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrSol * DadosCalc.QtdParc, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
