/*
 * Serializable bundle of release rules: where the financial history is obtained from, the valid
 * histories, a contract list, a branch code, a validation flag and automatic history assignments.
 * The nested objects and lists are created on first read, so callers fill them through the
 * properties. HistoricosSelecionados is derived rather than independent: while valid histories
 * exist, its getter rebuilds the list from the codes in HistoricosValidos.
 */
using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe que contém todas as regras ligadas a Liberações
    /// </summary>
    [Serializable]
    public class RegraLiberacoes
    {
        private TiposRegraObterHistoricoFinanceiroDe obterHistoricoFinanceiroDe;
        private ItensRegrasLiberacoes itemRegraLiberacoes;
        private HistoricosValidos historicosValidos;
        /// <summary>
        /// Backing list for HistoricosSelecionados. Its contents are overwritten by that getter
        /// whenever historicosValidos is non-null.
        /// </summary>
        private List<string> historicosSelecionados;
        private Contratos contratoRegraLiberacoes;
        private string agenciaMatriz;
        private bool validaCpfCgcBenefTerceiro;
        private AtribuicaoAutomatica atribuicoesAutomaticas;

        /// <summary>
        /// Obter Histórico Financeiro De
        /// </summary>
        public TiposRegraObterHistoricoFinanceiroDe ObterHistoricoFinanceiroDe
        {
            get { return this.obterHistoricoFinanceiroDe; }
            set { this.obterHistoricoFinanceiroDe = value; }
        }

        /// <summary>
        /// Item regra liberações
        /// </summary>
        public ItensRegrasLiberacoes ItemRegraLiberacoes
        {
            get
            {
                if (this.itemRegraLiberacoes == null)
                    this.itemRegraLiberacoes = new ItensRegrasLiberacoes();

                return this.itemRegraLiberacoes;
            }
            set { this.itemRegraLiberacoes = value; }
        }

        /// <summary>
        /// Lista dos Históricos Válidos do Produto
        /// </summary>
        public HistoricosValidos HistoricosValidos
        {
            get
            {
                if (this.historicosValidos == null)
                    this.historicosValidos = new HistoricosValidos();

                return this.historicosValidos;
            }
            set
            {
                this.historicosValidos = value;
            }
        }

        /// <summary>
        /// Lista do Codigo dos Históricos Válidos do Produto
        /// </summary>
        public List<string> HistoricosSelecionados
        {
            get
            {
                if (this.historicosSelecionados == null)
                    this.historicosSelecionados = new List<string>();

                // Only the backing field is tested, so reading HistoricosSelecionados never
                // creates HistoricosValidos. While that field is null, the list keeps whatever was
                // assigned through the setter or added by callers.
                if (this.historicosValidos != null)
                {
                    // Clearing first makes each read a full rebuild, so codes do not pile up
                    // across reads. Any code a caller set or added is discarded. The same list
                    // instance is refilled, so a reference kept from an earlier read changes too.
                    // Example: with two histories whose codes are A and B, every read returns
                    // exactly [A, B].
                    historicosSelecionados.Clear();
                    foreach (HistoricoValido historicoValido in this.HistoricosValidos)
                    {
                        // Codes are copied in the order of HistoricosValidos, and duplicate
                        // entries give duplicate codes.
                        historicosSelecionados.Add(historicoValido.HistoricoFinanceiro.Codigo);
                    }

                }
                return this.historicosSelecionados;
            }
            set { this.historicosSelecionados = value; }
        }

        /// <summary>
        /// Contrato de Liberações
        /// </summary>
        public Contratos ContratoRegraLiberacoes
        {
            get
            {
                if (this.contratoRegraLiberacoes == null)
                    this.contratoRegraLiberacoes = new Contratos();
                return this.contratoRegraLiberacoes;
            }
            set { this.contratoRegraLiberacoes = value; }
        }

        /// <summary>
        /// Agência Matriz
        /// </summary>
        public string AgenciaMatriz
        {
            get { return this.agenciaMatriz; }
            set { this.agenciaMatriz = value; }
        }

        /// <summary>
        /// Valida CPF/CNPJ
        /// </summary>
        public bool ValidaCpfCgcBenefTerceiro
        {
            get { return this.validaCpfCgcBenefTerceiro; }
            set { this.validaCpfCgcBenefTerceiro = value; }
        }

        /// <summary>
        /// Atribuições automáticas de historicos financeiros nos dados de lançamento
        /// </summary>
        public AtribuicaoAutomatica AtribuicoesAutomaticas
        {
            get
            {
                // A newly created AtribuicaoAutomatica has Ativo false and all three history codes
                // null.
                if (this.atribuicoesAutomaticas == null)
                    this.atribuicoesAutomaticas = new AtribuicaoAutomatica();
                return this.atribuicoesAutomaticas;
            }
            set { this.atribuicoesAutomaticas = value; }
        }

        /// <summary>
        /// Classe Serializável - Guarda dados atribuiçao automática
        /// </summary>
        [Serializable]
        public class AtribuicaoAutomatica
        {
            /// <summary>
            /// A plain flag plus three history codes, named Doc, Ted and Cc. Nothing in this class
            /// ties Ativo to the codes, so setting a code does not turn the flag on.
            /// </summary>
            private bool ativo;
            private string historicoFinanceiroDoc;
            private string historicoFinanceiroTed;
            private string historicoFinanceiroCc;

            public bool Ativo
            {
                get
                {
                    return this.ativo;
                }
                set
                {
                    this.ativo = value;
                }
            }
            public string HistoricoFinanceiroDoc
            {
                get
                {
                    return this.historicoFinanceiroDoc;
                }
                set
                {
                    this.historicoFinanceiroDoc = value;
                }
            }
            public string HistoricoFinanceiroTed
            {
                get
                {
                    return this.historicoFinanceiroTed;
                }
                set
                {
                    this.historicoFinanceiroTed = value;
                }
            }

            public string HistoricoFinanceiroCc
            {
                get
                {
                    return this.historicoFinanceiroCc;
                }
                set
                {
                    this.historicoFinanceiroCc = value;
                }
            }
        }
    }
}
