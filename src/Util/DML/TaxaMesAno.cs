/*
 * Holds a rate per month and a rate per year together with whether it is simple or compound. The
 * two rates are stored independently, and nothing here derives one from the other.
 */
using System;

namespace IXTEREN.Util.DML
{
    /// <summary>
    /// Taxa ao mês e ao ano.
    /// </summary>
    [Serializable]
    public class TaxaMesAno
    {
        private double mes;

        public double Mes
        {
            get { return mes; }
            set { mes = value; }
        }

        private double ano;

        public double Ano
        {
            get { return ano; }
            set { ano = value; }
        }

        private TipoSimplesComposto tipoCalculo;

        public TipoSimplesComposto TipoCalculo
        {
            get { return tipoCalculo; }
            set { tipoCalculo = value; }
        }
    }
}
