/*
 * App stores numbered from 1, each with a short Description name.
 */
using System.ComponentModel;

namespace SyleRex.TG.Mediator.Utils
{
    public enum TGStoreName
    {
        [Description("apple")]
        AppStore = 1,

        [Description("amazon")]
        Amazon = 2,

        [Description("google")]
        GooglePlay = 3
    }

}
