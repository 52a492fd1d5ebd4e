using System;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe que guarda os parametros do Maximo Financiamento
    /// </summary>
    [Serializable]
    public class RegraMaximoFinanciamento : IComparable<RegraMaximoFinanciamento>
    {
        #region Variáveis privadas

        private byte sequencia;
        private int idade;
        private double valorMaximo;
        private int prazo;
        private double riscoMaximo;
        private bool criticaRiscoMaximo;
        #endregion

        #region Propriedades Públicas
        /// <summary>
        /// Sequencial
        /// </summary>
        public byte Sequencia
        {
            get { return this.sequencia; }
            set { this.sequencia = value; }
        }

        /// <summary>
        /// Máxima Idade para usar a regra
        /// </summary>
        public int Idade
        {
            get { return this.idade; }
            set { this.idade = value; }
        }

        /// <summary>
        /// Máximo Valor a ser financiado 
        /// </summary>
        public double ValorMaximo
        {
            get { return this.valorMaximo; }
            set { this.valorMaximo = value; }
        }

        /// <summary>
        /// Máximo Prazo Prazo para usar a regra.
        /// </summary>
        public int Prazo
        {
            get { return this.prazo; }
            set { this.prazo = value; }
        }

        /// <summary>
        /// Máximo Risco a ser financiado.
        /// </summary>
        public double RiscoMaximo
        {
            get { return this.riscoMaximo; }
            set { this.riscoMaximo = value; }
        }
        /// <summary>
        /// Critica Risco Máximo
        /// </summary>
        public bool CriticaRiscoMaximo
        {
            get { return this.criticaRiscoMaximo; }
            set { this.criticaRiscoMaximo = value; }
        }
        #endregion

        /// <summary>
        /// Comparar idade
        /// </summary>
        public int CompareTo(RegraMaximoFinanciamento other)
        {
            // Orders rules by Idade only, so sorting the list puts the lowest age first. Equal
            // ages compare as 0, and a null other throws.
            return this.idade.CompareTo(other.idade);
        }
    }
}
