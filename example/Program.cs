using System;
using IXTEREN.Calculos.BLL;
using IXTEREN.Calculos.DML;
using IXTEREN.Util;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.Example
{
    /// <summary>
    /// Uma proposta de empréstimo a pessoa física: 10.000,00 a 2% ao mês em 12 parcelas mensais a
    /// partir de 01/03/2024, IOC regulamentar financiado. Mostra as parcelas, o IOC e as taxas.
    /// Lê as alíquotas do IOC do banco de IXTEREN_DB; sem linha na tabela aliquotaioc para a data,
    /// vale a faixa embutida no CalculoIOC (0,38% + 0,0082% ao dia), que dá o mesmo resultado.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Produto produto = new Produto();
            produto.Condicoes.TipoPessoa = TipoPessoa.F;

            Regra regra = new Regra();
            regra.TaxaPrazos.MetodoCalculo = TiposMetodoParaCalculo.CarenciaVariavel_TaxaFixa;
            regra.TaxaPrazos.Iof.Tipo = TipoIOC.Regulamentar2219;
            regra.TaxaPrazos.Iof.IocRegra.Financia = true;
            TaxaRegra faixa = new TaxaRegra() { TaxaTabelao = 2 };
            faixa.FaixaParcela.Add(new FaixaParcela() { Inicial = 1, Final = 48 });
            regra.TaxaPrazos.Taxas.Add(faixa);

            CondicoesFinanciamento condicoes = new CondicoesFinanciamento()
            {
                DataBase = new DateTime(2024, 3, 1),
                QuantidadeParcelas = 12,
                ValorFinanciado = 10000,
                TaxaCliente = 2,
                Carencia = 30
            };

            Simulacao s = new BoCalculoPropostaEmpr().Calcular(ValorMeta.ValorParcela, produto, regra, null, condicoes,
                new PoliticaDespesa(), new Liberacoes(), TiposCalculoTxCetAm.Base365, ClBaseClcJr.C_360);

            Console.WriteLine("Nº  Vencimento   Parcela  Principal    Juros     IOC");
            foreach (Parcela p in s.Parcelas)
                Console.WriteLine("{0,2}  {1:dd/MM/yyyy} {2,9:N2} {3,10:N2} {4,8:N2} {5,7:N2}", p.Numero, p.DataVencimento, p.ValorParcela, p.PrincipalParcela, p.JurosParcela, p.ValorIOC);
            Console.WriteLine("Valor financiado {0:N2}, IOC {1:N2}, principal {2:N2}, bruto {3:N2}, líquido {4:N2}", s.ValorFinanciado, s.ValorIOC, s.ValorPrincipal, s.ValorBruto, s.ValorLiquido);
            Console.WriteLine("Taxas % (mês / ano): cliente {0:N4} / {1:N4}, AP {2:N4} / {3:N4}, CET {4:N4} / {5:N4}", s.Taxa.Cl.Mes, s.Taxa.Cl.Ano, s.Taxa.Ap.Mes, s.Taxa.Ap.Ano, s.Taxa.Cet.Mes, s.Taxa.Cet.Ano);
        }
    }
}
