/*
 * Holds one release of the financed amount: its number, its value, and a HistoricoFinanceiro and a
 * Beneficiario. Those two are created empty on first read, so their getters never return null. The
 * class is marked Serializable.
 */
using System;
using IXTEREN.Calculos.DML;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Uma liberação do valor financiado.
    /// </summary>
    [Serializable]
    public class LiberacaoCalc
    {
        private HistoricoFinanceiro historicoFinanceiro;
        private Beneficiario beneficiario;

        private int numero;

        public int Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        private double valor;

        public double Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        public HistoricoFinanceiro HistoricoFinanceiro
        {
            get
            {
                // A null assigned through the setter does not stay: the next read replaces it with
                // a new empty instance. Beneficiario below behaves the same way.
                if (this.historicoFinanceiro == null)
                    this.historicoFinanceiro = new HistoricoFinanceiro();
                return this.historicoFinanceiro;
            }
            set { this.historicoFinanceiro = value; }
        }

        public Beneficiario Beneficiario
        {
            get
            {
                if (this.beneficiario == null)
                    this.beneficiario = new Beneficiario();
                return this.beneficiario;
            }
            set { this.beneficiario = value; }
        }
    }
}
