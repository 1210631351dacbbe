// Stand-in for the Device Year Class plugin: the year in which a device with this memory was high-end.
using UnityEngine;

namespace deviceYearClass
{
    public static class YearClass
    {
        /// <summary>
        /// From the system memory: up to 1 GB 2012, up to 2 GB 2014, up to 3 GB 2015, more 2016.
        /// </summary>
        public static int DeviceYearClass
        {
            get
            {
                int megabytes = SystemInfo.systemMemorySize;
                return megabytes <= 1024 ? 2012 : megabytes <= 2048 ? 2014 : megabytes <= 3072 ? 2015 : 2016;
            }
        }
    }
}
