/*
 * Computes internal rates of return, present values and level instalments for instalment schedules
 * under simple or compound interest. Calc_Irr picks the simple or compound solver. Both solvers
 * first get the gross total and each term in days from SomaBrutoEPrazo. A zero present value
 * returns the discounted sum of the instalments; other inputs lead to an iterated rate or to the
 * level instalment matching the present value. Calc_FluxoVar feeds the same solvers an all-zero
 * value array to find the level amount for the unfilled slots of a variable schedule.
 */
using System;
using IXTEREN.Util;
using IXTEREN.Dados;

namespace IXTEREN.Calculos
{
	public class CalculoIRR : MarshalByRefObject
	{
		public enum DayCountBasis { CalendarDays = 0, BusinessDays = 1 };

		/// <summary>
		/// pPerDias must be at least as long as pDtVcto; dates before pDtBase give negative
		/// calendar terms.
		/// </summary>
		private static void SomaBrutoEPrazo(out double pBruto, ref double[] pPerDias, double[] pVlrParc, DateTime pDtBase, DateTime[] pDtVcto, DayCountBasis pDUDC, string pCodPrc)
		{
			pBruto = 0.0;
			foreach (double vlrParc in pVlrParc)
				pBruto += vlrParc;

			if (pDUDC == DayCountBasis.CalendarDays)
				for (int i = 0; i < pDtVcto.Length; i++)
					pPerDias[i] = pDtVcto[i].Subtract(pDtBase).TotalDays;
			else
				for (int i = 0; i < pDtVcto.Length; i++)
					pPerDias[i] = DiaUtil.L_DUC(pDtBase, pDtVcto[i], pCodPrc);
		}

		/// <summary>
		/// Calculo da IRR de Simples ou composto
		/// </summary>	
		public static double Calc_Irr(TpJrSC Ir_TpIrr, ClFmJuros pFmJuros, double Ir_VlrPres, DateTime Ir_DtBase, double[] Ir_VlrParc, DateTime[] Ir_DtVcto, double Ir_TxEfet, double Ir_BaseClc, DayCountBasis Ir_DUDC, string Ir_CodPrc)
		{
			// Only the simple solver uses pFmJuros.
			if (Ir_TpIrr == TpJrSC.T_SIMPLES) return Calc_IrrS(Ir_VlrPres, Ir_DtBase, Ir_VlrParc, Ir_DtVcto, Ir_TxEfet, Ir_BaseClc, Ir_DUDC, Ir_CodPrc, pFmJuros);
			return Calc_IrrC(Ir_VlrPres, Ir_DtBase, Ir_VlrParc, Ir_DtVcto, Ir_TxEfet, Ir_BaseClc, Ir_DUDC, Ir_CodPrc);
		}

