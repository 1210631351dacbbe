/*
 * Kinds of file a bundle source can supply, with fixed numbers from Config 0 to Bundle 4.
 */
using Newtonsoft.Json;
using SyleRex.TG.Bundles.Config;
using SyleRex.TG.Bundles.Downloader;
using SyleRex.TG.Bundles.Flow;
using SyleRex.TG.Core.Model;
using SyleRex.TG.Core.Net;

namespace SyleRex.TG.Bundles
{
    public enum FileSource { Config = 0, Experiment = 1, Event = 2, Flow = 3, Bundle = 4 }
}
