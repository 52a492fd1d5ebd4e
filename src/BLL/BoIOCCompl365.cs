/*
 * Reconciles the IOC of a renegotiation with the IOC it would carry at a 365-day term. Callers
 * first load the original operations and their installments through Adicionar or
 * AtribuirOperacoes. CalcularIOCComplementar then prices each operation's installments due in 1 to
 * 364 days twice through BoCalculoProposta: once at their real due dates and once with every date
 * moved to the operation's base date plus 365 days. It stores the difference on the operation.
 * CalcularIOCPrincipalTotal runs a CalculoOperacao on the principal left outside the renegotiated
 * installments and keeps its IOC and schedule in fields. ObterValorIOC and
 * ObterResultadoIocComplCalculo read those fields back.
 */
using System;
using System.Collections.Generic;
using IXTEREN.Util;
using IXTEREN.Util.DML;

namespace IXTEREN.Calculos.BLL
{
    public class BoIOCCompl365
    {
        /// <summary>
        /// Snapshot of the last CalcularIOCPrincipalTotal run. These fields hold their defaults
        /// until that method runs, and ObterResultadoIocComplCalculo rebuilds its installment list
        /// from them.
        /// </summary>
        private double[] vtParcCalc;
        private double[] vtPrincParcCalc;
        private double[] vtJurosParcCalc;
        private double[] vtIocParcCalc;
        private DateTime[] vtDtVctoCalc;
        private DateTime databaseCalc;
        private ClBaseClcJr baseCalculoJuros;
        private int qtdParcCalc;
        private double txJurosCLCalc;
        private double txJurosAPCalc;
        private double vlrParcCalc;
        private double vlrSolCalc;
        private double vlrPrincParcRenegCalc;
        private double vlrPrincTotal;
        private double vlrOpczCalc;
        /// <summary>
        /// Null until Adicionar or AtribuirOperacoes runs. CalcularIOCPrincipalTotal and
        /// ObterValorIOC call into it without a null check.
        /// </summary>
        private Calculos.DML.OperacoesOriginaisRenegociacao operacoes;
        /// <summary>
        /// Used both as the rate for the two IOC runs in CalcularIOCComplementar and as TxJurosCL
        /// in CalcularIOCPrincipalTotal.
        /// </summary>
        private double taxaJuros;
        private IXTEREN.Util.DML.TipoIOC tipoIOC;
        private IXTEREN.Util.DML.TipoPessoa tipoPessoa;
        /// <summary>
        /// Zero until CalcularIOCPrincipalTotal runs, so ObterValorIOC then returns only the
        /// complementary part.
        /// </summary>
        private double valorIocPrincipalTotal;
        /// <summary>
        /// Keyed by operation number, then by installment number. CalcularIOCComplementar replaces
        /// these four dictionaries on each run.
        /// </summary>
        private Dictionary<string, Dictionary<int, int>> prazos;
        private Dictionary<string, Dictionary<int, double>> valoresIocPrazo;
        private Dictionary<string, Dictionary<int, double>> valoresIoc365;
        private Dictionary<string, Dictionary<int, double>> valoresPrincipais;

        public double TaxaJuros
        {
            get { return taxaJuros; }
            set { taxaJuros = value; }
        }

        public IXTEREN.Util.DML.TipoIOC TipoIOC
        {
            get { return tipoIOC; }
            set { tipoIOC = value; }
        }

        public IXTEREN.Util.DML.TipoPessoa TipoPessoa
        {
            get { return tipoPessoa; }
            set { tipoPessoa = value; }
        }

        /// <summary>
        /// Creates an empty dictionary on first read, so callers get an empty map instead of null.
        /// A reference taken before CalcularIOCComplementar still points to the old dictionary
        /// after the run.
        /// </summary>
        public Dictionary<string, Dictionary<int, int>> Prazos
        {
            get 
            {
                if (prazos == null)
                {
                    prazos = new Dictionary<string, Dictionary<int, int>>();
                }
                return prazos;
            }
        }

