using System;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
	/// <summary>
	/// Estrutura que armazena os tipos de taxas que podem ser mostradas nas telas para os clientes e as colunas <b>TaxaJurosEmprestimo</b>, <b>CustoEfetivoTotal</b>, <b>TaxaAp</b>.
	/// </summary>
    [Serializable]
	public class TaxaJuros
	{
        /// <summary>
        /// Taxa atribuída pelo provedor, sem a desconto dos impostos. Serve como base do cálculo da prestação.
        /// </summary>
        private TaxaMesAno ap;

        /// <summary>
        /// Created in the constructor, but the setter accepts null, so a null can still be read
        /// back afterwards.
        /// </summary>
        public TaxaMesAno Ap
        {
            get { return ap; }
            set { ap = value; }
        }
        /// <summary>
        /// Taxa anual equivalente ao valor da prestação que é desembolsada pelo cliente final. O cliente final desembolsa a prestação mensal, porém como a taxa de juros é diária, gera-se uma taxa equivalente denominada de Custo Líquido do Cliente, e para comparação entre mercadorias usa-se a CET, que é a taxa de juros mensal efetiva sendo relacionada com a despesa de tarifa de cadastro, operações adicionais e o valor financiado liberado.
        /// </summary>
        private TaxaMesAno cl;

        /// <summary>
        /// Like Ap, built in the constructor and replaceable with null through the setter.
        /// </summary>
        public TaxaMesAno Cl
        {
            get { return cl; }
            set { cl = value; }
        }
        private TaxaMesAno cet;

        public TaxaMesAno Cet
        {
            get { return cet; }
            set { cet = value; }
        }
        private TaxaMesAno nominal;

        public TaxaMesAno Nominal
        {
            get { return nominal; }
            set { nominal = value; }
        }
        private TaxaMesAno rebate;

        public TaxaMesAno Rebate
        {
            get { return rebate; }
            set { rebate = value; }
        }

        private TaxaMesAno jurosMora;

        public TaxaMesAno JurosMora
        {
            get { return jurosMora; }
            set { jurosMora = value; }
        }

        private TaxaMesAno controle;

        /// <summary>
        /// Unlike the other rates, this one is not built in the constructor but on first read, so
        /// the getter never returns null.
        /// </summary>
        public TaxaMesAno Controle
        {
            get 
            {
                if (controle == null)
                    controle = new TaxaMesAno();
                
                return controle;
            }
            set { controle = value; }
        }

        /// <summary>
        /// Builds every rate except Controle up front so that readers of these properties see
        /// non-null values on a fresh object.
        /// </summary>
        public TaxaJuros()
        {
            ap = new TaxaMesAno();
            cl = new TaxaMesAno();
            cet = new TaxaMesAno();
            nominal = new TaxaMesAno();
            rebate = new TaxaMesAno();
            jurosMora = new TaxaMesAno();
        }
	}
}
