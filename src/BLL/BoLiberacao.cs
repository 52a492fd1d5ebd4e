/*
 * Adjusts a list of releases in place so that their amounts add up to an approved total, comparing
 * at two decimals. When the entries fall short, the gap goes to a zero-valued entry whose
 * beneficiary type is not Outros, or else onto the last positive such entry. When they exceed the
 * total, AjustarDistribuicaoMaior lowers entries pass by pass. Before that,
 * ValidarDistribuicaoMaior checks that some entry not mapped to Compra or Refinanciamento can
 * absorb the excess. The out flag reports whether the sums differed.
 */
using System;
using System.Collections.Generic;

namespace IXTEREN.Calculos.BLL
{
    class BoLiberacao
    {
        /// <summary>
        /// Passes no type map, so no entry is protected from reduction and the validation always
        /// succeeds.
        /// </summary>
        public void DistribuirValores(DML.Liberacoes pLiberacoes, double pValorTotalLiberado, out bool pValorAjustado)
        {
            DistribuirValores(pLiberacoes, pValorTotalLiberado, null, out pValorAjustado);
        }

        public void DistribuirValores(DML.Liberacoes pLiberacoes, double pValorTotalLiberado, Dictionary<int, TipoLiberacaoRefinReneg> pTiposLiberacaoRefinReneg, out bool pValorAjustado)
        {
            pValorAjustado = false;
            if (pLiberacoes == null) return;

            // The sum is rounded to cents but the target is not, so an unrounded target such as
            // 100.004 never counts as equal.
            double nTmpTotLiberado = IXTEREN.Util.Matemati.L_Round(pLiberacoes.RetornarSomaValorLiberado(), 2);

            if (nTmpTotLiberado == pValorTotalLiberado) return;
            // Set as soon as the sums differ, even if no entry turns out to be eligible for the
            // change below.
            pValorAjustado = true;
            {
                if (nTmpTotLiberado > pValorTotalLiberado)
                {
                    AjustarDistribuicaoMaior(pLiberacoes, pValorTotalLiberado, pTiposLiberacaoRefinReneg);
                }
                else if (nTmpTotLiberado < pValorTotalLiberado)
                {
                    double nTmpValorDiferenca = IXTEREN.Util.Matemati.L_Round(pValorTotalLiberado - nTmpTotLiberado, 2);

                    if (IXTEREN.Util.Matemati.L_Round(nTmpValorDiferenca, 2) > 0)
                    {
                        // The first zero-valued entry not of type Outros takes the whole gap. For
                        // example, a target of 1,000 with entries 500, 0 and 490 turns the 0 into
                        // 10.
                        for (int i = 0; i < pLiberacoes.Count; i++)
                        {
                            if (pLiberacoes[i].Beneficiario.Tipo != IXTEREN.Util.DML.TipoBeneficiario.Outros
                                && IXTEREN.Util.Matemati.L_Round(pLiberacoes[i].Valor, 2) == 0)
                            {
                                pLiberacoes[i].Valor = nTmpValorDiferenca;
                                double nTmpTotalLiberado = pLiberacoes.RetornarSomaValorLiberado();
                                // Recomputed from the new sum, which normally leaves no gap and
                                // skips the step below.
                                nTmpValorDiferenca = pValorTotalLiberado - nTmpTotalLiberado;

                                break;
                            }
                        }
                    }

                    // Runs when no zero-valued entry was found: the last positive entry not of
                    // type Outros absorbs the gap. For example, entries 500 and 490 against 1,000
                    // end as 500 and 500.
                    if (IXTEREN.Util.Matemati.L_Round(nTmpValorDiferenca, 2) > 0)
                    {
                        for (int i = pLiberacoes.Count - 1; i >= 0; i--)
                        {
                            if (pLiberacoes[i].Beneficiario.Tipo != IXTEREN.Util.DML.TipoBeneficiario.Outros &&
                                IXTEREN.Util.Matemati.L_Round(pLiberacoes[i].Valor, 2) > 0)
                            {
                                pLiberacoes[i].Valor += nTmpValorDiferenca;

                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repeats reduction passes until the rounded sum no longer exceeds the target. Each pass
        /// ends by recomputing the excess from the actual sum.
        /// </summary>
        private void AjustarDistribuicaoMaior(DML.Liberacoes pLiberacoes, double pValorTotalLiberado, Dictionary<int, TipoLiberacaoRefinReneg> pTiposLiberacaoRefinReneg)
        {
            double nTmpValorDiferenca;
            DML.Liberacoes nTmpLiberacoesAlteradas;

            nTmpValorDiferenca = IXTEREN.Util.Matemati.L_Round(IXTEREN.Util.Matemati.L_Round(pLiberacoes.RetornarSomaValorLiberado(), 2) - pValorTotalLiberado, 2);

            // A failed check is reported through ErroAut before any entry is changed.
            if (!ValidarDistribuicaoMaior(pLiberacoes, nTmpValorDiferenca, pTiposLiberacaoRefinReneg))
            {
                ErroAut.GerarErroAut(90500642);
            }

            do
            {
                nTmpLiberacoesAlteradas = new DML.Liberacoes();

                for (int i = 0; i < pLiberacoes.Count; i++)
                {
                    // The first entry that on its own exceeds the approved total is lowered by
                    // the excess, to no less than zero; any other is taken on a later pass. For
                    // example, with a total of 100, an entry of 150 and an excess of 60, it
                    // becomes 90.
                    if (pLiberacoes[i].Valor > pValorTotalLiberado && nTmpLiberacoesAlteradas.Count == 0)
                    {
                        // This pass does not consult the type map, so an entry marked Compra or
                        // Refinanciamento can be chosen here.
                        nTmpLiberacoesAlteradas.Add(pLiberacoes[i]);
                    }
                }

                if (nTmpLiberacoesAlteradas.Count == 0)
                {
                    // Otherwise the excess is taken from the end of the list, skipping the entries
                    // mapped to Compra or Refinanciamento. Entries smaller than the excess are
                    // zeroed and the excess shrinks, until one entry can absorb what is left.
                    for (int i = pLiberacoes.Count - 1; i >= 0; i--)
                    {
                        if (pTiposLiberacaoRefinReneg != null && pTiposLiberacaoRefinReneg.ContainsKey(pLiberacoes[i].Numero)
                            && (pTiposLiberacaoRefinReneg[pLiberacoes[i].Numero] == TipoLiberacaoRefinReneg.Compra
                                || pTiposLiberacaoRefinReneg[pLiberacoes[i].Numero] == TipoLiberacaoRefinReneg.Refinanciamento))
                        {
                            continue;
                        }

                        // For example, with an excess of 50 and trailing entries 30 then 80, the
                        // 30 becomes 0 and the excess becomes 20. The 80 then becomes 60.
                        if (pLiberacoes[i].Valor >= nTmpValorDiferenca)
                        {
                            pLiberacoes[i].Valor = IXTEREN.Util.Matemati.L_Round(pLiberacoes[i].Valor - nTmpValorDiferenca, 2);
                            break;
                        }
                        else
                        {
                            nTmpValorDiferenca = IXTEREN.Util.Matemati.L_Round(nTmpValorDiferenca - pLiberacoes[i].Valor, 2);
                            pLiberacoes[i].Valor = 0;
                        }
                    }
                }
                else
                {
                    double nTmpMenorValorLiberado = 0;

                    for (int i = 0; i < nTmpLiberacoesAlteradas.Count; i++)
                    {
                        if (i == 0)
                        {
                            nTmpMenorValorLiberado = nTmpLiberacoesAlteradas[i].Valor;
                        }

                        nTmpLiberacoesAlteradas[i].Valor = 0;
                    }

                    nTmpLiberacoesAlteradas[0].Valor = IXTEREN.Util.Matemati.L_Round(Math.Max(0, nTmpMenorValorLiberado - nTmpValorDiferenca), 2);
                }

                nTmpValorDiferenca = IXTEREN.Util.Matemati.L_Round(IXTEREN.Util.Matemati.L_Round(pLiberacoes.RetornarSomaValorLiberado(), 2) - pValorTotalLiberado, 2);
            } while (IXTEREN.Util.Matemati.L_Round(nTmpValorDiferenca, 2) > 0);
        }

        /// <summary>
        /// Succeeds with no type map. Otherwise it requires at least one entry, either unmapped or
        /// mapped to a type other than Compra or Refinanciamento, whose rounded value is at least
        /// the rounded excess. For example, an excess of 50 with a Compra entry of 200 and an
        /// unmapped entry of 30 fails.
        /// </summary>
        private bool ValidarDistribuicaoMaior(DML.Liberacoes pLiberacoes, double pValorDiferenca, Dictionary<int, TipoLiberacaoRefinReneg> pTiposLiberacaoRefinReneg)
        {
            if (pTiposLiberacaoRefinReneg == null) return true;
            foreach (LiberacaoCalc nTmpLiberacaoCalc in pLiberacoes)
            {
                if ((pTiposLiberacaoRefinReneg.ContainsKey(nTmpLiberacaoCalc.Numero) &&
                    pTiposLiberacaoRefinReneg[nTmpLiberacaoCalc.Numero] != TipoLiberacaoRefinReneg.Compra
                            && pTiposLiberacaoRefinReneg[nTmpLiberacaoCalc.Numero] != TipoLiberacaoRefinReneg.Refinanciamento)
                            || !pTiposLiberacaoRefinReneg.ContainsKey(nTmpLiberacaoCalc.Numero))
                {
                    if (IXTEREN.Util.Matemati.L_Round(nTmpLiberacaoCalc.Valor, 2) >= IXTEREN.Util.Matemati.L_Round(pValorDiferenca, 2))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
