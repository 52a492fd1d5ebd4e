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
			if (pDataSet == null || pDataSet.Tables.Count == 0)
			{
				throw new ArgumentException("O DataSet não tem tabela.", nameof(pDataSet));
			}
			tabela = pDataSet.Tables[0];
		}

		/// <summary>
		/// Number of rows.
		/// </summary>
		public int Count => tabela.Rows.Count;

		/// <summary>
		/// A null value reads as DateTime.MinValue; a date (DateOnly) reads as its midnight.
		/// </summary>
		public DateTime GetConteudoDateTime(string pColuna)
		{
			object valor = GetConteudo(pColuna);
			if (valor == DBNull.Value)
			{
				return DateTime.MinValue;
			}
			return valor is DateOnly dia ? dia.ToDateTime(TimeOnly.MinValue) : Convert.ToDateTime(valor);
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
			int coluna = -1;
			for (int i = 0; i < tabela.Columns.Count; i++)
			{
				if (string.Equals(tabela.Columns[i].ColumnName, pColuna, StringComparison.OrdinalIgnoreCase))
				{
					coluna = i;
					break;
				}
			}
			if (coluna < 0)
			{
				throw new ArgumentException("A coluna " + pColuna + " não existe no resultado.", nameof(pColuna));
			}
			return tabela.Rows[indice][coluna];
		}
	}
}
