using System;
using Npgsql;

namespace IXTEREN.Calculos.Tests
{
    /// <summary>
    /// Dados de teste no banco de IXTEREN_DB. Preparar() grava, quando a tabela está vazia, e antes de
    /// qualquer leitura de alíquota (que o CalculoIOC guarda para o processo todo), a alíquota de
    /// IOC de 2013 a 2099: física 0,38% + 0,0082% ao dia (3% ao ano), jurídica 0,38% + 0,0041% ao
    /// dia (1,5% ao ano), reduzida 0,00137% ao dia até 30.000.
    /// </summary>
    public static class Banco
    {
        private static readonly object trava = new object();
        private static bool preparado;

        public static void Preparar()
        {
            lock (trava)
            {
                if (preparado)
                    return;
                Executar("INSERT INTO aliquotaioc (iocdtini, iocdtfim, iocfisflat, iocfisdia, iocfisano, iocjurflat, iocjurdia, iocjurano, iocalqiocrd, ioclmtred) " +
                         "SELECT '2013-01-01', '2099-12-31', 0.38, 0.0082, 3.0, 0.38, 0.0041, 1.5, 0.00137, 30000 WHERE NOT EXISTS (SELECT 1 FROM aliquotaioc)");
                preparado = true;
            }
        }

        /// <summary>
        /// Feriado na praça (vazia: em todas).
        /// </summary>
        public static void Feriado(DateTime pData, string pPraca)
        {
            Executar("INSERT INTO feriado (ferdata, ferpraca) VALUES (@d, @p) ON CONFLICT DO NOTHING", pData.Date, pPraca);
        }

        public static void Cotacao(string pMoeda, DateTime pData, double pValor)
        {
            Executar("INSERT INTO cotacao (cotmoeda, cotdata, cotvalor) VALUES (@d, @p, @v) ON CONFLICT (cotmoeda, cotdata) DO UPDATE SET cotvalor = excluded.cotvalor", pMoeda, pData.Date, pValor);
        }

        private static void Executar(string pSql, params object[] pValores)
        {
            using (var conexao = new NpgsqlConnection(Environment.GetEnvironmentVariable("IXTEREN_DB")))
            {
                conexao.Open();
                using (var comando = new NpgsqlCommand(pSql, conexao))
                {
                    string[] nomes = { "d", "p", "v" };
                    for (int i = 0; i < pValores.Length; i++)
                        comando.Parameters.AddWithValue(nomes[i], pValores[i]);
                    comando.ExecuteNonQuery();
                }
            }
        }
    }
}
