using System;
using SyleRex.TG.Core;
using SyleRex.TG.Core.Persistence;
using SyleRex.TG.Mediator.Controller;
using Environment = Net.Sylerex.Octopus.Common.Environment;

namespace SyleRex.TG.Mediator.Monitoring
{
    /// <summary>
    /// The config space the bundles come from. In the sandbox a space chosen on the device (the
    /// monitoring's spaces tab) is kept in the space file; otherwise the settings' default space.
    /// </summary>
    public class EnvironmentSpace
    {
        private readonly PersistenceManager storage = new PersistenceManager(TGFilesPaths.Bundles.Space, null, true);

        public Guid GetSpace(Environment environment)
        {
            if (environment == Environment.Sandbox && storage.Load(new SavedSpace(), out var saved).Result == LoadingResultEnum.Success)
                return saved.Space;
            var defaultSpace = BaseController.settings.Bundles.DefaultSpace;
            return string.IsNullOrEmpty(defaultSpace) ? Guid.Empty : new Guid(defaultSpace);
        }

        public void SetSpace(Guid space) => storage.Save(new SavedSpace { Space = space });

        private class SavedSpace
        {
            public Guid Space;
        }
    }
}
