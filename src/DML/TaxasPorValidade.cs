using System;
using System.Collections.Generic;
using System.Data;

namespace IXTEREN.Calculos.DML
{
	///<summary>Estrutura de dados que traz as taxas organizadas por Validade definida na tabela ConfiguraTaxa</summary>
    [Serializable()]
	public class TaxasPorValidade : List<TaxaPorValidade>
	{
        /// <summary>
        /// Only the property below reads or sets this index; it is not kept in step with Count or
        /// with Ordenar.
        /// </summary>
        private int indice;

        /// <summary>
        /// Índice da faixa de validade sendo utilizado para a simulação.
        /// </summary>
        public int IndiceFaixaValidade
        {
            get { return indice; }
            set { indice = value; }
        }

        /// <summary>
        /// Método que converte os dados da lista TaxasPorValidade em um DataTable.
        /// </summary>
        public DataTable ToDataTable()
        {
            // Every column is text, so dates and rates come out already formatted and cannot be
            // sorted as numbers or dates.
            DataTable dt = new DataTable();

            dt.Columns.Add("DataValidade", typeof(string));
            dt.Columns.Add("FaixaTaxa", typeof(string));
            dt.Columns.Add("TaxaJuros", typeof(string));

            for (int i = 0; i < this.Count; i++)
            {
                // The date uses a fixed dd/MM/yyyy pattern, while the rate uses ToString() with
                // the current culture, so the decimal separator depends on the running thread.
                dt.Rows.Add(new object[] { this[i].Validade.ToString("dd/MM/yyyy"), this[i].FaixaTaxa, this[i].Taxa.ToString() });
            }

            return dt;
        }

        /// <summary>
        /// Retorna o índice de uma Validade específica na Lista.
        /// </summary>
        /// <param name="pDataValidade"></param>
        /// <returns></returns>
        public int RetornaIndiceDataValidade(DateTime pDataValidade)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // An exact DateTime match that includes time of day, so a value carrying a time
                // part never matches a date-only entry; the first match wins and -1 means not
                // found.
                if (this[i].Validade == pDataValidade)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Ordena a lista por data de Validade.
        /// </summary>
        public void Ordenar()
        {
            // Sorts ascending by Validade in place, which changes the positions returned by
            // RetornaIndiceDataValidade.
            Sort(new Ordenacao<TaxaPorValidade>(OrdemOrdenacao.Crescente, "Validade"));

        }
	}
}
