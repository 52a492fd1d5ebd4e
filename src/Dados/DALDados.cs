using System;
using System.Data;
using System.Text;
using Npgsql;

namespace IXTEREN.Dados
{
	/// <summary>
	/// The data layer on PostgreSQL. The connection string is read from the environment variable
	/// IXTEREN_DB (for example "Host=...;Database=ixteren;Username=ixteren;Password=...").
	/// </summary>
	internal class DALDados : IDALDados
	{
		public const string VARIAVEL_CONEXAO = "IXTEREN_DB";

		public DataSet GetDataSet(string proc, ref object[] p)
		{
			DataSet ds = new DataSet();
			using (NpgsqlConnection conexao = AbrirConexao())
			{
				try
				{
					using (NpgsqlCommand cmd = MontarComando(conexao, "SELECT * FROM ", proc, p))
					using (NpgsqlDataAdapter adaptador = new NpgsqlDataAdapter(cmd))
					{
						adaptador.Fill(ds);
					}
				}
				catch (Exception ex)
				{
					throw Falha(proc, ex);
				}
			}
			return ds;
		}

		/// <summary>
		/// PostgreSQL answers a CALL with one row holding the procedure's OUT/INOUT parameters, in
		/// order. Its k columns are written to p[p.Length - k] ... p[p.Length - 1].
		/// </summary>
		public void ExecuteCmd(string proc, ref object[] p)
		{
			using (NpgsqlConnection conexao = AbrirConexao())
			{
				try
				{
					using (NpgsqlCommand cmd = MontarComando(conexao, "CALL ", proc, p))
					using (NpgsqlDataReader leitor = cmd.ExecuteReader())
					{
						if (leitor.Read())
						{
							int k = leitor.FieldCount;
							for (int i = 0; i < k; i++)
							{
								p[p.Length - k + i] = leitor.GetValue(i);
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw Falha(proc, ex);
				}
			}
		}

		private static NpgsqlConnection AbrirConexao()
		{
			string stringConexao = Environment.GetEnvironmentVariable(VARIAVEL_CONEXAO);
			if (string.IsNullOrWhiteSpace(stringConexao))
			{
				throw new InvalidOperationException("A variável de ambiente " + VARIAVEL_CONEXAO + " (string de conexão do banco) não está definida.");
			}
			NpgsqlConnection conexao = null;
			try
			{
				conexao = new NpgsqlConnection(stringConexao);
				conexao.Open();
			}
			catch (Exception ex)
			{
				if (conexao != null)
				{
					conexao.Dispose();
				}
				throw new InvalidOperationException("Falha ao conectar ao banco (" + VARIAVEL_CONEXAO + "): " + ex.Message, ex);
			}
			return conexao;
		}

		/// <summary>
		/// Builds "verb name($1, ..., $n)" with pParametros as the positional parameters; the name is
		/// written unquoted, and PostgreSQL folds it to lower case like the schema's. A DateTime is
		/// sent as a timestamp without time zone whatever its Kind; null is sent as NULL.
		/// </summary>
		private static NpgsqlCommand MontarComando(NpgsqlConnection pConexao, string pVerbo, string pProc, object[] pParametros)
		{
			StringBuilder sql = new StringBuilder(pVerbo).Append(pProc).Append('(');
			NpgsqlCommand cmd = new NpgsqlCommand();
			cmd.Connection = pConexao;
			for (int i = 0; i < pParametros.Length; i++)
			{
				sql.Append(i == 0 ? "$" : ", $").Append(i + 1);
				object valor = pParametros[i] ?? DBNull.Value;
				if (valor is DateTime)
				{
					valor = DateTime.SpecifyKind((DateTime)valor, DateTimeKind.Unspecified);
				}
				cmd.Parameters.Add(new NpgsqlParameter { Value = valor });
			}
			cmd.CommandText = sql.Append(')').ToString();
			return cmd;
		}

		private static InvalidOperationException Falha(string pProc, Exception pErro)
		{
			return new InvalidOperationException("Falha ao executar a rotina " + pProc + ": " + pErro.Message, pErro);
		}
	}
}
