using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Faixa de quantidade de parcelas, limites inclusos.
    /// </summary>
    [Serializable]
    public class FaixaParcela
    {
        private int inicial;

        public int Inicial
        {
            get { return inicial; }
            set { inicial = value; }
        }

        private int final;

        public int Final
        {
            get { return final; }
            set { final = value; }
        }
    }

    [Serializable]
    public class FaixaParcelas : List<FaixaParcela>
    {
        /// <summary>
        /// Índice da primeira faixa que contém a quantidade de parcelas; -1 quando nenhuma.
        /// </summary>
        public int RetornarIndiceParcela(int pParcela)
        {
            return this.FindIndex(x => pParcela >= x.Inicial && pParcela <= x.Final);
        }

        /// <summary>
        /// Índice da faixa de maior parcela final; -1 quando vazia.
        /// </summary>
        public int RetornarIndiceMaiorParcela()
        {
            int indice = -1;
            for (int i = 0; i < this.Count; i++)
            {
                if (indice == -1 || this[i].Final > this[indice].Final)
                    indice = i;
            }
            return indice;
        }

        /// <summary>
        /// Índice da faixa de menor parcela inicial; -1 quando vazia.
        /// </summary>
        public int RetornarIndiceMenorParcela()
        {
            int indice = -1;
            for (int i = 0; i < this.Count; i++)
            {
                if (indice == -1 || this[i].Inicial < this[indice].Inicial)
                    indice = i;
            }
            return indice;
        }
    }

    /// <summary>
    /// Faixa de taxas de juros, limites inclusos.
    /// </summary>
    [Serializable]
    public class FaixaTaxa
    {
        private double inicial;

        public double Inicial
        {
            get { return inicial; }
            set { inicial = value; }
        }

        private double final;

        public double Final
        {
            get { return final; }
            set { final = value; }
        }
    }

    [Serializable]
    public class FaixaTaxas : List<FaixaTaxa>
    {
        /// <summary>
        /// Índice da primeira faixa que contém a taxa; -1 quando nenhuma.
        /// </summary>
        public int RetornarIndiceTaxa(double pTaxa)
        {
            return this.FindIndex(x => pTaxa >= x.Inicial && pTaxa <= x.Final);
        }

        /// <summary>
        /// Verdadeiro quando duas faixas têm os mesmos limites.
        /// </summary>
        public bool VerificarExistenciaTaxaDuplicada()
        {
            for (int i = 0; i < this.Count; i++)
            {
                for (int j = i + 1; j < this.Count; j++)
                {
                    if (this[i].Inicial == this[j].Inicial && this[i].Final == this[j].Final)
                        return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Taxas mínima e máxima de uma faixa de parcelas, válidas a partir de uma data.
    /// </summary>
    [Serializable]
    public class FaixaValidade
    {
        private DateTime validade;

        public DateTime Validade
        {
            get { return validade; }
            set { validade = value; }
        }

        private int indiceFaixa;

        public int IndiceFaixa
        {
            get { return indiceFaixa; }
            set { indiceFaixa = value; }
        }

        private double taxaMinima;

        public double TaxaMinima
        {
            get { return taxaMinima; }
            set { taxaMinima = value; }
        }

        private double taxaMaxima;

        public double TaxaMaxima
        {
            get { return taxaMaxima; }
            set { taxaMaxima = value; }
        }
    }

    [Serializable]
    public class FaixasValidade : List<FaixaValidade>
    {
        /// <summary>
        /// Verifica se a taxa está entre a mínima e a máxima da faixa, pela validade mais recente
        /// até a data. Só o método de taxa variável é limitado; sem validade, a taxa é aceita.
        /// </summary>
        public bool VerificaTaxaDentroFaixa(DateTime pData, int pIndiceFaixa, TiposMetodoParaCalculo pMetodo, double pTaxa)
        {
            if (pMetodo != TiposMetodoParaCalculo.CarenciaVariavel_TaxaVariavel)
                return true;

            FaixaValidade vigente = null;
            foreach (FaixaValidade faixa in this)
            {
                if (faixa.IndiceFaixa == pIndiceFaixa && faixa.Validade <= pData && (vigente == null || faixa.Validade > vigente.Validade))
                    vigente = faixa;
            }
            return vigente == null || (pTaxa >= vigente.TaxaMinima && pTaxa <= vigente.TaxaMaxima);
        }
    }
}
