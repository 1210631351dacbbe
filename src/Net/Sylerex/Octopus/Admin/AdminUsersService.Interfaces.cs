/*
 * Declares both halves of the admin user-management contract. The client interface returns nothing
 * from each call and hands the outcome to callbacks. The server interface takes a context and
 * returns the matching AdminUsersService.Out type directly. Each of the nine operations appears on
 * both sides with the same arguments, so adding or changing one means editing both interfaces in
 * step.
 */
namespace Net.Sylerex.Octopus.Admin
{
	using Net.Sylerex.Octopus.Auth;
	using IRT;
	using IRT.Transport.Client;
	using static IRT.Monadic;
	using System.Collections.Generic;
	using System;
	using IRT.Serialize;
	using static IRT.Serialize.List;
	/// <summary>
	/// C must be a reference type because every method defaults ctx to null, and the compiler
	/// accepts that default only for a class-constrained type parameter.
	/// </summary>
	public interface IAdminUsersServiceClient<C> where C : class, IClientTransportContext
	{
		void Create(UserCreateData data, Action<AdminUsersService.OutCreate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Retrieve(UserID id, Action<AdminUsersService.OutRetrieve> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void RetrievePublic(UserID id, Action<AdminUsersService.OutRetrievePublic> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void RetrievePublicFor(List<UserID> ids, Action<AdminUsersService.OutRetrievePublicFor> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		/// <summary>
		/// The password travels as a separate string beside the UserFull record, and the role is
		/// changed through its own UpdateRole call.
		/// </summary>
		void Update(UserFull user, string pass, Action<AdminUsersService.OutUpdate> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void UpdateRole(UserID userId, UserRole role, Action<AdminUsersService.OutUpdateRole> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void Delete(UserID id, Action<AdminUsersService.OutDelete> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void All(Action<AdminUsersService.OutAll> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
		void AllInactives(Action<AdminUsersService.OutAllInactives> onSuccess, Action<Exception> onFailure, Action onAny = null, C ctx = null);
	}

	/// <summary>
	/// C has no constraint here, so the server context need not be a transport type; it arrives as
	/// the first argument of each method.
	/// </summary>
	public interface IAdminUsersServiceServer<C>
	{
		AdminUsersService.OutCreate Create(C ctx, UserCreateData data);
		AdminUsersService.OutRetrieve Retrieve(C ctx, UserID id);
		AdminUsersService.OutRetrievePublic RetrievePublic(C ctx, UserID id);
		AdminUsersService.OutRetrievePublicFor RetrievePublicFor(C ctx, List<UserID> ids);
		AdminUsersService.OutUpdate Update(C ctx, UserFull user, string pass);
		AdminUsersService.OutUpdateRole UpdateRole(C ctx, UserID userId, UserRole role);
		AdminUsersService.OutDelete Delete(C ctx, UserID id);
		AdminUsersService.OutAll All(C ctx);
		AdminUsersService.OutAllInactives AllInactives(C ctx);
	}
}
