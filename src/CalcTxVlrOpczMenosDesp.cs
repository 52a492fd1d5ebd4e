/*
 * Charges the stored percentage on what remains of VlrOpcz after subtracting every other expense
 * held in DadosCalc. It uses Financia.Nao in place of Despesa's mode.
 */
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	public class CalcTxVlrOpczMenosDesp : ICalcDespesa
	{
		protected double valor;
		protected double valorref;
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
		public CalcTxVlrOpczMenosDesp(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
			// Each sibling expense is read as already computed, so they must all run first. For
			// example, VlrOpcz 1000 with TAC 50, IOC 20 and the rest 0 leaves 930 in valorref.
			valorref = DadosCalc.VlrOpcz - DadosCalc.TAC.ValorCalculado - DadosCalc.IOC.ValorCalculado - DadosCalc.CPMF.ValorCalculado - DadosCalc.Seguro.ValorCalculado - DadosCalc.Despesa3.ValorCalculado - DadosCalc.Despesa4.ValorCalculado - DadosCalc.Despesax.ValorCalculado - DadosCalc.Despesay.ValorCalculado - DadosCalc.Despesaz.ValorCalculado - DadosCalc.Despesa.ValorTotalDespesa;
			
			valor = Matemati.L_TaxaSobreValor(valorref, valorpercent, Financia.Nao);
		}
	}
}
