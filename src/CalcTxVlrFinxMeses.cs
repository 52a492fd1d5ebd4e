/*
 * Reads all inputs through Despesa.DadosCalc, so Despesa must be set before Calcular. The base is
 * VlrSol plus the computed TAC, times the Dt_ClcMeses count from DtBase to DtUVcto, charged with
 * Financia.Integral; for example, (900 + 100) over 6 months gives 6000.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrFinxMeses : ICalcDespesa
	{
		protected double valor;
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
		public CalcTxVlrFinxMeses(double pValorPercent)
		{
			valorpercent = pValorPercent;
		}
		public void Calcular()
		{
            valor = Matemati.L_TaxaSobreValor((this.Despesa.DadosCalc.VlrSol + this.Despesa.DadosCalc.TAC.ValorCalculado) * Datas.Dt_ClcMeses(this.Despesa.DadosCalc.DtBase, this.Despesa.DadosCalc.DtUVcto), valorpercent, Financia.Integral);
		}
	}
}
