/*
 * Base of every config value. It fixes the data type each subclass reports and, by that type,
 * turns a value into the matching API wrapper. Subclasses pass mutation and segment identifiers
 * through the protected constructor.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SyleRex.TG.Bundles.Evaluator;
using static SyleRex.TG.Mediator.Leaderboard;
using SyleRex.TG.Tools;

namespace SyleRex.TG.Bundles.Config
{
    public abstract class ConfigVariable
    {
        /// <summary>
        /// Both stay null when a variable is built with the parameterless constructor or without
        /// identifiers.
        /// </summary>
        public readonly string MutationId;
        public readonly string SegmentId;

        protected ConfigVariable()
        {
        }

        protected ConfigVariable(string mutationIdentifier, string segmentIdentifier)
        {
            MutationId = mutationIdentifier;
            SegmentId = segmentIdentifier;
        }

        /// <summary>
        /// Excluded from JSON. Callers switch on it, so each subclass must report the kind that the
        /// casts below expect.
        /// </summary>
        [JsonIgnore]
        public abstract ConfigDataType Type { get; }

        public TGConfigVariable ToApiVariable(string name, FileStorageController fileStorageController)
        {
            switch (Type)
            {
                case ConfigDataType.Number:
                    return new TGConfigNumber(name, (ConfigNumber) this);
                // Text covers several subclasses, so the id types are tested before plain
                // ConfigText; testing ConfigText first would catch them all.
                case ConfigDataType.Text:
                    if (this is ConfigFlowId)
                    {
                        return new TGFlowId(name, (ConfigFlowId) this);
                    }

                    if (this is ConfigPackageId)
                    {
                        return new TGPackageId(name, (ConfigPackageId) this);
                    }

                    if (this is ConfigItemId)
                    {
                        return new TGItemId(name, (ConfigItemId) this);
                    }

                    if (this is ConfigText)
                    {
                        return new TGConfigText(name, (ConfigText) this);
                    }

                    // A Text-typed variable that is not a ConfigText, such as
                    // ConfigLeaderboardSegments, reaches the null return.
                    break;
                case ConfigDataType.Boolean:
                    return new TGConfigBool(name, (ConfigBool) this);
                case ConfigDataType.Binary:
                    // Only the binary and node wrappers receive the file storage controller.
                    return new TGConfigBinary(name, (ConfigBinary) this, fileStorageController);
                case ConfigDataType.Node:
                    return new TGConfigNode(name, (ConfigNode) this, fileStorageController);
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return null;
        }
    }
}
