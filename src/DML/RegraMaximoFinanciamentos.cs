using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe responsável pela Regra do Maximo Financiamento
    /// </summary>
    [System.Serializable]
    public class RegraMaximoFinanciamentos : System.Collections.Generic.List<RegraMaximoFinanciamento>
    {

        #region Propriedades Privada

        private TiposMaximoFinanciamento tipo;

        #endregion

        #region Propriedades Públicas
        /// <summary>
        /// Tipo Maximo Financiamento
        /// </summary>
        public TiposMaximoFinanciamento Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        #endregion

        #region Metodos Públicos

        /// <summary>
        /// Método retorna a coleção de regras de maximo financiamento em um Datatable
        /// </summary>
        public System.Data.DataTable ToDataTable()
        {
            // All columns are strings. Money and risk are preformatted with "n2" in the current
            // culture, so the table is for display, not for further calculation.
            System.Data.DataTable dt = new System.Data.DataTable();
            dt.Columns.Add("Idade", typeof(string));
            dt.Columns.Add("MaxFinanciado", typeof(string));
            dt.Columns.Add("MaxPrazo", typeof(string));
            dt.Columns.Add("Risco", typeof(string));

            foreach (RegraMaximoFinanciamento regraMaximoFinanciamento in this)
            {
                dt.Rows.Add(new object[]   { 
                    regraMaximoFinanciamento.Idade.ToString(),
                    regraMaximoFinanciamento.ValorMaximo.ToString("n2"),
                    regraMaximoFinanciamento.Prazo.ToString(),
                    regraMaximoFinanciamento.RiscoMaximo.ToString("n2")});
            }

            return dt;
        }
        /// <summary>
        /// Método para retornar a regra de maximo financiameto por Idade
        /// </summary>
        /// <param name="pIdade">idade</param>
        /// <returns>Classe RegraMaximoFinanciamento</returns>
        public RegraMaximoFinanciamento RetornarRegraFinanciamentoPorIdade(int pIdade)
        {
            // A new default rule is returned when no age matches, never null. Callers get zero
            // limits instead of an error.
            RegraMaximoFinanciamento regraMaximoFinanciamento = new RegraMaximoFinanciamento();

            foreach (RegraMaximoFinanciamento regra in this)
            {
                // Only an exact age match counts, and the last match in list order wins when ages
                // repeat.
                if (regra.Idade == pIdade)
                {
                    regraMaximoFinanciamento = regra;
                }
            }

            return regraMaximoFinanciamento;
        }
        /// <summary>
        /// Método para remover a regra de maximo financiameto por Idade
        /// </summary>
        /// <param name="pIdade">idade</param>
        public void RemoverRegraFinanciamentoPorIdade(int pIdade)
        {
            for (int x = 0; x < this.Count; x++)
            {
                if (this[x].Idade == pIdade)
                {
                    // Remove drops the first reference-equal item, which is this[x] itself.
                    this.Remove(this[x]);
                    // Steps back because the next item shifted into slot x, so consecutive
                    // duplicates of the same age are all removed.
                    x--;
                }
            }
        }
        #endregion
    }
}
