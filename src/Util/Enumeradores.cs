namespace IXTEREN.Util
{
    /// <summary>
    /// Sim e SIM são o mesmo membro; Integral financia o valor inteiro.
    /// </summary>
    public enum Financia
    {
        Nao,
        Sim,
        Integral,
        SIM = Sim
    }

    public enum Debita
    {
        Nao,
        Sim
    }

    /// <summary>
    /// Forma de capitalização: só T_SIMPLES é linear (1 + r·n). Simples e C_Simples são
    /// T_COMPOSTO; Composto e C_Composto são T_SIMPLES.
    /// </summary>
    public enum TpJrSC
    {
        T_COMPOSTO,
        T_SIMPLES,
        Simples = T_COMPOSTO,
        C_Simples = T_COMPOSTO,
        Composto = T_SIMPLES,
        C_Composto = T_SIMPLES
    }

    public enum ClBaseClcJr
    {
        C_360,
        C_365,
        C_252
    }

    public enum ClFmJuros
    {
        C_PorDentro,
        C_PorFora
    }

    public enum ClPerJr
    {
        C_JrMensal,
        C_JrAnual
    }

    public enum ClIoc
    {
        IocIsento,
        Ioc2219,
        Ioc2219SaldoDevedor,
        Ioc2219PeriodosRegul,
        Ioc2219SaldoDevedorOpPrice,
        Ioc2219SaldoDevedorIncluindoJurosCarencia,
        Ioc6655,
        IocValorFixo,
        IocMeuCashCard
    }

    public enum ClSis
    {
        SisCDC,
        SisLeasing
    }

    /// <summary>
    /// Forma de separar o principal de cada parcela.
    /// </summary>
    /// <remarks>
    /// ProprioVtParc é PrincOperLimit (cada parcela descontada até a data base) e Amortizacao é
    /// SaldoDevedor (parcela menos os juros do saldo devedor).
    /// </remarks>
    public enum ClPrincParc
    {
        PrincOperLimit,
        SaldoDevedor,
        SldDevInclJrCar,
        VRG_Jr_Igual,
        ProprioVtParc = PrincOperLimit,
        Amortizacao = SaldoDevedor
    }

    /// <summary>
    /// Forma de cálculo das parcelas.
    /// </summary>
    public enum ClParcela
    {
        FatorPricePreDef,
        FatorPriceCadaParcela,
        TxFixa_ClcIRR,
        ProprioVlrPar,
        ProprioVtParc,
        FluxoVarSEmb,
        FluxoVarCEmb,
        FluxoVarSEmb3030,
        FluxoVarCAdiVRG,
        ParcelaVRGFinal,
        PrincipalFinal,
        PrincipalFinalVariavel
    }

    /// <summary>
    /// Forma de cálculo do principal da operação.
    /// </summary>
    public enum ClPrincipal
    {
        C_LiberadoMaisDespesasEmbutir,
        C_LiberadoCarenciadoMaisDespesasEmbutir,
        C_IRRBase360
    }

    /// <summary>
    /// Forma de cálculo do valor liberado.
    /// </summary>
    public enum ClLiberado
    {
        C_ProprioLiberado,
        C_PrincipalMenosDespesaEmbutir,
        C_FatorPricePreDefOpCz,
        C_FatorPricePreDefOpCzMenosIoc
    }

    /// <summary>
    /// Forma de obter a taxa de juros.
    /// </summary>
    public enum ClTaxa
    {
        C_PropriaTx,
        C_ClcIRR
    }

    /// <summary>
    /// Valor sobre o qual o fator price é aplicado.
    /// </summary>
    public enum ClTpValor
    {
        C_PrincipalOp,
        C_Liberado
    }

    public enum ClVlrMeta
    {
        C_MtPrincipalOP,
        C_MtParcela
    }

    public enum TipoCalculo
    {
        TIPO_CALCULO_CALCPRICE,
        TIPO_CALCULO_CALCPRICE_30,
        TIPO_CALCULO_CALCPRICE_MUTL,
        TIPO_CALCULO_IRR,
        TIPO_CALCULO_FLUXOVARIAVEL
    }
}
