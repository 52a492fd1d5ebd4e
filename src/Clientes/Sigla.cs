using System;

namespace IXTEREN.Clientes
{
    /// <summary>
    /// Código do cliente da instalação, lido da variável de ambiente IXTEREN_SIGLA_CLIENTE.
    /// </summary>
    public static class Sigla
    {
        public enum Clientes
        {
            Nenhum,
            MP
        }

        public static Clientes Cliente
        {
            get
            {
                Clientes cliente;
                return Enum.TryParse(Environment.GetEnvironmentVariable("IXTEREN_SIGLA_CLIENTE"), out cliente) ? cliente : Clientes.Nenhum;
            }
        }
    }
}
