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
        DateTime[] VtDtVcto { get; }
        DateTime[] VtDtVctoIOC { get; }
        double[] VtVlrParc { get; }
        double[] VtVlrPrincParc { get; }
        TipoCalcParcela[] VtTipoParc { get; }
        ListaDespesas Despesa { get; }
        IDespesa IOC { get; }
        IDespesa TAC { get; }
        IDespesa CPMF { get; }
        IDespesa Seguro { get; }
        IDespesa Despesa3 { get; }
        IDespesa Despesa4 { get; }
        IDespesa Despesax { get; }
        IDespesa Despesay { get; }
        IDespesa Despesaz { get; }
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
        void addCalcDesp(ICalcDespesa Calc);
        void addCalcDesp(ICalcDespesaPolitica Calc);
        void Clear();
        void Calcular();
    }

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

    public class RegraPoliticaDespesa : IRegraPoliticaDespesa
    {
        public int Codigo { get; set; }
        public int Tipo { get; set; }
        public string Descricao { get; set; }
        public int Item { get; set; }
        public int Grupo { get; set; }
        public int ItemControle { get; set; }
        public double ValorMinimo { get; set; }
        public double ValorMaximo { get; set; }
        public CalcUtil.ComponentesCalc LimitadoA { get; set; }
        public double ValorLimitadoInicial { get; set; }
        public double ValorLimitadoFinal { get; set; }
        public int TipoCalculo { get; set; }
        public int TipoCalculoOriginal { get; set; }
        public int Exibe { get; set; }
        public char AlteraDespesa { get; set; }
        public bool PermiteIsentar { get; set; }
        public int TipoIntervaloCobranca { get; set; }
        public CalcUtil.TipoIntervaloDespesa TipoIntervaloMinMax { get; set; }
        public CalcUtil.TipoIntervaloDespesa TipoEdicaoVlrTela { get; set; }
        public double PercentualAplicado { get; set; }
    }

    public enum TipoCalcParcela
    {
        Calculado,
        Digitado
    }
}
