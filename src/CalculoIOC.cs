/*
 * Computes an IOC charge for a financed operation. Calcular reads the operation from Despesa or
 * from its arguments, ObterAlicotaIOC picks flat, daily and annual rates for the reference date,
 * and Calc_IocD2219B or Calc_IocD6655B turns those rates into a total and per-instalment charges.
 * Rates come from a stored-procedure table cached in a static dictionary shared by all instances,
 * then from fixed bands bounded by ConstIoc date constants, and after ParamIoc.DtValIoc from
 * ParamIoc itself. For Juridica a reduced daily rate may apply, and that choice is reported
 * through the ref size argument and IOFReduzido. aliqIoc must be set, as Calcular does, before
 * either Calc_ method runs.
 */
using IXTEREN.Dados;
using IXTEREN.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;

namespace IXTEREN.Calculos
{
	/// <summary>
	/// Holds the inputs and results of one calculation in public fields, so Calcular reads whatever
	/// the caller has set beforehand and overwrites aliqIoc, IOFReduzido, Ci_VlrIoc and the
	/// instalment arrays.
	/// </summary>
	public class CalculoIOC : ICalcDespesa
	{
		/// <summary>
		/// Selects which rate columns apply. Only Juridica goes through the reduced-rate check.
		/// </summary>
		public enum ClFJ
		{
			Juridica,
			Fisica
		}

		/// <summary>
		/// Key of the static rate cache. Both values load the same stored-procedure rows.
		/// </summary>
		public enum ClTpOper
		{
			Comum,
			BNDES
		}

		/// <summary>
		/// Both an input and an output of ObterAlicotaIOC. MicroEmprPeqEmpr qualifies for the
		/// reduced rate by itself, and the Juridica branches rewrite the value to record which rate
		/// was chosen.
		/// </summary>
		public enum PmEmpr
		{
			MicroEmprPeqEmpr,
			Normal
		}

		/// <summary>
		/// Stored procedure read by DsAliquota, called with no parameters.
		/// </summary>
		private const string INT_CONSULTA_ALIQUOTA_IOC = "JD_SP_ALIQUOTAIOC_CONSULTAR";

		/// <summary>
		/// Defaults to Fisica, so the reduced-rate check is skipped unless a caller sets Juridica.
		/// </summary>
		public ClFJ TpFJ = ClFJ.Fisica;

		public ClIoc TpIoc;

		/// <summary>
		/// DateTime.MinValue selects the plain instalment path in Calc_IocD2219B. Any other value
		/// makes the recalculation paths count days from this date and net out IocOrig.
		/// </summary>
		public DateTime DtBaseOrig;

		/// <summary>
		/// Charge already levied on the original operation. The recalculation paths subtract it
		/// through a reduction factor.
		/// </summary>
		public double IocOrig;

		public double PrincOrig;

		/// <summary>
		/// Principal still owed from the original operation. When it is positive, only the
		/// principal above it is charged again from the new reference date.
		/// </summary>
		public double SldResid;

		/// <summary>
		/// SisLeasing forces ValorCalculado to 0, though rates are still looked up and the arrays
		/// are still reset.
		/// </summary>
		public ClSis TpSist;

		/// <summary>
		/// Principal exempt from the daily charge. When it is positive, Calc_IocD2219B rebuilds
		/// instalments for only the non-exempt part.
		/// </summary>
		public double PrIsentoIoc;

		/// <summary>
		/// Amount deducted from the operation value before the flat rate is applied. When it is
		/// positive, Calcular keeps the existing instalment arrays so their earlier charges can be
		/// summed.
		/// </summary>
		public double PrIsentoIocAdic;

		/// <summary>
		/// When later than DateTime.MinValue, its date part replaces the operation base date for
		/// the rate lookup only. Day counts still use the base date.
		/// </summary>
		public DateTime DtRefAliqIoc;

		/// <summary>
		/// Matched as one ';'-delimited entry against ParamIoc.GrpIocRd.
		/// </summary>
		public string GrupoCliente;

		public PmEmpr PorteEmpresa;

		/// <summary>
		/// Operation value tested against the reduced-rate limit. When it is 0, Calcular() falls
		/// back to VlrSol and then to VlrOpcz.
		/// </summary>
		public double ValorOperAliqIOFRd;

		/// <summary>
		/// True when the size left by the rate lookup is MicroEmprPeqEmpr. This also holds when
		/// PorteEmpresa was already MicroEmprPeqEmpr and the chosen branch never touched it.
		/// </summary>
		public bool IOFReduzido;

		private ParamIoc paramioc;

		private IDespesa despesa;

		private double Ci_VlrIoc;

		/// <summary>
		/// Per-instalment daily charges. VtIoc returns this same array, not a copy.
		/// </summary>
		public double[] Ci_VtIOC = new double[0];

		public double[] Ci_VtIOCFlat = new double[0];

		/// <summary>
		/// Only read when PrIsentoIocAdic is positive. It decides whether the charges already in
		/// the instalment array are summed as earlier IOC.
		/// </summary>
		public bool ConsideraIOFAnterior = true;

		/// <summary>
		/// Rates that the Calc_ methods read. Flat, Dia and Ano are decimal fractions, not
		/// percentages.
		/// </summary>
		public AliqIoc aliqIoc;

		/// <summary>
		/// One list per operation type, filled on first use and never refreshed or cleared. Every
		/// instance and thread reads the same lists.
		/// </summary>
		private static ConcurrentDictionary<ClTpOper, List<AliquotaIOC>> TabelasAliquotasIOC = new ConcurrentDictionary<ClTpOper, List<AliquotaIOC>>();

		/// <summary>
		/// Must be set before the parameterless Calcular, which reads DadosCalc from it.
		/// </summary>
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

		/// <summary>
		/// Passed to every rate lookup. It supplies the manual reduced-rate limit, the client group
		/// list, the TemFlat switch and the rates used from DtValIoc on.
		/// </summary>
		public ParamIoc ParamIoc
		{
			get
			{
				return paramioc;
			}
			set
			{
				paramioc = value;
			}
		}

