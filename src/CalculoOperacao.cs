using System;
using System.Collections.Generic;
using IXTEREN.Util;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// A operação em cálculo: datas, valores, taxas, IOC e despesas. Calcular() preenche os
    /// vencimentos, as parcelas com principal e juros, o principal, os valores bruto e líquido e
    /// as taxas CL, AP, CET e nominal.
    /// </summary>
    public class CalculoOperacao : IDadosCalc
    {
        private int qtdParc;
        private DateTime[] vtDtVcto = new DateTime[0];
        private DateTime dt1Vcto;
        private DateTime dt1VctoInformado;
        /// <summary>
        /// Parcelas informadas antes do cálculo, que o fluxo variável mantém.
        /// </summary>
        private double[] parcelasInformadas = new double[0];

        private DateTime dtBase;

        public DateTime DtBase
        {
            get { return dtBase; }
            set { dtBase = value; }
        }

        /// <summary>
        /// O primeiro vencimento informado; depois do cálculo, o calculado. Um novo cálculo parte
        /// do informado, não do calculado antes.
        /// </summary>
        public DateTime Dt1Vcto
        {
            get { return dt1Vcto; }
            set
            {
                dt1Vcto = value;
                dt1VctoInformado = value;
            }
        }

        private DateTime dtUVcto;

        public DateTime DtUVcto
        {
            get { return dtUVcto; }
            set { dtUVcto = value; }
        }

        /// <summary>
        /// Ao mudar a quantidade de parcelas, o vetor de vencimentos acompanha o novo tamanho.
        /// </summary>
        public int QtdParc
        {
            get { return qtdParc; }
            set
            {
                qtdParc = value;
                Array.Resize(ref vtDtVcto, Math.Max(value, 0));
            }
        }

        private double vlrSol;

        public double VlrSol
        {
            get { return vlrSol; }
            set { vlrSol = value; }
        }

        private double vlrParc;

        public double VlrParc
        {
            get { return vlrParc; }
            set { vlrParc = value; }
        }

        private double vlrOpcz;

        public double VlrOpcz
        {
            get { return vlrOpcz; }
            set { vlrOpcz = value; }
        }

        private double vlrBruto;

        public double VlrBruto
        {
            get { return vlrBruto; }
            set { vlrBruto = value; }
        }

        private double vlrLiq;

        public double VlrLiq
        {
            get { return vlrLiq; }
            set { vlrLiq = value; }
        }

        private double txJurosCL;

        public double TxJurosCL
        {
            get { return txJurosCL; }
            set { txJurosCL = value; }
        }

        private double txJurosAP;

        public double TxJurosAP
        {
            get { return txJurosAP; }
            set { txJurosAP = value; }
        }

        private double txJurosCET;

        public double TxJurosCET
        {
            get { return txJurosCET; }
            set { txJurosCET = value; }
        }

        private double txJurosNominal;

        public double TxJurosNominal
        {
            get { return txJurosNominal; }
            set { txJurosNominal = value; }
        }

        private ClBaseClcJr baseClcCET;

        public ClBaseClcJr BaseClcCET
        {
            get { return baseClcCET; }
            set { baseClcCET = value; }
        }

        private Juros tpJr;

        public Juros TpJr
        {
            get { return tpJr; }
            set { tpJr = value; }
        }

        private RegParamVcto paramVcto;

        public RegParamVcto ParamVcto
        {
            get { return paramVcto; }
            set { paramVcto = value; }
        }

        private Price price;

        public Price Price
        {
            get { return price; }
            set { price = value; }
        }

        private FormaDaExecucaoDoCalculo tpCalculo;

        public FormaDaExecucaoDoCalculo TpCalculo
        {
            get { return tpCalculo; }
            set { tpCalculo = value; }
        }

        public DateTime[] VtDtVcto
        {
            get { return vtDtVcto; }
            set { vtDtVcto = value ?? new DateTime[0]; }
        }

        private DateTime[] vtDtVctoIOC;

        public DateTime[] VtDtVctoIOC
        {
            get { return vtDtVctoIOC; }
            set { vtDtVctoIOC = value; }
        }

        private double[] vtVlrParc;

        public double[] VtVlrParc
        {
            get { return vtVlrParc; }
            set { vtVlrParc = value; }
        }

        private double[] vtVlrPrincParc;

        public double[] VtVlrPrincParc
        {
            get { return vtVlrPrincParc; }
            set { vtVlrPrincParc = value; }
        }

        private double[] vtVlrJurParc;

        public double[] VtVlrJurParc
        {
            get { return vtVlrJurParc; }
            set { vtVlrJurParc = value; }
        }

        private TipoCalcParcela[] vtTipoParc;

        public TipoCalcParcela[] VtTipoParc
        {
            get { return vtTipoParc; }
            set { vtTipoParc = value; }
        }

        private Liberacao[] liberacoes;

        public Liberacao[] Liberacoes
        {
            get { return liberacoes; }
            set { liberacoes = value; }
        }

        private DespesaIOC ioc;

        public DespesaIOC IOC
        {
            get { return ioc; }
            set { ioc = value; }
        }

        private ListaDespesas despesa;

        public ListaDespesas Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        private Despesa comissao;

        public Despesa Comissao
        {
            get { return comissao; }
            set { comissao = value; }
        }

        private Despesa tac;

        public Despesa TAC
        {
            get { return tac; }
            set { tac = value; }
        }

        private Despesa cpmf;

        public Despesa CPMF
        {
            get { return cpmf; }
            set { cpmf = value; }
        }

        private Despesa seguro;

        public Despesa Seguro
        {
            get { return seguro; }
            set { seguro = value; }
        }

        private Despesa despesa3;

        public Despesa Despesa3
        {
            get { return despesa3; }
            set { despesa3 = value; }
        }

        private Despesa despesa4;

        public Despesa Despesa4
        {
            get { return despesa4; }
            set { despesa4 = value; }
        }

        private Despesa despesax;

        public Despesa Despesax
        {
            get { return despesax; }
            set { despesax = value; }
        }

        private Despesa despesay;

        public Despesa Despesay
        {
            get { return despesay; }
            set { despesay = value; }
        }

        private Despesa despesaz;

        public Despesa Despesaz
        {
            get { return despesaz; }
            set { despesaz = value; }
        }

        private double vlrBaseComissaoTxDef;

        public double VlrBaseComissaoTxDef
        {
            get { return vlrBaseComissaoTxDef; }
            set { vlrBaseComissaoTxDef = value; }
        }

        private double[] valorLiberacoesComissaoTxDef;

        public double[] ValorLiberacoesComissaoTxDef
        {
            get { return valorLiberacoesComissaoTxDef; }
            set { valorLiberacoesComissaoTxDef = value; }
        }

        IDespesa IDadosCalc.IOC { get { return IOC; } }
        IDespesa IDadosCalc.TAC { get { return TAC; } }
        IDespesa IDadosCalc.CPMF { get { return CPMF; } }
        IDespesa IDadosCalc.Seguro { get { return Seguro; } }
        IDespesa IDadosCalc.Despesa3 { get { return Despesa3; } }
        IDespesa IDadosCalc.Despesa4 { get { return Despesa4; } }
        IDespesa IDadosCalc.Despesax { get { return Despesax; } }
        IDespesa IDadosCalc.Despesay { get { return Despesay; } }
        IDespesa IDadosCalc.Despesaz { get { return Despesaz; } }

        public CalculoOperacao()
        {
            TpJr = new Juros() { BaseClc = ClBaseClcJr.C_360, FmJuros = ClFmJuros.C_PorDentro, TpPer = ClPerJr.C_JrMensal, TpSC = TpJrSC.Simples };
            ParamVcto = new RegParamVcto();
            Price = new Price();
            TpCalculo = new FormaDaExecucaoDoCalculo();
            VtDtVctoIOC = new DateTime[0];
            VtVlrParc = new double[0];
            VtVlrPrincParc = new double[0];
            VtVlrJurParc = new double[0];
            VtTipoParc = new TipoCalcParcela[0];
            Liberacoes = new Liberacao[0];
            BaseClcCET = ClBaseClcJr.C_365;
            IOC = new DespesaIOC(this);
            Despesa = new ListaDespesas();
            Comissao = new Despesa(this, Debita.Nao, Financia.Nao);
            TAC = new Despesa(this, Debita.Nao, Financia.Nao);
            CPMF = new Despesa(this, Debita.Nao, Financia.Nao);
            Seguro = new Despesa(this, Debita.Nao, Financia.Nao);
            Despesa3 = new Despesa(this, Debita.Nao, Financia.Nao);
            Despesa4 = new Despesa(this, Debita.Nao, Financia.Nao);
            Despesax = new Despesa(this, Debita.Nao, Financia.Nao);
            Despesay = new Despesa(this, Debita.Nao, Financia.Nao);
            Despesaz = new Despesa(this, Debita.Nao, Financia.Nao);
        }

        /// <summary>
        /// Todas as despesas da operação (as avulsas, as da política e as comissões), sem o IOC.
        /// </summary>
        private List<IDespesa> TodasDespesas()
        {
            List<IDespesa> lista = new List<IDespesa>() { TAC, CPMF, Seguro, Despesa3, Despesa4, Despesax, Despesay, Despesaz, Comissao };
            lista.AddRange(Despesa);
            return lista;
        }

        /// <summary>
        /// Valores calculados do IOC e de cada despesa.
        /// </summary>
        private List<double> ValoresDespesas()
        {
            List<double> valores = new List<double>() { IOC.ValorCalculado };
            foreach (IDespesa despesa in TodasDespesas())
                valores.Add(despesa.ValorCalculado);
            return valores;
        }

        /// <summary>
        /// Soma do que é financiado. Uma despesa isenta fica no resultado, mas não soma.
        /// </summary>
        private double SomarFinanciado(bool pComIoc)
        {
            double soma = 0;
            foreach (IDespesa despesa in TodasDespesas())
                if (despesa.Financiar != Financia.Nao && !despesa.Isentar)
                    soma += despesa.ValorCalculado;
            if (pComIoc && IOC.Financiar != Financia.Nao)
                soma += IOC.ValorCalculado;
            return soma;
        }

        private double SomarDebitadoNaoFinanciado()
        {
            double soma = 0;
            foreach (IDespesa despesa in TodasDespesas())
                if (despesa.Financiar == Financia.Nao && despesa.Debitar == Debita.Sim && !despesa.Isentar)
                    soma += despesa.ValorCalculado;
            if (IOC.Financiar == Financia.Nao && IOC.Debitar == Debita.Sim)
                soma += IOC.ValorCalculado;
            return soma;
        }

        private double DiasPeriodo
        {
            get { return CalcUtil.GetPeriodDays(TpJr.BaseClc, ClPerJr.C_JrMensal); }
        }

        /// <summary>
        /// Valor presente das parcelas à taxa mensal informada, nos vencimentos reais.
        /// </summary>
        private double ValorPresente(double pTaxa)
        {
            return CalculoIRR.Calc_IrrC(0, DtBase, VtVlrParc, VtDtVcto, pTaxa, DiasPeriodo, CalculoIRR.DayCountBasis.CalendarDays, ParamVcto.CodPrc);
        }

        /// <summary>
        /// Taxa mensal que iguala o valor às parcelas, na base de dias pBase.
        /// </summary>
        private double Taxa(double pValor, ClBaseClcJr pBase)
        {
            if (pValor <= 0 || QtdParc == 0)
                return 0;
            return CalculoIRR.Calc_IrrC(pValor, DtBase, VtVlrParc, VtDtVcto, 0, CalcUtil.GetPeriodDays(pBase, ClPerJr.C_JrMensal), CalculoIRR.DayCountBasis.CalendarDays, ParamVcto.CodPrc);
        }

        private void CalcularVencimentos()
        {
            if (ParamVcto.TpVctos != RegParamVcto.ClVcto.C_VctoVari || VtDtVcto.Length != QtdParc || (QtdParc > 0 && VtDtVcto[0] == DateTime.MinValue))
            {
                DateTime primeiro = dt1VctoInformado;
                DateTime[] vencimentos = new DateTime[QtdParc];
                if (ParamVcto.TpVctos == RegParamVcto.ClVcto.C_VctoVari)
                    Array.Copy(VtDtVcto, vencimentos, Math.Min(QtdParc, VtDtVcto.Length));
                Datas.Dt_ClcVctos(DtBase, ParamVcto, QtdParc, ref primeiro, ref vencimentos);
                VtDtVcto = vencimentos;
            }
            if (QtdParc > 0)
            {
                dt1Vcto = VtDtVcto[0];
                DtUVcto = VtDtVcto[QtdParc - 1];
            }
        }

        /// <summary>
        /// Parcelas calculadas a partir do principal (ou do liberado), conforme TpClcParc.
        /// </summary>
        private void CalcularParcelas()
        {
            double valor = TpCalculo.TpVlrPr == ClTpValor.C_Liberado ? VlrSol : VlrOpcz;
            switch (TpCalculo.TpClcParc)
            {
                case ClParcela.FatorPricePreDef:
                case ClParcela.FatorPriceCadaParcela:
                    VlrParc = Matemati.L_Round(valor * Price.price, 2);
                    PreencherParcelas(VlrParc);
                    break;
                case ClParcela.FluxoVarSEmb:
                case ClParcela.FluxoVarCEmb:
                case ClParcela.FluxoVarSEmb3030:
                case ClParcela.FluxoVarCAdiVRG:
                    // O fluxo variável calcula as parcelas à taxa TxJurosAP (a 3030, à TxJurosCL):
                    // a taxa do cliente, sobre o principal.
                    TxJurosAP = TxJurosCL;
                    VtVlrParc = (double[])parcelasInformadas.Clone();
                    double[] fluxo = CalculoIRR.Calc_FluxoVar(TpCalculo, this, CalculoIRR.DayCountBasis.CalendarDays, ParamVcto.CodPrc);
                    for (int i = 0; i < QtdParc; i++)
                        fluxo[i] = Matemati.L_Round(fluxo[i], 2);
                    VtVlrParc = fluxo;
                    VlrParc = QtdParc > 0 ? VtVlrParc[QtdParc - 1] : 0;
                    break;
                default:
                    double[] zeros = new double[QtdParc];
                    VlrParc = QtdParc == 0 ? 0 : Matemati.L_Round(CalculoIRR.Calc_IrrC(valor, DtBase, zeros, VtDtVcto, TxJurosCL, DiasPeriodo, CalculoIRR.DayCountBasis.CalendarDays, ParamVcto.CodPrc), 2);
                    PreencherParcelas(VlrParc);
                    break;
            }
        }

        private void PreencherParcelas(double pValor)
        {
            VtVlrParc = new double[QtdParc];
            for (int i = 0; i < QtdParc; i++)
                VtVlrParc[i] = pValor;
        }

        /// <summary>
        /// Principal e juros de cada parcela, pela taxa do cliente.
        /// </summary>
        private void CalcularPrincipalJuros()
        {
            double[] principais;
            double taxa = Matemati.L_Fin(TxJurosCL, Matemati.TpRetFin.Ano, TpJr.TpSC, Matemati.TpRetFin.Ano, CalcUtil.GetPeriodDays(TpJr.BaseClc, TpJr.TpPer) / DiasPeriodo);
            CalcUtil.L_PrinsParc(TpCalculo.PrincParc, TpCalculo.TpClcParc, VlrOpcz, QtdParc, DtBase, VtVlrParc, TpJr, taxa, VtDtVcto, out principais, TpJr.BaseClc);
            VtVlrPrincParc = principais;
            VtVlrJurParc = new double[QtdParc];
            for (int i = 0; i < QtdParc; i++)
                VtVlrJurParc[i] = Matemati.L_Round(VtVlrParc[i] - VtVlrPrincParc[i], 2);
        }

        private void CalcularDespesas()
        {
            foreach (IDespesa despesa in TodasDespesas())
                despesa.Calcular();
        }

        /// <summary>
        /// Calcula a operação. Com parcela informada e liberado a apurar (meta valor solicitado),
        /// o principal é a parcela dividida pelo fator price (C_FatorPricePreDefOpCzMenosIoc) ou
        /// o valor presente das parcelas à taxa do cliente, e o liberado é o principal menos o IOC
        /// e as despesas financiados; com C_FatorPricePreDefOpCz o fator price se aplica ao
        /// liberado, que é a parcela dividida pelo fator. Com parcela informada e liberado próprio
        /// (meta taxa), a taxa do cliente é a TIR do principal. Nos demais casos a parcela é
        /// calculada sobre o principal. O IOC depende do principal, que inclui o IOC financiado,
        /// e despesas dependem do líquido e umas das outras, por isso o cálculo se repete até o
        /// liberado e as despesas ficarem estáveis.
        /// </summary>
        public void Calcular()
        {
            CalcularVencimentos();
            if (VtTipoParc.Length != QtdParc)
            {
                TipoCalcParcela[] tipos = VtTipoParc;
                Array.Resize(ref tipos, QtdParc);
                VtTipoParc = tipos;
            }

            bool parcelaInformada = TpCalculo.TpClcParc == ClParcela.ProprioVlrPar || TpCalculo.TpClcParc == ClParcela.ProprioVtParc;
            bool liberadoDaParcela = parcelaInformada && (TpCalculo.TpClcLib != ClLiberado.C_ProprioLiberado || TpCalculo.TpClcOpCz == ClPrincipal.C_IRRBase360);
            bool principalDoPrice = liberadoDaParcela && TpCalculo.TpClcOpCz != ClPrincipal.C_IRRBase360 && TpCalculo.TpClcLib == ClLiberado.C_FatorPricePreDefOpCzMenosIoc;
            bool liberadoDoPrice = liberadoDaParcela && TpCalculo.TpClcOpCz != ClPrincipal.C_IRRBase360 && TpCalculo.TpClcLib == ClLiberado.C_FatorPricePreDefOpCz;
            if (TpCalculo.TpClcParc == ClParcela.ProprioVlrPar)
                PreencherParcelas(VlrParc);
            else if (VtVlrParc.Length != QtdParc)
            {
                double[] parcelas = VtVlrParc;
                Array.Resize(ref parcelas, QtdParc);
                VtVlrParc = parcelas;
            }
            parcelasInformadas = (double[])VtVlrParc.Clone();

            IOC.AtribuirValorIOC(IOC.TpIoc == ClIoc.IocValorFixo ? IOC.ValorFixoIOC : 0);
            double liberadoAnterior = double.NaN;
            List<double> despesasAnteriores = new List<double>();
            for (int passo = 0; passo < 100; passo++)
            {
                if (liberadoDoPrice)
                    VlrSol = Matemati.L_Round(VlrParc / Price.price, 2);
                if (principalDoPrice)
                    VlrOpcz = Matemati.L_Round(VlrParc / Price.price, 2);
                else if (liberadoDaParcela && !liberadoDoPrice)
                    VlrOpcz = Matemati.L_Round(ValorPresente(TxJurosCL), 2);
                else
                    VlrOpcz = Matemati.L_Round(VlrSol + SomarFinanciado(true), 2);

                if (!parcelaInformada)
                    CalcularParcelas();
                // Com C_ClcIRR a taxa do cliente é a TIR do principal contra as parcelas, salvo
                // quando a própria parcela vem da taxa (TxFixa_ClcIRR) ou o principal é o valor
                // presente das parcelas à taxa.
                if (TpCalculo.TpClcTaxa == ClTaxa.C_ClcIRR && TpCalculo.TpClcParc != ClParcela.TxFixa_ClcIRR && (!liberadoDaParcela || principalDoPrice || liberadoDoPrice))
                    TxJurosCL = Taxa(VlrOpcz, TpJr.BaseClc);

                VlrBruto = 0;
                foreach (double parcela in VtVlrParc)
                    VlrBruto += parcela;
                VlrBruto = Matemati.L_Round(VlrBruto, 2);

                CalcularPrincipalJuros();
                IOC.Calcular();
                CalcularDespesas();

                if (liberadoDaParcela && !liberadoDoPrice)
                    VlrSol = Matemati.L_Round(VlrOpcz - SomarFinanciado(true), 2);
                // O líquido é a base de despesas como a CPMF no passo seguinte.
                VlrLiq = Matemati.L_Round(VlrSol - SomarDebitadoNaoFinanciado(), 2);

                // Para quando o liberado e cada despesa, o IOC inclusive, ficam estáveis: o
                // principal e o líquido vêm deles.
                List<double> despesas = ValoresDespesas();
                bool estavel = VlrSol == liberadoAnterior;
                for (int i = 0; estavel && i < despesas.Count; i++)
                    estavel = despesas[i] == despesasAnteriores[i];
                if (estavel)
                    break;
                liberadoAnterior = VlrSol;
                despesasAnteriores = despesas;
            }

            TxJurosAP = Taxa(VlrOpcz, TpJr.BaseClc);
            TxJurosCET = Taxa(VlrLiq, BaseClcCET);
            TxJurosNominal = TxJurosCL;
        }
    }

    /// <summary>
    /// Despesas da política cobradas na operação.
    /// </summary>
    public class ListaDespesas : List<IDespesa>
    {
        public double ValorTotalDespesa
        {
            get
            {
                double soma = 0;
                foreach (IDespesa despesa in this)
                    soma += despesa.ValorCalculado;
                return soma;
            }
        }
    }

    /// <summary>
    /// O IOC da operação: uma despesa cujo elemento 0 é o CalculoIOC.
    /// </summary>
    public class DespesaIOC : Despesa
    {
        private CalculoIOC Calculo
        {
            get { return (CalculoIOC)this[0]; }
        }

        public ClIoc TpIoc
        {
            get { return Calculo.TpIoc; }
            set { Calculo.TpIoc = value; }
        }

        public CalculoIOC.ClFJ TpFJ
        {
            get { return Calculo.TpFJ; }
            set { Calculo.TpFJ = value; }
        }

        public ParamIoc ParamIoc
        {
            get { return Calculo.ParamIoc; }
            set { Calculo.ParamIoc = value; }
        }

        public double PrIsentoIoc
        {
            get { return Calculo.PrIsentoIoc; }
            set { Calculo.PrIsentoIoc = value; }
        }

        public double PrIsentoIocAdic
        {
            get { return Calculo.PrIsentoIocAdic; }
            set { Calculo.PrIsentoIocAdic = value; }
        }

        public DateTime DtBaseOrig
        {
            get { return Calculo.DtBaseOrig; }
            set { Calculo.DtBaseOrig = value; }
        }

        /// <summary>
        /// Uma cópia: quem a guarda não a vê zerada pelo cálculo seguinte.
        /// </summary>
        public double[] VtIoc
        {
            get { return (double[])Calculo.VtIoc.Clone(); }
        }

        /// <summary>
        /// Valor do IOC fixo, cobrado quando TpIoc é IocValorFixo.
        /// </summary>
        private double valorFixoIOC;

        public double ValorFixoIOC
        {
            get { return valorFixoIOC; }
            private set { valorFixoIOC = value; }
        }

        /// <summary>
        /// O porte da empresa é Normal, como na alíquota que a parametrização do IOC consulta: sem
        /// isso o CalculoIOC toma o primeiro do enum (micro e pequena empresa) e dá a alíquota
        /// reduzida a toda pessoa jurídica com operação até o limite da reduzida.
        /// </summary>
        public DespesaIOC(IDadosCalc pCalc) : base(pCalc, Debita.Nao, Financia.Nao)
        {
            this.addCalcDesp(new CalculoIOC(ClIoc.Ioc2219) { PorteEmpresa = CalculoIOC.PmEmpr.Normal });
        }

        public void AtribuirValorIOC(double pValor)
        {
            if (TpIoc == ClIoc.IocValorFixo)
                ValorFixoIOC = pValor;
            Calculo.AtribuirValorIOC(pValor);
        }
    }

    /// <summary>
    /// Fator price (parcela por unidade financiada).
    /// </summary>
    public class Price
    {
        public double price;
    }

    /// <summary>
    /// Forma de execução do cálculo: a ordem das partes e o método de cada uma.
    /// </summary>
    public class FormaDaExecucaoDoCalculo
    {
        /// <summary>
        /// Ordem das partes do cálculo, uma letra por parte.
        /// </summary>
        public string OrdemClc = "TOPRJILB";
        public ClPrincipal TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
        public ClTaxa TpClcTaxa = ClTaxa.C_PropriaTx;
        public ClVlrMeta TpMeta = ClVlrMeta.C_MtPrincipalOP;
        public ClPrincParc PrincParc = ClPrincParc.Amortizacao;
        public ClLiberado TpClcLib = ClLiberado.C_ProprioLiberado;
        public ClParcela TpClcParc = ClParcela.TxFixa_ClcIRR;
        public ClTpValor TpVlrPr = ClTpValor.C_PrincipalOp;
    }

    /// <summary>
    /// Uma liberação da operação.
    /// </summary>
    public struct Liberacao
    {
        public string CodMov;
        public double VlrLib;
        public double VlrLibLiq;
        public string TpBene;
    }

    public enum TipoLiberacaoRefinReneg
    {
        Compra,
        Refinanciamento
    }

    public enum TTpFiltCms
    {
        SemFiltro,
        Plano,
        Valor,
        Taxa
    }

    public enum TTpBaseClcCms
    {
        C_BVlrLib,
        C_BVlrLibNovo,
        C_BVlrLibNovoAjustado,
        C_BHistFin,
        C_BHistFinNovo
    }

    /// <summary>
    /// Cálculo de uma comissão: os dados da regra da comissão e o valor apurado.
    /// </summary>
    public class TpDspCms : ICalcDespesaPolitica
    {
        private IDespesa despesa;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        private IRegraPoliticaDespesa regraPoliticaDespesa;

        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }

        private RegDespCms regDesp;

        public RegDespCms RegDesp
        {
            get { return regDesp; }
            set { regDesp = value; }
        }

        private bool calculado;

        public bool Calculado
        {
            get { return calculado; }
            private set { calculado = value; }
        }

        private double vlrBase;

        public double VlrBase
        {
            get { return vlrBase; }
            private set { vlrBase = value; }
        }

        private double valorCalculado;

        public double ValorCalculado
        {
            get { return valorCalculado; }
            private set { valorCalculado = value; }
        }

        public TpDspCms(RegDespCms pRegDesp, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            RegDesp = pRegDesp;
            RegraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        /// <summary>
        /// Percentual VlrPrc sobre o valor solicitado (ou sobre a base da taxa default).
        /// </summary>
        public void Calcular()
        {
            VlrBase = Despesa.DadosCalc.VlrBaseComissaoTxDef > 0 ? Despesa.DadosCalc.VlrBaseComissaoTxDef : Despesa.DadosCalc.VlrSol;
            ValorCalculado = Matemati.L_TaxaSobreValor(VlrBase, RegDesp.VlrPrc, Despesa.Financiar);
            Calculado = true;
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            ValorCalculado = valorDespesa;
        }
    }

    /// <summary>
    /// Regra de uma comissão.
    /// </summary>
    public class RegDespCms
    {
        public bool TipoPercVlrLibConfTxMax;
        public FaixaCms[] Faixa = new FaixaCms[0];
        public double VlrPrc;
        public TTpBaseClcCms TpBaseClc;
        public string SiglaTpClcCms;
        public string CodigoBackOffice;
        public string CodCms;
        public string CodCom;
        public int CtrlCms;
        public int ItemCms;
    }

    public struct FaixaCms
    {
        public double FxIni;
        public double FxFim;
    }
}
