using System;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Parâmetros do cálculo dos vencimentos.
    /// </summary>
    public class RegParamVcto
    {
        /// <summary>
        /// C_Vari1Vcto: primeiro vencimento informado ou após a carência, os demais a cada período;
        /// C_VctoVari: vencimentos digitados.
        /// </summary>
        public enum ClVcto
        {
            C_Vari1Vcto,
            C_VctoVari
        }

        public enum ClPeriodo
        {
            C_Mensal,
            C_30Dias,
            C_Bimestral,
            C_Trimestral,
            C_Semestral,
            C_Anual
        }

        public enum ClDUDC
        {
            C_DC,
            C_DU
        }

        /// <summary>
        /// Ajuste de vencimento que não cai em dia útil: para o próximo (PU) ou o anterior (AU).
        /// </summary>
        public enum ClAjustDU
        {
            C_NaoAjusta,
            C_AjustaPU,
            C_AjustaAU
        }

        public ClVcto TpVctos = ClVcto.C_Vari1Vcto;
        public ClPeriodo TpPer = ClPeriodo.C_Mensal;
        public ClDUDC DUDC = ClDUDC.C_DC;
        public ClAjustDU AjustDU = ClAjustDU.C_NaoAjusta;
        /// <summary>
        /// Praça dos feriados.
        /// </summary>
        public string CodPrc = String.Empty;
        /// <summary>
        /// Dias de carência até o primeiro vencimento (0: um período).
        /// </summary>
        public int QtddPer;
        /// <summary>
        /// Dia do mês do débito (0: o dia que o período dá).
        /// </summary>
        public int DiaDF;
        /// <summary>
        /// Dia do fechamento da folha.
        /// </summary>
        public int DiaFF;
        /// <summary>
        /// Períodos entre dois vencimentos.
        /// </summary>
        public int PerPeriod = 1;
        /// <summary>
        /// Meses de carência até o primeiro vencimento (0 ou 999: nenhum).
        /// </summary>
        public int NMesCar;
        /// <summary>
        /// Meses (1 a 12, separados por ';') sem vencimento.
        /// </summary>
        public string MesesPular = String.Empty;
        public ClDUDC DiaFechamentoDUCU = ClDUDC.C_DC;

        public RegParamVcto()
        {
        }

        public RegParamVcto(ClVcto pTpVctos, ClPeriodo pTpPer, ClDUDC pDUDC, ClAjustDU pAjustDU, string pCodPrc, int pQtddPer, int pDiaDF, int pDiaFF, int pPerPeriod, int pNMesCar, string pMesesPular)
        {
            TpVctos = pTpVctos;
            TpPer = pTpPer;
            DUDC = pDUDC;
            AjustDU = pAjustDU;
            CodPrc = pCodPrc;
            QtddPer = pQtddPer;
            DiaDF = pDiaDF;
            DiaFF = pDiaFF;
            PerPeriod = pPerPeriod == 0 ? 1 : pPerPeriod;
            NMesCar = pNMesCar;
            MesesPular = pMesesPular;
        }
    }
}
