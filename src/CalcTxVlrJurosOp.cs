using IXTEREN.Util;

namespace IXTEREN.Calculos
{
	/// <summary>
	/// Percentage applied to the operation's interest (the gross amount less the principal),
	/// always fully financed.
	/// </summary>
	public class CalcTxVlrJurosOp : ICalcDespesa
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
		public CalcTxVlrJurosOp(IDadosCalc pDadosCalc, double pValorPercent)
		{
			valorpercent = pValorPercent;
			DadosCalc = pDadosCalc;
		}
		public void Calcular()
		{
            valor = Matemati.L_TaxaSobreValor(DadosCalc.VlrBruto - DadosCalc.VlrOpcz, valorpercent, Financia.Integral);
		}
	}
}