		/// <summary>
		/// Calculo da IRR de Composto
		/// </summary>	
		public static double Calc_IrrC(double Ir_VlrPres, DateTime Ir_DtBase, double[] Ir_VlrParc, DateTime[] Ir_DtVcto, double Ir_TxEfet, double Ir_BaseClc, DayCountBasis Ir_DUDC, string Ir_CodPrc)
		{
			double[] L_Prazo = new double[Ir_DtVcto.Length];
			int L_NroParc = Ir_DtVcto.Length;
			double L_Brt;

			SomaBrutoEPrazo(out L_Brt, ref L_Prazo, Ir_VlrParc, Ir_DtBase, Ir_DtVcto, Ir_DUDC, Ir_CodPrc);

			// Without a present value, returns it: each instalment divided by the L_Fin factor
			// over its term in base periods (days / Ir_BaseClc).
			if (Ir_VlrPres == 0)
			{
				double L_VlrDesc = 0;

				for (int i = 0; i < L_NroParc; i++)
					L_VlrDesc += (Ir_VlrParc[i] / (Matemati.L_Fin(Ir_TxEfet, Matemati.TpRetFin.T_FINFATOR, TpJrSC.T_COMPOSTO, Matemati.TpRetFin.T_FINVALOR, L_Prazo[i] / Ir_BaseClc)));

				return L_VlrDesc;
			}

			// A rate is solved only when none is given and both the gross total and the last term
			// are non-zero; other cases fall to the level-instalment branch.
			if (Ir_TxEfet == 0 && L_Brt != 0 && L_Prazo[L_NroParc - 1] != 0)
			{
				if (Matemati.L_Round(L_Brt - Ir_VlrPres, 2) == 0) return 0;

				// Start guess is the daily factor if the whole gross were paid on the last date:
				// gross 1100, present value 1000, 100 days gives 1.1^(1/100) ≈ 1.000954.
				double L_Irr = Math.Pow(L_Brt / Ir_VlrPres, 1 / L_Prazo[L_NroParc - 1]);
				double L_IrrAnt = 0;
				int cont = 0;

				// Newton's method on the daily factor x: L_Frt sums P/x^t and L_Frt1 sums
				// P·t/x^(t+1), minus the derivative. Rounding to 9 decimals lets consecutive
				// estimates become equal and end the loop.
				while (L_IrrAnt != L_Irr)
				{
					L_IrrAnt = L_Irr;
					double L_Frt = 0;
					double L_Frt1 = 0;

					for (int i = 0; i < L_NroParc; i++)
					{
						L_Frt += Ir_VlrParc[i] / Math.Pow(L_IrrAnt, L_Prazo[i]);
						L_Frt1 += Ir_VlrParc[i] * L_Prazo[i] / Math.Pow(L_IrrAnt, L_Prazo[i] + 1);
					}

					L_Irr = Matemati.L_Round(L_IrrAnt + ((L_Frt - Ir_VlrPres) / L_Frt1), 9);

					if (++cont > 250)
						JDErro.GerarErro(105);
				}

				// 1.0005 per day over Ir_BaseClc 30 gives (1.0005^30 − 1)·100 ≈ 1.51.
				if (L_Irr >= 7) L_Irr = 7;
				return (Math.Pow(L_Irr, Ir_BaseClc) - 1) * 100;
			}

			else
			{
				// Only the first value is checked: zero asks for the level instalment, anything
				// else returns 0.
				if (Ir_VlrParc[0] != 0) return 0;

				double L_PMVAnt = 0;
				// Present value is linear in the instalment, so one Newton step reaches the answer
				// up to rounding and the next pass confirms it. Example: present value 1000,
				// factors 0.99 and 0.98, goes from 500 to 500 + 15/1.97 ≈ 507.61.
				double L_PMV = Ir_VlrPres / L_NroParc;
				int cont = 0;

				while (Math.Abs(L_PMVAnt - L_PMV) > 0.001)
				{
					L_PMVAnt = L_PMV;
					double L_Frt = 0;
					double L_Frt1 = 0;

					for (int i = 0; i < L_NroParc; i++)
					{
						double L_Eq = 1 / (Matemati.L_Fin(Ir_TxEfet, Matemati.TpRetFin.T_FINFATOR, TpJrSC.T_COMPOSTO, Matemati.TpRetFin.T_FINVALOR, L_Prazo[i] / Ir_BaseClc));

						L_Frt += L_PMVAnt * L_Eq;
						L_Frt1 += L_Eq;
					}

					L_PMV = L_PMV - ((Matemati.L_Round(L_Frt, 9) - Ir_VlrPres) / L_Frt1);
					if (++cont > 250)
						JDErro.GerarErro(105);
				}

				return L_PMV;
			}
		}

