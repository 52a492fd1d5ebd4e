/*
 * Data types for expenses and commissions: a single computed or entered expense, a list of them
 * with the outcome of the TC revalidation, the commission subtype and its list, the product's
 * expense policy with its items and eligibility, and the TAC bands by requested amount. Two
 * lookups find an entry by its Item number using FindIndex, returning the first match or -1.
 * Nested objects such as TipoDespesa and Elegibilidade are created on first read and kept, so they
 * never come back null. Every other member is a direct field read or write with no validation.
 */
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
        /// <summary>
        /// This is the backing field for the lazily created TipoDespesa property at the end of the
        /// class.
        /// </summary>
        private TipoDespesa tipoDespesa;

        private int codigo;

        public int Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        private int grupo;

        public int Grupo
        {
            get { return grupo; }
            set { grupo = value; }
        }

        /// <summary>
        /// Both lookup methods search on Item. Nothing here keeps it unique, so when two entries
        /// share a value, the lookups return the first.
        /// </summary>
        private int item;

        public int Item
        {
            get { return item; }
            set { item = value; }
        }

        private int itemControle;

        public int ItemControle
        {
            get { return itemControle; }
            set { itemControle = value; }
        }

        /// <summary>
        /// Financia and Debita are separate flags with no rule between them, so both, one or
        /// neither may be true.
        /// </summary>
        private bool financia;

        public bool Financia
        {
            get { return financia; }
            set { financia = value; }
        }

        private bool debita;

        public bool Debita
        {
            get { return debita; }
            set { debita = value; }
        }

        private DateTime data;

        public DateTime Data
        {
            get { return data; }
            set { data = value; }
        }

        private double valor;

        public double Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        private JDEnum.TipoCalculoDespesa tipoCalculo;

        public JDEnum.TipoCalculoDespesa TipoCalculo
        {
            get { return tipoCalculo; }
            set { tipoCalculo = value; }
        }

        /// <summary>
        /// This field has no link to TipoCalculo. Assigning TipoCalculo never updates it, so it
        /// keeps whatever was last written here.
        /// </summary>
        private JDEnum.TipoCalculoDespesa tipoCalculoOriginal;

        public JDEnum.TipoCalculoDespesa TipoCalculoOriginal
        {
            get { return tipoCalculoOriginal; }
            set { tipoCalculoOriginal = value; }
        }

        private JDEnum.TipoIntervaloCobrancaDespesa tipoIntervaloCobranca;

        public JDEnum.TipoIntervaloCobrancaDespesa TipoIntervaloCobranca
        {
            get { return tipoIntervaloCobranca; }
            set { tipoIntervaloCobranca = value; }
        }

        private JDEnum.TipoExibeDespesa exibe;

        public JDEnum.TipoExibeDespesa Exibe
        {
            get { return exibe; }
            set { exibe = value; }
        }

        private JDEnum.TipoAlteraDespesa alteraDespesa;

        public JDEnum.TipoAlteraDespesa AlteraDespesa
        {
            get { return alteraDespesa; }
            set { alteraDespesa = value; }
        }

        /// <summary>
        /// Both limits are stored as given. Nothing here checks that ValorMinimo is not above
        /// ValorMaximo, or clamps Valor between them.
        /// </summary>
        private double valorMinimo;

        public double ValorMinimo
        {
            get { return valorMinimo; }
            set { valorMinimo = value; }
        }

        private double valorMaximo;

        public double ValorMaximo
        {
            get { return valorMaximo; }
            set { valorMaximo = value; }
        }

        private int sequencia;

        public int Sequencia
        {
            get { return sequencia; }
            set { sequencia = value; }
        }

        /// <summary>
        /// Isentar can be set to true even when PermiteIsentar is false, because the class does not
        /// enforce that permission.
        /// </summary>
        private bool isentar;

        public bool Isentar
        {
            get { return isentar; }
            set { isentar = value; }
        }

        private bool permiteIsentar;

        public bool PermiteIsentar
        {
            get { return permiteIsentar; }
            set { permiteIsentar = value; }
        }

        private int tipoComissionado;

        public int TipoComissionado
        {
            get { return tipoComissionado; }
            set { tipoComissionado = value; }
        }

        /// <summary>
        /// This never returns null on read. An unset or null-assigned field is replaced with a new
        /// TipoDespesa, which is then kept.
        /// </summary>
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
        /// <summary>
        /// This starts at 0, which is also the index of the first element. A default value
        /// therefore cannot be told apart from a real index 0, and the same holds for
        /// IndiceDespesaTCIncluida.
        /// </summary>
        private int indiceDespesaTCAlterada;

        public int IndiceDespesaTCAlterada
        {
            get { return indiceDespesaTCAlterada; }
            set { indiceDespesaTCAlterada = value; }
        }

        private int indiceDespesaTCIncluida;

        public int IndiceDespesaTCIncluida
        {
            get { return indiceDespesaTCIncluida; }
            set { indiceDespesaTCIncluida = value; }
        }

        /// <summary>
        /// The amount is stored as given, with no sign or range check.
        /// </summary>
        private double valorTCASerDevolvido;

        public double ValorTCASerDevolvido
        {
            get { return valorTCASerDevolvido; }
            set { valorTCASerDevolvido = value; }
        }

        /// <summary>
        /// Índice da despesa do item; -1 quando não há.
        /// </summary>
        public int RetornarIndiceDoItem(int pItem)
        {
            // FindIndex scans from the start and stops at the first expense whose Item equals
            // pItem. For items [4, 7, 7], pItem 7 gives 1 and pItem 9 gives -1. A null element
            // throws NullReferenceException inside the predicate.
            return this.FindIndex(x => x.Item == pItem);
        }
    }

    /// <summary>
    /// Comissão calculada da simulação.
    /// </summary>
    [Serializable]
    public class Comissao : Despesa
    {
        /// <summary>
        /// Comissao inherits every Despesa field, including Item, which the Comissoes lookup
        /// searches on. ItemComissao and ControleComissao are separate fields that the lookup
        /// ignores.
        /// </summary>
        private double baseCalculo;

        public double BaseCalculo
        {
            get { return baseCalculo; }
            set { baseCalculo = value; }
        }

        /// <summary>
        /// This is the commission's own calculation type, held apart from the inherited
        /// TipoCalculo, and the two are not kept in step.
        /// </summary>
        private JDEnum.TiposCalculoComissao tipoCalculoComissao;

        public JDEnum.TiposCalculoComissao TipoCalculoComissao
        {
            get { return tipoCalculoComissao; }
            set { tipoCalculoComissao = value; }
        }

        /// <summary>
        /// These codes are kept as strings, null until assigned, with no format check.
        /// </summary>
        private string codigoBackoffice;

        public string CodigoBackoffice
        {
            get { return codigoBackoffice; }
            set { codigoBackoffice = value; }
        }

        private string codigoComissao;

        public string CodigoComissao
        {
            get { return codigoComissao; }
            set { codigoComissao = value; }
        }

        private string codigoComissionado;

        public string CodigoComissionado
        {
            get { return codigoComissionado; }
            set { codigoComissionado = value; }
        }

        private int controleComissao;

        public int ControleComissao
        {
            get { return controleComissao; }
            set { controleComissao = value; }
        }

        private int itemComissao;

        public int ItemComissao
        {
            get { return itemComissao; }
            set { itemComissao = value; }
        }
    }

    [Serializable]
    public class Comissoes : List<Comissao>
    {
        /// <summary>
        /// Índice da comissão do item; -1 quando não há.
        /// </summary>
        public int RetornarIndiceDoItem(int pItem)
        {
            // The match is on the inherited Despesa.Item, not on ItemComissao, and the first match
            // wins. For items [2, 5], pItem 5 gives 1 and pItem 3 gives -1.
            return this.FindIndex(x => x.Item == pItem);
        }
    }

    /// <summary>
    /// Política de despesas do produto: os itens a cobrar.
    /// </summary>
    [Serializable]
    public class PoliticaDespesa
    {
        /// <summary>
        /// This field is null until Itens is first read, after which it holds an empty list that is
        /// kept for later reads.
        /// </summary>
        private List<ItemPoliticaDespesa> itens;

        private int codigo;

        public int Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }

        /// <summary>
        /// This flag defaults to false and is stored independently of Itens rather than derived
        /// from them.
        /// </summary>
        private bool possuiComissaoHistoricoFinanceiro;

        public bool PossuiComissaoHistoricoFinanceiro
        {
            get { return possuiComissaoHistoricoFinanceiro; }
            set { possuiComissaoHistoricoFinanceiro = value; }
        }

        /// <summary>
        /// Items keep insertion order, and duplicates of the same Item number are accepted.
        /// </summary>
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

        /// <summary>
        /// Nothing in this class links an item to a Despesa, even though both carry Item and a
        /// control number.
        /// </summary>
        private int item;

        public int Item
        {
            get { return item; }
            set { item = value; }
        }

        private int controle;

        public int Controle
        {
            get { return controle; }
            set { controle = value; }
        }

        private double valor;

        public double Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        private double valorMinimo;

        public double ValorMinimo
        {
            get { return valorMinimo; }
            set { valorMinimo = value; }
        }

        private double valorMaximo;

        public double ValorMaximo
        {
            get { return valorMaximo; }
            set { valorMaximo = value; }
        }

        /// <summary>
        /// The two limited values are stored as given. Nothing here checks that the initial value
        /// is not above the final one.
        /// </summary>
        private double valorLimitadoInicial;

        public double ValorLimitadoInicial
        {
            get { return valorLimitadoInicial; }
            set { valorLimitadoInicial = value; }
        }

        private double valorLimitadoFinal;

        public double ValorLimitadoFinal
        {
            get { return valorLimitadoFinal; }
            set { valorLimitadoFinal = value; }
        }

        private JDEnum.TipoCalculoDespesa tipoCalculo;

        public JDEnum.TipoCalculoDespesa TipoCalculo
        {
            get { return tipoCalculo; }
            set { tipoCalculo = value; }
        }

        private JDEnum.TipoExibeDespesa exibe;

        public JDEnum.TipoExibeDespesa Exibe
        {
            get { return exibe; }
            set { exibe = value; }
        }

        private JDEnum.TipoAlteraDespesa alteraDespesa;

        public JDEnum.TipoAlteraDespesa AlteraDespesa
        {
            get { return alteraDespesa; }
            set { alteraDespesa = value; }
        }

        private JDEnum.TipoIntervaloCobrancaDespesa tipoIntervaloCobranca;

        public JDEnum.TipoIntervaloCobrancaDespesa TipoIntervaloCobranca
        {
            get { return tipoIntervaloCobranca; }
            set { tipoIntervaloCobranca = value; }
        }

        private bool permiteIsentar;

        public bool PermiteIsentar
        {
            get { return permiteIsentar; }
            set { permiteIsentar = value; }
        }

        private bool financia;

        public bool Financia
        {
            get { return financia; }
            set { financia = value; }
        }

        private bool debita;

        public bool Debita
        {
            get { return debita; }
            set { debita = value; }
        }

        /// <summary>
        /// This is a plain int, unlike the enum-typed fields above, so any number is accepted.
        /// </summary>
        private int tipoComissionado;

        public int TipoComissionado
        {
            get { return tipoComissionado; }
            set { tipoComissionado = value; }
        }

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

        /// <summary>
        /// This is created on first read like TipoDespesa. An item with no eligibility data still
        /// reports an Elegibilidade, with UtilizaTipoLiberacao false and Liberacao null.
        /// </summary>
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
        /// <summary>
        /// This defaults to false. Liberacao is a separate string, null until assigned, and nothing
        /// here checks it against this flag.
        /// </summary>
        private bool utilizaTipoLiberacao;

        public bool UtilizaTipoLiberacao
        {
            get { return utilizaTipoLiberacao; }
            set { utilizaTipoLiberacao = value; }
        }

        private string liberacao;

        public string Liberacao
        {
            get { return liberacao; }
            set { liberacao = value; }
        }
    }

    /// <summary>
    /// Faixa da regra de TAC por valor solicitado.
    /// </summary>
    [Serializable]
    public class ParametroRegraTac
    {
        /// <summary>
        /// TiposTac differs in casing from TiposTAC in ProdutoCondicoes, and C# treats them as
        /// distinct names.
        /// </summary>
        private TiposTac tipo;

        public TiposTac Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        private double valorTac;

        public double ValorTac
        {
            get { return valorTac; }
            set { valorTac = value; }
        }

        /// <summary>
        /// The value and its limits are stored independently. Nothing here clamps ValorTac between
        /// ValorTacMin and ValorTacMax.
        /// </summary>
        private double valorTacMin;

        public double ValorTacMin
        {
            get { return valorTacMin; }
            set { valorTacMin = value; }
        }

        private double valorTacMax;

        public double ValorTacMax
        {
            get { return valorTacMax; }
            set { valorTacMax = value; }
        }

        /// <summary>
        /// No check keeps ValorSolicitadoInicial at or below ValorSolicitadoFinal, or stops bands
        /// in a ParametrosRegraTac list from overlapping.
        /// </summary>
        private double valorSolicitadoInicial;

        public double ValorSolicitadoInicial
        {
            get { return valorSolicitadoInicial; }
            set { valorSolicitadoInicial = value; }
        }

        private double valorSolicitadoFinal;

        public double ValorSolicitadoFinal
        {
            get { return valorSolicitadoFinal; }
            set { valorSolicitadoFinal = value; }
        }
    }

    /// <summary>
    /// This adds no members to List&lt;ParametroRegraTac&gt;, so bands keep insertion order and are
    /// not sorted.
    /// </summary>
    [Serializable]
    public class ParametrosRegraTac : List<ParametroRegraTac>
    {
    }
}
