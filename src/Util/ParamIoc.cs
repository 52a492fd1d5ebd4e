using System;
using IXTEREN.Calculos;

namespace IXTEREN.Util
{
    /// <summary>
    /// Parâmetros do IOC: alíquotas informadas (em percentual) a partir de DtValIoc, e a alíquota
    /// reduzida com seu limite e os grupos de clientes que a recebem.
    /// </summary>
    public class ParamIoc
    {
        public AliqIoc AliqF = new AliqIoc();

        public AliqIoc AliqJ = new AliqIoc();

        public DateTime DtValIoc = DateTime.MinValue;

        public double LmtIocRd;

        public string GrpIocRd;

        public double AlqIocRd;

        public bool TemFlat = true;
    }

    /// <summary>
    /// Datas de início das faixas de alíquota do IOC.
    /// </summary>
    public static class ConstIoc
    {
        public static readonly DateTime C_10071998 = new DateTime(1998, 7, 10);
        public static readonly DateTime C_24011999 = new DateTime(1999, 1, 24);
        public static readonly DateTime C_15031999 = new DateTime(1999, 3, 15);
        public static readonly DateTime C_17061999 = new DateTime(1999, 6, 17);
        public static readonly DateTime C_18101999 = new DateTime(1999, 10, 18);
        public static readonly DateTime C_03012008 = new DateTime(2008, 1, 3);
        public static readonly DateTime C_11122008 = new DateTime(2008, 12, 11);
        public static readonly DateTime C_09042011 = new DateTime(2011, 4, 9);
        public static readonly DateTime C_02122011 = new DateTime(2011, 12, 2);
        public static readonly DateTime C_23052012 = new DateTime(2012, 5, 23);
    }
}
