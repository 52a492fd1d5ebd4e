/*
 * Holds one commission band: a filter of type TTpFiltCms plus start and end values, kept as plain
 * properties with no check that RangeStart lies below RangeEnd.
 */
namespace IXTEREN.Calculos.DML
{
    public class CommissionBand
    {
        private TTpFiltCms tpFilt;

        public TTpFiltCms TpFilt
        {
            get { return tpFilt; }
            set { tpFilt = value; }
        }
        private double rangeStart;

        public double RangeStart
        {
            get { return rangeStart; }
            set { rangeStart = value; }
        }
        private double rangeEnd;

        public double RangeEnd
        {
            get { return rangeEnd; }
            set { rangeEnd = value; }
        }       
    }
}
