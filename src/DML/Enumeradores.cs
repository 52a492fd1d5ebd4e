/*
 * Enumerations for calculation, due-date and rule choices. None assigns explicit values, so each
 * member's number is its position counting from 0, and an unset field of these types reads as the
 * first member. Inserting or reordering members changes what stored or serialized numbers mean.
 */
namespace IXTEREN.Calculos.DML
{
    public enum ValorMeta
    {
        ValorParcela,
        ValorSolicitado,
        Taxa
    }

    public enum TiposCalculoTxCetAm
    {
        Base360,
        Base365
    }

    /// <summary>
    /// NaoDefinido is member 0, so an unassigned method reads as undefined rather than as a real
    /// method.
    /// </summary>
    public enum TiposMetodoParaCalculo
    {
        NaoDefinido,
        CarenciaVariavel_TaxaFixa,
        CarenciaFixa_TaxaFixa,
        CarenciaVariavel_TaxaVariavel,
        TaxaJurosObtidaComCarenciaVariavel,
        TaxaJurosObtidaSistExtCarenciaFixa,
        CalculoBNC
    }

    /// <summary>
    /// RegraVencimento.ConvertePeriodoVcto has no case for Variavel, so Variavel maps to the same
    /// result as Mensal.
    /// </summary>
    public enum TiposPeriodicidadeVencimento
    {
        Mensal,
        Bimestral,
        Trimestral,
        Semestral,
        Anual,
        Dias30,
        Variavel
    }

    public enum TiposCalculoParaVencimento
    {
        Normal,
        Folha,
        VencimentoDigitado
    }

    public enum TiposFechamentoFolha
    {
        Fixo,
        Variavel
    }

    public enum TipoRegraOperacao
    {
        Normal,
        Refinancimento,
        Renegociacao
    }


    public enum TipoCalculoTabFin
    {
        Price,
        Leasing,
        Rebate
    }

    public enum TiposRegraObterHistoricoFinanceiroDe { Produto, Regra }

    public enum TiposMaximoFinanciamento { Valor, Percentual }

    public enum TipoRegra { Proposta, Cartao }

    public enum TipoRegraFiltroOrigens { Todas, Selecionadas }

    public enum TipoRecebimento { Boleto, Debito }

    public enum TiposConsistenciaIdade { NaoConsiste, Consiste }

    public enum TiposAcaoDiasAtraso { Nenhuma, Bloqueia }

    public enum TiposDatabase { DiaAtual, DiasUteis }

    public enum TipoStatusRegra { Ativa, Inativa }

    public enum TiposStatusCanalWeb { Ativo, Inativo }

    public enum TipoValidaRiscoMaximo { NaoValida, Valida }

    public enum TipoCalculoRetorno { Nenhum, Percentual, Valor }

    public enum TipoCpfCnpj { Cpf, Cnpj }

    public enum TiposDespesasNaTaxaJuros { Nao, Sim }
}