        public Dictionary<string, Dictionary<int, double>> ValoresIocPrazo
        {
            get
            {
                if (valoresIocPrazo == null)
                {
                    valoresIocPrazo = new Dictionary<string, Dictionary<int, double>>();
                }
                return valoresIocPrazo;
            }
        }

        public Dictionary<string, Dictionary<int, double>> ValoresIoc365
        {
            get
            {
                if (valoresIoc365 == null)
                {
                    valoresIoc365 = new Dictionary<string, Dictionary<int, double>>();
                }
                return valoresIoc365;
            }
        }

        public Dictionary<string, Dictionary<int, double>> ValoresPrincipais
        {
            get
            {
                if (valoresPrincipais == null)
                {
                    valoresPrincipais = new Dictionary<string, Dictionary<int, double>>();
                }
                return valoresPrincipais;
            }
        }

        /// <summary>
        /// Upserts one installment. An unknown operation number creates the operation with this
        /// single installment. For a known operation, the installment with the same number is
        /// overwritten, or a new one is appended.
        /// </summary>
        public void Adicionar(string pNumeroOperacao, DateTime pDatabase, int pNumeroParcela, DateTime pDataVencimento, double pValorParcela, double pValorPrincipal)
        {
            if (operacoes == null) operacoes = new IXTEREN.Calculos.DML.OperacoesOriginaisRenegociacao();

            int indexOperacao = operacoes.Localizar(pNumeroOperacao);

            if(indexOperacao > -1)
            {
                int indexParcela = operacoes[indexOperacao].Parcelas.Localizar(pNumeroParcela);
                // Every call replaces the operation's base date, so the base date passed last
                // applies to all of its installments.
                operacoes[indexOperacao].Database = pDatabase;

                IXTEREN.Calculos.DML.ParcelaOriginalRenegociacao nTmpParcela = 
                    indexParcela > -1 ? operacoes[indexOperacao].Parcelas[indexParcela] : new Calculos.DML.ParcelaOriginalRenegociacao();

                nTmpParcela.NumeroParcela = pNumeroParcela;
                nTmpParcela.DataVencimento = pDataVencimento;
                nTmpParcela.ValorParcela = pValorParcela;
                nTmpParcela.ValorPrincipal = pValorPrincipal;

                if (indexParcela > -1)
                {
                    operacoes[indexOperacao].Parcelas[indexParcela] = nTmpParcela;
                }
                else
                {
                    operacoes[indexOperacao].Parcelas.Add(nTmpParcela);
                }

                return;
            }
            
            IXTEREN.Calculos.DML.OperacaoOriginalRenegociacao nTmpOperacao = new Calculos.DML.OperacaoOriginalRenegociacao();
            IXTEREN.Calculos.DML.ParcelaOriginalRenegociacao nTmpNovaParcela = new Calculos.DML.ParcelaOriginalRenegociacao();
            
            nTmpOperacao.NumeroOperacao = pNumeroOperacao;
            nTmpOperacao.Database = pDatabase;

            nTmpNovaParcela.NumeroParcela = pNumeroParcela;
            nTmpNovaParcela.DataVencimento = pDataVencimento;
            nTmpNovaParcela.ValorParcela = pValorParcela;
            nTmpNovaParcela.ValorPrincipal = pValorPrincipal;

            nTmpOperacao.Parcelas.Add(nTmpNovaParcela);
   
            operacoes.Add(nTmpOperacao);
        }

        /// <summary>
        /// Returns the whole-day term in pPrazo whether or not it qualifies. Only terms from 1 to
        /// 364 days count, so an installment due on the base date, in the past or 365 or more days
        /// ahead is left out.
        /// </summary>
        private bool ValidarPrazoIocCompl365(DateTime pDatabase, DateTime pDataVencimento, out int pPrazo)
        {
            TimeSpan nTmpDias = pDataVencimento - pDatabase;

            pPrazo = nTmpDias.Days;

            // For example, a due date 200 days after the base gives pPrazo 200 and true, while 365
            // days gives false.
            return nTmpDias.Days < 365 && nTmpDias.Days > 0;
        }