		/// <summary>
		/// Rounded to 2 places and never negative after Calcular, unless AtribuirValorIOC replaced
		/// it.
		/// </summary>
		public double ValorCalculado => Ci_VlrIoc;

		public double[] VtIoc => Ci_VtIOC;

		public double[] VtIocFlat => Ci_VtIOCFlat;

		/// <summary>
		/// Each read runs the stored procedure again. It is only read when the static table of an
		/// operation type is first filled.
		/// </summary>
		public static DataSet DsAliquota
		{
			get
			{
				IDALDados iDALDados = FactoryDados.CreateDALDados(Ambiente.SistemaPadrao);
				object[] parametros = new object[0];
				return iDALDados.GetDataSet(INT_CONSULTA_ALIQUOTA_IOC, ref parametros);
			}
		}

		/// <summary>
		/// With DtBaseOrig at MinValue, Calc_IocD2219B charges each instalment from the operation
		/// base date, unless PrIsentoIoc or the VRG_Jr_Igual principal mode selects another path.
		/// </summary>
		public CalculoIOC(ClIoc pTpIoc)
		{
			paramioc = new ParamIoc();
			TpIoc = pTpIoc;
			DtBaseOrig = DateTime.MinValue;
			IocOrig = 0.0;
			PrincOrig = 0.0;
			SldResid = 0.0;
			TpSist = ClSis.SisCDC;
		}

		/// <summary>
		/// Fills in the original operation so that Calc_IocD2219B can recalculate against it when
		/// DtBaseOrig is not MinValue.
		/// </summary>
		public CalculoIOC(ClIoc pTpIoc, DateTime pDtBaseOrig, double pIocOrig, double pPrincOrig, double pSldResid, ClSis pTpSist)
		{
			paramioc = new ParamIoc();
			TpIoc = pTpIoc;
			DtBaseOrig = pDtBaseOrig;
			IocOrig = pIocOrig;
			PrincOrig = pPrincOrig;
			SldResid = pSldResid;
			TpSist = pTpSist;
		}

		/// <summary>
		/// Returns true when the value is within the limit and either the client group is listed or
		/// the size is MicroEmprPeqEmpr. The limit test comes first, so a listed group or small
		/// size never outweighs an amount over the limit.
		/// </summary>
		private static bool PermitirAliquotaReduzidaIOC(double pVlrOper, double pLmtVlrOper, string pGrpCli, string pGrpsCliRed, PmEmpr pPorteEmpr)
		{
			// Both strings get ';' at each end, so IndexOf matches whole entries. Group "12"
			// becomes ";12;", which is found in ";5;12;30;" but not in ";112;".
			if (!string.IsNullOrEmpty(pGrpCli))
			{
				if (pGrpCli[0] != ';')
				{
					pGrpCli = ";" + pGrpCli;
				}
				if (pGrpCli[pGrpCli.Length - 1] != ';')
				{
					pGrpCli += ";";
				}
			}
			if (!string.IsNullOrEmpty(pGrpsCliRed))
			{
				if (pGrpsCliRed[0] != ';')
				{
					pGrpsCliRed = ";" + pGrpsCliRed;
				}
				if (pGrpsCliRed[pGrpsCliRed.Length - 1] != ';')
				{
					pGrpsCliRed += ";";
				}
			}
			if (pVlrOper > pLmtVlrOper)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(pGrpCli) && !string.IsNullOrEmpty(pGrpsCliRed) && pGrpsCliRed.IndexOf(pGrpCli) >= 0)
			{
				return true;
			}
			if (pPorteEmpr == PmEmpr.MicroEmprPeqEmpr)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// A manual limit of 0 means none was set, so the limit from the rate row or band is used.
		/// For example, manual 0 and row 30000 give 30000, while manual 50000 gives 50000.
		/// </summary>
		private static double ObterValorLimiteOperacaoReduzida(double pVlrLimManual, double pVlrLimAliq)
		{
			double vlrLimite = pVlrLimManual;
			if (vlrLimite == 0.0)
			{
				vlrLimite = pVlrLimAliq;
			}
			return vlrLimite;
		}

		/// <summary>
		/// Same lookup for the Comum operation type.
		/// </summary>
		public static AliqIoc ObterAlicotaIOC(ClFJ TpFJ, DateTime Ai_DtRef, double Ai_VlrOper, string Ai_GrpCli, ref PmEmpr Ai_PmEmpr, ParamIoc Ai_RegAliq)
		{
			return ObterAlicotaIOC(TpFJ, Ai_DtRef, Ai_VlrOper, Ai_GrpCli, ref Ai_PmEmpr, Ai_RegAliq, ClTpOper.Comum);
		}

