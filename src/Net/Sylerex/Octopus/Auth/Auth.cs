/*
 * Defines the Auth contracts for admin login-as, authentication, company management and per-app
 * permissions. Each comes as a callback client interface paired with a synchronous server
 * interface that takes the same arguments after a leading context. Below them sit the permission
 * enums (access level, module and role) and the JSON-bound user and company data interfaces. The
 * file also holds the Common enums and base success and failure shapes that the other areas use.
 */
using System;
using IRT;
using IRT.Transport;
using IRT.Transport.Client;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Octopus.Apps;

namespace Net.Sylerex.Octopus.Auth {
	
	/*
	 * 	namespace Auth
	 */
	public interface IAdminServiceClient<C> where C : class, IClientTransportContext {
		/// <summary>
		/// LoginAs names another user by UserID, while LoginAsSelf takes no arguments besides the
		/// callbacks and context.
		/// </summary>
		void LoginAs(UserID id, Action<AdminService.OutLoginAs> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void LoginAsSelf(Action<AdminService.OutLoginAsSelf> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Same two operations as the client, with ctx first and the Out value returned.
	/// </summary>
	public interface IAdminServiceServer<C> {
		AdminService.OutLoginAs LoginAs(C ctx, UserID id);
		AdminService.OutLoginAsSelf LoginAsSelf(C ctx);
	}
	
	
	
	public interface IAuthServiceClient<C> where C : class, IClientTransportContext {
		void Login(LoginRequest data, Action<AuthService.OutLogin> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// GetRole passes a plain GetRoleResponse to onSuccess instead of an AuthService Out type,
		/// as GetPerms does with Perms below.
		/// </summary>
		void GetRole(Action<GetRoleResponse> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// RefreshToken is the only call here that takes the token as an explicit string;
		/// InvalidateToken takes nothing beyond the callbacks and context.
		/// </summary>
		void RefreshToken(string refreshToken, Action<AuthService.OutRefreshToken> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void InvalidateToken(Action<AuthService.OutInvalidateToken> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void ResetPassword(string email, Action<AuthService.OutResetPassword> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	public interface IAuthServiceServer<C> {
		AuthService.OutLogin Login(C ctx, LoginRequest data);
		GetRoleResponse GetRole(C ctx);
		AuthService.OutRefreshToken RefreshToken(C ctx, string refreshToken);
		AuthService.OutInvalidateToken InvalidateToken(C ctx);
		AuthService.OutResetPassword ResetPassword(C ctx, string email);
	}
	
	
	
	public interface ICompanyServiceClient<C> where C : class, IClientTransportContext {
		void Create(CompanyCreateRequest data, Action<CompanyService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Update(Company company, Action<CompanyService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// Retrieve wraps its result in Either&lt;BasicFailure, Company&gt;, so a BasicFailure
		/// arrives through onSuccess as the left value, while onFailure receives only Exceptions.
		/// </summary>
		void Retrieve(long id, Action<Either<BasicFailure, Company>> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	public interface ICompanyServiceServer<C> {
		CompanyService.OutCreate Create(C ctx, CompanyCreateRequest data);
		CompanyService.OutUpdate Update(C ctx, Company company);
		/// <summary>
		/// The server returns the same Either, so a failure is a normal return value rather than a
		/// thrown exception.
		/// </summary>
		Either<BasicFailure, Company> Retrieve(C ctx, long id);
	}
	
	
	
	/// <summary>
	/// Every perms call is scoped by a Guid app id rather than the AppID type used by the other
	/// areas.
	/// </summary>
	public interface IPermsServiceClient<C> where C : class, IClientTransportContext {
		void GetPerms(Guid appId, Action<Perms> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetTargetPerms(Guid appId, PermTarget targetId, Action<PermsService.OutGetTargetPerms> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void GetPermTargets(Guid appId, Action<PermsService.OutGetPermTargets> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// UpdatePerm puts target before appId, while GetTargetPerms takes appId first; both
		/// callers and implementers must follow each signature's own order.
		/// </summary>
		void UpdatePerm(PermTarget target, Guid appId, PermModule module, AccessLevel access, Action<PermsService.OutUpdatePerm> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}
	
	/// <summary>
	/// Server twin of the perms client, keeping the same argument order after ctx.
	/// </summary>
	public interface IPermsServiceServer<C> {
		Perms GetPerms(C ctx, Guid appId);
		PermsService.OutGetTargetPerms GetTargetPerms(C ctx, Guid appId, PermTarget targetId);
		PermsService.OutGetPermTargets GetPermTargets(C ctx, Guid appId);
		PermsService.OutUpdatePerm UpdatePerm(C ctx, PermTarget target, Guid appId, PermModule module, AccessLevel access);
	}
	

}

namespace Net.Sylerex.Octopus.Auth {
	/// <summary>
	/// Values rise from None (0) to WriteLive (3); an unset AccessLevel is None.
	/// </summary>
	public enum AccessLevel : int {
		None = 0,
		Read = 1,
		Write = 2,
		WriteLive = 3,
	}
	/// <summary>
	/// Modules are numbered 0 to 23 with None at 0; every number is fixed explicitly, so a new
	/// module needs a fresh number rather than a position in the list.
	/// </summary>
	public enum PermModule : int {
		None = 0,
		KPIGeneral = 1,
		KPIFinancial = 2,
		KPIUserAcquisition = 3,
		Configuration = 4,
		EconomyInventory = 5,
		EconomyPackages = 6,
		EconomyCoupons = 7,
		SocialLeaderboards = 8,
		SocialTeams = 9,
		SocialMatches = 10,
		AnalyticsTraits = 11,
		AnalyticsEventsMapper = 12,
		AnalyticsExperiments = 13,
		LiveOpsGameEvents = 14,
		LiveOpsUserExplorer = 15,
		LiveOpsFlow = 16,
		UserAcquisitionCreativeAssets = 17,
		UserAcquisitionCreativeCopy = 18,
		SupportPlayerLookup = 19,
		SupportLeaderboards = 20,
		SupportTeams = 21,
		SupportMatchMonitoring = 22,
		Services = 23,
	}
	/// <summary>
	/// default(UserRole) is None, not Member.
	/// </summary>
	public enum UserRole : int {
		None = 0,
		Member = 1,
		Admin = 2,
		SuperAdmin = 3,
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(CompanyData_JsonNetConverter))]
	public interface CompanyData : IRTTI {
		string Name { get; set; }
		string Description { get; set; }
		string Website { get; set; }
		string Phone { get; set; }
		string Address { get; set; }
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(UserPrivate_JsonNetConverter))]
	public interface UserPrivate : IRTTI {
		string Refresh { get; set; }
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(UserProtected_JsonNetConverter))]
	public interface UserProtected : IRTTI {
		UserRole Role { get; set; }
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(UserShared_JsonNetConverter))]
	public interface UserShared : IRTTI {
		string Name { get; set; }
		string Email { get; set; }
	}
}

namespace Net.Sylerex.Octopus.Common {
	/// <summary>
	/// Used as the env argument across areas; default(Environment) is Sandbox, so an unset value
	/// means Sandbox rather than Live.
	/// </summary>
	public enum Environment : int {
		Sandbox = 0,
		Live = 1,
	}	
	/// <summary>
	/// Unlike Files.OrderBy, this enum has an explicit None at 0.
	/// </summary>
	public enum SortDirection : int {
		None = 0,
		Ascending = 1,
		Descending = 2,
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(BaseFailure_JsonNetConverter))]
	public interface BaseFailure : IRTTI {
		/// <summary>
		/// Code is an sbyte, limited to -128 through 127.
		/// </summary>
		sbyte Code { get; set; }
		string Message { get; set; }
	}
	[Newtonsoft.Json.JsonConverterAttribute(typeof(BaseSuccess_JsonNetConverter))]
	public interface BaseSuccess : IRTTI {
		string Message { get; set; }
	}
}
