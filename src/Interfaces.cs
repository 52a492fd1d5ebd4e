/*
 * Declares the contracts that expense calculation is built on. IDadosCalc exposes the operation's
 * dates, amounts, rates and per-installment arrays along with the named expenses. Each IDespesa
 * reaches those data through DadosCalc and combines the ICalcDespesa modalities registered with
 * addCalcDesp. Policy-driven modalities also carry the IRegraPoliticaDespesa they came from.
 * RegraPoliticaDespesa is a plain holder for such a rule, and no calculation happens here, so the
 * order of Calcular calls is left to the implementations.
 */
using System;
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Dados da operação que as despesas leem para se calcular.
    /// </summary>
    public interface IDadosCalc
    {
        DateTime DtBase { get; }
        DateTime DtUVcto { get; }
        int QtdParc { get; }
        double VlrSol { get; }
        double VlrParc { get; }
        double VlrOpcz { get; }
        double VlrBruto { get; }
        double VlrLiq { get; }
        double TxJurosCL { get; }
        double TxJurosAP { get; }
        Juros TpJr { get; }
        /// <summary>
        /// Per-installment arrays. Nothing in the interface ties their lengths to QtdParc or to
        /// each other, so code that indexes them in parallel depends on the implementation keeping
        /// them aligned.
        /// </summary>
        DateTime[] VtDtVcto { get; }
        DateTime[] VtDtVctoIOC { get; }
        double[] VtVlrParc { get; }
        double[] VtVlrPrincParc { get; }
        TipoCalcParcela[] VtTipoParc { get; }
        ListaDespesas Despesa { get; }
        /// <summary>
        /// Named expenses exposed alongside the Despesa list; the interface does not say whether
        /// they are also members of that list.
        /// </summary>
        IDespesa IOC { get; }
        IDespesa TAC { get; }
        IDespesa CPMF { get; }
        IDespesa Seguro { get; }
        IDespesa Despesa3 { get; }
        IDespesa Despesa4 { get; }
        IDespesa Despesax { get; }
        IDespesa Despesay { get; }
        IDespesa Despesaz { get; }
        /// <summary>
        /// The only writable members, so a holder of IDadosCalc can store a commission base and
        /// release values here, while every other member is read-only through this interface.
        /// </summary>
        double VlrBaseComissaoTxDef { get; set; }
        double[] ValorLiberacoesComissaoTxDef { get; set; }
    }

    /// <summary>
    /// Uma despesa: a soma das suas modalidades de cálculo.
    /// </summary>
    public interface IDespesa
    {
        IDadosCalc DadosCalc { get; }
        int CountCalcDesp { get; }
        ICalcDespesa this[int indice] { get; }
        Debita Debitar { get; set; }
        Financia Financiar { get; set; }
        bool Isentar { get; set; }
        double ValorCalculado { get; }
        IRegraPoliticaDespesa RegraPolitica { get; set; }
        double ValorFixo { get; set; }
        /// <summary>
        /// Overload resolution picks the ICalcDespesaPolitica version when the argument's static
        /// type is a policy modality. The same object typed as ICalcDespesa goes to this overload
        /// instead.
        /// </summary>
        void addCalcDesp(ICalcDespesa Calc);
        void addCalcDesp(ICalcDespesaPolitica Calc);
        void Clear();
        void Calcular();
    }

    /// <summary>
    /// Adds a percentage and its own base to IDespesa. IDadosCalc.CPMF is typed as plain IDespesa,
    /// so reaching these members needs a cast.
    /// </summary>
    public interface IDespesaCPMF : IDespesa
    {
        double ValorPercent { get; set; }
        double VlrBaseCPMF { get; set; }
    }

    /// <summary>
    /// Uma modalidade de cálculo de despesa.
    /// </summary>
    public interface ICalcDespesa
    {
        /// <summary>
        /// Settable back link to the owning expense, which gives a modality a path to the operation
        /// data through Despesa.DadosCalc.
        /// </summary>
        IDespesa Despesa { get; set; }
        double ValorCalculado { get; }
        void Calcular();
    }

    /// <summary>
    /// Modalidade de cálculo ligada a uma regra da política de despesas.
    /// </summary>
    public interface ICalcDespesaPolitica : ICalcDespesa
    {
        IRegraPoliticaDespesa RegraPoliticaDespesa { get; set; }
        /// <summary>
        /// Lets the computed value be replaced from outside, which ICalcDespesa alone does not
        /// allow because its ValorCalculado is read-only.
        /// </summary>
        void AlterarValorCalculado(double valorDespesa);
    }

    public interface ICalcDespesaPoliticaPercentual : ICalcDespesaPolitica
    {
        double ValorPercent { get; set; }
        CalcUtil.ComponentesCalc EmQualValor { get; set; }
    }

    /// <summary>
    /// Regra da política de despesas que originou uma despesa.
    /// </summary>
    public interface IRegraPoliticaDespesa
    {
        int Codigo { get; set; }
        int Tipo { get; set; }
        string Descricao { get; set; }
        int Item { get; set; }
        int Grupo { get; set; }
        int ItemControle { get; set; }
        double ValorMinimo { get; set; }
        double ValorMaximo { get; set; }
        CalcUtil.ComponentesCalc LimitadoA { get; set; }
        double ValorLimitadoInicial { get; set; }
        double ValorLimitadoFinal { get; set; }
        int TipoCalculo { get; set; }
        int TipoCalculoOriginal { get; set; }
        int Exibe { get; set; }
        char AlteraDespesa { get; set; }
        bool PermiteIsentar { get; set; }
        int TipoIntervaloCobranca { get; set; }
        CalcUtil.TipoIntervaloDespesa TipoIntervaloMinMax { get; set; }
        CalcUtil.TipoIntervaloDespesa TipoEdicaoVlrTela { get; set; }
        double PercentualAplicado { get; set; }
    }

    /// <summary>
    /// Plain settable implementation with no validation. For example, ValorMinimo may exceed
    /// ValorMaximo, and TipoCalculo may differ from TipoCalculoOriginal, without any check here.
    /// </summary>
    public class RegraPoliticaDespesa : IRegraPoliticaDespesa
    {
        private int codigo;

        public int Codigo
        {
            get { return codigo; }
            set { codigo = value; }
        }
        private int tipo;

        public int Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }
        private string descricao;

        public string Descricao
        {
            get { return descricao; }
            set { descricao = value; }
        }
        private int item;

        public int Item
        {
            get { return item; }
            set { item = value; }
        }
        private int grupo;

        public int Grupo
        {
            get { return grupo; }
            set { grupo = value; }
        }
        private int itemControle;

        public int ItemControle
        {
            get { return itemControle; }
            set { itemControle = value; }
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
        private CalcUtil.ComponentesCalc limitadoA;

        public CalcUtil.ComponentesCalc LimitadoA
        {
            get { return limitadoA; }
            set { limitadoA = value; }
        }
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
        private int tipoCalculo;

        public int TipoCalculo
        {
            get { return tipoCalculo; }
            set { tipoCalculo = value; }
        }
        private int tipoCalculoOriginal;

        public int TipoCalculoOriginal
        {
            get { return tipoCalculoOriginal; }
            set { tipoCalculoOriginal = value; }
        }
        private int exibe;

        public int Exibe
        {
            get { return exibe; }
            set { exibe = value; }
        }
        private char alteraDespesa;

        public char AlteraDespesa
        {
            get { return alteraDespesa; }
            set { alteraDespesa = value; }
        }
        private bool permiteIsentar;

        public bool PermiteIsentar
        {
            get { return permiteIsentar; }
            set { permiteIsentar = value; }
        }
        private int tipoIntervaloCobranca;

        public int TipoIntervaloCobranca
        {
            get { return tipoIntervaloCobranca; }
            set { tipoIntervaloCobranca = value; }
        }
        private CalcUtil.TipoIntervaloDespesa tipoIntervaloMinMax;

        public CalcUtil.TipoIntervaloDespesa TipoIntervaloMinMax
        {
            get { return tipoIntervaloMinMax; }
            set { tipoIntervaloMinMax = value; }
        }
        private CalcUtil.TipoIntervaloDespesa tipoEdicaoVlrTela;

        public CalcUtil.TipoIntervaloDespesa TipoEdicaoVlrTela
        {
            get { return tipoEdicaoVlrTela; }
            set { tipoEdicaoVlrTela = value; }
        }
        private double percentualAplicado;

        public double PercentualAplicado
        {
            get { return percentualAplicado; }
            set { percentualAplicado = value; }
        }
    }

    /// <summary>
    /// Marks each VtTipoParc entry. Calculado is the zero value, so a default-initialized array
    /// reads as all Calculado.
    /// </summary>
    public enum TipoCalcParcela
    {
        Calculado,
        Digitado
    }
}
