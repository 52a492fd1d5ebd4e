/*
 * Derives a rate for an operation and rebases it on a quote series when that is possible. The
 * constructor stores the operation's dates and candidate rates. CalculaTaxaDesagSelic first has
 * DefineTaxa choose TxCalculo, then either uses it plainly or rebases it by two quotes read
 * through the data layer, and last applies the TxRedutor cut. Results land in Taxa and TpTx, and
 * the quotes used stay in TxSelicDtBas and TxSelicDtRef.
 */
using System;
using IXTEREN.Util;
using IXTEREN.Dados;

namespace IXTEREN.Calculos
{
	public class CalcSelic
	{
		private string PROC_COTACAO_CONSULTAR = "JD_SP_COTACAO_CONSULTAR";
		
		private double FTaxa;
		private string FTpTx;
		private DateTime FDtVctoOper = new DateTime(2079,02,02);
		private DateTime FDtBaseOper = new DateTime(2079,02,02);
		private string FTpTxCalc = string.Empty;
		private double FTxCalculo;
		private double FTxJRapOper;
		private double FTxCetOper;
		private double FTxNet;
		private DateTime FDtAmortizacao = new DateTime(2079,02,02);
		private double FTxRedutor;
		private bool FTaxaNet;
		private double FTxSelicDtRef;
		private double FTxSelicDtBas;
		
		public double Taxa
		{
			get
			{
				return FTaxa;
			}
			set
			{
				FTaxa = value;
			}
		}
		
		public string TpTx
		{
			get
			{
				return FTpTx;
			}
			set
			{
				FTpTx = value;
			}
		}
		
		public DateTime DtVctoOper
		{
			get
			{
				return FDtVctoOper;
			}
			set
			{
				FDtVctoOper = value;
			}
		}
		public DateTime DtBaseOper
		{
			get
			{
				return FDtBaseOper;
			}
			set
			{
				FDtBaseOper = value;
			}
		}
		public string TpTxCalc
		{
			get
			{
				return FTpTxCalc;
			}
			set
			{
				FTpTxCalc = value;
			}
		}
		public double TxCalculo
		{
			get
			{
				return FTxCalculo;
			}
			set
			{
				FTxCalculo = value;
			}
		}
		public double TxJRapOper
		{
			get
			{
				return FTxJRapOper;
			}
			set
			{
				FTxJRapOper = value;
			}
		}
		public double TxCetOper
		{
			get
			{
				return FTxCetOper;
			}
			set
			{
				FTxCetOper = value;
			}
		}
		public double TxNet
		{
			get
			{
				return FTxNet;
			}
			set
			{
				FTxNet = value;
			}
		}
		public DateTime DtAmortizacao
		{
			get
			{
				return FDtAmortizacao;
			}
			set
			{
				FDtAmortizacao = value;
			}
		}
		public double TxRedutor
		{
			get
			{
				return FTxRedutor;
			}
			set
			{
				FTxRedutor = value;
			}
		}
		public bool TaxaNet
		{
			get
			{
				return FTaxaNet;
			}
			set
			{
				FTaxaNet = value;
			}
		}
		public double TxSelicDtRef
		{
			get
			{
				return FTxSelicDtRef;
			}
			set
			{
				FTxSelicDtRef = value;
			}
		}
		public double TxSelicDtBas
		{
			get
			{
				return FTxSelicDtBas;
			}
			set
			{
				FTxSelicDtBas = value;
			}
		}
		
		/// <summary>
		/// The TaxaNet passed here is overwritten by DefineTaxa at the start of each
		/// CalculaTaxaDesagSelic call.
		/// </summary>
		public CalcSelic(DateTime pDtVctoOper, DateTime pDtBaseOper, string pTpTxCalc, double pTxCalculo, 
			double pTxJRapOper, double pTxCetOper, double pTxNet, DateTime pDtAmortizacao, double pTxRedutor, bool pTaxaNet)
		{
			DtVctoOper = pDtVctoOper;
			DtBaseOper = pDtBaseOper;
			TpTxCalc = pTpTxCalc;
			TxCalculo = pTxCalculo;
			TxJRapOper = pTxJRapOper;
			TxCetOper = pTxCetOper;
			TxNet = pTxNet;
			DtAmortizacao = pDtAmortizacao;
			TxRedutor = pTxRedutor;
			TaxaNet = pTaxaNet;
		}
		
