/*
 * Holds one rate rule: an installment-range list, a rate-range list and a second rate-range list
 * for the VendaGarantida case, plus four standalone rate values. The three lists are created on
 * first read, so callers can add ranges without assigning a list first, and the doubles default to
 * zero.
 */
using System;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Estrutura de dados que armazena as informações do objeto TaxaRegra.
    /// </summary>
    [Serializable]
    public class TaxaRegra
    {
        /// <summary>
        /// Lista de Faixas de Parcelas.
        /// </summary>
        private FaixaParcelas faixaParcelas;

        /// <summary>
        /// Null may be assigned here, but the next read replaces it with a new empty FaixaParcelas,
        /// so the getter never returns null.
        /// </summary>
        public FaixaParcelas FaixaParcela
        {
            get 
            {
                if (faixaParcelas == null)
                {
                    faixaParcelas = new FaixaParcelas();
                }

                return faixaParcelas; 
            }
            set { faixaParcelas = value; }
        }

        /// <summary>
        /// Lista de Faixas de Taxas.
        /// </summary>
        private FaixaTaxas faixaTaxas;

        public FaixaTaxas FaixaTaxas
        {
            get 
            {
                if (faixaTaxas == null)
                {
                    faixaTaxas = new FaixaTaxas();
                }

                return faixaTaxas; 
            }
            set { faixaTaxas = value; }
        }

        /// <summary>
        /// The four rate doubles are independent; nothing here derives one from another or from the
        /// range lists.
        /// </summary>
        private double taxaTabelao;

        public double TaxaTabelao
        {
            get { return taxaTabelao; }
            set { taxaTabelao = value; }
        }

        private double taxaCET;

        public double TaxaCET
        {
            get { return taxaCET; }
            set { taxaCET = value; }
        }

        private double taxaPadrao;

        public double TaxaPadrao
        {
            get { return taxaPadrao; }
            set { taxaPadrao = value; }
        }

        /// <summary>
        /// A separate list from FaixaTaxas, so filling one leaves the other empty unless it is
        /// filled too.
        /// </summary>
        private FaixaTaxas faixaTaxasVendaGarantida;

        public FaixaTaxas FaixaTaxasVendaGarantida
        {
            get 
            {
                if (faixaTaxasVendaGarantida == null)
                {
                    faixaTaxasVendaGarantida = new FaixaTaxas();
                }

                return faixaTaxasVendaGarantida; 
            }
            set { faixaTaxasVendaGarantida = value; }
        }

        private double taxaEspecial;

        public double TaxaEspecial
        {
            get { return taxaEspecial; }
            set { taxaEspecial = value; }
        }

    }
}