		/// <summary>
		/// Calculo da IRR de Simples
		/// </summary>	
		public static double Calc_IrrS(double Ir_VlrPres, DateTime Ir_DtBase, double[] Ir_VlrParc, DateTime[] Ir_DtVcto, double Ir_TxEfet, double Ir_BaseClc, DayCountBasis Ir_DUDC, string Ir_CodPrc, ClFmJuros Ir_FmJuros)
		{
			double[] L_Prazo = new double[Ir_DtVcto.Length];
			int L_NroParc = Ir_DtVcto.Length;
			double L_Brt;

			SomaBrutoEPrazo(out L_Brt, ref L_Prazo, Ir_VlrParc, Ir_DtBase, Ir_DtVcto, Ir_DUDC, Ir_CodPrc);

			if (Ir_VlrPres == 0)
			{
				double L_VlrDesc = 0;
				// C_PorDentro divides by the simple factor; the other form weights by 2 minus it,
				// so a factor of 1.05 counts the instalment at 0.95.
				if (Ir_FmJuros == ClFmJuros.C_PorDentro)
					for (int i = 0; i < L_NroParc; i++)
						L_VlrDesc += (Ir_VlrParc[i] / Matemati.L_Fin(Ir_TxEfet, Matemati.TpRetFin.T_FINFATOR, TpJrSC.T_SIMPLES, Matemati.TpRetFin.T_FINVALOR, L_Prazo[i] / Ir_BaseClc));
				else for (int i = 0; i < L_NroParc; i++)
						//Soma do Valor a Receber
						L_VlrDesc += Ir_VlrParc[i] * (2 - Matemati.L_Fin(Ir_TxEfet, Matemati.TpRetFin.T_FINFATOR, TpJrSC.T_SIMPLES, Matemati.TpRetFin.T_FINVALOR, L_Prazo[i] / Ir_BaseClc));
				return L_VlrDesc;
			}

			// Being linear, the level instalment is found directly, e.g. 1000 / (0.98 + 0.95) ≈
			// 518.13.
			if (Ir_VlrParc[0] == 0)
			{
				double L_SomaFatores = 0.0;
				for (int i = 0; i < L_NroParc; i++)
					L_SomaFatores += (1 / (Matemati.L_Fin(Ir_TxEfet, Matemati.TpRetFin.T_FINFATOR, TpJrSC.T_SIMPLES, Matemati.TpRetFin.T_FINVALOR, L_Prazo[i] / Ir_BaseClc)));
				return Ir_VlrPres / L_SomaFatores;
			}

			if (Ir_TxEfet != 0 || L_Prazo[L_NroParc - 1] == 0) return 0;

			double L_IrrAux = L_Brt / (Ir_VlrPres * L_Prazo[L_NroParc - 1]);
			double L_Aux = 0;
			int cont = 0;

			// Each step subtracts (L_Frt4 − present value) / L_Frt5, clamps negatives to 0, and
			// stops when two estimates agree to 9 decimals.
			while (Matemati.L_Round(L_Aux, 9) != Matemati.L_Round(L_IrrAux, 9))
			{
				L_Aux = L_IrrAux;
				double L_Frt4 = 0;
				double L_Frt5 = 0;

				for (int i = 0; i < L_NroParc; i++)
				{
					L_Frt4 += Ir_VlrParc[i] / (1 + L_Aux * L_Prazo[i]);
					L_Frt5 += (1 / (1 + L_Aux * L_Prazo[i])) - (Ir_VlrParc[i] * L_Prazo[i] / Math.Pow((1 + L_Aux * L_Prazo[i]), 2));
				}

				double L_Irr = L_Aux - ((L_Frt4 - Ir_VlrPres) / L_Frt5);
				if (L_Irr < 0) L_Irr = 0;
				L_IrrAux = Matemati.L_Round(L_Irr, 15);

				if (++cont > 250)
					JDErro.GerarErro(105);
			}

			// A per-day rate of 0.0005 with Ir_BaseClc 30 gives 1.5.
			return Matemati.L_Round(L_IrrAux, 9) * Ir_BaseClc * 100;
		}

