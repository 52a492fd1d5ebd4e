using System;
using System.Collections.Generic;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Despesa calculada (ou informada) de uma proposta.
    /// </summary>
    [Serializable]
    public class Despesa
    {
        private TipoDespesa tipoDespesa;

        public int Codigo { get; set; }

        public int Grupo { get; set; }

        public int Item { get; set; }

        public int ItemControle { get; set; }

        public bool Financia { get; set; }

        public bool Debita { get; set; }

        public DateTime Data { get; set; }

        public double Valor { get; set; }

        public JDEnum.TipoCalculoDespesa TipoCalculo { get; set; }

        public JDEnum.TipoCalculoDespesa TipoCalculoOriginal { get; set; }

        public JDEnum.TipoIntervaloCobrancaDespesa TipoIntervaloCobranca { get; set; }

        public JDEnum.TipoExibeDespesa Exibe { get; set; }

        public JDEnum.TipoAlteraDespesa AlteraDespesa { get; set; }

        public double ValorMinimo { get; set; }

        public double ValorMaximo { get; set; }

        public int Sequencia { get; set; }

        public bool Isentar { get; set; }

        public bool PermiteIsentar { get; set; }

        public int TipoComissionado { get; set; }

        public TipoDespesa TipoDespesa
        {
            get
            {
                if (this.tipoDespesa == null)
                    this.tipoDespesa = new TipoDespesa();
                return this.tipoDespesa;
            }
            set { this.tipoDespesa = value; }
        }
    }

    /// <summary>
    /// Despesas calculadas da simulação, com o resultado da revalidação da TC.
    /// </summary>
    [Serializable]
    public class Despesas : List<Despesa>
    {
        public int IndiceDespesaTCAlterada { get; set; }

        public int IndiceDespesaTCIncluida { get; set; }

        public double ValorTCASerDevolvido { get; set; }

        /// <summary>
        /// Índice da despesa do item; -1 quando não há.
        /// </summary>
        public int RetornarIndiceDoItem(int pItem)
        {
            return this.FindIndex(x => x.Item == pItem);
        }
    }

    /// <summary>
    /// Comissão calculada da simulação.
    /// </summary>
    [Serializable]
    public class Comissao : Despesa
    {
        public double BaseCalculo { get; set; }

        public JDEnum.TiposCalculoComissao TipoCalculoComissao { get; set; }

        public string CodigoBackoffice { get; set; }

        public string CodigoComissao { get; set; }

        public string CodigoComissionado { get; set; }

        public int ControleComissao { get; set; }

        public int ItemComissao { get; set; }
    }

    [Serializable]
    public class Comissoes : List<Comissao>
    {
        /// <summary>
        /// Índice da comissão do item; -1 quando não há.
        /// </summary>
        public int RetornarIndiceDoItem(int pItem)
        {
            return this.FindIndex(x => x.Item == pItem);
        }
    }

    /// <summary>
    /// Política de despesas do produto: os itens a cobrar.
    /// </summary>
    [Serializable]
    public class PoliticaDespesa
    {
        private List<ItemPoliticaDespesa> itens;

        public int Codigo { get; set; }

        public bool PossuiComissaoHistoricoFinanceiro { get; set; }

        public List<ItemPoliticaDespesa> Itens
        {
            get
            {
                if (this.itens == null)
                    this.itens = new List<ItemPoliticaDespesa>();
                return this.itens;
            }
            set { this.itens = value; }
        }
    }

    /// <summary>
    /// Item da política de despesas.
    /// </summary>
    [Serializable]
    public class ItemPoliticaDespesa
    {
        private TipoDespesa tipoDespesa;
        private Elegibilidade elegibilidade;

        public int Item { get; set; }

        public int Controle { get; set; }

        public double Valor { get; set; }

        public double ValorMinimo { get; set; }

        public double ValorMaximo { get; set; }

        public double ValorLimitadoInicial { get; set; }

        public double ValorLimitadoFinal { get; set; }

        public JDEnum.TipoCalculoDespesa TipoCalculo { get; set; }

        public JDEnum.TipoExibeDespesa Exibe { get; set; }

        public JDEnum.TipoAlteraDespesa AlteraDespesa { get; set; }

        public JDEnum.TipoIntervaloCobrancaDespesa TipoIntervaloCobranca { get; set; }

        public bool PermiteIsentar { get; set; }

        public bool Financia { get; set; }

        public bool Debita { get; set; }

        public int TipoComissionado { get; set; }

        public TipoDespesa TipoDespesa
        {
            get
            {
                if (this.tipoDespesa == null)
                    this.tipoDespesa = new TipoDespesa();
                return this.tipoDespesa;
            }
            set { this.tipoDespesa = value; }
        }

        public Elegibilidade Elegibilidade
        {
            get
            {
                if (this.elegibilidade == null)
                    this.elegibilidade = new Elegibilidade();
                return this.elegibilidade;
            }
            set { this.elegibilidade = value; }
        }
    }

    /// <summary>
    /// Elegibilidade do item: cobrado só nas liberações do tipo de documento.
    /// </summary>
    [Serializable]
    public class Elegibilidade
    {
        public bool UtilizaTipoLiberacao { get; set; }

        public string Liberacao { get; set; }
    }

    /// <summary>
    /// Faixa da regra de TAC por valor solicitado.
    /// </summary>
    [Serializable]
    public class ParametroRegraTac
    {
        public TiposTac Tipo { get; set; }

        public double ValorTac { get; set; }

        public double ValorTacMin { get; set; }

        public double ValorTacMax { get; set; }

        public double ValorSolicitadoInicial { get; set; }

        public double ValorSolicitadoFinal { get; set; }
    }

    [Serializable]
    public class ParametrosRegraTac : List<ParametroRegraTac>
    {
    }
}
