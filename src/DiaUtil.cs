using System;
using System.Collections.Generic;
using System.Data;
using IXTEREN.Dados;

namespace IXTEREN.Calculos
{
    /// <summary>
    /// Calendário de dias úteis: não é dia útil o sábado, o domingo e o feriado da praça ou de todas
    /// as praças (tabela de feriados, rotina JD_SP_FERIADO_CONSULTAR).
    /// </summary>
    public static class DiaUtil
    {
        private static HashSet<DateTime> Feriados(string pPraca)
        {
            IDALDados dal = FactoryDados.CreateDALDados(Ambiente.SistemaPadrao);
            object[] parametros = new object[] { pPraca ?? String.Empty };
            DataSetTipificadosBase ds = new DataSetTipificadosBase(dal.GetDataSet("JD_SP_FERIADO_CONSULTAR", ref parametros));
            HashSet<DateTime> feriados = new HashSet<DateTime>();
            for (ds.indice = 0; ds.indice < ds.Count; ds.indice++)
                feriados.Add(ds.GetConteudoDateTime("FERDATA").Date);
            return feriados;
        }

        private static bool EUtil(DateTime pData, HashSet<DateTime> pFeriados)
        {
            return pData.DayOfWeek != DayOfWeek.Saturday && pData.DayOfWeek != DayOfWeek.Sunday && !pFeriados.Contains(pData.Date);
        }

        /// <summary>
        /// Primeiro dia útil a partir da data, ela inclusive.
        /// </summary>
        public static DateTime L_PUC(DateTime pData, string pPraca = "")
        {
            HashSet<DateTime> feriados = Feriados(pPraca);
            DateTime dt = pData.Date;
            while (!EUtil(dt, feriados))
                dt = dt.AddDays(1);
            return dt;
        }

        /// <summary>
        /// Último dia útil até a data, ela inclusive.
        /// </summary>
        public static DateTime L_AUC(DateTime pData, string pPraca = "")
        {
            HashSet<DateTime> feriados = Feriados(pPraca);
            DateTime dt = pData.Date;
            while (!EUtil(dt, feriados))
                dt = dt.AddDays(-1);
            return dt;
        }

        /// <summary>
        /// Dias úteis depois de pDtIni até pDtFim, inclusive: de segunda a quarta são 2.
        /// </summary>
        public static int L_DUC(DateTime pDtIni, DateTime pDtFim, string pPraca = "")
        {
            HashSet<DateTime> feriados = Feriados(pPraca);
            int dias = 0;
            for (DateTime dt = pDtIni.Date.AddDays(1); dt <= pDtFim.Date; dt = dt.AddDays(1))
                if (EUtil(dt, feriados))
                    dias++;
            return dias;
        }

        /// <summary>
        /// A data mais pDias dias úteis.
        /// </summary>
        public static DateTime L_SomaDUC(DateTime pData, int pDias, string pPraca = "")
        {
            HashSet<DateTime> feriados = Feriados(pPraca);
            DateTime dt = pData.Date;
            for (int i = 0; i < pDias; i++)
            {
                dt = dt.AddDays(1);
                while (!EUtil(dt, feriados))
                    dt = dt.AddDays(1);
            }
            return dt;
        }

        /// <summary>
        /// Feriados da praça (ou de todas) de pDtIni a pDtFim, inclusive.
        /// </summary>
        public static int L_ContaFeri(DateTime pDtIni, DateTime pDtFim, string pPraca = "")
        {
            int quantidade = 0;
            foreach (DateTime feriado in Feriados(pPraca))
                if (feriado >= pDtIni.Date && feriado <= pDtFim.Date)
                    quantidade++;
            return quantidade;
        }
    }
}
