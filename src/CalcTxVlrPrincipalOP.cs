/*
 * Charges the stored percentage on DadosCalc.VlrOpcz using Despesa's financing mode, so Despesa
 * must be assigned before Calcular.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrPrincipalOP : ICalcDespesa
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
		public CalcTxVlrPrincipalOP(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			// A negative VlrOpcz is reported via JDErro.GerarErro with code 103, and zero passes
			// the check.
			if (DadosCalc.VlrOpcz < 0)
			{
				JDErro.GerarErro(103);
			}
            valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrOpcz, valorpercent, this.Despesa.Financiar);
		}
	}
}
