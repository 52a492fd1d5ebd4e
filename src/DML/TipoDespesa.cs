using System;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Estrutura que armazena os tipos de despesas que serão utilizados na Taxas com IOC e com Retorno
    /// </summary>
    [Serializable]
    public class TipoDespesa
    {
        /// <summary>
        /// Codigo da despesa
        /// </summary>
        private int codigo;

        public int Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }
        /// <summary>
        /// Descrição da despesa
        /// </summary>
        private string descricao;

        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }
        /// <summary>
        /// TipoGrupoDespesa
        /// </summary>
        private JDEnum.TipoGrupoDespesa grupoDespesa;

        /// <summary>
        /// The enum default is kept until set, and both derived properties below depend on this
        /// value.
        /// </summary>
        public JDEnum.TipoGrupoDespesa GrupoDespesa
        {
            get { return grupoDespesa; }
            set { grupoDespesa = value; }
        }

        /// <summary>
        /// Descrição do grupo da despesa
        /// </summary>
        public string DescrGrupoDespesa
        {
            // Computed on every read from grupoDespesa rather than stored, so it always follows
            // the current group.
            get 
            { 
                return UtilModulos.RetornarDescricaoEnum(grupoDespesa);
            }
        }

        /// <summary>
        /// Código do grupo da despesa
        /// </summary>
        public string CodigoGrupoDespesa
        {
            get
            {
                // Also derived on every read, so changing GrupoDespesa changes this code
                // immediately.
                return JDEnum.ConverterTipoGrupoDespesa(this.GrupoDespesa);
            }
        }
    }
}
