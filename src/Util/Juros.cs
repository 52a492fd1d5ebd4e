namespace IXTEREN.Util
{
    /// <summary>
    /// Forma dos juros: base de cálculo, juros por dentro ou por fora, período e capitalização.
    /// </summary>
    public class Juros
    {
        private ClBaseClcJr baseClc;

        public ClBaseClcJr BaseClc
        {
            get { return baseClc; }
            set { baseClc = value; }
        }

        private ClFmJuros fmJuros;

        public ClFmJuros FmJuros
        {
            get { return fmJuros; }
            set { fmJuros = value; }
        }

        private ClPerJr tpPer;

        public ClPerJr TpPer
        {
            get { return tpPer; }
            set { tpPer = value; }
        }

        private TpJrSC tpSC;

        public TpJrSC TpSC
        {
            get { return tpSC; }
            set { tpSC = value; }
        }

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