		/// <summary>
		/// Returns rates as fractions for the reference date. It tries the cached table, then the
		/// fixed bands, and finally ParamIoc. It may change Ai_PmEmpr as a side effect.
		/// </summary>
		public static AliqIoc ObterAlicotaIOC(ClFJ TpFJ, DateTime Ai_DtRef, double Ai_VlrOper, string Ai_GrpCli, ref PmEmpr Ai_PmEmpr, ParamIoc Ai_RegAliq, ClTpOper TipoOperCalcIOC)
		{
			AliqIoc result = new AliqIoc();
			result.Flat = 0.0;
			result.Dia = 0.0;
			result.Ano = 0.0;
			// The rate table is loaded once per process and operation type, and kept in a static
			// list shared by every instance. Rows added to the stored table later are not seen
			// until restart. Any type other than Comum leaves the flat, daily and annual columns at
			// zero. A list is shared only once it is filled.
			List<AliquotaIOC> AliquotasIOC;
			if (!TabelasAliquotasIOC.TryGetValue(TipoOperCalcIOC, out AliquotasIOC))
			{
				AliquotasIOC = new List<AliquotaIOC>();
				DataSetTipificadosBase dataSetTipificadosBase = new DataSetTipificadosBase(DsAliquota);
				dataSetTipificadosBase.indice = 0;
				while (dataSetTipificadosBase.indice < dataSetTipificadosBase.Count)
				{
					AliquotaIOC aliquotaIOC = new AliquotaIOC();
					aliquotaIOC.Fisica.DtIni = dataSetTipificadosBase.GetConteudoDateTime("IOCDTINI");
					aliquotaIOC.Fisica.DtFim = dataSetTipificadosBase.GetConteudoDateTime("IOCDTFIM");
					if (TipoOperCalcIOC == ClTpOper.Comum)
					{
						aliquotaIOC.Fisica.Flat = dataSetTipificadosBase.GetConteudoDouble("IOCFISFLAT");
						aliquotaIOC.Fisica.Dia = dataSetTipificadosBase.GetConteudoDouble("IOCFISDIA");
						aliquotaIOC.Fisica.Ano = dataSetTipificadosBase.GetConteudoDouble("IOCFISANO");
					}
					aliquotaIOC.Fisica.AliqSC = AliqIoc.TpLiq.Simples;
					aliquotaIOC.Juridica.DtIni = dataSetTipificadosBase.GetConteudoDateTime("IOCDTINI");
					aliquotaIOC.Juridica.DtFim = dataSetTipificadosBase.GetConteudoDateTime("IOCDTFIM");
					aliquotaIOC.Juridica.Reduzida = dataSetTipificadosBase.GetConteudoDouble("IOCALQIOCRD");
					aliquotaIOC.Juridica.LimiteOperacaoReduzida = dataSetTipificadosBase.GetConteudoDouble("IOCLMTRED");
					aliquotaIOC.Juridica.AliqSC = AliqIoc.TpLiq.Simples;
					if (TipoOperCalcIOC == ClTpOper.Comum)
					{
						aliquotaIOC.Juridica.Flat = dataSetTipificadosBase.GetConteudoDouble("IOCJURFLAT");
						aliquotaIOC.Juridica.Dia = dataSetTipificadosBase.GetConteudoDouble("IOCJURDIA");
						aliquotaIOC.Juridica.Ano = dataSetTipificadosBase.GetConteudoDouble("IOCJURANO");
					}
					AliquotasIOC.Add(aliquotaIOC);
					dataSetTipificadosBase.indice++;
				}
				TabelasAliquotasIOC[TipoOperCalcIOC] = AliquotasIOC;
			}
			// The first row whose date range contains the reference date wins, so overlapping rows
			// resolve by load order. If no row matches, or the table is empty, the method falls
			// through to the fixed bands.
			int count = AliquotasIOC.Count;
			if (count > 0)
			{
				switch (TpFJ)
				{
				case ClFJ.Fisica:
				{
					for (int j = 0; j < count; j++)
					{
						if ((AliquotasIOC[j].Fisica.DtIni <= Ai_DtRef) & (AliquotasIOC[j].Fisica.DtFim >= Ai_DtRef))
						{
							result.DtIni = AliquotasIOC[j].Fisica.DtIni;
							result.DtFim = AliquotasIOC[j].Fisica.DtFim;
							result.AliqSC = AliquotasIOC[j].Fisica.AliqSC;
							// Table values are percentages. A stored 0.38 becomes 0.0038.
							result.Flat = AliquotasIOC[j].Fisica.Flat / 100.0;
							result.Dia = AliquotasIOC[j].Fisica.Dia / 100.0;
							result.Ano = AliquotasIOC[j].Fisica.Ano / 100.0;
							return result;
						}
					}
					break;
				}
				case ClFJ.Juridica:
				{
					for (int i = 0; i < count; i++)
					{
						if ((AliquotasIOC[i].Juridica.DtIni <= Ai_DtRef) & (AliquotasIOC[i].Juridica.DtFim >= Ai_DtRef))
						{
							result.DtIni = AliquotasIOC[i].Juridica.DtIni;
							result.DtFim = AliquotasIOC[i].Juridica.DtFim;
							result.AliqSC = AliquotasIOC[i].Juridica.AliqSC;
							result.Flat = AliquotasIOC[i].Juridica.Flat / 100.0;
							result.LimiteOperacaoReduzida = AliquotasIOC[i].Juridica.LimiteOperacaoReduzida;
							// This Juridica row path returns before the Ano fallback at the end,
							// so a row with Ano 0 and no reduction keeps Ano at 0.
							double vlrLimAliq = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, result.LimiteOperacaoReduzida);
							if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, vlrLimAliq, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
							{
								result.Dia = AliquotasIOC[i].Juridica.Reduzida / 100.0;
								// The reduced annual rate is the daily rate times 365. A stored
								// 0.01 gives Dia 0.0001 and Ano 0.0365.
								result.Ano = AliquotasIOC[i].Juridica.Reduzida * 365.0 / 100.0;
								Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
							}
							else
							{
								result.Dia = AliquotasIOC[i].Juridica.Dia / 100.0;
								result.Ano = AliquotasIOC[i].Juridica.Ano / 100.0;
								Ai_PmEmpr = PmEmpr.Normal;
							}
							return result;
						}
					}
					break;
				}
				}
			}
			// Fixed bands, used only when no table row covers the date. Each band sets DtIni and
			// DtFim to its own bounds and fixes Fisica and Juridica rates.
			if (Ai_DtRef < ConstIoc.C_10071998)
			{
				result.DtIni = DateTime.MinValue;
				result.DtFim = ConstIoc.C_10071998.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0;
					result.Dia = 0.000411;
					result.Ano = 0.150015;
				}
				else
				{
					result.Flat = 0.0;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_10071998 && Ai_DtRef < ConstIoc.C_24011999)
			{
				result.DtIni = ConstIoc.C_10071998;
				result.DtFim = ConstIoc.C_24011999.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0;
					result.Dia = 0.000164;
					result.Ano = 0.05986;
				}
				else
				{
					result.Flat = 0.0;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_24011999 && Ai_DtRef < ConstIoc.C_15031999)
			{
				result.DtIni = ConstIoc.C_24011999;
				result.DtFim = ConstIoc.C_15031999.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0;
					result.Dia = 0.000175;
					result.Ano = 0.063875;
				}
				else
				{
					result.Flat = 0.0;
					result.Dia = 5.2E-05;
					result.Ano = 0.01898;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_15031999 && Ai_DtRef < ConstIoc.C_17061999)
			{
				result.DtIni = ConstIoc.C_15031999;
				result.DtFim = ConstIoc.C_17061999.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 0.000164;
					result.Ano = 0.05986;
				}
				else
				{
					result.Flat = 0.0038;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_17061999 && Ai_DtRef < ConstIoc.C_18101999)
			{
				result.DtIni = ConstIoc.C_17061999;
				result.DtFim = ConstIoc.C_18101999.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0;
					result.Dia = 0.000164;
					result.Ano = 0.05986;
				}
				else
				{
					result.Flat = 0.0;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_18101999 && Ai_DtRef < ConstIoc.C_03012008)
			{
				result.DtIni = ConstIoc.C_18101999;
				result.DtFim = ConstIoc.C_03012008.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
				else
				{
					result.Flat = 0.0;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_03012008 && Ai_DtRef < ConstIoc.C_11122008)
			{
				result.DtIni = ConstIoc.C_03012008;
				result.DtFim = ConstIoc.C_11122008.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 8.2E-05;
					result.Ano = 0.02993;
				}
				else
				{
					result.Flat = 0.0038;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_11122008 && Ai_DtRef < ConstIoc.C_09042011)
			{
				result.DtIni = ConstIoc.C_11122008;
				result.DtFim = ConstIoc.C_09042011.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
				else
				{
					result.Flat = 0.0038;
					result.Dia = 4.1E-05;
					result.Ano = 0.014965;
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_09042011 && Ai_DtRef < ConstIoc.C_02122011)
			{
				result.DtIni = ConstIoc.C_09042011;
				result.DtFim = ConstIoc.C_02122011.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 8.2E-05;
					result.Ano = 0.02993;
				}
				else
				{
					result.Flat = 0.0038;
					// These later bands offer the reduced rate with a fixed limit, which a
					// non-zero ParamIoc.LmtIocRd overrides.
					result.LimiteOperacaoReduzida = 30000.0;
					double vlrLimAliq = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, result.LimiteOperacaoReduzida);
					if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, vlrLimAliq, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
					{
						result.Dia = 1.37E-05;
						result.Ano = 0.0050005;
						Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
					}
					else
					{
						result.Dia = 4.1E-05;
						result.Ano = 0.014965;
						Ai_PmEmpr = PmEmpr.Normal;
					}
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_02122011 && Ai_DtRef < ConstIoc.C_23052012)
			{
				result.DtIni = ConstIoc.C_02122011;
				result.DtFim = ConstIoc.C_23052012.AddDays(-1.0);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 6.8E-05;
					result.Ano = 0.02482;
				}
				else
				{
					result.Flat = 0.0038;
					result.LimiteOperacaoReduzida = 30000.0;
					double vlrLimAliq = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, result.LimiteOperacaoReduzida);
					if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, vlrLimAliq, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
					{
						result.Dia = 1.37E-05;
						result.Ano = 0.0050005;
						Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
					}
					else
					{
						result.Dia = 4.1E-05;
						result.Ano = 0.014965;
						Ai_PmEmpr = PmEmpr.Normal;
					}
				}
			}
			else if (Ai_DtRef >= ConstIoc.C_23052012 && (Ai_DtRef < Ai_RegAliq.DtValIoc || Ai_RegAliq.DtValIoc == DateTime.MinValue))
			{
				result.DtIni = ConstIoc.C_23052012;
				// An unset DtValIoc leaves this band open-ended. Otherwise it ends the day before
				// DtValIoc, where the ParamIoc branch takes over.
				result.DtFim = ((!(Ai_RegAliq.DtValIoc == DateTime.MinValue)) ? Ai_RegAliq.DtValIoc.AddDays(-1.0) : DateTime.MaxValue);
				result.AliqSC = AliqIoc.TpLiq.Simples;
				if (TpFJ == ClFJ.Fisica)
				{
					result.Flat = 0.0038;
					result.Dia = 8.2E-05;
					result.Ano = 0.02993;
				}
				else
				{
					result.Flat = 0.0038;
					result.LimiteOperacaoReduzida = 30000.0;
					double vlrLimAliq = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, result.LimiteOperacaoReduzida);
					if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, vlrLimAliq, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
					{
						result.Dia = 1.37E-05;
						result.Ano = 0.0050005;
						Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
					}
					else
					{
						result.Dia = 4.1E-05;
						result.Ano = 0.014965;
						Ai_PmEmpr = PmEmpr.Normal;
					}
				}
				// When ParamIoc turns the flat charge off, Flat is cleared after either branch has
				// set it.
				if (!Ai_RegAliq.TemFlat)
				{
					result.Flat = 0.0;
				}
			}
			else
			{
				// From DtValIoc on, rates come from ParamIoc as percentages, divided by 100 like
				// table values.
				result.DtIni = Ai_RegAliq.DtValIoc;
				result.DtFim = DateTime.MaxValue;
				if (TpFJ == ClFJ.Fisica)
				{
					result.AliqSC = Ai_RegAliq.AliqF.AliqSC;
					result.Flat = Ai_RegAliq.AliqF.Flat / 100.0;
					result.Dia = Ai_RegAliq.AliqF.Dia / 100.0;
					result.Ano = Ai_RegAliq.AliqF.Ano / 100.0;
				}
				else
				{
					result.AliqSC = Ai_RegAliq.AliqJ.AliqSC;
					result.Flat = Ai_RegAliq.AliqJ.Flat / 100.0;
					result.LimiteOperacaoReduzida = Ai_RegAliq.LmtIocRd;
					// The ParamIoc limit is used here with no fallback. A limit of 0 therefore
					// fails every positive operation value, leaving only the listed group or size
					// path blocked as well.
					if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, Ai_RegAliq.LmtIocRd, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
					{
						result.Dia = Ai_RegAliq.AlqIocRd / 100.0;
						result.Ano = Ai_RegAliq.AlqIocRd * 365.0 / 100.0;
						Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
					}
					else
					{
						result.Dia = Ai_RegAliq.AliqJ.Dia / 100.0;
						result.Ano = Ai_RegAliq.AliqJ.Ano / 100.0;
						Ai_PmEmpr = PmEmpr.Normal;
					}
				}
				if (!Ai_RegAliq.TemFlat)
				{
					result.Flat = 0.0;
				}
			}
			// Fills a missing annual rate from the daily one. A Dia of 0.0001 gives an Ano of
			// 0.0365.
			if (result.Ano == 0.0)
			{
				result.Ano = result.Dia * 365.0;
			}
			return result;
		}

		/// <summary>
		/// Sets the value ValorCalculado returns, without touching the rates or the instalment
		/// arrays.
		/// </summary>
		public void AtribuirValorIOC(double pValor)
		{
			Ci_VlrIoc = pValor;
		}

		/// <summary>
		/// Same calculation, with a throwaway flat array whose results are discarded.
		/// </summary>
		public double Calc_IocD2219B(double Io_VlrOper, int Io_QtddParc, DateTime Io_DtRef, DateTime[] Io_VtVcto, double[] Io_VtPrinc, Juros Io_Juros, double Io_TxJurosCL, double[] Io_VtParc, ClPrincParc Io_ClPrinc, ref double[] Io_VtIoc)
		{
			double[] Io_VtIocFlat = new double[Io_QtddParc];
			return Calc_IocD2219B(Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtVcto, Io_VtPrinc, Io_Juros, Io_TxJurosCL, Io_VtParc, Io_ClPrinc, ref Io_VtIoc, ref Io_VtIocFlat);
		}

		/// <summary>
		/// Returns the total charge and fills Io_VtIoc and Io_VtIocFlat per instalment. Io_VtIoc
		/// and Io_VtVcto need at least Io_QtddParc entries. The branch taken depends, in order, on
		/// VRG_Jr_Igual, PrIsentoIoc, DtBaseOrig and PrincOrig.
		/// </summary>
		public double Calc_IocD2219B(double Io_VlrOper, int Io_QtddParc, DateTime Io_DtRef, DateTime[] Io_VtVcto, double[] Io_VtPrinc, Juros Io_Juros, double Io_TxJurosCL, double[] Io_VtParc, ClPrincParc Io_ClPrinc, ref double[] Io_VtIoc, ref double[] Io_VtIocFlat)
		{
			double vlrIocAnterior = 0.0;
			double vlrIocTotal;
			// The total starts as the flat charge. When the additional exempt amount rounds above
			// 0, it is taken off the base first: 10000 less 2000 at 0.0038 gives 30.4.
			if (Matemati.L_Round(PrIsentoIocAdic, 2) > 0.0)
			{
				vlrIocTotal = (Io_VlrOper - PrIsentoIocAdic) * aliqIoc.Flat;
				// These are the charges left in the array by an earlier call, which Calcular kept
				// because PrIsentoIocAdic is positive.
				if (ConsideraIOFAnterior)
				{
					for (int i = 0; i < Io_QtddParc; i++)
					{
						vlrIocAnterior += Io_VtIoc[i];
					}
				}
			}
			else
			{
				vlrIocTotal = Io_VlrOper * aliqIoc.Flat;
			}
			double[] Io_VtPrinc2;
			// Principal per instalment is rebuilt from the instalments at their own implied rate,
			// computed by Calc_Irr and converted by L_Fin, or with the VRG final-instalment split
			// at the contract rate. Otherwise the given principal is copied.
			if (Io_ClPrinc == ClPrincParc.SldDevInclJrCar)
			{
				CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtParc, Io_Juros, Matemati.L_Fin(CalculoIRR.Calc_Irr(TpJrSC.Simples, ClFmJuros.C_PorDentro, Io_VlrOper, Io_DtRef, Io_VtParc, Io_VtVcto, 0.0, Juros.ConverterBaseClcJr(Io_Juros.BaseClc), CalculoIRR.DayCountBasis.CalendarDays, string.Empty), Matemati.TpRetFin.DecimalComPercentual, Io_Juros.TpSC, Matemati.TpRetFin.DecimalComPercentual, CalcUtil.GetPeriodDays(Io_Juros.BaseClc, Io_Juros.TpPer) / Juros.ConverterBaseClcJr(Io_Juros.BaseClc)), Io_VtVcto, out Io_VtPrinc2);
			}
			else if (Io_ClPrinc == ClPrincParc.VRG_Jr_Igual)
			{
				CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ParcelaVRGFinal, Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtParc, Io_Juros, Io_TxJurosCL, Io_VtVcto, out Io_VtPrinc2);
			}
			else
			{
				// CopyTo throws if Io_VtPrinc is longer than Io_QtddParc. A shorter array leaves
				// zero principal at the tail.
				Io_VtPrinc2 = new double[Io_QtddParc];
				Io_VtPrinc.CopyTo(Io_VtPrinc2, 0);
			}
			// Returns before any array is written, so the instance arrays keep their cleared or
			// earlier contents.
			if (Io_VlrOper == 0.0)
			{
				return 0.0;
			}
			// Day counts step by 30 from the first due date and cap at 365, whatever the actual
			// due dates are.
			if (Io_ClPrinc == ClPrincParc.VRG_Jr_Igual)
			{
				double somaIocDiario = 0.0;
				// Days past 30 before the first due date. A first due date 45 days out gives 15,
				// so instalments get 45, 75 and 105 days.
				double diasAlemDoPrimeiroPeriodo = Io_VtVcto[0].Subtract(Io_DtRef).TotalDays - 30.0;
				if (diasAlemDoPrimeiroPeriodo < 0.0)
				{
					diasAlemDoPrimeiroPeriodo = 0.0;
				}
				for (int j = 0; j < Io_QtddParc; j++)
				{
					int dias = j * 30 + 30 + Convert.ToInt32(diasAlemDoPrimeiroPeriodo);
					if (dias > 365)
					{
						dias = 365;
					}
					Io_VtIoc[j] = Math.Round(Io_VtPrinc2[j] * aliqIoc.Dia * dias, 2);
					Io_VtIocFlat[j] = Math.Round(Io_VtPrinc2[j] * aliqIoc.Flat, 2);
					somaIocDiario += Math.Round(Io_VtIoc[j], 2);
				}
				// Grosses the daily charge up by its share of the value. A sum of 100 on 10000
				// gives 0.01, then 1/0.99 - 1 = 0.010101, adding 101.01.
				double fatorIoc = somaIocDiario / Io_VlrOper;
				fatorIoc = Math.Round(1.0 / (1.0 - fatorIoc) - 1.0, 6);
				vlrIocTotal += Math.Round(Io_VlrOper * fatorIoc, 2);
				// Grows the total at the contract rate over the extra days in 30-day periods. Here
				// 15 extra days give an exponent of 0.5.
				vlrIocTotal = Math.Round(vlrIocTotal * Matemati.L_Pot(Matemati.L_Fin(Io_TxJurosCL, Matemati.TpRetFin.DecimalComPercentual, Io_Juros.TpSC, Matemati.TpRetFin.DecimalSemPercentual, 1.0), diasAlemDoPrimeiroPeriodo / 30.0), 2);
			}
			else if (PrIsentoIoc > 0.0)
			{
				// Every non-exempt instalment is the first instalment scaled by the non-exempt
				// share. With 10000, 2000 exempt and nothing earlier, that is 80% of Io_VtParc[0].
				double[] vtParcNaoIsenta = new double[Io_QtddParc];
				// A flat charge is only deducted when earlier charges were summed. Otherwise
				// vlrIocFlat is 0 and the instalment scaling below uses only the exempt principal.
				double vlrIocFlat = ((vlrIocAnterior > 0.0) ? ((Io_VlrOper - vlrIocAnterior - PrIsentoIocAdic) * aliqIoc.Flat) : 0.0);
				vtParcNaoIsenta[0] = Matemati.L_Round(Io_VtParc[0] * (Io_VlrOper - vlrIocAnterior - vlrIocFlat - PrIsentoIoc) / (Io_VlrOper - vlrIocAnterior - vlrIocFlat), 2);
				for (int k = 0; k < Io_QtddParc; k++)
				{
					vtParcNaoIsenta[k] = vtParcNaoIsenta[0];
				}
				double vlrOperNaoIsento = Io_VlrOper - PrIsentoIoc;
				// Splits only the non-exempt principal over those level instalments, at the rate
				// they imply.
				CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, vlrOperNaoIsento, Io_QtddParc, Io_DtRef, vtParcNaoIsenta, Io_Juros, Matemati.L_Fin(CalculoIRR.Calc_Irr(TpJrSC.Simples, ClFmJuros.C_PorDentro, vlrOperNaoIsento, Io_DtRef, vtParcNaoIsenta, Io_VtVcto, 0.0, Juros.ConverterBaseClcJr(Io_Juros.BaseClc), CalculoIRR.DayCountBasis.CalendarDays, string.Empty), Matemati.TpRetFin.DecimalComPercentual, Io_Juros.TpSC, Matemati.TpRetFin.DecimalComPercentual, CalcUtil.GetPeriodDays(Io_Juros.BaseClc, Io_Juros.TpPer) / Juros.ConverterBaseClcJr(Io_Juros.BaseClc)), Io_VtVcto, out Io_VtPrinc2);
				double residuo = 0.0;
				for (int l = 0; l < Io_QtddParc; l++)
				{
					int dias = Convert.ToInt32(Io_VtVcto[l].Subtract(Io_DtRef).TotalDays);
					Io_VtIoc[l] = ((dias <= 365) ? (Io_VtPrinc2[l] * aliqIoc.Dia * dias) : (Io_VtPrinc2[l] * aliqIoc.Ano));
					// The rounding remainder carries to the next instalment, so the rounded
					// amounts add up to the unrounded sum. For example, 1.234 gives 1.23 and
					// passes 0.004 on.
					Io_VtIoc[l] += residuo;
					residuo = Io_VtIoc[l] - Matemati.L_Round(Io_VtIoc[l], 2);
					Io_VtIoc[l] = Matemati.L_Round(Io_VtIoc[l], 2);
					vlrIocTotal += Io_VtIoc[l];
					Io_VtIocFlat[l] = Io_VtPrinc2[l] * aliqIoc.Flat;
				}
			}
			else if (DtBaseOrig == DateTime.MinValue)
			{
				// Plain case: days run from the operation date, and beyond 365 days the annual
				// rate replaces daily times days. The flat column is kept unrounded.
				double residuo = 0.0;
				for (int m = 0; m < Io_QtddParc; m++)
				{
					int dias = Convert.ToInt32(Io_VtVcto[m].Subtract(Io_DtRef).TotalDays);
					Io_VtIoc[m] = ((dias <= 365) ? (Io_VtPrinc2[m] * aliqIoc.Dia * dias) : (Io_VtPrinc2[m] * aliqIoc.Ano));
					Io_VtIoc[m] += residuo;
					residuo = Io_VtIoc[m] - Matemati.L_Round(Io_VtIoc[m], 2);
					Io_VtIoc[m] = Matemati.L_Round(Io_VtIoc[m], 2);
					vlrIocTotal += Io_VtIoc[m];
					Io_VtIocFlat[m] = Io_VtPrinc2[m] * aliqIoc.Flat;
				}
			}
			else if (PrincOrig == 0.0)
			{
				// Recalculation with no original principal. The current principal is charged from
				// DtBaseOrig, then scaled down by the share already covered by IocOrig.
				double fatorReducao = 0.0;
				double vlrIocRecalculado = 0.0;
				double residuo = 0.0;
				for (int n = 0; n < Io_QtddParc; n++)
				{
					int dias = Convert.ToInt32(Io_VtVcto[n].Subtract(DtBaseOrig).TotalDays);
					Io_VtIoc[n] = ((dias <= 365) ? (Io_VtPrinc2[n] * aliqIoc.Dia * dias) : (Io_VtPrinc2[n] * aliqIoc.Ano));
					vlrIocTotal += Io_VtIoc[n];
					Io_VtIocFlat[n] = Io_VtPrinc2[n] * aliqIoc.Flat;
				}
				vlrIocRecalculado = Matemati.L_Round(vlrIocTotal, 2);
				// For a recalculated 200 and IocOrig 150, the factor is 0.25, so each instalment
				// keeps 25%. A recalculated value below IocOrig gives 0, and a recalculated 0
				// gives 1.
				fatorReducao = ((vlrIocRecalculado != 0.0) ? ((!((vlrIocRecalculado - IocOrig) >= 0.0)) ? 0.0 : ((vlrIocRecalculado - IocOrig) / vlrIocRecalculado)) : 1.0);
				residuo = 0.0;
				// The result is rebuilt from the scaled instalments only, so the starting flat
				// amount counts toward the factor but not toward the total.
				vlrIocTotal = 0.0;
				for (int i = 0; i < Io_QtddParc; i++)
				{
					Io_VtIoc[i] = Io_VtIoc[i] * fatorReducao + residuo;
					residuo = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
					Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
					vlrIocTotal += Io_VtIoc[i];
				}
			}
			else
			{
				// Recalculation with an original principal. That principal is charged from
				// DtBaseOrig and then reduced by IocOrig.
				double[] vtPrincOrig;
				CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, PrincOrig, Io_QtddParc, Io_DtRef, Io_VtParc, Io_Juros, Matemati.L_Fin(CalculoIRR.Calc_Irr(TpJrSC.Simples, ClFmJuros.C_PorDentro, PrincOrig, Io_DtRef, Io_VtParc, Io_VtVcto, 0.0, Juros.ConverterBaseClcJr(Io_Juros.BaseClc), CalculoIRR.DayCountBasis.CalendarDays, string.Empty), Matemati.TpRetFin.DecimalComPercentual, Io_Juros.TpSC, Matemati.TpRetFin.DecimalComPercentual, CalcUtil.GetPeriodDays(Io_Juros.BaseClc, Io_Juros.TpPer) / Juros.ConverterBaseClcJr(Io_Juros.BaseClc)), Io_VtVcto, out vtPrincOrig);
				for (int i = 0; i < Io_QtddParc; i++)
				{
					// TimeSpan.Days truncates partial days here, while other branches round
					// TotalDays with Convert.ToInt32.
					int dias = (Io_VtVcto[i] - DtBaseOrig).Days;
					Io_VtIoc[i] = ((dias <= 365) ? (vtPrincOrig[i] * aliqIoc.Dia * dias) : (vtPrincOrig[i] * aliqIoc.Ano));
					vlrIocTotal += Io_VtIoc[i];
				}
				double fatorReducao = 0.0;
				// A difference of 0.005 or less counts as fully paid, which zeroes every original
				// instalment charge.
				if (vlrIocTotal - IocOrig > 0.005)
				{
					fatorReducao = (vlrIocTotal - IocOrig) / vlrIocTotal;
				}
				for (int i = 0; i < Io_QtddParc; i++)
				{
					Io_VtIoc[i] = Io_VtIoc[i] * fatorReducao;
				}
				double[] vtPrincExcedente = new double[Io_QtddParc];
				double difNegativa = 0.0;
				vlrIocTotal = 0.0;
				// Without a positive residual balance, the excess array stays all zero and the
				// full current principal is charged again.
				if (SldResid > 0.0)
				{
					CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, SldResid, Io_QtddParc, Io_DtRef, Io_VtParc, Io_Juros, Matemati.L_Fin(CalculoIRR.Calc_Irr(TpJrSC.Simples, ClFmJuros.C_PorDentro, SldResid, Io_DtRef, Io_VtParc, Io_VtVcto, 0.0, Juros.ConverterBaseClcJr(Io_Juros.BaseClc), CalculoIRR.DayCountBasis.CalendarDays, string.Empty), Matemati.TpRetFin.DecimalComPercentual, Io_Juros.TpSC, Matemati.TpRetFin.DecimalComPercentual, CalcUtil.GetPeriodDays(Io_Juros.BaseClc, Io_Juros.TpPer) / Juros.ConverterBaseClcJr(Io_Juros.BaseClc)), Io_VtVcto, out vtPrincExcedente);
				}
				// Runs backwards, so a shortfall moves to the earlier instalment. With principals
				// 100 and 100 and residuals 90 and 120, instalment 1 gives -20 and becomes 0,
				// instalment 0 gives 100 - 90 - 20 = -10 and becomes 0, and the -10 is dropped.
				for (int i = Io_QtddParc - 1; i >= 0; i--)
				{
					vtPrincExcedente[i] = Io_VtPrinc2[i] - vtPrincExcedente[i] + difNegativa;
					difNegativa = 0.0;
					if (vtPrincExcedente[i] < 0.0)
					{
						difNegativa = vtPrincExcedente[i];
						vtPrincExcedente[i] = 0.0;
					}
				}
				double residuo = 0.0;
				for (int i = 0; i < Io_QtddParc; i++)
				{
					// Excess principal is charged from the new operation date and added to the
					// reduced original charge.
					int dias = (Io_VtVcto[i] - Io_DtRef).Days;
					Io_VtIoc[i] = ((dias <= 365) ? (Io_VtIoc[i] + vtPrincExcedente[i] * aliqIoc.Dia * dias) : (Io_VtIoc[i] + vtPrincExcedente[i] * aliqIoc.Ano));
					Io_VtIoc[i] += residuo;
					residuo = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
					Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
					vlrIocTotal += Io_VtIoc[i];
				}
			}
			// Copies into the instance array. Calcular passes the instance arrays and other callers
			// their own, so the caller array must be no longer than the instance array.
			Io_VtIoc.CopyTo(VtIoc, 0);
			return vlrIocTotal;
		}

		/// <summary>
		/// Flat charge only, on the whole operation value, with no instalment arrays.
		/// </summary>
		public double Calc_IocD6655B(double Io_VlrOper)
		{
			return Io_VlrOper * aliqIoc.Flat;
		}

		/// <summary>
		/// Takes every input from Despesa.DadosCalc and delegates to the full overload.
		/// </summary>
		public void Calcular()
		{
			// IOC-specific due dates win when present, otherwise the instalment due dates are
			// used.
			DateTime[] vtDtVctoIoc = ((Despesa.DadosCalc.VtDtVctoIOC.Length == 0) ? Despesa.DadosCalc.VtDtVcto : Despesa.DadosCalc.VtDtVctoIOC);
			// The value tested against the reduced-rate limit falls back in order:
			// ValorOperAliqIOFRd, then VlrSol, then VlrOpcz, each used only when the one before is
			// 0.
			double vlrOperLmtApurIOFRed = ValorOperAliqIOFRd;
			if (vlrOperLmtApurIOFRed == 0.0)
			{
				vlrOperLmtApurIOFRed = Despesa.DadosCalc.VlrSol;
			}
			if (vlrOperLmtApurIOFRed == 0.0)
			{
				vlrOperLmtApurIOFRed = Despesa.DadosCalc.VlrOpcz;
			}
			Calcular(Despesa.DadosCalc.DtBase, Despesa.DadosCalc.QtdParc, Despesa.DadosCalc.VlrSol, Despesa.DadosCalc.VlrOpcz, Despesa.DadosCalc.TxJurosCL, Despesa.DadosCalc.TpJr, vtDtVctoIoc, Despesa.DadosCalc.VtVlrParc, Despesa.DadosCalc.VtVlrPrincParc, vlrOperLmtApurIOFRed);
		}

		/// <summary>
		/// Passes 0 for both the requested value and the limit value. The requested value then
		/// becomes pValorOpcz, and 0 passes any non-negative limit.
		/// </summary>
		public void Calcular(DateTime pDatabase, int pQtdParcela, double pValorOpcz, double pTxJurosCL, Juros pTpJr, DateTime[] pVtDtVctoIoc, double[] pVtVlrParc, double[] pVtVlrPrincParc)
		{
			Calcular(pDatabase, pQtdParcela, 0.0, pValorOpcz, pTxJurosCL, pTpJr, pVtDtVctoIoc, pVtVlrParc, pVtVlrPrincParc, 0.0);
		}

		public void Calcular(DateTime pDatabase, int pQtdParcela, double pValorSol, double pValorOpcz, double pTxJurosCL, Juros pTpJr, DateTime[] pVtDtVctoIoc, double[] pVtVlrParc, double[] pVtVlrPrincParc, double pVlrOperLmtApurIOFRed)
		{
			// A requested value of 0 falls back to the financed value, which the 2219 cases
			// charge.
			if (pValorSol == 0.0)
			{
				pValorSol = pValorOpcz;
			}
			PmEmpr Ai_PmEmpr = PorteEmpresa;
			// Rates are fetched before the type switch, so even exempt or leasing calculations
			// refresh aliqIoc and IOFReduzido.
			aliqIoc = ((!(DtRefAliqIoc > DateTime.MinValue)) ? ObterAlicotaIOC(TpFJ, pDatabase, pVlrOperLmtApurIOFRed, GrupoCliente, ref Ai_PmEmpr, ParamIoc) : ObterAlicotaIOC(TpFJ, DtRefAliqIoc.Date, pVlrOperLmtApurIOFRed, GrupoCliente, ref Ai_PmEmpr, ParamIoc));
			IOFReduzido = Ai_PmEmpr == PmEmpr.MicroEmprPeqEmpr;
			// With an additional exempt amount and existing arrays, the arrays are kept unchanged,
			// including their length, so Calc_IocD2219B can sum the earlier charges. Otherwise
			// they are sized to pQtdParcela and zeroed.
			if ((PrIsentoIocAdic <= 0.0) || (Ci_VtIOC.Length == 0))
			{
				Array.Resize(ref Ci_VtIOC, pQtdParcela);
				Array.Clear(Ci_VtIOC, 0, Ci_VtIOC.Length);
			}
			if ((PrIsentoIocAdic <= 0.0) || (Ci_VtIOCFlat.Length == 0))
			{
				Array.Resize(ref Ci_VtIOCFlat, pQtdParcela);
				Array.Clear(Ci_VtIOCFlat, 0, Ci_VtIOCFlat.Length);
			}
			if (TpSist == ClSis.SisLeasing)
			{
				Ci_VlrIoc = 0.0;
			}
			else
			{
				// A TpIoc with no case here leaves Ci_VlrIoc at its earlier value before the
				// rounding below.
				switch (TpIoc)
				{
				case ClIoc.IocIsento:
					Ci_VlrIoc = 0.0;
					break;
				case ClIoc.Ioc2219:
				case ClIoc.Ioc2219SaldoDevedor:
				case ClIoc.Ioc2219PeriodosRegul:
				case ClIoc.Ioc2219SaldoDevedorIncluindoJurosCarencia:
				{
					// Only the variant that includes grace-period interest rebuilds principal from
					// the instalments. The other 2219 variants use the given principal.
					ClPrincParc clPrincParc = ((TpIoc == ClIoc.Ioc2219SaldoDevedorIncluindoJurosCarencia) ? ClPrincParc.SldDevInclJrCar : ClPrincParc.ProprioVtParc);
					Ci_VlrIoc = Calc_IocD2219B(pValorSol, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL, pVtVlrParc, clPrincParc, ref Ci_VtIOC, ref Ci_VtIOCFlat);
					break;
				}
				// Charged on the financed value, with principal taken as given.
				case ClIoc.Ioc2219SaldoDevedorOpPrice:
					Ci_VlrIoc = Calc_IocD2219B(pValorOpcz, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL, pVtVlrParc, ClPrincParc.SaldoDevedor, ref Ci_VtIOC, ref Ci_VtIOCFlat);
					break;
				case ClIoc.Ioc6655:
					Ci_VlrIoc = Calc_IocD6655B(pValorOpcz);
					break;
				case ClIoc.IocMeuCashCard:
					Ci_VlrIoc = Calc_IocD2219B(pValorSol, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL, pVtVlrParc, ClPrincParc.VRG_Jr_Igual, ref Ci_VtIOC, ref Ci_VtIOCFlat);
					break;
				}
				// Rounds to 2 places and floors at 0. The recalculation paths can otherwise
				// produce a negative total.
				Ci_VlrIoc = Matemati.L_Round(Ci_VlrIoc, 2);
				if (Ci_VlrIoc < 0.0)
				{
					Ci_VlrIoc = 0.0;
				}
			}
		}
	}
}
