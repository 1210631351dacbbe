/*
 * Declares the Apps contracts. A server interface reads and writes per-app, per-environment
 * service configurations. A callback-style client interface and a matching synchronous server
 * interface cover spaces. JSON-bound data interfaces describe flow decision nodes and space
 * content, and enums list markets, platforms and promotion status. A client call delivers its
 * result to onSuccess and any exception to onFailure, while a server method returns its Out value
 * directly.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using System.Collections.Generic;
using Net.Sylerex.Octopus.Common;

namespace Net.Sylerex.Octopus.Apps {
	
	/*
	 * 	namespace Apps
	 */
	public interface IServicesConfigServiceServer<C> {
		/// <summary>
		/// Getters and setters come in pairs keyed by AppID and Environment. Each setter takes the
		/// config type of its own service from a separate namespace and returns its own Out type.
		/// </summary>
		ServicesConfigService.OutGetFingerprintConfig GetFingerprintConfig(C ctx, AppID app, Common.Environment env);
		ServicesConfigService.OutSetFingerprintConfig SetFingerprintConfig(C ctx, AppID app, Common.Environment env, Net.Sylerex.Services.Fingerprint.ApplicationIntegrations config);
		ServicesConfigService.OutGetBookkeeperConfig GetBookkeeperConfig(C ctx, AppID app, Common.Environment env);
		ServicesConfigService.OutSetBookkeeperConfig SetBookkeeperConfig(C ctx, AppID app, Common.Environment env, Net.Sylerex.Services.Bookkeeper.BookkeeperConfig config);
		ServicesConfigService.OutGetSonarConfig GetSonarConfig(C ctx, AppID app, Common.Environment env);
		ServicesConfigService.OutSetSonarConfig SetSonarConfig(C ctx, AppID app, Common.Environment env, Net.Sylerex.Services.Sonar.SonarConfiguration config);
	}
	
	/// <summary>
	/// C must be a reference type that implements IClientTransportContext; the reference-type
	/// constraint is what lets every method default ctx to null, and onAny is optional too.
	/// </summary>
	public interface ISpacesServiceClient<C> where C : class, IClientTransportContext {
		void Create(SpaceContent content, Action<SpacesService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(Space space, Action<SpacesService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(SpaceID id, Action<SpacesService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Get(Action<SpacesService.OutGet> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Mirrors the client above method for method without the callbacks: ctx comes first and the
	/// Out value is returned.
	/// </summary>
	public interface ISpacesServiceServer<C> {
		SpacesService.OutCreate Create(C ctx, SpaceContent content);
		SpacesService.OutUpdate Update(C ctx, Space space);
		SpacesService.OutDelete Delete(C ctx, SpaceID id);
		SpacesService.OutGet Get(C ctx);
	}
	

}

namespace Net.Sylerex.Octopus.Apps {
	/// <summary>
	/// Newtonsoft.Json uses the named converter whenever a value typed as this interface is read or
	/// written, since an interface cannot be instantiated on its own.
	/// </summary>
	[Newtonsoft.Json.JsonConverterAttribute(typeof(MultiDecision_JsonNetConverter))]
	public interface MultiDecision : IRTTI {
		List<FlowDecisionOutput> Decisions { get; set; }
	}
	/// <summary>
	/// Combines FlowNodeBase with MultiDecision, so such a node carries the base node members and
	/// the Decisions list together.
	/// </summary>
	[Newtonsoft.Json.JsonConverterAttribute(typeof(MultiOutDecisionNode_JsonNetConverter))]
	public interface MultiOutDecisionNode : FlowNodeBase, MultiDecision {
		/// <summary>
		/// Default is a ushort, so it holds 0 to 65535.
		/// </summary>
		ushort Default { get; set; }
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(SpaceContent_JsonNetConverter))]
	public interface SpaceContent : IRTTI {
		string Name { get; set; }
		string Description { get; set; }
	}
}


namespace Net.Sylerex.Octopus.Apps {
	/// <summary>
	/// Numbers are assigned explicitly, so reordering members keeps each value; default(Market) is
	/// AppleAppStore because it is 0.
	/// </summary>
	public enum Market : int {
		AppleAppStore = 0,
		GooglePlay = 1,
		AmazonMarketplace = 2,
		Facebook = 3,
	}
	/// <summary>
	/// default(Platform) is iOS, the 0 member.
	/// </summary>
	public enum Platform : int {
		iOS = 0,
		Android = 1,
		Web = 2,
	}
	/// <summary>
	/// None is 0, so an unset PromotionStatus reads as None.
	/// </summary>
	public enum PromotionStatus : int {
		None = 0,
		InProgress = 1,
		Promoted = 2,
		Stalled = 3,
		Defunct = 4,
	}
}
