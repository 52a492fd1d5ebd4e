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

        public int Numero { get; set; }

        public double Valor { get; set; }

        public HistoricoFinanceiro HistoricoFinanceiro
        {
            get
            {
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
