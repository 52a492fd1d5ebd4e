/*
 * Holds a rule's start, end and change dates as plain DateTime values. None is checked against
 * another, and each reads as DateTime.MinValue until set.
 */
using System;

namespace IXTEREN.Calculos.DML
{
    public class RegraDadosDatas
    {
        private DateTime dataInicio;
        private DateTime dataFim;
        private DateTime dataAlteracao;

        public DateTime DataInicio
        {
            get { return this.dataInicio; }
            set { this.dataInicio = value; }
        }

        public DateTime DataFim
        {
            get { return this.dataFim; }
            set { this.dataFim = value; }
        }

        public DateTime DataAlteracao
        {
            get { return this.dataAlteracao; }
            set { this.dataAlteracao = value; }
        }            
    }
}