        public void CalcularIOCComplementar()
        {
            // Returning here keeps the dictionaries from any earlier run, because the reset below
            // is skipped.
            if (operacoes == null || operacoes.Count == 0) return;
            
            BoCalculoProposta nTmpBoCalcProposta = new BoCalculoProposta();
            Calculos.DML.Contratos nTmpContratos;
            Calculos.DML.Parcelas nTmpParcelas;
            Calculos.DML.Parcela nTmpParcela;

            double nTmpValorIocTotalPrazo;
            double nTmpValorPrincipalTotal;
            double nTmpValorIocTotal365;

            // Each run discards the previous results, so the dictionaries reflect only the current
            // operation list.
            prazos = new Dictionary<string, Dictionary<int, int>>();
            valoresIocPrazo = new Dictionary<string, Dictionary<int, double>>();
            valoresIoc365 = new Dictionary<string, Dictionary<int, double>>();
            valoresPrincipais = new Dictionary<string, Dictionary<int, double>>();

            for(int i = 0;i < operacoes.Count;i++)
            {
                Dictionary<int, double> nTmpIocsCalculados;
                Dictionary<int, double> nTmpIocCalculados365;
                int nTmpPrazo;

                nTmpValorPrincipalTotal = 0;
                nTmpValorIocTotalPrazo = 0;
                nTmpValorIocTotal365 = 0;

                // Holds only the qualifying installments of this operation; this list and their
                // summed principal are what the IOC is computed on.
                nTmpParcelas = new Calculos.DML.Parcelas();

                for(int j = 0;j < operacoes[i].Parcelas.Count;j++)
                {
                    nTmpParcela = new Calculos.DML.Parcela();

                    if (ValidarPrazoIocCompl365(operacoes[i].Database, operacoes[i].Parcelas[j].DataVencimento, out nTmpPrazo))
                    {
                        nTmpParcela.Numero = operacoes[i].Parcelas[j].NumeroParcela;
                        nTmpParcela.PrincipalParcela = operacoes[i].Parcelas[j].ValorPrincipal;
                        nTmpParcela.ValorParcela = operacoes[i].Parcelas[j].ValorParcela;
                        nTmpParcela.DataVencimento = operacoes[i].Parcelas[j].DataVencimento;

                        nTmpValorPrincipalTotal += operacoes[i].Parcelas[j].ValorPrincipal;

                        nTmpParcelas.Add(nTmpParcela);

                        if (!prazos.ContainsKey(operacoes[i].NumeroOperacao))
                        {
                            prazos.Add(operacoes[i].NumeroOperacao, new Dictionary<int, int>());
                        }

                        // Dictionary.Add throws if the same installment number appears twice among
                        // qualifying installments of one operation.
                        prazos[operacoes[i].NumeroOperacao].Add(operacoes[i].Parcelas[j].NumeroParcela, nTmpPrazo);
                    }

                    // Unlike prazos, every installment's principal is recorded, qualifying or not.
                    // For a repeated installment number, the first value is kept.
                    if (valoresPrincipais.ContainsKey(operacoes[i].NumeroOperacao))
                    {
                        if (!valoresPrincipais[operacoes[i].NumeroOperacao].ContainsKey(operacoes[i].Parcelas[j].NumeroParcela))
                        {
                            valoresPrincipais[operacoes[i].NumeroOperacao].Add(operacoes[i].Parcelas[j].NumeroParcela, operacoes[i].Parcelas[j].ValorPrincipal);
                        }
                    }
                    else
                    {
                        valoresPrincipais.Add(operacoes[i].NumeroOperacao, new Dictionary<int, double>());
                        valoresPrincipais[operacoes[i].NumeroOperacao].Add(operacoes[i].Parcelas[j].NumeroParcela, operacoes[i].Parcelas[j].ValorPrincipal);
                    }
                }

                // An operation with no installment inside the 1 to 364 day window carries no
                // complement and gets no entry in valoresIocPrazo or valoresIoc365.
                if (nTmpParcelas.Count == 0)
                {
                    operacoes[i].ValorIocComplementar365 = 0;
                    continue;
                }
               
                // The first run prices the installments at their real due dates; both runs use the
                // same principal total, base date, rate and base.
                nTmpIocsCalculados = nTmpBoCalcProposta.CalcularIOCParcelas(nTmpParcelas, tipoIOC, tipoPessoa, operacoes[i].Database, nTmpValorPrincipalTotal, taxaJuros, 0, 0, baseCalculoJuros);

                for (int k = 0; k < nTmpParcelas.Count; k++)
                {
                    // This changes the same Parcela objects passed to the first run, so it must
                    // come after that run. Moving it earlier would make both results equal.
                    nTmpParcelas[k].DataVencimento = operacoes[i].Database.AddDays(365);
                }

                nTmpIocCalculados365 = nTmpBoCalcProposta.CalcularIOCParcelas(nTmpParcelas, tipoIOC, tipoPessoa, operacoes[i].Database, nTmpValorPrincipalTotal, taxaJuros, 0, 0, baseCalculoJuros);

                foreach (KeyValuePair<int, double> item in nTmpIocsCalculados)
                {
                    nTmpValorIocTotalPrazo += item.Value;
                }

                foreach (KeyValuePair<int, double> item in nTmpIocCalculados365)
                {
                    nTmpValorIocTotal365 += item.Value;
                }

                // For example, IOC of 10.00 at real terms and 14.50 at 365 days gives a complement
                // of 4.50.
                operacoes[i].ValorIocComplementar365 = nTmpValorIocTotal365 - nTmpValorIocTotalPrazo;

                // An operation number repeated in the list makes these Add calls throw.
                valoresIocPrazo.Add(operacoes[i].NumeroOperacao, nTmpIocsCalculados);
                valoresIoc365.Add(operacoes[i].NumeroOperacao, nTmpIocCalculados365);
            }
        }

