/*
 * Charges the stored percentage on VlrBruto weighted by the days from DtBase to DtUVcto, always
 * with Financia.Integral. AlterarValorCalculado can override the result until Calcular runs again,
 * and ValorFixo is not used by Calcular.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrBrtxPrazo : ICalcDespesaPolitica
	{
		private IRegraPoliticaDespesa regraPoliticaDespesa;
		private double valorFixo;
		private double valorpercent;
		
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
		public CalcTxVlrBrtxPrazo(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
			regraPoliticaDespesa = pRegraPoliticaDespesa;
		}
		public void Calcular()
		{
			// TotalDays keeps fractional days. For example, VlrBruto 1000 over 30 days passes a
			// base of 30000, and a DtUVcto before DtBase passes a negative base.
			valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrBruto * (DadosCalc.DtUVcto.Subtract(DadosCalc.DtBase).TotalDays), valorpercent, Financia.Integral);
		}
		public void AlterarValorCalculado(double valorDespesa)
		{
			valor = valorDespesa;
		}
	}
}
