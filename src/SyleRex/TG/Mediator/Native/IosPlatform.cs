/*
 * iOS implementation of IPlatform: DPI comes from Screen.dpi, and processor frequency comes from
 * SystemInfo unless that reports zero, in which case a fixed value is looked up by device model
 * string.
 */
namespace SyleRex.TG.Mediator.Native
{
    using UnityEngine;

    public class IosPlatform : IPlatform
    {
        public float GetDPI()
        {
            return Screen.dpi;
        }

        public int GetProcessorFrequency()
        {
            // Only a reported frequency of zero triggers the lookup; any other value is returned
            // unchanged.
            if (SystemInfo.processorFrequency == 0)
            {
                // Each group of model identifiers maps to one fixed value, and the match is an
                // exact, case-sensitive string comparison.
                switch (SystemInfo.deviceModel)
                {
                    case "iPhone1,1":
                        return 400;
                    case "iPhone1,2":
                        return 412;
                    case "iPhone2,1":
                        return 600;
                    case "iPhone3,1":
                    case "iPhone3,2":
                    case "iPhone3,3":
                    case "iPhone4,1":
                        return 800;
                    case "iPhone5,1":
                    case "iPhone5,2":
                    case "iPhone5,3":
                    case "iPhone5,4":
                    case "iPhone6,1":
                    case "iPhone6,2":
                        return 1300;
                    case "iPhone7,1":
                    case "iPhone7,2":
                        return 1400;
                    case "iPhone8,1":
                    case "iPhone8,2":
                    case "iPhone8,4":
                        return 1850;
                    case "iPhone9,1":
                    case "iPhone9,3":
                    case "iPhone9,2":
                    case "iPhone9,4":
                        return 2340;
                    case "iPhone10,1":
                    case "iPhone10,4":
                    case "iPhone10,2":
                    case "iPhone10,5":
                    case "iPhone10,3":
                    case "iPhone10,6":
                        return 2100;
                    case "iPad1,1":
                    case "iPad1,2":
                    case "iPad2,1":
                    case "iPad2,2":
                    case "iPad2,3":
                    case "iPad2,4":
                    case "iPad2,5":
                    case "iPad2,6":
                    case "iPad2,7":
                    case "iPad3,1":
                    case "iPad3,2":
                    case "iPad3,3":
                        return 1000;
                    case "iPad3,4":
                    case "iPad3,5":
                    case "iPad3,6":
                    case "iPad4,1":
                    case "iPad4,2":
                    case "iPad4,3":
                        return 1400;
                    case "iPad4,4":
                    case "iPad4,5":
                    case "iPad4,6":
                    case "iPad4,7":
                    case "iPad4,8":
                    case "iPad4,9":
                        return 1300;
                    case "iPad5,1":
                    case "iPad5,2":
                    case "iPad5,3":
                    case "iPad5,4":
                        return 1500;
                    case "iPad6,7":
                    case "iPad6,4":
                    case "iPad6,8":
                        return 2260;
                    case "iPad6,11":
                    case "iPad6,12":
                        return 1850;
                    case "iPad7,1":
                    case "iPad7,2":
                    case "iPad7,3":
                    case "iPad7,4":
                        return 2340;
                }

                // Used for any model string the table does not list.
                return 1500;
            }

            return SystemInfo.processorFrequency;
        }

        public float GetAvailableSpace()
        {
            return 0;
        }
    }
}