        /// <summary>
        /// Prices the principal not covered by the renegotiated installments. The caller's
        /// calculation object is used as a scratch run and its result is captured into the fields.
        /// </summary>
        public void CalcularIOCPrincipalTotal(double pValorPrincipalTotal, CalculoOperacao pObjCalculo)
        {
            // These four inputs are saved here and put back at the end. TxJurosCL is overwritten
            // below and not restored.
            double nTmpValorSolicitado = pObjCalculo.VlrSol;
            double nTmpValorParcela = pObjCalculo.VlrParc;
            double nTmpPrIsentoIoc = pObjCalculo.IOC.PrIsentoIoc;
            double nTmpPrIsentoIocAdic = pObjCalculo.IOC.PrIsentoIocAdic;
            double nTmpValorPrincipalParcReneg;
            
            nTmpValorPrincipalParcReneg = operacoes.SomarValorPrincipalParcelas();

            // For example, a principal total of 10,000 with 6,000 of renegotiated installment
            // principal gives a requested value of 4,000.
            pObjCalculo.VlrSol = pValorPrincipalTotal - nTmpValorPrincipalParcReneg;
            // The installment value and both IOC exemption percentages are zeroed, so Calcular
            // works from the requested value with no exemption.
            pObjCalculo.VlrParc = 0;
            pObjCalculo.IOC.PrIsentoIoc = 0;
            pObjCalculo.IOC.PrIsentoIocAdic = 0;
            pObjCalculo.TxJurosCL = taxaJuros;
            pObjCalculo.Calcular();

            valorIocPrincipalTotal = pObjCalculo.IOC.ValorCalculado;

            #region Atribuicao do Calculo

            vtParcCalc = pObjCalculo.VtVlrParc;
            vtPrincParcCalc = pObjCalculo.VtVlrPrincParc;
            vtJurosParcCalc = pObjCalculo.VtVlrJurParc;
            vtIocParcCalc = pObjCalculo.IOC.VtIoc;
            vtDtVctoCalc = pObjCalculo.VtDtVcto;

            databaseCalc = pObjCalculo.DtBase;
            // The base captured here is later passed to CalcularIOCComplementar. It keeps its
            // default until this method has run, so calling this first changes the complementary
            // result.
            baseCalculoJuros = pObjCalculo.TpJr.BaseClc;

            qtdParcCalc = pObjCalculo.QtdParc;
            txJurosCLCalc = pObjCalculo.TxJurosCL;
            txJurosAPCalc = pObjCalculo.TxJurosAP;

            // Read after Calcular, so it holds the installment value that Calcular left, not the
            // caller's original.
            vlrParcCalc = pObjCalculo.VlrParc;
            vlrSolCalc = pObjCalculo.VlrSol;
            vlrPrincParcRenegCalc = nTmpValorPrincipalParcReneg;
            vlrOpczCalc = pObjCalculo.VlrOpcz;

            vlrPrincTotal = pValorPrincipalTotal;

            #endregion

            // Restores the caller's inputs; the result arrays and IOC on pObjCalculo still come
            // from this run.
            pObjCalculo.VlrSol = nTmpValorSolicitado;
            pObjCalculo.VlrParc = nTmpValorParcela;
            pObjCalculo.IOC.PrIsentoIoc = nTmpPrIsentoIoc;
            pObjCalculo.IOC.PrIsentoIocAdic = nTmpPrIsentoIocAdic;
        }

