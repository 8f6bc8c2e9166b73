/*
 * Holds three memory figures and derives used memory (total minus free), plus two ratios: used
 * over total and used over max. A zero divisor yields NaN or infinity, not an exception.
 */
namespace AppBanVe.Common.Services
{
    public class MemoryInfo
    {
        public long FreeMemory { get; set; }

        public long MaxMemory { get; set; }

        public long TotalMemory { get; set; }

        public long UsedMemory
        {
            get
            {
                return TotalMemory - FreeMemory;
            }
        }

        public double HeapUsage()
        {
            return (double)UsedMemory / (double)TotalMemory;
        }

        public double Usage()
        {
            return (double)UsedMemory / (double)MaxMemory;
        }
    }
}
