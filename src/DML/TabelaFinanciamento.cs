/*
 * Models one financing table as a mutable record, and TabelasFinanciamento as a plain list of such
 * records. Three reference members, the two TaxaMesAno rates and the Retornos list, are built in
 * their getters, so reads never yield null even after a null is assigned. Periodicity is held in
 * the nested TipoPeriodicidade enum, whose members carry one-letter character codes. The two
 * static ConverterTipoPeriodicidade overloads translate between that enum and its letter in either
 * direction.
 */
using System;
using IXTEREN.Util.DML;
using System.ComponentModel;

namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Financing table record for the credit calculation, holding grace, installment and rate
    /// ranges, validity dates, commission, return and periodicity settings; members are plain
    /// get/set fields (a few created on first read) with no validation of ranges or dates.
    /// </summary>
    public class TabelaFinanciamento
    {
        #region Propriedades

        /// <summary>
        /// The grace settings are four separate ints; nothing here checks that CarenciaInicial does
        /// not exceed CarenciaFinal, that the increment is positive, or how CarenciaFixa relates to
        /// that range.
        /// </summary>
        private int cCarenciaFinal;

        public int CarenciaFinal
        {
            get { return cCarenciaFinal; }
            set { cCarenciaFinal = value; }
        }

        private int cCarenciaFixa;

        public int CarenciaFixa
        {
            get { return cCarenciaFixa; }
            set { cCarenciaFixa = value; }
        }

        private int cCarenciaIncremento;

        public int CarenciaIncremento
        {
            get { return cCarenciaIncremento; }
            set { cCarenciaIncremento = value; }
        }

        private int cCarenciaInicial;

        public int CarenciaInicial
        {
            get { return cCarenciaInicial; }
            set { cCarenciaInicial = value; }
        }

        private string cCodigo;

        public string Codigo
        {
            get { return cCodigo; }
            set { cCodigo = value; }
        }

        /// <summary>
        /// CodigoCusto, CodigoPoliticaDespesa and CodigoGrupo are numeric codes while Codigo and
        /// CodigoIndexador are strings; none of them is checked against other data here.
        /// </summary>
        private int cCodigoCusto;

        public int CodigoCusto
        {
            get { return cCodigoCusto; }
            set { cCodigoCusto = value; }
        }

        private string cCodigoIndexador;

        public string CodigoIndexador
        {
            get { return cCodigoIndexador; }
            set { cCodigoIndexador = value; }
        }

        private int cCodigoPoliticaDespesa;

        public int CodigoPoliticaDespesa
        {
            get { return cCodigoPoliticaDespesa; }
            set { cCodigoPoliticaDespesa = value; }
        }

        /// <summary>
        /// The commission rate and its maximum value are stored independently, and this class
        /// applies neither of them to any amount.
        /// </summary>
        private double cComissaoTaxa;

        public double ComissaoTaxa
        {
            get { return cComissaoTaxa; }
            set { cComissaoTaxa = value; }
        }

        private double cComissaoValorMaximo;

        public double ComissaoValorMaximo
        {
            get { return cComissaoValorMaximo; }
            set { cComissaoValorMaximo = value; }
        }

        /// <summary>
        /// An unset date holds DateTime.MinValue, and no check keeps DataInicio at or before
        /// DataFim.
        /// </summary>
        private DateTime cDataFim;

        public DateTime DataFim
        {
            get { return cDataFim; }
            set { cDataFim = value; }
        }

        private DateTime cDataInicio;

        public DateTime DataInicio
        {
            get { return cDataInicio; }
            set { cDataInicio = value; }
        }

        /// <summary>
        /// DecimasFatorPrice and NumeroDecimais are separate precision counts, and nothing here
        /// keeps them in step.
        /// </summary>
        private int cDecimasFatorPrice;

        public int DecimasFatorPrice
        {
            get { return cDecimasFatorPrice; }
            set { cDecimasFatorPrice = value; }
        }

        private string cDescricao;

        public string Descricao
        {
            get { return cDescricao; }
            set { cDescricao = value; }
        }

        /// <summary>
        /// The installment range follows the same pattern as the grace range: start, end and step
        /// are held apart, with no check that they form a valid sequence.
        /// </summary>
        private int cParcelaFinal;

        public int ParcelaFinal
        {
            get { return cParcelaFinal; }
            set { cParcelaFinal = value; }
        }

        private int cParcelaIncremento;

        public int ParcelaIncremento
        {
            get { return cParcelaIncremento; }
            set { cParcelaIncremento = value; }
        }

        private int cParcelaInicial;

        public int ParcelaInicial
        {
            get { return cParcelaInicial; }
            set { cParcelaInicial = value; }
        }

        /// <summary>
        /// TaxaInicial and TaxaFinal bound a rate range and TaxaRetorno is a separate value; none
        /// of the three is validated or derived here.
        /// </summary>
        private double cTaxaFinal;

        public double TaxaFinal
        {
            get { return cTaxaFinal; }
            set { cTaxaFinal = value; }
        }

        private double cTaxaInicial;

        public double TaxaInicial
        {
            get { return cTaxaInicial; }
            set { cTaxaInicial = value; }
        }

        private double cTaxaRetorno;

        public double TaxaRetorno
        {
            get { return cTaxaRetorno; }
            set { cTaxaRetorno = value; }
        }

        /// <summary>
        /// The three calculation-type enums are plain fields, so an unset one holds its enum's zero
        /// value.
        /// </summary>
        private TipoCalculoTabFin cTipoCalculo;

        public TipoCalculoTabFin TipoCalculo
        {
            get { return cTipoCalculo; }
            set { cTipoCalculo = value; }
        }

        private TipoCalculoRetorno cTipoCalculoRetorno;

        public TipoCalculoRetorno TipoCalculoRetorno
        {
            get { return cTipoCalculoRetorno; }
            set { cTipoCalculoRetorno = value; }
        }

        private TipoIOC cTipoIoc;

        public TipoIOC TipoIoc
        {
            get { return cTipoIoc; }
            set { cTipoIoc = value; }
        }

        /// <summary>
        /// Vehicle years are kept as strings and nothing here parses them, so an empty or
        /// non-numeric value is stored as given.
        /// </summary>
        private string cVeiculoAnoFinal;

        public string VeiculoAnoFinal
        {
            get { return cVeiculoAnoFinal; }
            set { cVeiculoAnoFinal = value; }
        }

        private string cVeiculoAnoInicial;

        public string VeiculoAnoInicial
        {
            get { return cVeiculoAnoInicial; }
            set { cVeiculoAnoInicial = value; }
        }

        /// <summary>
        /// The getter creates an empty TaxaMesAno on first read. Assigning null only defers that,
        /// because the next read builds a fresh one, so callers can use the returned object without
        /// a null check.
        /// </summary>
        private TaxaMesAno cTaxaJurosOrg;

        public TaxaMesAno TaxaJurosOrg
        {
            get 
            {
                if (cTaxaJurosOrg == null)
                    cTaxaJurosOrg = new TaxaMesAno();

                return cTaxaJurosOrg; 
            }
            set { cTaxaJurosOrg = value; }
        }

        private int cCodigoGrupo;

        public int CodigoGrupo
        {
            get { return cCodigoGrupo; }
            set { cCodigoGrupo = value; }
        }

        private double valorTAC;

        public double ValorTAC
        {
            get { return valorTAC; }
            set { valorTAC = value; }
        }
        #endregion

        /// <summary>
        /// Same pattern as TaxaJurosOrg: a null assigned here is replaced by a new empty TaxaMesAno
        /// on the next read.
        /// </summary>
        private TaxaMesAno taxaCliente;

        public TaxaMesAno TaxaCliente
        {
            get
            {
                if (taxaCliente == null)
                    taxaCliente = new TaxaMesAno();

                return taxaCliente;
            }
            set { taxaCliente = value; }
        }

        private int numeroDecimais;

        public int NumeroDecimais
        {
            get { return numeroDecimais; }
            set { numeroDecimais = value; }
        }

        /// <summary>
        /// Reading Retornos and calling Add works even on a fresh record, because the getter
        /// creates the list. The setter stores the caller's list object itself, so later changes
        /// made through either reference are shared.
        /// </summary>
        private System.Collections.Generic.List<double> retornos;

        public System.Collections.Generic.List<double> Retornos
        {
            get 
            {
                if (retornos == null)
                    retornos = new System.Collections.Generic.List<double>();

                return retornos; 
            }
            set { retornos = value; }
        }
        /// <summary>
        /// Each member's underlying int is the character code of its letter, and NaoDefinido is 0,
        /// which is also what an unset Periodicidade holds. The converters below map the letters by
        /// switch rather than by casting.
        /// </summary>
        public enum TipoPeriodicidade
        {
            /// <summary>
            /// The Description attributes carry display names that can be read through
            /// System.ComponentModel reflection; the converters below do not use them.
            /// </summary>
            [Description("Não definido")]
            NaoDefinido = 0,
            [Description("Anual")]
            Anual = 'A',
            [Description("Bimestral")]
            Bimestral = 'B',
            [Description("Mensal")]
            Mensal = 'M',
            [Description("Semestral")]
            Semestral = 'S',
            [Description("Trimestral")]
            Trimestral = 'T'
        }
        private int numeroControle;

        public int NumeroControle
        {
            get { return numeroControle; }
            set { numeroControle = value; }
        }

        /// <summary>
        /// The four ParcBal members are stored independently. MesesParcBal is a single string that
        /// nothing here parses, and no check keeps PercMinVlrFinParcBal at or below
        /// PercMaxVlrFinParcBal.
        /// </summary>
        private int numeroMesesIniParcBal;

        public int NumeroMesesIniParcBal
        {
            get { return numeroMesesIniParcBal; }
            set { numeroMesesIniParcBal = value; }
        }

        private string mesesParcBal;

        public string MesesParcBal
        {
            get { return mesesParcBal; }
            set { mesesParcBal = value; }
        }

        private double percMinVlrFinParcBal;

        public double PercMinVlrFinParcBal
        {
            get { return percMinVlrFinParcBal; }
            set { percMinVlrFinParcBal = value; }
        }

        private double percMaxVlrFinParcBal;

        public double PercMaxVlrFinParcBal
        {
            get { return percMaxVlrFinParcBal; }
            set { percMaxVlrFinParcBal = value; }
        }

        private double percentualEntradaMinima;

        public double PercentualEntradaMinima
        {
            get { return percentualEntradaMinima; }
            set { percentualEntradaMinima = value; }
        }

        /// <summary>
        /// Both fields share the TiposDespesasNaTaxaJuros type but are set independently of each
        /// other.
        /// </summary>
        private TiposDespesasNaTaxaJuros taxaComRetorno;

        public TiposDespesasNaTaxaJuros TaxaComRetorno
        {
            get { return taxaComRetorno; }
            set { taxaComRetorno = value; }
        }

        private TiposDespesasNaTaxaJuros taxaComComissao;

        public TiposDespesasNaTaxaJuros TaxaComComissao
        {
            get { return taxaComComissao; }
            set { taxaComComissao = value; }
        }

        /// <summary>
        /// These conference rate bounds are separate from TaxaInicial and TaxaFinal, and nothing
        /// here compares the two pairs.
        /// </summary>
        private double taxaConferenciaInicial;

        public double TaxaConferenciaInicial
        {
            get { return taxaConferenciaInicial; }
            set { taxaConferenciaInicial = value; }
        }

        private double taxaConferenciaFinal;

        public double TaxaConferenciaFinal
        {
            get { return taxaConferenciaFinal; }
            set { taxaConferenciaFinal = value; }
        }

        private TipoCpfCnpj tipoPessoa;

        public TipoCpfCnpj TipoPessoa
        {
            get { return tipoPessoa; }
            set { tipoPessoa = value; }
        }

        private string codigoExterno;

        public string CodigoExterno
        {
            get { return codigoExterno; }
            set { codigoExterno = value; }
        }

        /// <summary>
        /// Combo, IdCampanha and Produto are stored as given; an IdCampanha of 0 is simply the
        /// default int.
        /// </summary>
        private bool combo;

        public bool Combo
        {
            get { return combo; }
            set { combo = value; }
        }

        private int idCampanha;

        public int IdCampanha
        {
            get { return idCampanha; }
            set { idCampanha = value; }
        }

        private string produto;

        public string Produto
        {
            get { return produto; }
            set { produto = value; }
        }

        /// <summary>
        /// Defaults to NaoDefinido, which ConverterTipoPeriodicidade turns into an empty string.
        /// </summary>
        private TipoPeriodicidade periodicidade;

        public TipoPeriodicidade Periodicidade
        {
            get { return periodicidade; }
            set { periodicidade = value; }
        }

        #region MÉTODOS

        /// <summary>
        /// Maps each defined period to its letter, so for example Mensal gives "M". NaoDefinido and
        /// any other value that reaches the default case give an empty string.
        /// </summary>
        public static string ConverterTipoPeriodicidade(TipoPeriodicidade pTipo)
        {
            switch (pTipo)
            {
                case TipoPeriodicidade.Anual:
                    return "A";                    
                case TipoPeriodicidade.Bimestral:
                    return "B";
                case TipoPeriodicidade.Mensal:
                    return "M";
                case TipoPeriodicidade.Semestral:
                    return "S";
                case TipoPeriodicidade.Trimestral:
                    return "T";
                default:
                    return "";
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive: "T" gives Trimestral, while "t", "Mensal", an
        /// empty string or null all fall to NaoDefinido. As a result, a round trip through both
        /// overloads returns each of the five periods unchanged.
        /// </summary>
        public static TipoPeriodicidade ConverterTipoPeriodicidade(string pTipo)
        {
            switch (pTipo)
            {
                case "A":
                    return TipoPeriodicidade.Anual;
                case "B":
                    return TipoPeriodicidade.Bimestral;
                case "M":
                    return TipoPeriodicidade.Mensal;
                case "S":
                    return TipoPeriodicidade.Semestral;
                case "T":
                    return TipoPeriodicidade.Trimestral;
                default:
                    return TipoPeriodicidade.NaoDefinido;
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds no members to List, so ordering, duplicates and null entries behave exactly as in
    /// List&lt;TabelaFinanciamento&gt;.
    /// </summary>
    public class TabelasFinanciamento : System.Collections.Generic.List<TabelaFinanciamento>
    {
    }
}
