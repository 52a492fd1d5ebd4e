/*
 * Raises system errors as ErroAutException carrying a numeric code and text parameters. Every
 * helper here always throws, so code after a call to them is never reached.
 */
using System;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Erro do sistema: carrega o código e os parâmetros da mensagem.
    /// </summary>
    public class ErroAutException : Exception
    {
        private int codigo;

        public int Codigo
        {
            get { return codigo; }
            private set { codigo = value; }
        }

        private string[] parametros;

        public string[] Parametros
        {
            get { return parametros; }
            private set { parametros = value; }
        }

        /// <summary>
        /// The message is "Erro " and the code, followed by ": " and the parameters joined with ";
        /// " when there are any. For example, 12 with {"a","b"} gives "Erro 12: a; b". A null array
        /// throws NullReferenceException while this message is built.
        /// </summary>
        public ErroAutException(int pCodigo, string[] pParametros)
            : base("Erro " + pCodigo + (pParametros.Length > 0 ? ": " + string.Join("; ", pParametros) : string.Empty))
        {
            Codigo = pCodigo;
            Parametros = pParametros;
        }
    }

    public static class ErroAut
    {
        public static void GerarErroAut(int pCodigo)
        {
            GerarErroAut(pCodigo, new string[0]);
        }

        public static void GerarErroAut(int pCodigo, string[] pParametros)
        {
            throw new ErroAutException(pCodigo, pParametros);
        }
    }

    public static class JDErro
    {
        public static void GerarErro(int pCodigo)
        {
            throw new ErroAutException(pCodigo, new string[0]);
        }
    }
}
