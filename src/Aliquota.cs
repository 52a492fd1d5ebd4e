/*
 * AliqIoc holds one set of IOC rate values, with a validity window (DtIni, DtFim) and a
 * simple-or-compound choice in AliqSC; AliquotaIOC pairs two such sets, Fisica and Juridica.
 */
using System;
using IXTEREN.Calculos;

namespace IXTEREN.Calculos
{
	public class AliqIoc
	{
		public double Flat;
		public double Dia;
		public double Ano;
		public double Reduzida;
		public double LimiteOperacaoReduzida;
		public enum TpLiq
		{
			Simples,
			Composta
		}
		public DateTime DtIni = DateTime.MinValue;
		public DateTime DtFim = DateTime.MinValue;
		public AliqIoc.TpLiq AliqSC = AliqIoc.TpLiq.Composta;
	}
	public class AliquotaIOC
	{
		private AliqIoc fisica;
		private AliqIoc juridica;
		public AliqIoc Fisica
		{
			get
			{
				return fisica;
			}
			set
			{
				fisica = value;
			}
		}
		public AliqIoc Juridica
		{
			get
			{
				return juridica;
			}
			set
			{
				juridica = value;
			}
		}
		/// <summary>
		/// Both sets are created here, so callers can fill their fields without null checks.
		/// </summary>
		public AliquotaIOC()
		{
			Fisica = new AliqIoc();
			Juridica = new AliqIoc(); 
		}
	}
}
