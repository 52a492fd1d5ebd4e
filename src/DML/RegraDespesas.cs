/*
 * Groups an expense code with an insurance rule object and a fee rule object. Both objects are
 * created on first read, so callers can write through Seguro or Tac without a null check.
 */
using static IXTEREN.Util.DML.JDEnum;
namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe Responsável pelas Despesas
    /// </summary>
    public class RegraDespesas
    {
        #region Variáveis privadas
        private int codigoDespesa;
        private ParametroRegraSeguro seguro;
        private ParametrosRegraTac tac;
        #endregion

        #region Propriedades Públicas

        public int CodigoDespesa
        {
            get { return this.codigoDespesa; }
            set { this.codigoDespesa = value; }
        }

        /// <summary>
        /// Regra do Seguro
        /// </summary>
        public ParametroRegraSeguro Seguro
        {
            get
            {
                // The first read stores the new instance, so later reads return that same object
                // and edits made through it persist. Assigning null only makes the next read
                // create a fresh default object.
                if (this.seguro == null)
                    this.seguro = new ParametroRegraSeguro();
                return this.seguro;
            }
            set { this.seguro = value; }
        }
        /// <summary>
        /// Regra da TAC
        /// </summary>
        public ParametrosRegraTac Tac
        {
            get
            {
                // Tac follows the same pattern as Seguro.
                if (this.tac == null)
                    this.tac = new ParametrosRegraTac();
                return this.tac;
            }
            set { this.tac = value; }
        }
        #endregion
    }
}
