namespace IXTEREN.Util.VerificadorDeFaixas
{
    /// <summary>
    /// Faixa digitada de valores, do mínimo ao máximo.
    /// </summary>
    public struct ValorMaxMin
    {
        public double mim;

        public double max;
    }
}