		/// <summary>
		/// Instalments non-zero at two decimals or Digitado are kept; the other slots get one level
		/// amount solved against VlrOpcz minus the discounted kept instalments.
		/// </summary>
		public static double[] Calc_FluxoVar(FormaDaExecucaoDoCalculo pTpCalculo, IDadosCalc pCalcOper, DayCountBasis pDUDC, string Fv_CodPrc)
		{
			int i = 0;
			int Fv_Parcelas = 0;
			int[] Fv_NroParc = new int[pCalcOper.VtDtVcto.Length];
			Array.Clear(Fv_NroParc, 0, Fv_NroParc.Length);

			DateTime[] Fv_DataVcto = new DateTime[0];// array de datas de vencimento NÂO zerada

			DateTime[] FV_DataClc = new DateTime[pCalcOper.VtDtVcto.Length];// array de datas de vencimento para  parcela CL

			double Fv_TxJurosCL, Fv_VlrOpcz, Fv_VlrOpczAux, Fv_VlrEqui;
			// FluxoVarSEmb3030 solves on 30-day steps from the base date at TxJurosCL; other modes
			// use the real dates at TxJurosAP. Arrays are sized by VtDtVcto, so QtdParc must not
			// exceed it.
			if (pTpCalculo.TpClcParc == ClParcela.FluxoVarSEmb3030)// flxo variavel atraves de funcoes financeiras para Parcela CL e AP
			{
				Fv_TxJurosCL = pCalcOper.TxJurosCL;
				FV_DataClc[0] = pCalcOper.DtBase.AddDays(30);
				for (int c = 1; c < FV_DataClc.Length; c++)
					FV_DataClc[c] = FV_DataClc[c-1].AddDays(30);
				
			}
			else
			{
				Fv_TxJurosCL = pCalcOper.TxJurosAP;
				pCalcOper.VtDtVcto.CopyTo(FV_DataClc, 0);
			}

			for (int j = 0; j < pCalcOper.QtdParc; j++)
			{
				Boolean execzero = true;
				if (Matemati.L_Round(pCalcOper.VtVlrParc[j], 2) > 0 || pCalcOper.VtTipoParc[j] == TipoCalcParcela.Digitado)
				{
					Fv_NroParc[i] = j;
					i += 1;
					// Under FluxoVarCEmb, a kept instalment also keeps its date in the solving
					// schedule.
					execzero = (pTpCalculo.TpClcParc == ClParcela.FluxoVarCEmb);
				}
				// Fv_DataVcto gets the dates of unkept instalments, or of every instalment under
				// FluxoVarCEmb.
				if (execzero)
				{
					Array.Resize(ref Fv_DataVcto, Fv_DataVcto.Length + 1);
					Fv_DataVcto[Fv_DataVcto.Length - 1] = FV_DataClc[j];
				}
				Fv_Parcelas += 1;

			}
			// Adiciona uma prestação zero fictícia no último vencimento (que é igual ao anterior)
			if (pTpCalculo.TpClcParc == ClParcela.FluxoVarCAdiVRG)
			{
				Array.Resize(ref Fv_DataVcto, Fv_DataVcto.Length + 1);
				Fv_DataVcto[Fv_DataVcto.Length - 1] = pCalcOper.VtDtVcto[Fv_Parcelas - 1];
			}
			Fv_VlrOpcz = pCalcOper.VlrOpcz;

			// Discounting here uses whole calendar days, whatever pDUDC is.
			for (int j = 0; j < i; j++)
			{
				TimeSpan Sp_Span = FV_DataClc[Fv_NroParc[j]].Subtract(pCalcOper.DtBase);
				double Fv_Fator = Matemati.L_Fin(Fv_TxJurosCL, Matemati.TpRetFin.T_FINFATOR, pCalcOper.TpJr.TpSC, Matemati.TpRetFin.T_FINVALOR, Sp_Span.Days / CalcUtil.GetPeriodDays(pCalcOper.TpJr.BaseClc, pCalcOper.TpJr.TpPer));
				Fv_VlrOpcz = Fv_VlrOpcz - (pCalcOper.VtVlrParc[Fv_NroParc[j]] / Fv_Fator);
			}

			Fv_VlrOpczAux = 0;
			Fv_VlrEqui = 1;

			double[] VetVlrParc = new double[pCalcOper.VtDtVcto.Length];
			Array.Clear(VetVlrParc, 0, VetVlrParc.Length);
			int L_Cont = 0;

			// VetVlrParc is all zero, so the solvers take their level-instalment branch, or return
			// 0 for a zero remainder. The inputs never change, so the second pass repeats the
			// first and leaves the rounded amount in Fv_VlrEqui.
			while (Fv_VlrOpczAux != Fv_VlrEqui)
			{
				Fv_VlrEqui = Fv_VlrOpczAux;

				double Fv_Qdr;
				if (pCalcOper.TpJr.TpSC == TpJrSC.T_SIMPLES)
				{
					double perJur = CalcUtil.GetPeriodDays(pCalcOper.TpJr.BaseClc, pCalcOper.TpJr.TpPer);
					Fv_Qdr = Calc_IrrS(Fv_VlrOpcz, pCalcOper.DtBase, VetVlrParc, Fv_DataVcto, Fv_TxJurosCL, perJur, pDUDC, Fv_CodPrc, ClFmJuros.C_PorDentro);
				}
				else
				{
					double perJur = CalcUtil.GetPeriodDays(pCalcOper.TpJr.BaseClc, pCalcOper.TpJr.TpPer);
					Fv_Qdr = Calc_IrrC(Fv_VlrOpcz, pCalcOper.DtBase, VetVlrParc, Fv_DataVcto, Fv_TxJurosCL, perJur, pDUDC, Fv_CodPrc);
				}
				Fv_VlrOpczAux = Matemati.L_Round(Fv_Qdr, 2);

				if (++L_Cont > 250)
					JDErro.GerarErro(105);
			}

			// Under FluxoVarCEmb, kept instalments also get the level amount; under
			// FluxoVarCAdiVRG, the last slot gets its value plus the level amount. Example, CEmb:
			// 100, 0, 0 with level 50 gives 150, 50, 50.
			for (int j = 0; j < Fv_Parcelas; j++)
			{
				if (Matemati.L_Round(pCalcOper.VtVlrParc[j], 2) != 0 || pCalcOper.VtTipoParc[j] == TipoCalcParcela.Digitado)
				{
					VetVlrParc[j] = pCalcOper.VtVlrParc[j] + (pTpCalculo.TpClcParc == ClParcela.FluxoVarCEmb ? Fv_VlrEqui : 0);
					if (pTpCalculo.TpClcParc == ClParcela.FluxoVarCAdiVRG)
						VetVlrParc[Fv_Parcelas - 1] = (Matemati.L_Round(pCalcOper.VtVlrParc[Fv_Parcelas - 1], 2) != 0 ? pCalcOper.VtVlrParc[Fv_Parcelas - 1] + Fv_VlrEqui : Fv_VlrEqui);
				}
				else
					VetVlrParc[j] = Fv_VlrEqui;
			}
			// Slots beyond QtdParc stay 0.
			return VetVlrParc;
		}
	}
}
