/*
 * Policy-bound expense calculator for DadosCalc.VlrBruto. Calcular charges the stored percentage
 * through Matemati.L_TaxaSobreValor with Financia.Integral, ignoring Despesa's own financing mode.
 * AlterarValorCalculado replaces the result outright, and a later Calcular overwrites that
 * replacement. ValorFixo and RegraPoliticaDespesa are only kept for callers; Calcular does not
 * read them.
 */
using IXTEREN.Util;
namespace IXTEREN.Calculos
{
	public class CalcTxVlrBrtOP : ICalcDespesaPolitica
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
		public CalcTxVlrBrtOP(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			this.RegraPoliticaDespesa = pRegraPoliticaDespesa;
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrBruto, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
