using System;
using System.ComponentModel;

namespace IXTEREN.Util.DML
{
    public static class UtilModulos
    {
        /// <summary>
        /// Descrição ([Description]) do membro do enumerador; sem ela, o nome do membro.
        /// </summary>
        public static string RetornarDescricaoEnum(Enum pValor)
        {
            var campo = pValor.GetType().GetField(pValor.ToString());
            var atributos = campo == null ? null : (DescriptionAttribute[])campo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return atributos != null && atributos.Length > 0 ? atributos[0].Description : pValor.ToString();
        }
    }
}
