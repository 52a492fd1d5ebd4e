using IXTEREN.Calculos.DML;

namespace IXTEREN.Calculos.BLL.Bibliotecas
{
    public static class TiposCalculo
    {
        /// <summary>
        /// Verdadeiro para a tabela de cálculo com rebate.
        /// </summary>
        public static bool VerificaSeTipoCalcRebate(TipoCalculoTabFin pTipo)
        {
            return pTipo == TipoCalculoTabFin.Rebate;
        }
    }
}
