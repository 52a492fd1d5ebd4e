using System;

namespace IXTEREN.Calculos.DML
{
	/// <summary>
	/// Estrutura de dados que traz a Taxa e Validade da taxa cadastrada
	/// </summary>
    [Serializable()]
	public class TaxaPorValidade
	{
        /// <summary>
        /// Valor da Taxa de juros definida na tabela ConfiguraTaxa
        /// </summary>
        private double taxa;

        public double Taxa
        {
            get { return taxa; }
            set { taxa = value; }
        }
        /// <summary>
        /// Data de Validade da taxa definida na tabela ConfiguraTaxa
        /// </summary>
        private DateTime validade;

        public DateTime Validade
        {
            get { return validade; }
            set { validade = value; }
        }

        /// <summary>
        /// Carried as text and copied verbatim into the FaixaTaxa column by
        /// TaxasPorValidade.ToDataTable.
        /// </summary>
        private string faixaTaxa;

        public string FaixaTaxa
        {
            get { return faixaTaxa; }
            set { faixaTaxa = value; }
        }        
	}
}
