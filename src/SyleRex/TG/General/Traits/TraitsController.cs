using System;
using System.Collections.Generic;
using SyleRex.TG.Bundles.Evaluator;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Stateful;
using SyleRex.TG.Mediator.Controller;
using SyleRex.TG.Tools;

namespace SyleRex.TG.General.Traits
{
    /// <summary>
    /// The player's traits: the SDK's own ("$" names) and the game's. Values are kept in the
    /// traits file; once the backend is synced, changed values go to Vortex.
    /// </summary>
    public class TraitsController : ControllerWithSaveCoroutine<TraitsControllerState>, ITraitsSetter, ITraitsHolder
    {
        private const float REMOTE_CHECK_INTERVAL = 60f;

        private readonly TraitsSender sender;
        private StatefulVortexClient remote;
        private float sinceRemoteCheck;

        /// <summary>
        /// Raised with the name of a trait whose value changed.
        /// </summary>
        public event Action<string> OnTraitChanged;

        public TraitsController(Mediator.LogonStrategyController logonStrategy) : base(TGFilesPaths.User.Traits, true)
        {
            new ClassDependency(typeof(TGTraits)).Inject(this);
            Load(new TraitsControllerState(), true);
            sender = new TraitsSender(logonStrategy);
        }

        /// <summary>
        /// The version of the game's trait set.
        /// </summary>
        public long Version => State.LastUserTraitsVersion;

        public long GetTraitsVersion() => Version;

        public bool IsTraitExists(string path) => Storage(path).ContainsKey(path);

        /// <summary>
        /// The trait, with or without a value; throws TraitDoesNotExist for an unknown one.
        /// </summary>
        public AbstractVariable GetTrait(string path) => GetTraitSafe(path) ?? throw new TraitDoesNotExist(path);

        public AbstractVariable GetTraitSafe(string path) => Storage(path).TryGetValue(path, out var trait) ? trait : null;

        public long? GetIntTrait(string path) => (GetTraitSafe(path) as Int64Variable)?.Value;

        public double? GetDoubleTrait(string path) => (GetTraitSafe(path) as Float64Variable)?.Value;

        public bool? GetBoolTrait(string path) => (GetTraitSafe(path) as BoolVariable)?.Value;

        public DateTime? GetDateTimeTrait(string path) => (GetTraitSafe(path) as DateTimeVariable)?.Value;

        public string GetStringTrait(string path) => (GetTraitSafe(path) as StringVariable)?.Value;

        public void SetIntTrait(string path, long? value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists) => SetTrait(path, new Int64Variable(value), updateType);

        public void SetDoubleTrait(string path, double? value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists) => SetTrait(path, new Float64Variable(value), updateType);

        public void SetBoolTrait(string path, bool? value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists) => SetTrait(path, new BoolVariable(value), updateType);

        public void SetDateTimeTrait(string path, DateTime? value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists) => SetTrait(path, new DateTimeVariable(value), updateType);

        public void SetStringTrait(string path, string value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists) => SetTrait(path, new StringVariable(value), updateType);

        /// <summary>
        /// CreateIfNotExists keeps an existing value; the other kinds set it. A value of another
        /// type than the trait's is refused.
        /// </summary>
        public void SetTrait(string path, AbstractVariable value, UpdateTraitType updateType = UpdateTraitType.OverrideIfExists)
        {
            var storage = Storage(path);
            if (storage.TryGetValue(path, out var current))
            {
                if (updateType == UpdateTraitType.CreateIfNotExists) return;
                if (current.Type != value.Type)
                {
                    ConfigDebug.LogError("TraitsController:: Trait \"{0}\" is {1}, can't set a {2}.", path, current.Type.ToString(), value.Type.ToString());
                    return;
                }
                if (current.Equals(value)) return;
            }
            storage[path] = value;
            Save();
            OnTraitChanged?.Invoke(path);
        }

        public Dictionary<string, AbstractVariable> GetSystemTraits() => State.SystemTraits;

        public Dictionary<string, AbstractVariable> GetUserTraits() => State.UserTraits;

        public Dictionary<string, AbstractVariable> GetAllTraits()
        {
            var all = new Dictionary<string, AbstractVariable>(State.UserTraits);
            foreach (var pair in State.SystemTraits) all[pair.Key] = pair.Value;
            return all;
        }

        /// <summary>
        /// Writes the traits now.
        /// </summary>
        public void Flush() => persistenceManager.Save(State);

        /// <summary>
        /// From now on, changed trait values are sent to Vortex: now, and then checked every minute.
        /// </summary>
        public void StartRemoteUpdating(StatefulVortexClient client)
        {
            if (remote != null) return;
            remote = client;
            sender.TrySendTraits(remote, State.UserTraits, State.SystemTraits);
            MonoBehaviourCallbacks.ApplicationUpdate += deltaTime =>
            {
                sinceRemoteCheck += deltaTime;
                if (sinceRemoteCheck < REMOTE_CHECK_INTERVAL) return;
                sinceRemoteCheck = 0;
                sender.TrySendTraits(remote, State.UserTraits, State.SystemTraits);
            };
        }

        private Dictionary<string, AbstractVariable> Storage(string path) =>
            path.StartsWith("$", StringComparison.Ordinal) ? State.SystemTraits : State.UserTraits;
    }
}
