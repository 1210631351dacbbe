/*
 * Serializable data holder pairing a list of ReferenceFile entries with a ServerSha256 string and
 * a location.
 */
using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles;

namespace SyleRex.TG.General
{
	[Serializable]
    public class BundledDelayedFileInfo
    {
        public List<ReferenceFile> References;
        public string ServerSha256;
        public string Location;
    }
}