        /// <summary>
        /// Adds the operations' complementary amounts, as summed by the collection, to the IOC
        /// captured by CalcularIOCPrincipalTotal. It throws if no operations were ever loaded.
        /// </summary>
        public double ObterValorIOC()
        {
            return operacoes.SomarIocComplementar365() + valorIocPrincipalTotal;
        }

        /// <summary>
        /// Replaces the working collection with the caller's instance, so later calculations write
        /// ValorIocComplementar365 into the caller's objects.
        /// </summary>
        public void AtribuirOperacoes(Calculos.DML.OperacoesOriginaisRenegociacao pOperacoes)
        {
            operacoes = pOperacoes;
        }

        /// <summary>
        /// Returns the live collection, not a copy, so changes made through it affect later
        /// calculations.
        /// </summary>
        public Calculos.DML.OperacoesOriginaisRenegociacao RetornarOperacoes()
        {
            return operacoes;
        }

        /// <summary>
        /// Returns an empty result until CalcularIOCPrincipalTotal has run, because qtdParcCalc
        /// stays zero.
        /// </summary>
        public Calculos.DML.IOCComplementarCalc ObterResultadoIocComplCalculo()
        {
            Calculos.DML.IOCComplementarCalc nTmpIocCompl = new Calculos.DML.IOCComplementarCalc();

            if (qtdParcCalc > 0)
            {
                nTmpIocCompl.Database = databaseCalc;

                // Expects each captured array to hold at least qtdParcCalc entries. Installments
                // are numbered from 1.
                for (int i = 0; i < qtdParcCalc; i++)
                {
                    // Each term is days from the captured base date; for example, a due date 30
                    // days after it gives 30. Every installment gets the same installment value.
                    nTmpIocCompl.Parcelas.Add(
                        new Calculos.DML.Parcela(
                            i + 1,
                            vtIocParcCalc[i],                           
                            vtDtVctoCalc[i],
                            vtDtVctoCalc[i].Subtract(databaseCalc).Days,
                            vtPrincParcCalc[i],
                            vtJurosParcCalc[i],
                            vlrParcCalc,
                            DateTime.MinValue,
                            vtDtVctoCalc[i],
                            TipoParcela.Calculada));
                }

                nTmpIocCompl.TaxaJurosAP = txJurosAPCalc;
                nTmpIocCompl.TaxaJurosCL = txJurosCLCalc;

                nTmpIocCompl.ValorSolicitado = vlrSolCalc;
                nTmpIocCompl.ValorPrincipalParcReneg = vlrPrincParcRenegCalc;
                nTmpIocCompl.ValorPrincipalTotal = vlrPrincTotal;
                nTmpIocCompl.ValorIocCalc = valorIocPrincipalTotal;
            }

            return nTmpIocCompl;
        }
       
    }
}
