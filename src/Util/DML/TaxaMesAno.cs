using System;

namespace IXTEREN.Util.DML
{
    /// <summary>
    /// Taxa ao mês e ao ano.
    /// </summary>
    [Serializable]
    public class TaxaMesAno
    {
        public double Mes { get; set; }

        public double Ano { get; set; }

        public TipoSimplesComposto TipoCalculo { get; set; }
    }
}
