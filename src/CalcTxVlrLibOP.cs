/*
 * Charges the stored percentage on DadosCalc.VlrSol with Financia.Integral, after checking that
 * VlrSol is not negative. AlterarValorCalculado can replace the result, which a later Calcular
 * recomputes. ValorFixo and RegraPoliticaDespesa are held for callers only.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrLibOP : ICalcDespesaPolitica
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
		public CalcTxVlrLibOP(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// A negative VlrSol is reported through JDErro.GerarErro with code 104, and zero
			// passes the check. The calculation below is reached whenever GerarErro returns.
			if (DadosCalc.VlrSol < 0)
			{
				JDErro.GerarErro(104);
			}
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrSol, valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
