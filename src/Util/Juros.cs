namespace IXTEREN.Util
{
    /// <summary>
    /// Forma dos juros: base de cálculo, juros por dentro ou por fora, período e capitalização.
    /// </summary>
    public class Juros
    {
        public ClBaseClcJr BaseClc { get; set; }

        public ClFmJuros FmJuros { get; set; }

        public ClPerJr TpPer { get; set; }

        public TpJrSC TpSC { get; set; }

        /// <summary>
        /// Base de cálculo em dias: 360, 365 ou 252.
        /// </summary>
        public static double ConverterBaseClcJr(ClBaseClcJr pBaseClc)
        {
            switch (pBaseClc)
            {
                case ClBaseClcJr.C_365:
                    return 365;
                case ClBaseClcJr.C_252:
                    return 252;
                default:
                    return 360;
            }
        }
    }
}
