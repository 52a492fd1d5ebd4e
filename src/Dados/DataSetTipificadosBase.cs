using System;
using System.Data;

namespace IXTEREN.Dados
{
	/// <summary>
	/// Reads the first table of a DataSet one row at a time: set <see cref="indice"/> to a row
	/// below <see cref="Count"/> and read its columns by name. Names are matched without regard to
	/// case, since PostgreSQL returns them in lower case.
	/// </summary>
	public class DataSetTipificadosBase
	{
		private readonly DataTable tabela;

		/// <summary>
		/// The row being read.
		/// </summary>
		public int indice;

		public DataSetTipificadosBase(DataSet pDataSet)
		{
			tabela = pDataSet.Tables[0];
		}

		/// <summary>
		/// Number of rows.
		/// </summary>
		public int Count => tabela.Rows.Count;

		/// <summary>
		/// A null value reads as DateTime.MinValue.
		/// </summary>
		public DateTime GetConteudoDateTime(string pColuna)
		{
			object valor = GetConteudo(pColuna);
			if (valor == DBNull.Value)
			{
				return DateTime.MinValue;
			}
			return Convert.ToDateTime(valor);
		}

		/// <summary>
		/// A null value reads as 0.
		/// </summary>
		public double GetConteudoDouble(string pColuna)
		{
			object valor = GetConteudo(pColuna);
			return valor == DBNull.Value ? 0.0 : Convert.ToDouble(valor);
		}

		private object GetConteudo(string pColuna)
		{
			return tabela.Rows[indice][pColuna];
		}
	}
}
