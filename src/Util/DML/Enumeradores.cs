/*
 * Declares the enumerations shared by the calculation code. Each member is numbered by its
 * position from zero, except TipoPessoa's aliases. A cast to int yields that position, so
 * reordering or inserting members changes the number of every member after them, the federation
 * units in TipoUF included.
 */
namespace IXTEREN.Util.DML
{
    public enum TipoIOC
    {
        Nenhum,
        Isento,
        SaldoDevedor,
        Regulamentar2219,
        PeriodosRegulamentar2219,
        SaldoDevedorOpcaoPrice,
        SaldoDevedorIncluindoJurosCarencia,
        ValorFixo,
        IocMeuCashCard
    }

    /// <summary>
    /// F e FISICA, J e JURIDICA são o mesmo tipo.
    /// </summary>
    public enum TipoPessoa
    {
        NaoDefinido,
        F,
        J,
        /// <summary>
        /// FISICA and JURIDICA reuse the numbers 1 and 2 of F and J. So F == FISICA is true, and
        /// casting 1 gives the same value under either name.
        /// </summary>
        FISICA = F,
        JURIDICA = J
    }

    public enum TipoSimplesComposto
    {
        Nenhum,
        Simples,
        Composto
    }

    public enum TiposMoraProduto
    {
        Isento,
        TaxaJurosContratual,
        TaxaInformada,
        TaxaApropriacao_Mais_TaxaInformada,
        TaxaContrato_Mais_TaxaInformada
    }

    public enum TipoParcela
    {
        Calculada,
        Digitada
    }

    public enum TiposTAC
    {
        NaoDefinido,
        ValorInformado_tpPessoaDif,
        Percentual_tpPessoaDif,
        Percentual_Financiamento,
        FaixaDeValor_tpPessoaDif_Fixo,
        FaixaDeValor_tpPessoaDif_ValorPercentual
    }

    /// <summary>
    /// This is a separate type from TiposTAC. C# names are case-sensitive, so both declarations
    /// exist side by side with their own members.
    /// </summary>
    public enum TiposTac
    {
        Valor,
        Percentual,
        Digitado
    }

    public enum TiposValorPercentual
    {
        Valor,
        Porcentagem
    }

    public enum TipoFluxoLeasing
    {
        Fixo,
        Variavel
    }

    public enum TiposRegraCalculo
    {
        Price,
        Tir
    }

    public enum TipoBeneficiario
    {
        Cliente,
        Terceiro,
        Outros
    }

    public enum TipoDeOperacaoProposta
    {
        OpNormal,
        OpCICad,
        OpTACRefin,
        OpTCCad,
        OpTCRefin,
        OpTCReneg
    }

    /// <summary>
    /// Unidades da federação.
    /// </summary>
    public enum TipoUF
    {
        AC, AL, AP, AM, BA, CE, DF, ES, GO, MA, MT, MS, MG, PA, PB, PR, PE, PI, RJ, RN, RS, RO, RR, SC, SP, SE, TO
    }
}
