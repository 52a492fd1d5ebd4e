// Stand-in for the NuGet package Excel.FinancialFunctions, which the registry does not serve:
// only the present value (Financial.Pv) and the payment timing (PaymentDue) that CalcUtil calls.
using System;

namespace Excel.FinancialFunctions
{
    public enum PaymentDue
    {
        EndOfPeriod
    }

    public static class Financial
    {
        /// <summary>Present value of nper payments pmt and a future value fv at rate a period.</summary>
        public static double Pv(double rate, double nper, double pmt, double fv, PaymentDue typ)
        {
            if (rate == 0)
                return -fv - pmt * nper;
            double fator = Math.Pow(1 + rate, nper);
            return (-fv - pmt * ((fator - 1) / rate)) / fator;
        }
    }
}
