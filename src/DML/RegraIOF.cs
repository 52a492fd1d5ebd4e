/*
 * Serializable holder for a tax type, its IOC rule object and four rates named by Fisica/Juridica
 * and Ano/Dia. No rate is derived from another. The day and year values are stored independently,
 * so any consistency between them rests on whoever sets them.
 */
namespace IXTEREN.Calculos.DML
{
    /// <summary>
    /// Classe Serializavel que guarda os dados do IOF
    /// </summary>
    [System.Serializable]
    public class RegraIOF
    {

        #region Variáveis privadas

        private IXTEREN.Util.DML.TipoIOC tipo;
        private IOC iocRegra;
        private double aliquotaFisicaAno;
        private double aliquotaFisicaDia;
        private double aliquotaJuridicaAno;
        private double aliquotaJuridicaDia;
        #endregion

        #region Propriedades Públicas

        public IXTEREN.Util.DML.TipoIOC Tipo
        {
            get { return this.tipo; }
            set { this.tipo = value; }
        }

        /// <summary>
        /// Regras do IOC
        /// </summary>
        public IOC IocRegra
        {
            get
            {
                // The getter never returns null. An unset rule, or one assigned null, is replaced
                // by a new default IOC on the next read, and later reads return that stored
                // instance.
                if (this.iocRegra == null)
                    this.iocRegra = new IOC();
                return this.iocRegra;
            }
            set { this.iocRegra = value; }
        }

        /// <summary>
        /// This rate and the three below are plain doubles with no range check, and each defaults
        /// to zero.
        /// </summary>
        public double AliquotaFisicaAno
        {
            get { return this.aliquotaFisicaAno; }
            set { this.aliquotaFisicaAno = value; }
        }

        public double AliquotaFisicaDia
        {
            get { return this.aliquotaFisicaDia; }
            set { this.aliquotaFisicaDia = value; }
        }

        public double AliquotaJuridicaAno
        {
            get { return this.aliquotaJuridicaAno; }
            set { this.aliquotaJuridicaAno = value; }
        }


        public double AliquotaJuridicaDia
        {
            get { return this.aliquotaJuridicaDia; }
            set { this.aliquotaJuridicaDia = value; }
        }

        #endregion
    }
}