		public void CalculaTaxaDesagSelic(int PrzADecMes, int PrzDecorDia, string CodMdSelic)
		{
			DefineTaxa();
			// The quote lookup is skipped when either window is short. One test is the
			// Datas.Dt_ClcMeses count from DtAmortizacao to DtVctoOper, within PrzADecMes. The
			// other is the calendar days from DtBaseOper to DtAmortizacao, within PrzDecorDia:
			// with PrzDecorDia 30, an amortization 20 days after the base date takes the plain
			// rate.
			if (Datas.Dt_ClcMeses(DtAmortizacao, DtVctoOper) <= PrzADecMes || DtAmortizacao.Subtract(DtBaseOper).TotalDays <= PrzDecorDia)
			{
				Taxa = Matemati.L_Fin(TxCalculo, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retTaxaPeriodo, 1);

				// TpTx records whether DefineTaxa picked the net rate (TN) or not (TC).
				if (TaxaNet)
					TpTx = "TN";
				else
					TpTx = "TC";
			}
			else
			{
				var sis = FactoryDados.CreateDALDados(Ambiente.SistemaPadrao);

				// Element 3 is an output slot: it starts at 0 and is read back through the ref
				// array after the call.
				object[] prm1 = new object[] { 1, CodMdSelic, DtBaseOper, 0d };
				sis.ExecuteCmd(PROC_COTACAO_CONSULTAR, ref prm1);
				TxSelicDtBas = Convert.ToDouble(prm1[3]);

				object[] prm2 = new object[] { 2, CodMdSelic, DtAmortizacao, 0d };
				sis.ExecuteCmd(PROC_COTACAO_CONSULTAR, ref prm2);
				TxSelicDtRef = Convert.ToDouble(prm2[3]);

				// If either quote comes back as 0, the plain rate is used, as in the short-window
				// branch.
				if (TxSelicDtBas == 0 || TxSelicDtRef == 0)
				{
					Taxa = Matemati.L_Fin(TxCalculo, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retTaxaPeriodo, 1);
					
					if (TaxaNet)
						TpTx = "TN";
					else
						TpTx = "TC";
				}
				else
				{
					// Each rate becomes a one-period factor via retJuros. The operation factor is
					// divided by the base-date factor, multiplied by the reference-date factor,
					// and turned back into a period rate.
					Taxa = Matemati.L_Fin(
						(
						Matemati.L_Fin(TxCalculo, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retJuros, 1) /
						Matemati.L_Fin(TxSelicDtBas, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retJuros, 1)
						) *
						Matemati.L_Fin(TxSelicDtRef, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retJuros, 1),
						Matemati.TpRetFin.retJuros, TpJrSC.Composto, Matemati.TpRetFin.retTaxaPeriodo, 1);
					
					TpTx = "TS";
				}
			}
			
			// Runs on every path: TxRedutor 10 turns a Taxa of 2.0 into 1.8, and 0 leaves it
			// unchanged.
			Taxa = Taxa * (1 - TxRedutor / 100);
		}
		
		private void DefineTaxa()
		{
			TaxaNet = false;
			
			if (TpTxCalc == "C")
			{
				TxCalculo = TxCetOper;
			}
			else
			{
				// TpTxCalc "C" bypasses this and takes TxCetOper. Otherwise TxNet is converted
				// over 12 periods by L_Fin, and it is used only when it is positive and below
				// TxJRapOper; in every other case TxJRapOper is used.
				if (TxNet > 0 && Matemati.L_Fin(TxNet, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retTaxaPeriodo, 12) < TxJRapOper)
				{
					TxCalculo = Matemati.L_Fin(TxNet, Matemati.TpRetFin.retTaxaPeriodo, TpJrSC.Composto, Matemati.TpRetFin.retTaxaPeriodo, 12);
					TaxaNet = true;
				}
				else
				{
					TxCalculo = TxJRapOper;
				}
			}
		}
	}
}
