using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Armazena as lista de taxas do objeto TaxaRegra.
    /// </summary>
    [Serializable]
    public class TaxasRegra : List<TaxaRegra>
    {
        /// <summary>
        /// Taxa padrão a ser utilizado nas simulações.
        /// </summary>
        private double taxaPadrao;

        public double TaxaPadrao
        {
            get { return taxaPadrao; }
            set { taxaPadrao = value; }
        }

        /// <summary>
        /// Taxa padrão a ser visualizada nas simulações.
        /// </summary>
        private double taxaVisualizacao;

        public double TaxaVisualizacao
        {
            get { return taxaVisualizacao; }
            set { taxaVisualizacao = value; }
        }

        private bool taxaContemIoc;

        public bool TaxaContemIoc
        {
            get { return taxaContemIoc; }
            set { taxaContemIoc = value; }
        }

        /// <summary>
        /// Faixa de parcelas da simulação que está sendo utilizada.
        /// </summary>
        private string faixaParcelas;

        public string FaixaParcelas
        {
            get { return faixaParcelas; }
            set { faixaParcelas = value; }
        }

        /// <summary>
        /// Lista de validades possíveis nas simulações.
        /// </summary>
        private FaixasValidade faixasValidade;

        public FaixasValidade FaixasValidade
        {
            get 
            {
                if (faixasValidade == null)
                {
                    faixasValidade = new FaixasValidade();
                }

                return faixasValidade; 
            }
            set { faixasValidade = value; }
        }
        
        /// <summary>
        /// Método que retorna o índice da Faixa de Taxa baseado nos valores de uma Faixa de parcelas (Parcela Inicial e Parcela Final).
        /// </summary>
        /// <param name="pParcela"></param>
        /// <returns></returns>
        public int RetornarIndiceFaixa(int pParcela)
        {
            // Returns the first rule whose installment ranges contain the count, so if ranges
            // overlap the earlier rule always wins.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaParcela.RetornarIndiceParcela(pParcela) > -1)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Método que retorna em um parâmetro out o índice da Faixa de Parcela
        /// baseado nos valores de uma Faixa de parcelas (Parcela Inicial e Parcela Final)
        /// e o index da Faixa de Parcela Relacionada através do parâmetro out
        /// </summary>        
        public int RetornarIndiceFaixa(int pParcela, out int pIndiceFaixaParcelas)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // The out value is overwritten on each pass, so on a match it holds the range
                // index inside rule i, and otherwise it ends at -1.
                pIndiceFaixaParcelas = this[i].FaixaParcela.RetornarIndiceParcela(pParcela);
                if (pIndiceFaixaParcelas > -1)
                    return i;
            }
            pIndiceFaixaParcelas = -1;
            return -1;
        }

        ///<summary>
        ///Método utilizado para a validação de que determinada parcela
        ///já foi registrada em outro registro da Lista
        ///Obs: Sempre chamar este método verificando se a mesma retora -1
        ///Pois se retornar acima significa que a parcela já foi cadastrada
        ///</summary>
        public int ParcelaJaInformada(int pParcela, int pIndiceRegraIgnorada)
        {
            // The second argument is a rule index to skip, not a range index, so a rule is never
            // reported as clashing with itself.
            for (int i = 0; i < this.Count; i++)
            {
                if (pIndiceRegraIgnorada != i)
                {
                    if (this[i].FaixaParcela.RetornarIndiceParcela(pParcela) > -1)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Método que retorna o índice da Faixa de Taxa baseado nos valores de uma Faixa de Taxas (Taxa Inicial e Taxa Final).
        /// </summary>
        /// <param name="pTaxa"></param>
        /// <returns></returns>
        public int RetornarIndiceFaixa(double pTaxa)
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaTaxas.RetornarIndiceTaxa(pTaxa) > -1)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Método que retorna o índice da Faixa de Taxa baseado nos valores de uma Faixa de Parcelas (Parcela Inicial e Parcela Final) e nos valores de uma Faixa de Taxas (Taxa Inicial e Taxa Final).
        /// </summary>
        /// <param name="pQtdParcelas"></param>
        /// <param name="pTaxa"></param>
        /// <returns></returns>
        public int RetornarIndiceFaixa(int pQtdParcelas, double pTaxa)
        {
            // Only the first rule matching the installment count is checked for the rate; a later
            // rule that matches both is never considered.
            int i = RetornarIndiceFaixa(pQtdParcelas);

            if (i > -1 && this[i].FaixaTaxas.RetornarIndiceTaxa(pTaxa) > -1)
            {
                return i;
            }
            return -1;
        }

        /// <summary>
        /// Método que retorna em um parâmetro out o índice da Faixa de Taxa
        /// baseado nos valores de uma Faixa de taxas (Taxa Inicial e Taxa Final)
        /// e o index da Faixa de Taxa Relacionada através do parâmetro out
        /// </summary>        
        public int RetornarIndiceFaixa(double pTaxa, out int pIndiceFaixaTaxa)
        {
            for (int i = 0; i < this.Count; i++)
            {
                pIndiceFaixaTaxa = this[i].FaixaTaxas.RetornarIndiceTaxa(pTaxa);
                if (pIndiceFaixaTaxa > -1)
                    return i;
            }
            pIndiceFaixaTaxa = -1;
            return -1;
        }

        /// <summary>
        /// Método que retorna o maior valor de parcelamento possível.
        /// </summary>
        /// <returns></returns>
        public int RetornarMaiorParcela()
        {
            // Starts at 0, so an empty list or rules with no installment ranges return 0.
            int maiorParcela = 0;

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaParcela.Count > 0)
                {
                    int indiceMaior = this[i].FaixaParcela.RetornarIndiceMaiorParcela();
                    // RetornarIndiceMaiorParcela is used without checking for -1, unlike the -1
                    // check in RetornarMenorParcela.
                    if (maiorParcela < this[i].FaixaParcela[indiceMaior].Final)
                    {
                        maiorParcela = this[i].FaixaParcela[indiceMaior].Final;
                    }
                }
            }
            return maiorParcela;
        }

        /// <summary>
        /// Método que retorna o menor valor de parcelamento possível.
        /// </summary>
        /// <returns></returns>
        public int RetornarMenorParcela()
        {
            // Returns 1 when no rule yields a range. Otherwise the first range found seeds the
            // minimum, so a first Inicial of 6 replaces the default of 1.
            int menorParcela = 1;
            bool primeiraFaixa = true;

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaParcela.Count > 0)
                {
                    int indiceMenor = this[i].FaixaParcela.RetornarIndiceMenorParcela();
                    if (indiceMenor != -1)
                    {
                        if (primeiraFaixa)
                        {
                            menorParcela = this[i].FaixaParcela[indiceMenor].Inicial;
                            primeiraFaixa = false;
                        }

                        if (menorParcela > this[i].FaixaParcela[indiceMenor].Inicial)
                        {
                            menorParcela = this[i].FaixaParcela[indiceMenor].Inicial;
                        }
                    }
                }
            }
            return menorParcela;
        }

        /// <summary>
        /// Método que retorna o valor 'true' caso existam taxas emendadas no mesmo grupo.
        /// </summary>
        /// <returns></returns>
        public bool VerificarExistenciaTaxaDuplicada()
        {
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaTaxas.VerificarExistenciaTaxaDuplicada() == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Método que retorna o índice da Faixa de Taxa de Venda Garantida baseado nos valores de uma Faixa de Parcelas (Parcela Inicial e Parcela Final) e nos valores de uma Faixa de Taxas (Taxa Inicial e Taxa Final).
        /// </summary>
        /// <param name="pQtdParcelas"></param>
        /// <param name="pTaxa"></param>
        /// <returns></returns>
        public int RetornarIndiceFaixaVendaGarantida(int pQtdParcelas, double pTaxa)
        {
            int i = RetornarIndiceFaixa(pQtdParcelas);

            if (i > -1 && this[i].FaixaTaxasVendaGarantida.RetornarIndiceTaxa(pTaxa) > -1)
            {
                return i;
            }
            return -1;
        }

        /// <summary>
        /// Método que retorna a quantidade de parcelas possíveis baseada nas quantidades de parcelas previamente informada.
        /// </summary>
        /// <returns></returns>
        public int RetornarQtdMinimaParcelaPossivel(int pQtdParcela)
        {
            int qtdMinima = -1;
            // Merges all rules' installment ranges into one list, so the answer ignores which rule
            // a range belongs to.
            FaixaParcelas faixaParcela = new FaixaParcelas();

            foreach(TaxaRegra item in this)
            {
                foreach(FaixaParcela faixa in item.FaixaParcela)
                {
                    faixaParcela.Add(faixa);   
                }
            }

            for (int i = 0; i < faixaParcela.Count; i++)
            {
                int parcelaAtual = -1;

                // A single-value range only counts when it lies at or above the request, so 12
                // for 12 is an exact match.
                if (faixaParcela[i].Inicial == faixaParcela[i].Final)
                {
                    if (pQtdParcela <= faixaParcela[i].Inicial)
                    {
                        parcelaAtual = faixaParcela[i].Inicial;
                    }

                }
                else if (pQtdParcela < faixaParcela[i].Inicial)
                {
                    parcelaAtual = faixaParcela[i].Inicial;
                }
                else if (pQtdParcela >= faixaParcela[i].Inicial && pQtdParcela <= faixaParcela[i].Final)
                {
                    parcelaAtual = pQtdParcela;
                }

                if (parcelaAtual > -1)
                {
                    if (qtdMinima == -1 || parcelaAtual < qtdMinima)
                    {
                        qtdMinima = parcelaAtual;
                    }
                }
            }

            // -1 means no range contains the request or lies above it.
            return qtdMinima;
        }

        /// <summary>
        /// Método que retorna a maior taxa possível.
        /// </summary>
        /// <returns></returns>
        public double RetornarMaiorTaxa()
        {
            // Looks only at range Final values, so it returns 0 when there are no rate ranges, and
            // the guaranteed-sale ranges are not included.
            double maiorTaxa = 0;
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].FaixaTaxas.Count > 0)
                {
                    for (int j = 0; j < this[i].FaixaTaxas.Count; j++)
                    {
                        if (maiorTaxa < this[i].FaixaTaxas[j].Final)
                        {
                            maiorTaxa = this[i].FaixaTaxas[j].Final;
                        }
                    }
                }
            }
            return maiorTaxa;
        }
    }
}
